/*
 * Describes the host application image: 0x100 bytes at 0x3F600, then 0x3A600 bytes at 0x5000. Both
 * are read from the package at 0x240000 plus their offset and written through host
 * ProgramFlashCommands. TotalBytesToXfer sums the sizes to 0x3A700 (239360) bytes.
 */
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	public class UpgradeHostAppFWHelper : UpgradeFWHelper
	{
		private static int[] _offsets = { 0x03F600, 0x005000 };
		private static int[] _sizes = { 0x000100, 0x03A600 };
		public static int TotalBytesToXfer
		{
			get
			{
				var totalBytes = 0;
				foreach (var size in _sizes)
				{
					totalBytes += size;
				}
				return totalBytes;
			}
		}

		public UpgradeHostAppFWHelper(string filename)
			: base(filename, EmbeddedFwType.Host)
		{
		}

		public UpgradeHostAppFWHelper Upgrade()
		{
			ProgramFlash(_filename, _offsets, _sizes);
			return this;
		}

		internal override ProgramFlashCommand GetFlashCommand()
		{
			return new ProgramFlashCommand(EmbeddedFwType.Host);
		}

		internal override int UpdatePackageStartIndex
		{
			get
			{
				return 0x240000;
			}
		}
	}
}
