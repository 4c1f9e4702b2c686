/*
 * Polls the device for status on a background thread every few seconds, writes what it reads into
 * WacCache.Instance.DeviceStatus, and raises static events for each change. Run starts one polling
 * thread unless the cache is disposing or a thread is still alive, and Stop ends it through a
 * volatile flag, optionally waiting for it. Each pass holds DeviceManagerLock and runs a
 * GetDeviceStatusCommand whose requested types depend on the state machine's state. For each type
 * the reply marks as checked, it queues a fire-and-forget update that stores the value and then
 * raises the matching event. Audio and video formats are fetched in a separate fire-and-forget
 * call, and only in the Connected state.
 */
using System;
using ZalleVia.WAC.Common;
using System.Threading;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.BL.UpdateManager;
using ZalleVia.WAC.BL.StateMachine;


namespace ZalleVia.WAC.BL.Observer
{
	public class WacObserver
	{
		/// <summary>
		/// Delay in milliseconds after each pass, taken after the lock is released, so each cycle
		/// lasts this long plus the time the status command takes.
		/// </summary>
		private static int _minTimeSpan = 3000;
		/// <summary>
		/// Volatile because Run, Stop and the loop read it from different threads; the loop
		/// compares it with itself to find out whether it is still the current poller.
		/// </summary>
		private static volatile Thread MonitorThread = null;
		private static volatile bool _stopRunning = false;

		public static void Run()
		{
			if (WacCache.Instance.Disposing)
				return;

			LogHelpers.LogVerbose("START POLLING REQUESTED");
			if (MonitorThread != null && MonitorThread.IsAlive)
				return;

			// Cleared before the thread starts, so a Stop issued before it runs still ends it; a
			// thread that is no longer the current one ends too, so a Run after Stop(false) never
			// leaves two polling threads.
			_stopRunning = false;
			MonitorThread = new Thread(() =>
			{
                LogHelpers.LogVerbose("POLLING STARTED");
				while (!_stopRunning && MonitorThread == Thread.CurrentThread)
				{
					// A firmware upgrade ends the thread directly with return, so "POLLING STOPPED" is not
					// logged on this path.
					if (WacStateMachine.Instance.OperationalMode == OperationalModes.FWUpgrade)
						return;

					// The sleep at the end of the loop runs outside this lock, so other users of
					// the device manager can get in between polls.
					using (DeviceManagerLock l = new DeviceManagerLock())
					{
						try
						{
							// Checked again after the lock is taken, because Stop may have been
							// called while waiting; break still reaches the "POLLING STOPPED" log.
							if (_stopRunning || WacCache.Instance.Disposing)
								break;

							GetDeviceStatusCommand statusCommand = GetCurrentDeviceStatus();

							// Only types present in CheckedStatus are stored; the other cached
							// fields keep their old values.
							if (((StatusType)statusCommand.CheckedStatus & StatusType.BasebandOnOff) != 0)
								new Action(() => UpdateBasebandPowerStatus(statusCommand.BasebandOnOff)).Process(Policy.FireAndForget);

							if (((StatusType)statusCommand.CheckedStatus & StatusType.ConnectionStatus) != 0)
								new Action(() => UpdateVideoConnectionStatus(statusCommand.VideoConnected)).Process(Policy.FireAndForget);

							if (((StatusType)statusCommand.CheckedStatus & StatusType.VideoLinkQuality) != 0)
								new Action(() => UpdateVideoLinkQualityStatus(statusCommand.VideoLinkQuality)).Process(Policy.FireAndForget);

							if (((StatusType)statusCommand.CheckedStatus & StatusType.SinkAssociated) != 0)
								new Action(() => UpdateAssociatedDevice(statusCommand.AssociatedDevice)).Process(Policy.FireAndForget);

							// Audio/video formats are read only while the state machine reports
							// Connected and no display switch is in progress; otherwise the cached
							// formats keep their last values.
							if (WacStateMachine.Instance.WACState == WACStates.Connected && GetDeviceStatusCommand.bDisplaySwitch == false)
								new Action(() => UpdateAudioVideoFormat()).Process(Policy.FireAndForget);

						}
						catch (Exception e)
						{
							// A failed pass is only logged; the loop sleeps and polls again.
							LogHelpers.LogError(e);
						}
					}
					Thread.Sleep(_minTimeSpan);
				}
                LogHelpers.LogVerbose("POLLING STOPPED");
			});

			MonitorThread.Start();
		}

