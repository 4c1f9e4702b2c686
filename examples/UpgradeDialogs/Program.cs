// Example: opens the host's serial link, then LorraTo's host and embedded firmware-upgrade
// dialogs, one after the other.
using System;
using System.Collections;
using System.IO.Ports;
using System.Windows.Forms;
using LorraTo;
using UtilLib;

namespace UpgradeDialogs
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Util.Constructor();
            ArrayList ports = new ArrayList();
            Util.GetSerialPortDetails(ref ports);
            if (ports.Count > 0)
            {
                Util.mNxpSerialPort = new SerialPort(((SerialPortDetails)ports[0]).mCommPortName, 115200, Parity.None, 8, StopBits.Two);
                Util.mNxpSerialPort.Open();
            }

            Application.EnableVisualStyles();
            new DlgHostFirmwareUpgrade().ShowDialog();
            new DlgEmbeddedFirmwareUpgrade().ShowDialog();
        }
    }
}
