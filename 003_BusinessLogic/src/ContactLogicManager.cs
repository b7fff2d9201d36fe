using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ContactDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 联系方式管理: 会员和收件人的电话、手机、电邮
    /// </summary>
    public class ContactLogicManager : BusinessLogicManager
    {
        private static ContactLogicManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ContactLogicManager";

        /// <summary>
        /// ContactLogicManager的实例
        /// </summary>
        public static ContactLogicManager Instance
        {
            get
            {
                // Every read takes the lock, so only one instance is created even when first
                // accessed from several threads at once.
                lock (padlock)
                {
                    if (instance == null)
                        instance = new ContactLogicManager();
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + '.' + _classid; }
        }

        /// <summary>
        /// Cache key for one customer's contacts: the class key, ".Customer." and the GUID. Refresh
        /// removes this same key.
        /// </summary>
        private string CustomerKey(Guid customerGuid)
        {
            return ClassKey + ".Customer." + customerGuid.ToString();
        }

        /// <summary>
        /// 某联系方式
        /// </summary>
        /// <param name="contactGuid">联系方式GUID</param>
        public ContactDS GetContactDSByContactGUID(Guid contactGuid)
        {
            ContactDS ds = new ContactDS();
            new ContactTableAdapter().FillByContactGUID(ds.Contact, contactGuid);
            return ds;
        }

        /// <summary>
        /// 会员的所有联系方式: 档案上的联系方式及其收件人 (地址簿和订单上) 的联系方式 (按会员缓存, Refresh 清除)
        /// </summary>
        /// <param name="customerGuid">会员GUID</param>
        public ContactDS GetContactDSByCustomerGuid(Guid customerGuid)
        {
            string k = CustomerKey(customerGuid);
            ContactDS ds = (ContactDS)LoadObjFromCache(k);
            // A miss loads from the database and caches the result. SaveContactDS does not clear
            // this entry, so callers use Refresh after saving.
            if (ds == null)
            {
                ds = new ContactDS();
                new ContactTableAdapter().FillByCustomerGUID(ds.Contact, customerGuid);
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 保存联系方式: 新的新增, 已有的 (包括以新行交来的已有联系方式) 修改
        /// </summary>
        /// <param name="ds">联系方式</param>
        public void SaveContactDS(ContactDS ds)
        {
            if (ds == null)
                return;
            ContactTableAdapter adapter = new ContactTableAdapter();
            // Each row's stored copy is looked up by ContactGUID. This lets existing contacts sent
            // as new rows be marked modified and updated rather than inserted, so it has to run
            // before Update.
            AddressLogicManager.MarkExistingRowsModified(ds.Contact, r =>
            {
                ContactDS.ContactDataTable dt = new ContactDS.ContactDataTable();
                adapter.FillByContactGUID(dt, ((ContactDS.ContactRow)r).ContactGUID);
                return dt;
            });
            adapter.Update(ds.Contact);
        }

        /// <summary>
        /// 清除会员的联系方式缓存
        /// </summary>
        /// <param name="customerGuid">会员GUID</param>
        public void Refresh(Guid customerGuid)
        {
            RemoveObjFromCache(CustomerKey(customerGuid));
        }
    }
}
