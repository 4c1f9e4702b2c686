using System;
using System.Runtime.InteropServices;

namespace UtilLib
{
    [Flags]
    internal enum DIGetClassFlags : uint
    {
        DIGCF_DEFAULT = 1,
        DIGCF_PRESENT = 2,
        DIGCF_ALLCLASSES = 3,
        DIGCF_PROFILE = 4,
        DIGCF_DEVICEINTERFACE = 5,
    }

    internal enum DriverType : uint
    {
        SPDIT_NODRIVER = 0,
        SPDIT_CLASSDRIVER = 1,
        SPDIT_COMPATDRIVER = 2,
    }

    /// <summary>
    /// Fields keep their declared order, and Pack = 1 puts no padding between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DevInfoData
    {
        public int size;
        public Guid classGuid;
        public uint devInst;
        private IntPtr reserved;
    }
}
