using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace UtilLib
{
    /// <summary>
    /// Programs the host CPU's flash (AT91SAM7, 256-byte pages at 0x100000) with a whole image,
    /// stage 1 boot loader included, through the SAM-BA monitor on the host's serial link. The image
    /// is written a word at a time into the page latch ("W" commands), and each page is committed by
    /// the flash controller's write-page command; the flash status register is read before and
    /// after. Progress goes to mProgressPercentage and mProgressMessage, and also through the
    /// BackgroundWorker when mReportProgressViamUserBackgroundWorker is set.
    /// </summary>
    public class Atmel91SambaWithStage1BootLoader
    {
        const uint FLASH_BASE = 0x100000;
        const int FLASH_PAGE_SIZE = 256;
        const uint MC_FCR = 0xFFFFFF64;
        const uint MC_FSR = 0xFFFFFF68;
        const uint FCR_KEY_WRITE_PAGE = 0x5A000001;
        const uint FSR_FRDY = 0x01;
        const uint FSR_LOCKE = 0x04;
        const uint FSR_PROGE = 0x08;

        public bool mLog2File = false;
        public bool mReportProgressViamUserBackgroundWorker = false;
        public int mProgressPercentage = 0;
        public string mProgressMessage = "";
        public uint mFlashStatusRegister1 = 0;
        public uint mFlashStatusRegister2 = 0;

        string mFileName;
        BackgroundWorker mBackgroundWorker;
        string mLogFileName = "";
        SerialPort mSerialPort;

        public Atmel91SambaWithStage1BootLoader(string aFileName, BackgroundWorker aBackgroundWorker)
        {
            mFileName = aFileName;
            mBackgroundWorker = aBackgroundWorker;
            mLogFileName = Path.Combine(Util.mLogFolderPath, "HostProgramming.txt");
        }

        /// <summary>
        /// Returns 0 when every page is written without a flash error, -1 otherwise. Only the
        /// host's UART is supported: aUsb true fails at once. The host link is Util.mNxpSerialPort
        /// when it is open, else the first port that Util.GetSerialPortDetails finds, opened here
        /// and closed again at the end.
        /// </summary>
        public int Program(bool aUsb)
        {
            int lResult = -1;
            bool lOpenedHere = false;
            try
            {
                Report(0, "Host programming: " + mFileName);
                if (aUsb == true)
                {
                    Report(0, "ERROR: Host programming is supported over UART only");
                    return -1;
                }

                byte[] lImage = new byte[1];
                int lLength = 0;
                if (Util.ReadBinaryFile(mFileName, ref lImage, -1, ref lLength, false) != ERROR_CODE.OK || lLength == 0)
                {
                    Report(0, "ERROR: Unable to read " + mFileName);
                    return -1;
                }

                mSerialPort = Util.mNxpSerialPort;
                if (mSerialPort == null || mSerialPort.IsOpen == false)
                {
                    ArrayList lPorts = new ArrayList();
                    Util.GetSerialPortDetails(ref lPorts);
                    if (lPorts.Count == 0)
                    {
                        Report(0, "ERROR: No host serial port found");
                        return -1;
                    }
                    mSerialPort = new SerialPort(((SerialPortDetails)lPorts[0]).mCommPortName, 115200, Parity.None, 8, StopBits.Two);
                    mSerialPort.Open();
                    lOpenedHere = true;
                }
                mSerialPort.ReadTimeout = 1000;
                mSerialPort.DiscardInBuffer();

                // "N#" puts the monitor in binary mode; it answers with a line end.
                Send("N#");
                Read(2);
                mFlashStatusRegister1 = ReadWord(MC_FSR);

                int lNoOfPages = (lLength + FLASH_PAGE_SIZE - 1) / FLASH_PAGE_SIZE;
                for (int lPage = 0; lPage < lNoOfPages; lPage++)
                {
                    for (int lOffset = 0; lOffset < FLASH_PAGE_SIZE; lOffset += 4)
                    {
                        uint lWord = 0;
                        for (int i = 3; i >= 0; i--)
                        {
                            int lIndex = lPage * FLASH_PAGE_SIZE + lOffset + i;
                            lWord = (lWord << 8) | (lIndex < lLength ? lImage[lIndex] : (byte)0xFF);
                        }
                        Send(String.Format("W{0:X8},{1:X8}#", FLASH_BASE + lPage * FLASH_PAGE_SIZE + lOffset, lWord));
                    }
                    Send(String.Format("W{0:X8},{1:X8}#", MC_FCR, FCR_KEY_WRITE_PAGE | ((uint)lPage << 8)));

                    uint lStatus = ReadWord(MC_FSR);
                    for (int lTry = 0; (lStatus & FSR_FRDY) == 0 && lTry < 100; lTry++)
                    {
                        Thread.Sleep(1);
                        lStatus = ReadWord(MC_FSR);
                    }
                    if ((lStatus & FSR_FRDY) == 0 || (lStatus & (FSR_LOCKE | FSR_PROGE)) != 0)
                    {
                        mFlashStatusRegister2 = lStatus;
                        Report(mProgressPercentage, String.Format("ERROR: Page {0} failed, flash status {1}", lPage, Util.GetHexaAsciiDWordString(lStatus)));
                        return -1;
                    }
                    Report((lPage + 1) * 100 / lNoOfPages, String.Format("Host programming: page {0} of {1}", lPage + 1, lNoOfPages));
                }

                mFlashStatusRegister2 = ReadWord(MC_FSR);
                Report(100, "Host programming: done");
                lResult = 0;
            }
            catch (Exception e)
            {
                Report(mProgressPercentage, "ERROR: Host programming failed: " + e.Message);
                lResult = -1;
            }
            finally
            {
                if (lOpenedHere == true)
                {
                    mSerialPort.Close();
                }
            }
            return lResult;
        }

        void Report(int aPercentage, string aMessage)
        {
            mProgressPercentage = aPercentage;
            mProgressMessage = aMessage;
            Util.Log2File(mLogFileName, aMessage, mLog2File);
            if (mReportProgressViamUserBackgroundWorker == true && mBackgroundWorker != null)
            {
                mBackgroundWorker.ReportProgress(aPercentage, aMessage);
            }
        }

        void Send(string aCommand)
        {
            mSerialPort.Write(aCommand);
        }

        byte[] Read(int aCount)
        {
            byte[] lData = new byte[aCount];
            for (int lRead = 0; lRead < aCount; )
            {
                lRead += mSerialPort.Read(lData, lRead, aCount - lRead);
            }
            return lData;
        }

        /// <summary>
        /// In binary mode "w" answers the word's four bytes, least significant first.
        /// </summary>
        uint ReadWord(uint aAddress)
        {
            Send(String.Format("w{0:X8},4#", aAddress));
            return BitConverter.ToUInt32(Read(4), 0);
        }
    }
}
