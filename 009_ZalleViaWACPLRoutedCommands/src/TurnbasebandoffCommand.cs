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
                       WacStateMachine.Instance.OperationalMode == OperationalModes.CONNECT && 
                       (WacStateMachine.Instance.WACState != null && (WacStateMachine.Instance.WACState == WACStates.idle ||
                       WacStateMachine.Instance.WACState == WACStates.connected)) &&
                       WacStateMachine.Instance.BasebandState == BasebandStates.ON;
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
                this.EndExecuting();
                return;
            }

            RunInBackground
            (
                () =>
                {
                    // Drops the link first; the baseband is powered off only if the disconnect
                    // succeeds.
                    if (WacStateMachine.Instance.WACState == WACStates.connected)
                       new DisconnectDeviceCommand().Execute();
                    new PowerOffBasebandCommand().Execute();
                    // Runs only after the power-off returned without throwing.
                    WacController.Instance.Update(Parameters.ZalleViaLibApiBasebandOffSetSL4A);
                },
                ex => HandleException(ex),
                () => this.EndExecuting()
            );
        }

    }
}
