namespace ZalleVia.WAC.Common
{
    /// <summary>
    /// What runs on the host CPU, as its version reply tells: None when there is no reply, Unknown
    /// when the reply is not recognised.
    /// </summary>
    public enum HostMode
    {
        None,
        HostApplication,
        BootLoader,
        Unknown
    }

    /// <summary>
    /// Sent to the firmware as its number.
    /// </summary>
    public enum OnOff
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// Hardware stands for the whole device.
    /// </summary>
    public enum EmbeddedFwType
    {
        Host,
        Baseband,
        Hardware
    }

    public enum WacLabelId
    {
        Unknown,
        UnknownVideoFormat,
        RxNoAudio,
        RxNoVideo,
        LabelDefaultTxDeviceName
    }

    /// <summary>
    /// The messages the window shows; their text is in the language dictionary under the same names.
    /// </summary>
    public enum WacMessageId
    {
        Unknown,
        CommandInProgress,
        ConfirmDisconnect,
        ConnectcCommandFailed,
        CancelConnectCommandFailed,
        DisconnectCommandFailed,
        TurnBasebandOnFailed,
        TurnBasebandOffFailed,
        ListSinksFailed,
        SetFactoryDefaultsFailed,
        HostAppUpgradeFailed,
        UpgradeFirmware,
        UpgradeFileNotFound,
        UpgradeConfirmation,
        CONFIG_START_FAILED,
        CONFIG_UNEXPECTED_ERROR,
        WA_PL_PROMPTBOX_COMMON_INFO_02
    }
}
