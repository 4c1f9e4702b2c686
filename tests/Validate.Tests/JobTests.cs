/*
 * Runs the Validate window through ValidateTest's helpers against an Adapter configured per class.
 * It checks the task rows, the settings boxes and the written report. Each test calls Start to
 * open the window and may pick list and settings files with ChooseFile. Rows gives tuples of the
 * task, its result text and its row colour. JobTests sets baseband version SDK_3 and link quality
 * 87. FailingModuleTests sets temperature rise 40 and link quality 60, so two tasks fail.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Validate.Tests
{
    public class JobTests : ValidateTest
    {
        public JobTests() : base(new NameValueCollection { { "BasebandVersion", "SDK_3" }, { "LinkQuality", "87" } })
        {
        }

        [Fact]
        public void TheWindowOpensWithTheBuiltInListAndTheDefaultSettings()
        {
            Start();

            // The built-in list has 15 tasks; the tenth, index 9, is the signal-strength task with
            // its arguments.
            Assert.Equal(15, Rows().Length);
            Assert.Equal("GET_SIGNAL_STRENGTH 10 100 15", Rows()[9].Item1);
            // With no settings file chosen, the boxes show SDK_3, 30 and 90.
            Assert.Equal(new[] { "SDK_3", "30", "90" }, new[] { Text("mEditBoxEmbeddedVersionNo"), Text("mEditBoxMaximumTemperatureDifference"), Text("mEditBoxMinimumSignalStrength") });
        }

        [Fact]
        public void StartTestRunsEveryTaskAgainstTheModuleAndWritesThePassReport()
        {
            Start();
            SetText("mEditBoxWiHDModuleSerailNo", "SN_PASS");

            Assert.Equal("PASS", RunTest(120));

            Assert.All(Rows(), row => Assert.Equal(Color.LawnGreen, row.Item3));
            // The version and the link quality come from this class's Adapter settings: SDK_3 and
            // 87 appear in rows 4 and 9.
            Assert.Equal(new[] { "OK, SDK_3", "OK, Temperature = 45 °Celsius", "MAC ADDRESS = 3:20:2:1:F0:2:C", "OK, Link Quality = 87%", "PASS, Temperature difference = 1" },
                new[] { 4, 5, 6, 9, 11 }.Select(i => Rows()[i].Item2));
            string report = Report("SN_PASS");
            Assert.StartsWith("Sr.No#=SN_PASS,", report);
            Assert.Contains("\r\n8,CONNECT_DEVICE 0,OK  Connect device command issued successfully\r\n", report);
            Assert.Contains("\r\n15,POWER_OFF,OK  Power OFF\r\nRESULT=PASS - All test passed", report);
            // The run ends with the module's baseband off.
            Assert.Equal("0x67=0x01", adapter.Answer("nvramget 0x67"));
        }

        [Fact]
        public void AbortTestDuringARunPowersTheModuleOffAndEnds()
        {
            Start();
            Click("mBtnStartTest");
            // WaitFor keeps polling while the lambda returns null. Returning "" ends the wait once
            // row 2 shows Power ON, within 60.
            WaitFor(() => Rows()[2].Item2 == "OK, Power ON" ? "" : null, 60);

            Click("mBtnAbortTest");

            // Ended(10) must see the run stop after the abort.
            Assert.True(Ended(10));
            Assert.Equal("0x67=0x01", adapter.Answer("nvramget 0x67"));
            // No task after the one running (DELAY 3000) ran: no temperature was read.
            foreach (string powerOn in new[] { "nvramset 0x67 0", "bbreset 0", "bbpower 1" })
                adapter.Answer(powerOn);
            // The three commands above go straight to the Adapter to power the baseband back on,
            // so get_temperature can answer. The reading is the same 45 that a full run reports.
            Assert.Equal("45", adapter.Answer("get_temperature"));
        }

        [Fact]
        public void OpenTestFileOpenSettingFileAndReloadShowTheChosenFiles()
        {
            string list = WriteFile("list.txt", "CREATE_INSTANCE", "OPEN_PORT", "DELAY 10");
            string settings = WriteFile("settings.txt", "EMBEDDED_VERSION=SDK_9", "MAXIMUM_TEMPERATURE_DIFFERENCE=12", "MINIMUM_SIGNAL_STRENGTH=34");
            Start();

            ChooseFile("mBtnOpenTestFile", list);
            ChooseFile("mBtnOpenSettingFile", settings);
            Assert.Equal(new[] { list, settings }, new[] { Text("mEditBoxTestFileName"), Text("mEditBoxSettingFileName") });
            // Choosing the files alone does not load them; the built-in 15 rows stay until Reload
            // is clicked.
            Assert.Equal(15, Rows().Length);
            Click("mBtnReloadTestFileAndSettingFile");

            Assert.Equal(new[] { "CREATE_INSTANCE", "OPEN_PORT", "DELAY 10" }, Rows().Select(row => row.Item1));
            Assert.Equal(new[] { "SDK_9", "12", "34" }, new[] { Text("mEditBoxEmbeddedVersionNo"), Text("mEditBoxMaximumTemperatureDifference"), Text("mEditBoxMinimumSignalStrength") });
        }

        [Fact]
        public void EditAndSaveWriteTheSettingsThatTheNextStartReads()
        {
            // The settings file starts with only EMBEDDED_VERSION. After Save it holds all four
            // keys in a fixed order, HOST_VERSION_NO first.
            string settings = WriteFile("settings.txt", "EMBEDDED_VERSION=SDK_3");
            Start();
            ChooseFile("mBtnOpenSettingFile", settings);
            // The boxes are filled only after Edit is clicked.
            Click("mBtnEdit");
            SetText("mEditBoxHostVersionNo", "SB_HOST_1.2.3");
            SetText("mEditBoxEmbeddedVersionNo", "SDK_4");
            SetText("mEditBoxMaximumTemperatureDifference", "25");
            SetText("mEditBoxMinimumSignalStrength", "70");
            Click("mBtnSave");
            Assert.Equal(new[] { "HOST_VERSION_NO=SB_HOST_1.2.3", "EMBEDDED_VERSION=SDK_4", "MAXIMUM_TEMPERATURE_DIFFERENCE=25", "MINIMUM_SIGNAL_STRENGTH=70" }, File.ReadAllLines(settings));
            // Closing and starting again gives a fresh window, so the values checked below can
            // only come from the saved file through Reload.
            Close();

            Start();
            ChooseFile("mBtnOpenSettingFile", settings);
            Click("mBtnReloadTestFileAndSettingFile");

            Assert.Equal(new[] { "SB_HOST_1.2.3", "SDK_4", "25", "70" },
                new[] { Text("mEditBoxHostVersionNo"), Text("mEditBoxEmbeddedVersionNo"), Text("mEditBoxMaximumTemperatureDifference"), Text("mEditBoxMinimumSignalStrength") });
        }

        [Fact]
        public void DashAStartsTheTestByItself()
        {
            // With -A the run starts without a click on Start Test; WaitFor polls the result label
            // for up to 120.
            Start("-A");

            Assert.Equal("PASS", WaitFor(() => Text("mLabelResult") == "PASS" ? "PASS" : null, 120));
        }
    }

    public class FailingModuleTests : ValidateTest
    {
        public FailingModuleTests() : base(new NameValueCollection { { "BasebandVersion", "SDK_3" }, { "TemperatureRise", "40" }, { "LinkQuality", "60" } })
        {
        }

        [Fact]
        public void AModuleWhoseReadingsBreakTheSettingsFailsWithItsRowsInRed()
        {
            // Index 5, GET_SIGNAL_STRENGTH, and index 7, COMPARE_TEMPERATURE, become the red rows.
            // The settings ask for strength 90 and a difference of at most 30, against link
            // quality 60 and temperature rise 40.
            string list = WriteFile("list.txt", "CREATE_INSTANCE", "OPEN_PORT", "POWER_ON", "GET_TEMPERATURE 1", "CONNECT_DEVICE 0",
                "GET_SIGNAL_STRENGTH", "GET_TEMPERATURE 2", "COMPARE_TEMPERATURE", "POWER_OFF");
            string settings = WriteFile("settings.txt", "EMBEDDED_VERSION=SDK_3", "MAXIMUM_TEMPERATURE_DIFFERENCE=30", "MINIMUM_SIGNAL_STRENGTH=90");
            Start();
            ChooseFile("mBtnOpenTestFile", list);
            ChooseFile("mBtnOpenSettingFile", settings);
            SetText("mEditBoxWiHDModuleSerailNo", "SN_FAIL");

            Assert.Equal("FAIL", RunTest(120));

            Assert.Equal(new[] { "GET_SIGNAL_STRENGTH", "COMPARE_TEMPERATURE" }, Rows().Where(row => row.Item3 == Color.Red).Select(row => row.Item1));
            // Row 7 is COMPARE_TEMPERATURE; its message is matched exactly as the window writes
            // it.
            Assert.Equal("ERROR: FAIL, Temperature differnece is more than allowed safe limit", Rows()[7].Item2);
            // The report's failure count, 2, matches the two red rows.
            Assert.Contains("RESULT=FAIL - Total number of test failed is 2", Report("SN_FAIL"));
        }
    }
}
