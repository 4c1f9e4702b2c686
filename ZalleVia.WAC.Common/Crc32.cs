/*
 * Computes the reflected CRC-32 with polynomial 0xEDB88320. The constructor builds a 256-entry
 * table, and each byte updates the register through it, starting from 0xFFFFFFFF and inverting the
 * result.
 */
namespace ZalleVia.WAC.Common
{
	public class Crc32
	{
		private uint[] table;

		public uint ComputeChecksum(byte[] bytes)
		{
			var crc = 0xffffffff;

			for (var i = 0; i < bytes.Length; ++i)
			{
				var index = (byte) (((crc) & 0xff) ^ bytes[i]);
				crc = (crc >> 8) ^ table[index];
			}
			return ~crc;
		}
		public uint ComputeChecksum(byte[] bytes, int aOffset, int aLength)
		{
			var crc = 0xffffffff;

			// Covers bytes[aOffset] through bytes[aOffset + aLength - 1]; aLength 0 returns 0.
			for (var i = aOffset; i < aOffset + aLength; ++i)
			{
				var index = (byte) (((crc) & 0xff) ^ bytes[i]);
				crc = (crc >> 8) ^ table[index];
			}
			return ~crc;
		}

		public Crc32()
		{
			const uint poly = 0xedb88320;
			table = new uint[256];
			uint temp = 0;
			for (uint i = 0; i < table.Length; ++i)
			{
				temp = i;
				for (var j = 8; j > 0; --j)
				{
					if ((temp & 1) == 1)
					{
						temp = (temp >> 1) ^ poly;
					}
					else
					{
						temp >>= 1;
					}
				}
				table[i] = temp;
			}
		}
	}
}
