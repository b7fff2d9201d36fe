/*
 * Writes an order pulled from an outside site into the order store. The caller passes an Order
 * with buyer, receiver and item data, plus an order ID. SaveOrder first fills the header row found
 * for that ID, saving new address, contact and receiver rows and then updating the bill. It then
 * inserts the detail rows and finally runs AfterGenOrder. Problems found along the way, such as a
 * bad item code or a missing price, are written as process logs and as an order property keyed by
 * wrongMark, and the save carries on.
 */
using System;
using System.Collections.Generic;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using AddressDSTableAdapters = Tiger.EShop.Entity.AddressDSTableAdapters;
using ContactDSTableAdapters = Tiger.EShop.Entity.ContactDSTableAdapters;
using ReceiverDSTableAdapters = Tiger.EShop.Entity.ReceiverDSTableAdapters;
using OrderDSTableAdapters = Tiger.EShop.Entity.OrderDSTableAdapters;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// One purchased line. skun is the item code, which is expected to be 15 characters;
    /// item_RetailPrice is the unit price and item_Count the quantity.
    /// </summary>
    public class OrderItem
    {
        public string skun;
        public Decimal item_RetailPrice;
        public int item_Count;
    }
    /// <summary>
    /// Carries one incoming order. Dates arrive as strings and are parsed later, receive_tel may
    /// hold an "area-number" pair, and a wwsid of "NO" in any case means no card number is stored.
    /// </summary>
    public class Order
    {
        public string buyer_uin;
        public string create_time;
        public string pay_time;
        public string buyerRemark;
        public string deal_code;
        public string receive_name;
        public string receive_mobile;
        public string receive_tel;
        public string receive_postcode;
        public int cityID;
        public string receive_addr;
        public decimal freight;
        public decimal totalCash;
        public string buyer_name;
        public string dealPayType = string.Empty;
        public decimal cuponfee = 0;
        public int provinceID;
        public int districtID;
        /// <summary>
        /// Starts empty, so an order without items still saves, just with no detail rows.
        /// </summary>
        public List<OrderItem> item_list = new List<OrderItem>();
        public string genOrderError = string.Empty;
        public string wwsid = string.Empty;
    }
    public class UCOrderController : BaseNormalController
    {
        /// <summary>
        /// Property key used to flag an order with problems; each flag stores the current time as
        /// its value.
        /// </summary>
        private string wrongMark = "WRONG";
        /// <summary>
        /// The header step runs before the details, and AfterGenOrder runs last with the order's
        /// wwsid. Its result is returned as text.
        /// </summary>
        public string SaveOrder(Order order, string orderID, string site)
        {
            // Save OrderHead
            this.SaveOrderHead(order, orderID, site);
            // Save OrderDetail
            this.SaveOrderDetail(order, orderID, site);
            return AfterGenOrder(orderID, order.wwsid);
        }
        private void SaveOrderHead(Order order, string orderID, string site)
        {
            OrderDS.OrderHeaderDataTable dt = OrderManager.Instance.GetDTOrderHeader(orderID);
            // This property is written before the header lookup, so it is recorded even when no
            // header row is found.
            OrderManager.Instance.SaveOrderPropertye(orderID, wrongMark, DateTime.Now.ToString());
            // Without a header row for the ID, nothing else here happens: no receiver, header
            // fields, properties, logs or bill update.
            if (dt.Count > 0)
            {
                // save Contact/Address/Reveice
                Guid receiverID = this.SaveReceiver(order, this.SaveAdress(order, orderID), this.SaveContact(order, site));

                dt[0].GiftMessage = order.buyerRemark.Trim();
                dt[0].UserEMail = order.buyer_uin.Trim();
                // DateTime.Parse throws FormatException on text it cannot read, which stops the
                // save before the header is updated.
                dt[0].CreateDateTime = DateTime.Parse(order.create_time.Trim());
                dt[0].PaymentDateTime = DateTime.Parse(order.pay_time.Trim());
                dt[0].GoodsReceiverGUID = receiverID;
                // The same receiver is used as both goods receiver and bill receiver.
                dt[0].BillReceiverGUID = receiverID;
                // The comparison is made after upper-casing, so "no" and "No" also clear the card
                // number.
                dt[0].WWSCardNo = order.wwsid.ToUpper()== "NO" ? string.Empty : order.wwsid;
                OrderDSTableAdapters.OrderHeaderTableAdapter adapter = new OrderDSTableAdapters.OrderHeaderTableAdapter();
                adapter.Update(dt);
                // Stores the source site and the outside deal code as order properties.
                OrderManager.Instance.SaveOrderPropertye(orderID, "CFROM", site);
                OrderManager.Instance.SaveOrderPropertye(orderID, "CREFE", order.deal_code.Trim());
                OrderManager.Instance.SaveDTProcessLog("CN", "GIO", orderID, site + "订单:" + order.deal_code, "系统拉单", "N");
                if (!string.IsNullOrEmpty(order.buyerRemark))
                {
                    OrderManager.Instance.SaveDTProcessLog("CN", "GIO", orderID, "顾客备注:" + order.buyerRemark, "系统拉单", "N");
                }
                // upate bill
                this.SaveBill(order, orderID);
            }
        }
        private void SaveBill(Order order, string orderID)
        {
            // Only the first bill row for the order is updated; when none is found, the bill is
            // left as it is.
            OrderDS.BillDataTable dt = OrderManager.Instance.GetDTBillWithOutMergeOrder(orderID);
            if (dt.Count > 0)
            {
                dt[0].BillTotalAmount = order.totalCash;
                dt[0].ShippingCost = order.freight;
                dt[0].CouponAmount = order.cuponfee;
                // A coupon amount above zero is also logged on the order.
                if (order.cuponfee > 0)
                {
                    OrderManager.Instance.SaveDTProcessLog("CN", "GIO", orderID, "使用联合商城现金券 金额为：" + order.cuponfee, "系统拉单", "N");
                }
                dt[0].PayMethodID = order.dealPayType;
                OrderDSTableAdapters.BillTableAdapter adapter = new OrderDSTableAdapters.BillTableAdapter();
                adapter.Update(dt);
            }
        }
        private Guid SaveAdress(Order order, string orderID)
        {
            // The address GUID is generated here so that the district row and the receiver can
            // both reference it.
            Guid addressID = Guid.NewGuid();
            // save address
            AddressDS.AddressDataTable dt = new AddressDS.AddressDataTable();
            AddressDS.AddressRow row = dt.NewAddressRow();
            row.AddressID = addressID;
            row.CityID = order.cityID;
            row.PostCode = order.receive_postcode.Trim();
            row.DetailAddress = order.receive_addr.Trim();
            dt.Rows.Add(row);
            AddressDSTableAdapters.AddressTableAdapter adapter = new AddressDSTableAdapters.AddressTableAdapter();
            adapter.Update(dt);
            // save address district
            if (order.districtID != 0)
            {
                AddressDS.AddressDistrictDataTable dtDistrict = new AddressDS.AddressDistrictDataTable();
                AddressDS.AddressDistrictRow rowDistirct = dtDistrict.NewAddressDistrictRow();
                rowDistirct.AddressID = addressID;
                rowDistirct.DistrictID = order.districtID;
                dtDistrict.Rows.Add(rowDistirct);
                AddressDSTableAdapters.AddressDistrictTableAdapter adapterDistrict = new AddressDSTableAdapters.AddressDistrictTableAdapter();
                adapterDistrict.Update(dtDistrict);
            }
            return addressID;
        }
        private Guid SaveContact(Order order, string site)
        {
            Guid contactID = Guid.NewGuid();
            // save contact
            ContactDS.ContactDataTable contact = new ContactDS.ContactDataTable();
            ContactDS.ContactRow contactRow = contact.NewContactRow();
            contactRow.ContactGUID = contactID;
            contactRow.Mobile = order.receive_mobile.Trim();
            // A number with exactly one hyphen splits into area prefix and number: "021-12345678"
            // gives prefix "021" and number "12345678". No hyphen, or more than one as in
            // "86-21-1234", keeps the whole trimmed text as the number with an empty prefix.
            string[] telStr = order.receive_tel.Trim().Split('-');
            if (telStr.Length == 2)
            {
                contactRow.PrimaryTelephone = telStr[1];
                contactRow.PrimaryTelephoneAreaPerfix = telStr[0];
            }
            else
            {
                contactRow.PrimaryTelephone = order.receive_tel.Trim();
                contactRow.PrimaryTelephoneAreaPerfix = string.Empty;
            }
            // Fields that have no source value are set to empty strings rather than left unset.
            contactRow.PrimaryTelephoneCountryPerfix = string.Empty;
            contactRow.EmailAddress = order.buyer_uin.Trim();
            contactRow.IM = string.Empty;
            contactRow.MobileAreaPerfix = string.Empty;
            contactRow.MobileCountryPerfix = string.Empty;
            contactRow.SecondaryTelephone = string.Empty;
            contactRow.SecondaryTelephoneAreaPerfix = string.Empty;
            contactRow.SecondaryTelephoneCountryPerfix = string.Empty;
            contact.Rows.Add(contactRow);
            ContactDSTableAdapters.ContactTableAdapter adapterContact = new ContactDSTableAdapters.ContactTableAdapter();
            adapterContact.Update(contact);
            return contactID;
        }
        private Guid SaveReceiver(Order order, Guid addressID, Guid contactID)
        {
            Guid receiverID = Guid.NewGuid();
            // save receiver
            ReceiverDS.ReceiverDataTable receiver = new ReceiverDS.ReceiverDataTable();
            ReceiverDS.ReceiverRow receiverRow = receiver.NewReceiverRow();
            receiverRow.ReceiverGUID = receiverID;
            receiverRow.ContactGUID = contactID;
            receiverRow.AddressGUID = addressID;
            // The full receiver name goes into LastName, while FirstName and MiddleName stay
            // empty.
            receiverRow.LastName = order.receive_name.Trim();
            receiverRow.BestPostTime = string.Empty;
            receiverRow.FirstName = string.Empty;
            receiverRow.MiddleName = string.Empty;
            receiverRow.ReceiverLocationType = string.Empty;
            receiverRow.Remark = order.buyerRemark.Trim();
            receiver.Rows.Add(receiverRow);
            ReceiverDSTableAdapters.ReceiverTableAdapter adapterReceiver = new ReceiverDSTableAdapters.ReceiverTableAdapter();
            adapterReceiver.Update(receiver);
            return receiverID;
        }
        /// <summary>
        /// Builds all detail rows in memory and writes them with one adapter update after the loop.
        /// </summary>
        private void SaveOrderDetail(Order order, string orderID, string site)
        {
            OrderDS.OrderDetailDataTable dt = new OrderDS.OrderDetailDataTable();
            foreach (OrderItem item in order.item_list)
            {
                OrderDS.OrderDetailRow row = dt.NewOrderDetailRow();
                row.Brand = "GIO";
                row.Market = "CN";
                row.OrderID = orderID;
                row.OriginPrice = 0;
                row.PackagePrice = 0;
                // A 15-character skun is taken as is. Any other non-empty length flags the order
                // and is logged. A longer code is cut to its first 15 characters, so 17 characters
                // become 15, and a shorter one is kept unchanged.
                if(item.skun.Length!=15 &&item.skun.Length>0)
                {
                    OrderManager.Instance.SaveOrderPropertye(orderID, wrongMark, DateTime.Now.ToString());
                    OrderManager.Instance.SaveDTProcessLog("CN", "GIO", orderID, "skun号错误，原信息：" + item.skun, "拉单错误", "N");
                    row.ProductID = item.skun.Length > 15 ? item.skun.Substring(0, 15) :item.skun;
                }
                else if(item.skun.Length==0)
                {
                    OrderManager.Instance.SaveOrderPropertye(orderID, wrongMark, DateTime.Now.ToString());
                    OrderManager.Instance.SaveDTProcessLog("CN", "GIO", orderID, "skun号为空，原信息：" + item.skun, "拉单错误", "N");
                    row.ProductID = string.Empty;
                }
                else
                {
                    row.ProductID = item.skun;
                }
                
                decimal price = 0;
                // The price lookup uses the first 11 characters of the skun, or the whole skun
                // when it is shorter.
                string styleColor = item.skun.Length >= 11 ? item.skun.Substring(0, 11) : item.skun;
                ProductDS.PriceDataTable priceDt = ProductManager.Instance1.GetUmPrice(styleColor,"");
                if (priceDt.Rows.Count > 0)
                {
                    price = priceDt[0].OriPrice;
                }
                // A price of zero is treated like a missing one: both prices stay zero and the
                // order is flagged.
                if (price != 0)
                {
                    row.OriginPrice = price;
                    row.PackagePrice = price;
                }
                else
                {
                    row.OriginPrice = 0;
                    row.PackagePrice = 0;
                    OrderManager.Instance.SaveOrderPropertye(orderID, wrongMark, DateTime.Now.ToString());
                    OrderManager.Instance.SaveDTProcessLog("CN", "GIO", orderID, "找不到原价钱，原信息：" + item.skun, "拉单错误", "N");
                }
                // The retail price fills both NewPrice and FinialPrice. The subtotal is price
                // times count, for example 199.00 times 2 gives 398.00.
                row.NewPrice = item.item_RetailPrice;
                row.FinialPrice = item.item_RetailPrice;
                row.Qty = item.item_Count;
                row.SubTotalAmount = item.item_RetailPrice * item.item_Count;
                // The same fixed codes are written on every detail row.
                row.ShipID = "ME";
                row.PromotionID = string.Empty;
                row.MemberDiscountEnable = "N";
                row.Type = "G";
                row.UnitPoint = 0;
                row.SubTotalPoint = 0;
                row.SaleOrReturn = "S";
                dt.Rows.Add(row);
            }
            OrderDSTableAdapters.OrderDetailTableAdapter adapter = new OrderDSTableAdapters.OrderDetailTableAdapter();
            adapter.Update(dt);
        }
        /// <summary>
        /// Runs the adapter's AfterGenOrder with an empty market and returns its result as a
        /// string.
        /// </summary>
        public string AfterGenOrder(string orderID, string wwsID)
        {
            OrderDSTableAdapters.OrderHeaderTableAdapter adapter = new OrderDSTableAdapters.OrderHeaderTableAdapter();
            return adapter.AfterGenOrder(orderID, wwsID, string.Empty).ToString();
        }

        /// <summary>
        /// Works like the two-argument overload but passes the given market through.
        /// </summary>
        public string AfterGenOrder(string orderID, string wwsID,string market)
        {
            OrderDSTableAdapters.OrderHeaderTableAdapter adapter = new OrderDSTableAdapters.OrderHeaderTableAdapter();
            return adapter.AfterGenOrder(orderID, wwsID, market).ToString();
        }
    }
}
