using System.Configuration;
using Unity;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.UsbPort.Simulation;

namespace ZalleVia.WAC.RA.UsbPort
{
    /// <summary>
    /// Registers the class that ZalleviaUSBPortBase.Instance resolves, by the Container setting:
    /// "Simulator" gives the simulator (port from ZalleViaPort, debug port from DebugPort), anything
    /// else the real port. The program calls it once at start, before its first command.
    /// </summary>
    public static class ZalleviaUSBPortRegistration
    {
        public static void Register()
        {
            if (ConfigurationManager.AppSettings["Container"] == "Simulator")
                WACContainer.Instance.RegisterType<ZalleviaUSBPortBase, ZalleviaUSBPortSimulator>();
            else
                WACContainer.Instance.RegisterType<ZalleviaUSBPortBase, ZalleviaUSBPort>();
        }
    }
}
