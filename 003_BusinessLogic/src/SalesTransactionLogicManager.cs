using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.SalesTransactionDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 门店的销售交易: 以日期、店、收银机、发票号, 或以网上登记的发票号码取得交易及其明细与属性
    /// </summary>
    public class SalesTransactionLogicManager : BusinessLogicManager
    {
        private static SalesTransactionLogicManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "SalesTransactionLogicManager";

        public static SalesTransactionLogicManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new SalesTransactionLogicManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + "." + _classid; }
        }

        /// <summary>
        /// 取得某交易 (日期、店、收银机、发票号) 及其明细与属性 (缓存); 没有这个交易时为 null
        /// </summary>
        public SalesTransactionDS GetDSBySalesTransactionIdentity(DateTime transactionDate, string shopID, string crid, int invoice)
        {
            // The date is formatted as yyyyMMdd, so any time of day on the same date shares one
            // key.
            string key = ClassKey + ".GetDSBySalesTransactionIdentity__" + transactionDate.ToString("yyyyMMdd") + "__" + shopID + "__" + crid + "__" + invoice.ToString();
            SalesTransactionDS ds = (SalesTransactionDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new SalesTransactionDS();
                new SalesTransactionTableAdapter().FillByIdentity(ds.SalesTransaction, transactionDate, shopID, crid, invoice);
                // A missing transaction returns null without caching, so the next call queries
                // again.
                if (ds.SalesTransaction.Count == 0)
                    return null;
                FillChildren(ds);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 取得顾客在网上登记的发票号码所对应的某日某店的交易及其明细与属性; 没有时交易表为空
        /// </summary>
        public SalesTransactionDS GetDSByWebRegisterIden(DateTime transactionDate, string shopID, string iden)
        {
            // Not cached; every call reads the database.
            SalesTransactionDS ds = new SalesTransactionDS();
            new SalesTransactionTableAdapter().FillByWebRegisterIden(ds.SalesTransaction, transactionDate, shopID, iden);
            FillChildren(ds);
            return ds;
        }

        private static void FillChildren(SalesTransactionDS ds)
        {
            // ClearBeforeFill is off, so each transaction's details and properties are appended
            // instead of replacing the previous row's.
            SalesTransactionDetailsTableAdapter details = new SalesTransactionDetailsTableAdapter() { ClearBeforeFill = false };
            SalesTransactionPropertyTableAdapter properties = new SalesTransactionPropertyTableAdapter() { ClearBeforeFill = false };
            foreach (SalesTransactionDS.SalesTransactionRow row in ds.SalesTransaction)
            {
                details.FillByIdentity(ds.SalesTransactionDetails, row.TransactionDate, row.Shop, row.Crid, row.Invoice);
                properties.FillByIdentity(ds.SalesTransactionProperty, row.TransactionDate, row.Shop, row.Crid, row.Invoice);
            }
        }
    }
}
