/*
 * Gathers static helpers for a Windows Forms tool: native entry points for a companion library,
 * Win32 window, console, device-notification and shutdown calls, plus small conversion utilities.
 * Form code calls the ThreadSafe methods from any thread. Each checks InvokeRequired on the target
 * control, then either marshals a matching plain setter through the passed control's Invoke or
 * calls the setter directly. The embedded host log writer is a shared static field guarded by
 * TextWriterLogMutex: Open creates it in append mode, Close flushes and clears it, and Flush and
 * Clear run Close then Open, with Clear deleting the file in between. The byte helpers write
 * little-endian values and fixed-length ASCII strings into caller buffers at given offsets, and
 * the sector helpers turn address ranges into sector numbers.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;


namespace UtilLib
{     
    public partial class Util
    {
        #region HOST
        #region USE_BYTETOOL_TASK
        /// <summary>
        /// Native routine behind PrintString; with no CharSet given, the managed string is
        /// marshalled as an ANSI string.
        /// </summary>
        [DllImport("ZalleViaStudioSdk.dll", EntryPoint = "SBSDK_PrintString")]
        private static extern void SBSDK_PrintString(string aData);
        
        /// <summary>
        /// Takes a raw byte pointer and a buffer size so the native side writes formatted text into
        /// managed memory that SnPrintf10 pins; all ten uint arguments are always passed, whatever
        /// the format uses.
        /// </summary>
        [DllImport("ZalleViaStudioSdk.dll", EntryPoint = "SbSnPrintf10")]
        private static unsafe extern int SbSnPrintf10(byte* str, int size, string format, uint aParam1, uint aParam2, uint aParam3, uint aParam4, uint aParam5, uint aParam6, uint aParam7, uint aParam8, uint aParam9, uint aParam10);
        #endregion
        #endregion   
     
        #region WINDOWS_API_DLL_IMPORT
        /// <summary>
        /// Returns IntPtr.Zero when no top-level window matches; a null class or title is left out
        /// of the match.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

        /// <summary>
        /// This overload takes the window handle as an int; the one further down takes IntPtr and
        /// pointer-sized parameters, and the compiler picks between them by argument types.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, // handle to destination window
        uint Msg, // message
        int wParam, // first message parameter
        int lParam // second message parameter
        );

        /// <summary>
        /// SetLastError lets a caller read the Win32 error through Marshal.GetLastWin32Error after
        /// a zero result.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindowEx(
       IntPtr parentHandle,
       IntPtr childAfter,
       string className,
       string windowTitle);

        /// <summary>
        /// Paired with GWL_ID it reads a child control's identifier.
        /// </summary>
        [DllImport("USER32.DLL")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, uint wMsg, UIntPtr wParam, IntPtr lParam);
        #endregion

        #region SCROLL_BAR_API_DLL_IMPORT
        /// <summary>
        /// nBar picks the bar: 0 for horizontal, 1 for vertical, 2 for a scroll bar control itself.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int GetScrollPos(IntPtr hWnd, int nBar);
        /// <summary>
        /// bRedraw true repaints the bar at once; the return value is the previous position.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);
        #endregion

        #region NEW
        /// <summary>
        /// NotificationFilter must point to unmanaged memory holding a device broadcast filter
        /// structure, and the returned handle is what UnregisterDeviceNotification needs later.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, uint Flags);

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern uint UnregisterDeviceNotification(IntPtr hHandle);

        /// <summary>
        /// The struct passed must have its size field set before the call, as GetOSServicePack
        /// does.
        /// </summary>
        [DllImport("kernel32.Dll")]
		public static extern short GetVersionEx(ref OSVERSIONINFO o);

        /// <summary>
        /// Each module constant holds one distinct bit, so they combine with OR into one mask; CEC
        /// together with HDMI gives 0x02 | 0x20 = 0x22.
        /// </summary>
        private const UInt32 DEBUG_MODULE_HOSTCONTROL = 1 << 0;
        private const UInt32 DEBUG_MODULE_CEC         = 1 << 1;
        private const UInt32 DEBUG_MODULE_DEBUG       = 1 << 2;
        private const UInt32 DEBUG_MODULE_AVC         = 1 << 3;
        private const UInt32 DEBUG_MODULE_DRIVERS     = 1 << 4;
        private const UInt32 DEBUG_MODULE_HDMI        = 1 << 5;
        private const UInt32 DEBUG_MODULE_OS          = 1 << 6;
        private const UInt32 DEBUG_MODULE_WIRELESS    = 1 << 7;

        const int WM_COMMAND = 0x0112;
        const int BN_CLICKED = 245;
        const int WM_CLOSE = 0xF060;
        /// <summary>
        /// Negative index passed to GetWindowLong to read a window's control identifier.
        /// </summary>
        const int GWL_ID = (-12);

        const string WINUSB_DEMO_GUID_STRING = "{42CA71EC-CE1C-44c2-82DE-87D8D8FF6C1E}";

        /// <summary>
        /// The DBT_DEVTYP values say which header type the lParam of a WM_DEVICECHANGE message
        /// points to.
        /// </summary>
        const int DBT_DEVTYP_DEVICEINTERFACE = 0x00000005;  // device interface class
        const int DBT_DEVTYP_HANDLE = 0x00000006; // file system handle
        /// <summary>
        /// Returned from handling of a WM_DEVICECHANGE query message to refuse the request.
        /// </summary>
        const int BROADCAST_QUERY_DENY = 0x424D5144;
        /// <summary>
        /// Sent to a window on hardware changes; its wParam carries one of the DBT_ event codes
        /// below.
        /// </summary>
        const int WM_DEVICECHANGE = 0x0219;

        static string myDevicePathName;
        static IntPtr deviceNotificationHandle;
        static IntPtr mUSB_GUIHandle;
       
        const int DBT_DEVTYP_VOLUME = 0x00000002; // logical volume

        #region device_changed_deffinition
        const int DBT_CONFIGCHANGECANCELED = 0x0019;
        const int DBT_CONFIGCHANGED = 0x0018;
        const int DBT_CUSTOMEVENT = 0x8006;
        /// <summary>
        /// Arrival and remove-complete both carry a device broadcast header in lParam, whose type
        /// field matches one of the DBT_DEVTYP values above.
        /// </summary>
        const int DBT_DEVICEARRIVAL = 0x8000;
        const int DBT_DEVICEQUERYREMOVE = 0x8001;
        const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002;
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        const int DBT_DEVICEREMOVEPENDING = 0x8003;
        const int DBT_DEVICETYPESPECIFIC = 0x8005;
        const int DBT_DEVNODES_CHANGED = 0x0007;
        const int DBT_QUERYCHANGECONFIG = 0x0017;
        const int DBT_USERDEFINED = 0xFFFF;
        #endregion
        #endregion

        #region AllocConsole_FreeConsole_DLL
        /// <summary>
        /// AllocConsole gives the process a new console and fails if it already has one;
        /// FreeConsole detaches it, and AttachConsole joins another process's console, where
        /// uint.MaxValue means the parent process.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern Boolean AllocConsole();

        [DllImport("kernel32.dll")]
        public static extern Boolean FreeConsole();

        [DllImport("kernel32.dll")]
        public static extern Boolean AttachConsole(UInt32 dwProcessId);
        #endregion

        #region windows_locks_ui_DLL
        /// <summary>
        /// Passing a window handle freezes its drawing and passing 0 unlocks it; only one window
        /// can be locked at a time.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int LockWindowUpdate(int hwndLock);
         #endregion

        #region Shutdown API

        /// <summary>
        /// TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY = 0x28 is the access OpenProcessToken needs so
        /// that AdjustTokenPrivileges can enable SE_SHUTDOWN_NAME, with SE_PRIVILEGE_ENABLED set in
        /// the TokenEx attributes.
        /// </summary>
        internal const int SE_PRIVILEGE_ENABLED = 0x00000002;
        internal const int TOKEN_QUERY = 0x00000008;
        internal const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        internal const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        /// <summary>
        /// EWX flags combine by OR; a forced reboot is EWX_REBOOT | EWX_FORCE = 0x6, while
        /// EWX_LOGOFF is 0 and adds nothing to a mask.
        /// </summary>
        internal const int EWX_LOGOFF = 0x00000000;
        internal const int EWX_SHUTDOWN = 0x00000001;
        internal const int EWX_REBOOT = 0x00000002;
        internal const int EWX_FORCE = 0x00000004;
        internal const int EWX_POWEROFF = 0x00000008;
        internal const int EWX_FORCEIFHUNG = 0x00000010;


        /// <summary>
        /// ExitWindowsEx fails for shutdown, reboot or power-off unless the process has first
        /// enabled the shutdown privilege in its token; rea is the reason code.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool ExitWindowsEx(int flg, int rea);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// Writes the token handle into phtok, which is then passed as htok to
        /// AdjustTokenPrivileges.
        /// </summary>
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        /// <summary>
        /// Looks up the locally unique identifier for a privilege name; host null means the local
        /// system, and the 64-bit value lands in pluid.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

        /// <summary>
        /// disall false leaves other privileges as they are; len 0 and IntPtr.Zero for prev and
        /// relen skip returning the previous state.
        /// </summary>
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokenEx newst, int len, IntPtr prev, IntPtr relen);
        #endregion

        #region Unmanaged DLL interface
        /// <summary>
        /// Cdecl must match the export's calling convention, or the stack is left unbalanced after
        /// each call.
        /// </summary>
        [DllImport("UnmanagedGetPort.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPort();
        #endregion
      
        #region message_id_message_string_table_definition
        /// <summary>
        /// Static tables shared by every user of Util; they stay null until assigned.
        /// </summary>
        public static MessageIdMessageString[] mSB91XXMessageIdMessageString;
        public static MessageIdMessageString[] mNxpMessageIdMessageString;
        #endregion

        #region UTILITIES

        //Test whether a file is exist
        public static ERROR_CODE IsFileExist(string aFileName)
        {
            // Starts as ERROR, so a missing file, a directory, or a null, empty or unreadable path
            // (all of which make File.Exists return false) reports ERROR.
            ERROR_CODE lRetErr = ERROR_CODE.ERROR;
            bool lFileExist = System.IO.File.Exists(aFileName);
            if (lFileExist == true)
            {
                lRetErr = ERROR_CODE.OK;
            }
            return lRetErr;
        }

        #region SetText
        public static void SetText(TextBox aTextBox, string text)
        {
            // Assigns directly, so it must run on the control's owning thread; worker threads go
            // through the ThreadSafe methods below instead.
            aTextBox.Text = text;            
        }

        public static void SetText(RichTextBox aTextBox, string text)
        {
            aTextBox.Text = text;
        }


        #endregion

        #region Print & SnPrintf
        public static void PrintString(string aData)
        {
            // Hands the string straight to the native print routine with no formatting.
            SBSDK_PrintString(aData);
        }

        /// <summary>
        /// The array is pinned by fixed so the native code can write into it. The size passed
        /// matches its 1024 bytes. The text it wrote, up to its terminating zero, is given back in
        /// str, and the length the native call returns is the result.
        /// </summary>
        public static unsafe int SnPrintf10(ref string str, string format, uint aParam1, uint aParam2, uint aParam3, uint aParam4, uint aParam5, uint aParam6, uint aParam7, uint aParam8, uint aParam9, uint aParam10)
        {
            int lLen = 0;
            byte[] lData = new byte[1024];
            fixed (byte* lDataP = lData)
            {
                // The @ only escapes the identifier, so format reaches the native call unchanged;
                // 1024 matches lData.Length, so the native side stays inside the pinned block.
                lLen = SbSnPrintf10(lDataP, 1024, @format, aParam1, aParam2, aParam3, aParam4, aParam5, aParam6, aParam7, aParam8, aParam9, aParam10);
            }
            // Encoding.Default uses the system ANSI code page. The array starts all zero, so past
            // the native terminator only zero bytes remain and TrimEnd strips them. Text that
            // fills all 1024 bytes with no terminator is kept whole.
            str = Encoding.Default.GetString(lData).TrimEnd('\0');
            return lLen;
        }


        #endregion

        #region Send COmmand to Host
        public static ERROR_CODE SendCommand2Host(string aCommand)
        {
            ERROR_CODE lRetErr = ERROR_CODE.ERROR;
            // No open device: ERROR is returned without trying to send.
            if (mCyclops.mFtdi_D.mFtdiDevice == null)
            {
                return lRetErr;//Not opened!
            }
            try
            {
                // Any exception from the send is logged and turns into ERROR rather than reaching
                // the caller.
                mCyclops.mFtdi_D.FTDI_Send(aCommand);
                lRetErr = ERROR_CODE.OK;
            }
            catch(Exception e)
            {
                LogException(ref e);
            }
            return lRetErr;
        }
        #endregion

        #region SelectHost
        /// <summary>
        /// mHostOnModule decides which side stays held in reset. With the host on the module,
        /// Cyclops is held and, if mActivateReset is set, P5 gets an assert then de-assert pulse;
        /// otherwise P5 is held and Cyclops is pulsed.
        /// </summary>
        public static void SelectHost()
        {
            if (mHostOnModule)
            {                
                Util.mCyclops.HostAssertResetOnCyclops();
                if (Util.mActivateReset)
                {
                    // Assert comes before de-assert, so the pulse leaves P5 out of reset
                    // afterwards.
                    Util.mCyclops.HostAssertResetOnP5();
                    Util.mCyclops.HostDeAssertResetOnP5();
                }
            }
            else
            {                
                Util.mCyclops.HostAssertResetOnP5();
                if (Util.mActivateReset)
                {
                    Util.mCyclops.HostAssertResetOnCyclops();
                    Util.mCyclops.HostDeAssertResetOnCyclops();
                }
            }   
        }
        #endregion

        #region SetAutoCompletionForHostCommand
        public static void SetAutoCompletionForHostCommand(ref System.Windows.Forms.TextBox aTextBox)
        {
            // A new collection on each call replaces any earlier source on the box, so calling
            // twice does not stack entries.
            AutoCompleteStringCollection myCollection = new AutoCompleteStringCollection();

            myCollection.Add("?");
            myCollection.Add("help");
            myCollection.Add("version");
            myCollection.Add("reset");
            myCollection.Add("bbreset");
            myCollection.Add("i2c_wr_array");
            myCollection.Add("i2c_rd_array");
            myCollection.Add("i2c_dump");
            myCollection.Add("i2c_rd");
            myCollection.Add("i2c_wr");
            myCollection.Add("i2c_log");            
            myCollection.Add("bbint");
            myCollection.Add("flashrd");
            myCollection.Add("flashwr");
            myCollection.Add("flasherase");
            myCollection.Add("connect_device");
            myCollection.Add("disconnect_device");
            myCollection.Add("dev_table_dump");
            myCollection.Add("task_state_dump");
            myCollection.Add("pwr_mngt_get_mode");
            myCollection.Add("pwr_mngt_set_mode");
            myCollection.Add("nvramget");
            myCollection.Add("nvramset");
            myCollection.Add("nvram_set_hr_lr_ch_sel");
            myCollection.Add("nvram_set_dtcp_config");
            myCollection.Add("nvram_get_hr_lr_ch_sel");
            myCollection.Add("nvram_get_dtcp_config");            
            myCollection.Add("genlines");
            myCollection.Add("testBBtask");            
            myCollection.Add("query_devices_state");
            myCollection.Add("set_default_edid");
            // Entries with spaces are offered as whole phrases; autocomplete matches what is typed
            // against the start of each entry.
            myCollection.Add("apbwr addr data");
            myCollection.Add("apbrd addr");
            myCollection.Add("nvram_set_defaults");
            myCollection.Add("set_hpd");
            myCollection.Add("nvram_show");
            myCollection.Add("bbwake");
            myCollection.Add("nvram_set_coor_mac");
            myCollection.Add("show_wvan_name_string");
            myCollection.Add("dump_own_decap");
            myCollection.Add("dump_edid");
            myCollection.Add("dump_pool_stats");
            myCollection.Add("dump_txstats");
            myCollection.Add("dump_rxstats");
            myCollection.Add("dump_cec_stats");
            myCollection.Add("cec_print_stats");
            myCollection.Add("get_av_info");
            myCollection.Add("bbcmd");
            myCollection.Add("dev_info");
            myCollection.Add("wihdset");
            myCollection.Add("set_wvan_default");
            myCollection.Add("get_disc_loaded_status");
            myCollection.Add("get_bd_title");
            myCollection.Add("get_manufacturer_id");
            myCollection.Add("set_bd_pwr");
            myCollection.Add("cec_cmd");
            myCollection.Add("get_pwr_status");
            myCollection.Add("get_wireless_pwr");   
            myCollection.Add("send_auth_resp");
            myCollection.Add("testtask");
            myCollection.Add("srm_update");
            myCollection.Add("srm_show_host_srm");
            myCollection.Add("send_lvds_vic");
            myCollection.Add("get_lvds_vic");
            myCollection.Add("lvds_status");
            myCollection.Add("lvds_config");
            myCollection.Add("get_cp");


            // Source must be CustomSource for this list to be used, and SuggestAppend both shows
            // the drop-down and fills in the rest of the best match inline.
            aTextBox.AutoCompleteCustomSource = myCollection;
            aTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            aTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }


        public static void SetAutoCompletionForEmbeddedCommand(ref System.Windows.Forms.TextBox aTextBox)
        {
            // Same setup as the host list, but with the embedded command names.
            AutoCompleteStringCollection myCollection = new AutoCompleteStringCollection();

            myCollection.Add("nvram_update_val");
            myCollection.Add("nvram_update_flag");
            myCollection.Add("nvram_set_dbg_level");
            myCollection.Add("show_version");
            myCollection.Add("show_params");
            myCollection.Add("nvram_pcmode_enable");
            myCollection.Add("apbwr");
            myCollection.Add("apbrd");
            myCollection.Add("apbblkrd");
            myCollection.Add("exc_details");
            myCollection.Add("d");
            myCollection.Add("dr");
            myCollection.Add("set_dbg_level");
            myCollection.Add("get_dbg_level");
            myCollection.Add("reset");
            myCollection.Add("clra");
            myCollection.Add("wr");
            myCollection.Add("bseta");
            myCollection.Add("bsetaa");
            myCollection.Add("wra");
            myCollection.Add("lda");
            myCollection.Add("rda");
            myCollection.Add("bset");
            myCollection.Add("prn_acc");
            myCollection.Add("tx_set_if_path");
            myCollection.Add("rx_set_if_path");
            myCollection.Add("rx_set_if_gain");
            myCollection.Add("tx_set_if_gain");
            myCollection.Add("if_loopback_control");
            myCollection.Add("rx_baseband_I_gain");
            myCollection.Add("rx_baseband_Q_gain");
            myCollection.Add("if_lo_cntrl");
            myCollection.Add("rf_lo_cntrl");
            myCollection.Add("synth_rev");
            myCollection.Add("rfatbdesel");
            myCollection.Add("lvds_sel");
            myCollection.Add("set_rfpin_rst_n");
            myCollection.Add("set_rfpin_en");
            myCollection.Add("set_xoen");
            myCollection.Add("set_mode_stby");
            myCollection.Add("set_mode_scan");
            myCollection.Add("set_mode_term");
            myCollection.Add("set_ext_synth");
            myCollection.Add("rst_ext_synth");
            myCollection.Add("rf_chip_status");
            myCollection.Add("rfsynthrd");
            myCollection.Add("rfsynthwr");
            myCollection.Add("wait_clk");
            myCollection.Add("rfsynthrd");
            myCollection.Add("rfsynthwr");
            myCollection.Add("wait_clk");
            myCollection.Add("rf_reg_rd");
            myCollection.Add("dump_cap_mem");
            myCollection.Add("stream_cap_mem");
            myCollection.Add("test_iq_cal");
            myCollection.Add("test_txgain_cal");
            myCollection.Add("wr_pat_mem");
            myCollection.Add("synth_cal_prt");
            myCollection.Add("cw_mode");
            myCollection.Add("go_idle");
            myCollection.Add("lock_beam");
            myCollection.Add("switch_to_scan");
            myCollection.Add("seq_cntrl_mem_dump");
            myCollection.Add("rfregdump");
            myCollection.Add("rfregrd");
            myCollection.Add("rfregwr");
            myCollection.Add("ifregrd");
            myCollection.Add("ifregwr");
            myCollection.Add("ifregdump");
            myCollection.Add("nvram_set_mac_addr");
            myCollection.Add("nvram_show");
            myCollection.Add("nvram_show_ex");
            myCollection.Add("show_params");
            myCollection.Add("nvram_set_ctbs");
            myCollection.Add("nvram_set_manual_mode");
            myCollection.Add("nvram_set_rf_manual_mode");
            myCollection.Add("nvram_set_dbg_level");
            myCollection.Add("nvram_set_sync_reset_enable");
            myCollection.Add("nvram_set_crd_reset_enable");
            myCollection.Add("nvram_set_sync_beacon_cnt");
            myCollection.Add("nvram_set_beacon_miss_cnt");
            myCollection.Add("nvram_set_defaults");
            myCollection.Add("nvram_set_manual_enable_tvi");
            myCollection.Add("nvram_set_assoc_req_reset_enable");
            myCollection.Add("nvram_set_hr_pkt_len");
            myCollection.Add("nvram_set_sys_reset_enable");
            myCollection.Add("nvram_set_rf_init_enable");
            myCollection.Add("nvram_set_omni_lr_mode");
            myCollection.Add("nvram_set_ack_enable");
            myCollection.Add("nvram_set_beacon_ratb_dur");
            myCollection.Add("nvram_set_lr_chan_idx");
            myCollection.Add("nvram_set_if_loopback");
            myCollection.Add("nvram_set_auto_bw_gen");
            myCollection.Add("nvram_set_beacon_only_mode");
            myCollection.Add("nvram_set_dco_init_cal");
            myCollection.Add("nvram_set_lr_workaround");
            myCollection.Add("nvram_set_force_bs");
            myCollection.Add("nvram_set_dc_offset");
            myCollection.Add("nvram_set_lorcal");
            myCollection.Add("nvram_set_concealment");
            myCollection.Add("nvram_set_tx_gain");
            myCollection.Add("nvram_set_avc_disable");
            myCollection.Add("nvram_set_lor_init_cal");
            myCollection.Add("nvram_set_iq_init_cal");
            myCollection.Add("nvram_set_txgain_init_cal");
            myCollection.Add("nvram_set_tv_txgain_init_cal");
            myCollection.Add("nvram_set_txgain_target_code");
            myCollection.Add("nvram_set_tv_txgain_target_code");
            myCollection.Add("nvram_set_hr_tx_tvi_delay");
            myCollection.Add("nvram_set_pc_mode_en");
            myCollection.Add("nvram_set_mac_dbg_mux");
            myCollection.Add("nvram_set_phy_dbg_mux");
            myCollection.Add("nvram_set_iqcal_txgain");
            myCollection.Add("nvram_set_tv_udfl_green");
            myCollection.Add("nvram_set_short_omni_retry_cnt");
            myCollection.Add("nvram_set_uart_stats_report_mode");
            myCollection.Add("nvram_set_end_of_sf_margin");
            myCollection.Add("sch_stop_hr");
            myCollection.Add("sch_reset_hr");
            myCollection.Add("probe_req_enable");
            myCollection.Add("sch_bw_avail");
            myCollection.Add("sch_sleep_enable");
            myCollection.Add("sch_sleep_cnt");
            myCollection.Add("sch_sleep_time");
            myCollection.Add("sch_sleep_prt");
            myCollection.Add("sch_beacon_offset");
            myCollection.Add("lr_test_tx_cnt");
            myCollection.Add("lr_test_rx_cnt");
            myCollection.Add("prt_mac_state");
            myCollection.Add("send_test_pkt");
            myCollection.Add("send_bcst_pkt");
            myCollection.Add("enable_src_tvi");
            myCollection.Add("send_probe_req");
            myCollection.Add("csm_info");
            myCollection.Add("csm_test_frag");
            myCollection.Add("prt_tx_state");
            myCollection.Add("dump_tx_buf");
            myCollection.Add("dump_rx_buf");
            myCollection.Add("gen_bw_req");
            myCollection.Add("lr_test_start");
            myCollection.Add("lr_test_stop");
            myCollection.Add("lr_test_stats");
            myCollection.Add("flush_fifo");
            myCollection.Add("disable_enable_fifo");
            myCollection.Add("disable_fifo");
            myCollection.Add("enable_fifo");
            myCollection.Add("enq_fifo");
            myCollection.Add("prt_fifo_status");
            myCollection.Add("set_audio");
            myCollection.Add("set_480p");
            myCollection.Add("set_720p");
            myCollection.Add("set_1080p");
            myCollection.Add("set_1080i");
            myCollection.Add("set_1080p24");
            myCollection.Add("set_rgb");
            myCollection.Add("set_y422");
            myCollection.Add("set_y444");
            myCollection.Add("dump_av_reg");
            myCollection.Add("prt_lr_stats");
            myCollection.Add("pm_mode_req");
            myCollection.Add("synth_sleep");
            myCollection.Add("sleep_cal_freq");
            myCollection.Add("sleep_cal_prt");
            myCollection.Add("manual_sleep");
            myCollection.Add("dev_map");
            myCollection.Add("i2c_hisr_q_full");
            myCollection.Add("i2c_disable_cnt");
            myCollection.Add("i2c_stats");
            myCollection.Add("show_version");
            myCollection.Add("get_flash_img");
            myCollection.Add("dump_avc_tbl");
            myCollection.Add("set_pll_reg");
            myCollection.Add("dump_pll_reg");
            myCollection.Add("pool_buf_dump");

            aTextBox.AutoCompleteCustomSource = myCollection;
            aTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            aTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }
        #endregion

        #region SetText to Edit Box 
        public static void SetTextToEditBox(ref System.Windows.Forms.TextBox aTextBox, ref string aData)
        {
            // These setters take ref parameters so their signatures match the callback delegates
            // built from them in the ThreadSafe methods.
            aTextBox.Text = aData;
        }

        public static void EnableDisableBtn(ref System.Windows.Forms.Button aBtn, bool aEnable)
        {
            aBtn.Enabled = aEnable;
        }

        public static void EnableDisableComboBox(ref System.Windows.Forms.ComboBox aComboBox, bool aEnable)
        {
            aComboBox.Enabled = aEnable;
        }
#endregion

        #region GET_TIME_DIFFERENCE 
        public static DateTime GetTimeDifference(DateTime aStartTime, DateTime aEndTime)
        {
            // The span is added to DateTime tick 0, so the result's Hour, Minute and Second read
            // as elapsed time: 1 h 30 min gives 01:30:00 on day 1 of year 1. Whole days show as
            // Day minus 1, and an end before the start throws ArgumentOutOfRangeException, since
            // the result would fall before DateTime.MinValue.
            TimeSpan ts = aEndTime.Subtract(aStartTime);
            DateTime newDate = new System.DateTime(0);
            newDate = newDate.Add(ts);
            return newDate;
        }
        public static DateTime GetTimeDifference(DateTime aStartTime)
        {
            // Same as the two-argument form measured up to DateTime.Now, so a start time in the
            // future throws.
            TimeSpan ts = System.DateTime.Now.Subtract(aStartTime);
            DateTime newDate = new System.DateTime(0);
            newDate = newDate.Add(ts);            
            return newDate;
        }
        #endregion

        #region Get_TimeDifference_In_String_in_Format: hh:mm:ss
        public static string GetTimeDifferenceInString(DateTime aStartTime, DateTime aEndTime)
        {
            // Days are folded into hours so spans over a day still read correctly: 1 day 2 h 3 min
            // 4 s gives 26:03:04. d2 pads to at least two digits and lets hours grow past 99;
            // fractions of a second are dropped.
            TimeSpan ts = aEndTime.Subtract(aStartTime);
                      
            string strTime = string.Format("{0:d2}:{1:d2}:{2:d2}",
                                (ts.Days * 24 + ts.Hours),
                                (ts.Minutes),
                                (ts.Seconds)) ;
            return strTime;
        }

        public static string GetTimeDifferenceInString(DateTime aStartTime)
        {
            // Same formatting measured up to DateTime.Now; a start in the future gives negative
            // parts such as -01.
            TimeSpan ts = System.DateTime.Now.Subtract(aStartTime);

            string strTime = string.Format("{0:d2}:{1:d2}:{2:d2}",
                                (ts.Days * 24 + ts.Hours),
                                (ts.Minutes),
                                (ts.Seconds));

            return strTime;
        }

#endregion

        /// <summary>
        /// InvokeRequired is checked on the box, but the call is marshalled through aObject, which
        /// must belong to the same UI thread; Invoke blocks until the setter has run there.
        /// </summary>
        public static void ThreadSafeUpdateEditBox(Control aObject, ref TextBox aEditBox, string aData)
        {
            try
            {
                if (aEditBox.InvokeRequired)
                {
                    SetText2TextBoxCallback d = new SetText2TextBoxCallback(SetTextToEditBox);
                    // Arguments travel as an object array in the delegate's parameter order;
                    // exceptions on either path are caught and logged here, unlike the list box,
                    // button and combo box variants, where they reach the caller.
                    aObject.Invoke(d, new object[] { aEditBox, aData });
                }
                else
                {
                    SetTextToEditBox(ref aEditBox, ref aData);
                }
            }
            catch(Exception e)
            {
                LogException(ref e);
            }
        }

        /// <summary>
        /// Adds even when an equal string is already listed, so the box can hold repeats.
        /// </summary>
        public static void AddItemToListBox(ref ListBox aListBox, ref string aData)
        {
            aListBox.Items.Add(aData);
        }

        public static void RemoveItemFromListBox(ref ListBox aListBox, ref string aData)
        {
            // Removes the first item equal to aData and does nothing when none matches.
            aListBox.Items.Remove(aData);
        }
        /// <summary>
        /// Same marshalling pattern as ThreadSafeUpdateEditBox, but with no catch, so a failure
        /// inside Invoke propagates to the caller.
        /// </summary>
        public static void ThreadSafeAddItemToListBox(Control aObject, ref ListBox aListBox, ref string aData)
        {
            if (aListBox.InvokeRequired)
            {
                AddItemToListBoxCallback d = new AddItemToListBoxCallback(AddItemToListBox);
                aObject.Invoke(d, new object[] { aListBox, aData });
            }
            else
            {
                AddItemToListBox(ref aListBox, ref aData);
            }
        }
        public static void ThreadSafeRemoveItemFromListBox(Control aObject, ref ListBox aListBox, ref string aData)
        {
            if (aListBox.InvokeRequired)
            {
                RemoveItemFromListBoxCallback d = new RemoveItemFromListBoxCallback(RemoveItemFromListBox);
                aObject.Invoke(d, new object[] { aListBox, aData });
            }
            else
            {
                RemoveItemFromListBox(ref aListBox, ref aData);
            }
        }

        public static void ThreadSafeEnableDisableButton(Control aObject, ref Button aBtn, bool aEnable)
        {
            if (aBtn.InvokeRequired)
            {
                // The delegate wraps EnableDisableBtn, whose ref Button and bool parameters match
                // the array order below.
                BtnEnabledDisabledCallback d = new BtnEnabledDisabledCallback(EnableDisableBtn);
                aObject.Invoke(d, new object[] { aBtn, aEnable });
            }
            else
            {
                EnableDisableBtn(ref aBtn, aEnable);
            }
        }

        public static void ThreadSafeEnableDisableComboBox(Control aObject, ref ComboBox aComboBox, bool aEnable)
        {
            if (aComboBox.InvokeRequired)
            {
                // Same pattern for the combo box, ending in EnableDisableComboBox on the UI
                // thread.
                ComboBoxEnabledDisabledCallback d = new ComboBoxEnabledDisabledCallback(EnableDisableComboBox);
                aObject.Invoke(d, new object[] { aComboBox, aEnable });
            }
            else
            {
                EnableDisableComboBox(ref aComboBox, aEnable);
            }
        }
        #endregion

        #region FILE I\O

        #region OpenTextWriterForEmbeddedHostLog
        /// <summary>
        /// Opens in append mode and creates the file if missing, so earlier log text is kept;
        /// failures such as a locked file are logged and reported as ERROR.
        /// </summary>
        public static ERROR_CODE OpenTextWriterForEmbeddedHostLog()
        {
            ERROR_CODE lRetErr = ERROR_CODE.ERROR;
                        
            // WaitOne blocks while another thread holds the log. A Mutex can be re-entered by its
            // owning thread, which Clear and Flush rely on when they call Close and Open while
            // already holding it.
            TextWriterLogMutex.WaitOne();
            try
            {                
                // Any writer already in the field is replaced, not closed, so callers close it
                // first, as Clear and Flush do.
                mTextWriterEmbeddedHostLog = new StreamWriter(Util.mEmbeddedHostLogFileName, true);
                lRetErr = ERROR_CODE.OK;
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            // Released outside the try, so the lock is freed whether or not opening failed.
            TextWriterLogMutex.ReleaseMutex();
            return lRetErr;
        }
        #endregion

        #region Clear_Embedded_Host_Log_File
        public static ERROR_CODE ClearEmbeddedHostLogFile()
        {
            ERROR_CODE lRetErr = ERROR_CODE.ERROR;
            TextWriterLogMutex.WaitOne();
            try
            {                
                // Order matters: closing releases the file handle so File.Delete can remove the
                // file, and reopening then creates an empty file under the same name. Deleting a
                // file that is absent does not throw.
                Util.CloseTextWriterForEmbeddedHostLog();
                File.Delete(Util.mEmbeddedHostLogFileName);
                Util.OpenTextWriterForEmbeddedHostLog();                
                // The return codes of Close and Open are not checked, so OK here means only that
                // no exception reached this level.
                lRetErr = ERROR_CODE.OK;
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            TextWriterLogMutex.ReleaseMutex();
            return lRetErr;
        }
        #endregion

        #region Flush_Embedded_Host_Log_File
        public static ERROR_CODE FlushEmbeddedHostLogFile()
        {
            ERROR_CODE lRetErr = ERROR_CODE.ERROR;
            TextWriterLogMutex.WaitOne();
            try
            {
                // Closing writes all buffered text to disk, and reopening in append mode continues
                // the same file, so the file handle is also released and taken again.
                Util.CloseTextWriterForEmbeddedHostLog();
                Util.OpenTextWriterForEmbeddedHostLog();
                lRetErr = ERROR_CODE.OK;
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            TextWriterLogMutex.ReleaseMutex();
            return lRetErr;
        }
        #endregion

        #region CloseTextWriterForEmbeddedHostLog
        public static ERROR_CODE CloseTextWriterForEmbeddedHostLog()
        {
            // Checked before taking the mutex: with no writer there is nothing to close, so
            // repeated calls return OK at once.
            if (Util.mTextWriterEmbeddedHostLog == null)
            {
                return ERROR_CODE.OK;
            }

            ERROR_CODE lRetErr = ERROR_CODE.ERROR;
            TextWriterLogMutex.WaitOne();    
            try
            {                
                // Flush before Close makes sure buffered lines reach the file. The field is then
                // cleared, so a later Close finds no writer and returns OK.
                Util.mTextWriterEmbeddedHostLog.Flush();
                // Close already disposes a StreamWriter; the Dispose after it has no further
                // effect.
                Util.mTextWriterEmbeddedHostLog.Close();
                Util.mTextWriterEmbeddedHostLog.Dispose();
                Util.mTextWriterEmbeddedHostLog = null;
                lRetErr = ERROR_CODE.OK;
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            TextWriterLogMutex.ReleaseMutex();
            return lRetErr;
        }
        #endregion
      

        #endregion

        #region GENERALL_FUNCTIONS

        /// <summary>
        /// Same as EnableDisableBtn but without ref, for direct calls on the UI thread.
        /// </summary>
        public static void BtnEnabledDisabled(Button aBtn, bool aEnabled)
        {
            aBtn.Enabled = aEnabled;
        }

		#region Get_OS_Service_Pack
		public static string GetOSServicePack()
		{
			// Get the Windows Version and store in the odata object
			OSVERSIONINFO odata;
			odata = new OSVERSIONINFO();
			odata.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
			// GetVersion Ex is in kernel32.dll
			GetVersionEx(ref odata);

			// Check for Service Pack installed
			string strServicePack = "";
			// Whatever text GetVersionEx reports is returned as it is; only an empty value is
			// replaced by the fixed message.
			if (odata.szCSDVersion == "")
				strServicePack = "No Service Pack Installed";
			else
				strServicePack = odata.szCSDVersion;

			// Return the information to the caller
			return strServicePack;
		}
		#endregion
		
        #region Get_System_Information
        /// <summary>
        /// Instance method that reads environment and registry values into locals and returns
        /// nothing; if any read throws, it logs the exception and shows an error message box.
        /// </summary>
        void SystemInfo()
        {
            try
            {
                string strOSType;
                string strOSVersion;
                string strProcessorDesc;
                string strMachineName;
                string strSystemDirectory;
                string strWorkingSet;
                string strUserName;
                string strUserDomainName;
                string strSysUp;

                // Gather operating system information ...
                SystemInformation.PrimaryMonitorSize.ToString();
                strSystemDirectory = Environment.SystemDirectory;
                strMachineName = Environment.MachineName;
                strWorkingSet = Environment.WorkingSet.ToString();
                int sysUp = Environment.TickCount;
                // TickCount is milliseconds since system start, so dividing by 1000 and then 60
                // gives whole minutes: 185000 ms gives 3. It is a signed int and turns negative
                // after about 24.9 days of uptime.
                int days = sysUp / 1000 / 60;
                strSysUp = days.ToString() + "  Minute(s)";
                strOSType = Environment.OSVersion.ToString();
                // Environment.Version is the runtime version, while OSVersion on the line above is
                // the operating system.
                strOSVersion = Environment.Version.ToString();
                strUserName = Environment.UserName;
                strUserDomainName = Environment.UserDomainName;

                // Open the key and read the processor description
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
                // OpenSubKey returns null when the key is absent, and the GetValue after it then
                // throws; the catch below logs that and shows the message.
                rk = rk.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0");
                strProcessorDesc = (string)rk.GetValue("ProcessorNameString");
                rk.Close();
            }
            catch (Exception e)
            {
                LogException(ref e);
                MessageBoxShow("The Following ERROR Occur ..." + e.Message.ToString());
            }
        }
        #endregion

        #region GetStartAddreesFromSectorNo
        public static void GetStartAddressAndEndAddreesFromSectorNo(uint aSectorNo, uint aSectorSize, ref uint aStartAddress, ref uint aEndAddress)
        {
            // Sector 3 with size 0x1000 spans 0x3000 to 0x3FFF; the end is the last byte inside
            // the sector, not the next sector's start.
            aStartAddress = aSectorNo * aSectorSize;
            aEndAddress = aStartAddress + aSectorSize - 1;
        }
        #endregion

        #region GetSectorNoFromAddress
        public static UInt32 GetSectorNoFromAddress(UInt32 aStartAddress, UInt32 aSectorSize)
        {
            // Integer division truncates, so any address inside a sector maps to that sector:
            // 0x2100 / 0x1000 = 2. A size of 0 throws DivideByZeroException.
            UInt32 aSectorNo = aStartAddress / aSectorSize;
            return aSectorNo;
        }
        #endregion

        #region Store_All_Sectors_No_Need_To_Be_Erased
        /// <summary>
        /// Reads the table as start/end pairs and lists every sector that any pair touches, so the
        /// table must hold an even number of entries and aSectorSize must be nonzero. With sector
        /// size 0x1000 and the pair 0x0800..0x2100, the loop visits 0x0800, then the sector starts
        /// 0x1000 and 0x2000. Those visits give sectors 0, 1 and 2, and the loop stops once 0x3000
        /// passes the end.
        /// </summary>
        public static void FindAllSectorNeedToErase(ref UInt32[] aAddressTable, UInt32 aSectorSize, ref ArrayList aList)
        {
            
            int aAddressTableLength = aAddressTable.Length;            
            UInt32 aStartAddress = 0;
            UInt32 aEndAddress =0;
            UInt32 aSectorNo = 0;

            // Cleared first so the list holds only sectors from this table; overlapping pairs, or
            // pairs that share a sector, add the same number more than once.
            aList.Clear();
            //Search for each pair of addresses
            for (int i = 0; i < aAddressTableLength; i += 2)
            {   
                aStartAddress = aAddressTable[i];
                // An odd table length makes i + 1 run past the end on the last pair and throw
                // IndexOutOfRangeException.
                aEndAddress = aAddressTable[i + 1];                

                // The step moves to the next sector start: from 0x0800 with size 0x1000 it adds
                // 0x0800, and from an aligned 0x1000 it adds a full 0x1000. A start above the end
                // adds nothing.
                for (;aStartAddress <= aEndAddress;aStartAddress+=aSectorSize - aStartAddress % aSectorSize)
                {
                    aSectorNo = GetSectorNoFromAddress(aStartAddress, aSectorSize);
                    aList.Add(aSectorNo);
                }

            }
        }                

        #endregion

        #region Load_Byte_Array_From_Byte_Array
        public static void LoadByteArrayFromByteArray(ref byte[] aSourceBuffer, int aOffsetInSourceBuffer, ref byte[] aDestinationBuffer)
        {
            // Copies exactly aDestinationBuffer.Length bytes, so the source must hold that many
            // from the offset; otherwise IndexOutOfRangeException is thrown after the bytes before
            // it are copied.
            for (int i = 0; i < aDestinationBuffer.Length; i++)
            {
                aDestinationBuffer[i] = aSourceBuffer[aOffsetInSourceBuffer+i];
            }
        }
        #endregion

        #region Store_Byte_Array_To_Byte_Array
        public static void StoreByteArrayToByteArray(ref byte[] aData, ref byte[] aBuffer, int aOffsetInBuffer)
        {
            int i = 0;
            // All of aData is written from the offset on; if aBuffer is too short, the bytes that
            // fit are written before IndexOutOfRangeException is thrown.
            foreach (byte b in aData)
            {
                aBuffer[aOffsetInBuffer + i] = b;
                i++;
            }
        }
        #endregion

        #region Store_Byte_To_Byte_Array
        public static void StoreByteToByteArray(byte aData, ref byte[] aBuffer, int aOffsetInBuffer)
        {
            // The array checks its own bounds, so an offset outside aBuffer throws instead of
            // writing.
            aBuffer[aOffsetInBuffer] = aData;
        }
        #endregion

        #region Convert_String_To_Byte_Array
        public static byte[] StringToByte(string aBuffer, int aEnsureLength)
        {
            string str = "";
            // The result always has aEnsureLength bytes: longer text is cut and shorter text is
            // padded with NUL. AB with length 4 gives 41 42 00 00, and ABCDE gives 41 42 43 44.
            if (aBuffer.Length > aEnsureLength)
            {
                str = aBuffer.Substring(0, aEnsureLength);
            }
            else
            {
                int length = aEnsureLength - aBuffer.Length;
                str = aBuffer;
                for (int i = 0; i < length; i++)
                {
                    str += '\x0';
                }
            }

            // ASCII maps each character to exactly one byte, so the length holds; any character
            // above 0x7F becomes 0x3F, the question mark.
            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
            return ascii.GetBytes(str);
        }
        #endregion

        #region String_To_ByteArray
        public static byte[] StringToByteArray(string str)
        {
            // No padding or terminator is added; the array is as long as the string, with
            // non-ASCII characters turned into 0x3F.
            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
            return ascii.GetBytes(str);
        }
        #endregion

        #region Store_UInt16_To_Byte_Array
        public static void StoreUInt16ToByteArray(UInt16 aData, ref byte[] aBuffer, int aOffsetInBuffer)
        {
            // Little-endian: the low byte goes first, so 0x1234 is stored as 34 12.
            aBuffer[aOffsetInBuffer] = (byte)(aData & 0xFF);
            aBuffer[aOffsetInBuffer + 1] = (byte)((aData >> 8) & 0xFF);
        }

        #endregion

        #region Store_UInt32_To_Byte_Array
        public static void StoreUInt32ToByteArray(UInt32 aData, ref byte[] aBuffer, int aOffsetInBuffer)
        {
            // Little-endian as in the 16-bit form: 0x12345678 is stored as 78 56 34 12 in four
            // bytes from the offset, which must leave room for all four.
            aBuffer[aOffsetInBuffer] = (byte)(aData & 0xFF);
            aBuffer[aOffsetInBuffer + 1] = (byte)((aData >> 8) & 0xFF);
            aBuffer[aOffsetInBuffer + 2] = (byte)((aData >> 16) & 0xFF);
            aBuffer[aOffsetInBuffer + 3] = (byte)((aData >> 24) & 0xFF);
        }
        #endregion
        #endregion
    }
}
