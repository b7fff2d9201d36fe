using System;
using System.Configuration;
using System.Reflection;

// The tests share one process-wide configuration and cache, as the site does: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Tiger.EShop.Tests
{
    /// <summary>
    /// On Mono the first use of HttpRuntime switches ConfigurationManager over to the web configuration,
    /// which a test process has none of; this keeps the test assembly's own config (App.config) in force.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// Runs once when the test assembly loads, before any test touches configuration or
        /// HttpRuntime.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void KeepAppConfig()
        {
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            // On a runtime without this field, configuration and settings are left as they are.
            if (field == null)
                return;
            // Must be read before HttpRuntime and WebConfigurationManager are touched, since their
            // first use replaces it.
            object clientConfig = field.GetValue(null);
            // Both are touched here so the switch happens now and is undone below, not later
            // during a test.
            System.Web.Caching.Cache cache = System.Web.HttpRuntime.Cache;
            System.Collections.Specialized.NameValueCollection settings = System.Web.Configuration.WebConfigurationManager.AppSettings;
            field.SetValue(null, clientConfig);
            ApplyApplicationSettings();
        }

        /// <summary>
        /// Mono's settings provider reads the applicationSettings of a site's Web.config, but not those of a test's App.config:
        /// the BusinessLogic settings that App.config gives (Debug) are put in as the site gets them.
        /// </summary>
        private static void ApplyApplicationSettings()
        {
            // App.config must hold this section, and each setting must exist on Settings, or
            // loading throws.
            ClientSettingsSection section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/Tiger.EShop.BusinessLogic.Properties.Settings");
            Type type = typeof(Tiger.EShop.BusinessLogic.LoadEntityManager).Assembly.GetType("Tiger.EShop.BusinessLogic.Properties.Settings");
            ApplicationSettingsBase defaults = (ApplicationSettingsBase)type.GetProperty("Default").GetValue(null);
            foreach (SettingElement setting in section.Settings)
                defaults[setting.Name] = Convert.ChangeType(setting.Value.ValueXml.InnerText, defaults.Properties[setting.Name].PropertyType);
        }
    }
}
