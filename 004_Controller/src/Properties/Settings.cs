/*
 * Exposes the controller's brand, market and debug flag as read-only application-scoped settings
 * on one synchronized shared instance, falling back to each DefaultSettingValue when configuration
 * omits the entry.
 */
namespace Tiger.EShop.Controller.Properties
{
    /// <summary>
    /// Tiger.EShop.Controller 的设置 (applicationSettings)
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Same default brand code as RunningBrand in the business-logic settings, but read from
        /// this assembly's own settings section.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("GIO")]
        public string BrandID
        {
            get { return (string)this["BrandID"]; }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("CN")]
        public string MarketID
        {
            get { return (string)this["MarketID"]; }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool Debug
        {
            get { return (bool)this["Debug"]; }
        }
    }
}
