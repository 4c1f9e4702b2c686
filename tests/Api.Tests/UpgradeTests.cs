using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using WiHDConfigInterface;
using Xunit;

namespace Api.Tests
{
    /// <summary>
    /// The API's upgrade jobs against the adapter stand-in. One image holds every part at the file
    /// offset the API reads it from: embedded 0x2000-0xDFFFF, host boot loader 0x200000-0x204FFF,
    /// host 0x245000-0x27F6FF (flash 0x5000-0x3F6FF). Only a few blocks are not all 0xFF.
    /// </summary>
    public class UpgradeTests : ApiTest, IDisposable
    {
        private readonly string imageFile = Path.GetTempFileName();
        private readonly byte[] image = Enumerable.Repeat((byte)0xFF, 0x27F700).ToArray();
        private readonly ArrayList reports = ArrayList.Synchronized(new ArrayList());

        public UpgradeTests()
        {
            foreach (int block in new[] { 0x2000, 0x20000, 0x20100, 0x200000, 0x245000, 0x27F600 })
                for (int i = 0; i < 256; i++)
                    image[block + i] = (byte)(block >> 12 ^ i);
            File.WriteAllBytes(imageFile, image);
        }

        /// <summary>
        /// Queues the upgrade with a callback, as a program runs a long task, and waits for the
        /// result; the task worker reopens the link after the host's reset. (Run blocking on the
        /// test's own thread, the host upgrade left xunit waiting after the test method ended.)
        /// </summary>
        private WiHD_Result_t Upgrade(WIHD_TASK_ID task, string fileName)
        {
            WiHD_Result_t result = new WiHD_Result_t();
            ManualResetEvent done = new ManualResetEvent(false);
            SbWiHdTaskCallBackFunction callback = (o, r) => { result = r; done.Set(); };
            api.WiHD_PerformTask(task, new WiHD_Firmware_t { FileName = fileName }, new WiHD_Result_t(), ref callback, ref result);
            Assert.True(done.WaitOne(120000));
            return result;
        }

        private void AssertHostImageInFlash()
        {
            Assert.Equal(image.Skip(0x245000).Take(256), adapter.HostFlash.Skip(0x5000).Take(256));
            Assert.Equal(image.Skip(0x27F600).Take(256), adapter.HostFlash.Skip(0x3F600).Take(256));
        }

        private void AssertEmbeddedImageInFlash()
        {
            Assert.Equal(image.Skip(0x2000).Take(0x1000), adapter.BasebandFlash.Skip(0x2000).Take(0x1000));
            Assert.Equal(image.Skip(0x20000).Take(0xC0000), adapter.BasebandFlash.Skip(0x20000).Take(0xC0000));
        }

        /// <summary>
        /// Waits for the first report beginning with prefix from an upgrade on its own worker.
        /// </summary>
        private string WaitForOutcome(string prefix)
        {
            Assert.True(SpinWait.SpinUntil(() => reports.ToArray().Any(r => ((string)r).StartsWith(prefix)), 60000));
            return reports.ToArray().Cast<string>().First(r => r.StartsWith(prefix));
        }

        [Fact]
        public void HostFirmwareGoesInThroughTheBootLoaderAndTheHostComesBack()
        {
            adapter.HostFlash[0x5100] = 0;

            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Upgrade(WIHD_TASK_ID.SET_HOST_FIRMWARE, imageFile).TaskStatus);

            AssertHostImageInFlash();
            // A block that is all 0xFF in the image is not written.
            Assert.Equal(0, adapter.HostFlash[0x5100]);
            Assert.Equal("SIMG, PKG 2.3.1", adapter.Answer("version"));
            Assert.Equal("4.2.0", adapter.Answer("show_version"));
        }

        [Fact]
        public void TheHostBootLoaderIsWrittenFromTheApplicationOnly()
        {
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Upgrade(WIHD_TASK_ID.SET_HOST_BOOTLOADER, imageFile).TaskStatus);
            Assert.Equal(image.Skip(0x200000).Take(0x5000), adapter.HostFlash.Take(0x5000));

