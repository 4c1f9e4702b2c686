namespace ZalleVia.WAC.DeviceSimulator
{
    /// <summary>
    /// All possible commands that can be sent to the debug port.  Our apps need to register on this port for these commands.
    /// </summary>
    public enum DebugCommands
    {
        /// <summary>
        /// Names are matched case-insensitively against text lines from the debug port.
        /// </summary>
        InsertPort,
        RemovePort
    }
}
