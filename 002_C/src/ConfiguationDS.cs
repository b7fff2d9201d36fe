using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 站点配置: 市场与语言、菜单、HTML 内容、页面标题、汇率、系统参数
    /// </summary>
    public partial class ConfiguationDS : EntityDataSet
    {
        public ConfiguationDS() : base("ConfiguationDS",
            new BrandMarketConfigDataTable(), new BrandMenuDataTable(), new BrowserCultureDataTable(), new CountryInputRuleDataTable(),
            new DomainFilterInfoDataTable(), new DomainReferenceDataTable(), new DomainTitleRefDataTable(), new ExchangeRateDataTable(),
            new HtmlContentDataTable(), new HtmlSearchKeyDataTable(), new LanguageListDataTable(), new MarketDataTable(),
            new PageTitleDataTable(), new ShipToDestinationDataTable(), new StyleSortDataTable(), new SyConfigDataTable(),
            new TabMenuDataTable(), new WebsiteCurrencyDataTable())
        {
        }

        public BrandMarketConfigDataTable BrandMarketConfig { get { return (BrandMarketConfigDataTable)Tables["BrandMarketConfig"]; } }
        public BrandMenuDataTable BrandMenu { get { return (BrandMenuDataTable)Tables["BrandMenu"]; } }
        public BrowserCultureDataTable BrowserCulture { get { return (BrowserCultureDataTable)Tables["BrowserCulture"]; } }
        public CountryInputRuleDataTable CountryInputRule { get { return (CountryInputRuleDataTable)Tables["CountryInputRule"]; } }
        public LanguageListDataTable LanguageList { get { return (LanguageListDataTable)Tables["LanguageList"]; } }
        public MarketDataTable Market { get { return (MarketDataTable)Tables["Market"]; } }
        public TabMenuDataTable TabMenu { get { return (TabMenuDataTable)Tables["TabMenu"]; } }

        /// <summary>品牌在各市场的配置 (语言、货币、发货店铺、WWS 与晒照积分、订单可用电子币与积分的门槛与上限、积分兑换率)</summary>
        public class BrandMarketConfigDataTable : EntityTable<BrandMarketConfigRow>
        {
            public BrandMarketConfigDataTable() : base("BrandMarketConfig",
                "BrandID Market LangID Currency PostShop WWSLinkEnable WWSAmountCondition:decimal LifePhotoUpload:decimal LifePhotoSelected:decimal " +
                "EMoneyAmountAtLeast:decimal EMoneyCanUse:decimal PointsAmountAtLeast:decimal PointsCanUse:decimal PointExchangeRate:decimal", "Market")
            {
            }

            public BrandMarketConfigRow FindByMarket(string market) { return FindRow(market); }
        }

        public class BrandMarketConfigRow : EntityRow
        {
            internal BrandMarketConfigRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Market { get { return Get<string>("Market"); } set { this["Market"] = value; } }
            public string LangID { get { return Get<string>("LangID"); } set { this["LangID"] = value; } }
            public string Currency { get { return Get<string>("Currency"); } set { this["Currency"] = value; } }
            public string PostShop { get { return Get<string>("PostShop"); } set { this["PostShop"] = value; } }
            public string WWSLinkEnable { get { return Get<string>("WWSLinkEnable"); } set { this["WWSLinkEnable"] = value; } }
            public decimal WWSAmountCondition { get { return Get<decimal>("WWSAmountCondition"); } set { this["WWSAmountCondition"] = value; } }
            public decimal LifePhotoUpload { get { return Get<decimal>("LifePhotoUpload"); } set { this["LifePhotoUpload"] = value; } }
            public decimal LifePhotoSelected { get { return Get<decimal>("LifePhotoSelected"); } set { this["LifePhotoSelected"] = value; } }
            public decimal EMoneyAmountAtLeast { get { return Get<decimal>("EMoneyAmountAtLeast"); } set { this["EMoneyAmountAtLeast"] = value; } }
            public decimal EMoneyCanUse { get { return Get<decimal>("EMoneyCanUse"); } set { this["EMoneyCanUse"] = value; } }
            public decimal PointsAmountAtLeast { get { return Get<decimal>("PointsAmountAtLeast"); } set { this["PointsAmountAtLeast"] = value; } }
            public decimal PointsCanUse { get { return Get<decimal>("PointsCanUse"); } set { this["PointsCanUse"] = value; } }
            public decimal PointExchangeRate { get { return Get<decimal>("PointExchangeRate"); } set { this["PointExchangeRate"] = value; } }
        }

        /// <summary>各市场各品牌的品牌菜单</summary>
        public class BrandMenuDataTable : EntityTable<BrandMenuRow>
        {
            public BrandMenuDataTable() : base("BrandMenu", "MarketID BrandID MenuID Name URL Sequence:int")
            {
            }
        }

        public class BrandMenuRow : EntityRow
        {
            internal BrandMenuRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>浏览器语言对应的市场与文化</summary>
        public class BrowserCultureDataTable : EntityTable<BrowserCultureRow>
        {
            public BrowserCultureDataTable() : base("BrowserCulture", "Browser Culture MarketID IsDefault")
            {
            }
        }

        public class BrowserCultureRow : EntityRow
        {
            internal BrowserCultureRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Browser { get { return Get<string>("Browser"); } set { this["Browser"] = value; } }
            public string Culture { get { return Get<string>("Culture"); } set { this["Culture"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string IsDefault { get { return Get<string>("IsDefault"); } set { this["IsDefault"] = value; } }
        }

        /// <summary>各国家地址输入的规则</summary>
        public class CountryInputRuleDataTable : EntityTable<CountryInputRuleRow>
        {
            public CountryInputRuleDataTable() : base("CountryInputRule", "CountryID ZipCodeRule PhoneRule", "CountryID")
            {
            }

            public CountryInputRuleRow FindByCountryID(string countryID) { return FindRow(countryID); }
        }

        public class CountryInputRuleRow : EntityRow
        {
            internal CountryInputRuleRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>分类域的筛选项</summary>
        public class DomainFilterInfoDataTable : EntityTable<DomainFilterInfoRow>
        {
            public DomainFilterInfoDataTable() : base("DomainFilterInfo", "DomainID:int FilterID FilterName Sequence:int")
            {
            }
        }

        public class DomainFilterInfoRow : EntityRow
        {
            internal DomainFilterInfoRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>分类域 (分类对应的域)</summary>
        public class DomainReferenceDataTable : EntityTable<DomainReferenceRow>
        {
            public DomainReferenceDataTable() : base("DomainReference", "DomainID:int MarketID CategoryID OrderID Preload")
            {
            }
        }

        public class DomainReferenceRow : EntityRow
        {
            internal DomainReferenceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int DomainID { get { return Get<int>("DomainID"); } set { this["DomainID"] = value; } }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
        }

        /// <summary>款式所属分类域的标题</summary>
        public class DomainTitleRefDataTable : EntityTable<DomainTitleRefRow>
        {
            public DomainTitleRefDataTable() : base("DomainTitleRef", "MarketID StyleID DomainID:int Title")
            {
            }
        }

        public class DomainTitleRefRow : EntityRow
        {
            internal DomainTitleRefRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>汇率</summary>
        public class ExchangeRateDataTable : EntityTable<ExchangeRateRow>
        {
            public ExchangeRateDataTable() : base("ExchangeRate", "FromCurrency ToCurrency Rate:decimal EffectiveDate:DateTime")
            {
            }
        }

        public class ExchangeRateRow : EntityRow
        {
            internal ExchangeRateRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal Rate { get { return Get<decimal>("Rate"); } set { this["Rate"] = value; } }
        }

        /// <summary>HTML 内容资源 (按市场、键、级别)</summary>
        public class HtmlContentDataTable : EntityTable<HtmlContentRow>
        {
            public HtmlContentDataTable() : base("HtmlContent", "BrandID MarketID Key Level Title Content Right:int CreateDate:DateTime", "MarketID Key Level")
            {
            }

            public HtmlContentRow NewHtmlContentRow() { return (HtmlContentRow)NewRow(); }
            public void AddHtmlContentRow(HtmlContentRow row) { Rows.Add(row); }
            public HtmlContentRow FindByMarketIDKeyLevel(string marketID, string key, string level) { return FindRow(marketID, key, level); }
        }

        public class HtmlContentRow : EntityRow
        {
            internal HtmlContentRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string Key { get { return Get<string>("Key"); } set { this["Key"] = value; } }
            public string Level { get { return Get<string>("Level"); } set { this["Level"] = value; } }
            public string Title { get { return Get<string>("Title"); } set { this["Title"] = value; } }
            public string Content { get { return Get<string>("Content"); } set { this["Content"] = value; } }
            public int Right { get { return Get<int>("Right"); } set { this["Right"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        /// <summary>搜索词对应的 HTML 键</summary>
        public class HtmlSearchKeyDataTable : EntityTable<HtmlSearchKeyRow>
        {
            public HtmlSearchKeyDataTable() : base("HtmlSearchKey", "BrandID MarketID SearchKey HtmlKey Level Title")
            {
            }
        }

        public class HtmlSearchKeyRow : EntityRow
        {
            internal HtmlSearchKeyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>站点可选的语言</summary>
        public class LanguageListDataTable : EntityTable<LanguageListRow>
        {
            public LanguageListDataTable() : base("LanguageList", "LanguageID Name Sequence:int")
            {
            }
        }

        public class LanguageListRow : EntityRow
        {
            internal LanguageListRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string LanguageID { get { return Get<string>("LanguageID"); } set { this["LanguageID"] = value; } }
        }

        /// <summary>市场</summary>
        public class MarketDataTable : EntityTable<MarketRow>
        {
            public MarketDataTable() : base("Market", "MarketID Name Currency")
            {
            }
        }

        public class MarketRow : EntityRow
        {
            internal MarketRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>页面的标题、关键字与描述</summary>
        public class PageTitleDataTable : EntityTable<PageTitleRow>
        {
            public PageTitleDataTable() : base("PageTitle", "MarketID URL LangID Title Keywords Description", "MarketID URL LangID")
            {
            }

            public PageTitleRow FindByMarketIDURLLangID(string marketID, string url, string langID) { return FindRow(marketID, url, langID); }
        }

        public class PageTitleRow : EntityRow
        {
            internal PageTitleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Title { get { return Get<string>("Title"); } set { this["Title"] = value; } }
            public string Keywords { get { return Get<string>("Keywords"); } set { this["Keywords"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
        }

        /// <summary>可送达的目的地</summary>
        public class ShipToDestinationDataTable : EntityTable<ShipToDestinationRow>
        {
            public ShipToDestinationDataTable() : base("ShipToDestination", "DestinationID Name Sequence:int")
            {
            }
        }

        public class ShipToDestinationRow : EntityRow
        {
            internal ShipToDestinationRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>款式排序 (市场 bbmakt, 排序键 bbbkey, 款式 bbstyl, 颜色 bbcolr, 名次 bbordr)</summary>
        public class StyleSortDataTable : EntityTable<StyleSortRow>
        {
            public StyleSortDataTable() : base("StyleSort", "bbmakt bbbkey bbstyl bbcolr bbordr:int", "bbmakt bbbkey bbstyl bbcolr")
            {
            }

            public StyleSortRow FindBybbmaktbbbkeybbstylbbcolr(string bbmakt, string bbbkey, string bbstyl, string bbcolr) { return FindRow(bbmakt, bbbkey, bbstyl, bbcolr); }
        }

        public class StyleSortRow : EntityRow
        {
            internal StyleSortRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int bbordr { get { return Get<int>("bbordr"); } set { this["bbordr"] = value; } }
        }

        /// <summary>系统参数 (店铺, 属性, 值)</summary>
        public class SyConfigDataTable : EntityTable<SyConfigRow>
        {
            public SyConfigDataTable() : base("SyConfig", "ShopID Property Value", "ShopID Property")
            {
            }

            public SyConfigRow FindByShopIDProperty(string shopID, string property) { return FindRow(shopID, property); }
        }

        public class SyConfigRow : EntityRow
        {
            internal SyConfigRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
        }

        /// <summary>主菜单的页签</summary>
        public class TabMenuDataTable : EntityTable<TabMenuRow>
        {
            public TabMenuDataTable() : base("TabMenu", "MarketID BrandID TabID Name Type Attribute:int Sequence:int", "MarketID BrandID TabID")
            {
            }

            public TabMenuRow FindByMarketIDBrandIDTabID(string marketID, string brandID, string tabID) { return FindRow(marketID, brandID, tabID); }
        }

        public class TabMenuRow : EntityRow
        {
            internal TabMenuRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TabID { get { return Get<string>("TabID"); } set { this["TabID"] = value; } }
            public string Type { get { return Get<string>("Type"); } set { this["Type"] = value; } }
            public int Attribute { get { return Get<int>("Attribute"); } set { this["Attribute"] = value; } }
        }

        /// <summary>市场网站可显示的货币</summary>
        public class WebsiteCurrencyDataTable : EntityTable<WebsiteCurrencyRow>
        {
            public WebsiteCurrencyDataTable() : base("WebsiteCurrency", "MarketID Currency Symbol Sequence:int")
            {
            }
        }

        public class WebsiteCurrencyRow : EntityRow
        {
            internal WebsiteCurrencyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace Tiger.EShop.Entity.ConfiguationDSTableAdapters
{
    /// <summary>品牌的市场配置</summary>
    public class BrandMarketConfigTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.BrandMarketConfigDataTable GetConfigData(string brandID)
        {
            return Query<ConfiguationDS.BrandMarketConfigDataTable>("SELECT * FROM BrandMarketConfig WHERE BrandID = @p0", brandID);
        }
    }

    /// <summary>品牌菜单</summary>
    public class BrandMenuTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.BrandMenuDataTable GetData()
        {
            return Query<ConfiguationDS.BrandMenuDataTable>("SELECT * FROM BrandMenu ORDER BY MarketID, BrandID, Sequence");
        }
    }

    /// <summary>浏览器语言与市场</summary>
    public class BrowserCultureTableAdapter : EntityTableAdapter
    {
        /// <summary>所有浏览器语言, 按市场</summary>
        public ConfiguationDS.BrowserCultureDataTable GetDataByMarketID()
        {
            return Query<ConfiguationDS.BrowserCultureDataTable>("SELECT * FROM BrowserCulture ORDER BY MarketID, Browser");
        }
    }

    /// <summary>国家输入规则</summary>
    public class CountryInputRuleTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.CountryInputRuleDataTable GetDataAll()
        {
            return Query<ConfiguationDS.CountryInputRuleDataTable>("SELECT * FROM CountryInputRule");
        }
    }

    /// <summary>分类域的筛选项</summary>
    public class DomainFilterInfoTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.DomainFilterInfoDataTable GetData(int domainID)
        {
            return Query<ConfiguationDS.DomainFilterInfoDataTable>("SELECT * FROM DomainFilterInfo WHERE DomainID = @p0 ORDER BY Sequence", domainID);
        }
    }

    /// <summary>分类域</summary>
    public class DomainReferenceTableAdapter : EntityTableAdapter
    {
        /// <summary>市场的所有分类域</summary>
        public ConfiguationDS.DomainReferenceDataTable GetData(string marketID)
        {
            return Query<ConfiguationDS.DomainReferenceDataTable>("SELECT * FROM DomainReference WHERE MarketID = @p0 ORDER BY DomainID", marketID);
        }

        /// <summary>要预先载入的分类域: all 为 "Y" 时市场的全部, 否则只是标为预载 (Preload = 'Y') 的</summary>
        public ConfiguationDS.DomainReferenceDataTable GetDataByAll(string marketID, string all)
        {
            return Query<ConfiguationDS.DomainReferenceDataTable>(
                "SELECT * FROM DomainReference WHERE MarketID = @p0 AND (@p1 = 'Y' OR Preload = 'Y') ORDER BY DomainID", marketID, all);
        }

        /// <summary>某一批次 (OrderID) 涉及的分类域</summary>
        public ConfiguationDS.DomainReferenceDataTable GetDataByOrderID(string orderID)
        {
            return Query<ConfiguationDS.DomainReferenceDataTable>("SELECT * FROM DomainReference WHERE OrderID = @p0", orderID);
        }
    }

    /// <summary>款式的分类域标题</summary>
    public class DomainTitleRefTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.DomainTitleRefDataTable GetData(string marketID, string styleID)
        {
            return Query<ConfiguationDS.DomainTitleRefDataTable>("SELECT * FROM DomainTitleRef WHERE MarketID = @p0 AND StyleID = @p1", marketID, styleID);
        }
    }

    /// <summary>汇率</summary>
    public class ExchangeRateTableAdapter : EntityTableAdapter
    {
        /// <summary>两种货币间当前生效的汇率: 已生效的最新一条</summary>
        public ConfiguationDS.ExchangeRateDataTable GetData(string fromCurrency, string toCurrency)
        {
            return Query<ConfiguationDS.ExchangeRateDataTable>("SELECT * FROM ExchangeRate WHERE FromCurrency = @p0 AND ToCurrency = @p1 " +
                "AND (EffectiveDate IS NULL OR EffectiveDate <= NOW()) ORDER BY EffectiveDate DESC LIMIT 1", fromCurrency, toCurrency);
        }
    }

    /// <summary>HTML 内容资源</summary>
    public class HtmlContentTableAdapter : EntityTableAdapter
    {
        /// <summary>品牌在市场的全部 HTML 资源</summary>
        public ConfiguationDS.HtmlContentDataTable GetData(string brandID, string marketID)
        {
            return Query<ConfiguationDS.HtmlContentDataTable>("SELECT * FROM HtmlContent WHERE BrandID = @p0 AND MarketID = @p1", brandID, marketID);
        }

        /// <summary>一个键在各级别的 HTML 资源</summary>
        public ConfiguationDS.HtmlContentDataTable GetDataByKey(string brandID, string marketID, string key)
        {
            return Query<ConfiguationDS.HtmlContentDataTable>("SELECT * FROM HtmlContent WHERE BrandID = @p0 AND MarketID = @p1 AND `Key` = @p2", brandID, marketID, key);
        }

        /// <summary>品牌的键或标题含有关键字的 HTML 资源</summary>
        public ConfiguationDS.HtmlContentDataTable GetDataByKeyWords(string brandID, string keywords)
        {
            return Query<ConfiguationDS.HtmlContentDataTable>(
                "SELECT * FROM HtmlContent WHERE BrandID = @p0 AND (`Key` LIKE CONCAT('%', @p1, '%') OR Title LIKE CONCAT('%', @p1, '%')) ORDER BY MarketID, `Key`, `Level`", brandID, keywords);
        }

        /// <summary>保存一条 HTML 资源 (没有就新增); cancel 为 "Y" 时取消 (删除) 这条资源</summary>
        public int UpdateHTML(string brandID, string marketID, string key, string level, string title, string content, string cancel)
        {
            if (cancel == "Y")
                return Execute("DELETE FROM HtmlContent WHERE BrandID = @p0 AND MarketID = @p1 AND `Key` = @p2 AND `Level` = @p3", brandID, marketID, key, level ?? "");
            return Execute("INSERT INTO HtmlContent (BrandID, MarketID, `Key`, `Level`, Title, Content, `Right`, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0, NOW()) " +
                "ON DUPLICATE KEY UPDATE Title = @p4, Content = @p5, CreateDate = NOW()", brandID, marketID, key, level ?? "", title ?? "", content ?? "");
        }
    }

    /// <summary>搜索词对应的 HTML 键</summary>
    public class HtmlSearchKeyTableAdapter : EntityTableAdapter
    {
        /// <summary>搜索词含有 searchKey 的, 级别为 level 或通用 (空) 的</summary>
        public int Fill(ConfiguationDS.HtmlSearchKeyDataTable table, string brandID, string marketID, string searchKey, string level)
        {
            return FillTable(table, "SELECT * FROM HtmlSearchKey WHERE BrandID = @p0 AND MarketID = @p1 AND SearchKey LIKE CONCAT('%', @p2, '%') " +
                "AND (`Level` = @p3 OR `Level` = '' OR `Level` IS NULL)", brandID, marketID, (searchKey ?? "").Trim(), level ?? "");
        }
    }

    /// <summary>语言列表</summary>
    public class LanguageListTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.LanguageListDataTable GetLangListData()
        {
            return Query<ConfiguationDS.LanguageListDataTable>("SELECT * FROM LanguageList ORDER BY Sequence");
        }
    }

    /// <summary>市场</summary>
    public class MarketTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.MarketDataTable GetData()
        {
            return Query<ConfiguationDS.MarketDataTable>("SELECT * FROM Market ORDER BY MarketID");
        }
    }

    /// <summary>页面标题</summary>
    public class PageTitleTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.PageTitleDataTable GetData(string marketID)
        {
            return Query<ConfiguationDS.PageTitleDataTable>("SELECT * FROM PageTitle WHERE MarketID = @p0", marketID);
        }
    }

    /// <summary>送货目的地</summary>
    public class ShipToDestinationTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.ShipToDestinationDataTable GetData()
        {
            return Query<ConfiguationDS.ShipToDestinationDataTable>("SELECT * FROM ShipToDestination ORDER BY Sequence");
        }
    }

    /// <summary>款式排序</summary>
    public class StyleSortTableAdapter : EntityTableAdapter
    {
        /// <summary>市场中某排序键的款式, 按名次</summary>
        public ConfiguationDS.StyleSortDataTable GetData(string marketID, string key)
        {
            return Query<ConfiguationDS.StyleSortDataTable>("SELECT * FROM StyleSort WHERE bbmakt = @p0 AND bbbkey = @p1 ORDER BY bbordr", marketID, key);
        }
    }

    /// <summary>系统参数</summary>
    public class SyConfigTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.SyConfigDataTable GetData()
        {
            return Query<ConfiguationDS.SyConfigDataTable>("SELECT * FROM SyConfig");
        }
    }

    /// <summary>主菜单页签</summary>
    public class TabMenuTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.TabMenuDataTable GetData()
        {
            return Query<ConfiguationDS.TabMenuDataTable>("SELECT * FROM TabMenu ORDER BY MarketID, BrandID, Sequence");
        }
    }

    /// <summary>网站货币</summary>
    public class WebsiteCurrencyTableAdapter : EntityTableAdapter
    {
        public ConfiguationDS.WebsiteCurrencyDataTable GetData(string marketID)
        {
            return Query<ConfiguationDS.WebsiteCurrencyDataTable>("SELECT * FROM WebsiteCurrency WHERE MarketID = @p0 ORDER BY Sequence", marketID);
        }
    }
}
