/*
 * Real-hardware port type that uses the base class behavior without changing any of it.
 */
using System.Management;
using ZalleVia.WAC.Common;
using Unity;

namespace ZalleVia.WAC.RA.UsbPort
{
    /// <summary>
    /// USB Port
    /// </summary>
    internal class ZalleviaUSBPort : ZalleviaUSBPortBase
    {
        public ZalleviaUSBPort()
        {
        }
    }
}
