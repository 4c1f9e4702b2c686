using System;
using System.Collections.Generic;
using System.Text;
using System.Management;

using System.IO;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using ZalleVia.WAC.Common;
using Microsoft.Win32;

namespace UtilLib
{
    /// <summary>
    /// Static helper routines for conversions, checksums, files, logging and registry settings.
    /// </summary>
    public partial class Util
    {
        #region Public Methods

        /// <summary>
        /// ORs a little-endian 32 bit value read from the byte array into aData.
        /// </summary>
        /// <param name="aBuffer"></param>
        /// <param name="aOffsetInBuffer"></param>
        /// <param name="aData"></param>
        public static void LoadUInt32FromByteArray(ref byte[] aBuffer, int aOffsetInBuffer, ref UInt32 aData)
        {
            // Each byte is ORed into the existing value rather than assigned, so callers must
            // clear aData first or old bits survive. For example, bytes 78 56 34 12 at the offset
            // give 0x12345678 only when aData starts at 0.
            aData = aData | (UInt32)aBuffer[aOffsetInBuffer];
            aData = aData | (UInt32)aBuffer[(aOffsetInBuffer + 1)] << 8;
            aData = aData | (UInt32)aBuffer[(aOffsetInBuffer + 2)] << 16;
            aData = aData | (UInt32)aBuffer[(aOffsetInBuffer + 3)] << 24;
        }

