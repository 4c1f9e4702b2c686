/*
 * Declares the SetupAPI flags, structs and P/Invoke entry points for listing the drivers of
 * devices in a device information set. SetupDiGetClassDevs returns a SafeDevInfoHandle.
 * SetupDiEnumDeviceInfo fills a DevInfoData for each device index, and SetupDiBuildDriverInfoList
 * builds that device's driver list. SetupDiEnumDriverInfo then walks the list by index into
 * DriverInfoData. Disposing the handle destroys the set.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace UtilLib
{
    /// <summary>
    /// The values are single bits, so they combine: DIGCF_PRESENT | DIGCF_DEVICEINTERFACE is 18.
    /// </summary>
    [Flags]
    internal enum DIGetClassFlags : uint
    {
        DIGCF_DEFAULT = 1,
        DIGCF_PRESENT = 2,
        DIGCF_ALLCLASSES = 4,
        DIGCF_PROFILE = 8,
        DIGCF_DEVICEINTERFACE = 16,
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
        /// <summary>
        /// Set this to Marshal.SizeOf of the struct before any SetupAPI call, since SetupAPI checks
        /// it.
        /// </summary>
        public int size;
        public Guid classGuid;
        public uint devInst;
        private IntPtr reserved;
    }

    /// <summary>
    /// SP_DRVINFO_DATA: one driver of a device. ToString gives its description.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    internal struct DriverInfoData
    {
        public int Size;
        public DriverType DriverType;
        private IntPtr Reserved;
        /// <summary>
        /// Each string is marshaled as an inline buffer of 256 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Description;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string MfgName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string ProviderName;
        public long DriverDate;
        public ulong DriverVersion;

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// A device information set; closing it destroys the set.
    /// </summary>
    internal sealed class SafeDevInfoHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// The marshaler builds instances from native return values; base(true) makes this object
        /// own the handle and release it.
        /// </summary>
        private SafeDevInfoHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.SetupDiDestroyDeviceInfoList(handle);
        }
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// On failure the returned handle is -1, which the safe handle reports through IsInvalid.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern SafeDevInfoHandle SetupDiGetClassDevs(ref Guid aClassGuid, string aEnumerator, IntPtr aHwndParent, DIGetClassFlags aFlags);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInfo(SafeDevInfoHandle aDevInfoSet, uint aMemberIndex, ref DevInfoData aDevInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiBuildDriverInfoList(SafeDevInfoHandle aDevInfoSet, ref DevInfoData aDevInfoData, DriverType aDriverType);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiEnumDriverInfo(SafeDevInfoHandle aDevInfoSet, ref DevInfoData aDevInfoData, DriverType aDriverType, uint aMemberIndex, ref DriverInfoData aDriverInfoData);

        /// <summary>
        /// Takes a raw IntPtr because ReleaseHandle calls it with the handle that is being
        /// released.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr aDevInfoSet);
    }
}
