using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;
using ZalleVia.WAC.PL.RoutedCommands.Properties;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    /// <summary>
    /// Base class of the routed commands.
    /// </summary>
    public abstract class BaseRoutedCommand : ICommand
    {
        #region Private Fields

        /// <summary>
        /// Indicates whether any command is executing.
        /// </summary>
        protected static volatile bool _anyCommandExecuting = false;

        #endregion Private Fields

        #region ICommand Members

        /// <summary>
        /// Determines whether a command can execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public abstract bool CanExecute(Object parameter);

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Hooking into RequerySuggested lets WPF re-poll CanExecute whenever input or focus
            // changes, so the state checks in derived classes are re-evaluated without raising
            // this event by hand.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public abstract void Execute(Object parameter);

        #endregion ICommand Members

        #region Protected Properties

        /// <summary>
        /// Gets the command failed id.
        /// </summary>
        protected virtual WacMessageId CommandFailedId
        {
            // Derived commands override this to pick the message shown by HandleException; the
            // base value is used when they do not.
            get { return WacMessageId.Unknown; }
        }

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether [any command executing].
        /// </summary>
        public static bool IsAnyCommandExecuting
        {
            get { return _anyCommandExecuting; }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Marks the start of a command's execution.
        /// </summary>
        /// <returns>True if no other command is currently executing.</returns>
        protected bool BeginExecuting()
        {
            // Logged before the busy check, so a refused attempt still leaves a BEGIN line with no
            // matching END.
            LogHelpers.LogVerbose(string.Format("******BEGIN EXECUTING {0} ***********", GetType().Name));

            // The flag is static, so one command running blocks every other command derived from
            // this class, not only another instance of the same one.
            if (_anyCommandExecuting)
            {
                MessageBoxExtensions.ShowWarningMessage(WacMessageId.CommandInProgress);
                return false;
            }

            // Check and set are separate steps, which holds only while every caller runs on the UI
            // thread; volatile gives visibility, not an atomic test-and-set.
            _anyCommandExecuting = true;

            return true;
        }

        /// <summary>
        /// Ends the execution of command.
        /// </summary>
        protected void EndExecuting()
        {
            // Every path that got true from BeginExecuting must reach here, either directly on an
            // early exit or through the completion action of RunInBackground, or all commands stay
            // disabled.
            _anyCommandExecuting = false;

            // Forces WPF to re-query CanExecute now, since clearing the flag changes what every
            // button may do.
            CommandManager.InvalidateRequerySuggested();


            LogHelpers.LogVerbose(string.Format("******END EXECUTING {0} ***********", GetType().Name));
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The _ex.</param>
        protected virtual void HandleException(Exception ex)
        {
            MessageBoxExtensions.ShowErrorMessage(CommandFailedId, ex);
        }

        #endregion Protected Methods


        #region Protected Static Methods

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        protected static bool CanExecute()
        {
            // Shared gate used by the derived CanExecute overrides; it only reflects the static
            // flag.
            return !_anyCommandExecuting;
        }

        /// <summary>
        /// Determines whether this instance can proceed if the application is connected to WAC.
        /// </summary>
        protected static bool CanProceedIfConnected()
        {
            // When not connected no question is asked and the caller proceeds; when connected, any
            // answer but Yes cancels.
            if (WacStateMachine.Instance.WACState == WACStates.Connected)
            {
                if (MessageBoxExtensions.ShowQuestion(WacMessageId.ConfirmDisconnect) == MessageBoxResult.Yes)
                    return true;
                else
                    return false;
            }

            return true;
        }

        #endregion Protected Static Methods

        #region Run in background

        public static void RunInBackground(Action action, Action<Exception> OnError, Action OnCompleted)
        {
            RunInBackground(action, OnError, false, OnCompleted);
        }

        public static void RunInBackground(Action action, Action<Exception> OnError, bool leaveWaitCursor)
        {
            RunInBackground(action, OnError, leaveWaitCursor, null);
        }

        public static void RunInBackground(Action action, Action<Exception> OnError)
        {
            RunInBackground(action, OnError, false, null);
        }

        /// <summary>
        /// Sets the cursor before queuing, so it must be called on the UI thread. OnError runs only
        /// on failure, while OnCompleted and the cursor reset run on both success and failure,
        /// after OnError has been dispatched.
        /// </summary>
        public static void RunInBackground(Action action, Action<Exception> OnError, bool leaveWaitCursor, Action OnCompleted)
        {
            // choose the busy wait cursor before working on the background thread
            Mouse.OverrideCursor = Cursors.AppStarting;

            // Work runs on a thread-pool thread; the action must not touch UI objects directly.
            ThreadPool.QueueUserWorkItem(o =>
                                         {
                                             Action fin = null;
                                             try
                                             {
                                                 action();
                                             }
                                             catch (Exception ex)
                                             {
                                                 // Dispatch the error to be called in the same thread as the calling code
                                                 DelegateExtensions.Dispatch(new Action(() => OnError(ex)), false);
                                             }
                                             finally
                                             {
                                                 // Set up a function to remove the wait cursor and then call OnComplete. If
                                                 // we can dispatch this work back up to the calling thread then it gets 
                                                 // done after all work but before the background task terminates. If we 
                                                 // have to invoke it synchronously then we need to manage the cursor 
                                                 // manually here as we're on a backgound thread and the call to OnComplete
                                                 // is only supposed to set up an action not actually do the work.

                                                 if (fin == null)
                                                     fin = () =>
                                                           {
                                                               if (OnCompleted != null)
                                                                   OnCompleted();
                                                               // With leaveWaitCursor true the busy cursor stays up
                                                               // and OnCompleted owns restoring it.
                                                               if (!leaveWaitCursor)
                                                                   Mouse.OverrideCursor = null;
                                                           };

                                                 DelegateExtensions.Dispatch(fin, false);
                                             }
                                         });
        }

        #endregion
    }
}
