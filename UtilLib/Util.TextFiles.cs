/*
 * Static helpers for the Util partial class, covering text and Intel HEX file output, ListView
 * filling from flat row-major arrays, salted hashing, random test files, line cleanup for simple
 * script parsing, a 3-to-4 character encoding, recursive file search and setup-file save dialogs.
 * ListView building runs in two steps: CreateListView rebuilds columns from the header, then
 * UpdateListView replaces the rows. VerifyHash recovers the salt from a stored value and calls
 * ComputeHash again with it. ParseLine chains RemoveComment, RemoveSemiColone and
 * RemoveExtaWhiteSpaces. The file writers share process-wide mutexes, one per method, and send
 * caught exceptions to LogException instead of throwing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Resources;

using FTD2XX_NET;

using System.Net.NetworkInformation;

using System.Management;
using System.Security.Cryptography;
using System.Drawing.Imaging;

using System.Xml;

namespace UtilLib
{
    public partial class Util
    {
        /// <summary>
        /// Writes aBuffer as Intel HEX text, starting at address 0. Each 64 KiB chunk begins with
        /// an extended linear address record (type 04) holding the upper 16 address bits, followed
        /// by up to 2048 data records of at most 32 bytes. The output ends with an end-of-file
        /// record. Returns ERROR for an empty name or any exception and OK otherwise. A null name
        /// passes this check, but StreamWriter then throws inside the try, so the result is also
        /// ERROR.
        /// </summary>
        public static ERROR_CODE CreateIntelHexformat(string aFileName, ref byte[] aBuffer)
        {
            if (aFileName == "")
            {
                return ERROR_CODE.ERROR;
            }
            StringWriter sw = new StringWriter();
            try
            {
                using (TextWriter tw = new StreamWriter(aFileName))
                {
                    int lChunkSizeInBytes = 65536;

                    int lTotalSizeLeft = aBuffer.Length;
                    // Ceiling division by 65536. For example, 70000 bytes gives (70000 + 65535) /
                    // 65536 = 2 chunks. An empty buffer gives 0 chunks, so only the end-of-file
                    // record is written.
                    int lNoOfChunks = (aBuffer.Length + lChunkSizeInBytes - 1) / lChunkSizeInBytes;

                    String lResult = "";

                    // lBufId is both the read index into aBuffer and the absolute output address.
                    // It advances by one for each byte written, so the address records follow it.
                    UInt32 lBufId = 0;                  
                    UInt32 AddrHI = 0;

                    UInt32 EA = 0;

                    for (int i = 0; i < lNoOfChunks; i++)
                    {                        
                        // Upper 16 bits of the current address. At the start of the second chunk
                        // lBufId is 0x10000, which gives AddrHI = 1.
                        AddrHI = (lBufId & 0xFFFF0000) >> 16;
                        // The record checksum is the two's complement of the sum of byte count 2,
                        // type 4 and both address bytes. For AddrHI = 1 the sum is 7 and the low
                        // byte of ~7 + 1 is F9, which gives ":020000040001F9".
                        EA = 6 + ((AddrHI & 0xFF) + ((AddrHI >> 8) & 0xFF));
                        EA = 0x1 + ~EA;
                        lResult = String.Format(":02000004{0:x04}{1:x02}\r\n",
                            (UInt16)(AddrHI & 0xFFFF), (byte)(EA & 0xFF));
                        // The x format specifier produces lowercase hex, so each record is
                        // uppercased before it is written.
                        lResult = lResult.ToUpper();
                        tw.Write(lResult);                      
                        // 2048 records of 32 bytes is exactly 65536 bytes, which fills one chunk
                        // before the next address record is needed.
                        for (int j = 0; j < (2 * 1024); j++)
                        {
                            string lStr1 = "";
                            string lStr2 = ":";
                            string lStr3 = "";
                            string lStr4 = "";

                            int lCurrentSize;
                            UInt16 lAddrDL;
                            Byte lByte;
                            int n;

                            // The last record can be shorter. With 70000 bytes, the second chunk
                            // has 4464 bytes left, which gives 139 full records and one final
                            // 16-byte record.
                            lCurrentSize = (lTotalSizeLeft > 32) ? 32 : lTotalSizeLeft;
                            EA = 0;
                            lAddrDL = (UInt16)(lBufId & 0xFFFF);

                            // Data record header: byte count, low 16 bits of the address, and
                            // record type 00.
                            lStr3 = String.Format(":{0:x02}{1:x04}00",
                                 (byte)lCurrentSize, lAddrDL);

                            // The checksum starts with the count and both address bytes. Type 00
                            // adds nothing, and the data bytes are added in the loop below.
                            EA += ((uint)(lCurrentSize + ((lAddrDL >> 8) & 0xFF) + (lAddrDL & 0xFF)));

                            lStr2 = "";
                            lStr1 = "";
                            for (n = 0; n < lCurrentSize; n++)
                            {
                                lByte = aBuffer[lBufId];
                                
                                EA += lByte;
                                lStr1 = String.Format("{0:x02}", lByte);
                                lStr2 += lStr1;

                                lBufId++;
                            }

                            // Two's complement truncated to a byte, so all bytes of the record,
                            // including the checksum, sum to 0 modulo 256.
                            EA = (byte)(0x1 + ~EA);

                            lStr4 = String.Format("{0:x02}\r\n",(byte) EA );
                    
                            lStr3 += lStr2;
                            lStr3 += lStr4;
                    
                            lStr3 = lStr3.ToUpper();
                    
                            tw.Write(lStr3);

                            lTotalSizeLeft -= lCurrentSize;

                            // After the last byte is written, the inner loop is left here and the
                            // check below leaves the outer loop, so control goes straight to the
                            // end-of-file record.
                            if (lTotalSizeLeft == 0)
                            {
                                i = -1;
                                j = -1;
                                break;
                            }
                        }
                        if (lTotalSizeLeft == 0)
                        {
                            break;
                        }
                    }

                    // Type 01 end-of-file record with its fixed checksum FF.
                    string lStr = ":00000001FF\r\n";
                    tw.Write(lStr);

                    // The return sits inside the using block, so the writer is disposed and
                    // flushed before the caller sees OK.
                    return ERROR_CODE.OK;
                }
            }
            catch (Exception e)
            {
                // Records already written stay in the file, so a failure can leave a partial HEX
                // file behind.
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
        }

        /// <summary>
        /// Each byte becomes two lowercase hex digits followed by a space, so the result has a
        /// trailing space. For example, {0x0A, 0xFF} gives "0a ff ", and an empty array gives "".
        /// </summary>
        public static string ByteArrayToString(ref byte[] aData)
        {
            string lStr = "";
            string lTempStr = "";
            foreach (byte lEntry in aData)
            {
                lTempStr = String.Format("{0:x02}", lEntry);
                lStr += lTempStr;
                lStr += " ";
            }

            return lStr;
        }

        /// <summary>
        /// Decodes the bytes as ASCII, where bytes above 0x7F become '?'. NULs then become spaces
        /// and the ends are trimmed, so a NUL-padded fixed-size field comes out as its text alone,
        /// while NULs inside the text remain as spaces.
        /// </summary>
        public static string ConvertByteArrayToAsciiString(ref byte[] aData)
        {
            string str = System.Text.Encoding.ASCII.GetString(aData);
            // NUL is not whitespace for Trim, so it has to be turned into a space first for
            // trailing padding to be removed.
            str = str.Replace('\0', ' ');
            str = str.Trim();
            str = str.TrimEnd();
            str = str.TrimStart();
            return str;
        }

        /// <summary>
        /// After decoding, the text goes through RemoveExtaWhiteSpaces, which collapses runs of
        /// spaces, deletes tabs and trims the ends. Unlike ConvertByteArrayToAsciiString, NUL
        /// characters are left as they are.
        /// </summary>
        public static string ConvertByteArrayToAsciiStringNoTrim(ref byte[] aData)
        {
            string str = System.Text.Encoding.ASCII.GetString(aData);
            RemoveExtaWhiteSpaces(ref str);
            return str;
        }
        /// <summary>
        /// Decodes only the first aDataLength bytes and applies no cleanup. A length past the end
        /// of the array throws.
        /// </summary>
        public static string ConvertByteArrayToAsciiStringNoTrim(ref byte[] aData, int aDataLength)
        {
            string str = System.Text.Encoding.ASCII.GetString(aData, 0, aDataLength);
            return str;
        }
        
        
        /// <summary>
        /// Clears the view, adds one column per header entry (after passing it through TrimAll),
        /// then lets UpdateListView fill the rows. aData is a flat row-major list with
        /// aHeader.Length entries per row.
        /// </summary>
        public static void CreateListView(ref ListView aListView, ref string[] aHeader, ref string[] aData, bool aRegisterView)
        {
            aListView.Clear();
            aListView.Items.Clear();
            aListView.Columns.Clear();

            int lNoOfCol = aHeader.Length;
            int lNoOfRow = aData.Length / lNoOfCol;

            string str = "";
            foreach (string Entry in aHeader)
            {
                str = TrimAll(Entry, false);
                aListView.Columns.Add(str);
            }

            UpdateListView(ref aListView, ref aHeader, ref aData, aRegisterView);
        }

        /// <summary>
        /// Same flow for an ArrayList of cells, except that the header texts are added unchanged,
        /// without TrimAll.
        /// </summary>
        public static void CreateListView(ref ListView aListView, ref string[] aHeader, ref ArrayList aData, bool aRegisterView)
        {
            aListView.Clear();
            aListView.Items.Clear();
            aListView.Columns.Clear();

            int lNoOfCol = aHeader.Length;
            int lNoOfRow = aData.Count / lNoOfCol;
            
            foreach (string Entry in aHeader)
            {
                aListView.Columns.Add(Entry);
            }

            UpdateListView(ref aListView, ref aHeader, ref aData, aRegisterView);
        }
        
        
        /// <summary>
        /// Replaces all items with rows cut from the flat aData array. The row count uses integer
        /// division, so entries that do not fill a whole row are ignored. For example, 3 columns
        /// and 8 entries give 2 rows. An empty header makes the division throw
        /// DivideByZeroException.
        /// </summary>
        public static void UpdateListView(ref ListView aListView, ref string[] aHeader, ref string[] aData, bool aRegisterView)
        {
            int lNoOfCol = aHeader.Length;
            int lNoOfRow = aData.Length / lNoOfCol;

            aListView.Items.Clear();
            int lCounter = 0;
            string str = "";
            for (int i = 0; i < lNoOfRow; i++)
            {
                str = aData[lCounter];
                // In register view, a 10-character value starting with "0x" is split into 16-bit
                // halves, so "0x12345678" becomes "0x1234_5678". This applies to the first column
                // here and to the third column below.
                if ((aRegisterView == true) && (str.Length == 10) && (str.Substring(0, 2) == "0x"))
                {
                    str = str.Insert(6, "_");
                }


                ListViewItem item = new ListViewItem(str);
                lCounter++;
                for (int j = 1; j < lNoOfCol; j++)
                {
                    str = aData[lCounter];
                    // Among the sub-items, only column index 2 gets the underscore split. Other
                    // hex-looking cells are shown unchanged.
                    if ((aRegisterView == true) && (str.Length == 10) && (str.Substring(0, 2) == "0x") && (j == 2))
                    {
                        str = str.Insert(6, "_");
                    }
                    
                    item.SubItems.Add(str);
                    lCounter++;
                }
                aListView.Items.Add(item);
            }
            // Column widths are adjusted once, after every row has been added.
            MaximizeColumnWidth(aListView);
        }
        /// <summary>
        /// Same row logic over an ArrayList. Each cell is cast to string, so a non-string entry
        /// throws InvalidCastException.
        /// </summary>
        public static void UpdateListView(ref ListView aListView, ref string[] aHeader, ref ArrayList aData, bool aRegisterView)
        {
            int lNoOfCol = aHeader.Length;
            int lNoOfRow = aData.Count / lNoOfCol;

            aListView.Items.Clear();
            int lCounter = 0;
            string str = "";
            for (int i = 0; i < lNoOfRow; i++)
            {
                str = (string)aData[lCounter];
                if ((aRegisterView == true) && (str.Length == 10) && (str.Substring(0, 2) == "0x"))
                {
                    str = str.Insert(6, "_");
                }

                
                ListViewItem item = new ListViewItem(str);
                lCounter++;
                for (int j = 1; j < lNoOfCol; j++)
                {
                    str = (string)aData[lCounter];
                    if ((aRegisterView == true) && (str.Length == 10) && (str.Substring(0, 2) == "0x") && (j == 2))
                    {
                        str = str.Insert(6, "_");
                    }
                    
                    item.SubItems.Add(str);
                    lCounter++;
                }
                aListView.Items.Add(item);
            }
            MaximizeColumnWidth(aListView);
        }
        /// <summary>
        /// Here only the header count is used. The header texts are not read and the existing
        /// columns are left untouched.
        /// </summary>
        public static void UpdateListView(ref ListView aListView, ref ArrayList aHeader, ref ArrayList aData, bool aRegisterView)
        {
            int lNoOfCol = aHeader.Count;
            int lNoOfRow = aData.Count / lNoOfCol;

            aListView.Items.Clear();
            int lCounter = 0;
            string str = "";
            for (int i = 0; i < lNoOfRow; i++)
            {
                str = (string)aData[lCounter];
                if ((aRegisterView == true) && (str.Length == 10) && (str.Substring(0, 2) == "0x"))
                {
                    str = str.Insert(6, "_");
                }


                ListViewItem item = new ListViewItem(str);
                lCounter++;
                for (int j = 1; j < lNoOfCol; j++)
                {
                    str = (string)aData[lCounter];
                    if ((aRegisterView == true) && (str.Length == 10) && (str.Substring(0, 2) == "0x") && (j == 2))
                    {
                        str = str.Insert(6, "_");
                    }

                    item.SubItems.Add(str);
                    lCounter++;
                }
                aListView.Items.Add(item);
            }
            MaximizeColumnWidth(aListView);
        }
        /// <summary>
        /// Forwards to CreateListView, so the columns are rebuilt on every call, not just the rows.
        /// </summary>
        public static void UpdateListViewForRegisterDisplay(ref ListView aListView, ref string[] aColumnHeader, ref string[] aData, bool aRegisterView)
        {
            CreateListView(ref aListView, ref aColumnHeader, ref aData, aRegisterView);
        }

        public static void UpdateListViewForRegisterDisplay(ref ListView aListView, ref string[] aColumnHeader, ref ArrayList aData, bool aRegisterView)
        {
            CreateListView(ref aListView, ref aColumnHeader, ref aData, aRegisterView);
        }
        
        /// <summary>
        /// Hashes the UTF-8 bytes of plainText followed by the salt, then returns Base64 of the
        /// hash bytes followed by the same salt, which lets VerifyHash read the salt back. The
        /// algorithm name is case-insensitive; null or any unrecognized name selects MD5.
        /// </summary>
        public static string ComputeHash(string plainText,
                                         string hashAlgorithm,
                                         byte[] saltBytes)
        {
         
            // With no salt given, a fresh one is made, so two calls on the same text produce
            // different results.
            if (saltBytes == null)
            {
                int minSaltSize = 4;
                int maxSaltSize = 8;
                Random random = new Random();
 
                // The upper bound of Random.Next is exclusive, so the salt is 4 to 7 bytes long.
                int saltSize = random.Next(minSaltSize, maxSaltSize);
                saltBytes = new byte[saltSize];
 
                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                // GetNonZeroBytes fills the salt with random bytes, none of which is zero.
                rng.GetNonZeroBytes(saltBytes);
            }
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            byte[] plainTextWithSaltBytes =
                    new byte[plainTextBytes.Length + saltBytes.Length];
            for (int i = 0; i < plainTextBytes.Length; i++)
            {
                plainTextWithSaltBytes[i] = plainTextBytes[i];
            }
            for (int i = 0; i < saltBytes.Length; i++)
            {
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];
            }
 
            // Mapping null to "" keeps ToUpper from throwing and sends the call to the MD5
            // default.
            if (hashAlgorithm == null)
                hashAlgorithm = "";

            HashAlgorithm hash;
 
            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hash = new SHA1Managed();
                    break;
                case "SHA256":
                    hash = new SHA256Managed();
                    break;
                case "SHA384":
                    hash = new SHA384Managed();
                    break;
                case "SHA512":
                    hash = new SHA512Managed();
                    break;
                default:
                    hash = new MD5CryptoServiceProvider();
                    break;

            }
 
            // The hash length depends on the algorithm: 16 bytes for MD5, 20 for SHA1, 32 for
            // SHA256, 48 for SHA384 and 64 for SHA512. VerifyHash relies on these sizes.
            byte[] hashBytes = hash.ComputeHash(plainTextWithSaltBytes);
 
            // Create an array with enough room for hash and salt together
            byte[] hashWithSaltBytes = new byte[hashBytes.Length +
                                                saltBytes.Length];
 
            // Copy hash bytes into resulting array
            for (int i = 0; i < hashBytes.Length; i++)
            {
                hashWithSaltBytes[i] = hashBytes[i];
            }
 
            // Append salt bytes to the result
            for (int i = 0; i < saltBytes.Length; i++)
            {
                // For example, SHA256 with a 6-byte salt gives 38 bytes, which Base64 encodes as
                // 52 characters.
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];
            }
 
            // Convert result into a base64-encoded string
            string hashValue = Convert.ToBase64String(hashWithSaltBytes);
 
            // Return the result
            return hashValue;
        }

        /// <summary>
        /// Byte-array form of the string overload. It uses the same salt rules and the same
        /// hash-then-salt layout, but returns the raw bytes through hashWithSaltBytes instead of
        /// Base64.
        /// </summary>
        public static void ComputeHash(byte[] plainTextBytes,
                                         string hashAlgorithm,
                                         byte[] saltBytes,
                                         ref byte[] hashWithSaltBytes)
        {

            if (saltBytes == null)
            {
                int minSaltSize = 4;
                int maxSaltSize = 8;
                Random random = new Random();

                int saltSize = random.Next(minSaltSize, maxSaltSize);
                saltBytes = new byte[saltSize];

                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                rng.GetNonZeroBytes(saltBytes);
            }
            byte[] plainTextWithSaltBytes =
                    new byte[plainTextBytes.Length + saltBytes.Length];
            for (int i = 0; i < plainTextBytes.Length; i++)
            {
                plainTextWithSaltBytes[i] = plainTextBytes[i];
            }
            for (int i = 0; i < saltBytes.Length; i++)
            {
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];
            }

            if (hashAlgorithm == null)
                hashAlgorithm = "";

            HashAlgorithm hash;

            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hash = new SHA1Managed();
                    break;
                case "SHA256":
                    hash = new SHA256Managed();
                    break;
                case "SHA384":
                    hash = new SHA384Managed();
                    break;
                case "SHA512":
                    hash = new SHA512Managed();
                    break;
                default:
                    hash = new MD5CryptoServiceProvider();
                    break;

            }

            byte[] hashBytes = hash.ComputeHash(plainTextWithSaltBytes);

            // Create an array with enough room for hash and salt together
            hashWithSaltBytes = new byte[hashBytes.Length +
                                                saltBytes.Length];

            // Copy hash bytes into resulting array
            for (int i = 0; i < hashBytes.Length; i++)
            {
                hashWithSaltBytes[i] = hashBytes[i];
            }

            // Append salt bytes to the result
            for (int i = 0; i < saltBytes.Length; i++)
            {
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];
            }

            return;
        }


        /// <summary>
        /// Decodes the stored value, takes the bytes after the hash length for the chosen algorithm
        /// as the salt, hashes plainText again with that salt and compares the two Base64 strings.
        /// Invalid Base64 throws FormatException from Convert.FromBase64String, because nothing
        /// here catches it. A value exactly one hash long yields an empty, non-null salt, so the
        /// text is hashed with no salt.
        /// </summary>
        public static bool VerifyHash(string plainText,
                                      string hashAlgorithm,
                                      string hashValue)
        {
            // Convert base64-encoded hash value into a byte array
            byte[] hashWithSaltBytes = Convert.FromBase64String(hashValue);
 
            // We must know size of hash (without salt).
            if (hashAlgorithm == null)
                hashAlgorithm = "";
            int hashSizeInBits;
 
            // Size of hash is based on the specified algorithm.
            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hashSizeInBits = 160;
                    break;
                case "SHA256":
                    hashSizeInBits = 256;
                    break;
                case "SHA384":
                    hashSizeInBits = 384;
                    break;
                case "SHA512":
                    hashSizeInBits = 512;
                    break;
                default: // Must be MD5
                    hashSizeInBits = 128;
                    break;
            }
 
            // Convert size of hash from bits to bytes.
            int hashSizeInBytes = hashSizeInBits / 8;
 
            // Make sure that the specified hash value is long enough.
            if (hashWithSaltBytes.Length < hashSizeInBytes)
                return false;
 
            // Allocate array to hold original salt bytes retrieved from hash.
            byte[] saltBytes = new byte[hashWithSaltBytes.Length -
                                        hashSizeInBytes];
 
            // Copy salt from the end of the hash to the new array.
            for (int i = 0; i < saltBytes.Length; i++)
                saltBytes[i] = hashWithSaltBytes[hashSizeInBytes + i];
 
            // Compute a new hash string.
            string expectedHashString =
                        ComputeHash(plainText, hashAlgorithm, saltBytes);
 
            // If the computed hash matches the specified hash,
            // the plain text value must be correct.
            return (hashValue == expectedHashString);
        }

        /// <summary>
        /// Passes a null salt, so the result is SHA1 of aData plus a random 4 to 7 byte salt,
        /// followed by that salt. The result is 24 to 27 bytes and differs on each call.
        /// </summary>
        public static void ComputeSHA1(ref byte[] aData, ref byte[] aResult)
        {
            ComputeHash(aData,"SHA1",null,ref aResult);
        
        }

        /// <summary>
        /// Builds a text file of aSize characters in lines of 80. Each line is RandomString(78)
        /// plus a CRLF line end, and the last line is shortened. For aSize = 200 this gives 3
        /// lines, with partSize = 80 - (240 - 200) = 40, so the lines hold 78, 78 and 38
        /// characters, which is 200 with line ends. The file is overwritten, not appended to.
        /// </summary>
        public static void GenrateRandomTextFile(int aSize, string aFileName)
        {
            const int WIDTH = 80;

            int size = aSize;

            StringBuilder sb = new StringBuilder();
            int noOfLines = (size + WIDTH - 1) / (WIDTH);
            int partSize = WIDTH - ((noOfLines * WIDTH) - size);

            sb.EnsureCapacity(size+WIDTH);

            for (int i = 0; i < noOfLines - 1; i++)
            {
                // for remaining lines
                sb.AppendLine(RandomString(WIDTH - 2, true));
            }

            // for last line partial percent
            sb.AppendLine(RandomString(partSize - 2, true));

            StoreStringBuilderArrayToFile(aFileName, ref sb, false);

            return;
        
        }

        /// <summary>
        /// Writes each string on its own line, overwriting the file.
        /// mStoreStringBuilderArrayToFile0 serializes concurrent calls to this method across
        /// threads.
        /// </summary>
        public static void StoreStringArrayToFile(string aFileName, ref string[] aList)
        {
            if (aFileName == "")
            {
                return;
            }
            // WaitOne runs before the try and ReleaseMutex after the catch, which swallows
            // exceptions, so the mutex is released on both the success and the failure path. A
            // Mutex must be released by the thread that acquired it.
            mStoreStringBuilderArrayToFile0.WaitOne();
            StringWriter sw = new StringWriter();
            try
            {
                using (TextWriter tw = new StreamWriter(aFileName))
                {
                    for (int i = 0; i < aList.Length; i++)
                    {
                        tw.WriteLine(aList[i]);
                    }
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            mStoreStringBuilderArrayToFile0.ReleaseMutex();
            return;

        }

        /// <summary>
        /// Writes the builder's whole text as one block, overwriting the file, under its own mutex
        /// mStoreStringBuilderArrayToFile1.
        /// </summary>
        public static void StoreStringArrayToFile(string aFileName, ref StringBuilder aSb)
        {
            if (aFileName == "")
            {
                return;
            }
            mStoreStringBuilderArrayToFile1.WaitOne();
            StringWriter sw = new StringWriter();
            try
            {
                using (TextWriter tw = new StreamWriter(aFileName))
                {
                    tw.Write(aSb.ToString());
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            mStoreStringBuilderArrayToFile1.ReleaseMutex();
            return;

        }
        /// <summary>
        /// Append true adds to the end of an existing file, and false truncates it first. Calls are
        /// serialized through mStoreStringBuilderArrayToFile2.
        /// </summary>
        public static void StoreStringBuilderArrayToFile(string aFileName, ref StringBuilder aSb, bool Append)
        {
            if (aFileName == "")
            {
                return;
            }
            mStoreStringBuilderArrayToFile2.WaitOne();
            StringWriter sw = new StringWriter();
            try
            {
                using (TextWriter tw = new StreamWriter(aFileName, Append))
                {
                    tw.Write(aSb.ToString());
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            mStoreStringBuilderArrayToFile2.ReleaseMutex();
            return;

        }
        /// <summary>
        /// Same as the StringBuilder writer but for a plain string, guarded by
        /// StoreStringToFileMutex. Exceptions are logged, not returned.
        /// </summary>
        public static void StoreStringToFile(string aFileName, ref string aData, bool Append)
        {
            if (aFileName == "")
            {
                return;
            }
            StoreStringToFileMutex.WaitOne();
            StringWriter sw = new StringWriter();
            try
            {
                using (TextWriter tw = new StreamWriter(aFileName, Append))
                {
                    tw.Write(aData);
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            StoreStringToFileMutex.ReleaseMutex();
            return;

        }

        /// <summary>
        /// Creates or overwrites aFileName with aSize bytes from RandomBinary, written in 80-byte
        /// blocks and a final shorter block. For aSize = 200, the blocks are 80, 80 and 40 bytes.
        /// </summary>
        public static void GenrateRandomBinaryFile(int aSize, string aFileName)
        {
            Byte[] output = new Byte[1];

            const int WIDTH = 80;

            int noOfLines = (aSize + WIDTH - 1) / (WIDTH);
            int partSize = WIDTH - ((noOfLines * WIDTH) - aSize);

            using (FileStream fs = File.Create(aFileName))
            using (BinaryWriter sw = new BinaryWriter(fs))
            {

                for (int i = 0; i < noOfLines - 1; i++)
                {
                    // for remaining lines
                    output = RandomBinary(WIDTH);
                    // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so
                    // the file size equals the sum of the block sizes.
                    sw.Write(output);
                    output = null;
                }

                // for last line partial percent
                output = RandomBinary(partSize);
                sw.Write(output);

                // close and flush by hand
                sw.Close();
                fs.Close();
            }

            return;
        
        }

        /// <summary>
        /// Reports caret and scroll position, all zero-based. The current line comes from
        /// SelectionStart, and the column is its offset from that line's first character. For
        /// example, with a font height of 15 and character 0 drawn at Y = -45, the top line is 3. A
        /// control height of 300 then gives 20 visible lines and a bottom line of 23.
        /// </summary>
        public static void GetRichTextBoxInfo(ref RichTextBox aRichTextBox,
                                              ref int aNoOfLines,
                                              ref int aCurrentLineNo,
                                              ref int aCurrentColumnNo,
                                              ref int aNoOfVisibleLine,
                                              ref int aTopVisibleLineNo,
                                              ref int aBottomVisibleLineNo)
        {
            int lines = aRichTextBox.Lines.Length;

            int lincol = aRichTextBox.GetLineFromCharIndex(aRichTextBox.SelectionStart);
            int columns = aRichTextBox.SelectionStart - aRichTextBox.GetFirstCharIndexFromLine(lincol);
            // The visible-line count is the control's full pixel height divided by the font
            // height, rounded down.
            int visiblelines = aRichTextBox.Height / aRichTextBox.Font.Height;

            // When the text is scrolled down, character 0 is drawn above the control at a negative
            // Y. Negating Y divided by the line height gives the number of lines scrolled past.
            int topline = -1 * (aRichTextBox.GetPositionFromCharIndex(0).Y / aRichTextBox.Font.Height);
            int bottomline = topline + visiblelines;

            aNoOfLines = lines;
            aCurrentLineNo = lincol;
            aCurrentColumnNo = columns;
            aNoOfVisibleLine = visiblelines;
            aTopVisibleLineNo = topline;
            aBottomVisibleLineNo = bottomline;
        }

        /// <summary>
        /// Formats four 32-bit words per output line, with the address advancing by 16 each line.
        /// The loop steps i by 4 words up to LengthInNoOfBytes / 4 and reads Buffer[i + 3], so
        /// Buffer needs whole lines of 4 words.
        /// </summary>
        public static string GetBufferDumpInText(uint aAddress, ref uint[] Buffer, uint LengthInNoOfBytes)
        {
            StringBuilder SB = new StringBuilder();
            string lStr = "";
            UInt32[] Array32bit = new UInt32[4];

            for (uint i = 0; i < LengthInNoOfBytes / 4; i += 4)
            {
                string lStr2 = "";

                Array32bit[0] = Buffer[i];
                Array32bit[1] = Buffer[i + 1];
                Array32bit[2] = Buffer[i + 2];
                Array32bit[3] = Buffer[i + 3];
                
                // GetASCIICharFromHexUInt32Array turns the four words into the text column printed
                // at the end of each line.
                lStr = GetASCIICharFromHexUInt32Array(Array32bit);
                
                // Each line holds an 8-digit lowercase address, four spaces, four 8-digit words
                // and the text column. For example, a dump starting at 0x1000 prints lines at
                // 00001000, 00001010, and so on.
                lStr2 = String.Format("{0:x08}    {1:x08} {2:x08} {3:x08} {4:x08} {5:s}",
                      aAddress, Buffer[i], Buffer[i + 1], Buffer[i + 2], Buffer[i + 3], lStr);
                
                SB.AppendLine(lStr2);
                aAddress += 16;
            }
            return SB.ToString();
        }

        /// <summary>
        /// For example, 0x05 gives "00000101" and 0xA0 gives "10100000". The result is always 8
        /// characters.
        /// </summary>
        public static string GetByte2BinText(byte b)
        {
            string lStr = "";

            // Emits one character per bit, from bit 7 down to bit 0.
            for (int j = 0x80; j != 0; j >>= 1)
            {
     
                if ((b & j) == 0)
                {
                    lStr += "0";
                }
                else
                {
                    lStr += "1";
                }
            }
            return lStr;
        }

        /// <summary>
        /// Writes each string as one line, overwriting the file. It returns ERROR for an empty name
        /// or any exception and OK otherwise. Unlike StoreStringArrayToFile, it takes no mutex.
        /// </summary>
        public static ERROR_CODE StoreTextArrayListToFile(string aFileName, ref string[] aList)
        {
            if (aFileName == "")
            {
                return ERROR_CODE.ERROR;
            }
            try
            {
                StringWriter sw = new StringWriter();
                using (TextWriter tw = new StreamWriter(aFileName))
                {
                    foreach (string str in aList)
                    {
                        tw.WriteLine(str);
                    }
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
            return ERROR_CODE.OK;
        }
        /// <summary>
        /// The foreach casts each element to string, so a non-string entry throws
        /// InvalidCastException. That is caught and returned as ERROR, leaving the lines already
        /// written in the file.
        /// </summary>
        public static ERROR_CODE StoreTextArrayListToFile(string aFileName, ref ArrayList aList)
        {
            if (aFileName == "")
            {
                return ERROR_CODE.ERROR;
            }
            try
            {
                StringWriter sw = new StringWriter();
                using (TextWriter tw = new StreamWriter(aFileName))
                {
                    
                    foreach (string str in aList)
                    {
                        tw.WriteLine(str);
                    }
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }
            return ERROR_CODE.OK;
        }

        /// <summary>
        /// Cuts the line at the first "//", so "a = 1; // set" becomes "a = 1; " with its trailing
        /// space kept. A "//" inside quoted text is also treated as a comment. Every path returns
        /// 0.
        /// </summary>
        public static int RemoveComment(ref string apBuf)
        {
            int lComt = apBuf.IndexOf("//");
            // No comment char found
            if (lComt == -1)
            {
                return 0;
            }
            // Comment char found at index 0 so the entire line is comment
            else if (lComt == 0)
            {
                apBuf = "";
                return 0;
            }
            else
            {
                // Remove comment from pBuf 
                apBuf = apBuf.Substring(0, lComt);
                return 0;
            }
        }
        
        /// <summary>
        /// Turns every ';' into a space. One Replace handles all of them, so the loop ends on its
        /// second check. Always returns 0.
        /// </summary>
        public static int RemoveSemiColone(ref string apBuf)
        {
            int lIdx = 0;
            while (true)
            {
                lIdx = apBuf.IndexOf(';');
                if (lIdx == -1)
                {
                    break;
                }
                else
                {
                    apBuf = apBuf.Replace(';', ' ');
                }
            }
            return 0;
        }

        // To remove extra whhite spaces from input string
        public static int RemoveExtaWhiteSpaces(ref string apBuf)
        {
            while (apBuf.IndexOf("  ") != -1)
            {
                apBuf = apBuf.Replace("  ", " ");
            }
            apBuf = apBuf.Replace("\t", "");

            apBuf = apBuf.Trim();
            apBuf = apBuf.TrimEnd();
            apBuf = apBuf.TrimStart();

            return 0;
        }

        // To parse any line and make it neat and clean for further 
        // processing..
        public static int ParseLine(ref string apBuf)
        {
            // A null line passes this check and then throws NullReferenceException inside
            // RemoveComment.
            if (apBuf == "") return 0;
            RemoveComment(ref apBuf);

            if (apBuf == "") return 0;
            RemoveSemiColone(ref apBuf);

            if (apBuf == "") return 0;
            RemoveExtaWhiteSpaces(ref apBuf);
            apBuf = apBuf.Replace("(", ",");
            apBuf = apBuf.Replace(")", "");
            // This single Replace pass collapses spaces that become adjacent after ")" is removed.
            // For example, "a ) b" becomes "a  b" and then "a b".
            apBuf = apBuf.Replace("  ", " ");
            apBuf = apBuf.ToLower();
            apBuf = apBuf.TrimEnd();
            apBuf = apBuf.TrimStart();
            apBuf = apBuf.Trim();


            return 0;
        }

        /// <summary>
        /// Reads the file line by line into aList without line terminators. The list is cleared
        /// only after the file has opened, so a failure to open leaves it untouched. A read error
        /// partway through returns ERROR and keeps the lines read so far.
        /// </summary>
        public static ERROR_CODE LoadTextArrayListFromFile(string aFileName, ref ArrayList aList)
        {
            if (aFileName == "")
            {
                return ERROR_CODE.ERROR;
            }
            string str = "";
            try
            {
                using (TextReader tr = new StreamReader(aFileName))
                {
                    aList.Clear();
                    while (true)
                    {
                        // Read line by line
                        try
                        {
                            str = tr.ReadLine();
                            if (str != null)
                            {
                                aList.Add(str);
                            }
                            else
                            {
                                break;
                            }

                        }
                        catch (Exception e)
                        {
                            LogException(ref e);
                            return ERROR_CODE.ERROR;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
                return ERROR_CODE.ERROR;
            }

            return ERROR_CODE.OK;
        }

        /// <summary>
        /// Shows an open-file dialog and returns the first selected path. On cancel no name is set,
        /// so the function returns "".
        /// </summary>
        public static string DoOpenFileDiallogAndGetFileName(string aStartupDir, string aFilter)
        {
            OpenFileDialog lDialog = new OpenFileDialog();
            lDialog.InitialDirectory = aStartupDir;
            lDialog.Filter = aFilter;
            lDialog.ShowDialog();

            if ( (lDialog.FileNames.Length > 0 ) &&
                 (lDialog.FileNames[0] != null) &&
                 (lDialog.FileNames[0] != "" )
               )
            
            {
                return lDialog.FileNames[0];    
            }
            
            return "";
        }

        /// <summary>
        /// Same pattern as the open dialog, but with a save dialog. Returns "" when no file name
        /// was chosen.
        /// </summary>
        public static string DoSaveFileDiallogAndGetFileName(string aStartupDir, string aFilter)
        {
            SaveFileDialog lDialog = new SaveFileDialog();
            lDialog.InitialDirectory = aStartupDir;
            lDialog.Filter = aFilter;
            lDialog.ShowDialog();

            if ((lDialog.FileNames.Length > 0) &&
                 (lDialog.FileNames[0] != null) &&
                 (lDialog.FileNames[0] != ""))

            {
                return lDialog.FileNames[0];
            }

            return "";
        }

        /// <summary>
        /// Pads the input with spaces to a multiple of 3, then packs each 3 characters into 4
        /// printable ones by offsetting 6-bit groups by 32.
        /// </summary>
        public static string UU_Encode(string sBuffer)
        {
            string sResult = string.Empty;

            // UUEncode an input string
            // If the string is not evenly divisible by 3,
            // pad it with space characters to make it so
            if (sBuffer.Length % 3 != 0)
            {
                string sPadding = new string(' ', (3 - sBuffer.Length % 3));
                sBuffer += sPadding;
            }

            int iLen = sBuffer.Length;
            // Works on 1-based positions, hence Substring(i - 1, ...). For example, "Cat" (67, 97,
            // 116) gives 67/4+32 = '0', 3*16+6+32 = 'V', 1*4+1+32 = '%' and 52+32 = 'T', so the
            // result is "0V%T".
            for (int i = 1; i <= iLen; i += 3)
            {
                sResult += System.Convert.ToString((char)(System.Convert.ToChar(sBuffer.Substring(i - 1, 1)) / 4 + 32));
                sResult += System.Convert.ToString((char)(System.Convert.ToChar(sBuffer.Substring(i - 1, 1)) % 4 * 16 + System.Convert.ToChar(sBuffer.Substring(i, 1)) / 16 + 32));
                sResult += System.Convert.ToString((char)(System.Convert.ToChar(sBuffer.Substring(i, 1)) % 16 * 4 + System.Convert.ToChar(sBuffer.Substring(i + 1, 1)) / 64 + 32));
                sResult += System.Convert.ToString((char)(System.Convert.ToChar(sBuffer.Substring(i + 1, 1)) % 64 + 32));
            }

            return sResult;
        }

        // UUDecode
        public static string UU_Decode(string sBuffer)
        {
            string sResult = string.Empty;

            // UUDecode an input string
            int iLen = sBuffer.Length;
            for (int i = 1; i <= iLen; i += 4)
            {
                sResult += System.Convert.ToString((char)((System.Convert.ToChar(sBuffer.Substring(i - 1, 1)) - 32) * 4 + (System.Convert.ToChar(sBuffer.Substring(i, 1)) - 32) / 16));
                sResult += System.Convert.ToString((char)(System.Convert.ToChar(sBuffer.Substring(i, 1)) % 16 * 16 + (System.Convert.ToChar(sBuffer.Substring(i + 1, 1)) - 32) / 4));
                sResult += System.Convert.ToString((char)(System.Convert.ToChar(sBuffer.Substring(i + 1, 1)) % 4 * 64 + System.Convert.ToChar(sBuffer.Substring(i + 2, 1)) - 32));

            }

            return sResult;
        }

        /// <summary>
        /// Collects every file under b that matches Filter, depth-first using an explicit stack
        /// instead of recursion. The files of each directory are added before its subdirectories
        /// are visited. Subdirectories come off the stack in reverse of the order they were listed.
        /// </summary>
        public static List<string> GetFilesRecursive(string b, string Filter)
        {

            // 1.
            // Store results in the file results list.
            List<string> result = new List<string>();

            // 2.
            // Store a stack of our directories.
            Stack<string> stack = new Stack<string>();

            // 3.
            // Add initial directory.
            stack.Push(b);

            // 4.
            // Continue while there are directories to process
            while (stack.Count > 0)
            {
                // A.
                // Get top directory
                string dir = stack.Pop();

                // Any exception for a directory, such as access denied or a missing path, skips it
                // silently. If GetFiles succeeds but GetDirectories fails, that directory's files
                // are kept but its subtree is lost. An invalid root gives an empty list.
                try
                {
                    // B
                    // Add all files at this directory to the result List.
                    result.AddRange(Directory.GetFiles(dir, Filter));

                    // C
                    // Add all directories at this directory.
                    foreach (string dn in Directory.GetDirectories(dir))
                    {
                        stack.Push(dn);
                    }
                }
                catch
                {
                }
            }

            // 5.
            // Return the list
            return result;
        }

        /// <summary>
        /// Opens the existing file for exclusive read/write and adds a CRLF at the end.
        /// FileMode.Open throws if the file does not exist, and nothing here catches it.
        /// </summary>
        public static void AppendCRLF(string aFileName)
        {
            using (FileStream fs = File.Open(aFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                // The seek works because nothing has been buffered yet. The StreamWriter created
                // on a stream writes UTF-8 with no preamble, so exactly two bytes are added.
                sw.BaseStream.Seek(0, SeekOrigin.End);
                // Write, not WriteLine, so exactly one CRLF is appended.
                sw.Write("\r\n");
                sw.Flush();
            }
        }

        /// <summary>
        /// Gathers files matching "*.c", "*.h" and "*.S" under DirName and appends a CRLF to each
        /// one whose text does not already end with CRLF. Files shorter than 2 characters are
        /// skipped. Running it again adds nothing to files already fixed.
        /// </summary>
        public static void AppendCRLF2Directory(string DirName)
        {
            ArrayList lFileList = new ArrayList();
            List<string> lListOfFiles = GetFilesRecursive(DirName, "*.c");

            foreach (string Entry in lListOfFiles)
            {
                lFileList.Add(Entry);
            }

            lListOfFiles = GetFilesRecursive(DirName, "*.h");
            foreach (string Entry in lListOfFiles)
            {
                lFileList.Add(Entry);
            }

            lListOfFiles = GetFilesRecursive(DirName, "*.S");
            foreach (string Entry in lListOfFiles)
            {
                lFileList.Add(Entry);
            }

            string lStr = "";
            int size = 0;
            string lStr2="";
            StreamReader SR;

            foreach (string Entry in lFileList)
            {
                
                SR = new StreamReader(Entry);
                // The whole file is decoded to text, and the last two decoded characters are
                // compared with "\r\n".
                lStr = SR.ReadToEnd();
                SR.Close();
                size = lStr.Length;
                if (size >= 2)
                {
                    lStr2 = lStr.Substring(size - 2, 2);
                    if (lStr2 != "\r\n")
                    {
                        lStr2 = null;
                        System.Console.WriteLine("Appending CRLF for FILE={0}", Entry);
                        AppendCRLF(Entry);
                    }
                }
            }
        }
        /// <summary>
        /// Scans the XML file for elements whose qualified name is exactly "r:SETUP_NAME". For each
        /// one, it takes the namespace URI and removes "urn:" to get a setup name, so
        /// xmlns:r="urn:Default" gives "Default". Replace removes every "urn:" in the URI, not only
        /// the leading one. The list is cleared even when aFileName is empty.
        /// </summary>
        public static void GetListOfSetupName(string aFileName,
                                              ref ArrayList aResultList)
        {
            aResultList.Clear();
            if ( aFileName == "")
            {
                return;
            }

            using (XmlTextReader reader = new XmlTextReader(aFileName))
            {
                // With XmlResolver set to null, the reader does not fetch external DTDs or
                // entities referenced by the file.
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    XmlNodeType nType = reader.NodeType;
                    if ((nType == XmlNodeType.Element) && (reader.Name == "r:SETUP_NAME"))
                    {
                        string str = reader.NamespaceURI;
                        str = str.Replace("urn:", "");
                        aResultList.Add(str);
                    }
                }

                reader.Close();
            }
        }
        /// <summary>
        /// Takes the proposed setup name from the text box. If the combo box already holds that
        /// name, it asks through MessageBoxShow and returns Cancel unless the answer is Yes. It
        /// then shows SaveFileDialogWithEditBox, and Cancel there also returns Cancel. On OK, the
        /// dialog's SetupName and FileName are copied back through the ref parameters and into the
        /// controls.
        /// </summary>
        public static DialogResult CommonCodeForSaveSetup(ref TextBox aEditBoxSetupFileName,
                                                          ref ComboBox aComboBoxSetupName,
                                                          ref string aSetupFileName,
                                                          ref string aSetupName)
        {
            string original_setup_file_name = aSetupFileName;
            aSetupName = aEditBoxSetupFileName.Text;
            if ((aComboBoxSetupName.Items.Contains(aSetupName) == true) && (DialogResult.Yes != MessageBoxShow("Same setup exist, Do you want to overwrie?", mProductName, MessageBoxButtons.YesNo)))
            {
                return DialogResult.Cancel;
            }
            SaveFileDialogWithEditBox lSaveFileDialogWithEditBox = new SaveFileDialogWithEditBox();
            lSaveFileDialogWithEditBox.Filter = "Setup file (*.xml)|*.xml|All files (*.*)|*.*";
            if (DialogResult.Cancel == lSaveFileDialogWithEditBox.ShowDialog())
            {
                return DialogResult.Cancel;
            }
            if ((lSaveFileDialogWithEditBox.FileName != "") || (lSaveFileDialogWithEditBox.FileName != null))
            {
                aSetupName = lSaveFileDialogWithEditBox.SetupName;
                aSetupFileName = lSaveFileDialogWithEditBox.FileName;
                aEditBoxSetupFileName.Text = aSetupFileName;
                // Setup names are listed per file, so choosing a different file clears the combo
                // before the new name is added. IndexOf then selects the first entry equal to the
                // new name.
                if (original_setup_file_name != aSetupFileName)
                {
                    aComboBoxSetupName.Items.Clear();
                }
                aComboBoxSetupName.Items.Add(aSetupName);
                aComboBoxSetupName.SelectedIndex = aComboBoxSetupName.Items.IndexOf(aSetupName);
            }
            return DialogResult.OK;
        }
        
        /// <summary>
        /// ToolStrip version of the same flow, with a ToolStripLabel and a ToolStripComboBox in
        /// place of the TextBox and ComboBox.
        /// </summary>
        public static DialogResult CommonCodeForSaveSetup(ref ToolStripLabel aEditBoxSetupFileName,
                                                          ref ToolStripComboBox aComboBoxSetupName,
                                                          ref string aSetupFileName,
                                                          ref string aSetupName)
        {
            string original_setup_file_name = aSetupFileName;
            aSetupName = aEditBoxSetupFileName.Text;
            if ((aComboBoxSetupName.Items.Contains(aSetupName) == true) && (DialogResult.Yes != MessageBoxShow("Same setup exist, Do you want to overwrie?", mProductName, MessageBoxButtons.YesNo)))
            {
                return DialogResult.Cancel;
            }
            SaveFileDialogWithEditBox lSaveFileDialogWithEditBox = new SaveFileDialogWithEditBox();
            lSaveFileDialogWithEditBox.Filter = "Setup file (*.xml)|*.xml|All files (*.*)|*.*";
            if (DialogResult.Cancel == lSaveFileDialogWithEditBox.ShowDialog())
            {
                return DialogResult.Cancel;
            }
            if ((lSaveFileDialogWithEditBox.FileName != "") || (lSaveFileDialogWithEditBox.FileName != null))
            {
                aSetupName = lSaveFileDialogWithEditBox.SetupName;
                aSetupFileName = lSaveFileDialogWithEditBox.FileName;
                aEditBoxSetupFileName.Text = aSetupFileName;
                if (original_setup_file_name != aSetupFileName)
                {
                    aComboBoxSetupName.Items.Clear();
                }
                aComboBoxSetupName.Items.Add(aSetupName);
                aComboBoxSetupName.SelectedIndex = aComboBoxSetupName.Items.IndexOf(aSetupName);
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Asks for a target file with the save dialog, returns without writing when no name comes
        /// back, and otherwise hands the view and the chosen path to the five-argument
        /// SaveListViewToCSVFile overload.
        /// </summary>
        public static void SaveListViewToCSVFile(ListView aListView)
        {
            string lFileName = DoSaveFileDiallogAndGetFileName("", "csv file (*.csv)|*.csv|txt file (*.txt)|*.txt|All  files (*.*)|*.*");
            if (lFileName == "")
            {
                return;
            }
            Util.SaveListViewToCSVFile(lFileName, aListView, "", "", false);
            return;
        }
    }
}
