using System;
using System.Windows;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    public class CancelConnectCommand : BaseRoutedCommand
    {
        /// <summary>
        /// Per-instance guard that disables this command while its own cancel is running. It does
        /// not use the shared flag, so cancelling stays possible while the connect command holds
        /// it.
        /// </summary>
        bool _cancellingConnect = false;

        #region Overrides

        /// <summary>
        /// Gets the command failed id.
        /// </summary>
        protected override WacMessageId CommandFailedId
        {
            get { return WacMessageId.CancelConnectCommandFailed; }
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        public override bool CanExecute(object parameter)
        {
            try
            {
                return !(_cancellingConnect) && 
                       WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode &&
                        WacStateMachine.Instance.WACState == WACStates.Connecting;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        public override void Execute(object parameter)
        {
            // Skips BeginExecuting on purpose of the state check above: the connect command
            // normally holds the shared busy flag at this point.
            _cancellingConnect = true;

            RunInBackground
                // Do this work in background
                (
                ()=> WacStateMachine.Instance.WACState = WACStates.CancellingOperation,
                // If there's an error then run this function on the main thread
                ex => HandleException(ex),
                // Display a busy mouse cursor whilst doing this
                false, 
                // When all work is complete (or an error occurred) run this action on the main thread
                () => 
                {
                    // Reset on both success and failure so the button can be used again.
                    _cancellingConnect = false;
                }
                );
        }

        #endregion
    }
}
