using System;
using System.Collections.Generic;
using System.Data;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.CustomerDSTableAdapters;
using Tiger.UIDLogin;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 会员业务逻辑: 档案、级别与权限、积分、电子币、WWS 卡与学生卡、讯息、备忘录、购物记录
    /// 网店会员可在每个市场绑定一个 WWS 会员 (WWS 卡的持卡人); 积分记在所绑定的 WWS 会员上, 没有绑定时记在网店会员上, 读时两者合并
    /// </summary>
    public class CustomerLogicManager : BusinessLogicManager
    {
        #region 单例
        private static CustomerLogicManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "CustomerLogicManager";

        /// <summary>
        /// 积分种类: 裤子贴纸 (不计入积分)
        /// </summary>
        private const string KindPantsSticker = "03";

        /// <summary>
        /// 一天内可在网上登记的发票数, 超过即锁定会员
        /// </summary>
        private const int MaxInvoicesPerDay = 5;

        public CustomerLogicManager()
        {
        }

        public static CustomerLogicManager Instance
        {
            get
            {
                // Every read takes the lock, so only one instance is created even when first
                // accessed from several threads at once.
                lock (padlock)
                {
                    if (instance == null)
                        instance = new CustomerLogicManager();
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + '.' + _classid; }
        }

        /// <summary>
        /// 某会员的缓存 key 的前缀; 会员的数据改变时清除以它开头的缓存
        /// </summary>
        private string CustomerKey(Guid customerGuid)
        {
            // Every per-customer entry starts with this prefix, for example the class key,
            // ".Customer_", the GUID, "_" and then "Status_GB_". RemoveCustomerCache clears all of
            // them with one prefix removal.
            return ClassKey + ".Customer_" + customerGuid.ToString() + "_";
        }

        /// <summary>
        /// 清除某会员 (及其 WWS 会员) 的缓存
        /// </summary>
        private void RemoveCustomerCache(Guid customerGuid)
        {
            RemoveObjAllFromCache(CustomerKey(customerGuid));
        }
        #endregion

        #region 档案

        /// <summary>
        /// 会员的状态: 档案、网店状态、积分交易与汇率、待激活积分、站内信、WWS 卡及其种类和关联号码、级别
        /// </summary>
        /// <param name="customerGuid">会员 GUID</param>
        /// <param name="promotionCode">推广码</param>
        /// <param name="marketID">市场</param>
        public CustomerDS GetDSStatus(Guid customerGuid, string promotionCode, string marketID)
        {
            // Market and promotion code are part of the key, so each combination is cached on its
            // own, and all of them are cleared together by RemoveCustomerCache.
            string cacheKey = CustomerKey(customerGuid) + "Status_" + marketID + "_" + promotionCode;
            CustomerDS ds = (CustomerDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new CustomerDS();
                new PointsExchangeRateTableAdapter().FillByToMarket(ds.PointsExchangeRate, marketID);
                new WWSCardKindTableAdapter().Fill(ds.WWSCardKind);
                new LevelTableAdapter().FillByMarketID(ds.Level, marketID);
                // With Guid.Empty only market-wide tables are loaded (exchange rates, card kinds,
                // levels), and the customer tables stay empty.
                if (customerGuid != Guid.Empty)
                {
                    // This may be Guid.Empty when nothing is bound. Balances and activations are
                    // filled for both GUIDs, so points recorded on either account are read
                    // together.
                    Guid wwsGuid = GetWWSCustomerGUID(customerGuid, marketID);
                    new CustomerTableAdapter().FillByCustomerGUID(ds.Customer, customerGuid);
                    new CustomerInEshopTableAdapter().FillByCustomerGUID(ds.CustomerInEshop, customerGuid);
                    new AccountBalanceTableAdapter().FillByCustomerGUIDs(ds.AccountBalance, customerGuid, wwsGuid, KindPantsSticker);
                    new PointsActivationTableAdapter().FillByCustomerGUIDs(ds.PointsActivation, customerGuid, wwsGuid);
                    new MessageBoxTableAdapter().FillByCustomerGUID(ds.MessageBox, customerGuid);
                    new UserLevelTableAdapter().FillByCustomerGuidMarketID(ds.UserLevel, customerGuid, marketID);
                    if (wwsGuid != Guid.Empty)
                    {
                        new WWSCardTableAdapter().FillByCustomerGUID(ds.WWSCard, wwsGuid);
                        CustomerWWSCardLinksTableAdapter links = new CustomerWWSCardLinksTableAdapter();
                        // Without this, each card's fill would wipe the links loaded for the
                        // previous card, and only the last card's links would remain.
                        links.ClearBeforeFill = false;
                        foreach (CustomerDS.WWSCardRow card in ds.WWSCard)
                            links.FillByWWSCardNo(ds.CustomerWWSCardLinks, card.WWSCardNo);
                    }
                }
                // The cached DataSet starts with no pending changes, so later edits to cached rows
                // show as Modified against the loaded values.
                ds.AcceptChanges();
                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 会员档案: 档案、网店状态、密码提示问题、站内信
        /// </summary>
        /// <param name="customerGuid">会员 GUID (网店会员或 WWS 会员)</param>
        /// <param name="marketID">市场</param>
        public CustomerDS GetDSProfile(Guid customerGuid, string marketID)
        {
            string cacheKey = CustomerKey(customerGuid) + "Profile";
            CustomerDS ds = (CustomerDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new CustomerDS();
                new CustomerTableAdapter().FillByCustomerGUID(ds.Customer, customerGuid);
                new CustomerInEshopTableAdapter().FillByCustomerGUID(ds.CustomerInEshop, customerGuid);
                new PasswordQuestionTableAdapter().FillByCustomerGUID(ds.PasswordQuestion, customerGuid);
                new MessageBoxTableAdapter().FillByCustomerGUID(ds.MessageBox, customerGuid);
                // SavePasswordQuestion depends on this. An edited question row is Modified with
                // the loaded answer kept as its Original version.
                ds.AcceptChanges();
                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 会员的档案; 网店会员没有档案时, 取其所绑定的 WWS 会员的档案
        /// </summary>
        public CustomerDS.CustomerDataTable GetDTProfileInCludeWWS(Guid customerGuid)
        {
            CustomerTableAdapter adapter = new CustomerTableAdapter();
            CustomerDS.CustomerDataTable dt = adapter.GetDataByCustomerGUID(customerGuid);
            // The fallback runs only when the customer has no profile row of its own. It looks up
            // the binding in DefaultMarketID, not in any caller's market.
            if (dt.Count == 0 && customerGuid != Guid.Empty)
            {
                object wwsGuid = new WWSCardTableAdapter().GetWWSCustomerGUID(customerGuid, DefaultMarketID);
                if (wwsGuid != null)
                    dt = adapter.GetDataByCustomerGUID((Guid)wwsGuid);
            }
            return dt;
        }

        /// <summary>
        /// 以手机号码查找会员
        /// </summary>
        public CustomerDS.CustomerDataTable GetDTCustomerByMobile(string mobile)
        {
            return new CustomerTableAdapter().GetDataByMobile(mobile);
        }

        /// <summary>
        /// 除该会员外使用此昵称的会员 (昵称是否重复)
        /// </summary>
        /// <param name="nickName">用户填写的昵称</param>
        /// <param name="customerGUID">当前会员</param>
        public CustomerDS.CustomerDataTable GetCustomerByNickName(string nickName, Guid customerGUID)
        {
            return new CustomerTableAdapter().GetDataByNickName(nickName, customerGUID);
        }

        /// <summary>
        /// 保存会员档案 (档案、网店状态、密码提示问题中的新增和修改)
        /// </summary>
        public void SaveProfile(CustomerDS customerDS)
        {
            new CustomerTableAdapter().Update(customerDS.Customer);
            new CustomerInEshopTableAdapter().Update(customerDS.CustomerInEshop);
            new PasswordQuestionTableAdapter().Update(customerDS.PasswordQuestion);
            // Accepting first drops deleted rows from the tables, so the loops below never read
            // CustomerGUID from a deleted row, which would throw.
            customerDS.AcceptChanges();
            // GUIDs are collected from both tables, so a customer present in both has its cache
            // cleared twice.
            List<Guid> customers = new List<Guid>();
            foreach (CustomerDS.CustomerRow row in customerDS.Customer)
                customers.Add(row.CustomerGUID);
            foreach (CustomerDS.CustomerInEshopRow row in customerDS.CustomerInEshop)
                customers.Add(row.CustomerGUID);
            foreach (Guid customerGuid in customers)
                RemoveCustomerCache(customerGuid);
        }

        /// <summary>
        /// 保存会员的密码提示问题: 取缓存的档案 (GetDSProfile) 中修改过的问题, 经 UID 系统验证原答案后保存
        /// </summary>
        public bool SavePasswordQuestion(Guid customerGuid)
        {
            // This works on the cached profile DataSet. The caller edits PasswordQuestion[0] in
            // that cached DataSet before calling, and only the first row is used.
            CustomerDS ds = GetDSProfile(customerGuid, DefaultMarketID);
            if (ds.PasswordQuestion.Count == 0)
                return false;
            CustomerDS.PasswordQuestionRow row = ds.PasswordQuestion[0];
            // The original answer is sent only for a modified row with a non-null loaded answer.
            // Otherwise an empty string is sent as the original answer.
            string origAnswer = row.RowState == DataRowState.Modified && row["Answer", DataRowVersion.Original] != DBNull.Value
                ? (string)row["Answer", DataRowVersion.Original] : string.Empty;
            string question = row.IsNull("Question") ? string.Empty : row.Question;
            string answer = row.IsNull("Answer") ? string.Empty : row.Answer;
            bool result = new LocalUserManager().ChangePasswordQuestion(customerGuid, origAnswer, question, answer);
            // On success the new values become the row's original values in the cache. On failure
            // RejectChanges puts the cached row back to the loaded values, so a rejected edit does
            // not remain in the cache.
            if (result)
            {
                new PasswordQuestionTableAdapter().Save(customerGuid, question, answer);
                ds.PasswordQuestion.AcceptChanges();
            }
            else
            {
                ds.PasswordQuestion.RejectChanges();
            }
            return result;
        }

        /// <summary>
        /// 会员档案的扩展项
        /// </summary>
        public CustomerDS GetCustomerProfileExtension(Guid customerGUID)
        {
            CustomerDS ds = new CustomerDS();
            new CustomerProfileExtensionTableAdapter().FillByCustomerGUID(ds.CustomerProfileExtension, customerGUID);
            return ds;
        }

        /// <summary>
        /// 保存会员档案的扩展项 (键值)
        /// </summary>
        public bool SaveCustomerProfileExtension(Guid customerGUID, SortedDictionary<string, string> values)
        {
            if (customerGUID == Guid.Empty || values == null)
                return false;
            CustomerProfileExtensionTableAdapter adapter = new CustomerProfileExtensionTableAdapter();
            // Keys are saved one by one in sorted order. A Save that throws leaves the keys before
            // it already stored. An empty dictionary saves nothing and still returns true.
            foreach (KeyValuePair<string, string> pair in values)
                adapter.Save(customerGUID, pair.Key, pair.Value);
            return true;
        }

        /// <summary>
        /// 会员档案的所有可选项 (称谓、婚姻、职业、教育程度 ...), 按国家
        /// </summary>
        public CustomerDS GetDSEntireCustomerProperties(string countryID)
        {
            string cacheKey = ClassKey + ".EntireCustomerProperties_" + countryID;
            CustomerDS ds = (CustomerDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new CustomerDS();
                new CustomerPropertiesTableAdapter().FillByCountryID(ds.CustomerProperties, countryID);
                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 除该会员外, 是否已有会员使用此身份证号码
        /// </summary>
        public bool IsExistsIDNO(Guid customerGUID, string idCardNO)
        {
            return new CustomerTableAdapter().GetCountByIdentityCard(customerGUID, idCardNO) > 0;
        }

        /// <summary>
        /// 会员的锁定检查: 一天内在网上登记的发票超过限额时锁定会员 (CustomerInEshop.Lock = Y)
        /// </summary>
        /// <returns>会员是否被锁定</returns>
        public bool CheckCustomerLock(Guid customerGuid, string marketID)
        {
            // The window is the last 24 hours from now, not the calendar day. With 5 registrations
            // the customer stays unlocked, and the 6th one locks.
            int count = new ShoppingHistoryAtWebRegisterTableAdapter().GetCountSince(customerGuid, DateTime.Now.AddDays(-1));
            if (count <= MaxInvoicesPerDay)
                return false;
            // The cache is cleared so cached Status and Profile reload with Lock = Y. While the
            // count stays above the limit, every call sets the lock again and returns true.
            new CustomerInEshopTableAdapter().SetLock(customerGuid, "Y");
            RemoveCustomerCache(customerGuid);
            return true;
        }

        /// <summary>
        /// 浏览者的属性 (以浏览器): 最后在该浏览器上登录的会员的属性, 没有时为 0
        /// </summary>
        public int GetAttribueByMachineGUID(Guid machineGUID, string brandID, string marketID)
        {
            object customerGuid = new MailListTableAdapter().GetLastCustomerGUIDByBrowserGUID(machineGUID);
            // A browser with no logged-in customer gives 0.
            return customerGuid == null ? 0 : GetAttribueByCustomerGUID((Guid)customerGuid, brandID, marketID);
        }

        /// <summary>
        /// 浏览会员的属性 (位): 1 有档案的会员, 2 绑定了 WWS 卡, 4 在 CRM 中有级别
        /// </summary>
        public int GetAttribueByCustomerGUID(Guid customerGUID, string brandID, string marketID)
        {
            if (customerGUID == Guid.Empty)
                return 0;
            // The empty promotion code means this shares the Status cache entry with other calls
            // that pass no promotion code.
            CustomerDS ds = GetDSStatus(customerGUID, string.Empty, marketID);
            // The bits add up: a profile plus a WWS card gives 3, and all three give 7.
            int attribute = 0;
            if (ds.Customer.Count > 0)
                attribute |= 1;
            if (ds.WWSCard.Count > 0)
                attribute |= 2;
            if (ds.UserLevel.FindByBrandIDMarketIDCustomerGuid(brandID, marketID, customerGUID) != null)
                attribute |= 4;
            return attribute;
        }
        #endregion

        #region 级别与权限

        /// <summary>
        /// 会员的级别资料: WWS 卡、市场的所有级别、会员在 CRM 中的级别
        /// </summary>
        public CustomerDS GetCustomerLevel(Guid customerGuid, string promotionCode, string marketID)
        {
            // Cached under the customer's prefix, so attaching a card or other customer changes
            // clear it.
            string cacheKey = CustomerKey(customerGuid) + "Level_" + marketID + "_" + promotionCode;
            CustomerDS ds = (CustomerDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new CustomerDS();
                new LevelTableAdapter().FillByMarketID(ds.Level, marketID);
                if (customerGuid != Guid.Empty)
                {
                    new UserLevelTableAdapter().FillByCustomerGuidMarketID(ds.UserLevel, customerGuid, marketID);
                    Guid wwsGuid = GetWWSCustomerGUID(customerGuid, marketID);
                    if (wwsGuid != Guid.Empty)
                        new WWSCardTableAdapter().FillByCustomerGUID(ds.WWSCard, wwsGuid);
                }
                ds.AcceptChanges();
                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 推广码所给的级别, 作为该会员在 CRM 中的级别
        /// </summary>
        public CustomerDS.UserLevelDataTable GetDTUserLevel(Guid customerGuid, string promotionCode, string marketID)
        {
            if (string.IsNullOrEmpty(promotionCode))
                return new CustomerDS.UserLevelDataTable();
            // This key is not under the customer prefix, so RemoveCustomerCache does not clear it.
            string cacheKey = ClassKey + ".PromotionUserLevel_" + marketID + "_" + promotionCode + "_" + customerGuid.ToString();
            CustomerDS.UserLevelDataTable dt = (CustomerDS.UserLevelDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                dt = new UserLevelTableAdapter().GetDataByPromotionCode(customerGuid, promotionCode, marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// 会员在当前品牌、某市场的级别 ID: 取 WWS 卡对应的级别与 CRM 级别 (或推广码所给的级别, 缺省 000) 中网店折扣大的; 没有时为空
        /// </summary>
        public string GetCustomerLevelID(Guid customerGuid, string marketID, string promotionCode)
        {
            // An empty result is cached as an empty string, not null, so a customer with no level
            // is not recomputed on every call.
            string cacheKey = CustomerKey(customerGuid) + "LevelID_" + marketID + "_" + promotionCode;
            string levelID = (string)LoadObjFromCache(cacheKey);
            if (levelID == null)
            {
                string brandID = DefaultBrandID;
                CustomerDS ds = GetCustomerLevel(customerGuid, promotionCode, marketID);
                CustomerDS.LevelRow l1 = null;
                CustomerDS.LevelRow l2 = null;

                //WWS卡对应等级
                if (ds.WWSCard.Count > 0)
                {
                    CustomerDS.WWSCardRow card = ds.WWSCard[0];
                    // In market GB the card's region is ignored and matched as empty. Only the
                    // first card is used, and the first level row that matches brand, region and
                    // level wins.
                    string region = marketID == "GB" || card.IsNull("WWSRegion") ? string.Empty : card.WWSRegion;
                    string level = card.IsNull("WWSLevel") ? string.Empty : card.WWSLevel;
                    foreach (CustomerDS.LevelRow row in ds.Level)
                    {
                        if (row.BrandID == brandID && Text(row, "WWSRegion") == region && Text(row, "WWSLevel") == level)
                        {
                            l1 = row;
                            break;
                        }
                    }
                }

                //CRM中客户级别
                CustomerDS.UserLevelRow ulRow = ds.UserLevel.FindByBrandIDMarketIDCustomerGuid(brandID, marketID, customerGuid);
                // A level from the promotion code is used only when CRM has no level row for this
                // brand, market and customer.
                if (ulRow == null && !string.IsNullOrEmpty(promotionCode))
                    ulRow = GetDTUserLevel(customerGuid, promotionCode, marketID).FindByBrandIDMarketIDCustomerGuid(brandID, marketID, customerGuid);
                if (ulRow != null && !ulRow.IsNull("LevelID"))
                    l2 = ds.Level.FindByLevelIDMarketIDBrandID(ulRow.LevelID, marketID, brandID);
                // Level 000 is the fallback when there is no CRM level or its LevelID is not a
                // level of this market and brand.
                if (l2 == null)
                    l2 = ds.Level.FindByLevelIDMarketIDBrandID("000", marketID, brandID);

                CustomerDS.LevelRow result = l2;
                // The card level replaces the CRM level only if its discount is strictly greater,
                // with a missing discount counted as 0. At 10 against 10 the CRM level stays, and
                // at 15 against 10 the card level wins.
                if (l1 != null && (l2 == null || Discount(l1) > Discount(l2)))
                    result = l1;
                levelID = result == null ? string.Empty : result.LevelID;
                SaveObjToCache(cacheKey, levelID);
            }
            return levelID;
        }

        /// <summary>
        /// 会员在某市场的级别 ID (没有推广码)
        /// </summary>
        public string GetCustomerLevelID(Guid customerGuid, string marketID)
        {
            return GetCustomerLevelID(customerGuid, marketID, string.Empty);
        }

        private static string Text(DataRow row, string column)
        {
            return row.IsNull(column) ? string.Empty : (string)row[column];
        }

        private static int Discount(CustomerDS.LevelRow row)
        {
            return row.IsNull("DiscontInEShop") ? 0 : row.DiscontInEShop;
        }

        /// <summary>
        /// 品牌、市场的所有网店级别
        /// </summary>
        public CustomerDS.LevelDataTable GetDTEshopLevel(string brandID, string marketID)
        {
            string cacheKey = ClassKey + ".EshopLevel_" + brandID + "_" + marketID;
            CustomerDS.LevelDataTable dt = (CustomerDS.LevelDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                dt = new LevelTableAdapter().GetDataByBrandIDMarketID(brandID, marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        private CustomerDS.LevelRow FindLevel(string levelID, string marketID)
        {
            if (string.IsNullOrEmpty(levelID))
                return null;
            // The brand is always DefaultBrandID, and the level list comes from the cached
            // GetDTEshopLevel.
            return GetDTEshopLevel(DefaultBrandID, marketID).FindByLevelIDMarketIDBrandID(levelID, marketID, DefaultBrandID);
        }

        /// <summary>
        /// 级别的权限位 (赠品等按位限制级别); 没有该级别时为 0
        /// </summary>
        public int GetCustomerPermitID(string customerLevelID, string marketID)
        {
            CustomerDS.LevelRow row = FindLevel(customerLevelID, marketID);
            return row == null || row.IsNull("PermitID") ? 0 : row.PermitID;
        }

        /// <summary>
        /// 级别的客户类型: R 零售, W 批发, P 推广; 缺省 R
        /// </summary>
        public string GetCustomerType(string levelID, string marketID)
        {
            CustomerDS.LevelRow row = FindLevel(levelID, marketID);
            // The value is trimmed and upper-cased, so " w " gives "W". A missing level or blank
            // value gives "R".
            string type = row == null ? string.Empty : Text(row, "RetailOrWholeSale").Trim().ToUpper();
            return type.Length == 0 ? "R" : type;
        }
        #endregion

        #region 积分

        /// <summary>
        /// 积分所记的账户: 会员在该市场所绑定的 WWS 会员, 没有时为会员自己
        /// </summary>
        private Guid PointsAccount(Guid customerGuid, string marketID)
        {
            Guid wwsGuid = GetWWSCustomerGUID(customerGuid, marketID);
            // Points are written to the bound WWS customer when there is one, which is why reads
            // merge both GUIDs.
            return wwsGuid == Guid.Empty ? customerGuid : wwsGuid;
        }

        /// <summary>
        /// 为会员增加 (负数为扣除) 积分, 记入积分账户
        /// </summary>
        /// <param name="customerGuid">会员</param>
        /// <param name="kind">种类 (02 积分, 03 裤子贴纸)</param>
        /// <param name="type">类型</param>
        /// <param name="points">数值</param>
        /// <param name="reference">引用 (交易号等)</param>
        /// <param name="marketID">积分所属市场</param>
        public void AccountBalanceAddPoints(Guid customerGuid, string kind, short type, decimal points, string reference, string marketID)
        {
            new AccountBalanceTableAdapter().Insert(PointsAccount(customerGuid, marketID), kind, type, points, reference, marketID, DateTime.Now);
            // The cache is cleared under the web customer's GUID, which is where GetDSStatus
            // caches the merged balances.
            RefreshPointsBalance(customerGuid, marketID);
        }

        /// <summary>
        /// 刷新会员的积分余额 (清除缓存的状态)
        /// </summary>
        public void RefreshPointsBalance(Guid customerGuid, string marketID)
        {
            RemoveCustomerCache(customerGuid);
        }

        /// <summary>
        /// 会员在某市场的裤子贴纸 (种类 03) 合计
        /// </summary>
        public decimal GetKind03Sum(Guid customerGuid, string marketID)
        {
            if (customerGuid == Guid.Empty)
                return 0;
            // Guid.Empty returns 0 without a query. Otherwise the sum covers both the customer and
            // the bound WWS customer.
            return new AccountBalanceTableAdapter().GetKindSum(customerGuid, GetWWSCustomerGUID(customerGuid, marketID), KindPantsSticker, marketID);
        }

        /// <summary>
        /// 会员 (及其 WWS 会员) 的裤子贴纸交易
        /// </summary>
        public CustomerDS.AccountBalanceDataTable GetPantsStickerByWWSCustomerGUID(Guid customerGuid, string marketID)
        {
            return new AccountBalanceTableAdapter().GetDataByKind(customerGuid, GetWWSCustomerGUID(customerGuid, marketID), KindPantsSticker);
        }

        /// <summary>
        /// 为积分交易建立激活记录 (邮件中的激活链接), 数值为积分账户中相符交易的合计
        /// </summary>
        /// <returns>激活 KEY</returns>
        public Guid SendActiveMail(Guid customerGUID, DateTime transactionDate, string kind, short type, string reference, string market)
        {
            Guid activeKey = Guid.NewGuid();
            // The value is the sum of matching transactions across both accounts. The activation
            // record is stored under customerGUID, not under the points account.
            decimal value = new AccountBalanceTableAdapter().GetValue(customerGUID, GetWWSCustomerGUID(customerGUID, market), kind, type, reference, market);
            new PointsActivationTableAdapter().Insert(activeKey, customerGUID, kind, type, value, reference, market, transactionDate);
            RemoveCustomerCache(customerGUID);
            return activeKey;
        }

        /// <summary>
        /// 激活积分
        /// </summary>
        /// <returns>是否由这次激活 (已激活或没有该 KEY 时为 false)</returns>
        public bool ActivePoints(Guid activeKey, string marketID)
        {
            CustomerDS ds = new CustomerDS();
            PointsActivationTableAdapter adapter = new PointsActivationTableAdapter();
            adapter.FillByActiveKey(ds.PointsActivation, activeKey);
            // Activate runs only when the key exists. A zero row count from it is treated as
            // already activated, so only the first successful activation returns true.
            if (ds.PointsActivation.Count == 0 || adapter.Activate(activeKey) == 0)
                return false;
            // This clears the cache of the customer on the activation record, because Status
            // includes pending activations.
            RemoveCustomerCache(ds.PointsActivation[0].CustomerGUID);
            return true;
        }

        /// <summary>
        /// 激活记录及积分汇率
        /// </summary>
        public CustomerDS GetDSActivePoints(Guid activeKey)
        {
            CustomerDS ds = new CustomerDS();
            new PointsActivationTableAdapter().FillByActiveKey(ds.PointsActivation, activeKey);
            new PointsExchangeRateTableAdapter().Fill(ds.PointsExchangeRate);
            return ds;
        }
        #endregion

        #region 电子币

        /// <summary>
        /// 为会员增加 (负数为扣除) 电子币, 记入使用记录
        /// </summary>
        public void AddCustomerEMoney(Guid customerGuid, string brandID, string marketID, decimal amount, string reference)
        {
            // No cache is cleared, because GetCustomerEmoney reads the balance from the database
            // on every call.
            new CustomerEMoneyHistoryTableAdapter().Insert(customerGuid, brandID, marketID, DateTime.Now, amount, reference);
        }

        /// <summary>
        /// 会员在某市场的电子币余额 (一行)
        /// </summary>
        public CustomerDS.CustomerEMoneyDataTable GetCustomerEmoney(Guid customerGuid, string marketID)
        {
            CustomerDS.CustomerEMoneyDataTable dt = new CustomerDS.CustomerEMoneyDataTable();
            dt.AddCustomerEMoneyRow(customerGuid, marketID, new CustomerEMoneyHistoryTableAdapter().GetBalance(customerGuid, marketID));
            // The built row is marked unchanged, so passing this table to an adapter's Update
            // would not insert it.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// 会员的电子币使用记录
        /// </summary>
        public CustomerDS.CustomerEMoneyHistoryDataTable GetEMoneyHistory(string brandID, string marketID, Guid customerGuid)
        {
            return new CustomerEMoneyHistoryTableAdapter().GetDataByCustomerGUID(brandID, marketID, customerGuid);
        }

        /// <summary>
        /// 登记电子币卡, 其金额记入会员的电子币
        /// </summary>
        /// <returns>0 成功, -1 没有这张卡, -2 卡已被登记, -3 未登录</returns>
        public int RegisterEMoneyCard(string eMoneySerial, Guid customerGuid, string marketID)
        {
            if (customerGuid == Guid.Empty)
                return -3;
            EMoneyCardTableAdapter adapter = new EMoneyCardTableAdapter();
            // Null means the serial does not exist in this market, and a non-zero value means it
            // is already registered.
            object registered = adapter.GetRegistered(eMoneySerial, marketID);
            if (registered == null)
                return -1;
            // A zero row count from Register is also reported as -2, and in that case no e-money
            // is added.
            if (Convert.ToInt32(registered) != 0 || adapter.Register(eMoneySerial, marketID, customerGuid) == 0)
                return -2;
            object brandID = adapter.GetBrandID(eMoneySerial);
            // A card with no brand is credited to DefaultBrandID. The serial is recorded as the
            // reference.
            AddCustomerEMoney(customerGuid, brandID == null ? DefaultBrandID : (string)brandID, marketID, adapter.GetAmount(eMoneySerial), eMoneySerial);
            return 0;
        }
        #endregion

        #region WWS 卡

        /// <summary>
        /// 会员在某市场所绑定的 WWS 会员 GUID; 没有时为 Guid.Empty
        /// </summary>
        public Guid GetWWSCustomerGUID(Guid customerGuid, string marketID)
        {
            if (customerGuid == Guid.Empty)
                return Guid.Empty;
            string cacheKey = CustomerKey(customerGuid) + "WWSCustomer_" + marketID;
            object value = LoadObjFromCache(cacheKey);
            if (value == null)
            {
                // "Not bound" is cached as Guid.Empty rather than null, so it is not queried
                // again. AttachWWSCard must therefore clear this entry.
                value = new WWSCardTableAdapter().GetWWSCustomerGUID(customerGuid, marketID) ?? Guid.Empty;
                SaveObjToCache(cacheKey, value);
            }
            return (Guid)value;
        }

        /// <summary>
        /// WWS 卡号的持卡人 (WWS 会员) GUID; 没有时为 Guid.Empty
        /// </summary>
        public Guid GetWWSCustomerGUID(string wwsCardNo)
        {
            object value = new WWSCardTableAdapter().GetCustomerGUIDByWWSCardNo(wwsCardNo);
            return value == null ? Guid.Empty : (Guid)value;
        }

        /// <summary>
        /// 绑定了该 WWS 会员的网店会员 GUID; 没有时为 Guid.Empty
        /// </summary>
        public Guid GetCustomerGUID(Guid wwsCustomerGUID)
        {
            object value = new WWSCardTableAdapter().GetCustomerGUIDByWWSCustomerGUID(wwsCustomerGUID);
            return value == null ? Guid.Empty : (Guid)value;
        }

        /// <summary>
        /// 会员在某市场的 WWS 卡号; 没有时为空
        /// </summary>
        public string GetWWSCardNo(Guid customerGuid, string marketID)
        {
            if (customerGuid == Guid.Empty)
                return string.Empty;
            string cacheKey = CustomerKey(customerGuid) + "WWSCardNo_" + marketID;
            string cardNo = (string)LoadObjFromCache(cacheKey);
            // An empty card number is cached too, so customers without a card are not queried
            // again.
            if (cardNo == null)
            {
                cardNo = string.Empty;
                Guid wwsGuid = GetWWSCustomerGUID(customerGuid, marketID);
                if (wwsGuid != Guid.Empty)
                {
                    CustomerDS.WWSCardDataTable dt = new CustomerDS.WWSCardDataTable();
                    new WWSCardTableAdapter().FillByCustomerGUID(dt, wwsGuid);
                    if (dt.Count > 0)
                        cardNo = dt[0].WWSCardNo;
                }
                SaveObjToCache(cacheKey, cardNo);
            }
            return cardNo;
        }

        /// <summary>
        /// 以关联号码 (linkType: 1 手机 ...) 和加密的密码取得 WWS 卡号; 不符时为空
        /// </summary>
        public string GetWWSCardNo(int linkType, string linkNumber, string password)
        {
            object value = new CustomerWWSCardLinksTableAdapter().GetWWSCardNo(linkType, linkNumber, password);
            return value == null ? string.Empty : (string)value;
        }

        /// <summary>
        /// 以关联号码、持卡人生日 (MMdd 或 yyyyMMdd) 和加密的密码取得 WWS 卡号; 不符时为空
        /// </summary>
        public string GetWWSCardNo(int linkType, string linkNumber, string birthday, string password)
        {
            object value = new CustomerWWSCardLinksTableAdapter().GetWWSCardNo(linkType, linkNumber, birthday, password);
            return value == null ? string.Empty : (string)value;
        }

        /// <summary>
        /// 在 EC 登录的状态下, 让会员在某市场绑定 WWS 卡 (卡的持卡人)
        /// </summary>
        /// <param name="wwsCardNo">WWS 卡号</param>
        /// <param name="enrollCondition">入会条件 (是否改为积分会员); 只记录绑定</param>
        /// <param name="customerGuid">会员</param>
        /// <param name="marketID">市场</param>
        /// <returns>是否绑定</returns>
        public bool AttachWWSCard(string wwsCardNo, decimal enrollCondition, Guid customerGuid, string marketID)
        {
            Guid wwsGuid = GetWWSCustomerGUID(wwsCardNo);
            if (wwsGuid == Guid.Empty || customerGuid == Guid.Empty)
                return false;
            Guid owner = GetCustomerGUID(wwsGuid);
            // A card already held by another web customer is refused. Attaching again for the same
            // customer is allowed.
            if (owner != Guid.Empty && owner != customerGuid)
                return false;
            new WWSCardTableAdapter().Attach(customerGuid, marketID, wwsGuid);
            // This clears cached entries such as WWSCustomer_, WWSCardNo_ and Status that may
            // still show no binding.
            RemoveCustomerCache(customerGuid);
            return true;
        }

        /// <summary>
        /// WWS 卡的个人密码
        /// </summary>
        public CustomerDS.IndividuationDataTable GetIndividuationByWWSCardNo(string wwsCardNo)
        {
            return new IndividuationTableAdapter().GetDataByWWSCardNo(wwsCardNo);
        }

        /// <summary>
        /// 验证 WWS 卡的 (加密的) 密码
        /// </summary>
        public bool VerifyWWSPassword(string wwsCardNo, string marketID, string password)
        {
            CustomerDS.IndividuationDataTable dt = GetIndividuationByWWSCardNo(wwsCardNo);
            // The stored value is compared directly with the given encrypted password. A missing
            // row or a null stored password never matches.
            return dt.Count > 0 && !dt[0].IsNull("Password") && dt[0].Password == password;
        }

        /// <summary>
        /// 保存会员的 WWS 卡的密码; 卡已有密码时失败
        /// </summary>
        public bool SaveWWSPassword(Guid customerGuid, string marketID, string password)
        {
            string cardNo = GetWWSCardNo(customerGuid, marketID);
            // A customer with no card in the market gives false without touching the database.
            return cardNo.Length > 0 && SaveWWSPassword(cardNo, password);
        }

        /// <summary>
        /// 保存 WWS 卡的密码; 卡已有密码时失败
        /// </summary>
        public bool SaveWWSPassword(string wwsCardNo, string password)
        {
            // True only when a row was updated. A card that already has a password updates
            // nothing.
            return new IndividuationTableAdapter().SetPasswordIfEmpty(wwsCardNo, password) > 0;
        }
        #endregion

        #region WWS 学生卡

        /// <summary>
        /// WWS 学生卡的审核状态
        /// </summary>
        public CustomerDS GetDSWWSStudentCardAuditState(Guid wwsCardID)
        {
            CustomerDS ds = new CustomerDS();
            new WWSStudentCardAuditStateTableAdapter().FillByWWSCardID(ds.WWSStudentCardAuditState, wwsCardID);
            return ds;
        }

        /// <summary>
        /// 保存 WWS 学生卡的审核状态 (身份证、学生证: 空 未提交, S 已提交, N 不通过, R 不通过后重新提交, Y 通过)
        /// </summary>
        public void SaveWWSStudentCardAuditState(Guid wwsCardID, string isIDCardValid, string isStudentCardValid, string comment, string auditor, DateTime effectDate, DateTime auditDate, string isUserRead)
        {
            new WWSStudentCardAuditStateTableAdapter().Save(wwsCardID, isIDCardValid, isStudentCardValid, comment, auditor, effectDate, auditDate, isUserRead);
        }

        /// <summary>
        /// WWS 学生卡信息
        /// </summary>
        public CustomerDS GetDSWWSStudentCardInfo(Guid wwsCardID)
        {
            CustomerDS ds = new CustomerDS();
            new WWSStudentCardInfoTableAdapter().FillByWWSCardID(ds.WWSStudentCardInfo, wwsCardID);
            return ds;
        }

        /// <summary>
        /// 保存 WWS 学生卡信息
        /// </summary>
        public void SaveWWSStudentCardInfo(Guid wwsCardID, int schoolID, string studentCardID, DateTime gradeDate)
        {
            new WWSStudentCardInfoTableAdapter().Save(wwsCardID, schoolID, studentCardID, gradeDate);
        }

        /// <summary>
        /// 所有学校
        /// </summary>
        public CustomerDS.SchoolMasterDataTable GetDTSchoolMaster()
        {
            string cacheKey = ClassKey + ".SchoolMaster";
            CustomerDS.SchoolMasterDataTable dt = (CustomerDS.SchoolMasterDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                dt = new SchoolMasterTableAdapter().GetData();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        #endregion

        #region 讯息、备忘录、邮件

        /// <summary>
        /// 设定站内信的状态 (Y 已读, X 删除)
        /// </summary>
        public void SetMessageStatus(Guid customerGuid, Guid messageSequenceGUID, string status, string marketID)
        {
            new MessageBoxTableAdapter().UpdateStatus(customerGuid, messageSequenceGUID, status);
            // Status and Profile both cache MessageBox, so they are cleared after the status
            // change.
            RemoveCustomerCache(customerGuid);
        }

        /// <summary>
        /// 会员的联盟讯息 (MessageBox2)
        /// </summary>
        public CustomerDS GetCustMessage2(Guid customerGuid, string marketID, string brandID, string promotionCode)
        {
            CustomerDS ds = new CustomerDS();
            new MessageBox2TableAdapter().FillByCustomerGUID(ds.MessageBox2, customerGuid);
            return ds;
        }

        /// <summary>
        /// 保存联盟讯息的修改 (已读)
        /// </summary>
        public void UpdateMessage2(CustomerDS.MessageBox2Row row)
        {
            new MessageBox2TableAdapter().Update(new DataRow[] { row });
        }

        /// <summary>
        /// 会员备忘录
        /// </summary>
        public CustomerDS.CustomerRemarkDataTable GetCustomerRemark(Guid customerGuid)
        {
            return new CustomerRemarkTableAdapter().GetDataByCustomerGUID(customerGuid);
        }

        /// <summary>
        /// 登记到市场的邮件列表
        /// </summary>
        public void RegistEMail(string marketID, string emailAddress)
        {
            new MailListTableAdapter().Regist(marketID, emailAddress);
        }

        /// <summary>
        /// 从市场的邮件列表中取消登记
        /// </summary>
        public void UnRegistEmail(string marketID, string emailAddress)
        {
            new MailListTableAdapter().UnRegist(marketID, emailAddress);
        }
        #endregion

        #region 购物记录与收件簿

        /// <summary>
        /// 会员的购物记录: 网上登记的发票、所绑定 WWS 卡的购物记录、首张发票
        /// </summary>
        public CustomerDS GetDSShoppingHistory(Guid customerGuid, string marketID)
        {
            CustomerDS ds = new CustomerDS();
            new ShoppingHistoryAtWebRegisterTableAdapter().FillByCustomerGUID(ds.ShoppingHistoryAtWebRegister, customerGuid, marketID);
            new FirstInvoiceTableAdapter().FillByCustomerGUID(ds.FirstInvoice, customerGuid);
            Guid wwsGuid = GetWWSCustomerGUID(customerGuid, marketID);
            if (wwsGuid != Guid.Empty)
                new ShoppingHistoryAtWWSCardTableAdapter().FillByCustomerGUID(ds.ShoppingHistoryAtWWSCard, wwsGuid);
            return ds;
        }

        /// <summary>
        /// 某发票号码在网上的登记
        /// </summary>
        public CustomerDS GetDSShoppingHistory(string iden)
        {
            CustomerDS ds = new CustomerDS();
            new ShoppingHistoryAtWebRegisterTableAdapter().FillByIden(ds.ShoppingHistoryAtWebRegister, iden);
            return ds;
        }

        /// <summary>
        /// 非网店会员的 WWS 会员的购物记录
        /// </summary>
        public CustomerDS GetDSShoppingHistoryFromNotEshopMember(Guid wwsCustomerGuid)
        {
            CustomerDS ds = new CustomerDS();
            new ShoppingHistoryAtWWSCardTableAdapter().FillByCustomerGUID(ds.ShoppingHistoryAtWWSCard, wwsCustomerGuid);
            return ds;
        }

        /// <summary>
        /// 为网上购物登记发票
        /// </summary>
        public void RegisterInvoice(DateTime transactionDate, string shop, string crid, int invoice, string iden, Guid customerGuid, string marketID)
        {
            new ShoppingHistoryAtWebRegisterTableAdapter().Insert(transactionDate, shop, crid, invoice, customerGuid, iden, marketID);
        }

        /// <summary>
        /// 会员的收件簿
        /// </summary>
        public CustomerDS.AddressBookDataTable GetReceiverAddressBook(Guid customerGuid)
        {
            return new AddressBookTableAdapter().GetDataByCustomerGuid(customerGuid);
        }

        /// <summary>
        /// 保存会员的收件簿 (新增、修改、删除)
        /// </summary>
        public void SaveReceiverAddressBook(Guid customerGuid, CustomerDS.AddressBookDataTable addressBook)
        {
            foreach (CustomerDS.AddressBookRow row in addressBook)
            {
                // Only new rows with no CustomerGuid get the given customer. New rows that already
                // carry a GUID keep it.
                if (row.RowState == DataRowState.Added && row.IsNull("CustomerGuid"))
                    row.CustomerGuid = customerGuid;
            }
            new AddressBookTableAdapter().Update(addressBook);
            addressBook.AcceptChanges();
        }
        #endregion
    }
}
