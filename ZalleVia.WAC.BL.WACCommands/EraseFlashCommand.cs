/*
 * Sends the firmware flash-erase command under the base class's device lock. All four state hooks
 * are empty, so the state machine is untouched and failures are only logged and rethrown.
 */
using System;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class EraseFlashCommand : OperationalCommand<EraseFlashCommand>
    {
        protected override void OnExecute()
        {
            new EraseFlashFWCommand().Execute();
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
