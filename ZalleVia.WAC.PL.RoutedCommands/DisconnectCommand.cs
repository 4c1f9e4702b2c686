using System;
using System.Windows;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;
using ZalleVia.WAC.BL.StateMachine;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    public class DisconnectCommand : BaseRoutedCommand
    {
        protected override WacMessageId CommandFailedId
        {
            get { return WacMessageId.DisconnectCommandFailed; }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                return CanExecute() && 
                       WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode && 
                        WacStateMachine.Instance.WACState == WACStates.Connected;
            }
            catch (Exception)
            {
                // Exceptions while reading the state machine disable the command instead of
                // propagating to WPF.
                return false;
            }
        }

        public override void Execute(object parameter)
        {
            // The flag is taken before the confirmation prompt, so other commands stay blocked
            // while the dialog is open.
            if (!BeginExecuting())
                return;

            // Ask the user if that's what they really want to do
            if (MessageBoxExtensions.ShowQuestion(WacMessageId.ConfirmDisconnect) != MessageBoxResult.Yes)
            {
                // A refusal must still release the flag taken by BeginExecuting.
                this.EndExecuting();
                return;
            }

            RunInBackground
                // Do this work in background
                (
                () => new DisconnectDeviceCommand().Execute(),
                // If there's an error then run this function on the main thread
                ex => HandleException(ex),
                // When all work is complete (or an error occurred) run this action on the main thread
                () => this.EndExecuting()
                );
        }
    }
}
