/*
 * Reads product style, size-chart, colour and price data for a storefront, mostly through typed
 * table adapters whose results are kept in a shared cache. Cache keys are built from ClassKey, a
 * method-specific tag and the arguments. Most readers follow the same steps: try the cache, query
 * the adapter on a miss, store the result, and return an empty table on an exception. That empty
 * table is not stored, so the next call queries again. Several methods filter a market-wide table
 * with DataTable.Select, copy the matches into a new table, and fall back to a per-style query
 * when nothing matches. Names and descriptions are swapped for strings from
 * LanguageResourceManager for non-default languages, and the two writers (UpdateSizeChart,
 * SaveMouseOver) update the database first and then drop the cache entry their matching reader
 * uses.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Tiger.EShop.Entity;
using ProductDSTableAdapters = Tiger.EShop.Entity.ProductDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    public partial class ProductManager : BusinessLogicManager
    {
        /// <summary>
        /// Queries the market's style attributes straight from the adapter on every call, with no
        /// cache and no exception handling, so database errors reach the caller.
        /// </summary>
        protected static ProductDS.StyleAttributeDataTable GetAllStyleAttributebyOnhand(string marketID)
        {
            ProductDSTableAdapters.StyleAttributeTableAdapter ta = new ProductDSTableAdapters.StyleAttributeTableAdapter();
            
            ProductDS.StyleAttributeDataTable dt = null;
            
            dt = ta.GetDataByOnhand(marketID);

            return dt;
        }

        /// <summary>
        /// Returns the instance's _dtStyleAttributes table as it is held; marketID is not read, so
        /// every market gets the same table.
        /// </summary>
        protected ProductDS.StyleAttributeDataTable GetStyleAttributebyOnhand(string marketID)
        {
            return _dtStyleAttributes;
        }

        protected ProductDS.SizeChartDataTable GetSizeChart(string styleID, string marketID)
        {
            ProductDS.SizeChartDataTable dt = new ProductDS.SizeChartDataTable();

            // Select runs over the cached market-wide size chart, and ImportRow copies each match,
            // so editing the returned table leaves the cached rows untouched.
            ProductDS.SizeChartRow[] rows = (ProductDS.SizeChartRow[])GetSizeChartByOnhand(marketID).Select("StyleID='" + styleID + "'");

            // Select returns an empty array when no row matches, so an unknown style yields an
            // empty table that still has the size-chart schema.
            if (rows != null && rows.Length > 0)
            {
                foreach (ProductDS.SizeChartRow row in rows)
                {
                    dt.ImportRow(row);
                }
            }

            return dt;
        }

        protected ProductDS.SizeChartDataTable GetSizeChartByOnhand(string marketID)
        {
            // One entry per market, shared by every style looked up through GetSizeChart; marketID
            // "HK" gives ClassKey + ".GetSizeChart__HK".
            string cacheKey = ClassKey + ".GetSizeChart__" + marketID;
            ProductDS.SizeChartDataTable dt = (ProductDS.SizeChartDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                try
                {
                    ProductDSTableAdapters.SizeChartTableAdapter ta = new ProductDSTableAdapters.SizeChartTableAdapter();

                    dt = ta.GetDataByOnHand(marketID);

                    // NotRemovable priority keeps the market table from being evicted under memory
                    // pressure; when the query throws, nothing is stored and the next call tries
                    // the database again.
                    SaveObjToCache(cacheKey, dt, System.Web.Caching.CacheItemPriority.NotRemovable);
                }
                catch
                {
                    dt = new ProductDS.SizeChartDataTable();
                }
            }
            return dt;
        }

        public void UpdateSizeChart(ProductDS.SizeChartDataTable dtSizeChart, string styleID)
        {
            // Same key format as GetDTRealSizeChart, so dropping it after the writes makes the
            // next GetDTRealSizeChart call for this style reload from the database.
            string cacheKey = ClassKey + ".GetDTRealSizeChart__" + styleID;
            
            ProductDSTableAdapters.SizeChartTableAdapter ta = new ProductDSTableAdapters.SizeChartTableAdapter();

            // Each row is written with a separate adapter call keyed by the row's own StyleID, not
            // the styleID argument; an exception stops the loop part-way and skips the cache
            // removal below.
            foreach (ProductDS.SizeChartRow row in dtSizeChart)
            {
                ta.UpdateSizeChart(row.StyleID, row.Size, row.Type, row.MetricValue, row.BritishValue);
            }

            // Runs only after every row has been written; only this per-style key is dropped, and
            // the GetSizeChartByOnhand and GetDTSizeChart entries stay as they are.
            RemoveObjFromCache(cacheKey);
        }

        /// <summary>
        /// Cached per style with no try/catch, so a failed query throws to the caller and nothing
        /// is cached.
        /// </summary>
        public ProductDS.SizeChartDataTable GetDTRealSizeChart(string styleID)
        {
            string cacheKey = ClassKey + ".GetDTRealSizeChart__" + styleID;
            ProductDS.SizeChartDataTable dt = (ProductDS.SizeChartDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.SizeChartTableAdapter ta = new ProductDSTableAdapters.SizeChartTableAdapter();

                dt = ta.GetRealDataByStyleID(styleID);

                SaveObjToCache(cacheKey, dt);
            }

            return dt;
        }

        protected ProductDS.SizeChartDataTable GetDTSizeChart(string styleID)
        {
            // Uses its own tag, separate from GetDTRealSizeChart's, so UpdateSizeChart does not
            // clear this entry.
            string cacheKey = ClassKey + ".GetDTSizeChart__" + styleID;
            ProductDS.SizeChartDataTable dt = (ProductDS.SizeChartDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                try
                {
                    ProductDSTableAdapters.SizeChartTableAdapter ta = new ProductDSTableAdapters.SizeChartTableAdapter();

                    dt = ta.GetDataByStyleID(styleID);

                    SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new ProductDS.SizeChartDataTable();
                }
            }
            return dt;
        }

        public ProductDS.OldSizeChartDataTable GetDTOldSizeChart(string marketID,string brandID)
        {
            // One entry per market and brand pair; marketID "HK" and brandID "B1" give ClassKey +
            // ".GetDTOldSizeChart__HK__B1".
            string cacheKey = ClassKey + ".GetDTOldSizeChart__" + marketID + "__" + brandID;
            ProductDS.OldSizeChartDataTable dt = (ProductDS.OldSizeChartDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                try
                {
                    ProductDSTableAdapters.OldSizeChartTableAdapter ta = new ProductDSTableAdapters.OldSizeChartTableAdapter();

                    dt = ta.GetData(marketID, brandID);

                    SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new ProductDS.OldSizeChartDataTable();
                }
            }
            return dt;
        }

        public ProductDS.ColorsInTigerSystemDataTable GetColorsByStyleIDAndLangID(int langID, string styleID)
        {
            // The int langID is concatenated through its ToString, so langID 2 and styleID "S1"
            // give a key ending in "__2__S1".
            string cacheKey = ClassKey + ".GetColorsByStyleIDAndLangID__" + langID + "__" + styleID; 
            ProductDS.ColorsInTigerSystemDataTable dt = (ProductDS.ColorsInTigerSystemDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                // The adapter is built outside the try, so only the query and the cache store fall
                // back to an empty table on failure.
                ProductDSTableAdapters.ColorsInTigerSystemTableAdapter ta=new ProductDSTableAdapters.ColorsInTigerSystemTableAdapter();
                try
                {
                    dt = ta.GetDataByStyleIDAndLangID(styleID, langID);
                    SaveObjToCache(cacheKey, dt);
                }
                catch { dt = new ProductDS.ColorsInTigerSystemDataTable(); }
            }
            return dt;
        }

        public ProductDS.SizesInTigerSystemDataTable GetSizesByStyleIDAndLangID(int langID, string styleID)
        {
            // Same cache-per-language-and-style scheme as the colour lookup above, with its own
            // tag so the two never collide.
            string cacheKey = ClassKey + ".GetSizesByStyleIDAndLangID__" + langID + "__" + styleID; 
            ProductDS.SizesInTigerSystemDataTable dt = (ProductDS.SizesInTigerSystemDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.SizesInTigerSystemTableAdapter ta=new ProductDSTableAdapters.SizesInTigerSystemTableAdapter();
                try
                {
                    dt = ta.GetDataByStyleIDAndLangID(styleID, langID);
                    SaveObjToCache(cacheKey, dt);
                }
                catch { dt = new ProductDS.SizesInTigerSystemDataTable(); }
            }
            return dt;
        }

        public ProductDS.PriceDataTable GetDTPriceByStyleIDAndUserLevelID2(string styleID, string userLevelID)
        {
            // One entry per style and user level pair.
            string cacheKey = ClassKey + ".GetDTPriceByStyleIDAndUserLevelID2__" + styleID +"__" + userLevelID;
            ProductDS.PriceDataTable dt = (ProductDS.PriceDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.PriceTableAdapter ta = new ProductDSTableAdapters.PriceTableAdapter();
                try
                {
                    dt = ta.GetDataByStyleIDAndUserLevelID2(styleID, userLevelID);
                    SaveObjToCache(cacheKey, dt);
                }
                catch { dt = new ProductDS.PriceDataTable(); }
            }

            return dt;
        }
        /// <summary>
        /// Runs the same adapter query as GetDTPriceByStyleIDAndUserLevelID2 but never reads or
        /// writes the cache, so each call sees current database values; a failure still yields an
        /// empty table.
        /// </summary>
        public ProductDS.PriceDataTable GetDTPriceByStyleIDAndUserLevelID3(string styleID, string userLevelID)
        {           

            ProductDS.PriceDataTable dt = new ProductDS.PriceDataTable();

                ProductDSTableAdapters.PriceTableAdapter ta = new ProductDSTableAdapters.PriceTableAdapter();
                try
                {
                    dt = ta.GetDataByStyleIDAndUserLevelID2(styleID, userLevelID);
                   
                }
                catch { dt = new ProductDS.PriceDataTable(); }

            return dt;
        }


        /// <summary>
        /// True only when the market's back-order table holds a row whose key is this market and
        /// SKU; FindByMarketIDSkun takes the market first, then the SKU.
        /// </summary>
        public bool IsBackOrderItem(string skunID,string marketID)
        {
            ProductDS.BackOrderProductDataTable dt = GetDTBackOrderProduct(marketID);
            if (dt.FindByMarketIDSkun(marketID, skunID) == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside one quoted literal in the command
        /// text: "A'B" becomes "A''B". Null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        public decimal GetGPPercent(string style, decimal price)
        {
            // Style is quoted and escaped, price is appended bare as a number; style "AB'1" with
            // price 12.50 gives es_tigerpos_crm01_GetStyleGPP 'AB''1',12.50 under a culture whose
            // decimal separator is a dot.
            string strcmd = "es_tigerpos_crm01_GetStyleGPP '" + SqlText(style) + "'," + price.ToString();
            System.Data.DataSet ds = Tiger.Common.DBClient.GetDBData(strcmd);
            decimal gpPercent = 0;
            // Returns the first column of the first row, or 0 when the procedure returns no rows;
            // a DBNull cell makes Convert.ToDecimal throw InvalidCastException.
            if (ds.Tables[0].Rows.Count > 0) {
                gpPercent = Convert.ToDecimal(ds.Tables[0].Rows[0][0]);
            }
            return gpPercent;
        }

        public decimal GetGPPercent(string style, decimal price,int qty,string shopid)
        {
            // Extends the two-argument command with qty bare and shopid quoted: "S1", 10, 2,
            // "SH'1" give 'S1',10,2,'SH''1' after the procedure name.
            string strcmd = "es_tigerpos_crm01_GetStyleGPP '" + SqlText(style) + "'," + price.ToString() + "," + qty +",'" + SqlText(shopid) + "'" ;
            System.Data.DataSet ds = Tiger.Common.DBClient.GetDBData(strcmd);
            decimal gpPercent = 0;
            if (ds.Tables[0].Rows.Count > 0)
            {
                gpPercent = Convert.ToDecimal(ds.Tables[0].Rows[0][0]);
            }
            return gpPercent;
        }


        public decimal GetPrice(string shopcode, string style, int bitn)
        {
            // shopcode and style are quoted and escaped; bitn is appended as a bare integer.
            string strcmd = "es_tigerpos_crm01_GetPrcie '" + SqlText(shopcode) + "','" + SqlText(style)  + "',"  + bitn ;
            // The scalar goes through ToString and decimal.Parse under the current culture, so a
            // null scalar throws NullReferenceException and DBNull, whose ToString is empty,
            // throws FormatException.
            decimal price = decimal.Parse(Tiger.Common.DBClient.GetScalar(strcmd).ToString());


            return price;
        }
        public string GetExpressSku(string skun)
        {
            string strcmd = "es_tigerpos_crm01_ChkExpressSku '" + SqlText(skun) +"'";
            System.Data.DataSet ds = Tiger.Common.DBClient.GetDBData(strcmd);
            // "N" is the result when the procedure returns no rows; otherwise the first cell of
            // the first row is returned as a string.
            string expf = "N";
            if (ds.Tables[0].Rows.Count > 0)
            {
                expf = Convert.ToString(ds.Tables[0].Rows[0][0]);
            }
            return expf ;
        }

        public ProductDS.PriceDataTable GetDTPrice(string styleID)
        {
            // One entry per style; GetDTPrice(styleID, marketID) and the fallbacks in
            // GetDTPriceByUserLevel read their per-style data through this method.
            string cacheKey = ClassKey + ".GetDTPriceByStyleID__" + styleID;
            ProductDS.PriceDataTable dt = (ProductDS.PriceDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.PriceTableAdapter ta = new ProductDSTableAdapters.PriceTableAdapter();

                try
                {
                    dt = ta.GetDataByStyleID(styleID);

                    SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new ProductDS.PriceDataTable();
                }
            }

            return dt;
        }

        protected ProductDS.PriceDataTable GetDTPrice(string styleID, string marketID)
        {
            string cacheKey = ClassKey + ".GetDTPrice__" + marketID;

            ProductDS.PriceDataTable dt = GetDTPrice(styleID);

            ProductDS.PriceDataTable result = new ProductDS.PriceDataTable();

            // SUBSTRING in a DataColumn expression is 1-based, so this compares the first 11
            // characters of StyleID: a row with StyleID "12345678901RD" matches styleID
            // "12345678901". UserLevelID='' keeps only rows with an empty user level, and only an
            // 11-character styleID can match.
            ProductDS.PriceRow[] rows = (ProductDS.PriceRow[])dt.Select("SUBSTRING(StyleID,1,11)='" + styleID + "' and MarketID='" + marketID + "' And UserLevelID=''");
            //ket qua rows.length=0 thi lay gia mac dinh
            if (rows == null || rows.Length == 0)
            {
                // The fallback takes every row for the market from the same per-style table,
                // whatever its StyleID prefix or user level.
                rows = (ProductDS.PriceRow[])GetDTPrice(styleID).Select("MarketID='" + marketID + "'");
            }

            if (rows != null && rows.Length > 0)
            {
                foreach (ProductDS.PriceRow row in rows)
                {
                    result.ImportRow(row);
                }
            }

            return result;
        }

        public ProductDS.PriceDataTable GetDTPriceByUserLevel(string styleID, string marketID, string userLevelID)
        {
            // Keyed by market and user level, not style, because the adapter returns the level
            // prices for the whole market; one entry serves every style.
            string cacheKey = ClassKey + ".GetDTPriceByUserLevel__" + marketID + "__" + userLevelID;
            ProductDS.PriceDataTable dt = (ProductDS.PriceDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                try
                {
                    // A blank user level uses _dtPrice directly and stores nothing. A null
                    // userLevelID throws in Trim, the catch leaves an empty table, and the cascade
                    // below then falls through to _dtPrice.
                    if (userLevelID.Trim() == string.Empty)
                    {
                        dt = _dtPrice;
                    }
                    else
                    {
                        ProductDSTableAdapters.PriceTableAdapter ta = new ProductDSTableAdapters.PriceTableAdapter();

                        dt = ta.GetDataSpecifyLevelPriceByOnhandAndUserLevel(marketID, userLevelID);

                        SaveObjToCache(cacheKey, dt);
                    }
                }
                catch
                {
                    dt = new ProductDS.PriceDataTable();
                }
            }

            // The prefix length comes from the trimmed styleID; styleID "ABC12345678RD" gives
            // "13", so rows whose StyleID starts with those 13 characters in this market match.
            string length = styleID.Trim().Length.ToString();
            ProductDS.PriceDataTable result = new ProductDS.PriceDataTable();

            ProductDS.PriceRow[] rows = (ProductDS.PriceRow[])dt.Select("SUBSTRING(StyleID,1," + length + ")='" + styleID + "' and MarketID='" + marketID + "'");
            // Three sources are tried in order (the level table, then _dtPrice, then the per-style
            // table), and the first one with any match supplies every row.
            if (rows.Length == 0)
            {
                rows = (ProductDS.PriceRow[])_dtPrice.Select("SUBSTRING(StyleID,1," + length + ")='" + styleID + "' and MarketID='" + marketID + "'");
                if (rows.Length == 0)
                    rows = (ProductDS.PriceRow[])GetDTPrice(styleID).Select("SUBSTRING(StyleID,1," + length + ")='" + styleID + "' and MarketID='" + marketID + "'");
            }
            // styleID must have at least 11 characters: when rows are found, the loop calls
            // Substring(0, 11); when none are found, the base-row lookup below does, and either
            // call throws ArgumentOutOfRangeException for a shorter value.
            bool needToAdd = true;
            foreach (ProductDS.PriceRow row in rows)
            {
                // A matched row whose trimmed StyleID equals the 11-character base style marks the
                // base price as present. For styleID "ABC12345678", the "ABC12345678" row itself
                // matches, so nothing extra is added.
                if (row.StyleID.Trim().Equals(styleID.Substring(0, 11)))
                    needToAdd = false;
                result.ImportRow(row);
            }
            if (needToAdd)
            {
                // Primary-key lookup of the base-style row, first in _dtPrice and then in the
                // per-style table, so the result ends with the base price after any variant rows.
                ProductDS.PriceRow addRow = _dtPrice.FindByStyleIDMarketID(styleID.Substring(0, 11), marketID);
                if (addRow == null)
                    addRow = GetDTPrice(styleID).FindByStyleIDMarketID(styleID.Substring(0, 11), marketID);
                result.ImportRow(addRow);
            }
            return result;
        }

        /// <summary>
        /// Not cached: each call queries the market's styles and localizes them afresh, and any
        /// exception yields an empty table.
        /// </summary>
        protected static ProductDS.StyleInEshopDataTable GetStaticDTStyleInEshopByOnhand(string marketID, string langID)
        {
            ProductDS.StyleInEshopDataTable dt = null;

            if (dt == null)
            {
                ProductDSTableAdapters.StyleInEshopTableAdapter ta = new ProductDSTableAdapters.StyleInEshopTableAdapter();

                try
                {
                    dt = ta.GetDataByOnhand(marketID);
                    // Localizes only when langID is not the literal "SC"; the instance method
                    // below compares against DefaultLanguageID instead.
                    if (langID != "SC")
                    {
                        string description = string.Empty;
                        foreach (ProductDS.StyleInEshopRow row in dt)
                        {
                            // Only keys containing an underscore are treated as resource keys;
                            // other rows keep the Name from the query. There is no
                            // default-language fallback here, so an empty resource string becomes
                            // the name.
                            if (row.NameLKey.Contains("_"))
                            {
                                row.Name = LanguageResourceManager.Instance.GetString(langID, row.NameLKey);
                            }
                            if (row.DescriptionLKey.Contains("_"))
                            {
                                description = LanguageResourceManager.Instance.GetString(langID, row.DescriptionLKey);

                                // Each of the three characters is removed from the description;
                                // the Contains test only skips the Replace calls when none is
                                // present.
                                if (description.Contains("●") || description.Contains("?") || description.Contains("·"))
                                {
                                    description = description.Replace("●", "");
                                    description = description.Replace("?", "");
                                    description = description.Replace("·", "");
                                }
                                row.Description = description;
                            }
                        }
                    }                  
                }
                catch
                {
                    dt = new ProductDS.StyleInEshopDataTable();
                }
            }
            return dt;
        }

        public ProductDS.StyleInEshopDataTable GetDTStyleInEshopByOnhand(string marketID, string langID)
        {
            // When _dtStyleInEshopByOnhand is set, it is returned for every market and language,
            // and the cache is not consulted.
            if (_dtStyleInEshopByOnhand != null)
            {
                return _dtStyleInEshopByOnhand;
            }

            string cacheKey = ClassKey + ".GetDTStyleInEshopByOnhand__" + marketID + "__" + langID;
            ProductDS.StyleInEshopDataTable dt = (ProductDS.StyleInEshopDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.StyleInEshopTableAdapter ta = new ProductDSTableAdapters.StyleInEshopTableAdapter();

                try
                {
                    dt = ta.GetDataByOnhand(marketID);

                    // Non-default languages get translated names and descriptions, and a null or
                    // empty translation falls back to the default-language string. If that is null
                    // too, the Contains call below throws, and the whole table comes back empty
                    // and uncached.
                    if (langID != DefaultLanguageID)
                    {
                        string description = string.Empty;
                        foreach (ProductDS.StyleInEshopRow row in dt)
                        {
                            if (row.NameLKey.Contains("_"))
                            {
                                row.Name = LanguageResourceManager.Instance.GetString(langID, row.NameLKey);
                                if (string.IsNullOrEmpty(row.Name))
                                {
                                    row.Name = LanguageResourceManager.Instance.GetString(DefaultLanguageID, row.NameLKey);
                                }
                            }
                            if (row.DescriptionLKey.Contains("_"))
                            {
                                description = LanguageResourceManager.Instance.GetString(langID, row.DescriptionLKey);
                                if (string.IsNullOrEmpty(description))
                                {
                                    description = LanguageResourceManager.Instance.GetString(DefaultLanguageID, row.DescriptionLKey);
                                }

                                if (description.Contains("●") || description.Contains("?")||description.Contains("·"))
                                {
                                    description = description.Replace("●", "");
                                    description = description.Replace("?", "");
                                    description = description.Replace("·", "");
                                }
                                row.Description = description;
                            }
                        }
                    }

                    // Stored after localization, so the cached table already holds translated
                    // text; there is one NotRemovable entry per market and language pair.
                    SaveObjToCache(cacheKey, dt, System.Web.Caching.CacheItemPriority.NotRemovable);
                }
                catch
                {
                    dt = new ProductDS.StyleInEshopDataTable();
                }
            }
            return dt;
        }

        public ProductDS.StyleInEshopDataTable GetDTStyleInEshopByStyleID(string styleID)
        {
            // Holds the untranslated per-style table; the three-argument overload copies it before
            // translating, so this cached copy keeps the original texts.
            string cacheKey = ClassKey + ".GetStyleInEshopByStyle__" + styleID;
            ProductDS.StyleInEshopDataTable dt = (ProductDS.StyleInEshopDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.StyleInEshopTableAdapter ta = new ProductDSTableAdapters.StyleInEshopTableAdapter();

                try
                {
                    dt = ta.GetDataByStyle(styleID);

                    SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new ProductDS.StyleInEshopDataTable();
                }
            }
            return dt;
        }

        public ProductDS.StyleInEshopDataTable GetDTStyleInEshopActiveByStyleID(string styleID)
        {
            // The active-only query has its own tag, so it is cached separately from
            // GetDTStyleInEshopByStyleID.
            string cacheKey = ClassKey + ".GetDTStyleInEshopActiveByStyleID__" + styleID;
            ProductDS.StyleInEshopDataTable dt = (ProductDS.StyleInEshopDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.StyleInEshopTableAdapter ta = new ProductDSTableAdapters.StyleInEshopTableAdapter();

                try
                {
                    dt = ta.GetDataActiveByStyle(styleID);

                    SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new ProductDS.StyleInEshopDataTable();
                }
            }
            return dt;
        }

        public ProductDS.StyleInEshopDataTable GetDTStyleInEshopByStyleID(string styleID, string marketID, string langID)
        {
            ProductDS.StyleInEshopRow row = null;
            ProductDS.StyleInEshopDataTable result = null;

            try
            {
                // Primary-key lookup in the localized market table; any exception, including one
                // from loading that table, is swallowed and treated as not found.
                row = GetDTStyleInEshopByOnhand(marketID, langID).FindByStyleID(styleID);
            }
            catch
            {
            }
            if (row == null)
            {
                // Copy() keeps the translation below from changing the cached per-style table.
                // Unlike GetDTStyleInEshopByOnhand, an empty translation is kept with no
                // default-language fallback.
                result = (ProductDS.StyleInEshopDataTable)GetDTStyleInEshopByStyleID(styleID).Copy();
                string description = string.Empty;
                foreach (ProductDS.StyleInEshopRow row1 in result)
                {
                    if (row1.NameLKey.Contains("_"))
                    {
                        row1.Name = LanguageResourceManager.Instance.GetString(langID, row1.NameLKey);
                    }
                    if (row1.DescriptionLKey.Contains("_"))
                    {
                        description = LanguageResourceManager.Instance.GetString(langID, row1.DescriptionLKey);

                        if (description.Contains("●") || description.Contains("?") || description.Contains("·"))
                        {
                            description = description.Replace("●", "");
                            description = description.Replace("?", "");
                            description = description.Replace("·", "");
                        }
                        row1.Description = description;
                    }
                }
            }
            else
            {
                // A found row is copied into a new one-row table, so callers always get a table
                // and never the cached row itself.
                result = new ProductDS.StyleInEshopDataTable();
                result.ImportRow(row);               
            }
            return result;
        }

        public ProductDS.StyleInEshopDataTable GetDTStyleInEshopBySearch(string keyword, string marketID, string langID)
        {
            // The raw keyword is part of the key, so each distinct search caches its own localized
            // result. There is no try/catch, so query errors propagate and nothing is stored.
            string cacheKey = ClassKey + ".GetDTStyleInEshopBySearch__" + keyword + "__" + marketID + "__" + langID;
            ProductDS.StyleInEshopDataTable dt = (ProductDS.StyleInEshopDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.StyleInEshopTableAdapter ta = new ProductDSTableAdapters.StyleInEshopTableAdapter();

                dt = ta.GetDataByKeyword(keyword, marketID);
                string description = string.Empty;
                foreach (ProductDS.StyleInEshopRow row in dt)
                {
                    if (row.NameLKey.Contains("_"))
                    {
                        row.Name = LanguageResourceManager.Instance.GetString(langID, row.NameLKey);
                    }
                    if (row.DescriptionLKey.Contains("_"))
                    {
                        description = LanguageResourceManager.Instance.GetString(langID, row.DescriptionLKey);

                        if (description.Contains("●") || description.Contains("?") || description.Contains("·"))
                        {
                            description = description.Replace("●", "");
                            description = description.Replace("?", "");
                            description = description.Replace("·", "");
                        }
                        row.Description = description;
                    }
                }

                SaveObjToCache(cacheKey, dt);
            }

            return dt;
        }

        /// <summary>
        /// Not cached: each call runs the query.
        /// </summary>
        public ProductDS.StyleInEshopDataTable GetDTStyleInEshopByDisplayStyleID(string styleID)
        {
            ProductDSTableAdapters.StyleInEshopTableAdapter ta = new ProductDSTableAdapters.StyleInEshopTableAdapter();
            return ta.GetDataByDisplayStyleID(styleID);
        }

        /// <summary>
        /// Not cached: each call runs the prefix query with the value as given.
        /// </summary>
        public ProductDS.StyleInEshopDataTable GetDTStyleInEshopByFirst5DigitsStyleID(string first5DigitsStyleID)
        {
            ProductDSTableAdapters.StyleInEshopTableAdapter ta = new ProductDSTableAdapters.StyleInEshopTableAdapter();
            return ta.GetDataByFirst5DigitsStyleID(first5DigitsStyleID);
        }

        public ProductDS.ColorsInEshopDataTable GetDTColorsInEshopByCategory(string categoryID, string marketID, string langID)
        {
            string cacheKey = ClassKey + ".GetDTColorsInEshopByCategory__" + categoryID + "__" + marketID + "__" + langID;
            ProductDS.ColorsInEshopDataTable dt = null;

            // _usecache gates both the cache read and the save below; when it is false, every call
            // queries and localizes again.
            if (_usecache) 
                 dt =  (ProductDS.ColorsInEshopDataTable)LoadObjFromCache(cacheKey);
        
            if (dt == null)
            {
                ProductDSTableAdapters.ColorsInEshopTableAdapter ta = new ProductDSTableAdapters.ColorsInEshopTableAdapter();

                try
                {
                    dt = ta.GetDataByCategoryID(categoryID, marketID);
                    
                    if (langID != DefaultLanguageID)
                    {
                        foreach (ProductDS.ColorsInEshopRow row in dt)
                        {
                            // A DBNull NameLKey keeps the Name from the query; otherwise the
                            // translated string replaces it, even when empty.
                            if (!(row["NameLKey"] is DBNull)) row.Name = LanguageResourceManager.Instance.GetString(langID, row.NameLKey);
                            // A blank name becomes ColorID followed by a fixed suffix character,
                            // so ColorID "001" gives "001" plus that character; this only happens
                            // for non-default languages.
                            if (row.Name.Trim().Length == 0) row.Name = row.ColorID + "色";
                        }
                    }
                    if (_usecache) SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new ProductDS.ColorsInEshopDataTable();
                }
            }

            return dt;
        }

        public ProductDS.ColorsInEshopDataTable GetDTColorsInEshopByOnhand(string marketID, string langID)
        {
            // Same steps as the category lookup, but the table covers every colour on hand in the
            // market, one entry per market and language.
            string cacheKey = ClassKey + ".GetDTColorsInEshopByOnhand__" + marketID + "__" + langID;
            ProductDS.ColorsInEshopDataTable dt = null;
            if (_usecache)
                dt = (ProductDS.ColorsInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductDSTableAdapters.ColorsInEshopTableAdapter ta = new ProductDSTableAdapters.ColorsInEshopTableAdapter();

                try
                {
                    dt = ta.GetDataByOnHand(marketID);

                    if (langID != DefaultLanguageID)
                    {
                        foreach (ProductDS.ColorsInEshopRow row in dt)
                        {
                            if (!(row["NameLKey"] is DBNull)) row.Name = LanguageResourceManager.Instance.GetString(langID, row.NameLKey);
                            if (row.Name.Trim().Length == 0) row.Name = row.ColorID + "色";
                        }
                    }

                    // NotRemovable, like the other market-wide tables, because the ColorID and
                    // StyleID lookups below filter this table on every call.
                    if (_usecache) SaveObjToCache(cacheKey, dt, System.Web.Caching.CacheItemPriority.NotRemovable);
                }
                catch
                {
                    dt = new ProductDS.ColorsInEshopDataTable();
                }
            }

            return dt;
        }

        public void SaveMouseOver(string brand, string market, string style, string color, string mouseOver)
        {
            ProductDSTableAdapters.ColorsInEshopTableAdapter ta = new ProductDSTableAdapters.ColorsInEshopTableAdapter();

            // The database is written first, and then the per-style colour entry is dropped so the
            // next read reloads the new value.
            ta.SaveMouseOver(brand, market, style, color, mouseOver);

            // Matches the key of GetDTColorsInEshopByStyleID(styleID, marketID) with style as
            // styleID; the on-hand and category colour entries keep their old data.
            string cacheKey = ClassKey + ".GetColorsInEshopByStyleID__" + style + "__" + market;
            RemoveObjFromCache(cacheKey);
        }

        public ProductDS.ColorsInEshopDataTable GetDTColorsInEshopByStyleID(string styleID, string marketID)
        {
            // Caches the untranslated per-style colours for one market; SaveMouseOver clears this
            // key.
            string cacheKey = ClassKey + ".GetColorsInEshopByStyleID__" + styleID + "__" + marketID;
            ProductDS.ColorsInEshopDataTable dt = (ProductDS.ColorsInEshopDataTable)LoadObjFromCache(cacheKey);

            if (dt == null)
            {
                ProductDSTableAdapters.ColorsInEshopTableAdapter ta = new ProductDSTableAdapters.ColorsInEshopTableAdapter();
                try
                {
                    dt = ta.GetDataByStyleID(styleID, marketID);

                    SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new ProductDS.ColorsInEshopDataTable();
                }
            }

            return dt;
        }

        public ProductDS.ColorsInEshopDataTable GetDTColorsInEshopByColorID(string colorID, string marketID, string langID)
        {
            ProductDS.ColorsInEshopRow[] rows = null;
            try
            {
                // Filters the localized market table by market and colour; any exception is
                // swallowed, leaving rows null.
                rows = (ProductDS.ColorsInEshopRow[])GetDTColorsInEshopByOnhand(marketID, langID).Select("MarketID='" + marketID + "' And ColorID='" + colorID + "'");
            }
            catch
            {
            }

            ProductDS.ColorsInEshopDataTable result = new ProductDS.ColorsInEshopDataTable();
            // No match and a failed lookup both give an empty colour table rather than null.
            if (rows == null || rows.Length == 0)
            {
                return result;
            }
            else
            {
                foreach (ProductDS.ColorsInEshopRow row in rows)
                {
                    result.ImportRow(row);
                }
                return result;
            }
        }

        public ProductDS.ColorsInEshopDataTable GetDTColorsInEshopByStyleID(string styleID, string marketID, string langID)
        {
            ProductDS.ColorsInEshopRow[] rows = null;
            try
            {
                // The localized market table is the first source; its rows are already translated.
                rows = (ProductDS.ColorsInEshopRow[])GetDTColorsInEshopByOnhand(marketID, langID).Select("MarketID='" + marketID + "' And StyleID='" + styleID + "'");
            }
            catch
            {
            }

            if (rows == null || rows.Length == 0)
            {
                // The fallback copies the cached per-style table before selecting, so the
                // translation below edits only the copy and the cache keeps its original names.
                rows = (ProductDS.ColorsInEshopRow[])GetDTColorsInEshopByStyleID(styleID, marketID).Copy().Select("MarketID='" + marketID + "'");
                if (langID != DefaultLanguageID)
                {
                    foreach (ProductDS.ColorsInEshopRow row in rows)
                    {
                        // Only keys containing "ES_COLORNAME_" are translated here, and a blank
                        // result becomes ColorID plus the same suffix character used above.
                        if (row.NameLKey.Contains("ES_COLORNAME_"))
                        {                      
                            row.Name = LanguageResourceManager.Instance.GetString(langID, row.NameLKey);
                            if (row.Name.Trim().Length == 0) row.Name = row.ColorID + "色";
                        }
                    }
                }
            }

            ProductDS.ColorsInEshopDataTable result = new ProductDS.ColorsInEshopDataTable();
            // rows is never null here, because the fallback above assigns it; ImportRow copies
            // each row into a fresh table for the caller.
            foreach (ProductDS.ColorsInEshopRow row in rows)
            {
                result.ImportRow(row);
            }
            return result;
        }
    }
}
