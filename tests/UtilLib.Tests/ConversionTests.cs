using System;
using System.Collections;
using System.Linq;
using System.Text;
using UtilLib;
using Xunit;

namespace UtilLib.Tests
{
    /// <summary>
    /// The hex text and CRC that the flash commands and version checks are built from.
    /// </summary>
    public class ConversionTests
    {
        [Fact]
        public void HexTextPadsBytesButNotWords()
        {
            Assert.Equal("0x0a", Util.GetHexaAsciiString((byte)0x0A));
            Assert.Equal("0xA", Util.GetHexaAsciiString(0x0Au));
            Assert.Equal("0x2000", Util.GetHexaAsciiString(0x2000u));
            Assert.Equal(0x1F04u, Util.ConvertHexaAsciiStringToUInt32("0x1F04"));
            Assert.Equal(0xFFu, Util.ConvertHexaAsciiStringToUInt32("ff"));
        }

        [Fact]
        public void Crc32IsTheStandardOneOverTheGivenRange()
        {
            byte[] data = Encoding.ASCII.GetBytes("xx123456789");
            Assert.Equal(0xCBF43926u, Util.GenerateCRC32(ref data, 2, 9));
        }

        [Fact]
        public void ABufferDumpHasOneLineFor16Bytes()
        {
            uint[] words = { 0x64636261, 0, 0, 0, 1, 2, 3, 4 };
            string[] lines = Util.GetBufferDumpInText(0x2000, ref words, 32).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.Equal("00002010    00000001 00000002 00000003 00000004 ................", lines[1]);
        }

        /// <summary>
        /// 50 bytes leave no room for the CRC and &lt;EOF&gt; in the first packet: they go alone in a
        /// second one. The bytes come from the given offset.
        /// </summary>
        [Fact]
        public void UsbSpiPacketsCarryEachDataByteOnceFromTheGivenOffset()
        {
            byte[] data = Enumerable.Range(0, 52).Select(i => (byte)i).ToArray();
            ArrayList packets = new ArrayList();
            ushort command = 0;
            byte[] received = null;

            Util.UsbSpi_CreatePacket(7, ref data, 2, 50, ref packets);
            Util.UsbSpi_DecodePacket(ref packets, ref command, ref received);

            Assert.Equal(2, packets.Count);
            Assert.Equal(data.Skip(2), received);
        }

        [Fact]
        public void AnUnalignedRangeListsTheSectorOfItsEnd()
        {
            uint[] pairs = { 0x0800, 0x2100 };
            ArrayList sectors = new ArrayList();
            Util.FindAllSectorNeedToErase(ref pairs, 0x1000, ref sectors);
            Assert.Equal(new object[] { 0u, 1u, 2u }, sectors.ToArray());
        }
    }
}
