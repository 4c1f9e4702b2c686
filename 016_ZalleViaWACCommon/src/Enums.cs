namespace ZalleVia.WAC.Common
{
    /// <summary>
    /// What runs on the host CPU: its application or its boot loader.
    /// </summary>
    public enum HostMode
    {
        None,
        HostApplication,
        BootLoader
    }

    /// <summary>
    /// Sent to the firmware as its number.
    /// </summary>
    public enum OnOff
    {
        Off = 0,
        On = 1
    }

    public enum EmbeddedFwType
    {
        Host,
        Baseband
    }

    public enum WacLabelId
    {
        Unknown,
        UnknownVideoFormat
    }
}
