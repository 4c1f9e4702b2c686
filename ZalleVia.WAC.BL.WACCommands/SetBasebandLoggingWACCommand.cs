/*
 * Turns baseband logging on or off by sending one of two fixed parameter values to the firmware.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class SetBasebandLoggingWACCommand : OperationalCommand<SetBasebandLoggingWACCommand>
    {
        public OnOff? LoggingOnOff { get; set; }

        protected override void OnExecute()
        {
            // Null LoggingOnOff is treated as On and sends the hexadecimal value; only an explicit
            // Off sends "0".
            var settingValue = (LoggingOnOff ?? OnOff.On) == OnOff.On ?
                "0x33333330" : "0";

            new SetBasebandLoggingFWCommand()
            {
                ParameterValue = settingValue
            }.Execute();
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
