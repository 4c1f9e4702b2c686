/*
 * Sends the firmware autosleep command, which carries no settings. Asking for On throws
 * NotSupportedException inside OnExecute, so the base class logs and rethrows it.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class SetAutosleepModeCommand : OperationalCommand<SetAutosleepModeCommand>
    {
        public OnOff? AutoSleepEnabled { get; set; }

        protected override void OnExecute()
        {
            // Null and Off both compare unequal to On, so either sends the command.
            if(AutoSleepEnabled == OnOff.On)
            {
                throw new NotSupportedException("FW has not implemented command option");
            }

            new SetAutosleepFWModeCommand()
            { }.Execute();
        }

        protected override void CheckStateBeforeExecution()
        { }
        protected override void UpdateStateBeforeExecution()
        { }
        protected override void UpdateStateAfterExecution()
        { }
        protected override void UpdateStateOnFailure(Exception ex)
        { }
    }
}