            adapter.Answer("gotobootloader");
            adapter.HostFlash[0] = 0;
            Assert.Equal(SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED, Upgrade(WIHD_TASK_ID.SET_HOST_BOOTLOADER, imageFile).TaskStatus);
            Assert.Equal(0, adapter.HostFlash[0]);
        }

        [Fact]
        public void EmbeddedFirmwareReplacesTheWholeApplicationAndLeavesTheBasebandInReset()
        {
            // Left from an older image: the erase clears it, where the new image is all 0xFF.
            adapter.BasebandFlash[0x30000] = 0;

            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Upgrade(WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE, imageFile).TaskStatus);

            AssertEmbeddedImageInFlash();
            Assert.Equal("I2C_ERROR", adapter.Answer("show_version"));
            // Once the upgrade is over, the adapter's insertion is reported again.
            api.OnUsbEventHandler(true);
            Assert.Contains(WIHD_EVENTS.NOTIFY_DEVICE_ADDED, events.ToArray());
        }

        [Fact]
        public void OneClickFromTheBootLoaderWritesTheHostThenTheEmbeddedImage()
        {
            adapter.Answer("gotobootloader");

            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Upgrade(WIHD_TASK_ID.SET_ONE_CLICK_UPGRADE, imageFile).TaskStatus);

            AssertHostImageInFlash();
            AssertEmbeddedImageInFlash();
            Assert.Equal("SIMG, PKG 2.3.1", adapter.Answer("version"));
        }

        [Fact]
        public void AMissingOrShortImageFailsBeforeAnythingIsWritten()
        {
            File.WriteAllBytes(imageFile, image.Take(0xDFF00).ToArray());

            Assert.Equal(SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED, Upgrade(WIHD_TASK_ID.SET_EMBEDDED_FIRMWARE, imageFile).TaskStatus);
            Assert.Equal(SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED, Upgrade(WIHD_TASK_ID.SET_HOST_BOOTLOADER, imageFile).TaskStatus);
            File.Delete(imageFile);
            Assert.Equal(SB_TASK_STATUS.SB_TASK_ERROR_OCCURRED, Upgrade(WIHD_TASK_ID.SET_HOST_FIRMWARE, imageFile).TaskStatus);

            Assert.All(adapter.HostFlash, b => Assert.Equal(0xFF, b));
            Assert.All(adapter.BasebandFlash, b => Assert.Equal(0xFF, b));
            Assert.Equal("SIMG, PKG 2.3.1", adapter.Answer("version"));
            api.OnUsbEventHandler(true);
            Assert.Contains(WIHD_EVENTS.NOTIFY_DEVICE_ADDED, events.ToArray());
        }

        [Fact]
        public void TheHostProgrammerTakesTheOpenLinkAndGivesItBack()
        {
            byte[] hostImage = image.Skip(0x245000).Take(0x200).ToArray();
            File.WriteAllBytes(imageFile, hostImage);

            api.UpgradeFirmwareHost(imageFile, (p, s) => reports.Add(s));

            Assert.Equal("HOST_PROGRAMMING=PASS", WaitForOutcome("HOST_PROGRAMMING="));
            Assert.Equal(hostImage, adapter.HostFlash.Take(hostImage.Length));
            Assert.Equal(SB_TASK_STATUS.SB_TASK_DONE, Perform(WIHD_TASK_ID.GET_HOST_FIRMWARE_VERSION, null, new WiHD_Firmware_VersionNo_t()).TaskStatus);
        }

        [Fact]
        public void TheEmbeddedProgrammerFindsNoDongleAndFails()
        {
            api.UpgradeFirmwareEmbedded(imageFile, (p, s) => reports.Add(s));

            Assert.Equal("EMBEDDED_PROGRAMMING=FAIL", WaitForOutcome("EMBEDDED_PROGRAMMING="));
            // Without the dongle the configuration ranges can't be read, so no erase is tried (an
            // erase would report its failure).
            Assert.DoesNotContain(reports.ToArray(), r => ((string)r).StartsWith("<INFO>ERROR:"));
            Assert.All(adapter.BasebandFlash, b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void ClearFat1ZeroesBothFatBlocks()
        {
            Assert.Equal(0, api.ClearFat1());
            Assert.All(adapter.HostFlash.Skip(0x3F600).Take(0x200), b => Assert.Equal(0, b));
            Assert.Equal(0xFF, adapter.HostFlash[0x3F800]);
        }

        [Fact]
        public void FactoryDefaultTurnsTheBasebandOnAndRestoresTheWvan()
        {
            adapter.Answer("nvramset 0x67 1");
            adapter.Answer("switch_wvan 51:43:20:01:F0:03:2F");

            Assert.Equal(SB_STATUS.OK, api.FactoryDefault());

            Assert.Equal("0x67=0x00", adapter.Answer("nvramget 0x67"));
            Assert.Equal("0(51:43:20:01:F0:03:2E)\n", adapter.Answer("dev_table_dump 2"));
        }

        public new void Dispose()
        {
            File.Delete(imageFile);
            base.Dispose();
        }
    }
}
