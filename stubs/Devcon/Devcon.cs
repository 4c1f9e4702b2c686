// Stand-in for devcon, Windows' device console, as WiHDConfigInterface and UtilLib run it:
// "find|disable|enable USB\VID_xxxx*". The devices are the adapter stand-in's ports: links named
// COM... in the working directory that lead to a pseudo-terminal (/dev/pts/...). Disabling one
// renames its link to COM....disabled, so the port can no longer be opened; enabling renames it
// back. The output has devcon's lines, which the callers search for "(COMn)" and the counts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Devcon
{
    public static class Program
    {
        private const string DisabledSuffix = ".disabled";

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, IntPtr size);

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("devcon stand-in: find|disable|enable USB\\VID_xxxx*");
                return 1;
            }
            string hardwareId = args[1].TrimEnd('*').ToUpperInvariant() + "&PID_0001\\";
            switch (args[0])
            {
                case "find":
                    List<string> ports = Ports(false);
                    foreach (string port in ports)
                        Console.WriteLine("{0}{1,-20}: SB92xx Host Serial ({1})", hardwareId, port);
                    Console.WriteLine("{0} matching device(s) found.", ports.Count);
                    return 0;
                case "disable":
                    List<string> enabled = Ports(false);
                    foreach (string port in enabled)
                    {
                        File.Move(port, port + DisabledSuffix);
                        Console.WriteLine("{0}{1,-20}: Disabled", hardwareId, port);
                    }
                    Console.WriteLine("{0} device(s) disabled.", enabled.Count);
                    return 0;
                case "enable":
                    List<string> disabled = Ports(true);
                    foreach (string port in disabled)
                    {
                        File.Move(port + DisabledSuffix, port);
                        Console.WriteLine("{0}{1,-20}: Enabled", hardwareId, port);
                    }
                    Console.WriteLine("{0} device(s) are enabled.", disabled.Count);
                    return 0;
                default:
                    Console.WriteLine("No devices found.");
                    return 1;
            }
        }

        /// <summary>
        /// The port names (COM...) of the links to a pseudo-terminal, enabled or disabled.
        /// </summary>
        private static List<string> Ports(bool disabled)
        {
            List<string> ports = new List<string>();
            foreach (string path in Directory.GetFiles(Directory.GetCurrentDirectory(), "COM*"))
            {
                string name = Path.GetFileName(path);
                if (name.EndsWith(DisabledSuffix) != disabled || !LinkTarget(path).StartsWith("/dev/pts/"))
                    continue;
                ports.Add(disabled ? name.Substring(0, name.Length - DisabledSuffix.Length) : name);
            }
            ports.Sort();
            return ports;
        }

        private static string LinkTarget(string path)
        {
            byte[] buffer = new byte[256];
            int length = readlink(path, buffer, (IntPtr)buffer.Length);
            return length > 0 ? Encoding.ASCII.GetString(buffer, 0, length) : "";
        }
    }
}
