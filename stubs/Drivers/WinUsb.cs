// Stand-in for the WinUSB device classes (DeviceManagement, WinUsbDevice) that UtilLib's USB
// transfer functions use: the WinUSB driver and the SB92xx WinUSB device can't be had here. Only
// the called members. No device with the SB92xx interface is present, so none is found, no handle
// opens and every transfer fails.
using System;

namespace UtilLib
{
    public class DeviceManagement
    {
        /// <summary>
        /// Looks for a present device with the interface GUID and serial number; none is present
        /// here, so aDevicePathName stays as it was.
        /// </summary>
        public Boolean FindDeviceFromGuid(Guid aGuid, string aSerialNo, ref string aDevicePathName)
        {
            return false;
        }
    }

    public class WinUsbDevice
    {
        public class DeviceInfo
        {
            public byte bulkInPipe2;
            public byte bulkInPipe3;
            public byte interruptInPipe0;
            public uint devicespeed;
        }

        public DeviceInfo myDevInfo = new DeviceInfo();

        /// <summary>
        /// No device path exists here, so no handle opens.
        /// </summary>
        public Boolean GetDeviceHandle(string aDevicePathName)
        {
            return false;
        }

        public void CloseDeviceHandle()
        {
        }

        public Boolean InitializeDevice()
        {
            return false;
        }

        /// <summary>
        /// With no device open the speed stays 0, which callers map to no speed.
        /// </summary>
        public Boolean QueryDeviceSpeed()
        {
            myDevInfo.devicespeed = 0;
            return false;
        }

        // No device handle is open, so every transfer fails and moves no byte.
        public Boolean Do_Control_Write_Transfer(byte[] aData)
        {
            return false;
        }

        public Boolean Do_Control_Read_Transfer(ref byte[] aData)
        {
            return false;
        }

        public Boolean SendViaBulkTransfer(ref byte[] aBuffer, uint aBytesToSend)
        {
            return false;
        }

        public Boolean ReadViaBulkTransfer(byte aPipeId, uint aBytesToRead, ref byte[] aBuffer, ref uint aBytesRead, ref Boolean aSuccess)
        {
            aBytesRead = 0;
            aSuccess = false;
            return false;
        }

        public Boolean SendViaInterruptTransfer(ref byte[] aBuffer, uint aBytesToSend)
        {
            return false;
        }

        public void ReadViaInterruptTransfer(byte aPipeId, uint aBytesToRead, ref byte[] aBuffer, ref uint aBytesRead, ref Boolean aSuccess)
        {
            aBytesRead = 0;
            aSuccess = false;
        }

        /// <summary>
        /// WinUSB needs Windows XP (NT 5.1) or later.
        /// </summary>
        public Boolean IsWindowsXpOrLater()
        {
            OperatingSystem aOs = Environment.OSVersion;
            return (aOs.Platform == PlatformID.Win32NT) && (aOs.Version >= new Version(5, 1));
        }
    }
}
