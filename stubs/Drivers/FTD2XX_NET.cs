// Stand-in for FTDI's D2XX wrapper (FTD2XX_NET.dll), a driver that no registry serves: only the
// members that UtilLib and the dongle class (stubs/SbCyclops) call. There is no D2XX driver here,
// so it lists no device and opens none.
namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_DEVICE_NOT_FOUND = 2,
            FT_DEVICE_NOT_OPENED = 3,
        }

        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
        }

        public FT_STATUS GetNumberOfDevices(ref uint aDeviceCount)
        {
            aDeviceCount = 0;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Fills the list (sized by GetNumberOfDevices) with the devices found: none here.
        /// </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] aDeviceList)
        {
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string aSerialNumber)
        {
            return FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        // No device opens, so every transfer finds the device not opened.
        public FT_STATUS Write(string aData, int aLength, ref uint aWritten)
        {
            aWritten = 0;
            return FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint aCount)
        {
            aCount = 0;
            return FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Read(byte[] aBuffer, uint aCount, ref uint aRead)
        {
            aRead = 0;
            return FT_STATUS.FT_DEVICE_NOT_OPENED;
        }
    }
}
