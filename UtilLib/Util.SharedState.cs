using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Microsoft.Win32;
using FTD2XX_NET;

namespace UtilLib
{
    /// <summary>
    /// The shared state that the other parts of Util read and write, and a few routines they
    /// call.
    /// </summary>
    public partial class Util
    {
        #region Settings
        /// <summary>
        /// Company and product name: the registry key Software\company\product. InitAll sets them.
        /// </summary>
        public static string mComanyName = "";
        public static string mProductName = "";
        public static string mSdkNo = "";
        public static string mVersionNo = "";
        public static string mSourceSink = "";
        public static RegistryKey mRegistryKey;

        /// <summary>
        /// Set by Constructor (CreateLogAndTempFolder).
        /// </summary>
        public static string mLogFolderPath = "";
        public static string mTempFolderPath = "";
        public static string mReportFolderPath = "";

        /// <summary>
        /// The command line the program was started with.
        /// </summary>
        public static string mCommandFromShell = "";

        /// <summary>
        /// Log text is shown in the log boxes, scrolled to the end; the byte-level TxRx log is off.
        /// </summary>
        public static bool mLogToConsole = true;
        public static bool mScrollLog = true;
        public static bool mLogToFile = false;

        public static string mEmbeddedHostLogFileName = "";
        public static TextWriter mTextWriterEmbeddedHostLog;

        /// <summary>
        /// Every log writer takes TextWriterLogMutex; each Store* overload has its own.
        /// </summary>
        public static Mutex TextWriterLogMutex = new Mutex();
        public static Mutex StoreStringToFileMutex = new Mutex();
        public static Mutex mStoreStringBuilderArrayToFile0 = new Mutex();
        public static Mutex mStoreStringBuilderArrayToFile1 = new Mutex();
        public static Mutex mStoreStringBuilderArrayToFile2 = new Mutex();

        /// <summary>
        /// Progress of the running flash job, read by the upgrade dialogs' timers.
        /// </summary>
        public static int mProgressPercentage = 0;
        public static string mProgressMessage = "";

        /// <summary>
        /// Column names of the log grid.
        /// </summary>
        public static ArrayList UpdatedContentInfo = new ArrayList();

        /// <summary>
        /// Filled by InitEmbeddedModuleList and InitHostModuleList; the position is the module's
        /// index.
        /// </summary>
        public static ArrayList mEmbeddedModuleName = new ArrayList();
        public static ArrayList mHostModuleName = new ArrayList();

        /// <summary>
        /// Module bits of an embedded debug packet, in the order of InitEmbeddedModuleList: error,
        /// info, debug and data for each module.
        /// </summary>
        private const int DBG_GEN_ERR = 1 << 0;
        private const int DBG_GEN_INFO = 1 << 1;
        private const int DBG_GEN_DBG = 1 << 2;
        private const int DBG_GEN_DATA = 1 << 3;
        private const int DBG_AVC_ERR = 1 << 4;
        private const int DBG_AVC_INFO = 1 << 5;
        private const int DBG_AVC_DBG = 1 << 6;
        private const int DBG_AVC_DATA = 1 << 7;
        private const int DBG_UMAC_ERR = 1 << 8;
        private const int DBG_UMAC_INFO = 1 << 9;
        private const int DBG_UMAC_DBG = 1 << 10;
        private const int DBG_UMAC_DATA = 1 << 11;
        private const int DBG_CEC_ERR = 1 << 12;
        private const int DBG_CEC_INFO = 1 << 13;
        private const int DBG_CEC_DBG = 1 << 14;
        private const int DBG_CEC_DATA = 1 << 15;
        private const int DBG_DTCP_ERR = 1 << 16;
        private const int DBG_DTCP_INFO = 1 << 17;
        private const int DBG_DTCP_DBG = 1 << 18;
        private const int DBG_DTCP_DATA = 1 << 19;
        private const int DBG_HOST_BUBBLE_ERR = 1 << 20;
        private const int DBG_HOST_BUBBLE_INFO = 1 << 21;
        private const int DBG_HOST_BUBBLE_DBG = 1 << 22;
        private const int DBG_HOST_BUBBLE_DATA = 1 << 23;
        private const int DBG_HDMI_ERR = 1 << 24;
        private const int DBG_HDMI_INFO = 1 << 25;
        private const int DBG_HDMI_DBG = 1 << 26;
        private const int DBG_HDMI_DATA = 1 << 27;
        private const int DBG_LMAC_ERR = 1 << 28;
        private const int DBG_LMAC_INFO = 1 << 29;
        private const int DBG_LMAC_DBG = 1 << 30;
        private const int DBG_LMAC_DATA = 1 << 31;
        #endregion

