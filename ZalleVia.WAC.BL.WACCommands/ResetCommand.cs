/*
 * Resets the device and checks that it came back in host application mode. The host mode is read
 * before the reset and passed to the firmware reset command. The inherited Execute overload then
 * waits for the port to be reinserted. With all state hooks empty, failures are only logged and
 * rethrown.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class ResetCommand : DisconnectCommand<ResetCommand>
    {
        protected override void OnExecute()
        {
            var currentHostMode = new GetAmtelVersionCommand().Execute().HostMode;

            Execute(new ResetFWCommand
                        {
                            CurrentHostMode = currentHostMode
                        });

            // After reconnecting, the device must report HostApplication, whatever mode it started in.
            if (new GetAmtelVersionCommand().Execute().HostMode
                != HostMode.HostApplication)
            {
                throw new ApplicationException("Expected to be in Host App Mode");
            }
        }

        #region IWACDeviceCommand Members

        protected override void CheckStateBeforeExecution()
        { }

        protected override void UpdateStateBeforeExecution()
        { }

        protected override void UpdateStateAfterExecution()
        { }

        protected override void UpdateStateOnFailure(Exception ex)
        { }

        #endregion
    }
}
