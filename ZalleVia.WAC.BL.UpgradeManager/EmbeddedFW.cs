using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	public class EmbeddedFW
	{
		/// <summary>
		/// Only switches between the host application and the boot loader; any other pair of current and wanted
		/// mode throws.
		/// </summary>
		protected void EnsureMode(HostMode newMode)
		{
			LogHelpers.LogVerbose(string.Format("Ensure In {0} mode...", newMode));

			var command = new GetAmtelVersionCommand().Execute();
			if (command.HostMode != newMode)
			{
				LogHelpers.LogVerbose(string.Format("Entering {0} mode...", newMode));
				if (command.HostMode == HostMode.HostApplication
					&& newMode == HostMode.BootLoader)
				{
					new GotoBootloaderCommand().Execute();
				}
				else if (command.HostMode == HostMode.BootLoader
					&& newMode == HostMode.HostApplication)
				{
					// From the boot loader, a reset starts the host application.
					new ResetCommand().Execute();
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
