/*
 * Holds a sink device's channels, WVAN identifier and three state flags. Only the flags
 * IsConnected, IsAssociated and IsNetworkOpen call NotifyPropertyChanged, and only on a real
 * change. HRChannel, LRChannel and WVAN are plain assignments with no notification.
 */
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.Model
{
    public class SinkDeviceModel : WacModelBase
    {
        #region fields

        private string _wvan;
        private bool _isConnected;
        private bool _isAssociated;
        private bool _isNetworkOpen;

        #endregion

        #region Properties

        /// <summary>
        /// Auto-properties with no change notification, so listeners learn of new channels only
        /// through other properties.
        /// </summary>
        public string HRChannel { get; set; }
        public string LRChannel { get; set; }
        public string WVAN
        {
            get => _wvan;
            // Stored upper-cased, with null passed through, and never raises a change
            // notification.
            set => _wvan = value?.ToUpper();
        }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                if (value != _isConnected)
                {
                    _isConnected = value;
                    NotifyPropertyChanged("IsConnected");
                }
            }
        }

        public bool IsAssociated
        {
            get => _isAssociated;
            set
            {
                if (value != _isAssociated)
                {
                    _isAssociated = value;
                    NotifyPropertyChanged("IsAssociated");
                }
            }
        }

        public bool IsNetworkOpen
        {
            get => _isNetworkOpen;
            set
            {
                if (value != _isNetworkOpen)
                {
                    _isNetworkOpen = value;
                    NotifyPropertyChanged("IsNetworkOpen");
                }
            }
        }
        #endregion
    }
}
