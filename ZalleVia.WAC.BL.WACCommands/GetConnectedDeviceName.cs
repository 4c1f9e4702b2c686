/*
 * Queries the firmware for the connected device's name and exposes it in ConnectedDevice, without
 * taking the device lock.
 */
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class GetConnectedDeviceName : NonOperationalCommand<GetConnectedDeviceName>
    {
        public string ConnectedDevice { get; private set; }

        public override GetConnectedDeviceName Execute()
        {
            var getConnectedDevicenameFWCommand = new GetConnectedDevicenameFWCommand();
            getConnectedDevicenameFWCommand.Execute();
            ConnectedDevice = getConnectedDevicenameFWCommand.ConnectedDevice;

            return this;
        }
    }
}
