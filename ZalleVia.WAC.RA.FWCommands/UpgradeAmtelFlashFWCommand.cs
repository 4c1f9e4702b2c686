/*
 * Supplies ProgramFlashFWCommand with the pgmflash command name, a flash start address of
 * 0x100000, and the text layout of each write command.
 */
using System;

namespace ZalleVia.WAC.RA.FWCommands
{
    internal class UpgradeAmtelFlashFWCommand : ProgramFlashFWCommand
    {
        protected override string CommandName
        {
            get { return "pgmflash"; }
        }

        protected override int FlashStartAddress
        {
            get
            {
                // Base address is 0x100000
                return 0x100000;
            }
        }

        protected override string GetCommandToSend(uint crc, string hexBuffer, string hexOffset)
        {
            // The CRC follows the hex data directly as eight uppercase hex digits, so 0x1A2B
            // becomes 00001A2B.
            return String.Format("{0} 0x{1} {2}{3}", CommandName, hexOffset, hexBuffer, crc.ToString("X8"));
        }
    }
}
