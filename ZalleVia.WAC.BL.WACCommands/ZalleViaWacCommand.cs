/*
 * Defines the command bases. ZalleViaWacCommand's Execute returns the instance typed as its own
 * subclass, so calls can be chained. OperationalCommand's Execute takes the process-wide device
 * lock, then ExecuteCommand checks the state, records the before state, runs OnExecute and records
 * the after state. A failure is logged, reported to UpdateStateOnFailure and rethrown.
 * WaitForResult polls a condition on a pool thread until it holds several times in a row, with a
 * timeout and cancellation through CancelWaitForResult.
 */
using System;
using System.Threading;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.UpdateManager;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.WACCommands
{
    /// <summary>
    /// Base class for all ZalleVia WAC commands.
    /// </summary>
    public abstract class ZalleViaWacCommand<T>
    {

        public virtual T Execute()
        {
            // The double cast compiles for an unconstrained T. It succeeds because the subclasses
            // shown pass their own type as T.
            return (T)(object)this;
        }
    }

    /// <summary>
    /// Specific implementation for Commands which are 'operational'.
    /// These commands operate on the Device; both FW and software/hardware
    /// of the dongles
    /// </summary>
    public abstract class OperationalCommand<T> : ZalleViaWacCommand<T>
    {
        private Object stopRunningLock = new Object();
        private ManualResetEvent waitEvent = new ManualResetEvent(false);
        private bool _stopRunning;

        #region IZalleViaOperationalCommand Members

        protected abstract void OnExecute();

        #endregion

        #region IWACDeviceCommand Members

        protected abstract void CheckStateBeforeExecution();
        protected abstract void UpdateStateBeforeExecution();
        protected abstract void UpdateStateAfterExecution();
        protected abstract void UpdateStateOnFailure(Exception ex);

        #endregion

        public override T Execute()
        {
            // The lock is a static auto-reset event, so operational commands run one at a time
            // across threads. It is not reentrant: an operational command started inside another's
            // OnExecute on the same thread blocks.
            using (new DeviceManagerLock())
            {
                ExecuteCommand();
            }

            return (T)(object)this;
        }

        /// <summary>
        /// In FWUpgrade operational mode the state checks and state updates are skipped, but OnExecute
        /// still runs and failures still go through UpdateStateOnFailure.
        /// </summary>
        private void ExecuteCommand()
        {
            if (WacStateMachine.Instance.OperationalMode != OperationalModes.FWUpgrade)
            {
                // Outside the try, so a failed precondition throws without calling
                // UpdateStateOnFailure.
                CheckStateBeforeExecution();
            }

            try
            {
                if (WacStateMachine.Instance.OperationalMode != OperationalModes.FWUpgrade)
                {
                    UpdateStateBeforeExecution();
                }

                OnExecute();

                if (WacStateMachine.Instance.OperationalMode != OperationalModes.FWUpgrade)
                {
                    UpdateStateAfterExecution();
                }
            }
            catch (Exception ex)
            {
                LogHelpers.LogError(ex);

                UpdateStateOnFailure(ex);

                throw;
            }
        }

        public delegate Boolean Result();

        /// <summary>
        /// The worker needs verifyCount + 1 consecutive true results: with 2, true, true, true
        /// stops it, and any false resets the count. Each poll sleeps 500 ms while holding
        /// stopRunningLock.
        /// </summary>
        protected void WaitForResult(Result getResult, int timeout, int verifyCount)
        {
            waitEvent.Reset();
            _stopRunning = false;

            Exception workerException = null;

            ThreadPool.QueueUserWorkItem(
                o =>
                {
                    try
                    {
                        int okCount = 0;

                        // A loop ended by WacCache disposing also signals, and the caller then
                        // throws OperationCanceledException.
                        while (!WacCache.Instance.Disposing)
                        {
                            lock (stopRunningLock)
                            {
                                if (_stopRunning) break;

                                if (getResult())
                                {
                                    if (okCount < verifyCount)
                                    {
                                        okCount++;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    okCount = 0;
                                }

                                Thread.Sleep(500);
                            }
                        }
                        waitEvent.Set();
                        Console.WriteLine("After Set");
                    }
                    catch (Exception ex)
                    {
                        LogHelpers.LogError(ex);
                        
                        // Stored before signalling, so the waiting thread sees it and rethrows.
                        workerException = ex;

                        waitEvent.Set();
                    }
                });

            var signaled = waitEvent.WaitOne(timeout);

            // Cancellation takes precedence over a timeout or a worker failure.
            if (_stopRunning || WacCache.Instance.Disposing)
                throw new OperationCanceledException("Operation was cancelled");

            lock (stopRunningLock)
            {
                // Set after the wait, so a worker still polling after a timeout stops at its next
                // iteration.
                _stopRunning = true;
            }

            if (!signaled)
            {
				throw new TimeoutException("WaitForResult timed out");
            }

            if (workerException != null)
            {
                LogHelpers.LogVerbose("throw exception");
                throw workerException;
            }
        }

        /// <summary>
        /// Waits for the worker's current poll and sleep to finish, since they share the lock.
        /// WaitForResult then throws OperationCanceledException once the worker signals or the
        /// timeout passes.
        /// </summary>
        protected void CancelWaitForResult()
        {
            lock (stopRunningLock)
            {
                _stopRunning = true;
            }
        }
    }
}
