/*
 * Builds size-chart data for one product style, reading it through ProductManager as a ProductDS
 * for the inherited market and language. GetSizeChartDataSource and the older
 * GetSizeChartDataSourceOld reshape measurement rows into a display grid whose cells sit in
 * generic DataColumnN columns, stacked as title, header, value and remark rows. SelectBottomSize
 * and SelectTopSize build a table with one row per size and one decimal column per measurement
 * type. When the customer gives measurements in centimetres, they mark the first fitting size with
 * Select = "Y". ConvertToHtml then renders that table as HTML, turning inch values into
 * centimetres. SizeWizad, Gender and Place read single values from the style's fit and attribute
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.UIDLogin;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Holds no instance fields, only constants, so each call fetches its data again through
    /// ProductManager and reads CurrentMarketID and CurrentLanguage from the base controller at
    /// that moment.
    /// </summary>
    public class UCSizeChartController : BaseNormalController
    {
        /// <summary>
        /// 尺码对照标7大按钮值Begin
        /// </summary>
        private const int KEY_HIP_MIN_SPACING = 15;//  胯-最小空位
        private const int KEY_HIP_MAX_SPACING = 16;//  胯-最大空位
        private const int KEY_MANNEQUIN_WAIST = 17;//  人台-腰
        private const int KEY_MANNEQUIN_HIP = 18;//   人台-胯
        /// <summary>
        /// Joined with KEY_PREFIX this names the maximum-waist column. ContructBottomSizeChartTable
        /// converts that column from inches to centimetres before SelectBottomSize compares it with
        /// the customer's waist. The hip and chest bounds stay in inches and are multiplied by 2.54
        /// at comparison time.
        /// </summary>
        private const int KEY_MAX_ALLOW_WAIST = 19;//  最大容许腰围
        /// <summary>
        /// Hip bounds come as a pair. ConvertToHtml prints ITEM_20 together with the next column as
        /// one range, and gives ITEM_21 no cell of its own.
        /// </summary>
        private const int KEY_HIP_MIN = 20;//  最小胯围
        private const int KEY_HIP_MAX = 21;//   最大胯围
        /// <summary>
        /// Chest bounds form a similar pair. ConvertToHtml prints ITEM_23 with the next column as a
        /// range and skips ITEM_24.
        /// </summary>
        private const int KEY_CHEST_MIN = 23;//   最小胸围
        private const int KEY_CHEST_MAX = 24;//   最大胸围
        private const int KEY_PRODUCT_WAIST = 8;//   商品-腰围
        private const int KEY_PRODUCT_HIP = 12;//  商品-臀围
        /// <summary>
        /// String plus int concatenation builds the column names. For example, KEY_PREFIX +
        /// KEY_HIP_MAX gives "ES_FIT_SIZECHART_ITEM_21", which must equal a SizeChart Type value so
        /// that ContructSizeChatTable creates a column of that name.
        /// </summary>
        private const string KEY_PREFIX = "ES_FIT_SIZECHART_ITEM_";//尺码对照表key前缀
        /// <summary>
        /// 尺码对照标7大按钮值End
        /// </summary>

        /// <summary>
        /// 获取合身说明，这样修改的目的是为了以后添加新的内容项后，在这里不用修改代码，只修改英文资源文件与"控制配置"-"尺码对照中文标"
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public DataTable GetSizeChartDataSource(string styleID)
        {
            // Passes showAll false, so both the chart rows and the size rows are filtered by
            // market and by language.
            return GetSizeChartDataSource(styleID,false);
        }

        #region GetSizeChartDataSourceOld
        /// <summary>
        /// 获取合身说明，这样修改的目的是为了以后添加新的内容项后，在这里不用修改代码，只修改英文资源文件与"控制配置"-"尺码对照中文标"
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="showAll"></param>
        /// <returns></returns>
        public DataTable GetSizeChartDataSourceOld(string  styleID,bool showAll)
        {
            // Both stay null until one of the two fetch branches below fills them.
            ProductDS sizeChartDS = null;
            ProductDS.SizesInEshopDataTable dtSizesInEshop = null;

            // With showAll the chart is fetched by style and market only, without the language
            // filter. Otherwise the current language is added as a filter.
            if (showAll)
            {
                sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID,CurrentMarketID);
            }
            else
            {
                sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID, CurrentLanguage);
            }
            //设置尺码信息
            if (showAll)
            {
                // For sizes the filters are reversed: showAll drops the market and keeps the
                // language, while the normal path uses both.
                dtSizesInEshop = ProductManager.Instance.GetDTSizesInEshopByStyleID(styleID, CurrentLanguage);
            }
            else
            {
                dtSizesInEshop = ProductManager.Instance.GetDTSizesInEshopByStyleID(styleID, CurrentMarketID, CurrentLanguage);
            }

            LanguageResourceManager languageResourceMgr = LanguageResourceManager.Instance;
            // Returns null rather than an empty table when either source has no rows, so callers
            // must test for null.
            if (sizeChartDS.SizeChart == null || sizeChartDS.SizeChart.Count == 0)
            {
                return null;
            }
            if (dtSizesInEshop == null || dtSizesInEshop.Count == 0)
            {
                return null;
            }
            // Sorting the default view by Sequence and then calling ToTable(true, "Type") gives
            // the distinct Type values in Sequence order. The sort stays set on the table's
            // DefaultView after this call.
            DataView dv = ((DataTable)sizeChartDS.SizeChart).DefaultView;
            dv.Sort = "Sequence";	 
            DataTable dtClone = dv.ToTable(true, "Type");

            // This list and the one below sort the types into three groups: types in this list,
            // types in the second list, and any type in neither.
            List<string> lstbianchenserver = new List<string>();
            lstbianchenserver.Add("ES_SIZECHART_FRONTBODYLENGTH");
            lstbianchenserver.Add("ES_SIZECHART_FULLSHOULDER");
            lstbianchenserver.Add("ES_SIZECHART_CHEST");
            lstbianchenserver.Add("ES_SIZECHART_WAISTWIDTH");
            lstbianchenserver.Add("ES_SIZECHART_THIGH");
            lstbianchenserver.Add("ES_SIZECHART_FRONTRISE");
            lstbianchenserver.Add("ES_SIZECHART_WAIST");
            lstbianchenserver.Add("ES_SIZECHART_LENGTH(INSEAM)");
            lstbianchenserver.Add("ES_SIZECHART_SLEEVELENGTH");
            lstbianchenserver.Add("ES_SIZECHART_LINKWAI");

            List<string> lsthuiminyixiu = new List<string>();
            lsthuiminyixiu.Add("ES_SIZECHART_CIRCUMFERENCE");
            lsthuiminyixiu.Add("ES_SIZECHART_STATURE");
            lsthuiminyixiu.Add("ES_SIZECHART_WAISTLINE");


            //是否存在服装尺码
            bool hasBianchenserver = false;
            // Only the existence of a first-list type matters, so the scan stops at the first
            // match.
            foreach (DataRow dr in dtClone.Rows)
            {
                if (lstbianchenserver.Contains(dr["Type"].ToString()))
                {
                    hasBianchenserver = true;
                    break;
                }
            }

            //是否存在其他尺码类型
            bool hashuiminyixiu = false;
            // Any type found in neither list sets this flag. It is the group with the highest
            // precedence below.
            foreach (DataRow dr in dtClone.Rows)
            {
                if (!lstbianchenserver.Contains(dr["Type"].ToString()) && !lsthuiminyixiu.Contains(dr["Type"].ToString()))
                {
                    hashuiminyixiu = true;
                    break;
                }
            }


            // Clone copies only the single Type column and no rows. Rows are then imported by
            // precedence: types in neither list win, else first-list types, else second-list
            // types. For example, CHEST plus STATURE plus a custom key keeps only the custom key,
            // while CHEST plus STATURE keeps only CHEST.
            DataTable dtClone2 = dtClone.Clone();
            if (hashuiminyixiu)
            {
                foreach (DataRow dr in dtClone.Rows)
                {
                    string Type = dr["Type"].ToString();
                    if (!lstbianchenserver.Contains(Type) && !lsthuiminyixiu.Contains(Type))
                    {
                        dtClone2.ImportRow(dr);
                    }
                }
            }
            else
            {
                if (hasBianchenserver)
                {
                    foreach (DataRow dr in dtClone.Rows)
                    {
                        string Type = dr["Type"].ToString();
                        if (lstbianchenserver.Contains(Type))
                        {
                            dtClone2.ImportRow(dr);
                        }
                    }
                }
                else
                {
                    foreach (DataRow dr in dtClone.Rows)
                    {
                        string Type = dr["Type"].ToString();
                        if (lsthuiminyixiu.Contains(Type))
                        {
                            dtClone2.ImportRow(dr);
                        }
                    }
                }
            }

            // From here dtClone holds only the chosen group, so the column count and the header
            // below follow it.
            dtClone = dtClone2;


            // One label column plus one column per kept type, named DataColumn0 onward.
            DataTable dst = ConstructDataSource(dtClone.Rows.Count + 1);
            DataRow dstRow = dst.NewRow();

            // The title goes into DataColumn1. The non-short-circuit | on two bools gives the same
            // result as ||. SIZECHART_TITLE2 is used only when neither of the other groups exists.
            if (hashuiminyixiu | hasBianchenserver)
                dstRow["DataColumn1"] = GetLangResource("SIZECHART_TITLE");
            else
                dstRow["DataColumn1"] = GetLangResource("SIZECHART_TITLE2");
            dst.Rows.Add(dstRow);

            // Header row: DataColumn0 holds the localized caption, and each following column holds
            // one type's label in the same order as dtClone.
            dstRow = dst.NewRow();
            dstRow["DataColumn0"] = languageResourceMgr.GetString(CurrentLanguage, "ES_SIZECHART_YARDVALUE");
            for (int i = 0; i < dtClone.Rows.Count; i++)
            {
                string ES_SIZECHART = dtClone.Rows[i]["Type"].ToString();
                string s = string.Empty;
                // A type starting with "ES_" in any letter case is treated as a resource key and
                // translated for CurrentLanguage. Any other type is shown exactly as stored.
                if (ES_SIZECHART.StartsWith("ES_", StringComparison.CurrentCultureIgnoreCase))
                    s = languageResourceMgr.GetString(CurrentLanguage, ES_SIZECHART);
                else
                    s = ES_SIZECHART;
                // The index plus one is the column suffix, so i = 0 writes DataColumn1, leaving
                // DataColumn0 for the label.
                dstRow["DataColumn" + Convert.ToInt16(i + 1)] = s;
            }
            dst.Rows.Add(dstRow);

            // One row per size, in the order the size table returns them, with the size Name in
            // the label column.
            foreach (ProductDS.SizesInEshopRow sizesInEshopRow in dtSizesInEshop)
            {
                dstRow = dst.NewRow();
                dstRow["DataColumn0"] = sizesInEshopRow.Name;

                for (int i = 0; i < dtClone.Rows.Count; i++)
                {
                    // Looks up the chart row by style, size and type through the typed table's
                    // key. When there is no row, the cell is left empty.
                    ProductDS.SizeChartRow sizeChartRow = sizeChartDS.SizeChart.FindByStyleIDSizeType(styleID, sizesInEshopRow.SizeID, dtClone.Rows[i]["Type"].ToString());
                    if (sizeChartRow != null)
                    {
                        decimal t = 0;
                        // For "EN", BritishValue is shown to two decimals. Every other language
                        // shows MetricValue rounded to a whole number with banker's rounding, so
                        // 92.5 gives 92 and 91.6 gives 92.
                        if (CurrentLanguage == "EN")
                        {
                            t = sizeChartRow.BritishValue;
                            dstRow["DataColumn" + Convert.ToInt16(i + 1)] = Math.Round(t, 2);
                        }
                        else
                        {
                            t = sizeChartRow.MetricValue;
                            dstRow["DataColumn" + Convert.ToInt16(i + 1)] = Math.Round(t, 0);
                        }
                    }
                }

                dst.Rows.Add(dstRow);
            }




            // A closing remark row, whose key is chosen by the same group test as the title.
            dstRow = dst.NewRow();

            if (hashuiminyixiu | hasBianchenserver)
                dstRow["DataColumn0"] = GetLangResource("SIZECHART_REMARK");
            else
                dstRow["DataColumn0"] = GetLangResource("SIZECHART_REMARK2");
            dst.Rows.Add(dstRow);


            return dst;
        }
        #endregion

        /// <summary>
        /// 获取合身说明，这样修改的目的是为了以后添加新的内容项后，在这里不用修改代码，只修改英文资源文件与"控制配置"-"尺码对照中文标"
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="showAll"></param>
        /// <returns></returns>
        public DataTable GetSizeChartDataSource(string  styleID,bool showAll)
        {
            ProductDS sizeChartDS = null;
            ProductDS.SizesInEshopDataTable dtSizesInEshop = null;
            // The greedy pattern spans from the first "(" to the last ")" in a size name. It feeds
            // the model row built below.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\((.*)\)");

            // Same fetch rules as the older builder: showAll removes the language filter from the
            // chart and the market filter from the sizes.
            if (showAll)
            {
                sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID);
            }
            else
            {
                sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID, CurrentLanguage);
            }
            //设置尺码信息
            if (showAll)
            {
                dtSizesInEshop = ProductManager.Instance.GetDTSizesInEshopByStyleID(styleID, CurrentLanguage);
            }
            else
            {
                dtSizesInEshop = ProductManager.Instance.GetDTSizesInEshopByStyleID(styleID, CurrentMarketID, CurrentLanguage);
            }

            LanguageResourceManager languageResourceMgr = LanguageResourceManager.Instance;
            // Null is returned instead of an empty table when either source is empty.
            if (sizeChartDS.SizeChart == null || sizeChartDS.SizeChart.Count == 0)
            {
                return null;
            }
            if (dtSizesInEshop == null || dtSizesInEshop.Count == 0)
            {
                return null;
            }
            DataView dv = ((DataTable)sizeChartDS.SizeChart).DefaultView;
            dv.Sort = "Sequence";
            // Distinct Type values in Sequence order, as in the older builder.
            DataTable dtClone = dv.ToTable(true, "Type");

            List<string> lstbianchenserver = new List<string>();
            lstbianchenserver.Add("ES_SIZECHART_FRONTBODYLENGTH");
            lstbianchenserver.Add("ES_SIZECHART_FULLSHOULDER");
            lstbianchenserver.Add("ES_SIZECHART_CHEST");
            lstbianchenserver.Add("ES_SIZECHART_WAISTWIDTH");
            lstbianchenserver.Add("ES_SIZECHART_THIGH");
            lstbianchenserver.Add("ES_SIZECHART_FRONTRISE");
            lstbianchenserver.Add("ES_SIZECHART_WAIST");
            lstbianchenserver.Add("ES_SIZECHART_LENGTH(INSEAM)");
            lstbianchenserver.Add("ES_SIZECHART_SLEEVELENGTH");
            lstbianchenserver.Add("ES_SIZECHART_LINKWAI");

            List<string> lsthuiminyixiu = new List<string>();
            lsthuiminyixiu.Add("ES_SIZECHART_CIRCUMFERENCE");
            lsthuiminyixiu.Add("ES_SIZECHART_STATURE");
            lsthuiminyixiu.Add("ES_SIZECHART_WAISTLINE");


            //是否存在服装尺码
            bool hasBianchenserver = false;
            foreach (DataRow dr in dtClone.Rows)
            {
                if (lstbianchenserver.Contains(dr["Type"].ToString()))
                {
                    hasBianchenserver = true;
                    break;
                }
            }

            //是否存在其他尺码类型
            bool hashuiminyixiu = false;
            foreach (DataRow dr in dtClone.Rows)
            {
                if (!lstbianchenserver.Contains(dr["Type"].ToString()) && !lsthuiminyixiu.Contains(dr["Type"].ToString()))
                {
                    hashuiminyixiu = true;
                    break;
                }
            }


            // Same three-group precedence as the older builder: types in neither list, else
            // first-list types, else second-list types.
            DataTable dtClone2 = dtClone.Clone();
            if (hashuiminyixiu)
            {
                foreach (DataRow dr in dtClone.Rows)
                {
                    string Type = dr["Type"].ToString();
                    if (!lstbianchenserver.Contains(Type) && !lsthuiminyixiu.Contains(Type))
                    {
                        dtClone2.ImportRow(dr);
                    }
                }
            }
            else
            {
                if (hasBianchenserver)
                {
                    foreach (DataRow dr in dtClone.Rows)
                    {
                        string Type = dr["Type"].ToString();
                        if (lstbianchenserver.Contains(Type))
                        {
                            dtClone2.ImportRow(dr);
                        }
                    }
                }
                else
                {
                    foreach (DataRow dr in dtClone.Rows)
                    {
                        string Type = dr["Type"].ToString();
                        if (lsthuiminyixiu.Contains(Type))
                        {
                            dtClone2.ImportRow(dr);
                        }
                    }
                }
            }

            dtClone = dtClone2;

            // In this layout sizes, not types, become the columns. sizeIDs keeps the fetch order
            // and the dictionary maps each ID to its name. A repeated SizeID makes Dictionary.Add
            // throw ArgumentException.
            Dictionary<string, string> sizeNameByID = new Dictionary<string, string>();
            List<string> sizeIDs = new List<string>();
            foreach (DataRow dr in dtSizesInEshop.Rows)
            {
                sizeNameByID.Add(dr["SizeID"].ToString(), dr["name"].ToString());
                sizeIDs.Add(dr["SizeID"].ToString());
            }

            // One label column plus one column per size.
            DataTable dst = ConstructDataSource(sizeNameByID.Count + 1);
            DataRow dstRow = dst.NewRow();

            // The garment-measurement caption is used when types in neither list or first-list
            // types remain. The body-shape caption is used when only second-list types remain.
            if (hashuiminyixiu | hasBianchenserver)
                dstRow["DataColumn1"] = "商品手工测量尺寸(CM)";
            else
                dstRow["DataColumn1"] = "适合身型(单位:厘米)";
            dst.Rows.Add(dstRow);

            // Size row: the IDs "00" to "07" map to fixed size labels, and any other ID is shown
            // as is, so "08" stays "08".
            dstRow = dst.NewRow();
            dstRow["DataColumn0"] = "尺码";
            for (int i = 0; i < sizeIDs.Count; i++)
            {
                string s = sizeIDs[i].ToString();
                string sizename = s;
                switch (s)
                {
                    case "00":
                        sizename = "加小码";
                        break;
                    case "01":
                        sizename = "小码";
                        break;
                    case "02":
                        sizename = "中码";
                        break;
                    case "03":
                        sizename = "大码";
                        break;
                    case "04":
                        sizename = "加大码";
                        break;
                    case "05":
                        sizename = "加加大码";
                        break;
                    case "06":
                        sizename = "加加加大码";
                        break;
                    case "07":
                        sizename = "加加小码";
                        break;
                    default:
                        sizename = s;
                        break;
                }
                dstRow["DataColumn" + Convert.ToInt16(i + 1)] = sizename;
            }
            dst.Rows.Add(dstRow);

            // Model row. A name such as "M(170/92A)" matches "(170/92A)" and the parentheses are
            // stripped, giving "170/92A". Because the match is greedy, "A(1)(2)" gives "12". A
            // name without parentheses is shown whole.
            dstRow = dst.NewRow();
            dstRow["DataColumn0"] = "型号";
            for (int i = 0; i < sizeIDs.Count; i++)
            {
                System.Text.RegularExpressions.Match m = reg.Match(sizeNameByID[sizeIDs[i].ToString()]);
                string s = sizeNameByID[sizeIDs[i].ToString()];
                if (m.Success)
                {
                    s = m.Groups[0].Value;
                    s = s.Replace("(", "");
                    s = s.Replace(")", "");
                }
                dstRow["DataColumn" + Convert.ToInt16(i + 1)] = s;
            }
            dst.Rows.Add(dstRow);



            // One row per kept type, labelled through the language resource for every type. The
            // older builder shows non-"ES_" types raw instead.
            foreach (DataRow dr in dtClone.Rows)
            {

                // The YARDVALUE type never becomes a data row, even if it is among the kept types.
                if (dr["Type"].ToString() == "ES_SIZECHART_YARDVALUE")
                {
                    continue;
                }

                dstRow = dst.NewRow();
                dstRow["DataColumn0"] = languageResourceMgr.GetString(CurrentLanguage, dr["Type"].ToString());

                bool hasInfo = false;
                for (int i = 0; i < sizeIDs.Count; i++)
                {
                    // Each value in the filter expression passes through EscapeFilterValue, so a
                    // quote inside a style, size or type ends up as literal text. Only the first
                    // matching row is used.
                    DataRow[] drs = sizeChartDS.SizeChart.Select("StyleID='" + EscapeFilterValue(styleID) + "' and Size='" + EscapeFilterValue(sizeIDs[i].ToString()) + "' and Type='" + EscapeFilterValue(dr["Type"].ToString()) + "'");
                    if (drs != null && drs.Length > 0)
                    {
                        decimal t = 0;

                        // A zero metric value for any size ends the scan and drops the whole row,
                        // even if earlier sizes had values. Sizes with no matching row are skipped
                        // and their cells stay empty.
                        t = (decimal)drs[0]["Metricvalue"];
                        if (t == 0)
                        {
                            hasInfo = false;
                            break;
                        }
                        else
                        {
                            hasInfo = true;
                        }

                        // Convert.ToInt32 on a decimal rounds to the nearest integer with ties to
                        // even, so 91.5 gives 92 and 92.5 gives 92.
                        dstRow["DataColumn" + Convert.ToInt16(i + 1)] = Convert.ToInt32(t);
                    }
                }
                // The row is added only when at least one size matched and no zero value was met.
                if (hasInfo)
                {
                    dst.Rows.Add(dstRow);
                }
            }


            // A remark row closes the grid, chosen by the same group test as the title.
            dstRow = dst.NewRow();


            if (hashuiminyixiu | hasBianchenserver)
                dstRow["DataColumn0"] = GetLangResource("SIZECHART_REMARK");
            else
                dstRow["DataColumn0"] = GetLangResource("SIZECHART_REMARK2");
            dst.Rows.Add(dstRow);

            return dst;
        }

        /// <summary>
        /// Prepares a value for a DataTable.Select filter literal by doubling single quotes, so
        /// "O'K" becomes "O''K". Null is returned as null, and string concatenation then renders it
        /// as empty.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wizard获取产品数据的方式
        /// </summary>
        /// <returns></returns>
        public bool SizeWizad(string styleID)
        {
            // True only when the style has exactly one fit row for the current market and that
            // fit's master name contains "V2", with case-sensitive matching. No fit row, several
            // fit rows or an unknown FitID all give false.
            bool strSizeWAD = false;
            ProductDS.StyleFitDataTable dtSFIT = ProductManager.Instance.GetDTStyleFitByStyleID(styleID, CurrentMarketID);
            if (dtSFIT.Count == 1)
            {
                int SizeWAD = dtSFIT[0].FitID;
                // Loads the whole fit master table and finds the single row by its primary key.
                ProductDS.FitMasterDataTable dtFitName = ProductManager.Instance.GetDTFitMaster();
                ProductDS.FitMasterRow drFitName = dtFitName.FindByID(SizeWAD);
                if (drFitName != null)
                {
                    if (drFitName.Name.Contains("V2"))
                    {
                        strSizeWAD = true;
                    }
                }
            }
            return strSizeWAD;
        }

        /// <summary>
        /// 标识商品所属的性别
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public string Gender(string styleID)
        {
            // Returns a string code rather than a bool: "1" by default, and "0" only when there is
            // exactly one StyleAttribute row and its Gender upper-cased equals "WOMEN".
            string strSex = "1";
            ProductDS productds = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID);
            if (productds.StyleAttribute.Count == 1)
            {
                if (productds.StyleAttribute[0].Gender.ToUpper() == "WOMEN")
                {
                    strSex = "0";
                }
            }
            return strSex;
        }

        public string Place(string styleID)
        {
            // Empty unless the style has exactly one attribute row. In that case it holds that
            // row's Place as text.
            string strPlace = "";
            ProductDS productds = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID);
            if (productds.StyleAttribute.Count == 1)
            {
                strPlace = productds.StyleAttribute[0].Place.ToString();
            }
            return strPlace;
        }

        #region 选择Bottom尺码
        /// <summary>
        /// Passes zero waist and hip, so the table comes back with no row marked as selected.
        /// </summary>
        public DataTable SelectBottomSize(string styleID)
        {
            return SelectBottomSize(styleID, 0, 0);
        }

        /// <summary>
        /// Calls the four-argument overload with zero measurements and showAll true. The chart
        /// therefore comes from the market-only fetch with sizes merged in, and no row is marked.
        /// </summary>
        public DataTable SelectBottomSize(string styleID,bool  showAll)
        {
            return SelectBottomSize(styleID, 0, 0, true);
        }

        /// <summary>
        /// A chest of zero skips the recommendation, so the top table is returned unmarked.
        /// </summary>
        public DataTable SelectTopSize(string styleID)
        {
            return SelectTopSize(styleID, 0);
        }


        /// <summary>
        /// 选择Bottom尺码将Bottom尺码转换为html形式
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public string GetSelectBottomSizeHtmlTable(string styleID)
        {
            // Renders the default bottom table, with no highlighted row, as HTML.
            DataTable sizeChart = SelectBottomSize(styleID);
            return ConvertToHtml(sizeChart, "Bottom");
        }

        public string GetSelectBottomSizeHtmlTable(string styleID,bool  showAll)
        {
            // Renders the table built through the showAll overload as HTML.
            DataTable sizeChart = SelectBottomSize(styleID, true);
            return ConvertToHtml(sizeChart, "Bottom");
        }
        /// <summary>
        /// 选择Top尺码将Studio尺码转换为html形式
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public string GetSelectTopSizeHtmlTable(string styleID)
        {
            DataTable sizeChart = SelectTopSize(styleID);
            return ConvertToHtml(sizeChart, "Top");
        }

        /// <summary>
        /// Given measurements in centimetres, the HTML highlights the recommended bottom size, if
        /// any size fits.
        /// </summary>
        public string GetSelectBottomSizeHtmlTable(string styleID, decimal waist, decimal hip)
        {
            return ConvertToHtml(SelectBottomSize(styleID, waist, hip), "Bottom");
        }
        public string GetSelectTopSizeHtmlTable(string styleID, decimal chest)
        {
            return ConvertToHtml(SelectTopSize(styleID, chest), "Top");
        }

        /// <summary>
        /// Renders a table from SelectBottomSize or SelectTopSize as a caption row, a header row
        /// and one row per size. Measurement values are multiplied by 2.54. The waist column is the
        /// exception, because ContructBottomSizeChartTable already converted it.
        /// </summary>
        string ConvertToHtml(DataTable sizeChart, string bottomOrTop)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<TABLE style='border-right-width: 1px; border-top-width: 1px; border-bottom-width: 1px; border-left-width: 1px;'  border=0 rules=all cellSpacing=1 cellPadding=1>");
            sb.Append("<TR style='text-align:center'>");
            // The first caption cell spans two columns, over SizeID and SizeName. The second spans
            // Columns.Count - 1. The "Top" and "Bottom" branches append the same cell, and any
            // other value omits it.
            sb.Append("<TD colspan='2'>" + GetLangResource("UCSizeChartController_size") + "</TD>");
            if (bottomOrTop == "Top")
            {
                sb.Append("<TD colspan='" + (sizeChart.Columns.Count - 1).ToString() + "'>" + GetLangResource("UCSizeChartController_sizeChart") + "</TD>");
            }
            if (bottomOrTop == "Bottom")
            {
                sb.Append("<TD colspan='" + (sizeChart.Columns.Count - 1).ToString() + "'>" + GetLangResource("UCSizeChartController_sizeChart") + "</TD>");
            }
            sb.Append("</TR>");
            sb.Append("<TR style='text-align:center'>");
            for (int i = 0; i < sizeChart.Columns.Count; i++)
            {
                // Header cells are chosen by column name. Each range pair (hip ITEM_20 and 21,
                // chest ITEM_23 and 24) gets one header on its min column. The max partners and
                // Select get no cell, matching how the data rows below are written.
                switch (sizeChart.Columns[i].ColumnName)
                {
                    case "SizeID":
                        sb.AppendFormat("<TD style='background-color:#f1f1f1; width:40px;'>{0}</TD>", GetLangResource("UCSizeChartController_size"));
                        break;
                    case "SizeName":
                        sb.AppendFormat("<TD style='background-color:#f1f1f1; width:40px;'>{0}</TD>", GetLangResource("UCSizeChartController_SizeName"));
                        break;
                    case "ES_FIT_SIZECHART_ITEM_19":
                        sb.AppendFormat("<TD style='color:#f66f0d;weight:bold;width:70px;'>{0}</TD>", GetLangResource("UCSizeChartController_Waist"));
                        break;
                    case "ES_FIT_SIZECHART_ITEM_20":
                        sb.AppendFormat("<TD style='color:#f66f0d;weight:bold;width:90px;'>{0}</TD>", GetLangResource("UCSizeChartController_Hip"));
                        break;
                    case "ES_FIT_SIZECHART_ITEM_21":
                        break;
                    case "ES_FIT_SIZECHART_ITEM_23":
                        sb.AppendFormat("<TD style='color:#f66f0d;weight:bold;width:90px;'>{0}</TD>", GetLangResource("UCSizeChartController_Chest"));//胸围
                        break;
                    case "ES_FIT_SIZECHART_ITEM_24":
                        break;
                    case "Select":
                        break;
                    default:
                        // For other columns, the resource text for the column name is used, or the
                        // raw name when that text is null or empty.
                        string str = LanguageResourceManager.Instance.GetString(CurrentLanguage, sizeChart.Columns[i].ColumnName);
                        if (string.IsNullOrEmpty(str))
                        {
                            sb.AppendFormat("<TD style='background-color:#f1f1f1; width:40px;'>{0}</TD>", sizeChart.Columns[i].ColumnName);
                        }
                        else
                        {
                            sb.AppendFormat("<TD style='background-color:#f1f1f1; width:40px;'>{0}</TD>", str);
                        }
                        break;
                }
            }
            sb.Append("</TR>");
            for (int i = 0; i < sizeChart.Rows.Count; i++)
            {
                bool rowSelected = false;
                // The row is coloured orange when Select is "Y". A DBNull Select becomes ""
                // through ToString, so the row stays plain.
                if (sizeChart.Rows[i]["Select"] != null & sizeChart.Rows[i]["Select"].ToString() == "Y")
                {
                    sb.Append("<TR style='text-align:center;height:14px;background-color:#f66f0d;color:#ffffff;'>");
                    rowSelected = true;
                }
                else
                {
                    sb.Append("<TR style='text-align:center;height:14px;'>");
                    rowSelected = false;
                }
                for (int j = 0; j < sizeChart.Columns.Count; j++)
                {
                    switch (sizeChart.Columns[j].ColumnName)
                    {
                        case "SizeID":
                            if (rowSelected)
                            {
                                sb.AppendFormat("<TD style='background-color:#f66f0d;'>{0}</TD>", sizeChart.Rows[i][j].ToString());
                            }
                            else
                            {
                                sb.AppendFormat("<TD style='background-color:#f1f1f1;'>{0}</TD>", sizeChart.Rows[i][j].ToString());
                            }
                            break;
                        case "SizeName":
                            if (rowSelected)
                            {
                                sb.AppendFormat("<TD style='background-color:#f66f0d;'>{0}</TD>", sizeChart.Rows[i][j].ToString());
                            }
                            else
                            {
                                sb.AppendFormat("<TD style='background-color:#f1f1f1;'>{0}</TD>", sizeChart.Rows[i][j].ToString());
                            }
                            break;
                        case "ES_FIT_SIZECHART_ITEM_19":

                            // The maximum waist is shown as an upper bound with one decimal and no
                            // 2.54 factor, so 76.2 prints as "<=76.2".
                            sb.AppendFormat("<TD>{0}</TD>", "<=" + string.Format("{0:#.0}", Convert.ToDecimal(sizeChart.Rows[i][j])));
                            break;
                        case "ES_FIT_SIZECHART_ITEM_20":
                            // The hip range reads its min from this column and its max from column
                            // j+1, so the max type must have the next Sequence after the min type.
                            // Empty cells become 0. For example, 36 and 38 print as "91.4 - 96.5",
                            // and 0 prints as ".0" because "#" drops the leading zero.
                            string sx = sizeChart.Rows[i][j].ToString();
                            if (sx == "")
                            {
                                sx = "0";
                            }
                            string sx2 = sizeChart.Rows[i][j+1].ToString();
                            if (sx2 == "")
                            {
                                sx2 = "0";
                            }
                            sb.AppendFormat("<TD>{0}</TD>", string.Format("{0:#.0}", Convert.ToDecimal(sx) * 2.54m) +" - "+ string.Format("{0:#.0}", Convert.ToDecimal(sx2) * 2.54m));
                            break;
                        case "ES_FIT_SIZECHART_ITEM_21":
                            break;
                        case "ES_FIT_SIZECHART_ITEM_23":
                            // The chest range works the same way, but tests DBNull directly and
                            // treats it as 0 before converting inches to centimetres.
                            sb.AppendFormat("<TD>{0}</TD>", string.Format("{0:#.0}", Convert.ToDecimal(sizeChart.Rows[i][j] is DBNull ? 0m : sizeChart.Rows[i][j]) * 2.54m) + " - " + string.Format("{0:#.0}", Convert.ToDecimal(sizeChart.Rows[i][j + 1] is DBNull ? 0m : sizeChart.Rows[i][j + 1]) * 2.54m));
                            break;
                        case "ES_FIT_SIZECHART_ITEM_24":
                            break;
                        case "Select":
                            break;
                        default:
                            // Every other measurement is converted from inches to centimetres with
                            // one decimal. An empty cell prints as ".0", for example a size that
                            // has no chart row for that type.
                            if (sizeChart.Rows[i][j].ToString() == string.Empty)
                            {
                                sb.AppendFormat("<TD>{0}</TD>", string.Format("{0:#.0}", Convert.ToDecimal(0)));
                            }
                            else
                            {
                                sb.AppendFormat("<TD>{0}</TD>", string.Format("{0:#.0}", Convert.ToDecimal(sizeChart.Rows[i][j]) * 2.54m));
                            }
                            break;
                    }
                }
                sb.Append("</TR>");
            }
            sb.Append("</TABLE>");
            return sb.ToString();
        }

        /// <summary>
        /// 选择裤子尺码
        /// </summary>
        /// <param name="styleID">商品styleID</param>
        /// <param name="waist">用户输入的腰围（厘米）</param>
        /// <param name="hip">用户输入的臀围（厘米）</param>
        /// <returns></returns>
        public DataTable SelectBottomSize(string styleID, decimal waist, decimal hip)
        {
            // The hip allowance is half an inch, which becomes 1.27 cm after the 2.54 factor. It
            // widens the previous size's hip maximum when that size is reconsidered.
            decimal KEY_HIP_MAX_SPACING_VALUE = 0.5m;
            //获取商品的尺寸表
            ProductDS sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID, CurrentLanguage);
            // The returned table already holds the maximum waist in centimetres and keeps only
            // sizes that have a value in the first measurement column.
            DataTable dtLengthInchSizeChart = ContructBottomSizeChartTable(styleID, sizeChartDS);

            #region 判断推荐尺码

            // When both measurements are zero, no row is marked. With only the hip given, a zero
            // waist still passes every waist test, since it is at or below any non-negative
            // maximum.
            if ((waist != 0 || hip != 0))
            {
                //提示合身的尺码
                DataRow[] drWaistHipMatch = dtLengthInchSizeChart.Select("", "SizeID");
                if (drWaistHipMatch != null && drWaistHipMatch.Length > 0)
                {
                    for (int i = 0; i < drWaistHipMatch.Length; i++)
                    {
                        DataRow currentRow = drWaistHipMatch[i];
                        // Hip bounds are converted from inches to centimetres here. The waist
                        // maximum was converted earlier in ContructBottomSizeChartTable.
                        decimal hipMax = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_HIP_MAX]) * 2.54m;//得到最大臀围
                        decimal hipMin = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_HIP_MIN]) * 2.54m;//得到最小臀围

                        decimal waistMax = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_MAX_ALLOW_WAIST]);//得到最大腰围

                        // A size is a candidate when the waist is within its maximum and the hip
                        // is either in [min, max) or below min. When min does not exceed max, that
                        // means any hip under the maximum qualifies. The first candidate ends the
                        // loop, and when no size qualifies nothing is marked.
                        if (waist <= waistMax && (hip < hipMax && hip >= hipMin || hip < hipMin))
                        {
                            // 5.08 cm is two inches. With more headroom than that and a previous
                            // size available, the previous size wins if the hip fits its range
                            // widened by 1.27 cm and the waist fits its maximum. Example: waist 70
                            // against a maximum of 76.2 gives 75.08 < 76.2. With a previous size
                            // of hip 91.44 to 96.52 and waist maximum 71.12, a hip of 97 is at or
                            // below 97.79, so the previous size is marked.
                            if (waist + 5.08m < waistMax)
                            {
                                //为了推荐尺码比较合理，腰围比最大腰围小两英寸以上时比较上一个尺码
                                if (i != 0)
                                {
                                    //判断如果用户的腰围小于查到的第一条记录就不判断上一条记录了
                                    DataRow lastRow = drWaistHipMatch[i - 1];
                                    decimal lastHipMax = Convert.ToDecimal(lastRow[KEY_PREFIX + KEY_HIP_MAX]) * 2.54m;//得到上一个尺码的最大臀围
                                    decimal lastHipMin = Convert.ToDecimal(lastRow[KEY_PREFIX + KEY_HIP_MIN]) * 2.54m;//得到上一个尺码的最小臀围

                                    decimal lastWaistMax = Convert.ToDecimal(lastRow[KEY_PREFIX + KEY_MAX_ALLOW_WAIST]);
                                    if (hip <= lastHipMax + KEY_HIP_MAX_SPACING_VALUE * 2.54m && hip >= lastHipMin && waist <= lastWaistMax)
                                    {
                                        lastRow["Select"] = "Y";
                                        break;
                                    }
                                    else
                                    {
                                        currentRow["Select"] = "Y";
                                        break;
                                    }
                                }
                                else
                                {
                                    currentRow["Select"] = "Y";
                                    break;
                                }
                            }
                            else
                            {
                                // When the waist is within two inches of the maximum, the current
                                // size is marked directly.
                                currentRow["Select"] = "Y";
                                break;
                            }

                        }
                    }
                }
            }

            #endregion
            return dtLengthInchSizeChart;
        }
        /// <summary>
        /// 选择裤子尺码
        /// </summary>
        /// <param name="styleID">商品styleID</param>
        /// <param name="waist">用户输入的腰围（厘米）</param>
        /// <param name="hip">用户输入的臀围（厘米）</param>
        /// <returns></returns>
        public DataTable SelectBottomSize(string styleID, decimal waist, decimal hip, bool showAll)
        {
            // Same recommendation rule as the three-argument overload. Only the way the dataset is
            // fetched differs.
            decimal KEY_HIP_MAX_SPACING_VALUE = 0.5m;
            //获取商品的尺寸表
            ProductDS sizeChartDS = null;
            // For showAll the chart is fetched by market only, and the language-filtered sizes are
            // merged into its SizesInEshop table, so ContructSizeChatTable has size rows to build
            // from.
            if (showAll)
            {
                sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID);
                sizeChartDS.SizesInEshop.Merge(ProductManager.Instance.GetDTSizesInEshopByStyleID(styleID, CurrentLanguage));
            }
            else
            {
                sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID, CurrentLanguage);

            }
            DataTable dtLengthInchSizeChart = ContructBottomSizeChartTable(styleID, sizeChartDS);

            #region 判断推荐尺码

            if ((waist != 0 || hip != 0))
            {
                //提示合身的尺码
                DataRow[] drWaistHipMatch = dtLengthInchSizeChart.Select("", "SizeID");
                if (drWaistHipMatch != null && drWaistHipMatch.Length > 0)
                {
                    for (int i = 0; i < drWaistHipMatch.Length; i++)
                    {
                        DataRow currentRow = drWaistHipMatch[i];
                        decimal hipMax = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_HIP_MAX]) * 2.54m;//得到最大臀围
                        decimal hipMin = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_HIP_MIN]) * 2.54m;//得到最小臀围

                        decimal waistMax = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_MAX_ALLOW_WAIST]);//得到最大腰围

                        // Same candidate test as in the three-argument overload: waist within the
                        // converted maximum and hip under the hip maximum.
                        if (waist <= waistMax && (hip < hipMax && hip >= hipMin || hip < hipMin))
                        {
                            if (waist + 5.08m < waistMax)
                            {
                                //为了推荐尺码比较合理，腰围比最大腰围小两英寸以上时比较上一个尺码
                                if (i != 0)
                                {
                                    //判断如果用户的腰围小于查到的第一条记录就不判断上一条记录了
                                    DataRow lastRow = drWaistHipMatch[i - 1];
                                    decimal lastHipMax = Convert.ToDecimal(lastRow[KEY_PREFIX + KEY_HIP_MAX]) * 2.54m;//得到上一个尺码的最大臀围
                                    decimal lastHipMin = Convert.ToDecimal(lastRow[KEY_PREFIX + KEY_HIP_MIN]) * 2.54m;//得到上一个尺码的最小臀围

                                    decimal lastWaistMax = Convert.ToDecimal(lastRow[KEY_PREFIX + KEY_MAX_ALLOW_WAIST]);
                                    if (hip <= lastHipMax + KEY_HIP_MAX_SPACING_VALUE * 2.54m && hip >= lastHipMin && waist <= lastWaistMax)
                                    {
                                        lastRow["Select"] = "Y";
                                        break;
                                    }
                                    else
                                    {
                                        currentRow["Select"] = "Y";
                                        break;
                                    }
                                }
                                else
                                {
                                    currentRow["Select"] = "Y";
                                    break;
                                }
                            }
                            else
                            {
                                currentRow["Select"] = "Y";
                                break;
                            }

                        }
                    }
                }
            }

            #endregion
            return dtLengthInchSizeChart;
        }
        #endregion

        /// <summary>
        /// Compares a chest in centimetres with inch bounds converted by 2.54 and marks the first
        /// size by SizeID where the chest is below the maximum. For example, 95 against 36 to 38
        /// inches (91.44 to 96.52) is marked. The top table gets no waist conversion and no row
        /// filtering.
        /// </summary>
        public DataTable SelectTopSize(string styleID, decimal chest)
        {
            ProductDS sizeChartDS = ProductManager.Instance.GetDSSizeChart(styleID, CurrentMarketID, CurrentLanguage);
            DataTable dtLengthInchSizeChart = ContructTopSizeChartTable(styleID, sizeChartDS);
            if (chest != 0)
            {
                DataRow[] drWaistHipMatch = dtLengthInchSizeChart.Select("", "SizeID");
                if (drWaistHipMatch != null && drWaistHipMatch.Length > 0)
                {
                    for (int i = 0; i < drWaistHipMatch.Length; i++)
                    {
                        DataRow currentRow = drWaistHipMatch[i];
                        decimal chestMax = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_CHEST_MAX]) * 2.54m;//得到最大胸围
                        decimal chestMin = Convert.ToDecimal(currentRow[KEY_PREFIX + KEY_CHEST_MIN]) * 2.54m;//得到最小胸围
                        if (chest < chestMax && chest >= chestMin || chest < chestMin)
                        {
                            currentRow["Select"] = "Y";
                            break;
                        }
                    }
                }
            }
            return dtLengthInchSizeChart;
        }

        private DataTable ContructBottomSizeChartTable(string styleID, ProductDS sizeChartDS)
        {
            DataTable dtSizeChart = ContructSizeChatTable(styleID, sizeChartDS);

            //最大容许腰围换算为厘米
            DataRow[] drSizeChart = dtSizeChart.Select("", "SizeID");
            for (int i = 0; i < drSizeChart.Length; i++)
            {
                DataRow currentRow = drSizeChart[i];
                string translateMaxValue = string.Empty;
                try
                {

                    translateMaxValue = currentRow[KEY_PREFIX + KEY_MAX_ALLOW_WAIST].ToString();
                    if (translateMaxValue == "")
                    {
                        translateMaxValue = "0";
                    }
                    currentRow[KEY_PREFIX + KEY_MAX_ALLOW_WAIST] = Math.Round(Convert.ToDecimal(translateMaxValue) * 2.54m, 1);
                }
                catch
                {
                    //该类型不是数字
                }
            }

            // A second build gives an empty table with the same columns. Clear removes its rows so
            // that only the filtered copies below are added.
            DataTable dtLengthInchSizeChart = ContructSizeChatTable(styleID, sizeChartDS);
            dtLengthInchSizeChart.Clear();
            foreach(DataRow dr in dtSizeChart.Rows)
            {
                DataRow drNew = dtLengthInchSizeChart.NewRow();

                // Keeps only sizes whose column 2 has a value; with no advice columns, that is the
                // first measurement type. Only columns 0 to 6 are copied: SizeID, SizeName and the
                // first five types in Sequence order. Later type columns and Select stay empty,
                // and the table must have at least seven columns.
                if(!string.IsNullOrEmpty(dr[2].ToString()))
                {
                    drNew[0] = dr[0];
                    drNew[1] = dr[1];
                    drNew[2] = dr[2];
                    drNew[3] = dr[3];
                    drNew[4] = dr[4];
                    drNew[5] = dr[5];
                    drNew[6] = dr[6];
                    dtLengthInchSizeChart.Rows.Add(drNew);
                }
            }

            return dtLengthInchSizeChart;
        }

        /// <summary>
        /// The top table is the raw build, with inch values, no unit conversion and every size
        /// kept.
        /// </summary>
        private DataTable ContructTopSizeChartTable(string styleID, ProductDS sizeChartDS)
        {
            DataTable dtLengthInchSizeChart = ContructSizeChatTable(styleID, sizeChartDS);
            return dtLengthInchSizeChart;
        }

        /// <summary>
        /// 构造尺寸表
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="sizeChartDS"></param>
        /// <returns></returns>
        private DataTable ContructSizeChatTable(string styleID, ProductDS sizeChartDS)
        {
            // A SortedList orders the sizes by SizeID using the default string comparer, so rows
            // follow ID order and not fetch order. A repeated SizeID makes Add throw.
            SortedList<string, string> sizeList = new SortedList<string, string>();
            foreach (ProductDS.SizesInEshopRow rowSize in sizeChartDS.SizesInEshop)
            {
                sizeList.Add(rowSize.SizeID, rowSize.Name);
            }

            // Keyed by Sequence, so the first occurrence of each Type is kept and the columns come
            // out in ascending Sequence. Two different types sharing one Sequence make Add throw.
            SortedList<int, string> typeList = new SortedList<int, string>();
            foreach (ProductDS.SizeChartRow chartRow in sizeChartDS.SizeChart)
            {
                if (!typeList.ContainsValue(chartRow.Type))
                {
                    typeList.Add(chartRow.Sequence, chartRow.Type);
                }
            }
            DataTable sizeChartTable = new DataTable();
            DataColumn colSize = new DataColumn("SizeID", typeof(string));
            DataColumn colName = new DataColumn("SizeName", typeof(string));
            sizeChartTable.Columns.Add(colSize);
            sizeChartTable.Columns.Add(colName);

            // GetFittingAdviceCols returns an empty list, so the measurement columns start at
            // index 2, which ContructBottomSizeChartTable relies on.
            List<DataColumn> fittingAdviceCols = GetFittingAdviceCols();//从尺码建议取得尺寸表中的建议列
            for (int i = 0; i < fittingAdviceCols.Count; i++)
            {
                sizeChartTable.Columns.Add(fittingAdviceCols[i]);
            }

            for (int i = 0; i < typeList.Count; i++)
            {
                // Each measurement column is a decimal named after its Type key, which is how the
                // KEY_PREFIX names find it.
                sizeChartTable.Columns.Add(new DataColumn(typeList.Values[i], typeof(decimal)));
            }
            DataColumn colSelect = new DataColumn("Select", typeof(string));
            sizeChartTable.Columns.Add(colSelect);

            for (int i = 0; i < sizeList.Count; i++)
            {
                DataRow rowSize = sizeChartTable.NewRow();
                rowSize["SizeID"] = sizeList.Keys[i];
                rowSize["SizeName"] = sizeList.Values[i];
                for (int j = 0; j < typeList.Count; j++)
                {
                    // Cells take BritishValue, which the callers treat as inches. A missing chart
                    // row leaves DBNull in the cell.
                    ProductDS.SizeChartRow sizeChartRow = sizeChartDS.SizeChart.FindByStyleIDSizeType(styleID, sizeList.Keys[i], typeList.Values[j]);
                    if (sizeChartRow != null)
                    {
                        rowSize[typeList.Values[j]] = sizeChartRow.BritishValue;
                    }
                }
                sizeChartTable.Rows.Add(rowSize);
            }
            return sizeChartTable;
        }

        /// <summary>
        /// 获取合身说明
        /// </summary>
        /// <returns></returns>
        private List<DataColumn> GetFittingAdviceCols()
        {
            // Returns an empty list, so no advice columns are placed between SizeName and the
            // measurement columns.
            List<DataColumn> retValue = new List<DataColumn>();
            return retValue;
        }

        /// <summary>
        /// Builds a table of columns named DataColumn0 to DataColumn(columnCount - 1), typed string
        /// by the DataColumn default. For example, a count of 4 gives DataColumn0 to DataColumn3,
        /// and a count of 0 gives no columns.
        /// </summary>
        private DataTable ConstructDataSource(int columnCount)
        {
            DataTable dst = new DataTable();
            DataColumn[] dtColumns = new DataColumn[columnCount];
            for (int i = 0; i < columnCount; i++)
                dtColumns[i] = new DataColumn("DataColumn" + i);
            dst.Columns.AddRange(dtColumns);
            return dst;
        }
    }
}
