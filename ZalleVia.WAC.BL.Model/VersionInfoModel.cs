/*
 * Declares the SignalBars scale that DeviceStatusModel maps strength onto, and a version model
 * whose firmware strings notify on change. The client version is read from the running entry
 * assembly on every access rather than stored.
 */
using System;
using System.Reflection;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.Model
{
    /// <summary>
    /// NotConnected is first, so it is the default value of any SignalBars field.
    /// </summary>
    public enum SignalBars { NotConnected, OneBar, TwoBars, ThreeBars, FourBars, FiveBars };

    public class VersionInfoModel : WacModelBase
    {

        #region fields

        private string _hostAppVersion;
        private string _basebandVersion;

        #endregion

        #region properties

        public string HostAppFWVersion
        {
            get => _hostAppVersion;
            set
            {
                if (value != _hostAppVersion)
                {
                    _hostAppVersion = value;
                    NotifyPropertyChanged("HostAppFWVersion");
                }
            }
        }

        /// <summary>
        /// Plain auto-property, so a changed host mode raises no notification.
        /// </summary>
        public HostMode HostMode { get; set; }

        public string BasebandFWVersion
        {
            get => _basebandVersion;
            set
            {
                if (value != _basebandVersion)
                {
                    _basebandVersion = value;
                    NotifyPropertyChanged("BasebandFWVersion");
                }
            }
        }

        /// <summary>
        /// Recomputed on each read and never notified, since it has no backing field and no setter.
        /// </summary>
        public string ClientSWVersion => Assembly.GetEntryAssembly().GetName().Version.ToString();

        #endregion
    }
}
