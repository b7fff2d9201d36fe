using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Tiger.EShop.Controller.NormalController;

namespace Tiger.EShop.Web
{
    /// <summary>
    /// 站点入口: EShop.ashx?controller=类名&amp;method=公共方法&amp;参数名=值... (先要 Init 的控制器: init.参数名=值)
    /// 控制器只通过 NormalControllerFactory 创建 (market, lang, customer, promotion 为其设置), 如同页面所做
    /// </summary>
    public class EShopHandler : IHttpHandler, IRequiresSessionState
    {
        private static readonly string[] SettingNames = { "controller", "method", "market", "lang", "customer", "promotion" };

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            NameValueCollection query = new NameValueCollection(context.Request.QueryString);
            query.Add(context.Request.Form);
            context.Response.ContentType = "text/plain";
            context.Response.ContentEncoding = Encoding.UTF8;
            try
            {
                context.Response.Write(Run(query));
            }
            catch (ArgumentException e)
            {
                context.Response.StatusCode = 400;
                context.Response.Write(e.Message);
            }
            catch (TargetInvocationException e)
            {
                context.Response.StatusCode = 500;
                context.Response.Write(e.InnerException.Message);
            }
        }

        private static string Run(NameValueCollection query)
        {
            string controllerName = query["controller"], methodName = query["method"];
            Type type = typeof(INormalControllerSettings).Assembly.GetTypes().FirstOrDefault(t =>
                t.Name == controllerName && !t.IsAbstract && typeof(INormalControllerSettings).IsAssignableFrom(t));
            if (type == null)
                throw new ArgumentException("unknown controller: " + controllerName);

            string[] keys = query.AllKeys.Where(k => k != null && !SettingNames.Contains(k)).ToArray();
            string[] given = keys.Where(k => k != "init" && !k.StartsWith("init.")).ToArray();
            // 参数名与设置同名 (market, customer ...) 的方法: 该设置的值也是其参数
            string[] settings = SettingNames.Where(k => query[k] != null).ToArray();
            MethodInfo method = Find(type, new[] { methodName, "get_" + methodName }, given, settings);
            if (method == null)
                throw new ArgumentException("no public method " + methodName + " of " + controllerName + " takes (" + string.Join(", ", given) + ")");
            object[] args = Arguments(method, query, "");

            // 页面先调用 Init 再调用其他方法: init.参数名=值 (无参数的 Init: init)
            string[] initGiven = keys.Where(k => k.StartsWith("init.")).Select(k => k.Substring(5)).ToArray();
            MethodInfo init = null;
            if (initGiven.Length > 0 || keys.Contains("init"))
            {
                init = Find(type, new[] { "Init" }, initGiven, new string[0]);
                if (init == null)
                    throw new ArgumentException("no Init of " + controllerName + " takes (" + string.Join(", ", initGiven) + ")");
            }

            using (INormalControllerSettings controller = Create(type, query))
            {
                if (init != null)
                    init.Invoke(controller, Arguments(init, query, "init."));
                ParameterInfo[] parameters = method.GetParameters();
                StringBuilder answer = new StringBuilder(Format(method.Invoke(controller, args)));
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i].ParameterType.IsByRef)
                        answer.Append("\n" + parameters[i].Name + "=" + Format(args[i]));
                }
                return answer.ToString();
            }
        }

        /// <summary>
        /// 名称之一、且 (非 out 的) 参数名恰为给出的参数名 (另可有给出的设置名) 的公共方法
        /// </summary>
        private static MethodInfo Find(Type type, string[] names, string[] given, string[] settings)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(m =>
                names.Contains(m.Name) && m.DeclaringType != typeof(object)
                && m.GetParameters().Where(p => !p.IsOut && !settings.Contains(p.Name)).Select(p => p.Name).OrderBy(n => n).SequenceEqual(given.OrderBy(n => n)));
        }

        private static object[] Arguments(MethodInfo method, NameValueCollection query, string prefix)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut)
                    args[i] = Parse(query[prefix + parameters[i].Name], parameters[i].ParameterType);
            }
            return args;
        }

        /// <summary>
        /// 通过 NormalControllerFactory 创建控制器; 未给出的设置取工厂的缺省值
        /// </summary>
        private static INormalControllerSettings Create(Type type, NameValueCollection query)
        {
            Type factory = typeof(NormalControllerFactory<>).MakeGenericType(type);
            string market = query["market"], lang = query["lang"];
            Guid customer = query["customer"] == null ? Guid.Empty : (Guid)Parse(query["customer"], typeof(Guid));
            string promotion = query["promotion"] ?? "";
            if (market == null)
            {
                using (INormalControllerSettings defaults = (INormalControllerSettings)factory.GetMethod("CreateController", Type.EmptyTypes).Invoke(null, null))
                    market = defaults.CurrentMarketID;
            }
            if (lang == null)
                return (INormalControllerSettings)factory.GetMethod("CreateController", new[] { typeof(string), typeof(Guid), typeof(string) })
                    .Invoke(null, new object[] { market, customer, promotion });
            return (INormalControllerSettings)factory.GetMethod("CreateController", new[] { typeof(string), typeof(string), typeof(Guid), typeof(string) })
                .Invoke(null, new object[] { market, lang, customer, promotion });
        }

        /// <summary>
        /// 把文字转为参数的类型
        /// </summary>
        private static object Parse(string text, Type type)
        {
            if (type.IsByRef)
                type = type.GetElementType();
            try
            {
                Type underlying = Nullable.GetUnderlyingType(type);
                if (underlying != null)
                    return text == "" ? null : Parse(text, underlying);
                if (type == typeof(string))
                    return text;
                if (type == typeof(Guid))
                    return new Guid(text);
                if (type.IsEnum)
                    return Enum.Parse(type, text, true);
                if (type == typeof(List<string>))
                    return text.Split(',').ToList();
                if (type.IsArray)
                {
                    string[] items = text.Split(',');
                    Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                    for (int i = 0; i < items.Length; i++)
                        array.SetValue(Parse(items[i], type.GetElementType()), i);
                    return array;
                }
                if (typeof(DataSet).IsAssignableFrom(type))
                {
                    DataSet ds = (DataSet)Activator.CreateInstance(type);
                    ds.ReadXml(new StringReader(text));
                    return ds;
                }
                if (typeof(DataTable).IsAssignableFrom(type))
                {
                    DataTable table = (DataTable)Activator.CreateInstance(type);
                    table.ReadXml(new StringReader(text));
                    return table;
                }
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (!(e is ArgumentException))
            {
                throw new ArgumentException("'" + text + "' is not a " + type.Name + ": " + e.Message);
            }
        }

        /// <summary>
        /// 结果的文字: DataSet/DataTable 为 XML, DataRow 为其各列的值, 列表一行一项
        /// </summary>
        private static string Format(object value)
        {
            if (value == null)
                return "";
            if (value is DataSet)
                return ((DataSet)value).GetXml();
            if (value is DataTable)
            {
                StringWriter writer = new StringWriter();
                DataTable table = (DataTable)value;
                if (table.TableName == "")
                    table.TableName = "Table";
                table.WriteXml(writer);
                return writer.ToString();
            }
            if (value is DataRow)
            {
                DataRow row = (DataRow)value;
                return string.Join("\n", row.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + "=" + Format(row[c] == DBNull.Value ? null : row[c])));
            }
            if (value is IEnumerable && !(value is string))
                return string.Join("\n", ((IEnumerable)value).Cast<object>().Select(Format));
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
