using System;
using System.Windows;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.Controller;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;
using ZalleVia.WAC.BL.StateMachine;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    public class TurnBasebandOnCommand : BaseRoutedCommand
    {
        protected override WacMessageId CommandFailedId
        {
            get { return WacMessageId.TurnBasebandOnFailed; }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                return CanExecute() && 
                       WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode && 
                       WacStateMachine.Instance.WACState != null && 
                       WacStateMachine.Instance.WACState == WACStates.Disconnected &&
                       WacStateMachine.Instance.BasebandState == BasebandStates.WiHDOff;
            }
            catch (Exception ex)
            {
                // Unlike the other commands, a failure here is logged before the button is
                // disabled.
                LogHelpers.LogError(ex);

                return false;
            }
        }

        public override void Execute(object parameter)
        {
            // No connected check is needed: CanExecute only allows this while disconnected.
            if (!BeginExecuting())
                return;

            RunInBackground
                // Do this work in background
                (
                () =>
                {
                    new PowerOnBasebandCommand().Execute();
                    // Runs only when the power-on returned without throwing.
                    WacController.Instance.Update(Parameters.BasebandFWVersion);
                },
                // If there's an error then run this function on the main thread
                ex => HandleException(ex),
                // When all work is complete (or an error occurred) run this action on the main thread
                () => this.EndExecuting()
                );
        }
    }
}
