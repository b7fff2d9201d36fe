using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ReceiverDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 收件人管理: 会员的收件人, 网店可送货的国家
    /// </summary>
    public class ReceiverManager : BusinessLogicManager
    {
        private static ReceiverManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ReceiverManager";

        /// <summary>
        /// ReceiverManager的实例
        /// </summary>
        public static ReceiverManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                        instance = new ReceiverManager();
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + '.' + _classid; }
        }

        /// <summary>
        /// Common prefix of all per-customer keys, so Refresh clears every order and market
        /// combination together.
        /// </summary>
        private string CustomerKey(Guid customerGuid)
        {
            return ClassKey + ".Customer." + customerGuid.ToString();
        }

        /// <summary>
        /// 某收件人
        /// </summary>
        /// <param name="receiverGuid">收件人GUID</param>
        public ReceiverDS GetDSByReceiver(Guid receiverGuid)
        {
            ReceiverDS ds = new ReceiverDS();
            new ReceiverTableAdapter().FillByReceiverGUID(ds.Receiver, receiverGuid);
            return ds;
        }

        /// <summary>
        /// 会员的收件人: 地址簿中的, 该市场订单上的收货人和账单收件人, 以及订单 ordernumber (不为空时) 上的 (按会员缓存, Refresh 清除)
        /// </summary>
        /// <param name="customerGuid">会员GUID</param>
        /// <param name="ordernumber">订单号, 可为空</param>
        /// <param name="marketID">市场</param>
        public ReceiverDS GetDSByCustomerGuid(Guid customerGuid, string ordernumber, string marketID)
        {
            // A null or empty order number still yields a distinct key with an empty part between
            // the dots.
            string k = CustomerKey(customerGuid) + "." + ordernumber + "." + marketID;
            ReceiverDS ds = (ReceiverDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new ReceiverDS();
                new ReceiverTableAdapter().FillByCustomerGUID(ds.Receiver, customerGuid, ordernumber, marketID);
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 网店在某品牌、某市场可送货的国家 (缓存)
        /// </summary>
        /// <param name="brandID">品牌</param>
        /// <param name="marketID">市场</param>
        public ReceiverDS GetDSByEshopShippingMarket(string brandID, string marketID)
        {
            string k = ClassKey + ".Shipping." + brandID + "." + marketID;
            ReceiverDS ds = (ReceiverDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new ReceiverDS();
                new EshopShippingCountryTableAdapter().Fill(ds.EshopShippingCountry, brandID, marketID);
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 保存收件人: 新的新增, 已有的 (包括以新行交来的已有收件人) 修改
        /// </summary>
        /// <param name="ds">收件人</param>
        public void SaveReceiver(ReceiverDS ds)
        {
            if (ds == null)
                return;
            ReceiverTableAdapter adapter = new ReceiverTableAdapter();
            // Rows whose GUID already exists in the database are marked modified, so Update issues
            // UPDATE rather than INSERT. The lambda loads the stored row by GUID.
            AddressLogicManager.MarkExistingRowsModified(ds.Receiver, r =>
            {
                ReceiverDS.ReceiverDataTable dt = new ReceiverDS.ReceiverDataTable();
                adapter.FillByReceiverGUID(dt, ((ReceiverDS.ReceiverRow)r).ReceiverGUID);
                return dt;
            });
            adapter.Update(ds.Receiver);
        }

        /// <summary>
        /// 复制一个收件人及其地址 (含所在的区) 和联系方式, 都用新的GUID, 以便修改时不影响原来的订单; 返回新收件人的GUID, 没有该收件人时为 Guid.Empty
        /// </summary>
        /// <param name="sourceGuid">原收件人GUID</param>
        public Guid ReplicateReceiverID(Guid sourceGuid)
        {
            ReceiverDS source = GetDSByReceiver(sourceGuid);
            // No such receiver: nothing is copied or written.
            if (source.Receiver.Count == 0)
                return Guid.Empty;
            ReceiverDS.ReceiverRow from = source.Receiver[0];

            ReceiverDS target = new ReceiverDS();
            ReceiverDS.ReceiverRow to = target.Receiver.NewReceiverRow();
            // Copies every column, then gives the copy a new GUID so the original row is
            // untouched.
            to.ItemArray = from.ItemArray;
            to.ReceiverGUID = Guid.NewGuid();

            // Checked first because the typed AddressGUID property throws on a null value.
            if (!from.IsNull("AddressGUID"))
            {
                AddressDS address = AddressLogicManager.Instance.GetAddressDSByAddressGUID(from.AddressGUID);
                if (address.Address.Count > 0)
                {
                    AddressDS newAddress = new AddressDS();
                    Guid addressGuid = Guid.NewGuid();
                    AddressDS.AddressRow ar = newAddress.Address.NewAddressRow();
                    ar.ItemArray = address.Address[0].ItemArray;
                    ar.AddressID = addressGuid;
                    newAddress.Address.AddAddressRow(ar);
                    // Each district row is re-pointed to the new address GUID.
                    foreach (AddressDS.AddressDistrictRow district in address.AddressDistrict)
                    {
                        AddressDS.AddressDistrictRow dr = newAddress.AddressDistrict.NewAddressDistrictRow();
                        dr.ItemArray = district.ItemArray;
                        dr.AddressID = addressGuid;
                        newAddress.AddressDistrict.AddAddressDistrictRow(dr);
                    }
                    // The address is saved before the receiver, so the receiver refers to a stored
                    // address.
                    AddressLogicManager.Instance.SaveAddressDS(newAddress);
                    to.AddressGUID = addressGuid;
                }
            }

            // Checked first because the typed ContactGUID property throws on a null value.
            if (!from.IsNull("ContactGUID"))
            {
                ContactDS contact = ContactLogicManager.Instance.GetContactDSByContactGUID(from.ContactGUID);
                if (contact.Contact.Count > 0)
                {
                    ContactDS newContact = new ContactDS();
                    ContactDS.ContactRow cr = newContact.Contact.NewContactRow();
                    cr.ItemArray = contact.Contact[0].ItemArray;
                    cr.ContactGUID = Guid.NewGuid();
                    newContact.Contact.AddContactRow(cr);
                    ContactLogicManager.Instance.SaveContactDS(newContact);
                    to.ContactGUID = cr.ContactGUID;
                }
            }

            target.Receiver.AddReceiverRow(to);
            SaveReceiver(target);
            return to.ReceiverGUID;
        }

        /// <summary>
        /// 清除会员的收件人缓存
        /// </summary>
        /// <param name="customerGuid">会员GUID</param>
        public void Refresh(Guid customerGuid)
        {
            RemoveObjAllFromCache(CustomerKey(customerGuid));
        }
    }
}
