using System;
using System.Collections.Generic;
using System.IO;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.BL.WACCommands.NonOperational;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	/// <summary>
	/// Compares CRC32 values computed from the package with values the device reports for the same
	/// ranges.
	/// </summary>
	public class VerifyImageHelper
	{
		public bool VerifyPackage(string filename)
		{
			// Short-circuits, so the baseband image is not checked when the host check fails.
			return VerifyPackage(filename, EmbeddedFwType.Host) && VerifyPackage(filename, EmbeddedFwType.Baseband);
		}

		public bool VerifyPackage(string filename, EmbeddedFwType embeddedFwType)
		{
			bool[] results = null;
			if (embeddedFwType == EmbeddedFwType.Host)
			{
				results = VerifyImage(EmbeddedFwType.Host, new string[] { "0x3F400" }
				, new[] {"0x000100"}
				, filename);
			}
			else if (embeddedFwType == EmbeddedFwType.Baseband)
			{
				results = VerifyImage(EmbeddedFwType.Baseband, new string[] {"0x5000"}
				, new string[] { "0x03A400" }
				, filename);
			}
			else
			{
				return false;
			}

			// An empty result array counts as a pass.
			foreach (var result in results)
			{
				if (!result)
				{
					return false;
				}
			}
			return true;
		}
		
		private bool[] VerifyImage(EmbeddedFwType embeddedFwType, string[] offsets, string[] blocksizes, string filename)
		{
			var values = GenerateCRCValues(offsets, blocksizes, filename, embeddedFwType);
			var retrievedValues = RetrieveCRCValues(offsets, blocksizes, embeddedFwType);
			var resultList = new List<bool>();
			// Relies on both lists skipping the same empty offsets so indexes stay aligned.
			for (var i = 0; i < values.Length; i++)
			{
				// The local CRC is a decimal string and the device value is hex without a prefix.
				if (long.Parse(values[i]) != ("0x" + retrievedValues[i]).GetLongFromHex())
				{
					resultList.Add(false);
				}
				else
				{
					resultList.Add(true);
				}
			}
			return resultList.ToArray();
		}

		// builds list of crc values for varying addresses and blocksizes

		private string[] GenerateCRCValues(string[] offsets, string[] blocksizes, string filename, EmbeddedFwType embeddedFwType)
		{
			using (var inputFileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				try
				{
					// Loads the package from the image's start: the host image lies at 0x240000,
					// as UpgradeHostAppFWHelper writes it; offsets index into this buffer.
					var myData = new byte[inputFileStream.Length];
					var startIndex = 0;
					if (embeddedFwType == EmbeddedFwType.Host)
					{
						startIndex = 0x240000;
					}
					inputFileStream.Position = startIndex;
					// Read may return fewer bytes than asked; unread bytes remain zero and change
					// the CRC.
					inputFileStream.Read(myData, 0, Convert.ToInt32(inputFileStream.Length - startIndex));
					
					var list = new List<string>();
					
					for (var i = 0; i < offsets.Length; i++)
					{
						if (String.IsNullOrEmpty(offsets[i]))
						{
							continue;
						}
						// Offset and size are cast to int, so the range must lie inside the file
						// or indexing throws.
						var currentCRCValue = GenerateCRC32(ref myData, offsets[i].GetLongFromHex(), blocksizes[i].GetLongFromHex());
						list.Add(currentCRCValue.ToString());
					}
					return list.ToArray();
				}
				finally
				{
					inputFileStream.Close();
				}
			}
		}

		// takes a block of data and does crc on it
		private string GenerateCRC32(ref byte[] MyData, long offSet, long blocksize)
		{
			var crc = new Crc32();
			return crc.ComputeChecksum(MyData, (int) offSet, (int) blocksize).ToString();
		}

		// retrieves crc values for varying addresses and blocksizes
		private string[] RetrieveCRCValues(string[] offsets, string[] blocksizes, EmbeddedFwType embeddedFwType)
		{
			var list = new List<string>();

			for (var i = 0; i < offsets.Length; i++)
			{
				if (String.IsNullOrEmpty(offsets[i]))
				{
					continue;
				}
				list.Add(RetrieveCRCValue(offsets[i], blocksizes[i], embeddedFwType));
			}
			return list.ToArray();
		}

		// retrieves a single crc value for a single address and block size
		private string RetrieveCRCValue(string offset, string blocksize, EmbeddedFwType embeddedFwType)
		{
			return new GetCRCValueCommand()
			{
				EmbeddedFwType = embeddedFwType
				, Offset = offset
				, BlockSize = blocksize
			}.Execute().CRCValue;
		}
	}
}
