/*
 * Wraps diamond-related table adapters. They list available and free diamonds, create a claim
 * record and read it back by its KeyID, submit records, check for an earlier full free claim and
 * register a mobile number. Only the search table is cached, with the expiry set to 100 here, and
 * LoadCache fills it ahead of use. All other calls go straight to the database each time.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Data.SqlClient;

using Tiger.Common;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.QQDaimondDSTableAdapters;
namespace Tiger.EShop.BusinessLogic
{
    public class QQDaimondManager : BusinessLogicManager, ILoadCache
    {
       private const string _classid = "QQDaimondManager";
        private QQDaimondManager()
        {
           
        }
        
        /// <summary>
        /// Created once by the static initializer, and the constructor is private, so there is no
        /// lock and no other instance.
        /// </summary>
        private static readonly QQDaimondManager instance = new QQDaimondManager();

        public static QQDaimondManager Instance
        {
            get
            {
                return instance;
            }
        }

        #region 缓存管理
        protected override int CachexpireMinutes
        {
            get
            {
                return 100;
            }
        }


        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + "." + _classid;
            }
        }

        #endregion

        #region DataTable
        //钻石有效期
        public QQDaimondDS.DiamondMasterDataTable GetAvaileDiamonds()
        {
            DiamondMasterTableAdapter adpter = new DiamondMasterTableAdapter();
            QQDaimondDS.DiamondMasterDataTable dt = adpter.GetDataByAvailable();
            return dt;
        }

          //免费钻石有效期
        public QQDaimondDS.DiamondMasterDataTable GetFreeAvaileDiamonds(int typeID)
        {
            DiamondMasterTableAdapter adpter = new DiamondMasterTableAdapter();
            QQDaimondDS.DiamondMasterDataTable dt = adpter.GetDataByFreeAvailable(typeID);
            return dt;
        }

        ////生成获取钻石一条记录
        public QQDaimondDS.GetDiamondRecordDataTable GenKey(int diamondID, QQDaimondGetObjectRefType type, string refKey)
        {
            GetDiamondRecordTableAdapter adpter = new GetDiamondRecordTableAdapter();
            // The enum is passed to the adapter as its integer value.
            QQDaimondDS.GetDiamondRecordDataTable dt = adpter.GetDataByGenKey(diamondID, (int)type, refKey);
            return dt;
        }

        //使用GenKey 返回的keyid获取 钻石记录的dt
        public QQDaimondDS.GetDiamondRecordDataTable GetByKey(Guid keyID)
        {
            GetDiamondRecordTableAdapter adpter = new GetDiamondRecordTableAdapter();
            QQDaimondDS.GetDiamondRecordDataTable dt = adpter.GetDataByGetByKey(keyID);
            return dt;
        }
        ////执行提交记录
        public void Submit(QQDaimondDS.GetDiamondRecordDataTable dt)
        {
            GetDiamondRecordTableAdapter adpter = new GetDiamondRecordTableAdapter();
            // Each row is submitted with its own adapter call, in table order. If one call throws,
            // the rows after it are not submitted.
            foreach (QQDaimondDS.GetDiamondRecordRow row in dt)
            {
                adpter.Submit(row.KeyID, row.QQID, row.EShopID, row.DiamondID, row.IPAddress);
            }
        }

        #endregion

        #region 检查是否拿过自由双射
        public bool IsFullFreeGet(Guid userID, Guid machId, string ipAddress)
        {
            bool ret = false;
            GetDiamondRecordTableAdapter adpter = new GetDiamondRecordTableAdapter();
            // Reads the check's scalar result as text.
            string value = adpter.CheckExistsFullFreeGet(userID, machId, ipAddress).ToString();

            // Only the text "1" counts as an earlier claim; any other value gives false.
            ret = (value == "1" ? true : false);
            return ret;
        }
        #endregion

        #region 游戏搜索缓存

        public QQDaimondDS.QQDiamondSearchDataTable GetQQDiamondSearch()
        {
            string cachekey = ClassKey + ".GetQQDiamondSearch";
            // One shared key, since the search table has no parameters.
            QQDaimondDS.QQDiamondSearchDataTable dt = (QQDaimondDS.QQDiamondSearchDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                dt = new QQDaimondDS.QQDiamondSearchDataTable();
                QQDiamondSearchTableAdapter adapter = new QQDiamondSearchTableAdapter();
                // Fill loads into a fresh typed table, which is then cached as a whole.
                adapter.Fill(dt);

                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }

        #endregion

        public bool RegisterMobile(string mobile, Guid machineID, string ip)
        {
            RegisterMobileAdapter adapter = new RegisterMobileAdapter();
            // Returns the adapter's result unchanged; nothing here is cached.
            return adapter.Register(mobile, machineID, ip);
        }


        public void LoadCache()
        {
            // Fills the search cache ahead of the first request.
            GetQQDiamondSearch();
        }

    }
}
