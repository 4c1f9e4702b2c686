/*
 * Opens the serial port named by the DebugPort app setting and turns each
 * carriage-return-terminated line into a DebugCommands value raised through DebugCommandReceived.
 * Init must run before data can arrive, and text that is empty or matches no command is dropped.
 */
using System;
using System.Configuration;
using System.IO.Ports;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.DeviceSimulator;

namespace ZalleVia.WAC.RA.UsbPort.Simulation
{
    public static class ZalleviaDebugPort
    {
        private static SerialPort _usbPort;
        public static event Action<DebugCommands> DebugCommandReceived;

        public static void Init()
        {
            _usbPort = new SerialPort(ConfigurationManager.AppSettings["DebugPort"]);
            _usbPort.DataReceived += new SerialDataReceivedEventHandler(_usbPort_DataReceived);
            _usbPort.Open();
        }

        private static void _usbPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if( _usbPort == null)
                return;

            // ReadTo waits for a carriage return and returns the text before it, without the
            // terminator.
            string command = (sender as SerialPort).ReadTo("\r");

            if (string.IsNullOrEmpty(command))
                return;
            else
            {
                try
                {
                    // Parsing ignores case, so "insertport" gives InsertPort; text that does not
                    // parse throws and is swallowed below.
                    if (DebugCommandReceived != null)
                        DebugCommandReceived((DebugCommands)Enum.Parse(typeof(DebugCommands), command, true));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
