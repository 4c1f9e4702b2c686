/*
 * Switches the device into boot loader mode. The firmware command makes the device reconnect, and
 * the inherited wait blocks until the port returns. A version query must then classify the device
 * as BootLoader, or the command throws.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class GotoBootloaderCommand : DisconnectCommand<GotoBootloaderCommand>
    {
        protected override void OnExecute()
        {
            Execute(new GotoBootloaderFWCommand());

            if (new GetAmtelVersionCommand().Execute().HostMode
                != HostMode.BootLoader)
            {
                throw new ApplicationException("Could not go to Boot Loader Mode");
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
