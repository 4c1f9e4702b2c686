/*
 * Static helpers on the partial Util class for a Windows Forms tool, grouped into a few
 * independent jobs that share no fields. The edit-box routines read a TextBox as hex unless its
 * Tag is the string "10", which means decimal. They parse the text against a range, report the
 * outcome through an ErrorProvider and return the parser's ERROR_CODE; the Leave variants also
 * rewrite the text in canonical form. Other helpers build ASCII dumps, compare files byte by byte,
 * extract bit fields and fill combo boxes. The S-record converters parse S3 records into a byte
 * image, and the first writes it out through WriteByteBufferToFile.
 */
#region Imports

#define						TRACE		

using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;

#endregion

namespace UtilLib
{
	public partial class Util
	{
		
		#region Methods
		//---------------------------------------------------------------------------
		//	Common function to handle returning data for different format such
		//	decimal, and hex
		//	Since the EditBox.Tag should be "10" for Decimal, do not use
		//	any other value for Decimal
		//---------------------------------------------------------------------------

		// to avoid compiler warning uint vs ulong, there is a separate method with UInt32

		public static ERROR_CODE CommonCodeForEditBoxLeave(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                   uint aMin, uint aMax, ref uint aData,
		                                                   int aAlignmentInTermsOfBytes)
		{
			// The result is the parser's code, or ERROR when the alignment test fails. On any
			// failure the message is set on aErrorProvider and the text is left as typed. On
			// success the error is cleared and the text is replaced with a canonical rendering of
			// aData.
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;
			uint Alignment = 0;

			// Compute the correct Alignment for "Hex"
			if(aAlignmentInTermsOfBytes == 1)
				aAlignmentInTermsOfBytes = 0;
			// The mask is the alignment minus one, so an alignment of 4 gives mask 3. A value of
			// 0x1002 then fails, because 0x1002 & ~3 is 0x1000, while 0x1000 passes. An alignment
			// of 0 or 1, or any negative count, gives mask 0, and every value passes.
			if(aAlignmentInTermsOfBytes > 1)
				Alignment = (uint)(aAlignmentInTermsOfBytes - 1);
			else
				Alignment = 0;

			// Any Tag other than the string "10", including a null Tag, selects hex parsing. A Tag
			// that is not a string makes this cast throw.
			if ((string) aTextBox.Tag != "10")
			{
				// aData is passed by ref, so the parsed value reaches the caller's variable
				// through this call.
				mERROR_CODE = Util.GetDWordFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);

				if (mERROR_CODE != ERROR_CODE.OK)
				{
					string tempStr = "Invalid value entered, valid range is ";
					// The x8 format pads to eight lowercase hex digits, so a bound of 0xFFFF is
					// shown as "0000ffff".
					tempStr += string.Format("{0:x8}", aMin) + " - ";
					tempStr += string.Format("{0:x8}", aMax);

					aErrorProvider.SetError(aTextBox, tempStr);
					return mERROR_CODE;
				}
				// the Alignment is done with binary "AND"
				if ((aData & (~Alignment)) != aData)
				{
					string tempStr = "Invalid value entered, it should align to ";
					tempStr += string.Format("{0:d}", aAlignmentInTermsOfBytes) + " bytes";

					aErrorProvider.SetError(aTextBox, tempStr);
					mERROR_CODE = ERROR_CODE.ERROR;
					return mERROR_CODE;
				}

				// Setting an empty string removes any error icon left on this box by an earlier
				// failed call.
				aErrorProvider.SetError(aTextBox, "");

				// The display width follows aMax and not the value itself. With aMax 0xFFFF, a
				// value of 5 is still written at word width.
				if (aMax <= 0xff)
					aTextBox.Text = Util.GetHexaAsciiByteString((byte) aData);
				else if (aMax <= 0xffff)
					aTextBox.Text = Util.GetHexaAsciiWordString((ushort) aData);
				else
					aTextBox.Text = Util.GetHexaAsciiDWordString(aData);
				return mERROR_CODE;
			}
			else if ((string) aTextBox.Tag == "10")		// Decimal
			{
				// In decimal mode the range and the alignment are both checked in the same way as
				// in hex, but the text is rewritten with ToString.
				mERROR_CODE = Util.GetUInt32FromString(aTextBox.Text, aMin, aMax, ref aData);

				if (mERROR_CODE != ERROR_CODE.OK)
				{
					string tempStr = "Invalid value entered, valid range is ";
					tempStr += string.Format("{0:d}", aMin) + " - ";
					tempStr += string.Format("{0:d}", aMax);

					aErrorProvider.SetError(aTextBox, tempStr);
					return mERROR_CODE;
				}
				// the Alignment is done with binary "AND"
				if ((aData & (~Alignment)) != aData)
				{
					string tempStr = "Invalid value entered, it should align to ";
					tempStr += string.Format("{0:d}", aAlignmentInTermsOfBytes) + " bytes";

					aErrorProvider.SetError(aTextBox, tempStr);
					mERROR_CODE = ERROR_CODE.ERROR;
					return mERROR_CODE;
				}

				aErrorProvider.SetError(aTextBox, "");

				if (aMax <= 0xff)
					aTextBox.Text = aData.ToString();
				else if (aMax <= 0xffff)
					aTextBox.Text = aData.ToString();
				else
					aTextBox.Text = aData.ToString();

				return mERROR_CODE;
			}
			return mERROR_CODE;
		}

		/// <summary>
		/// The signed overload accepts only decimal boxes. With any other Tag it shows a message
		/// box and returns OK, leaving the text, aData and the error provider unchanged.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxLeave(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                   int aMin, int aMax, ref int aData, int aAlignmentInTermsOfBytes)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;
			uint Alignment = 0;

