/*
 * Loads languages and multi-language text resources into typed tables and writes edited resources
 * back. LanguageResourcesTableAdapter prefixes every query with the shared Select text and narrows
 * it by language, resource key, keyword, RefType with RefID, or market. The market filter keeps
 * rows whose MarketID matches or is empty or null. Loaded resources can be looked up by language
 * and key with FindByLanguageIDResourceKey.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 语言与多语言资源 (资源按 语言 + 资源键; RefType/RefID 记下资源属于哪个款式、分类或主档)
    /// </summary>
    public partial class LanguageResourceDS : EntityDataSet
    {
        public LanguageResourceDS() : base("LanguageResourceDS", new LanguageDataTable(), new LanguageResourcesDataTable())
        {
        }

        public LanguageDataTable Language { get { return (LanguageDataTable)Tables["Language"]; } }
        public LanguageResourcesDataTable LanguageResources { get { return (LanguageResourcesDataTable)Tables["LanguageResources"]; } }

        /// <summary>语言 (LanguageID 如 "SC", ID 为数字编号)</summary>
        public class LanguageDataTable : EntityTable<LanguageRow>
        {
            /// <summary>
            /// Keyed by the LanguageID code that FindByLanguageID takes; the row type exposes only
            /// the numeric ID, so Name is read through the indexer.
            /// </summary>
            public LanguageDataTable() : base("Language", "LanguageID ID:int Name", "LanguageID")
            {
            }

            public LanguageRow FindByLanguageID(string languageID) { return FindRow(languageID); }
        }

        public class LanguageRow : EntityRow
        {
            internal LanguageRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
        }

        /// <summary>资源: RefType 为 STYLE、CATEGORY、MASTER 等, RefID 为款式或分类; MarketID 为空时通用于各市场; InCommonUse 为常用资源</summary>
        public class LanguageResourcesDataTable : EntityTable<LanguageResourcesRow>
        {
            /// <summary>
            /// The key is LanguageID then ResourceKey, the order FindByLanguageIDResourceKey takes
            /// them; MarketID, RefType and RefID are not part of it.
            /// </summary>
            public LanguageResourcesDataTable() : base("LanguageResources", "LanguageID ResourceKey Value RefType RefID MarketID InCommonUse:bool", "LanguageID ResourceKey")
            {
            }

            public LanguageResourcesRow NewLanguageResourcesRow() { return (LanguageResourcesRow)NewRow(); }
            public void AddLanguageResourcesRow(LanguageResourcesRow row) { Rows.Add(row); }
            public LanguageResourcesRow FindByLanguageIDResourceKey(string languageID, string resourceKey) { return FindRow(languageID, resourceKey); }
        }

        public class LanguageResourcesRow : EntityRow
        {
            internal LanguageResourcesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string LanguageID { get { return Get<string>("LanguageID"); } set { this["LanguageID"] = value; } }
            public string ResourceKey { get { return Get<string>("ResourceKey"); } set { this["ResourceKey"] = value; } }
            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
            /// <summary>
            /// Lets callers test the Value column for DBNull before reading it through the Value
            /// property.
            /// </summary>
            public bool IsValueNull() { return IsNull("Value"); }
        }
    }
}

namespace Tiger.EShop.Entity.LanguageResourceDSTableAdapters
{
    /// <summary>语言</summary>
    public class LanguageTableAdapter : EntityTableAdapter
    {
        public LanguageResourceDS.LanguageDataTable GetData()
        {
            return Query<LanguageResourceDS.LanguageDataTable>("SELECT * FROM Language ORDER BY ID");
        }
    }

    /// <summary>多语言资源</summary>
    public class LanguageResourcesTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// The trailing space lets each query append its WHERE directly.
        /// </summary>
        private const string Select = "SELECT * FROM LanguageResources ";
        private const string InMarket = "(MarketID IS NULL OR MarketID = '' OR MarketID = @p1)";

        public LanguageResourceDS.LanguageResourcesDataTable GetAllData()
        {
            // No WHERE clause: every resource of every language and market.
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select);
        }

        /// <summary>某语言的一条资源</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetResource(string languageID, string resourceKey)
        {
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE LanguageID = @p0 AND ResourceKey = @p1", languageID, resourceKey);
        }

        /// <summary>一个资源键在各语言的资源</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataByOnlyResKey(string resourceKey)
        {
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE ResourceKey = @p0", resourceKey);
        }

        /// <summary>键或值含有关键字的资源</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataByKeywords(string keywords)
        {
            // Both LIKEs use the same @p0 binding; % and _ typed in keywords still act as
            // wildcards, and null keywords make CONCAT NULL, so nothing matches.
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(
                Select + "WHERE ResourceKey LIKE CONCAT('%', @p0, '%') OR Value LIKE CONCAT('%', @p0, '%') ORDER BY ResourceKey, LanguageID", keywords);
        }

        /// <summary>市场的常用资源 (各语言), 预先载入内存</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataInCommonUseByMarketID(string marketID)
        {
            // The market test is written inline with @p0 instead of InMarket because the market is
            // the only value here; InCommonUse = 1 matches the true value of the bool column.
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE InCommonUse = 1 AND (MarketID IS NULL OR MarketID = '' OR MarketID = @p0)", marketID);
        }

        /// <summary>某语言中一个款式的资源 (名称、描述、尺码)</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataByStyleID(string languageID, string styleID)
        {
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE LanguageID = @p0 AND RefType = 'STYLE' AND RefID = @p1", languageID, styleID);
        }

        /// <summary>某语言的主档资源</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataByMaster(string languageID)
        {
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE LanguageID = @p0 AND RefType = 'MASTER'", languageID);
        }

        /// <summary>某语言的所有分类资源</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataByAllCategory(string languageID)
        {
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE LanguageID = @p0 AND RefType = 'CATEGORY'", languageID);
        }

        /// <summary>某语言在市场中一个分类下的资源 (分类及其商品颜色)</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataByCategoryID(string languageID, string marketID, string categoryID)
        {
            // No RefType filter, so any resource whose RefID equals the category ID matches.
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE LanguageID = @p0 AND " + InMarket + " AND RefID = @p2", languageID, marketID, categoryID);
        }

        /// <summary>某语言在市场中在售款式的资源</summary>
        public LanguageResourceDS.LanguageResourcesDataTable GetDataByOnhand(string languageID, string marketID)
        {
            // Every STYLE resource of the language in the market, with no RefID filter.
            return Query<LanguageResourceDS.LanguageResourcesDataTable>(Select + "WHERE LanguageID = @p0 AND RefType = 'STYLE' AND " + InMarket, languageID, marketID);
        }

        /// <summary>
        /// Rows are matched on the database table's primary key when written back.
        /// </summary>
        public int Update(LanguageResourceDS.LanguageResourcesDataTable table) { return UpdateTable(table); }
    }
}
