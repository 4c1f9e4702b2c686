/*
 * Defines plain data-holder classes that carry single values or small groups of values between
 * callers of the WiHD configuration interface. Examples are readings, requests, device details,
 * task results and network listings. Each class wraps private backing fields in public get/set
 * properties that store and return values unchanged, with no validation, conversion or state
 * shared between instances. Defaults come from field initializers or, in two classes, from
 * constructors. Strings start empty, signal strength starts at -1, power requests start at
 * WIHD_ON, and the network list starts with 16 prefilled entries.
 */
namespace WiHDConfigInterface
{
    //Class to store object WiHD signal strength
    public class WiHD_SignalStrength_t
    {
        /// <summary>
        /// Starts at -1 instead of the int default 0. The setter stores any int unchecked, so -1
        /// stays distinguishable from an assigned value only if callers never assign -1 themselves.
        /// </summary>
        private int mStrength = -1;
        public int Strength
        {
            get
            {
                return mStrength;
            }
            set
            {
                mStrength = value;
            }
        }
    }
    //Class to store status of module 
    public class WiHD_ModuleStatus_t
    {
        /// <summary>
        /// Not initialized, so a new instance reports the WIHD_MODULE_STATUS value 0 until
        /// ModuleStatus is set.
        /// </summary>
        private WIHD_MODULE_STATUS mModuleStatus;
        public WIHD_MODULE_STATUS ModuleStatus
        {
            get
            {
                return mModuleStatus;
            }
            set
            {
                mModuleStatus = value;
            }
        }
    }
    //Class to store firmware version number
    public class WiHD_Firmware_VersionNo_t
    {
        /// <summary>
        /// Starts as string.Empty so reading VersionNo on a fresh object does not return null; the
        /// setter does not guard against null, so that holds only until a caller assigns null.
        /// </summary>
        private string mVersionNo = string.Empty;
        public string VersionNo
        {
            get
            {
                return mVersionNo;
            }
            set
            {
                mVersionNo = value;
            }
        }
    }
    //Class to store temperture
    public class WiHD_Temperature_t
    {
        /// <summary>
        /// Defaults to 0 like any unassigned int field, so this class alone cannot tell an unset
        /// temperature from a reading of 0.
        /// </summary>
        private int mTemperature;
        public int Temperature
        {
            get
            {
                return mTemperature;
            }
            set
            {
                mTemperature = value;
            }
        }
    }
    //Class to store MacAddress
    public class WiHD_MacAddress_t
    {
        /// <summary>
        /// Initialized with the literal "", which equals the string.Empty used elsewhere in the
        /// file; the value is stored as given, with no check on its format.
        /// </summary>
        private string mMacAddress = "";
        public string MacAddress
        {
            get
            {
                return mMacAddress;
            }
            set
            {
                mMacAddress = value;
            }
        }
    }
    // Class to store sleep wakeup request
    public class WiHD_SleepWakeup_t
    {
        /// <summary>
        /// Unlike WiHD_PowerOnOff_t below, no constructor picks a starting request, so the field
        /// holds the WIHD_SLEEP_WAKEUP value 0 until set.
        /// </summary>
        private WIHD_SLEEP_WAKEUP mSleepWakeup;
        public WIHD_SLEEP_WAKEUP SleepWakeup
        {
            get
            {
                return mSleepWakeup;
            }
            set
            {
                mSleepWakeup = value;
            }
        }
    }
    // Class to store on off request
    public class WiHD_PowerOnOff_t
    {
        private WIHD_POWER_ON_OFF mPowerOnOff;
        public WIHD_POWER_ON_OFF PowerOnOff
        {
            get
            {
                return mPowerOnOff;

            }
            set
            {
                mPowerOnOff = value;
            }
        }
        /// <summary>
        /// Overrides the enum's zero default so a newly created request asks for WIHD_ON; a caller
        /// wanting another state must set PowerOnOff after construction.
        /// </summary>
        public WiHD_PowerOnOff_t()
        {
            mPowerOnOff = WIHD_POWER_ON_OFF.WIHD_ON;
        }
    }
    //Class to store file name
    public class WiHD_Firmware_t
    {
        /// <summary>
        /// Holds the name as a plain string; nothing here checks that the name is non-empty or
        /// refers to an existing file.
        /// </summary>
        private string mFileName = string.Empty;
        public string FileName
        {
            get
            {
                return mFileName;

            }
            set
            {
                mFileName = value;
            }
        }
    }
    //Class to store Baseband status
    //true - active
    //false - inactive
    public class WiHD_BaseBandStatus
    {
        /// <summary>
        /// An unassigned bool is false, so a fresh object reports the baseband as inactive.
        /// </summary>
        private bool mbbstatus;
        public bool BBStatus
        {
            get
            {
                return mbbstatus;

            }
            set
            {
                mbbstatus = value;
            }
        }
    }
    // Class to store refresh wvan request
    public class WiHD_RefreshWVAN_t
    {
        /// <summary>
        /// Defaults to false, so a new object does not request a refresh until Refresh is set to
        /// true.
        /// </summary>
        private bool mRefresh;
        public bool Refresh
        {
            get
            {
                return mRefresh;
            }
            set
            {
                mRefresh = value;
            }
        }
    }
    // Class to store NvRamSetDefault
    public class WiHD_NvRamSetDefaultsHost_t
    {
        /// <summary>
        /// Same shape as WiHD_NvRamSetDefaultsEmbedded_t below, a single bool starting at false,
        /// but the two are separate types and cannot be passed in place of each other.
        /// </summary>
        private bool mSetDefaults;
        public bool SetDefaults
        {
            get
            {
                return mSetDefaults;
            }
            set
            {
                mSetDefaults = value;
            }
        }
    }
    // Class to store NvRamSetDefault
    public class WiHD_NvRamSetDefaultsEmbedded_t
    {
        private bool mSetDefaults;
        public bool SetDefaults
        {
            get
            {
                return mSetDefaults;
            }
            set
            {
                mSetDefaults = value;
            }
        }
    }
    // Class to store Device connect
    public class WiHD_DeviceConnect_t
    {
        /// <summary>
        /// WiHD_DeviceConnect_t, WiHD_DeviceDisconnect_t and WiHD_AssociatedDeviceName_t carry the
        /// same three values, and in each the strings start empty.
        /// </summary>
        private string mWVAN_ID = string.Empty;
        private string mDeviceName = string.Empty;
        /// <summary>
        /// Defaults to 0, so an unset DeviceIndex reads the same as an explicit index of 0.
        /// </summary>
        private int mDeviceIndex;
        public string WVAN_ID
        {
            get
            {
                return mWVAN_ID;
            }
            set
            {
                mWVAN_ID = value;
            }
        }
        public string DeviceName
        {
            get
            {
                return mDeviceName;
            }
            set
            {
                mDeviceName = value;
            }
        }
        public int DeviceIndex
        {
            get
            {
                return mDeviceIndex;
            }
            set
            {
                mDeviceIndex = value;
            }
        }
    }
    // Class to store Device disconnect
    public class WiHD_DeviceDisconnect_t
    {
        /// <summary>
        /// Same fields and defaults as WiHD_DeviceConnect_t; because the type is separate, a
        /// disconnect payload can be told apart from a connect payload by its type alone.
        /// </summary>
        private string mWVAN_ID = string.Empty;
        private string mDeviceName = string.Empty;
        private int mDeviceIndex;
        public string WVAN_ID
        {
            get
            {
                return mWVAN_ID;
            }
            set
            {
                mWVAN_ID = value;
            }
        }
        public string DeviceName
        {
            get
            {
                return mDeviceName;
            }
            set
            {
                mDeviceName = value;
            }
        }
        public int DeviceIndex
        {
            get
            {
                return mDeviceIndex;
            }
            set
            {
                mDeviceIndex = value;
            }
        }
    }
    // Class to store task result
    public class WiHD_Result_t
    {
        /// <summary>
        /// Groups three enum values describing a task; all start at their enum zero values, and the
        /// class does not check that event type, status and task ID agree with each other.
        /// </summary>
        private WIHD_EVENTS mEventType;
        private SB_TASK_STATUS mTaskStatus;
        private WIHD_TASK_ID mTaskId;
        public WIHD_TASK_ID TaskId
        {
            get
            {
                return mTaskId;
            }
            set
            {
                mTaskId = value;
            }
        }
        public SB_TASK_STATUS TaskStatus
        {
            get
            {
                return mTaskStatus;
            }
            set
            {
                mTaskStatus = value;
            }
        }
        public WIHD_EVENTS EventType
        {
            get
            {
                return mEventType;
            }
            set
            {
                mEventType = value;
            }
        }
    }
    // Class to store audio and video format
    public class WiHD_AV_Format_t
    {
        /// <summary>
        /// Both formats are free-form strings starting empty and are never parsed here. The
        /// properties list set before get, which has no effect on behavior.
        /// </summary>
        private string mAudioFormat = string.Empty;
        private string mVideoFormat = string.Empty;
        public string AudioFormat
        {
            set
            {
                mAudioFormat = value;
            }
            get
            {
                return mAudioFormat;
            }
        }
        public string VideoFormat
        {
            set
            {
                mVideoFormat = value;
            }
            get
            {
                return mVideoFormat;
            }
        }
    }
    // Class to store WVAN ID
    public class WiHD_WVAN_ID_t
    {
        /// <summary>
        /// Holds the same kind of WVAN_ID string used in the device classes, on its own; it starts
        /// empty.
        /// </summary>
        private string mWVAN_ID = string.Empty;
        public string WVAN_ID
        {
            set
            {
                mWVAN_ID = value;
            }
            get
            {
                return mWVAN_ID;
            }
        }
    }
    // Class to store AssociatedDeviceName
    public class WiHD_AssociatedDeviceName_t
    {
        private string mDeviceName = string.Empty;
        private string mWVAN_ID = string.Empty;
        /// <summary>
        /// Defaults to 0, like the index in the connect and disconnect classes.
        /// </summary>
        private int mDeviceIndex;
        public string DeviceName
        {
            set
            {
                mDeviceName = value;
            }
            get
            {
                return mDeviceName;
            }
        }
        public string WVAN_ID
        {
            set
            {
                mWVAN_ID = value;
            }
            get
            {
                return mWVAN_ID;
            }
        }
        public int DeviceIndex
        {
            get
            {
                return mDeviceIndex;
            }
            set
            {
                mDeviceIndex = value;
            }
        }
    }
    //Class to get network information
    public class WiHD_NetworkInfo_t
    {
        /// <summary>
        /// Name and ID start empty, while the open/close state and device status start at their
        /// enum zero values until set.
        /// </summary>
        private string mDeviceName = string.Empty;
        private string mWVAN_Id = string.Empty;
        private WVAN_OPEN_CLOSE mWVAN_OpenClose;
        /// <summary>
        /// ChnlHR and ChnlLR are plain ints with no range check; an unset channel reads 0.
        /// </summary>
        private int mChnlHR;
        private int mChnlLR;
        private DEVICE_STATUS mDeviceStatus;
        public string DeviceName
        {
            get
            {
                return mDeviceName;
            }
            set
            {
                mDeviceName = value;
            }
        }
        public string WVAN_Id
        {
            get
            {
                return mWVAN_Id;
            }
            set
            {
                mWVAN_Id = value;
            }
        }
        public WVAN_OPEN_CLOSE WVAN_OpenClose
        {
            get
            {
                return mWVAN_OpenClose;
            }
            set
            {
                mWVAN_OpenClose = value;
            }
        }
        public int ChnlHR
        {
            get
            {
                return mChnlHR;
            }
            set
            {
                mChnlHR = value;
            }
        }
        public int ChnlLR
        {
            get
            {
                return mChnlLR;
            }
            set
            {
                mChnlLR = value;
            }
        }
        public DEVICE_STATUS DeviceStatus
        {
            get
            {
                return mDeviceStatus;
            }
            set
            {
                mDeviceStatus = value;
            }
        }
    }
    // Class to get network information
    public class WiHD_NetworkInfoList_t
    {
        /// <summary>
        /// A public field, so callers can read, replace or set the array to null directly, and
        /// replacing it discards the constructor's 16 non-null entries.
        /// </summary>
        public WiHD_NetworkInfo_t[] mNetworkList = null;
        public WiHD_NetworkInfoList_t()
        {
            // The size 16 is written here and again in the loop bound below. If the array is made
            // larger than the loop, trailing slots stay null. If the loop runs past the array, it
            // throws IndexOutOfRangeException.
            mNetworkList = new WiHD_NetworkInfo_t[16];
            for (int i = 0; i < 16; i++)
            {
                // Each slot gets its own instance, so right after construction callers can set
                // properties on mNetworkList[i] without a null check and without entries sharing
                // state. Slots never filled keep WiHD_NetworkInfo_t's empty strings and zero
                // values.
                mNetworkList[i] = new WiHD_NetworkInfo_t();
            }
        }
    }
}
