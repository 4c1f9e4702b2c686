namespace WiHDConfigInterface
{
    /// <summary>
    /// Result of Open, Close, FactoryDefault and WiHD_PerformTask.
    /// </summary>
    public enum SB_STATUS
    {
        OK = 0,
        ERROR,
        FILE_IO_ERROR,
    }

    /// <summary>
    /// Result of SendCommandAndClose.
    /// </summary>
    public enum SEND_STATUS
    {
        OK = 0,
        PORT_ERROR,
        DONGLE_ERROR,
        CONNECT_ERROR,
        INVALID_HOST,
    }

    /// <summary>
    /// Status of a task in WiHD_Result_t.
    /// </summary>
    public enum SB_TASK_STATUS
    {
        SB_TASK_DONE = 0,
        SB_TASK_BUSY,
        SB_TASK_ERROR_OCCURRED,
        SB_TASK_TIMEOUT_OCCURED,
    }

    /// <summary>
    /// The tasks WiHD_PerformTask runs; each names the input and output objects it takes.
    /// </summary>
    public enum WIHD_TASK_ID
    {
        GET_NETWORK_INFO_LIST = 0,
        GET_SIGNAL_STRENGTH,
        GET_MODULE_STATUS,
        GET_AV_FORMAT,
        GET_CURRENT_WVAN_ID,
        GET_ASSOCIATE_DEVICE_NAME,
        GET_HOST_FIRMWARE_VERSION,
        GET_TEMPERATURE,
        GET_OWN_MAC_ADDRESS,
        GET_EMBEDDED_FIRMWARE_VERSION,
        GET_NVRAM,
        GET_WIHD_SLEEP_WAKEUP,
        GET_POWER_ON_OFF,
        GET_AVAIL_DEVICE,
        SET_ONE_CLICK_UPGRADE,
        SET_HOST_FIRMWARE,
        SET_HOST_BOOTLOADER,
        SET_EMBEDDED_FIRMWARE,
        SET_NVRAM_DEFAULTS_HOST,
        SET_NVRAM_DEFAULTS_EMBEDDED,
        SET_WIHD_SLEEP_WAKEUP,
        SET_POWER_ON_OFF,
        SET_DEVICE_CONNECT,
        SET_DEVICE_DISCONNECT,
        SET_WVAN_REFRESH,
    }

    /// <summary>
    /// What the API tells its event callback: the module joined or left the USB bus, a progress
    /// text, or the link stopped working.
    /// </summary>
    public enum WIHD_EVENTS
    {
        NOTIFY_DEVICE_ADDED = 0,
        NOTIFY_DEVICE_REMOVED,
        NOTIFY_PROGRESS,
        NOTIFY_WIHD_MALFUNCTION,
    }

    public enum WIHD_MODULE_STATUS
    {
        WIHD_STATUS_NO_CONNECTION = 0,
        WIHD_STATUS_CONNECTION_ESTABLISHED,
    }

    public enum WIHD_POWER_ON_OFF
    {
        WIHD_ON = 0,
        WIHD_OFF,
    }

    public enum WIHD_SLEEP_WAKEUP
    {
        WIHD_WAKEUP = 0,
        WIHD_SLEEP,
    }

    public enum WVAN_OPEN_CLOSE
    {
        OPEN = 0,
        CLOSE,
    }

    public enum DEVICE_STATUS
    {
        CONNECTED = 0,
        DISCONNECTED,
    }

    public delegate void SbWiHdEventCallBackFunction(object aObject, WIHD_EVENTS aEvent);
    public delegate void ProgressCallback(int aPercentage, string aMessage);
    public delegate void SbWiHdTaskCallBackFunction(object aObject, WiHD_Result_t aResult);

    /// <summary>
    /// One queued task: its id, the object it reads, the object it fills, and the callback that
    /// gets the result (null runs the task at once).
    /// </summary>
    public class TaskObject
    {
        public WIHD_TASK_ID mId;
        public object mInputObject;
        public object mOutputObject;
        public SbWiHdTaskCallBackFunction mTaskCallback;
    }
}
