using System.Collections;
using System.IO;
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
            File.WriteAllLines(fileName, new[] { "// production test", "POWER_ON", "DELAY 3000 // let it boot", "MINIMUM_SIGNAL_STRENGTH=90" });
            ArrayList list = new ArrayList();

            Assert.Equal(ERROR_CODE.OK, Util.LoadTextArrayListFromFile(fileName, ref list));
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
            ArrayList list = new ArrayList { "EMBEDDED_VERSION=SDK_3" };

            Assert.Equal(ERROR_CODE.ERROR, Util.LoadTextArrayListFromFile(Path.Combine(Path.GetTempPath(), "no-such-test-list.txt"), ref list));
            Assert.Equal(new object[] { "EMBEDDED_VERSION=SDK_3" }, list.ToArray());
        }
    }
}
