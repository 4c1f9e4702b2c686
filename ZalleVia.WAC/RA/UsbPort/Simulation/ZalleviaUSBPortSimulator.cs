using ZalleVia.WAC.DeviceSimulator;
using System.Configuration;
using System.Management;

namespace ZalleVia.WAC.RA.UsbPort.Simulation
{
    //This class overrides the isZalleviaPort method from ZalleViaUSBPortBase so some hardware specific restrictions aren't checked.
    internal class ZalleviaUSBPortSimulator : ZalleviaUSBPortBase
    {
        /// <summary>
        /// Opens the debug serial port at construction, so the DebugPort setting must name a usable
        /// port.
        /// </summary>
        public ZalleviaUSBPortSimulator()
        {
            ZalleviaDebugPort.Init();
            ZalleviaDebugPort.DebugCommandReceived += new System.Action<DebugCommands>(ZalleviaDebugPort_DebugCommandReceived);
        }

        private void ZalleviaDebugPort_DebugCommandReceived(DebugCommands command)
        {
            // Null event args are passed; the overridden IsZalleviaPort here never reads them.
            if (command == DebugCommands.InsertPort)
                USBAdded(null, null);
            else if (command == DebugCommands.RemovePort)
                USBRemoved(null, null);
        }

        protected override bool IsZalleviaPort(EventArrivedEventArgs ee)
        {
            // Any fake plug event counts as the device whenever ZalleViaPort is configured.
            return !string.IsNullOrEmpty(ConfigurationManager.AppSettings["ZalleViaPort"]);
        }

        public override bool SearchForPort()
        {
            // The port name comes straight from configuration; no device search or recovery takes
            // place.
            string port = ConfigurationManager.AppSettings["ZalleViaPort"];
            if (!string.IsNullOrEmpty(port))
            {
                portDeviceId = port;
                return true;
            }
            else
                return false;
        }

        public override void StartMonitoringPort(bool monitor)
        {
            // No WMI watching; the state simply follows the flag.
            IsUsbPortInserted = monitor;
        }
    }
}
