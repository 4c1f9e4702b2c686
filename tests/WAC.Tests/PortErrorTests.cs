/*
 * Checks that firmware commands report port failures as ApplicationException: on an ERR reply, on
 * no reply, and after the adapter is unplugged, each set up through the inherited adapter.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;
using ZalleVia.WAC.RA.FWCommands;
using ZalleVia.WAC.RA.UsbPort;

namespace WAC.Tests
{
    public class PortErrorTests : AdapterTest
    {
        [Fact]
        public void AnErrReplyThrows()
        {
            ApplicationException e = Assert.Throws<ApplicationException>(() => new ChangeAssociationFWCommand { WVan = "00:00" }.Execute());
            Assert.Contains("Response: ERR", e.Message);
        }

        [Fact]
        public void AnUnansweredCommandTimesOut()
        {
            adapter.Responding = false;
            ApplicationException e = Assert.Throws<ApplicationException>(() => new GetAmtelVersionFWCommand().Execute());
            // The timeout text is expected on the inner exception, not the outer one.
            Assert.Contains("Timed Out", e.InnerException.Message);

            // Closing after the timeout releases the port: only the stand-in's own end stays open.
            ZalleviaUSBPortBase.Instance.ClosePort();
            string port = LinkTarget(ConfigurationManager.AppSettings["ZalleViaPort"]);
            // Each /proc/self/fd entry links to a file this process holds open, so this counts
            // handles on the configured port.
            Assert.Equal(1, Directory.GetFiles("/proc/self/fd").Count(fd => LinkTarget(fd) == port));
        }

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string LinkTarget(string path)
        {
            byte[] buffer = new byte[256];
            // readlink returns -1 on failure, which Math.Max turns into an empty string.
            return Encoding.ASCII.GetString(buffer, 0, Math.Max(0, readlink(path, buffer, buffer.Length)));
        }

        [Fact]
        public void ACommandToARemovedPortFails()
        {
            // This first call succeeds, so the later failure comes from Unplug.
            new GetAmtelVersionFWCommand().Execute();
            adapter.Unplug();
            Assert.Throws<ApplicationException>(() => new GetAmtelVersionFWCommand().Execute());
        }
    }
}
