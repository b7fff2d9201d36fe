/*
 * Exposes read-only application-scoped settings through one shared, synchronized instance; each
 * value comes from the applicationSettings section of configuration, or from its
 * DefaultSettingValue when the entry is absent.
 */
namespace Tiger.EShop.BusinessLogic.Properties
{
    /// <summary>
    /// Tiger.EShop.BusinessLogic 的设置 (applicationSettings)
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so reads from several threads go through a lock.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>当前运行品牌</summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("GIO")]
        public string RunningBrand
        {
            get { return (string)this["RunningBrand"]; }
        }

        /// <summary>当前运行市场</summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("CN")]
        public string RunningMarket
        {
            get { return (string)this["RunningMarket"]; }
        }

        /// <summary>缓存过期时间(分钟)</summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("20")]
        public int CachexpireMinutes
        {
            // The indexer returns the value already converted to the declared property type, so
            // the cast to int matches it.
            get { return (int)this["CachexpireMinutes"]; }
        }

        /// <summary>事件日志队列所在服务器, 为空时不用队列</summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string MSMQServer
        {
            get { return (string)this["MSMQServer"]; }
        }

        /// <summary>
        /// Defaults to True when configuration does not set it.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool Debug
        {
            get { return (bool)this["Debug"]; }
        }
    }
}
