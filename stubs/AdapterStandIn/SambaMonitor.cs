// Stand-in part: the host CPU's SAM-BA monitor on the adapter's serial link, as far as the host
// programmer (UtilLib's Atmel91SambaWithStage1BootLoader) uses it. Commands end with '#'. "W"
// writes a word: into the flash page latch, or to the flash controller's command register, whose
// write-page command copies the latch into the host flash. "w" reads a word, in binary mode as four
// bytes, least significant first. "N#" selects binary mode, "G" starts the program at an address.
using System;
using System.Globalization;

namespace AdapterStandIn
{
    public class SambaMonitor
    {
        private const uint FlashBase = 0x100000;
        private const int PageSize = 256;
        private const uint FlashCommand = 0xFFFFFF64;
        private const uint FlashStatus = 0xFFFFFF68;
        private const uint Ready = 0x01, LockError = 0x04, CommandError = 0x02;

        private readonly byte[] flash;
        private readonly byte[] latch = new byte[PageSize];
        private uint status = Ready;

        /// <summary>
        /// Pages from this number on are locked: writing them sets the lock error.
        /// </summary>
        public int LockedFromPage = int.MaxValue;

        public SambaMonitor(byte[] flash)
        {
            this.flash = flash;
        }

        /// <summary>
        /// The monitor's reply as text whose characters are its bytes; null for none.
        /// </summary>
        public string Answer(string command, out bool start)
        {
            start = false;
            char code = command[0];
            string[] arguments = command.Substring(1, command.Length - 2).Split(',');
            switch (code)
            {
                case 'N':
                    return "\n\r";
                case 'W':
                    Write(Hex(arguments[0]), Hex(arguments[1]));
                    return null;
                case 'w':
                    uint word = Read(Hex(arguments[0]));
                    return new string(new[] { (char)(word & 0xFF), (char)((word >> 8) & 0xFF), (char)((word >> 16) & 0xFF), (char)(word >> 24) });
                case 'G':
                    start = true;
                    return null;
                default:
                    return null;
            }
        }

        private void Write(uint address, uint value)
        {
            if (address >= FlashBase && address < FlashBase + flash.Length)
            {
                BitConverter.GetBytes(value).CopyTo(latch, (int)(address - FlashBase) % PageSize);
            }
            else if (address == FlashCommand)
            {
                int page = (int)(value >> 8) & 0x3FF;
                if ((value & 0xFF0000FF) != 0x5A000001 || (page + 1) * PageSize > flash.Length)
                    status = Ready | CommandError;
                else if (page >= LockedFromPage)
                    status = Ready | LockError;
                else
                {
                    latch.CopyTo(flash, page * PageSize);
                    status = Ready;
                }
                for (int i = 0; i < PageSize; i++)
                    latch[i] = 0xFF;
            }
        }

        private uint Read(uint address)
        {
            if (address == FlashStatus)
                return status;
            if (address >= FlashBase && address + 4 <= FlashBase + flash.Length)
                return BitConverter.ToUInt32(flash, (int)(address - FlashBase));
            return 0;
        }

        private static uint Hex(string text)
        {
            return uint.Parse(text, NumberStyles.HexNumber);
        }
    }
}
