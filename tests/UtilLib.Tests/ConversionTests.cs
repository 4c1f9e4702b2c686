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
    }
}