        #region Link
        /// <summary>
        /// The host's serial link; WiHDConfigInterface opens it.
        /// </summary>
        public static SerialPort mNxpSerialPort;
        public static SerialPortDetails mHostCommPort;
        public static string mHostCommPortInText = "";
        public static ArrayList mSB92xxHostSerialPortList = new ArrayList();
        public static HOST_INTERFACE_TYPE mHostInterfaceType = HOST_INTERFACE_TYPE.PC_COMM_PORT;

        /// <summary>
        /// True when the host runs on the module rather than on the dongle (SelectHost), and
        /// when SelectHost pulses the other side's reset.
        /// </summary>
        public static bool mHostOnModule = false;
        public static bool mActivateReset = false;

        /// <summary>
        /// True when embedded commands go through the host, whose replies then carry &lt;ERSP&gt;.
        /// </summary>
        public static bool mRouteEmbeddeCommandViaHost = false;

        /// <summary>
        /// True while a flash download or upload runs.
        /// </summary>
        public static bool FlashDnLoadUpLoad = false;

        /// <summary>
        /// The debug dongle; it names the log files even when none is open.
        /// </summary>
        public static SbCyclops mCyclops = new SbCyclops("");

        public static DeviceManagement myDeviceManagement = new DeviceManagement();
        public static WinUsbDevice myWinUsbDevice = new WinUsbDevice();
        public static bool myDeviceDetected = false;

        /// <summary>
        /// A TxRx call waits on its event; the receive side stores the reply and sets it.
        /// </summary>
        public static string CommandResponseForNxp = "";
        public static byte[] CommandResponseForNxp1KBuffer;
        public static AutoResetEvent AutoResetEventTxRxCommandForNxp = new AutoResetEvent(false);
        public static CallBackFuncString TxRxCommandResponseForNxp;
        public static CallBackFuncByte TxRxCommandResponseForNxpByte;

        public static string CommandResponseForTensilica = "";
        public static byte[] CommandResponseForTensilica1KBuffer;
        public static AutoResetEvent AutoResetEventTxRxCommandForTensilica = new AutoResetEvent(false);
        public static CallBackFuncString TxRxCommandResponseForTensilica;
        public static CallBackFuncByte TxRxCommandResponseForTensilicaByte;
        #endregion

        /// <summary>
        /// Lists the serial numbers of the dongles that FTDI's driver sees in mCyclops and returns
        /// how many there are.
        /// </summary>
        public static int FindNoOfCyclopsDongle()
        {
            mCyclops.mFtdiSerialNoList.Clear();
            FTDI lFtdi = new FTDI();
            uint lCount = 0;
            if ((lFtdi.GetNumberOfDevices(ref lCount) == FTDI.FT_STATUS.FT_OK) && (lCount > 0))
            {
                FTDI.FT_DEVICE_INFO_NODE[] lDeviceList = new FTDI.FT_DEVICE_INFO_NODE[lCount];
                if (lFtdi.GetDeviceList(lDeviceList) == FTDI.FT_STATUS.FT_OK)
                {
                    foreach (FTDI.FT_DEVICE_INFO_NODE lDevice in lDeviceList)
                    {
                        if ((lDevice != null) && !string.IsNullOrEmpty(lDevice.SerialNumber))
                        {
                            mCyclops.mFtdiSerialNoList.Add(lDevice.SerialNumber);
                        }
                    }
                }
            }
            return mCyclops.mFtdiSerialNoList.Count;
        }

