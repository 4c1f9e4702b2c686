/*
 * Keeps a shared device cache and state machine in step with a USB-attached adapter, through one
 * instance created once per process. Start subscribes handlers to state machine, USB port and
 * observer events, starts port monitoring, reads the host firmware version and runs the observer.
 * The observer handlers turn reports into state machine changes, and the state machine handlers
 * then fill or clear cache fields, sometimes by calling Update to query the firmware. Update takes
 * a flags value and runs one firmware command per flag set. Dispose removes the handlers before
 * stopping port monitoring and the firmware command layer.
 */
namespace ZalleVia.WAC.BL.Controller
{
    using ZalleVia.WAC.BL.Cache;
    using ZalleVia.WAC.BL.Model;
    using ZalleVia.WAC.BL.Observer;
    using ZalleVia.WAC.BL.StateMachine;
    using ZalleVia.WAC.BL.WACCommands;
    using ZalleVia.WAC.Common;
    using ZalleVia.WAC.RA.FWCommands;
    using ZalleVia.WAC.RA.UsbPort;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Defines the WacController type (singleton)
    /// </summary>
    public class WacController : IDisposable
    {
        /// <summary>
        /// Built in the static constructor, which runs once before the first access to Instance, so
        /// every caller shares this object and its event subscriptions.
        /// </summary>
        private static readonly WacController singleton;
        /// <summary>
        /// Version text equal to this value is stored in the cache as null rather than as a
        /// version.
        /// </summary>
        private static string powerOff_str;

        static WacController()
        {
            singleton = new WacController();
            powerOff_str = "Power_Off";
        }

        /// <summary>
        /// Initializes a new instance of the WacController class
        /// </summary>
        private WacController()
        {
        }

        // ------------------------------------------------------------------------------------------------------------
        #region Public Properties

        /// <summary>
        /// Gets the wac controller
        /// </summary>
        public static WacController Instance
        {
            get
            {
                return singleton;
            }
        }

        #endregion

        // ------------------------------------------------------------------------------------------------------------
        #region Public Methods

        /// <summary>
        /// Starts the controller
        /// </summary>
        public void Start()
        {
            // Handlers are attached before monitoring starts, so port events raised once
            // monitoring begins already reach them.
            this.Subscribe();
            ZalleviaUSBPortBase.Instance.StartMonitoringPort(true);
            // This call is not wrapped in Process like the handler calls, so an exception from the
            // version query leaves Start before the observer is run.
            this.Update(Parameters.HostAppFWVersion);
            WacObserver.Run();
        }

        #endregion

        // ------------------------------------------------------------------------------------------------------------
        #region Private Methods

        private void Subscribe()
        {
            WacStateMachine.Instance.DisconnectSubStateChanged += this.DisconnectSubStateChanged;
            WacStateMachine.Instance.WacStateChanged += this.WacStateChanged;
            ZalleviaUSBPortBase.Instance.UsbPortInserted += this.ZalleviaUSBPort_UsbPortInserted;
            ZalleviaUSBPortBase.Instance.UsbPortRemoved += this.ZalleviaUSBPort_UsbPortRemoved;
            WacObserver.BasebandPowerStateChanged += this.WacObserver_BasebandPowerStateChanged;
            WacObserver.NewDeviceAssociated += this.WacObserver_NewDeviceAssociated;
            WacObserver.VideoConnectionStatusChanged += this.WacObserver_VideoConnectionStatusChanged;
            WacObserver.VideoStrenghChanged += this.WacObserver_VideoStrenghChanged;
        }

