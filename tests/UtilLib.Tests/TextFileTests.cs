/*
 * Reads text and S-record files through Util's file helpers and checks what lands in the lists and
 * the binary files. The assembly-level CollectionBehavior turns off parallel runs for every test
 * class in the assembly. As a result, the classes that share Util's static serial port never run
 * at the same time. Each test works on its own temp files and deletes them at its end.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UtilLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UtilLib.Tests
{
    /// <summary>
    /// WiHDValidate reads its test list and its settings this way: each line, "//" comments removed.
    /// </summary>
    public class TextFileTests
    {
        [Fact]
        public void ATestListIsReadWithItsCommentsRemoved()
        {
            string fileName = Path.GetTempFileName();
            // A line that is only a comment becomes "", and "DELAY 3000 // let it boot" keeps the
            // space before the slashes.
            File.WriteAllLines(fileName, new[] { "// production test", "POWER_ON", "DELAY 3000 // let it boot", "MINIMUM_SIGNAL_STRENGTH=90" });
            ArrayList list = new ArrayList();

            Assert.Equal(ERROR_CODE.OK, Util.LoadTextArrayListFromFile(fileName, ref list));
            // RemoveComment takes the line by ref, so each entry is copied out, cut and written
            // back into the list.
            for (int i = 0; i < list.Count; i++)
            {
                string line = (string)list[i];
                Util.RemoveComment(ref line);
                list[i] = line;
            }

            Assert.Equal(new object[] { "", "POWER_ON", "DELAY 3000 ", "MINIMUM_SIGNAL_STRENGTH=90" }, list.ToArray());
            File.Delete(fileName);
        }

        [Fact]
        public void AMissingFileLeavesTheListAsItWas()
        {
            // A missing file returns ERROR and leaves the earlier entry in place rather than
            // clearing the list.
            ArrayList list = new ArrayList { "EMBEDDED_VERSION=SDK_3" };

            Assert.Equal(ERROR_CODE.ERROR, Util.LoadTextArrayListFromFile(Path.Combine(Path.GetTempPath(), "no-such-test-list.txt"), ref list));
            Assert.Equal(new object[] { "EMBEDDED_VERSION=SDK_3" }, list.ToArray());
        }

        [Fact]
        public void BinaryImagesHoldAllTheirDataAndNoMoreAndACutRecordFails()
        {
            string srecFile = Path.GetTempFileName(), binFile = Path.GetTempFileName();
            // The record for address 0x10 comes first, yet the output follows address order. It
            // holds 0x11 0x22 at offset 0, fourteen 0xFF filler bytes, then 0xAA 0xBB: 18 bytes in
            // all, nothing after the last data byte.
            File.WriteAllLines(srecFile, new[] { "S30700000010AABB83", "S307000000001122C5" });

            Util.ConvertSREC2Bin(srecFile, binFile);
            Assert.Equal(new byte[] { 0x11, 0x22 }.Concat(Enumerable.Repeat((byte)0xFF, 14)).Concat(new byte[] { 0xAA, 0xBB }), File.ReadAllBytes(binFile));

            byte[] buffer = new byte[0x40];
            string s0 = "", s7 = "";
            int lastOffset = 0;
            uint lastAddress = 0;
            Assert.Equal(ERROR_CODE.OK, Util.ConvertSREC2Bin(srecFile, 0, 0xFF, ref buffer, ref s0, ref s7, ref lastOffset, ref lastAddress));
            // Appending a record shorter than the others makes the same call return ERROR.
            File.AppendAllLines(srecFile, new[] { "S3070000002033" });
            Assert.Equal(ERROR_CODE.ERROR, Util.ConvertSREC2Bin(srecFile, 0, 0xFF, ref buffer, ref s0, ref s7, ref lastOffset, ref lastAddress));
            Assert.Equal(ERROR_CODE.ERROR, Util.ConvertSREC2Bin(srecFile + ".missing", 0, 0xFF, ref buffer, ref s0, ref s7, ref lastOffset, ref lastAddress));

            ushort[] words = { 0x0201, 0x0403, 0x0605 };
            // Only the first 2 words are written, each low byte first, so 0x0201 and 0x0403 give 1
            // 2 3 4 and the earlier 18-byte file is replaced.
            Util.WriteByteBufferToFile(binFile, ref words, 2);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(binFile));

            File.Delete(srecFile);
            File.Delete(binFile);
        }
    }
}
