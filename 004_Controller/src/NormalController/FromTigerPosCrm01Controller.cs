/*
 * Answers requests from a point-of-sale client with hand-built JSON strings covering product
 * prices, pre-order forms with stock figures, receiver and address lists, the region tree, and the
 * order lifecycle. An order is created in several steps: GenOrderFromTigerpos decodes the Base64
 * text fields, derives a deal key, turns the item string into an Order through GetOrderShop, and
 * stores it through the order controller. ConfirmOrder later moves that order on and applies a
 * coupon. GetJsonOrderStatus and CancelOrder first clear the order cache so they read current
 * data. Receiver lists are built by GetJsonRowReceiverProfile and GetJsonRowReceiverAddressBook,
 * which add entries to one shared List<string> in order. The only state is the market, brand,
 * customer and promotion values inherited from the base controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.EShop.Controller.NormalController.UCController;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.UIDLogin;

using Debug = System.Diagnostics.Debug;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 同步TigerPOS CRM1.0
    /// </summary>
    public class FromTigerPosCrm01Controller : BaseNormalController
    {
        public UCReceiverListController ReceiverListController
        {
            get
            {
                // The factory is asked on every access and nothing is cached here, so each use of
                // this property reflects the current market, customer and promotion values.
                UCReceiverListController ctr = NormalControllerFactory<UCReceiverListController>.CreateController(this.CurrentMarketID, this.CustomerGuid, this.PromotionCode);
                return ctr;
            }
        }

        public UCOrderController OrderController
        {
            get
            {
                // Used by the order-creation path to persist an Order built by GetOrderShop;
                // fetched through the factory each time it is read.
                UCOrderController ctr = NormalControllerFactory<UCOrderController>.CreateController();
                return ctr;
            }
        }

        public SCOrderController OrderServiceController
        {
            get
            {
                // Guid.Empty is passed instead of the current customer, so this controller is not
                // tied to a customer; CancelOrder relies on it.
                SCOrderController ctr = NormalControllerFactory<SCOrderController>.CreateController(this.CurrentMarketID, Guid.Empty, this.PromotionCode);
                return ctr;
            }
        }

        public string GetReceiverForm(string skunList,string wwsID)
        {
            string jsonOfRes = string.Empty;
            return jsonOfRes;
        }

        public string GetPriceForm(string shopcode,string sku, int bitn)
        {

            decimal unitPrice = 0;
            // The SKU is first mapped through the split-product table, and the first 11 characters
            // of the mapped value are used as the product key. The SKU must therefore be at least
            // 11 characters long, or Substring throws.
            string productID = convertToSplitedSkun(sku).Substring(0, 11);
            //计算价格
            unitPrice = ProductManager.Instance.GetPrice(shopcode, productID, bitn);

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            // The decimal is written with its default ToString inside quotes, so the client
            // receives it as text, e.g. {"Price":"128.00"}.
            sb.Append(string.Format("\"Price\":\"{0}\"", unitPrice));
            sb.Append("}");
            return sb.ToString();
        }
        /// <summary>
        /// 获取预下单信息
        /// </summary>
        /// <param name="orderItemList">产品列表</param>
        /// <param name="wwsCardNo">当前会员ID</param>
        /// <returns></returns>
        public string GetOrderForm(string orderItemList, string wwsCardNo,string shopID)
        {
            // Becomes true when any item in the request is an express SKU. After that, every item
            // in the second loop gets a stock lookup, not just the express ones.
            bool isExpressDeal = false;
            // The expected format is "skun,qty,amt" entries joined by ';'. Splitting a string that
            // ends in ';' leaves an empty last entry; the second loop skips it with the Trim
            // check.
            string[] productList=orderItemList.Split(Convert.ToChar(";"));
            foreach (string str in productList)
            {
                string[] product = str.Split(Convert.ToChar(","));
                string sku=product[0];
                // Only the first comma field is read here, so an empty entry yields an empty SKU
                // and is merely looked up, not rejected.
                if (ProductManager.Instance.GetExpressSku(sku) == "Y")
                {
                    isExpressDeal = true;
                }
            }
            List<string> productJsonList = new List<string>();
            foreach (string item in productList)
            {
                if (!string.IsNullOrEmpty(item.Trim()))
                {
                    string[] iteminfo = item.Split(Convert.ToChar(","));
                    string skun = iteminfo[0];
                    // The quantity is parsed twice: as a 16-bit value for the price and stock
                    // logic, and as a 32-bit value for the OrderQty written to the JSON.
                    int qty = Convert.ToInt16(iteminfo[1]);
                    decimal price = Convert.ToDecimal(iteminfo[2]);
                    // The SKUN is treated as fixed-width: characters 0–10 are the style, 11–12 the
                    // shop part and 13–14 the size part, so it needs at least 15 characters.
                    string styleID = skun.Substring(0, 11);
                    string shop = skun.Substring(11, 2);
                    string sizeID = skun.Substring(13, 2);
                    string name = string.Empty;
                    string colorDescription = string.Empty;
                    string productdesMaincategory = string.Empty;
                    int orderQty = Convert.ToInt32(iteminfo[1]);
                    int onHand = 0;
                    // Computed through the split-product mapping, but the JSON below reports the
                    // raw skun as ProductID.
                    string ProductID = convertToSplitedSkun(skun).Substring(0, 11);
                    if (isExpressDeal)
                    {
                        decimal unitPrice = 0;
                        // The amount field is a line total, so the per-unit price is amount / qty;
                        // for example, amount 300 with qty 3 gives 100. A zero quantity leaves
                        // unitPrice at 0 instead of dividing.
                        if (qty != 0)
                            unitPrice = (price) / Convert.ToDecimal(qty);
                        //获取产品和套产品的GPPercent
                        decimal GPPercent = ProductManager.Instance.GetGPPercent(styleID, unitPrice, qty, shopID);
                        // Stock is read only when the quantity is positive and the margin lookup
                        // returns a positive percentage. Otherwise Onhand stays 0 in the output.
                        if (qty > 0 && GPPercent > 0)
                        {
                            //查询现货
                            ProductDS.ProductOnhandRow dr = null;
                            // Only the first row returned for the SKU counts, and a negative or
                            // zero Onhand is reported as 0.
                            ProductDS.ProductOnhandDataTable dt = ProductManager.Instance1.GetDTCA199ProductOnhand(skun);
                            if (dt.Count > 0)
                            {
                                dr = dt[0];
                            }

                            if (dr != null)
                            {
                                if (dr.Onhand > 0)
                                {
                                    onHand = dr.Onhand;
                                }
                                else
                                {
                                    onHand = 0;
                                }
                            }
                            else
                            {
                                onHand = 0;
                            }
                        }
                    }
                    // OrderQty and Onhand are written as bare numbers, while the other fields are
                    // quoted strings.
                    productJsonList.Add("{" + string.Format("\"ProductID\":\"{0}\",\"Name\":\"{1}\", \"OrderQty\":{2}, \"Onhand\":{3}"
                         , skun, name.Trim() + "/" + colorDescription.Trim() + "/" + productdesMaincategory.Trim(), orderQty, onHand) + "}");
                }
            }

            // A blank card number gives Guid.Empty without any lookup. A card GUID is then used to
            // find the e-shop customer GUID, and each lookup is skipped when the previous step
            // gave Guid.Empty.
            Guid wwsID = (wwsCardNo.Trim() == "" ? Guid.Empty : CustomerLogicManager.Instance.GetWWSCustomerGUID(wwsCardNo));
            Guid customerGUID = (wwsID == Guid.Empty) ? Guid.Empty : CustomerLogicManager.Instance.GetCustomerGUID(wwsID);

            //获取对应eshop帐号
            string uidName = string.Empty;
            List<string> AddressBookList = new List<string>();
            // This case is a member known by card but with no e-shop customer record. The receiver
            // list is then seeded from the profile loaded by the card GUID, not from an address
            // book.
            if (customerGUID == Guid.Empty && wwsID != Guid.Empty)
            {
                //如果customerGUID为空，那么表示该wwsid在eshop系统中从未被注册过，crm系统有但是eshop系统中没有.
                CustomerDS eshopCustomerInfo = CustomerLogicManager.Instance.GetDSProfile(wwsID, this.CurrentMarketID);
                if (eshopCustomerInfo.Customer.Count > 0)
                {
                    CustomerDS.CustomerRow drCustomer = eshopCustomerInfo.Customer[0];
                    string item = this.GetJsonRowReceiverProfile(drCustomer);
                    if (!string.IsNullOrEmpty(item))
                    {
                        AddressBookList.Add(item);
                    }
                }
            }

            // With an e-shop customer, the login name is loaded and the customer's address book is
            // appended to AddressBookList. Entries whose address already appears in the first list
            // entry are skipped.
            if (customerGUID != Guid.Empty)
            {
                IUserManager userManager = new LocalUserManager();
                uidName = userManager.GetUser(customerGUID);
                this.GetJsonRowReceiverAddressBook(customerGUID, AddressBookList);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            // The result has the shape {"UIDUser":"...","OrderItems":[...],"ReceiverLists":[...]}.
            // UIDUser stays empty when no e-shop customer was found.
            sb.Append(string.Format("\"UIDUser\":\"{0}\"", uidName));
            sb.Append(",");
            sb.Append(string.Format("\"OrderItems\":[{0}]", string.Join(",", productJsonList.ToArray())));
            sb.Append(",");
            sb.Append(string.Format("\"ReceiverLists\":[{0}]", string.Join(",", AddressBookList.ToArray())));
            sb.Append("}");

            string json = sb.ToString();

            return json;
        }
        /// <summary>
        /// 获取地区json
        /// </summary>
        /// <returns></returns>
        public string GetJsonEntireCountriesProvincesAndCities(string marketID,int provinceID,int cityID)
        {
            // The whole country/province/city/district dataset is loaded once, and
            // DataTable.Select then filters it in memory for each level.
            AddressDS addressDS = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            List<string> countryList = new List<string>();
            List<string> provinceList = new List<string>();
            List<string> cityList = new List<string>();
            List<string> distList = new List<string>();
            foreach (AddressDS.CountryRow drCountry in addressDS.Country)
            {
                // Only the country whose ID equals marketID is emitted. An unmatched market gives
                // four empty arrays.
                if (drCountry.CountryID == marketID)
                {
                    countryList.Add("{" + string.Format("\"countryID\":\"{0}\",\"CountryName\":\"{1}\""
                        , drCountry.CountryID.ToString(), drCountry.LocalName.Trim()) + "}");

                    // Every province of the market country is listed. Cities are listed only for
                    // the province whose ID equals provinceID.
                    AddressDS.ProvinceRow[] provinceRows = (AddressDS.ProvinceRow[])addressDS.Province.Select("CountryID='" + drCountry.CountryID + "'");
                    foreach (AddressDS.ProvinceRow drProvince in provinceRows)
                    {
                        provinceList.Add("{" + string.Format("\"provinceID\":{0},\"provinceName\":\"{1}\""
                            , drProvince.ProvinceID.ToString(), drProvince.LocalName.Trim()) + "}");

                        AddressDS.CityRow[] cityRows = (AddressDS.CityRow[])addressDS.City.Select("ProvinceID=" + drProvince.ProvinceID.ToString());
                        if (drProvince.ProvinceID == provinceID)
                        {
                            // cityID -1 means "use the first city of the chosen province". For
                            // example, provinceID 5 with cityID -1 lists all cities of province 5
                            // and the districts of its first city. The chosen province must have
                            // at least one city, or indexing cityRows[0] throws.
                            if (cityID == -1)
                            {
                                cityID = cityRows[0].CityID;
                            }
                            foreach (AddressDS.CityRow drCity in cityRows)
                            {
                                cityList.Add("{" + string.Format("\"cityID\":{0},\"cityName\":\"{1}\"", drCity.CityID.ToString(), drCity.LocalName.Trim()) + "}");
                                // Districts are emitted only for the selected city, so the "dist"
                                // array describes one city at most.
                                if (drCity.CityID == cityID)
                                {
                                    AddressDS.DistrictRow[] distRows = (AddressDS.DistrictRow[])addressDS.District.Select("CityID=" + drCity.CityID);
                                    foreach (AddressDS.DistrictRow drDist in distRows)
                                    {
                                        distList.Add("{" + string.Format("\"distID\":{0},\"distName\":\"{1}\""
                                            , drDist.DistrictID, drDist.LocalName.Trim()) + "}");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            // The output is {"country":[...],"province":[...],"city":[...],"dist":[...]}, and the
            // arrays keep the row order of the dataset.
            sb.Append("\"country\":");
            sb.Append("[");
            sb.Append(string.Join(",", countryList.ToArray()));
            sb.Append("],");

            sb.Append("\"province\":");
            sb.Append("[");
            sb.Append(string.Join(",", provinceList.ToArray()));
            sb.Append("],");

            sb.Append("\"city\":");
            sb.Append("[");
            sb.Append(string.Join(",", cityList.ToArray()));
            sb.Append("],");

            sb.Append("\"dist\":");
            sb.Append("[");
            sb.Append(string.Join(",", distList.ToArray()));
            sb.Append("]");
            sb.Append("}");

            return sb.ToString();    
        }

        public string DecodeBase64(string code)
        {
            string decode = "";
            // An invalid Base64 string throws from this line, because the conversion is outside
            // the try. The catch only covers turning bytes into text.
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
                // Encoding.Default is the platform's default encoding, so the client must encode
                // its text with the same code page the server runs under.
                decode = System.Text.Encoding.Default.GetString(bytes);
            }
            catch
            {
                // If the text conversion fails, the original Base64 input is returned unchanged.
                decode = code;
            }
            return decode;
        }
        /// <summary>
        /// 转换为实体SKUN
        /// </summary>
        /// <param name="originalSkun"></param>
        /// <returns></returns>
        public string convertToSplitedSkun(string originalSkun)
        {
            string presentData = originalSkun;
            // The split-product rows are looked up by the first 11 characters (the style), and
            // then the exact original SKU is searched within them.
            ProductDS.SplitedProductRow dr = ProductManager.Instance1.GetDTSplitedProductByStyleID(originalSkun.Substring(0, 11)).FindByOriginalSku(originalSkun);
            if (dr != null)
            {
                // If a mapping exists, the present SKU replaces the input. Otherwise the input is
                // returned as it came, so callers can always use the result.
                presentData = dr.PresentSku;
            }
            return presentData;
        }
        /// <summary>
        /// 用于TigerPOS生成订单的接口
        /// </summary>
        /// <param name="wwsid">企业会员ID</param>
        /// <param name="eshopUser">e网购员帐号</param>
        /// <param name="productList">产品skun、数量、金额，skun1,qty1,amt1;skun2,qty2,amt2</param>
        /// <param name="shop">地点</param>
        /// <param name="txdt">业务日期</param>
        /// <param name="shift">班次</param>
        /// <param name="crid">收银机号</param>
        /// <param name="invoice">发票号</param>
        /// <param name="firstName">会员名字</param>
        /// <param name="lastName">会员姓氏</param>
        /// <param name="receiverTel">电话</param>
        /// <param name="mobile">手机</param>
        /// <param name="postcode">邮编</param>
        /// <param name="detailaddress">详细地址</param>
        /// <param name="freight">物流运费</param>
        /// <param name="payType">付款方式COD|ONL</param>
        /// <param name="provinceID">省份ID</param>
        /// <param name="cityID">城市ID</param>
        /// <param name="districtID">郊区ID</param>
        /// <param name="remark">订单备注</param>
        /// <returns>成功与否提示</returns>
        public string GenOrderFromTigerpos(string wwsid, string eshopUser, string productList, string shop, string txdt, string shift, string crid, int invoice,
            string firstName, string lastName, string receiverTel, string mobile, string postcode,
            string detailaddress, int freight, string payType, int provinceID, int cityID, int districtID, string remark)
        {
            //base64解密
            firstName = this.DecodeBase64(firstName);
            // The names, detail address and remark arrive Base64-encoded and are decoded before
            // use. The phone numbers and postcode are used as sent.
            lastName = this.DecodeBase64(lastName);
            detailaddress = this.DecodeBase64(detailaddress);
            remark = this.DecodeBase64(remark);

            string result = string.Empty;
            // Every result uses this template. errorMessage is always empty on these paths, and
            // any failure surfaces as an exception instead.
            string resultJson = "\"errorMessage\":\"{0}\",\"dealID\":\"{1}\",\"orderID\":\"{2}\",\"loginUser\":\"{3}\",\"passwords\":\"{4}\",\"wwscard\":\"{5}\"";
            string orderID = string.Empty;
            // The deal key joins business date, shop, register number and invoice with single
            // spaces, e.g. "20240101 S01 03 1234"; the shift is not part of it. The same four
            // values must be sent to ConfirmOrder to get the same key.
            string dealID = txdt + " " + shop + " " + crid + " " + invoice;
            // This checks whether an order already exists for this source tag and deal key. Both
            // branches below still generate and save a new order ID, so repeating the call creates
            // another order.
            string genedOrderID = OrderManager.Instance.GetGenedOrderID("TIGERPOS", dealID);
            if (string.IsNullOrEmpty(genedOrderID))
            {
                //生成Order ID
                genedOrderID = OrderManager.Instance.GenNewTigerPosOrderID();
                // An empty wwsid is replaced by "NO" before the order is built. The receiver name
                // is firstName and lastName joined with no separator.
                Order order = this.GetOrderShop((string.IsNullOrEmpty(wwsid) ? "NO" : wwsid), eshopUser, productList, dealID, firstName + lastName, receiverTel, mobile, postcode, detailaddress, freight, payType, provinceID, cityID, districtID, remark);
                orderID = OrderController.SaveOrder(order, genedOrderID, "TIGERPOS");
                // The save result is split on '&'. The first part is reported as loginUser and the
                // second as passwords, so the save result must contain a '&' whenever the second
                // part is read.
                string[] vals = orderID.Split(new char[] { '&' });
                // Without an e-shop user, the password comes from the save result. With one, the
                // fixed literal "000000" is returned in its place.
                if (string.IsNullOrEmpty(eshopUser))
                {
                    result = "{" + string.Format(resultJson, "", dealID, genedOrderID, vals[0], vals[1], wwsid) + "}";
                }
                else
                {
                    result = "{" + string.Format(resultJson, "", dealID, genedOrderID, vals[0], "000000", wwsid) + "}";
                }
                
            }
            else
            {
                //清除缓存
                OrderManager.Instance.RemoveOrderCache(genedOrderID);

                //原先已经专用OrderID生成订单，但是最终换货产品后，需要重新生成订单，
                //如果原先订单order.status='B'，需要把原先订单设置为删除模式再生成新的
                OrderDS.OrderHeaderDataTable dt = OrderManager.Instance.GetDTOrderHeader(genedOrderID);
                // The existing header is checked before the new order is saved. Only a previous
                // order still in status "B" is set to "X" and given a cancel-time property; orders
                // in any other status are left as they are.
                if (dt.Count > 0)
                {
                    if (dt[0].Status == "B")
                    {
                        //删除原先订单
                        OrderManager.Instance.UpdateOrderStatus(this.CurrentBrandID, this.CurrentMarketID, genedOrderID, "X");
                        //保存订单性质，取消订单时间
                        OrderManager.Instance.SaveOrderPropertye(genedOrderID, "CANCT", DateTime.Now.ToString());
                    }
                }
                //生成Order ID
                genedOrderID = OrderManager.Instance.GenNewTigerPosOrderID();
                // The replacement order is built from the same inputs and saved under the freshly
                // generated ID, and that new ID is what the response reports.
                Order order = this.GetOrderShop((string.IsNullOrEmpty(wwsid) ? "NO" : wwsid), eshopUser, productList, dealID, firstName + lastName, receiverTel, mobile, postcode, detailaddress, freight, payType, provinceID, cityID, districtID, remark);
                orderID = OrderController.SaveOrder(order, genedOrderID, "TIGERPOS");
                string[] vals = orderID.Split(new char[] { '&' });
                if (string.IsNullOrEmpty(eshopUser))
                {
                    result = "{" + string.Format(resultJson, "", dealID, genedOrderID, vals[0], vals[1], wwsid) + "}";
                }
                else
                {
                    result = "{" + string.Format(resultJson, "", dealID, genedOrderID, vals[0], "000000", wwsid) + "}";
                }
            }
            return result;
        }
        /// <summary>
        /// 确认订单，在前台页面点击确认订单按钮
        /// </summary>
        /// <param name="orderID"></param>
        public void ConfirmOrder(string orderID,string txdt, string shop, string shift, string crid, int invoice, string catalogID, decimal coupon)
        {
            // This must match the key built in GenOrderFromTigerpos; it is stored as an order
            // property so the order can be traced back to the deal.
            string dealID = txdt + " " + shop + " " + crid + " " + invoice;
            //保存专用属性
            OrderManager.Instance.SaveOrderPropertye(orderID, "CREFE", dealID);
            if (!string.IsNullOrEmpty(catalogID))
            {
                // The catalog property is written only when a catalog ID is supplied.
                OrderManager.Instance.SaveOrderPropertye(orderID, "CATID", catalogID);
            }
            //更新订单状态
            OrderManager.Instance.UpdateOrderStatus(this.CurrentBrandID, this.CurrentMarketID, orderID, "P");
            //保存订单性质，确认订单时间
            OrderManager.Instance.SaveOrderPropertye(orderID, "CONFT", DateTime.Now.ToString());

            //保存优惠券抵用
            if (coupon > decimal.Zero && OrderManager.Instance.UseEmoney(orderID, coupon))
            {
                //订单使用了优惠券，则扣除优惠券额度记录交易日志
                OrderDS order = OrderManager.Instance.GetDSOrder(orderID, System.Guid.Empty, string.Empty);
                // The customer for the debit is read from the reloaded header. If the order does
                // not resolve to exactly one header, nothing is debited, even though UseEmoney
                // already succeeded.
                if (order.OrderHeader.Count == 1)
                {
                    //支付成功，订单生成情况下，扣除优惠券余额
                    Guid customerGUID = order.OrderHeader[0].CustomerGUID;
                    CustomerLogicManager.Instance.AddCustomerEMoney(customerGUID, this.CurrentBrandID, this.CurrentMarketID, coupon, dealID);
                }
            }
        }

        /// <summary>
        /// 返回Json格式用户联系人信息，customer表ContactID对应的信息
        /// </summary>
        /// <param name="customer">customer表行记录</param>
        /// <returns>json接口用于customer表ContactID对应的信息</returns>
        private string GetJsonRowReceiverProfile(CustomerDS.CustomerRow customer)
        {
            string json = string.Empty;
            try
            {
                // The contact and address are loaded by the IDs on the customer row. If either
                // table is empty, the [0] indexing throws, and the outer catch turns that into an
                // empty string that callers skip.
                ContactDS.ContactDataTable dtContact = ContactLogicManager.Instance.GetContactDSByContactGUID(customer.ContactID).Contact;
                AddressDS.AddressDataTable dtAddress = AddressLogicManager.Instance.GetAddressDSByAddressGUID(customer.AddressID).Address;
                string firstName = (customer.IsFirstNameNull() ? string.Empty : customer.FirstName.Trim());
                string lastName = (customer.IsLastNameNull() ? string.Empty : customer.LastName.Trim());
                // Null name parts become empty strings but keep their separating spaces, so a
                // missing middle name gives "First  Last" with two spaces.
                string receiverName = string.Format("{0} {1} {2}", (customer.IsFirstNameNull() ? string.Empty : customer.FirstName.Trim()), (customer.IsMiddleNameNull() ? string.Empty : customer.MiddleName.Trim()), (customer.IsLastNameNull() ? string.Empty : customer.LastName.Trim()));
                // The region is "province city district". The district part is empty when the
                // address has no linked district row.
                string region = string.Format("{0} {1} {2}", (dtAddress[0].CityRow.ProvinceRow.IsLocalNameNull() ? string.Empty : dtAddress[0].CityRow.ProvinceRow.LocalName), (dtAddress[0].CityRow.IsLocalNameNull() ? string.Empty : dtAddress[0].CityRow.LocalName), (dtAddress[0].GetAddressDistrictRows().Length > 0 ? dtAddress[0].GetAddressDistrictRows()[0].DistrictRow.LocalName : string.Empty));
                string cityID = dtAddress[0].CityRow.CityID.ToString();
                string cityName = dtAddress[0].CityRow.LocalName;
                string provinceID = dtAddress[0].CityRow.ProvinceRow.ProvinceID.ToString();
                string provinceName = dtAddress[0].CityRow.ProvinceRow.LocalName;
                string distID = (dtAddress[0].GetAddressDistrictRows().Length > 0 ? dtAddress[0].GetAddressDistrictRows()[0].DistrictRow.DistrictID.ToString() : "");
                string distName = (dtAddress[0].GetAddressDistrictRows().Length > 0 ? dtAddress[0].GetAddressDistrictRows()[0].DistrictRow.LocalName.ToString() : "");
                string countryID = dtAddress[0].CityRow.ProvinceRow.CountryRow.CountryID.Trim();
                string countryName = dtAddress[0].CityRow.ProvinceRow.CountryRow.LocalName;
                string mobile = string.Empty;
                // A country prefix equal to "86" is dropped when formatting. These formatted
                // numbers are not written to the JSON, whose Tel field uses the raw Mobile value.
                if (!dtContact[0].IsMobileNull() && dtContact[0].Mobile.Trim().Length > 0)
                    mobile = string.Format("{0} {1} {2}", (dtContact[0].IsMobileCountryPerfixNull() ? string.Empty : (dtContact[0].MobileCountryPerfix.Equals("86") ? string.Empty : dtContact[0].MobileCountryPerfix)), (dtContact[0].IsMobileAreaPerfixNull() ? string.Empty : dtContact[0].MobileAreaPerfix), dtContact[0].Mobile);
                string tel = string.Empty;
                if (!dtContact[0].IsPrimaryTelephoneNull() && dtContact[0].PrimaryTelephone.Trim().Length > 0)
                    tel = string.Format("{0} {1} {2}", (dtContact[0].IsPrimaryTelephoneCountryPerfixNull() ? string.Empty : (dtContact[0].PrimaryTelephoneCountryPerfix.Equals("86") ? string.Empty : dtContact[0].PrimaryTelephoneCountryPerfix)), (dtContact[0].IsPrimaryTelephoneAreaPerfixNull() ? string.Empty : dtContact[0].PrimaryTelephoneAreaPerfix), dtContact[0].PrimaryTelephone);
                string telBackup = string.Empty;
                if (!dtContact[0].IsSecondaryTelephoneNull() && dtContact[0].SecondaryTelephone.Trim().Length > 0)
                    telBackup = string.Format("{0} {1} {2}", (dtContact[0].IsSecondaryTelephoneCountryPerfixNull() ? string.Empty : (dtContact[0].SecondaryTelephoneCountryPerfix.Equals("86") ? string.Empty : dtContact[0].SecondaryTelephoneCountryPerfix)), (dtContact[0].IsSecondaryTelephoneAreaPerfixNull() ? string.Empty : dtContact[0].SecondaryTelephoneAreaPerfix), dtContact[0].SecondaryTelephone);
                string m_homeTel = dtContact[0].Mobile;
                string eShopuid = string.Empty;
                // Failing to find the login name is ignored, which leaves EshopEmail empty without
                // losing the entry.
                try
                {
                    IUserManager userManager = new LocalUserManager();
                    eShopuid = userManager.GetUser(customer.CustomerGUID);
                }
                catch { }
                // ReceiverGuid is the customer GUID and IsAddressBook is always "Y". This field
                // set is the same one GetJsonRowReceiverAddressBook and GetJsonRowReceiverGuid
                // emit, so clients can treat every entry alike.
                json = "{" + string.Format("\"ReceiverGuid\":\"{0}\",\"ReceiverName\":\"{1}\",\"Region\":\"{2}\",\"Tel\":\"{3}\",\"Post\":\"{4}\",\"Address\":\"{5}\",\"IsAddressBook\":\"{6}\",\"CountryID\":\"{7}\",\"CountryName\":\"{8}\",\"ProvinceID\":\"{9}\",\"ProvinceName\":\"{10}\",\"CityID\":\"{11}\",\"CityName\":\"{12}\",\"DistID\":\"{13}\",\"DistName\":\"{14}\",\"FirstName\":\"{15}\",\"LastName\":\"{16}\",\"EshopEmail\":\"{17}\"", customer.CustomerGUID.ToString(), receiverName, region, m_homeTel, dtAddress[0].PostCode.Trim(), dtAddress[0].DetailAddress.Trim(), "Y", countryID, countryName, provinceID, provinceName, cityID, cityName, distID, distName, firstName, lastName, eShopuid)
                    + "}";
            }
            catch { }
            return json;
        }

        private void GetJsonRowReceiverAddressBook(System.Guid customerGuid, List<string> receiverList)
        {
            string json = string.Empty;
            //获取customer addressbook收件簿数据
            DataTable dt = this.ReceiverListController.GetReceiversByCustomer(customerGuid);
            IUserManager userManager = new LocalUserManager();
            string uid = string.Empty;
            try
            {
                // One login name is looked up and reused as EshopEmail for every address-book
                // entry; a failed lookup leaves it empty.
                uid = userManager.GetUser(customerGuid);
            }
            catch { }
            string receiver = string.Empty;
            // The first entry already in the list, usually the profile entry, serves as the
            // reference for skipping duplicates. Later entries are not compared.
            if (receiverList.Count > 0)
            {
                receiver = receiverList[0];
            }
            foreach (DataRow dr in dt.Select())
            {
                if (!string.IsNullOrEmpty(receiver))
                {
                    // A row is skipped when its trimmed Address occurs as a substring anywhere in
                    // the reference entry's JSON text. For example, a book address "Room 1" is
                    // dropped if the profile address is "Room 1". A very short address can also
                    // match unrelated text in that entry.
                    if(!receiver.Contains(dr["Address"].ToString().Trim()))
                    {
                        receiverList.Add("{" + string.Format("\"ReceiverGuid\":\"{0}\",\"ReceiverName\":\"{1}\",\"Region\":\"{2}\",\"Tel\":\"{3}\",\"Post\":\"{4}\",\"Address\":\"{5}\",\"IsAddressBook\":\"{6}\",\"CountryID\":\"{7}\",\"CountryName\":\"{8}\",\"ProvinceID\":\"{9}\",\"ProvinceName\":\"{10}\",\"CityID\":\"{11}\",\"CityName\":\"{12}\",\"DistID\":\"{13}\",\"DistName\":\"{14}\",\"FirstName\":\"{15}\",\"LastName\":\"{16}\",\"EshopEmail\":\"{17}\"", dr["ID"].ToString(), dr["Name"].ToString().Trim(), dr["Region"].ToString().Trim(), dr["Tel"].ToString().Trim(), dr["PostCode"].ToString().Trim(), dr["Address"].ToString().Trim(), dr["IsAddressbook"].ToString().Trim(), dr["CountryID"].ToString(), dr["CountryName"].ToString(), dr["ProvinceID"].ToString(), dr["ProvinceName"].ToString(), dr["CityID"].ToString(), dr["CityName"].ToString(), dr["DistID"].ToString(), dr["DistName"].ToString(), dr["FirstName"].ToString(), dr["LastName"].ToString(), uid) + "}");
                    }
                }
                else
                {
                    // With no reference entry, every address-book row is appended unchanged.
                    receiverList.Add("{" + string.Format("\"ReceiverGuid\":\"{0}\",\"ReceiverName\":\"{1}\",\"Region\":\"{2}\",\"Tel\":\"{3}\",\"Post\":\"{4}\",\"Address\":\"{5}\",\"IsAddressBook\":\"{6}\",\"CountryID\":\"{7}\",\"CountryName\":\"{8}\",\"ProvinceID\":\"{9}\",\"ProvinceName\":\"{10}\",\"CityID\":\"{11}\",\"CityName\":\"{12}\",\"DistID\":\"{13}\",\"DistName\":\"{14}\",\"FirstName\":\"{15}\",\"LastName\":\"{16}\",\"EshopEmail\":\"{17}\"", dr["ID"].ToString(), dr["Name"].ToString().Trim(), dr["Region"].ToString().Trim(), dr["Tel"].ToString().Trim(), dr["PostCode"].ToString().Trim(), dr["Address"].ToString().Trim(), dr["IsAddressbook"].ToString().Trim(), dr["CountryID"].ToString(), dr["CountryName"].ToString(), dr["ProvinceID"].ToString(), dr["ProvinceName"].ToString(), dr["CityID"].ToString(), dr["CityName"].ToString(), dr["DistID"].ToString(), dr["DistName"].ToString(), dr["FirstName"].ToString(), dr["LastName"].ToString(), uid) + "}");
                }
            }

        }
        public string GetReceiverByPhone(string mobile)
        {
            CustomerDS.CustomerDataTable customerList = CustomerLogicManager.Instance.GetDTCustomerByMobile(mobile);
            List<string> AddressBookList = new List<string>();
            // One mobile number can match several customers. Their entries are appended to one
            // list in customer order.
            foreach (CustomerDS.CustomerRow drCustomer in customerList)
            {
                // The profile entry is added only when a profile exists for the current market.
                // The address book is appended either way.
                CustomerDS eshopCustomerInfo = CustomerLogicManager.Instance.GetDSProfile(drCustomer.CustomerGUID, this.CurrentMarketID);
                if (eshopCustomerInfo.Customer.Count > 0)
                {
                    string item = this.GetJsonRowReceiverProfile(drCustomer);
                    if (!string.IsNullOrEmpty(item))
                    {
                        AddressBookList.Add(item);
                    }
                }
                // The list is shared across customers, so the duplicate check for a later customer
                // still compares against the first entry in the list, which may belong to an
                // earlier customer.
                this.GetJsonRowReceiverAddressBook(drCustomer.CustomerGUID, AddressBookList);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(string.Format("\"ReceiverLists\":[{0}]", string.Join(",", AddressBookList.ToArray())));
            sb.Append("}");

            string json = sb.ToString();

            return json;
        }

        /// <summary>
        /// 通过TigerPos获得Order
        /// </summary>
        /// <returns>Order</returns>
        public Order GetOrderShop(string wwsid, string eshopUser, string productList, string dealID, string receiverName, string receiverTel, string mobile, string postcode, string detailaddress, int freight, string payType, int provinceID, int cityID, int districtID, string remark)
        {
            Order order = new Order();
            order.wwsid = wwsid;
            order.deal_code = dealID;
            order.buyer_name = receiverName;
            // Without an e-shop user, the buyer ID is built from the mobile number, or from the
            // landline when the mobile is an empty string, plus a fixed suffix.
            if (string.IsNullOrEmpty(eshopUser.Trim()))
            {
                order.buyer_uin = ((mobile.Length > 0) ? mobile + "@shop-buyer.example" : receiverTel + "@shop-buyer.example");
            }
            else { order.buyer_uin = eshopUser; }

            // The integer freight is turned into a decimal by way of its string form, so a freight
            // of 10 gives 10M.
            order.freight = decimal.Parse(freight.ToString());
            order.create_time = DateTime.Now.ToString();
            order.pay_time = DateTime.Now.ToString();
            // This is overwritten a few lines later by the decoded remark, so the remark is what
            // the order keeps.
            order.buyerRemark = string.Empty;
            order.dealPayType = payType;
            order.receive_addr = detailaddress;
            order.provinceID = provinceID;
            order.cityID = cityID;
            order.districtID = districtID;
            order.receive_mobile = mobile;
            order.receive_name = receiverName;
            order.receive_tel = receiverTel;
            order.receive_postcode = postcode;
            order.buyerRemark = remark;

            // The running total starts at the freight, so the final total includes shipping.
            decimal totalCash = order.freight;

            List<OrderItem> orderItems = new List<OrderItem>();
            foreach (string skun in productList.Split(new Char[] { ';' }))
            {
                // Empty segments, such as the one after a trailing ';', are skipped. A non-empty
                // segment must have three comma fields with a numeric quantity and amount.
                if (!string.IsNullOrEmpty(skun))
                {
                    OrderItem item = new OrderItem();
                    string[] itemInfo = skun.Split(Convert.ToChar(","));
                    item.skun = itemInfo[0];
                    item.item_Count = int.Parse(itemInfo[1]);
                    // The third field is a line amount, and the unit price is amount / qty. A zero
                    // quantity throws DivideByZeroException.
                    item.item_RetailPrice = decimal.Parse(itemInfo[2]) / int.Parse(itemInfo[1]);
                    // Adding count × unit price back gives the line amount, up to decimal
                    // rounding. Example: freight 10 plus "A,2,100" gives unit price 50 and a total
                    // of 10 + 2×50 = 110.
                    totalCash += item.item_Count * item.item_RetailPrice;
                    orderItems.Add(item);
                }
            }
            order.totalCash = totalCash;
            // The coupon fee is 0.2 × the total including freight; for the example above that is
            // 22.
            order.cuponfee = totalCash * 0.2M;
            order.item_list = orderItems;

            return order;
        }
        /// <summary>
        /// 用于TIGERPOS获取订单状态信息
        /// </summary>
        /// <param name="orderID">订单ID</param>
        /// <returns>JSON格式字符串</returns>
        public string GetJsonOrderStatus(string orderID)
        {
            //清除缓存,加载实时数据
            OrderManager.Instance.RemoveOrderCache(orderID);

            string json = string.Empty;
            OrderDS order = OrderManager.Instance.GetDSOrder(orderID, System.Guid.Empty, string.Empty);
            string canBeVoid = string.Empty;
            string status = string.Empty;
            string jsonFormat = "\"status\":\"{0}\",canBeVoid:\"{1}\",\"processInfo\":[{2}]";
            if (order.OrderHeader.Count == 1)
            {
                // Status is compared in upper case. Only "B" and "P" mark the order as voidable,
                // and a missing or duplicate header leaves both status and canBeVoid empty.
                status = order.OrderHeader[0].Status.ToUpper();
                if (status.Equals("B") || status.Equals("P"))
                {
                    canBeVoid = "Y";
                }
            }
            #region 获取processInfo物流状态信息
            List<string> processInfo = new List<string>();
            // DataTable.Select with an empty filter and sort "date" returns every process row
            // ordered by its date column.
            OrderDS.OrderProcessInfoRow[] rows = (OrderDS.OrderProcessInfoRow[])OrderManager.Instance.GetOrderProcessInfo(this.CurrentBrandID, this.CurrentMarketID, orderID).Select("", "date");
            foreach (OrderDS.OrderProcessInfoRow drPI in rows)
            {
                // step is written unquoted, as a number, while info and date are quoted strings.
                processInfo.Add("{" + string.Format("\"step\":{0},\"info\":\"{1}\",\"date\":\"{2}\"", drPI.step, drPI.info, drPI.date) + "}");
            }
            #endregion

            json = "{" + string.Format(jsonFormat, status, canBeVoid, string.Join(",", processInfo.ToArray())) + "}";
            return json;
        }
        /// <summary>
        /// 用于TIGERPOS取消订单
        /// </summary>
        /// <param name="orderID">订单ID</param>
        /// <returns>JSON格式</returns>
        public string CancelOrder(string orderID)
        {
            //清除缓存,加载实时数据
            OrderManager.Instance.RemoveOrderCache(orderID);

            OrderDS order = OrderManager.Instance.GetDSOrder(orderID, System.Guid.Empty, string.Empty);
            // Cancellation is done by the service controller, and this method never throws on a
            // refusal. Success is decided only by re-reading the order below.
            this.OrderServiceController.CancelOrder(order);

            //再次读取OrderHeader判断削除是否成功work
            order = OrderManager.Instance.GetDSOrder(orderID, System.Guid.Empty, string.Empty);
            string json = "{\"sucess\":\"N\"}";
            // The result is {"sucess":"Y"} only when exactly one header is found and its status is
            // now "X". Anything else, including an unknown order ID, gives "N".
            if (order.OrderHeader.Count == 1)
            {
                if (order.OrderHeader[0].Status == "X")
                {
                    json = "{\"sucess\":\"Y\"}";
                }
            }

            return json;
        }
        /// <summary>
        /// 获取企劃書 
        /// </summary>
        /// <param name="drCatalog"></param>
        /// <returns></returns>
        private string GetJsonRowCatalog(ShoppingCartDS.TigerposCatalogCartRow drCatalog)
        {
            string json = string.Empty;
            try
            {
                // All four output fields carry the purchase GUID. An exception while reading the
                // row gives an empty string.
                string guid = drCatalog.PurchaseGuid.ToString();
                string gender = "".ToString();
                DateTime purchaseTime = drCatalog.Time;
                json = "{" + string.Format("\"CatalogGuid\":\"{0}\",\"DeliverAddresID\":\"{1}\",\"CatalogTime\":\"{2}\",\"CatalogProduct\":\"{3}\"", guid, guid, guid, guid) + "}";
            }
            catch { }
            return json;
        }
        /// <summary>
        /// 用于TIGERPOS获取企劃書
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public string GetCatalogData(string shopCode)
        {
            // The catalog carts are loaded for one shop code, and each cart becomes one entry in
            // "CatalogLists".
            ShoppingCartDS.TigerposCatalogCartDataTable catalogList = ShoppingCartManager.Instance.GetDTTigerposCatalogCart(shopCode);
            List<string> CatalogList = new List<string>();
            foreach (ShoppingCartDS.TigerposCatalogCartRow drCatalog in catalogList)
            {
                Guid purchaseGuid = drCatalog.PurchaseGuid;
                DateTime purchaseTime = drCatalog.Time;
                Guid deliveryGuid = drCatalog.DeliveryGuid;
                int qty = drCatalog.Qty;
                decimal amount = drCatalog.Amount;
                decimal OrignAmount = drCatalog.OrignAmount;
                string gift = drCatalog.Gift;
                // The header fields are written as quoted strings using default ToString
                // formatting. The product array is opened here and closed after the detail loop.
                string json = "\"CatalogGuid\":\"" + purchaseGuid.ToString() + "\",\"DeliveryID\":\"" + deliveryGuid.ToString() + "\",\"CatalogTime\":\"" + purchaseTime.ToString() + "\",\"CatalogQty\":\"" + qty.ToString() + "\",\"CatalogAmt\":\"" + amount.ToString() + "\",\"CatalogOAmt\":\"" + OrignAmount.ToString() + "\",\"CatalogGift\":\"" + gift.ToString() + "\",\"CatalogProduct\":[";
                // Only carts with a non-empty purchase GUID are emitted. A cart with Guid.Empty is
                // dropped entirely, not written with an empty product list.
                if (!purchaseGuid.Equals(DBNull.Value) && purchaseGuid.ToString() != Guid.Empty.ToString())
                {
                    ShoppingCartDS.TigerposCatalogCartDataDataTable CartData = ShoppingCartManager.Instance.GetDTTigerposCatalogCartData(purchaseGuid);
                    bool temp = true;
                    string products = string.Empty;
                    foreach (ShoppingCartDS.TigerposCatalogCartDataRow drCartData in CartData)
                    {
                        string productID = drCartData.ProductID.ToString();
                        int countD = drCartData.Qty;
                        decimal price = drCartData.Price;
                        decimal OPrice = drCartData.OPrice;
                        // temp marks the first product so that commas go only between items. A
                        // cart with no detail rows gets "CatalogProduct":[].
                        if (temp != true) products += ",";
                        // Qty, Pric and OPric are written as bare numbers, so the decimal ToString
                        // output must be a valid JSON number on the server's culture.
                        products += "{\"ProductID\":\"" + productID.ToString() + "\",\"Qty\":" + countD.ToString() + ",\"Pric\":" + price.ToString() + ",\"OPric\":" + OPrice.ToString() + "}";
                        temp = false;
                    }
                    products += "]";
                    json += products;
                    json = "{" + json + "}";
                    CatalogList.Add(json);
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(string.Format("\"CatalogLists\":[{0}]", string.Join(",", CatalogList.ToArray())));
            sb.Append("}");
            string paraJson = sb.ToString();
            return paraJson;
        }
        /// <summary>
        /// 获得JsonGuid
        /// </summary>
        /// <param name="FirstName">名字</param>
        /// <param name="MiddleName">中间名字</param>
        /// <param name="LastName">姓张</param>
        /// <param name="ContactID">联系人</param>
        /// <param name="AddressID">地址</param>
        /// <returns></returns>
        private string GetJsonRowReceiverGuid(string FirstName,string MiddleName,string LastName, System.Guid ContactID, System.Guid AddressID)
        {
            string json = string.Empty;
            try
            {
                // The contact and address are loaded by the IDs given. If either table is empty,
                // the [0] indexing throws, and the catch returns an empty string that the caller
                // skips.
                ContactDS.ContactDataTable dtContact = ContactLogicManager.Instance.GetContactDSByContactGUID(ContactID).Contact;
                AddressDS.AddressDataTable dtAddress = AddressLogicManager.Instance.GetAddressDSByAddressGUID(AddressID).Address;
                string fName = FirstName.Trim();
                string mName = MiddleName.Trim();
                string lName = LastName.Trim();
                // The name parts are taken from the receiver row and trimmed, but a null part
                // makes Trim throw, which ends in the empty-string result.
                string receiverName = string.Format("{0} {1} {2}", fName, mName, lName);
                string region = string.Format("{0} {1} {2}", (dtAddress[0].CityRow.ProvinceRow.IsLocalNameNull() ? string.Empty : dtAddress[0].CityRow.ProvinceRow.LocalName), (dtAddress[0].CityRow.IsLocalNameNull() ? string.Empty : dtAddress[0].CityRow.LocalName), (dtAddress[0].GetAddressDistrictRows().Length > 0 ? dtAddress[0].GetAddressDistrictRows()[0].DistrictRow.LocalName : string.Empty));
                // Unlike the profile builder, the city ID comes from the address row and becomes
                // empty when null. The names of the city, province and country still come from the
                // related rows.
                string cityID = (dtAddress[0].IsCityIDNull() ? string.Empty : dtAddress[0].CityID.ToString());
                string cityName = (dtAddress[0].CityRow.IsLocalNameNull() ? string.Empty : dtAddress[0].CityRow.LocalName.ToString());
                string provinceID = dtAddress[0].CityRow.ProvinceRow.ProvinceID.ToString();
                string provinceName = dtAddress[0].CityRow.ProvinceRow.LocalName;
                string distID = (dtAddress[0].CityRow.GetDistrictRows().Length > 0 ? dtAddress[0].GetAddressDistrictRows()[0].DistrictRow.DistrictID.ToString() : "");
                string distName = (dtAddress[0].CityRow.GetDistrictRows().Length > 0 ? dtAddress[0].GetAddressDistrictRows()[0].DistrictRow.LocalName.ToString() : "");
                string countryID = dtAddress[0].CityRow.ProvinceRow.CountryRow.CountryID.Trim();
                string countryName = dtAddress[0].CityRow.ProvinceRow.CountryRow.LocalName;
                string mobile = string.Empty;
                if (!dtContact[0].IsMobileNull() && dtContact[0].Mobile.Trim().Length > 0)
                    mobile = string.Format("{0} {1} {2}", (dtContact[0].IsMobileCountryPerfixNull() ? string.Empty : (dtContact[0].MobileCountryPerfix.Equals("86") ? string.Empty : dtContact[0].MobileCountryPerfix)), (dtContact[0].IsMobileAreaPerfixNull() ? string.Empty : dtContact[0].MobileAreaPerfix), dtContact[0].Mobile);
                string tel = string.Empty;
                if (!dtContact[0].IsPrimaryTelephoneNull() && dtContact[0].PrimaryTelephone.Trim().Length > 0)
                    tel = string.Format("{0} {1} {2}", (dtContact[0].IsPrimaryTelephoneCountryPerfixNull() ? string.Empty : (dtContact[0].PrimaryTelephoneCountryPerfix.Equals("86") ? string.Empty : dtContact[0].PrimaryTelephoneCountryPerfix)), (dtContact[0].IsPrimaryTelephoneAreaPerfixNull() ? string.Empty : dtContact[0].PrimaryTelephoneAreaPerfix), dtContact[0].PrimaryTelephone);
                string telBackup = string.Empty;
                if (!dtContact[0].IsSecondaryTelephoneNull() && dtContact[0].SecondaryTelephone.Trim().Length > 0)
                    telBackup = string.Format("{0} {1} {2}", (dtContact[0].IsSecondaryTelephoneCountryPerfixNull() ? string.Empty : (dtContact[0].SecondaryTelephoneCountryPerfix.Equals("86") ? string.Empty : dtContact[0].SecondaryTelephoneCountryPerfix)), (dtContact[0].IsSecondaryTelephoneAreaPerfixNull() ? string.Empty : dtContact[0].SecondaryTelephoneAreaPerfix), dtContact[0].SecondaryTelephone);
                string m_homeTel = dtContact[0].Mobile;
                string eShopuid =string.Empty;
                try
                {
                    // EshopEmail comes from the contact's e-mail address here, not from a login
                    // lookup; a failure leaves it empty.
                    eShopuid = dtContact[0].EmailAddress.ToString();
                }
                catch { }
                // ReceiverGuid is always Guid.Empty in this builder, so these entries cannot be
                // traced back to a customer GUID.
                json = "{" + string.Format("\"ReceiverGuid\":\"{0}\",\"ReceiverName\":\"{1}\",\"Region\":\"{2}\",\"Tel\":\"{3}\",\"Post\":\"{4}\",\"Address\":\"{5}\",\"IsAddressBook\":\"{6}\",\"CountryID\":\"{7}\",\"CountryName\":\"{8}\",\"ProvinceID\":\"{9}\",\"ProvinceName\":\"{10}\",\"CityID\":\"{11}\",\"CityName\":\"{12}\",\"DistID\":\"{13}\",\"DistName\":\"{14}\",\"FirstName\":\"{15}\",\"LastName\":\"{16}\",\"EshopEmail\":\"{17}\"", System.Guid.Empty.ToString(), receiverName, region, m_homeTel, dtAddress[0].PostCode.Trim(), dtAddress[0].DetailAddress.Trim(), "Y", countryID, countryName, provinceID, provinceName, cityID, cityName, distID, distName, fName, lName, eShopuid)
                    + "}";
            }
            catch
            {
            }
            return json;
        }
        /// <summary>
        /// 用于用户返回Addres地址
        /// </summary>
        /// <param name="deliveryID">寄送地址</param>
        /// <returns>返回地址列表</returns>
        public string GetReceiverByDeliveryID(Guid deliveryID)
        {
            List<string> ReceiverList = new List<string>();
            // An all-zero delivery ID gives {"ReceiverLists":[]} without a database call.
            if (deliveryID.ToString() != "00000000-0000-0000-0000-000000000000")
            {
                // Each receiver row for the delivery ID becomes one entry, and rows whose build
                // failed (empty string) are left out.
                ReceiverDS.ReceiverDataTable dtShoppingCart = (ReceiverDS.ReceiverDataTable)ReceiverManager.Instance.GetDSByReceiver(deliveryID).Tables["Receiver"];
                foreach (ReceiverDS.ReceiverRow drReceiverGuid in dtShoppingCart)
                {
                    string item = this.GetJsonRowReceiverGuid(drReceiverGuid.FirstName, drReceiverGuid.MiddleName, drReceiverGuid.LastName, drReceiverGuid.ContactGUID, drReceiverGuid.AddressGUID);
                    if (!string.IsNullOrEmpty(item))
                    {
                        ReceiverList.Add(item);
                    }
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(string.Format("\"ReceiverLists\":[{0}]", string.Join(",", ReceiverList.ToArray())));
            sb.Append("}");

            string json = sb.ToString();

            return json;
        }
    }
}
