/*
 * Runs each firmware command through Execute against the Adapter and checks the parsed reply
 * fields. Run casts Execute's result back to the command's own type so those fields can be read.
 * IsConnected and SetBasebandPower wrap two commands that several tests share. Each test changes
 * the Adapter's state with one command, such as power, reset pin, association, scan or a flash
 * write, and reads it back with another.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;
using ZalleVia.WAC.RA.FWCommands.GetCommands;

namespace WAC.Tests
{
    /// <summary>
    /// 010's commands through ZalleviaUSBPortBase.Instance in the Simulator container, against the
    /// adapter stand-in.
    /// </summary>
    public class FWCommandTests : AdapterTest
    {
        /// <summary>
        /// The first WVAN is the association the Adapter reports before any change and the one the
        /// WVAN defaults restore.
        /// </summary>
        private const string FirstWvan = "51:43:20:01:F0:03:2E";
        private const string SecondWvan = "51:43:20:01:F0:03:2F";

        private static T Run<T>(T command) where T : ZalleviaFWCommand
        {
            // The cast throws InvalidCastException if Execute returns an object of another type.
            return (T)command.Execute();
        }

        private static bool? IsConnected()
        {
            // IsConnected is bool?, and both Assert.True and Assert.False fail on null.
            return Run(new GetConnectionStatusFWCommand()).IsConnected;
        }

        private static void SetBasebandPower(string value)
        {
            // The power state is sent as text: "1" reads back as Off and "0" as On.
            Run(new SetNVRamParameterFWCommand { parameter = NVRamParameter.PowerState, SettingValue = value });
        }

        [Fact]
        public void VersionsAreRead_BasebandVersionIsNullWhileItIsHeldInReset()
        {
            Assert.Equal("SIMG, PKG 2.3.1", Run(new GetAmtelVersionFWCommand()).FWVersion);
            Assert.Equal("4.2.0", Run(new GetBasebandVersionFWCommand()).FWVersion);

            // While the reset pin is held set, the baseband version reads null.
            Run(new SetBasebandResetPinFWCommand { ResetPin = ResetPin.Set });
            Assert.Null(Run(new GetBasebandVersionFWCommand()).FWVersion);
        }

        [Fact]
        public void BasebandPowerFollowsTheNvramPowerState()
        {
            Assert.Equal(OnOff.On, Run(new GetBasebandOnOffFWCommand()).PowerOnOff);
            SetBasebandPower("1");
            Assert.Equal(OnOff.Off, Run(new GetBasebandOnOffFWCommand()).PowerOnOff);
            SetBasebandPower("0");
            Assert.Equal(OnOff.On, Run(new GetBasebandOnOffFWCommand()).PowerOnOff);
        }

        [Fact]
        public void ConnectedSinkReportsItsLinkFormatsAndName()
        {
            Assert.False(IsConnected());
            // Link quality reads 0 before the connect and 87 after it.
            Assert.Equal(0, Run(new GetSignalStrengthFWCommand()).VideoLinkQuality);

            Run(new ConnectDeviceFWCommand());

            Assert.True(IsConnected());
            Assert.Equal(FirstWvan, Run(new GetAssociatedDeviceFWCommand()).AssociatedDevice);
            Assert.Equal(87, Run(new GetSignalStrengthFWCommand()).VideoLinkQuality);
            GetAudioVideoFormatsFWCommand formats = Run(new GetAudioVideoFormatsFWCommand());
            Assert.Equal("2880x576i 50 Hz", formats.VideoFormat);
            Assert.Equal("2 Channel", formats.AudioNumberOfChannels);
            Assert.Equal("48 kHz", formats.AudioSamplingFreq);
            Assert.Equal("LivingRoomTV", Run(new GetConnectedDevicenameFWCommand()).ConnectedDevice);
        }

        [Fact]
        public void SwitchingTheWvanDropsTheConnection_DisconnectEndsIt()
        {
            Run(new ConnectDeviceFWCommand());
            // Switching the association to the second WVAN takes effect and drops the open
            // connection.
            Run(new ChangeAssociationFWCommand { WVan = SecondWvan });
            Assert.Equal(SecondWvan, Run(new GetAssociatedDeviceFWCommand()).AssociatedDevice);
            Assert.False(IsConnected());

            Run(new ConnectDeviceFWCommand());
            Run(new DisconnectDeviceFWCommand());
            Assert.False(IsConnected());
        }

        [Fact]
        public void ScanCompletesAndListsTheSinks()
        {
            Run(new ScanSinksFWCommand());
            Assert.False(Run(new GetScanSinksStatusFWCommand()).IsComplete);
            // The scan is still incomplete right after it starts and complete after 1200 ms, so
            // this sleep sets the test's timing.
            Thread.Sleep(1200);
            Assert.True(Run(new GetScanSinksStatusFWCommand()).IsComplete);

            GetSinkListFWCommand list = Run(new GetSinkListFWCommand());
            // Two sinks come back, first WVAN then second. The first one's HR is "57" and the
            // second one's ID is "1".
            Assert.Equal(new[] { FirstWvan, SecondWvan }, list.SinkResults.Select(s => s.WVAN));
            Assert.Equal("57", list.SinkResults[0].HR);
            Assert.Equal("1", list.SinkResults[1].ID);
        }

        [Fact]
        public void NvramDefaultsTurnTheBasebandBackOn_WvanDefaultsAnswerOneOk()
        {
            SetBasebandPower("1");
            // NVRAM defaults turn the baseband back on after "1" turned it off; WVAN defaults put
            // the association back to the first WVAN.
            Run(new SetNVRamDefaultsFWCommand());
            Assert.Equal(OnOff.On, Run(new GetBasebandOnOffFWCommand()).PowerOnOff);

            Run(new ChangeAssociationFWCommand { WVan = SecondWvan });
            Run(new SetWvanDefaultsFWCommand());
            Assert.Equal(FirstWvan, Run(new GetAssociatedDeviceFWCommand()).AssociatedDevice);
        }

        [Fact]
        public void HostManualModeOffIsRefusedBeforeSending()
        {
            // Execute throws NotSupportedException for ManualMode Off.
            Assert.Throws<NotSupportedException>(() => Run(new SetHostAppManualModeFWCommand { ManualMode = OnOff.Off }));
        }

        [Fact]
        public void FlashChunksLandAtTheirAddressAndTheirCrcIsReadBack()
        {
            // 512 bytes with byte i = (byte)(i * 7), so i = 37 gives 259, stored as 3.
            byte[] image = Enumerable.Range(0, 512).Select(i => (byte)(i * 7)).ToArray();

            // Buffer offset 256 and length 256 send the second half, which lands at 0x3F300 + 256
            // = 0x3F400.
            new UpgradeAmtelFlashFWCommand().Execute(ref image, 0x3F300, 256, 256);
            Assert.Equal(image.Skip(256), adapter.HostFlash.Skip(0x3F400).Take(256));
            // Offset and block size are sent as hex strings. The reply must equal Crc32 over the
            // same 256 bytes, as eight uppercase hex digits.
            string crc = Run(new GetCrcValueFWCommand { Offset = "0x3F400", BlockSize = "0x000100" }).CRCValue;
            Assert.Equal(new Crc32().ComputeChecksum(image, 256, 256).ToString("X8"), crc);

            // With buffer offset 0, all 512 bytes land from 0x2000; EraseFlash then leaves that
            // range 0xFF.
            new UpgradeBasebandFlashFWCommand().Execute(ref image, 0x2000, 0, 512);
            Assert.Equal(image, adapter.BasebandFlash.Skip(0x2000).Take(512));
            Run(new EraseFlashFWCommand());
            Assert.All(adapter.BasebandFlash.Skip(0x2000).Take(512), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void BootLoaderAnswersTheVersionUntilReset()
        {
            // After GotoBootloader, the host version is the boot loader's. A reset told that the
            // current mode is BootLoader brings the application's version back.
            Run(new GotoBootloaderFWCommand());
            Assert.Equal("SB_HOST_BOOTLOADER_8.00", Run(new GetAmtelVersionFWCommand()).FWVersion);

            Run(new ResetFWCommand { CurrentHostMode = HostMode.BootLoader });
            Assert.Equal("SIMG, PKG 2.3.1", Run(new GetAmtelVersionFWCommand()).FWVersion);

            // A reset without CurrentHostMode throws ArgumentException.
            Assert.Throws<ArgumentException>(() => Run(new ResetFWCommand()));
        }
    }
}
