using System.Configuration;

namespace ZalleVia.WAC.PL.RoutedCommands.Properties
{
    /// <summary>
    /// The settings of Settings.settings: package, the upgrade package chosen last, kept per user.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string package
        {
            get { return (string)this["package"]; }
            set { this["package"] = value; }
        }
    }
}
