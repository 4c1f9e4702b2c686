/*
 * Declares two enums, each using -1 for an unknown or absent value.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    public enum ResetPin
    {
        Unknown = -1,
        Release = 0,
        Set = 1
    }

    public enum NVRamParameter
    {
        None = -1,
        PowerState = 67,
        MonitorHeartbeat = 68,
    }
}
