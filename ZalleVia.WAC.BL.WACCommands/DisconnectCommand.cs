/*
 * Runs a firmware command that makes the USB device drop off, then blocks until the port reports
 * an insertion or MaxWaitForReconnect milliseconds pass. The constructor subscribes to the
 * singleton port's insertion event. Until Dispose unsubscribes and closes the wait handle, that
 * event keeps a reference to the instance.
 */
using System;
using System.Threading;
using ZalleVia.WAC.RA.FWCommands;
using ZalleVia.WAC.RA.UsbPort;

namespace ZalleVia.WAC.BL.WACCommands
{
    public abstract class DisconnectCommand<T>
        : OperationalCommand<T>
        , IDisposable
    {
        protected virtual int MaxWaitForReconnect
        {
            get { return 20000; }
        }

        private Action HandleUsbInserted;

        public DisconnectCommand()
        {
            HandleUsbInserted = () => usbInsertedEvent.Set();
            ZalleviaUSBPortBase.Instance.UsbPortInserted += HandleUsbInserted;
        }

        private ManualResetEvent usbInsertedEvent = new ManualResetEvent(false);

        public void Execute(ZalleviaFWCommand command)
        {
            // Cleared before the command runs, so an insertion seen earlier cannot satisfy this
            // wait.
            usbInsertedEvent.Reset();

            command.Execute();

            WaitForConnection();
        }

        public void WaitForConnection()
        {
            // With the default 20000, no insertion within 20 seconds throws.
            if (!usbInsertedEvent.WaitOne(MaxWaitForReconnect))
            {
                throw new ApplicationException("Port was not inserted after disconnect with timeout period");
            }
        }

        public void Dispose()
        {
            ZalleviaUSBPortBase.Instance.UsbPortInserted -= HandleUsbInserted;
            usbInsertedEvent.Close();
        }
    }
}