        /// <summary>
        /// Drops what the host's serial link holds, both ways.
        /// </summary>
        public static void PurgeHostUart()
        {
            if ((mNxpSerialPort != null) && mNxpSerialPort.IsOpen)
            {
                mNxpSerialPort.DiscardInBuffer();
                mNxpSerialPort.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// Drops what the dongle's serial channel holds.
        /// </summary>
        public static void PurgeEmbeddedUart()
        {
            if (mCyclops.mFtdi_D.mFtdiDevice == null)
            {
                return;
            }
            byte[] lBuffer = new byte[4096];
            uint lCount = 0;
            do
            {
                mCyclops.mFtdi_D.FTDI_DoRx(ref lBuffer, ref lCount);
            } while (lCount > 0);
        }

        /// <summary>
        /// Opens the file dialog in the application's folder.
        /// </summary>
        public static string DoOpenFileDiallogAndGetFileName(string aFilter)
        {
            return DoOpenFileDiallogAndGetFileName(GetApplictionDirectory(), aFilter);
        }

        /// <summary>
        /// Sorts the host's messages, each ending in &lt;EOF&gt;. A host log line
        /// (&lt;HT_LOG&gt;...&lt;/HT_LOG&gt;) goes to aHostLogList as its bare text, and with
        /// aAddToListView also becomes an "H" grid row in aLogsListViewItem when its module (the
        /// host module label in the text) is shown. Every other message, command replies and
        /// embedded logs, goes to aResultList as it came.
        /// </summary>
        public static void DecodePacketInfoForHostProcessor(ArrayList aRxList, ArrayList aResultList, ArrayList aHostLogList, bool aAddToListView, ref ArrayList aLogsListViewItem)
        {
            foreach (string lMessage in aRxList)
            {
                if (lMessage.IndexOf("<HT_LOG>") == -1)
                {
                    aResultList.Add(lMessage);
                    continue;
                }
                string lText = lMessage.Replace("<HT_LOG>", "");
                lText = lText.Replace("</HT_LOG>", "");
                lText = lText.Replace("<EOF>", "");
                aHostLogList.Add(lText);
                if (aAddToListView == false)
                {
                    continue;
                }

                GridRowItem lGridRowItem = new GridRowItem();
                int i = 0;
                lGridRowItem.mRowData[i++] = "H";
                lGridRowItem.mRowData[i++] = GetDateInString();
                lGridRowItem.mRowData[i++] = GetTimeInString(true);
                lGridRowItem.mRowData[i++] = "";
                lGridRowItem.mRowData[i++] = "";
                lGridRowItem.mRowData[i++] = "";
                lGridRowItem.mRowData[i++] = "";
                lGridRowItem.mRowData[i++] = "UNK";
                lGridRowItem.mRowData[i++] = lText.Trim();
                bool lEnabled = true;
                foreach (ModuleNameWithColorViewEnabled lModule in mHostModuleName)
                {
                    if (lText.IndexOf(lModule.mModuleName) != -1)
                    {
                        lGridRowItem.mRowData[7] = lModule.mModuleName;
                        lGridRowItem.mRowColor = lModule.mModuleColor;
                        lEnabled = lModule.mEnabled;
                        break;
                    }
                }
                if (lEnabled)
                {
                    aLogsListViewItem.Add(lGridRowItem);
                }
            }
        }

        /// <summary>
        /// Takes the complete dispatcher frames from the front of RxedString (received bytes) and
        /// adds one PacketInfo per frame to aPacketInfoList; an incomplete frame stays for the next
        /// call. A frame is laid out as GetInDispatcherFormatForNxp builds it: sync 0x55, two
        /// big-endian words, the big-endian body length, the body, and the 16-bit byte sum of all
        /// before it, big-endian. The body is opcode, payload length and two id words
        /// (little-endian), then the payload. A debug payload starts with sequence number, time
        /// stamp, superframe, module bits and debug index (little-endian words); printf packets
        /// then carry six parameters, all others their data. Bytes before a sync byte and frames
        /// whose sum does not match are dropped.
        /// </summary>
        public static void ProcessCmdRxedEmbedded(ref ArrayList RxedString, ref ArrayList aPacketInfoList)
        {
            const int lPreambleLength = 13;
            const int lBodyHeaderLength = 16;
            const int lDebugHeaderLength = 20;
            while (RxedString.Count > 0)
            {
                if ((byte)RxedString[0] != 0x55)
                {
                    RxedString.RemoveAt(0);
                    continue;
                }
                if (RxedString.Count < lPreambleLength)
                {
                    return;
                }
                byte[] lPreamble = new byte[lPreambleLength];
                RxedString.CopyTo(0, lPreamble, 0, lPreambleLength);
                int lBodyLength = (lPreamble[9] << 24) | (lPreamble[10] << 16) | (lPreamble[11] << 8) | lPreamble[12];
                if ((lBodyLength < lBodyHeaderLength) || (lBodyLength > 0x100000))
                {
                    RxedString.RemoveAt(0);
                    continue;
                }
                int lFrameLength = lPreambleLength + lBodyLength + 2;
                if (RxedString.Count < lFrameLength)
                {
                    return;
                }
                byte[] lFrame = new byte[lFrameLength];
                RxedString.CopyTo(0, lFrame, 0, lFrameLength);
                RxedString.RemoveRange(0, lFrameLength);

                int lSum = 0;
                for (int i = 0; i < lFrameLength - 2; i++)
                {
                    lSum += lFrame[i];
                }
                if ((ushort)lSum != (ushort)((lFrame[lFrameLength - 2] << 8) | lFrame[lFrameLength - 1]))
                {
                    continue;
                }

                int lBody = lPreambleLength;
                PacketInfo lInfo = new PacketInfo();
                lInfo.mDebugOpcode = (DEBUG_OPCODE)BitConverter.ToInt32(lFrame, lBody);
                int lPayLoad = lBody + lBodyHeaderLength;
                int lPayLoadLength = lBodyLength - lBodyHeaderLength;
                if (lPayLoadLength >= lDebugHeaderLength)
                {
                    lInfo.mSequencNo = BitConverter.ToUInt32(lFrame, lPayLoad);
                    lInfo.mTimeStamp = BitConverter.ToUInt32(lFrame, lPayLoad + 4);
                    lInfo.mSuperFrameNo = BitConverter.ToUInt32(lFrame, lPayLoad + 8);
                    lInfo.mModuleId = BitConverter.ToUInt32(lFrame, lPayLoad + 12);
                    lInfo.mDebugIndex = BitConverter.ToInt32(lFrame, lPayLoad + 16);
                    lPayLoad += lDebugHeaderLength;
                    lPayLoadLength -= lDebugHeaderLength;
                }
                if (((lInfo.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_PRINTF) || (lInfo.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_PRINTF_V2)) && (lPayLoadLength >= 24))
                {
                    lInfo.mParametersArray = new uint[6];
                    for (int i = 0; i < 6; i++)
                    {
                        lInfo.mParametersArray[i] = BitConverter.ToUInt32(lFrame, lPayLoad + 4 * i);
                    }
                }
                else
                {
                    lInfo.mPayLoad = new byte[lPayLoadLength];
                    Array.Copy(lFrame, lPayLoad, lInfo.mPayLoad, 0, lPayLoadLength);
                }
                aPacketInfoList.Add(lInfo);
            }
        }
    }
}