			// Compute the correct Alignment for "Hex"
			if(aAlignmentInTermsOfBytes == 1)
				aAlignmentInTermsOfBytes = 0;
			if(aAlignmentInTermsOfBytes > 1)
				Alignment = (uint)(aAlignmentInTermsOfBytes - 1);
			else
				Alignment = 0;

			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				mERROR_CODE = Util.GetIntFromString(aTextBox.Text, aMin, aMax, ref aData);

				if (mERROR_CODE != ERROR_CODE.OK)
				{
					string tempStr = "Invalid value entered, valid range is ";
					tempStr += string.Format("{0:d}", aMin) + " - ";
					tempStr += string.Format("{0:d}", aMax);

					aErrorProvider.SetError(aTextBox, tempStr);
					return mERROR_CODE;
				}
				// the Alignment is done with binary "AND"
				if ((aData & ~(int) Alignment) != aData)
				{
					string tempStr = "Invalid value entered, it should align to ";
					tempStr += string.Format("{0:d}", aAlignmentInTermsOfBytes) + " bytes";

					aErrorProvider.SetError(aTextBox, tempStr);
					mERROR_CODE = ERROR_CODE.ERROR;
					return mERROR_CODE;
				}

				aErrorProvider.SetError(aTextBox, "");

				if (aMax <= 0xff)
					aTextBox.Text = aData.ToString();
				else if (aMax <= 0xffff)
					aTextBox.Text = aData.ToString();
				else
					aTextBox.Text = aData.ToString();

			}
			else
			{
				// mERROR_CODE is still OK on this path, so the caller sees success even though
				// nothing was parsed.
				Util.MessageBoxShow("ERROR: CommonCodeForEditBoxLeave - wrong Tag");
			}
			return mERROR_CODE;
		}

		/// <summary>
		/// The TextChanged variants run while the user types. They only parse and set or clear the
		/// error, with no alignment test and no rewrite of the text, so the caret and the partial
		/// input stay as typed.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxTextChanged(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                         uint aMin, uint aMax, ref uint aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			// The hex and decimal branches differ only in the parser used and in how the range is
			// printed: eight hex digits, or plain decimal.
			if ((string) aTextBox.Tag != "10")
			{
				mERROR_CODE = Util.GetDWordFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);
				if (mERROR_CODE != ERROR_CODE.OK)
				{
					string tempStr = "Invalid value entered, valid range is ";
					tempStr += string.Format("{0:x8}", aMin) + " - ";
					tempStr += string.Format("{0:x8}", aMax);

					aErrorProvider.SetError(aTextBox, tempStr);
				}
				else
				{
					aErrorProvider.SetError(aTextBox, "");
				}
			}
			else if ((string) aTextBox.Tag == "10")		// Decimal
			{
				mERROR_CODE = Util.GetUInt32FromString(aTextBox.Text, aMin, aMax, ref aData);
				if (mERROR_CODE != ERROR_CODE.OK)
				{
					string tempStr = "Invalid value entered, valid range is ";
					tempStr += string.Format("{0:d}", aMin) + " - ";
					tempStr += string.Format("{0:d}", aMax);

					aErrorProvider.SetError(aTextBox, tempStr);
				}
				else
				{
					aErrorProvider.SetError(aTextBox, "");
				}
			}
			return mERROR_CODE;
		}

		/// <summary>
		/// Unlike the signed Leave overload, a Tag that is not "10" here gives ERROR after the
		/// message box.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxTextChanged(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                         int aMin, int aMax, ref int aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				mERROR_CODE = Util.GetIntFromString(aTextBox.Text, aMin, aMax, ref aData);
				if (mERROR_CODE != ERROR_CODE.OK)
				{
					string tempStr = "Invalid value entered, valid range is ";
					tempStr += string.Format("{0:d}", aMin) + " - ";
					tempStr += string.Format("{0:d}", aMax);

					aErrorProvider.SetError(aTextBox, tempStr);
				}
				else
				{
					aErrorProvider.SetError(aTextBox, "");
				}
			}
			else
			{
				Util.MessageBoxShow("ERROR:CommonCodeForEditBoxTextChanged wrong Tag found");
				mERROR_CODE = ERROR_CODE.ERROR;
			}
			return mERROR_CODE;
		}

		/// <summary>
		/// Always parsed as hex, whatever the Tag. On success the byte is rewritten as a hex byte
		/// string.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxLeave4(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                    byte aMin, byte aMax, ref byte aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			mERROR_CODE = Util.GetByteFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				// x1 sets a minimum of one digit, so a bound of 0x0F is shown as "f" and 0xAB as
				// "ab".
				tempStr += string.Format("{0:x1}", aMin) + " - ";
				tempStr += string.Format("{0:x1}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
				return mERROR_CODE;
			}

			aErrorProvider.SetError(aTextBox, "");

			if (aMax <= 0xff)
				aTextBox.Text = Util.GetHexaAsciiByteString(aData);
			else if (aMax <= 0xffff)
				aTextBox.Text = Util.GetHexaAsciiWordString(aData);
			else
				aTextBox.Text = Util.GetHexaAsciiDWordString(aData);
			return mERROR_CODE;
		}

		/// <summary>
		/// This is the same as CommonCodeForEditBoxLeave4, but the bounds in the message are padded
		/// to two hex digits, so 0x0F is shown as "0f".
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxLeave8(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                    byte aMin, byte aMax, ref byte aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			mERROR_CODE = Util.GetByteFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				tempStr += string.Format("{0:x2}", aMin) + " - ";
				tempStr += string.Format("{0:x2}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
				return mERROR_CODE;
			}

			aErrorProvider.SetError(aTextBox, "");

			if (aMax <= 0xff)
				aTextBox.Text = Util.GetHexaAsciiByteString(aData);
			else if (aMax <= 0xffff)
				aTextBox.Text = Util.GetHexaAsciiWordString(aData);
			else
				aTextBox.Text = Util.GetHexaAsciiDWordString(aData);
			return mERROR_CODE;
		}

		/// <summary>
		/// This handles 16-bit boxes in decimal or hex. It parses, then reports the range or clears
		/// the error, then rewrites the text in the format chosen by the Tag.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxLeave16(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                     ushort aMin, ushort aMax, ref ushort aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				mERROR_CODE = Util.GetUInt16FromString(aTextBox.Text, aMin, aMax, ref aData);
			}
			else
			{
				mERROR_CODE = Util.GetWordFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);
			}

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				// The range text always uses four hex digits, so a bound of 0x3E8 is shown as
				// "03e8".
				tempStr += string.Format("{0:x4}", aMin) + " - ";
				tempStr += string.Format("{0:x4}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
				return mERROR_CODE;
			}

			aErrorProvider.SetError(aTextBox, "");

			// The Tag is read a second time here to pick the output format. Decimal text is
			// rewritten with ToString, and hex text with the helper chosen from aMax.
			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				aTextBox.Text = aData.ToString();
			}
			else
			{
				if (aMax <= 0xff)
					aTextBox.Text = Util.GetHexaAsciiByteString(aData);
				else if (aMax <= 0xffff)
					aTextBox.Text = Util.GetHexaAsciiWordString(aData);
				else
					aTextBox.Text = Util.GetHexaAsciiDWordString(aData);
			}
			return mERROR_CODE;
		}

		/// <summary>
		/// This is the 24-bit form of CommonCodeForEditBoxLeave16. It uses the uint parsers, and
		/// the range is printed with six hex digits.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxLeave24(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                     uint aMin, uint aMax, ref uint aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				mERROR_CODE = Util.GetUInt32FromString(aTextBox.Text, aMin, aMax, ref aData);
			}
			else
			{
				mERROR_CODE = Util.GetDWordFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);
			}

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				// x6 pads to six digits, so a bound of 0xFFFFFF is shown as "ffffff" and 0x100 as
				// "000100".
				tempStr += string.Format("{0:x6}", aMin) + " - ";
				tempStr += string.Format("{0:x6}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
				return mERROR_CODE;
			}

			aErrorProvider.SetError(aTextBox, "");

			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				aTextBox.Text = aData.ToString();
			}
			else
			{
				if (aMax <= 0xff)
					aTextBox.Text = Util.GetHexaAsciiByteString(aData);
				else if (aMax <= 0xffff)
					aTextBox.Text = Util.GetHexaAsciiWordString(aData);
				else
					aTextBox.Text = Util.GetHexaAsciiDWordString(aData);
			}
			return mERROR_CODE;
		}

		/// <summary>
		/// The typing-time check for 4-bit boxes is hex only. It sets or clears the error and does
		/// not touch the text.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxTextChanged4(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                          byte aMin, byte aMax, ref byte aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			mERROR_CODE = Util.GetByteFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				tempStr += string.Format("{0:x1}", aMin) + " - ";
				tempStr += string.Format("{0:x1}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
			}
			else
			{
				aErrorProvider.SetError(aTextBox, "");
			}

			return mERROR_CODE;
		}

		/// <summary>
		/// This is the same as CommonCodeForEditBoxTextChanged4, except the range is printed with
		/// two hex digits.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxTextChanged8(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                          byte aMin, byte aMax, ref byte aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			mERROR_CODE = Util.GetByteFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				tempStr += string.Format("{0:x2}", aMin) + " - ";
				tempStr += string.Format("{0:x2}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
			}
			else
			{
				aErrorProvider.SetError(aTextBox, "");
			}

			return mERROR_CODE;
		}

		/// <summary>
		/// This is the typing-time counterpart of CommonCodeForEditBoxLeave16. It uses the same
		/// parsers and the same four-digit range text, but it never rewrites the box.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxTextChanged16(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                           ushort aMin, ushort aMax, ref ushort aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				mERROR_CODE = Util.GetUInt16FromString(aTextBox.Text, aMin, aMax, ref aData);
			}
			else
			{
				mERROR_CODE = Util.GetWordFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);
			}

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				tempStr += string.Format("{0:x4}", aMin) + " - ";
				tempStr += string.Format("{0:x4}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
			}
			else
			{
				aErrorProvider.SetError(aTextBox, "");
			}

			return mERROR_CODE;
		}

		/// <summary>
		/// This is the typing-time counterpart of CommonCodeForEditBoxLeave24. It picks its parser
		/// from the Tag and prints the range with six hex digits.
		/// </summary>
		public static ERROR_CODE CommonCodeForEditBoxTextChanged24(ref TextBox aTextBox, ref ErrorProvider aErrorProvider,
		                                                           uint aMin, uint aMax, ref uint aData)
		{
			ERROR_CODE mERROR_CODE = ERROR_CODE.OK;

			if ((string) aTextBox.Tag == "10")		// Decimal
			{
				mERROR_CODE = Util.GetUInt32FromString(aTextBox.Text, aMin, aMax, ref aData);
			}
			else
			{
				mERROR_CODE = Util.GetDWordFromHexaAsciiString(aTextBox.Text, aMin, aMax, ref aData);
			}

			if (mERROR_CODE != ERROR_CODE.OK)
			{
				string tempStr = "Invalid value entered, valid range is ";
				tempStr += string.Format("{0:x6}", aMin) + " - ";
				tempStr += string.Format("{0:x6}", aMax);

				aErrorProvider.SetError(aTextBox, tempStr);
			}
			else
			{
				aErrorProvider.SetError(aTextBox, "");
			}

			return mERROR_CODE;
		}
		
        
        /*******************************************************************************
         *  Function Name:  GetASCIICharFromHexUInt8Array()
         *  Input:          Pointer to unsigned integer 8Bit array
         *  Output:			String
         *  Comments:		- Transform each entry, if displayable, to the equivalent
         *  					ASCII character and accumulates them in a string which
         *  					is returned.
         ******************************************************************************/
        public static string GetASCIICharFromHexUInt8Array(byte[] aData)
        {
            // The string is built from exactly the first 16 entries. A shorter array makes the
            // loop throw IndexOutOfRangeException, and any entries past 16 are ignored.
            string mString = "";

            for (int i = 0; i < 16; i++)
            {
                // Only bytes 0x30 through 0x7F are kept as characters. Space and punctuation below
                // 0x30 become '.', so {0x41, 0x20} gives "A.".
                if ((aData[i] >= 0x30) && (aData[i] <= 0x7F))
                {
                    mString += Convert.ToChar(aData[i]);
                }
                else
                {
                    mString += ".";
                }
            }

            return mString;
        }

        /*******************************************************************************
         *  Function Name:  GetASCIICharFromHexUInt16Array()
         *  Input:          Pointer to unsigned integer 16Bit array
         *  Output:			String
         *  Comments:		- Transforms each entry, if displayable, to the
         *  					equivalent ASCII character and accumulates them
         *  					in a string which is returned.
         *  				- 8 data bytes per line are displayed.
         ******************************************************************************/
        public static string GetASCIICharFromHexUInt16Array(ushort[] aData)
        {
            byte[] mData = new byte[16];
            int j = 0;

            // Eight words are split into 16 bytes, low byte first, so 0x4241 becomes "AB".
            for (int i = 0; i < 8; i++)
            {
                mData[j++] = (byte)(aData[i] & 0x00FF);
                mData[j++] = (byte)((aData[i] >> 8) & 0x00FF);
            }

            return GetASCIICharFromHexUInt8Array(mData);
        }

        /*******************************************************************************
         *  Function Name:  GetASCIICharFromHexUInt32Array()
         *  Input:          Pointer to unsigned integer 32Bit array
         *  Output:			String
         *  Comments:		- Transform each entry, if displayable, to the equivalent
         *  					ASCII character and accumulates them in a string which
         *  					is returned.
         ******************************************************************************/
        public static string GetASCIICharFromHexUInt32Array(uint [] aData)
        {
            ushort[] mData = new ushort[8];
            int j = 0;

            // Four dwords are split into eight words, low half first, which the word version then
            // splits into bytes. 0x44434241 becomes "ABCD".
            for (int i = 0; i < 4; i++)
            {
                mData[j++] = (ushort)(aData[i] & 0x0000FFFF);
                mData[j++] = (ushort)((aData[i] >> 16) & 0x0000FFFF);
            }

            return GetASCIICharFromHexUInt16Array(mData);
        }

		public static bool FileCompare(string file1, string file2)
		{
			int file1byte;
			int file2byte;
			// returnState is used only by the catch path, which always ends with false.
			bool returnState = false;

			// An identical path string counts as a match without either file being opened.
			if (file1 == file2)
			{
				return true;
			}

			try
			{
				using (FileStream fs1 = File.Open(file1, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (FileStream fs2 = File.Open(file2, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// Check the file sizes.
					// If they are not the same, the files are not the same.
					if (fs1.Length != fs2.Length)
					{
						fs1.Close();
						fs2.Close();
						return false;
					}

					// Read and compare a byte from each file until either a
					// non-matching set of bytes is found or until the end of
					// file1 is reached.
					do
					{
						// Read one byte from each file.
						file1byte = fs1.ReadByte();
						// The lengths are equal by this point, so both streams give -1 on the same
						// read. Two empty files match on the first pass.
						file2byte = fs2.ReadByte();
					}
					while ((file1byte == file2byte) && (file1byte != -1));
					fs1.Close();
					fs2.Close();
				}

				// Return the success of the comparison. "file1byte" is
				// equal to "file2byte" at this point only if the files are
				// the same.
				return ((file1byte - file2byte) == 0);
			}
			catch (Exception ex)
			{
				// A missing, locked or unreadable file is written to the console and the method
				// returns false.
				Console.WriteLine(ex.ToString());
				returnState = false;
			}

			return returnState;
		}


		//---------------------------------------------------------------------------
		//	Compare the files but skip the area from 0x4000 to 0xBFFF
		//---------------------------------------------------------------------------
		public static bool FileCompare(string file1, string file2,bool mSkip_0x4000_to_0xBFFF)
		{
			int file1byte;
			int file2byte;
			bool returnState = false;

			if (file1 == file2)
			{
				return true;
			}

			try
			{
				using (FileStream fs1 = File.Open(file1, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (FileStream fs2 = File.Open(file2, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// Check the file sizes.
					// If they are not the same, the files are not the same.
					if (fs1.Length != fs2.Length)
					{
						fs1.Close();
						fs2.Close();
						return false;
					}

					// Read and compare a byte from each file until either a
					// non-matching set of bytes is found or until the end of
					// file1 is reached.
					int CurAddress = 0;
					// The zeros satisfy definite assignment. The first pass, at address 0, is
					// outside the window and always overwrites them.
					file1byte = 0;
					file2byte = 0;
					do
					{
						// Bytes from 0x4000 to 0xBFFF are read so that both streams stay in step,
						// but they are not compared. During the window the loop test reuses the
						// last compared pair, which was equal. For a file that ends inside the
						// window, the count runs on to 0xC000, where both reads give -1.
						if ((CurAddress <= 0xBFFF) && (CurAddress >= 0x4000))
						{
							fs1.ReadByte();
							fs2.ReadByte();
							CurAddress++;
						}
						else
						{
							// Read one byte from each file.
							file1byte = fs1.ReadByte();
							file2byte = fs2.ReadByte();
							CurAddress++;
						}
						
					}
						while ((file1byte == file2byte) && (file1byte != -1));
					// A file shorter than 0x4000 is compared in full, exactly as in the
					// two-argument overload.
					fs1.Close();
					fs2.Close();
				}

				// Return the success of the comparison. "file1byte" is
				// equal to "file2byte" at this point only if the files are
				// the same.
				return ((file1byte - file2byte) == 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				returnState = false;
			}

			return returnState;
		}

		/// <summary>
		/// aLength bytes from index 0 are formatted, each followed by a space. The last space is
		/// then replaced by CRLF, so {0x0A, 0xFF} with length 2 gives "0x0a 0xff\r\n". An aLength
		/// of 0 makes the Remove call throw.
		/// </summary>
		public static string GetByteBufferInHexaAsciiString(ref byte [] aBuffer,int aLength)
		{
			string 			TempString = "";
			int				Offset = 0;

			for(int i=0;i<aLength;i++)
			{
				TempString += Util.GetHexaAsciiString (aBuffer[Offset]) + " ";
				Offset++;
			}
			TempString = TempString.Remove (TempString.Length-1);
			TempString += "\r\n";

			return TempString;
		}

		public static string GetHexaAsciiString (byte aData)
		{
			// This always gives "0x" plus two lowercase digits, so 10 becomes "0x0a".
			return string.Format ("0x{0:x02}", aData);
		}

		/// <summary>
		/// Returns the bits from aStartPosition to aEndPosition inclusive, taken as the enum
		/// values' ints and shifted down to bit 0.
		/// </summary>
		public static uint GetBitInfo (uint aData, BIT_NO aStartPosition, BIT_NO aEndPosition)
		{
		    UInt32 mask = 1;
            UInt32 BitData = aData;
            // Length is the span minus one, so a start of 4 and an end of 7 gives Length 3.
            int Length = (int)(aEndPosition) - (int)(aStartPosition);
		    if (Length == 0)
		    {
		        // A single-bit request reduces to 0 or 1, whatever the bit's weight.
		        mask <<= (int)(aStartPosition);
                BitData &= mask;
                if (BitData != 0)
                    BitData = 1;
		    }
            else
		    {
                // The loop runs Length + 1 times, giving that many low one bits. Length 3 gives
                // 0xF, so 0xABCD >> 4 is 0xABC, and & 0xF gives 0xC. If the end is below the
                // start, the loop does not run, the mask stays 0 and the result is 0.
                mask = 0;
                for (int i = 0; i <= Length; i++)
		        {
                    mask = (mask << 1) | 1;
                }
                BitData >>= (int)(aStartPosition);
                BitData &= mask;
                }
                return BitData;
        }

		/// <summary>
		/// The combo box is cleared and refilled from the list. Each element is cast to string, so
		/// a non-string element throws before selection.
		/// </summary>
		public static void FillComboBox(ref ComboBox aComboBox, ref ArrayList aDataList, int aSelectIndex)
		{
			aComboBox.Items.Clear();

			foreach (string s in aDataList)
			{
				aComboBox.Items.Add(s);
			}
			try
			{
				// Any index below Count passes this test, so -1 reaches here and clears the
				// selection. An index of -2 or below makes the setter throw, and the catch below
				// swallows it. An index at or past Count selects entry 0, which throws on an empty
				// list and is also swallowed.
				if (aSelectIndex < aComboBox.Items.Count)
				{
					aComboBox.SelectedIndex = aSelectIndex;
				}
				else if (aSelectIndex == -1)
				{
					// Do nothing, leave the combobox at empty selection state
				}
				else
				{
					// Default to the first entry
					aComboBox.SelectedIndex = 0;
				}
			}
			catch (Exception)
			{
				// Eat the exception so that I avoid extra debugging
			}
		}

		/// <summary>
		/// This is the string-array form of the method above. It has no try block, so a bad index,
		/// or 0 on an empty array, throws to the caller.
		/// </summary>
		public static void FillComboBox(ref ComboBox aComboBox, ref string [] aDataList, int aSelectIndex)
		{
			aComboBox.Items.Clear();

			foreach (string s in aDataList)
			{
				aComboBox.Items.Add(s);
			}

			if (aSelectIndex < aComboBox.Items.Count)
			{
				aComboBox.SelectedIndex = aSelectIndex;
			}
			else if (aSelectIndex == -1)
			{
				// Do nothing, leave the combobox at empty selection state
			}
			else
			{
				// Default to the first entry
				aComboBox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// An empty list leaves the box cleared with no selection. A null aSelectedItem leaves the
		/// items loaded but nothing selected. An item that is not found falls back to entry 0,
		/// which is valid because the list is not empty.
		/// </summary>
		public static void FillComboBox(ref ComboBox aComboBox, ref ArrayList aDataList, string aSelectedItem)
		{
			aComboBox.Items.Clear();

			if (aDataList.Count < 1)
			{
				return;
			}
			
			foreach (string s in aDataList)
			{
				aComboBox.Items.Add(s);
			}

			if(aSelectedItem == null)
				return;

			if (aComboBox.Items.Contains(aSelectedItem))
			{
				aComboBox.SelectedItem = aSelectedItem;
			}
			else
			{
				// Default to the first entry
				aComboBox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Unlike the ArrayList form, this has no empty or null check. An item not found on an
		/// empty array sets index 0, which throws.
		/// </summary>
		public static void FillComboBox(ref ComboBox aComboBox, ref string [] aDataList, string aSelectedItem)
		{
			aComboBox.Items.Clear();
			
			foreach (string s in aDataList)
			{
				aComboBox.Items.Add(s);
			}

			if (aComboBox.Items.Contains(aSelectedItem))
			{
				aComboBox.SelectedItem = aSelectedItem;
			}
			else
			{
				// Default to the first entry
				aComboBox.SelectedIndex = 0;
			}
				
		}


        #region ToolStrip support
        /// <summary>
        /// This mirrors the ComboBox overload taking an ArrayList and an index, but for a
        /// ToolStripComboBox, with the same swallowed selection errors.
        /// </summary>
        public static void FillComboBox(ref ToolStripComboBox aComboBox, ref ArrayList aDataList, int aSelectIndex)
        {
            aComboBox.Items.Clear();

            foreach (string s in aDataList)
            {
                aComboBox.Items.Add(s);
            }
            try
            {
                if (aSelectIndex < aComboBox.Items.Count)
                {
                    aComboBox.SelectedIndex = aSelectIndex;
                }
                else if (aSelectIndex == -1)
                {
                    // Do nothing, leave the combobox at empty selection state
                }
                else
                {
                    // Default to the first entry
                    aComboBox.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
                // Eat the exception so that I avoid extra debugging
            }
        }

        /// <summary>
        /// This mirrors the ComboBox string-array index overload. Selection errors throw to the
        /// caller.
        /// </summary>
        public static void FillComboBox(ref ToolStripComboBox aComboBox, ref string[] aDataList, int aSelectIndex)
        {
            aComboBox.Items.Clear();

            foreach (string s in aDataList)
            {
                aComboBox.Items.Add(s);
            }

            if (aSelectIndex < aComboBox.Items.Count)
            {
                aComboBox.SelectedIndex = aSelectIndex;
            }
            else if (aSelectIndex == -1)
            {
                // Do nothing, leave the combobox at empty selection state
            }
            else
            {
                // Default to the first entry
                aComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// This mirrors the ComboBox overload taking an ArrayList and an item. An empty list or a
        /// null item leaves nothing selected.
        /// </summary>
        public static void FillComboBox(ref ToolStripComboBox aComboBox, ref ArrayList aDataList, string aSelectedItem)
        {
            aComboBox.Items.Clear();

            if (aDataList.Count < 1)
            {
                return;
            }

            foreach (string s in aDataList)
            {
                aComboBox.Items.Add(s);
            }

            if (aSelectedItem == null)
                return;

            if (aComboBox.Items.Contains(aSelectedItem))
            {
                aComboBox.SelectedItem = aSelectedItem;
            }
            else
            {
                // Default to the first entry
                aComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// This mirrors the ComboBox string-array item overload, with no empty-array guard before
        /// index 0 is set.
        /// </summary>
        public static void FillComboBox(ref ToolStripComboBox aComboBox, ref string[] aDataList, string aSelectedItem)
        {
            aComboBox.Items.Clear();

            foreach (string s in aDataList)
            {
                aComboBox.Items.Add(s);
            }

            if (aComboBox.Items.Contains(aSelectedItem))
            {
                aComboBox.SelectedItem = aSelectedItem;
            }
            else
            {
                // Default to the first entry
                aComboBox.SelectedIndex = 0;
            }

        }
        #endregion



		/// <summary>
		/// Converts an S-record file into a flat binary image of at most 0x400000 bytes. Only S3
		/// records are loaded and S0 lines are skipped; every other record type is ignored. It
		/// returns 0 once the whole file has been read, and -1 otherwise.
		/// </summary>
		public static int ConvertSREC2Bin(string aSourceFileName,string aDestinationFileName)
		{
			// The whole 4 MiB image is set to 0xFF first, so gaps between records appear as 0xFF
			// in the output file.
			byte []	Buffer = new byte[0x400000];
			for (int i=0;i<0x400000;i++)
			{
				Buffer[i]=0xFF;
			}

			int 	Offset = 0;
			int		EndOffset = 0;
			int		ErrorCode = -1;

			// An empty file name returns -1 without creating an output file.
			if (aSourceFileName == "")
				return ErrorCode;
			else
			{
				string	Line = "";
				
				try
				{
					using (TextReader sr = new StreamReader(aSourceFileName)) // default is UTF-8
					{
						while (true)
						{
							try
							{
								Line = sr.ReadLine();
								
								if (Line != null)
								{
									if (((Line[0] == 'S') && (Line[1] == '0')))
									{
										continue;
									}
									else if (((Line[0] == 'S') && (Line[1] == '3')))
									{

										// The field layout is "S3", a two-digit byte count, an
										// eight-digit address and then the data. This is why the
										// data starts at character 12.
										string aByteCountInAscii = Line.Substring(2, 2);
										int aByteCount = Util.GetByteFromHexaAsciiString( aByteCountInAscii);

										string aAddressOfDataInAscii = Line.Substring(4, 8);
										uint aAddressOfData = 0;
										Util.GetDWordFromHexaAsciiString( aAddressOfDataInAscii, 0, 0xFFFFFFFF, ref aAddressOfData);
										
										// Only the low 22 bits of the address are used, so
										// 0x00401000 lands at offset 0x1000.
										Offset =(int)(aAddressOfData) & 0x3FFFFF;
										int LineOffset = 12;

										// The count covers the four address bytes and the
										// checksum, so it is reduced by 5. A count of 0x15 (21)
										// gives 16 data bytes.
										aByteCount -= 5;
										for(int i=0;i<aByteCount;i++)
										{
											if (Offset >= Buffer.Length)
											{
												break;
											}
											string aDataInAscii = Line.Substring(LineOffset, 2);
											LineOffset += 2;
											byte aDataByte = Util.GetByteFromHexaAsciiString(aDataInAscii);
											Buffer[Offset] = aDataByte;
											Offset++;
											// EndOffset keeps the highest offset plus one, across
											// all records.
											EndOffset = Math.Max(EndOffset, Offset);
										}
									}
								}
								else
								{
									// End of file: every line was read.
									ErrorCode = 0;
									break;
								}
								
							}
							catch (Exception)
							{
								// A line too short to index, such as an empty line, ends
								// parsing. The data loaded so far is still written, but -1 is
								// returned.
								break;
							}
						}
						// The image is written up to the highest byte loaded, so records that are not in
						// ascending address order are all kept.
						UtilLib.Util.WriteByteBufferToFile(aDestinationFileName,ref Buffer,EndOffset);
					}
				}
				catch ( Exception ex )
				{
					LogException(ref ex);
				}
			}
			return ErrorCode;
		}

		/// <summary>
		/// Loads S3 data into the caller's Buffer at (address - aValidMinAddress). Records whose
		/// start address is outside [aValidMinAddress, aValidMaxAddress] are skipped whole. Records
		/// that run past the max address or the buffer end are cut short. The S0 and S7 lines are
		/// returned unparsed. A read that fails part way, a missing file or a line cut short is
		/// logged and gives ERROR.
		/// </summary>
		public static ERROR_CODE ConvertSREC2Bin(string aSourceFileName,uint aValidMinAddress,uint aValidMaxAddress,ref byte [] Buffer,ref string aS0Info,ref string aS7Info,ref int aStorageOffsetForMic,ref uint aLastAddressFound)
		{
			// An empty name returns ERROR before any ref argument is written.
			if (aSourceFileName == "")
			{
				return ERROR_CODE.ERROR;
			}

			// LastAddressFound starts at 0, so if no S3 byte is loaded the caller gets 0 and
			// aStorageOffsetForMic keeps the caller's value.
			uint 	LastAddressFound = 0;
			int 	Offset = 0;
			ERROR_CODE ErrorCode = ERROR_CODE.OK;

			string	Line = "";
				
			try
			{
				using (TextReader sr = new StreamReader(aSourceFileName)) // default is UTF-8
				{
					while (true)
					{
						try
						{
							Line = sr.ReadLine();
								
							if (Line != null)
							{
								// Record types other than S3, S0 and S7 fall through unchanged.
								// The caller's Buffer is not cleared, so bytes not covered by any
								// record keep their earlier contents.
								if (((Line[0] == 'S') && (Line[1] == '3')))
								{
									// It is data
									string aByteCountInAscii = Line.Substring(2, 2);
									int aByteCount = Util.GetByteFromHexaAsciiString( aByteCountInAscii);

									string aAddressOfDataInAscii = Line.Substring(4, 8);
									uint aAddressOfData = 0;
									Util.GetDWordFromHexaAsciiString( aAddressOfDataInAscii, 0, 0xFFFFFFFF, ref aAddressOfData);

									if ((aAddressOfData < aValidMinAddress) || (aAddressOfData > aValidMaxAddress))
									{
										// skip loading of this out-of-bound data
										continue;
									}

									// The offset is relative to the window start, so with a
									// minimum of 0x08000000 an address of 0x08000010 is stored at
									// Buffer[0x10].
									Offset =(int)(aAddressOfData - aValidMinAddress);
									int LineOffset = 12;

									aByteCount -= 5;
									for(int i=0;i<aByteCount;i++)
									{
										// This is checked for each byte, so a record that starts
										// inside the window keeps only the bytes up to
										// aValidMaxAddress and the end of the buffer.
										if (((aAddressOfData + (uint)i) > aValidMaxAddress) || (Offset < 0) || (Offset >= Buffer.Length))
										{
											// skip the part of this record that is out of bound
											break;
										}
										string aDataInAscii = Line.Substring(LineOffset, 2);
										LineOffset += 2;
										byte aDataByte = Util.GetByteFromHexaAsciiString(aDataInAscii);
										Buffer[Offset] = aDataByte;
										Offset++;

										// This tracks the highest address actually written, and
										// its offset from the window start. A last byte at
										// 0x0800001F, with minimum 0x08000000, gives offset 0x1F.
										if (LastAddressFound < (aAddressOfData + i))
										{
											LastAddressFound = (uint) (aAddressOfData + i);
											aStorageOffsetForMic = (int)(LastAddressFound - aValidMinAddress);
										}
									}
								}
								else if (((Line[0] == 'S') && (Line[1] == '0')))
								{
									// It is S0 information
									aS0Info = Line;
									continue;
								}
								else if (((Line[0] == 'S') && (Line[1] == '7')))
								{
									// It is S7 information
									aS7Info = Line;
									continue;
								}
							}
							else
							{
								break;
							}
								
						}
						catch (Exception ex)
						{
							LogException(ref ex);
							ErrorCode = ERROR_CODE.ERROR;
							break;
						}
					}

				}

				// This is also reached after the inner catch ends the loop, so partial results are
				// returned along with ERROR.
				aLastAddressFound = LastAddressFound; // Return this information
			}
			catch ( Exception ex )
			{
				// An open failure, such as a missing file, lands here and leaves aLastAddressFound
				// as the caller passed it.
				LogException(ref ex);
				ErrorCode = ERROR_CODE.ERROR;
			}

			return ErrorCode;
		}

		public static string RandomString(int size, bool lowerCase)
		{
			StringBuilder sb = new StringBuilder();
			Random random = new Random();
			char ch;
			for (int i=0; i<size; i++)
			{
				// NextDouble is in [0, 1), so 26 × r + 65 is floored to the range 65 to 90, giving
				// 'A' to 'Z'. ToLower below gives 'a' to 'z'.
				ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
				sb.Append(ch);
			}
			if (lowerCase)
				return sb.ToString().ToLower();
			return sb.ToString();
		}


		public static byte[] RandomBinary(int size)
		{
			byte[] result = new byte[size];
			Random random = new Random(DateTime.Now.Second);

			for (int i=0; i<size; i++)
			{
				// The floor gives 0 to 999, and the & keeps the low byte. For r = 0.5 the value is
				// 500, and 500 & 0xFF is 244.
				result[i] = Convert.ToByte(Convert.ToInt32(Math.Floor(random.NextDouble() * 1000)) & 0xff);
			}

			return result;
		}

	
		/// <summary>
		/// An empty name returns silently. Otherwise aLength bytes from index 0 are written, and a
		/// length past the buffer's end throws into the outer catch.
		/// </summary>
		public static void WriteByteBufferToFile(string aFileName,ref byte [] aBuffer,int aLength)
		{
			if (aFileName == "")
			{
				return;
			}
			
			try
			{
				try
				{
					// File.OpenWrite does not truncate an existing file, so deleting first stops a
					// shorter image from keeping the old file's tail. A failed delete is only
					// logged, and the write is still tried.
					File.Delete(aFileName);
				}
				catch (Exception ex)
				{
					LogException(ref ex);
				}
					
				BinaryWriter bw = new BinaryWriter (File.OpenWrite(aFileName));
				bw.Write (aBuffer,0,aLength);
				bw.Close () ;
			}
			catch (Exception ex)
			{
				// Any open or write failure is logged, and the user sees a single message box.
				LogException(ref ex);
				Util.MessageBoxShow ("ERROR: Unable to create file, file may be in use");
			}
		}

		/// <summary>
		/// Every element of the array is written, each as four little-endian bytes, and the file is
		/// deleted first for the same truncation reason.
		/// </summary>
		public static void WriteByteBufferToFile(string aFileName,ref uint [] aBuffer)
		{
			if (aFileName == "")
			{
				return;
			}

			try
			{
				try
				{
					File.Delete(aFileName);
				}
				catch (Exception ex)
				{
					LogException(ref ex);
				}
					
				BinaryWriter bw = new BinaryWriter (File.OpenWrite(aFileName));
				foreach (uint data in aBuffer)
				{
					bw.Write (data);
				}
				bw.Close () ;
			}
			catch (Exception ex)
			{
				LogException(ref ex);
				Util.MessageBoxShow ("ERROR: Unable to create file, file may be in use");
			}
		}

		public static void WriteByteBufferToFile(string aFileName,ref ushort [] aBuffer,int aLength)
		{
			if (aFileName == "")
			{
				return;
			}

			try
			{
				try
				{
					// The file is deleted first, as in the byte overload, so the old content
					// cannot survive past the new end.
					File.Delete(aFileName);
				}
				catch (Exception ex)
				{
					LogException(ref ex);
				}
					
				BinaryWriter bw = new BinaryWriter (File.OpenWrite(aFileName));
				// The first aLength values are written, each as 2 little-endian bytes.
				for (int i = 0; i < aLength; i++)
				{
					bw.Write (aBuffer[i]);
				}
				bw.Close () ;
			}
			catch (Exception ex)
			{
				LogException(ref ex);
				Util.MessageBoxShow ("ERROR: Unable to create file, file may be in use");
			}
		}
		
		/// <summary>
		/// On return, aBuffer is replaced by a new array of aLength bytes. The caller's original
		/// array is not filled.
		/// </summary>
		public static void ReadFileWriteToByteBuffer(string aFileName,ref byte [] aBuffer,int aLength)
		{
			if (aFileName == "")
			{
				return;
			}

			try
			{
				// A missing file shows this box and carries on, and the OpenRead call below then
				// throws into the catch, which shows a second box.
				if (!File.Exists (aFileName))
				{
					Util.MessageBoxShow ("ERROR: File doesn't exist");
				}

				// -1 means the whole file. GetFileLength gives 0 on error, which makes an empty
				// buffer.
				if (aLength == -1)
					aLength = Util.GetFileLength (aFileName);

				BinaryReader br = new BinaryReader (File.OpenRead(aFileName));
				// The array is allocated only after the file opened, so a failed open leaves the
				// caller's aBuffer unchanged.
				aBuffer = new byte[aLength];
				br.Read (aBuffer,0,aLength);
				br.Close () ;
			}
			catch (Exception ex)
			{
				LogException(ref ex);
				Util.MessageBoxShow ("ERROR: Unable to create file, file may be in use");
			}
		}

		public static int GetFileLength(string aFileName)
		{
			int FileLength = 0;
			
			try
			{
				FileInfo fi = new FileInfo(aFileName);
				// The length is cast from long to int.
				FileLength = (int)(fi.Length);
			}
			catch (Exception ex)
			{
				// On any failure the error is logged and 0 is returned, which callers cannot tell
				// apart from an empty file.
				LogException(ref ex);
			}
			return FileLength;
		}
		#endregion
	}
}
