/*
 * Supplies the entity layer's database connection string through one shared, synchronized Settings
 * instance; the getter prefers the named connectionStrings entry and falls back to the built-in
 * default only when that entry is absent.
 */
namespace Tiger.EShop.Entity.Properties
{
    /// <summary>
    /// Tiger.EShop.Entity 的设置: 连接字符串在 connectionStrings 中, 名称为 Tiger.EShop.Entity.Properties.Settings.EshopDBConnectionString
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that concurrent access through Default is serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.ConnectionString)]
        [System.Configuration.DefaultSettingValue("Server=127.0.0.1;Database=eshop;User ID=eshop;Password=eshop;Character Set=utf8mb4")]
        public string EshopDBConnectionString
        {
            get
            {
                // Mono's settings provider does not read connectionStrings: take it from there as .NET does
                System.Configuration.ConnectionStringSettings setting = System.Configuration.ConfigurationManager.ConnectionStrings["Tiger.EShop.Entity.Properties.Settings.EshopDBConnectionString"];
                // When the configuration file has no such entry, the DefaultSettingValue declared
                // above is returned.
                return setting != null ? setting.ConnectionString : (string)this["EshopDBConnectionString"];
            }
        }
    }
}
