/*
 * Collects system and device information for a Windows desktop application and provides general
 * helpers. It sizes DataGrid columns to fit measured text. It builds a readable OS name and
 * bitness from WMI, with Environment-based fallbacks. It finds serial (COM) ports by a configured
 * method (a fixed value, WMI, an external tool's output, a native call, or Plug and Play entries),
 * and it loads fonts from a comma-separated spec. It also enables the shutdown privilege to shut
 * down or restart Windows, writes dated logs, and creates per-user Temp, Log and Report folders
 * whose static paths the log and temp file name helpers read, so Constructor should run before
 * those helpers are used.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;                          //Marshal
using System.Collections;
using System.Configuration;
using System.Management;
using System.Management.Instrumentation;

using System.Text.RegularExpressions;

namespace UtilLib
{
    public partial class Util
    {
        private IntPtr hwndChild = IntPtr.Zero;
        private IntPtr hwnd = IntPtr.Zero;

        /// <summary>
        /// Rebuilds the grid's table styles so each column is as wide as the widest of its header
        /// text and its first nRowsToScan cell strings, measured in the grid's font. Passing -1
        /// scans every row. A DataSet source gets one style per table and a DataTable source gets
        /// one style; any other source is left unchanged. Exceptions while building styles are
        /// swallowed, and the Graphics object is disposed in finally either way.
        /// </summary>
        public static void SizeColumnsToContent(DataGrid dataGrid, int nRowsToScan)
        {
            // Guard
            if (dataGrid.DataSource == null)
                return;

            //Setup graphics
            Graphics g = dataGrid.CreateGraphics();

            //New table style
            DataGridTableStyle gridStyle;

            //Rows to scan is either set to all or whatever the developer intended
            int oldRowsToScan = nRowsToScan;
            // The requested count is kept in oldRowsToScan because nRowsToScan is reassigned for
            // each table. For example, a request of 50 across tables of 10 and 200 rows scans 10
            // rows, then 50.
            bool useAllRows = ((-1 == nRowsToScan) ? true : false);
            
            try
            {
                /*-Dataset-------------------------------------------------------*/
                if (dataGrid.DataSource is DataSet)
                {
                    DataSet dataSet = (DataSet)dataGrid.DataSource;

                    if (dataSet.Tables.Count == 0)
                        return;

                    // Clearing first makes repeated calls replace earlier styles instead of adding
                    // to them.
                    dataGrid.TableStyles.Clear();

                    foreach (DataTable dataTable in dataSet.Tables)
                    {
                        if (useAllRows) nRowsToScan = dataTable.Rows.Count; else nRowsToScan = Math.Min(oldRowsToScan, dataTable.Rows.Count);
                    
                        gridStyle = new DataGridTableStyle();
                        // The style applies to the table whose name matches MappingName, so each
                        // DataTable in the set gets its own widths.
                        gridStyle.MappingName = dataTable.TableName;

                        //Iterate columns
                        for (int colNo = 0; colNo < dataTable.Columns.Count; colNo = colNo + 1)
                        {
                            DataColumn col = dataTable.Columns[colNo];
                            DataGridTextBoxColumn dataGridCol = new DataGridTextBoxColumn();

                            //Create Column style 
                            dataGridCol.TextBox.Enabled = true;

                            //Apply caption, if exists, as HeaderText
                            if (col.Caption != "")
                                dataGridCol.HeaderText = col.Caption;
                            else
                                dataGridCol.HeaderText = col.ColumnName;

                            dataGridCol.MappingName = col.ColumnName;

                            //Start column's header width
                            int nPixelsWide = (int)g.MeasureString(dataGridCol.HeaderText, dataGrid.Font).Width;
                            //Iterate columns
                            for (int i = 0; i < nRowsToScan; i++)
                            {
                                DataRow dataRow = dataTable.Rows[i];

                                //If there is column with ColumnName parse the string
                                if (dataRow[col.ColumnName] != null)
                                {
                                    // ItemArray is indexed by colNo, which is the same position
                                    // col holds in Columns, so the measured text belongs to this
                                    // column.
                                    int curWidth = (int)g.MeasureString(dataRow.ItemArray[colNo].ToString(), dataGrid.Font).Width;
                                    nPixelsWide = Math.Max(nPixelsWide, curWidth);
                                }
                            }
                            
                            // Autosize columns
                            dataGridCol.Width = nPixelsWide + 4;
                            
                            // Add to Style
                            gridStyle.GridColumnStyles.Add(dataGridCol);
                        }

                        //Add to Grid Control
                        dataGrid.TableStyles.Add(gridStyle);
                    }
                }
                else if (dataGrid.DataSource is DataTable)
                {
                    gridStyle = new DataGridTableStyle();

                    DataTable dataTable = (DataTable)dataGrid.DataSource;

                    // Same -1 rule as the DataSet branch, but applied once, since there is only
                    // one table.
                    if (-1 == nRowsToScan) nRowsToScan = dataTable.Rows.Count; else nRowsToScan = Math.Min(nRowsToScan, dataTable.Rows.Count);

                    dataGrid.TableStyles.Clear();
                    gridStyle.MappingName = dataTable.TableName;

                    //Iterate columns
                    for (int colNo = 0; colNo < dataTable.Columns.Count; colNo = colNo + 1)
                    {
                        DataColumn col = dataTable.Columns[colNo];
                        DataGridTextBoxColumn dataGridCol = new DataGridTextBoxColumn();

                        //Create Column style 
                        dataGridCol.TextBox.Enabled = true;

                        //Apply caption, if exists, as HeaderText
                        if (col.Caption != "")
                            dataGridCol.HeaderText = col.Caption;
                        else
                            dataGridCol.HeaderText = col.ColumnName;

                        dataGridCol.MappingName = col.ColumnName;

                        //Start column's header width
                        int nPixelsWide = (int)g.MeasureString(dataGridCol.HeaderText, dataGrid.Font).Width;
                        //Iterate columns
                        for (int i = 0; i < nRowsToScan; i++)
                        {
                            DataRow dataRow = dataTable.Rows[i];

                            //If there is column with ColumnName parse the string
                            if (dataRow[col.ColumnName] != null)
                            {
                                int curWidth = (int)g.MeasureString(dataRow.ItemArray[colNo].ToString(), dataGrid.Font).Width;
                                nPixelsWide = Math.Max(nPixelsWide, curWidth);
                            }
                        }

                        // Autosize columns
                        dataGridCol.Width = nPixelsWide + 4;
                        
                        // Add to Style
                        gridStyle.GridColumnStyles.Add(dataGridCol);
                    }

                    //Add to Grid Control
                    dataGrid.TableStyles.Add(gridStyle);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleanup
                g.Dispose();
            }
        }

        /// <summary>
        /// Reads Win32_OperatingSystem through WMI and builds a string such as "7 Professional
        /// Service Pack 1 64-bit". The Caption is reduced to letters, digits and spaces, and a
        /// leading "Microsoft" and then "Windows" are cut off. A service pack is appended from WMI,
        /// or from getOSServicePackLegacy when WMI gives none. The bit count comes from
        /// OSArchitecture. If the query yields no name or no bit count, getOSLegacy and
        /// getOSArchitectureLegacy supply them. With several instances the last one processed wins,
        /// and exceptions from the query are swallowed so that the fallbacks still run.
        /// </summary>
        public static string getOSInfo()
        {
            //Get Operating system information.
            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM  Win32_OperatingSystem");
            string osName = "";
            int nArchitecture = 0;
            try
            {
                foreach (ManagementObject mo in mos.Get())
                {
                    object osNameFromOS = mo.GetPropertyValue("Caption");
                    if (osNameFromOS != null)
                    {
                        // Trace: Caption "Microsoft Windows 7 Professional" becomes " Windows 7
                        // Professional" after Substring(9) (the length of "Microsoft"). After Trim
                        // and Substring(7) (the length of "Windows") it is " 7 Professional", and
                        // the final Trim gives "7 Professional". Symbols such as "(R)" marks lose
                        // their brackets here.
                        string refinedOSName = Regex.Replace(osNameFromOS.ToString(), @"[^A-Za-z0-9 ]", "");
                        if (refinedOSName.StartsWith("Microsoft"))
                            refinedOSName = refinedOSName.Substring(9);
                        if (refinedOSName.Trim().StartsWith("Windows"))
                            refinedOSName = refinedOSName.Trim().Substring(7);
                        osName = refinedOSName.Trim();

                        if (!string.IsNullOrEmpty(osName))
                        {
                            object ospackinfo = null;
                            try
                            {
                                ospackinfo = mo.GetPropertyValue("ServicePackMajorVersion");
                                // A major version of "0" means WMI reports no service pack, so the
                                // Environment string is tried instead. That string may add
                                // nothing.
                                if (ospackinfo != null && (ospackinfo.ToString() != "0"))
                                {
                                    osName = osName + " Service Pack " + ospackinfo.ToString();
                                }
                                else
                                {
                                    osName += getOSServicePackLegacy();
                                }
                            }
                            catch (Exception OSException)
                            {
                                osName += getOSServicePackLegacy();
                            }
                        }

                        object osArchitectureObject = null;
                        try
                        {
                            osArchitectureObject = mo.GetPropertyValue("OSArchitecture");

                            if (osArchitectureObject != null)
                            {
                                string osArchitecture = osArchitectureObject.ToString();
                                // Any OSArchitecture text containing "64", such as "64-bit", gives
                                // 64. Every other non-null value gives 32.
                                nArchitecture = (osArchitecture.Contains("64")) ? 64 : 32;
                            }
                        }
                        catch (Exception OSExcep)
                        {

                        }
                    }
                }
            }
            catch (Exception tr)
            {

            }//Legacy OS Check

            // Runs when WMI gave no usable caption or threw, so the name always gets one more
            // attempt from Environment.OSVersion.
            if (osName == "")
            {
                osName = getOSLegacy();
            }

            if (nArchitecture == 0)
            {
                nArchitecture = getOSArchitectureLegacy();
            }

            return osName + " " + nArchitecture.ToString() + "-bit";
        }
        /// <summary>
        /// Follows the same WMI query and fallback sequence as getOSInfo but returns only the bit
        /// count, 32 or 64, taken from OSArchitecture or, failing that, from
        /// getOSArchitectureLegacy.
        /// </summary>
        public static int getOSArchitecture()
        {
            //Get Operating system information.
            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM  Win32_OperatingSystem");
            string osName = "";
            int nArchitecture = 0;
            try
            {
                foreach (ManagementObject mo in mos.Get())
                {
                    object osNameFromOS = mo.GetPropertyValue("Caption");
                    if (osNameFromOS != null)
                    {
                        string refinedOSName = Regex.Replace(osNameFromOS.ToString(), @"[^A-Za-z0-9 ]", "");
                        if (refinedOSName.StartsWith("Microsoft"))
                            refinedOSName = refinedOSName.Substring(9);
                        if (refinedOSName.Trim().StartsWith("Windows"))
                            refinedOSName = refinedOSName.Trim().Substring(7);
                        osName = refinedOSName.Trim();

                        if (!string.IsNullOrEmpty(osName))
                        {
                            object ospackinfo = null;
                            try
                            {
                                ospackinfo = mo.GetPropertyValue("ServicePackMajorVersion");
                                if (ospackinfo != null && (ospackinfo.ToString() != "0"))
                                {
                                    osName = osName + " Service Pack " + ospackinfo.ToString();
                                }
                                else
                                {
                                    osName += getOSServicePackLegacy();
                                }
                            }
                            catch (Exception OSException)
                            {
                                osName += getOSServicePackLegacy();
                            }
                        }

                        object osArchitectureObject = null;
                        try
                        {
                            osArchitectureObject = mo.GetPropertyValue("OSArchitecture");

                            if (osArchitectureObject != null)
                            {
                                string osArchitecture = osArchitectureObject.ToString();
                                nArchitecture = (osArchitecture.Contains("64")) ? 64 : 32;
                            }
                        }
                        catch (Exception OSExcep)
                        {

                        }
                    }
                }
            }
            catch (Exception tr)
            {

            }//Legacy OS Check

            if (osName == "")
            {
                osName = getOSLegacy();
            }

            // 0 means WMI gave no OSArchitecture value, for example when the property is absent or
            // the query failed, so the environment variable decides.
            if (nArchitecture == 0)
            {
                nArchitecture = getOSArchitectureLegacy();
            }

            return nArchitecture;
        }

        /// <summary>
        /// Note that Environment.OSVersion.ToString() identifies 
        /// Windows NT 6.1 as Windows NT 6.1 rather than Windows 7 or Windows Server 2008R2, 
        /// since Environment.OSVersion reports the operating system 
        /// version and does not inspect the product type to distinguish between the two.
        /// </summary>
        /// <returns>Legacy OS Version</returns>
        public static string getOSLegacy()
        {
            OperatingSystem os = Environment.OSVersion;
            Version vs = os.Version;
            string osName = "";

            // The 9x family is told apart by minor version. Minor versions not listed leave the
            // name empty.
            if (os.Platform == PlatformID.Win32Windows)
            {
                switch (vs.Minor)
                {
                    case 0:
                        osName = "95";
                        break;
                    case 10:
                        if (vs.Revision.ToString() == "2222A")
                            osName = "98SE";
                        else
                            osName = "98";
                        break;
                    case 90:
                        osName = "Me";
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                // NT versions are mapped by major version alone, plus a minor check: 5.0 is "2000"
                // and any other 5.x is "XP"; 6.0 is "Vista" and any other 6.x is "7". For example,
                // 6.1 gives "7". Majors above 6 fall through with an empty name.
                switch (vs.Major)
                {
                    case 3:
                        osName = "NT 3.51";
                        break;
                    case 4:
                        osName = "NT 4.0";
                        break;
                    case 5:
                        if (vs.Minor == 0)
                            osName = "2000";
                        else
                            osName = "XP";
                        break;
                    case 6:
                        if (vs.Minor == 0)
                            osName = "Vista";
                        else
                            osName = "7";
                        break;
                }
            }

            // The service pack is appended only when a name was found, so an unrecognised version
            // returns "" and getOSInfo ends up with just the bit count.
            if (osName != "") osName += getOSServicePackLegacy();

            return osName;
        }
        /// <summary>
        /// Get Service Pack information
        /// </summary>
        /// <returns></returns>
        public static string getOSServicePackLegacy()
        {

            // Returns the service pack text with a leading space so callers can append it
            // directly. For example, "Service Pack 1" becomes " Service Pack 1". Null, empty or a
            // single space returns "".
            string ospackinfo = Environment.OSVersion.ServicePack;
            if (ospackinfo != null && (ospackinfo.ToString() != "" && ospackinfo.ToString() != " "))
                return " " + ospackinfo.ToString();
            else
                return "";
        }
        /// <summary>
        /// Get OS Architecture
        /// </summary>
        /// <returns>OS Architecture</returns>
        public static int getOSArchitectureLegacy()
        {
            string pa = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            // The comparison is over the first three characters and ignores case. A missing
            // variable or one starting with "x86" gives 32; anything else, such as "AMD64", gives
            // 64.
            return ((String.IsNullOrEmpty(pa) || String.Compare(pa, 0, "x86", 0, 3, true) == 0) ? 32 : 64);
        }

        /// <summary>
        /// Takes a port name from the native GetPort call as an ANSI string and adds one entry with
        /// a fixed description, only when the name begins with "COM". It returns false only when
        /// something throws, and true otherwise, even if nothing was added.
        /// </summary>
        private static bool GetSerialPortDetailsUsingCustomInterface2(ref ArrayList aSerialPortDetails)
        {
            try
            {
                string Port = string.Empty;
                Port = Marshal.PtrToStringAnsi(GetPort());
                if (Port.StartsWith("COM"))
                {
                    aSerialPortDetails.Add(new SerialPortDetails
                    {
                        // Keep this hard coded instead of referring to Serial Port Description, as it will be used in code.
                        mCommPortDescription = "JALVELIO SB92xx Host Serial",
                        mCommPortName = Port
                    });
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts the given executable hidden, with standard output redirected, and waits by
        /// polling until it exits. It then reads the whole output into error and returns true when
        /// that output contains successMsg. The output is handed back through error whether or not
        /// the message is found, and the Process is closed before returning.
        /// </summary>
        private static bool RunDevConCommand(string process, string command, string successMsg, out string error)
        {
            error = string.Empty;
            bool ret = false;
            Process p = new Process();
            //paths relative to exe folder
            p.StartInfo.FileName = process;
            // A null or empty command starts the process with no arguments.
            if (!string.IsNullOrEmpty(command))
                p.StartInfo.Arguments = command;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardError = false;
            p.StartInfo.RedirectStandardInput = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.Start();
            error = string.Empty;

            while(!p.HasExited)
            {
                System.Threading.Thread.Sleep(1);
            }

            error = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();
            // IndexOf finds an empty successMsg at position 0, so an empty message always counts
            // as success.
            if (error.IndexOf(successMsg) != -1)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Runs the external tool to find devices whose hardware ID matches the pattern, and adds a
        /// port only when the output reports exactly one matching device. The port name is read
        /// from the parentheses on the first output line. This method appends and does not clear
        /// the list.
        /// </summary>
        private static void GetSerialPortDetailsUsingDevcon(ref ArrayList aSerialPortDetails)
        {
            //For USB SBASC devices finding USB VID will be more robust than finding FTDI Drivers because FTDI
            //drivers may have been removed by virtue of certain downloads
            string process = "devconx86.exe";
            // IntPtr.Size is 8 in a 64-bit process, so the tool's x86 file name is swapped for its
            // 64-bit counterpart to match the process.
            if (System.IntPtr.Size == 8)
                process = process.Replace("86", "64");
            string tempret;
            if (!RunDevConCommand(process, "find USB\\VID_1A4A*", "1 matching device(s) found", out tempret))
                return;
            string[] splitlines = tempret.Split('\n');
            // The pattern skips everything before the first "(", consumes that bracket, captures
            // up to the next ")", and drops the rest. For example, "Serial Device (COM7)" becomes
            // "COM7". The value is kept only if it then starts with "COM".
            string portname = Regex.Replace(splitlines[0], @"[^\(]*.(?<ComPort>[^\)]*).*", "${ComPort}");
            if (portname.StartsWith("COM"))
            {
                aSerialPortDetails.Add(new SerialPortDetails
                {
                    // Keep this hard coded instead of referring to Serial Port Description, as it will be used in code.
                    mCommPortDescription = "JALVELIO SB92xx Host Serial",
                    mCommPortName = portname
                });
            }
        }

        /// <summary>
        /// Runs a helper executable with no arguments and treats output containing "COM" as
        /// success. The entire output, unsplit and untrimmed, becomes the port name of one added
        /// entry.
        /// </summary>
        private static void GetSerialPortDetailsUsingCustomInterface(ref ArrayList aSerialPortDetails)
        {
            //notifyapp.exe is an interim solution for SBASC to replicate GetSerialPortDetailsUsingCustomInterface2.
            string process = "notifyapp.exe";
            string tempret;
            if (!RunDevConCommand(process, null, "COM", out tempret))
                return;

            aSerialPortDetails.Add(new SerialPortDetails
            {
                // Keep this hard coded instead of referring to Serial Port Description, as it will be used in code.
                mCommPortDescription = "JALVELIO SB92xx Host Serial",
                mCommPortName = tempret
            });
        }

        /// <summary>
        /// Lists every Win32_SerialPort instance through WMI and adds one entry per port, using
        /// DeviceID (for example "COM3") as the name and Description as its text. This is the only
        /// discovery path that clears the list first; the others append to it.
        /// </summary>
        public static void GetSerialPortDetailsUsingWMI(ref ArrayList aSerialPortDetails)
        {
            ManagementClass m_mcComPortSearcher = new ManagementClass("Win32_SerialPort");
            ManagementObjectCollection moCollection = m_mcComPortSearcher.GetInstances();

            // Clear old com port information in the list first.
            aSerialPortDetails.Clear();

            foreach (ManagementObject m_moComPort in moCollection)
            {
                int nProperties = m_moComPort.Properties.Count;

                System.Management.PropertyDataCollection.PropertyDataEnumerator enumProperty = m_moComPort.Properties.GetEnumerator();

                PropertyData descProperty = m_moComPort.Properties["Description"];
                PropertyData deviceIDProperty = m_moComPort.Properties["DeviceID"];

                SerialPortDetails oSerialPortDetails = new SerialPortDetails();
                // The cast leaves a null WMI value as null.
                oSerialPortDetails.mCommPortName = (string)deviceIDProperty.Value;
                oSerialPortDetails.mCommPortDescription = (string)descProperty.Value;

                aSerialPortDetails.Add(oSerialPortDetails);
            }
        }

        /// <summary>
        /// The configuration value is matched case-sensitively, and a missing key (null) goes to
        /// the default branch. A value such as "COM4" is used verbatim as the only port, and no
        /// hardware is probed. Any exception is swallowed, leaving the list with whatever was added
        /// before it.
        /// </summary>
        public static void GetSerialPortDetails(ref ArrayList aSerialPortDetails)
        {
            /*COM Detection Approach
             * 1) Look for the key override "PortDiscoveryMethod" in the sb92xxhostservice.exe.config.
             * 2) If the key is "customInterface" use GetSerialPortDetailsUsingCustomInterface2
             * 3) If the key is "wmi" use GetSerialPortDetailsUsingWMI
             * 4) If the key is "devcon" use GetSerialPortDetailsUsingDevcon
             * 5) If the key starts with "COM", then this value is hard coded with the port number the mobile will use.
             *    This will vastly simplify QA efforts.
             * 6) If the key is anything else, then use GetSerialPortDetailsUsingCustomInterface2, default too.
             * 
             */

            try
            {
                //use sb92xxhostservice.exe.config
                string portDiscoveryMethod = System.Configuration.ConfigurationManager.AppSettings["PortDiscoveryMethod"];


                if (!string.IsNullOrEmpty(portDiscoveryMethod) && portDiscoveryMethod.StartsWith("COM"))
                {
                    aSerialPortDetails.Add(new SerialPortDetails
                    {
                        mCommPortDescription = "JALVELIO SB92xx Host Serial",
                        mCommPortName = portDiscoveryMethod
                    });
                    return;
                }

                switch (portDiscoveryMethod)
                {

                    case "wmi":
                        GetSerialPortDetailsUsingWMI(ref aSerialPortDetails);
                        break;

                    case "devcon":
                        GetSerialPortDetailsUsingDevcon(ref aSerialPortDetails);
                        break;

                    case "customInterface":
                    default:
                        GetSerialPortDetailsUsingCustomInterface2(ref aSerialPortDetails);
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears the list, then fills it with one tagged line per Win32_PNPEntity on the local
        /// machine, in the form "&lt;MFG&gt;=..., &lt;DEVICE_ID&gt;=..., &lt;NAME&gt;=...". Null
        /// properties concatenate as empty text. The name is written last, and
        /// GetSB92xxHostSerialPortList relies on that because it treats everything after
        /// "&lt;NAME&gt;=" as the device name. On any failure the list is left as filled so far.
        /// </summary>
        public static void GetAllPnPEntry(ref ArrayList aResultList)
        {
            string resLog = "";
            aResultList.Clear();
            try
            {
                ManagementScope ms = new ManagementScope(@"\\localhost\root\cimv2");
                // This is mandatory - Get the management object
                ms.Connect();

                // Construct ObjectQuery
                ObjectQuery oq = new ObjectQuery("SELECT * FROM Win32_PNPEntity");

                EnumerationOptions enumOption = new EnumerationOptions();
                // With ReturnImmediately false, Get waits until the complete result set is
                // available before returning.
                enumOption.ReturnImmediately = false;

                ManagementObjectSearcher mos = new ManagementObjectSearcher(ms, oq, enumOption);
                ManagementObjectCollection moc = mos.Get();

                foreach (ManagementObject mo in moc)
                {
                    resLog = "<MFG>=" + mo["Manufacturer"] + ", <DEVICE_ID>=" + mo["DeviceID"] + ", <NAME>=" + mo["Name"];
                    aResultList.Add(resLog);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the combo box and refills the static port list from the Plug and Play scan,
        /// adding items such as "COM3 = USB Serial Port". The combo is enabled, and aSelectedIndex
        /// applied, only when at least one port was found; -1 leaves the selection alone. An index
        /// outside the item range throws, and the exception is passed to LogException instead of
        /// reaching the caller.
        /// </summary>
        public static void UpdateHostCommPortCombo(ref ComboBox aComboBox, int aSelectedIndex)
        {
            try
            {
                aComboBox.Items.Clear();
                GetSB92xxHostSerialPortList(ref mSB92xxHostSerialPortList);
                if (mSB92xxHostSerialPortList.Count > 0)
                {
                    foreach (SerialPortDetails curSerialPort in mSB92xxHostSerialPortList)
                    {
                        aComboBox.Items.Add((curSerialPort.mCommPortName + " = " + curSerialPort.mCommPortDescription));
                    }

                    aComboBox.Enabled = true;

                    if (-1 != aSelectedIndex)
                    {
                        aComboBox.SelectedIndex = aSelectedIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.LogException(ref ex);
            }
        }

        /// <summary>
        /// Turns the tagged Plug and Play lines into port entries. Only lines containing "(COM" are
        /// considered. Trace for "&lt;MFG&gt;=X, &lt;DEVICE_ID&gt;=Y, &lt;NAME&gt;=USB Serial Port
        /// (COM3)": the name part is "USB Serial Port (COM3)", where "(COM" is at index 16, so Name
        /// is "USB Serial Port ". What follows is "(COM3)", which loses "(COM" and ")" to leave
        /// "3", so the port name is "COM3". Both strings pass through RemoveExtaWhiteSpaces. The
        /// result list is cleared first.
        /// </summary>
        public static void GetSB92xxHostSerialPortList(ref ArrayList aResultList)
        {
            string resLog = "";
            aResultList.Clear();
            ArrayList SerialPortList = new ArrayList();
            GetAllPnPEntry(ref SerialPortList);
            foreach (string info in SerialPortList)
            {
                if(info.IndexOf("(COM") != -1)
                {
                    int nIndex;
                    resLog = info;
                    nIndex = resLog.IndexOf("<NAME>=");
                    string Name;
                    Name = resLog.Substring(nIndex);
                    if(nIndex != -1)
                    {
                        resLog = resLog.Substring(nIndex);
                        resLog = resLog.Replace("<NAME>=", "");
                        Name = Name.Replace("<NAME>=", "");
                        nIndex = resLog.IndexOf("(COM");
                        Name = Name.Substring(0, nIndex);
                        RemoveExtaWhiteSpaces(ref Name);

                        if(nIndex != -1)
                        {
                            resLog = resLog.Substring(nIndex);
                            resLog = resLog.Replace("(COM", "");
                            resLog = resLog.Replace(")", "");
                            RemoveExtaWhiteSpaces(ref resLog);
                            resLog = "COM" + resLog;

                            SerialPortDetails curSerialPortDetails = new SerialPortDetails();
                            curSerialPortDetails.mCommPortName = resLog;
                            curSerialPortDetails.mCommPortDescription = Name;
                            aResultList.Add(curSerialPortDetails);
                        }//nIndex!=-1
                    }//indexOf("<NAME>=")!=-1
                }//IndexOf("COM",false) != -1
            }//foreach
        }

        /// <summary>
        /// Expects "name,size,style,unit", for example "Arial,12,Bold,Point". Style and unit are
        /// parsed as enum names, ignoring case, and size uses the current culture. Any other number
        /// of parts gives the default of a 10-pixel, regular "Microsoft Sans Serif". Parse errors
        /// throw to the caller.
        /// </summary>
        public static Font LoadFontByName(string aFontByName)
        {
            string[] FormFontInfo = aFontByName.Split(',');
            string nameFont = "Microsoft Sans Serif";
            float sizeFont = 10;
            FontStyle nStyle = FontStyle.Regular;
            GraphicsUnit nUnit = GraphicsUnit.Pixel;
            if (FormFontInfo.Length == 4)
            {
                nameFont = FormFontInfo[0];
                sizeFont = float.Parse(FormFontInfo[1]);
                nStyle = (FontStyle)Enum.Parse(typeof(FontStyle), FormFontInfo[2], true);
                nUnit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), FormFontInfo[3], true);
            }

            Font formFont = new Font(nameFont, sizeFont, nStyle, nUnit);
            // When the requested family is not installed, the new Font reports a different family
            // name. That mismatch triggers the full fallback to the default font, discarding the
            // requested size and style as well.
            if (formFont.Name != nameFont)
            {
                nameFont = "Microsoft Sans Serif";
                sizeFont = 10;
                nStyle = FontStyle.Regular;
                nUnit = GraphicsUnit.Pixel;
                formFont = new Font(nameFont, sizeFont, nStyle, nUnit);
            }

            return formFont;
        }

        /// <summary>
        /// Scans in list order and returns the LineNo of the first LineInfo whose Label equals
        /// aLabel (ordinal, case-sensitive), or -1 when none matches or the list is empty. Every
        /// element must be a LineInfo, or the cast in foreach throws.
        /// </summary>
        public static int GetLineNoForALabel(string aLabel, ArrayList LineInfoList)
        {
            int nRetVal = -1;

            foreach (LineInfo aLineInfo in LineInfoList)
            {
                if (aLineInfo.Label == aLabel)
                {
                    nRetVal = aLineInfo.LineNo;
                    break;
                }
            }

            return nRetVal;
        }

        /// <summary>
        /// Same linear, case-sensitive search as GetLineNoForALabel, but over LoopInfo entries,
        /// returning the first match or null when none is found.
        /// </summary>
        public static LoopInfo GetLoopInfo(string aLabel, ArrayList ControlStamentList)
        {
            LoopInfo _loopInfo = null;

            int nIdx = 0;
            foreach (LoopInfo curLoopInfo in ControlStamentList)
            {
                if (curLoopInfo.Label == aLabel)
                {
                    _loopInfo = curLoopInfo;
                    break;
                }

                nIdx++;
            }

            return _loopInfo;
        }

        /// <summary>
        /// Windows refuses a shutdown or restart unless the caller's token has the shutdown
        /// privilege enabled. The method therefore opens the current process token with adjust and
        /// query rights, looks up that privilege's identifier into tp.UID, and enables it. Only
        /// then does it call ExitWindowsEx with flg, so the order of these calls matters.
        /// </summary>
        public static void DoExitWin(int flg)
        {
            TokenEx tp;

            IntPtr hproc = GetCurrentProcess();
            IntPtr htok = IntPtr.Zero;
            OpenProcessToken(hproc,
                TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok);
            // One privilege entry, marked enabled, is passed to AdjustTokenPrivileges.
            tp.Count = 1;
            tp.UID = 0;
            tp.Attr = SE_PRIVILEGE_ENABLED;
            LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.UID);
            AdjustTokenPrivileges(htok, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
            ExitWindowsEx(flg, 0);
        }

        /// <summary>
        /// Calls DoExitWin with the shutdown flag; RestartPC below does the same with the reboot
        /// flag.
        /// </summary>
        public static void ShutDownPC()
        {
            DoExitWin(EWX_SHUTDOWN);
        }

        public static void RestartPC()
        {
            DoExitWin(EWX_REBOOT);
        }

        /// <summary>
        /// Does nothing unless aLog2File is true. Otherwise it appends one line, a timestamp from
        /// GetDateTimeInString followed by aData, to a per-day file in the executable's folder. The
        /// file is named mProductName + "_Log" + four-digit year, two-digit month and two-digit day
        /// + ".Log", so each day starts a new file.
        /// </summary>
        public static void Log2File(ref string aData, bool aLog2File)
        {
            if (!aLog2File) return;

            DateTime Now = DateTime.Now;
            string strFileName = string.Format(mProductName + "_Log{0:d4}{1:d2}{2:d2}.Log", Now.Year, Now.Month, Now.Day);
            string strPath = Application.StartupPath + "\\" + strFileName;

            System.IO.StreamWriter sw = System.IO.File.AppendText(strPath);
            sw.WriteLine(GetDateTimeInString(true) + " " + aData);
            sw.Close();

        }
        /// <summary>
        /// Builds the Temp, Log and Report folders under the user's roaming application data, in a
        /// CompanyName\ProductName subfolder, and creates each one. The paths are stored in the
        /// static mTempFolderPath, mLogFolderPath and mReportFolderPath fields, which the file name
        /// helpers below read. The ref parameters are not assigned here; results reach callers only
        /// through those fields.
        /// </summary>
        public static void CreateLogAndTempFolder(ref string aLogFolderName, ref string aTempFolderName)
        {
            string curPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string strPath;

            strPath = curPath + "\\" + Application.CompanyName;
            strPath = strPath + "\\" + Application.ProductName;
            mTempFolderPath = strPath + "\\Temp";
            Util.CreateDirectory(mTempFolderPath);

            strPath = curPath + "\\" + Application.CompanyName;
            strPath = strPath + "\\" + Application.ProductName;
            mLogFolderPath = strPath + "\\Log";
            Util.CreateDirectory(mLogFolderPath);

            strPath = curPath + "\\" + Application.CompanyName;
            strPath = strPath + "\\" + Application.ProductName;
            mReportFolderPath = strPath + "\\Report";
            Util.CreateDirectory(mReportFolderPath);

            System.Console.WriteLine("TEMP FOLDER PATH = " + mTempFolderPath);
            System.Console.WriteLine("LOG FOLDER PATH = " + mLogFolderPath);
            System.Console.WriteLine("REPORT FOLDER PATH = " + mReportFolderPath);
        }

        public static string GetLogFileNameForEmbeddedHost()
        {
            // Builds the name from mCyclops.mSerialNo and the current month, day and four-digit
            // year (MMDDYYYY), inside the log folder.
            string FileName = mLogFolderPath +
                              string.Format("\\SB92XX_EmbeddedAndHost_{0:s}_{1:d2}{2:d2}{3:d4}.log", mCyclops.mSerialNo, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year);
            return FileName;
        }

        /// <summary>
        /// Writes to a per-day "Exception_MMDDYYYY.log" in the log folder through the two-argument
        /// overload. Any failure while logging is swallowed so that logging an exception never
        /// throws to the caller.
        /// </summary>
        public static void LogException(ref Exception e)
        {
            try
            {
                string FileName = Util.mLogFolderPath + "\\" + string.Format("Exception_{0:d2}{1:d2}{2:d4}.log", DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year);
                LogException(FileName, ref e);
            }
            catch (Exception ex)
            {
            }
        }

        public static string GetLogFileName(string aFileNamePrefix)
        {
            if (aFileNamePrefix == "") aFileNamePrefix = "Log";

            // The prefix is joined into the format string, so only placeholders 1 to 3 (month,
            // day, year) appear and argument 0 is ignored. For example, prefix "Trace" gives "<log
            // folder>\Trace_MMDDYYYY.log". A prefix containing "{" or "}" would be read as format
            // syntax.
            string FileName = Util.mLogFolderPath +
                              "\\" +
                              string.Format(aFileNamePrefix + "_{1:d2}{2:d2}{3:d4}.log", mCyclops.mSerialNo, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year);
            return FileName;
        }

        public static string GetTempFileName(string aFileNamePrefix)
        {
            // The default prefix already ends in "_", so an empty prefix yields
            // "Temp__MMDDYYYY.log" in the temp folder.
            if (aFileNamePrefix == "") aFileNamePrefix = "Temp_";

            string FileName = Util.mTempFolderPath +
                              "\\" +
                              string.Format(aFileNamePrefix + "_{1:d2}{2:d2}{3:d4}.log", mCyclops.mSerialNo, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year);
            return FileName;
        }

        /// <summary>
        /// Creates the folders first so that the static path fields are set before
        /// CommonCode_Constructor runs and before any log or temp file name helper builds a path
        /// from them.
        /// </summary>
        public static void Constructor()
        {
            CreateLogAndTempFolder(ref mLogFolderPath, ref mTempFolderPath);
            CommonCode_Constructor();
        }

    }
}
