/*
 * Static helpers, mostly for logging. Text can be time-stamped and written to a caller-supplied
 * TextWriter under TextWriterLogMutex. It can also be shown in a RichTextBox or DataGridView when
 * console logging is on, through mLogToConsole or an explicit flag. The ThreadSafeAppendText
 * overloads move the display step onto the control's thread with Control.Invoke, while the file
 * write stays on the calling thread. Caught failures go to a one-argument LogException overload,
 * and the two-argument LogException appends a framed record to a dated file. Other helpers cancel
 * a BackgroundWorker, trim leading zeros, derive a build time, find a free TCP port, search
 * drivers through SetupAPI and rebuild DataTables from a column list.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Security.Permissions;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Net;
using System.Threading;
using System.Data;
using System.Windows.Forms;

namespace UtilLib
{
    public partial class Util
    {

        /// <summary>
        /// Requests cancellation, then blocks until the worker is no longer busy, polling every 1
        /// ms. Pumping messages with DoEvents lets the worker's completion callback run when the
        /// caller is the UI thread; without it the loop would keep spinning. DoEvents runs when the
        /// flag is set or automatically under a WinForms synchronization context. A null or idle
        /// worker returns at once.
        /// </summary>
        public static void CancelBackgroundWorkerThread(ref BackgroundWorker aBackgroundWorker, bool aDoApplicationDoEvent)
        {
            if ((aBackgroundWorker != null) && (aBackgroundWorker.IsBusy))
            {
                aBackgroundWorker.CancelAsync();
                // CancellationPending stays true after the worker ends, so in the normal case the
                // IsBusy check below is what ends the loop.
                while (aBackgroundWorker.CancellationPending)
                {
                    if (!aBackgroundWorker.IsBusy)
                        break;
                    System.Threading.Thread.Sleep(1);
                    if ((aDoApplicationDoEvent == true) || (SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                        System.Windows.Forms.Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Strips zeros from the front of a number string and keeps a leading "0x" prefix.
        /// Examples: "0x00A5" becomes "0xA5" and "0050" becomes "50". An all-zero input such as
        /// "000" gives "", or just "0x" when the prefix was present. A null input throws at the
        /// Length check.
        /// </summary>
        public static string RemoveLeadingZero(string aData)
        {
            bool isStartWith0x = false;

            // The length test keeps Substring from throwing on inputs shorter than two characters,
            // such as "" or "5".
            if (aData.Length >= 2 && aData.Substring(0, 2) == "0x")
            {
                isStartWith0x = true;
            }

            // The prefix is dropped before counting so that its '0' is not counted as a leading
            // zero; it is put back at the end only when the input started with it.
            aData = aData.Replace("0x", "");
            String aReturnString = "";
            int NoOfLeadingZero = 0;

            foreach (char c in aData)
            {
                if (c == '0')
                {
                    NoOfLeadingZero++;
                }
                else
                    break;
            }

            // Copies the rest one character at a time, starting at the first non-zero character,
            // or yields "" when every character was '0'.
            for (int i = NoOfLeadingZero; i < aData.Length; i++)
            {
                aReturnString += aData[i];
            }

            if (isStartWith0x == true)
            {
                aReturnString = "0x" + aReturnString;
            }

            return (aReturnString);
        }

        public static string GetBuildTime()
        {
            string aReturnString = "";

            DateTime buildTime = new DateTime(2000, 1, 1);

            string aTemp = System.Reflection.Assembly.GetExecutingAssembly().FullName;
            string[] aTempArr = aTemp.Split(',');
            // Splitting " Version=1.0.8000.21600" on '.' gives " Version=1", "0", "8000" and
            // "21600", so index 2 is the build number and index 3 the revision.
            string[] aTempArr2 = aTempArr[1].Split('.');

            buildTime = buildTime.AddDays(Int32.Parse(aTempArr2[2])); // No of days since jan 1 2000
            // The revision is doubled because it counts two-second steps; for example, revision
            // 21600 adds 43200 s and yields 12:00:00 on the computed day.
            buildTime = buildTime.AddSeconds(2 * Int32.Parse(aTempArr2[3])); // No of seconds 

            //Fix for daylightsaving time            
            if (TimeZoneInfo.Local.IsDaylightSavingTime(buildTime))
            {
                buildTime = buildTime.AddHours(1);
            }

            // Formats with the current culture's default date and time pattern, so the same build
            // shows different text on differently configured machines.
            aReturnString = buildTime.ToString();
       

            return (aReturnString);
        }

        /// <summary>
        /// Builds a window caption from an optional mSourceSink prefix plus "&gt; ", a fixed
        /// product name, mSdkNo, mVersionNo and mCyclops.mSerialNo in parentheses. With mSourceSink
        /// empty, the caption starts directly with the product name.
        /// </summary>
        public static string GetZalleViaStudioWindowText()
        {
            string aSourceSink = "";

            if (mSourceSink != "")
            {
                aSourceSink = mSourceSink + "> ";                
            }


            string aInfoText = aSourceSink + "ZalleVia Studio " + mSdkNo + " " + mVersionNo
            + "  (SK9200DB = " + mCyclops.mSerialNo + ")";

            return (aInfoText);
        }

        /// <summary>
        /// Uses the same layout as the caption above, with a different fixed product name.
        /// </summary>
        public static string GetSS_SERVERWindowText()
        {
            string aSourceSink = "";

            if (mSourceSink != "")
            {
                aSourceSink = mSourceSink + "> ";
            }


            string aInfoText = aSourceSink + "SS_SERVER " + mSdkNo + " " + mVersionNo
            + "  (SK9200DB = " + mCyclops.mSerialNo + ")";

            return (aInfoText);
        }
        /// <summary>
        /// Shows an OK-only box whose title is the caption built above, so the title carries the
        /// SDK, version and serial number.
        /// </summary>
        public static DialogResult MessageBoxShow(string aMessage)
        {
            string aZalleViaStudioWindowText = GetZalleViaStudioWindowText();
            return (MessageBox.Show(aMessage, aZalleViaStudioWindowText));
        }

        /// <summary>
        /// A pass-through to MessageBox.Show in which the caller supplies the title and buttons.
        /// </summary>
        public static DialogResult MessageBoxShow(string aMessage, string aProductName, MessageBoxButtons aBtn)
        {
            return (MessageBox.Show(aMessage, aProductName, aBtn));
        }

        public static DialogResult MessageBoxShow(string aMessage, string aProductName, MessageBoxButtons aBtn, MessageBoxIcon aWarning)
        {
            return (MessageBox.Show(aMessage, aProductName, aBtn, aWarning));
        }

        /// <summary>
        /// Empties the builder in place by setting Length to 0; the allocated capacity is kept for
        /// reuse.
        /// </summary>
        public static void ClearStringBuilder(ref StringBuilder aSb)
        {
            aSb.Length = 0;
        }

        /// <summary>
        /// Appends one framed record to an error file: the time from GetDateTimeInString, the line
        /// and column of the exception's top stack frame, and e.ToString(). Any exception raised
        /// inside, including a failed format or write, is swallowed, so the call does not throw
        /// into the caller.
        /// </summary>
        public static void LogException(string aFileName,ref Exception e)
        {
            try
            {
                System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(e, true);

                StringBuilder m_WrapPtr = new StringBuilder();

                m_WrapPtr.AppendLine(
                    "---------------------------------------------------------------------------------------------------------------------"
                );

                m_WrapPtr.AppendLine(Util.GetDateTimeInString(true));
                // Line and column read as 0 when no debug symbols are available. An exception that
                // was never thrown has no frames; GetFrame(0) is then null, the resulting
                // exception is swallowed below, and nothing is written.
                m_WrapPtr.AppendLine("Line: " + stackTrace.GetFrame(0).GetFileLineNumber().ToString().ToString());
                m_WrapPtr.AppendLine("Column: " + stackTrace.GetFrame(0).GetFileColumnNumber());
                m_WrapPtr.AppendLine(e.ToString());
                m_WrapPtr.AppendLine(
                    "---------------------------------------------------------------------------------------------------------------------"
                );

                // aFileName is a composite format string whose {0} to {3} receive the serial
                // number, month, day and year. A pattern such as "Err_{0}_{1}-{2}-{3}.log"
                // therefore gives one file per unit per day. Stray braces make Format throw, and
                // that exception is swallowed.
                string aSkyDropErrFileName = string.Format(aFileName, mCyclops.mSerialNo, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year);
                    
                // File.AppendText creates the file when it does not exist and otherwise appends to
                // its end.
                StreamWriter w = File.AppendText(aSkyDropErrFileName);

                w.WriteLine(m_WrapPtr.ToString());
                w.Close();

            }
            catch (System.IO.IOException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// When mLogToConsole is set, adds a row of date, time and raw text to the grid and, with
        /// aScroll, keeps the newest rows visible. The file step is separate: it optionally adds a
        /// timestamp, then writes "(E) ", the text and CRLF under TextWriterLogMutex. Because text
        /// is passed by ref, the caller's string holds the time-stamped form afterwards. The grid
        /// must be used from its own thread; ThreadSafeAppendText is the marshalling variant.
        /// </summary>
        public static void AppendText(ref System.Windows.Forms.DataGridView aDataGridView, ref String text, bool aScroll, bool aLogTimeStamp, bool aLog2File, ref System.IO.TextWriter aTextWriter, int aKeepNoOfLinesForview, int aTriggerAftrHowManyLine)
        {

            if (mLogToConsole)
            {
                int aFirstColon = text.IndexOf(":");

                if (aFirstColon != -1)
                {
                    text.Substring(0, aFirstColon);
                    string aTypeAndMessage = text.Substring(aFirstColon);

                    aTypeAndMessage.IndexOf(":");
                }

                // The row has three cells, so the grid needs at least three columns or Rows.Add
                // throws.
                string[] aItem = { GetDateInString() , GetTimeInString(true),text };

               

                aDataGridView.Rows.Add(aItem);

                

                if (aScroll)
                {
                    try
                    {
                        
                        // With more than 5 rows, the first visible row becomes RowCount - 5; for
                        // example, 12 rows show indexes 7 to 11. The setter can throw, for example
                        // on an out-of-range or hidden row, so it is wrapped in a catch.
                        if(aDataGridView.RowCount > 5)
                            aDataGridView.FirstDisplayedScrollingRowIndex = aDataGridView.RowCount - 5;

                        
                    }
                    catch (Exception aException)
                    {
                        LogException(ref  aException);
                    }
                }

            }


            if (aLogTimeStamp)
            {                
                // The timestamp goes only into the file copy, because the grid row above already
                // holds date and time in their own cells.
                text = GetDateTimeInString(true) + "> " + text;
            }


            if ((aLog2File) && (aTextWriter != null))
            {
                // Every path that writes shares TextWriterLogMutex, so lines from different
                // threads do not interleave. Flushing after each write pushes the line to the
                // underlying stream at once.
                TextWriterLogMutex.WaitOne();

                try
                {
                    // Only this grid path tags the file line with "(E) " and always ends it with
                    // CRLF; no log markers are stripped here.
                    aTextWriter.Write("(E) "+text + "\r\n");
                    aTextWriter.Flush();
                }
                catch (Exception aException)
                {
                    LogException(ref  aException);
                }

                TextWriterLogMutex.ReleaseMutex();
            }

         
        }

        /// <summary>
        /// Appends text to the box as one line, adding CRLF when it is missing, then scrolls to the
        /// caret and sends message 0x00B6 to the box handle. A box with more than 5000 lines is
        /// emptied first, even when mLogToConsole is off. Because text is passed by ref, the caller
        /// sees the CRLF-terminated string.
        /// </summary>
        public static void AppendText(ref System.Windows.Forms.RichTextBox aRichTextBox, ref String text)
        {
            try
            {
                if (aRichTextBox.Lines.Length > 5000)
                {
                    aRichTextBox.Text = "";
                }

                if (mLogToConsole == false)
                    return;

                if (text.EndsWith("\r\n") == false)
                {
                    text = text + "\r\n";
                }

                aRichTextBox.AppendText(text);
                aRichTextBox.ScrollToCaret();
                SendMessage(aRichTextBox.Handle, 0x00B6, (System.UIntPtr)0, (IntPtr)(-1));
            }
            catch (Exception e)
            {
                LogException(ref  e);
            }
        }

        /// <summary>
        /// A variant without ref parameters that has no line limit, no CRLF handling, no
        /// mLogToConsole check and no catch, so exceptions reach the caller.
        /// </summary>
        public static void AppendTextToRichEditBox(RichTextBox aRichTextBox, String text,bool aScroll)
        {
        

            aRichTextBox.AppendText(text);

            if (aScroll)
            {
                aRichTextBox.ScrollToCaret();
                SendMessage(aRichTextBox.Handle, 0x00B6, (System.UIntPtr)0, (IntPtr)(-1));
            }

        }

        /// <summary>
        /// Works like the two-argument form but removes the HOST_CMD and EMB_CMD labels from a copy
        /// before display. CRLF is also added only to that copy, so the caller's string is
        /// unchanged. As elsewhere, a box with more than 5000 lines is emptied first.
        /// </summary>
        public static void AppendText(ref System.Windows.Forms.RichTextBox aRichTextBox, ref String text, bool aScroll)
        {

            if (aRichTextBox.Lines.Length > 5000)
            {
                aRichTextBox.Text = "";
            }

            if (mLogToConsole == false)
                return;

            string aReplaceText = text;


            if (aReplaceText.EndsWith("\r\n") == false)
            {
                aReplaceText += "\r\n";
            }
            


            try
            {
                // The order of these replacements does not matter, because "HOST_CMD = " never
                // occurs inside "HOST_CMD_RES = ". For example, "HOST_CMD_RES = 0x12" is shown as
                // "0x12".
                aReplaceText = aReplaceText.Replace("HOST_CMD = ", "");
                aReplaceText = aReplaceText.Replace("HOST_CMD_RES = ", "");
                aReplaceText = aReplaceText.Replace("EMB_CMD = ", "");
                aReplaceText = aReplaceText.Replace("EMB_CMD_RES = ", "");

                // With mScrollLog false, the user's selection is saved and restored around the
                // append, because AppendText moves the caret to the end. A user reading older
                // lines therefore keeps their place.
                if (mScrollLog == false)
                {
                    int aSelectionStart = aRichTextBox.SelectionStart;
                    int aSelectionLength = aRichTextBox.SelectionLength;

                    aRichTextBox.AppendText(aReplaceText);

                    aRichTextBox.SelectionStart = aSelectionStart;
                    aRichTextBox.SelectionLength = aSelectionLength;
                }
                else
                {
                    aRichTextBox.AppendText(aReplaceText);
                }

                if (aScroll)
                {
                    aRichTextBox.ScrollToCaret();
                    SendMessage(aRichTextBox.Handle, 0x00B6, (System.UIntPtr)0, (IntPtr)(-1));
                }

            }
            catch (Exception  e)
            {
                LogException(ref  e);
            }           
         
        }

  

        /// <summary>
        /// The five-argument form that ThreadSafeAppendText invokes on the box's thread. It appends
        /// aData exactly as given, with no CRLF or label handling, and scrolls when asked. It does
        /// not read mLogToConsole; ThreadSafeAppendText checks that flag before calling it.
        /// </summary>
        public static void AppendTextToRichEditBox(ref System.Windows.Forms.RichTextBox aRichTextBox, ref String aData, bool aScroll, int aKeepNoOfLinesForview, int aTriggerAftrHowManyLine)
        {

            try
            {

  

                // This is a full reset, not a trim: at 5001 lines every line is removed, and the
                // new text starts an empty box.
                if (aRichTextBox.Lines.Length > 5000)
                {
                    aRichTextBox.Text = "";
                }
               
                aRichTextBox.AppendText(aData);

                if (aScroll)
                {
                    aRichTextBox.ScrollToCaret();

                    SendMessage(aRichTextBox.Handle, 0x00B6, (System.UIntPtr)0, (IntPtr)(-1));
                }


            }
            catch (Exception  e)
            {
                LogException(ref  e);
            }
        }


        /// <summary>
        /// Prepares text with an optional "date time&gt; " prefix and an optional CRLF. Then, when
        /// aLog2File is set and a writer exists, it writes the text under TextWriterLogMutex with
        /// the &lt;HT_LOG&gt;, &lt;LOG&gt; and &lt;EOF&gt; markers removed. The caller's ref string
        /// keeps the prefix and CRLF, but the marker removal is done only on a copy. With aLog2File
        /// false, changing text is the only effect.
        /// </summary>
        public static void Log2File(ref System.IO.TextWriter aTextWriter, ref String text, bool aLogTimeStamp, bool aLog2File, bool aAppendCRLF)
        {

            
            if (aLogTimeStamp)
            {
                text = GetDateTimeInString(true) + "> " + text;
            }

            if ((aAppendCRLF) && (text.EndsWith("\r\n") == false))
            {
                text = text + "\r\n";
            }
          

            
            
            if ((aLog2File) && (aTextWriter != null))
            {
                TextWriterLogMutex.WaitOne();

                string aLog4File = text;

                // For example, "<LOG>ok</LOG>\r\n" is written as "ok\r\n".
                aLog4File = aLog4File.Replace("<HT_LOG>", "");
                aLog4File = aLog4File.Replace("</HT_LOG>", "");
                aLog4File = aLog4File.Replace("<LOG>", "");
                aLog4File = aLog4File.Replace("</LOG>", "");
                aLog4File = aLog4File.Replace("<EOF>", "");

                try
                {
                    aTextWriter.Write(aLog4File);
                    aTextWriter.Flush();
                }
                catch(Exception  e)
                {
                    LogException(ref  e);
                }


                TextWriterLogMutex.ReleaseMutex();
            }

        }


        /// <summary>
        /// Empties the box past 5000 lines, adds the timestamp and CRLF as requested, and writes a
        /// marker-free copy to aTextWriter under the mutex. When aLog2Console is set, it also
        /// appends the text to the box line by line, colouring each line. Unlike the other
        /// overloads, the console switch is a parameter instead of mLogToConsole. It must run on
        /// the box's UI thread.
        /// </summary>
        public static void AppendText(ref System.Windows.Forms.RichTextBox aRichTextBox, ref String text, bool aScroll, bool aLogTimeStamp, bool aLog2File, bool aLog2Console, ref System.IO.TextWriter aTextWriter, int aKeepNoOfLinesForview, int aTriggerAftrHowManyLine, bool aAppendCRLF)
        {

            if (aRichTextBox.Lines.Length > 5000)
            {
                aRichTextBox.Text = "";
            }

            if (aLogTimeStamp)
            {
                text = GetDateTimeInString(true) + "> " + text;
            }

            if ((aAppendCRLF) && (text.EndsWith("\r\n") == false))
            {
                text = text + "\r\n";
            }

            if ((aLog2File) && (aTextWriter != null))
            {
                TextWriterLogMutex.WaitOne();

                string aLog4File = text;

                // Markers are removed only from the file copy; the console step below works on
                // text, which still carries them.
                aLog4File = aLog4File.Replace("<HT_LOG>", "");
                aLog4File = aLog4File.Replace("</HT_LOG>", "");
                aLog4File = aLog4File.Replace("<LOG>", "");
                aLog4File = aLog4File.Replace("</LOG>", "");
                aLog4File = aLog4File.Replace("<EOF>", "");
                
                try
                {
                    aTextWriter.Write(aLog4File);
                    aTextWriter.Flush();
                }
                catch(Exception  e)
                {
                    LogException(ref  e);
                }

                
                TextWriterLogMutex.ReleaseMutex();
            }

            if (aLog2Console)
            {
                // Splitting on '\n' leaves any '\r' on each piece. Each piece is coloured,
                // stripped of CR and LF, skipped when empty and re-terminated with CRLF. For
                // example, "a\r\nb\r\n" splits into "a\r", "b\r" and "" and shows as two lines,
                // because the empty tail is dropped.
                string[] m_Temp = text.Split('\n');
                string aTempString;
                int aTempInt;
                int aTempInt2;

                foreach (string x in m_Temp)
                {

                    aTempString = x + "\n";
                     
                    

                    // With aScroll false, the selection is saved here and restored after the
                    // append, so the view stays where the user left it.
                    if (aScroll == false)
                    {
                        aTempInt = aRichTextBox.SelectionStart;
                        aTempInt2 = aRichTextBox.SelectionLength;
                        aRichTextBox.Select(aRichTextBox.TextLength, 0);
                        
                        // Lines whose tag after ')' ends in "E: " are drawn red. Lines whose tag
                        // ends in "I: " are drawn blue. The caret is first moved to the end, so the
                        // colour set before AppendText goes to the new text, not the user's selection.
                        if (aTempString.IndexOf(")UE: ") != -1 || aTempString.IndexOf(")GE: ") != -1 || aTempString.IndexOf(")AE: ") != -1 || aTempString.IndexOf(")DE: ") != -1 || aTempString.IndexOf(")DTE: ") != -1 || aTempString.IndexOf(")LE: ") != -1)
                        {
                            aRichTextBox.SelectionColor = System.Drawing.Color.Red;
                        }

                        // The blue test runs after the red one, so a line that holds both kinds of
                        // tag ends up blue.
                        if (aTempString.IndexOf(")UI: ") != -1 || aTempString.IndexOf(")GI: ") != -1 || aTempString.IndexOf(")AI: ") != -1 || aTempString.IndexOf(")DI: ") != -1 || aTempString.IndexOf(")DTI: ") != -1 || aTempString.IndexOf(")LI: ") != -1)
                        {
                            aRichTextBox.SelectionColor = System.Drawing.Color.Blue;
                        }

                        aTempString = aTempString.Replace("\r", "");
                        aTempString = aTempString.Replace("\n", "");

                        if (aTempString == "")
                            continue;
                        
                        aTempString = aTempString + "\r\n";
                       

                        aRichTextBox.AppendText(aTempString);

                        // Resetting to black after each append keeps the next untagged line from
                        // inheriting red or blue.
                        aRichTextBox.SelectionColor = System.Drawing.Color.Black;

                        aRichTextBox.SelectionStart = aTempInt;
                        aRichTextBox.SelectionLength = aTempInt2;

                    }

                    else
                    {

                        // In this branch the selection is neither saved nor moved, so the colour
                        // applies at the current selection. This branch also removes the HOST_CMD
                        // and EMB_CMD labels, which the branch above keeps.
                        if (aTempString.IndexOf(")UE: ") != -1 || aTempString.IndexOf(")GE: ") != -1 || aTempString.IndexOf(")AE: ") != -1 || aTempString.IndexOf(")DE: ") != -1 || aTempString.IndexOf(")DTE: ") != -1 || aTempString.IndexOf(")LE: ") != -1)
                        {
                            aRichTextBox.SelectionColor = System.Drawing.Color.Red;
                        }

                        if (aTempString.IndexOf(")UI: ") != -1 || aTempString.IndexOf(")GI: ") != -1 || aTempString.IndexOf(")AI: ") != -1 || aTempString.IndexOf(")DI: ") != -1 || aTempString.IndexOf(")DTI: ") != -1 || aTempString.IndexOf(")LI: ") != -1)
                        {
                            aRichTextBox.SelectionColor = System.Drawing.Color.Blue;
                        }


                        aTempString = aTempString.Replace("\r", "");
                        aTempString = aTempString.Replace("\n", "");
                        if (aTempString == "")
                            continue;

                        aTempString = aTempString + "\r\n";

                        aTempString = aTempString.Replace("HOST_CMD = ", "");
                        aTempString = aTempString.Replace("HOST_CMD_RES = ", "");
                        aTempString = aTempString.Replace("EMB_CMD = ", "");
                        aTempString = aTempString.Replace("EMB_CMD_RES = ", "");

                        aRichTextBox.AppendText(aTempString);


                        aRichTextBox.SelectionColor = System.Drawing.Color.Black;

                    }

                }

                // Scrolling runs once, after all pieces are appended, not once per line.
                if (aScroll == true)
                {
                    aRichTextBox.ScrollToCaret();
                    SendMessage(aRichTextBox.Handle, 0x00B6, (System.UIntPtr)0, (IntPtr)(-1));
                }
            }

        }

        /// <summary>
        /// Works like the single-box form for line limit, timestamp, CRLF and file output, then,
        /// when mLogToConsole is set, appends each line to both boxes with the same red and blue
        /// rules. Each box is emptied separately once it passes 5000 lines. One aScroll value
        /// applies to both boxes.
        /// </summary>
        public static void AppendText(ref System.Windows.Forms.RichTextBox aRichTextBox1, ref System.Windows.Forms.RichTextBox aRichTextBox2, ref String text, bool aScroll, bool aLogTimeStamp, bool aLog2File, ref System.IO.TextWriter aTextWriter, int aKeepNoOfLinesForview, int aTriggerAftrHowManyLine, bool aAppendCRLF)
        {
            // *****  aLog2Console   DOES NOT EXIST ******


            
            if (aRichTextBox1.Lines.Length > 5000)
            {
                aRichTextBox1.Text = "";
            }

            if (aRichTextBox2.Lines.Length > 5000)
            {
                aRichTextBox2.Text = "";
            }

            if (aLogTimeStamp)
            {
                text = GetDateTimeInString(true) + "> " + text;
            }

            if ((aAppendCRLF) && (text.EndsWith("\r\n") == false))
            {
                text = text + "\r\n";
            }

            if ((aLog2File) && (aTextWriter != null))
            {
                TextWriterLogMutex.WaitOne();

                string aLog4File = text;

                aLog4File = aLog4File.Replace("<HT_LOG>", "");
                aLog4File = aLog4File.Replace("</HT_LOG>", "");
                aLog4File = aLog4File.Replace("<LOG>", "");
                aLog4File = aLog4File.Replace("</LOG>", "");
                aLog4File = aLog4File.Replace("<EOF>", "");

                try
                {
                    aTextWriter.Write(aLog4File);
                    aTextWriter.Flush();
                }
                catch(Exception  e)
                {
                    LogException(ref  e);
                }

                
                TextWriterLogMutex.ReleaseMutex();
            }


            if (mLogToConsole)
            {
                string[] m_Temp = text.Split('\n');
                string aTempString;
                int aTempInt;
                int aTempInt2;

                foreach (string x in m_Temp)
                {

                    aTempString = x + "\n";



                    if (aScroll == false)
                    {
                        aTempInt = aRichTextBox1.SelectionStart;
                        aTempInt2 = aRichTextBox1.SelectionLength;
                        aRichTextBox1.Select(aRichTextBox1.TextLength, 0);

                        if (aTempString.IndexOf(")UE: ") != -1 || aTempString.IndexOf(")GE: ") != -1 || aTempString.IndexOf(")AE: ") != -1 || aTempString.IndexOf(")DE: ") != -1 || aTempString.IndexOf(")DTE: ") != -1 || aTempString.IndexOf(")LE: ") != -1)
                        {
                            aRichTextBox1.SelectionColor = System.Drawing.Color.Red;
                        }

                        if (aTempString.IndexOf(")UI: ") != -1 || aTempString.IndexOf(")GI: ") != -1 || aTempString.IndexOf(")AI: ") != -1 || aTempString.IndexOf(")DI: ") != -1 || aTempString.IndexOf(")DTI: ") != -1 || aTempString.IndexOf(")LI: ") != -1)
                        {
                            aRichTextBox1.SelectionColor = System.Drawing.Color.Blue;
                        }

                        aTempString = aTempString.Replace("\r", "");
                        aTempString = aTempString.Replace("\n", "");

                        if (aTempString == "")
                            continue;

                        aTempString = aTempString + "\r\n";         
                        aRichTextBox1.AppendText(aTempString);
                        aRichTextBox1.SelectionColor = System.Drawing.Color.Black;
                        aRichTextBox1.SelectionStart = aTempInt;
                        aRichTextBox1.SelectionLength = aTempInt2;

                    }

                    else
                    {

                        if (aTempString.IndexOf(")UE: ") != -1 || aTempString.IndexOf(")GE: ") != -1 || aTempString.IndexOf(")AE: ") != -1 || aTempString.IndexOf(")DE: ") != -1 || aTempString.IndexOf(")DTE: ") != -1 || aTempString.IndexOf(")LE: ") != -1)
                        {
                            aRichTextBox1.SelectionColor = System.Drawing.Color.Red;
                        }

                        if (aTempString.IndexOf(")UI: ") != -1 || aTempString.IndexOf(")GI: ") != -1 || aTempString.IndexOf(")AI: ") != -1 || aTempString.IndexOf(")DI: ") != -1 || aTempString.IndexOf(")DTI: ") != -1 || aTempString.IndexOf(")LI: ") != -1)
                        {
                            aRichTextBox1.SelectionColor = System.Drawing.Color.Blue;
                        }


                        aTempString = aTempString.Replace("\r", "");
                        aTempString = aTempString.Replace("\n", "");
                        if (aTempString == "")
                            continue;

                        aTempString = aTempString + "\r\n";

                                          
                        aRichTextBox1.AppendText(aTempString);

                        aRichTextBox1.SelectionColor = System.Drawing.Color.Black;

                    }



                    // At this point aTempString is the cleaned, CRLF-terminated line from the
                    // first box. An empty piece never reaches here, because the first box's
                    // continue skips the whole iteration.
                    if (aScroll == false)
                    {
                        aTempInt = aRichTextBox2.SelectionStart;
                        aTempInt2 = aRichTextBox2.SelectionLength;
                        aRichTextBox2.Select(aRichTextBox2.TextLength, 0);

                        if (aTempString.IndexOf(")UE: ") != -1 || aTempString.IndexOf(")GE: ") != -1 || aTempString.IndexOf(")AE: ") != -1 || aTempString.IndexOf(")DE: ") != -1 || aTempString.IndexOf(")DTE: ") != -1 || aTempString.IndexOf(")LE: ") != -1)
                        {
                            aRichTextBox2.SelectionColor = System.Drawing.Color.Red;
                        }

                        if (aTempString.IndexOf(")UI: ") != -1 || aTempString.IndexOf(")GI: ") != -1 || aTempString.IndexOf(")AI: ") != -1 || aTempString.IndexOf(")DI: ") != -1 || aTempString.IndexOf(")DTI: ") != -1 || aTempString.IndexOf(")LI: ") != -1)
                        {
                            aRichTextBox2.SelectionColor = System.Drawing.Color.Blue;
                        }

                        aTempString = aTempString.Replace("\r", "");
                        aTempString = aTempString.Replace("\n", "");

                        if (aTempString == "")
                            continue;

                        aTempString = aTempString + "\r\n";


                        aRichTextBox2.AppendText(aTempString);

                        aRichTextBox2.SelectionColor = System.Drawing.Color.Black;

                        aRichTextBox2.SelectionStart = aTempInt;
                        aRichTextBox2.SelectionLength = aTempInt2;

                    }

                    else
                    {

                        if (aTempString.IndexOf(")UE: ") != -1 || aTempString.IndexOf(")GE: ") != -1 || aTempString.IndexOf(")AE: ") != -1 || aTempString.IndexOf(")DE: ") != -1 || aTempString.IndexOf(")DTE: ") != -1 || aTempString.IndexOf(")LE: ") != -1)
                        {
                            aRichTextBox2.SelectionColor = System.Drawing.Color.Red;
                        }

                        if (aTempString.IndexOf(")UI: ") != -1 || aTempString.IndexOf(")GI: ") != -1 || aTempString.IndexOf(")AI: ") != -1 || aTempString.IndexOf(")DI: ") != -1 || aTempString.IndexOf(")DTI: ") != -1 || aTempString.IndexOf(")LI: ") != -1)
                        {
                            aRichTextBox2.SelectionColor = System.Drawing.Color.Blue;
                        }


                        aTempString = aTempString.Replace("\r", "");
                        aTempString = aTempString.Replace("\n", "");
                        if (aTempString == "")
                            continue;

                        aTempString = aTempString + "\r\n";


                        aRichTextBox2.AppendText(aTempString);

                        aRichTextBox2.SelectionColor = System.Drawing.Color.Black;

                    }

                }

                // Both boxes scroll together after the loop.
                if (aScroll == true)
                {

                    aRichTextBox1.ScrollToCaret();
                    SendMessage(aRichTextBox1.Handle, 0x00B6, (System.UIntPtr)0, (IntPtr)(-1));

                    aRichTextBox2.ScrollToCaret();
                    SendMessage(aRichTextBox2.Handle, 0x00B6, (System.UIntPtr)0, (IntPtr)(-1));
                }
            }
        }



        /// <summary>
        /// Matches InsertItem2DataGridView so that ThreadSafeAppendText can run it on the grid's
        /// thread through Control.Invoke.
        /// </summary>
        delegate void InsertItem2DataGridViewCallback(ref System.Windows.Forms.DataGridView aDataGridView, ref String[] aItem, bool aScroll);

        /// <summary>
        /// Adds one row and, with aScroll, makes RowCount - 5 the first visible row. With fewer
        /// than five rows that index is negative; the setter's exception is logged, and the added
        /// row stays.
        /// </summary>
        public static void InsertItem2DataGridView(ref System.Windows.Forms.DataGridView aDataGridView, ref String[] aItem, bool aScroll)
        {
            try
            {
                aDataGridView.Rows.Add(aItem);

                if (aScroll)
                {
                    try
                    {
                        aDataGridView.FirstDisplayedScrollingRowIndex = aDataGridView.RowCount - 5;
                    }
                    catch (Exception aException)
                    {
                        LogException(ref  aException);
                    }
                    
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            
       }

        /// <summary>
        /// Builds the date, time and text row and adds it on the grid's thread. When InvokeRequired
        /// is true, aObject.Invoke runs InsertItem2DataGridView there and waits for it to finish;
        /// otherwise the call is direct. aObject's handle must exist for Invoke to work. The file
        /// write then runs on the calling thread, with the timestamp if asked, and without the "(E)
        /// " prefix or the CRLF that the non-marshalling grid overload adds.
        /// </summary>
        public static void ThreadSafeAppendText(System.Windows.Forms.Control aObject, ref System.Windows.Forms.DataGridView aDataGridView, ref String text, bool aScroll, bool aLogTimeStamp, bool aLog2File, ref System.IO.TextWriter aTextWriter, int aKeepNoOfLinesForview, int aTriggerAftrHowManyLine)
        {

            if (mLogToConsole)
            {
                string[] aItem;

                string aType = "";
                int aFirstColon = text.IndexOf(":");
                if (aFirstColon == -1)
                {
                    string[] aTempItem = { GetDateInString(), GetTimeInString(true), text };

                    aItem = aTempItem;
                }
                else
                {
                    text.Substring(0, aFirstColon);
                    string aTypeAndMessage = text.Substring(aFirstColon);

                    aTypeAndMessage.IndexOf(":");

                    string[] aTempItem = { GetDateInString(), GetTimeInString(true), text };

                    aItem = aTempItem;
                }




                if (aDataGridView.InvokeRequired)
                {

                    InsertItem2DataGridViewCallback d = new InsertItem2DataGridViewCallback(InsertItem2DataGridView);
                    // The object[] order must match the delegate's parameters: grid, row, then
                    // scroll flag.
                    aObject.Invoke(d, new object[] { aDataGridView, aItem, aScroll });

                }
                else
                {
                    InsertItem2DataGridView(ref aDataGridView, ref aItem, aScroll);
                }
            }


            // The timestamp is added only after the row is built, so the grid never shows it in
            // the text cell.
            if (aLogTimeStamp)
            {
                text = GetDateTimeInString(true) + "> " + text;
            }


            if ((aLog2File) && (aTextWriter != null))
            {
                TextWriterLogMutex.WaitOne();

                try
                {
                    aTextWriter.Write(text);
                    aTextWriter.Flush();
                }
                catch (Exception aException)
                {
                    LogException(ref  aException);
                }

                TextWriterLogMutex.ReleaseMutex();
            }

        }

        /// <summary>
        /// The file write comes first here, on the caller's thread, and always ends with CRLF. When
        /// mLogToConsole is set, the already time-stamped text then goes to the five-argument
        /// AppendTextToRichEditBox on the box's thread. The box receives text without the CRLF that
        /// the file copy gets.
        /// </summary>
        public static void ThreadSafeAppendText(System.Windows.Forms.Control aObject, ref System.Windows.Forms.RichTextBox aRichTextBox, ref String text, bool aScroll, bool aLogTimeStamp, bool aLog2File, ref System.IO.TextWriter aTextWriter, int aKeepNoOfLinesForview, int aTriggerAftrHowManyLine)
        {

            if (aLogTimeStamp)
            {
                text = GetDateTimeInString(true) + "> " + text;
            }

            if ((aLog2File) && (aTextWriter != null))
            {
                TextWriterLogMutex.WaitOne();
               
                try
                {
                    aTextWriter.Write(text + "\r\n");
                    aTextWriter.Flush();
                }
                catch(Exception  e)
                {
                    LogException(ref e);
                }


                TextWriterLogMutex.ReleaseMutex();
            }

            if (mLogToConsole)
            {
                if (aRichTextBox.InvokeRequired)
                {
                    AppenText2RichEditBoxCallback d = new AppenText2RichEditBoxCallback(AppendTextToRichEditBox);

                    try
                    {
                        // Invoke is wrapped in a try, so an exception from the target, or from a
                        // control whose handle is missing, is logged instead of thrown back to the
                        // calling thread.
                        aObject.Invoke(d, new object[] { aRichTextBox, text, aScroll, aKeepNoOfLinesForview, aTriggerAftrHowManyLine });
                    }
                    catch (Exception e)
                    {
                        LogException(ref e);
                    }

                }
                else
                {
                    AppendTextToRichEditBox(ref  aRichTextBox, ref text, aScroll, aKeepNoOfLinesForview, aTriggerAftrHowManyLine);
                }
            }
         

        }

      
        /// <summary>
        /// Returns true as soon as a compatible driver of any present device in setup class aGUID
        /// has a ToString() text containing Description. If no driver of any device matches, it
        /// returns false. Each device's compatible-driver list is built and then walked by index
        /// until enumeration fails. A malformed aGUID throws from the Guid constructor, and failure
        /// to get the device set or build a driver list throws Win32Exception. Descriptions that do
        /// not match are printed to the console.
        /// </summary>
        public static bool GetDriverDetails(string aGUID, string Description)
        {

            Guid guid = new Guid(aGUID);
            
            SafeDevInfoHandle hDevInfo = NativeMethods.SetupDiGetClassDevs(ref guid, null, IntPtr.Zero, DIGetClassFlags.DIGCF_PRESENT);

            if (hDevInfo.IsInvalid)
                
            {
                throw new Win32Exception();
            }
            
            DevInfoData devInfo = new DevInfoData();
            // SetupAPI expects the size field to hold the struct's marshalled size before the
            // enumeration calls.
            devInfo.size = Marshal.SizeOf(devInfo);
            
            UInt32 index = 0;
            UInt32 driverIndex = 0;
            
            bool retVal = false;
            
            // The loop ends when SetupDiEnumDeviceInfo returns false, which happens once index
            // passes the last device.
            for (index = 0;
            NativeMethods.SetupDiEnumDeviceInfo(hDevInfo, index, ref devInfo);
            index++)
            {
                if (NativeMethods.SetupDiBuildDriverInfoList(hDevInfo, ref devInfo,
                DriverType.SPDIT_COMPATDRIVER))
                {
                    DriverInfoData driverInfo = new DriverInfoData();
                    driverInfo.Size = Marshal.SizeOf(driverInfo);
                    
                    driverIndex = 0;
                    // driverIndex++ passes the current index and then advances it, so drivers 0,
                    // 1, 2 and so on are read in turn.
                    while (NativeMethods.SetupDiEnumDriverInfo(hDevInfo, ref devInfo,
                    DriverType.SPDIT_COMPATDRIVER, driverIndex++, ref driverInfo))
                    {

                        String aDescription = driverInfo.ToString();

                        if (aDescription.IndexOf(Description) != -1)
                        {
                            retVal = true;
                            return (retVal);
                        }

                        Console.WriteLine(aDescription);
                    }
                }
                else
                {
                    throw new Win32Exception();
                }
            }

            return (retVal);
        }

        /// <summary>
        /// Returns how many running processes share the current process's name, the current one
        /// included. A result of 1 means no other copy is running; 2 or more means at least one
        /// other is.
        /// </summary>
        public static int	IsPrevInstance (string aProcessName)
        {
            string	aSkyCamProcessName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            Process [] aProcessArray = System.Diagnostics.Process.GetProcessesByName(aSkyCamProcessName);
		
	        return(aProcessArray.Length);
        }
	 

        /// <summary>
        /// Starting at aStartFrom, returns the first port with no active TCP listener, taking a
        /// fresh listener snapshot for each candidate. At most 100 candidates are checked, and the
        /// result is -1 when all are listening. For example, if 5000 and 5001 are listening and
        /// 5002 is not, the result is 5002. Only listening sockets are considered, and the result
        /// reflects only the moment of the check.
        /// </summary>
        public static int GetFreeTcpPortNo(int aStartFrom)
        {

            bool Found = false;
            int Retry = 100;

            while ((!Found) && (Retry > 0))
            {

                IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] ipEndPoints = properties.GetActiveTcpListeners();

                bool IsFound = false;
                foreach (IPEndPoint endPoint in ipEndPoints) 
                {
                   
                    if (endPoint.Port == aStartFrom)
                    {
                        IsFound = true;
                        break;
                    }
                }

                if (IsFound)
                {
                    aStartFrom++;
                    Retry--;

                }
                else
                {
                    Found = true;
                    break;
                }
            }

            // Retry reaches 0 only after the 100th busy candidate, because the loop exits with a
            // break as soon as a free port is found.
            if (Retry == 0)
            {
                aStartFrom = -1;
            }
            return (aStartFrom);
        }

        /// <summary>
        /// Sends BN_CLICKED, a class constant, with arguments 0 and -1 to the button's handle cast
        /// to int. Any exception, such as one raised while creating the handle, is swallowed.
        /// </summary>
        public static void PerformBtnClick(ref Button aBtn)
        {
            try
            {
                SendMessage((int)aBtn.Handle, BN_CLICKED, 0, -1);
            }
            catch (Exception)
            {
               
            }

        }

        /// <summary>
        /// Busy-waits on the wall clock until aDelay microseconds, 10 ticks of 100 ns each, have
        /// passed. The thread stays fully busy for the whole wait.
        /// </summary>
        private static void uSecDelay(int aDelay)
        {

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The 10L makes the multiplication 64-bit, so a large aDelay does not overflow int.
            // Resolution is limited by the system clock, so short delays can last longer than
            // asked.
            TimeSpan time_start = new TimeSpan(DateTime.Now.Ticks);
           
            do
            {

            }while(DateTime.Now.Ticks - time_start.Ticks < aDelay * 10L);

            sw.Stop();
        }

        /// <summary>
        /// Writes the exception's type, message and stack trace, as given by ToString, to the
        /// console.
        /// </summary>
        public static void PrintException(Exception e1)
        {
            Console.WriteLine(e1.ToString());
        }

 

        /// <summary>
        /// Removes all rows but keeps the columns, with the clear bracketed by BeginInit and
        /// EndInit. Failures are printed to the console rather than written to an error file.
        /// </summary>
        public static void ClearDataTable(ref DataTable aOldTable)
        {
            try
            {
                aOldTable.BeginInit();
                aOldTable.Rows.Clear();
                aOldTable.EndInit();
            }
            catch (Exception e)
            {
                PrintException(e);
            }
         
        }

        /// <summary>
        /// Makes the grid read-only with Linen alternating rows, then rebuilds the data set and
        /// both tables with one string column per name in aUpdatedContentInfo.
        /// </summary>
        public static void InitializeDataGridDataSetDataTable(ref UserControlLib.SbDataGrid aDataGrid, ArrayList aUpdatedContentInfo, ref DataSet amyDataSet, ref DataTable aOldTable, ref DataTable aDummyTable)
        {
            aDataGrid.ReadOnly = true;
            aDataGrid.AlternatingBackColor = System.Drawing.Color.Linen;


            InitializeDataSetDataTable(aUpdatedContentInfo, ref amyDataSet, ref aOldTable, ref aDummyTable);
            
        }

        public static void InitializeDataGridDataSetDataTable(ref UserControlLib.SbDataGrid aDataGrid, ref DataSet amyDataSet, ref DataTable aOldTable, ref DataTable aDummyTable)
        {
            // Uses the class-level UpdatedContentInfo list as the column names.
            InitializeDataGridDataSetDataTable(ref aDataGrid, UpdatedContentInfo, ref amyDataSet, ref aOldTable, ref aDummyTable);

        }

        /// <summary>
        /// Empties the data set of its tables, strips both tables of rows and columns, and gives
        /// each the same string columns in list order. Both tables are then added back to the data
        /// set. Each entry must be a string and the names must be distinct, or the cast or
        /// Columns.Add throws. An empty list leaves two tables with no columns.
        /// </summary>
        public static void InitializeDataSetDataTable(ArrayList aUpdatedContentInfo, ref DataSet amyDataSet, ref DataTable aOldTable, ref DataTable aDummyTable)
        {
            amyDataSet.Clear();
            // Removing the tables first matters, because adding a table that already belongs to
            // this data set throws.
            amyDataSet.Tables.Clear();

            aOldTable.Clear();
            aOldTable.Rows.Clear();
            aOldTable.Columns.Clear();

            aDummyTable.Clear();
            aDummyTable.Rows.Clear();
            aDummyTable.Columns.Clear();

            for (int aIndex = 0; aIndex < aUpdatedContentInfo.Count; aIndex++)
            {

                aOldTable.Columns.Add((string)aUpdatedContentInfo[aIndex], typeof(System.String));
                aDummyTable.Columns.Add((string)aUpdatedContentInfo[aIndex], typeof(System.String));

                
            }
           
            amyDataSet.Tables.Add(aOldTable);
            amyDataSet.Tables.Add(aDummyTable);

           

        }

        /// <summary>
        /// A public pass-through that returns the result of the class's LockWindowUpdate interop
        /// call for the given window handle.
        /// </summary>
        public static int LockWindowUpdate0(int	hwndLock)

        {

	      return(LockWindowUpdate(hwndLock));
        }
        /// <summary>
        /// Adds one new row whose first column holds aNo as text, while the other columns keep
        /// their defaults. The table needs at least one column, or the indexer throws.
        /// </summary>
        public static void AddDummyData(ref DataTable aDataTable, int aNo)
        {
            
            DataRow curRow;

            curRow = aDataTable.NewRow();
            int aIndex = 0;
          
            curRow[aIndex++] = aNo.ToString();

            aNo++;

            aDataTable.Rows.Add(curRow);

        }
    }
}
