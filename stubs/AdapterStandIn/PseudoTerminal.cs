// Stand-in part: a Linux pseudo-terminal whose serial side is reachable under a given name (a
// symbolic link), the way a USB serial port is reachable under its device name.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace AdapterStandIn
{
    public sealed class PseudoTerminal : IDisposable
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100, TCSANOW = 0;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd { public int fd; public short events; public short revents; }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int ptsname_r(int fd, StringBuilder name, IntPtr length);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int poll([In, Out] PollFd[] fds, UIntPtr count, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int symlink(string target, string link);

        private readonly int master;
        private readonly int slave;
        private readonly object writeLock = new object();
        // One character a byte, so that binary replies pass unchanged.
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        public string Name { get; private set; }

        public PseudoTerminal(string name)
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("No pseudo-terminal: error " + Marshal.GetLastWin32Error());
            StringBuilder slaveName = new StringBuilder(128);
            ptsname_r(master, slaveName, (IntPtr)slaveName.Capacity);

            // The stand-in holds the serial side open, raw, so that its reads never fail while no
            // program has the port open.
            slave = open(slaveName.ToString(), O_RDWR | O_NOCTTY);
            byte[] termios = new byte[256];
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, TCSANOW, termios);

            Name = Path.GetFullPath(name);
            string folder = Path.GetDirectoryName(Name);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            File.Delete(Name);
            if (symlink(slaveName.ToString(), Name) != 0)
                throw new IOException("Cannot link " + Name + ": error " + Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Waits up to timeout ms for input; returns the bytes read, 0 when none came.
        /// </summary>
        public int Read(byte[] buffer, int timeout)
        {
            PollFd[] fds = { new PollFd { fd = master, events = POLLIN } };
            if (poll(fds, (UIntPtr)1, timeout) <= 0 || (fds[0].revents & POLLIN) == 0)
                return 0;
            return Math.Max(0, (int)read(master, buffer, (IntPtr)buffer.Length));
        }

        public void Write(string text)
        {
            byte[] data = Latin1.GetBytes(text);
            lock (writeLock)
                write(master, data, (IntPtr)data.Length);
        }

        public void Dispose()
        {
            File.Delete(Name);
            close(slave);
            close(master);
        }
    }
}
