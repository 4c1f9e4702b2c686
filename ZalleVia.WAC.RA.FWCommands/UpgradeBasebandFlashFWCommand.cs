/*
 * Flash writer for the baseband application that fills the pgmapp template with address, data and
 * CRC, starting at flash address 0.
 */
using System;
using ZalleVia.WAC.RA.UsbPort;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    class UpgradeBasebandFlashFWCommand : ProgramFlashFWCommand
    {
        #region Constants
        protected override string CommandName { get { return "pgmapp @Parameters"; } }
        protected override int FlashStartAddress { get { return 0; } }
        #endregion

        protected override string GetCommandToSend(uint crc, string hexBuffer, string hexOffset)
        {
            // With hexOffset "1100", hexBuffer "ABCD" and crc 0x1F, this gives "pgmapp 0x1100
            // ABCD0000001F". The CRC is padded to eight digits and joined to the data with no
            // space.
            return CommandName.Replace("@Parameters", string.Format("0x{0} {1}{2}", hexOffset, hexBuffer, crc.ToString("X8")));
        }
    }
}
