// Stand-in for the wireless-HD adapter behind the USB serial link: a device, not rebuilt. It
// answers each text command with a reply computed from its own state (host mode, baseband power
// and reset pin, NVRAM, sinks and the associated WVAN, connection, flash contents). Its readings
// come from the settings it is given.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace AdapterStandIn
{
    public class Adapter : IDisposable
    {
        private const int PowerStateAddress = 0x67;
        private const int HostFlashBase = 0x100000;
        // A raw frame of the embedded programmer: address, 1024 data bytes, CRC-32.
        private const int FrameDataLength = 1024;
        private const int FrameLength = 4 + FrameDataLength + 4;

        private class Sink { public string Name; public string Wvan; }

        private readonly NameValueCollection settings;
        private readonly List<Sink> sinks = new List<Sink>();
        private readonly Dictionary<int, int> nvram = new Dictionary<int, int>();
        private readonly object stateLock = new object();
        private PseudoTerminal port;
        private PseudoTerminal debugPort;
        private Thread reader;
        private volatile bool plugged;
        private string portName;

        private bool bootLoader;
        private bool basebandInReset;
        private bool basebandPowerCut;
        private int temperatureReadings;
        private int? associated;
        private bool connected;
        private DateTime scanEnds = DateTime.MinValue;
        private bool rawFrames;
        private readonly List<byte> frame = new List<byte>();

        public byte[] HostFlash = Enumerable.Repeat((byte)0xFF, 0x40000).ToArray();
        public byte[] BasebandFlash = Enumerable.Repeat((byte)0xFF, 0x100000).ToArray();
        private readonly SambaMonitor samba;

        /// <summary>
        /// False makes the adapter hang: it reads commands and answers none.
        /// </summary>
        public bool Responding = true;

        public Adapter(NameValueCollection settings)
        {
            this.settings = settings;
            samba = new SambaMonitor(HostFlash) { LockedFromPage = Number("LockedFromPage", int.MaxValue) };
            foreach (string sink in Setting("Sinks", "LivingRoomTV=51:43:20:01:F0:03:2E,Projector=51:43:20:01:F0:03:2F").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameWvan = sink.Split('=');
                sinks.Add(new Sink { Name = nameWvan[0].Trim(), Wvan = nameWvan[1].Trim() });
            }
            SetNvramDefaults();
            SetWvanDefault();
        }

        /// <summary>
        /// The default WVAN is the first sink's, not yet connected.
        /// </summary>
        private void SetWvanDefault()
        {
            associated = sinks.Count > 0 ? (int?)0 : null;
            connected = false;
        }

        private string Setting(string name, string defaultValue)
        {
            return settings[name] ?? defaultValue;
        }

        private int Number(string name, int defaultValue)
        {
            return int.Parse(Setting(name, defaultValue.ToString()));
        }

        private void SetNvramDefaults()
        {
            nvram.Clear();
            nvram[PowerStateAddress] = Setting("BasebandPower", "On") == "On" ? 0 : 1;
            nvram[0x68] = 0;
        }

        private bool BasebandRunning
        {
            get { return !basebandInReset && !basebandPowerCut && nvram[PowerStateAddress] == 0; }
        }

        /// <summary>
        /// Serves the port under portName and the simulator's debug port under debugPortName.
        /// </summary>
        public void Start(string portName, string debugPortName)
        {
            this.portName = portName;
            if (debugPortName != null)
                debugPort = new PseudoTerminal(debugPortName);
            Plug();
        }

        /// <summary>
        /// The adapter is unplugged: its port disappears and the debug port says RemovePort.
        /// </summary>
        public void Unplug()
        {
            plugged = false;
            reader.Join();
            port.Dispose();
            SendDebugCommand("RemovePort");
        }

        public void Plug()
        {
            port = new PseudoTerminal(portName);
            plugged = true;
            reader = new Thread(Serve) { IsBackground = true };
            reader.Start();
            SendDebugCommand("InsertPort");
        }

        /// <summary>
        /// After a mode change the adapter comes back on the bus: the debug port says so.
        /// </summary>
        private void Reenumerate()
        {
            SendDebugCommand("RemovePort");
            SendDebugCommand("InsertPort");
        }

        private void SendDebugCommand(string command)
        {
            if (debugPort != null)
                debugPort.Write(command + "\r");
        }

        private void Serve()
        {
            byte[] buffer = new byte[4096];
            StringBuilder line = new StringBuilder();
            while (plugged)
            {
                int count = port.Read(buffer, 100);
                for (int i = 0; i < count; i++)
                {
                    // After firmwareupgrade the baseband takes binary frames. Each starts with its
                    // address, big-endian; a byte that no address inside the baseband flash starts
                    // with ends the upgrade, and text commands follow.
                    if (rawFrames && (frame.Count > 0 || buffer[i] <= (BasebandFlash.Length - 1) >> 24))
                    {
                        frame.Add(buffer[i]);
                        if (frame.Count < FrameLength)
                            continue;
                        string frameReply = ProgramFrame(frame.ToArray());
                        frame.Clear();
                        if (Responding)
                            port.Write(frameReply + "<EOF>");
                        continue;
                    }
                    rawFrames = false;
                    char c = (char)buffer[i];
                    if (c == '#' && Responding)
                    {
                        // A SAM-BA monitor command ends with '#' instead of a line end.
                        bool start;
                        line.Append(c);
                        string monitorReply = samba.Answer(line.ToString().Trim(), out start);
                        line.Clear();
                        if (monitorReply != null)
                            port.Write(monitorReply);
                        if (start)
                            bootLoader = false;
                        continue;
                    }
                    if (c != '\r' && c != '\n')
                    {
                        line.Append(c);
                        continue;
                    }
                    string command = line.ToString().Trim();
                    line.Clear();
                    if (command.Length == 0 || !Responding)
                        continue;
                    string reply = Answer(command);
                    if (reply != null)
                        port.Write(reply + "<EOF>");
                }
            }
        }

        /// <summary>
        /// The reply to one command line, without its end tag; null where the adapter answers
        /// nothing. A baseband command may come wrapped as bbcmd "...".
        /// </summary>
        public string Answer(string command)
        {
            if (command.StartsWith("bbcmd \"") && command.EndsWith("\""))
                command = command.Substring(7, command.Length - 8);
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1] : "";
            lock (stateLock)
            {
                switch (words[0])
                {
                    case "version":
                        return bootLoader ? Setting("BootLoaderVersion", "SB_HOST_BOOTLOADER_8.00") : Setting("HostVersion", "SIMG, PKG 2.3.1");
                    case "show_version":
                        return BasebandRunning ? Setting("BasebandVersion", "4.2.0") : "I2C_ERROR";
                    case "nvramget":
                        int address = Hex(argument);
                        return string.Format("0x{0:X2}=0x{1:X2}", address, nvram.ContainsKey(address) ? nvram[address] : 0);
                    case "nvramset":
                        nvram[Hex(argument)] = int.Parse(words[2]);
                        if (!BasebandRunning)
                            connected = false;
                        return "OK";
                    case "nvram_set_defaults":
                        SetNvramDefaults();
                        return "OK";
                    case "dev_table_dump":
                        return DeviceTable(argument);
                    case "get_hr_link_quality":
                        return "HR_LINK_QUALITY=" + (connected ? Number("LinkQuality", 87) : 0) + "\n";
                    case "get_av_info":
                        if (!connected)
                            return "get_av_info\n";
                        return string.Format("get_av_info\nvic {0}\naudio ch {1}\naudio sf {2}\n",
                            Setting("Vic", "0x10"), Setting("AudioChannels", "0x1"), Setting("AudioSamplingFrequency", "0x2"));
                    case "dump_devname":
                        string name = connected ? sinks[associated.Value].Name : "";
                        return string.Concat(Encoding.ASCII.GetBytes(name).Select(b => b.ToString("x2"))) + "0a";
                    case "wvan_rescan":
                        if (!BasebandRunning)
                            return "ERR baseband off";
                        scanEnds = DateTime.Now.AddMilliseconds(Number("ScanTime", 1000));
                        return "OK";
                    case "scan_status":
                        return DateTime.Now < scanEnds ? "In Progress" : "OK";
                    case "umac_sm_show":
                        StringBuilder show = new StringBuilder("ScanResults:\n");
                        for (int i = 0; i < sinks.Count && BasebandRunning; i++)
                            show.AppendFormat("HR={0:X2},LR={1:X2},ID={2},BEACON=Y,WVAN={3}\n", Number("LinkQuality", 87), Number("LinkQuality", 87) / 2, i, sinks[i].Wvan);
                        return show.Append("CurrentState: " + (connected ? 6 : 0) + "\n").ToString();
                    case "switch_wvan":
                        int sink = sinks.FindIndex(s => s.Wvan == argument);
                        if (sink < 0)
                            return "ERR no such WVAN";
                        associated = sink;
                        connected = false;
                        return "OK";
                    case "connect_device":
                        if (!BasebandRunning || associated == null)
                            return "ERR no sink to connect";
                        connected = true;
                        return "OK";
                    case "disconnect_device":
                        connected = false;
                        return "OK";
                    case "set_wvan_defaults":
                        // The host's own form: it sets the baseband's five WVAN defaults one at a
                        // time and passes on each reply.
                        string step = BasebandRunning ? "OK" : "ERR baseband off";
                        if (BasebandRunning)
                            SetWvanDefault();
                        return string.Join("<EOF>", Enumerable.Repeat(step, 5));
                    case "set_wvan_default":
                        SetWvanDefault();
                        return "OK";
                    case "bbreset":
                        basebandInReset = argument == "1";
                        connected = false;
                        return "OK";
                    case "bbpower":
                        basebandPowerCut = argument == "0";
                        connected = false;
                        return "OK";
                    case "get_temperature":
                        // Each reading is TemperatureRise degrees above the one before.
                        if (!BasebandRunning)
                            return "ERROR";
                        return (Number("Temperature", 45) + temperatureReadings++ * Number("TemperatureRise", 1)).ToString();
                    case "dump_own_devcap":
                        return "dev_type 1\nmac_address " + Setting("Mac", "3:20:2:1:f0:2:c") + "\n";
                    case "disable_autosleep":
                    case "log_off":
                    case "set_manual_mode":
                    case "nvram_update_flag":
                    case "nvram_update_val":
                        return "OK";
                    case "firmwareupgrade":
                        rawFrames = true;
                        frame.Clear();
                        return "OK";
                    case "eraseapp":
                        for (int i = 0; i < BasebandFlash.Length; i++)
                            BasebandFlash[i] = 0xFF;
                        return "OK";
                    case "pgmflash":
                        return Program(HostFlash, Hex(argument) - HostFlashBase, words);
                    case "pgmapp":
                        return Program(BasebandFlash, Hex(argument), words);
                    case "flashcrc":
                        return string.Format("{0} {1:X8}", command, Crc32(HostFlash, Hex(argument), Hex(words[2])));
                    case "gotobootloader":
                        bootLoader = true;
                        Reenumerate();
                        return "OK";
                    case "usb_reset":
                    case "reset":
                        bootLoader = false;
                        connected = false;
                        Reenumerate();
                        return null;
                    default:
                        return "ERR unknown command";
                }
            }
        }

        private string DeviceTable(string table)
        {
            switch (table)
            {
                case "3":
                    return connected ? "6" : "0";
                case "2":
                    return associated == null ? "No dev\n" : "0(" + sinks[associated.Value].Wvan + ")\n";
                case "1":
                    return associated == null ? "No dev\n" : "0(" + sinks[associated.Value].Name + "-" + sinks[associated.Value].Wvan + ")\n";
                default:
                    return "0";
            }
        }

        /// <summary>
        /// words: command, address, hex data followed by the CRC-32 of the data in 8 hex digits.
        /// </summary>
        private static string Program(byte[] flash, int offset, string[] words)
        {
            string hex = words.Length > 2 ? words[2] : "";
            if (hex.Length < 10 || hex.Length % 2 != 0)
                return "ERR bad data";
            byte[] data = new byte[(hex.Length - 8) / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
            if (Crc32(data, 0, data.Length) != uint.Parse(hex.Substring(hex.Length - 8), NumberStyles.HexNumber))
                return "ERR CRC";
            if (offset < 0 || offset + data.Length > flash.Length)
                return "ERR address";
            Array.Copy(data, 0, flash, offset, data.Length);
            return "OK";
        }

        /// <summary>
        /// A raw frame: the address and the data, then the CRC-32 of both, each number big-endian.
        /// </summary>
        private string ProgramFrame(byte[] data)
        {
            int address = data[0] << 24 | data[1] << 16 | data[2] << 8 | data[3];
            uint crc = (uint)(data[FrameLength - 4] << 24 | data[FrameLength - 3] << 16 | data[FrameLength - 2] << 8 | data[FrameLength - 1]);
            lock (stateLock)
            {
                if (Crc32(data, 0, FrameLength - 4) != crc)
                    return "ERR CRC";
                if (address + FrameDataLength > BasebandFlash.Length)
                    return "ERR address";
                Array.Copy(data, 4, BasebandFlash, address, FrameDataLength);
                return "OK";
            }
        }

        private static int Hex(string text)
        {
            return Convert.ToInt32(text, 16);
        }

        public static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        public void Dispose()
        {
            if (plugged)
                Unplug();
            if (debugPort != null)
                debugPort.Dispose();
        }
    }
}
