/*
 * Holds a device's live status (video signal strength, derived signal bars, connected device name,
 * video and audio formats, associated device, connection state and baseband power) and calls
 * NotifyPropertyChanged with a property's name only when its value actually changes. Setting
 * VideoSignalStrength is the only way SignalBar changes: the strength setter stores the new value,
 * notifies, then recomputes the bar count through GetNumberBars. AssociatedDevice is kept
 * upper-cased, so case-only changes cause no notification.
 */
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.Model
{
    public class DeviceStatusModel : WacModelBase
    {
        #region fields

        private int? _videoSignalStrength;
        /// <summary>
        /// Starts at the enum default NotConnected, which matches a null strength, so a fresh model
        /// already shows no connection.
        /// </summary>
        private SignalBars _signalBar;

        private string _connectedDeviceName;
        private string _videoFormat;
        private string _audioFormat;

        private string _associatedDevice;
        private bool? _connectionStatus;
        private OnOff? _baseBandPowerState;

        #endregion

        #region properties

        public int? VideoSignalStrength
        {
            get => _videoSignalStrength;
            set
            {
                // Nullable comparison treats null and 0 as different and null against null as
                // equal, so clearing an already-null strength raises nothing.
                if (_videoSignalStrength != value)
                {
                    // The field must be stored before GetNumberBars runs, because that method
                    // reads _videoSignalStrength, not the incoming value.
                    _videoSignalStrength = value;
                    NotifyPropertyChanged("VideoSignalStrength");
                    SignalBar = GetNumberBars(); // signal bars are entirely derived from signal strength
                }
            }
        }

        // signal bars are entirely derived from signal strength
        //      null --> not connected
        //      below 20 --> 1 bar
        //      20 to 39 --> 2 bars
        //      40 to 59 --> 3 bars
        //      60 to 79 --> 4 bars
        //      80+ --> 5 bars
        //
        public SignalBars SignalBar
        {
            get => _signalBar;
            private set
            {
                // A strength change that stays inside one bucket, such as 25 to 35 (both TwoBars),
                // notifies VideoSignalStrength but not SignalBar.
                if (_signalBar != value)
                {
                    _signalBar = value;
                    NotifyPropertyChanged("SignalBar");
                }
            }
        }


        public string ConnectedDeviceName
        {
            get => _connectedDeviceName;
            set
            {
                if (value != _connectedDeviceName)
                {
                    _connectedDeviceName = value;
                    NotifyPropertyChanged("ConnectedDeviceName");
                }
            }
        }

        public string VideoFormat
        {
            get => _videoFormat;
            set
            {
                if (value != _videoFormat)
                {
                    _videoFormat = value;
                    NotifyPropertyChanged("VideoFormat");
                }
            }
        }

        public string AudioFormat
        {
            get => _audioFormat;
            set
            {
                if (value != _audioFormat)
                {
                    _audioFormat = value;
                    NotifyPropertyChanged("AudioFormat");
                }
            }
        }

        
        public string AssociatedDevice
        {
            get => _associatedDevice;
            set
            {
                // The upper-cased input is compared with the stored upper-cased value, so setting
                // "ab1" when "AB1" is stored does nothing; null stays null.
                if (value?.ToUpper() != _associatedDevice)
                {
                    _associatedDevice = value?.ToUpper();
                    NotifyPropertyChanged("AssociatedDevice");
                }
            }
        }

        /// <summary>
        /// Null is a third state, distinct from false, and moving between null and false still
        /// notifies.
        /// </summary>
        public bool? ConnectionStatus
        {
            get => _connectionStatus;
            set
            {
                if (value != _connectionStatus)
                {
                    _connectionStatus = value;
                    NotifyPropertyChanged("ConnectionStatus");
                }
            }
        }

        public OnOff? BaseBandPowerState
        {
            get => _baseBandPowerState;
            set
            {
                if (value != _baseBandPowerState)
                {
                    _baseBandPowerState = value;
                    NotifyPropertyChanged("BaseBandPowerState");
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Thresholds are exclusive upper bounds checked in rising order: 59 gives ThreeBars, 60
        /// gives FourBars, and any negative value falls into OneBar.
        /// </summary>
        private SignalBars GetNumberBars()
        {
            SignalBars retValue;

            if (!_videoSignalStrength.HasValue)
                retValue = SignalBars.NotConnected;
            else if (_videoSignalStrength < 20)
                retValue = SignalBars.OneBar;
            else if (_videoSignalStrength < 40)
                retValue = SignalBars.TwoBars;
            else if (_videoSignalStrength < 60)
                retValue = SignalBars.ThreeBars;
            else if (_videoSignalStrength < 80)
                retValue = SignalBars.FourBars;
            else
                retValue = SignalBars.FiveBars;

            return retValue;
        }

        #endregion
    }
}