        /// <summary>
        /// Removes exactly the delegates added in Subscribe; Dispose calls it first so no handler
        /// runs during teardown.
        /// </summary>
        private void Unsubscribe()
        {
            WacStateMachine.Instance.DisconnectSubStateChanged -= this.DisconnectSubStateChanged;
            WacStateMachine.Instance.WacStateChanged -= this.WacStateChanged;
            ZalleviaUSBPortBase.Instance.UsbPortInserted -= this.ZalleviaUSBPort_UsbPortInserted;
            ZalleviaUSBPortBase.Instance.UsbPortRemoved -= this.ZalleviaUSBPort_UsbPortRemoved;
            WacObserver.BasebandPowerStateChanged -= this.WacObserver_BasebandPowerStateChanged;
            WacObserver.NewDeviceAssociated -= this.WacObserver_NewDeviceAssociated;
            WacObserver.VideoConnectionStatusChanged -= this.WacObserver_VideoConnectionStatusChanged;
            WacObserver.VideoStrenghChanged -= this.WacObserver_VideoStrenghChanged;
        }

        private void ZalleviaUSBPort_UsbPortRemoved()
        {
            // The removed flag is raised before any state is cleared, and the insert handler
            // lowers it again.
            WacCache.Instance.UsbHasBeenRemoved = true;
            // The state machine is cleared before the observer is stopped and again after, so
            // state raised while stopping is also discarded. During a firmware upgrade the observer
            // is left alone and only the first clear runs.
            WacStateMachine.Instance.Clear();
            if (WacStateMachine.Instance.OperationalMode != OperationalModes.FWUpgrade)
            {
                WacObserver.Stop(false);
                WacStateMachine.Instance.Clear();
            }
        }

        private void ZalleviaUSBPort_UsbPortInserted()
        {
            // Blocks the event thread for one second before lowering the removed flag and
            // restarting the observer.
            Thread.Sleep(1000);
            WacCache.Instance.UsbHasBeenRemoved = false;
            // Mirrors the removal handler: during a firmware upgrade the observer was never
            // stopped, so it is not restarted.
            if (WacStateMachine.Instance.OperationalMode != OperationalModes.FWUpgrade)
            {
                WacObserver.Run();
            }
        }

        private void WacStateChanged(WACStates? wacState, WACStates? oldWacState)
        {
            // A null state is treated like Disconnected. States not listed here leave
            // ConnectionStatus unchanged.
            if (!wacState.HasValue || wacState == WACStates.Disconnected)
            {
                WacCache.Instance.DeviceStatus.ConnectionStatus = false;
            }
            else if (wacState == WACStates.Connected)
            {
                WacCache.Instance.DeviceStatus.ConnectionStatus = true;
            }
            else if (wacState == WACStates.Connecting || wacState == WACStates.Disconnected)
            {
                WacCache.Instance.DeviceStatus.ConnectionStatus = false;
            }

            // Leaving Connected drops the signal strength; the video strength handler only stores
            // a value again once the state is Connected.
            if (oldWacState == WACStates.Connected)
            {
                WacCache.Instance.DeviceStatus.VideoSignalStrength = null;
            }

            if (wacState.HasValue && wacState == WACStates.Connected)
            {
                // The device name and the audio and video formats are queried only on entering
                // Connected; each query is passed to Process with a lambda that writes default
                // localized labels instead.
                Action updateDeviceName = () => this.Update(Parameters.ConnectedDeviceName);
                updateDeviceName.Process(Policy.Handle, () =>
                {
                    WacCache.Instance.DeviceStatus.ConnectedDeviceName = WacLabelId.LabelDefaultTxDeviceName.ToLocalizedString();
                });

                Action updateAudioVideoFormat = () => this.Update(Parameters.AudioVideoFormat);
                updateAudioVideoFormat.Process(Policy.Handle, () =>
                {
                    WacCache.Instance.DeviceStatus.AudioFormat = WacLabelId.RxNoAudio.ToLocalizedString();
                    WacCache.Instance.DeviceStatus.VideoFormat = WacLabelId.RxNoVideo.ToLocalizedString();
                });
            }
            else
            {
                // Parameters combines as flags, so one call clears both the device name and the
                // formats for any state other than Connected.
                WacCache.Instance.Clear(Parameters.ConnectedDeviceName | Parameters.AudioVideoFormat);
            }
        }

