/*
 * Drives a step-by-step validation run of a WiHD module over the USB bus and reports the outcome
 * in a list view, on-screen labels and a CSV file. InitListView reads the pass criteria and the
 * step list from text files, or falls back to built-in defaults, and shows one row per step. Start
 * resets the shared fields and runs the steps on mBackgroundWorker; each step sends a "LINE_NO=…,
 * CMD=…, RESULT=…" string through ReportProgress, which ProgressChanged parses to fill and colour
 * that row. A one-second timer copies readings the worker stores in shared fields into labels, and
 * completion turns FailCount into PASS or FAIL and writes the report.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using UtilLib;
using System.Drawing;
using System.Runtime.InteropServices;
using WiHDConfigInterface;
using System.IO;


namespace WiHDValidate
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Native user32 call that injects a synthetic mouse event; DoMouseClick uses it only on
        /// Win32NT platforms.
        /// </summary>
        [DllImport("user32.dll",CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
        public static extern void mouse_event(uint dwFlags, int dx, int dy, uint cButtons, UIntPtr dwExtraInfo);
        /// <summary>
        /// Button flags for mouse_event; DoMouseClick ORs the left down and up flags so a single
        /// call presses and releases.
        /// </summary>
        private const int MOUSEEVENTF_LEFTDOWN = 0x02;
        private const int MOUSEEVENTF_LEFTUP = 0x04;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x08;
        private const int MOUSEEVENTF_RIGHTUP = 0x10;

        /// <summary>
        /// Flat list of cells for the list view, three per step in the order number, command and
        /// result; InitListView rebuilds it on every load.
        /// </summary>
        private System.Collections.ArrayList mListViewData = new ArrayList();
        private WiHDConfigInterface.WiHD_NvRamSetDefaultsHost_t mNvRamSetDefaultsHostObj = new WiHDConfigInterface.WiHD_NvRamSetDefaultsHost_t();
        private WiHDConfigInterface.WiHD_NvRamSetDefaultsEmbedded_t mNvRamSetDefaultsEmbeddedObj = new WiHDConfigInterface.WiHD_NvRamSetDefaultsEmbedded_t();
        private System.Collections.ArrayList info_list = new ArrayList();
        /// <summary>
        /// Guards the command-line auto start so the timer triggers it only once per process, even
        /// though the timer keeps ticking after each run.
        /// </summary>
        private bool mAutoStart = false;
        /// <summary>
        /// Number of failed checks in the current run; steps increment it, Start resets it to zero
        /// and RunWorkerCompleted turns any value above zero into FAIL.
        /// </summary>
        private int FailCount;
        private WiHDConfigInterface.WiHD_AssociatedDeviceName_t mAssociatedDeviceName = new WiHDConfigInterface.WiHD_AssociatedDeviceName_t();
        private WiHDConfigInterface.WiHD_SignalStrength_t mSignalStrength = new WiHDConfigInterface.WiHD_SignalStrength_t();
        private WiHDConfigInterface.WiHD_WVAN_ID_t mWVAN_ID = new WiHDConfigInterface.WiHD_WVAN_ID_t();
        private WiHDConfigInterface.WiHD_Temperature_t mTemperature = new WiHDConfigInterface.WiHD_Temperature_t();
        private WiHDConfigInterface.WiHD_Firmware_VersionNo_t mHostVersionNo = new WiHDConfigInterface.WiHD_Firmware_VersionNo_t();
        private WiHDConfigInterface.WiHD_Firmware_VersionNo_t mEmbeddedVersionNo = new WiHDConfigInterface.WiHD_Firmware_VersionNo_t();
        private WiHDConfigInterface.WiHD_MacAddress_t mOwnMacAddress = new WiHDConfigInterface.WiHD_MacAddress_t();
        private WiHDConfigInterface.WiHD_Firmware_t mHostFirmware = new WiHDConfigInterface.WiHD_Firmware_t();
        private WiHDConfigInterface.WiHD_Firmware_t mEmbeddedFirmware = new WiHDConfigInterface.WiHD_Firmware_t();
        private WiHDConfigInterface.WiHD_ModuleStatus_t mModuleStatus = new WiHDConfigInterface.WiHD_ModuleStatus_t();
        private WiHDConfigInterface.WiHD_SleepWakeup_t mGetSleepWakeup = new WiHDConfigInterface.WiHD_SleepWakeup_t();
        private WiHDConfigInterface.WiHD_PowerOnOff_t mGetPowerOnOff = new WiHDConfigInterface.WiHD_PowerOnOff_t();
        private WiHDConfigInterface.WiHD_SleepWakeup_t mSetSleep = new WiHDConfigInterface.WiHD_SleepWakeup_t();
        private WiHDConfigInterface.WiHD_SleepWakeup_t mSetWakeup = new WiHDConfigInterface.WiHD_SleepWakeup_t();
        private WiHDConfigInterface.WiHD_PowerOnOff_t mPowerOn = new WiHDConfigInterface.WiHD_PowerOnOff_t();
        private WiHDConfigInterface.WiHD_PowerOnOff_t mPowerOff = new WiHDConfigInterface.WiHD_PowerOnOff_t();
        private WiHDConfigInterface.WiHD_AV_Format_t AVFormat = new WiHDConfigInterface.WiHD_AV_Format_t();
        private WiHDConfigInterface.WiHD_NetworkInfoList_t NetworkList = new WiHDConfigInterface.WiHD_NetworkInfoList_t();
        private WiHDConfigInterface.WiHD_DeviceConnect_t mDeviceConnect = new WiHDConfigInterface.WiHD_DeviceConnect_t();
        private WiHDConfigInterface.WiHD_DeviceDisconnect_t mDeviceDisconnect = new WiHDConfigInterface.WiHD_DeviceDisconnect_t();
        private WiHDConfigInterface.WiHD_RefreshWVAN_t mRefresh = new WiHDConfigInterface.WiHD_RefreshWVAN_t();
        private WiHDConfigInterface.WiHD_AvailDevice_t mAvailDevice = new WiHDConfigInterface.WiHD_AvailDevice_t();
        private string mCyclops = "";
        private System.Collections.ArrayList mCyclopsList = new System.Collections.ArrayList();
        private string mImageFileName = "";
        private WiHDConfigInterface.WiHD_Result_t mWiHdResult = new WiHDConfigInterface.WiHD_Result_t();
        private bool mPauseTest = false;
        /// <summary>
        /// Set by Abort and checked by the worker before each step, so a step already under way
        /// runs to its end before the loop stops.
        /// </summary>
        private bool mAbortTest = false;
        private HOST_INTERFACE_TYPE bus;
        private WiHDExplorerInterfaceAPI mApi;
        private bool mOpen = false;
        private TextWriter mTextWriter;
        private bool mTestResult = false;
        /// <summary>
        /// -1 means no reading for that slot yet; COMPARE_TEMPERATURE needs both set, and the timer
        /// shows a slot only once it leaves -1.
        /// </summary>
        private int mTemperature1 = -1;
        private int mTemperature2 = -1;
        /// <summary>
        /// Column titles handed to Util.CreateListView together with mListViewData.
        /// </summary>
        private string[] Header = { "Sr.No", "Task Name", "Result" };
        private string [] FixedTaskList = { 
            "CREATE_INSTANCE",
            "DELAY 5000",
            "OPEN_PORT",
            "DELAY 5000",
            "POWER_ON",
            "DELAY 5000",
            "GET_EMBEDDED_VERSION",
            "GET_TEMPERATURE 1",
            "DELAY 5000",
            "GET_SELF_MAC_ADDRESS",
            "DELAY 10000",
            "CONNECT_DEVICE 0",
            "DELAY 10000",
            "GET_SIGNAL_STRENGTH",
            "GET_TEMPERATURE 2",
            "COMPARE_TEMPERATURE",
            "NVRAM_DEFAULTS_EMBEDDED",
            "NVRAM_DEFAULTS_HOST",
            "POWER_OFF",
        };

        /// <summary>
        /// Setting lines in "KEY=value" form, with comments already stripped, filled by
        /// InitListView.
        /// </summary>
        private System.Collections.ArrayList TestPassingCriteriaList = new System.Collections.ArrayList();
        /// <summary>
        /// Step commands in run order; the worker walks this list and its index is the list view
        /// row each step reports into.
        /// </summary>
        private System.Collections.ArrayList TestList = new System.Collections.ArrayList();
        private string mTestFileName = "";
        private string mSettingFileName = "";
        private string mExpectedHostVersionNo = "";
        private string mExpectedEmbeddedVersionNo = "";
        /// <summary>
        /// Used when the setting file gives no parsable value; a value loaded earlier stays in
        /// place across reloads if a later file omits the key.
        /// </summary>
        private int mMaximumAllowedTemperatureDiff = 30;
        private int mMinimumSignalStrength = 90;
        /// <summary>
        /// True while no run is active or after the POWER_OFF step; Abort then just exits instead
        /// of restoring defaults and powering off.
        /// </summary>
        private bool mPowerOFF = true;
        /// <summary>
        /// Tick counter whose parity makes the result label blink while a run is busy.
        /// </summary>
        private int mTimerCount = 0;
        /// <summary>
        /// Mirror of the "Individual Report File" check box, read back by
        /// CommonCode_ReportFileNameUpdate.
        /// </summary>
        private bool mSelectReportFileOptionIndividual = true;
        // By Default reportfile name is always 'WiHD_MODULE_1.csv'
        // so that if multiple unit is tested and report file name is not supplied
        // then test will update the same file.
        private string mReportFileName = "WiHD_MODULE_1";
        /// <summary>
        /// Serial number written into the CSV header line and, in individual mode, used as the
        /// report file name.
        /// </summary>
        private string mModuleSerialNumber = "WiHD_MODULE_1";
        /// <summary>
        /// False overwrites the report file for each run, true appends to one shared file; set by
        /// CommonCode_ReportFileNameUpdate.
        /// </summary>
        private bool mReportAppend = false;

        // Main Form constructor
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used by the auto start in mTimer_Tick: it starts the run directly through the click
        /// handler, then sends a real left click at the button's screen position and puts the
        /// cursor back where it was.
        /// </summary>
        public void DoMouseClick()
        {
            mBtnStartTest_Click(null, null);
            // Location is relative to the button's parent panel, so PointToScreen turns the
            // button's top-left corner into screen coordinates for the synthetic click.
            Point startPoint = mBtnStartTest.Parent.PointToScreen(mBtnStartTest.Location);

            // Move the cursor to CurrentPossition
            Point p1 = Cursor.Position;
            Cursor.Position = startPoint;
            int X = Cursor.Position.X;
            int Y = Cursor.Position.Y;
            // mouse_event is user32's, on Windows only; elsewhere (Mono) the cursor just moves.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                mouse_event(MOUSEEVENTF_LEFTDOWN | MOUSEEVENTF_LEFTUP, X, Y, 0, UIntPtr.Zero);

            // Move the cursor back to CurrentPossition
            Cursor.Position = p1;
        }

        // Init the ListView Control
        private void InitListView()
        {
            // Every load starts from empty lists, so a reload replaces the previous criteria,
            // steps and rows instead of adding to them.
            mListView.Clear();
            mListView.Items.Clear();
            mListViewData.Clear();
            TestPassingCriteriaList.Clear();
            TestList.Clear();

            // First Get Test Passing Criteria
            string fileName = mSettingFileName;

            // An unset or missing setting file falls back to Test_Param.txt in the application
            // directory.
            if (!System.IO.File.Exists(fileName))
            { 
                fileName = Util.GetApplictionDirectory() + @"\Test_Param.txt";
            }

            // The chosen path is kept only when the file exists, so the setting box later shows
            // the file actually read.
            if (System.IO.File.Exists(fileName))
            {
                mSettingFileName = fileName;
                Util.LoadTextArrayListFromFile(fileName, ref TestPassingCriteriaList);
                // Remove comments from each item and store in shorter array list if requied
                for (int i = 0; i < TestPassingCriteriaList.Count; i++)
                {
                    string tempStr = (string)TestPassingCriteriaList[i];
                    Util.RemoveComment(ref tempStr);
                    TestPassingCriteriaList[i] = tempStr;
                }
            }
            else
            {
                // With no setting file at all these built-in criteria are used, so a run can still
                // proceed.
                TestPassingCriteriaList.Add("EMBEDDED_VERSION=SDK_3");
                TestPassingCriteriaList.Add("MAXIMUM_TEMPERATURE_DIFFERENCE=30");
                TestPassingCriteriaList.Add("MINIMUM_SIGNAL_STRENGTH=90");
            }

            // Keys are found anywhere in a line and removed with Replace, so
            // "MINIMUM_SIGNAL_STRENGTH=85" leaves "85" for int.Parse; a value that does not parse
            // keeps the field's previous number.
            foreach (string tempStr in TestPassingCriteriaList)
            {
                string subStr = "";
                // Host version is tested on its own, while the other three keys form an else-if
                // chain, so each line sets at most one of those three values.
                if (tempStr.IndexOf("HOST_VERSION_NO=") != -1)
                {
                    mExpectedHostVersionNo = tempStr.Replace("HOST_VERSION_NO=", "");
                }
                // Find and save embedded version no
                if (tempStr.IndexOf("EMBEDDED_VERSION=") != -1)
                {
                    subStr = tempStr;
                    subStr = subStr.Replace("EMBEDDED_VERSION=", "");
                    mExpectedEmbeddedVersionNo = subStr;
                }
                else
                {
                    // Find and save maximum temperature differenc
                    if (tempStr.IndexOf("MAXIMUM_TEMPERATURE_DIFFERENCE=") != -1)
                    {
                        subStr = tempStr;
                        subStr = subStr.Replace("MAXIMUM_TEMPERATURE_DIFFERENCE=", "");
                        try
                        {
                            mMaximumAllowedTemperatureDiff = int.Parse(subStr);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Find and save minimum signal strength
                        if (tempStr.IndexOf("MINIMUM_SIGNAL_STRENGTH=") != -1)
                        {
                            subStr = tempStr;
                            subStr = subStr.Replace("MINIMUM_SIGNAL_STRENGTH=", "");
                            try
                            {
                                mMinimumSignalStrength = int.Parse(subStr);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            // Shows the values now in effect; the edit boxes stay read-only until Edit is pressed.
            mEditBoxHostVersionNo.Text = mExpectedHostVersionNo;
            mEditBoxEmbeddedVersionNo.Text = mExpectedEmbeddedVersionNo;
            mEditBoxMaximumTemperatureDifference.Text = mMaximumAllowedTemperatureDiff.ToString();
            mEditBoxMinimumSignalStrength.Text = mMinimumSignalStrength.ToString();

            // Now Init the List view
            fileName = mTestFileName;
            // Same fallback as the settings: an unset or missing test file becomes Test.txt in the
            // application directory, and failing that the built-in list below.
            if (!System.IO.File.Exists(fileName))
            { 
                fileName = Util.GetApplictionDirectory() + @"\Test.txt";
            }
            if (System.IO.File.Exists(fileName))
            {
                mTestFileName = fileName;
                // Comments are stripped from each line here, so the worker gets bare commands such
                // as "DELAY 3000" that it splits on spaces.
                Util.LoadTextArrayListFromFile(fileName, ref TestList);

                // Remove comments from each item and store in shorter array list if requied
                for (int i = 0; i < TestList.Count; i++)
                {
                    string tempStr = (string)TestList[i];
                    Util.RemoveComment(ref tempStr);
                    TestList[i] = tempStr;
                }
            }
            else
            {
                // Default step list; the numbers after GET_TEMPERATURE and GET_SIGNAL_STRENGTH are
                // slot, minimum, maximum and retries, and minimum, maximum and retries, as the
                // worker parses them.
                TestList.Add("CREATE_INSTANCE");
                TestList.Add("OPEN_PORT");
                TestList.Add("POWER_ON");
                TestList.Add("DELAY 3000");
                TestList.Add("GET_EMBEDDED_VERSION");
                TestList.Add("GET_TEMPERATURE 1 5 120 10");
                TestList.Add("GET_SELF_MAC_ADDRESS");
                TestList.Add("CONNECT_DEVICE 0");
                TestList.Add("DELAY 1000");
                TestList.Add("GET_SIGNAL_STRENGTH 10 100 15");
                TestList.Add("GET_TEMPERATURE 2 5 120 10");
                TestList.Add("COMPARE_TEMPERATURE");
                TestList.Add("NVRAM_DEFAULTS_EMBEDDED");
                TestList.Add("NVRAM_DEFAULTS_HOST");  
                TestList.Add("POWER_OFF");
            }
            // Row numbers shown to the user start at 1, while the worker reports 0-based indexes
            // into mListView.Items.
            int lineNo = 1;
            foreach (string tempStr in TestList)
            {
                mListViewData.Add(lineNo.ToString());
                mListViewData.Add(tempStr);
                mListViewData.Add("");
                lineNo++;
            }
            // Builds the rows from mListViewData, so row i holds TestList[i] and ProgressChanged
            // can address it by index.
            Util.CreateListView(ref mListView, ref Header, ref mListViewData, false);

        } // InitListView complited....

    /// <summary>
    /// Fills the report controls first, then loads the files; the file name boxes are set after
    /// InitListView because it may have replaced the chosen paths with the application-directory
    /// fallbacks.
    /// </summary>
    private void Form1_Load(object sender, EventArgs e)
    {
        mCheckBoxSelectReportFileOption.Checked = mSelectReportFileOptionIndividual;
        mEditBoxWiHDModuleSerailNo.Text = mModuleSerialNumber;
        mEditBoxReportFileName.Text = mReportFileName+".csv";
            
        // Init data
        InitListView();
        mEditBoxTestFileName.Text = mTestFileName;
        mEditBoxSettingFileName.Text = mSettingFileName;
        mEditBoxHostVersionNo.Text = mExpectedHostVersionNo;
        mEditBoxEmbeddedVersionNo.Text = mExpectedEmbeddedVersionNo;
        mEditBoxMaximumTemperatureDifference.Text = mMaximumAllowedTemperatureDiff.ToString();
        mEditBoxMinimumSignalStrength.Text = mMinimumSignalStrength.ToString();
        // Selects the USB bus in Util before any run; the worker also creates its API instance
        // with USB_BUS.
        Util.mHostInterfaceType = HOST_INTERFACE_TYPE.USB_BUS;
        mBtnStartTest.Enabled = true;
        mBtnAbortTest.Enabled = true;
    }

    // CallBack Function use by DLL to send data and info to WiHDExplorer
    private void EventCallback(Object aObject, WIHD_EVENTS aEvent)
    {
        // Handler passed to the API constructor in CREATE_INSTANCE; device arrival and removal
        // open and close the interface on that same instance.
        switch (aEvent)
        {
            case WIHD_EVENTS.NOTIFY_DEVICE_ADDED:
                {
                    mApi.Open();
                    break;
                }
            case WIHD_EVENTS.NOTIFY_DEVICE_REMOVED:
                {
                    mApi.Close();
                    break;
                }
            case WIHD_EVENTS.NOTIFY_PROGRESS:
                {
                    string tempStr = "";
                    // Progress text is added to the hidden rich text box through
                    // Util.ThreadSafeAppendText along with mTextWriter; nothing here changes the
                    // list view.
                    tempStr = (string)aObject + "\n";
                    // Send User Output Through Thread Safe Function
                    Util.ThreadSafeAppendText(this, ref mRichTextBox, ref tempStr, true, false, false, ref mTextWriter, 0, 0);
                }
                break;
            case WIHD_EVENTS.NOTIFY_WIHD_MALFUNCTION:
                {
                    // A malfunction event closes the interface through its own API call instead of
                    // the plain Close used on removal.
                    mApi.CloseBecauseOfMalfunction();
                    break;
                }
        }
    }

    // This function is used by DLL to send percentage complition of firmare code download to SB92650
    private void ProgressCallbackFunction(int Percentage, string aMessage)
    {
        // Builds lines such as "40% message" for the same hidden text box.
        string tempStr = Percentage.ToString() + "% " + aMessage + "\n";
        // A null writer is passed so these progress lines go only to the text box and not through
        // mTextWriter.
        TextWriter dummy = null;
        Util.ThreadSafeAppendText(this, ref mRichTextBox, ref tempStr, true, false, false, ref dummy, 5000, 7000);
    }

    /// <summary>
    /// Runs on the worker thread and must not touch controls: it reports each step's outcome
    /// through ReportProgress and keeps device readings in fields that the timer shows. Command
    /// names not matched by any case are skipped silently, leaving their row blank.
    /// </summary>
    private void mBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        int progressPercent = 0;
        int lineNo = 0;
        string[] taskList;
        string testString = "";
        foreach (string testCmd in TestList)
        {
            // Checked only between steps; a step that is sleeping or retrying runs to its end
            // first.
            if (mAbortTest || mBackgroundWorker.CancellationPending)
            {
                break;
            }
            // Percentage of steps already started, for example step index 3 of 15 gives 300 / 15 =
            // 20; the last step shows 93 and completion sets 100.
            progressPercent = (lineNo * 100) / TestList.Count;
            // Arguments are space-separated, so taskList[0] is the command and later items are its
            // numeric parameters.
            taskList = testCmd.Split(' ');
            testString = "";
            switch (taskList[0])
            {
                case "CREATE_INSTANCE":
                {
                    {
                        {
                            Console.WriteLine(testCmd);
                            // The instance is created once and kept for later runs; every device
                            // step below calls mApi, so CREATE_INSTANCE has to come before them or
                            // that step throws and ends the run.
                            if (mApi == null)
                            {
                                mApi = new WiHDExplorerInterfaceAPI(HOST_INTERFACE_TYPE.USB_BUS, "", EventCallback, ProgressCallbackFunction);
                                testString = "OK, WiHD Instance created successfully";
                            }
                            else
                            {
                                testString = "OK, WiHD Instance already created";
                            }
                            mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                            break;
                        }
                    }
                }
                case "OPEN_PORT":
                {
                    Console.WriteLine(testCmd); 
                    SB_STATUS res;
                    // An OK status alone is not enough: the interface must also report open before
                    // the step counts as passed.
                    res = mApi.Open();
                    if (res == SB_STATUS.OK)
                    {
                        // This error shows a message box, which blocks the worker thread until it
                        // is dismissed.
                        if (!mApi.IsInterfaceOpen)
                        {
                            MessageBox.Show("ERROR: SB92xx module not found on USB bus");
                            testString = "ERROR: SB92xx module not found on USB bus";
                            FailCount++;
                        }
                        else
                        {
                            mOpen = true;
                            testString = "OK, SB92xx module found on USB bus successfully";
                        }
                    }
                    else
                    { 
                        testString = "ERROR: SB92xx module not found on USB bus";
                        mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                        FailCount++;
                        // Recovery path: after the error is reported, the device is found,
                        // disabled and re-enabled with pauses between the calls, then searched for
                        // again.
                        System.Threading.Thread.Sleep(3000);
                        mApi.FindWiHDDevice();
                        System.Threading.Thread.Sleep(1500);
                        mApi.DisableWiHDDevice();
                        System.Threading.Thread.Sleep(1500);
                        mApi.EnableWiHDDevice();
                        bool usbFound = mApi.FindWiHDDevice();
                        if (usbFound == false)
                        {
                            testString = "ERROR: SB92xx module not found on USB bus";
                        }
                        else
                        {
                            testString = "OK, SB92xx module found on USB bus";
                            // When the device comes back, the whole FailCount is set to zero,
                            // clearing failures counted by earlier steps as well.
                            FailCount = 0;
                        }
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "GET_TEMPERATURE":
                {
                    Console.WriteLine(testCmd);
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    // 0xb0 is the degree sign, used in the reported unit text.
                    char degreeChar = (char)(0xb0);
                    string unitStr = " " + degreeChar.ToString() + "Celsius";
                    // Slot 1 or 2 chooses which field keeps the reading; a missing or unparsable
                    // slot stays 0 and the reading is reported but stored in neither.
                    int temperatureSlot = 0;
                    try
                    {
                        temperatureSlot = int.Parse(taskList[1]);
                    }
                    catch (Exception)
                    {
                    }
                    // Missing arguments fall back to 0..100 and one attempt; "GET_TEMPERATURE 1 5
                    // 120 10" accepts 5..120 for slot 1 with up to 10 tries.
                    int minTemp = -1;
                    int maxTemp = -1;
                    int retryCount = -1;
                    try
                    {
                        minTemp = int.Parse(taskList[2]);
                    }
                    catch (Exception)
                    {
                        minTemp = 0;
                    }
                    try
                    {
                        maxTemp = int.Parse(taskList[3]);
                    }
                    catch (Exception)
                    {
                        maxTemp = 100;
                    }
                    try
                    {
                        retryCount = int.Parse(taskList[4]);
                    }
                    catch (Exception)
                    {
                        retryCount = 1;
                    }
                    bool success = false;
                    // A retry count of 0 or less skips the loop entirely, so the step reports an
                    // error without reading.
                    for (int i = 0; i < retryCount; i++)
                    {
                        // Checked at the top, so a successful try still reports and sleeps for one
                        // second before the loop ends.
                        if (success)
                        {
                            break;
                        }
                        mApi.WiHD_PerformTask(WIHD_TASK_ID.GET_TEMPERATURE, null, mTemperature, ref TaskCompleteCallback, ref aWiHDResult);
                        if (aWiHDResult.TaskStatus == SB_TASK_STATUS.SB_TASK_DONE)
                        {
                            // -9999 from the API means no reading is available.
                            if (mTemperature.Temperature != -9999)
                            {
                                if (mTemperature.Temperature >= minTemp && mTemperature.Temperature <= maxTemp)
                                {
                                    switch (temperatureSlot)
                                    {
                                        case 1:
                                            {
                                                mTemperature1 = mTemperature.Temperature;
                                                break;
                                            }
                                        case 2:
                                            {
                                                mTemperature2 = mTemperature.Temperature;
                                                break;
                                            }
                                    }
                                    testString = "OK, Temperature = " + mTemperature.Temperature + unitStr;
                                    success = true;
                                }
                                else
                                {
                                    // An out-of-range value is treated as not settled yet and
                                    // triggers another try rather than an immediate failure.
                                    testString = "WARNING: Sorry temperature reading is not ready yet, please wait...";
                                }
                            }
                            else
                            {
                                testString = "WARNING: Sorry temperature reading is not available";
                            }
                        }
                        // Every try updates the row, so the user sees each warning while retries
                        // continue.
                        mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                        System.Threading.Thread.Sleep(1000);
                    }
                    // FailCount rises once per step, however many tries were made.
                    if (success == false)
                    {
                        testString = "ERROR: Unable to read temperature";
                        FailCount++;
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "DELAY":
                {
                    Console.WriteLine(testCmd);
                    // Reports the row with an empty result first, which ProgressChanged colours
                    // green while the wait runs.
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    try
                    {
                        // The argument is milliseconds; a value that does not parse skips the
                        // wait.
                        System.Threading.Thread.Sleep(int.Parse(taskList[1]));
                    }
                    catch (Exception)
                    {
                    }
                    testString = "OK, wait for " + taskList[1] + " mSec.";
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "POWER_ON":
                {
                    Console.WriteLine(testCmd);
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    mPowerOn.PowerOnOff = WIHD_POWER_ON_OFF.WIHD_ON;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    // Task results go into the mWiHdResult field, while completion status comes
                    // back through the local aWiHDResult.
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_POWER_ON_OFF, mPowerOn, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                    if (aWiHDResult.TaskStatus != SB_TASK_STATUS.SB_TASK_DONE)
                    {
                        testString = "ERROR:Power ON failed";
                        FailCount++;
                    }
                    else
                    {
                        testString = "OK, Power ON";
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "GET_HOST_VERSION":
                {
                    Console.WriteLine(testCmd);
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.GET_HOST_FIRMWARE_VERSION, null, mHostVersionNo, ref TaskCompleteCallback,ref aWiHDResult);
                    // An empty version means the read failed and counts as a failure; a different
                    // version gives only a WARNING and does not raise FailCount.
                    string versionNo = mHostVersionNo.VersionNo;
                        if (versionNo == "")
                        {
                            testString = "ERROR: Unable to read host version number";
                            FailCount ++;
                        }
                        else if (versionNo == mExpectedHostVersionNo)
                        {
                            testString = "OK, " + versionNo;
                        }
                        else
                        {
                            testString = "WARNING: Host version mismatch , expected = " + mExpectedHostVersionNo + ", found = " + versionNo;
                        }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "GET_EMBEDDED_VERSION":
                {
                    Console.WriteLine(testCmd);
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.GET_EMBEDDED_FIRMWARE_VERSION, null, mEmbeddedVersionNo, ref TaskCompleteCallback, ref aWiHDResult);
                    string versionNo = mEmbeddedVersionNo.VersionNo;
                        if (versionNo == "")
                        {
                            testString = "ERROR: Unable to read embedded version number";
                            FailCount ++;
                        }
                        else if (versionNo == mExpectedEmbeddedVersionNo)
                        {
                            testString = "OK, " + versionNo;
                        }
                        else
                        {
                            testString = "WARNING: Embedded version mismatch , expected = " + mExpectedEmbeddedVersionNo + ", found = " + versionNo;
                        }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "GET_SELF_MAC_ADDRESS":
                {
                    Console.WriteLine(testCmd);
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.GET_OWN_MAC_ADDRESS, null, mOwnMacAddress, ref TaskCompleteCallback, ref aWiHDResult);
                    // The address is stored in the shared field so the timer can show it in the
                    // MAC label.
                    string macAddress = mOwnMacAddress.MacAddress;
                        if (macAddress == "")
                        {
                            // This result has no ERROR: or WARNING: prefix, so ProgressChanged
                            // colours the row green; the failure shows only in FailCount.
                            testString = "Failed";
                            FailCount ++;
                        }
                        else
                        {
                            testString = "MAC ADDRESS = " + macAddress;
                        }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "CONNECT_DEVICE":
                {
                    Console.WriteLine(testCmd);
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    // Name and WVAN ID are cleared so the device is selected by index alone.
                    mDeviceConnect.DeviceName = "";
                    mDeviceConnect.WVAN_ID = "";
                    try
                    {
                        // If the index does not parse, the field keeps whatever index it held from
                        // an earlier connect.
                        mDeviceConnect.DeviceIndex = int.Parse(taskList[1]);
                    }
                    catch (Exception)
                    {
                    }
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_DEVICE_CONNECT, mDeviceConnect, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    // Success here means only that the connect command was accepted; the link
                    // itself is checked by GET_SIGNAL_STRENGTH.
                    if (aWiHDResult.TaskStatus == SB_TASK_STATUS.SB_TASK_DONE)
                    {
                        testString = "OK, Connect device command issued successfully";
                    }
                    else
                    {
                        testString = "ERROR: Unable to issue Connect device";
                        FailCount++;
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "GET_SIGNAL_STRENGTH":
                {
                    Console.WriteLine(testCmd); 
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    int minStrength = -1;
                    int maxStrength = -1;
                    int retryCount = -1;
                    try
                    {
                        // Missing or bad arguments fall back to the setting-file minimum..100 and
                        // one attempt. "GET_SIGNAL_STRENGTH 10 100 15" accepts 10..100 with up to
                        // 15 tries.
                        minStrength = int.Parse(taskList[1]);
                    }
                    catch (Exception)
                    {
                        minStrength = mMinimumSignalStrength;
                    }
                    try
                    {
                        maxStrength = int.Parse(taskList[2]);
                    }
                    catch (Exception)
                    {
                        maxStrength = 100;
                    }

                    try
                    {
                        retryCount = int.Parse(taskList[3]);
                    }
                    catch (Exception)
                    {
                        retryCount = 1;
                    }
                    bool success = false;
                    for (int i = 0; i < retryCount; i++)
                    {
                        if (success)
                        {
                            break;
                        }
                        // The API reads the link quality only when the module status it last read
                        // says connected, so the status is read first.
                        mApi.WiHD_PerformTask(WIHD_TASK_ID.GET_MODULE_STATUS, null, mModuleStatus, ref TaskCompleteCallback, ref aWiHDResult);
                        mApi.WiHD_PerformTask(WIHD_TASK_ID.GET_SIGNAL_STRENGTH, null, mSignalStrength, ref TaskCompleteCallback, ref aWiHDResult);
                        if (aWiHDResult.TaskStatus == SB_TASK_STATUS.SB_TASK_DONE)
                        {
                            // A strength of 0 or less means no reading yet; Start sets the field
                            // to -1 so the timer hides stale values.
                            if (mSignalStrength.Strength > 0)
                            {
                                if (mSignalStrength.Strength >= minStrength && mSignalStrength.Strength <= maxStrength)
                                {
                                    testString = "OK, Link Quality = " + mSignalStrength.Strength + "%";
                                    success = true;
                                }
                                else
                                {
                                    testString = "WARNING: Sorry Link Quality reading is not ready yet, please wait...";
                                }
                            }
                            else
                            {
                                testString = "WARNING: Sorry Link Quality reading is not available";
                            }
                        }
                        mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                        System.Threading.Thread.Sleep(1000);
                    }
                    if (success == false)
                    {
                        testString = "ERROR: Unable to read Link Quality";
                        FailCount++;
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "COMPARE_TEMPERATURE":
                {
                    Console.WriteLine(testCmd);
                    // Needs readings from both GET_TEMPERATURE 1 and 2 in this run; Start puts
                    // both back to -1.
                    if (mTemperature2 != -1 && mTemperature1 != -1)
                    {
                        // Only a rise is limited: with 40 and 75 degrees and a limit of 30 the
                        // difference 35 fails, while a drop gives a negative difference that
                        // passes.
                        if ((mTemperature2 - mTemperature1) > mMaximumAllowedTemperatureDiff)
                        {
                            testString = "ERROR: FAIL, Temperature differnece is more than allowed safe limit";
                            FailCount++;
                        }
                        else
                        {
                            testString = "PASS, Temperature difference = " + (mTemperature2 - mTemperature1);
                        }
                    }
                    else
                    {
                        testString = "WARNING: Temperature reading was not available when command was issued";
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "NVRAM_DEFAULTS_EMBEDDED":
                {
                    Console.WriteLine(testCmd);
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    // Setting the flag tells the API to reset the embedded side's NVRAM to
                    // defaults.
                    mNvRamSetDefaultsEmbeddedObj.SetDefaults = true;
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_NVRAM_DEFAULTS_EMBEDDED, mNvRamSetDefaultsEmbeddedObj, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                    if (aWiHDResult.TaskStatus != SB_TASK_STATUS.SB_TASK_DONE)
                    {
                        testString = "ERROR:NVRAM_DEFAULTS_EMBEDDED failed";
                        FailCount++;
                    }
                    else
                    {
                        testString = "OK";
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "NVRAM_DEFAULTS_HOST":
                {
                    Console.WriteLine(testCmd);
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    mNvRamSetDefaultsHostObj.SetDefaults = true;
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_NVRAM_DEFAULTS_HOST, mNvRamSetDefaultsHostObj, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                    if (aWiHDResult.TaskStatus != SB_TASK_STATUS.SB_TASK_DONE)
                    {
                        testString = "ERROR:NVRAM_DEFAULTS_HOST failed";
                        FailCount++;
                    }
                    else
                    {
                        testString = "OK";
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "DISCONNECT_DEVICE":
                {
                    Console.WriteLine(testCmd);
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    mDeviceDisconnect.DeviceName = "";
                    mDeviceDisconnect.WVAN_ID = "";
                    try
                    {
                        mDeviceDisconnect.DeviceIndex = int.Parse(taskList[1]);
                    }
                    catch (Exception)
                    {
                    }
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_DEVICE_DISCONNECT, mDeviceDisconnect, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    if (aWiHDResult.TaskStatus == SB_TASK_STATUS.SB_TASK_DONE)
                    {
                        testString = "OK, Disconnect device command issued successfully";
                    }
                    else
                    {
                        testString = "ERROR: Unable to issue disconnect device";
                        FailCount++;
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "POWER_OFF":
                {
                    Console.WriteLine(testCmd);
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    // The power-off request reuses the mPowerOn object with its state switched to
                    // WIHD_OFF.
                    mPowerOn.PowerOnOff = WIHD_POWER_ON_OFF.WIHD_OFF;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_POWER_ON_OFF, mPowerOn, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                    if (aWiHDResult.TaskStatus != SB_TASK_STATUS.SB_TASK_DONE)
                    {
                        testString = "ERROR:Power OFF failed";
                        FailCount++;
                    }
                    else
                    {
                        testString = "OK, Power OFF";
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    // Marks the module as off whatever the outcome, so a later Abort exits at
                    // once.
                    mPowerOFF = true;
                    break;
                }
                case "SET_WVAN_REFRESH":
                {
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    mRefresh.Refresh = true;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_WVAN_REFRESH, mRefresh, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                    if (aWiHDResult.TaskStatus != SB_TASK_STATUS.SB_TASK_DONE)
                    {
                        // Like GET_SELF_MAC_ADDRESS, a plain "Failed" leaves the row green while
                        // FailCount still rises.
                        testString = "Failed";
                        FailCount++;
                    }
                    else
                    {
                        testString = "OK";
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
                case "GET_AVAILABLE_DEVICE":
                {
                    Console.WriteLine(testCmd);
                    SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
                    WiHD_Result_t aWiHDResult = new WiHD_Result_t();
                    // Only the retry count argument is used by the loop below; each try waits one
                    // second after a non-matching scan.
                    int timeoutInSeconds = -1;
                    int durationForScanningInSeconds = -1;
                    int retryCount = -1;

                    try
                    {
                        timeoutInSeconds = int.Parse(taskList[1]);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        durationForScanningInSeconds = int.Parse(taskList[2]);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        retryCount = int.Parse(taskList[3]);
                    }
                    catch (Exception)
                    {
                        retryCount = 1;
                    }
                    bool success = false;
                    testString = "Scanning available Rx device now.....";
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    for (int i = 0; i < retryCount; i++)
                    {
                        mApi.WiHD_PerformTask(WIHD_TASK_ID.GET_AVAIL_DEVICE, mAvailDevice, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult);
                        if (aWiHDResult.TaskStatus == SB_TASK_STATUS.SB_TASK_DONE)
                        {
                            testString = mAvailDevice.MacAddress;
                            // A reply containing "NO DEV", or lacking a closing parenthesis, means
                            // nothing was found on that try.
                            if (testString.IndexOf("NO DEV") != -1 || testString.IndexOf(")") == -1)
                            {
                                testString = "No available Rx device";
                            }
                            else
                            {
                                // Keeps the text between the first "(" and the next ")", for
                                // example "name (ABC)" yields "ABC".
                                int index = testString.IndexOf("(");
                                string temp = testString.Remove(0, index + 1);
                                index = temp.IndexOf(")");
                                testString = temp.Remove(index);
                                testString = "Available RX = " + testString;
                                success = true;
                                break;
                            }
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                    if (success == false)
                    {
                        // A scan timeout colours the row red through its ERROR: prefix but does
                        // not raise FailCount.
                        testString = "ERROR: Timeout to scan available Rx";
                    }
                    mBackgroundWorker.ReportProgress(progressPercent, "LINE_NO=" + lineNo + ", CMD=" + testCmd + ", RESULT=" + testString);
                    break;
                }
            }
            // Incremented for every command, matched or not, so row indexes stay aligned with
            // TestList.
            lineNo++;
        }
    }


    // Update the ListView row and progress label with the reported task result
    private void mBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {       
        // Runs on the UI thread through ReportProgress and is the only place step results reach
        // the list view.
        int progressPercent = e.ProgressPercentage;
        string testCmdResult = (string)e.UserState;
        // The first comma-separated part is "LINE_NO=n"; a command with commas inside does not
        // affect it because the result is found separately.
        string[] lineNoCMD_RESULT = testCmdResult.Split(',');
        int lineNo = 0;
        try
        {
            // A bad number leaves 0, so the result would land on the first row.
            lineNo = int.Parse(lineNoCMD_RESULT[0].Replace("LINE_NO=", ""));
        }
        catch (Exception)
        {
        }
        string result = "";
        try
        {
            // Takes everything from the first "RESULT=" on, so commas inside the result text are
            // kept; with no marker Substring throws and the result stays empty.
            result = testCmdResult.Substring(testCmdResult.IndexOf("RESULT="));
            result = result.Replace("RESULT=", "");
        }
        catch (Exception)
        {
        }
        // Update ListView
        mListView.Items[lineNo].SubItems[2].Text = result;
        // Row colour follows the prefix: ERROR: red, WARNING: yellow, anything else, including an
        // empty result, green.
        if (result.IndexOf("ERROR:") != -1)
        {
            mListView.Items[lineNo].BackColor = Color.Red;
        }
        else
        {
            if (result.IndexOf("WARNING:") != -1)
            {
                mListView.Items[lineNo].BackColor = Color.Yellow;
            }
            else
            {
                mListView.Items[lineNo].BackColor = Color.LawnGreen;
            }
        }
        mLabelProgressPercentage.Text = progressPercent.ToString() + " %";
    }

    private void mBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // Raised on the UI thread once DoWork returns, whether it finished, broke on abort or
        // threw.
        mBtnStartTest.Enabled = true;
        mLabelProgressPercentage.Text = "100 %";
        string resultInCSVFileFormat = "";
        // A step that threw ended the run early: that fails the module too.
        if (e.Error != null)
        {
            FailCount++;
        }
        // Update Result Now
        if (FailCount > 0)
        {
            mLabelResult.Text = "FAIL";
            mLabelResult.ForeColor = Color.Red;
            // For example two failed checks produce "RESULT=FAIL - Total number of test failed is
            // 2" as the CSV footer line.
            resultInCSVFileFormat = "RESULT=FAIL - Total number of test failed is " + FailCount + "\r\n";
        }
        else
        {
            mLabelResult.Text = "PASS"; 
            mLabelResult.ForeColor = Color.LimeGreen;
            resultInCSVFileFormat = "RESULT=PASS - All test passed";
        }
        resultInCSVFileFormat += "------------------------------------------------------------------------------\r\n";
        // Reads the check box and serial box again, so edits made during the run decide the report
        // file name and mode.
        CommonCode_ReportFileNameUpdate();
        string reportFileName = Util.mReportFolderPath + @"\" + mReportFileName + ".csv";
        // The list view rows are saved under a header line of serial number, date and time, and
        // appended or overwritten according to mReportAppend.
        Util.SaveListViewToCSVFile(reportFileName, mListView, "Sr.No#=" + mModuleSerialNumber + "," + Util.GetDateInString() + "," + Util.GetTimeInString(true), resultInCSVFileFormat, mReportAppend);
        mPictureBox.Visible = false;
        mLabelProgressPercentage.Visible = false;
    }

    /// <summary>
    /// Shared by Start, completion and the check box: it turns the check box and serial box into
    /// mReportFileName and mReportAppend and shows the resulting ".csv" name.
    /// </summary>
    private void CommonCode_ReportFileNameUpdate()
        {
            mSelectReportFileOptionIndividual = mCheckBoxSelectReportFileOption.Checked;
            mModuleSerialNumber = mEditBoxWiHDModuleSerailNo.Text;
            if (mSelectReportFileOptionIndividual)
            {
                // i.e. One File For One DMC Module.
                mReportFileName = mModuleSerialNumber;
                if (mReportFileName == "")
                {
                    mReportFileName = "WiHD_MODULE_1";
                }
                // Individual mode writes one file per serial number and overwrites it on each run
                // of that module.
                mReportAppend = false;
            }
            else
            {
                // All DMC Module will generate one file.....
                mReportFileName = "ZalleVia_DMC_ModuleTestReport";
                // Shared mode collects every module's runs in one file by appending.
                mReportAppend = true;
            }
            mEditBoxReportFileName.Text = mReportFileName+".csv";
        }

        /// <summary>
        /// Also called directly by DoMouseClick with null arguments; it resets the run state,
        /// reloads both files and starts the worker.
        /// </summary>
        private void mBtnStartTest_Click(object sender, EventArgs e)
    {
        // Cleared so that an Abort during this run restores defaults and powers off before
        // exiting.
        mPowerOFF = false;
        CommonCode_ReportFileNameUpdate();
        // The -1 and empty values clear readings from the previous run, since the timer shows any
        // value that is not -1.
        mSignalStrength.Strength = -1;
        mLabelSignalStrength.Text = "";
        mPictureBox.Visible = true;
        mLabelProgressPercentage.Visible = true;
        mTemperature1 = -1;
        mTemperature2 = -1;
        mOwnMacAddress.MacAddress = "";
        mLabelMacAddress.Text = "";
        mLabelResult.Text = "";
        mLabelTemperature1.Text = "";
        mLabelTemperature2.Text = "";
        FailCount = 0;
        // Files are reread on every start, so changes saved to the test or setting file take
        // effect without restarting.
        InitListView();
        // Disabled until RunWorkerCompleted, since RunWorkerAsync throws InvalidOperationException
        // while the worker is busy.
        mBtnStartTest.Enabled = false;
        mBtnAbortTest.Enabled = true;
        // Hide All Color
        for (int i = 0; i < TestList.Count; i++)
        {
            // Colours are reset for exactly TestList.Count rows, which InitListView has just built
            // one per step.
            mListView.Items[i].BackColor = Color.White;
        }

        mLabelResult.Text = "TEST STARTED...";
        mTimer.Enabled = true;
        mLabelResult.ForeColor = Color.Orange;
        // stat communications on background thread
        mBackgroundWorker.RunWorkerAsync();
    }

    private void mBtnAbortTest_Click(object sender, EventArgs e)
    {
        // With no run active or the module already powered off, Abort closes the application
        // directly.
        if (mPowerOFF == true)
        {
            Application.Exit();
            return;
        }
        mPictureBox.Visible = false;
            mLabelProgressPercentage.Visible = false;
        // The worker stops only at the next step boundary. The defaults and power-off requests
        // below wait for it, so they never share the API with a running step; its completion is
        // posted to this thread, so the wait pumps messages.
        mAbortTest = true;
        Util.CancelBackgroundWorkerThread(ref mBackgroundWorker, true);
        // Without an instance no device was reached: there is nothing to restore.
        if (mApi == null)
        {
            Application.Exit();
            return;
        }
        // The same defaults and power-off requests the step list ends with, sent here so an
        // aborted module is left in that state before exit.
        Console.WriteLine("NVRAM_DEFAULTS_EMBEDDED");
        SbWiHdTaskCallBackFunction TaskCompleteCallback1 = null;
        WiHD_Result_t aWiHDResult = new WiHD_Result_t();
        mNvRamSetDefaultsEmbeddedObj.SetDefaults = true;
        mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_NVRAM_DEFAULTS_EMBEDDED, mNvRamSetDefaultsEmbeddedObj, mWiHdResult, ref TaskCompleteCallback1, ref aWiHDResult);

        Console.WriteLine("NVRAM_DEFAULTS_HOST");
        SbWiHdTaskCallBackFunction TaskCompleteCallback2 = null;
        WiHD_Result_t aWiHDResult1 = new WiHD_Result_t();
        mNvRamSetDefaultsHostObj.SetDefaults = true;
        mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_NVRAM_DEFAULTS_HOST, mNvRamSetDefaultsHostObj, mWiHdResult, ref TaskCompleteCallback2, ref aWiHDResult1);

        Console.WriteLine("POWER_OFF");
        SbWiHdTaskCallBackFunction TaskCompleteCallback = null;
        mPowerOn.PowerOnOff = WIHD_POWER_ON_OFF.WIHD_OFF;
        WiHD_Result_t aWiHDResult2 = new WiHD_Result_t();
        mApi.WiHD_PerformTask(WIHD_TASK_ID.SET_POWER_ON_OFF, mPowerOn, mWiHdResult, ref TaskCompleteCallback, ref aWiHDResult2);

        // Abort always ends the application; no report file is written on this path.
        Application.Exit();
    }

    /// <summary>
    /// Fires every 1000 ms as set in the designer; it blinks the result label during a run, handles
    /// the one-time auto start when idle, and copies the worker's readings into labels.
    /// </summary>
    private void mTimer_Tick(object sender, EventArgs e)
    {
        mTimerCount++;
        if (mBackgroundWorker.IsBusy)
        {
            // Alternates gray and black each second while the worker is busy.
            if ((mTimerCount & 1) == 0)
            {
                mLabelResult.BackColor = Color.Gray; 
            }
            else
            {
                mLabelResult.BackColor = Color.Black;
            }
            
        }
        else
        {
            // An "-A" or "-a" anywhere in the shell command text starts one run automatically once
            // the worker is idle.
            if(Util.mCommandFromShell.Contains("-A")|| Util.mCommandFromShell.Contains("-a"))
            {
                if (mAutoStart == false)
                {
                    mAutoStart = true;
                    DoMouseClick();
                }
            }
            mLabelResult.BackColor = Color.Black;
        }
        // Polling these fields is how worker results reach the labels, since the worker itself
        // does not touch controls.
        mLabelMacAddress.Text = mOwnMacAddress.MacAddress;
        if (mSignalStrength.Strength != -1)
        {
            mLabelSignalStrength.Text = mSignalStrength.Strength.ToString() + " %";
        }
        char degreeChar = (char)(0xb0);
        string unitStr = " " + degreeChar.ToString() + "Celsius";
        if (mTemperature1 != -1)
        {
            mLabelTemperature1.Text = mTemperature1.ToString() + unitStr; 
        }
        if (mTemperature2 != -1)
        {
            mLabelTemperature2.Text = mTemperature2.ToString() + unitStr;
        }
    }

    /// <summary>
    /// Unlocks the expected-data boxes; Save locks them again and writes the file.
    /// </summary>
    private void mBtnEdit_Click(object sender, EventArgs e)
    {
        mEditBoxEmbeddedVersionNo.ReadOnly = false;
        mEditBoxHostVersionNo.ReadOnly = false;
        mEditBoxMaximumTemperatureDifference.ReadOnly = false;
        mEditBoxMinimumSignalStrength.ReadOnly = false;
    }

    /// <summary>
    /// Writes the boxes to the setting file shown in the setting box; the new values take effect
    /// only at the next InitListView, on Start or Reload.
    /// </summary>
    private void mBtnSave_Click(object sender, EventArgs e)
    {
        mEditBoxEmbeddedVersionNo.ReadOnly = true;
        mEditBoxHostVersionNo.ReadOnly = true;
        mEditBoxMaximumTemperatureDifference.ReadOnly = true;
        mEditBoxMinimumSignalStrength.ReadOnly = true;
        ArrayList arrList = new ArrayList();
        string tempStr = "";

        tempStr = "HOST_VERSION_NO=" + mEditBoxHostVersionNo.Text;
        arrList.Add(tempStr);

        tempStr = "EMBEDDED_VERSION=" + mEditBoxEmbeddedVersionNo.Text;
        arrList.Add(tempStr);

        // A non-numeric limit is left out of the file, so the next load keeps the value already in
        // memory.
        try
        { 
            tempStr = "MAXIMUM_TEMPERATURE_DIFFERENCE=" + int.Parse(mEditBoxMaximumTemperatureDifference.Text);
            arrList.Add(tempStr);
        }
        catch (Exception)
        {
        }
        
        try
        {
            tempStr = "MINIMUM_SIGNAL_STRENGTH=" + int.Parse(mEditBoxMinimumSignalStrength.Text);
            arrList.Add(tempStr);
        }
        catch (Exception)
        {
        }

        Util.StoreTextArrayListToFile(mEditBoxSettingFileName.Text, ref arrList);
    }

    /// <summary>
    /// Only records the chosen path; the steps are reloaded on the next Start or Reload.
    /// </summary>
    private void mBtnOpenTestFile_Click(object sender, EventArgs e)
    {
        string filename = Util.DoOpenFileDiallogAndGetFileName("Text Files (*.txt)|*.txt");
        // An empty name leaves the current test file unchanged.
        if (filename != "")
        {
            mTestFileName = filename;
            mEditBoxTestFileName.Text = mTestFileName;
        }
    }

    /// <summary>
    /// Same as the test file button: the path is used at the next Start or Reload.
    /// </summary>
    private void mBtnOpenSettingFile_Click(object sender, EventArgs e)
    {
        string filename = Util.DoOpenFileDiallogAndGetFileName("Text Files (*.txt)|*.txt");
        if (filename != "")
        {
            mSettingFileName = filename;
            mEditBoxSettingFileName.Text = mSettingFileName;
        }
    }

    private void mBtnReloadTestFileAndSettingFile_Click(object sender, EventArgs e)
    {
        // The running test goes through the step list, so it is not reloaded under it.
        if (mBackgroundWorker.IsBusy)
        {
            return;
        }
        InitListView();
    }

    /// <summary>
    /// Updates the shown report name as soon as the mode changes.
    /// </summary>
    private void mCheckBoxSelectReportFileOption_CheckedChanged(object sender, EventArgs e)
    {
        CommonCode_ReportFileNameUpdate();
    }

    private void mEditBoxWiHDModuleSerailNo_Leave(object sender, EventArgs e)
    {
        
    }
}
}
