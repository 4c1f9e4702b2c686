using System;
using System.Threading;

namespace ZalleVia.WAC.BL.UpdateManager
{
    /// <summary>
    /// Serializes access to the device: only one holder at a time.
    /// </summary>
    public class DeviceManagerLock : IDisposable
    {
        /// <summary>
        /// Starts signalled, so the first holder enters at once; AutoResetEvent lets one waiter
        /// through per Set.
        /// </summary>
        private static AutoResetEvent _deviceManagerActive = new AutoResetEvent(true);

        public DeviceManagerLock()
        {
            // Not reentrant: taking a second lock on the same thread while one is held blocks
            // forever.
            _deviceManagerActive.WaitOne();
        }

        public void Dispose()
        {
            _deviceManagerActive.Set();
        }
    }
}
