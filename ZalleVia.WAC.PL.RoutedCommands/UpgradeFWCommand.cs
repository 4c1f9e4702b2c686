/*
 * Routed command that installs a firmware package whose path arrives as the command parameter.
 * CanExecute allows it in boot-loader host mode, or in user mode with the device connected or
 * disconnected and the baseband on. Execute claims the execution slot and runs the file and
 * confirmation checks on the calling thread. It then disconnects a connected device and upgrades
 * in the background, with a cleanup step that ends the upgrade and releases the slot.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.BL.UpgradeManager;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.PL.Common;
using MessageBox = ZalleVia.WAC.PL.Common.MessageBoxExtensions;

namespace ZalleVia.WAC.PL.RoutedCommands
{
	public class UpgradeFWCommand : BaseRoutedCommand, IDisposable
	{
		public UpgradeFWCommand()
		{
		}

		#region IDisposable implementation
		public void Dispose()
		{
		}
		#endregion

		#region Internal Methods

		#region Debug-specific code

		/// <summary>
		/// Calls to this method exist only in DEBUG builds. A missing or unparsable setting resets
		/// both flags to false and logs the error.
		/// </summary>
		[Conditional("DEBUG")]
		static void SetTestOptions()
		{
			try
			{
				TestOptions.SkipHostAppWrites = bool.Parse(ConfigurationManager.AppSettings["SkipHostAppWrites"]);
				TestOptions.SkipBasebandWrites = bool.Parse(ConfigurationManager.AppSettings["SkipBasebandWrites"]);
			}
			catch (Exception ex)
			{
				TestOptions.SkipHostAppWrites = false;
				TestOptions.SkipBasebandWrites = false;
				LogHelpers.LogError(ex);
			}
		}

		#endregion

		#endregion

		#region Overrides

		public override bool CanExecute(object parameter)
		{
			try
			{
				// In BootLoader host mode the upgrade is always allowed, bypassing every state check
				// below.
				if (WacCache.Instance.VersionInfo.HostMode == HostMode.BootLoader)
					return true;

				return CanExecute() &&
						WacStateMachine.Instance.OperationalMode == OperationalModes.UserMode &&
						(WacStateMachine.Instance.WACState != null &&
						(WacStateMachine.Instance.WACState == WACStates.Disconnected || WacStateMachine.Instance.WACState == WACStates.Connected)) &&
						WacStateMachine.Instance.BasebandState == BasebandStates.WiHDOn;
			}
			catch (Exception)
			{
				// Any exception while reading cache or state disables the command instead of
				// propagating.
				return false;
			}
		}

		protected override WacMessageId CommandFailedId
		{
			get { return WacMessageId.HostAppUpgradeFailed; }
		}

		public override void Execute(object parameter)
		{
			var packageFilename = parameter as string;

			// If BeginExecuting refuses, the method returns without calling EndExecuting.
			if (!BeginExecuting())
				return;

			if (!CanProceedWithUpgrade(packageFilename))
			{
				// Balances the successful BeginExecuting so the command is not left marked as
				// executing.
				EndExecuting();
				return;
			}

			// Run task in background

			RunInBackground(() =>
				{
					// A connected device is disconnected before the upgrade starts.
					if (WacStateMachine.Instance.WACState == WACStates.Connected)
					{
						new DisconnectDeviceCommand().Execute();
					}

					UpgradeManager.Instance.UpgradeFW(packageFilename, false, true);

					// execution has been succesful
					DelegateExtensions.Dispatch(
							() => MessageBox.ShowUserMessage(WacMessageId.UpgradeFirmware),
							false);
				},
			// Handle results

				HandleException,

			// Ensure cleanup
				() =>
				{
					// The upgrade is ended before the execution slot taken by BeginExecuting is
					// released.
					UpgradeManager.Instance.EndUpgrade();
					EndExecuting();

				});
		}

		bool CanProceedWithUpgrade(string packageFilename)
		{
			// File.Exists returns false for null, so a non-string parameter also ends here.
			if (!File.Exists(packageFilename))
			{
				MessageBox.ShowErrorMessage(WacMessageId.UpgradeFileNotFound);
				return false;
			}

			// Show upgrade confirmation message

			if (MessageBox.ShowQuestion(WacMessageId.UpgradeConfirmation) != System.Windows.MessageBoxResult.Yes)
				return false;

			if (!CanProceedIfConnected())
				return false;

			// Test options are applied only after every check has passed.
			SetTestOptions();
			return true;
		}

		#endregion
	}
}
