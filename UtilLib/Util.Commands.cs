/*
 * Static helpers in the partial Util class convert between strings, bytes and lists, export a
 * ListView as CSV, load module view settings from the registry, and frame commands for serial and
 * USB SPI links. A command flows from a string to a byte array, through GetInDispatcherFormat or
 * its NXP and Tensilica variants into an ArrayList of framed bytes, and Tx2CommPort writes it to
 * the port. The TxRx methods install a receive callback into a static delegate field and send the
 * command. They then wait up to 3 seconds on a static AutoResetEvent, which the callback sets
 * after storing the reply in a static field. The USB SPI helpers split a buffer into numbered
 * packets that end with a CRC32 and "<EOF>", add an 8-byte header to each packet, and join
 * received packets back together. InitAll stores the company and product names and makes sure
 * their registry key exists.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Data.OleDb;
using System.Data;
using System.IO.Ports;
using System.Threading;
using System.Management;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.Drawing;
using System.Drawing.Drawing2D;
using FTD2XX_NET;

namespace UtilLib
{
    public partial class Util
    {
        /// <summary>
        /// Writes one CSV line per ListView item, with its subitem texts in column order, between
        /// an optional title line and an optional footer line. The text goes to
        /// StoreStringBuilderArrayToFile, which receives aAppend.
        /// </summary>
        public static void SaveListViewToCSVFile(string aFileName, ListView aListView, string aTitle, string aFooter, bool aAppend)
        {
            StringBuilder sb = new StringBuilder();

            // Only an empty string skips the title. A null title passes this test and adds an
            // empty line.
            if (aTitle != "")
            {
                sb.Append(aTitle + "\r\n");
            }

            int counter = 0;
            foreach (ListViewItem lvi in aListView.Items)
            {
                for (int nCount = 0; nCount < lvi.SubItems.Count; nCount++)
                {
                    string s = lvi.SubItems[nCount].Text;
                    // A comma inside a cell would split it into two columns, so "1,5" is written
                    // as "1 5". NUL characters also become spaces.
                    s = s.Replace(',', ' ');
                    s = s.Replace('\0', ' ');
                    s = s.Trim();
                    s = s.TrimEnd();
                    s = s.TrimStart();
                        
                    // Echoes each cell to the console as well as to the file text.
                    Console.Write(s + ",");
                    sb.Append(s + ",");
                }
                sb.Append("\r\n");
                counter++;
            }
            if (aFooter != "")
            {
                sb.Append(aFooter + "\r\n");
            }
            // Every line is built with a trailing comma, which is dropped here: "a,b,\r\n" becomes
            // "a,b\r\n". A title or footer that ends in a comma loses it too.
            sb = sb.Replace(",\r\n", "\r\n");
            StoreStringBuilderArrayToFile(aFileName, ref sb, aAppend);
        }

        /// <summary>
        /// Casts each char to a byte, so only its low 8 bits are kept. The buffer must have room
        /// for aOffsetInBuffer plus the string length, or an IndexOutOfRangeException is thrown. No
        /// terminator is written.
        /// </summary>
        public static void CopyStringToByteArray(string aData, ref byte[] aBuffer, int aOffsetInBuffer)
        {
            int nCount = 0;
            foreach(char ch in aData)
            {
                aBuffer[aOffsetInBuffer + nCount] = (byte)ch;
                nCount++;
            }
        }

        /// <summary>
        /// Copies forward one byte at a time. Both ranges must lie inside their arrays, and aLength
        /// 0 copies nothing.
        /// </summary>
        public static void CopyByteArrayToByteArray(ref byte[] aSource, int aOffsetInSource, ref byte[] aDestination, int aOffsetInDestination, int aLength)
        {
            for (int nCount = 0; nCount < aLength; nCount++)
            {
                aDestination[aOffsetInDestination + nCount] = aSource[aOffsetInSource + nCount];
            }
        }

        /// <summary>
        /// Works the same way as the overload above, but takes the source without ref so a field or
        /// expression can be passed.
        /// </summary>
        public static void CopyByteArrayToByteArray(byte [] aSource, int aOffsetInSource, ref byte[] aDestination, int aOffsetInDestination, int aLength)
        {
            for (int nCount = 0; nCount < aLength; nCount++)
            {
                aDestination[aOffsetInDestination + nCount] = aSource[aOffsetInSource + nCount];
            }
        }

        /// <summary>
        /// Builds a rounded-rectangle outline from four 90-degree arcs, clockwise from the top-left
        /// corner. depth is the width and height of each arc's box, so the corner radius is
        /// depth/2. For Rectangle(0,0,100,50) and depth 20, the arc boxes sit at (0,0), (80,0),
        /// (80,30) and (0,30). GraphicsPath joins each arc to the one before it with a straight
        /// segment.
        /// </summary>
        public static GraphicsPath GetRoundPath(Rectangle r, int depth)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddArc(r.X, r.Y, depth, depth, 180, 90);
            gp.AddArc(r.X + r.Width - depth, r.Y, depth, depth, 270, 90);
            gp.AddArc(r.X + r.Width - depth, r.Y + r.Height - depth, depth, depth, 0, 90);
            gp.AddArc(r.X, r.Y + r.Height - depth, depth, depth, 90, 90);
            // Draws the left edge back up toward the start of the first arc. The figure is not
            // closed with CloseFigure.
            gp.AddLine(r.X, r.Y + r.Height - depth, r.X, r.Y + depth / 2);
            return gp;
        }

        /// <summary>
        /// Decodes the whole buffer as ASCII, so bytes above 127 come out as '?'. A null buffer
        /// gives an empty string, not an exception.
        /// </summary>
        public static string ConvertByteBufferToString(byte[] aBuffer)
        {
            
            if (aBuffer == null)
            {
                return string.Empty;
            }
             return Encoding.ASCII.GetString(aBuffer,0,aBuffer.Length);
            
        }

        /// <summary>
        /// Decodes only the first aLength bytes. aLength must not exceed the buffer length.
        /// </summary>
        public static string ConvertByteBufferToString(byte[] aBuffer, int aLength)
        {
              if (aBuffer == null)
            {
                return string.Empty;
            }
            return Encoding.ASCII.GetString(aBuffer, 0, aLength);

        }

        /// <summary>
        /// Decodes aLength bytes starting at aOffsetInBuffer. The range must fit inside the buffer.
        /// </summary>
        public static string ConvertByteBufferToString(byte[] aBuffer, int aOffsetInBuffer, int aLength)
        {
                  if (aBuffer == null)
            {
                return string.Empty;
            }
            return Encoding.ASCII.GetString(aBuffer, aOffsetInBuffer, aLength);

        }

        /// <summary>
        /// Each element must be a boxed byte, or the foreach unboxing throws InvalidCastException.
        /// Every byte maps straight to the char with the same code, so 0xE9 becomes 'é', not '?' as
        /// in the ASCII decoders above.
        /// </summary>
        public static string ConvertArrayListContainesByteToString(ref  ArrayList aList)
        {
            string strRetVal = "";

            foreach (byte val in aList)
            {
                strRetVal += (char) val;
            }
            return strRetVal;
        }

        /// <summary>
        /// Normalises a command line. "  Set\tPower \r\n 5 " with lowercasing becomes "set power
        /// 5": tab, CR and LF turn into spaces, both ends are trimmed, and the four spaces before 5
        /// collapse into one.
        /// </summary>
        public static string TrimAll(string aCommandString, bool aDoLowerCase)
        {
            if (aDoLowerCase == true)
            {
                aCommandString = aCommandString.ToLower();
            }
            aCommandString = aCommandString.Replace("\t", " ");
            aCommandString = aCommandString.Replace("\r", " ");

            aCommandString = aCommandString.Replace("\n", " ");
            aCommandString = aCommandString.Trim();
            aCommandString = aCommandString.TrimEnd();
            aCommandString = aCommandString.TrimStart();
            // Repeated until no double space is left, so a run of any length becomes one space.
            while (aCommandString.IndexOf("  ") != -1)
            {
                aCommandString = aCommandString.Replace("  ", " ");
            }
            return aCommandString;
        }

        /// <summary>
        /// Appends each char as a byte, keeping only its low 8 bits. With aClearArrayList false,
        /// the bytes go after whatever the list already holds.
        /// </summary>
        public static void StoreStringToArrayListAsByte(string aInputString, ref ArrayList aArrayList, bool aClearArrayList)
        {
            if (aClearArrayList)
            {
                aArrayList.Clear();
            }

            foreach (char ch in aInputString)
            {
                aArrayList.Add((byte) ch);
            }
        }

        /// <summary>
        /// Reads up to aLength bytes starting at aOffsetInFile into a new array. A read past the
        /// end of the file is shortened: a 100-byte file with offset 90 and length 20 gives 10
        /// bytes. Exceptions such as a missing file are logged, and the method returns ERROR.
        /// </summary>
        public static ERROR_CODE GetChunkFromFile(string aFileName, int aOffsetInFile, int aLength, ref byte[] aResult)
        {
            ERROR_CODE nRetVal = ERROR_CODE.ERROR;

            try
            {
                using (FileStream fs = File.OpenRead(aFileName))
                {
                    BinaryReader br = new BinaryReader(fs);
                    FileInfo fi = new FileInfo(aFileName);
                    // An offset beyond the end returns ERROR and leaves aResult as it was. An
                    // offset equal to the file length passes, gives an empty array and returns OK.
                    if (aOffsetInFile > fi.Length)
                    {
                        return ERROR_CODE.ERROR;
                    }

                    if (aOffsetInFile + aLength > fi.Length)
                    {
                        aLength = (int)fi.Length - aOffsetInFile;
                    }
                    // aResult is replaced only after both checks pass, with an array sized to the
                    // clamped length.
                    aResult = new byte[aLength];
                    fs.Seek(aOffsetInFile, SeekOrigin.Begin);
                    br.Read(aResult, 0, aLength);
                    br.Close();
                    fs.Close();
                    nRetVal = ERROR_CODE.OK;
                }

            }
            catch (Exception ex)
            {
                Util.LogException(ref ex);
            }

            return nRetVal;
        }

        /// <summary>
        /// Four passes each build a "name=value," string from an in-memory module list and give it
        /// to LoadFromRegistry as the default. Each pass then parses the returned string back into
        /// the same list: embedded enabled flags, embedded colors, host colors, then host enabled
        /// flags. Each pass has its own try block, so a bad stored value only cuts short that pass.
        /// </summary>
        public static void CommonCode_Constructor()
        {
           
            // The module lists must be filled first, because the defaults below are built from
            // their current entries.
            InitEmbeddedModuleList();
            InitHostModuleList();
            
            string strColorRegistry = "";
            string strViewRegistry = "";

            string strViewRegistryDefault = "";
            foreach (ModuleNameWithColorViewEnabled mc in mEmbeddedModuleName)
            {
                // A bool prints as "True" or "False", so the default looks like "A=True,B=False,".
                // Boolean.Parse reads this form back.
                strViewRegistryDefault += mc.mModuleName + "=" + mc.mEnabled + ",";
            }

            strViewRegistry = Util.LoadFromRegistry("EMBEDDED_MODULES_ENABLED", strViewRegistryDefault);

            String[] Modules;
            int counter = 0; ;
            try
            {
                // The trailing comma leaves an empty last element, which the empty check skips.
                Modules = strViewRegistry.Split(',');
                counter = 0;
                foreach (String s in Modules)
                {
                    if (s == "")
                        continue;

                    // Entries are applied by position, not matched by name, and each one also
                    // overwrites the module name at that index. A stored list longer than the
                    // module list throws at the first extra index. That exception is caught, and
                    // the entries applied before it stay.
                    String[] viewItem = s.Split('=');
                    ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[counter]).mModuleName = viewItem[0];
                    ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[counter]).mEnabled = Boolean.Parse(viewItem[1]);
                    counter++;
                }
            }
            catch (Exception ex)
            {
                LogException(ref ex);
            }

            strColorRegistry = "";
            foreach (ModuleNameWithColorViewEnabled mc in mEmbeddedModuleName)
            {
                // Colors are stored as the signed decimal of ToArgb, so opaque red is "-65536".
                // Int32.Parse reads the minus sign back.
                strColorRegistry += mc.mModuleName + "=" + mc.mModuleColor.ToArgb().ToString() + ",";
            }

            strColorRegistry = LoadFromRegistry("EMBEDDED_MODULES_COLOR", strColorRegistry);

            try
            {
                Modules = strColorRegistry.Split(',');
                counter = 0; ;
                foreach (String s in Modules)
                {
                    if (s == "")
                        continue;

                    String[] viewItem = s.Split('=');
                    ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[counter]).mModuleName = viewItem[0];
                    ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[counter]).mModuleColor = Color.FromArgb(Int32.Parse(viewItem[1]));
                    counter++;
                }
            }
            catch (Exception ex)
            {
                LogException(ref ex);
            }

            strColorRegistry = "";
            foreach (ModuleNameWithColorViewEnabled mc in mHostModuleName)
            {
                // Repeats the embedded color pass for the host module list, under its own registry
                // value name.
                strColorRegistry += mc.mModuleName + "=" + mc.mModuleColor.ToArgb().ToString() + ",";
            }

            strColorRegistry = LoadFromRegistry("HOST_MODULES_COLOR", strColorRegistry);

            try
            {
                Modules = strColorRegistry.Split(',');
                counter = 0; 
                foreach (String s in Modules)
                {
                    if (s == "")
                        continue;

                    String[] viewItem = s.Split('=');
                    ((ModuleNameWithColorViewEnabled)mHostModuleName[counter]).mModuleName = viewItem[0];
                    ((ModuleNameWithColorViewEnabled)mHostModuleName[counter]).mModuleColor = Color.FromArgb(Int32.Parse(viewItem[1]));
                    counter++;
                }
            }
            catch (Exception ex)
            {
                LogException(ref ex);
            }


            // The last pass repeats the enabled-flag parsing for the host modules.
            strViewRegistry = "";
            foreach (ModuleNameWithColorViewEnabled mc in mHostModuleName)
            {
                strViewRegistry += mc.mModuleName + "=" + mc.mEnabled + ",";
            }

            strViewRegistry = LoadFromRegistry("HOST_MODULES_ENABLED", strViewRegistry);

            try
            {
                Modules = strViewRegistry.Split(',');
                counter = 0; ;
                foreach (String s in Modules)
                {
                    if (s == "")
                        continue;

                    String[] viewItem = s.Split('=');
                    ((ModuleNameWithColorViewEnabled)mHostModuleName[counter]).mModuleName = viewItem[0];
                    ((ModuleNameWithColorViewEnabled)mHostModuleName[counter]).mEnabled = Boolean.Parse(viewItem[1]);
                    counter++;
                }
            }
            catch (Exception ex)
            {
                LogException(ref ex);
            }

        }

        /// <summary>
        /// The names are kept in static fields. The key
        /// HKCU\Software\&lt;company&gt;\&lt;product&gt; is created if OpenSubKey finds none, and
        /// then closed, so this call only ensures that the key exists.
        /// </summary>
        public static void InitAll(string aCompanyName, string aProductName)
        {
            mComanyName = aCompanyName;
            mProductName = aProductName;
            mRegistryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\" + mComanyName + @"\" + mProductName);
            if (mRegistryKey == null)
            {
                mRegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\" + mComanyName + @"\" + mProductName);
            }
            mRegistryKey.Close();
 
        }

        /// <summary>
        /// Splits stream text on a delimiter. Each piece followed by a delimiter goes into
        /// aResultList, and the text after the last delimiter is returned in aLeftOver. "a;b;c"
        /// gives ["a","b"] with leftover "c". "a;b;" gives ["a","b"] with leftover "". "a;;b" keeps
        /// the empty middle piece. Empty input gives no items and an empty leftover.
        /// </summary>
        public static void ChoppString(string aInputString, string aDelimiter, ref ArrayList aResultList, ref string aLeftOver)
        {
            aResultList.Clear();
            aLeftOver = "";
            string[] strItems = aInputString.Split(new string[] { aDelimiter }, StringSplitOptions.None);
            int nCount = strItems.Length;

            // Both branches end up setting aLeftOver to the last piece, whether or not it is
            // empty.
            if (strItems[nCount - 1] == "")
            {
                aLeftOver = "";
            }
            else
            {
                aLeftOver = strItems[nCount - 1];
            }
            // Drops the last piece, so only pieces that were closed by a delimiter are returned.
            nCount--;

            for (int i = 0; i < nCount; i++)
            {
                aResultList.Add(strItems[i]);
            }

        }

        /// <summary>
        /// Above 1000 items, the oldest 800 entries, at the top of the list, are removed.
        /// </summary>
        private void ScrollToBottomOfListBox(ListBox lstResults)
        {

            try
            {
                // Selecting the last item scrolls it into view. On an empty list the index is -1,
                // which clears the selection.
                lstResults.SelectedIndex = lstResults.Items.Count - 1;
                if (lstResults.Items.Count > 1000)
                {
                    // Removes from the top one item at a time, so 1001 items shrink to 201.
                    for (int nCount = 1; nCount <= 800; nCount++)
                    {
                        lstResults.Items.RemoveAt(0);
                    }
                }

            }
            catch (Exception ex)
            {
                LogException(ref ex);
            }
        }

        /// <summary>
        /// Returns the folder of the running executable, not the current working directory.
        /// </summary>
        public static string GetApplictionDirectory()
        {
            string strDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            return strDirectory;
        }

        /// <summary>
        /// Picks the unit with strict greater-than tests. 2400000 gives "2.4 MHz", but exactly
        /// 1000000 falls through to "1000 KHz". The number is formatted with the current culture,
        /// so the decimal separator can differ.
        /// </summary>
        public static string GetClockFrequencyInHz(double aClock)
        {
            string strRetVal = "";
            if (aClock > 1000000000)
            {
                aClock /= 1000000000;
                strRetVal = aClock.ToString() + " GHz";
                return strRetVal;
            }
            if (aClock > 1000000)
            {
                aClock /= 1000000;
                strRetVal = aClock.ToString() + " MHz";
                return strRetVal;
            }
            if (aClock > 1000)
            {
                aClock /= 1000;
                strRetVal = aClock.ToString() + " KHz";
                return strRetVal;
            }
            strRetVal = aClock.ToString() + " Hz";
            return strRetVal;
        }

        /// <summary>
        /// Works like GetInDispatcherFormat, but the opcode is supplied by the caller. The payload
        /// is a 16-byte inner header, made of four little-endian 32-bit words (opcode, buffer
        /// length, direction, token), followed by the buffer bytes.
        /// </summary>
        public static void GetInDispatcherFormatForTensilica(uint aOpCode, ref byte[] aBuffer, ref ArrayList aResultList)
        {
            uint uOpCode = aOpCode;
            uint uMember2 = (uint)aBuffer.Length;
            uint uMember3 = 0; // fromDevice = 0, toDevice = 1
            uint uMember4 = 1; // token

            // aResultList is cleared first, so the list only ever holds the frame built by this
            // call.
            aResultList.Clear();
            ArrayList arrNotCheckSummed = new ArrayList();

            arrNotCheckSummed.Add((byte)(uOpCode & 0xFF));
            arrNotCheckSummed.Add((byte)((uOpCode >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uOpCode >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uOpCode >> 24) & 0xFF));

            arrNotCheckSummed.Add((byte)(uMember2 & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember2 >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember2 >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember2 >> 24) & 0xFF));

            arrNotCheckSummed.Add((byte)(uMember3 & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember3 >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember3 >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember3 >> 24) & 0xFF));

            arrNotCheckSummed.Add((byte)(uMember4 & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember4 >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember4 >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember4 >> 24) & 0xFF));

            foreach (byte bTmp in aBuffer)
            {
                arrNotCheckSummed.Add(bTmp);
            }

            // Both constants are sent unchanged as the two big-endian 32-bit words after the 0x55
            // start byte.
            uint iLenghOfPacketHeader = 5;
            uint iLenghOfPayend = 5;

            {
                // Header

                ArrayList arrNotCheckSummedHeader = new ArrayList();
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader >> 24) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader >> 16) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader >> 8) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader) & 0xFF));

                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend >> 24) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend >> 16) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend >> 8) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend) & 0xFF));

                // The checksum starts from the value of the 0x55 start byte and adds every byte
                // sent after it, up to the end of the payload.
                int iChkSum = 0x55;
                aResultList.Add((byte)0x55);


                foreach (byte bTmp in arrNotCheckSummedHeader)
                {
                    iChkSum += bTmp;
                    aResultList.Add(bTmp);
                }

                // payload
                int iSizeOfArrNotCheckSummedPayload = arrNotCheckSummed.Count;

                byte bTmpPayloadSize = 0;

                // The payload length, 16 plus the buffer length, is sent big-endian, unlike the
                // little-endian inner header words.
                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload >> 24) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload >> 16) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload >> 8) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                // Inner header and buffer bytes are added to the checksum in the same order as
                // they are sent.
                foreach (byte bTmp in arrNotCheckSummed)
                {
                    iChkSum += bTmp;
                    aResultList.Add(bTmp);
                }

                // Tail

                UInt16 iTmpChkSum = (UInt16)(0x0000FFFF & iChkSum);
                // Only the low 16 bits of the sum are kept, and they are sent high byte first to
                // end the frame. An empty buffer gives a 31-byte frame: 1 + 8 + 4 + 16 + 2.
                byte bTmp2 = 0;
                bTmp2 = (byte)((iTmpChkSum >> 8) & 0xFF);
                aResultList.Add(bTmp2);

                bTmp2 = (byte)((iTmpChkSum) & 0xFF);
                aResultList.Add(bTmp2);
            }

        }

        /// <summary>
        /// Sends nothing if the port is closed. Each list element must be a boxed byte. Write
        /// errors are logged, not thrown, so the caller gets no sign of failure.
        /// </summary>
        public static void Tx2CommPort(SerialPort aCommPort, ref ArrayList aList)
        {
            if (!aCommPort.IsOpen)
            {
                return;
            }
            byte[] byTxData = new byte[aList.Count];
            int i = 0;
            foreach (byte bTmp in aList)
            {
                byTxData[i++] = bTmp;
            }

            try
            {
                aCommPort.Write(byTxData, 0, byTxData.Length);
            }
            catch (Exception ex)
            {
                LogException(ref ex);
            }
        }

        //=================================================================
        //TX RX CODE FOR  USB NVMC MODULE
        //=================================================================
        public static void UsbSpi_DecodePacket(ref ArrayList aResultList, ref UInt16 aCommandCode, ref byte[] aData)
        {

            // The command code comes from the first packet, so an empty list throws. Payloads are
            // joined in list order, not sorted by packet number.
            UsbSpi_PacketInfo aPacketInfo = (UsbSpi_PacketInfo)aResultList[0];
            aCommandCode = aPacketInfo.mCommandCode;

            int nLength = 0;
            foreach (UsbSpi_PacketInfo p in aResultList)
            {
                 // Sums mPayLoadLength, not the payload array length. For packets built as
                 // UsbSpi_CreatePacket does, the CRC and "<EOF>" bytes after the data are
                 // therefore left out.
                 nLength += p.mPayLoadLength;
            }
            aData = new byte[nLength];
            int nRunningOffset = 0;
            foreach (UsbSpi_PacketInfo p in aResultList)
            {
                byte[] payLoad = p.mPayLoad;
                // Each payload lands right after the one before it, tracked by nRunningOffset.
                CopyByteArrayToByteArray(ref payLoad, 0, ref aData, nRunningOffset, p.mPayLoadLength);
                nRunningOffset += p.mPayLoadLength;
              
            }
        }

        /// <summary>
        /// Splits aLength bytes from aData into packets of up to 56 payload bytes. Only the last
        /// packet carries the overhead: a 4-byte CRC32 of the whole range, then the 5 characters
        /// "&lt;EOF&gt;".
        /// </summary>
        public static void UsbSpi_CreatePacket(UInt16 aCommandCode,ref byte[] aData,int aOffset,int aLength, ref ArrayList aResultList)
        {
            // Clears the list first, so it holds only the packets built by this call.
            aResultList.Clear();
            UInt16 usPayloadSize = 56;
            int nLengthOfHeader = 4;
            int nLengthOfTail = 5;
            int nLengthOfDataOverhead = nLengthOfHeader + nLengthOfTail;
             // The CRC covers exactly aLength bytes from aOffset, computed before any packet is
             // built.
             uint crc32CheckSum = GenerateCRC32(ref aData, aOffset, aLength);
            UInt16 usTotalPacket = 0;
            // Stays 0, so packet numbers run from 1 to usTotalPacket.
            UInt16 usPacketOffset = 0;
            UInt16 usCommandCode = aCommandCode;

            // The count of packets makes room for the 9 overhead bytes. 100 data bytes give
            // (100+9+55)/56 = 2 packets: 56 bytes, then 44 + 9. Exactly 56 data bytes give 2
            // packets, and the last one holds 0 data bytes plus the overhead. So do 50 data
            // bytes: 50, then 0 + 9.
            usTotalPacket = (UInt16)((aLength + nLengthOfDataOverhead + usPayloadSize - 1) / usPayloadSize);

            for (int nCount = 0; nCount < usTotalPacket; nCount++)
            {
                UsbSpi_PacketInfo obj = new UsbSpi_PacketInfo();
                obj.mCommandCode = usCommandCode; 
                obj.mPacketNo = (UInt16)(usPacketOffset + nCount + 1);
                if (nCount == (usTotalPacket - 1))
                {
                    // When the overhead forces an extra packet, data can already be used up. For
                    // 50 bytes, 50 - 56 = -6, which Math.Max clamps to 0. Zero-length input gives
                    // one packet that holds only the 9 overhead bytes.
                    obj.mPayLoadLength = (UInt16)Math.Max(0, aLength - (nCount *usPayloadSize));
                    obj.mPayLoad = new byte[obj.mPayLoadLength + nLengthOfDataOverhead];
                    // Data is read from aOffset + nCount * 56, the same range the CRC above covers.
                    CopyByteArrayToByteArray(ref aData, aOffset + nCount * usPayloadSize, ref obj.mPayLoad, 0, obj.mPayLoadLength); 
                    // The 4 CRC bytes follow the data directly, and mPayLoadLength still counts
                    // only the data.
                    StoreUInt32ToByteArray(crc32CheckSum, ref obj.mPayLoad,  obj.mPayLoadLength);
                    // "<EOF>" starts 4 bytes after the data, right behind the CRC.
                    CopyStringToByteArray("<EOF>", ref obj.mPayLoad, obj.mPayLoadLength + nLengthOfHeader);
                   
                }
                else
                {
                    // Every packet before the last one is full, because the count above reserves
                    // the overhead for the last packet.
                    obj.mPayLoadLength = (UInt16)Math.Min(usPayloadSize, aLength - (nCount * usPayloadSize));
                    obj.mPayLoad = new byte[obj.mPayLoadLength];
                    CopyByteArrayToByteArray(ref aData, aOffset + nCount * usPayloadSize, ref obj.mPayLoad, 0, obj.mPayLoadLength);
                }
                // Every packet carries the same total, so a receiver can tell when it has them
                // all.
                obj.mTotalNoOfPacket = usTotalPacket;
                aResultList.Add(obj);
            }
        }

        /// <summary>
        /// Serialises each packet as four 16-bit fields: command, total count, packet number and
        /// data length. The whole mPayLoad array follows them. The length field counts data only,
        /// while the last packet's bytes also include the 9 trailer bytes. For 100 data bytes, the
        /// last array is 8 + 44 + 9 = 61 bytes long, and its length field says 44.
        /// </summary>
        public static void ConvertUsbSpiPacketInfoList2ByteArrayList(ref ArrayList aPacketInfoList, ref ArrayList aByteArrayList)
        {
            aByteArrayList.Clear();

            foreach (UsbSpi_PacketInfo aPacketInfo in aPacketInfoList)
            {
                int nLength = 8 + aPacketInfo.mPayLoad.Length;

                byte[] tmpArray = new byte[nLength];

                int tmpIndex = 0;

                //command
                StoreUInt16ToByteArray(aPacketInfo.mCommandCode, ref tmpArray, tmpIndex);
                tmpIndex += 2;

                //packet count
                StoreUInt16ToByteArray(aPacketInfo.mTotalNoOfPacket, ref tmpArray, tmpIndex);
                tmpIndex += 2;

                //packet number
                StoreUInt16ToByteArray(aPacketInfo.mPacketNo, ref tmpArray, tmpIndex);
                tmpIndex += 2;

                //packet length
                StoreUInt16ToByteArray(aPacketInfo.mPayLoadLength, ref tmpArray, tmpIndex);
                tmpIndex += 2;

                //packet payload
                Util.CopyByteArrayToByteArray(aPacketInfo.mPayLoad, 0, ref tmpArray, tmpIndex, aPacketInfo.mPayLoad.Length);

                aByteArrayList.Add(tmpArray);
            }
        }

        /// <summary>
        /// Cuts the buffer into chunks of up to 252 bytes, and each chunk gets one GenerateCheckSum
        /// byte appended. 600 bytes give (600+251)/252 = 3 chunks of 252, 252 and 96 data bytes, so
        /// the arrays hold 253, 253 and 97 bytes. aLength 0 gives no chunks, and aLength must not
        /// exceed the buffer length.
        /// </summary>
        public static void GeneratePacketizedTxBuffer(ref byte[] aBuffer, int aLength, ref ArrayList aResultList)
        {
            aResultList.Clear();
            int nLength = aLength;
            int nNumberOfChunk = (aLength + 251) / 252;

            int nRunningOffset = 0;

            for (int i = 0; i < nNumberOfChunk; i++)
            {
                int payloadSize = (nLength >= 252) ? 252 : nLength;
                int chunkSize = payloadSize + 1;

                byte[] tmpArray = new byte[chunkSize];

                for (int j = 0; j < payloadSize; j++)
                {
                    tmpArray[j] = aBuffer[nRunningOffset];
                    nRunningOffset++;
                }

                nLength -= payloadSize;
                // The checksum covers only the payload bytes, and it is written into the last
                // slot.
                tmpArray[chunkSize - 1] = Util.GenerateCheckSum(ref tmpArray, payloadSize);

                aResultList.Add(tmpArray);
            }
        }

        /// <summary>
        /// Keeps only the low byte of each char, frames the bytes with the fixed opcode through
        /// GetInDispatcherFormat, and sends them. No status is returned.
        /// </summary>
        public static void TxCommand(SerialPort aCommPort, string aCommand)
        {
            string strTxString = aCommand;

            byte[] byTxData = new byte[strTxString.Length];
            int j = 0;
            foreach (char s1 in strTxString)
            {
                byTxData[j] = (byte)s1;
                j++;
            }

            ArrayList aListTxCmd = new System.Collections.ArrayList();
            GetInDispatcherFormat(ref byTxData, ref aListTxCmd);
            Tx2CommPort(aCommPort, ref aListTxCmd);
        }

        //=================================================================
        //TX COMMAND IN NEW FORMAT
        //=================================================================
        public static void TxCommandForNxp(SerialPort aCommPort, uint aOpCode, string aCommand)
        {
            // Turns the string into bytes one char at a time, keeping each low byte, and uses the
            // byte-array overload.
            string strTxString = aCommand;
            byte[] byTxData = new byte[strTxString.Length];
            int j = 0;
            foreach (char s1 in strTxString)
            {
                byTxData[j] = (byte)s1;
                j++;
            }

            TxCommandForNxp(aCommPort, aOpCode, ref byTxData);
        }

        /// <summary>
        /// Frames with GetInDispatcherFormatForNxp and sends. The sent bytes are then echoed to the
        /// console as decimal numbers with no separator, so bytes 85 and 0 print as "850".
        /// </summary>
        public static void TxCommandForNxp(SerialPort aCommPort, uint aOpCode, ref byte[] aCommand)
        {
            ArrayList aListTxCmd = new System.Collections.ArrayList();
            GetInDispatcherFormatForNxp(aOpCode, ref aCommand, ref aListTxCmd);
            Tx2CommPort(aCommPort, ref aListTxCmd);
            foreach(byte b in aListTxCmd)
            {
                Console.Write((int)b);
            }
            Console.WriteLine("");
         }

        /// <summary>
        /// Runs when a string reply arrives. It stores the reply before setting the event, so the
        /// released waiter reads the new value.
        /// </summary>
        public static void TxRxCommandResponseForNxpCallBackFunc(ref string aRxedData)
        {
            CommandResponseForNxp = aRxedData;
            AutoResetEventTxRxCommandForNxp.Set();
        }

        /// <summary>
        /// Byte-reply counterpart. It shares the event with the string callback.
        /// </summary>
        public static void TxRxCommandResponseForNxpCallBackFunc(ref byte[] aRxedData)
        {
            CommandResponseForNxp1KBuffer = aRxedData;
            AutoResetEventTxRxCommandForNxp.Set();
        }

        /// <summary>
        /// Clears the reply, resets the event, installs the callback, sends, and waits up to 3000
        /// ms. The WaitOne result is ignored, and success is judged only by the reply field. An
        /// empty reply string is therefore treated the same as a timeout.
        /// </summary>
        public static ERROR_CODE TxRxCommandForNxp(SerialPort aCommPort, uint aOpCode, string aTxCommand, ref string aRxResponse)
        {
            CommandResponseForNxp = "";
            // The one event is reset for each call and the response field is shared, so only one
            // request may be in flight at a time.
            AutoResetEventTxRxCommandForNxp.Reset();
            TxRxCommandResponseForNxp = TxRxCommandResponseForNxpCallBackFunc;

            TxCommandForNxp(aCommPort, aOpCode, aTxCommand);
            AutoResetEventTxRxCommandForNxp.WaitOne(3000, true);
            if (CommandResponseForNxp == "")
            {
                return ERROR_CODE.ERROR;
            }

            aRxResponse = CommandResponseForNxp;
            return ERROR_CODE.OK;
        }

        /// <summary>
        /// Byte variant of the call above. It uses the byte delegate but the same event. Both the
        /// sent command and the reply go to Log2File with mLogToFile, and the reply is logged even
        /// when it is null after a timeout.
        /// </summary>
        public static ERROR_CODE TxRxCommandForNxp(SerialPort aCommPort, uint aOpCode, ref byte [] aTxCommand , ref byte[] aRxResponse)
        {
            CommandResponseForNxp1KBuffer = null;
            AutoResetEventTxRxCommandForNxp.Reset();
            TxRxCommandResponseForNxpByte = TxRxCommandResponseForNxpCallBackFunc;

            Log2File(ref aTxCommand, mLogToFile);
            TxCommandForNxp(aCommPort, aOpCode, ref aTxCommand);
            AutoResetEventTxRxCommandForNxp.WaitOne(3000, true);
            Log2File(ref CommandResponseForNxp1KBuffer,mLogToFile);
            // null means no byte reply arrived within 3 seconds, because the field was cleared at
            // the start.
            if (CommandResponseForNxp1KBuffer == null)
            {
                return ERROR_CODE.ERROR;
            }

            aRxResponse = CommandResponseForNxp1KBuffer;
            return ERROR_CODE.OK;
        }

        //COMMAND IN NEW FORMAT FOR TENSILICA
        public static void TxCommandForTensilica(SerialPort aCommPort, uint aOpCode, string aCommand)
        {
            // Converts the string to bytes by keeping the low byte of each char, then uses the
            // byte-array overload.
            string strTxString = aCommand;

            byte[] byTxData = new byte[strTxString.Length];
            int j = 0;
            foreach (char s1 in strTxString)
            {
                byTxData[j] = (byte)s1;
                j++;
            }

            TxCommandForTensilica(aCommPort, aOpCode, ref byTxData);
        }

        /// <summary>
        /// Frames the bytes with GetInDispatcherFormatForTensilica using the given opcode and sends
        /// them, with no console echo.
        /// </summary>
        public static void TxCommandForTensilica(SerialPort aCommPort, uint aOpCode, ref byte[] aCommand)
        {
            ArrayList aListTxCmd = new System.Collections.ArrayList();
            GetInDispatcherFormatForTensilica(aOpCode, ref aCommand, ref aListTxCmd);
            Tx2CommPort(aCommPort, ref aListTxCmd);
        }

        /// <summary>
        /// Stores the string reply, then releases the Tensilica waiter. The Tensilica calls use
        /// their own event, separate from the NXP one.
        /// </summary>
        public static void TxRxCommandResponseForTensilicaCallBackFunc(ref string aRxedData)
        {
            CommandResponseForTensilica = aRxedData;
            AutoResetEventTxRxCommandForTensilica.Set();
        }

        /// <summary>
        /// Byte-reply counterpart. It shares the Tensilica event with the string callback.
        /// </summary>
        public static void TxRxCommandResponseForTensilicaCallBackFunc(ref byte[] aRxedData)
        {
            CommandResponseForTensilica1KBuffer = aRxedData;
            AutoResetEventTxRxCommandForTensilica.Set();
        }

        /// <summary>
        /// Same sequence as the NXP string call: clear, reset, install the callback, send, and wait
        /// up to 3000 ms. An empty reply counts as failure.
        /// </summary>
        public static ERROR_CODE TxRxCommandForTensilica(SerialPort aCommPort, uint aOpCode, string aTxCommand, ref string aRxResponse)
        {
            CommandResponseForTensilica = "";
            AutoResetEventTxRxCommandForTensilica.Reset();
            TxRxCommandResponseForTensilica = TxRxCommandResponseForTensilicaCallBackFunc;

            TxCommandForTensilica(aCommPort, aOpCode, aTxCommand);
            AutoResetEventTxRxCommandForTensilica.WaitOne(3000, true);
            if (CommandResponseForTensilica == "")
            {
                return ERROR_CODE.ERROR;
            }

            aRxResponse = CommandResponseForTensilica;
            return ERROR_CODE.OK;
        }

        public static ERROR_CODE TxRxCommandForTensilica(SerialPort aCommPort, uint aOpCode, ref byte [] aTxCommand, ref byte[] aRxResponse)
        {
            // The byte buffer is cleared first, so a null buffer after the wait means no reply
            // came in time.
            CommandResponseForTensilica1KBuffer = null;
            AutoResetEventTxRxCommandForTensilica.Reset();
            TxRxCommandResponseForTensilicaByte = TxRxCommandResponseForTensilicaCallBackFunc;

            TxCommandForTensilica(aCommPort, aOpCode, ref aTxCommand);
            AutoResetEventTxRxCommandForTensilica.WaitOne(3000, true);
            if (CommandResponseForTensilica1KBuffer == null)
            {
                return ERROR_CODE.ERROR;
            }

            aRxResponse = CommandResponseForTensilica1KBuffer;
            return ERROR_CODE.OK;
        }
      
        /// <summary>
        /// Builds the same frame as the Tensilica variant with the fixed opcode 0x10010. For an
        /// empty buffer the checksum sum is 85 + 5 + 5 + 16 + 16 + 1 + 1 = 129, so the frame ends
        /// with the bytes 0x00 and 0x81.
        /// </summary>
        public static void GetInDispatcherFormat(ref byte[] aBuffer, ref ArrayList aResultList)
        {
            uint uOpCode = 0x10010;
            uint uMember2 = (uint)aBuffer.Length;
            uint uMember3 = 0; // fromDevice = 0, toDevice = 1
            uint uMember4 = 1; // token   

            aResultList.Clear();
            ArrayList arrNotCheckSummed = new ArrayList();

            arrNotCheckSummed.Add((byte)(uOpCode & 0xFF));
            arrNotCheckSummed.Add((byte)((uOpCode >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uOpCode >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uOpCode >> 24) & 0xFF));

            arrNotCheckSummed.Add((byte)(uMember2 & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember2 >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember2 >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember2 >> 24) & 0xFF));

            arrNotCheckSummed.Add((byte)(uMember3 & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember3 >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember3 >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember3 >> 24) & 0xFF));

            arrNotCheckSummed.Add((byte)(uMember4 & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember4 >> 8) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember4 >> 16) & 0xFF));
            arrNotCheckSummed.Add((byte)((uMember4 >> 24) & 0xFF));

            foreach (byte bTmp in aBuffer)
            {
                arrNotCheckSummed.Add(bTmp);
            }

            uint iLenghOfPacketHeader = 5;
            uint iLenghOfPayend = 5;

            {
                // Header

                ArrayList arrNotCheckSummedHeader = new ArrayList();
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader >> 24) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader >> 16) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader >> 8) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPacketHeader) & 0xFF));

                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend >> 24) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend >> 16) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend >> 8) & 0xFF));
                arrNotCheckSummedHeader.Add((byte)((iLenghOfPayend) & 0xFF));

                // The seed 0x55 equals the start byte added below, so that byte is counted in the
                // checksum.
                int iChkSum = 0x55;
                aResultList.Add((byte)0x55);


                foreach (byte bTmp in arrNotCheckSummedHeader)
                {
                    iChkSum += bTmp;
                    aResultList.Add(bTmp);
                }

                // payload
                int iSizeOfArrNotCheckSummedPayload = arrNotCheckSummed.Count;

                byte bTmpPayloadSize = 0;

                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload >> 24) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload >> 16) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload >> 8) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                bTmpPayloadSize = (byte)((iSizeOfArrNotCheckSummedPayload) & 0xFF);
                iChkSum += bTmpPayloadSize;
                aResultList.Add(bTmpPayloadSize);

                // Payload bytes go into the sum before the two tail bytes are derived.
                foreach (byte bTmp in arrNotCheckSummed)
                {
                    iChkSum += bTmp;
                    aResultList.Add(bTmp);
                }

                // Tail

                UInt16 iTmpChkSum = (UInt16)(0x0000FFFF & iChkSum);
                byte bTmp2 = 0;
                // High byte first, then the low byte.
                bTmp2 = (byte)((iTmpChkSum >> 8) & 0xFF);
                aResultList.Add(bTmp2);

                bTmp2 = (byte)((iTmpChkSum) & 0xFF);
                aResultList.Add(bTmp2);
            }
        }
    }
}