		/// <summary>
		/// Raised with the link quality after it has been written to the cache.
		/// </summary>
		public static event Action<int?> VideoStrenghChanged;
		private static void FireVideoStrenghChanged(int? VideoStrengh)
		{
			VideoStrenghChanged.Fire(VideoStrengh);
		}

		public static event Action<string> NewDeviceAssociated;
		private static void FireNewDeviceAssociated(string deviceID)
		{
			NewDeviceAssociated.Fire(deviceID);
		}

		public static event Action<OnOff?> BasebandPowerStateChanged;
		private static void FireBasebandPowerStateChanged(OnOff? onOff)
		{
			BasebandPowerStateChanged.Fire(onOff);
		}

		public static event Action<bool?> VideoConnectionStatusChanged;
		private static void FireVideoConnectionStatusChanged(bool? connected)
		{
			VideoConnectionStatusChanged.Fire(connected);
		}

		/// <summary>
		/// With sync false this returns at once, and the old thread ends at its next check. If no
		/// thread is alive, nothing happens and MonitorThread is left as it is.
		/// </summary>
		public static void Stop(bool sync)
		{
			LogHelpers.LogVerbose("STOP POLLING REQUESTED");
			if (MonitorThread != null && MonitorThread.IsAlive)
			{
				_stopRunning = true;
				if (sync)
					MonitorThread.Join();
                LogHelpers.LogVerbose("STOP POLLING EXPECTED");
				MonitorThread = null;
			}
		}

		/// <summary>
		/// For example, outside Connecting and Connected and with the baseband not WiHDOn, only
		/// BasebandOnOff and ConnectionStatus are requested.
		/// </summary>
		private static GetDeviceStatusCommand GetCurrentDeviceStatus()
		{
			WacStateMachine stateMachine = WacStateMachine.Instance;
			GetDeviceStatusCommand statusCommand = new GetDeviceStatusCommand();
			// Apply all status types
			statusCommand.StatusTypes = StatusType.BasebandOnOff |
											StatusType.ConnectionStatus |
											StatusType.SinkAssociated |
											StatusType.VideoLinkQuality;

			// Link quality is requested only in the Connecting or Connected states.
			if (stateMachine.WACState != WACStates.Connecting && stateMachine.WACState != WACStates.Connected )
			{
				// Remove VideoLinkQuality
				statusCommand.StatusTypes &= ~StatusType.VideoLinkQuality;
			}
			if (stateMachine.BasebandState != BasebandStates.WiHDOn)
			{
				// Remove AssociatedDevice StatusType
				statusCommand.StatusTypes &= ~StatusType.SinkAssociated;
			}

			statusCommand.Execute();
			// The caller reads CheckedStatus and the values from this same object after Execute.
			return statusCommand;
		}

		private static void UpdateBasebandPowerStatus(OnOff? basebandPowerState)
		{
			// The cache is written before the event, so handlers that read the cache see the new
			// value.
			WacCache.Instance.DeviceStatus.BaseBandPowerState = basebandPowerState;
			FireBasebandPowerStateChanged(basebandPowerState);
		}

		private static void UpdateVideoLinkQualityStatus(int? videoLinkQuality)
		{
			WacCache.Instance.DeviceStatus.VideoSignalStrength = videoLinkQuality;
			FireVideoStrenghChanged(videoLinkQuality);
		}

		private static void UpdateVideoConnectionStatus(bool? videoConnected)
		{
			WacCache.Instance.DeviceStatus.ConnectionStatus = videoConnected;
			FireVideoConnectionStatusChanged(videoConnected);
		}

		private static void UpdateAssociatedDevice(string associatedDevice)
		{
			WacCache.Instance.DeviceStatus.AssociatedDevice = associatedDevice;
			FireNewDeviceAssociated(associatedDevice);
		}

		private static void UpdateAudioVideoFormat()
		{
			Action updateAudioVideoFormatAction = () =>
			{
				GetAudioVideoFormatCommand command = new GetAudioVideoFormatCommand();
				// Both formats are taken from the object Execute returns, so they come from the
				// same reply.
				command = command.Execute();
				WacCache.Instance.DeviceStatus.AudioFormat = command.AudioFormat;
				WacCache.Instance.DeviceStatus.VideoFormat = command.VideoFormat;
			};

			// Queued again with FireAndForget, so the polling pass's action returns without
			// waiting for this reply.
			updateAudioVideoFormatAction.Process(Policy.FireAndForget);
		}
	}
}
