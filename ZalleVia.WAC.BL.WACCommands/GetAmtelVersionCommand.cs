/*
 * Reads the firmware version string and classifies it as a host mode. Execute runs one firmware
 * query and copies its version into FWVersion. HostMode instead re-reads the firmware command's
 * own version on every access and maps it through GetHostMode. Other commands use it to check the
 * mode after a reconnect.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class GetAmtelVersionCommand : NonOperationalCommand<GetAmtelVersionCommand>
    {
        private GetAmtelVersionFWCommand getVersionFWCommand =
            new GetAmtelVersionFWCommand();

        public string FWVersion { get; private set; }

        #region IWACNonOperationalCommand Members

        public HostMode HostMode
        {
            get { return GetHostMode(getVersionFWCommand.FWVersion); }
        }

        /// <summary>
        /// Null or empty gives None; text containing "SIMG, PKG" gives HostApplication, the boot
        /// loader's "SB_HOST_BOOTLOADER_" gives BootLoader; anything else gives Unknown.
        /// </summary>
        public static HostMode GetHostMode(string version)
        {
            if (String.IsNullOrEmpty(version))
            {
                return HostMode.None;
            }

            // Checked first, so text holding both markers gives HostApplication.
            if (version.Contains("SIMG, PKG"))
            {
                return HostMode.HostApplication;
            }

            if (version.Contains("SB_HOST_BOOTLOADER_"))
            {
                return HostMode.BootLoader;
            }

            return HostMode.Unknown;
        }

        #endregion

        public override GetAmtelVersionCommand Execute()
        {
            getVersionFWCommand.Execute();
            
            FWVersion = getVersionFWCommand.FWVersion;
         
            return this;
        }
    }
}
