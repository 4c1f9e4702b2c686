using System.Collections.Specialized;
using System.Threading;
using UtilLib;
using WiHDConfigInterface;
using Xunit;

namespace Api.Tests
{
    public class TaskTests : ApiTest
    {
        private const string LivingRoomWvan = "51:43:20:01:F0:03:2E";

        [Fact]
        public void TheNetworkListMarksTheAssociatedSink()
        {
            WiHD_AssociatedDeviceName_t associated = new WiHD_AssociatedDeviceName_t();
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_ASSOCIATE_DEVICE_NAME, null, associated).TaskStatus);
            Assert.Equal(new object[] { 0, "LivingRoomTV", LivingRoomWvan }, new object[] { associated.DeviceIndex, associated.DeviceName, associated.WVAN_ID });

            WiHD_WVAN_ID_t wvan = new WiHD_WVAN_ID_t();
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_CURRENT_WVAN_ID, null, wvan).TaskStatus);
            Assert.Equal(LivingRoomWvan, wvan.WVAN_ID);

            WiHD_NetworkInfoList_t list = new WiHD_NetworkInfoList_t();
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_NETWORK_INFO_LIST, null, list).TaskStatus);
            Assert.Equal(2, list.mNetworkList.Length);
            Assert.Equal(LivingRoomWvan, list.mNetworkList[0].WVAN_Id);
            Assert.Equal(DEVICE_STATUS.CONNECTED, list.mNetworkList[0].DeviceStatus);
            Assert.Equal(DEVICE_STATUS.DISCONNECTED, list.mNetworkList[1].DeviceStatus);
        }

        [Fact]
        public void AConnectionShowsInTheModuleStatusAndTheAvFormat()
        {
            WiHD_ModuleStatus_t status = new WiHD_ModuleStatus_t();
            WiHD_AV_Format_t format = new WiHD_AV_Format_t();
            // ConnectToDevice and DisconnectFromDevice return text rather than a status, and "OK"
            // is the success reply.
            Assert.Equal("OK", api.ConnectToDevice(LivingRoomWvan, "LivingRoomTV", 0));
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_MODULE_STATUS, null, status).TaskStatus);
            Assert.Equal(WIHD_MODULE_STATUS.WIHD_STATUS_CONNECTION_ESTABLISHED, status.ModuleStatus);
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_AV_FORMAT, null, format).TaskStatus);
            Assert.Equal("2880x576i 50 Hz", format.VideoFormat);
            Assert.Equal("2 Channel 48 kHz ", format.AudioFormat);

            Assert.Equal("OK", api.DisconnectFromDevice(LivingRoomWvan, "LivingRoomTV", 0));
            // The same output objects are reused after disconnecting, so these checks only pass if
            // the tasks overwrite the fields; "---" is the video format with no connection.
            Perform(WIHD_TASK_ID.GET_MODULE_STATUS, null, status);
            Assert.Equal(WIHD_MODULE_STATUS.WIHD_STATUS_NO_CONNECTION, status.ModuleStatus);
            Perform(WIHD_TASK_ID.GET_AV_FORMAT, null, format);
            Assert.Equal("---", format.VideoFormat);
        }

        [Fact]
        public void PowerAndSleepStatesAreReported()
        {
            // The baseband status starts as true, so the false read after power-off shows that
            // GET_NVRAM wrote it.
            Perform(WIHD_TASK_ID.SET_POWER_ON_OFF, new WiHD_PowerOnOff_t { PowerOnOff = WIHD_POWER_ON_OFF.WIHD_OFF }, new WiHD_Result_t());
            WiHD_BaseBandStatus baseband = new WiHD_BaseBandStatus { BBStatus = true };
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_NVRAM, null, baseband).TaskStatus);
            Assert.False(baseband.BBStatus);
            WiHD_PowerOnOff_t power = new WiHD_PowerOnOff_t();
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_POWER_ON_OFF, null, power).TaskStatus);
            Assert.Equal(WIHD_POWER_ON_OFF.WIHD_OFF, power.PowerOnOff);

            // Sleep is only recorded: no command is sent, and the module reports itself awake.
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.SET_WIHD_SLEEP_WAKEUP, new WiHD_SleepWakeup_t { SleepWakeup = WIHD_SLEEP_WAKEUP.WIHD_SLEEP }, new WiHD_Result_t()).TaskStatus);
            // Starting from WIHD_SLEEP shows the get task overwrote the field with WIHD_WAKEUP.
            WiHD_SleepWakeup_t sleep = new WiHD_SleepWakeup_t { SleepWakeup = WIHD_SLEEP_WAKEUP.WIHD_SLEEP };
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_WIHD_SLEEP_WAKEUP, null, sleep).TaskStatus);
            Assert.Equal(WIHD_SLEEP_WAKEUP.WIHD_WAKEUP, sleep.SleepWakeup);
        }

        [Fact]
        public void ATaskGivenACallbackRunsQueuedAndReportsThroughIt()
        {
            // With a callback, WiHD_PerformTask returns at once and the task runs queued. The
            // callback fires on another thread, so the test waits on this event for up to 15
            // seconds before reading what was reported.
            ManualResetEvent done = new ManualResetEvent(false);
            object reported = null;
            WiHD_Result_t reportedResult = null;
            SbWiHdTaskCallBackFunction callback = (o, r) => { reported = o; reportedResult = r; done.Set(); };
            WiHD_ModuleStatus_t status = new WiHD_ModuleStatus_t();
            WiHD_Result_t result = new WiHD_Result_t();

            Assert.Equal(SB_STATUS.OK, api.WiHD_PerformTask(WIHD_TASK_ID.GET_MODULE_STATUS, null, status, ref callback, ref result));
            Assert.True(done.WaitOne(15000));
            // The callback receives the very output object that was passed in.
            Assert.Same(status, reported);
            Assert.Equal(WIHD_TASK_ID.GET_MODULE_STATUS, reportedResult.TaskId);
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, reportedResult.TaskStatus);
        }

        [Fact]
        public void DevconFindsDisablesAndEnablesThePortThatOpenNeeds()
        {
            string busName = "";
            WiHDExplorerInterfaceAPI.ProbeWiHdDevice(HOST_INTERFACE_TYPE.USB_BUS, ref busName);
            Assert.Equal("COM_API_TESTS", busName);
            Assert.True(api.FindWiHDDevice());

            // While the port is disabled, the device can't be found and Open returns ERROR with
            // the interface left closed. Enabling the port brings both back.
            Assert.True(api.DisableWiHDDevice());
            Assert.False(api.FindWiHDDevice());
            Assert.Equal(SB_STATUS.ERROR, api.Open());
            Assert.False(api.IsInterfaceOpen);

            Assert.True(api.EnableWiHDDevice());
            Assert.True(api.FindWiHDDevice());
            Assert.Equal(SB_STATUS.OK, api.Open());
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_MODULE_STATUS, null, new WiHD_ModuleStatus_t()).TaskStatus);
            // xunit waits, once a test returns, for the work started in it: the reader this Open
            // started runs until Close.
            api.Close();
        }

        [Fact]
        public void AMalfunctionIsReportedAndTheLinkOpensAgainAfterClosing()
        {
            // Closing the shared serial port under the API acts as an adapter failure, and the
            // reader then raises NOTIFY_WIHD_MALFUNCTION. SpinUntil polls for up to 5 seconds; if
            // the event never came, the Assert below reports the failure.
            Util.mNxpSerialPort.Close();
            SpinWait.SpinUntil(() => events.Contains(WIHD_EVENTS.NOTIFY_WIHD_MALFUNCTION), 5000);
            Assert.Contains(WIHD_EVENTS.NOTIFY_WIHD_MALFUNCTION, events.ToArray());

            // After the malfunction, the link is closed through CloseBecauseOfMalfunction before
            // Open brings it up again.
            Assert.Equal(SB_STATUS.OK, api.CloseBecauseOfMalfunction());
            Assert.False(api.IsInterfaceOpen);
            Assert.Equal(SB_STATUS.OK, api.Open());
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_MODULE_STATUS, null, new WiHD_ModuleStatus_t()).TaskStatus);
            // xunit waits, once a test returns, for the work started in it: the reader this Open
            // started runs until Close.
            api.Close();
        }

        [Fact]
        public void ATaskTimesOutOnAClosedLink()
        {
            // With the link closed no reply can arrive, so a blocking task ends as
            // SB_TASK_TIMEOUT_OCCURED.
            Assert.Equal(SB_STATUS.OK, api.Close());
            Assert.False(api.IsInterfaceOpen);
            Assert.Equal(SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED, Perform(WIHD_TASK_ID.GET_MODULE_STATUS, null, new WiHD_ModuleStatus_t()).TaskStatus);
        }

        [Fact]
        public void ATaskTimesOutWhenTheAdapterHangs()
        {
            adapter.Responding = false;
            WiHD_WVAN_ID_t wvan = new WiHD_WVAN_ID_t();
            Assert.Equal(SB_TASK_STATUS.SB_TASK_TIMEOUT_OCCURED, Perform(WIHD_TASK_ID.GET_CURRENT_WVAN_ID, null, wvan).TaskStatus);
            Assert.Equal("None", wvan.WVAN_ID);
        }

        [Fact]
        public void AReplyToACommandSentWithoutWaitingLeavesTheReaderRunning()
        {
            // SendCommand does not wait, and the sleep lets its reply arrive unclaimed. The next
            // SendCommandGetResponse must still get its own answer within 3000 ms, which shows the
            // reader kept running.
            api.SendCommand("version");
            Thread.Sleep(1000);
            string reply = "";
            Assert.Equal(ERROR_CODE.OK, api.SendCommandGetResponse("version", 3000, ref reply));
            Assert.Contains("SIMG, PKG 2.3.1", reply);
        }
    }

    /// <summary>
    /// A module associated with no WVAN: its device tables say "No dev".
    /// </summary>
    public class NoSinkTaskTests : ApiTest
    {
        public NoSinkTaskTests() : base(new NameValueCollection { { "Sinks", "" } })
        {
        }

        [Fact]
        public void WithoutAnAssociationTheNameIsNoneAndTheWvanIdAnError()
        {
            WiHD_AssociatedDeviceName_t associated = new WiHD_AssociatedDeviceName_t();
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_ASSOCIATE_DEVICE_NAME, null, associated).TaskStatus);
            // Without a sink, the name task still completes, filling in -1 and "None", while the
            // current-WVAN task ends in an error.
            Assert.Equal(new object[] { -1, "None", "None" }, new object[] { associated.DeviceIndex, associated.DeviceName, associated.WVAN_ID });
            Assert.Equal(SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED, Perform(WIHD_TASK_ID.GET_CURRENT_WVAN_ID, null, new WiHD_WVAN_ID_t()).TaskStatus);
        }
    }
}
