using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 所有控制器的基类: 品牌、市场、语言、顾客和推广码由 NormalControllerFactory 设定
    /// </summary>
    public class BaseNormalController : INormalControllerSettings
    {
        #region INormalControllerSettings 成员
        public string CurrentBrandID { get; set; }

        public string CurrentLanguage { get; set; }

        public string CurrentMarketID { get; set; }

        public Guid CustomerGuid { get; set; }

        public string PromotionCode { get; set; }

        public virtual void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// This is static, so every instance of every subclass shares one cache; ClassKey is what
        /// keeps their keys apart.
        /// </summary>
        private static readonly CacheEntity _cache = new CacheEntity();

        /// <summary>
        /// 控制器共用的缓存
        /// </summary>
        protected CacheEntity Cache
        {
            get { return _cache; }
        }

        /// <summary>
        /// 控制器的运行标识, 用于缓存 key
        /// </summary>
        protected virtual string ClassKey
        {
            // Subclasses share the cache, so the full type name serves as the default key prefix.
            // Overrides must stay unique per controller type.
            get { return GetType().FullName; }
        }

        /// <summary>
        /// 当前顾客在当前市场的等级
        /// </summary>
        public string CustomerLevelID
        {
            // The level is looked up on every read and is not stored.
            get { return CustomerLogicManager.Instance.GetCustomerLevelID(CustomerGuid, CurrentMarketID, PromotionCode); }
        }

        /// <summary>
        /// 当前顾客是否为校园 WWS 会员 (卡号以 CNU 开头)
        /// </summary>
        public virtual bool IsCampusWWS
        {
            get
            {
                string cardNo = CustomerLogicManager.Instance.GetWWSCardNo(CustomerGuid, CurrentMarketID);
                // An empty or missing card number means not campus. The prefix check is
                // case-sensitive and culture-sensitive.
                return !string.IsNullOrEmpty(cardNo) && cardNo.StartsWith("CNU");
            }
        }

        /// <summary>
        /// 今天是否为当前顾客的生日
        /// </summary>
        public bool IsMemberBirthdayToday()
        {
            CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
            // With no customer row (for example an anonymous visitor) there is no birthday.
            if (ds.Customer.Count == 0)
                return false;
            DateTime birthDay = ds.Customer[0].BirthDay;
            // Only month and day are compared, so a 29 February birthday matches only in leap
            // years.
            return birthDay.Month == DateTime.Today.Month && birthDay.Day == DateTime.Today.Day;
        }

        /// <summary>
        /// 当前语言的多语言资源
        /// </summary>
        public string GetLangResource(string resourceKey)
        {
            return LanguageResourceManager.Instance.GetString(CurrentLanguage, resourceKey);
        }

        /// <summary>
        /// 当前品牌和市场的 HTML 内容
        /// </summary>
        /// <param name="htmlKey">key</param>
        /// <param name="format">是否整理 HTML (资源路径等)</param>
        public string GetHtmlContent(string htmlKey, bool format)
        {
            string content = ConfiguationManager.Instance.GetHtmlContent(CurrentBrandID, CurrentMarketID, htmlKey);
            // FormatHTML rewrites content in place through its ref parameter.
            if (format)
                ConfiguationManager.FormatHTML(ref content);
            return content;
        }
    }
}
