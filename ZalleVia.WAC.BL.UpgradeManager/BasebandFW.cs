/*
 * Upgrades baseband firmware: enters boot loader mode, sets the baseband reset pin and erases
 * flash, programs the package through UpgradeBasebandHelper, then releases the pin and returns to
 * the host application.
 */
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	public class BasebandFW : EmbeddedFW
	{
		internal void Upgrade(string upgradePackagePath)
		{
			LogHelpers.LogInformation("Upgrading Baseband with Package located at " + upgradePackagePath);
			PrepareForUpgrade();
			new UpgradeBasebandHelper(upgradePackagePath).Upgrade();
			LogHelpers.LogInformation("Upgrading Baseband Succeeded");
			// Skipped if programming throws, which leaves the reset pin set and the device in the
			// boot loader.
			RestoreDevice();
		}

		void PrepareForUpgrade()
		{
			LogHelpers.LogInformation("Preparing to upgrade Host App");
			EnsureMode(HostMode.BootLoader);
			new SetBasebandResetPinFWCommand()
			{
				ResetPin = ResetPin.Set
			}.Execute();
			new EraseFlashCommand().Execute();
		} 
		void RestoreDevice()
		{
			LogHelpers.LogInformation("Restoring Device after Host App Upgrade");
			new SetBasebandResetPinFWCommand()
			{
				ResetPin = ResetPin.Release
			}.Execute();
			EnsureMode(HostMode.HostApplication);
		}
	}
}
