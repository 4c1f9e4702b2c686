/*
 * Programs baseband firmware from a file by passing two paired offset and size regions to the
 * inherited flash routine, which gets its command from GetFlashCommand.
 */
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.UpgradeManager
{
    public class UpgradeBasebandHelper : UpgradeFWHelper
    {
        /// <summary>
        /// Paired with _sizes by index: 4096 bytes at offset 8192, then 786432 bytes at offset
        /// 131072.
        /// </summary>
        private static readonly int[] _offsets = { 8192, 131072 };
        private static readonly int[] _sizes = { 4096, 786432 };

        /// <summary>
        /// Sums _sizes, so 4096 + 786432 gives 790528 bytes.
        /// </summary>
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

        public UpgradeBasebandHelper(string filename)
            : base(filename, EmbeddedFwType.Baseband)
        {
        }

        public UpgradeBasebandHelper Upgrade()
        {
            ProgramFlash(_filename, _offsets, _sizes);

            // Returns the same instance so calls can be chained.
            return this;
        }

        internal override ProgramFlashCommand GetFlashCommand()
        {
            return new ProgramFlashCommand(EmbeddedFwType.Baseband);
        }

        internal override int UpdatePackageStartIndex
        {
            get { return 0; }
        }
    }
}
