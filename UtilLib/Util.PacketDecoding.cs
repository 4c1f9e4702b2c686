/*
 * Part of the static Util helper. It sends USB interrupt transfers through a shared device object,
 * reads the local host's addresses, loads message tables from two ini files, and turns received
 * embedded debug packets into text lines and grid rows. Received data goes through
 * CheckAndProcessCmdRxedEmbedded, which uses ProcessCmdRxedEmbedded to split the raw input into
 * PacketInfo items and then calls DecodePacketInfoForEmbeddedProcessor on each one, branching on
 * its opcode. The two printf opcodes read mSB91XXMessageIdMessageString, including its Length, so
 * that table must exist before those packets are decoded, and LoadIniFiles is what builds it here.
 * The USB members share myDeviceDetected and myWinUsbDevice across calls.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Timers;
using System.Net;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace UtilLib
{
    public partial class Util
    {
        #region USB Device Handling

        /// <summary>
        /// The device is looked up again by serial number with mUSB_GUIHandle on every call, and
        /// data is sent only when that lookup succeeds. The method returns false when no device is
        /// found, when the transfer reports failure, or when anything throws. Exceptions are logged
        /// and not rethrown. aBuffer is passed by ref straight through to SendViaInterruptTransfer.
        /// </summary>
        public static bool USB_SendViaInterruptTransfers(string aSerialNo, ref byte[] aBuffer, uint aLength)
        {
            bool lRetVal = false;

            try
            {
                // The lookup result is stored in the shared myDeviceDetected field and not in a
                // local, so other members see the outcome of the most recent lookup.
                myDeviceDetected = USB_FindSB92xxDevice(mUSB_GUIHandle, aSerialNo);
                if (myDeviceDetected)
                {
                    lRetVal = myWinUsbDevice.SendViaInterruptTransfer(ref aBuffer, aLength);
                }
            }
            catch (Exception ex)
            {
                // lRetVal is still false at this point, so an exception during lookup or transfer
                // shows up to the caller as a plain failed send.
                Util.LogException(ref ex);
            }


            return lRetVal;
        }

        /// <summary>
        /// Clears the shared detection flag and then closes the device handle. Any exception is
        /// logged and swallowed, so the caller cannot tell whether the close worked.
        /// </summary>
        public static void USB_Shutdown()
        {
            try
            {
                // The flag is cleared before the close, so it is already false even if
                // CloseDeviceHandle throws.
                myDeviceDetected = false;
                myWinUsbDevice.CloseDeviceHandle();
            }
            catch (Exception ex)
            {
                Util.LogException(ref ex);
            }

        }

        /// <summary>
        /// Unlike the send and shutdown members, this call and the pipe getters below have no try
        /// block, so exceptions from myWinUsbDevice reach the caller.
        /// </summary>
        public static bool USB_IsWindowsXpOrLater()
        {
            return myWinUsbDevice.IsWindowsXpOrLater();
        }

        /// <summary>
        /// The pipe getters only read the pipe ids held in myWinUsbDevice.myDevInfo. They return
        /// whatever is stored there and do not query the device.
        /// </summary>
        public static byte USB_GetInterruptInPipe0()
        {
            return myWinUsbDevice.myDevInfo.interruptInPipe0;
        }

        public static byte USB_GetBulkInPipe3()
        {
            return myWinUsbDevice.myDevInfo.bulkInPipe3;
        }

        public static byte USB_GetBulkInPipe2()
        {
            return myWinUsbDevice.myDevInfo.bulkInPipe2;
        }

        #endregion

        #region Network
        /// <summary>
        /// Returns the first address that DNS gives for this host's own name, as text, or "" when
        /// the address list is empty. Exceptions from the DNS calls are not caught here.
        /// </summary>
        public static string GetIP()
        {
            string strHostName = System.Net.Dns.GetHostName();
            IPHostEntry ipEntry = System.Net.Dns.GetHostByName(strHostName);
            IPAddress[] ipAddr = ipEntry.AddressList;
            string strIPAddress = "";
            // The loop returns on its first pass, so it only ever looks at the first entry of the
            // list.
            foreach (IPAddress ip in ipAddr)
            {
                strIPAddress = ip.ToString();
                return strIPAddress;
            }

            // This line is reached only when AddressList has no entries.
            return strIPAddress;


        }


        /// <summary>
        /// Stores the host's full address list in aIpAddress. If the lookup throws, the exception
        /// is logged and aIpAddress keeps whatever the caller passed in. There is no return value;
        /// a missing result is reported only as a console message.
        /// </summary>
        public static void GetLocalIpAddress(ref IPAddress[] aIpAddress)
        {
            string lHostName = "";
            try
            {
                lHostName = System.Net.Dns.GetHostName();
                IPHostEntry lIPEntry = System.Net.Dns.GetHostByName(lHostName);
                aIpAddress = lIPEntry.AddressList;
            }
            catch (Exception ex)
            {
                Util.LogException(ref ex);
            }


            // The check runs after the catch, so it covers a failed lookup, a null array from the
            // caller, and an empty list alike.
            if ((aIpAddress == null) ||
                (aIpAddress.Length < 1))
            {
                Console.WriteLine("ERROR:Unable to get local address");
            }
        }
        #endregion

        #region Load INI Files
        /// <summary>
        /// Builds two lookup tables indexed directly by message id: debug_text.ini fills
        /// mSB91XXMessageIdMessageString and debug_text_nxp.ini fills mNxpMessageIdMessageString.
        /// The first line of each file is dropped. Each remaining line is cleaned of comments and
        /// extra spaces, then trimmed. Blank lines and lines starting with ';' are skipped. The
        /// rest are accepted only in the form "&lt;id&gt; = &lt;text&gt;", so "12 = rx %d bytes"
        /// gives id 12 with message "rx %d bytes". Each file has its own try block, so a failure in
        /// the first file does not stop the second.
        /// </summary>
        public static void LoadIniFiles()
        {
            try
            {
                ArrayList myStringList = new ArrayList();
                // The file is read from the application directory; the backslash is part of the
                // appended name.
                Util.LoadTextArrayListFromFile(Util.GetApplictionDirectory() + "\\debug_text.ini", ref myStringList);

                ArrayList myResultList = new ArrayList();

                //Remove the First line which is parameters
                myStringList.RemoveAt(0);

                // If the file yielded no lines, the RemoveAt call above throws, and the table
                // field is left as it was before this call.
                ArrayList MessageIDMsgStringArrayList = new ArrayList();
                //Remove comments from the string.
                foreach (string lInfo in myStringList)
                {
                    string lstr = lInfo;
                    Util.RemoveComment(ref lstr);
                    Util.RemoveExtaWhiteSpaces(ref lstr);
                    lstr = Util.TrimAll(lstr, false);
                    // The empty check has to come before lstr[0] is read below; otherwise a line
                    // that is all comment or whitespace would throw.
                    if (lstr == "")
                    {
                        continue;
                    }

                    if (lstr[0] == ';')
                    {
                    }
                    else
                    {
                        // The separator must be exactly space, equals, space, so a line such as
                        // "5=text" is skipped. Only the first occurrence splits the line, so the
                        // message text may itself contain " = ".
                        int tPos = lstr.IndexOf(" = ");
                        if (tPos != -1)
                        {
                            string lMessageId = lstr.Substring(0, tPos);
                            string lMessageString = lstr.Substring(tPos + 3, (lstr.Length - tPos - 3));

                            // Int32.Parse throws on an id that is not a number. That abandons the
                            // rest of this file before the table is replaced, so the field keeps
                            // its earlier value.
                            MessageIdMessageString lmessage = new MessageIdMessageString(Int32.Parse(lMessageId), lMessageString);
                            MessageIDMsgStringArrayList.Add(lmessage);
                        }
                    }

                }
                //Now filter the MessageIDMsgStringArrayList.
                Int32 hiIDValue = 0;
                // The highest id sets the array size, so every id is its own index. With ids 3 and
                // 7 the array has length 8, and slots 0 to 2 and 4 to 6 stay null. An empty list
                // still gives a length-1 array whose only slot is null.
                foreach (MessageIdMessageString lmessage in MessageIDMsgStringArrayList)
                {
                    if (lmessage.id > hiIDValue)
                    {
                        hiIDValue = lmessage.id;
                    }
                }

                // The field is replaced by a new array before it is filled. A negative id, which
                // Int32.Parse accepts, throws in the loop below after this assignment, leaving the
                // new table only partly filled.
                mSB91XXMessageIdMessageString = new MessageIdMessageString[hiIDValue + 1];
                foreach (MessageIdMessageString lmessage in MessageIDMsgStringArrayList)
                {
                    // If an id appears twice, the later line in the file overwrites the earlier
                    // one.
                    mSB91XXMessageIdMessageString[lmessage.id] = lmessage;
                }
            }
            catch (Exception ex)
            {
                Util.LogException(ref ex);
            }

            // For NXP Tag
            try
            {
                // This block is the same as the one above, but reads the NXP file and writes
                // mNxpMessageIdMessageString. It runs even if the first file failed.
                ArrayList myStringList = new ArrayList();
                Util.LoadTextArrayListFromFile(Util.GetApplictionDirectory() + "\\debug_text_nxp.ini", ref myStringList);

                ArrayList myResultList = new ArrayList();

                //Remove the First line which is parameters
                myStringList.RemoveAt(0);

                ArrayList MessageIDMsgStringArrayList = new ArrayList();
                //Remove comments from the string.
                foreach (string lInfo in myStringList)
                {
                    string lstr = lInfo;
                    Util.RemoveComment(ref lstr);
                    Util.RemoveExtaWhiteSpaces(ref lstr);
                    lstr = Util.TrimAll(lstr, false);
                    if (lstr == "")
                    {
                        continue;
                    }

                    if (lstr[0] == ';')
                    {
                    }
                    else
                    {
                        int tPos = lstr.IndexOf(" = ");
                        if (tPos != -1)
                        {
                            string lMessageId = lstr.Substring(0, tPos);
                            string lMessageString = lstr.Substring(tPos + 3, (lstr.Length - tPos - 3));

                            MessageIdMessageString lmessage = new MessageIdMessageString(Int32.Parse(lMessageId), lMessageString);
                            MessageIDMsgStringArrayList.Add(lmessage);
                        }
                    }

                }
                //Now filter the MessageIDMsgStringArrayList.
                Int32 hiIDValue = 0;
                foreach (MessageIdMessageString lmessage in MessageIDMsgStringArrayList)
                {
                    if (lmessage.id > hiIDValue)
                    {
                        hiIDValue = lmessage.id;
                    }
                }

                mNxpMessageIdMessageString = new MessageIdMessageString[hiIDValue + 1];
                foreach (MessageIdMessageString lmessage in MessageIDMsgStringArrayList)
                {
                    mNxpMessageIdMessageString[lmessage.id] = lmessage;
                }
            }
            catch (Exception ex)
            {
                Util.LogException(ref ex);
            }
        }
        #endregion

        #region Check and Process Command Responses.

        /// <summary>
        /// Decodes every packet found in the received data and routes each one. A packet whose
        /// decode sets a command response goes to CommandResponseList only, and the grid rows built
        /// for it are dropped. Every other packet adds a timestamped text line to ResultList and
        /// its grid rows to aEmbeddedLogsListViewItem. All three output lists are appended to and
        /// never cleared here.
        /// </summary>
        public static void CheckAndProcessCmdRxedEmbedded(ref ArrayList RxedString, ref ArrayList ResultList, ref ArrayList CommandResponseList, ref ArrayList aEmbeddedLogsListViewItem)
        {
            ArrayList myPacketInfoList = new ArrayList();
            ProcessCmdRxedEmbedded(ref RxedString, ref myPacketInfoList);

            string lResult = "";
            string lCommandResponse = "";
            foreach (PacketInfo lInfo in myPacketInfoList)
            {
                lResult = "";
                lCommandResponse = "";

                // A fresh list is made for each packet because the decoder clears the list it is
                // given before filling it.
                ArrayList lEmbeddedLogs = new ArrayList();

                DecodePacketInfoForEmbeddedProcessor(lInfo, ref lResult, ref lCommandResponse, ref lEmbeddedLogs);

                // A COMMAND_RESP packet with an empty payload gives an empty response string, so
                // it is routed below as an ordinary result line.
                if (lCommandResponse != "")
                {
                    CommandResponseList.Add(lCommandResponse);
                }
                else
                {
                    // Each line is prefixed with the current date and time and "> ". A
                    // SEND_TEXT_V2 packet with no payload still adds a line that holds only this
                    // prefix.
                    ResultList.Add(GetDateTimeInString(true) + "> " + lResult);

                    foreach (object lObject in lEmbeddedLogs)
                    {
                        aEmbeddedLogsListViewItem.Add(lObject);
                    }
                }
            }
        }


        /// <summary>
        /// Clears all three outputs, then decodes the packet by mDebugOpcode. It always returns -1.
        /// Each branch sets aResult and builds at most one GridRowItem. The row's first nine
        /// columns are: "E", date, time, sequence number, timestamp, superframe number, debug
        /// index, module name (the same call also sets the row colour), and the decoded text. The
        /// row is added only when IsEmbeddedModuleEnabled is true for the packet's module. Only the
        /// COMMAND_RESP branch sets CommandResponse.
        /// </summary>
        public static int DecodePacketInfoForEmbeddedProcessor(PacketInfo info, ref string aResult, ref string CommandResponse, ref ArrayList aEmbeddedLogsListViewItem)
        {
            int lRetVal = -1;
            aResult = "";
            CommandResponse = "";
            aEmbeddedLogsListViewItem.Clear();
            // The printf opcode uses mDebugIndex to pick a C-style format string from the table
            // that LoadIniFiles builds. It then fills that format with the packet's parameters.
            if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_PRINTF)
            {
                // An index past the end of the table, or a gap in the table, falls back to dumping
                // the raw parameters. The Length check must come first so the array read cannot go
                // out of range.
                if ((info.mDebugIndex >= mSB91XXMessageIdMessageString.Length) ||
                    (mSB91XXMessageIdMessageString[info.mDebugIndex] == null))
                {
                    // The fallback always reads six parameters, so mParametersArray must hold at
                    // least six entries. The values are shown as bare lowercase hex: parameters 1
                    // and 255 appear as "1, ff".
                    string lRes = string.Format("{0:x}, {1:x}, {2:x}, {3:x}, {4:x}, {5:x}",
                                                info.mParametersArray[0],
                                                info.mParametersArray[1],
                                                info.mParametersArray[2],
                                                info.mParametersArray[3],
                                                info.mParametersArray[4],
                                                info.mParametersArray[5]);

                    GridRowItem lGridRowFiltered = new GridRowItem();
                    int i = 0;
                    lGridRowFiltered.mRowData[i++] = "E";
                    lGridRowFiltered.mRowData[i++] = Util.GetDateInString();
                    lGridRowFiltered.mRowData[i++] = Util.GetTimeInString(true);
                    lGridRowFiltered.mRowData[i++] = info.mSequencNo.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mTimeStamp.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mSuperFrameNo.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mDebugIndex.ToString();
                    lGridRowFiltered.mRowData[i++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);
                    lGridRowFiltered.mRowData[i++] = lRes;
                    if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                    {
                        aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                    }
                    // The text line has the form "(superframe)module index:text". For example,
                    // superframe 12 and index 7 give "(12)<module> 7:1, ff, 0, 0, 0, 0".
                    aResult = "(" + info.mSuperFrameNo.ToString() + ")" + GetEmbeddedModuleName((int)info.mModuleId) + " " + info.mDebugIndex.ToString() + ":" + lRes;
                }
                else
                {
                    // The loop below rewrites the C printf string as a .NET composite format,
                    // numbering placeholders by j. For example, "len %2d id %x" becomes "len
                    // {0:d2} id {1:x}"; with parameters 5 and 255 this prints "len 05 id ff". Up
                    // to two width digits are read, and they become the .NET precision, so d2 and
                    // x2 zero-pad to two digits and f2 gives two decimals.
                    MessageIdMessageString mm = mSB91XXMessageIdMessageString[info.mDebugIndex];

                    int j = 0;
                    string tMessage = mm.Message;
                    // A literal "%%" is set aside as a NUL first, so only a single '%' opens a
                    // placeholder, and it is put back as one '%' after the translation.
                    tMessage = tMessage.Replace("%%", "\0");//Replace all %% with a NUL.

                    int lPercentagepositionCount = 0;
                    foreach (char c in tMessage)
                    {
                        if (c == '%')
                            lPercentagepositionCount++;
                    }

                    string FormattedString = "";
                    // lHasSignBit records which placeholders were integer conversions. It is sized
                    // by the '%' count after "%%" is set aside, which is never less than the number
                    // of placeholders produced.
                    bool[] lHasSignBit = new bool[lPercentagepositionCount];
                    for (int i = 0; i < tMessage.Length; i++)
                    {
                        string tWidth = "";
                        if ((tMessage[i] == '%') && (i + 1 < tMessage.Length))
                        {
                            FormattedString = FormattedString + "{" + j.ToString() + ":";

                            // A '%' at the very end is not taken here and is copied as text.
                            // Otherwise the index is advanced past '%' and the optional width
                            // digits without a bounds check, so a conversion letter is expected
                            // after every other '%'.
                            i++;
                            if ((tMessage[i] >= '0') && (tMessage[i] <= '9'))
                            {
                                tWidth = tWidth + tMessage[i];
                                i++;
                            }
                            if ((tMessage[i] >= '0') && (tMessage[i] <= '9'))
                            {
                                tWidth = tWidth + tMessage[i];
                                i++;
                            }

                            // The letters recognised are d, i, u, x, X, c and f. For any other
                            // letter the placeholder is closed with no format, j is not advanced,
                            // and the i-- below steps back so that the letter is copied as plain
                            // text.
                            if ((tMessage[i] == 'd') || (tMessage[i] == 'i') || (tMessage[i] == 'u'))
                            {
                                i++;
                                FormattedString = FormattedString + "d" + tWidth;
                                lHasSignBit[j] = true;
                                j++;
                            }
                            else if ((tMessage[i] == 'x') || (tMessage[i] == 'X'))
                            {
                                i++;
                                FormattedString = FormattedString + "x" + tWidth;
                                j++;
                            }
                            else if (tMessage[i] == 'c')
                            {
                                i++;
                                FormattedString = FormattedString + "c" + tWidth;
                                j++;
                            }
                            else if (tMessage[i] == 'f')
                            {
                                i++;
                                FormattedString = FormattedString + "f" + tWidth;
                                j++;
                            }
                            FormattedString = FormattedString + "}";
                            // The index was left one past the conversion letter. Stepping back
                            // here cancels the loop's own i++, so scanning resumes right after the
                            // letter.
                            i--;
                        }
                        else
                        {
                            FormattedString = FormattedString + tMessage[i];
                            // A brace is doubled so String.Format prints it as text.
                            if ((tMessage[i] == '{') || (tMessage[i] == '}'))
                            {
                                FormattedString = FormattedString + tMessage[i];
                            }
                        }
                    }
                    FormattedString = FormattedString.Replace("\0", "%");

                    string lRes = "";
                    // j is the number of placeholders produced, and it decides how many parameters
                    // are passed. With j = 2, only parameters 0 and 1 are used. A count above six
                    // matches no case and leaves lRes empty.
                    switch (j)
                    {
                        case 0:
                            lRes = String.Format(FormattedString);
                            break;
                        case 1:
                            lRes = String.Format(FormattedString, info.mParametersArray[0]);
                            break;
                        case 2:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1]);
                            break;
                        case 3:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1], info.mParametersArray[2]);
                            break;

                        case 4:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1],
                                                                               info.mParametersArray[2], info.mParametersArray[3]);
                            break;

                        case 5:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1],
                                                                               info.mParametersArray[2], info.mParametersArray[3],
                                                                               info.mParametersArray[4]);
                            break;

                        case 6:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1],
                                                                               info.mParametersArray[2], info.mParametersArray[3],
                                                                               info.mParametersArray[4], info.mParametersArray[5]);
                            break;

                    }
                    // The text line has the same form as in the fallback above, with the
                    // translated message in place of the hex dump.
                    aResult = "(" + info.mSuperFrameNo.ToString() + ")" + GetEmbeddedModuleName((int)info.mModuleId) + " " + info.mDebugIndex.ToString() + ":" + lRes;
                    GridRowItem lGridRowFiltered = new GridRowItem();
                    int k = 0;
                    lGridRowFiltered.mRowData[k++] = "E";
                    lGridRowFiltered.mRowData[k++] = Util.GetDateInString();
                    lGridRowFiltered.mRowData[k++] = Util.GetTimeInString(true);
                    lGridRowFiltered.mRowData[k++] = info.mSequencNo.ToString();
                    lGridRowFiltered.mRowData[k++] = info.mTimeStamp.ToString();
                    lGridRowFiltered.mRowData[k++] = info.mSuperFrameNo.ToString();
                    lGridRowFiltered.mRowData[k++] = info.mDebugIndex.ToString();
                    lGridRowFiltered.mRowData[k++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);
                    lGridRowFiltered.mRowData[k++] = lRes;
                    if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                    {
                        aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                    }
                }
            }
            else if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_PRINTF_V2)
            {
                // The printf V2 opcode translates the format exactly as the printf branch does. It
                // differs in three ways: the row's first eight columns are filled before the
                // lookup, the text column is appended in either case, and the row is added once at
                // the end.
                GridRowItem lGridRowItem = new GridRowItem();
                int i = 0;
                lGridRowItem.mRowData[i++] = "E";
                lGridRowItem.mRowData[i++] = Util.GetDateInString();
                lGridRowItem.mRowData[i++] = Util.GetTimeInString(true);
                lGridRowItem.mRowData[i++] = info.mSequencNo.ToString();
                lGridRowItem.mRowData[i++] = info.mTimeStamp.ToString();
                lGridRowItem.mRowData[i++] = info.mSuperFrameNo.ToString();
                lGridRowItem.mRowData[i++] = info.mDebugIndex.ToString();
                lGridRowItem.mRowData[i++] = Util.GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowItem.mRowColor);

                // Here too a missing or out-of-range index falls back to the six-value hex dump,
                // and that fallback line has no sequence or timestamp prefix.
                if ((info.mDebugIndex >= mSB91XXMessageIdMessageString.Length) ||
                    (mSB91XXMessageIdMessageString[info.mDebugIndex] == null))
                {
                    string lRes = string.Format("{0:x}, {1:x}, {2:x}, {3:x}, {4:x}, {5:x}",
                                                info.mParametersArray[0],
                                                info.mParametersArray[1],
                                                info.mParametersArray[2],
                                                info.mParametersArray[3],
                                                info.mParametersArray[4],
                                                info.mParametersArray[5]);
                    lGridRowItem.mRowData[i++] = lRes;
                    aResult = "(" + info.mSuperFrameNo.ToString() + ")" + GetEmbeddedModuleName((int)info.mModuleId) + " " + info.mDebugIndex.ToString() + ":" + lRes;
                }
                else
                {
                    MessageIdMessageString mm = mSB91XXMessageIdMessageString[info.mDebugIndex];

                    int j = 0;
                    string tMessage = mm.Message;
                    tMessage = tMessage.Replace("%%", "\0");//Replace all %% with a NUL.

                    int lPercentagepositionCount = 0;
                    foreach (char c in tMessage)
                    {
                        if (c == '%')
                            lPercentagepositionCount++;
                    }

                    string FormattedString = "";
                    bool[] lHasSignBit = new bool[lPercentagepositionCount];
                    // This loop is kept the same as the one in the PRINTF branch, so a change to
                    // the printf translation has to be made in both places.
                    for (int i1 = 0; i1 < tMessage.Length; i1++)
                    {
                        string tWidth = "";
                        if ((tMessage[i1] == '%') && (i1 + 1 < tMessage.Length))
                        {
                            FormattedString = FormattedString + "{" + j.ToString() + ":";

                            i1++;
                            if ((tMessage[i1] >= '0') && (tMessage[i1] <= '9'))
                            {
                                tWidth = tWidth + tMessage[i1];
                                i1++;
                            }
                            if ((tMessage[i1] >= '0') && (tMessage[i1] <= '9'))
                            {
                                tWidth = tWidth + tMessage[i1];
                                i1++;
                            }

                            if ((tMessage[i1] == 'd') || (tMessage[i1] == 'i') || (tMessage[i1] == 'u'))
                            {
                                i1++;
                                FormattedString = FormattedString + "d" + tWidth;
                                lHasSignBit[j] = true;
                                j++;
                            }
                            else if ((tMessage[i1] == 'x') || (tMessage[i1] == 'X'))
                            {
                                i1++;
                                FormattedString = FormattedString + "x" + tWidth;
                                j++;
                            }
                            else if (tMessage[i1] == 'c')
                            {
                                i1++;
                                FormattedString = FormattedString + "c" + tWidth;
                                j++;
                            }
                            else if (tMessage[i1] == 'f')
                            {
                                i1++;
                                FormattedString = FormattedString + "f" + tWidth;
                                j++;
                            }
                            FormattedString = FormattedString + "}";
                            i1--;
                        }
                        else
                        {
                            FormattedString = FormattedString + tMessage[i1];
                            if ((tMessage[i1] == '{') || (tMessage[i1] == '}'))
                            {
                                FormattedString = FormattedString + tMessage[i1];
                            }
                        }
                    }
                    FormattedString = FormattedString.Replace("\0", "%");

                    string lRes = "";
                    switch (j)
                    {
                        case 0:
                            lRes = String.Format(FormattedString);
                            break;
                        case 1:
                            lRes = String.Format(FormattedString, info.mParametersArray[0]);
                            break;
                        case 2:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1]);
                            break;
                        case 3:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1], info.mParametersArray[2]);
                            break;

                        case 4:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1],
                                                                               info.mParametersArray[2], info.mParametersArray[3]);
                            break;

                        case 5:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1],
                                                                               info.mParametersArray[2], info.mParametersArray[3],
                                                                               info.mParametersArray[4]);
                            break;

                        case 6:
                            lRes = String.Format(FormattedString, info.mParametersArray[0], info.mParametersArray[1],
                                                                               info.mParametersArray[2], info.mParametersArray[3],
                                                                               info.mParametersArray[4], info.mParametersArray[5]);
                            break;

                    }
                    lGridRowItem.mRowData[i++] = lRes;
                    // Unlike the PRINTF branch, a translated V2 message is prefixed with the
                    // sequence number and timestamp. For example, "5 1000 (12)<module> 7:len 05".
                    aResult = info.mSequencNo.ToString() + " " + info.mTimeStamp.ToString() + " (" + info.mSuperFrameNo.ToString() + ")" + GetEmbeddedModuleName((int)info.mModuleId) + " " + info.mDebugIndex.ToString() + ":" + lRes;
                }
                if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                {
                    aEmbeddedLogsListViewItem.Add(lGridRowItem);
                }
            }
            else if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_SEND_TEXT)
            {
                // The payload is decoded as ASCII, so bytes above 127 become '?' and any NUL bytes
                // stay in the text. Unlike SEND_TEXT_V2, there is no null check on the payload
                // here.
                aResult = System.Text.Encoding.ASCII.GetString(info.mPayLoad);

                GridRowItem lGridRowFiltered = new GridRowItem();
                int i = 0;
                lGridRowFiltered.mRowData[i++] = "E";
                lGridRowFiltered.mRowData[i++] = Util.GetDateInString();
                lGridRowFiltered.mRowData[i++] = Util.GetTimeInString(true);
                lGridRowFiltered.mRowData[i++] = info.mSequencNo.ToString();
                lGridRowFiltered.mRowData[i++] = info.mTimeStamp.ToString();
                lGridRowFiltered.mRowData[i++] = info.mSuperFrameNo.ToString();
                lGridRowFiltered.mRowData[i++] = info.mDebugIndex.ToString();
                lGridRowFiltered.mRowData[i++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);
                lGridRowFiltered.mRowData[i++] = aResult;
                if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                {
                    aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                }
            }
            else if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_SEND_TEXT_V2)
            {
                // A null payload produces nothing: aResult stays empty and no row is added.
                if (info.mPayLoad != null)
                {
                    aResult = System.Text.Encoding.ASCII.GetString(info.mPayLoad);
                    // NUL bytes are stripped before the text is used in the row or in the result
                    // line.
                    aResult = aResult.Replace("\0", "");
                    GridRowItem lGridRowFiltered = new GridRowItem();
                    int i = 0;
                    lGridRowFiltered.mRowData[i++] = "E";
                    lGridRowFiltered.mRowData[i++] = Util.GetDateInString();
                    lGridRowFiltered.mRowData[i++] = Util.GetTimeInString(true);
                    lGridRowFiltered.mRowData[i++] = info.mSequencNo.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mTimeStamp.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mSuperFrameNo.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mDebugIndex.ToString();
                    lGridRowFiltered.mRowData[i++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);

                    lGridRowFiltered.mRowData[i++] = aResult;
                    if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                    {
                        aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                    }

                    // The row above was filled first, so it holds the bare text. Only aResult gets
                    // the line break and the "sequence timestamp " prefix. Sequence 5, timestamp
                    // 1000 and text "boot" give "5 1000 boot\r\n".
                    aResult += "\r\n";
                    aResult = info.mSequencNo.ToString()
                        + " "
                        + info.mTimeStamp.ToString()
                        + " " + aResult;
                }
            }
            else if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_RSVD)
            {
                // The payload array's bytes are reordered in place, so anything else holding this
                // array sees the swapped bytes afterwards.
                Util.LittleEndianToBidEndianByteBuffer(ref info.mPayLoad, 4);

                // The loop takes eight characters per word, which relies on ByteArrayToString
                // giving two characters per byte once spaces are removed. Only whole 4-byte words
                // are shown, and any leftover bytes are dropped.
                int count = info.mPayLoad.Length / 4;
                string str = Util.ByteArrayToString(ref info.mPayLoad);
                str = str.Replace(" ", "");
                Console.WriteLine(str);
                aResult = "";

                // Each word is shown as "0x" plus eight hex characters and a space. Since i grows
                // by 8 per word, i is a multiple of 32 after every fourth word, and a line break
                // is added there. Bytes 01 02 03 04 05 06 07 08, swapped to 04 03 02 01 08 07 06
                // 05, give "0x04030201 0x08070605 ".
                for (int i = 0; i < count * 8; )
                {
                    aResult = aResult + "0x" + str.Substring(i, 8) + " ";
                    i = i + 8;
                    if ((i != 0) && ((i / 32) * 32 == i))
                    {
                        aResult += "\r\n";
                    }
                }

                aResult = "<RSVD>" + aResult + "</RSVD>";

                GridRowItem lGridRowFiltered = new GridRowItem();
                int j = 0;
                lGridRowFiltered.mRowData[j++] = "E";
                lGridRowFiltered.mRowData[j++] = Util.GetDateInString();
                lGridRowFiltered.mRowData[j++] = Util.GetTimeInString(true);
                lGridRowFiltered.mRowData[j++] = info.mSequencNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mTimeStamp.ToString();
                lGridRowFiltered.mRowData[j++] = info.mSuperFrameNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mDebugIndex.ToString();
                lGridRowFiltered.mRowData[j++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);

                lGridRowFiltered.mRowData[j++] = aResult;
                if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                {
                    aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                }
            }
            else if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_CTS_SNIFFER)
            {
                // The sniffer payload is written as one unbroken hex string, printed to the
                // console, and wrapped in SNIFFER tags. It is not grouped into words like RSVD.
                string str = Util.ByteArrayToString(ref info.mPayLoad);
                str = str.Replace(" ", "");
                Console.WriteLine(str);
                aResult = "<SNIFFER>" + str + "</SNIFFER>";

                GridRowItem lGridRowFiltered = new GridRowItem();
                int j = 0;
                lGridRowFiltered.mRowData[j++] = "E";
                lGridRowFiltered.mRowData[j++] = Util.GetDateInString();
                lGridRowFiltered.mRowData[j++] = Util.GetTimeInString(true);
                lGridRowFiltered.mRowData[j++] = info.mSequencNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mTimeStamp.ToString();
                lGridRowFiltered.mRowData[j++] = info.mSuperFrameNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mDebugIndex.ToString();
                lGridRowFiltered.mRowData[j++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);

                lGridRowFiltered.mRowData[j++] = aResult;
                if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                {
                    aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                }
            }
            else if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_COMMAND_RESP)
            {
                // Setting CommandResponse makes CheckAndProcessCmdRxedEmbedded route this packet
                // to its command response list instead of the result list.
                aResult = System.Text.Encoding.ASCII.GetString(info.mPayLoad);
                CommandResponse = aResult;

                GridRowItem lGridRowFiltered = new GridRowItem();
                int j = 0;
                lGridRowFiltered.mRowData[j++] = "E";
                lGridRowFiltered.mRowData[j++] = Util.GetDateInString();
                lGridRowFiltered.mRowData[j++] = Util.GetTimeInString(true);
                lGridRowFiltered.mRowData[j++] = info.mSequencNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mTimeStamp.ToString();
                lGridRowFiltered.mRowData[j++] = info.mSuperFrameNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mDebugIndex.ToString();
                lGridRowFiltered.mRowData[j++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);

                lGridRowFiltered.mRowData[j++] = aResult;
                if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                {
                    aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                }

                // The null check skips the call when no handler is attached. The handler gets
                // aResult by ref, so it can change what this method returns in aResult.
                // CommandResponse and the grid row keep the text from before the call, since they
                // were set earlier.
                if (TxRxCommandResponseForTensilica != null)
                {
                    TxRxCommandResponseForTensilica(ref aResult);
                }
            }
            else if (info.mDebugOpcode == DEBUG_OPCODE.DEBUG_OP_FLASHLOAD_RESP)
            {
                // The payload is shown as hex text, and the raw bytes go to
                // TxRxCommandResponseForTensilicaByte when it is set. CommandResponse stays empty,
                // so the caller treats this packet as an ordinary result line.
                aResult = GetByteBufferInHexaAsciiString(ref info.mPayLoad, info.mPayLoad.Length);

                GridRowItem lGridRowFiltered = new GridRowItem();
                int j = 0;
                lGridRowFiltered.mRowData[j++] = "E";
                lGridRowFiltered.mRowData[j++] = Util.GetDateInString();
                lGridRowFiltered.mRowData[j++] = Util.GetTimeInString(true);
                lGridRowFiltered.mRowData[j++] = info.mSequencNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mTimeStamp.ToString();
                lGridRowFiltered.mRowData[j++] = info.mSuperFrameNo.ToString();
                lGridRowFiltered.mRowData[j++] = info.mDebugIndex.ToString();
                lGridRowFiltered.mRowData[j++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);

                lGridRowFiltered.mRowData[j++] = aResult;
                if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                {
                    aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                }

                if (TxRxCommandResponseForTensilicaByte != null)
                {
                    TxRxCommandResponseForTensilicaByte(ref info.mPayLoad);
                }

            }
            else
            {
                // Any other opcode is shown as its six parameters in hex with a 0x prefix, in a
                // fixed layout. When there are no parameters, aResult stays empty and no row is
                // added.
                if (info.mParametersArray != null)
                {
                    string lRes = string.Format("0x{0:x} , 0x{1:x} 0x{2:x} , 0x{3:x} 0x{4:x}  0x{5:x}",
                                                info.mParametersArray[0],
                                                info.mParametersArray[1],
                                                info.mParametersArray[2],
                                                info.mParametersArray[3],
                                                info.mParametersArray[4],
                                                info.mParametersArray[5]);
                    aResult = "(" + info.mSuperFrameNo.ToString() + ")" + GetEmbeddedModuleName((int)info.mModuleId) + " " + info.mDebugIndex.ToString() + ":" + lRes;

                    GridRowItem lGridRowFiltered = new GridRowItem();
                    int i = 0;
                    lGridRowFiltered.mRowData[i++] = "E";
                    lGridRowFiltered.mRowData[i++] = Util.GetDateInString();
                    lGridRowFiltered.mRowData[i++] = Util.GetTimeInString(true);
                    lGridRowFiltered.mRowData[i++] = info.mSequencNo.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mTimeStamp.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mSuperFrameNo.ToString();
                    lGridRowFiltered.mRowData[i++] = info.mDebugIndex.ToString();
                    lGridRowFiltered.mRowData[i++] = GetEmbeddedModuleName((int)info.mModuleId, ref lGridRowFiltered.mRowColor);
                    lGridRowFiltered.mRowData[i++] = lRes;
                    if (IsEmbeddedModuleEnabled((int)info.mModuleId) == true)
                    {
                        aEmbeddedLogsListViewItem.Add(lGridRowFiltered);
                    }
                }
            }

            return lRetVal;
        }
        #endregion

        #region Static
        /// <summary>
        /// Swaps byte order in place. When the length is a multiple of 4, each aSize-byte group is
        /// reversed: with aSize 4, 01 02 03 04 05 06 07 08 becomes 04 03 02 01 08 07 06 05. Any
        /// other length makes the whole buffer reversed end to end, whatever aSize is: 01 to 06
        /// becomes 06 05 04 03 02 01. An empty buffer counts as a multiple of 4 and is left
        /// unchanged.
        /// </summary>
        public static void LittleEndianToBidEndianByteBuffer(ref Byte[] aBuffer, int aSize)
        {
            int i = 0;
            int j = 0;

            int count = aBuffer.Length;

            if ((count / 4 * 4) != count)
            {
                // A temporary copy is needed because writing the reversed bytes straight into
                // aBuffer would overwrite bytes that have not been read yet.
                byte[] lTempBuffer = new byte[count];
                for (i = 0; i < count; i++)
                {
                    lTempBuffer[i] = aBuffer[count - 1 - i];
                }

                for (int k = 0; k < count; k++)
                {
                    aBuffer[k] = lTempBuffer[k];
                }
                return;
            }


            byte temp;
            for (i = 0; i < count; i += aSize)
            {
                // Only the first half of each group is walked, and each byte is swapped with its
                // mirror, so every pair is exchanged exactly once. Walking the whole group would
                // swap each pair back.
                for (j = 0; j < (aSize / 2); j++)
                {
                    temp = aBuffer[i + j];
                    aBuffer[i + j] = aBuffer[i + aSize - j - 1];
                    aBuffer[i + aSize - j - 1] = temp;
                }
            }
        }

        /// <summary>
        /// Creates the directory only when it does not already exist. Directory.CreateDirectory
        /// also creates any missing parent directories. Failures are logged and swallowed, so the
        /// caller gets no sign that the directory is missing.
        /// </summary>
        public static void CreateDirectory(string aDirName)
        {
            try
            {
                if (Directory.Exists(aDirName))
                {
                    return;
                }
                Directory.CreateDirectory(aDirName);
            }
            catch (Exception ex)
            {
                Util.LogException(ref ex);
            }

        }
        #endregion
    }
}
