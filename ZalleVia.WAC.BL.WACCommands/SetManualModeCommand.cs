/*
 * Sets manual mode on the baseband, the host application, or both, sending one firmware command
 * for each property that is not null. Its state hooks are empty, so the state machine is
 * untouched.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class SetManualModeCommand : OperationalCommand<SetManualModeCommand>
    {
        public OnOff? BasebandManualMode { get; set; }
        public OnOff? HostAppManualMode { get; set; }

        protected override void OnExecute()
        {
            // Both null sends nothing. The baseband command goes first, so if it throws, the host
            // application command is not sent.
            if (BasebandManualMode != null)
            {
                new SetBasebandManualModeFWCommand
                {
                    ManualMode = BasebandManualMode
                }.Execute();
            }
            if (HostAppManualMode != null)
            {
                new SetHostAppManualModeFWCommand
                {
                    ManualMode = HostAppManualMode
                }.Execute();
            }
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
