// Stand-in for SbCyclops, the class of the SK9200DB debug dongle (an FTDI chip: one channel is the
// host's serial line, one talks SPI to the baseband flash, and its pins drive the reset lines). The
// dongle and its class can't be had here. Only the members that UtilLib and WiHDConfigInterface
// call. It opens the dongle through FTDI's D2XX driver (stand-in in stubs/Drivers), which finds no
// device here, so nothing opens, the reset lines are not driven, nothing is sent and every SPI
// transfer fails; erasing the flash says that no dongle was found.
// Compiled into UtilLib, whose ERROR_CODE it returns.
using System.Collections;
using System.ComponentModel;
using FTD2XX_NET;

namespace UtilLib
{
    public class SbCyclops
    {
        public string mSerialNo = "";
        public ArrayList mFtdiSerialNoList = new ArrayList();

        /// <summary>
        /// The SPI channel to the baseband flash.
        /// </summary>
        public SbFtdiChannel mFtdi_B = new SbFtdiChannel();

        /// <summary>
        /// The host's serial line.
        /// </summary>
        public SbFtdiChannel mFtdi_D = new SbFtdiChannel();

        public SbCyclops(string aSerialNo)
        {
            mSerialNo = aSerialNo;
        }

        public ERROR_CODE Open(string aSerialNo)
        {
            mSerialNo = aSerialNo;
            return mFtdi_D.Open(aSerialNo);
        }

        // The reset lines are the dongle's pins; with no dongle open there is nothing to drive.
        public void HostReset()
        {
        }

        public void HostAssertResetOnCyclops()
        {
        }

        public void HostDeAssertResetOnCyclops()
        {
        }

        public void HostAssertResetOnP5()
        {
        }

        public void HostDeAssertResetOnP5()
        {
        }
    }

    /// <summary>
    /// One channel of the dongle; mFtdiDevice stays null until the channel is opened.
    /// </summary>
    public class SbFtdiChannel
    {
        public FTDI mFtdiDevice;

        public ERROR_CODE Open(string aSerialNo)
        {
            FTDI aDevice = new FTDI();
            if (aDevice.OpenBySerialNumber(aSerialNo) != FTDI.FT_STATUS.FT_OK)
            {
                return ERROR_CODE.ERROR;
            }
            mFtdiDevice = aDevice;
            return ERROR_CODE.OK;
        }

        // With no channel open there is nothing to send to.
        public void FTDI_Send(string aData)
        {
            if (mFtdiDevice == null)
            {
                return;
            }
            uint aWritten = 0;
            mFtdiDevice.Write(aData, aData.Length, ref aWritten);
        }

        public void FTDI_DoRx(ref byte[] aBuffer, ref uint aCount)
        {
            aCount = 0;
            uint aAvailable = 0;
            if ((mFtdiDevice.GetRxBytesAvailable(ref aAvailable) == FTDI.FT_STATUS.FT_OK) && (aAvailable > 0))
            {
                mFtdiDevice.Read(aBuffer, aAvailable, ref aCount);
            }
        }

        // No SPI channel is ever open here, so each flash transfer fails.
        public ERROR_CODE SPI_ReadBlockOfMemoryFromFlash_Max64K(uint aStartAddress, uint aEndAddress, ref ArrayList aResult)
        {
            return ERROR_CODE.ERROR;
        }

        /// <summary>
        /// No dongle is open, so the erase fails and says why, as the programmers report their
        /// progress: in Util's progress fields and through the worker when there is one.
        /// </summary>
        public ERROR_CODE SPI_EraseFlash(ref BackgroundWorker aBackgroundWorker)
        {
            Util.mProgressPercentage = 0;
            Util.mProgressMessage = "<INFO>ERROR: SK9200DB dongle not found</INFO><EOF>";
            if (aBackgroundWorker != null)
            {
                aBackgroundWorker.ReportProgress(Util.mProgressPercentage, Util.mProgressMessage);
            }
            return ERROR_CODE.ERROR;
        }

        public ERROR_CODE SPI_ProgramFlash(ref ArrayList aBuffer, ref BackgroundWorker aBackgroundWorker, bool aVerify)
        {
            return ERROR_CODE.ERROR;
        }

        public ERROR_CODE SPI_ReadFlash(ref ArrayList aBuffer, string aFileName, ref BackgroundWorker aBackgroundWorker)
        {
            return ERROR_CODE.ERROR;
        }

        public void SPI_ReleaseBus()
        {
        }

        public void SPI_ReleaseControlOfBus()
        {
        }
    }
}
