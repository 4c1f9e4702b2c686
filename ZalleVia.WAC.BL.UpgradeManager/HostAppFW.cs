/*
 * Upgrades host application firmware by writing the package through UpgradeHostAppFWHelper, then
 * restoring the device with two reset commands and a baseband power-on; the preparation step does
 * nothing.
 */
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	internal class HostAppFW : EmbeddedFW
	{
		internal void Upgrade(string upgradePackagePath)
		{
			LogHelpers.LogInformation("Upgrading Host App with Package located at " + upgradePackagePath);
			PrepareForUpgrade();
			new UpgradeHostAppFWHelper(upgradePackagePath).Upgrade();
			RestoreDevice();
			LogHelpers.LogInformation("Upgrading Host App Succeeded");
		}

		void PrepareForUpgrade()
		{
		}
		void RestoreDevice()
		{
			LogHelpers.LogVerbose("Restore Device After Host App Upgrade");
			new ResetCommand().Execute();
			new ResetCommand().Execute();
			new PowerOnBasebandCommand().Execute();
		}
	}
}
