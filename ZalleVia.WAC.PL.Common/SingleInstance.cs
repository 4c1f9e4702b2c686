using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace ZalleVia.WAC.PL.Common
{
    /// <summary>
    /// An application that a later launch of the same program signals instead of starting again.
    /// </summary>
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Lets one copy of the program run. The first copy owns a named mutex and waits on a named
    /// event; a later copy finds the mutex taken, sets the event and ends. The first copy then calls
    /// SignalExternalCommandLineArgs on its UI thread. The event carries no data, so the later copy's
    /// arguments are not passed on: the list is empty.
    /// </summary>
    public static class SingleInstance<TApp> where TApp : Application, ISingleInstanceApp
    {
        private static Mutex _singleInstanceMutex;
        private static EventWaitHandle _signal;
        private static RegisteredWaitHandle _signalWait;

        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            bool firstInstance;
            _singleInstanceMutex = new Mutex(true, uniqueName, out firstInstance);
            _signal = new EventWaitHandle(false, EventResetMode.AutoReset, uniqueName + "-Signal");

            if (firstInstance)
                _signalWait = ThreadPool.RegisterWaitForSingleObject(_signal, (state, timedOut) => ActivateFirstInstance(), null, Timeout.Infinite, false);
            else
                _signal.Set();

            return firstInstance;
        }

        /// <summary>
        /// Called by the first copy on the thread that called InitializeAsFirstInstance.
        /// </summary>
        public static void Cleanup()
        {
            if (_signalWait != null)
                _signalWait.Unregister(null);
            if (_signal != null)
                _signal.Close();
            if (_singleInstanceMutex != null)
            {
                _singleInstanceMutex.ReleaseMutex();
                _singleInstanceMutex.Close();
            }
        }

        private static void ActivateFirstInstance()
        {
            Application application = Application.Current;
            if (application == null)
                return;

            application.Dispatcher.BeginInvoke(new Action(() =>
                ((TApp)application).SignalExternalCommandLineArgs(new List<string>())));
        }
    }
}
