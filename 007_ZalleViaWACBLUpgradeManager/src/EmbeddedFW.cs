using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	public class EmbeddedFW
	{
		/// <summary>
		/// Only switches between Operational and Bootloader; any other pair of current and wanted
		/// mode throws.
		/// </summary>
		protected void EnsureMode(HostMode newMode)
		{
			LogHelpers.LogVerbose(string.Format("Ensure In {0} mode...", newMode));

			var command = new GetAmtelVersionCommand().Execute();
			if (command.HostMode != newMode)
			{
				LogHelpers.LogVerbose(string.Format("Entering {0} mode...", newMode));
				if (command.HostMode == HostMode.Operational
					&& newMode == HostMode.Bootloader)
				{
					// From Operational, a reset is what leads into Bootloader here.
					new ResetCommand().Execute();
				}
				else if (command.HostMode == HostMode.Bootloader
					&& newMode == HostMode.Operational)
				{
					// From Bootloader, GotoBootloaderCommand is the step used to reach
					// Operational.
					new GotoBootloaderCommand().Execute();
				}
				else
				{
					var errorString = string.Format("Could not enter {0} mode", newMode);
					LogHelpers.LogError(errorString);
					throw new System.ApplicationException(errorString);
				}
			}
			LogHelpers.LogInformation(string.Format("In {0} mode", newMode));
		}
	}
}
