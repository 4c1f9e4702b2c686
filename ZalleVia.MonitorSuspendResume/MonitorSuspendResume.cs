/*
 * Watches system power-mode changes and toggles a port through DevconHelpers, disabling it when
 * the machine suspends and re-enabling it after resume. Start and Stop attach and detach one
 * static handler, and each outcome goes to the Windows event log only when the Logging setting
 * allows it.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading;
using System.Configuration;
using ZalleVia.WAC.Common;

namespace ZalleVia.MonitorSuspendResume
{
    public static class MonitorSuspendResume
    {
        private const string SourceName = "JALVELIO Monitor Service";

        public static void Start()
        {
            // Removing first means repeated Start calls leave one subscription, so each power
            // event toggles the port once.
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            LogEntry("Starting to monitor suspend / resume", EventLogEntryType.Information);
        }

        public static void Stop()
        {
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            LogEntry("Stopping to monitor suspend / resume", EventLogEntryType.Information);
        }

        private static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            try
            {
                // Modes other than Suspend and Resume, such as StatusChange, fall through and do
                // nothing.
                if (e.Mode == PowerModes.Suspend)
                {
                    if (DevconHelpers.DisablePort())
                    {
                        LogEntry("Disabled Port on suspend", EventLogEntryType.Information);
                    }
                    else
                    {
                         LogEntry("Could not disabled Port on suspend", EventLogEntryType.Warning);
                    }
                }
                else if (e.Mode == PowerModes.Resume)
                {
                    // Pauses the handler's thread for two seconds before enabling the port.
                    Thread.Sleep(2000);
                    if (DevconHelpers.EnablePort())
                    {
                          LogEntry("Enable Port on resume", EventLogEntryType.Information);
                    }
                    else
                    {
                           LogEntry("Could not Enable Port on resume", EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so they never leave the power-event
                // callback.
                LogEntry(ex.Message, EventLogEntryType.Error);
            }
        }

        private static void LogEntry(string msg, EventLogEntryType logEntryType)
        {
            // The comparison is exact and case-sensitive, so "True" or a missing key leaves
            // logging off.
            if (ConfigurationManager.AppSettings["Logging"] == "true")
            {
                EventLog.WriteEntry(SourceName, msg, logEntryType);
            }
        }
    }
}
