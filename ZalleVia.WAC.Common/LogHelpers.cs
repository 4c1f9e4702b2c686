using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace ZalleVia.WAC.Common
{
    /// <summary>
    /// Writes the program's log lines to the Trace listeners. SetupLogging adds a log file beside
    /// the program when the Logging setting is "true".
    /// </summary>
    public static class LogHelpers
    {
        public static void SetupLogging()
        {
            if (ConfigurationManager.AppSettings["Logging"] != "true")
                return;

            string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".log");
            Trace.Listeners.Add(new TextWriterTraceListener(logFile));
            Trace.AutoFlush = true;
        }

        public static void LogInformation(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void LogWarning(string message)
        {
            Trace.TraceWarning(message);
        }

        public static void LogVerbose(string message)
        {
            Trace.WriteLine(message, "Verbose");
        }

        public static void LogError(string message)
        {
            Trace.TraceError(message);
        }

        public static void LogError(Exception e)
        {
            Trace.TraceError(e.ToString());
        }
    }
}
