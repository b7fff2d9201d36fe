/*
 * Reads member advertisement data and member bills by market and brand, caching each table in the
 * base class cache under keys built from ClassKey and the arguments. GetMemberAD and
 * GetMemberADBill wrap the cached tables in a new MemberADDS. NewUniBill inserts a bill and drops
 * the matching bill cache entry so the next GetMemberADBill reads it back.
 */
using System;
using System.Data.SqlClient;
using System.Web.Configuration;
using Tiger.EShop.Entity;
using Tiger.Common;

namespace Tiger.EShop.BusinessLogic
{
    public class MemberADManager : BusinessLogicManager
    {
        #region 单例相关
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberADManager()
        { }
        /// <summary>
        /// MemberADManager的实例
        /// </summary>
        static private MemberADManager instance = null;
        /// <summary>
        /// 同步locker对象
        /// </summary>
        static private readonly object padlock = new object();
        /// <summary>
        /// 类型ID
        /// </summary>
        static private string _classid = "MemberADManager";
        /// <summary>
        /// MemberADManager的实例
        /// </summary>
        static public MemberADManager Instance
        {
            get
            {
                // Takes padlock on every access, not only while the instance is first created.
                lock (padlock)//保证同步
                {
                    if (instance == null)
                    {
                        instance = new MemberADManager();
                    }
                    return instance;
                }
            }
        }
        #endregion
        protected override int CachexpireMinutes
        {
            get
            {
                // Overrides the base expiry setting with 600 minutes.
                return 600;
            }
        }
        /// <summary>
        /// 获得管理器用到的缓存key，一般不需要重载，当带参数时需要加上参数，增加可读性
        /// </summary>
        protected override string ClassKey
        {
            get
            {
                // Prefixes every key here with the base key plus ".MemberADManager".
                return base.ClassKey + "." + _classid;
            }
        }

        /// <summary>
        /// 获取会员广告数据
        /// </summary>
        /// <param name="marketID">市场ID</param>
        /// <param name="brandID">品牌ID</param>
        /// <returns>MemberADDS</returns>
        public MemberADDS GetMemberAD(string marketID, string brandID)
        {

            MemberADDS ds = new MemberADDS();

            // Merge copies the cached rows into the new DataSet rather than handing out the cached
            // table.
            ds.AD.Merge(GetDTByBrandMarket(marketID, brandID));

            return ds;
        }

        public MemberADDS GetMemberADBill(string marketID, string brandID, Guid customerGUID)
        {
            MemberADDS ds = new MemberADDS();

            // Bills are cached per market, brand and customer.
            ds.MemberADBill.Merge(GetDTMemberADBill(marketID, brandID, customerGUID));

            // Statuses are cached per market and brand only, so all customers share one entry.
            ds.BillStatus.Merge(GetDTBillStatus(marketID, brandID));
            
            return ds;
        }

        /// <summary>
        /// 根据市场ID、品牌id来获取数据
        /// </summary>
        /// <param name="marketID">市场ID</param>
        /// <param name="brandID">品牌ID</param>
        /// <returns></returns>
        protected MemberADDS.ADDataTable GetDTByBrandMarket(string marketID, string brandID)
        {
            // The adapter below takes brand before market, the reverse of this method's parameter
            // order.
            string key = ClassKey + ".GetDTByMarket__" + marketID + "__" + brandID;
            MemberADDS.ADDataTable dt = (MemberADDS.ADDataTable)LoadObjFromCache(key);
            // Database errors are not caught here and reach the caller; any returned table, even
            // an empty one, is cached.
            if (dt == null)
            {
                Entity.MemberADDSTableAdapters.ADTableAdapter adapter = new Entity.MemberADDSTableAdapters.ADTableAdapter();
                dt = adapter.GetDataByMarketBrand(brandID, marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected MemberADDS.MemberADBillDataTable GetDTMemberADBill(string marketID, string brandID, Guid customerGUID)
        {
            // No separator between brandID and the GUID: market M1 and brand B1 give
            // "...GetDTMemberADBill__M1__B1" followed by the GUID text.
            string key = ClassKey + ".GetDTMemberADBill__" + marketID + "__" + brandID + customerGUID.ToString();
            MemberADDS.MemberADBillDataTable dt = (MemberADDS.MemberADBillDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.MemberADDSTableAdapters.MemberADBillTableAdapter adapter = new Entity.MemberADDSTableAdapters.MemberADBillTableAdapter();
                dt = adapter.GetDataByCustomerGUID(brandID, marketID, customerGUID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected MemberADDS.BillStatusDataTable GetDTBillStatus(string marketID, string brandID)
        {

            string key = ClassKey + ".GetDTBillStatus__" + marketID + "__" + brandID;
            MemberADDS.BillStatusDataTable dt = (MemberADDS.BillStatusDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.MemberADDSTableAdapters.BillStatusTableAdapter adapter = new Entity.MemberADDSTableAdapters.BillStatusTableAdapter();
                dt = adapter.GetDataStatus(brandID, marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public void NewUniBill(string brandID, string marketID, Guid customerGUID, decimal gradeAmount, Guid receiverGUID, DateTime billTime)
        {
            // Must equal the key built in GetDTMemberADBill, or a different entry is removed and
            // the old bill list stays cached.
            string key = ClassKey + ".GetDTMemberADBill__" + marketID + "__" + brandID + customerGUID.ToString();
            Entity.MemberADDSTableAdapters.MemberADBillTableAdapter adapter = new Entity.MemberADDSTableAdapters.MemberADBillTableAdapter();
            // Argument order follows the adapter's Insert: brand, market, customer, time, amount,
            // receiver, two empty strings and "B".
            adapter.Insert(brandID, marketID, customerGUID, billTime, gradeAmount, receiverGUID, string.Empty, string.Empty, "B");
            // Removed after the insert so the next read includes the new bill; the BillStatus
            // entry is left in place.
            RemoveObjFromCache(key);

        }


    }
}
