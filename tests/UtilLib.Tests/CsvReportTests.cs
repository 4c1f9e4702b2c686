using System.Collections;
using System.IO;
using System.Windows.Forms;
using UtilLib;
using Xunit;

namespace UtilLib.Tests
{
    /// <summary>
    /// WiHDValidate's report: its list view (line, task, result) saved as CSV under a title and a
    /// result line, appended run after run to the shared report.
    /// </summary>
    public class CsvReportTests
    {
        [Fact]
        public void TheReportHoldsTitleRowsAndResultAndAppends()
        {
            string fileName = Path.GetTempFileName();
            File.Delete(fileName);
            ListView listView = new ListView();
            string[] header = { "No", "Task", "Result" };
            ArrayList rows = new ArrayList { "1", "POWER_ON", "OK", "2", "GET_SIGNAL_STRENGTH 10 100 15", "Link Quality = 87%, ok" };
            Util.CreateListView(ref listView, ref header, ref rows, false);

            Util.SaveListViewToCSVFile(fileName, listView, "Sr.No#=42,01-05-2024,12:00:00", "RESULT=PASS - All test passed", true);
            Util.SaveListViewToCSVFile(fileName, listView, "Sr.No#=43,01-05-2024,12:05:00", "RESULT=PASS - All test passed", true);

            string run = "Sr.No#=42,01-05-2024,12:00:00\r\n1,POWER_ON,OK\r\n2,GET_SIGNAL_STRENGTH 10 100 15,Link Quality = 87%  ok\r\nRESULT=PASS - All test passed\r\n";
            Assert.Equal(run + run.Replace("42", "43").Replace("12:00:00", "12:05:00"), File.ReadAllText(fileName));
            File.Delete(fileName);
        }
    }
}
