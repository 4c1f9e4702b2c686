using System;
using System.Threading;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class ConnectDeviceCommand : OperationalCommand<ConnectDeviceCommand>
    {
        private static Result Result;

        protected override void OnExecute()
        {
            // Counts completed reconnect attempts; only one retry follows a timeout, so at most
            // two connect cycles run.
            var retry = 0;
            while (true)
            {
                new ConnectDeviceFWCommand().Execute();
                //allow the WiHD baseband mcu to receive commands after reset is finished
                Thread.Sleep(3000);

                //  - Cancelling the connect sets wacState to CancellingOperation, which ends
                //      the wait for VIDEO_CONNECTED== 1
                WacStateMachine.Instance.WacStateChanged += WacStateChanged;
                
                try
                {
                    // Polls the connection status until VideoConnected is true, with a timeout of
                    // 50000 and an argument of 2; a timeout raises TimeoutException and a cancel
                    // raises OperationCanceledException.
                    WaitForResult(
                        new Result(() =>new GetDeviceStatusCommand { StatusTypes = StatusType.ConnectionStatus }.Execute().VideoConnected == true), 50000, 2);
                    break;
                
                }
                catch (OperationCanceledException)
                {
                    // A cancelled wait still tears down the link before the exception propagates
                    // to the caller.
                    Disconnect();
                    throw;
                }
                catch (TimeoutException)
                {
                    if (retry == 0) //try reconnecting one time
                    {
                        // First timeout: disconnect, pause 3000 ms as after the connect, then loop
                        // to send a new connect command.
                        Disconnect();
                        Thread.Sleep(3000);
                        retry = 1;
                        continue;
                    }
                    Disconnect();
                    throw;
                }
                finally
                {
                    WacStateMachine.Instance.WacStateChanged -= WacStateChanged;
                }
            }
       }

        /// <summary>
        /// Reaching CancellingOperation ends the wait early, which surfaces as
        /// OperationCanceledException in OnExecute.
        /// </summary>
        private void WacStateChanged(WACStates? state, WACStates? oldState)
        {
            if (state == WACStates.CancellingOperation)
            {
                // we need to stop waiting for "SinkAssociated" as the VIDEO_CONNECTED status is controlled by sink (TV)
                CancelWaitForResult();
            }
        }

        /// <summary>
        /// Disconnect errors are logged and swallowed so the original timeout or cancel exception
        /// is the one rethrown.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                new DisconnectDeviceFWCommand().Execute();
            }
            catch (Exception ex)
            {
                LogHelpers.LogError(ex);   
            }
        }

        protected override void UpdateStateBeforeExecution()
        {
            WacStateMachine.Instance.WACState = WACStates.Connecting;
        }

        protected override void UpdateStateAfterExecution()
        {
            WacStateMachine.Instance.WACState = WACStates.Connected;
        }

        protected override void UpdateStateOnFailure(Exception ex)
        {
            WacStateMachine.Instance.WACState = WACStates.Disconnected;
        }

        /// <summary>
        /// The command is only accepted while the WAC state is Disconnected and the WiHD sub-state
        /// is Associated.
        /// </summary>
        protected override void CheckStateBeforeExecution()
        {
            if (WacStateMachine.Instance.WACState != WACStates.Disconnected ||
                WacStateMachine.Instance.WiHDOnSubState != WiHDOnSubStates.Associated)
            {
                throw new ApplicationException("Must be disconnected and associated to issue command");                                
            }
        }

    }
}