        private void DisconnectSubStateChanged(BasebandStates? disconnectState, BasebandStates? oldState)
        {
            // Any state other than WiHDOn, null included, drops the associated device.
            if (disconnectState != BasebandStates.WiHDOn)
            {
                WacCache.Instance.DeviceStatus.AssociatedDevice = null;
            }

            if (disconnectState == BasebandStates.WiHDOn)
            {
                // The baseband version is fetched only while the cache has none, so repeated On
                // events do not re-query the firmware.
                if (string.IsNullOrEmpty(WacCache.Instance.VersionInfo.BasebandFWVersion))
                {
                    Action getBasebandFW = () => this.Update(Parameters.BasebandFWVersion);
                    // The lambda given to Process stores null, which keeps the IsNullOrEmpty check
                    // true so a later WiHDOn event queries the version again.
                    getBasebandFW.Process(Policy.Handle, () => WacCache.Instance.VersionInfo.BasebandFWVersion = null);
                }
            }
        }

        private void WacObserver_VideoStrenghChanged(int? videoStrength)
        {
            // For example, 0 is stored as null, 40 while Connecting is stored as null, and 40
            // while Connected is stored as 40.
            if (videoStrength == 0 || WacStateMachine.Instance.WACState != WACStates.Connected)
            {
                // Reset bad data, keep waiting for good data
                videoStrength = null;
            }

            WacCache.Instance.DeviceStatus.VideoSignalStrength = videoStrength;
        }

        private void WacObserver_VideoConnectionStatusChanged(bool? connected)
        {
            // Link reports are ignored while a disconnect is under way; otherwise null and false
            // both map to Disconnected.
            if (WacStateMachine.Instance.WACState != WACStates.Disconnecting)
            {
                if (connected == true)
                {
                    WacStateMachine.Instance.WACState = WACStates.Connected;
                }
                else
                {
                    WacStateMachine.Instance.WACState = WACStates.Disconnected;
                }
            }
        }

        private void WacObserver_NewDeviceAssociated(string macAddress)
        {
            // An empty address, or any baseband state other than WiHDOn, counts as not associated.
            if (string.IsNullOrEmpty(macAddress) || WacStateMachine.Instance.BasebandState != BasebandStates.WiHDOn)
            {
                WacStateMachine.Instance.WiHDOnSubState = WiHDOnSubStates.NotAssociated;

                macAddress = null;
            }
            else
            {
                WacStateMachine.Instance.WiHDOnSubState = WiHDOnSubStates.Associated;
            }

            // The cache receives null whenever the not-associated branch was taken.
            WacCache.Instance.DeviceStatus.AssociatedDevice = macAddress;

            // The sink the adapter is associated with is marked in the sink list.
            foreach (SinkDeviceModel sink in WacCache.Instance.SinkList)
            {
                // With an associated device "A" and sinks whose WVAN is "A" and "B", the flags
                // become true and false; when the association is null, only a sink whose WVAN is
                // also null is marked.
                sink.IsAssociated = sink.WVAN == WacCache.Instance.DeviceStatus.AssociatedDevice;
            }
        }

        /// <summary>
        /// A null report matches neither branch and leaves the baseband state unchanged.
        /// </summary>
        private void WacObserver_BasebandPowerStateChanged(OnOff? basebandOnOff)
        {
            if (basebandOnOff == OnOff.On)
            {
                WacStateMachine.Instance.BasebandState = BasebandStates.WiHDOn;
            }
            else if (basebandOnOff == OnOff.Off)
            {
                WacStateMachine.Instance.BasebandState = BasebandStates.WiHDOff;
            }
        }

        private void UpdateDeviceName()
        {
            // Called from Update; the command result is written straight to the cache with no
            // sentinel check.
            WacCache.Instance.DeviceStatus.ConnectedDeviceName = new GetConnectedDeviceName().Execute().ConnectedDevice;
        }

        private void UpdateAudioVideoFormat()
        {
            // A single command supplies both formats, so audio and video are always written
            // together.
            var getAudioVideoFormat = new GetAudioVideoFormatCommand().Execute();
            WacCache.Instance.DeviceStatus.AudioFormat = getAudioVideoFormat.AudioFormat;
            WacCache.Instance.DeviceStatus.VideoFormat = getAudioVideoFormat.VideoFormat;
        }

