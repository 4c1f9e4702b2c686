/*
 * Holds one shared instance, built by the static constructor, that keeps the device status,
 * version info and sink list models. Callers reach it through Instance, read or update those
 * models directly, and use Clear with a set of Parameters flags to reset chosen parts.
 * IsAssociated is computed from the sink list on each read.
 */
using System;
using System.Collections.ObjectModel;
using ZalleVia.WAC.BL.Model;

namespace ZalleVia.WAC.BL.Cache
{
    // ------- public types -------
    [Flags]
    public enum Parameters
    {
        /// <summary>
        /// Values are single bits, so they can be combined; for example SinkList | AssociatedDevice
        /// is 0x30 and makes Clear reset both.
        /// </summary>
        None                = 0x00,
        HostAppFWVersion    = 0x01,
        BasebandFWVersion   = 0x02,
        ConnectedDeviceName = 0x04,
        AudioVideoFormat    = 0x08,
        SinkList            = 0x10,
        AssociatedDevice    = 0x20
    }

    // ------- WacCache class -------
    public class WacCache
    {
        private static readonly WacCache singleton;

        private WacCache()
        {
            DeviceStatus = new DeviceStatusModel();
            VersionInfo = new VersionInfoModel();
            SinkList = new ObservableCollection<SinkDeviceModel>();
        }

        /// <summary>
        /// Runs once, before Instance is first used, so every caller shares the same models.
        /// </summary>
        static WacCache()
        {
            singleton = new WacCache();
        }

        // ------- public properties -------
        public static WacCache Instance
        {
            get
            {
                return singleton;
            }
        }

        public DeviceStatusModel DeviceStatus { get; private set; }

        public VersionInfoModel VersionInfo { get; private set; }

        public ObservableCollection<SinkDeviceModel> SinkList { get; private set; }

        public string SelectedAssociation { get; set; }

        public bool IsAssociated
        {
            get
            {
                // The result is true when the list is empty or any sink is associated. For
                // example, an empty list gives true, and two sinks with neither associated give
                // false.
                bool isAssociated = false;
                if (SinkList.Count == 0)
                {
                    isAssociated = true;
                }

                foreach (SinkDeviceModel sink in SinkList)
                {
                    if (sink.IsAssociated)
                    {
                        isAssociated = true;
                        break;
                    }
                }

                return isAssociated;
            }
        }

        // ------- flags -------
        public volatile bool Disposing;

        /// <summary>
        /// Volatile, so a value set on one thread is seen by reads on other threads without a lock.
        /// </summary>
        public volatile bool UsbHasBeenRemoved;

        // ------- public methods -------
        public void Clear(Parameters parameters)
        {
            // Each flag is tested on its own, so a combined value clears several parts and None
            // clears nothing.
            if ((parameters & Parameters.BasebandFWVersion) == Parameters.BasebandFWVersion)
            {
                VersionInfo.BasebandFWVersion = null;
            }

            if ((parameters & Parameters.HostAppFWVersion) == Parameters.HostAppFWVersion)
            {
                VersionInfo.HostAppFWVersion = null;
            }

            if ((parameters & Parameters.ConnectedDeviceName) == Parameters.ConnectedDeviceName)
            {
                DeviceStatus.ConnectedDeviceName = null;
            }

            if ((parameters & Parameters.AudioVideoFormat) == Parameters.AudioVideoFormat)
            {
                DeviceStatus.AudioFormat = null;
                DeviceStatus.VideoFormat = null;
            }

            if ((parameters & Parameters.SinkList) == Parameters.SinkList)
            {
                // Clearing the ObservableCollection raises a Reset change notification to any
                // bound observers.
                SinkList.Clear();
            }

            if ((parameters & Parameters.AssociatedDevice) == Parameters.AssociatedDevice)
            {
                DeviceStatus.AssociatedDevice = null;
            }
        }
    }
}
