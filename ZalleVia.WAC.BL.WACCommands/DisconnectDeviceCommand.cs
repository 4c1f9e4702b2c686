/*
 * Disconnects the video link. It requires the Connected state, marks Disconnecting, sends the
 * firmware disconnect, then polls the connection status until it reads disconnected. Success
 * records Disconnected. Any failure in those steps, including a poll timeout or cancellation,
 * restores Connected.
 */
using System;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class DisconnectDeviceCommand : OperationalCommand<DisconnectDeviceCommand>
    {
        #region IWACCommand Members

        protected override void OnExecute()
        {
            new DisconnectDeviceFWCommand().Execute();

            // With verifyCount 2, three consecutive polls must read not connected, and a connected
            // reading restarts the count. The whole wait is capped at 20000 ms.
            WaitForResult(
                () =>
                {
                    GetDeviceStatusCommand command;

                    command = new GetDeviceStatusCommand()
                    {
                        StatusTypes = StatusType.ConnectionStatus,
                    };
                    command.Execute();

                    // A null VideoConnected counts as still connected, since only false ends the
                    // poll.
                    return command.VideoConnected == false;
                },
                20000, 2);
        }

        //This IS a hack:
        //  the FW DisconnectDeviceCommand doesn't return the disconnecting
        //  device Operationalsubsstate.  Until this change can be made, it is 
        //  must be forced. 
        protected override void UpdateStateBeforeExecution()
        {
            WacStateMachine.Instance.WACState = WACStates.Disconnecting;
        }

        protected override void UpdateStateAfterExecution()
        {
            WacStateMachine.Instance.WACState = WACStates.Disconnected;
        }

        protected override void UpdateStateOnFailure(Exception ex)
        {
            WacStateMachine.Instance.WACState = WACStates.Connected;
        }

        protected override void CheckStateBeforeExecution()
        {
            if (WacStateMachine.Instance.WACState != WACStates.Connected)
            {
                throw new ApplicationException("Must be connected to issue command");
            }
        }

        #endregion
    }
}
