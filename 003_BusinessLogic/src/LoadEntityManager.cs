/*
 * Preloads caches at startup. ProductManager and ConfiguationManager load first. Next, each class
 * in the assembly at path that implements an interface named ILoadCache is reached through its
 * static Instance property and has its LoadCache called. Finally, a row marking the end is written
 * to syilog.
 */
using System;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using Tiger.EShop.Entity;
using Tiger.Common;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 放数据Cache的管理器(调用实体Manager的LoadCache方法)
    /// </summary> 
    public class LoadEntityManager : BusinessLogicManager
    {
        /// <summary>
        /// 从指定的程集中加载载所有静态数据类型。
        /// </summary>
        /// <param name="path">程集路径</param>
        public void Load(string path)
        {
            string strSql = "";
            ProductManager.Instance.LoadCache();
            ConfiguationManager.Instance.LoadCache();
            // Assembly.LoadFile requires an absolute path.
            Assembly assembly = Assembly.LoadFile(path);
            Type[] types = assembly.GetTypes();

            //遍历程集中实现ILoadCache的类型
            foreach (Type type in types)
            {
                //获取 实类型   
                if (type.IsClass)
                {
                    Type ps = type.GetInterface("ILoadCache");
                    if (ps != null)
                    {
                        //获取单例
                        PropertyInfo pi = type.GetProperty("Instance");
                        // Each matching class needs a public static Instance property; without
                        // one, pi is null and GetValue throws, stopping the remaining loads.
                        object instance = pi.GetValue(null, null);
                        //动态获取LoadCache反射对象，并调用LoadCache()
                        MethodInfo method = ps.GetMethod("LoadCache");
                        // Calling through the interface's MethodInfo also reaches explicit
                        // interface implementations.
                        method.Invoke(instance, null);
                    }
                }
            }
            
            // Written only if every LoadCache call above returned without throwing.
            strSql = "insert syilog(func,hostname,cdate)values('End PreLoad',HOST_NAME(),GETDATE())";
            DBClient.NonQuery(strSql);
        }

    }
}