        /// <summary>
        /// ORs a big-endian 64 bit value read from the byte array into aData.
        /// </summary>
        /// <param name="aBuffer"></param>
        /// <param name="aOffsetInBuffer"></param>
        /// <param name="aData"></param>
        public static void LoadUInt64FromByteArrayBE(ref byte[] aBuffer, int aOffsetInBuffer, ref UInt64 aData)
        {
            // Big-endian order puts the first byte in the top bits, so bytes 01 02 03 04 05 06 07
            // 08 give 0x0102030405060708. As with the 32 bit loader, aData must be zero on entry.
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer)]) << 56; 
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer + 1)]) << 48;
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer + 2)]) << 40;
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer + 3)]) << 32;
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer + 4)]) << 24;
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer + 5)]) << 16;
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer + 6)]) << 8;
            aData = aData | ((UInt64)aBuffer[(aOffsetInBuffer + 7)]);
        }

        /// <summary>
        /// Stores a 64 bit value into the byte array in big-endian order.
        /// </summary>
        /// <param name="aData"></param>
        /// <param name="aBuffer"></param>
        /// <param name="aOffsetInBuffer"></param>
        public static void StoreUInt64ToByteArrayBE(UInt64 aData, ref byte[] aBuffer, int aOffsetInBuffer)
        {
            // Writes eight bytes from aOffsetInBuffer onward, most significant first. The buffer
            // needs at least aOffsetInBuffer + 8 bytes or the indexer throws.
            aBuffer[(aOffsetInBuffer)] = (byte)( ( aData >> 56 ) & 0xFF);
            aBuffer[(aOffsetInBuffer + 1)] = (byte)((aData >> 48) & 0xFF);
            aBuffer[(aOffsetInBuffer + 2)] = (byte)((aData >> 40) & 0xFF);
            aBuffer[(aOffsetInBuffer + 3)] = (byte)((aData >> 32) & 0xFF);
            aBuffer[(aOffsetInBuffer + 4)] = (byte)((aData >> 24) & 0xFF);
            aBuffer[(aOffsetInBuffer + 5)] = (byte)((aData >> 16) & 0xFF);
            aBuffer[(aOffsetInBuffer + 6)] = (byte)((aData >> 8) & 0xFF);
            aBuffer[(aOffsetInBuffer + 7)] = (byte)((aData) & 0xFF);
        }

        /// <summary>
        /// Stores a 64 bit value into the byte array in little-endian order.
        /// </summary>
        /// <param name="aData"></param>
        /// <param name="aBuffer"></param>
        /// <param name="aOffsetInBuffer"></param>
        public static void StoreUInt64ToByteArrayLE(UInt64 aData, ref byte[] aBuffer, int aOffsetInBuffer)
        {
            
            // Least significant byte first, so 0x0102030405060708 is stored as 08 07 06 05 04 03
            // 02 01.
            aBuffer[(aOffsetInBuffer + 0)] = (byte)((aData) & 0xFF);
            aBuffer[(aOffsetInBuffer + 1)] = (byte)((aData >> 8) & 0xFF);
            aBuffer[(aOffsetInBuffer + 2)] = (byte)((aData >> 16) & 0xFF);
            aBuffer[(aOffsetInBuffer + 3)] = (byte)((aData >> 24) & 0xFF);
            aBuffer[(aOffsetInBuffer + 4)] = (byte)((aData >> 32) & 0xFF);
            aBuffer[(aOffsetInBuffer + 5)] = (byte)((aData >> 40) & 0xFF);
            aBuffer[(aOffsetInBuffer + 6)] = (byte)((aData >> 48) & 0xFF);
            aBuffer[(aOffsetInBuffer + 7)] = (byte)((aData >> 56) & 0xFF);
            
        }

        /// <summary>
        /// Gets the Directory Name and File Name given the full path
        /// </summary>
        /// <param name="aFullName">Input: C:\Projects\Firmware\DSP\boot0.S3</param>
        /// <param name="aDirName">Output:C:\Projects\Firmware\DSP</param>
        /// <param name="aFileName">Output:boot0.S3</param>
        public static void GetDirNameFileName(string aFullName, ref string aDirName, ref string aFileName)
        {
            try
            {
                // GetDirectoryName returns null for a root such as "C:\". If an exception is
                // thrown, both outputs are left unchanged.
                aDirName = Path.GetDirectoryName(aFullName);
                aFileName = Path.GetFileName(aFullName);
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
        }

        /// <summary>
        /// Checks whether s lies within the given address range
        /// </summary>
        /// <param name="s"></param>
        /// <param name="aMin"></param>
        /// <param name="aMax"></param>
        /// <returns></returns>
        public static bool IsAddressWithinAddressRange(string s, uint aMin, uint aMax)
        {
            uint Address = 0;
            string strAddress = "";
            bool lineWasFound = false;
            // Only lines starting with "S3" are checked; every other line returns false. An empty
            // string throws, and a one-character "S" line throws as well.
            if (s[0] == 'S')
            {
                if (s[1] == '3')
                {
                    // The four characters starting at index 5 are parsed as hex. If the parse
                    // fails, Address stays 0, so the range check then runs against 0.
                    strAddress = s.Substring(5, 4);
                    Util.GetDWordFromHexaAsciiString(strAddress, 0, UInt32.MaxValue, ref Address);
                    if (Address >= aMin && Address <= aMax)
                    {
                        lineWasFound = true;
                    }
                }
            }

            return lineWasFound;

        }

        /// <summary>
        /// Returns the byte sum of aLength bytes from aBuffer (overflow wraps around).
        /// It is called the check sum. 
        /// </summary>
        /// <param name="aBuffer">Input buffer from which checksum is computed</param>
        /// <param name="aLength">Number of bytes for which the checksum is computed</param>
        /// <returns>Check Sum</returns>
        public static byte GenerateCheckSum(ref byte[] aBuffer, int aLength)
        {
            // The byte sum wraps modulo 256, so 0xFF + 0x02 gives 0x01. A length of 0 returns 0.
            byte aCheckSum = 0;

            for (int i = 0; i < aLength; i++)
            {
                aCheckSum += aBuffer[i];
            }

            return aCheckSum;
        }

        /// <summary>
        /// Gets a value for given input byte from the given bit positions (bit position starts from 0)
        /// </summary>
        /// <param name="aData">Input byte from which a specific input byte is computed</param>
        /// <param name="aStartPos">Start bit number</param>
        /// <param name="aEndPos">End bit number</param>
        /// <param name="aResult">Output buffer loaded with result</param>
        /// <returns>ERROR_CODE.OK if operation is successful, ERROR_CODE.ERROR otherwise</returns>
        public static ERROR_CODE GetBitInfo(byte aData, BIT_NO aStartPos,
                                            BIT_NO aEndPos, ref byte aResult)
        {
            // aStartPos should be <= aEndPos
            ERROR_CODE aErrorCode = ERROR_CODE.ERROR;
            // A reversed bit range is rejected before any mask is built. Equal start and end
            // select a single bit.
            if (((int)aEndPos - (int)aStartPos) < 0) { return aErrorCode; }
            aErrorCode = ERROR_CODE.OK;
            UInt32 aMask32 = 0;
            int aBitsTobeSelected = 0;
            // Builds a run of ones as wide as the field. For start 2 and end 4 the loop makes
            // 0x07, and the shift below turns it into 0x1C.
            for (aBitsTobeSelected = (int)aEndPos - (int)aStartPos + 1; aBitsTobeSelected > 0; aBitsTobeSelected--)
            {
                aMask32 <<= 1;
                aMask32 |= 0x01;
            }
            aMask32 = aMask32 << (int)aStartPos;
            byte aMask = (byte)(aMask32);
            aMask = (byte)(aMask & aData);
            // The field is shifted down to bit 0. For example, 0xB5 & 0x1C = 0x14, and 0x14 >> 2 =
            // 0x05.
            aMask = (byte)(aMask >> ((int)aStartPos));
            aResult = aMask;
            return aErrorCode;
        }

        /// <summary>
        /// Sets a value for the given bit positions. The value is retained for bit positions outsides the setvalue
        /// </summary>
        /// <param name="aOriginalData">Input byte which is used for retaining bit positions</param>
        /// <param name="aStartPos">Start bit number</param>
        /// <param name="aEndPos">End bit number</param>
        /// <param name="aData">Input byte to be set</param>
        /// <param name="aResultData">Output byte loaded with result</param>
        /// <returns>ERROR_CODE.OK if operation is successful, ERROR_CODE.ERROR otherwise</returns>
        public static ERROR_CODE SetBitInfo(byte aOriginalData, BIT_NO aStartPos,
                                            BIT_NO aEndPos, byte aData, ref byte aResultData)
        {
            ERROR_CODE aErrorCode = ERROR_CODE.ERROR;
            if (((int)aEndPos - (int)aStartPos) < 0) { return aErrorCode; }
            aErrorCode = ERROR_CODE.OK;
            UInt32 aMask32 = 0;
            int aBitsTobeSet = 0;
            for (aBitsTobeSet = (int)aEndPos - (int)aStartPos + 1; aBitsTobeSet > 0; aBitsTobeSet--)
            {
                aMask32 <<= 1;
                aMask32 |= 0x01;
            }
            aMask32 = aMask32 << (int)aStartPos;
            byte aResult = aOriginalData;
            // Only the field bits are cleared, so all bits outside the field keep their original
            // value. For example, original 0xFF with start 4 and end 7 gives mask 0xF0, which
            // leaves 0x0F.
            aResult = (byte)(aResult & ~aMask32);
            // The new value is placed at the field position. Continuing the example, data 0x3
            // becomes 0x30, and 0x0F | 0x30 gives 0x3F.
            aData = (byte)(aData << (int)(aStartPos));
            aResult = (byte)(aResult | aData);
            aResultData = aResult;
            return aErrorCode;
        }

        /// <summary>
        /// This is the 32 bit form of the byte overload above, with the same mask construction and
        /// the same rejection of a reversed range.
        /// </summary>
        public static ERROR_CODE SetBitInfo(UInt32 aOriginalData, BIT_NO aStartPos,
                                           BIT_NO aEndPos, UInt32 aData, ref UInt32 aResultData)
        {
            ERROR_CODE aErrorCode = ERROR_CODE.ERROR;
            if (((int)aEndPos - (int)aStartPos) < 0) { return aErrorCode; }
            aErrorCode = ERROR_CODE.OK;
            UInt32 aMask32 = 0;
            int aBitsTobeSet = 0;
            for (aBitsTobeSet = (int)aEndPos - (int)aStartPos + 1; aBitsTobeSet > 0; aBitsTobeSet--)
            {
                aMask32 <<= 1;
                aMask32 |= 0x01;
            }
            aMask32 = aMask32 << (int)aStartPos;
            UInt32 aResult = aOriginalData;
            // Clears the field bits and keeps everything outside them. For start 8 and end 15 the
            // mask is 0x0000FF00.
            aResult = aResult & ~aMask32;
            aData = aData << (int)aStartPos;
            aResult = aResult | aData;
            aResultData = aResult;
            return aErrorCode;
        }

        /// <summary>
        /// Given a reference to a ListView widget, it makes every column as large as 
        /// possible.
        /// </summary>
        /// <param name="aListView"></param>
        public static void MaximizeColumnWidth(ListView aListView)
        {
            for (int i = 0; i < aListView.Columns.Count; i++)
            {
                // In Windows Forms a column width of -2 sizes the column to fit both its header
                // and its contents.
                aListView.Columns[i].Width = -2;
            }
        }


        /// <summary>
        /// Computes the 32 bit checksum by summing up all data
        /// </summary>
        /// <param name="aBuffer"></param>
        /// <param name="aOffetInBuffer"></param>
        /// <param name="aLength"></param>
        /// <returns></returns>
        public static UInt32 GenerateCheckSum32(ref byte[] aBuffer, int aOffetInBuffer, int aLength)
        {
            // The sum wraps modulo 2^32. Bytes are read from aOffetInBuffer up to aOffetInBuffer +
            // aLength - 1.
            UInt32 aCheckSum = 0;

            for (int i = 0; i < aLength; i++)
            {
                aCheckSum += aBuffer[i + aOffetInBuffer];
            }

            return aCheckSum;
        }

        // Calculates the 32 bit CRC from a buffer.
        public static UInt32 GenerateCRC32(ref byte[] aBuffer, int aOffetInBuffer, int aLength)
        {
            // A new Crc32 instance is created on every call, so no state carries over from one
            // buffer to the next.
            Crc32 crc32 = new Crc32();
            
            return crc32.ComputeChecksum(aBuffer, aOffetInBuffer, aLength);
        }


        /// <summary>
        /// Checks whether aFoundCheckSum matches with check sum computed for aLength bytes
        /// from aBuffer
        /// </summary>
        /// <param name="aBuffer">Buffer from which checksum is computed</param>
        /// <param name="aLength">Length of the buffer</param>
        /// <param name="aFoundCheckSum">Check sum</param>
        /// <returns>true if check sum is valid, otherwise false</returns>
        public static bool IsValidCheckSum(ref byte[] aBuffer, int aLength, byte aFoundCheckSum)
        {
            byte aComputedCheckSum = GenerateCheckSum(ref aBuffer, aLength);
            if (aComputedCheckSum != aFoundCheckSum)
                return false;
            return true;
        }

        /// <summary>
        /// Checks whether check sum computed for the given buffer is valid
        /// The last byte in the buffer is assumed to be the check sum
        /// </summary>
        /// <param name="aBuffer">Buffer from which checksum is computed</param>
        /// <param name="aBufferLength">Length of the buffer</param>
        /// <returns>true if check sum is valid, otherwise false</returns>
        public static bool IsValidCheckSum(ref byte[] aBuffer, int aBufferLength)
        {
            // The checksum covers every byte except the last, and the last byte holds the expected
            // sum. For example, for 01 02 03 06 the sum 1 + 2 + 3 = 6 matches. An empty buffer
            // throws on the index.
            return IsValidCheckSum(ref aBuffer, aBufferLength - 1, aBuffer[aBufferLength - 1]);
        }

        /// <summary>
        /// Saves a value to a registry key
        /// </summary>
        /// <param name="aKey"></param>
        /// <param name="aValue"></param>
        public static void Save2Registry(string aKey, string aValue)
        {
            try
            {
                // The key is opened writable. OpenSubKey returns null when the key does not exist,
                // and then nothing is written because the key is never created here.
                mRegistryKey = Registry.CurrentUser.OpenSubKey("Software\\" + mComanyName + "\\" + mProductName, true);


                if (mRegistryKey == null)
                {
                    return;
                }
                try
                {

                    mRegistryKey.SetValue(aKey, aValue);
                }
                catch (Exception e)
                {
                    LogException(ref e);
                }
                mRegistryKey.Close();

            }
            catch (Exception)
            {
            }
        }

        public static string LoadFromRegistry(string aKey, string aDefaultValue)
        {
            string aValue = "";
            try
            {
                // When the product key is missing, an empty string comes back, not aDefaultValue,
                // and no default is written.
                mRegistryKey = Registry.CurrentUser.OpenSubKey("Software\\" + mComanyName + "\\" + mProductName);

                if (mRegistryKey == null)
                {
                    return "";
                }
                try
                {
                    // GetValue returns null for a missing value. The ToString call then throws,
                    // which is logged and leaves aValue empty, so the default is written below.
                    aValue = mRegistryKey.GetValue(aKey).ToString();
                }
                catch (Exception e)
                {
                    LogException(ref e);
                }
                mRegistryKey.Close();
                // An existing but empty value is also replaced by the default and written back to
                // the registry.
                if (aValue == null || aValue == "")
                {
                    Save2Registry(aKey, aDefaultValue);
                    aValue = aDefaultValue;
                }
            }
            catch (Exception)
            {
            }
            return aValue;
        }

        public static string LoadFromRegistry(string aKey, string aDefaultValue, ref bool aKeyWasFound)
        {
            string aValue = "";
            try
            {
                // aKeyWasFound becomes true only when the value exists and converts to a string. A
                // stored empty value still counts as found, although the default is then written
                // over it.
                aKeyWasFound = false;
                mRegistryKey = Registry.CurrentUser.OpenSubKey("Software\\" + mComanyName + "\\" + mProductName);

                if (mRegistryKey == null)
                {
                    return "";
                }
                try
                {
                    // A missing value throws on ToString before aKeyWasFound is set, so it stays
                    // false.
                    aValue = mRegistryKey.GetValue(aKey).ToString();
                    aKeyWasFound = true;
                }
                catch (Exception e)
                {
                    LogException(ref e);
                }
                mRegistryKey.Close();
                if (aValue == null || aValue == "")
                {
                    Save2Registry(aKey, aDefaultValue);
                    aValue = aDefaultValue;
                }
            }
            catch (Exception)
            {
            }
            return aValue;
        }


        /// <summary>
        /// Gets date and time in a formatted string. 
        /// E.g. "05/13/2008 06:40:48"
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeInString()
        {
            DateTime t = DateTime.Now;
            // The format is month first, zero padded, for example "05/13/2008 06:40:48". Hours
            // come from the 24 hour clock.
            string aString = String.Format("{0:d2}/{1:d2}/{2:d4} {3:d2}:{4:d2}:{5:d2}",
                      t.Month, t.Day, t.Year, t.Hour, t.Minute, t.Second);
            return aString;
        }

        /// <summary>
        /// Gets date and time with milliseconds in a formatted string. 
        /// E.g. "05/13/2008 06:40:48:123"
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeInString(bool amSec)
        {
            DateTime t = DateTime.Now;
            // Milliseconds follow the seconds after a colon and are padded to three digits, for
            // example ":007".
            string aString = String.Format("{0:d2}/{1:d2}/{2:d4} {3:d2}:{4:d2}:{5:d2}:{6:d3}",
                      t.Month, t.Day, t.Year, t.Hour, t.Minute, t.Second,t.Millisecond);
            return aString;
        }

        /// <summary>
        /// Gets date in string format with '/' separated e.g. GetDateInString() returns 05/13/2008
        /// </summary>
        /// <returns></returns>
        public static string GetDateInString()
        {
            DateTime t = DateTime.Now;
            string aString = String.Format("{0:d2}/{1:d2}/{2:d4}",
                      t.Month, t.Day, t.Year);
            return aString;
        }

        /// <summary>
        /// Gets time in string format with ':' separated e.g. GetTimeInString() returns 03:08:42.123
        /// </summary>
        /// <returns></returns>
        public static string GetTimeInString(bool amSec)
        {
            DateTime t = DateTime.Now;
            // Here the milliseconds follow a period, not the colon used in the date-time form.
            string aString = String.Format("{0:d2}:{1:d2}:{2:d2}.{3:d3}",
                      t.Hour, t.Minute, t.Second, t.Millisecond);
            return aString;
        }

        /// <summary>
        /// Writes a string to console
        /// </summary>
        public static void Log2Console(ref string aData, bool aLog2Console)
        {
            if (false == aLog2Console)
            {
                return;
            }
            Console.WriteLine(GetDateTimeInString(true) + " " + aData);
        }

        /// <summary>
        /// Writes a string to file
        /// </summary>
        public static void Log2File(string aFileName, string aData, bool aLog2File)
        {
            // An empty file name turns logging off. File.AppendText creates the file if it does
            // not exist, and I/O exceptions are not caught here.
            if (false == aLog2File || (aFileName == ""))
            {
                return;
            }
            StreamWriter objStreamWriter = File.AppendText(aFileName);
            objStreamWriter.WriteLine(GetDateTimeInString(true) + " " + aData);
            objStreamWriter.Close();
        }

        /// <summary>
        /// Writes a byte to file in "0x??" hex ascii format
        /// </summary>
        /// <param name="aFileName"></param>
        /// <param name="aData"></param>
        /// <param name="aLog2File"></param>
        public static void Log2File(string aFileName, byte aData, bool aLog2File)
        {
            if (false == aLog2File || (aFileName == ""))
            {
                return;
            }
            StreamWriter objStreamWriter = File.AppendText(aFileName);
            string aLog = string.Format("0x{0:x02}", aData);
            objStreamWriter.WriteLine(GetDateTimeInString(true) + " " + aLog);
            objStreamWriter.Close();
        }

        /// <summary>
        /// Writes a char to file
        /// </summary>
        /// <param name="aFileName"></param>
        /// <param name="aData"></param>
        /// <param name="aLog2File"></param>
        public static void Log2File(string aFileName, char aData, bool aLog2File)
        {
            if (false == aLog2File || (aFileName == ""))
            {
                return;
            }
            StreamWriter objStreamWriter = File.AppendText(aFileName);
            objStreamWriter.WriteLine(GetDateTimeInString(true) + " " + aData);
            objStreamWriter.Close();
        }

        /// <summary>
        /// Writes an array of bytes to file, each in "0x??" hex ascii format
        /// </summary>
        /// <param name="aFileName"></param>
        /// <param name="aData"></param>
        /// <param name="aLog2File"></param>
        public static void Log2File(string aFileName, byte[] aData, bool aLog2File)
        {
            if (false == aLog2File || (aFileName == ""))
            {
                return;
            }
            StreamWriter objStreamWriter = File.AppendText(aFileName);
            string aLog = "";
            // Each byte becomes "0x??" followed by a space, so the logged line ends with a
            // trailing space. An empty array logs only the timestamp.
            foreach (byte aDataItem in aData)
            {
                aLog += String.Format("0x{0:x02} ", aDataItem);
            }
            objStreamWriter.WriteLine(GetDateTimeInString(true) + " " + aLog);
            objStreamWriter.Close();
        }
        /// <summary>
        /// Log the data to file as one string of hex digits. 
        /// </summary>
        /// <param name="aData">Data to be logged</param>
        /// <param name="aLog2File">Whether to log to file or not</param>
        public static void Log2File(ref byte[] aData, bool aLog2File)
        {
            if (false == aLog2File )
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            string aAscii = "";
            // A null array is logged as an empty string instead of throwing.
            if (aData != null)
            {
                foreach (byte b in aData)
                {
                    // The bytes are joined with no separator or prefix, so 0x0A 0xFF logs as
                    // "0aff".
                    aAscii = String.Format("{0:x02}", b);
                    sb.Append(aAscii);
                }
            }
            string aLog = sb.ToString();
            Log2File(ref aLog, aLog2File);
        }

        /// <summary>
        /// Gets an UInt32 from a given Hexa Ascii string.A Hexa Ascii string is string that contains
        /// Hexadecimal data into "Ascii" form. E.g. "1234_5678" or "00AB1234"
        /// aMin, aMax specify the permissible range for Result.
        /// The aString can be "0x1234_5678" type or "12345678" type
        /// </summary>
        /// <param name="aString"></param>
        /// <param name="aMin"></param>
        /// <param name="aMax"></param>
        /// <param name="aResult"></param>
        /// <returns></returns>
        public static ERROR_CODE GetUInt32FromHexAsciiString(string aString, uint aMin, uint aMax, ref uint aResult)
        {
            string hexaAsciiString = aString;
            try
            {
                // "0x" is removed wherever it appears, not only as a prefix, and underscores are
                // dropped. For example, "0x1234_5678" becomes "12345678".
                hexaAsciiString = hexaAsciiString.Replace("0x", "");
                hexaAsciiString = hexaAsciiString.Replace("_", "");
                hexaAsciiString = hexaAsciiString.TrimStart(null);
                hexaAsciiString = hexaAsciiString.TrimEnd(null);
                try
                {
                    // aResult is written before the range check, so an out-of-range value is still
                    // returned through aResult together with ERROR.
                    aResult = Convert.ToUInt32(hexaAsciiString, 16);
                }
                catch (Exception)
                {
                    return ERROR_CODE.ERROR;
                }
                // Both aMin and aMax are inclusive.
                if (aResult >= aMin && aResult <= aMax)
                {
                    return ERROR_CODE.OK;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return ERROR_CODE.ERROR;
        }
        public static ERROR_CODE GetInt32FromHexAsciiString(string aString, int aMin, int aMax, ref int aResult)
        {
            string hexaAsciiString = aString;
            // Unlike the unsigned 32 bit parser, a null aString throws here because these lines
            // sit outside the try.
            hexaAsciiString = hexaAsciiString.Replace("0x", "");
            hexaAsciiString = hexaAsciiString.Replace("_", "");
            hexaAsciiString = hexaAsciiString.TrimStart(null);
            hexaAsciiString = hexaAsciiString.TrimEnd(null);
            try
            {
                // Base 16 parsing into a signed type reads the two's complement bit pattern, so
                // "FFFFFFFF" gives -1 and "80000000" gives int.MinValue.
                aResult = Convert.ToInt32(hexaAsciiString, 16);
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
            if (aResult >= aMin && aResult <= aMax)
            {
                return ERROR_CODE.OK;
            }
            return ERROR_CODE.ERROR;
        }
        public static ERROR_CODE GetUInt32FromAsciiString(string aString, uint aMin, uint aMax, ref uint aResult)
        {
            string hexaAsciiString = aString;
            hexaAsciiString = hexaAsciiString.Replace("0x", "");
            hexaAsciiString = hexaAsciiString.Replace("_", "");
            hexaAsciiString = hexaAsciiString.TrimStart(null);
            hexaAsciiString = hexaAsciiString.TrimEnd(null);
            try
            {
                // The digits are parsed in base 10 after the hex-style cleanup, so "1_000" is read
                // as 1000.
                aResult = Convert.ToUInt32(hexaAsciiString, 10);
            }
            catch (Exception)
            {
                return ERROR_CODE.ERROR;
            }

            if (aResult >= aMin && aResult <= aMax)
            {
                return ERROR_CODE.OK;
            }
            return ERROR_CODE.ERROR;
        }

      /// <summary>
      /// Gets an UInt16 from a given Hexa Ascii string.A Hexa Ascii string is string that contains
      /// Hexadecimal data into "Ascii" form. E.g. "1234" or "ABCD" or "00AB"
      /// aMin, aMax specify the permissible range for Result.
      /// The aString can be  "0x1234" type or "1234" type
      /// </summary>
      /// <param name="aString"></param>
      /// <param name="aMin"></param>
      /// <param name="aMax"></param>
      /// <param name="aResult"></param>
      /// <returns></returns>
        public static ERROR_CODE GetUInt16FromHexAsciiString(string aString, UInt16 aMin, UInt16 aMax, ref UInt16 aResult)
        {
            // Only the empty string is rejected up front. A string of spaces passes this check and
            // fails in the conversion.
            if (aString == "") { return ERROR_CODE.ERROR; }
            string hexaAsciiString = aString;
            hexaAsciiString = hexaAsciiString.Replace("0x", "");
            hexaAsciiString = hexaAsciiString.Replace("_", ""); // just in case user submits this
            hexaAsciiString = hexaAsciiString.TrimStart(null);
            hexaAsciiString = hexaAsciiString.TrimEnd(null);
            try
            {
                aResult = Convert.ToUInt16(hexaAsciiString, 16);
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
            if (aResult >= aMin && aResult <= aMax)
            {
                return ERROR_CODE.OK;
            }
            return ERROR_CODE.ERROR;
        }

        public static ERROR_CODE GetInt16FromHexAsciiString(string aString, Int16 aMin, Int16 aMax, ref Int16 aResult)
        {
            string hexaAsciiString = aString;
            hexaAsciiString = hexaAsciiString.Replace("0x", "");
            hexaAsciiString = hexaAsciiString.Replace("_", ""); // just in case user submits this
            hexaAsciiString = hexaAsciiString.TrimStart(null);
            hexaAsciiString = hexaAsciiString.TrimEnd(null);
            try
            {
                // The hex text is read as a 16 bit two's complement pattern, so "8000" gives
                // -32768 and "FFFF" gives -1.
                aResult = Convert.ToInt16(hexaAsciiString, 16);
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
            if (aResult >= aMin && aResult <= aMax)
            {
                return ERROR_CODE.OK;
            }
            return ERROR_CODE.ERROR;
        }
      /// <summary>
      /// Gets a Byte (UInt8 is another name for Byte) from a given Hexa Ascii string.A Hexa Ascii string is string that contains
      /// Hexadecimal data into "Ascii" form. E.g. "12" or "cd"
      /// aMin, aMax specify the permissible range for Result.
      /// The aString can be "0x12" or "12" type
      /// </summary>
      /// <param name="aString"></param>
      /// <param name="aMin"></param>
      /// <param name="aMax"></param>
      /// <param name="aResult"></param>
      /// <returns></returns>
        public static ERROR_CODE GetByteFromHexAsciiString(string aString, Byte aMin, Byte aMax, ref Byte aResult)
        {
            string hexaAsciiString = aString;
            hexaAsciiString = hexaAsciiString.Replace("0x", "");
            hexaAsciiString = hexaAsciiString.Replace("_", ""); // just in case user submits this
            hexaAsciiString = hexaAsciiString.TrimStart(null);
            hexaAsciiString = hexaAsciiString.TrimEnd(null);
            try
            {
                // More than two hex digits overflow a byte and throw, which returns ERROR. For
                // example, "1FF" fails.
                aResult = Convert.ToByte(hexaAsciiString, 16);
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
            if (aResult >= aMin && aResult <= aMax)
            {
                return ERROR_CODE.OK;
            }
            return ERROR_CODE.ERROR;
        }
        /// <summary>
        /// Converts a string containing Hexa Ascii into "Ascii" string. E.g. "54455354" (aHexaAsciiString) is returned as a "TEST" (Ascii String)
        /// </summary>
        /// <param name="aHexaAsciiString">string containing Hexa Ascii into "Ascii", e.g. "54455354"</param>
        /// <returns>a  string in "Ascii" format. E.g. "TEST" </returns>
        public static string GetStringFromHexaAsciiString(string aHexaAsciiString)
        {
            // Each pair of characters becomes one byte. With an odd length the last character is
            // ignored, and a non-hex pair throws.
            int length = aHexaAsciiString.Length / 2;
            byte[] aData = new byte[length];
            for (int i = 0; i < length; i++)
            {
                string s1 = aHexaAsciiString.Substring(0, 2);
                aHexaAsciiString = aHexaAsciiString.Remove(0, 2);
                aData[i] = Convert.ToByte(s1, 16);
            }
            return GetASCIICharFromHexUInt8Array(aData);
        }

        /// <summary>
        /// Generic method to convert a 32bit value into "0x????_????" format (where ? is an upper case hex digit). 
        /// </summary>
        /// <param name="aData"></param>
        /// <returns></returns>
        public static string GetUInt32HexaAsciiStringInSplittedFormat(uint aData)
        {
            string aString = "";

            // The value is split into two 16 bit halves, so 0x12345678 gives "0x1234_5678" with
            // upper-case digits.
            aString = String.Format("{0:x04}_{1:x04}", (aData >> 16) & 0xFFFF, aData & 0xFFFF);
            aString = aString.ToUpper();
            aString = "0x" + aString;

            return aString;
        }

        public static string GetUInt64HexaAsciiStringInSplittedFormat(ulong aData)
        {
            string aString = "";

            // Four 16 bit groups, high group first. For example, 0x0123456789ABCDEF gives
            // "0x0123_4567_89AB_CDEF".
            aString = String.Format("{0:x04}_{1:x04}_{2:x04}_{3:x04}", (aData >> 48) & 0xFFFF, (aData>> 32) & 0xFFFF, (aData >> 16) & 0xFFFF, aData & 0xFFFF);
            aString = aString.ToUpper();
            aString = "0x" + aString;

            return aString;
        }

        /// <summary>
        /// Converts UInt32 data into Hexa string format. E.g. 0x1234 (aData) will be converted to "0x00001234" (output aString)
        /// </summary>
        /// <param name="aData">input data</param>
        /// <returns>output string conatining UInt32 value in Hexa ascii string format</returns>
        public static string GetUInt32HexaAsciiStringFormat(uint aData)
        {
            string aString = "";

            aString = String.Format("{0:x08}", aData);
            aString = aString.ToUpper();
            aString = "0x" + aString;
            return aString;

        }

        /// <summary>
        /// Converts UInt16 data into Hexa string format. E.g. 0x12ab (aData) will be converted to "0x12AB" (output aString)
        /// </summary>
        /// <param name="aData">input data</param>
        /// <returns>output string conatining UInt16 value in Hexa ascii string format</returns>
        public static string GetUInt16HexaAsciiStringFormat(UInt16 aData)
        {
            string aString = "";
            aString = String.Format("{0:x04}", aData);
            aString = aString.ToUpper();
            aString = "0x" + aString;
            return aString;
        }

        /// <summary>
        /// Converts a UInt8 data into Hexa string format. E.g. 0xab (aData) will be converted to "0xAB" (output aString)
        /// </summary>
        /// <param name="aData">input data</param>
        /// <returns>output string conatining UInt8 value in Hexa ascii string format</returns>
        public static string GetUInt8HexaAsciiStringFormat(byte aData)
        {
            string ret_val = "";
            ret_val = String.Format("{0:x02}", aData);
            ret_val = ret_val.ToUpper();
            ret_val = "0x" + ret_val;
            return ret_val;
        }


        /// <summary>
        /// Fills the given ComboBox with given list
        /// </summary>
        /// <param name="aComboBox"></param>
        /// <param name="aList"></param>
        /// <param name="aSelectedIndex"></param>
        public static void FillComboBox(ref System.Windows.Forms.ComboBox aComboBox, string[] aList, int aSelectedIndex)
        {
            aComboBox.Items.Clear();
            foreach (string aString in aList)
            {
                aComboBox.Items.Add(aString);
            }
            // An index outside the list, including -1, leaves the combo box with no selection
            // change after it is refilled.
            if (aSelectedIndex != -1 && aSelectedIndex >= 0 && aSelectedIndex < aList.Length)
            {
                aComboBox.SelectedIndex = aSelectedIndex;

            }
        }

        /// <summary>
        /// Fills the given ComboBox with given list
        /// </summary>
        /// <param name="aComboBox"></param>
        /// <param name="aList"></param>
        /// <param name="aSelectedIndex">the widget will be selected for a given item</param>
        public static void FillComboBox(ref System.Windows.Forms.ComboBox aComboBox, System.Collections.ArrayList aList, int aSelectedIndex)
        {
            aComboBox.Items.Clear();
            // Each element is cast to string by foreach, so any non-string entry throws
            // InvalidCastException.
            foreach (string aString in aList)
            {

                aComboBox.Items.Add(aString);

            }
            if (aSelectedIndex != -1 && aSelectedIndex >= 0 && aSelectedIndex < aList.Count)
            {
                aComboBox.SelectedIndex = aSelectedIndex;

            }
        }

        /// <summary>
        /// reads a binary file into a list of bytes.
        /// </summary>
        /// <param name="aFileName"></param>
        /// <param name="aDataList"></param>
        /// <returns></returns>
        public static ERROR_CODE ReadBinaryFile(string aFileName, ref System.Collections.ArrayList aDataList)
        {
            ERROR_CODE ret_val = ERROR_CODE.ERROR;
            try
            {
                // The list is cleared before the file is opened, so a failed read leaves it empty.
                aDataList.Clear();
                using (System.IO.FileStream f1 = File.Open(aFileName, FileMode.Open, FileAccess.Read,FileShare.Read))
                {
                    System.IO.BinaryReader b1 = new System.IO.BinaryReader(f1);
                    System.IO.FileInfo info = new System.IO.FileInfo(aFileName);

                    // The whole file is read in one Read call into a buffer sized to the file
                    // length.
                    Int32 length = (Int32)info.Length;
                    byte[] aData = new byte[length];
                    b1.Read(aData, 0, length);
                    b1.Close();
                    f1.Close();
                    foreach (byte aElement in aData)
                    {
                        aDataList.Add(aElement);
                    }
                    ret_val = ERROR_CODE.OK;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return ret_val;
        }

        public static ERROR_CODE ReadBinaryFile(string aFileName, ref byte[] aData, int aNoOfBytesToBeRead, ref int aNoOfBytesRead, bool aPreAllocatedBufferSupplied)
        {
            ERROR_CODE ret_val = ERROR_CODE.ERROR;
            try
            {
                using (System.IO.FileStream f1 = File.Open(aFileName, FileMode.Open, FileAccess.Read,FileShare.Read))
                {
                    System.IO.BinaryReader b1 = new System.IO.BinaryReader(f1);
                    System.IO.FileInfo info = new System.IO.FileInfo(aFileName);
                    int length = 0;
                    // -1 means read the whole file. Any other count is capped at the file length.
                    if (aNoOfBytesToBeRead == -1)
                    {
                        length = (int)info.Length;
                    }
                    else
                    {
                        length = (aNoOfBytesToBeRead <= (int)info.Length) ? aNoOfBytesToBeRead : (int)info.Length;
                    }

                    // With a preallocated buffer, the caller's array is used as is and must hold
                    // at least length bytes.
                    if (aPreAllocatedBufferSupplied != true)
                    {
                        aData = new byte[length];
                    }
                    // This reports the length computed above, not the count returned by Read.
                    aNoOfBytesRead = length;
                    b1.Read(aData, 0, length);
                    b1.Close();
                    f1.Close();
                    ret_val = ERROR_CODE.OK;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return ret_val;
        }


        public static ERROR_CODE WriteBinaryFile(string aFileName, ref byte[] aData)
        {
            ERROR_CODE ret_val = ERROR_CODE.ERROR;
            try
            {
                // File.Create replaces an existing file and truncates it to the new data.
                using (System.IO.FileStream f1 = File.Create(aFileName))
                {
                    System.IO.BinaryWriter b1 = new System.IO.BinaryWriter(f1);
                    b1.Write(aData);
                    b1.Close();
                    f1.Close();
                    ret_val = ERROR_CODE.OK;
                }

            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return ret_val;
        }

        public static ERROR_CODE WriteStringToFile(string aFileName, string aData)
        {
            // An empty name is rejected. The writer overwrites any existing file.
            if (aFileName == "")
            {
                return ERROR_CODE.ERROR;
            }
            System.IO.StringWriter writer = new System.IO.StringWriter();
            try
            {
                using (System.IO.TextWriter tx1 = new System.IO.StreamWriter(aFileName))
                {
                    tx1.Write(aData);
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
            return ERROR_CODE.OK;
        }



        public static UInt32 ConvertHexaAsciiStringToUInt32(string aString)
        {
            aString = aString.Replace("0x", "");
            // HexNumber allows surrounding white space but no sign, no underscore and no "0x"
            // prefix, which is why the prefix is removed first. Bad input throws to the caller.
            return UInt32.Parse(aString, System.Globalization.NumberStyles.HexNumber);
        }



        public static ERROR_CODE WriteBinaryFile(string aFileName, ref byte[] aData, int aLength)
        {
            ERROR_CODE ret_val = ERROR_CODE.ERROR;
            // Path separators, the drive colon and other characters Windows forbids in file names
            // are stripped, so the file is always created in the current directory. For example,
            // "C:\out\img.bin" becomes "Coutimg.bin".
            aFileName = aFileName.Replace(":", "");
            aFileName = aFileName.Replace("\\", "");
            aFileName = aFileName.Replace("/", "");
            aFileName = aFileName.Replace("?", "");
            aFileName = aFileName.Replace("<", "");
            aFileName = aFileName.Replace(">", "");
            aFileName = aFileName.Replace("|", "");
            aFileName = aFileName.Replace("\"", "");
            try
            {
                using (System.IO.FileStream f1 = File.Create(aFileName))
                {
                    System.IO.BinaryWriter b1 = new System.IO.BinaryWriter(f1);
                    // -1 writes the whole array. Otherwise only the first aLength bytes are
                    // written.
                    if (aLength != -1)
                    {
                        b1.Write(aData, 0, aLength);
                    }
                    else
                    {
                        b1.Write(aData);
                    }
                    b1.Close();
                    f1.Close();
                    ret_val = ERROR_CODE.OK;
                }

            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return ret_val;

        }

        public static ERROR_CODE WriteBinaryFile(string aFileName, ref System.Collections.ArrayList aDataListInByte)
        {
            ERROR_CODE ret_val = ERROR_CODE.ERROR;
            try
            {
                using (System.IO.FileStream f1 = File.Create(aFileName))
                {
                    System.IO.BinaryWriter b1 = new System.IO.BinaryWriter(f1);

                    // Each element is unboxed as a byte, so an ArrayList holding ints throws
                    // InvalidCastException.
                    foreach (byte aByte in aDataListInByte)
                    {
                        b1.Write(aByte);
                    }
                    b1.Close();
                    f1.Close();
                    ret_val = ERROR_CODE.OK;
                }

            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return ret_val;
        }

        public static byte[] StrToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            // ASCII encoding turns any character above 0x7F into '?'.
            return encoding.GetBytes(str);
        }

        public static ERROR_CODE GetDWordFromHexaAsciiString(string aData, uint aMinValue, uint aMaxValue, ref uint aResult)
        {
            ERROR_CODE ret_val = ERROR_CODE.OK;
            aData = aData.TrimStart(null);
            aData = aData.TrimEnd(null);
            string HexaAsciiString = aData;
            // Only a lower-case "0x" at the start is removed here.
            if (HexaAsciiString.StartsWith("0x"))
            {
                HexaAsciiString = HexaAsciiString.Remove(0, 2);
            }
            try
            {

                uint result = Convert.ToUInt32(HexaAsciiString, 16);
                // Unlike the *FromHexAsciiString family, aResult is left unchanged when the value
                // is out of range, and ERROR_OUT_OF_RANGE separates that case from a parse error.
                if (result >= aMinValue && result <= aMaxValue)
                {
                    aResult = result;
                }
                else
                {
                    ret_val = ERROR_CODE.ERROR_OUT_OF_RANGE;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                ret_val = ERROR_CODE.ERROR;
            }
            return ret_val;
        }


        public static ERROR_CODE GetUInt32FromString(string aData, uint aMinValue, uint aMaxValue, ref uint aResult)
        {
            ERROR_CODE ret_val = ERROR_CODE.OK;
            aData = aData.TrimStart(null);
            aData = aData.TrimEnd(null);
            string DecAsciiString = aData;

            try
            {

                // Decimal only, so "0x10" fails to parse and returns ERROR.
                uint result = Convert.ToUInt32(DecAsciiString, 10);
                if (result >= aMinValue && result <= aMaxValue)
                {
                    aResult = result;
                }
                else
                {
                    ret_val = ERROR_CODE.ERROR_OUT_OF_RANGE;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                ret_val = ERROR_CODE.ERROR;
            }
            return ret_val;
        }

        public static ERROR_CODE GetUInt16FromString(string aData, UInt16 aMinValue, UInt16 aMaxValue, ref UInt16 aResult)
        {
            ERROR_CODE ret_val = ERROR_CODE.OK;
            aData = aData.TrimStart(null);
            aData = aData.TrimEnd(null);
            string DecAsciiString = aData;

            try
            {

                UInt16 result = Convert.ToUInt16(DecAsciiString, 10);
                if (result >= aMinValue && result <= aMaxValue)
                {
                    aResult = result;
                }
                else
                {
                    ret_val = ERROR_CODE.ERROR_OUT_OF_RANGE;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                ret_val = ERROR_CODE.ERROR;
            }
            return ret_val;
        }

        public static ERROR_CODE GetIntFromString(string aData, int aMinValue, int aMaxValue, ref int aResult)
        {
            ERROR_CODE ret_val = ERROR_CODE.OK;
            aData = aData.TrimStart(null);
            aData = aData.TrimEnd(null);
            string DecAsciiString = aData;

            try
            {

                // This overload parses with the current culture and accepts a leading sign, so
                // "-5" parses.
                int result = Convert.ToInt32(DecAsciiString);
                if (result >= aMinValue && result <= aMaxValue)
                {
                    aResult = result;
                }
                else
                {
                    ret_val = ERROR_CODE.ERROR_OUT_OF_RANGE;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                ret_val = ERROR_CODE.ERROR;
            }
            return ret_val;
        }



        public static Byte GetByteFromHexaAsciiString(string aData)
        {
            Byte aResult = 0;
            // The status is discarded, so an unparsable string returns 0, the same as "00".
            GetByteFromHexaAsciiString(aData, 0, 255, ref aResult);
            return aResult;
        }

        public static ERROR_CODE GetByteFromHexaAsciiString(string aData, Byte aMinValue, Byte aMaxValue, ref Byte aResult)
        {
            ERROR_CODE ret_val = ERROR_CODE.OK;
            aData = aData.TrimStart(null);
            aData = aData.TrimEnd(null);
            string HexaAsciiString = aData;
            if (HexaAsciiString.StartsWith("0x"))
            {
                HexaAsciiString = HexaAsciiString.Remove(0, 2);
            }
            try
            {

                Byte result = Convert.ToByte(HexaAsciiString, 16);
                if (result >= aMinValue && result <= aMaxValue)
                {
                    aResult = result;
                }
                else
                {
                    ret_val = ERROR_CODE.ERROR_OUT_OF_RANGE;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                ret_val = ERROR_CODE.ERROR;
            }
            return ret_val;
        }


        public static ERROR_CODE GetWordFromHexaAsciiString(string aData, ushort aMinValue, ushort aMaxValue, ref ushort aResult)
        {
            ERROR_CODE ret_val = ERROR_CODE.OK;
            aData = aData.TrimStart(null);
            aData = aData.TrimEnd(null);
            string HexaAsciiString = aData;
            if (HexaAsciiString.StartsWith("0x"))
            {
                HexaAsciiString = HexaAsciiString.Remove(0, 2);
            }
            try
            {

                ushort result = Convert.ToUInt16(HexaAsciiString, 16);
                if (result >= aMinValue && result <= aMaxValue)
                {
                    aResult = result;
                }
                else
                {
                    ret_val = ERROR_CODE.ERROR_OUT_OF_RANGE;
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                ret_val = ERROR_CODE.ERROR;
            }
            return ret_val;
        }

        public static string GetHexaAsciiByteStringRaw(uint aData)
        {
            string aString = "";
            // x02 sets a minimum width only, so a value above 0xFF prints in full. For example,
            // 0x1234 gives "1234".
            aString = String.Format("{0:x02}", aData);
            aString = aString.ToLower();
            return aString;

        }

        public static string GetHexaAsciiDWordStringRaw(uint aData)
        {
            string aString = "";
            aString = String.Format("{0:x08}", aData);
            aString = aString.ToLower();
            return aString;

        }

        public static string GetHexaAsciiByteString(uint aData)
        {
            string aString = "";
            aString = String.Format("{0:x02}", aData);
            aString = "0x" + aString.ToUpper();
            return aString;

        }
        public static string GetHexaAsciiWordString(uint aData)
        {
            string aString = "";
            aString = String.Format("{0:x04}", aData);
            aString = "0x" + aString.ToUpper();
            return aString;

        }
        public static string GetHexaAsciiDWordString(uint aData)
        {
            string aString = "";
            aString = String.Format("{0:x08}", aData);
            aString = "0x" + aString.ToUpper();
            return aString;

        }
        public static string GetHexaAsciiString(uint aData)
        {
            string aString = "";
            // No padding is applied, so 0x0A gives "0xA" and 0 gives "0x0".
            aString = String.Format("{0:x}", aData);
            aString = "0x" + aString.ToUpper();
            return aString;

        }
        public static string GetUIntString(uint aData)
        {
            string aString = "";
            aString = String.Format("{0:d}", aData);
            return aString;

        }
        #endregion
    }


}
