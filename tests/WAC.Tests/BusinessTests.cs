/*
 * Checks business-layer rules of the WAC code against an Adapter configured with link quality 7.
 * It covers the cache's selective clear, the signal-bar bands, host-mode detection from a version
 * string, the device status read and image verification against host flash. Each test either works
 * on plain models or sends commands through the Adapter that AdapterTest provides.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Xunit;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.Model;
using ZalleVia.WAC.BL.UpgradeManager;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace WAC.Tests
{
    /// <summary>
    /// The business layer's rules that run without WPF (the state machine refreshes WPF commands
    /// on every change, so what changes a state can't run here).
    /// </summary>
    public class BusinessTests : AdapterTest
    {
        public BusinessTests() : base(new NameValueCollection { { "LinkQuality", "7" } })
        {
        }

        [Fact]
        public void CacheClearEmptiesEachFlaggedPart()
        {
            // WacCache.Instance is one shared object; the test sets all three parts itself before
            // clearing.
            WacCache cache = WacCache.Instance;
            cache.VersionInfo.HostAppFWVersion = "SIMG, PKG 2.3.1";
            cache.VersionInfo.BasebandFWVersion = "4.2.0";
            cache.SinkList.Add(new SinkDeviceModel { WVAN = "51:43:20:01:F0:03:2E" });

            // The two flags are combined with |, so one Clear call empties both. HostAppFWVersion
            // is not flagged and keeps its value.
            cache.Clear(Parameters.BasebandFWVersion | Parameters.SinkList);

            Assert.Equal("SIMG, PKG 2.3.1", cache.VersionInfo.HostAppFWVersion);
            Assert.Null(cache.VersionInfo.BasebandFWVersion);
            Assert.Empty(cache.SinkList);
        }

        [Fact]
        public void SignalBarsFollowTheStrengthBands()
        {
            DeviceStatusModel status = new DeviceStatusModel();
            // A new model with no strength set reads NotConnected. A strength of 0 already gives
            // one bar, 40 gives three and 80 gives five.
            Assert.Equal(SignalBars.NotConnected, status.SignalBar);
            status.VideoSignalStrength = 0;
            Assert.Equal(SignalBars.OneBar, status.SignalBar);
            status.VideoSignalStrength = 40;
            Assert.Equal(SignalBars.ThreeBars, status.SignalBar);
            status.VideoSignalStrength = 80;
            Assert.Equal(SignalBars.FiveBars, status.SignalBar);
        }

        [Fact]
        public void HostModeComesFromTheVersionReply()
        {
            // null gives None, a host application string gives HostApplication, a boot loader
            // string gives BootLoader, and anything else gives Unknown.
            Assert.Equal(HostMode.None, GetAmtelVersionCommand.GetHostMode(null));
            Assert.Equal(HostMode.HostApplication, GetAmtelVersionCommand.GetHostMode("SIMG, PKG 2.3.1"));
            Assert.Equal(HostMode.BootLoader, GetAmtelVersionCommand.GetHostMode("SB_HOST_BOOTLOADER_8.00"));
            Assert.Equal(HostMode.Unknown, GetAmtelVersionCommand.GetHostMode("garbage"));
        }

        [Fact]
        public void DeviceStatusReadsPowerConnectionAssociationAndAWeakLinkAsTwenty()
        {
            // Before any connect, the baseband is on, there is no video link and the association
            // is the first WVAN.
            GetDeviceStatusCommand status = new GetDeviceStatusCommand { StatusTypes = StatusType.ALL }.Execute();
            Assert.Equal(OnOff.On, status.BasebandOnOff);
            Assert.False(status.VideoConnected);
            Assert.Equal("51:43:20:01:F0:03:2E", status.AssociatedDevice);

            new ConnectDeviceFWCommand().Execute();
            status = new GetDeviceStatusCommand { StatusTypes = StatusType.ALL }.Execute();
            Assert.True(status.VideoConnected);
            // The Adapter's link quality of 7 is reported as 20 once connected.
            Assert.Equal(20, status.VideoLinkQuality);
            Assert.Equal(15, status.CheckedStatus);
        }

        [Fact]
        public void HostImageIsVerifiedAgainstTheFlashCrc()
        {
            string package = Path.GetTempFileName();
            try
            {
                byte[] image = new byte[0x280000];
                // Seed 1 makes the 0x280000 random bytes the same on every run.
                new Random(1).NextBytes(image);
                File.WriteAllBytes(package, image);
                // Copies the package's 0x100 bytes at 0x240000 + 0x3F400 into host flash at
                // 0x3F400, so that block matches the package.
                Array.Copy(image, 0x240000 + 0x3F400, adapter.HostFlash, 0x3F400, 0x100);

                Assert.True(new VerifyImageHelper().VerifyPackage(package, EmbeddedFwType.Host));
                // 0x3F4FF is the last copied byte; flipping its lowest bit must make verification
                // fail.
                adapter.HostFlash[0x3F4FF] ^= 1;
                Assert.False(new VerifyImageHelper().VerifyPackage(package, EmbeddedFwType.Host));
            }
            finally
            {
                File.Delete(package);
            }
            // After the finally block deleted the package, both verify and upgrade throw
            // FileNotFoundException, and neither creates the file again.
            Assert.Throws<FileNotFoundException>(() => new VerifyImageHelper().VerifyPackage(package, EmbeddedFwType.Host));
            Assert.Throws<FileNotFoundException>(() => new UpgradeHostAppFWHelper(package).Upgrade());
            Assert.False(File.Exists(package));
        }
    }
}
