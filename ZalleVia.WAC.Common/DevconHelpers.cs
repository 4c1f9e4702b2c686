using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace ZalleVia.WAC.Common
{
    /// <summary>
    /// Finds, disables and enables the adapter's USB serial port (vendor id 1A4A) with devcon, the
    /// build that matches the process's word size. A devcon that cannot be run counts as failure.
    /// </summary>
    public static class DevconHelpers
    {
        private const string HardwareId = "USB\\VID_1A4A*";

        public static bool FindPort()
        {
            string deviceId;
            return FindPort(out deviceId);
        }

        /// <summary>
        /// deviceId is the port name that devcon shows in brackets on its first line, e.g. "COM5".
        /// </summary>
        public static bool FindPort(out string deviceId)
        {
            deviceId = null;
            string output;
            if (!RunDevcon("find " + HardwareId, "1 matching device(s) found", out output))
                return false;

            Match port = Regex.Match(output.Split('\n')[0], @"\((?<port>[^\)]*)\)");
            if (port.Success)
                deviceId = port.Groups["port"].Value;
            return true;
        }

        public static bool DisablePort()
        {
            string output;
            return RunDevcon("disable " + HardwareId, "1 device(s) disabled", out output);
        }

        public static bool EnablePort()
        {
            string output;
            return RunDevcon("enable " + HardwareId, "1 device(s) are enabled", out output);
        }

        private static bool RunDevcon(string arguments, string successMessage, out string output)
        {
            output = string.Empty;
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = IntPtr.Size == 8 ? "devconx64.exe" : "devconx86.exe";
                p.StartInfo.Arguments = arguments;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                LogHelpers.LogInformation("devcon " + arguments + ": " + output);
                return output.IndexOf(successMessage) != -1;
            }
            catch (Exception e)
            {
                LogHelpers.LogError(e);
                return false;
            }
        }
    }
}
