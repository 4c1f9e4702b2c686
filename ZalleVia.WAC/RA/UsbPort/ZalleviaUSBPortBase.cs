/*
 * Manages one serial link to a USB device: finding its COM name, opening it with a power-cycle
 * recovery, exchanging carriage-return-terminated commands, and tracking plug and unplug events.
 * WMI watchers call USBAdded and USBRemoved, which filter through IsZalleviaPort, update
 * IsUsbPortInserted and raise UsbPortInserted or UsbPortRemoved. OpenPort must succeed before the
 * send methods are used, and it calls SearchForPort when no port name is stored. A static lock
 * orders event handling against the removed-state check in OpenPort. Dispose detaches and stops
 * the watchers, closes the port and makes later opens fail.
 */
using System;
using System.Management;
using ZalleVia.WAC.Common;
using Unity;
using System.Configuration;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;

namespace ZalleVia.WAC.RA.UsbPort
{
    internal class ZalleviaUSBPortBase : IDisposable
    {
        /// <summary>
        /// Resolved once in the static constructor and shared by every caller of Instance;
        /// USBRemoved disposes the port this object holds.
        /// </summary>
        private static readonly ZalleviaUSBPortBase singleton;
        private SerialPort _usbPort;
        private Action usbPortInserted;
        private Action usbPortRemoved;
        /// <summary>
        /// Native lookup that returns a pointer to an ANSI port name; only
        /// GetSerialPortDetailsUsingCustomInterface reads it.
        /// </summary>
        [DllImport("SearchForPort.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPort();
        /// <summary>
        /// Created by RegisterUSBHandlers; StartMonitoringPort and Dispose treat a null insert
        /// watcher as handlers never having been registered.
        /// </summary>
        public ManagementEventWatcher mManagementEventWatcherInsert = null;
        public ManagementEventWatcher mManagementEventWatcherUnplug = null;
        /// <summary>
        /// Set by Dispose; once it is true, OpenPort refuses to open.
        /// </summary>
        private bool _disposing = false;
        /// <summary>
        /// Static, so all instances share it: it orders insert and remove handling against the
        /// removed-state check at the start of OpenPort.
        /// </summary>
        private static object USBAddedRemovedLock;
        /// <summary>
        /// COM name used to open the port, for example "COM4"; null or empty means SearchForPort
        /// has to run first.
        /// </summary>
        protected string portDeviceId;

        static ZalleviaUSBPortBase()
        {
            // The container decides the concrete type, and this runs when the class is first used,
            // before Instance can be read.
            singleton = WACContainer.Instance.Resolve<ZalleviaUSBPortBase>();
            USBAddedRemovedLock = new object();
        }

        protected ZalleviaUSBPortBase()
        {
        }

        /// <summary>
        /// Always returns the object built by the static constructor; it is never rebuilt.
        /// </summary>
        public static ZalleviaUSBPortBase Instance
        {
            get
            {
                return singleton;
            }
        }

        /// <summary>
        /// Occurs when [usb port inserted].
        /// </summary>
        public event Action UsbPortInserted
        {
            add
            {
                // Adds and removes on this object are serialised by locking on the instance.
                lock (this)
                {
                    this.usbPortInserted += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.usbPortInserted -= value;
                }
            }
        }

        /// <summary>
        /// Occurs when [usb port removed].
        /// </summary>
        public event Action UsbPortRemoved
        {
            add
            {
                lock (this)
                {
                    this.usbPortRemoved += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.usbPortRemoved -= value;
                }
            }
        }

        /// <summary>
        /// Three states: null while not monitoring, true when the device is known to be present,
        /// and false after a removal has been seen.
        /// </summary>
        private bool? isUsbPortInserted;

        /// <summary>
        /// Gets a value indicating whether [is usb port inserted].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is usb port inserted]; otherwise, <c>false</c>.
        /// </value>
        public bool? IsUsbPortInserted
        {
            get
            {
                return isUsbPortInserted;
            }
            protected set
            {
                isUsbPortInserted = value;
            }
        }

        /// <summary>
        /// Monitors the zallevia port.
        /// </summary>
        public virtual void StartMonitoringPort(bool monitor)
        {
            if (monitor)
            {
                // The watchers are built once and reused across later stop and start calls.
                if (mManagementEventWatcherInsert == null)
                    RegisterUSBHandlers();

                // Seeds the present state from a device lookup, because the watchers only report
                // later changes.
                IsUsbPortInserted = DevconHelpers.FindPort();
                mManagementEventWatcherInsert.Start();
                mManagementEventWatcherUnplug.Start();
            }
            else
            {
                // Monitoring was never started, so there is nothing to stop and the state is left
                // unchanged.
                if (mManagementEventWatcherInsert == null)
                    return;

                mManagementEventWatcherInsert.Stop();
                mManagementEventWatcherUnplug.Stop();
                // Returns to the unknown state, so OpenPort and SendCommandAndGetResponse no
                // longer refuse because of an old removal.
                IsUsbPortInserted = null;
            }
        }

        /// <summary>
        /// Registers the USB handlers.
        /// Register for USB events.
        /// </summary>
        public void RegisterUSBHandlers()
        {
            // Both watchers share this scope, with privileges enabled before either of them
            // starts.
            ManagementScope managementScope = new ManagementScope("root\\CIMV2");
            managementScope.Options.EnablePrivileges = true;
            WqlEventQuery query = new WqlEventQuery();
            query.EventClassName = "__InstanceDeletionEvent";
            // WMI polls for matching instance changes at most one second apart, so an event can
            // arrive up to about a second after the change.
            query.WithinInterval = new TimeSpan(0, 0, 1);
            // This matches any USB controller-to-device link; the filtering to this device happens
            // in IsZalleviaPort.
            query.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
            mManagementEventWatcherUnplug = new ManagementEventWatcher(managementScope, query);
            mManagementEventWatcherUnplug.EventArrived += new EventArrivedEventHandler(USBRemoved);
            query = new WqlEventQuery();
            query.EventClassName = "__InstanceCreationEvent";
            query.WithinInterval = new TimeSpan(0, 0, 1);
            query.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
            mManagementEventWatcherInsert = new ManagementEventWatcher(managementScope, query);
            mManagementEventWatcherInsert.EventArrived += new EventArrivedEventHandler(USBAdded);
        }

        /// <summary>
        /// Fired when USB is inserted.  Sets value in IsUsbPortInserted and raises UsbPortInserted.
        /// </summary>
        protected void USBAdded(object sender, EventArrivedEventArgs ee)
        {
            // The lock is held across the filter, the state change and the subscriber calls, so
            // subscribers run inside it and a removal cannot interleave.
            lock (USBAddedRemovedLock)
            {
                // In the base class, only events whose dependent device ID has the expected prefix
                // pass; overrides can accept other events.
                if (IsZalleviaPort(ee))
                {
                    LogHelpers.LogInformation("Zallevia USB Port Added");
                    IsUsbPortInserted = true;
                    FireUsbPortInserted();
                }
            }
        }

        private void FireUsbPortInserted()
        {
            // Does nothing when no handler has subscribed.
            if (usbPortInserted != null) usbPortInserted();
        }

        /// <summary>
        /// Fired when USB is removed.  Updates IsUsbPortInserted and also disposes of port.
        /// </summary>
        protected void USBRemoved(object sender, EventArrivedEventArgs ee)
        {
            lock (USBAddedRemovedLock)
            {
                if (IsZalleviaPort(ee))
                {
                    LogHelpers.LogInformation("Zallevia USB Port Removed");
                    IsUsbPortInserted = false;
                    // Disposes the port held by the shared Instance, which is this object when it
                    // is the resolved singleton, so a later OpenPort has to build a new
                    // SerialPort.
                    Instance.DisposeOfPort();
                    // Subscribers are told only after the port is already gone.
                    FireUsbPortRemoved();
                }
            }
        }

        private void FireUsbPortRemoved()
        {
            if (usbPortRemoved != null) usbPortRemoved();
        }

        protected virtual bool IsZalleviaPort(EventArrivedEventArgs ee)
        {
            try
            {
                // TargetInstance is the Win32_USBControllerDevice link; its Dependent property is
                // the device's reference path, which contains its DeviceID.
                ManagementBaseObject mbo = (ManagementBaseObject)ee.NewEvent["TargetInstance"];
                string pProperties = mbo["Dependent"].ToString();
                // In this verbatim string the doubled quote stands for one quote and both
                // backslashes are literal, matching how the path escapes a backslash in a key
                // value.
                if (pProperties.Contains(@"DeviceID=""USB\\VID_1A4A"))
                    return true;
                return false;
            }
            catch
            {
                // Any failure while reading the event, including null event args, counts as not
                // the device.
                return false;
            }
        }

        /// <summary>
        /// Opens port so we can begin sending commands to the device.
        /// </summary>
        public void OpenPort()
        {
            if (_disposing)
                throw new ApplicationException("Cannot open...Closing down application");

            lock (USBAddedRemovedLock)
            {
                // Only a known removal blocks the open; the null state, which means not
                // monitoring, lets it proceed.
                if( IsUsbPortInserted != null && !IsUsbPortInserted.Value)
                {
                    // Drops any leftover handle before refusing, so a later open starts without
                    // it.
                    DisposeOfPort();
                    throw new ApplicationException("Cannot open... port has been removed");
                }
            }
            try
            {
                // An open port is reused as it is; a closed leftover is disposed and replaced.
                if (_usbPort != null)
                {
                    if (_usbPort.IsOpen)
                        return;
                    DisposeOfPort();
                }

                // A stored name is reused across opens, and a search runs only when none is held.
                if (string.IsNullOrEmpty(portDeviceId))
                    SearchForPort();

                if (string.IsNullOrEmpty(portDeviceId))
                {
                    //the port was not found.  let's disable and reenable the port, then try again.
                    DisableEnablePort();
                    SearchForPort();
                }

                // This throw, like any failure below it, is caught by the outer handler and
                // rethrown wrapped as "Open port failed".
                if (string.IsNullOrEmpty(portDeviceId))
                    throw new ApplicationException("Could not open Port. Port is not found");

                // Fixed link settings: 115200 baud, no parity, 8 data bits and two stop bits.
                _usbPort = new SerialPort(portDeviceId, 115200, Parity.None, 8, StopBits.Two);
                try
                {
                    LogHelpers.LogInformation("Attempting to Open Zallevia Port...");
                    _usbPort.Open();  
                }
                catch(Exception e)
                {
                    LogHelpers.LogWarning("Could not Open Zallevia Port; attempting to recover. \n    -->Details: " + e.Message);
                    // There is one recovery attempt: power-cycle the device and try again. A
                    // second failure falls to the outer catch.
                    DisableEnablePort();
                    _usbPort.Open();
                }
                LogHelpers.LogInformation("Zallevia Port opened");
                
            }
            catch (Exception e)
            {
                LogHelpers.LogError("Zallevia Port failed to open");
                LogHelpers.LogError(e);
                throw new ApplicationException("Open port failed", e);
            }
        }

        /// <summary>
        /// Releases the serial handle while tolerating errors, and always clears the field so
        /// OpenPort sees that there is no port.
        /// </summary>
        private void DisposeOfPort()
        {
            try
            {
                if (_usbPort != null)
                {
                    _usbPort.Dispose();
                }
            }
            catch
            {
                LogHelpers.LogError("Could not dispose of port");
            }
            finally
            {
                _usbPort = null;
            }
        }

        private void DisableEnablePort()
        {
            LogHelpers.LogInformation("Disabling and Renabling Zallevia Port");
            // Each step waits two seconds, so one cycle blocks the calling thread for at least six
            // seconds, and a single OpenPort can run two cycles.
            Thread.Sleep(2000);

            DevconHelpers.DisablePort();
            Thread.Sleep(2000);

            // If enabling fails, the cycle stops with an exception, which OpenPort wraps.
            if (!DevconHelpers.EnablePort())
                throw new ApplicationException("Could not open Port. Port is not enabled");
            
            Thread.Sleep(2000);

            
        }

        /// <summary>
        /// Closes the port.
        /// </summary>
        /// <param name="NoTimeToClose">if set to <c>true</c> [no time to close].</param>
        public void ClosePort(bool NoTimeToClose)
        {
            // Fast path with no logging and no Close call: it disposes directly and ignores any
            // error, including the one a null port raises.
            if (NoTimeToClose)
            {
                try
                {
                    _usbPort.Dispose();
                }
                catch
                {
                }
                _usbPort = null;
            }
            else
                ClosePort();
        }

        /// <summary>
        /// Closes the port and disposes.
        /// </summary>
        public void ClosePort()
        {
            // Only an open port is closed and disposed; the field is always cleared in finally,
            // and errors are logged rather than thrown.
            try
            {
                
                LogHelpers.LogInformation("Attempting to close zallevia port...");
                if (_usbPort != null && _usbPort.IsOpen)
                {
                    _usbPort.Close();
                    _usbPort.Dispose();
                }

                LogHelpers.LogInformation("zallevia port closed");
            }
            catch (Exception e)
            {
                LogHelpers.LogError("Could not close zallevia port");
                LogHelpers.LogError(e);
            }
            finally
            {
                _usbPort = null;
            }
        }

        /// <summary>
        /// Sends the command.
        /// </summary>
        /// <param name="command">The command.</param>
        private void SendCommand(string command)
        {
            LogHelpers.LogInformation("Sending..." + command);
            // Each command ends with a carriage return, and _usbPort must already have been opened
            // by OpenPort.
            _usbPort.Write(command + "\r");
        }

        /// <summary>
        /// Sends the command and close.
        /// </summary>
        /// <param name="command">The command.</param>
        public void SendCommandAndClose(string command)
        {
            // ReadExisting empties the receive buffer before the send, and the port is then closed
            // without waiting for any reply.
            string existingData = _usbPort.ReadExisting();
            SendCommand(command);
            ClosePort();
        }

        /// <summary>
        /// Sends a command and reads until endTag has been seen numberEndTags times, returning the
        /// text with the tags removed; for example, endTag "&gt;" with a count of 2 and incoming
        /// "OK&gt;DONE&gt;" gives "OKDONE". A count of zero or less returns an empty string without
        /// reading.
        /// </summary>
        public string SendCommandAndGetResponse(string command, int waitTimeForResponse, string endTag, int numberEndTags)
        {
            try
            {
                // Only a known removal stops the call; the null state, which means not monitoring,
                // still proceeds.
                if (IsUsbPortInserted == false)
                    throw new ApplicationException("Port is not connected");

                // Drains leftover input so that the reads below start with this command's
                // response.
                string existingData = _usbPort.ReadExisting();

                // The timeout is in milliseconds and applies to each ReadTo, so the total wait can
                // reach waitTimeForResponse times numberEndTags.
                _usbPort.ReadTimeout = waitTimeForResponse;
                SendCommand(command);
                string result = string.Empty;
                try
                {
                    for (int i = 0; i < numberEndTags; i++)
                        result = result + _usbPort.ReadTo(endTag);

                    LogHelpers.LogInformation("Response..." + result);
                }
                catch (TimeoutException)
                {
                    string msg = "Receiving response From: " + command + " Timed Out";
                    LogHelpers.LogError(msg);
                    // The outer handler catches this as well, so callers see the send-failure
                    // message with this timeout as its inner exception.
                    throw new ApplicationException(msg);

                }

                // Discards anything that arrived after the last end tag before returning.
                existingData = _usbPort.ReadExisting();

                return result;
            }
            catch(Exception e)
            {
                string msg = "Sending command: " + command + " Failed";
                LogHelpers.LogError(msg);
                throw new ApplicationException(msg, e);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Searches for the port using the configured discovery method
        /// </summary>
        /// <returns>True if the port was found</returns>
        public virtual bool SearchForPort()
        {
            // Cleared first, so a failed search leaves no old name behind and OpenPort moves on to
            // recovery.
            portDeviceId = string.Empty;
            try
            {
                string method = ConfigurationManager.AppSettings["PortDiscoveryMethod"];
                // Only "wmi" uses WMI; every other value, including a missing setting, uses the
                // devcon lookup.
                switch (method)
                {
                    case "customInterface":
                        return GetSerialPortDetailsUsingDevcon(ref portDeviceId);
                    case "wmi":
                        return GetSerialPortDetailsUsingWMI(ref portDeviceId);
                    case "devcon":
                        return GetSerialPortDetailsUsingDevcon(ref portDeviceId); 
                    default:
                        return GetSerialPortDetailsUsingDevcon(ref portDeviceId); 
                }
            }
            catch (Exception e)
            {
                // Lookup errors are logged and reported as not found.
                LogHelpers.LogError(e);
                return false;
            }
        }

        public static bool GetSerialPortDetailsUsingWMI(ref string portDeviceId)
        {
            // Walks the Win32_SerialPort instances and returns the first whose Description
            // contains either expected text; DeviceID there is the COM name.
            ManagementClass management = new ManagementClass("Win32_SerialPort");
            ManagementObjectCollection managementInstances = management.GetInstances();

            foreach (ManagementObject managementInstance in managementInstances)
            {
                int propertiesCount = managementInstance.Properties.Count;
                PropertyDataCollection propertyDataCollections = managementInstance.Properties;

                PropertyData propertyData = managementInstance.Properties["Description"];
                PropertyData propertyDeviceId = managementInstance.Properties["DeviceID"];

                string description = (string)propertyData.Value;

                if (description.IndexOf("SIMG SB92xx Host Serial") != -1 || description.IndexOf("SB92xx Hostserial") != -1)
                {
                    portDeviceId = (string)propertyDeviceId.Value;
                    return true;
                }
            }
            return false;
        }

        private static bool GetSerialPortDetailsUsingDevcon(ref string portDeviceId)
        {
            string deviceId;
            DevconHelpers.FindPort(out deviceId);
            // Only names starting with COM are accepted; on a miss, the caller's value is left
            // unchanged.
            if (!string.IsNullOrEmpty(deviceId) && deviceId.StartsWith("COM"))
            {
                portDeviceId = deviceId;
                return true;
            }
            else
                return false;
        }

        private static bool GetSerialPortDetailsUsingCustomInterface(ref string portDeviceId)
        {
            try
            {
                portDeviceId = string.Empty;
                // The native call returns an ANSI string pointer; a null pointer gives null, and
                // the exception that follows ends in the logged false path.
                string strDevice = Marshal.PtrToStringAnsi(GetPort());
                if (strDevice.StartsWith("COM"))
                {
                    portDeviceId = strDevice;
                    return true;
                }
            }
            catch(Exception e)
            {
                LogHelpers.LogError(e);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Set first, so any OpenPort call from here on is refused.
                _disposing = true;
                // The handlers are detached before the port closes, so watcher events no longer
                // reach this object during shutdown.
                if (mManagementEventWatcherUnplug != null)
                    mManagementEventWatcherUnplug.EventArrived -= USBRemoved;
                if (mManagementEventWatcherInsert != null)
                    mManagementEventWatcherInsert.EventArrived -= USBAdded;
                ClosePort();
            }
            catch (Exception e)
            {
                LogHelpers.LogError("Could not close port");
                LogHelpers.LogError(e);
            }

            // Each watcher is stopped and disposed in its own try block, so a failure with one
            // still lets the other be released.
            try
            {
                if (mManagementEventWatcherInsert != null)
                {
                    mManagementEventWatcherInsert.Stop();
                    mManagementEventWatcherInsert.Dispose();
                }

            }
            catch (Exception e)
            {
                LogHelpers.LogError(e);
            }

            try
            {
                if (mManagementEventWatcherUnplug != null)
                {
                    mManagementEventWatcherUnplug.Stop();
                    mManagementEventWatcherUnplug.Dispose();
                }
            }
            catch (Exception e)
            {
                LogHelpers.LogError(e);
            }
        }
    }
}
