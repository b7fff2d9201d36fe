/*
 * Serves order work for the current market, customer and promotion code. It wraps OrderManager and
 * the other managers to load, save, cancel and total orders. It works out how much of an order may
 * be paid with points or e-money from market configuration, and it formats receiver names, phones
 * and addresses. It also turns an order's pay method into the form markup and onClickScript a page
 * needs to start online payment. Market settings and customer type are read through controllers
 * that the factory creates on every access, so nothing is cached between calls. The payment
 * builders read OrderHeader[0] and Bill[0], so callers must pass an order that has both rows.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Collections.Generic;
using System.Xml;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// Every call is scoped by CurrentMarketID, CustomerGuid, PromotionCode, CurrentBrandID and
    /// CustomerLevelID, none of which are declared here. Market codes such as "TW", "CN" and "HK"
    /// switch behaviour in several methods, so a new market falls through to the default branches.
    /// </summary>
    public class SCOrderController : BaseNormalController
    {
       #region 折扣的枚举SCOrderController.DiscountType
        /// <summary>
        /// Discount kinds held as integers. Apart from ForFree at 0, each value is a distinct power
        /// of two, so values can be OR-ed together and tested bit by bit without overlap. For
        /// example, MemberDiscount | AlipayDiscount is 130 and can be split back into 2 and 128.
        /// The value 1 is not assigned.
        /// </summary>
        public enum DiscountType
        {
            ForFree = 0,
            MemberDiscount = 2,
            PriceDown = 4,
            WWSMemberDiscount = 8,
            PriceDownDiscount = 16,
            WWSBirthDiscount = 32,
            BackOrderDiscount = 64,
            AlipayDiscount = 128

        }
        #endregion

        #region 属性
        /// <summary>
        /// 配置文件Controller
        /// </summary>
        public SCConfigurationController ConfigurationController
        {
            get
            {
                // A new controller is requested from the factory on every read, keyed by market,
                // language, customer and promotion code. Callers that read several settings in a
                // row therefore make one factory call per read.
                return NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
            }
        }

        /// <summary>
        /// 客户Controller
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // Unlike ConfigurationController, no language is passed: this controller is keyed
                // by market, customer and promotion code only. It is also requested anew on every
                // read.
                SCCustomerController controller = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return controller;
            }
        }
        #endregion

        #region 订单方法
        /// <summary>
        /// 根据订单ID得到订单信息
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public OrderDS GetDSOrder(string orderID)
        {
            // The current CustomerGuid and PromotionCode are passed along with the id. Every
            // method below that takes an orderID string loads its order through here.
            return OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
        }
        /// <summary>
        /// 得到修改后的订单信息（根据中间表信息复原到旧的信息），用在CheckOut帮客户下单上
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public OrderDS GetDSModifyOrder(string orderID)
        {
            return OrderManager.Instance.GetDSModifyOrder(orderID, CustomerGuid, PromotionCode);
        }
        /// <summary>
        /// 得到所有的Order参数
        /// </summary>
        /// <returns></returns>
        public OrderDS GetOptions()
        {
            // Option tables such as PayMethod are loaded per market. GetPayMethodName and
            // GetDefaultPayMethodID take their PayMethod table from this call.
            return OrderManager.Instance.GetDSOptions(CurrentMarketID);
        }
        public OrderDS GetDSHistoryOrders()
        {
            // Loads every order of the current customer in the current market. GetLastReceiverGUID
            // runs the same query and sorts the rows itself.
            OrderDS ds = OrderManager.Instance.GetDSOrders(CustomerGuid, CurrentMarketID);
            return ds;
        }
        public bool IsFirstOrder()
        {
            return true;
        }
        /// <summary>
        /// 根据订单中的推荐号，找出推荐订单的信息
        /// </summary>
        /// <returns></returns>
        public OrderDS GetLinkFromOrders()
        {
            // A separate customer controller is built only to read SimpleID, which is passed on as
            // the link-from key.
            SCCustomerController customerController = NormalControllerFactory<SCCustomerController>.CreateController(this.CurrentMarketID, this.CustomerGuid, this.PromotionCode);

            return OrderManager.Instance.GetDSOrdersByLinkFrom(this.CurrentMarketID, CustomerGuid, customerController.SimpleID, PromotionCode);
        }
        /// <summary>
        /// 得到能积分的最大额度
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public decimal MaxPointsCanBeUse(string orderID)
        {
            // Loads the order and defers to the OrderDS overload, so both overloads give the same
            // result for the same data.
            OrderDS ds = GetDSOrder(orderID);
            return MaxPointsCanBeUse(ds);
        }
        /// <summary>
        /// 会员的生日当日CN MKT会员不可使用折扣额度购买商品，尽管有默认折扣
        /// （香港也是这样的处理）
        /// </summary>
        /// <param name="orderDS"></param>
        /// <returns></returns>
        public decimal MaxPointsCanBeUse(OrderDS orderDS)
        {
            // Holds the amount the points cap is based on. The gift-certificate, birthday and
            // promotion-customer rules below can each force it to zero.
            decimal canBeUsePoints = decimal.Zero;
            bool haveGiftCert = false;

            foreach (OrderDS.OrderDetailRow row in orderDS.OrderDetail)
            {
                // Outside TW, a Type "X" row adds its amount and stops the loop; haveGiftCert then
                // zeroes the whole sum, so one such row anywhere disables points. In TW every row
                // is summed and Type is not checked.
                if (this.CurrentMarketID != "TW")
                {
                    canBeUsePoints += row.SubTotalAmount;
                    if (row.Type == "X") { haveGiftCert = true; break; }
                }
                else
                {
                    canBeUsePoints += row.SubTotalAmount;
                }
            }

            // A zero minimum from configuration is replaced by 1, so the divisor in the return
            // line is non-zero and each whole unit counts.
            decimal pointLeastAmount = (this.PointsLeastAmount != decimal.Zero) ? this.PointsLeastAmount : 1;
            // This runs after the loop, so the partial sum built before the break is discarded.
            if (haveGiftCert) canBeUsePoints = decimal.Zero;

            // Reads the order's "USBRT" property, which needs OrderHeader[0] to exist. The
            // birthday rule below applies only when this property is present and its value is "Y".
            OrderDS.OrderPropertyRow orderPropertyRow = orderDS.OrderProperty.FindByOrderIDKey(orderDS.OrderHeader[0].OrderID, "USBRT");
            // Birthday rule: outside TW, if today is the member's birthday and the order carries
            // USBRT = "Y", no points may be used at all.
            if (canBeUsePoints > decimal.Zero && this.IsMemberBirthdayToday() && CurrentMarketID != "TW" && orderPropertyRow != null && orderPropertyRow.Value == "Y") canBeUsePoints = decimal.Zero;

            //是否是活动会员
            SCCustomerController.CustomerType customerType = this.CustomerController.GetCustomerType(false);

            // Customers of type Promotion get no points allowance outside TW. TW skips this rule,
            // as it skips the other two.
            if (customerType == SCCustomerController.CustomerType.Promotion && CurrentMarketID != "TW")
            {
                canBeUsePoints = decimal.Zero;
            }

            // Convert.ToInt32 rounds each decimal to the nearest integer, with halves going to
            // even, before the integer division, so only whole multiples of the minimum count.
            // Example: sum 1234.6 becomes 1235; with a minimum of 100 that gives 12 units. The
            // result is 12 × PointsPercentageInOrder × PointsToMoneyExchangeRate, so with 50 and
            // 0.01 it is 6.
            return ((int)(Convert.ToInt32(canBeUsePoints) / Convert.ToInt32(pointLeastAmount))) * PointsPercentageInOrder * PointsToMoneyExchangeRate;
        }
        /// <summary>
        /// 得到能使用E-MONEY的最大额度
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public decimal MaxEMoneyCanBeUse(string orderID)
        {
            // Same loading path as MaxPointsCanBeUse(string).
            OrderDS ds = GetDSOrder(orderID);
            return MaxEMoneyCanBeUse(ds);
        }
        /// <summary>
        /// 得到能使用E-MONEY的最大额度
        /// </summary>
        /// <param name="orderDS"></param>
        /// <returns></returns>
        public decimal MaxEMoneyCanBeUse(OrderDS orderDS)
        {
            // Sum of the amounts eligible for e-money. The gift-certificate, birthday and
            // promotion rules zero it in the same way as the points cap.
            decimal canBeUseEMoneys = decimal.Zero;
            bool haveGiftCert = false;
            foreach (OrderDS.OrderDetailRow row in orderDS.OrderDetail)
            {
                // Outside TW, only rows of Type "G" that pass the MemberDiscountEnable test add to
                // the sum, and a Type "X" row sets haveGiftCert and stops the loop. In TW every
                // row's SubTotalAmount counts.
                if (this.CurrentMarketID != "TW")
                {
                    if (Convert.ToChar(row.MemberDiscountEnable) == 2 && row.Type == "G") canBeUseEMoneys += row.SubTotalAmount;
                    if (row.Type == "X") { haveGiftCert = true; break; }
                }
                else
                {
                    canBeUseEMoneys += row.SubTotalAmount;
                }
            }

            // A zero minimum is replaced by 1 to keep the divisor non-zero.
            decimal emoneyLeastAmount = (this.EMoneyLeastAmount != decimal.Zero) ? this.EMoneyLeastAmount : 1;
            // Discards whatever was summed before the Type "X" row broke the loop.
            if (haveGiftCert) canBeUseEMoneys = decimal.Zero;

            //是否是使用生日当天折扣
            if (canBeUseEMoneys > decimal.Zero && this.IsMemberBirthdayToday() && CurrentMarketID != "TW") canBeUseEMoneys = decimal.Zero;

            //是否是活动会员
            SCCustomerController.CustomerType customerType = this.CustomerController.GetCustomerType(false);

            // Unlike the points version, the birthday check above does not look at the USBRT
            // property, so outside TW a birthday alone zeroes e-money. Promotion customers are
            // then zeroed as well.
            if (customerType == SCCustomerController.CustomerType.Promotion && CurrentMarketID != "TW")
            {
                canBeUseEMoneys = decimal.Zero;
            }


            // Uses the same rounding and integer division as the points cap. The unit count is
            // scaled only by EMoneyPercentageInOrder, with no exchange rate. Example: sum 480 with
            // minimum 50 gives 9.6, truncated to 9, so the result is 9 × EMoneyPercentageInOrder.
            return ((int)(Convert.ToInt32(canBeUseEMoneys) / Convert.ToInt32(emoneyLeastAmount))) * EMoneyPercentageInOrder;
        }
        /// <summary>
        /// 保存修改后的订单信息
        /// </summary>
        /// <param name="order"></param>
        public void Save(OrderDS order)
        {
            // Persists the whole OrderDS for the current market. CancelOrder relies on this call
            // to store the new status.
            OrderManager.Instance.UpdateOrderInformation(order, CurrentMarketID);
        }
        /// <summary>
        /// 从缓存中删除订单信息
        /// </summary>
        /// <param name="order"></param>
        public void RemoveCache(OrderDS order)
        {
            OrderManager.Instance.RemoveOrderCache(order, CurrentMarketID);
        }
        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="order"></param>
        public void CancelOrder(OrderDS order)
        {
            // An order with no header row is ignored silently; no error is raised.
            if(order.OrderHeader.Count<=0) return;
            // Statuses "B" and "A" can always be cancelled. Status "P" can be cancelled only when
            // exactly one OrderProperty row has Key 'CFROM' and Value 'TIGERPOS'. Any other status
            // leaves the order and all balances untouched.
            bool canCancel = false;
            //在这里要判断订单是否属于可取消的范围
            if (order.OrderHeader[0].Status == "B" || order.OrderHeader[0].Status == "A")
            {
                canCancel = true;
            }
            else if (order.OrderHeader[0].Status == "P" && ((System.Data.DataTable)order.OrderProperty).Select("Key='CFROM' AND Value='TIGERPOS'").Length == 1)
            {
                canCancel = true;
            }

            if (canCancel)
            {
                // Status "X" marks the cancellation. It is written to storage only by the Save
                // call after the inventory loop.
                order.OrderHeader[0].Status = "X";
                // Inventory is refreshed once per detail row using the first 11 characters of
                // ProductID. ProductID needs at least 11 characters or Substring throws. Repeated
                // products trigger repeated refreshes.
                foreach (OrderDS.OrderDetailRow row in order.OrderDetail)
                {
                    //刷新可用库存
                    InventoryManager.Instance.RefreshAvailableInventory(this.CurrentMarketID, row.ProductID.Substring(0, 11));
                }
                // After saving, the code refreshes on-hand stock, then the customer's points
                // balance, then the order's cash balance, in that order. None of these run when
                // the order could not be cancelled.
                this.Save(order);

                //刷新ON_HAND
                ProductManager.Instance.RefreshProductOnhand();
                
                //刷新POINTS_BALANCE
                CustomerLogicManager.Instance.RefreshPointsBalance(CustomerGuid, CurrentMarketID);
                
                //刷新CASH_BALANCE
                OrderManager.Instance.RefreshCashBalance(order.OrderHeader[0].OrderID);
            }
        }
        /// <summary>
        /// 根据payMethodID得到payMethodName
        /// </summary>
        /// <param name="payMethod"></param>
        /// <returns></returns>
        public string GetPayMethodName(string payMethod)
        {
            // Loads the whole option set for the market on every call. payMethod must match a
            // PayMethod row, or row is null and reading Name throws.
            OrderDS orderDS = GetOptions();
            OrderDS.PayMethodRow row = orderDS.PayMethod.FindByPayMethodID(payMethod);
            return row.Name;
        }
        /// <summary>
        /// 根据BackOrderType得到BackOrderTypeName
        /// </summary>
        /// <param name="backOrderType"></param>
        /// <returns></returns>
        public string GetBackOrderTypeName(string backOrderType)
        {
            // Only the back-order codes "1024" and "2048" have text resources. Any other value,
            // including null, yields an empty string.
            switch (backOrderType)
            {
                case "1024":
                    return GetLangResource("CheckOut_PreSaleOption1024");
                case "2048":
                    return GetLangResource("CheckOut_PreSaleOption2048");
                default:
                    return "";

            }

        }
        /// <summary>
        /// 判断是否使用生日折扣
        /// </summary>
        /// <param name="use"></param>
        /// <returns></returns>
        public string GetUseBirthDayDiscountName(bool use)
        {
            if (use)
            {
                return GetLangResource("CheckOut_UseBirthDayDiscount");
            }
            else
            {
                return GetLangResource("CheckOut_dontUseBirthDayDiscount");
            }
        }
        /// <summary>
        /// 获得订单的配送收货地址
        /// </summary>
        /// <param name="receiverGuid"></param>
        /// <returns></returns>
        public List<string> GetReceiverAddress(Guid receiverGuid)
        {
            // When found, the result holds three strings in this order: the address's CityID, the
            // district's DistrictID, then DetailAddress. Null means the receiver or its address
            // records were not found.
            List<string> returnList = new List<string>();
            ReceiverDS ds = ReceiverManager.Instance.GetDSByReceiver(receiverGuid);
            // Anything other than exactly one receiver row, including none, returns null.
            if (ds.Receiver.Count != 1)
            {
                return null;
            }
            ReceiverDS.ReceiverRow receiverRow = ds.Receiver[0];

            //查看Address表
            AddressDS addressDS = AddressLogicManager.Instance.GetAddressDSByAddressGUID(receiverRow.AddressGUID);
            //得到相应的记录
            AddressDS.AddressRow addressRow = addressDS.Address.FindByAddressID(receiverRow.AddressGUID);
            // Both lookups use the receiver's AddressGUID as the key. Either can be null when the
            // address data set lacks that row.
            AddressDS.AddressDistrictRow districtRow = addressDS.AddressDistrict.FindByAddressID(receiverRow.AddressGUID);
            //两张表都有记录记录才处理
            if (addressRow != null && districtRow != null && addressRow != null)
            {
                // The first entry holds CityID converted to text.
                string strProvince = addressRow.CityID.ToString();

                string strDistrict = districtRow.DistrictID.ToString();

                string strAddress = addressRow.DetailAddress;

                returnList.Add(strProvince);
                returnList.Add(strDistrict);
                returnList.Add(strAddress);
                return returnList;
            }
            // Reached when either address lookup returned null.
            return null;
        }

        /// <summary>
        /// 得到Order的Receiver的Name
        /// </summary>
        /// <param name="receiverGuid"></param>
        /// <returns></returns>
        public string GetReceiverName(Guid receiverGuid)
        {
            // Any count of receiver rows other than one gives an empty string. That is the same
            // value returned when any formatting step below throws.
            ReceiverDS ds = ReceiverManager.Instance.GetDSByReceiver(receiverGuid);
            if (ds.Receiver.Count != 1)
            {
                return "";
            }
            ReceiverDS.ReceiverRow receiverRow = ds.Receiver[0];

            //查看Address表
            AddressDS addressDS = AddressLogicManager.Instance.GetAddressDSByAddressGUID(receiverRow.AddressGUID);
            //得到相应的记录
            AddressDS.AddressRow addressRow = addressDS.Address.FindByAddressID(receiverRow.AddressGUID);

            //查看Contact表
            ContactDS contactDS = ContactLogicManager.Instance.GetContactDSByContactGUID(receiverRow.ContactGUID);
            //得到相应的记录
            ContactDS.ContactRow contactRow = contactDS.Contact.FindByContactGUID(receiverRow.ContactGUID);

            //去掉null
            try //receiver's name
            {
                string strReceivereName = "";
                // Name parts are joined with single spaces and null parts become empty. A missing
                // middle name therefore leaves two spaces, e.g. "Ann  Lee".
                strReceivereName = string.Format("{0} {1} {2}", receiverRow.IsFirstNameNull() ? string.Empty : receiverRow.FirstName, receiverRow.IsMiddleNameNull() ? string.Empty : receiverRow.MiddleName, receiverRow.IsLastNameNull() ? string.Empty : receiverRow.LastName);

                string strAddress = "";
                // Builds province, city and first-district local names, separated by spaces; the
                // district part is empty when the address has no district rows. A null addressRow,
                // CityRow or ProvinceRow throws and falls to the catch. Markets other than CN and
                // TW then blank this region text.
                strAddress = string.Format("{0} {1} {2}", addressRow.CityRow.ProvinceRow.IsLocalNameNull() ? string.Empty : addressRow.CityRow.ProvinceRow.LocalName, addressRow.CityRow.IsLocalNameNull() ? string.Empty : addressRow.CityRow.LocalName, (addressRow.GetAddressDistrictRows().Length>0)?(addressRow.GetAddressDistrictRows()[0].DistrictRow.LocalName):string.Empty);

                //UI界面只取了省、市
                if (CurrentMarketID != "CN" && CurrentMarketID != "TW") { strAddress = ""; }

                //generate mobile number
                string mobile = string.Empty;
                // The mobile number is formatted only when non-blank. A country prefix equal to
                // "86" is dropped; other country prefixes and the area prefix are kept, each
                // followed by a space. Example: prefix "852", no area prefix and number "12345678"
                // give "852  12345678".
                if (!contactRow.IsMobileNull() && contactRow.Mobile.Trim().Length > 0)
                    mobile = string.Format("{0} {1} {2}", contactRow.IsMobileCountryPerfixNull() ? string.Empty : (contactRow.MobileCountryPerfix.Equals("86") ? string.Empty : contactRow.MobileCountryPerfix), contactRow.IsMobileAreaPerfixNull() ? string.Empty : contactRow.MobileAreaPerfix, contactRow.Mobile);

                string strPrimary = string.Empty;
                // Primary and secondary telephones follow the same prefix rules as the mobile
                // number.
                if (!contactRow.IsPrimaryTelephoneNull() && contactRow.PrimaryTelephone.Trim().Length > 0)
                    strPrimary = string.Format("{0} {1} {2}", contactRow.IsPrimaryTelephoneCountryPerfixNull() ? string.Empty : (contactRow.PrimaryTelephoneCountryPerfix.Equals("86") ? string.Empty : contactRow.PrimaryTelephoneCountryPerfix), contactRow.IsPrimaryTelephoneAreaPerfixNull() ? string.Empty : contactRow.PrimaryTelephoneAreaPerfix, contactRow.PrimaryTelephone);

                string strSecondary = string.Empty;
                if (!contactRow.IsSecondaryTelephoneNull() && contactRow.SecondaryTelephone.Trim().Length > 0)
                    strSecondary = string.Format("{0} {1} {2}", contactRow.IsSecondaryTelephoneCountryPerfixNull() ? string.Empty : (contactRow.SecondaryTelephoneCountryPerfix.Equals("86") ? string.Empty : contactRow.SecondaryTelephoneCountryPerfix), contactRow.IsSecondaryTelephoneAreaPerfixNull() ? string.Empty : contactRow.SecondaryTelephoneAreaPerfix, contactRow.SecondaryTelephone);

                // Non-empty phone strings are trimmed and joined with one space in the order
                // primary, secondary, mobile. Empty ones are skipped, so they add no extra spaces.
                string telphone = (strPrimary.Length > 0 ? strPrimary.Trim() + " " : string.Empty) + (strSecondary.Length > 0 ? strSecondary.Trim() + " " : string.Empty) + (mobile.Length > 0 ? mobile.Trim() : string.Empty);

                string strPostCode = addressRow.IsPostCodeNull() ? string.Empty : addressRow.PostCode;

                string strDetailAddress = addressRow.IsDetailAddressNull() ? string.Empty : addressRow.DetailAddress;

                // The final text is region, name, detail address and phones, separated by spaces.
                // Empty parts still leave their separating space.
                return strAddress + " " + strReceivereName + " " + strDetailAddress + " " + telphone;
            }
            catch
            {
                // Any exception while formatting, for example from a missing contactRow or
                // addressRow, yields an empty string instead of propagating.
                return "";
            }
        }
        /// <summary>
        /// Fills the seven ref outputs for a receiver. Each value is computed in its own try block,
        /// so a failure in one blanks only that field while the others are still filled.
        /// </summary>
        public void FillReceiverInfo(Guid receiverGuid, ref string receiverName, ref string receiverMobile, ref string receiverCountry, ref string receiverProvince, ref string receiverCity, ref string address, ref string zipCode)
        {
            ReceiverDS ds = ReceiverManager.Instance.GetDSByReceiver(receiverGuid);
            // Without exactly one receiver row, every output is set to an empty string before
            // returning, so callers never see the values they passed in.
            if (ds.Receiver.Count != 1)
            {
                receiverName = "";
                receiverMobile = "";
                receiverCountry = "";
                receiverProvince = "";
                receiverCity = "";
                address = "";
                zipCode = "";

                return;
            }

            ReceiverDS.ReceiverRow receiverRow = ds.Receiver[0];

            //查看Address表
            AddressDS addressDS = AddressLogicManager.Instance.GetAddressDSByAddressGUID(receiverRow.AddressGUID);
            //得到相应的记录
            AddressDS.AddressRow addressRow = addressDS.Address.FindByAddressID(receiverRow.AddressGUID);

            //查看Contact表
            ContactDS contactDS = ContactLogicManager.Instance.GetContactDSByContactGUID(receiverRow.ContactGUID);
            //得到相应的记录
            ContactDS.ContactRow contactRow = contactDS.Contact.FindByContactGUID(receiverRow.ContactGUID);

            //去掉null

            try
            {
                receiverName = string.Format("{0} {1} {2}", receiverRow.IsFirstNameNull() ? string.Empty : receiverRow.FirstName, receiverRow.IsMiddleNameNull() ? string.Empty : receiverRow.MiddleName, receiverRow.IsLastNameNull() ? string.Empty : receiverRow.LastName);
            }
            catch
            {
                receiverName = "";
            }
            try
            {
                receiverMobile = string.Empty;
                // Uses the same "86" prefix rule as GetReceiverName, but the parts are
                // concatenated with no spaces: prefix "852" and number "12345678" give
                // "85212345678". A blank mobile keeps the empty string set just above.
                if (!contactRow.IsMobileNull() && contactRow.Mobile.Trim().Length > 0)
                    receiverMobile = string.Format("{0}{1}{2}", contactRow.IsMobileCountryPerfixNull() ? string.Empty : (contactRow.MobileCountryPerfix.Equals("86") ? string.Empty : contactRow.MobileCountryPerfix), contactRow.IsMobileAreaPerfixNull() ? string.Empty : contactRow.MobileAreaPerfix, contactRow.Mobile);
            }
            catch
            {
                receiverMobile = "";
            }
            try
            {
                zipCode = addressRow.IsPostCodeNull() ? string.Empty : addressRow.PostCode;
            }
            catch
            {
                zipCode = "";
            }
            try
            {
                address = addressRow.IsDetailAddressNull() ? string.Empty : addressRow.DetailAddress;
            }
            catch
            {
                address = "";
            }
            try
            {
                // Country, province and city are read by following CityRow, then ProvinceRow, then
                // CountryRow. Any null link in that chain throws, and the catch leaves that output
                // empty.
                receiverCountry = addressRow.CityRow.ProvinceRow.CountryRow.LocalName.Trim();
            }
            catch
            {
                receiverCountry = "";
            }
            try
            {
                receiverProvince = addressRow.CityRow.ProvinceRow.LocalName.Trim();
            }
            catch
            {
                receiverProvince = "";
            }
            try
            {
                receiverCity = addressRow.CityRow.LocalName.Trim();
            }
            catch
            {
                receiverCity = "";
            }
        }

        /// <summary>
        /// 得到在线支付的脚本
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <param name="url">使用网络银联时，判断是url 还是 Script</param>
        /// <returns>在线支付的跳转到第三方的Script和表单</returns>
        public string GetOnlinePaymentGateWayScript(OrderDS orderDS, ref string onClickScript, bool url = false)
        {
            string returnString;
            // Dispatch is by the pay method ID of the first Bill row. Each builder returns form
            // markup or an empty string, and sets onClickScript, the script the page runs to start
            // payment. Only the "FOC" and "FOS" builders receive the url flag. Unknown IDs clear
            // both outputs.
            switch (orderDS.Bill[0].PayMethodID)
            {
                case "GDU":
                    returnString = CapinfoPayment(orderDS, ref onClickScript);
                    break;
                case "HIT":
                    returnString = HiTrustPayment(orderDS, ref onClickScript);
                    break;
                case "HSB":
                    returnString = HSBCPayment(orderDS, ref onClickScript);
                    break;
                case "FOC":
                    // "FOC" and "FOS" share FocasPayment; the code is passed on so it can choose
                    // the submit endpoint.
                    returnString = FocasPayment(orderDS, "FOC", ref onClickScript, url);
                    break;
                case "FOS":
                    returnString = FocasPayment(orderDS, "FOS", ref onClickScript, url);
                    break;
                case "GAL":
                    returnString = Alipay1(orderDS, ref onClickScript);
                    break;
                case "GCU":
                    returnString = ChinaUnionPay(orderDS, ref onClickScript);//中国银联24
                    break;

                case "KQP":
                    returnString = _99Bill(orderDS, ref onClickScript);
                    break;
                case "KQC":
                    returnString = _99BillCredit(orderDS, ref onClickScript);
                    break;
                case "PAN":
                    returnString = PingAnPay(orderDS, ref onClickScript);
                    break;
                case "PAY":
                    returnString = PayPal(orderDS, ref onClickScript);
                    break;
                case "CMB":
                    returnString = CMBChinaPay(orderDS, ref onClickScript);
                    break;
                case "JPG":
                    returnString = Jetco(orderDS, ref onClickScript);
                    break;
                case "KQF":
                    returnString = AlipayFastPay(orderDS, ref onClickScript);
                    break;
                default:
                    returnString = "";
                    onClickScript = "";
                    break;
            }
            // A zero bill total clears both outputs after the builder has already run, so nothing
            // is submitted for a free order. Work the builder did, such as reading receiver data,
            // still happens.
            if (orderDS.Bill[0].BillTotalAmount == decimal.Zero)
            {
                returnString = "";
                onClickScript = "";
            }
            return returnString;
        }

        /// <summary>
        /// PayPal支付方法
        /// </summary>
        /// <param name="orderDS"></param>
        /// <param name="onClickScript"></param>
        /// <returns></returns>
        public string PayPal(OrderDS orderDS, ref string onClickScript)
        {
            // Redirects to a relative page with the order ID in the query. No markup is needed, so
            // the returned string is empty.
            string order_id = orderDS.OrderHeader[0].OrderID;
            string pay_url = "../Paypal/expresscheckout.aspx?OrderID=" + order_id;
            onClickScript = "window.location.href = '" + pay_url + "';";
            return "";
        }

        /// <summary>
        /// JETCO支付方法
        /// </summary>
        /// <param name="orderDS"></param>
        /// <param name="onClickScript"></param>
        /// <returns></returns>
        public string Jetco(OrderDS orderDS, ref string onClickScript)
        {
            // Same pattern as PayPal, with a different relative page.
            string order_id = orderDS.OrderHeader[0].OrderID;
            string pay_url = "../JETCO/JetcoOrder.aspx?OrderID=" + order_id;
            onClickScript = "window.location.href = '" + pay_url + "';";
            return "";
        }
        /// <summary>
        /// 根据orderID得到在线支付的脚本
        /// </summary>
        /// <param name="orderID">订单ID</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>在线支付的跳转到第三方的Script和表单</returns>
        public string GetOnlinePaymentGateWayScript(string orderID, ref string onClickScript)
        {
            // Loads with the same customer and promotion scope as GetDSOrder and passes url as
            // false.
            OrderDS orderDS = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
            return GetOnlinePaymentGateWayScript(orderDS, ref onClickScript, false);
        }
        /// <summary>
        /// 得到订单中的skin合计
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public decimal GetPantsStickerTotalOfOrderDetails(string orderID)
        {
            OrderDS orderDS = GetDSOrder(orderID);
            return GetPantsStickerTotalOfOrderDetails(orderDS);
        }
        /// <summary>
        /// 得到订单中的skin合计
        /// </summary>
        /// <param name="orderDS"></param>
        /// <returns></returns>
        public decimal GetPantsStickerTotalOfOrderDetails(OrderDS orderDS)
        {
            // Sums SubTotalPoint over rows of Type "T" only. GetPointsTotalOfOrderDetails sums
            // every other row, so the two totals together cover each detail row once.
            decimal count = 0;
            foreach (OrderDS.OrderDetailRow detailRow in orderDS.OrderDetail)
            {
                if (detailRow.Type == "T")
                {
                    count += detailRow.SubTotalPoint;
                }
            }
            return count;
        }
        /// <summary>
        /// 得到订单中的point合计
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public decimal GetPointsTotalOfOrderDetails(string orderID)
        {
            OrderDS orderDS = GetDSOrder(orderID);
            return GetPointsTotalOfOrderDetails(orderDS);
        }
        /// <summary>
        /// 得到订单中的point合计
        /// </summary>
        /// <param name="orderDS"></param>
        /// <returns></returns>
        public decimal GetPointsTotalOfOrderDetails(OrderDS orderDS)
        {
            // The complement of the Type "T" sum, so a row with a null or any other Type lands
            // here.
            decimal count = 0;
            foreach (OrderDS.OrderDetailRow detailRow in orderDS.OrderDetail)
            {
                if (detailRow.Type != "T")
                {
                    count += detailRow.SubTotalPoint;
                }
            }

            return count;
        }
        /// <summary>
        /// 得到订单中的Amount合计
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public decimal GetAmountTotalOfOrderDetails(string orderID)
        {
            OrderDS orderDS = GetDSOrder(orderID);
            return GetAmountTotalOfOrderDetails(orderDS);
        }
        /// <summary>
        /// 得到订单中的Amount合计
        /// </summary>
        /// <param name="orderDS"></param>
        /// <returns></returns>
        public decimal GetAmountTotalOfOrderDetails(OrderDS orderDS)
        {
            // Adds every row's SubTotalAmount regardless of Type or SaleOrReturn. An order with no
            // detail rows gives 0.
            decimal count = 0;
            foreach (OrderDS.OrderDetailRow detailRow in orderDS.OrderDetail)
            {
                count += detailRow.SubTotalAmount;
            }
            return count;
        }

        /// <summary>
        /// 得到订单中的商品换新的新商品价格UL-NE-T20081217-0007
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public void GetAnalyzeOrderPrice(string orderID, ref decimal newProductPrice, ref decimal returnProductPrice)
        {
            // Rows marked "R" add to the returned-goods total and rows marked "S" to the new-goods
            // total. Rows with any other SaleOrReturn value add to neither.
            decimal newProductPrices = 0; //新商品总价格
            decimal returnProductPrices = 0;//旧商品总价格
            OrderDS orderDS = GetDSOrder(orderID);
            //按 S 和 R 类型 分析数据
            foreach (OrderDS.OrderDetailRow detailRow in orderDS.OrderDetail)
            {
                //旧商品价格
                if (detailRow.SaleOrReturn == "R")
                    returnProductPrices += detailRow.SubTotalAmount;
                //新商品价格
                if (detailRow.SaleOrReturn == "S")
                    newProductPrices += detailRow.SubTotalAmount;
            }
            // The ref outputs are written only here, after the loop, so their input values are
            // ignored.
            newProductPrice = newProductPrices;
            returnProductPrice = returnProductPrices;
        }
        public Guid GetLastReceiverGUID()
        {
            OrderDS ds = OrderManager.Instance.GetDSOrders(CustomerGuid, CurrentMarketID);
            // DataTable.Select with an empty filter takes every row, sorted newest first by
            // CreateDateTime, so the loop checks the most recent order first.
            OrderDS.OrderHeaderRow[] orderRows = (OrderDS.OrderHeaderRow[])((System.Data.DataTable)ds.OrderHeader).Select("", "CreateDateTime desc");
            Guid retutr = Guid.Empty;
            for (int i = 0; i < orderRows.Length; i++)
            {
                // An order qualifies only when its receiver exists and the receiver's address has
                // exactly one Address row with a non-null, non-zero CityID and exactly one
                // AddressDistrict row. The first qualifying order wins; otherwise Guid.Empty is
                // returned.
                if (!orderRows[i].IsGoodsReceiverGUIDNull() && orderRows[i].GoodsReceiverGUID != Guid.Empty)
                {
                    ReceiverDS receiverDS = ReceiverManager.Instance.GetDSByReceiver(orderRows[i].GoodsReceiverGUID);
                    ReceiverDS.ReceiverRow receiverRow = receiverDS.Receiver.FindByReceiverGUID(orderRows[i].GoodsReceiverGUID);
                    if (receiverRow != null)
                    {
                        AddressDS addressDS = AddressLogicManager.Instance.GetAddressDSByAddressGUID(receiverRow.AddressGUID);
                        if (addressDS.Address.Count == 1 && !addressDS.Address[0].IsCityIDNull() && addressDS.Address[0].CityID != 0 && addressDS.Address[0].GetAddressDistrictRows().Length > 0 && addressDS.AddressDistrict.Count == 1)
                        {
                            retutr = orderRows[i].GoodsReceiverGUID;
                            break;
                        }
                    }
                }
            }
            return retutr;
        }

        public string GetLastPaymethodID()
        {
            // Returns the same value as GetMarketDefaultPayMethodID for the current market.
            return GetMarketDefaultPayMethodID();
        }

        /// <summary>
        /// 得到默认的支付方式
        /// </summary>
        /// <returns></returns>
        public string GetDefaultPayMethodID()
        {
            CustomerDS.LevelDataTable dt = CustomerLogicManager.Instance.GetDTEshopLevel(this.CurrentBrandID, this.CurrentMarketID);
            // The level is found by the customer's level ID together with the current market and
            // brand. A missing level falls back to the market default.
            CustomerDS.LevelRow eShopLevel = dt.FindByLevelIDMarketIDBrandID(this.CustomerLevelID, this.CurrentMarketID, this.CurrentBrandID);

            if (eShopLevel == null) return GetMarketDefaultPayMethodID();

            OrderDS options = GetOptions();
            OrderDS.PayMethodRow payMethodRow = null;
            // Picks pay methods whose PaymentBit equals the level's DefaultPayment and uses the
            // first match; with no match the market default is returned. DefaultPayment is placed
            // in the filter text directly, so it must render as a value DataTable.Select accepts.
            OrderDS.PayMethodRow[] rows = (OrderDS.PayMethodRow[])options.PayMethod.Select("PaymentBit=" + eShopLevel.DefaultPayment);
            if (rows.Length > 0)
            {
                payMethodRow = rows[0];
            }
            if (payMethodRow != null)
            {
                return payMethodRow.PayMethodID;
            }
            return GetMarketDefaultPayMethodID();
        }

        /// <summary>
        /// 不同Market其默认付款方式不同
        /// 由于有些Market①在网站的功能上还没有开发；②在管理软件上还没有做支持，所以暂时能维持现状
        /// </summary>
        /// <returns></returns>
        private string GetMarketDefaultPayMethodID()
        {
            string strPayMethodID = string.Empty;
            // CN, AU, GB, HK and TW each map to a fixed pay method ID. Any other market gets an
            // empty string, which GetOnlinePaymentGateWayScript treats as an unknown method and
            // answers with empty outputs.
            switch (this.CurrentMarketID)
            {
                case "CN":
                    strPayMethodID = "GAL"; //支付宝
                    break;
                case "AU":
                    strPayMethodID = "PAY";
                    break;
                case "GB":
                    strPayMethodID = "PAY";
                    break;
                case "HK":
                    strPayMethodID = "PAY";
                    break;
                case "TW":
                    strPayMethodID = "FOC";
                    break;
                default:
                    break;

            }
            return strPayMethodID;
        }

        #endregion

        public void SaveOrderProperty(string orderID, string propertyKey, string value)
        {
            // Delegates to SaveOrderPropertye. Keys read elsewhere in this class include "USBRT",
            // "BCODE" and "PNMBR".
            OrderManager.Instance.SaveOrderPropertye(orderID, propertyKey, value);
        }





        #region 处理结账的关系参数

        public decimal EMoneyLeastAmount
        {
            get
            {
                // Each setting in this region reads the market configuration afresh through
                // ConfigurationController, which is itself created on every access, and casts the
                // stored value to decimal. One MaxPointsCanBeUse call reads four of them.
                return (decimal)this.ConfigurationController.FindMarketConfig().EMoneyAmountAtLeast;
            }
        }
        public decimal EMoneyPercentageInOrder
        {
            get
            {
                // Multiplier applied to the whole number of minimum units in MaxEMoneyCanBeUse.
                return (decimal)this.ConfigurationController.FindMarketConfig().EMoneyCanUse;
            }
        }
        public decimal PointsLeastAmount
        {
            get
            {
                // Divisor for the points cap; MaxPointsCanBeUse treats 0 as 1.
                return (decimal)this.ConfigurationController.FindMarketConfig().PointsAmountAtLeast;
            }
        }
        public decimal PointsPercentageInOrder
        {
            get
            {
                // Multiplies the unit count in MaxPointsCanBeUse together with
                // PointsToMoneyExchangeRate, so the cap scales with the product of the two.
                return (decimal)this.ConfigurationController.FindMarketConfig().PointsCanUse;
            }
        }
        public decimal PointsToMoneyExchangeRate
        {
            get
            {
                return (decimal)this.ConfigurationController.FindMarketConfig().PointExchangeRate;
            }
        }
        #endregion

        #region 在线支付

        /// <summary>
        /// 快钱人民币支付
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>跳转到第三方的Script和表单</returns>
        private string _99Bill(OrderDS orderDS, ref string onClickScript)
        {
            // Redirect only: the order ID goes into the query string and no markup is returned.
            onClickScript = string.Format("location.href='http://www.store.example/99bill/99bill.aspx?OrderID={0}'", orderDS.OrderHeader[0].OrderID);
            return string.Empty;
        }
        /// <summary>
        /// 快钱人民币信用卡支付
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>跳转到第三方的Script和表单</returns>
        private string _99BillCredit(OrderDS orderDS, ref string onClickScript)
        {
            // Same page as _99Bill, with PayType=CED added to the query.
            onClickScript = string.Format("location.href='http://www.store.example/99bill/99bill.aspx?OrderID={0}&PayType={1}'", orderDS.OrderHeader[0].OrderID, "CED");
            return string.Empty;
        }

        /// <summary>
        /// Appends paramId=paramValue to a query-style string and skips empty values; the first
        /// pair gets no leading '&amp;'. Example: "" with (a,1) gives "a=1"; then (b,"") leaves
        /// "a=1"; then (c,3) gives "a=1&amp;c=3".
        /// </summary>
        private string appendParam(string returnStr, string paramId, string paramValue)
        {
            if (returnStr != "")
            {
                if (paramValue != "")
                {
                    returnStr = returnStr + "&" + paramId + "=" + paramValue;
                }
            }
            else
            {
                if (paramValue != "")
                {
                    returnStr = paramId + "=" + paramValue;
                }
            }
            return returnStr;
        }
        /// <summary>
        /// Hashes dataStr encoded with the named code page and returns 32 lowercase hex characters.
        /// PadLeft keeps bytes below 0x10 at two digits, so 0x0a becomes "0a". An unknown codeType
        /// makes GetEncoding throw.
        /// </summary>
        private static string GetMD5(String dataStr, String codeType)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(Encoding.GetEncoding(codeType).GetBytes(dataStr));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }

            return sb.ToString();
        }
        /// <summary>
        /// 中国银联24
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>跳转到第三方的Script和表单</returns>	
        /// </summary>
        private string ChinaUnionPay(OrderDS orderDS, ref string onClickScript)
        {
            string merId = "YOUR_CUP_MERCHANT_ID";
            string orderId = orderDS.OrderHeader[0].OrderID;
            // The "#.#0" format gives two decimal places, e.g. 123.5 becomes "123.50".
            string orderAmt = orderDS.Bill[0].BillTotalAmount.ToString("#.#0");
            string currency = "CNY";
            string callBackUrl = "http://chinaunionpay.store.example/return.asp";
            string resultMode = "0";//支付结果返回方式:(0,由网银支付返回,1由商家服务器返回)
            string reserved01 = string.Empty;//商户保留域
            string reserved02 = string.Empty;//商户保留域
            string tranType = string.Empty;
            string checksum = string.Empty;

            StringBuilder content = new StringBuilder();
            //拼字符串
            content.Append("MerId=" + merId);
            // The order number sent is the order ID followed by the current minutes and seconds
            // ("mmss"). At 10:07:42 the suffix is "0742".
            content.Append("&OrderNo=" + orderId + System.DateTime.Now.ToString("mmss"));
            content.Append("&OrderAmount=" + orderAmt);
            content.Append("&CurrCode=" + currency);
            content.Append("&CallBackUrl=" + callBackUrl);
            content.Append("&BankCode=");
            content.Append("&ResultMode=" + resultMode);
            content.Append("&Reserved01=" + reserved01);
            content.Append("&Reserved02=" + reserved02);
            tranType = content.ToString();

            StringBuilder url = new StringBuilder();

            // The browser is sent to the send page with order number, amount, currency and
            // callback in the query. The returned string is the still-empty url builder, so the
            // page gets no form markup.
            onClickScript = "location.href='http://chinaunionpay.store.example/send.asp?Action=" + "SendOrder" + "&OrderNo=" + orderId + System.DateTime.Now.ToString("mmss") + "&OrderAmount=" + orderAmt + "&CurrCode=" + currency + "&CallBackUrl=" + callBackUrl + "'";
            return url.ToString();
        }
        /// <summary>
        /// 中国大陆地区Capinfo支付
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>跳转到第三方的Script和表单</returns>
        private string CapinfoPayment(OrderDS orderDS, ref string onClickScript)
        {
            string v_url = "http://www.store.example/capinfo/return.aspx";
            string sign = "";
            string keyValue = "";
            // The signing input is plain concatenation in this order: "0", the order creation date
            // as yyyyMMdd, the amount, the merchant code, the v_oid value, the merchant code
            // again, then the return URL. The same pieces are sent as form fields below, so a
            // change to one must be matched in the other.
            keyValue = "0";
            keyValue = keyValue + orderDS.OrderHeader[0].CreateDateTime.ToString("yyyyMMdd");
            keyValue = keyValue + orderDS.Bill[0].BillTotalAmount.ToString("#.#0");
            keyValue = keyValue + "512";
            keyValue = keyValue + DateTime.Today.ToString("yyyyMMdd") + "-512-" + orderDS.OrderHeader[0].OrderID;
            keyValue = keyValue + "512";
            keyValue = keyValue + v_url;

            ClassHmac2003.ClassHmac myHmac = new ClassHmac2003.ClassHmac();
            // The HMAC key comes from the CapinfoHmacKey app setting, so that setting must be
            // present for the signature to be computed.
            sign = myHmac.hex_hmac_md5(keyValue, System.Configuration.ConfigurationManager.AppSettings["CapinfoHmacKey"]);
            // Receiver, contact and address are fetched to fill the telephone, post code and name
            // fields. Each lookup takes row 0, so the order needs a goods receiver with contact
            // and address rows or this throws.
            ReceiverDS ds = ReceiverManager.Instance.GetDSByReceiver(orderDS.OrderHeader[0].GoodsReceiverGUID);
            ContactDS cds = ContactLogicManager.Instance.GetContactDSByContactGUID(ds.Receiver[0].ContactGUID);
            AddressDS ads = AddressLogicManager.Instance.GetAddressDSByAddressGUID(ds.Receiver[0].AddressGUID);
            StringBuilder tranType = new StringBuilder("");

            // Fields that carry customer data go through HtmlAttributeEncode before being placed
            // in quoted attributes; fixed values are written as they are.
            tranType.Append("<form name=form id=frmCapinfoPay method=post action=\"http://pay.beijing.com.cn/prs/user_payment.checkit\">");
            tranType.Append("<input type=hidden name=v_mid value=\"" + "512" + "\">");
            // v_oid must equal the order part inside keyValue: today's date, "-512-", then the
            // order ID.
            tranType.Append("<input type=hidden name=v_oid value=\"" + DateTime.Today.ToString("yyyyMMdd") + "-512-" + orderDS.OrderHeader[0].OrderID + "\">");
            tranType.Append("<input type=hidden name=v_rcvname value=\"" + "512" + "\">");
            tranType.Append("<input type=hidden name=v_rcvaddr value=\"" + "CN" + "\">");//country
            tranType.Append("<input type=hidden name=v_rcvtel value=\"" + HttpUtility.HtmlAttributeEncode(cds.Contact[0].PrimaryTelephone) + "\">");
            tranType.Append("<input type=hidden name=v_rcvpost value=\"" + HttpUtility.HtmlAttributeEncode(ads.Address[0].PostCode) + "\">");
            tranType.Append("<input type=hidden name=v_amount value=\"" + orderDS.Bill[0].BillTotalAmount.ToString("#.#0") + "\">");
            tranType.Append("<input type=hidden name=v_ymd value=\"" + orderDS.OrderHeader[0].CreateDateTime.ToString("yyyyMMdd") + "\">");
            tranType.Append("<input type=hidden name=v_orderstatus value=\"" + "1" + "\">");
            tranType.Append("<input type=hidden name=v_ordername value=\"" + HttpUtility.HtmlAttributeEncode(ds.Receiver[0].FirstName + ds.Receiver[0].MiddleName + ds.Receiver[0].LastName) + "\">");
            tranType.Append("<input type=hidden name=v_moneytype value=\"" + "0" + "\">");//iRMB
            tranType.Append("<input type=hidden name=v_url value=\"" + v_url + "\">");
            tranType.Append("<input type=hidden name=v_md5info value=\"" + sign + "\">");
            tranType.Append("</form>");
            // The form has id frmCapinfoPay. The page must render the returned markup before this
            // script runs.
            onClickScript = "frmCapinfoPay.submit();";
            return tranType.ToString();
        }
        /// <summary>
        /// 中国香港支付
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>跳转到第三方的Script和表单</returns>
        private string HiTrustPayment(OrderDS orderDS, ref string onClickScript)
        {
            string orderNumber;
            // The amount is in hundredths, e.g. 123.45 becomes 12345, and is written to the URL
            // with the "0" format.
            decimal amount = orderDS.Bill[0].BillTotalAmount * 100;
            // The order number is "B" for IDs starting with "BLSTW" and "G" otherwise, followed by
            // the 8 characters at index 8. The ID therefore needs at least 16 characters.
            if (orderDS.OrderHeader[0].OrderID.StartsWith("BLSTW"))
                orderNumber = "B" + orderDS.OrderHeader[0].OrderID.Substring(8, 8);
            else
                orderNumber = "G" + orderDS.OrderHeader[0].OrderID.Substring(8, 8);
            StringBuilder returnString = new StringBuilder("");
            // Redirects to a site-relative page; the full order ID travels as orderdesc.
            string url = "/hitrust/B2C_Auth.asp?ordernumber=" + orderNumber + "&amount=" + amount.ToString("0") + "&orderdesc=" + orderDS.OrderHeader[0].OrderID;
            onClickScript = "window.location.href ='" + url + "';";
            return "";
        }
        /// <summary>
        /// 中国台湾 银行 OpenWeb
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="paytype">FOC为OpenWeb,FOS为SSL</param>
        /// <param name="onClickScript"></param>
        /// <returns></returns>
        private string FocasPayment(OrderDS orderDS, string paytype, ref string onClickScript, bool url)
        {
            string orderId;
            decimal amount = orderDS.Bill[0].BillTotalAmount;
            // Math.Floor drops the fractional part, e.g. 123.75 becomes "123", and Replace removes
            // a ".00" if one is present.
            string purchAmt = (Math.Floor(amount)).ToString().Replace(".00", "");
            url = true;
            orderId = orderDS.OrderHeader[0].OrderID;
            string submitURL = string.Empty;
            // paytype chooses the submit endpoint: "FOC" and "FOS" each have their own, and any
            // other value leaves submitURL empty.
            if (paytype == "FOC")
                submitURL = "https://www.focas-test.fisc.com.tw/FOCAS_WEBPOS/online/";
            if (paytype == "FOS")
                submitURL = "https://www.focas-test.fisc.com.tw/FOCAS_WEBPOS/debit/";
            string AutURL = "http://10.0.16.66:8082/focas/return.aspx";
            // localURL carries the order ID, the whole-number amount and paytype to a relative
            // post page; it is used as a redirect when url is true.
            string localURL = string.Format("../FOCAS/post.aspx?oid={0}&amnt={1}&paytype={2}", orderId, purchAmt, paytype);

            StringBuilder returnString = new StringBuilder("");
            returnString.Append("<FORM NAME=FocasAuth method=post action=" + submitURL + ">");
            returnString.Append("<INPUT type=hidden name=MerchantID value=YOUR_FOCAS_MERCHANT_ID>");
            returnString.Append("<input type=hidden name=TerminalID value=YOUR_FOCAS_TERMINAL_ID>");
            returnString.Append("<input type=hidden name=merID value=YOUR_FOCAS_MER_ID>");
            returnString.Append("<input type=hidden name=MerchantName value=YOUR_MERCHANT_NAME>");
            returnString.Append("<input type=hidden name=purchAmt value=" + purchAmt + ">");
            returnString.Append("<input type=hidden name=lidm value=" + orderId + ">");
            returnString.Append("<input type=hidden name=AutoCap value=1>");
            returnString.Append("<input type=hidden name=AuthResURL value= " + AutURL + ">");
            returnString.Append("</form>");
            // The default click script submits the form by its name, FocasAuth.
            onClickScript = "FocasAuth.submit();";
            if (url)
            {
                onClickScript = "window.location.href = '" + localURL + "';";
            }
            return returnString.ToString();
        }
        /// <summary>
        /// 中国香港汇丰银行支付
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>跳转到第三方的Script和表单</returns>
        private string HSBCPayment(OrderDS orderDS, ref string onClickScript)
        {
            // PurchaseAmount is the amount in hundredths with its last two digits replaced by
            // "00", which drops the fractional part. Example: 123.45 becomes "12345", then "123" +
            // "00" = "12300".
            decimal amount = orderDS.Bill[0].BillTotalAmount * 100;
            string orderNumber = orderDS.OrderHeader[0].OrderID;
            StringBuilder tranType = new StringBuilder("");

            tranType.Append("<FORM id=\"HSBCPayment\" ACTION=\"http://hsbc.store.example/ASP_3DS_3P_AuthPay_DO.asp\" METHOD=\"post\">");
            tranType.Append("<INPUT type=hidden name=\"MerchantID\" value=\"YOUR_HSBC_MERCHANT_ID\">");
            tranType.Append("<INPUT type=hidden name=\"PurchaseAmount\" value=\"" + amount.ToString("0").Substring(0, amount.ToString("0").Length - 2) + "00\">");
            tranType.Append("<INPUT type=hidden name=\"Locale\" value=\"en\">");
            tranType.Append("<INPUT type=hidden name=\"ReturnURL\" value=\"http://hsbc.store.example/ASP_3DS_3P_AuthPay_DR.asp?DR=${DR}\">");
            tranType.Append("<INPUT type=hidden name=\"MerchantTxnRef\" value=\"" + orderNumber + "\">");
            tranType.Append("<INPUT type=hidden name=\"OrderInfo\" value=\"" + orderNumber + "\">");
            tranType.Append("<INPUT type=hidden name=\"Gateway\" value=\"ssl\">");
            tranType.Append("</form>");
            // Submits the form by its id, HSBCPayment.
            onClickScript = "HSBCPayment.submit();";
            return tranType.ToString();
        }

        /// <summary>
        /// 中国大陆地区支付宝担保支付
        /// </summary>
        /// <param name="orderDS">订单信息</param>
        /// <param name="onClickScript">输出参数，脚本</param>
        /// <returns>跳转到第三方的Script和表单</returns>
        private string Alipay(OrderDS orderDS, ref string onClickScript)
        {
            // hh is the 12-hour clock, so 01:30 and 13:30 both render hour 01 in the prefix placed
            // before the order ID.
            string order_no = System.DateTime.Now.ToString("yyMMddhhmmss") + "-" + orderDS.OrderHeader[0].OrderID;
            decimal price = orderDS.Bill[0].BillTotalAmount;
            //need md5 
            //subject的值 + body的值 +order_no的值+price的值+type1number1seller+密钥
            string getAc = "subject" + orderDS.OrderHeader[0].OrderID + "bodyE-STORE.EXAMPLE"
            + "order_no" + order_no + "price"
            + price.ToString("#.00") + "type1number1" + "sellerseller@store.example"
            + System.Configuration.ConfigurationManager.AppSettings["AlipaySecretKey"];
            // The signature is MD5 over field names and values concatenated with no separators
            // (subject, body, order_no, price, type, number, seller), followed by the
            // AlipaySecretKey app setting. The query repeats the same values, so subject, order_no
            // and price must match between the two.
            string url = "https://mapi.alipay.com/payto:seller@store.example?subject="
            + orderDS.OrderHeader[0].OrderID + "&body="
            + HttpUtility.UrlEncode("STORE.EXAMPLE") + "&order_no=" + order_no
            + "&price=" + orderDS.Bill[0].BillTotalAmount.ToString("#.00")
            + "&type=" + "1" + "&number=" + "1"
            + "&ac=" + Tiger.Common.MD5RFC1321.MDString(getAc);
            onClickScript = "window.location.href ='" + url + "';";
            return "";
        }
        /// <summary>
        /// Handles "GAL" in GetOnlinePaymentGateWayScript, which is also the CN market default. It
        /// redirects to a relative page keyed by order ID and returns no markup.
        /// </summary>
        private string Alipay1(OrderDS orderDS, ref string onClickScript)
        {

            string url = "../AlipayFolder/Alipay.aspx?OrderID=" + orderDS.OrderHeader[0].OrderID;

            onClickScript = "window.location.href ='" + url + "';";
            return "";
        }

        /// <summary>
        /// Handles "KQF".
        /// </summary>
        private string AlipayFastPay(OrderDS orderDS, ref string onClickScript)
        {

            // The bank code comes from the order's "BCODE" property, trimmed. Without that
            // property, BankID is sent empty.
            OrderDS.OrderPropertyRow orderPropertyRow = orderDS.OrderProperty.FindByOrderIDKey(orderDS.OrderHeader[0].OrderID, "BCODE");
            string bankID = orderPropertyRow == null ? string.Empty : orderPropertyRow.Value.Trim();

            string url = "../AlipayFolder/AlipayFastPay.aspx?OrderID=" + orderDS.OrderHeader[0].OrderID + "&BankID=" + bankID;

            onClickScript = "window.location.href ='" + url + "';";
            return "";
        }

        /// <summary>
        /// Handles "PAN": redirects with a signed query string and returns no markup.
        /// </summary>
        private string PingAnPay(OrderDS orderDS, ref string onClickScript)
        {

            string orderId = orderDS.OrderHeader[0].OrderID;
            // Amount and shipping cost both use "#.#0", giving two decimal places.
            string amount = orderDS.Bill[0].BillTotalAmount.ToString("#.#0");
            string attchAmount = orderDS.Bill[0].ShippingCost.ToString("#.#0");

            string gatewayUrl = "https://www.wanlitong.com/lpmsweb/checkPayment.do?";
            string redirectUrl = "http://pingan.store.example/return/unionPayment.aspx?UType=WANLITONG";
            string backUrl = "https://pingan.store.example/return/PingAnNotify.aspx";
            string method = "CheckRedeem";
            string partner = "YOUR_PINGAN_PARTNER_ID";
            string memberID = string.Empty;

            // The member ID comes from the "PNMBR" property. An order without it sends an empty
            // MemberID.
            OrderDS.OrderPropertyRow orderPropertyRow = orderDS.OrderProperty.FindByOrderIDKey(orderId, "PNMBR");
            string pingAnMemberID = orderPropertyRow == null ? string.Empty : orderPropertyRow.Value.Trim();

            // The parameter string is built once and used both as the text to sign and as the
            // query. Parameters must be appended in this exact order before signing, and
            // paSignature is appended last so the signature covers every earlier parameter.
            StringBuilder sign = new StringBuilder();
            sign.Append("gURL=" + System.Web.HttpUtility.UrlEncode(redirectUrl));
            sign.Append("&BackURL=" + System.Web.HttpUtility.UrlEncode(backUrl));
            sign.Append("&Method=" + method);
            sign.Append("&Partner=" + partner);
            sign.Append("&MemberID=" + pingAnMemberID);
            sign.Append("&Amount=" + System.Web.HttpUtility.UrlEncode(amount));
            sign.Append("&AttchAmount=" + System.Web.HttpUtility.UrlEncode(attchAmount));
            sign.Append("&sysDate=" + System.Web.HttpUtility.UrlEncode(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss")));
            sign.Append("&TTTime=" + System.Web.HttpUtility.UrlEncode(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss")));
            // TTNumber is the order ID plus the current time as HHmmss.
            sign.Append("&TTNumber=" + System.Web.HttpUtility.UrlEncode(orderId + System.DateTime.Now.ToString("HHmmss")));
            sign.Append("&OrderId=" + orderId);
            sign.Append("&param=0902129");
            sign.Append("&TerminalID=");
            sign.Append("&Channel=1");
            sign.Append("&PointType=Base+Point");
            sign.Append("&Ext1=");
            sign.Append("&Ext2=");
            sign.Append("&Ext3=");
            sign.Append("&MediumSource=");


            // PingAnSign hashes the string with SHA1, signs it with the certificate's private key
            // and returns uppercase hex.
            sign.Append("&paSignature=" + PingAnSign(sign.ToString()));


            // url is never filled, so this builder returns empty markup and relies only on
            // onClickScript.
            StringBuilder url = new StringBuilder();

            // gatewayUrl already ends with '?', so the signed parameters are appended directly.
            onClickScript = "location.href='" + gatewayUrl + sign.ToString() + "'";

            return url.ToString();

        }


        /// <summary>
        /// Handles "CMB".
        /// </summary>
        private string CMBChinaPay(OrderDS orderDS, ref string onClickScript)
        {
            string branchId = "0020";
            string comNo = "YOUR_CMB_MERCHANT_NO";
            string billNo = orderDS.OrderHeader[0].OrderID;
            string amount = orderDS.Bill[0].BillTotalAmount.ToString("#.#0");
            string callBackUrl = "http://cmb.store.example/return.asp";
            string checksum = string.Empty;

            // BillNo is the 10 characters starting at index 6 of the order ID, so the ID needs at
            // least 16 characters.
            billNo = billNo.Substring(6, 10);
            StringBuilder content = new StringBuilder();
            //拼字符串
            content.Append("BranchID=" + branchId);
            content.Append("&CoNo=" + comNo);
            content.Append("&BillNo=" + billNo);
            content.Append("&Amount=" + amount);
            content.Append("&Date=" + DateTime.Today.ToString("yyyyMMdd"));
            content.Append("&MerchantUrl=" + callBackUrl);
            StringBuilder url = new StringBuilder();

            // The redirect query carries the branch, merchant number, bill number, amount, today's
            // date as yyyyMMdd and the callback. The returned url builder is empty, so no markup
            // is produced.
            onClickScript = "location.href='https://netpay.cmbchina.com/netpayment/BaseHttp.dll?PrePayC1?BranchID=" + branchId
                + "&CoNo=" + comNo
                + "&BillNo=" + billNo
                + "&Amount=" + amount
                + "&Date=" + DateTime.Today.ToString("yyyyMMdd")
                + "&MerchantUrl=" + callBackUrl + "'";
            return url.ToString();
        }

        public bool IsMerchants(string styleID)
        {
            // Returns true only when the special price row has a non-null Promotion equal to 1.
            // The row is dereferenced directly, so GetSpecialPrice must return one.
            ProductDS.PriceRow priceRow = ProductManager.Instance.GetSpecialPrice(styleID, CurrentMarketID, string.Empty);
            if (!priceRow.IsPromotionNull() && priceRow.Promotion == 1)
                return true;
            else
                return false;
        }



        //离线解密银联的消息
        public int DecryptMsg(string encodeMsg, string signMsg, ref string result)
        {
            // A new web service proxy is created for each call. Its integer return code, and the
            // decrypted text placed in result, are passed through unchanged.
            Tiger.EShop.Controller.ChinaUnionPay.WebService webService = new Tiger.EShop.Controller.ChinaUnionPay.WebService();
            return webService.Decrypt(encodeMsg, signMsg, ref result);
        }
        //平安签名
        public string PingAnSign(string str)
        {
            // Encoding.Default uses the machine's ANSI code page, so the signed bytes depend on
            // the server's regional settings.
            byte[] combineData = System.Text.Encoding.Default.GetBytes(str);

            //get Cert
            X509Store store = new X509Store(StoreName.CertificateAuthority, StoreLocation.LocalMachine);
            // OpenExistingOnly opens the store without creating it. Find with validOnly false also
            // returns expired or untrusted certificates, and [0] throws when no certificate
            // matches the subject name.
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2 cert = store.Certificates.Find(X509FindType.FindBySubjectName, "EXV_GROUP_EAI_B2B_ZDL_100", false)[0];


            //get privateKey
            RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cert.PrivateKey;
            // The certificate must carry a private key that can be cast to
            // RSACryptoServiceProvider. The formatter produces a PKCS#1 v1.5 signature over a SHA1
            // digest, matching the SetHashAlgorithm call.
            RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(rsa);
            formatter.SetHashAlgorithm("SHA1");

            //compute hash
            SHA1Managed sha1 = new SHA1Managed();
            // The digest is computed separately because RSAPKCS1SignatureFormatter signs a
            // precomputed hash, not raw data.
            byte[] hash = sha1.ComputeHash(combineData);//计算sha1(hash)

            //sign data
            byte[] bt = formatter.CreateSignature(hash);//计算signature

            // byte2hex turns the signature into uppercase hex, two characters per byte.
            return byte2hex(bt);
        }

        //平安查询积分
        public string PingAnPointsQuery(string pingAnMemberID, ref decimal pointsLeft, ref decimal amountLeft, ref string errorCode, ref string errorMessage)
        {
            // This is the request XML template. Its only placeholder is {0} in MemberID, filled by
            // string.Format below, so the template must not contain any other literal braces.
            String requestBody = "<?xml version=\"1.0\" encoding=\"GB2312\"?>\r\n"
                   + "                            <LPMS_Pionts>\r\n"
                   + "                            <version>1.0</version>\r\n"
                   + "                            <payloadID>1</payloadID>\r\n"
                   + "                            <timestamp>2009-6-4</timestamp>\r\n"
                   + "                            <signatureVersion>1.0</signatureVersion>\r\n"
                   + "                            <Header>\r\n"
                   + "                            <From>\r\n"
                   + "                            <Credential>\r\n"
                   + "                            <domain>paicdom</domain>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <Identity>\r\n"
                   + "                            <Id>11-26-0048</Id>\r\n"
                   + "                            <name>ZDL</name>\r\n"
                   + "                            <lastChangedTimestamp>2009-6-4</lastChangedTimestamp>\r\n"
                   + "                            </Identity>\r\n"
                   + "                            <ShareSecret/>\r\n"
                   + "                            <DigitalSignature>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <encoding>GB2312</encoding>\r\n"
                   + "                            </DigitalSignature>\r\n"
                   + "                            <CredentialMac>\r\n"
                   + "                            <body>body</body>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <algorithm>1</algorithm>\r\n"
                   + "                            <creationDate>2009-6-4</creationDate>\r\n"
                   + "                            <expirationDate>2012-6-3</expirationDate>\r\n"
                   + "                            </CredentialMac>\r\n"
                   + "                            </Credential>\r\n"
                   + "                            </From>\r\n"
                   + "                            <To>\r\n"
                   + "                            <Credential>\r\n"
                   + "                            <domain>paicdom</domain>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <Identity>\r\n"
                   + "                            <Id>11-11-1111</Id>\r\n"
                   + "                            <name>PingAn</name>\r\n"
                   + "                            <lastChangedTimestamp>2009-6-4</lastChangedTimestamp>\r\n"
                   + "                            </Identity>\r\n"
                   + "                            <ShareSecret/>\r\n"
                   + "                            <DigitalSignature>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <encoding>GB2312</encoding>\r\n"
                   + "                            </DigitalSignature>\r\n"
                   + "                            <CredentialMac>\r\n"
                   + "                            <body>body</body>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <algorithm>1</algorithm>\r\n"
                   + "                            <creationDate>2009-6-4</creationDate>\r\n"
                   + "                            <expirationDate>2012-6-3</expirationDate>\r\n"
                   + "                            </CredentialMac>\r\n"
                   + "                            </Credential>\r\n"
                   + "                            </To>\r\n"
                   + "                            <Sender>\r\n"
                   + "                            <Credential>\r\n"
                   + "                            <domain>paicdom</domain>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <Identity>\r\n"
                   + "                            <Id>11-26-0048</Id>\r\n"
                   + "                            <name>ZDL</name>\r\n"
                   + "                            <lastChangedTimestamp>2009-6-4</lastChangedTimestamp>\r\n"
                   + "                            </Identity>\r\n"
                   + "                            <ShareSecret/>\r\n"
                   + "                            <DigitalSignature>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <encoding>GB2312</encoding>\r\n"
                   + "                            </DigitalSignature>\r\n"
                   + "                            <CredentialMac>\r\n"
                   + "                            <body>body</body>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <algorithm>1</algorithm>\r\n"
                   + "                            <creationDate>2009-6-4</creationDate>\r\n"
                   + "                            <expirationDate>2012-6-3</expirationDate>\r\n"
                   + "                            </CredentialMac>\r\n"
                   + "                            </Credential>\r\n"
                   + "                            <UserAgent>11-26-0016</UserAgent>\r\n"
                   + "                            </Sender>\r\n"
                   + "                            <Path>\r\n"
                   + "                            <Node>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <itemDetailsRequired>Y</itemDetailsRequired>\r\n"
                   + "                            </Node>\r\n"
                   + "                            <Credential>\r\n"
                   + "                            <domain>paicdom</domain>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <Identity>\r\n"
                   + "                            <Id>11-26-0048</Id>\r\n"
                   + "                            <name>ZDL</name>\r\n"
                   + "                            <lastChangedTimestamp>2009-6-4</lastChangedTimestamp>\r\n"
                   + "                            </Identity>\r\n"
                   + "                            <ShareSecret/>\r\n"
                   + "                            <DigitalSignature>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <encoding>GB2312</encoding>\r\n"
                   + "                            </DigitalSignature>\r\n"
                   + "                            <CredentialMac>\r\n"
                   + "                            <body>body</body>\r\n"
                   + "                            <type>1</type>\r\n"
                   + "                            <algorithm>1</algorithm>\r\n"
                   + "                            <creationDate>2009-6-4</creationDate>\r\n"
                   + "                            <expirationDate>2012-6-3</expirationDate>\r\n"
                   + "                            </CredentialMac>\r\n"
                   + "                            </Credential>\r\n"
                   + "                            </Path>\r\n"
                   + "                            <OriginalDocument>\r\n"
                   + "                            <payloadID>1</payloadID>\r\n"
                   + "                            </OriginalDocument>\r\n"
                   + "                            </Header>\r\n"
                   + "                            <Message>\r\n"
                   + "                            <ErrorCode></ErrorCode>\r\n"
                   + "                            <ErrorMessage></ErrorMessage>\r\n"
                   + "                            </Message>\r\n"
                   + "                            <Request>\r\n"
                   + "                            <PropertySet>\r\n"
                   + "                            <SiebelMessage>\r\n"
                   + "                            <ProcessName>PA EHU Query</ProcessName>\r\n"
                   + "                            <TerminalID></TerminalID>\r\n"
                   + "                            <param></param>\r\n"
                   + "                            <FirmID></FirmID>\r\n"
                   + "                            <StoreID></StoreID>\r\n"
                   + "                            <Operation>QueryPoint</Operation>\r\n"
                   + "                            <Method>QueryPoint</Method>\r\n"
                   + "                            <TTNumber></TTNumber>\r\n"
                   + "                            <TTTime></TTTime>\r\n"
                   + "                            <CardNumber></CardNumber>\r\n"
                   + "                            <TransactionType></TransactionType>\r\n"
                   + "                            <Amount></Amount>\r\n"
                   + "                            <Partner>YOUR_PINGAN_PARTNER_ID</Partner>\r\n" //合作方ID
                   + "                            <CTNumber></CTNumber>\r\n"
                   + "                            <MemberType></MemberType>\r\n"
                   + "                            <MemberID>{0}</MemberID>\r\n"
                   + "                            <UserName></UserName>\r\n"
                   + "                            <PartyNo></PartyNo>\r\n"
                   + "                            <ReconcileTime></ReconcileTime>\r\n"
                   + "                            <TxnType></TxnType>\r\n"
                   + "                            <Channel></Channel>\r\n"
                   + "                            <MemberName></MemberName>\r\n"
                   + "                            <IDType></IDType>\r\n"
                   + "                            <IDNo></IDNo>\r\n"
                   + "                            <Sex></Sex>\r\n"
                   + "                            <BirthDate></BirthDate>\r\n"
                   + "                            <Email></Email>\r\n"
                   + "                            <PhoneNo></PhoneNo>\r\n"
                   + "                            <StartTime></StartTime>\r\n"
                   + "                            <EndTime></EndTime>\r\n"
                   + "                            <QueryYear></QueryYear>\r\n"
                   + "                            <QueryMonth></QueryMonth>\r\n"
                   + "                            <pagesize></pagesize>\r\n"
                   + "                            <startrownum></startrownum>\r\n"
                   + "                            <recordcountneeded></recordcountneeded>\r\n"
                   + "                            <Sortorder></Sortorder>\r\n"
                   + "                            <searchspec></searchspec>\r\n"
                   + "                            </SiebelMessage>\r\n"
                   + "                            </PropertySet>\r\n"
                   + "                            </Request>\r\n"
                   + "                            <Response>\r\n"
                   + "                            <PointsLeft></PointsLeft>\r\n"
                   + "                            <STNumber></STNumber>\r\n"
                   + "                            <PointsRedemed></PointsRedemed>\r\n"
                   + "                            <TCTNumber></TCTNumber>\r\n"
                   + "                            <TCAmount></TCAmount>\r\n"
                   + "                            <RedemPoint></RedemPoint>\r\n"
                   + "                            <ListOfAccrualResponse>\r\n"
                   + "                            <CardNumber></CardNumber>\r\n"
                   + "                            <AccrualTime></AccrualTime>\r\n"
                   + "                            <AccrualPoint></AccrualPoint>\r\n"
                   + "                            <AccrualSource></AccrualSource>\r\n"
                   + "                            <parameter2></parameter2>\r\n"
                   + "                            </ListOfAccrualResponse>\r\n"
                   + "                            <Operation></Operation>\r\n"
                   + "                            <parameter1></parameter1>\r\n"
                   + "                            <TTTime></TTTime>\r\n"
                   + "                            <Partner></Partner>\r\n"
                   + "                            <MemberID></MemberID>\r\n"
                   + "                            <UserName></UserName>\r\n"
                   + "                            <PartyNo></PartyNo>\r\n"
                   + "                            <MemberName></MemberName>\r\n"
                   + "                            <IDType></IDType>\r\n"
                   + "                            <IDNo></IDNo>\r\n"
                   + "                            <Sex></Sex>\r\n"
                   + "                            <BirthDate></BirthDate>\r\n"
                   + "                            <Email></Email>\r\n"
                   + "                            <PhoneNo></PhoneNo>\r\n"
                   + "                            <Amount></Amount>\r\n"
                   + "                            </Response>\r\n"
                   + "                            </LPMS_Pionts>\r\n"
                   + "                            ";

            requestBody = string.Format(requestBody, pingAnMemberID);

            // The request body is sent as UTF-8 bytes.
            Encoding ec = new UTF8Encoding();
            byte[] mybytes = ec.GetBytes(requestBody);

            // HttpRequestT is given a local path, the endpoint, the POST method and the bytes.
            // OpenRequest sends the request, and the response body is then read from HtmlDocument.
            pingan.com.cn.HttpRequestT asp = new pingan.com.cn.HttpRequestT();
            asp._path = "c:\\pingan";
            asp.__Uri__ = "https://eairiis-prddmz.paic.com.cn/invoke/wm.tn/receive?";
            asp.__Method__ = "POST";
            asp.mybytes = mybytes;

            string getResponse = asp.OpenRequest();

            string result = asp.HtmlDocument;


            // Outputs default to 0 and empty strings. That is what the caller receives when the
            // response body is blank or holds none of the expected elements.
            decimal pointsLeftTemp = 0;
            decimal amountLeftTemp = 0;
            string errorCodeTemp = "";
            string errorMessageTemp = "";


            if (result.Trim() != String.Empty)
            {

                XmlDocument xmlResponse = new XmlDocument();
                xmlResponse.XmlResolver = null;
                // Line breaks are stripped before parsing. XmlResolver is null, so no external
                // resources are fetched while loading.
                result = result.Replace("\n", "");
                result = result.Replace("\r", "");
                xmlResponse.LoadXml(result);
                // SelectSingleNode on the document finds PropertySet only when it is the root
                // element. Only SiebelMessage children are read, and inside them the last
                // PointsLeft, AmountLeft, ErrorCode and ErrorMessage seen win.
                XmlNodeList articleList = xmlResponse.SelectSingleNode("PropertySet").ChildNodes;
                foreach (XmlNode article in articleList)
                {
                    XmlElement element = (XmlElement)article;
                    //根据节点名判断
                    if (element.Name == "SiebelMessage")
                    {
                        XmlNodeList childList = element.ChildNodes;
                        foreach (XmlNode child in childList)
                        {
                            switch (child.Name)
                            {
                                // A value that is not a decimal becomes 0, so one bad field does
                                // not fail the whole parse.
                                case "PointsLeft": try { pointsLeftTemp = Convert.ToDecimal(child.InnerText); }
                                    catch { pointsLeftTemp = 0; }
                                    break;

                                case "AmountLeft": try { amountLeftTemp = Convert.ToDecimal(child.InnerText); }
                                    catch { amountLeftTemp = 0; }
                                    break;
                                case "ErrorCode": errorCodeTemp = child.InnerText;
                                    break;
                                case "ErrorMessage": errorMessageTemp = child.InnerText;
                                    break;
                            }
                        }
                    }
                }
            }

            // Outputs are written only after parsing completes. An exception during the request or
            // the parse leaves the caller's values unchanged.
            pointsLeft = pointsLeftTemp;
            amountLeft = amountLeftTemp;
            errorCode = errorCodeTemp;
            errorMessage = errorMessageTemp;

            // Every path returns an empty string; results come only through the ref parameters.
            return "";
        }

        //订单日志
        public void OrderProcessLog(string orderID, string content)
        {
            // The content is logged wrapped in parentheses, e.g. "paid" becomes "(paid)", with a
            // fixed operator name and the flag "Y".
            OrderManager.Instance.SaveDTProcessLog(this.CurrentMarketID, this.CurrentBrandID,
                                                  orderID, "(" + content + ")", "系统", "Y");
        }

        //转换
        #region strTobyte
        public static byte[] Hex2byte(string hex)
        {
            // Odd-length input throws before any parsing, because each byte needs two hex digits.
            if (hex.Length % 2 != 0)
            {
                throw new Exception();
            }
            char[] cc = hex.ToCharArray();
            byte[] b = new byte[hex.Length / 2];
            // i advances twice per pass, once inside swap and once in the loop header, while j
            // advances once. So "0A1F" yields bytes 0x0A and 0x1F. A non-hex character makes
            // Convert.ToInt32 throw.
            for (int i = 0, j = 0, l = hex.Length; i < l; i++, j++)
            {
                string swap = "" + cc[i++] + cc[i];
                int byteint = Convert.ToInt32(swap, 16);
                b[j] = Convert.ToByte(byteint);
            }
            return b;
        }

        public static string byte2hex(byte[] b)
        {
            string hs = "";
            string stmp = "";
            for (int n = 0; n < b.Length; n++)
            {
                // ToString("X") gives one or two uppercase digits, and single digits are padded
                // with a leading 0. For example, {0x0A, 0xFF} becomes "0AFF".
                stmp = (b[n]).ToString("X");
                if (stmp.Length == 1)
                {
                    hs = hs + "0" + stmp;
                }
                else
                {
                    hs = hs + stmp;
                }
            }
            return hs.ToUpper();
        }
        #endregion

    }
    #endregion
}