        /// <summary>
        /// Runs the scan between two dispatched actions: first the selection, association and list
        /// are cleared, then each scanned sink is added.
        /// </summary>
        private void UpdateSinkList()
        {
            Action clearSinkList = () =>
            {
                WacCache.Instance.SelectedAssociation = null;
                WacCache.Instance.DeviceStatus.AssociatedDevice = null;
                WacCache.Instance.SinkList.Clear();
            };

            // If the scan command throws, the populate step is never reached and the list stays
            // empty after the clear.
            clearSinkList.Dispatch(false);

            // The scan runs on the calling thread, between the two dispatched actions.
            List<SinkDeviceModel> sinkListFromWac = new ScanSinkListCommand().Execute().SinkList;

            Action populateSinkList = () =>
            {
                sinkListFromWac.ForEach((sink) =>
                {
                    WacCache.Instance.SinkList.Add(sink);
                });
            };

            populateSinkList.Dispatch(false);
        }

        /// <summary>
        /// Updates the WAC local cache
        /// </summary>
        /// <param name="parameters">The parameters to update</param>
        public void Update(Parameters parameters)
        {
            // Version Info
            if ((parameters & Parameters.HostAppFWVersion) == Parameters.HostAppFWVersion)
            {
                // Each block below tests its own flag with a bitwise AND, so a combined value runs
                // the matching blocks in a fixed order: host version, baseband version, device
                // name, formats, sink list.
                string hostAppFWVersion =
                    new GetAmtelVersionCommand().Execute().FWVersion;

                if (hostAppFWVersion.Equals(powerOff_str))
                {
                    WacCache.Instance.VersionInfo.HostAppFWVersion = null;
                }
                else
                {
                    WacCache.Instance.VersionInfo.HostAppFWVersion = hostAppFWVersion;
                }
                // Host mode is derived from the value just stored, so it is computed from null
                // when the adapter reported the power-off text.
                WacCache.Instance.VersionInfo.HostMode =
                    GetAmtelVersionCommand.GetHostMode(
                        WacCache.Instance.VersionInfo.HostAppFWVersion);
            }

            if ((parameters & Parameters.BasebandFWVersion) == Parameters.BasebandFWVersion)
            {
                string basebandFWVersion =
                    new GetBasebandVersionCommand().Execute().FWVersion;

                // The comparison is made on the constant, so a null version does not match and is
                // stored as null through the else branch.
                if (powerOff_str.Equals(basebandFWVersion))
                {
                    WacCache.Instance.VersionInfo.BasebandFWVersion = null;
                }
                else
                {
                    WacCache.Instance.VersionInfo.BasebandFWVersion = basebandFWVersion;
                }
            }

            if ((parameters & Parameters.ConnectedDeviceName) == Parameters.ConnectedDeviceName)
            {
                this.UpdateDeviceName();
            }

            if ((parameters & Parameters.AudioVideoFormat) == Parameters.AudioVideoFormat)
            {
                this.UpdateAudioVideoFormat();
            }

            // UpdateSinkList is reached only through this flag; Start and the handlers do not pass
            // it.
            if ((parameters & Parameters.SinkList) == Parameters.SinkList)
            {
                this.UpdateSinkList();
            }
        }

        #endregion

        // ------------------------------------------------------------------------------------------------------------
        #region IDisposable

        public void Dispose()
        {
            LogHelpers.LogVerbose("disposing of controller");

            // Handlers are removed before port monitoring stops, so port events raised while
            // monitoring shuts down do not reach them.
            this.Unsubscribe();

            // The two Disposing flags are set before monitoring and the firmware command layer are
            // stopped.
            WacCache.Instance.Disposing = true;
            DelegateExtensions.Disposing = true;
            ZalleviaUSBPortBase.Instance.StartMonitoringPort(false);
            ZalleviaFWCommand.Dispose();
        }

        #endregion
    }
}
