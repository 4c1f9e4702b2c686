/*
 * Drives a wireless HD module over a PC serial port or a USB debug dongle through text commands
 * and replies. Open starts a reader BackgroundWorker. The reader sends each queued command with a
 * carriage return, collects received bytes until "<EOF>" and hands complete batches to
 * mCallBackFuncString through ProgressChanged. SendCommandGetResponse queues a command and polls
 * mCommandResponseReceived, which that sink sets. Tasks enter through WiHD_PerformTask and run in
 * ExecuteTaskBlocking, either on the caller's thread or on a second worker that drains mTaskList.
 * Firmware tasks write CRC-protected 256-byte flash blocks, and for the host image they also reset
 * the module and reopen the port. Open must succeed first, since only Open starts the reader and
 * no command leaves the PC without it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using UtilLib;

namespace WiHDConfigInterface
{
	public class WiHDExplorerInterfaceAPI: IDisposable
	{
        /// <summary>
        /// Version text a host in boot loader mode replies to "version". The upgrade paths treat a
        /// reply equal to this, or any reply containing the "SB_HOST_BOOTLOADER_" prefix, as boot
        /// loader mode, so a different boot loader version number is accepted too.
        /// </summary>
        const string mBootLoaderHostVersionNo = "SB_HOST_BOOTLOADER_8.00";

		#region Logging-Variables

        /// <summary>
        /// Path of the command log. The constructor sets it, and it stays empty unless the debug_on
        /// marker exists.
        /// </summary>
        private string mLogFileName = "";
	    /// <summary>
	    /// Passed to every Util.Log2File call as the switch that decides whether anything is
	    /// written.
	    /// </summary>
	    private bool mLog2File = false;

        #endregion

        #region Embedded Firmware Upgrade local variables
        string mEmbeddedUpgradeFileName = string.Empty;
        private BackgroundWorker TempBackgroundWorkerEmbedded;
        bool mEmbeddedUpgradeStarted = false;
        /// <summary>
        /// Receives progress and the final PASS or FAIL text from the embedded upgrade worker. Its
        /// handlers call it without a null check, so UpgradeFirmwareEmbedded must be given a
        /// delegate.
        /// </summary>
        CallBackFuncIntString mCallBackFuncIntStringEmbedded;
        /// <summary>
        /// 0 after the programmer returned OK, -1 otherwise. The task upgrade paths in
        /// ExecuteTaskBlocking also store their result here.
        /// </summary>
        int mEmbeddedUpgradeStatus = -1;
        /// <summary>
        /// When true, host log batches are passed to the reply sink as well as printed. A log batch
        /// then also sets mCommandResponseReceived and can be taken as the reply to a pending
        /// command.
        /// </summary>
        bool mCaptureLog = false;
        /// <summary>
        /// Sink that ProgressChanged calls with every delivered batch. The constructor points it at
        /// CommandResponseCallback, and SendCommandGetResponse points it there again before each
        /// wait.
        /// </summary>
        CallBackFuncString mCallBackFuncString = null;
        #endregion

        #region API Variables
        ArrayList mDeviceList = new ArrayList();
        string mVersionNoWiHdExplorerInterfaceApi = string.Empty;
        string mVersionNoEmbeddedFirmware = string.Empty;
        string mVersionNoHostFirmware = string.Empty;
        HOST_INTERFACE_TYPE mBus = HOST_INTERFACE_TYPE.PC_COMM_PORT;
        string mBusName = "COMM1";
        /// <summary>
        /// Received text that has no "&lt;EOF&gt;" yet. It is kept between reader loops so a reply
        /// split over two reads is joined before it is cut into packets.
        /// </summary>
        string f_str = "";
        /// <summary>
        /// Handshake flag between the reader thread and ProgressChanged. The reader clears it
        /// before ReportProgress and waits until the handler sets it again, so batches reach the
        /// sink one at a time.
        /// </summary>
        bool b_doneHost = true;
        CallBackFuncString aCallbackReturnString = null;
        /// <summary>
        /// FIFO of command strings waiting to be written. Producers add and the reader removes
        /// index 0, both inside lock(this), so commands go out in the order they were queued.
        /// </summary>
        public ArrayList mCommandToBeSendToHost = new ArrayList();
        /// <summary>
        /// Set by CommandResponseCallback and polled by SendCommandGetResponse. Replies are matched
        /// only by which batch sets this after the flag was cleared.
        /// </summary>
        bool mCommandResponseReceived = false;
        /// <summary>
        /// Text of the non-log packets of one decoded batch, rebuilt on every batch. The string
        /// built from it is what the sink receives as a reply.
        /// </summary>
        StringBuilder mSbHost = new System.Text.StringBuilder(2048);
        StringBuilder mSbEmb = new System.Text.StringBuilder(2048);
        /// <summary>
        /// Complete "&lt;EOF&gt;"-terminated packets of the current read, handed to Util for
        /// decoding and then cleared.
        /// </summary>
        ArrayList mRxList = new ArrayList();
        string mCommandResponseData = "";
        private Atmel91SambaWithStage1BootLoader mAtmel91SambaWithStage1BootLoaderObject = null; 
        #endregion //API Variables

        #region Host Firmware Upgrade local variables
        string mHostUpgradeFileName = string.Empty;
        BackgroundWorker TempBackGroundWorkerHostUpgrade = null;
        int mHostUpgradeStatus = -1;
        /// <summary>
        /// 0 only after every boot loader block was acknowledged, -1 otherwise.
        /// </summary>
        int mHostBootLoaderUpgradeStatus = -1;
        /// <summary>
        /// While true, the reader neither writes nor reads and only sleeps 2 s per loop, leaving
        /// the link to the boot loader programmer.
        /// </summary>
        bool mHostProgrammingStarted = false;
        CallBackFuncIntString mCallBackFuncIntStringHost;
        #endregion

        #region Task objects
        /// <summary>
        /// The reader worker. Open replaces it, and Close, CloseBecauseOfMalfunction and
        /// SendCommandAndClose cancel it.
        /// </summary>
        private BackgroundWorker mBackGroundWorkerForHost;
        /// <summary>
        /// Application callback for insert, remove, malfunction and progress notices. It is called
        /// from WMI threads and from the reader thread, not only from the UI thread.
        /// </summary>
        private SbWiHdEventCallBackFunction mSbWiHdEventCallBackFunction;
        /// <summary>
        /// Receives percentage and text for every flashed block in the task upgrade paths. It is
        /// called directly, so it must not be null when an upgrade task runs.
        /// </summary>
        private ProgressCallback mProgressCallback;
        private BackgroundWorker mBackGroundWorkerProcessTask;
        /// <summary>
        /// Public switch that mutes OnUsbEventHandler. The upgrade code sets it while the module
        /// drops off and comes back on the USB bus, and the ExecuteTaskBlocking branches clear it
        /// when the upgrade ends.
        /// </summary>
        public bool mSkipUsbEvent = false;
        /// <summary>
        /// Synchronized queue of tasks given with a callback. Only the task worker dequeues, so a
        /// positive Count seen there means Dequeue returns an item.
        /// </summary>
        Queue mTaskList = Queue.Synchronized(new Queue());
        TaskObject mTaskObject = new TaskObject();
        /// <summary>
        /// The fields below hold the object passed with the latest task of each kind. Each branch
        /// of ExecuteTaskBlocking replaces its field with the caller's object before filling it.
        /// mModuleStatus, mAssocaitedDeviceName and mPowerOnOffObj are also read by other tasks, so
        /// their last values shape later results.
        /// </summary>
        WiHD_SignalStrength_t mSignalStrength = new WiHD_SignalStrength_t();
        WiHD_Firmware_VersionNo_t mHostFirmware = new WiHD_Firmware_VersionNo_t();
        WiHD_Firmware_VersionNo_t mEmbeddedFirmware = new WiHD_Firmware_VersionNo_t();
        WiHD_Temperature_t mTemperature = new WiHD_Temperature_t();
        WiHD_MacAddress_t mMacAddress = new WiHD_MacAddress_t();
        WiHD_SleepWakeup_t mSleepWakeupObj = new WiHD_SleepWakeup_t();
        WiHD_PowerOnOff_t mPowerOnOffObj = new WiHD_PowerOnOff_t();
        WiHD_DeviceConnect_t mDeviceConnect = new WiHD_DeviceConnect_t();
        WiHD_DeviceDisconnect_t mDeviceDisconnect = new WiHD_DeviceDisconnect_t();
        WiHD_RefreshWVAN_t mRefresh = new WiHD_RefreshWVAN_t();
        WiHD_Firmware_t Embeddedfirmware = new WiHD_Firmware_t();
        WiHD_Firmware_t Hostfirmware = new WiHD_Firmware_t();
        WiHD_Firmware_t HostBootLoader = new WiHD_Firmware_t();
        WiHD_ModuleStatus_t mModuleStatus = new WiHD_ModuleStatus_t();
        WiHD_AV_Format_t mAV_Format = new WiHD_AV_Format_t();
        WiHD_NetworkInfo_t mNetworkInfo = new WiHD_NetworkInfo_t();
        WiHD_NetworkInfoList_t mNetworkInfoListObj = new WiHD_NetworkInfoList_t();
        WiHD_WVAN_ID_t mCurrentWVANID = new WiHD_WVAN_ID_t();
        WiHD_AssociatedDeviceName_t mAssocaitedDeviceName = new WiHD_AssociatedDeviceName_t();
        WiHD_NvRamSetDefaultsHost_t mNvRamSetDefaultsHostObj = new WiHD_NvRamSetDefaultsHost_t();
        WiHD_NvRamSetDefaultsEmbedded_t mNvRamSetDefaultsEmbeddedObj = new WiHD_NvRamSetDefaultsEmbedded_t();
        WiHD_BaseBandStatus mbbstatus = new WiHD_BaseBandStatus();
        #endregion

        #region Backgroundworker and event handler Functions
        /// <summary>
        /// Runs on a pool thread. It programs the file over the SPI interface and passes the worker
        /// by reference so the programmer can report progress through it. The outcome is left in
        /// mEmbeddedUpgradeStatus for RunWorkerCompleted to read, because DoWork returns nothing
        /// itself.
        /// </summary>
        private void TempBackgroundWorkerEmbedded_DoWork(object sender, DoWorkEventArgs e)
        {
            EmbeddedProgrammer aEmbeddedProgrammer = new EmbeddedProgrammer(EMBEDDED_PROGRAMMING_INTF.SPI, mEmbeddedUpgradeFileName, false, ref TempBackgroundWorkerEmbedded);
            ERROR_CODE r = aEmbeddedProgrammer.Start();
            if (r == ERROR_CODE.OK)
            {
                mEmbeddedUpgradeStatus = 0;
            }
            else
            {
                mEmbeddedUpgradeStatus = -1;
            }
        }

        /// <summary>
        /// Raised through the context of the thread that called RunWorkerAsync, so on the UI thread
        /// when started from a form. It always reports 100 percent, and only the text tells pass
        /// from fail.
        /// </summary>
        private void TempBackgroundWorkerEmbedded_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mEmbeddedUpgradeStarted = false;

            int percentage = 100;
            string userobject = "EMBEDDED_PROGRAMMING=PASS";


            // The status comes from DoWork. Any ERROR_CODE other than OK was turned into -1 there,
            // so it gives FAIL here.
            if (mEmbeddedUpgradeStatus == 0)
            {
                mCallBackFuncIntStringEmbedded(percentage, userobject);
            }
            else
            {
                userobject = "EMBEDDED_PROGRAMMING=FAIL";
                mCallBackFuncIntStringEmbedded(percentage, userobject);
            }
        }

        /// <summary>
        /// Passes each step of the programmer to the caller. UserState is cast to string, so a
        /// report carrying another type would throw here.
        /// </summary>
        private void TempBackgroundWorkerEmbedded_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int percentage = e.ProgressPercentage;
            string userobject = (string)e.UserState;
            Console.WriteLine(userobject);
            mCallBackFuncIntStringEmbedded(percentage, userobject);
        }
        #endregion

        #region Thread calls 
        /// <summary>
        /// Returns at once. The outcome arrives only through aCallBackFuncIntString, first as
        /// progress reports and then as one final call at 100 percent. Each call builds a new
        /// worker and overwrites the file name and callback fields that the handlers read.
        /// </summary>
        public void UpgradeFirmwareEmbedded(string filename, CallBackFuncIntString aCallBackFuncIntString)
        {
            mEmbeddedUpgradeFileName = filename;

            mCallBackFuncIntStringEmbedded = aCallBackFuncIntString;
            TempBackgroundWorkerEmbedded = new BackgroundWorker();
            TempBackgroundWorkerEmbedded.WorkerReportsProgress = true;
            TempBackgroundWorkerEmbedded.WorkerSupportsCancellation = true;
            TempBackgroundWorkerEmbedded.DoWork += new DoWorkEventHandler(TempBackgroundWorkerEmbedded_DoWork);
            TempBackgroundWorkerEmbedded.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TempBackgroundWorkerEmbedded_RunWorkerCompleted);
            TempBackgroundWorkerEmbedded.ProgressChanged += new ProgressChangedEventHandler(TempBackgroundWorkerEmbedded_ProgressChanged);
            TempBackgroundWorkerEmbedded.RunWorkerAsync();
        }
        #endregion
        #region Command Sending Function with retry and  validation support
        /// <summary>
        /// Sends the command up to three times and stops at the first reply that equals
        /// aExpectedResult exactly, with framing and case included. Returns 0 on a match, -1
        /// otherwise, and leaves the last reply in aReceivedData. Each attempt sends the command
        /// again, so a command that took effect but replied late runs twice. Example: replies
        /// "ERROR_TIMEOUT" and then "OK&lt;EOF&gt;" with expected "OK&lt;EOF&gt;" give 0 after two
        /// sends, about 12 s plus the second reply time.
        /// </summary>
        int SendCommandGetExpectedResultWithReTry(string aCommand, string aExpectedResult, ref string aReceivedData)
        {
            int r = 0;
            // Each pass can wait about 12 s, because SendCommandGetResponse replaces its timeout.
            // Three failures therefore take about 36 s.
            for (int i = 0; i < 3; i++)
            {
                aReceivedData = "";
                SendCommandGetResponse(aCommand, 6000, ref aReceivedData);
                if (aReceivedData == aExpectedResult)
                {
                    r = 0;
                    break;
                }
                else
                {
                    r = -1;
                }
            }
            if (r != 0)
            {
                // Only the final failure is logged, with the command, the expected text and the
                // last reply.
                Util.Log2File(mLogFileName, "SendCommandGetExpectedResultWithReTry::CMD=" + aCommand + ", " + aExpectedResult + ", " + aReceivedData, mLog2File);
            }

            return r;

        }
        #endregion

        #region Command Send and Respond functions

        /// <summary>
        /// Reply sink used for every delivered batch. The data is stored before the flag is set, so
        /// a poller that sees the flag true also reads this batch's text.
        /// </summary>
        private void CommandResponseCallback(ref string aCommandResponse)
        {
            mCommandResponseData = aCommandResponse;
            mCommandResponseReceived = true;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Holds no release steps. Close and CloseBecauseOfMalfunction are what stop the reader and
        /// the port.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region Global API Functions
        // set and get
        public HOST_INTERFACE_TYPE Bus
        {
            // Read by Open to pick the USB dongle path or the COM port path. Setting it does not
            // reopen anything.
            get { return mBus; }
            set { mBus = value; }
        }

        public string BusName
        {
            // On the USB path Open uses this as the dongle serial number. The COM path ignores it
            // and picks its port by description.
            get { return mBusName; }
            set { mBusName = value; }
        }

        /// <summary>
        /// True only while Open's last attempt left a port or dongle open. Close,
        /// CloseBecauseOfMalfunction and the start of Open clear it.
        /// </summary>
        bool mIsInterfaceOpen = false;
        public bool IsInterfaceOpen
        {
	        get { return mIsInterfaceOpen; }
        }	

        /// <summary>
        /// Returns the shared list in Util that ProbeWiHdDevice refills on the USB path. The list
        /// is not copied, so later probes change what callers hold.
        /// </summary>
        public ArrayList GetCyclopsList()
        {
            return Util.mCyclops.mFtdiSerialNoList;
        }

        #endregion //API Functions

        /// <summary>
        /// Leaves the found bus name in aBusName, or an empty string if nothing matched. Over USB
        /// the first dongle listed is used. On COM ports the description must be "SB92xx Host
        /// Serial", alone or after the vendor's name (as Util lists ports), whereas Open matches by
        /// substring.
        /// </summary>
        public static void ProbeWiHdDevice(HOST_INTERFACE_TYPE aBus, ref string aBusName)
        {
            // Cleared first, so callers can test for an empty string to learn that nothing
            // matched.
            aBusName = "";
            if (aBus == HOST_INTERFACE_TYPE.FTDI_USB)
            {
                // Replaces the shared dongle object in Util. Any dongle this instance had open is
                // no longer reachable through Util afterwards.
                Util.mCyclops = new SbCyclops("");
                Util.FindNoOfCyclopsDongle();
                if (Util.mCyclops.mFtdiSerialNoList.Count > 0)
                {
                    // The first serial number listed wins, so with two dongles attached the other
                    // one is never chosen here.
                    Util.mCyclops.mSerialNo = (string)Util.mCyclops.mFtdiSerialNoList[0];
                    aBusName = Util.mCyclops.mSerialNo;
                }
                else
                {
                    Util.MessageBoxShow("ERROR: SK9200DB dongle not found");
                }
            }
            else if (aBus == HOST_INTERFACE_TYPE.PC_COMM_PORT)
            {
                // Refills the shared port list that Open also scans, then takes the first entry
                // whose description fits.
                Util.GetSerialPortDetails(ref Util.mSB92xxHostSerialPortList);
                foreach (SerialPortDetails p in Util.mSB92xxHostSerialPortList)
                {
                    if ((p.mCommPortDescription.EndsWith(" SB92xx Host Serial")) || (p.mCommPortDescription == "SB92xx Host Serial"))
                    {
                        Util.mHostCommPort = p;
                        aBusName = p.mCommPortName;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// On USB it opens the dongle named by mBusName. On a COM port it picks the first port
        /// whose description contains either host serial spelling, reopens it at 115200 baud, 8
        /// data bits, no parity and two stop bits, and records it in Util. When the link is open it
        /// stops any old reader and starts a new one, then returns OK. It returns FILE_IO_ERROR
        /// when setting up the matched port throws, and ERROR when nothing opened. An exception
        /// from listing the ports is rethrown.
        /// </summary>
        public SB_STATUS Open()
        {
            // Stays ERROR when no port matches or the dongle or port fails to open.
            SB_STATUS r = SB_STATUS.ERROR;
            ERROR_CODE s = ERROR_CODE.OK;

            // Cleared first, so a failed attempt never leaves an earlier open state behind.
            mIsInterfaceOpen = false;
            if (mBus == HOST_INTERFACE_TYPE.FTDI_USB)
            {
                Util.mCyclops = new SbCyclops("");
                Util.mCyclops.mSerialNo = mBusName;
                s = Util.mCyclops.Open(Util.mCyclops.mSerialNo);
                if (s == ERROR_CODE.OK)
                {
                    mIsInterfaceOpen = true;
                }


            }
            else if (mBus == HOST_INTERFACE_TYPE.PC_COMM_PORT)
            {
                //Find the device in the system
                try
                {
                    // A failure to list the ports is logged and rethrown, so Open's caller sees
                    // the exception instead of a status.
                    Util.GetSerialPortDetails(ref Util.mSB92xxHostSerialPortList);
                }
                catch (System.Exception e)
                {
                    Util.Log2File(mLogFileName, "GetSerialPortDetails Failed:" + e.Message, mLog2File);
                    throw;
                }
                try
                {
                    // Log only. An empty list makes the index throw, and the catch turns that into
                    // a log line, after which the loop below finds nothing.
                    Util.Log2File(mLogFileName, "Found port number:" + ((SerialPortDetails)Util.mSB92xxHostSerialPortList[0]).mCommPortName, mLog2File);
                }
                catch (System.Exception e)
                {
                    Util.Log2File(mLogFileName, "Viewing GetSerialPortDetails Failed:" + e.Message, mLog2File);
                }
                foreach (SerialPortDetails p in Util.mSB92xxHostSerialPortList)
                {
                    // Substring test, unlike ProbeWiHdDevice, and it accepts both spellings of the
                    // description.
                    if (p.mCommPortDescription.IndexOf("SB92xx Host Serial") != -1 ||
                        p.mCommPortDescription.IndexOf("SB92xx Hostserial") != -1)
                    {
                        Util.mHostCommPort = p;
                        Util.mHostCommPortInText = p.mCommPortName;

                        try
                        {
                            // Asks the device console tool whether a device with the older vendor
                            // id is present. mOldVID is set true here and nowhere reset, so once
                            // seen, Find, Disable and Enable use the older id for the rest of this
                            // object's life.
                            bool wihdtmp = FindWiHDDeviceOld();
                            if (wihdtmp == true)
                            {
                                mOldVID = true;
                            }
                            // Created when null so the IsOpen test below can run.
                            if (Util.mNxpSerialPort == null)
                            {
                                Util.mNxpSerialPort = new System.IO.Ports.SerialPort();
                            }
                            // A port left open from before is closed so its handle is released
                            // before a new SerialPort object opens the same port name.
                            if (Util.mNxpSerialPort.IsOpen)
                            {
                                try
                                {
                                    Util.Log2File(mLogFileName, "Attempting to close port", mLog2File);
                                    Util.mNxpSerialPort.Close();
                                    Util.Log2File(mLogFileName, "Port closed", mLog2File);
                                }
                                catch (System.Exception e2)
                                {
                                    Util.Log2File(mLogFileName, "Close Failed unexpectingly", mLog2File);
                                    string stringdata = string.Format("Type {0}  Message:{1} \r\n Stacktrace{2}", e2.GetType().ToString(), e2.Message, e2.StackTrace);
                                    Util.Log2File(mLogFileName, stringdata, mLog2File);
                                }
                            }
                            if (Util.mNxpSerialPort.IsOpen == false)
                            {
                                // A fresh object is built each time, so settings from an earlier
                                // port object are not reused.
                                Util.mNxpSerialPort = new System.IO.Ports.SerialPort(Util.mHostCommPortInText, 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two);
                                try
                                {
                                    Util.Log2File(mLogFileName, "Attempting to Open port", mLog2File);
                                    // An open failure is logged, not thrown. IsOpen then stays
                                    // false, so mIsInterfaceOpen becomes false and Open returns
                                    // ERROR.
                                    Util.mNxpSerialPort.Open();
                                    Util.Log2File(mLogFileName, "Port Open", mLog2File);
                                }
                                catch (System.Exception e2)
                                {
                                    Util.Log2File(mLogFileName, "Open Failed unexpectingly", mLog2File);
                                    string stringdata = string.Format("Type {0}  Message:{1} \r\n Stacktrace{2}", e2.GetType().ToString(), e2.Message, e2.StackTrace);
                                    Util.Log2File(mLogFileName, stringdata, mLog2File);
                                }
                                // Set after Open on the new object: RTS off and no flow control.
                                Util.mNxpSerialPort.RtsEnable = false;
                                Util.mNxpSerialPort.Handshake = System.IO.Ports.Handshake.None;
                                mIsInterfaceOpen = Util.mNxpSerialPort.IsOpen;
                            }
                            // Only the first matching port is tried, even when opening it failed.
                            s = ERROR_CODE.OK;
                            break;

                        }
                        catch (System.Exception e1)
                        {
                            // Any exception while probing or opening the matched port ends the
                            // search with FILE_IO_ERROR, and mIsInterfaceOpen stays false, so no
                            // reader is started.
                            string stringdata = string.Format("Type {0}  Message:{1} \r\n Stacktrace{2}", e1.GetType().ToString(), e1.Message, e1.StackTrace);
                            Util.Log2File(mLogFileName, stringdata, mLog2File);
                            r = SB_STATUS.FILE_IO_ERROR;
                            break;
                        }

                    }
                }
            }

            if (mIsInterfaceOpen)
            {
                // The old reader must finish before a new one takes the port. CancelAsync only
                // sets a flag. IsBusy clears when the completion posted to the creating thread
                // runs, so pumping messages here lets that happen when Open runs on the UI thread.
                if (mBackGroundWorkerForHost != null)
                {
                    if (mBackGroundWorkerForHost != null)
                    {
                        mBackGroundWorkerForHost.CancelAsync();
                        while (mBackGroundWorkerForHost.IsBusy)
                        {
                            Thread.Sleep(10);
                            Application.DoEvents();
                        }
                    }
                    mBackGroundWorkerForHost.Dispose();
                    mBackGroundWorkerForHost = null;
                }
                r = SB_STATUS.OK;
                // A fresh worker each time. Progress reporting is how batches reach the sink, and
                // cancellation is how Close and SendCommandAndClose stop it.
                mBackGroundWorkerForHost = new BackgroundWorker();
                mBackGroundWorkerForHost.DoWork += new DoWorkEventHandler(mBackGroundWorkerForHost_DoWork);
                mBackGroundWorkerForHost.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBackGroundWorkerForHost_RunWorkerCompleted);
                mBackGroundWorkerForHost.ProgressChanged += new ProgressChangedEventHandler(mBackGroundWorkerForHost_ProgressChanged);
                mBackGroundWorkerForHost.WorkerReportsProgress = true;
                mBackGroundWorkerForHost.WorkerSupportsCancellation = true;
                mBackGroundWorkerForHost.RunWorkerAsync();

            }

            return r;
        }

        /// <summary>
        /// Waits for the reader to stop, then closes the shared serial port. Errors while closing,
        /// such as no port object on the USB path, are swallowed, and the result is OK every time.
        /// </summary>
        public SB_STATUS Close()
        {
            mIsInterfaceOpen = false;
            SB_STATUS r = SB_STATUS.OK;
            CloseHostCommunication(false);
            try
            {
                mIsInterfaceOpen = false;
                Util.mNxpSerialPort.Close();
            }
            catch (System.Exception)
            {
            }
            return r;
        }

        /// <summary>
        /// Same as Close but does not wait for the reader. This suits callers on the reader's own
        /// thread, such as a handler of the malfunction event it raises, where waiting for IsBusy
        /// would never end.
        /// </summary>
        public SB_STATUS CloseBecauseOfMalfunction()
        {
            mIsInterfaceOpen = false;
            SB_STATUS r = SB_STATUS.OK;
            CloseHostCommunication(true);
            try
            {
                mIsInterfaceOpen = false;
                Util.mNxpSerialPort.Close();
            }
            catch (System.Exception)
            {
            }
            return r;
        }

 

        /// <summary>
        /// aTimeOut is overwritten with 240, so every caller waits 240 polls of 50 ms, about 12 s,
        /// whatever it passes. On timeout it returns ERROR_CODE.ERROR (-1000) and aResult becomes
        /// "ERROR_TIMEOUT". The reply is matched only by timing: it is the first non-log batch the
        /// reader delivers after the flag is cleared.
        /// </summary>
        public ERROR_CODE SendCommandGetResponse(string aCommand, int aTimeOut, ref string aResult)
        {
            Util.Log2File(mLogFileName, "SendCommandGetResponse::TX=" + aCommand, mLog2File);
            aTimeOut = 240;
            Console.WriteLine("TX=" + aCommand + "\n");
            ERROR_CODE r = ERROR_CODE.OK;
            // The sink is set again here, so replies go to CommandResponseCallback even if
            // something else replaced it.
            mCallBackFuncString = new CallBackFuncString(CommandResponseCallback);

            // Same lock the reader takes when it removes a command, so the list is never changed
            // by both threads at once.
            lock (this)
            {
                mCommandToBeSendToHost.Add(aCommand);
            }
            bool isResponseReceived = false;
            // Cleared after the command is queued. The first batch the sink receives from now on
            // counts as the reply, whatever command it belongs to.
            mCommandResponseReceived = false;
            for (; aTimeOut != 0; aTimeOut--)
            {
                if (mCommandResponseReceived == true)
                {
                    isResponseReceived = true;
                    break;
                }
                Thread.Sleep(50);
                // When this runs on the UI thread, the reply arrives through ProgressChanged on
                // that same thread. Pumping messages here is what lets the flag become true at
                // all.
                Application.DoEvents();
            }
            if (isResponseReceived == false)
            {
                aResult = "ERROR_TIMEOUT";
                r = ERROR_CODE.ERROR;
            }
            else
            {
                aResult = mCommandResponseData;
            }

            Console.WriteLine("RX=" + aResult + "\n");
            Util.Log2File(mLogFileName, "SendCommandGetResponse::RX=" + aResult, mLog2File);
            return r;
        }

        /// <summary>
        /// Queues the command and returns without waiting. Its reply still reaches the sink, so it
        /// can be taken as the answer by a SendCommandGetResponse that starts before that reply
        /// arrives.
        /// </summary>
        public ERROR_CODE SendCommand(string aCommand)
        {
            Util.Log2File(mLogFileName, "SendCommand::" + aCommand, mLog2File);
            Console.WriteLine("TX=" + aCommand + "\n");
            ERROR_CODE r = ERROR_CODE.OK;
            lock (this)
            {
                mCommandToBeSendToHost.Add(aCommand);
            }
            return r;
        }

        /// <summary>
        /// Read by the reader's ProgressChanged handler when a batch carries host log tags.
        /// </summary>
        public bool CaptureLog
        {
            get { return mCaptureLog; }
            set { mCaptureLog = value; }
        }

		#region Constructor and Destructor
		/// <summary>
		/// Sets up logging, stores the callbacks and bus choice, resets shared state in Util, loads
		/// the ini files, starts the USB plug watchers and starts the task worker. It does not open
		/// the link. Open must be called before any command can go out, because only Open starts
		/// the reader.
		/// </summary>
		public WiHDExplorerInterfaceAPI(HOST_INTERFACE_TYPE aBus, string aBusName, SbWiHdEventCallBackFunction aEventCallback, ProgressCallback aProgressCallback)
		{
            Util.Constructor();
            Console.WriteLine(Util.mLogFolderPath);
            // Command logging is on when a file or a folder named debug_on exists in the log
            // folder. Each run then gets its own log file named by the date text.
            if (System.IO.File.Exists(Util.mLogFolderPath + "\\debug_on") == true || System.IO.Directory.Exists(Util.mLogFolderPath + "\\debug_on") == true)
            {
                mLogFileName = Util.mLogFolderPath + "\\CmdLog_" + Util.GetDateInString() + ".log";
                // Removes forward slashes, which the date text may contain. The folder part uses
                // backslashes, so it stays intact.
                mLogFileName = mLogFileName.Replace("/", "");
                mLog2File = true;
                Console.WriteLine("DEBUG_ON");
            }
            else
            {
                mLogFileName = "";
                mLog2File = false;
                Console.WriteLine("DEBUG_OFF");
            }
            Console.WriteLine(mLogFileName);
            mSbWiHdEventCallBackFunction = aEventCallback;
            mProgressCallback = aProgressCallback;
            // Replies that arrive before the first SendCommandGetResponse have a sink too.
            mCallBackFuncString = new CallBackFuncString(CommandResponseCallback);
            mBus = aBus;
            mBusName = aBusName;
            mIsInterfaceOpen = false;

            // These are static Util fields shared by every instance, so creating a second instance
            // resets the port and dongle selection the first one relies on.
            Util.mHostOnModule = true;
            Util.mCyclops.mSerialNo = "";
            Util.mHostCommPortInText = "";

            WiHDExplorerUtil.Init();
            Util.LoadIniFiles();
            Util.mHostInterfaceType = aBus;
            // Both watchers are started here and kept in public fields. Their events arrive on WMI
            // threads.
            AddInsertUSBHandler();
            AddRemoveUSBHandler();

            // Runs for the life of the object, taking queued tasks from mTaskList one at a time.
            mBackGroundWorkerProcessTask = new BackgroundWorker();
            mBackGroundWorkerProcessTask.WorkerReportsProgress = true;
            mBackGroundWorkerProcessTask.WorkerSupportsCancellation = true;
            mBackGroundWorkerProcessTask.DoWork += new DoWorkEventHandler(mBackGroundWorkerProcessTask_DoWork);
            mBackGroundWorkerProcessTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBackGroundWorkerProcessTask_RunWorkerCompleted);
            mBackGroundWorkerProcessTask.ProgressChanged += new ProgressChangedEventHandler(mBackGroundWorkerProcessTask_ProgressChanged);
            mBackGroundWorkerProcessTask.RunWorkerAsync();

		}

		~WiHDExplorerInterfaceAPI()
		{
		}

        #endregion
        // for 64 bit OS plug and play

        public ManagementEventWatcher mManagementEventWatcherInsert;
        /// <summary>
        /// Filled by the two Add handlers below. A start that throws leaves the field as it was and
        /// prints only the message, so plug events of that kind are then never raised.
        /// </summary>
        public ManagementEventWatcher mManagementEventWatcherUnplug;

        /// <summary>
        /// Asks WMI to check every second for USB controller-device links being deleted and calls
        /// USBRemoved for each. Any failure is printed, so removal events may silently be missing.
        /// </summary>
        public void AddRemoveUSBHandler()
        {
            WqlEventQuery query;
            ManagementScope scope = new ManagementScope("root\\CIMV2");
            try
            {
                scope.Options.EnablePrivileges = true;
                query = new WqlEventQuery();
                query.EventClassName = "__InstanceDeletionEvent";
                query.WithinInterval = new TimeSpan(0, 0, 1);
                query.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
                mManagementEventWatcherUnplug = new ManagementEventWatcher(scope, query);
                mManagementEventWatcherUnplug.EventArrived += new EventArrivedEventHandler(USBRemoved);
                mManagementEventWatcherUnplug.Start();
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Same as AddRemoveUSBHandler for creation events, routed to USBAdded.
        /// </summary>
        public void AddInsertUSBHandler()
        {
            WqlEventQuery query;
            ManagementScope scope = new ManagementScope("root\\CIMV2");
            try
            {
                scope.Options.EnablePrivileges = true;
                query = new WqlEventQuery();
                query.EventClassName = "__InstanceCreationEvent";
                query.WithinInterval = new TimeSpan(0, 0, 1);
                query.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
                mManagementEventWatcherInsert = new ManagementEventWatcher(scope, query);
                mManagementEventWatcherInsert.EventArrived += new EventArrivedEventHandler(USBAdded);
                mManagementEventWatcherInsert.Start();
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Handles either event class the same way as USBRemoved. A creation counts as the module
        /// only when the new device's Name contains the host serial description. A deletion is
        /// confirmed by scanning all USB devices, because the removed device can no longer be
        /// queried. ManagementException is swallowed, which covers a device that vanished while
        /// being read.
        /// </summary>
        public void USBAdded(object sender, EventArgs ee)
        {
            Console.WriteLine("A USB device inserted");
            Util.Log2File(mLogFileName, "A USB device inserted", mLog2File);
            EventArrivedEventArgs e = (EventArrivedEventArgs)ee;
            // TargetInstance is the controller-to-device link, and its Dependent property is the
            // object path of the device itself.
            ManagementBaseObject instance = (ManagementBaseObject)e.NewEvent["TargetInstance"];
            using (ManagementObject device = new ManagementObject(instance["Dependent"].ToString()))
            {
                if (device != null)
                {
                    try
                    {
                        if (e.NewEvent.ClassPath.ClassName.Equals("__InstanceDeletionEvent"))
                        {
                            if (IsDevicePresent() == false)
                            {
                                OnUsbEventHandler(false);
                            }
                        }
                        else if (e.NewEvent.ClassPath.ClassName.Equals("__InstanceCreationEvent") && device.Properties.Count > 0)
                        {
                            if (device.Properties["Name"].Value.ToString().Contains("SB92xx Host Serial"))
                            {
                                OnUsbEventHandler(true);
                            }
                        }
                    }
                    catch (ManagementException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// A removal is reported only when IsDevicePresent finds no host serial device left.
        /// Unplugging some other USB device while the module stays attached therefore raises
        /// nothing.
        /// </summary>
        public void USBRemoved(object sender, EventArgs ee)
        {
            EventArrivedEventArgs e = (EventArrivedEventArgs)ee;
            Console.WriteLine("A USB device removed");
            Util.Log2File(mLogFileName, "A USB device removed", mLog2File);
            ManagementBaseObject instance = (ManagementBaseObject)e.NewEvent["TargetInstance"];
            using (ManagementObject device = new ManagementObject(instance["Dependent"].ToString()))
            {
                if (device != null)
                {
                    try
                    {
                        if (e.NewEvent.ClassPath.ClassName.Equals("__InstanceDeletionEvent"))
                        {
                            if (IsDevicePresent() == false)
                            {
                                OnUsbEventHandler(false);
                            }
                        }
                        else if (e.NewEvent.ClassPath.ClassName.Equals("__InstanceCreationEvent") && device.Properties.Count > 0 && device.Properties["Name"].Value.ToString().Contains("SB92xx Host Serial"))
                        {
                            OnUsbEventHandler(true);
                        }
                    }
                    catch (ManagementException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Walks every USB controller-device link and reads each device's Name. It returns true on
        /// the first one containing the host serial description. Any exception gives false, so a
        /// WMI failure looks like a removal to the callers.
        /// </summary>
        public bool IsDevicePresent()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_USBControllerDevice");
                foreach (ManagementObject controllerDevice in searcher.Get())
                {
                    using (ManagementObject device = new ManagementObject(controllerDevice["Dependent"].ToString()))
                    {
                        if (device != null && device.Properties.Count > 0 && device.Properties["Name"].Value.ToString().Contains("SB92xx Host Serial"))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Muted by mSkipUsbEvent while an upgrade moves the module on and off the bus. The event
        /// callback is invoked on the WMI thread that raised the event.
        /// </summary>
        public void OnUsbEventHandler(bool b)
        {
            if (mSkipUsbEvent)
            {
                return;
            }
            if (b)
            {
                mSbWiHdEventCallBackFunction("WIHD_INSERTED", WIHD_EVENTS.NOTIFY_DEVICE_ADDED);
                Console.WriteLine("WiHD inserted");
            }
            else
            {
                mSbWiHdEventCallBackFunction("WIHD_REMOVED", WIHD_EVENTS.NOTIFY_DEVICE_REMOVED);
                Console.WriteLine("WiHD removed");
            }
        }

        /// <summary>
        /// Resets defaults in the baseband, the network list and then the host. A failed baseband
        /// or network defaults step is only logged, while a failed reset step returns ERROR at
        /// once. The host defaults step is only logged, so the method can return OK after one of
        /// its steps failed. Waits add up to 0.1 s + 1 s + 5 s on top of the replies.
        /// </summary>
        public SB_STATUS FactoryDefault()
        {
            SB_STATUS r = SB_STATUS.OK;
            // Local to this method. Only the returned SB_STATUS tells the caller how it went.
            WiHD_Result_t result = new WiHD_Result_t();
            int ret;
            string response = "";
            try
            {
                ret = SendCommandGetExpectedResultWithReTry("bbcmd \"nvram_set_defaults\"", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "ERROR:FactoryDefault Baseband - nvram_set_defaults", mLog2File);
                }
                // The expected text is five acknowledgements back to back. The reader joins the
                // non-log packets of one batch without separators, so all five must arrive in the
                // same delivery.
                ret = SendCommandGetExpectedResultWithReTry("set_wvan_defaults 0", "OK<EOF>OK<EOF>OK<EOF>OK<EOF>OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "ERROR:FactoryDefault Baseband - set_wvan_defaults 0", mLog2File);
                }
                // Reset line held and released 100 ms apart, then 1 s passes before the host step.
                ret = SendCommandGetExpectedResultWithReTry("bbreset 1", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "ERROR:FactoryDefault Baseband - bbreset 1", mLog2File);
                    return SB_STATUS.ERROR;
                }
                Thread.Sleep(100);
                ret = SendCommandGetExpectedResultWithReTry("bbreset 0", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "ERROR:FactoryDefault Baseband - bbreset 0", mLog2File);
                    return SB_STATUS.ERROR;
                }
                Thread.Sleep(1000);
            }
            catch (System.Exception)
            {
                r = SB_STATUS.ERROR;
            }
            try
            {
                response = "";
                // Host defaults are attempted even when the baseband steps above threw.
                ret = SendCommandGetExpectedResultWithReTry("nvram_set_defaults", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    Util.Log2File(mLogFileName, "ERROR:FactoryDefault - Host-1", mLog2File);
                }
                // Two sleeps, together a 5 s pause before returning.
                Thread.Sleep(2000);
                Thread.Sleep(3000);
            }
            catch (System.Exception e)
            {
                r = SB_STATUS.ERROR;
                Util.Log2File(mLogFileName, "Exception=" + e.Message, mLog2File);
            }
            return r;
        }

        #region Host upgrade via boot loader
        /// <summary>
        /// Runs on a pool thread. Status -2 marks a run in progress until Program returns. Setting
        /// mHostProgrammingStarted makes the reader skip its writes and reads while the boot loader
        /// object works, and the worker is handed over so progress goes through it.
        /// </summary>
        private void TempBackGroundWorkerHostUpgrade_DoWork(object sender, DoWorkEventArgs e)
        {
            mHostUpgradeStatus = -2;
            mHostProgrammingStarted = true;
            mAtmel91SambaWithStage1BootLoaderObject = new Atmel91SambaWithStage1BootLoader(mHostUpgradeFileName, TempBackGroundWorkerHostUpgrade);
            mAtmel91SambaWithStage1BootLoaderObject.mReportProgressViamUserBackgroundWorker = true;
            mHostUpgradeStatus = mAtmel91SambaWithStage1BootLoaderObject.Program(false);
        }

        /// <summary>
        /// Clears the programming flag so the reader resumes, then reports 100 percent. PASS is
        /// reported only when Program returned 0.
        /// </summary>
        private void TempBackGroundWorkerHostUpgrade_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            int percentage = 100;
            string userobject = "HOST_PROGRAMMING=PASS";
            mHostProgrammingStarted = false;
            if (mHostUpgradeStatus == 0)
            {
                mCallBackFuncIntStringHost(percentage, userobject);
            }
            else
            {
                userobject = "HOST_PROGRAMMING=FAIL";
                mCallBackFuncIntStringHost(percentage, userobject);
            }
        }

        /// <summary>
        /// Forwards the boot loader programmer's progress. UserState must be a string or the cast
        /// throws.
        /// </summary>
        private void TempBackGroundWorkerHostUpgrade_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int percentage = e.ProgressPercentage;
            string userobject = (string)e.UserState;
            Console.WriteLine(userobject);
            mCallBackFuncIntStringHost(percentage, userobject);
        }

        /// <summary>
        /// Returns at once. Progress and the final PASS or FAIL text reach aCallBackFuncIntString
        /// through the handlers above.
        /// </summary>
        public void UpgradeFirmwareHost(string filename, CallBackFuncIntString aCallBackFuncIntString)
        {
            mHostUpgradeFileName = filename;
            mCallBackFuncIntStringHost = aCallBackFuncIntString;
            TempBackGroundWorkerHostUpgrade = new BackgroundWorker();
            TempBackGroundWorkerHostUpgrade.WorkerReportsProgress = true;
            TempBackGroundWorkerHostUpgrade.WorkerSupportsCancellation = true;
            TempBackGroundWorkerHostUpgrade.DoWork += new DoWorkEventHandler(TempBackGroundWorkerHostUpgrade_DoWork);
            TempBackGroundWorkerHostUpgrade.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TempBackGroundWorkerHostUpgrade_RunWorkerCompleted);
            TempBackGroundWorkerHostUpgrade.ProgressChanged += new ProgressChangedEventHandler(TempBackGroundWorkerHostUpgrade_ProgressChanged);
            TempBackGroundWorkerHostUpgrade.RunWorkerAsync();
        }

        public string BootLoaderHostVersionNo
        {
            get { return mBootLoaderHostVersionNo; }
        }
        #endregion

        /// <summary>
        /// Cuts aLength bytes starting at aOffsetInFile into 256-byte blocks and builds one quoted
        /// pgmapp command per block, skipping blocks that are all 0xFF. Each block is followed by
        /// its CRC32 in four bytes, most significant first, all as hex text. Leftover bytes beyond
        /// a multiple of 256 are not sent. Example: aLength 4096 gives 16 blocks, and block 3
        /// targets aAddress + 768 and reads from aOffsetInFile + 768.
        /// </summary>
        private void PrepareBufferForEmbeddedCpu(byte[] aBuffer, int aOffsetInFile, uint aAddress, int aLength, ref ArrayList CommandList)
        {
            CommandList.Clear();
            //-----------------
            int TransferSizePerCommand = 256;
            // Integer division, so a length of 4200 still gives 16 blocks and the last 104 bytes
            // are dropped.
            int totalcnt = aLength / TransferSizePerCommand;
            uint TempAddress = 0;
            int TempOffset = 0;
            bool IsHexFF = true;
            //-----------------
            for (int i = 0; i < totalcnt; i++)
            {
                // The file offset and the target address move in step, so block i always comes
                // from offset + i*256 and goes to address + i*256.
                TempOffset = aOffsetInFile + (i * TransferSizePerCommand);
                TempAddress = (uint)(aAddress + (i * TransferSizePerCommand));
                IsHexFF = true;
                for (int j = 0; j < TransferSizePerCommand; j++)
                {
                    if (aBuffer[TempOffset + j] != 0xFF)
                    {
                        IsHexFF = false;
                        break;
                    }
                }
                // A block of only 0xFF bytes produces no command, so the list can be shorter than
                // totalcnt and even empty.
                if (IsHexFF == false)
                {
                    byte[] data = new byte[TransferSizePerCommand + 4];
                    int k;
                    for (k = 0; k < TransferSizePerCommand; k++)
                    {
                        data[k] = aBuffer[TempOffset + k];
                    }
                    // The CRC covers only the 256 data bytes, and the result is placed in the four
                    // spare bytes at the end of data.
                    uint crc = Util.GenerateCRC32(ref data, 0, TransferSizePerCommand);
                    data[TransferSizePerCommand] = (byte)((crc >> 24) & 0xFF);
                    data[TransferSizePerCommand + 1] = (byte)((crc >> 16) & 0xFF);
                    data[TransferSizePerCommand + 2] = (byte)((crc >> 8) & 0xFF);
                    data[TransferSizePerCommand + 3] = (byte)((crc >> 0) & 0xFF);
                    //--------------
                    string Temp = "";
                    //--------------
                    Temp += "bbcmd \"pgmapp ";
                    // Split on spaces, the finished command yields "bbcmd", "\"pgmapp" and then
                    // this address, which is why the embedded progress text reads field 2.
                    Temp += Util.GetHexaAsciiString(TempAddress) + " ";
                    string temp;
                    foreach (byte b in data)
                    {
                        temp = Util.GetHexaAsciiString(b);
                        temp = temp.Replace("0x", "");
                        Temp += temp;
                    }
                    Temp += "\"";
                    CommandList.Add(Temp);
                }
            }
        }


        /// <summary>
        /// Writes the two all-zero blocks from HostFatTableAllZero, one attempt each. It returns -1
        /// at the first reply that is not exactly "OK&lt;EOF&gt;", and 0 when both succeed.
        /// </summary>
        public int ClearFat1()
        {
            string Fat1 = "";
            string Fat2 = "";
            HostFatTableAllZero(ref Fat1, ref Fat2);
            //-------------------
            string response = "";
            SendCommandGetResponse(Fat1, 6000, ref response);
            if (response != "OK<EOF>")
            {
                return -1;
            }
            SendCommandGetResponse(Fat2, 6000, ref response);
            if (response != "OK<EOF>")
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Example Output:
        /// Fat1 = [pgmflash 0x13F600 00000000000000000000....41278A9D]
        /// Fat2 = [pgmflash 0x13F700 00000000000000000000....41278A9D]
        /// </summary>
        /// <param name="aFat1"></param>
        /// <param name="aFat2"></param>
        public void HostFatTableAllZero(ref string aFat1, ref string aFat2)
        {
            int TransferSizePerCommand = 256;
            //----------------
            uint Address = (uint)0x13F600;

            // A new array is all zeros, so the 256 data bytes need no filling.
            byte[] data = new byte[(TransferSizePerCommand + 4)];

            // CRC of 256 zero bytes, appended most significant byte first like the other block
            // builders.
            uint crc = Util.GenerateCRC32(ref data, 0, TransferSizePerCommand);
            data[TransferSizePerCommand] = (byte)((crc >> 24) & 0xFF);
            data[TransferSizePerCommand + 1] = (byte)((crc >> 16) & 0xFF);
            data[TransferSizePerCommand + 2] = (byte)((crc >> 8) & 0xFF);
            data[TransferSizePerCommand + 3] = (byte)((crc >> 0) & 0xFF);
            //----- byte[] to string
            string s1 = "";
            string Temp = "pgmflash " + Util.GetHexaAsciiString(Address) + " ";
            string temp;
            foreach (byte b in data)
            {
                temp = Util.GetHexaAsciiString(b);
                temp = temp.Replace("0x", "");
                s1 += temp;
            }
            aFat1 = Temp + s1;
            //----------------
            Address = (uint)0x13F600 + 0x100;
            // The second block reuses the same hex payload at 0x13F600 + 0x100 = 0x13F700.
            aFat2 = "pgmflash " + Util.GetHexaAsciiString(Address) + " " + s1;
        }

        /// <summary>
        /// Like PrepareBufferForEmbeddedCpu, but it emits unquoted pgmflash commands and adds
        /// 0x100000 to every target address. Split on spaces, field 1 of each command is that
        /// address, which the host progress text reads. Example: the host upgrade's single block
        /// with aAddress 0x3F600 lands at 0x13F600, the same address HostFatTableAllZero writes
        /// first.
        /// </summary>
        private void PrepareBufferForHostCpu(byte[] aBuffer, int aOffsetInFile, uint aAddress, int aLength, ref ArrayList CommandList)
        {
            CommandList.Clear();
            //-----------------
            int TransferSizePerCommand = 256;
            // Whole blocks only, so aLength 256 gives exactly one command.
            int totalcnt = aLength / TransferSizePerCommand;
            uint TempAddress = 0;
            int TempOffset = 0;
            bool IsHexFF = true;
            //-----------------
            for (int i = 0; i < totalcnt; i++)
            {
                TempOffset = aOffsetInFile + (i * TransferSizePerCommand);
                TempAddress = (uint)(aAddress + (i * TransferSizePerCommand));
                IsHexFF = true;
                for (int j = 0; j < TransferSizePerCommand; j++)
                {
                    if (aBuffer[TempOffset + j] != 0xFF)
                    {
                        IsHexFF = false;
                        break;
                    }
                }
                if (IsHexFF == false)
                {
                    byte[] data = new byte[TransferSizePerCommand + 4];
                    int k;
                    for (k = 0; k < TransferSizePerCommand; k++)
                    {
                        data[k] = aBuffer[TempOffset + k];
                    }
                    uint crc = Util.GenerateCRC32(ref data, 0, TransferSizePerCommand);
                    data[TransferSizePerCommand] = (byte)((crc >> 24) & 0xFF);
                    data[TransferSizePerCommand + 1] = (byte)((crc >> 16) & 0xFF);
                    data[TransferSizePerCommand + 2] = (byte)((crc >> 8) & 0xFF);
                    data[TransferSizePerCommand + 3] = (byte)((crc >> 0) & 0xFF);
                    //--------------
                    string Temp = "";
                    //--------------
                    Temp += "pgmflash ";
                    // The target is aAddress + 0x100000. The boot loader upgrade passes address 0,
                    // so its first block goes to 0x100000.
                    Temp += Util.GetHexaAsciiString(TempAddress + (uint)0x100000) + " ";
                    string temp;
                    foreach (byte b in data)
                    {
                        temp = Util.GetHexaAsciiString(b);
                        temp = temp.Replace("0x", "");
                        Temp += temp;
                    }
                    CommandList.Add(Temp);
                }
            }
        }
        /// <summary>
        /// Trims outer white space, then strips the reply tags and "&lt;EOF&gt;" in several
        /// spellings, keeping inner line breaks that callers split on. Example:
        /// "&lt;ERSP&gt;OK&lt;/ERSP&gt;\n&lt;EOF&gt;" becomes "&lt;ERSP&gt;OK&lt;EOF&gt;", then
        /// "&lt;ERSP&gt;OK", then "OK". "ERROR_TIMEOUT" has no tags and passes unchanged, so
        /// callers can still test for it after filtering.
        /// </summary>
        private void FilterResposne(ref string aData)
        {
            aData = aData.TrimStart(null);
            aData = aData.TrimEnd(null);
            aData = aData.Trim();
            aData = aData.Replace("</ERSP>\n", "");
            aData = aData.Replace("<EOF>\n", "");
            aData = aData.Replace("\n</ERSP>", "");
            aData = aData.Replace("\n<EOF>", "");
            aData = aData.Replace("<EOF>", "");
            aData = aData.Replace("<ERSP>", "");
            aData = aData.Replace("</ERSP>", "");
            aData = aData.Replace("</ERSP>\n", "");
            aData = aData.Replace("<EOF>\n", "");
        }
        /// <summary>
        /// Keeps the text after the first '='. Example: "name=0x01" becomes "0x01". A reply without
        /// '=' is left as it was.
        /// </summary>
        private void FilterNvramgetResposne(ref string aData)
        {
            string SD = aData.ToString();
            int a = 0;
            a = SD.IndexOf("=");
            if (a != -1)
            {
                SD = SD.Remove(0, a + 1);
                aData = SD;
            }
        }
        /// <summary>
        /// Programs 20 KB from file offset 0x200000 to flash 0x100000 through the running host
        /// application. This happens only when the "version" reply shows the host is not in boot
        /// loader mode, after holding the baseband in reset. A host already in boot loader mode
        /// writes nothing and gets -1. The result is 0 only when every block is acknowledged. The
        /// early returns leave mSkipUsbEvent set, and the SET_HOST_BOOTLOADER branch clears it.
        /// </summary>
        private int CommonCodeForHostBootLoaderUpgrade(TaskObject aTaskObject, ref WiHD_Result_t result)
        {
            mHostBootLoaderUpgradeStatus = -1;
            // Type names are compared as strings. Other input or output types skip the work, and
            // the initial -1 is returned.
            if ((aTaskObject.mInputObject.GetType().Name == "WiHD_Firmware_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
            {
                mSkipUsbEvent = true;
                HostBootLoader = (WiHD_Firmware_t)aTaskObject.mInputObject;
                byte[] FileContent = new byte[1];
                int FileLength = 0;
                Util.Log2File(mLogFileName, "Host programming, FileName=" + HostBootLoader.FileName, mLog2File);
                Util.Log2File(mLogFileName, "HOST_BOOTLOADER_PROGRAMMING_WILL_START ...", mLog2File);
                // FileContent is replaced by the file's bytes, which must reach the end of the
                // boot loader part at 0x205000: a missing or shorter file fails here.
                Util.ReadBinaryFile(HostBootLoader.FileName, ref FileContent, -1, ref FileLength, false);
                if (FileLength < 0x200000 + 20 * 1024)
                {
                    return -1;
                }
                int addr = 0;
                int length = 20 * 1024;
                ArrayList CommandList = new ArrayList();
                string response = "";
                int i1 = 0;
                string s = "";
                string[] SplittedStrings = null;
                mHostUpgradeStatus = -1;
                mSkipUsbEvent = true;
                // A timeout here aborts before anything is written.
                SendCommandGetResponse("version", 3000, ref response);
                FilterResposne(ref response);
                if (response == "ERROR_TIMEOUT")
                {
                    return -1;
                }
                if (response != mBootLoaderHostVersionNo && response.IndexOf("SB_HOST_BOOTLOADER_") ==-1)
                {
                    // The baseband is held in reset before the host flash is written. This reset
                    // is never released in this method.
                    int ret = SendCommandGetExpectedResultWithReTry("bbreset 1", "OK<EOF>", ref response);
                    if (ret != 0)
                    {
                        Util.Log2File(mLogFileName, "ERROR:CommonCodeForHostFirmwareUpgrade - aborting-1", mLog2File);
                        return -1;
                    }
                    Thread.Sleep(100);

                    int TotalErrCnt = 0;
                    i1 = 0;
                    // 20480 bytes make 80 block commands, minus any block that is all 0xFF.
                    PrepareBufferForHostCpu(FileContent, 0x200000, (uint)addr, length, ref CommandList);
                    foreach (string s1 in CommandList)
                    {
                        s = s1;
                        response = "";
                        int cnt = 0;
                        // Up to three sends per block. cnt reaches 3 only when none returned
                        // exactly "OK<EOF>", and then the whole write stops.
                        for (cnt = 0; cnt < 3; cnt++)
                        {
                            SendCommandGetResponse(s, 6000, ref response);
                            if (response == "OK<EOF>")
                            {
                                break;
                            }
                        }
                        if (cnt == 3)
                        {
                            TotalErrCnt++;
                            break;
                        }
                        SplittedStrings = s.Split(' ');
                        // Integer percentage of blocks done before this one. Example: with 80
                        // commands, the block at index 40 reports 40*100/80 = 50.
                        mProgressCallback(i1 * 100 / CommandList.Count, "HOST_BOOTLOADER, Address=" + SplittedStrings[1] + " Result=" + response);
                        i1++;
                    }

                    if (TotalErrCnt == 0)
                    {
                        try
                        {
                            // If the command list was empty, SplittedStrings is still null and
                            // this throws. The catch skips the report and the status still becomes
                            // 0.
                            mProgressCallback(100, "HOST_BOOTLOADER, Address=" + SplittedStrings[1] + " Result=" + response);
                        }
                        catch (System.Exception)
                        {
                        }
                        mHostBootLoaderUpgradeStatus = 0;
                    }

                }
            }
            mSkipUsbEvent = false;
            return mHostBootLoaderUpgradeStatus;
        }

        /// <summary>
        /// Chooses which vendor id Find, Disable and Enable pass to the device console tool. Open
        /// sets it true when that tool finds the older id.
        /// </summary>
        bool mOldVID = false;
        /// <summary>
        /// Upgrades the host application. If the host is not already in boot loader mode, it resets
        /// the baseband, sends the host into its boot loader, waits and reopens the port. It then
        /// writes one 256-byte block from file offset 0x27F600 to 0x13F600 and 934 blocks from
        /// 0x245000 to 0x105000. After both writes succeed it resets the host, reopens the port and
        /// turns the baseband back on. It returns 0 when every block was acknowledged, even if the
        /// final reopen failed.
        /// </summary>
        private int CommonCodeForHostFirmwareUpgrade(TaskObject aTaskObject, ref WiHD_Result_t result)
        {
            mHostUpgradeStatus = -1;
            if ((aTaskObject.mInputObject.GetType().Name == "WiHD_Firmware_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
            {
                mSkipUsbEvent = true;
                Hostfirmware = (WiHD_Firmware_t)aTaskObject.mInputObject;
                byte[] FileContent = new byte[1];
                int FileLength = 0;

                Util.Log2File(mLogFileName, "Host programming, FileName=" + Hostfirmware.FileName, mLog2File);
                Util.ReadBinaryFile(Hostfirmware.FileName, ref FileContent, -1, ref FileLength, false);
                // The file must reach the end of the block at 0x27F600: a missing or shorter file
                // fails before the host leaves its application.
                if (FileLength < 0x27F600 + 256)
                {
                    return -1;
                }

                int AddressBase = 0x3F600;
                int TransferSizePerCommand = 256;
                int length = 20 * 1024;
                // 0x3F600 - 0x5000 = 0x3A600 bytes, that is 934 blocks of 256. It runs from file
                // offset 0x245000 up to 0x27F600, where the single block starts.
                int lengthCPU2 = AddressBase - length;
                ArrayList CommandList = new ArrayList();
                string response = "";
                int i1 = 0;
                string s = "";
                string[] SplittedStrings = null;
                //--------
                mHostUpgradeStatus = -1;
                mSkipUsbEvent = true;
                //--------

                SendCommandGetResponse("version", 3000, ref response);
                // After filtering, a timeout still reads "ERROR_TIMEOUT", and it aborts before the
                // host is touched.
                FilterResposne(ref response);
                if (response == "ERROR_TIMEOUT")
                {
                    return -1;
                }
                if ((response != mBootLoaderHostVersionNo) && response.IndexOf("SB_HOST_BOOTLOADER_") ==-1)
                {
                    // The baseband is held in reset before the host leaves its application.
                    int ret = SendCommandGetExpectedResultWithReTry("bbreset 1", "OK<EOF>", ref response);
                    if (ret != 0)
                    {
                        Util.Log2File(mLogFileName, "ERROR:CommonCodeForHostFirmwareUpgrade - aborting-1", mLog2File);
                        return -1;
                    }
                    Thread.Sleep(100);

                    SB_STATUS aStatus = SB_STATUS.ERROR;
                    // This closes the port and stops the reader without waiting for a reply,
                    // because the host drops the link. Its status only seeds aStatus, which each
                    // Open in the loop below overwrites.
                    SEND_STATUS eStatus = SendCommandAndClose("gotobootloader");
                    if (eStatus != SEND_STATUS.OK)
                    {
                        aStatus = SB_STATUS.FILE_IO_ERROR;
                    }


                    // Up to three rounds of waiting and reopening. A round that still finds no
                    // device after the disable and enable cycle skips Open. Each round waits at
                    // least 26 s, and up to 30.5 s plus tool run time on the disable and enable
                    // path.
                    for (int ii = 0; ii < 3; ii++)
                    {
                        // The first 20 s gives the module time to come back on the USB bus before
                        // the device console tool is asked.
                        Thread.Sleep(20000);
                        bool ss = FindWiHDDevice();
                        if (ss == false)
                        {
                            Util.Log2File(mLogFileName, "ERROR: SB92xx module not found on USB bus", mLog2File);
                            Thread.Sleep(3000);
                            Util.Log2File(mLogFileName, "Going for Disable WiHD device on USB bus", mLog2File);
                            bool Status = DisableWiHDDevice();
                            Util.Log2File(mLogFileName, "STATUS=" + Status.ToString(), mLog2File);
                            Thread.Sleep(1500);
                            Util.Log2File(mLogFileName, "Going for Enable WiHD device on USB bus", mLog2File);
                            bool Status2 = EnableWiHDDevice();
                            Util.Log2File(mLogFileName, "STATUS=" + Status2.ToString(), mLog2File);
                            Util.Log2File(mLogFileName, "Going for Finding WiHD device on USB bus", mLog2File);
                            bool ss2 = FindWiHDDevice();
                            Util.Log2File(mLogFileName, "STATUS=" + ss2.ToString(), mLog2File);
                            if (ss2 == false)
                            {
                                continue;
                            }
                        }
                        // A further 6 s before Open rescans the ports and starts a new reader.
                        Thread.Sleep(6000);
                        aStatus = Open();
                        Console.WriteLine("**************************** " + aStatus.ToString());
                        if (aStatus == SB_STATUS.OK)
                        {
                            break;
                        }
                    }
                    // Three failed rounds abort with -1, and nothing has been written to flash
                    // yet.
                    if (aStatus != SB_STATUS.OK)
                    {
                        Util.Log2File(mLogFileName, "ERROR:CommonCodeForHostFirmwareUpgrade - aborting-2", mLog2File);
                        return -1;
                    }
                }
                // Length 256 gives exactly one block, written before the large region.
                PrepareBufferForHostCpu(FileContent, 0x27F600, (uint)AddressBase, TransferSizePerCommand, ref CommandList);

                // Shared by both write loops. A failed first block does not stop the second loop
                // from running, but any failure keeps the status at -1.
                int TotalErrCnt = 0;
                i1 = 0;
                foreach (string s1 in CommandList)
                {
                    s = s1;
                    response = "";
                    int cnt = 0;

                    for (cnt = 0; cnt < 3; cnt++)
                    {
                        SendCommandGetResponse(s, 6000, ref response);
                        if (response == "OK<EOF>")
                        {
                            break;
                        }
                    }

                    if (cnt == 3)
                    {
                        TotalErrCnt++;
                        break;
                    }
                    SplittedStrings = s.Split(' ');
                    // Field 1 of a pgmflash command is its address. The percentage restarts at 0
                    // for the second region because i1 is reset.
                    mProgressCallback(i1 * 100 / CommandList.Count, "HOST, Address=" + SplittedStrings[1] + " Result=" + response);
                    i1++;
                }

                #region For-Cpu2
                i1 = 0;
                // The target 0x5000 becomes flash 0x105000 after PrepareBufferForHostCpu adds
                // 0x100000.
                PrepareBufferForHostCpu(FileContent, 0x245000, (uint)length, lengthCPU2, ref CommandList);
                foreach (string s1 in CommandList)
                {
                    s = s1;
                    response = "";
                    int cnt = 0;

                    for (cnt = 0; cnt < 3; cnt++)
                    {
                        SendCommandGetResponse(s, 6000, ref response);
                        if (response == "OK<EOF>")
                        {
                            break;
                        }
                    }

                    if (cnt == 3)
                    {
                        TotalErrCnt++;
                        break;
                    }
                    SplittedStrings = s.Split(' ');
                    mProgressCallback(i1 * 100 / CommandList.Count, "HOST, Address=" + SplittedStrings[1] + " Result=" + response);
                    i1++;
                }
                #endregion
                if (TotalErrCnt == 0)
                {
                    try
                    {
                        mProgressCallback(100, "HOST, Address=" + SplittedStrings[1] + " Result=" + response);
                    }
                    catch (System.Exception)
                    {
                    }
                    mHostUpgradeStatus = 0;

                    // The status is already 0 here, so this block always runs, and its outcome no
                    // longer changes the value returned.
                    SB_STATUS aStatus = SB_STATUS.ERROR;
                    if (mHostUpgradeStatus == 0)
                    {
                        // "reset" is sent with the port closing behind it, and the loop below
                        // waits 6 s per round before looking for the device.
                        SendCommandAndClose("reset");
                        for (int ii = 0; ii < 3; ii++)
                        {
                            Thread.Sleep(6000);
                            bool ss = FindWiHDDevice();
                            if (ss == false)
                            {
                                Util.Log2File(mLogFileName, "ERROR: SB92xx module not found on USB bus", mLog2File);
                                Thread.Sleep(3000);
                                Util.Log2File(mLogFileName, "Going for Disable WiHD device on USB bus", mLog2File);
                                bool Status = DisableWiHDDevice();
                                Util.Log2File(mLogFileName, "STATUS=" + Status.ToString(), mLog2File);
                                Thread.Sleep(1500);
                                Util.Log2File(mLogFileName, "Going for Enable WiHD device on USB bus", mLog2File);
                                bool Status2 = EnableWiHDDevice();
                                Util.Log2File(mLogFileName, "STATUS=" + Status2.ToString(), mLog2File);
                                Util.Log2File(mLogFileName, "Going for Finding WiHD device on USB bus", mLog2File);
                                bool ss2 = FindWiHDDevice();
                                Util.Log2File(mLogFileName, "STATUS=" + ss2.ToString(), mLog2File);
                                if (ss2 == false)
                                {
                                    continue;
                                }
                            }
                            Thread.Sleep(6000);
                            aStatus = Open();
                            Console.WriteLine("**************************** " + aStatus.ToString());
                            if (aStatus == SB_STATUS.OK)
                            {
                                break;
                            }
                        }
                    }

                    if (aStatus == SB_STATUS.OK)
                    {
                        response = "";
                        string ff = "";
                        string cc = "";

                        // The same three commands the power-on branch of SET_POWER_ON_OFF sends.
                        // Their replies are not checked.
                        SendCommandGetResponse("nvramset 0x67 0", 3000, ref response);
                        SendCommandGetResponse("bbreset 0", 3000, ref ff);
                        SendCommandGetResponse("bbpower 1", 3000, ref cc);
                    }
                }
            }
            // Reached only after the version check passed. The early returns above leave the flag
            // set for the calling branch to clear.
            mSkipUsbEvent = false;
            return mHostUpgradeStatus;
        }
        /// <summary>
        /// Upgrades the embedded processor through host commands. It wakes and powers the baseband,
        /// checks the file, changes NVRAM items, switches to manual mode, pulses the baseband reset
        /// and erases the application area. Every non-0xFF block of two regions is then written
        /// twice, followed by restoring the NVRAM items and leaving the baseband reset line set.
        /// Most failures return -1 with TaskStatus set to error, and a block failure returns the
        /// retry helper's -1. Success returns 0.
        /// </summary>
        private int CommonCodeForEmbeddedFirmwareUpgrade(TaskObject aTaskObject, ref WiHD_Result_t result)
        {
            string response = "";
            int i1 = 0;
            string s = "";
            string[] SplittedStrings = null;
            mSkipUsbEvent = true;
            // Set before any work, so a failure path that returns early still reports this task id
            // and a busy or error status.
            result.TaskId = WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE;
            result.TaskStatus = SB_TASK_STATUS.SB_TASK_BUSY;
            Embeddedfirmware = (WiHD_Firmware_t)aTaskObject.mInputObject;
            int ret = 0;
            mProgressCallback(0, "Please wait, firmware upgrade will start very soon...");
            s = "";
            string x = "";
            string ff = "";
            string cc = "";
            //
            SendCommandGetResponse("disable_autosleep", 3000, ref x);
            // Same power-on triple as SET_POWER_ON_OFF's on branch. The replies land in throwaway
            // strings and are not checked.
            SendCommandGetResponse("nvramset 0x67 0", 3000, ref s);
            SendCommandGetResponse("bbreset 0", 3000, ref ff);
            SendCommandGetResponse("bbpower 1", 3000, ref cc);
            //
            byte[] FileContent = new byte[1];
            int FileLength = 0;
            Util.Log2File(mLogFileName, "Embedded Programming, FileName=" + Embeddedfirmware.FileName, mLog2File);
            Util.ReadBinaryFile(Embeddedfirmware.FileName, ref FileContent, -1, ref FileLength, false);
            // The file must reach the end of the second region at 0xE0000: a missing or shorter
            // file fails before any NVRAM value is changed.
            if (FileLength < 0x20000 + 0xC0000)
            {
                return -1;
            }

            // A failure here returns -1 before any other NVRAM item is touched.
            ret = SendCommandGetExpectedResultWithReTry("bbcmd \"nvram_update_val 5 0\"", "OK<EOF>", ref response);
            if (ret != 0)
            {
                return -1;
            }
            ret = SendCommandGetExpectedResultWithReTry("nvramset 68 0", "OK<EOF>", ref response);

            ret = 0;
            if (ret != 0)
            {
                result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-a1", mLog2File);
                return -1;
            }
            ret = SendCommandGetExpectedResultWithReTry("set_manual_mode", "OK<EOF>", ref response);
            if (ret != 0)
            {
                result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-b1", mLog2File);
                return -1;
            }

            ret = SendCommandGetExpectedResultWithReTry("bbcmd \"nvram_update_flag 0 1\"", "OK<EOF>", ref response);
            if (ret != 0)
            {
                result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-1", mLog2File);
                return -1;
            }
            {
                // The baseband reset is set and released 100 ms apart, then 1 s passes before the
                // erase command.
                ret = SendCommandGetExpectedResultWithReTry("bbreset 1", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-2", mLog2File);
                    return -1;
                }
                Thread.Sleep(100);
                ret = SendCommandGetExpectedResultWithReTry("bbreset 0", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-3", mLog2File);
                    return -1;
                }

                Thread.Sleep(1000);
                // Erase must succeed before any block is sent, and the 4 s sleep after it comes
                // before programming starts.
                ret = SendCommandGetExpectedResultWithReTry("bbcmd \"eraseapp 1\"", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-4", mLog2File);
                    return -1;
                }


                Thread.Sleep(4000);
                ret = SendCommandGetExpectedResultWithReTry("nvramset 68 1", "OK<EOF>", ref response);
            }

            // Two regions are written, and each file offset equals its target address. The first
            // is 4096 bytes at 0x2000 (16 blocks). The second is 0xC0000 bytes at 0x20000 (3072
            // blocks), which is why the file was checked to reach 0xE0000 bytes.
            int addr1 = (8 * 1024);
            int len1 = 4096;
            int addr2 = 0x20000;
            int len2 = 0xC0000;
            // EMBEDDED CPU have two images, one at addr 8k and other at 0x20000 addr
            ArrayList CommandList = new ArrayList();
            // Built separately and then joined, so the 8 KB region is written first and a single
            // progress count covers both regions.
            ArrayList CommandList1 = new ArrayList();
            ArrayList CommandList2 = new ArrayList();

            PrepareBufferForEmbeddedCpu(FileContent, addr1, (uint)addr1, len1, ref CommandList1);
            PrepareBufferForEmbeddedCpu(FileContent, addr2, (uint)addr2, len2, ref CommandList2);
            CommandList.Clear();
            // At most 16 + 3072 = 3088 commands, fewer when blocks are all 0xFF.
            foreach (string s1 in CommandList1)
            {
                CommandList.Add(s1);
            }
            foreach (string s1 in CommandList2)
            {
                CommandList.Add(s1);
            }
            CommandList1.Clear();
            CommandList2.Clear();
            foreach (string s1 in CommandList)
            {
                // Each block goes out twice in a row, each through the three-attempt helper. A
                // block can therefore cost up to six sends, and progress is reported twice with
                // the same percentage.
                for (int i = 0; i < 2; i++)
                {
                    s = s1;
                    response = "";
                    ret = SendCommandGetExpectedResultWithReTry(s, "OK<EOF>", ref response);
                    if (ret != 0)
                    {
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                        Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-5", mLog2File);
                        return ret;
                    }
                    SplittedStrings = s.Split(' ');
                    // Field 2 is the address, because the command starts with "bbcmd" and then the
                    // quoted "pgmapp". Example: with 3088 commands, block 1544 reports
                    // 1544*100/3088 = 50.
                    mProgressCallback(i1 * 100 / CommandList.Count, "EMB, Address=" + SplittedStrings[2] + " Result=" + response);
                }
                i1++;
            }
            try
            {
                // If no block was sent, SplittedStrings is null and the exception skips the DONE
                // status, but the closing steps below still run.
                mProgressCallback(100, "EMB, Address=" + SplittedStrings[2] + " Result=" + response);
                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
            }
            catch (System.Exception)
            { }

            // Closing steps run only after every block succeeded, and any failure among them
            // returns -1.
            ret = SendCommandGetExpectedResultWithReTry("bbcmd \"nvram_update_val 5 0x33333330\"", "OK<EOF>", ref response);
            if (ret != 0)
            {
                return -1;
            }

            ret = SendCommandGetExpectedResultWithReTry("bbcmd \"nvram_update_flag 0 0\"", "OK<EOF>", ref response);
            if (ret != 0)
            {
                result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-7", mLog2File);
                return -1;
            }
            {
                // The method ends with the baseband reset line set, and only the 100 ms pause
                // follows.
                ret = SendCommandGetExpectedResultWithReTry("bbreset 1", "OK<EOF>", ref response);
                if (ret != 0)
                {
                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                    Util.Log2File(mLogFileName, "WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE - aborting-8", mLog2File);
                    return -1;
                }
            }
            Thread.Sleep(100);
            return ret;
        }

        /// <summary>
        /// Runs one task, picked by mId, on the calling thread. Most branches first compare the
        /// runtime type names of the input or output object and do nothing at all, callback
        /// included, when they differ. GET_ASSOCIATE_DEVICE_NAME casts without checking, so a wrong
        /// type throws. GET_NVRAM calls back even when its type check fails. The callback, when
        /// set, receives the branch's object and the result.
        /// </summary>
        public void ExecuteTaskBlocking(TaskObject aTaskObject, ref WiHD_Result_t result)
        {
            switch (aTaskObject.mId)
            {
                case WIHD_TASK_ID.GET_NETWORK_INFO_LIST:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_NetworkInfoList_t")
                    {
                        // Starts as an error, so a parse that finds nothing still reports a
                        // failure unless a later step sets DONE.
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                        string response = "";
                        mNetworkInfoListObj = (WiHD_NetworkInfoList_t)aTaskObject.mOutputObject;

                        SendCommandGetResponse("bbcmd \"umac_sm_show\"", 3000, ref response);
                        Console.WriteLine("RX=" + response + "\n");
                        if (response != "ERROR_TIMEOUT")
                        {

                            FilterResposne(ref response);
                            response = response.Replace("<ERSP>", "");
                            response = response.Replace("</ERSP>", "");
                            response = response.Replace("<EOF>", "");
                            // FilterResposne keeps inner line breaks, so each line of the dump
                            // becomes one entry here.
                            string[] SplittedStrings = (response.Split('\n'));
                            int cnt = SplittedStrings.Count<string>();
                            ArrayList aNewSplittedStrings = new ArrayList();
                            for (int i = 0; i < cnt; i++)
                            {
                                if (SplittedStrings[i].IndexOf("ScanResults:") != -1)
                                {
                                    // Skips the header line. The inner loop then takes lines
                                    // beginning with "HR=" up to the first line that does not.
                                    i++;
                                    for (int j = i; j < cnt; j++)
                                    {
                                        if (SplittedStrings[j].IndexOf("HR=") == 0)
                                        {
                                            aNewSplittedStrings.Add(SplittedStrings[j]);
                                        }
                                        else
                                        {
                                            // Setting i to cnt also ends the outer loop, so only
                                            // the first ScanResults block is read.
                                            i = cnt;
                                            break;
                                        }
                                    }
                                }
                            }
                            string WVAN_IDForSearchingNoDevice = "";
                            //----------------------------
                            // Get the current WVAN-ID
                            //----------------------------
                            for (int i = 0; i < cnt; i++)
                            {
                                if (SplittedStrings[i].IndexOf("CurrentState:") != -1)
                                {
                                    // The value is taken from the second line after the
                                    // CurrentState header. A short reply makes the index throw,
                                    // and that is swallowed.
                                    i++;
                                    //------------------
                                    i++;
                                    try
                                    {
                                        WVAN_IDForSearchingNoDevice = SplittedStrings[i];
                                        WVAN_IDForSearchingNoDevice = WVAN_IDForSearchingNoDevice.Replace("WVAN=", "");
                                        Util.RemoveExtaWhiteSpaces(ref WVAN_IDForSearchingNoDevice);
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    //------------------
                                    // HR=11    LR=55    HR Freq=56000    LR Freq=58240  WVAN=51:43:20:01:F0:03:2E
                                }
                            }
                            #region
                            // With no scan lines, the caller's existing mNetworkList is kept
                            // unchanged but the status still becomes DONE.
                            if (aNewSplittedStrings.Count > 0)
                            {
                                mNetworkInfoListObj.mNetworkList = null;

                                //---------------------------------------
                                // Sometimes the wvan list data contains 
                                // many entries with 0x00 as wvan id, so we need to take care
                                //---------------------------------------
                                int aInvalidCount = 0;
                                // Entries whose WVAN is all zeros are counted so the array can be
                                // sized without them.
                                foreach (string a in aNewSplittedStrings)
                                {
                                    if (a.IndexOf("WVAN=00:00:00:00:00:00:00") != -1)
                                    {
                                        aInvalidCount++;
                                    }
                                }
                                // Example: 5 scan lines, 2 of them all zeros, give an array of 3.
                                mNetworkInfoListObj.mNetworkList = new WiHD_NetworkInfo_t[aNewSplittedStrings.Count - aInvalidCount];

                                int count = 0;
                                foreach (string s in aNewSplittedStrings)
                                {
                                    string ss = s;
                                    if (ss.IndexOf("WVAN=00:00:00:00:00:00:00") == -1)
                                    {
                                        // Fields are cut at commas. Index 0 holds HR=, 1 holds LR=
                                        // and 4 holds WVAN=, and the others are skipped.
                                        string[] aSplittedStrings = (ss.Split(','));

                                        int ii = 0;
                                        mNetworkInfoListObj.mNetworkList[count] = new WiHD_NetworkInfo_t();
                                        foreach (string s1 in aSplittedStrings)
                                        {
                                            string s2 = s1;
                                            switch (ii)
                                            {
                                                case 0:
                                                    s2 = s2.Replace("HR=", "");
                                                    try
                                                    {
                                                        // A value that fails to parse leaves the field at
                                                        // its default and is not reported.
                                                        mNetworkInfoListObj.mNetworkList[count].ChnlHR = int.Parse(s2);
                                                    }
                                                    catch (System.Exception)
                                                    {
                                                    }
                                                    break;
                                                case 1:
                                                    s2 = s2.Replace("LR=", "");
                                                    try
                                                    {
                                                        mNetworkInfoListObj.mNetworkList[count].ChnlLR = int.Parse(s2);
                                                    }
                                                    catch (System.Exception)
                                                    {
                                                    }
                                                    break;
                                                case 2:
                                                    break;
                                                case 3:
                                                    break;
                                                case 4:
                                                    s2 = s2.Replace("WVAN=", "");
                                                    Util.RemoveExtaWhiteSpaces(ref s2);
                                                    mNetworkInfoListObj.mNetworkList[count].WVAN_Id = s2;
                                                    mNetworkInfoListObj.mNetworkList[count].DeviceName = s2;
                                                    mNetworkInfoListObj.mNetworkList[count].DeviceStatus = DEVICE_STATUS.DISCONNECTED;
                                                    // The lowest bit of the last character's code picks
                                                    // the state. Example: a WVAN ending in '2' (0x32)
                                                    // gives OPEN, and one ending in 'E' (0x45) gives
                                                    // CLOSE.
                                                    mNetworkInfoListObj.mNetworkList[count].WVAN_OpenClose = ((s2[s2.Length - 1] & 0x01) == 0) ? WVAN_OPEN_CLOSE.OPEN : WVAN_OPEN_CLOSE.CLOSE;
                                                    break;

                                                case 5:
                                                    break;
                                                case 6:
                                                    break;
                                                case 7:
                                                    break;
                                                default:
                                                    break;
                                            }
                                            ii++;
                                        }
                                        count++;
                                    }
                                }


                            }
                            #endregion
                            // Marks the first entry whose WVAN equals, ignoring case, the one
                            // stored by the latest GET_ASSOCIATE_DEVICE_NAME. Without that earlier
                            // task, the stored value is whatever the object was built with.
                            for (int i = 0; i < mNetworkInfoListObj.mNetworkList.Length; i++)
                            {
                                string devwvan = mNetworkInfoListObj.mNetworkList[i].WVAN_Id.ToLower();
                                string currwvan = mAssocaitedDeviceName.WVAN_ID.ToLower();
                                if (devwvan == currwvan)
                                {
                                    mNetworkInfoListObj.mNetworkList[i].DeviceStatus = DEVICE_STATUS.CONNECTED;
                                    break;
                                }
                            }

                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            // On timeout the existing entries are blanked in place and the array
                            // keeps its length.
                            for (int i = 0; i < mNetworkInfoListObj.mNetworkList.Length; i++)
                            {
                                mNetworkInfoListObj.mNetworkList[i].ChnlHR = 0;
                                mNetworkInfoListObj.mNetworkList[i].ChnlLR = 0;
                                mNetworkInfoListObj.mNetworkList[i].DeviceName = "";
                                mNetworkInfoListObj.mNetworkList[i].DeviceStatus = DEVICE_STATUS.CONNECTED;
                                mNetworkInfoListObj.mNetworkList[i].WVAN_Id = "";
                                mNetworkInfoListObj.mNetworkList[i].WVAN_OpenClose = WVAN_OPEN_CLOSE.OPEN;
                            }
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_NETWORK_INFO_LIST;
                        object userobject = mNetworkInfoListObj;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_SIGNAL_STRENGTH:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_SignalStrength_t")
                    {
                        // Starts as an error. It stays an error when the module is not connected,
                        // or when the reply lacks the HR_LINK_QUALITY field.
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED; string response = "";
                        try
                        {
                            mSignalStrength = (WiHD_SignalStrength_t)aTaskObject.mOutputObject;
                            // Uses the status cached by the latest GET_MODULE_STATUS, so that task
                            // must have run and found a connection for a query to be sent.
                            if (mModuleStatus.ModuleStatus == WIHD_MODULE_STATUS.WIHD_STATUS_CONNECTION_ESTABLISHED)
                            {
                                SendCommandGetResponse("bbcmd \"get_hr_link_quality\"", 3000, ref response);
                                if (response != "ERROR_TIMEOUT")
                                {
                                    FilterResposne(ref response);
                                    int i = response.IndexOf("HR_LINK_QUALITY=");
                                    if (i != -1)
                                    {
                                        // Text before the field name is dropped. Example:
                                        // "...HR_LINK_QUALITY=87" becomes 87. Anything after the
                                        // number makes the parse fail, and the old Strength stays
                                        // while the status becomes DONE.
                                        response = response.Substring(i);
                                        response = response.Replace("HR_LINK_QUALITY=", "");
                                        try
                                        {
                                            mSignalStrength.Strength = int.Parse(response);
                                        }
                                        catch (System.Exception)
                                        {
                                        }
                                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                                    }
                                }
                                else
                                {
                                    mSignalStrength.Strength = 0;
                                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                                }
                            }
                            else
                            {
                                mSignalStrength.Strength = 0;
                            }
                        }
                        catch (Exception e)
                        {
                            Util.LogException(ref e);
                        }
                        result.TaskId = WIHD_TASK_ID.GET_SIGNAL_STRENGTH;
                        object userobject = mSignalStrength;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_MODULE_STATUS:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_ModuleStatus_t")
                    {
                        string response = "";
                        // The object is replaced even on timeout, so the cached status then keeps
                        // whatever value the caller's object held.
                        SendCommandGetResponse("dev_table_dump 3", 3000, ref response);
                        mModuleStatus = (WiHD_ModuleStatus_t)aTaskObject.mOutputObject;
                        // Device Table:0 0 ()  0x00  Disconnected FF:FF:FF:FF:FF:FF:FF	

                        if (response != "ERROR_TIMEOUT")
                        {
                            // After the tags, the echoed command and every line break are removed,
                            // and the rest must be exactly "6" for a connection. Any other text,
                            // including stray spaces, counts as no connection.
                            FilterResposne(ref response);
                            response = response.Replace("dev_table_dump", "");
                            response = response.Replace("\n", "");
                            switch (response)
                            {
                                case "0":
                                    {
                                        mModuleStatus.ModuleStatus = WIHD_MODULE_STATUS.WIHD_STATUS_NO_CONNECTION;
                                        break;
                                    }
                                case "6":
                                    {
                                        mModuleStatus.ModuleStatus = WIHD_MODULE_STATUS.WIHD_STATUS_CONNECTION_ESTABLISHED;
                                        break;
                                    }
                                default:
                                    {
                                        mModuleStatus.ModuleStatus = WIHD_MODULE_STATUS.WIHD_STATUS_NO_CONNECTION;
                                        break;
                                    }

                            }
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_MODULE_STATUS;
                        object userobject = mModuleStatus;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_AV_FORMAT:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_AV_Format_t")
                    {
                        string response = "";
                        mAV_Format = (WiHD_AV_Format_t)aTaskObject.mOutputObject;
                        // Queries only when the cached module status is connected. Otherwise both
                        // formats become "---" and the task still counts as DONE.
                        if (mModuleStatus.ModuleStatus == WIHD_MODULE_STATUS.WIHD_STATUS_CONNECTION_ESTABLISHED)
                        {
                            SendCommandGetResponse("get_av_info", 3000, ref response);
                            if (response != "ERROR_TIMEOUT")
                            {
                                FilterResposne(ref response);
                                response = response.Replace("get_av_info", "");
                                string[] SplittedStrings = response.Split('\n');
                                mAV_Format.AudioFormat = "";
                                foreach (string s in SplittedStrings)
                                {
                                    // The three tests are separate ifs, so one line can feed more
                                    // than one field. The values after each key are read as hex.
                                    if (s.IndexOf("vic") != -1)
                                    {
                                        string temp = s.Replace("vic", "");
                                        temp = Util.TrimAll(temp, false);
                                        uint ui = Util.ConvertHexaAsciiStringToUInt32(temp);
                                        mAV_Format.VideoFormat = WiHDExplorerUtil.GetVicInfo((int)ui);
                                    }
                                    if (s.IndexOf("audio sf") != -1)
                                    {
                                        string temp = s.Replace("audio sf", "");
                                        temp = Util.TrimAll(temp, false);
                                        uint ui = Util.ConvertHexaAsciiStringToUInt32(temp);
                                        // Audio parts are appended, each with a trailing space,
                                        // and the field was emptied before the loop.
                                        mAV_Format.AudioFormat += WiHDExplorerUtil.GetAudioSamplingFreq((int)ui) + " ";
                                    }
                                    if (s.IndexOf("audio ch 0") != -1)
                                    {
                                        string temp = s.Replace("audio ch", "");
                                        temp = Util.TrimAll(temp, false);
                                        uint ui = Util.ConvertHexaAsciiStringToUInt32(temp);
                                        mAV_Format.AudioFormat += WiHDExplorerUtil.GetAudioChannelInfo((int)ui) + " ";
                                    }
                                }
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            }
                            else
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                            }
                        }
                        else
                        {
                            mAV_Format.AudioFormat = "---";
                            mAV_Format.VideoFormat = "---";
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_AV_FORMAT;
                        object userobject = mAV_Format;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_CURRENT_WVAN_ID:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_WVAN_ID_t")
                    {
                        string r = "";
                        SendCommandGetResponse("dev_table_dump 2", 3000, ref r);
                        mCurrentWVANID = (WiHD_WVAN_ID_t)aTaskObject.mOutputObject;
                        // 0>(EOF)
                        // Device Table:0 0 ()  0x00  Disconnected FF:FF:FF:FF:FF:FF:FF	
                        if (r != "ERROR_TIMEOUT")
                        {
                            FilterResposne(ref r);
                            r = r.Replace("<ERSP>", "");
                            r = r.Replace("</ERSP>", "");
                            r = r.Replace("<EOF>", "");
                            //-----------------
                            string openP = "(";
                            // The WVAN id is the text between the first '(' and the first ')'.
                            // Example: "0(AB:CD)" gives "AB:CD". Empty parentheses or a missing
                            // '(' leave it empty, and that reports an error.
                            int startSubStrIndex = r.IndexOf(openP);
                            string wvanid = "";
                            if (startSubStrIndex != -1)
                            {
                                openP = ")";
                                string temp = r.Substring(startSubStrIndex);
                                int endSubStrIndex = r.IndexOf(openP);
                                if (endSubStrIndex != -1)
                                {
                                    temp = r.Substring(startSubStrIndex + 1, endSubStrIndex - startSubStrIndex - 1);
                                    wvanid = temp;
                                }
                            }
                            //-----------------
                            if (wvanid != "")
                            {
                                mCurrentWVANID.WVAN_ID = wvanid;
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            }
                            else
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                            }
                        }
                        else
                        {
                            // Only a timeout writes "None". An unreadable reply leaves the old id
                            // in place.
                            mCurrentWVANID.WVAN_ID = "None";
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_CURRENT_WVAN_ID;
                        object userobject = mCurrentWVANID;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_ASSOCIATE_DEVICE_NAME:
                {
                    // This branch casts the output object without a type check, so a wrong type
                    // throws InvalidCastException.
                    string r = "";

                    SendCommandGetResponse("dev_table_dump 1", 3000, ref r);
                    mAssocaitedDeviceName = (WiHD_AssociatedDeviceName_t)aTaskObject.mOutputObject;
                    // 0>(EOF)
                    // Device Table:0 0 ()  0x00  Disconnected FF:FF:FF:FF:FF:FF:FF	
                    if (r != "ERROR_TIMEOUT")
                    {
                        FilterResposne(ref r);
                        r = r.Replace("<ERSP>", "");
                        r = r.Replace("</ERSP>", "");
                        r = r.Replace("<EOF>", "");
                        r = r.Replace("dev_table_dump", "");
                        // After the tags, the command echo and "> " are removed, white space is
                        // collapsed and '(', ')' and '-' are turned into commas. The text "No dev"
                        // is then kept as the marker for no associated device.
                        r = r.Replace("> ", "");
                        Util.RemoveExtaWhiteSpaces(ref r);
                        r = r.Replace("(", ",");
                        r = r.Replace(")", ",");
                        r = r.Replace("-", ",");
                        Util.RemoveExtaWhiteSpaces(ref r);

                        if (r == "No dev")
                        {
                            mAssocaitedDeviceName.DeviceIndex = -1;
                            mAssocaitedDeviceName.DeviceName = "None";
                            mAssocaitedDeviceName.WVAN_ID = "None";
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            // Exactly four fields are required: index, name, WVAN and one more.
                            // Example: "1(Name)AB:CD-x" becomes "1,Name,AB:CD,x". A name
                            // containing '-' or parentheses changes the count and gives an error.
                            string[] SplittedStrings = r.Split(',');
                            //----------------
                            if (SplittedStrings.Length == 4)
                            {
                                try
                                {
                                    // A non-numeric index keeps the old DeviceIndex, while the
                                    // name and WVAN are still stored.
                                    mAssocaitedDeviceName.DeviceIndex = int.Parse(SplittedStrings[0]);
                                }
                                catch (System.Exception)
                                {
                                }

                                mAssocaitedDeviceName.DeviceName = SplittedStrings[1];
                                mAssocaitedDeviceName.WVAN_ID = SplittedStrings[2];
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;

                            }
                            else
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                            }
                            //----------------
                        }
                    }
                    else
                    {
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                    }
                    result.TaskId = WIHD_TASK_ID.GET_ASSOCIATE_DEVICE_NAME;
                    object userobject = mAssocaitedDeviceName;
                    if (aTaskObject.mTaskCallback != null)
                    {
                        aTaskObject.mTaskCallback(userobject, result);
                    }
                }
                    break;
                case WIHD_TASK_ID.GET_HOST_FIRMWARE_VERSION:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_Firmware_VersionNo_t")
                    {
                        string response = "";
                        SendCommandGetResponse("version", 3000, ref response);
                        mHostFirmware = (WiHD_Firmware_VersionNo_t)aTaskObject.mOutputObject;
                        if (response != "ERROR_TIMEOUT")
                        {
                            FilterResposne(ref response);
                            // The whole filtered reply becomes the version text, with nothing
                            // further parsed.
                            mHostFirmware.VersionNo = response;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            mHostFirmware.VersionNo = "";
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_HOST_FIRMWARE_VERSION;
                        object userobject = mHostFirmware;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;

                case WIHD_TASK_ID.GET_TEMPERATURE:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_Temperature_t")
                    {
                        string res = "";
                        SendCommandGetResponse("bbcmd \"get_temperature\"", 3000, ref res);
                        mTemperature = (WiHD_Temperature_t)aTaskObject.mOutputObject;
                        if (res != "ERROR_TIMEOUT")
                        {
                            FilterResposne(ref res);
                            // The reply "ERROR" becomes -9999. A reply that fails to parse keeps
                            // the previous value, and the status is still DONE.
                            if (res == "ERROR")
                            {
                                mTemperature.Temperature = -9999;
                            }
                            else
                            {
                                try
                                {
                                    mTemperature.Temperature = int.Parse(res);
                                }
                                catch (System.Exception)
                                {
                                }

                            }
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_TEMPERATURE;
                        object userobject = mTemperature;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;

                case WIHD_TASK_ID.GET_OWN_MAC_ADDRESS:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_MacAddress_t")
                    {
                        string response = "";
                        SendCommandGetResponse("dump_own_devcap", 3000, ref response);
                        mMacAddress = (WiHD_MacAddress_t)aTaskObject.mOutputObject;
                        mMacAddress.MacAddress = "";
                        if (response != "ERROR_TIMEOUT")
                        {
                            FilterResposne(ref response);
                            string[] SplittedStrings = response.Split('\n');
                            // Only the first line containing "mac_address " is used, upper-cased.
                            // Example: "mac_address 3:20:2:1:f0:2:c" gives "3:20:2:1:F0:2:C".
                            // Without such a line the address stays empty, yet the task is DONE.
                            foreach (string s in SplittedStrings)
                            {
                                //mac_address 3:20:2:1:f0:2:c

                                if (s.IndexOf("mac_address ") != -1)
                                {
                                    string ss = s.Replace("mac_address ", "");
                                    ss = ss.ToUpper();
                                    mMacAddress.MacAddress = ss;
                                    break;
                                }
                            }
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_OWN_MAC_ADDRESS;
                        object userobject = mMacAddress;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_EMBEDDED_FIRMWARE_VERSION:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_Firmware_VersionNo_t")
                    {
                        string response = "";
                        SendCommandGetResponse("bbcmd \"show_version\"", 3000, ref response);
                        mEmbeddedFirmware = (WiHD_Firmware_VersionNo_t)aTaskObject.mOutputObject;
                        if (response != "ERROR_TIMEOUT")
                        {
                            FilterResposne(ref response);
                            mEmbeddedFirmware.VersionNo = response;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            // The cached power state becomes ON when the baseband answers and OFF
                            // on timeout, and GET_POWER_ON_OFF later reports that.
                            mPowerOnOffObj.PowerOnOff = WIHD_POWER_ON_OFF.WIHD_ON;
                        }
                        else
                        {
                            mEmbeddedFirmware.VersionNo = "";
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                            mPowerOnOffObj.PowerOnOff = WIHD_POWER_ON_OFF.WIHD_OFF;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_EMBEDDED_FIRMWARE_VERSION;
                        object userobject = mEmbeddedFirmware;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;

                case WIHD_TASK_ID.GET_NVRAM:
                string response1 = "";
                    
                    // SET_POWER_ON_OFF writes 1 to this same NVRAM item for off and 0 for on, and
                    // this reads it back. A value containing "0x01" means off, anything else means
                    // on.
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_BaseBandStatus")
                    {
                        SendCommandGetResponse("nvramget 0x67", 3000, ref response1);

                        mbbstatus = (WiHD_BaseBandStatus)aTaskObject.mOutputObject;

                        if (response1 != "ERROR_TIMEOUT")
                        {
                            response1 = response1.Trim();
                            FilterResposne(ref response1);
                            // Keeps only the text after '=' before the "0x01" test.
                            FilterNvramgetResposne(ref response1);

                            if (response1.Contains("0x01"))
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                                mPowerOnOffObj.PowerOnOff = WIHD_POWER_ON_OFF.WIHD_OFF;
                                mbbstatus.BBStatus = false;
                            }
                            else
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                                mPowerOnOffObj.PowerOnOff = WIHD_POWER_ON_OFF.WIHD_ON;
                                mbbstatus.BBStatus = true;
                            }

                        }
                        else
                        {
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                            mbbstatus.BBStatus = false;
                            
                            
                        }
                    }
                // These lines sit outside the type check, so the callback fires even for a wrong
                // output type, carrying the previous mbbstatus.
                result.TaskId = WIHD_TASK_ID.GET_NVRAM;
                object Object = mbbstatus;
                if (aTaskObject.mTaskCallback != null)
                {
                    aTaskObject.mTaskCallback(Object, result);
                }
                break;

                case WIHD_TASK_ID.GET_WIHD_SLEEP_WAKEUP:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_SleepWakeup_t")
                    {
                        // No command is sent, and the reported state is always wakeup.
                        mSleepWakeupObj = (WiHD_SleepWakeup_t)aTaskObject.mOutputObject;
                        mSleepWakeupObj.SleepWakeup = WIHD_SLEEP_WAKEUP.WIHD_WAKEUP;
                        result.TaskId = WIHD_TASK_ID.GET_WIHD_SLEEP_WAKEUP;
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        object userobject = mSleepWakeupObj;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_POWER_ON_OFF:
                    if (aTaskObject.mOutputObject.GetType().Name == "WiHD_PowerOnOff_t")
                    {
                        // No command is sent: the state last stored by SET_POWER_ON_OFF, GET_NVRAM
                        // or GET_EMBEDDED_FIRMWARE_VERSION is copied into the caller's object,
                        // which is then stored and handed back.
                        ((WiHD_PowerOnOff_t)aTaskObject.mOutputObject).PowerOnOff = mPowerOnOffObj.PowerOnOff;
                        // The caller's object becomes the new cached power object, so a later SET
                        // or GET changes what this instance holds.
                        mPowerOnOffObj = (WiHD_PowerOnOff_t)aTaskObject.mOutputObject;
                        result.TaskId = WIHD_TASK_ID.GET_POWER_ON_OFF;
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        object userobject = mPowerOnOffObj;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;

                case WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_Firmware_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                            // The "version" reply picks the order. A host in boot loader mode is
                            // upgraded first and the embedded part after it. Otherwise the
                            // embedded part goes first and the host after it. Both steps read the
                            // same input file, which must therefore be long enough for both
                            // checks, that is at least 0x27F700 bytes.
                            string response = "";

                            SendCommandGetResponse("version", 3000, ref response);
                            FilterResposne(ref response);
                            if (response == "ERROR_TIMEOUT")
                            {
                                result.TaskId = WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE;
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                                // A timeout returns without calling the callback.
                                return;
                            }
                            if ((response == mBootLoaderHostVersionNo) || response.IndexOf("SB_HOST_BOOTLOADER_") !=-1)
                            {
                                mHostUpgradeStatus = CommonCodeForHostFirmwareUpgrade(aTaskObject, ref result);
                                if (mHostUpgradeStatus == 0)
                                {
                                    mEmbeddedUpgradeStatus = CommonCodeForEmbeddedFirmwareUpgrade(aTaskObject, ref result);
                                    if (mEmbeddedUpgradeStatus == 0)
                                    {
                                        result.TaskId = WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE;
                                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                                    }
                                    else
                                    {
                                        result.TaskId = WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE;
                                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                                    }
                                }
                                else
                                {
                                    result.TaskId = WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE;
                                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                                }
                                mSkipUsbEvent = false;
                                if (aTaskObject.mTaskCallback != null)
                                {
                                    // Embeddedfirmware holds this task's input only if the
                                    // embedded step ran. After a failed first host step it still
                                    // holds an earlier task's object.
                                    object userobject = Embeddedfirmware;
                                    aTaskObject.mTaskCallback(userobject, result);
                                }
                            }
                            else
                            {
                                mEmbeddedUpgradeStatus = CommonCodeForEmbeddedFirmwareUpgrade(aTaskObject, ref result);
                                if (mEmbeddedUpgradeStatus == 0)
                                {
                                    mHostUpgradeStatus = CommonCodeForHostFirmwareUpgrade(aTaskObject, ref result);
                                    if (mHostUpgradeStatus == 0)
                                    {
                                        result.TaskId = WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE;
                                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                                    }
                                    else
                                    {
                                        result.TaskId = WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE;
                                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                                    }
                                }
                                else
                                {
                                    result.TaskId = WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE;
                                    result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                                }
                                mSkipUsbEvent = false;
                                if (aTaskObject.mTaskCallback != null)
                                {
                                    object userobject = Embeddedfirmware;
                                    aTaskObject.mTaskCallback(userobject, result);
                                }
                            }
                    }
                    break;
                case WIHD_TASK_ID.SET_HOST_FIRMWARE:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_Firmware_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        // No mode check here. CommonCodeForHostFirmwareUpgrade itself decides
                        // whether the host must first be sent to its boot loader.
                        mHostUpgradeStatus = CommonCodeForHostFirmwareUpgrade(aTaskObject, ref result);
                        if (mHostUpgradeStatus == 0)
                        {
                            result.TaskId = WIHD_TASK_ID.SET_HOST_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskId = WIHD_TASK_ID.SET_HOST_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                        }
                        // Cleared here because the upgrade routine's early returns leave it set.
                        mSkipUsbEvent = false;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            object userobject = Hostfirmware;
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.SET_HOST_BOOTLOADER:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_Firmware_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        mHostBootLoaderUpgradeStatus = CommonCodeForHostBootLoaderUpgrade(aTaskObject, ref result);
                        if (mHostBootLoaderUpgradeStatus == 0)
                        {
                            result.TaskId = WIHD_TASK_ID.SET_HOST_BOOTLOADER;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskId = WIHD_TASK_ID.SET_HOST_BOOTLOADER;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                        }
                        mSkipUsbEvent = false;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            object userobject = HostBootLoader;
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_Firmware_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {

                        // The host application must be running, because every embedded step is a
                        // host command. Boot loader mode is refused.
                        string response = "";

                        SendCommandGetResponse("version", 3000, ref response);
                        FilterResposne(ref response);
                        if (response == "ERROR_TIMEOUT")
                        {
                            result.TaskId = WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                            return;
                        }
                        if ((response == mBootLoaderHostVersionNo) || response.IndexOf("SB_HOST_BOOTLOADER_") != -1)
                        {
                            // This box is shown on whichever thread runs the task, the task worker
                            // included, and it blocks that thread until dismissed. No callback
                            // follows.
                            MessageBox.Show("Host CPU is in Bootloader mode, First upgrade Host image");
                            result.TaskId = WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                            return;
                        }
                        mEmbeddedUpgradeStatus = CommonCodeForEmbeddedFirmwareUpgrade(aTaskObject, ref result);
                        if (mEmbeddedUpgradeStatus == 0)
                        {
                            result.TaskId = WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskId = WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED;
                        }
                        mSkipUsbEvent = false;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            object userobject = Embeddedfirmware;
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.SET_NVRAM_DEFAULTS_HOST:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_NvRamSetDefaultsHost_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        string response = "";
                        mNvRamSetDefaultsHostObj = (WiHD_NvRamSetDefaultsHost_t)aTaskObject.mInputObject;

                        // Any reply other than a timeout counts as DONE, and the reply text is not
                        // checked.
                        SendCommandGetResponse("nvram_set_defaults", 3000, ref response);
                        FilterResposne(ref response);
                        if (response == "ERROR_TIMEOUT")
                        {
                            result.TaskId = WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                            // A timeout returns without calling the callback.
                            return;
                        }
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE; result.TaskId = WIHD_TASK_ID.SET_NVRAM_DEFAULTS_HOST;
                        object userobject = mNvRamSetDefaultsHostObj;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.SET_NVRAM_DEFAULTS_EMBEDDED:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_NvRamSetDefaultsEmbedded_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {

                        string response = "";
                        mNvRamSetDefaultsEmbeddedObj = (WiHD_NvRamSetDefaultsEmbedded_t)aTaskObject.mInputObject;
                        SendCommandGetResponse("bbcmd \"nvram_set_defaults\"", 3000, ref response);
                        FilterResposne(ref response);
                        if (response == "ERROR_TIMEOUT")
                        {
                            result.TaskId = WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE;
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                            return;
                        }
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE; result.TaskId = WIHD_TASK_ID.SET_NVRAM_DEFAULTS_EMBEDDED;
                        object userobject = mNvRamSetDefaultsEmbeddedObj;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;

                case WIHD_TASK_ID.SET_WIHD_SLEEP_WAKEUP:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_SleepWakeup_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        // Only stores the requested state. No command is sent to the module.
                        mSleepWakeupObj = (WiHD_SleepWakeup_t)aTaskObject.mInputObject;
                        result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        result.TaskId = WIHD_TASK_ID.SET_WIHD_SLEEP_WAKEUP;
                        object userobject = mSleepWakeupObj;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.SET_POWER_ON_OFF:
                    try
                    {
                        if ((aTaskObject.mInputObject.GetType().Name == "WiHD_PowerOnOff_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                        {
                            // Stored before any command, so GET_POWER_ON_OFF reports the requested
                            // state even if the commands time out.
                            mPowerOnOffObj = (WiHD_PowerOnOff_t)aTaskObject.mInputObject;
                            string response = "";
                            string response2 = "";
                            string response3 = "";
                            // Off writes 1 to the NVRAM item, sets the baseband reset and removes
                            // power. On writes 0, releases reset and applies power.
                            if (mPowerOnOffObj.PowerOnOff == WIHD_POWER_ON_OFF.WIHD_OFF)
                            {
                                SendCommandGetResponse("nvramset 0x67 1", 3000, ref response2);
                                SendCommandGetResponse("bbreset 1", 3000, ref response);
                                SendCommandGetResponse("bbpower 0", 3000, ref response3);
                            }
                            else
                            {
                                SendCommandGetResponse("nvramset 0x67 0", 3000, ref response2);
                                SendCommandGetResponse("bbreset 0", 3000, ref response);
                                SendCommandGetResponse("bbpower 1", 3000, ref response3);
                            }
                            // DONE needs all three commands to have any reply. Their content is
                            // not checked.
                            if ((response != "ERROR_TIMEOUT") && (response2 != "ERROR_TIMEOUT") && (response3 != "ERROR_TIMEOUT"))
                            {
                                FilterResposne(ref response);
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            }
                            else
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                            }
                            result.TaskId = WIHD_TASK_ID.SET_POWER_ON_OFF;
                            object userobject = mPowerOnOffObj;
                            if (aTaskObject.mTaskCallback != null)
                            {
                                aTaskObject.mTaskCallback(userobject, result);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    // Any exception in this branch is swallowed, and then no callback is made.
                    break;
                case WIHD_TASK_ID.SET_DEVICE_CONNECT:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_DeviceConnect_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        mDeviceConnect = (WiHD_DeviceConnect_t)aTaskObject.mInputObject;
                        string response = "";
                        // Every reply except a timeout ends as DONE. The "0x1016" case only prints
                        // a console line.
                        response = ConnectToDevice(mDeviceConnect.WVAN_ID, mDeviceConnect.DeviceName, mDeviceConnect.DeviceIndex);
                        if (response != "ERROR_TIMEOUT")
                        {
                            if (response == "OK")
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            }
                            else if (response.IndexOf("0x1016") != -1)
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                                Console.WriteLine("Device already connected\n");
                            }
                            else
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            }
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.SET_DEVICE_CONNECT;
                        object userobject = mDeviceConnect;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.SET_DEVICE_DISCONNECT:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_DeviceDisconnect_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        mDeviceDisconnect = (WiHD_DeviceDisconnect_t)aTaskObject.mInputObject;
                        string response = "";
                        // Same rule as connect: any reply except a timeout is DONE.
                        response = DisconnectFromDevice(mDeviceDisconnect.WVAN_ID, mDeviceDisconnect.DeviceName, mDeviceDisconnect.DeviceIndex);
                        if (response != "ERROR_TIMEOUT")
                        {
                            if (response == "OK")
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            }
                            else if (response.IndexOf("0x1016") != -1)
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                                Console.WriteLine("Device already connected\n");
                            }
                            else
                            {
                                result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                            }
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.SET_DEVICE_DISCONNECT;
                        object userobject = mDeviceDisconnect;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.GET_AVAIL_DEVICE:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_AvailDevice_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        // The available Rx device is the one in device table 2, "0(WVAN id)", or
                        // "No dev". The reply is stored upper-cased, like the own MAC address, in
                        // the input object, where the caller reads it.
                        WiHD_AvailDevice_t availDevice = (WiHD_AvailDevice_t)aTaskObject.mInputObject;
                        string response = "";
                        SendCommandGetResponse("dev_table_dump 2", 3000, ref response);
                        if (response != "ERROR_TIMEOUT")
                        {
                            FilterResposne(ref response);
                            availDevice.MacAddress = response.ToUpper();
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            availDevice.MacAddress = "";
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.GET_AVAIL_DEVICE;
                        object userobject = availDevice;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                case WIHD_TASK_ID.SET_WVAN_REFRESH:
                    if ((aTaskObject.mInputObject.GetType().Name == "WiHD_RefreshWVAN_t") && (aTaskObject.mOutputObject.GetType().Name == "WiHD_Result_t"))
                    {
                        // Any reply to the rescan command except a timeout counts as DONE.
                        mRefresh = (WiHD_RefreshWVAN_t)aTaskObject.mInputObject;
                        string response = "";
                        SendCommandGetResponse("bbcmd \"wvan_rescan\"", 3000, ref response);
                        if (response != "ERROR_TIMEOUT")
                        {
                            FilterResposne(ref response);
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_DONE;
                        }
                        else
                        {
                            result.TaskStatus = SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED;
                        }
                        result.TaskId = WIHD_TASK_ID.SET_WVAN_REFRESH;
                        object userobject = mRefresh;
                        if (aTaskObject.mTaskCallback != null)
                        {
                            aTaskObject.mTaskCallback(userobject, result);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #region Task-Objects functions
        private void mBackGroundWorkerProcessTask_DoWork(object sender, DoWorkEventArgs e)
        {
            // Loops for the life of the object, checking the queue every 10 ms. Cancellation is
            // not checked. An exception thrown by a task ends DoWork, and queued tasks are no
            // longer run after that.
            while (true)
            {
                Thread.Sleep(10);
                if (mTaskList.Count > 0)
                {
                    mTaskObject = (TaskObject)mTaskList.Dequeue();
                    // A fresh result for each task. The caller only sees it through the task
                    // callback.
                    WiHD_Result_t result = new WiHD_Result_t();
                    ExecuteTaskBlocking(mTaskObject, ref result);
                }
            }

        }

        private void mBackGroundWorkerProcessTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void mBackGroundWorkerProcessTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Forwards a progress text as a NOTIFY_PROGRESS event, dropping the percentage.
        /// </summary>
        private void ProgressCallback(int aInt, string aString)
        {
            mSbWiHdEventCallBackFunction(aString, WIHD_EVENTS.NOTIFY_PROGRESS);
        }


        /// <summary>
        /// With no callback the task runs at once on the calling thread and fills result. With a
        /// callback it is queued, result is left untouched, and the callback later runs on the task
        /// worker thread. It returns OK in both cases, whatever the task does.
        /// </summary>
        public SB_STATUS WiHD_PerformTask(WIHD_TASK_ID aId, object aInputObject, object aOutputObject, ref SbWiHdTaskCallBackFunction aTaskCallback, ref WiHD_Result_t result)
        {
            SB_STATUS r = SB_STATUS.OK;
            TaskObject task = new TaskObject();
            task.mId = aId;
            task.mInputObject = aInputObject;
            task.mOutputObject = aOutputObject;
            task.mTaskCallback = aTaskCallback;
            if (aTaskCallback == null)
            {
                ExecuteTaskBlocking(task, ref result);
            }
            else
            {
                mTaskList.Enqueue(task);
            }
            return r;
        }

        public string libsb92xx_GetVersionNo()
        {
            return "ver1.0.1";
        }


        #region Task-wise routines
        public string ConnectToDevice(string aWVAN_ID, string aDeviceName, int aDeviceIndex)
        {
            string response = "";
            // Switches to the chosen network, then dumps the four device tables one second apart,
            // discarding each reply. It returns only the reply to connect_device, filtered unless
            // it is a timeout. Sleeps alone take 4.3 s, and with six commands of up to 12 s each
            // the worst case is about 76 s.
            SendCommandGetResponse("bbcmd \"switch_wvan " + aWVAN_ID + "\"", 3000, ref response);
            Thread.Sleep(300);
            SendCommandGetResponse("dev_table_dump 0", 3000, ref response);
            Thread.Sleep(1000);
            SendCommandGetResponse("dev_table_dump 1", 3000, ref response);
            Thread.Sleep(1000);
            SendCommandGetResponse("dev_table_dump 2", 3000, ref response);
            Thread.Sleep(1000);
            SendCommandGetResponse("dev_table_dump 3", 3000, ref response);
            Thread.Sleep(1000);
            SendCommandGetResponse("connect_device " + aDeviceIndex.ToString(), 3000, ref response);
            if (response != "ERROR_TIMEOUT")
            {
                FilterResposne(ref response);
            }
            return response;
        }

        public string DisconnectFromDevice(string aWVAN_ID, string aDeviceName, int aDeviceIndex)
        {
            string response = "";
            // One command only. The WVAN id and name are not sent.
            SendCommandGetResponse("disconnect_device " + aDeviceIndex.ToString(), 3000, ref response);
            if (response != "ERROR_TIMEOUT")
            {
                FilterResposne(ref response);
            }

            return response;
        }

        public bool FindWiHDDeviceNew()
        {
            Util.Log2File(mLogFileName, "Finding WiHD Device for VID=236A (ZalleVia)", mLog2File);
            bool r = false;
            // Runs the device console tool matching the OS bitness, hidden, with its output
            // captured, and polls every millisecond until it exits. It is true only when the
            // output holds the text for a single matching device, so two matches give false.
            System.Diagnostics.Process P = new System.Diagnostics.Process();
            int architecture = Util.getOSArchitecture();
            if (architecture == 32)
            {
                P.StartInfo.FileName = "devconx86.exe";
            }
            else
            {
                P.StartInfo.FileName = "devconx64.exe";
            }
            // The trailing asterisk makes the tool match every USB device id starting with this
            // vendor id.
            P.StartInfo.Arguments = "find USB\\VID_236A*";
            P.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            P.StartInfo.UseShellExecute = false;
            P.StartInfo.RedirectStandardError = false;
            P.StartInfo.RedirectStandardInput = false;
            P.StartInfo.RedirectStandardOutput = true;
            P.Start();
            while (P.HasExited == false)
            {
                Thread.Sleep(1);
            }
            string data = P.StandardOutput.ReadToEnd();
            P.WaitForExit();
            Util.Log2File(mLogFileName, data, mLog2File);
            if (data.IndexOf("1 matching device(s) found") != -1)
            {
                r = true;
            }
            Util.Log2File(mLogFileName, "Result=" + (r == true ? "Found" : "Not found"), mLog2File);
            return r;
        }

        /// <summary>
        /// Same check for the older vendor id. Open uses it to set mOldVID.
        /// </summary>
        public bool FindWiHDDeviceOld()
        {
            Util.Log2File(mLogFileName, "Finding WiHD Device for VID=03EB (Atmel)", mLog2File);
            bool r = false;
            System.Diagnostics.Process P = new System.Diagnostics.Process();
            int architecture = Util.getOSArchitecture();
            if (architecture == 32)
            {
                P.StartInfo.FileName = "devconx86.exe";
            }
            else
            {
                P.StartInfo.FileName = "devconx64.exe";
            }
            P.StartInfo.Arguments = "find USB\\VID_03EB*";
            P.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            P.StartInfo.UseShellExecute = false;
            P.StartInfo.RedirectStandardError = false;
            P.StartInfo.RedirectStandardInput = false;
            P.StartInfo.RedirectStandardOutput = true;
            P.Start();
            while (P.HasExited == false)
            {
                Thread.Sleep(1);
            }
            string data = P.StandardOutput.ReadToEnd();
            P.WaitForExit();
            Util.Log2File(mLogFileName, data, mLog2File);
            if (data.IndexOf("1 matching device(s) found") != -1)
            {
                r = true;
            }
            Util.Log2File(mLogFileName, "Result=" + (r == true ? "Found" : "Not found"), mLog2File);
            return r;
        }

        /// <summary>
        /// Disables every USB device with the newer vendor id. Success means the tool reported
        /// exactly one device disabled.
        /// </summary>
        public bool DisableWiHDDeviceNew()
        {
            Util.Log2File(mLogFileName, "Disabling device VID=236A (ZalleVia)", mLog2File);
            bool r = false;
            System.Diagnostics.Process P = new System.Diagnostics.Process();
            int architecture = Util.getOSArchitecture();
            if (architecture == 32)
            {
                P.StartInfo.FileName = "devconx86.exe";
            }
            else
            {
                P.StartInfo.FileName = "devconx64.exe";
            }
            P.StartInfo.Arguments = "disable USB\\vid_236A*";
            P.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            P.StartInfo.UseShellExecute = false;
            P.StartInfo.RedirectStandardError = false;
            P.StartInfo.RedirectStandardInput = false;
            P.StartInfo.RedirectStandardOutput = true;
            P.Start();
            string data = "";
            while (P.HasExited == false)
            {
                Thread.Sleep(1);
            }
            data = P.StandardOutput.ReadToEnd();
            Console.WriteLine(data);
            P.WaitForExit();
            Util.Log2File(mLogFileName, data, mLog2File);
            if (data.IndexOf("1 device(s) disabled") != -1)
            {
                r = true;
            }
            Util.Log2File(mLogFileName, "Result=" + (r == true ? "OK" : "ERROR"), mLog2File);
            return r;
        }

        /// <summary>
        /// Same for the older vendor id.
        /// </summary>
        public bool DisableWiHDDeviceOld()
        {
            Util.Log2File(mLogFileName, "Disabling device VID=03EB (Atmel)", mLog2File);
            bool r = false;
            System.Diagnostics.Process P = new System.Diagnostics.Process();
            int architecture = Util.getOSArchitecture();
            if (architecture == 32)
            {
                P.StartInfo.FileName = "devconx86.exe";
            }
            else
            {
                P.StartInfo.FileName = "devconx64.exe";
            }
            P.StartInfo.Arguments = "disable USB\\vid_03EB*";
            P.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            P.StartInfo.UseShellExecute = false;
            P.StartInfo.RedirectStandardError = false;
            P.StartInfo.RedirectStandardInput = false;
            P.StartInfo.RedirectStandardOutput = true;
            P.Start();
            string data = "";
            while (P.HasExited == false)
            {
                Thread.Sleep(1);
            }
            data = P.StandardOutput.ReadToEnd();
            Console.WriteLine(data);
            P.WaitForExit();
            Util.Log2File(mLogFileName, data, mLog2File);
            if (data.IndexOf("1 device(s) disabled") != -1)
            {
                r = true;
            }
            Util.Log2File(mLogFileName, "Result=" + (r == true ? "OK" : "ERROR"), mLog2File);
            return r;
        }

        /// <summary>
        /// Re-enables devices with the newer vendor id. Success needs the tool's text for one
        /// enabled device.
        /// </summary>
        public bool EnableWiHDDeviceNew()
        {
            Util.Log2File(mLogFileName, "Enabling device VID=236A (ZalleVia)", mLog2File);
            bool r = false;
            System.Diagnostics.Process P = new System.Diagnostics.Process();
            int architecture = Util.getOSArchitecture();
            if (architecture == 32)
            {
                P.StartInfo.FileName = "devconx86.exe";
            }
            else
            {
                P.StartInfo.FileName = "devconx64.exe";
            }
            P.StartInfo.Arguments = "enable USB\\VID_236A*";
            P.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            P.StartInfo.UseShellExecute = false;
            P.StartInfo.RedirectStandardError = false;
            P.StartInfo.RedirectStandardInput = false;
            P.StartInfo.RedirectStandardOutput = true;
            P.Start();
            while (P.HasExited == false)
            {
                Thread.Sleep(1);
            }
            string data = P.StandardOutput.ReadToEnd();
            P.WaitForExit();
            Util.Log2File(mLogFileName, data, mLog2File);
            if (data.IndexOf("1 device(s) are enabled") != -1)
            {
                r = true;
            }
            Util.Log2File(mLogFileName, "Result=" + (r == true ? "OK" : "ERROR"), mLog2File);
            return r;
        }

        /// <summary>
        /// Same for the older vendor id.
        /// </summary>
        public bool EnableWiHDDeviceOld()
        {
            Util.Log2File(mLogFileName, "Enabling device VID=03EB (Atmel)", mLog2File);
            bool r = false;
            System.Diagnostics.Process P = new System.Diagnostics.Process();
            int architecture = Util.getOSArchitecture();
            if (architecture == 32)
            {
                P.StartInfo.FileName = "devconx86.exe";
            }
            else
            {
                P.StartInfo.FileName = "devconx64.exe";
            }
            P.StartInfo.Arguments = "enable USB\\VID_03EB*";
            P.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            P.StartInfo.UseShellExecute = false;
            P.StartInfo.RedirectStandardError = false;
            P.StartInfo.RedirectStandardInput = false;
            P.StartInfo.RedirectStandardOutput = true;
            P.Start();
            while (P.HasExited == false)
            {
                Thread.Sleep(1);
            }
            string data = P.StandardOutput.ReadToEnd();
            P.WaitForExit();
            Util.Log2File(mLogFileName, data, mLog2File);
            if (data.IndexOf("1 device(s) are enabled") != -1)
            {
                r = true;
            }
            Util.Log2File(mLogFileName, "Result=" + (r == true ? "OK" : "ERROR"), mLog2File);
            return r;
        }

        /// <summary>
        /// Picks the vendor id by mOldVID, which only Open can turn on.
        /// </summary>
        public bool FindWiHDDevice()
        {
            bool r=false;
            //Find VID as old VID(03Eb) or new VID(236A)
            if (mOldVID)
            {
                r = FindWiHDDeviceOld();
            }
            else
            {
                r = FindWiHDDeviceNew();
            }
            return r;
        }

        public bool DisableWiHDDevice()
        {
            bool r = false;
            //Find VID as old VID(03Eb) or new VID(236A)
            if (mOldVID)
            {
                r = DisableWiHDDeviceOld();
            }
            else
            {
                r = DisableWiHDDeviceNew();
            }
            return r;
        }

        public bool EnableWiHDDevice()
        {
            bool r = false;
            //Find VID as old VID(03Eb) or new VID(236A)
            if (mOldVID)
            {
                r = EnableWiHDDeviceOld();
            }
            else
            {
                r = EnableWiHDDeviceNew();
            }
            return r;
        }

        #endregion //Task-wise routines

        #region Constructor / Destructor and backgroundworker

        /// <summary>
        /// Requests the reader to stop. Only when aCalledFromEvent is false does it also wait,
        /// pumping messages, until the worker is no longer busy.
        /// </summary>
        private void CloseHostCommunication(bool aCalledFromEvent)
        {
            if (mBackGroundWorkerForHost != null)
            {
                mBackGroundWorkerForHost.CancelAsync();
                if (aCalledFromEvent == false)
                {
                    while (mBackGroundWorkerForHost.IsBusy)
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the reader, waits for it while pumping messages, then writes the command. On a COM
        /// port it closes the port right after, and no reply is awaited. The reader is not
        /// restarted, so no queued command goes out again until Open runs. On USB the dongle stays
        /// open, and the command is sent even when mIsInterfaceOpen is false, which gives
        /// CONNECT_ERROR.
        /// </summary>
        public SEND_STATUS SendCommandAndClose(string s)
        {
            SEND_STATUS r = SEND_STATUS.OK;
            Console.WriteLine("TX=" + s);
            Util.Log2File(mLogFileName, "SendCommandAndClose::" + s, mLog2File);
            mBackGroundWorkerForHost.CancelAsync();

            // A do-while, so there is at least one 10 ms pause even when the reader has already
            // stopped.
            do
            {
                Thread.Sleep(10);
                Application.DoEvents();
            } while (mBackGroundWorkerForHost.IsBusy);
            if (Util.mHostInterfaceType == HOST_INTERFACE_TYPE.PC_COMM_PORT)
            {
                if (Util.mNxpSerialPort.IsOpen == true)
                {
                    try
                    {
                        Util.mNxpSerialPort.Write(s + "\r");
                        Thread.Sleep(10);
                        Util.mNxpSerialPort.Close();
                    }
                    catch (System.Exception e2)
                    {
                        string stringdata = string.Format("SendCommandAndClose {0}, Type {1}  Message:{2} \r\n Stacktrace{3}", s, e2.GetType().ToString(), e2.Message, e2.StackTrace);
                        Util.Log2File(mLogFileName, stringdata, mLog2File);
                        Console.WriteLine("ERROR: unable to write to commport, trying to open commport again\n");
                    }
                }
                else
                {
                    // A closed port means nothing is sent, and PORT_ERROR is returned.
                    r = SEND_STATUS.PORT_ERROR;
                }

            }
            else if (Util.mHostInterfaceType == HOST_INTERFACE_TYPE.FTDI_USB)
            {
                if (Util.mCyclops.mFtdi_D.mFtdiDevice == null)
                {
                    r = SEND_STATUS.DONGLE_ERROR;
                    return r;
                }
                if (mIsInterfaceOpen == false)
                {
                    r = SEND_STATUS.CONNECT_ERROR;
                }
                Util.mCyclops.mFtdi_D.FTDI_Send(s + "\r");
            }
            else
            {
                r = SEND_STATUS.INVALID_HOST;
            }
            return r;
        }

        /// <summary>
        /// Receive buffer reused on every read. Each read fills it from index 0, and only GetCount
        /// bytes are decoded.
        /// </summary>
        byte[] cBuf = new byte[2 * 1024 * 1024];
        ArrayList mEmbeddedLogsListViewItem = new System.Collections.ArrayList();

        /// <summary>
        /// Loops until cancelled. Each pass writes at most one queued command and reads whatever
        /// bytes arrived. Received text is collected until "&lt;EOF&gt;" and split into packets,
        /// which Util decodes into reply and log lists. Each list's text is handed to
        /// ProgressChanged, and the loop waits for it to finish. A closed COM port raises the
        /// malfunction event and ends the worker, as does a missing dongle.
        /// </summary>
        private void mBackGroundWorkerForHost_DoWork(object sender, DoWorkEventArgs e)
        {
            uint GetCount = 0;
            string s;
            string sOut = string.Empty;
            ArrayList TempList = new ArrayList();
            ArrayList TempList1 = new ArrayList();
            ArrayList TempList2 = new ArrayList();
            while (mBackGroundWorkerForHost.CancellationPending == false)
            {
                Thread.Sleep(1);
                // While the boot loader programmer runs, nothing is written or read, so incoming
                // bytes wait in the port.
                if (mHostProgrammingStarted == true)
                {
                    Thread.Sleep(2000);
                }
                else
                {

                    // The lock is held while writing, and also during the 300 ms pause after
                    // "reset", so SendCommand callers block until it ends.
                    lock (this)
                    {
                        if (mCommandToBeSendToHost.Count > 0)
                        {
                            // One command per pass, oldest first.
                            s = (string)mCommandToBeSendToHost[0];
                            mCommandToBeSendToHost.RemoveAt(0);
                            //---------------
                            if (Util.mHostInterfaceType == HOST_INTERFACE_TYPE.PC_COMM_PORT)
                            {
                                if (Util.mNxpSerialPort.IsOpen == true)
                                {
                                    try
                                    {
                                        // Commands end with a carriage return. A failed write is
                                        // printed, and the command is not retried.
                                        Util.mNxpSerialPort.Write(s + "\r");
                                    }
                                    catch (System.Exception)
                                    {
                                        Console.WriteLine("ERROR: unable to write to commport, trying to open commport again\n");
                                    }

                                }
                                else
                                {
                                    Util.MessageBoxShow("ERROR: Host - PC_COMM_PORT inteface, port is not opended");
                                }
                            }
                            else if (Util.mHostInterfaceType == HOST_INTERFACE_TYPE.FTDI_USB)
                            {
                                if (Util.mCyclops.mFtdi_D.mFtdiDevice == null)
                                {
                                    Util.MessageBoxShow("ERROR: Unable to commnunicate with SB92xx Debug Dongle");
                                    // Leaves the whole loop, so the reader stops for good until
                                    // Open starts a new one.
                                    break;
                                }
                                if (mIsInterfaceOpen == false)
                                {
                                    // The message is shown, but the command is still sent on the
                                    // next line.
                                    Util.MessageBoxShow("ERROR: First connect with device by clicking Connect Button");
                                }
                                Util.mCyclops.mFtdi_D.FTDI_Send(s + "\r");
                            }
                            else
                            {
                                Util.MessageBoxShow("ERROR: Invalid host interface");
                            }
                            // 300 ms pause after "reset" before reading, with the command lock
                            // still held.
                            if (s == "reset")
                            {
                                Thread.Sleep(300);
                            }
                        }
                    }
                    //---------------
                    if (Util.mHostInterfaceType == HOST_INTERFACE_TYPE.PC_COMM_PORT)
                    {
                        bool isOpen = false;
                        try
                        {
                            // Reading IsOpen can throw on a missing port object, and that is
                            // treated as closed.
                            isOpen = Util.mNxpSerialPort.IsOpen;
                        }
                        catch (System.Exception) { }
                        if (isOpen == true)
                        {
                            int dataSize = 0;
                            try
                            {
                                dataSize = Util.mNxpSerialPort.BytesToRead;
                                if (dataSize > 0)
                                {
                                    Util.mNxpSerialPort.Read(cBuf, 0, dataSize);
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                            GetCount = (uint)dataSize;
                        }
                        else
                        {
                            Console.WriteLine("ERROR: Host - PC_COMM_PORT inteface, port is not opended");
                            // Raised from the reader thread. The worker then returns and no reply
                            // is delivered until Open starts a new reader.
                            mSbWiHdEventCallBackFunction("WIHD_MALFUNCTION", WIHD_EVENTS.NOTIFY_WIHD_MALFUNCTION);
                            Console.WriteLine("WIHD_MALFUNCTION - Unable to open port, try to re-open port again.");
                            return;
                        }
                    }
                    else if (Util.mHostInterfaceType == HOST_INTERFACE_TYPE.FTDI_USB)
                    {
                        if (Util.mCyclops.mFtdi_D.mFtdiDevice == null)
                        {
                            return;
                        }
                        // The dongle fills cBuf and sets GetCount itself.
                        Util.mCyclops.mFtdi_D.FTDI_DoRx(ref cBuf, ref GetCount);
                    }
                    //-----------------------------------
                    if (GetCount > 0)
                    {
                        // Appended to any earlier partial text. Example: reads "OK<E" and then
                        // "OF>" give "OK<EOF>" on the second pass.
                        f_str += Util.ConvertByteArrayToAsciiStringNoTrim(ref cBuf, (int)GetCount);
                        if (f_str.IndexOf("<EOF>") != -1)
                        {
                            // Reply tags are removed and log tags renamed to HT_LOG before
                            // splitting, so later steps see one log tag form.
                            f_str = f_str.Replace("<ERSP>", "");
                            f_str = f_str.Replace("</ERSP>", "");
                            f_str = f_str.Replace("<LOG>", "<HT_LOG>");
                            f_str = f_str.Replace("</LOG>", "</HT_LOG>");
                            f_str = f_str.TrimEnd(null);
                            f_str = f_str.TrimStart(null);
                            Util.RemoveExtaWhiteSpaces(ref f_str);
                            string TimeAndDateText = Util.GetDateTimeInString(true);
                            // Each host or embedded log tag gets the same timestamp for the whole
                            // batch.
                            f_str = f_str.Replace("<HT_LOG>", "<HT_LOG>" + TimeAndDateText + "> ");
                            f_str = f_str.Replace("<ELOG>", "<ELOG>" + TimeAndDateText + "> ");
                            // Text before each "<EOF>" goes to TempList, and what follows the last
                            // one comes back in sOut. That tail becomes f_str, so an incomplete
                            // packet waits for the next read.
                            Util.ChoppString(f_str, "<EOF>", ref TempList, ref sOut);
                            if (TempList.Count >= 1)
                            {
                                f_str = sOut;
                                foreach (string s1 in TempList)
                                {
                                    // Empty pieces, such as between two adjacent "<EOF>", are
                                    // dropped.
                                    if (s1 == "")
                                    {
                                        continue;
                                    }
                                    // "<EOF>" is put back on each packet because replies are
                                    // compared against text ending in it, such as "OK<EOF>".
                                    string ss = (s1 + "<EOF>");
                                    mRxList.Add(ss);
                                }
                                TempList.Clear();
                                //------------------
                                if (mRxList.Count >= 1)
                                {
                                    Util.DecodePacketInfoForHostProcessor(mRxList, TempList1, TempList2, false, ref mEmbeddedLogsListViewItem);
                                    mRxList.Clear();
                                    //------------------
                                    #region TempList1
                                    if (TempList1.Count > 0)
                                    {
                                        // Both builders are emptied so each batch starts clean.
                                        Util.ClearStringBuilder(ref mSbHost);
                                        Util.ClearStringBuilder(ref mSbEmb);
                                        foreach (string s1 in TempList1)
                                        {
                                            // Any packet containing "LOG" anywhere is left out of
                                            // the reply text, including a reply that merely
                                            // contains that word.
                                            if ((s1.IndexOf("HT_LOG") == -1) && (s1.IndexOf("LOG") == -1))
                                            {
                                                string a1 = "";
                                                // With routing on, packets that still contain ERSP
                                                // go to mSbEmb instead and are kept out of the
                                                // reported text.
                                                if (Util.mRouteEmbeddeCommandViaHost)
                                                {
                                                    if (s1.IndexOf("ERSP") != -1)
                                                    {
                                                        a1 = s1.Replace("<ERSP>", "");
                                                        a1 = a1.Replace("</ERSP><EOF>", "");
                                                        a1 = a1.TrimEnd(null);
                                                        mSbEmb.AppendLine(a1);
                                                    }
                                                    else
                                                    {
                                                        mSbHost.Append(s1);
                                                    }
                                                }
                                                else
                                                {
                                                    mSbHost.Append(s1);
                                                }
                                            }
                                        }
                                        TempList1.Clear();
                                        // Packets are appended with no separator. Five
                                        // acknowledgements in one batch therefore read as
                                        // "OK<EOF>" five times in a row, which FactoryDefault
                                        // expects.
                                        if (mSbHost.ToString() != "")
                                        {
                                            b_doneHost = false;
                                            // The handler ignores the percentage and tells logs
                                            // from replies by the HT_LOG tag. This batch has none,
                                            // so it goes to the sink as a reply.
                                            mBackGroundWorkerForHost.ReportProgress(1, mSbHost.ToString());
                                            // Waits until ProgressChanged has run, so batches
                                            // reach the sink one at a time and in order. When that
                                            // handler's thread is blocked without pumping
                                            // messages, only cancellation ends this wait.
                                            while (b_doneHost != true)
                                            {
                                                Thread.Sleep(1);
                                                if (mBackGroundWorkerForHost.CancellationPending == true)
                                                {
                                                    break;
                                                }
                                            }
                                            Util.ClearStringBuilder(ref mSbHost);
                                        }
                                    }
                                    // The second list is reported as host log lines, each wrapped
                                    // in HT_LOG tags and "<EOF>".
                                    if (TempList2.Count > 0)
                                    {
                                        Util.ClearStringBuilder(ref mSbHost);
                                        Util.ClearStringBuilder(ref mSbEmb);
                                        foreach (string s1 in TempList2)
                                        {
                                            string ss = "";
                                            ss = s1;
                                            ss = ss.Trim();
                                            ss = "<HT_LOG>(H) " + ss + "</HT_LOG>" + "<EOF>";
                                            mSbHost.AppendLine(ss);
                                        }
                                        TempList2.Clear();
                                        string TheCommandForPS = "";
                                        // This trimmed copy only decides whether anything is
                                        // reported. The text sent is mSbHost's own, with its line
                                        // breaks.
                                        TheCommandForPS = mSbHost.ToString();
                                        TheCommandForPS = TheCommandForPS.Replace("\r\n<EOF>", "<EOF>");
                                        TheCommandForPS = TheCommandForPS.Replace("<EOF>\r\n", "<EOF>");
                                        if (TheCommandForPS != "")
                                        {
                                            b_doneHost = false;
                                            mBackGroundWorkerForHost.ReportProgress(0, mSbHost.ToString());
                                            while (b_doneHost != true)
                                            {
                                                Thread.Sleep(1);
                                                if (mBackGroundWorkerForHost.CancellationPending == true)
                                                {
                                                    break;
                                                }
                                            }
                                            Util.ClearStringBuilder(ref mSbHost);
                                        }
                                    }
                                    #endregion
                                    mRxList.Clear();
                                }
                                //------------------
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Counters of log and non-log batches, changed only by ProgressChanged.
        /// </summary>
        int mHostLogCnt = 0;
        int mHostTxCnt = 0;
        int mHostRxCnt = 0;



        /// <summary>
        /// Runs on the context of the thread that called RunWorkerAsync in Open, so on the UI
        /// thread when Open ran there. Text with HT_LOG tags is a log batch and reaches the sink
        /// only when CaptureLog is set. Every other batch goes to the sink and can end a pending
        /// wait. Releasing b_doneHost last lets the reader go on.
        /// </summary>
        private void mBackGroundWorkerForHost_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string Temp_String = (string)e.UserState;
            if ((Temp_String.IndexOf("<HT_LOG>") != -1) || (Temp_String.IndexOf("</HT_LOG>") != -1))
            {
                Temp_String = Temp_String.Trim();
                Console.WriteLine(Temp_String);
                mHostLogCnt++;
                if (mCaptureLog)
                {
                    // With capture on, a log batch also sets the reply flag and can be taken as a
                    // command's answer.
                    mCallBackFuncString(ref Temp_String);
                }
            }
            else
            {
                Temp_String = Temp_String.Trim();
                Console.WriteLine(Temp_String);
                mHostTxCnt++;
                // Trimmed first, so surrounding white space does not spoil exact comparisons such
                // as with "OK<EOF>".
                mCallBackFuncString(ref Temp_String);
            }
            // Set on both paths, which frees the reader's wait for every batch.
            b_doneHost = true;
        }
        private void mBackGroundWorkerForHost_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        #endregion
    }
}
