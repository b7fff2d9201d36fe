using System;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using System.Data;
using Tiger.Common;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    public class SCCustomerController : BaseNormalController
    {
        public enum CustomerType { 
            Retail,WholeSales,Promotion
        }

        public decimal Points
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                decimal result = 0;

                #region  计算PointsExchangeRate后的数值
                foreach (CustomerDS.AccountBalanceRow row in ds.AccountBalance)
                {
                    if (row.Market == CurrentMarketID)
                    {
                        result += row.Value;//该市场无汇率转换
                    }
                    else
                    {
                        // The latest rate from the balance's market to the current market, dated
                        // today or earlier, is used. Balances with no such rate add nothing.
                        CustomerDS.PointsExchangeRateRow[] exchangeRows = (CustomerDS.PointsExchangeRateRow[])ds.PointsExchangeRate.Select(
                               "FromMarket='" + row.Market + "' And ToMarket='" + CurrentMarketID+ "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'",
                               "TransactionDate desc");
                        if (exchangeRows.Length > 0)
                            result += row.Value * Convert.ToDecimal(exchangeRows[0].ExchangeRate) * Convert.ToDecimal(exchangeRows[0].Multiply);
                    }
                }
                #endregion

                return result;
            }
        }

        public decimal AvailablePoints
        {
            get
            {
                return this.Points;
            }
        }
        
        public string FullName
        {
            get
            {
                string result = string.Empty;
                try
                {
                    CustomerDS.CustomerDataTable dt = CustomerLogicManager.Instance.GetDTProfileInCludeWWS(CustomerGuid);
                    if (dt.Count == 1)
                    {
                        CustomerDS.CustomerRow row = dt[0];
                        result = row.FirstName + " " + row.LastName;
                    }
                    // First and last names are joined with a space, so the text is never empty
                    // after a single row was found. This fallback therefore applies only when
                    // there is not exactly one profile row.
                    if (string.IsNullOrEmpty(result))
                    {
                        result = GetLangResource("SCCustomerController_fullName");
                    }
                }
                catch (Exception) {
                    result = GetLangResource("SCCustomerController_fullName");
                }
                return result;
            }
        }

        public string Mobile
        {
            get
            {
                string result = string.Empty;
                CustomerDS.CustomerDataTable dt = CustomerLogicManager.Instance.GetDTProfileInCludeWWS(CustomerGuid);
                if (dt.Count == 1)
                {
                    ContactDS cds = ContactLogicManager.Instance.GetContactDSByContactGUID(dt[0].ContactID);
                    ContactDS.ContactRow cRow = cds.Contact.FindByContactGUID(dt[0].ContactID);
                    // The country prefix is left out when it is null or "86". The parts are joined
                    // with no separator.
                    result = string.Format("{0}{1}{2}",cRow.IsMobileCountryPerfixNull()?string.Empty:cRow.MobileCountryPerfix.Equals("86")?string.Empty:cRow.MobileCountryPerfix,
                        cRow.IsMobileAreaPerfixNull()?string.Empty:cRow.MobileAreaPerfix,cRow.Mobile);
                }
                return result;
            }
        }

        public decimal PantStamps
        {
            get
            {
                return CustomerLogicManager.Instance.GetKind03Sum(CustomerGuid, CurrentMarketID);
            }
        }

        public decimal AvailablePantStamps
        {
            get
            {
                OrderDS od = OrderManager.Instance.GetDSOrders(CustomerGuid, CurrentMarketID);
                decimal used = 0;
                foreach (OrderDS.OrderHeaderRow or in od.OrderHeader)
                {
                    if (or.Status != "Y" && or.Status != "X" && or.Status != "I" && or.Status != "Z")
                    {
                        // Lines added before an exception still count. The rest of that order is
                        // ignored.
                        try
                        {
                            foreach (OrderDS.OrderDetailRow ord in or.GetOrderDetailRows())
                            {
                                if (ord.Type == "T") used += ord.SubTotalPoint;
                            }
                        }
                        catch
                        { }
                    }
                }
                return PantStamps - used;
            }
        }

        public DateTime ExpireDate
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);

                DateTime expireDate = new DateTime(1900, 1, 1);

                if (ds.WWSCard.Count == 1)
                {
                    string region = ds.WWSCard[0].WWSRegion;
                    DateTime joinDate = ds.WWSCard[0].WWSJoinDate;

                    CustomerDS.WWSCardKindRow row = ds.WWSCardKind.FindByWWSRegion(region);
                    double days = 0;
                    if (row != null)
                    {
                        days = row.WWSPeriod;
                    }
                    // Only a negative WWSPeriod gives a renewing expiry, with a length of
                    // |WWSPeriod| days. In every other case, including a 1900-1-1 join date, the
                    // 1900-1-1 sentinel is returned.
                    if (days < 0 && joinDate != DateTime.Parse("1900-1-1"))
                    {
                        days = 0 - days;
                        expireDate = joinDate.AddDays(days);
                        // The expiry moves forward in whole periods from the join date until it is
                        // today or later. The first period is already applied, so the count starts
                        // at 2. For example, with period -365 and a join 800 days ago, the steps
                        // are 365, then 730, then 1095, so the expiry is 1095 days after joining.
                        int i = 2;
                        while (expireDate < DateTime.Now.Date)
                        {
                            expireDate = joinDate.AddDays(days * i);
                            i++;
                        }
                    }
                }
                return expireDate;

            }
        }

        /// <summary>
        /// 非会员中心数值（奖励数值+非会员中心数值+特殊数值）
        /// </summary>
        public decimal WWSPoints
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);

                    // result1 collects types below 50, result2 collects types 50 and above, and
                    // result3 collects types 14 and 15. For the current market, the type test uses
                    // the absolute value. Foreign-market rows use the plain value.
                    decimal result1 = 0;
                    decimal result2 = 0;
                    decimal result3 = 0;
                    decimal result4 = 0;
                    foreach (CustomerDS.AccountBalanceRow row in ds.AccountBalance)
                    {
                        if (row.Market == CurrentMarketID)
                        {
                            if (row.Type == 15 || row.Type == 14)
                                result3 += row.Value;
                            else if (Math.Abs(row.Type) < 50)
                                result1 += row.Value;
                            else
                                result2 += row.Value;
                        }
                        else
                        {
                            CustomerDS.PointsExchangeRateRow[] exchangeRows = (CustomerDS.PointsExchangeRateRow[])ds.PointsExchangeRate.Select(
                                "FromMarket='" + row.Market + "' And ToMarket='" + CurrentMarketID + "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'",
                                "TransactionDate desc");
                            // Balances from a market with no rate dated today or earlier are left
                            // out entirely.
                            if (exchangeRows.Length == 0) continue;
                            // result4 holds only the converted value of the current row.
                            result4 = 0;
                            result4=row.Value * Convert.ToDecimal(exchangeRows[0].ExchangeRate) * Convert.ToDecimal(exchangeRows[0].Multiply);
                            if (row.Type == 15 || row.Type == 14)
                                result3 += result4;
                            else if (row.Type < 50)
                                result1 += result4;
                            else 
                                result2 += result4;
                        }
                    }
                    // Types 14/15 are folded into the 50+ total. That combined total can only
                    // lower the result, never raise it. For example, result1=100, result2=-30 and
                    // result3=10 give -20, so the getter returns 80. If the combined total were
                    // +5, it would return 100.
                    result2 += result3;
                    if (result2 < 0)
                    {
                        result1 += result2;
                    }
                return result1;
            }
        }

        public decimal EMoney
        {
            get
            {
                if (CustomerGuid == Guid.Empty)
                {
                    return 0;
                }
                else
                {
                    // This assumes the e-money lookup returns at least one row for a non-empty
                    // GUID.
                    return CustomerLogicManager.Instance.GetCustomerEmoney(CustomerGuid, CurrentMarketID)[0].Money;
                }
            }
        }

        public string JoinShop
        {
            get
            {
                // An empty customer GUID short-circuits, and no data is loaded.
                if (CustomerGuid == Guid.Empty)
                {
                    return string.Empty;
                }
                else
                {
                    CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                    if (ds.WWSCard.Rows.Count > 0)
                    {
                        return ds.WWSCard[0].WWSJoinShop;
                    }
                    return string.Empty;
                }

            }
        }

        public DateTime JoinDate
        {
            get
            {
                if (CustomerGuid == Guid.Empty)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                    if (ds.WWSCard.Rows.Count > 0)
                    {
                        return ds.WWSCard[0].WWSJoinDate;
                    }
                    return DateTime.MinValue;
                }

            }
        }

        /// <summary>
        /// 获取会员级别
        /// </summary>
        public CustomerDS.LevelRow CustomerLevel
        {
            get
            {
                // Every read of this property fetches the data again and compares the levels
                // again. Callers that need several fields should read it once.
                CustomerDS ds = CustomerLogicManager.Instance.GetCustomerLevel(CustomerGuid, PromotionCode, CurrentMarketID);
                CustomerDS.LevelRow result = null;
                CustomerDS.LevelRow l1 = null;
                CustomerDS.LevelRow l2 = null;

                // l1 is the level given by the WWS card. It is only set when exactly one card and
                // exactly one matching level exist.
                if (ds.WWSCard.Count == 1)
                {
                    //取得WWS卡对应等级
                    string region = ds.WWSCard[0].WWSRegion;
                    string level = ds.WWSCard[0].WWSLevel;
                    // In the GB market, card levels are matched with an empty region.
                    if (CurrentMarketID.Equals("GB")) region = string.Empty;
                    CustomerDS.LevelRow[] rs = (CustomerDS.LevelRow[])ds.Level.Select("WWSRegion='" + region + "' and WWSLevel='" + level + "'");
                    if (rs.Length == 1)
                    {
                        l1 = rs[0];
                    }
                }

                #region  取得CRM中客户级别

                // l2 is the CRM level. When no CRM row exists and there is a PromotionCode, a
                // second lookup by PromotionCode is tried. If neither finds a level, level "000"
                // is used.
                CustomerDS.UserLevelRow ulRow = ds.UserLevel.FindByBrandIDMarketIDCustomerGuid(this.CurrentBrandID, this.CurrentMarketID, this.CustomerGuid);
                if (ulRow != null)
                {
                    l2 = ulRow.LevelRowParent;
                }
                else if (!string.IsNullOrEmpty(PromotionCode))
                {
                    CustomerDS.UserLevelRow ulBackRow = CustomerLogicManager.Instance.GetDTUserLevel(CustomerGuid, PromotionCode, CurrentMarketID).FindByBrandIDMarketIDCustomerGuid(this.CurrentBrandID, this.CurrentMarketID, this.CustomerGuid);
                    if (ulBackRow != null)
                        l2 = ds.Level.FindByLevelIDMarketIDBrandID(ulBackRow.LevelID, this.CurrentMarketID, this.CurrentBrandID);
                }
                if (l2 == null) l2 = ds.Level.FindByLevelIDMarketIDBrandID("000", CurrentMarketID, this.CurrentBrandID);
                #endregion

                #region 比较WWS卡折扣和CRM折扣
                if (l1 == null)
                {
                    result = l2;
                }
                else
                {
                    // The level with the higher DiscontInEShop wins. On a tie, the CRM level is
                    // used.
                    if (l1.DiscontInEShop > l2.DiscontInEShop)
                    {
                        result = l1;
                    }
                    else
                    {
                        result = l2;
                    }
                }
                #endregion

                #region 没有级别时创建一个级别
                // An empty row with LevelID "" is returned instead of null. This row is not added
                // to ds.Level. Because of it, callers that read RetailOrWholeSale or LevelID get a
                // row even when no level exists.
                if (result == null)
                {
                    result = ds.Level.NewLevelRow();
                    result.LevelID = string.Empty;
                }
                #endregion

                return result;
            }
        }


        public override bool IsCampusWWS
        {
            get
            {
                // Card numbers starting with "CNU" count as campus cards.
                if (!string.IsNullOrEmpty(WWSCardNO) && WWSCardNO.StartsWith("CNU")) return true;
                else return false;
            }
        }

        public CustomerType Type
        {
            get
            {
                return GetCustomerType(true);
            }
        }

        public CustomerType GetCustomerType(bool useBirthDayDiscount)
        {
            // A birthday promotion overrides the level when all of these hold: it is the member's
            // birthday, the card number is not empty, the card is not a campus card, the caller
            // allows it, and the one-time allowance is unused. This condition must stay the same
            // as in GetCustomerTypeString.
            if (IsMemberBirthdayToday() && WWSCardNO != "" && !IsCampusWWS && useBirthDayDiscount && BirthDayDiscountAvailable)
            {
                return CustomerType.Promotion;
            }
            else
            {
                CustomerType result = CustomerType.Retail;
                // A RetailOrWholeSale code other than R, W or P falls through to Retail.
                switch (CustomerLevel.RetailOrWholeSale.ToUpper())
                {
                    case "R":
                        result = CustomerType.Retail;
                        break;
                    case "W":
                        result = CustomerType.WholeSales;
                        break;
                    case "P":
                        result = CustomerType.Promotion;
                        break;
                }
                return result;
            }
        }

        public string GetCustomerTypeString(bool useBirthDayDiscount)
        {
            if (IsMemberBirthdayToday() && WWSCardNO != "" && !IsCampusWWS && useBirthDayDiscount && BirthDayDiscountAvailable)
            {
                return "P";
            }
            else
            {
                // Unlike GetCustomerType, any other code is returned unchanged here, in upper
                // case.
                return CustomerLevel.RetailOrWholeSale.ToUpper();
            }
        }
        /// <summary>
        /// 创建客户的空档案
        /// </summary>
        /// <param name="customerGuid">客户GUID</param>
        /// <param name="detailAddress">详细地址</param>
        /// <param name="email">Email</param>
        /// <returns>是否成功</returns>
        public bool CreateCustomerEmptyProfile(Guid customerGuid, string detailAddress, string email)
        {
            return this.CreateCustomerEmptyProfile(customerGuid, detailAddress, email, "");
        }

        /// <summary>
        /// 创建客户的空档案
        /// </summary>
        /// <param name="customerGuid">客户GUID</param>
        /// <param name="detailAddress">详细地址</param>
        /// <param name="email">Email</param>
        /// <returns>是否成功</returns>
        public bool CreateCustomerEmptyProfile(Guid customerGuid, string detailAddress, string email, string mobile,string name)
        {
            #region 地址

            // The customer row refers to these two GUIDs. The address and contact records are
            // saved before the customer profile.
            Guid addressGuid = Guid.NewGuid();
            Guid contactGuid = Guid.NewGuid();

            AddressDS addressDs = new AddressDS();
            AddressDS.AddressRow addressRow = addressDs.Address.NewAddressRow();
            addressRow.AddressID = addressGuid;
            addressRow.SetCityIDNull();
            addressRow.PostCode = "";
            addressRow.DetailAddress = detailAddress;
            addressDs.Address.AddAddressRow(addressRow);

            AddressLogicManager.Instance.SaveAddressDS(addressDs);

            #endregion

            #region Contact

            ContactDS contactDs = new ContactDS();
            ContactDS.ContactRow contactRow = contactDs.Contact.NewContactRow();
            contactRow.ContactGUID = contactGuid;
            contactRow.PrimaryTelephone = "";
            contactRow.PrimaryTelephoneAreaPerfix = "";
            contactRow.PrimaryTelephoneCountryPerfix = "";
            contactRow.SecondaryTelephone = "";
            contactRow.SecondaryTelephoneAreaPerfix = "";
            contactRow.SecondaryTelephoneCountryPerfix = "";
            contactRow.Mobile = mobile;
            contactRow.MobileAreaPerfix = "";
            contactRow.MobileCountryPerfix = "";
            contactRow.EmailAddress = email;
            contactRow.IM = "";

            contactDs.Contact.AddContactRow(contactRow);
            ContactLogicManager.Instance.SaveContactDS(contactDs);

            #endregion

            CustomerDS customerDs = new CustomerDS();
            CustomerDS.CustomerRow customerRow = customerDs.Customer.NewCustomerRow();
            customerRow.CustomerGUID = customerGuid;
            customerRow.AddressID = addressGuid;
            customerRow.ContactID = contactGuid;
            customerRow.FirstName = "";
            customerRow.MiddleName = "";
            customerRow.LastName = name;
            customerRow.NickName = "";
            customerRow.MarriageStateID = "";
            customerRow.OccupationID = "";
            customerRow.EducationID = "";
            // -1 marks an unanswered numeric field.
            customerRow.Distance = -1;
            customerRow.MonthIncome = -1;
            customerRow.NumberOfChildren = -1;
            customerRow.IdentityCard = "";
            // 1900-1-1 is the "no birthday" sentinel that Born checks for.
            customerRow.BirthDay = new DateTime(1900, 1, 1);
            customerRow.CountryID = "CN";
            customerRow.RefuseContact = -1;
            customerRow.Sex = "";
            customerRow.Hobby = 0;
            // A new profile starts with IsValid "N", so IsProfileVaild stays false until that
            // field becomes "Y".
            customerRow.IsValid = "N";
            customerRow.TitleID = "";
            customerDs.Customer.AddCustomerRow(customerRow);

            CustomerDS.CustomerInEshopRow eshopRow = customerDs.CustomerInEshop.NewCustomerInEshopRow();
            eshopRow.CustomerGUID = customerGuid;
            // -1 is stored as the SimplyID, and SimpleID then returns "-1".
            eshopRow.SimplyID = -1;
            eshopRow.Lock = "N";
            eshopRow.IsAlipay = "Y";
            customerDs.CustomerInEshop.AddCustomerInEshopRow(eshopRow);

            CustomerLogicManager.Instance.SaveProfile(customerDs);

            return true;
        }

        /// <summary>
        /// 创建客户的空档案
        /// </summary>
        /// <param name="customerGuid">客户GUID</param>
        /// <param name="detailAddress">详细地址</param>
        /// <param name="email">Email</param>
        /// <returns>是否成功</returns>
        public bool CreateCustomerEmptyProfile(Guid customerGuid, string detailAddress, string email,string mobile)
        {
            return CreateCustomerEmptyProfile(customerGuid, detailAddress, email, mobile,string.Empty);
        }

        /// <summary>
        /// This is the number of birthday-discount orders allowed per customer.
        /// </summary>
        private int birthDiscountTimes = 1;

        /// <summary>
        /// 统计指定客户已完成订单的生日折扣订单数量
        /// </summary>
        public bool BirthDayDiscountAvailable
        {
            get
            {
                if (CustomerGuid == Guid.Empty) return false;
                OrderDS.BirthDayOrdersDataTable bt = OrderManager.Instance.GetDTBirthDayOrders(CustomerGuid);
                // The discount is available only while the number of birthday orders is below
                // birthDiscountTimes. With the value 1, that means only before the first such
                // order. An empty customer GUID is never eligible.
                if (bt.Count >= birthDiscountTimes)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        public int ResidenceCityID
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                int result = 0;
                if (ds.Customer.Count > 0)
                {
                    CustomerDS.CustomerRow row = ds.Customer[0];
                    Guid guid = row.AddressID;
                    AddressDS ads = AddressLogicManager.Instance.GetAddressDSByAddressGUID(guid);
                    if (ads.Address.Count == 1)
                    {
                        try
                        {
                            // Reading a null CityID from a typed row throws. That case reports
                            // city 0.
                            result = ads.Address[0].CityID;
                        }
                        catch
                        {
                            result = 0;
                        }
                    }
                }
                return result;
            }
        }

        public int ResidenceProvinceID
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                int result = 0;
                if (ds.Customer.Count > 0)
                {
                    try
                    {

                        CustomerDS.CustomerRow row = ds.Customer[0];
                        Guid guid = row.AddressID;
                        AddressDS ads = AddressLogicManager.Instance.GetAddressDSByAddressGUID(guid);
                        if (ads.Address.Count == 1)
                        {
                            // A missing city row or a null CityID makes this throw, and 0 is
                            // returned.
                            result = ads.Address[0].CityRow.ProvinceID;
                        }
                    }
                    catch { return 0; }
                }
                return result;
            }
        }

        public string SimpleID
        {
            get
            {
                string result = string.Empty;
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                if (ds.CustomerInEshop.Count > 0)
                {
                    result = ds.CustomerInEshop[0].SimplyID.ToString();
                }
                return result;
            }
        }

        public int Discount
        {
            get
            {
                CustomerDS.LevelRow lrow = this.CustomerLevel;
                int discount = 0;

                Guid g = CustomerLogicManager.Instance.GetWWSCustomerGUID(CustomerGuid, CurrentMarketID);
                if (g != Guid.Empty)
                {
                    // Customers with a WWS card get the larger of the WWS discount and the e-shop
                    // discount. Everyone else gets the e-shop discount.
                    discount = lrow.WWSDiscontInEShop > lrow.DiscontInEShop ? lrow.WWSDiscontInEShop : lrow.DiscontInEShop;
                }
                else
                {
                    discount = lrow.DiscontInEShop;
                }

                #region 生日折扣
                // On the member's birthday, while the allowance is unused, the birthday discount
                // replaces the discount only if it is larger. This applies to WWS customers only.
                if (g != Guid.Empty && IsMemberBirthdayToday() && BirthDayDiscountAvailable)
                {
                    discount = discount > lrow.BirthdayDiscontInEShop ? discount : lrow.BirthdayDiscontInEShop;
                }
                #endregion

                return discount;
            }
        }

        public int OutletDiscount
        {
            get
            {
                CustomerDS.LevelRow lrow = this.CustomerLevel;
                return lrow.OutletDiscount;
            }
        }


        public int BackOrderExtraDiscount
        {
            get
            {
                CustomerDS.LevelRow lrow = this.CustomerLevel;
                return Convert.ToInt32( lrow.BackOrderExtraDiscount);
            }
        }

        /// <summary>
        /// 会员生日折扣
        /// </summary>
        public bool IsMemberBirthdayToday()
        {
            return base.IsMemberBirthdayToday();
            
        }

        public string Born
        {
            get
            {
                string result = "";
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                if (ds.Customer.Count > 0)
                {
                    // The birthday is returned as MMdd, so 5 March becomes "0305". The 1900-1-1
                    // sentinel gives "".
                    if (ds.Customer[0].BirthDay != DateTime.Parse("1900-1-1"))
                    {
                        result = ds.Customer[0].BirthDay.Month.ToString().PadLeft(2, Convert.ToChar("0")) + ds.Customer[0].BirthDay.Day.ToString().PadLeft(2, Convert.ToChar("0"));
                    }

                }
                return result;
            }
        }
        public Guid GetWWSCustomerGUID(Guid customerGUID)
        {
            return CustomerLogicManager.Instance.GetWWSCustomerGUID(customerGUID, CurrentMarketID);
        }

        public Guid GetWWSCustomerGUID(string WWSCardNO)
        {
            return CustomerLogicManager.Instance.GetWWSCustomerGUID(WWSCardNO);
        }

        public string WWSCardNO
        {
            get
            {
                return CustomerLogicManager.Instance.GetWWSCardNo(CustomerGuid, CurrentMarketID);
            }
        }

        public string WWSCardLink1
        {
            get
            {
                string result = "";
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                foreach (CustomerDS.CustomerWWSCardLinksRow row in ds.CustomerWWSCardLinks)
                {
                    // Only the first type-1 link for the customer's current WWS card is returned,
                    // or "" if there is none.
                    if (row.WWSCardNo == WWSCardNO && row.LinkType == 1)
                    {
                        result = row.LinkNumber;
                        break;
                    }
                }
                return result;
            }
        }

        #region Password


        public string PasswordQuestion
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSProfile(CustomerGuid, CurrentMarketID);
                string result = string.Empty;
                if (ds.PasswordQuestion.Count == 1)
                {
                    result = ds.PasswordQuestion[0].Question;
                }
                return result;
            }
        }

        public string PasswordAnswer
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSProfile(CustomerGuid, CurrentMarketID);
                string result = string.Empty;
                if (ds.PasswordQuestion.Count == 1)
                {
                    result = ds.PasswordQuestion[0].Answer;
                }
                return result;
            }
        }

        public bool InCampusCard
        {
            get
            {
                if (CustomerLevel != null)
                {
                    // Level "010" marks a campus card.
                    if (CustomerLevel.LevelID == "010")//校园卡就是从零开始
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 保存密码,如果对应的WWS卡号没有密码则允许使用，否则提示失败
        /// </summary>
        /// <param name="newPassword">密码明文</param>
        /// <returns></returns>
        public bool SaveWWSCardPassword(string newPassword)
        {
            string encodePassword = EnCryptPassword(newPassword);
            return CustomerLogicManager.Instance.SaveWWSPassword(CustomerGuid, CurrentMarketID, encodePassword);
        }

        /// <summary>
        /// 保存密码,如果对应的WWS卡号没有密码则允许使用，否则提示失败
        /// </summary>
        /// <param name="newPassword">密码明文</param>
        /// <returns></returns>
        public bool SaveWWSCardPassword(string cardNO, string newPassword)
        {
            string encodePassword = EnCryptPassword(newPassword);
            return CustomerLogicManager.Instance.SaveWWSPassword(cardNO, encodePassword);
        }

        public void SavePasswordQuestion()
        {
            CustomerLogicManager.Instance.SavePasswordQuestion(CustomerGuid);
        }

        #endregion
        /// <summary>
        /// 对密码进行加密
        /// </summary>
        /// <param name="newPassword">新密码</param>
        /// <returns>加密后的密码</returns>
        public string EnCryptPassword(string newPassword)
        {
            string result = string.Empty;
            if (!(newPassword.Trim().Length == 6))
            {
                throw new Exception("The newPassword must be 6 length");
            }
            // The input must be exactly 6 characters after trimming, otherwise this throws. Only
            // the trimmed value is encoded.
            string publicKey = "24707";
            string modulus = "18197";
            TigerRSA rsa = new TigerRSA();
            rsa.PublicKey = Convert.ToInt32(publicKey);
            rsa.Modulus = Convert.ToInt32(modulus);
            string sourceResult = rsa.Encode(newPassword.Trim());
            // The encoded string is cut into 3-character blocks, and the blocks at offsets 12, 9,
            // 15, 6, 18, 3, 21 and 0 are joined in that order. The encoded text must therefore be
            // at least 24 characters long, or Substring throws. Changing this order changes every
            // stored password value.
            result = sourceResult.Substring(12, 3) + sourceResult.Substring(9, 3) + sourceResult.Substring(15, 3) + sourceResult.Substring(6, 3) +
                     sourceResult.Substring(18, 3) + sourceResult.Substring(3, 3) + sourceResult.Substring(21, 3) + sourceResult.Substring(0, 3);
            return result;
        }

        public void AddPoints(string kind, short type, decimal points, string reference)
        {
            CustomerLogicManager.Instance.AccountBalanceAddPoints(CustomerGuid, kind, type, points, reference, CurrentMarketID);
        }

        public void AddPoints(string kind, short type, decimal points, string reference,string marketID)
        {
            CustomerLogicManager.Instance.AccountBalanceAddPoints(CustomerGuid, kind, type, points, reference, marketID);
        }

        /// <summary>
        /// 注册邮件列表
        /// </summary>
        /// <param name="emailAddress"></param>
        public void RegistEMail(string emailAddress)
        {
           CustomerLogicManager.Instance.RegistEMail(CurrentMarketID,emailAddress);
        }

        public void UnRegistEmail(string emailAddress)
        {
            CustomerLogicManager.Instance.UnRegistEmail(CurrentMarketID, emailAddress);

        }

        public int UnReadMessagesCount
        {
            get
            {

                CustomerDS.MessageBoxDataTable dt = CustomerLogicManager.Instance.GetDSProfile(CustomerGuid, CurrentMarketID).MessageBox;

                // Only rows whose status is the empty string count as unread. A null status does
                // not match this filter.
                CustomerDS.MessageBoxRow[] rs = (CustomerDS.MessageBoxRow[])dt.Select("status=''"); ;
                return rs.Length;
            }

        }

        public bool IsProfileVaild
        {
            get
            {

                CustomerDS ds = CustomerLogicManager.Instance.GetDSProfile(CustomerGuid,CurrentMarketID);
                // Any profile count other than one is treated as invalid.
                if (ds.Customer.Count == 1)
                {
                    if (ds.Customer[0].IsValid == "Y")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

        }


        /// <summary>
        /// 跟新客户的E-mail联络方式
        /// </summary>
        /// <param name="newEmailAddress">新E-mail</param>
        public void UpdateEmailAddress(string newEmailAddress)
        {
            CustomerDS cds = CustomerLogicManager.Instance.GetDSProfile(CustomerGuid, CurrentMarketID);
            // The email is changed only when exactly one profile and exactly one contact exist.
            // Otherwise nothing is saved.
            if (cds.Customer.Count == 1)
            {
                ContactDS contactDS = ContactLogicManager.Instance.GetContactDSByContactGUID(cds.Customer[0].ContactID);
                if (contactDS.Contact.Count == 1)
                {
                    contactDS.Contact[0].EmailAddress = newEmailAddress;
                    ContactLogicManager.Instance.SaveContactDS(contactDS);
                }
            } 
        }

       /// <summary>
       /// 填充特殊结算价格
       /// </summary>
       /// <param name="styleID"></param>
       /// <param name="newPrice"></param>
       public void fillSepcialPrice(string styleID, ref decimal newPrice)
       {
           ProductDS.PriceRow priceRow = ProductManager.Instance.GetSpecialPrice(styleID, CurrentMarketID, CustomerLevel.LevelID);
           // newPrice is left unchanged when there is no special price for this level.
           if (priceRow != null) newPrice = priceRow.CurPrice;
       }
       /// <summary>
       /// 从CRM中带出会员的默认支付方式
       /// </summary>
       /// <returns></returns>
       public int GetDefaultPaymentByLevel()
       {
           CustomerDS.LevelDataTable levelDt = CustomerLogicManager.Instance.GetDTEshopLevel(CurrentBrandID, CurrentMarketID);
           CustomerDS.LevelRow levelRow = levelDt.FindByLevelIDMarketIDBrandID(CustomerLevel.LevelID, CurrentMarketID, CurrentBrandID);
           // 0 is returned when the level is missing from the e-shop level table.
           if (levelRow != null) return levelRow.DefaultPayment;
           else return 0;
       }
       /// <summary>
       /// 从CRM中带出会员的结算线上显示支付方式
       /// </summary>
       /// <returns></returns>
       public bool ShowDefaultPaymentByLevel()
       {
           CustomerDS.LevelDataTable levelDt = CustomerLogicManager.Instance.GetDTEshopLevel(CurrentBrandID, CurrentMarketID);
           CustomerDS.LevelRow levelRow = levelDt.FindByLevelIDMarketIDBrandID(CustomerLevel.LevelID, CurrentMarketID, CurrentBrandID);
           if (levelRow != null)
               if ((levelRow.ShowDefaultPayment & 2) == 2)
                   return true;
               else return false;
           else return false;
       }
       /// <summary>
       /// 获取会员所允许的付款方式
       /// </summary>
       /// <returns></returns>
       public int GetPaymentsByLevel()
       {
           CustomerDS.LevelDataTable levelDt = CustomerLogicManager.Instance.GetDTEshopLevel(CurrentBrandID, CurrentMarketID);
           CustomerDS.LevelRow levelRow = levelDt.FindByLevelIDMarketIDBrandID(CustomerLevel.LevelID, CurrentMarketID, CurrentBrandID);
           // -1 means no level row was found, which is distinct from any stored Payments value.
           if (levelRow != null) return levelRow.Payments;
           else return -1;
       }
    }
}
