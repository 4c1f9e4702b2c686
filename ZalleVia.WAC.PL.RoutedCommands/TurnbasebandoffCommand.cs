/*
 * Powers the baseband off from the UI. CanExecute allows it only in user mode, with the baseband
 * on and the link Disconnected or Connected. Execute takes the shared busy flag, asks before
 * dropping an active link, then disconnects, powers off and refreshes the firmware version on a
 * worker thread.
 */
using System;
using System.Windows;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.Controller;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    public class TurnBasebandoffCommand : BaseRoutedCommand
    {
        protected override WacMessageId CommandFailedId
        {
            get { return WacMessageId.TurnBasebandOffFailed; }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                return CanExecute() && 
                       WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode && 
                       (WacStateMachine.Instance.WACState != null && (WacStateMachine.Instance.WACState == WACStates.Disconnected ||
                       WacStateMachine.Instance.WACState == WACStates.Connected)) &&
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

            if (!CanProceedIfConnected())
            {
                // Releases the flag taken above, because on this path the background run and its
                // completion action never start.
                this.EndExecuting();
                return;
            }

            // Uses the overload without leaveWaitCursor, so the busy cursor is cleared right after
            // EndExecuting runs on the UI thread.
            RunInBackground
            (
                () =>
                {
                    // Drops the link first; the baseband is powered off only if the disconnect
                    // succeeds.
                    if (WacStateMachine.Instance.WACState == WACStates.Connected)
                       new DisconnectDeviceCommand().Execute();
                    new PowerOffBasebandCommand().Execute();
                    // Runs only after the power-off returned without throwing.
                    WacController.Instance.Update(Parameters.BasebandFWVersion);
                },
                ex => HandleException(ex),
                () => this.EndExecuting()
            );
        }

    }
}
