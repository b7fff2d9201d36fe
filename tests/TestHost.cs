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
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void KeepAppConfig()
        {
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            if (field == null)
                return;
            object clientConfig = field.GetValue(null);
            System.Web.Caching.Cache cache = System.Web.HttpRuntime.Cache;
            System.Collections.Specialized.NameValueCollection settings = System.Web.Configuration.WebConfigurationManager.AppSettings;
            field.SetValue(null, clientConfig);
        }
    }
}
