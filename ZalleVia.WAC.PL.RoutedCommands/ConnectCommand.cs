using System;
using System.Windows;
using System.Windows.Input;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    /// <summary>
    /// Represents the ConnectCommand routed command.
    /// </summary>
    public class ConnectCommand : BaseRoutedCommand
    {
        #region Private Methods

        /// <summary>
        /// Ends the excuting.
        /// </summary>
        protected void EndExecuting()
        {
            base.EndExecuting();
            
            // After a connect the cursor is cleared here unless the state is CancellingOperation.
            // This method hides the base one rather than overriding it, so only calls through this
            // type reach it.
            if (WacStateMachine.Instance.WACState != WACStates.CancellingOperation)
                Mouse.OverrideCursor = null;
        }

        #endregion Private Methods

        #region Base Class Overrides

        /// <summary>
        /// Gets the command failed id.
        /// </summary>
        protected override WacMessageId CommandFailedId
        {
            get { return WacMessageId.ConnectcCommandFailed; }
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        public override bool CanExecute(object parameter)
        {
            try
            {
                // The null checks come before each .Value read; any other exception while reading
                // the state makes the button disabled instead of throwing.
                return CanExecute() && 
                       WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode && 
                       WacStateMachine.Instance.WACState != null &&
                       WacStateMachine.Instance.WACState.Value == WACStates.Disconnected && 
                       WacStateMachine.Instance.BasebandState != null &&
                       WacStateMachine.Instance.BasebandState.Value == BasebandStates.WiHDOn &&
                       WacStateMachine.Instance.WiHDOnSubState != null &&
                       WacCache.Instance.IsAssociated &&
                       (WacStateMachine.Instance.WiHDOnSubState.Value == WiHDOnSubStates.Associated ||
                       !String.IsNullOrEmpty(WacCache.Instance.SelectedAssociation));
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
            if (!BeginExecuting())
                return;

            RunInBackground
                // Do this work in background
                (
                () => new ConnectDeviceCompoundCommand().Execute(),
                // If there's an error then run this function on the main thread
                ex => HandleException(ex),
                // Don't set the mouse cursor back to default yet
                true,
                // When all work is complete (or an error occurred) run this action on the main thread
                ()=> this.EndExecuting()
                );
        }

        #endregion
    }
}
