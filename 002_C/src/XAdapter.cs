using System;
using System.Data;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;

namespace Tiger.EShop.Entity
{    
    public class XAdapter
    {
        /// <summary>
        /// Sliding expiration, in minutes, that SaveObjToCache gives each cached table; subclasses
        /// may override it.
        /// </summary>
        protected virtual int CachexpireMinutes
        {
            get { return 5; }
        }

        /// <summary>
        /// Loads the child rows of parentRow by calling the matching table adapter's GetDataByID,
        /// feeding each of its parameters from the parentRow column of the same name, and serves
        /// repeat requests from the cache.
        /// </summary>
        public void FillRelationRows<TTableType>(TTableType dt, DataRow parentRow)where TTableType : DataTable
        {
            string sTableType = typeof(TTableType).ToString();
            // For a nested type name such as "A.Ds+OrderDataTable" this yields table "Order" and
            // namespace "A.Ds", giving "A.DsTableAdapters.OrderTableAdapter".
            int iStartIndex = sTableType.IndexOf("+") + 1;
            int iEndIndex = sTableType.IndexOf("DataTable");
            string sTableName = sTableType.Substring(iStartIndex, iEndIndex - iStartIndex);
            string sNameSpace = sTableType.Substring(0, iStartIndex - 1);
            string sType = sNameSpace + "TableAdapters." + sTableName + "TableAdapter";
            // The assembly name lets Type.GetType look outside the calling assembly.
            Type t = Type.GetType(sType+",Tiger.EShop.Entity");

            object instance = Activator.CreateInstance(t);
            MethodInfo method = t.GetMethod("GetDataByID");
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];

            //assign parameters
            int i = 0;
            string sCacheKey = sTableType;

            foreach (ParameterInfo parameter in parameters)
            {
                args[i] = parentRow[parameter.Name];
                // The key grows per parameter, e.g. "A.Ds+OrderDataTable__42", so different parent
                // values are cached separately.
                sCacheKey = sCacheKey + "__" + parentRow[parameter.Name].ToString();
                i++;
            }

            // A cache miss returns null, and casting null keeps ds null, which triggers the
            // database call below.
            TTableType ds = (TTableType)LoadObjFromCache(sCacheKey);

            if (ds == null)
            {
                //Invoke method
                object result = t.InvokeMember("GetDataByID", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null,
                instance, args);
                ds = (TTableType)result;
                SaveObjToCache(sCacheKey, ds);
            }

            // Passing true keeps any pending changes already in dt when rows with the same key
            // arrive.
            dt.Merge(ds, true);
        }

        protected virtual object LoadObjFromCache(string psCacheKey)
        {
            CacheManager oCache = CacheFactory.GetCacheManager();

            return oCache.GetData(psCacheKey);
        }

        protected virtual void SaveObjToCache(string psCacheKey, object poBusinessObj)
        {
            CacheManager oCache = CacheFactory.GetCacheManager();

            oCache.Add(psCacheKey, poBusinessObj, CacheItemPriority.Normal, null,
                new SlidingTime(TimeSpan.FromMinutes(CachexpireMinutes)));
        }

        protected virtual void RemoveObjFromCache(string psCacheKey)
        {
            CacheManager oCache = CacheFactory.GetCacheManager();

            oCache.Remove(psCacheKey);
        }
    }
}
