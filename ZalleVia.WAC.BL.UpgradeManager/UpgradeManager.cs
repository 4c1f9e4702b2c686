/*
 * Runs firmware upgrades through a shared Instance. UpgradeFW marks the wait handle busy, puts the
 * state machine into FWUpgrade, clears cached versions, stops the observer, then upgrades the host
 * app and/or baseband. Helper byte counts are forwarded as bytes and percentages. On an exception
 * it attempts recovery, then rethrows. FinalizeUpgrade always refreshes versions, restarts the
 * observer and returns to UserMode before the handle is set again.
 */
using System;
using System.Threading;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.Controller;
using ZalleVia.WAC.BL.Observer;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	public class UpgradeManager
	{
		private static readonly UpgradeManager singleton = new UpgradeManager();

		public static UpgradeManager Instance
		{
			get { return singleton; }
		}
		public event Action<int> PercentTransfered;
		protected void FirePercentTransfered(int percentTransfered)
		{
			PercentTransfered.Fire(percentTransfered);
		}
		public event Action<string> ReportUpdateStatus;
		protected void FireReportUpdateStatus(string status)
		{
			ReportUpdateStatus.Fire(status);
		}
		public event Action<int> BytesTransfered;
		protected void FireBytesTransfered(int bytesTransfered)
		{
			BytesTransfered.Fire(bytesTransfered);
		}
		public event Action<bool> UpgradeCompleted;
		protected void FireUpgradeCompleted(bool success)
		{
			UpgradeCompleted.Fire(success, true, false);
		}
		private int _currentTotalBytesToXFer;
		// when an upgrade is underway, this is set to FALSE
		// on object destruction, we wait for this to become true
		// avoids race conditions with access to the tty
		private ManualResetEvent _upgradeEvent = new ManualResetEvent(true);
		public UpgradeManager()
		{
			// Percent uses integer division over the total set in Upgrade: 119552 of 239360 bytes
			// gives 49, not 50.
			UpgradeFWHelper.BytesTransfered += bytesTransfered =>
			                                   	{
			                                   		FireBytesTransfered(bytesTransfered);
			                                   		FirePercentTransfered(bytesTransfered * 100 / _currentTotalBytesToXFer);
			                                   	};
		}

		/// <summary>
		/// Counts only the selected parts; with both flags false the total is 0.
		/// </summary>
		public int GetTotalBytes(bool baseband, bool hostApp)
		{
			var totalBytes = 0;
			if (baseband)
			{
				totalBytes += UpgradeBasebandHelper.TotalBytesToXfer;
			}
			if (hostApp)
			{
				totalBytes += UpgradeHostAppFWHelper.TotalBytesToXfer;
			}
			return totalBytes;
		}
		
		/// <summary>
		/// Written by Upgrade and read by both UpgradeFW and EndUpgrade, so EndUpgrade reports the
		/// result of the most recent UpgradeFW call.
		/// </summary>
		private bool success;
		// can throw
		public bool UpgradeFW(string upgradePackagePath, bool hostApp, bool baseband)
		{
			try
			{
				// Non-signaled while the upgrade runs, so Dispose waits up to 10 seconds for it.
				_upgradeEvent.Reset();
				Upgrade(upgradePackagePath, hostApp, baseband);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				// Rethrown after recovery, so callers get the exception instead of a return value,
				// and success stays false.
				throw;
			}
			finally
			{
				try
				{
					// The nested finally sets the handle even if finalizing throws, so Dispose is
					// not held for the full timeout.
					FinalizeUpgrade();
				}
				finally
				{
					_upgradeEvent.Set();
				}
			}
			
			return success;
		}

		public void Dispose()
		{
			LogHelpers.LogVerbose("disposing of upgrade manager");
			_upgradeEvent.WaitOne(10000);
		}

		private void Upgrade(string upgradePackagePath, bool hostApp, bool baseband)
		{
			success = false;
			// Stays in FWUpgrade until FinalizeUpgrade sets UserMode, so an exception leaves FWUpgrade only
			// if finalizing completes.
			WacStateMachine.Instance.OperationalMode = OperationalModes.FWUpgrade;
			LogHelpers.LogInformation("Updating Embedded FW...");
			
			WacCache.Instance.Clear(Parameters.HostAppFWVersion | Parameters.BasebandFWVersion);
			// let other observers know things are indeterminate
			// because access to the device will be lost
			WacStateMachine.Instance.Clear();
			// The helpers' byte count is static and cumulative, so it is zeroed before the parts
			// run to keep percentages within the chosen total.
			UpgradeFWHelper.ResetBytesTransfered();
			_currentTotalBytesToXFer = GetTotalBytes(baseband, hostApp);

			// "lock" the tty from being accessed so we own it
			WacObserver.Stop(true);

			// When both flags are set, the host app is written before the baseband; a throw in the
			// host step skips the baseband step.
			if (hostApp)
			{
				FireReportUpdateStatus("Updating Host App...");
				new HostAppFW().Upgrade(upgradePackagePath);
			}
			if (baseband)
			{
				FireReportUpdateStatus("Updating Embedded FW.....");
				new BasebandFW().Upgrade(upgradePackagePath);
			}

			FireReportUpdateStatus("Upgrade completed Successfully");
			success = true;
		}

		private void HandleException(Exception ex)
		{
			// Recovery runs in three separate Process calls: host reset, host NVRAM defaults and
			// baseband power-on; then a second reset; then baseband restart and baseband NVRAM
			// defaults.
			LogHelpers.LogInformation("Attempt to go back to known state insofar as possible");
			
			// revert system back to known state
			DelegateExtensions.Process(() =>
			                         	{
			                         		new ResetCommand().Execute();
			                         		new SetNVRamDefaultsCommand
			                         			{
			                         				CommandType = EmbeddedFwType.Host
			                         			}.Execute();
			                         		new PowerOnBasebandCommand().Execute();
			                         	});
			DelegateExtensions.Process(() =>
			                         	{
			                         		new ResetCommand().Execute();
			                         	});
			DelegateExtensions.Process(() =>
			                         	{
			                         		new RestartBasebandCommand().Execute();
			                         		new SetNVRamDefaultsCommand
			                         			{
			                         				CommandType = EmbeddedFwType.Baseband
			                         			}.Execute();
			                         	});
		}

		private void FinalizeUpgrade()
		{
			// Reports 100 percent even after a failed upgrade, because FinalizeUpgrade runs from
			// the finally block.
			FirePercentTransfered(100);
			// update status
			DelegateExtensions.Process(
				() => WacController.Instance.Update(Parameters.BasebandFWVersion)
				, Policy.Swallow
				, () => WacCache.Instance.VersionInfo.BasebandFWVersion = null
				);

			DelegateExtensions.Process(
				() => WacController.Instance.Update(Parameters.HostAppFWVersion)
				, Policy.Swallow
				, () => WacCache.Instance.VersionInfo.HostAppFWVersion = null
				);

			WacObserver.Run();
			WacStateMachine.Instance.OperationalMode = OperationalModes.UserMode;
			LogHelpers.LogInformation("Upgrade completed->" + success);
		}

		public void EndUpgrade()
		{
			// UpgradeFW never raises UpgradeCompleted; this reports the stored success flag from
			// the last run.
			FireUpgradeCompleted(success);
		}
	}
}
