using System;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.Controller;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    public class UpdateSinkListRoutedCommand : BaseRoutedCommand
    {
        protected override WacMessageId CommandFailedId
        {
            get { return WacMessageId.ListSinksFailed; }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                return CanExecute() && 
                       WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode && 
                       WacStateMachine.Instance.BasebandState == BasebandStates.WiHDOn && 
                       ((WacStateMachine.Instance.WACState != null && WacStateMachine.Instance.WACState == WACStates.Disconnected) || 
                       (WacStateMachine.Instance.WACState != null && WacStateMachine.Instance.WACState == WACStates.Connected));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void Execute(object parameter)
        {
            if (!BeginExecuting())
                return;

            // The shared flag is already held here, so the disconnect question is asked with other
            // commands blocked.
            if (!CanProceedIfConnected())
            {
                this.EndExecuting();
                return;
            }

            RunInBackground
                // Do this work in background
                (
                () =>
                {
                    // An active link is dropped first so the receiver list is read while
                    // disconnected.
                    if (WacStateMachine.Instance.WACState == WACStates.Connected)
                        new DisconnectDeviceCommand().Execute();

                    WacController.Instance.Update(Parameters.SinkList);
                },
                // If there's an error then run this function on the main thread
                ex => HandleException(ex),
                // When all work is complete (or an error occurred) run this action on the main thread
                () => { EndExecuting(); }
                );
        }
    }
}
