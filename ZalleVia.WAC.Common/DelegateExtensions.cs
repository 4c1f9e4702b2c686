using System;
using System.Threading;

namespace ZalleVia.WAC.Common
{
    /// <summary>
    /// How Process treats the action: Handle and CancelOnException log a failure and run the
    /// fallback, Swallow runs the fallback without logging, FireAndForget runs the action on a pool
    /// thread and logs a failure there.
    /// </summary>
    public enum Policy
    {
        Handle,
        CancelOnException,
        FireAndForget,
        Swallow
    }

    public static class DelegateExtensions
    {
        /// <summary>
        /// Set while the program closes: from then on nothing is processed, dispatched or fired.
        /// </summary>
        public static volatile bool Disposing;

        /// <summary>
        /// The UI thread's synchronization context, set by the program at start. Without it,
        /// dispatched work runs on the calling thread.
        /// </summary>
        public static SynchronizationContext UIContext { get; set; }

        public static void Process(this Action action)
        {
            Process(action, Policy.Handle, null);
        }

        public static void Process(this Action action, Policy policy)
        {
            Process(action, policy, null);
        }

        public static void Process(this Action action, Policy policy, Action fallback)
        {
            if (Disposing)
                return;

            if (policy == Policy.FireAndForget)
            {
                ThreadPool.QueueUserWorkItem(o => Process(action, Policy.Handle, fallback));
                return;
            }

            try
            {
                action();
            }
            catch (Exception e)
            {
                if (policy != Policy.Swallow)
                    LogHelpers.LogError(e);
                if (fallback != null)
                    fallback();
            }
        }

        /// <summary>
        /// Runs the action on the UI thread: waits for it when wait is true, else queues it.
        /// </summary>
        public static void Dispatch(this Action action, bool wait)
        {
            if (Disposing)
                return;

            SynchronizationContext ui = UIContext;
            if (ui == null || ui == SynchronizationContext.Current)
                action();
            else if (wait)
                ui.Send(o => action(), null);
            else
                ui.Post(o => action(), null);
        }

        public static void Fire<T>(this Action<T> handler, T argument)
        {
            Fire(handler, argument, false, false);
        }

        /// <summary>
        /// Calls the handlers, if any: on the UI thread when dispatch is true (waiting for them
        /// when wait is true), else on the calling thread.
        /// </summary>
        public static void Fire<T>(this Action<T> handler, T argument, bool dispatch, bool wait)
        {
            if (handler != null)
                Call(() => handler(argument), dispatch, wait);
        }

        public static void Fire<T1, T2>(this Action<T1, T2> handler, T1 first, T2 second, bool dispatch, bool wait)
        {
            if (handler != null)
                Call(() => handler(first, second), dispatch, wait);
        }

        private static void Call(Action call, bool dispatch, bool wait)
        {
            if (Disposing)
                return;
            if (dispatch)
                Dispatch(call, wait);
            else
                call();
        }
    }
}
