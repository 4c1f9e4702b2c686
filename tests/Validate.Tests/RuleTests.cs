using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using UtilLib;
using Xunit;

namespace Validate.Tests
{
    public class RuleTests : ValidateTest
    {
        public RuleTests() : base(new NameValueCollection { { "HostVersion", "SB_HOST_1.2.3" }, { "TemperatureRise", "30" } })
        {
        }

        /// <summary>
        /// A result starting ERROR: is red and fails the module; WARNING: is yellow and does not;
        /// an unknown task is skipped. COMPARE_TEMPERATURE warns without both readings and fails
        /// only a rise above the maximum difference.
        /// </summary>
        [Fact]
        public void ErrorsFailTheModuleWarningsDoNotAndOnlyATooLargeRiseFails()
        {
            string list = WriteFile("list.txt", "CREATE_INSTANCE", "OPEN_PORT", "POWER_ON", "GET_HOST_VERSION", "GET_EMBEDDED_VERSION",
                "NO_SUCH_TASK 1", "COMPARE_TEMPERATURE", "GET_TEMPERATURE 1", "GET_TEMPERATURE 2", "COMPARE_TEMPERATURE", "GET_TEMPERATURE 3 5 100", "POWER_OFF");
            string settings = WriteFile("settings.txt", "HOST_VERSION_NO=SB_HOST_1.2.3", "EMBEDDED_VERSION=SDK_3", "MAXIMUM_TEMPERATURE_DIFFERENCE=30");
            Start();
            ChooseFile("mBtnOpenTestFile", list);
            ChooseFile("mBtnOpenSettingFile", settings);
            SetText("mEditBoxWiHDModuleSerailNo", "SN_RULES");

            Assert.Equal("FAIL", RunTest(120));

            var rows = Rows();
            Assert.Equal(Tuple("OK, SB_HOST_1.2.3", Color.LawnGreen), Tuple(rows[3]));
            Assert.Equal(Tuple("WARNING: Embedded version mismatch , expected = SDK_3, found = 4.2.0", Color.Yellow), Tuple(rows[4]));
            Assert.Equal(Tuple("", Color.White), Tuple(rows[5]));
            Assert.Equal(Tuple("WARNING: Temperature reading was not available when command was issued", Color.Yellow), Tuple(rows[6]));
            Assert.Equal(Tuple("PASS, Temperature difference = 30", Color.LawnGreen), Tuple(rows[9]));
            Assert.Equal(Tuple("ERROR: Unable to read temperature", Color.Red), Tuple(rows[10]));
            Assert.Contains("RESULT=FAIL - Total number of test failed is 1\r\n", Report("SN_RULES"));
        }

        /// <summary>
        /// Individual reports are named after the serial number and rewritten each run; without
        /// the option every run is appended to the one shared report.
        /// </summary>
        [Fact]
        public void IndividualReportsAreRewrittenAndTheSharedReportGrows()
        {
            string list = WriteFile("list.txt", "DELAY 1");
            string shared = Util.mReportFolderPath + @"\ZalleVia_DMC_ModuleTestReport.csv";
            Start();
            File.Delete(shared);
            ChooseFile("mBtnOpenTestFile", list);
            SetText("mEditBoxWiHDModuleSerailNo", "SN_REPORT");

            RunTest(30);
            RunTest(30);
            OnUi(() => ((System.Windows.Forms.CheckBox)Find("mCheckBoxSelectReportFileOption")).Checked = false);
            RunTest(30);
            RunTest(30);

            string report = Report("SN_REPORT");
            Assert.StartsWith("Sr.No#=SN_REPORT,", report);
            Assert.EndsWith("\r\n1,DELAY 1,OK  wait for 1 mSec.\r\nRESULT=PASS - All test passed------------------------------------------------------------------------------\r\n\r\n", report);
            Assert.Single(report.Split('\n').Where(line => line.StartsWith("Sr.No#=")));
            Assert.Equal(2, File.ReadAllLines(shared).Count(line => line.StartsWith("Sr.No#=SN_REPORT,")));
            Assert.Equal("ZalleVia_DMC_ModuleTestReport.csv", Text("mEditBoxReportFileName"));
        }

        /// <summary>
        /// A step that throws (a device step before CREATE_INSTANCE) fails the module; Abort
        /// while no instance exists waits for the running step and ends the program.
        /// </summary>
        [Fact]
        public void AStepThatThrowsFailsTheModule_AbortWithoutAnInstanceEnds()
        {
            string list = WriteFile("list.txt", "POWER_ON");
            Start();
            ChooseFile("mBtnOpenTestFile", list);
            SetText("mEditBoxWiHDModuleSerailNo", "SN_THROWS");

            Assert.Equal("FAIL", RunTest(30));
            Assert.Contains("RESULT=FAIL", Report("SN_THROWS"));

            File.WriteAllLines(list, new[] { "DELAY 2000", "CREATE_INSTANCE" });
            Click("mBtnStartTest");
            Click("mBtnAbortTest");
            Assert.True(Ended(10));
        }

        private static System.Tuple<string, Color> Tuple(System.Tuple<string, string, Color> row)
        {
            return System.Tuple.Create(row.Item2, row.Item3);
        }

        private static System.Tuple<string, Color> Tuple(string result, Color color)
        {
            return System.Tuple.Create(result, color);
        }
    }
}
