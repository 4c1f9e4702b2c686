/*
 * Restores factory defaults on the device. On the UI thread it takes the shared executing flag,
 * asks for confirmation if connected, and empties the cached sink list. On a pool thread it then
 * disconnects if still connected and sends the reset. EndExecuting runs afterwards, after success
 * or error, to release the flag.
 */
using System;
using System.Windows;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    public class SetFactoryDefaultsRoutedCommand : BaseRoutedCommand
    {
        protected override WacMessageId CommandFailedId
        {
            get { return WacMessageId.SetFactoryDefaultsFailed; }
        }

        /// <summary>
        /// Needs no running command, user mode, a Disconnected or Connected WAC state and baseband
        /// WiHDOn; an exception counts as false.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            try
            {
                return CanExecute() && 
                       WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode && 
                       ((WacStateMachine.Instance.WACState != null && WacStateMachine.Instance.WACState == WACStates.Disconnected) || 
                       (WacStateMachine.Instance.WACState != null && WacStateMachine.Instance.WACState == WACStates.Connected)) &&
                       WacStateMachine.Instance.BasebandState == BasebandStates.WiHDOn;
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

            // A declined confirmation must release the flag taken above, or every command would
            // stay disabled.
            if (!CanProceedIfConnected())
            {
                this.EndExecuting();
                return;
            }

            WacCache wacCache = WacCache.Instance;
            wacCache.SinkList.Clear();

            RunInBackground
                // Do this work in background
                (
                () =>
                {
                    // The state is read again on the worker thread, and a disconnect is sent only
                    // if it is still Connected.
                    if (WacStateMachine.Instance.WACState == WACStates.Connected)
                        new DisconnectDeviceCommand().Execute();
                    new SetFactoryDefaultsCommand().Execute();
                },
                // If there's an error then run this function on the main thread
                ex => HandleException(ex),
                // When all work is complete (or an error occurred) run this action on the main thread
                () => this.EndExecuting()
                );
        }
    }
}
