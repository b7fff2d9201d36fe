/*
 * Turns search input into something that can be queried: product keys from extension-property
 * options, categories or similar-style links, and autocomplete suggestions from stored keywords.
 * FormatSearchParam parses a free-text query with a fixed series of regular expressions. Each
 * expression pulls out a product ID or price terms and removes what it matched, and whatever text
 * is left becomes the keyword. Product keys are built as a style ID followed by a colour ID.
 * Values that go into DataTable.Select expressions are escaped first by EscapeFilterValue or
 * EscapeLikeValue.
 */
namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Tiger.EShop.Controller;
    using Tiger.EShop.Entity;
    using Tiger.EShop.BusinessLogic;

    /// <summary>
    /// 搜索相关服务
    /// </summary>
    public class SCSearchProductController : BaseNormalController
    {
        /// <summary>
        /// Matches an exact price at the very start of the input: an optional $ or ￥, 1 to 4
        /// digits, then 元; for example, "299元".
        /// </summary>
        const string PRICE1_REGEX = @"^(?:\$|￥)?(?<price>\d{1,4})元";
        /// <summary>
        /// Matches the same exact-price form, but only when it follows a whitespace character, so
        /// it catches a price that comes after other words.
        /// </summary>
        const string PRICE2_REGEX = @"\s(?:\$|￥)?(?<price>\d{1,4})元";
        /// <summary>
        /// Matches a lower bound written as 大于 or &gt;, followed by the price; for example,
        /// "&gt;200元" gives 200.
        /// </summary>
        const string FROMPRICE_REGEX = @"(?:大于|\>)(?:\$|￥)?(?<fromPrice>\d{1,4})元";
        /// <summary>
        /// Matches an upper bound written as 小于 or &lt;, followed by the price.
        /// </summary>
        const string TOPRICE_REGEX = @"(?:小于|\<)(?:\$|￥)?(?<toPrice>\d{1,4})元";
        /// <summary>
        /// Matches a range joined by 至 or 到; for example, "100元到300元" gives 100 and 300.
        /// </summary>
        const string PRICERANGE_REGEX = @"(?:\$|￥)?(?<fromPrice>\d{1,4})元(至|到)(?:\$|￥)?(?<toPrice>\d{1,4})元";
        /// <summary>
        /// Matches an even number of word characters followed by 6 to 13 digits; for example,
        /// "AB123456" or just "123456".
        /// </summary>
        const string PRODUCTID_REGEX = @"(?<productID>(?:\w{2})*\d{6,13})";

        #region search style
        /// <summary>
        /// 获得搜索结果的款色列表
        /// </summary>
        /// <param name="extensionPropertyOptions">属性选项对集合</param>
        /// <returns>指定属性选项的款色列表</returns>
        private List<string> SearchStyles(List<KeyValuePair<short, byte>> extensionPropertyOptions)
        {
            // This overload applies no category filter.
            return SearchStyles(extensionPropertyOptions, "");
        }


        /// <summary>
        /// 获得搜索结果的款色列表
        /// </summary>
        /// <param name="extensionPropertyOptions">属性选项对集合</param>
        /// <param name="filterCategory">过滤的款类别</param>
        /// <returns>指定属性选项的款色列表</returns>
        private List<string> SearchStyles(List<KeyValuePair<short, byte>> extensionPropertyOptions, string filterCategory)
        {
            List<string> styles = new List<String>();
            // With no options there is nothing to match, so an empty list comes back without
            // touching the data.
            if (extensionPropertyOptions.Count == 0) return styles;

            ProductDS.StyleInEshopDataTable styleInEshopTable = ProductManager.Instance.GetDTStyleInEshopByOnhand(CurrentMarketID, CurrentLanguage);
            List<string> matchCategoryStyles;
            if (!string.IsNullOrEmpty(filterCategory))
            {
                matchCategoryStyles = this.MatchCategoryStyles(filterCategory);
            }
            else
            {
                matchCategoryStyles = new List<string>();
            }
            foreach (ProductDS.StyleInEshopRow styleInEshop in styleInEshopTable)
            {
                // The extension properties are loaded for each style in turn, so the cost grows
                // with the number of styles in stock.
                ProductExtension.ExtensionPropertyDataTable dtExtProperty = ProductExtensionManager.Instance.GetExtensionProperty(styleInEshop.StyleID, CurrentMarketID);
                bool matchExtProperty = true;
                // The options are combined with AND: a style is kept only if every (property,
                // option) pair exists for it, and the first missing pair rejects it.
                foreach (KeyValuePair<short, byte> options in extensionPropertyOptions)
                {
                    short propertyID = options.Key;
                    byte optionID = options.Value;
                    ProductExtension.ExtensionPropertyRow row = dtExtProperty.FindByStyleIDPropertyIDOptionID(styleInEshop.StyleID, propertyID, optionID);
                    if (row == null)
                    {//不匹配
                        matchExtProperty = false;
                        break;
                    }
                }
                if (matchExtProperty)
                {
                    if (string.IsNullOrEmpty(filterCategory))
                    {
                        styles.Add(styleInEshop.StyleID);
                    }
                    else
                    {
                        // A category filter is applied by checking membership in the style list
                        // that MatchCategoryStyles built once before the loop.
                        if (matchCategoryStyles.Contains(styleInEshop.StyleID))
                        {
                            styles.Add(styleInEshop.StyleID);
                        }
                    }
                }
            }

            //匹配颜色
            List<string> colorStyles = new List<string>();
            foreach (string styleID in styles)
            {
                ProductDS.ColorsInEshopDataTable dtColor = ProductManager.Instance.GetDTColorsInEshopByStyleID(styleID, CurrentMarketID, CurrentLanguage);
                foreach (ProductDS.ColorsInEshopRow colorRow in dtColor)
                {
                    // Each kept style expands to one entry per colour; for example, style "S1"
                    // with colours "01" and "02" gives "S101" and "S102".
                    colorStyles.Add(styleID + colorRow.ColorID);
                }
            }
            return colorStyles;
        }

        /// <summary>
        /// 获得搜索结果的款色列表
        /// </summary>
        /// <param name="similarStyleID"></param>
        /// <returns></returns>
        public List<string> SearchStyles(string similarStyleID)
        {
            List<string> matchstyles = new List<String>();
            // This selects the similar-style rows whose Style1 is the given style, ordered by
            // Order descending, so the highest Order comes first.
            ProductDS.SimilarStyleRow[] rows = (ProductDS.SimilarStyleRow[])ProductManager.Instance.GetAllSimilarStyle(CurrentMarketID).Select("Style1='" + EscapeFilterValue(similarStyleID) + "'", "Order desc");
            if (rows != null && rows.Length > 0)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    // Each result is a style-colour key made by joining Style2 and Color2.
                    matchstyles.Add(rows[i].Style2 + rows[i].Color2);
                }
            }
            return matchstyles;
        }

        /// <summary>
        /// 根据款类别获得匹配的款色列表
        /// </summary>
        /// <param name="filterCategoryID"></param>
        /// <returns></returns>
        private List<string> MatchCategoryStyles(string filterCategoryID)
        {
            List<string> styles = new List<string>();
            ProductDS categoryDS = ProductManager.Instance.GetDSCategory(this.CurrentMarketID, this.CurrentLanguage);
            ProductDS.ProductCategoryInEshopDataTable dtProduct = ProductManager.Instance.GetDTProductCategoryInEshop(this.CurrentMarketID);
            foreach (ProductDS.ProductCategoryInEshopRow productRow in dtProduct)
            {
                bool match = false;
                // A product matches if its own category equals the filter, ignoring case and
                // surrounding spaces.
                if (productRow.CategoryID.Trim().ToUpper() == filterCategoryID.Trim().ToUpper())
                {
                    match = true;
                }
                else
                {
                    ProductDS.CategoryRow categoryRow = categoryDS.Category.FindByCategoryID(productRow.CategoryID.Trim());
                    // Otherwise the loop walks up the parent chain to the root, and a match at any
                    // ancestor counts; for example, a filter on a top category picks up styles in
                    // all of its subcategories.
                    while (categoryRow.CategoryRowParent != null)
                    {
                        categoryRow = categoryRow.CategoryRowParent;
                        if (categoryRow.CategoryID.Trim().ToUpper() == filterCategoryID.Trim().ToUpper())
                        {
                            match = true;
                        }
                    }
                }
                if (match)
                {
                    styles.Add(productRow.StyleID);
                }
            }
            return styles;
        }

        /// <summary>
        /// 获得匹配列表
        /// </summary>
        /// <param name="prefixText"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public string[] GetCompletionList(string prefixText, int count)
        {
            // With an empty context key, suggestions are matched on the prefix text alone.
            return this.GetCompletionList(prefixText, count, "");
        }

        /// <summary>
        /// 获得匹配列表
        /// </summary>
        /// <param name="prefixText">输入框文本</param>
        /// <param name="count">筛选的记录数</param>
        /// <param name="contextKey">前缀</param>
        /// <returns>匹配列表</returns>
        public string[] GetCompletionList(string prefixText, int count, string contextKey)
        {
            ProductDS.SearchResultDataTable dt = ProductManager.Instance.GetDTSearchResult();
            // This is a contains match on Keyword for the context key followed by the prefix; both
            // are escaped, so wildcard characters typed by the user are matched literally.
            ProductDS.SearchResultRow[] rows = (ProductDS.SearchResultRow[])dt.Select("Keyword like '%" + EscapeLikeValue(contextKey) + EscapeLikeValue(prefixText) + "%'");
            // A negative count makes the List constructor throw ArgumentOutOfRangeException.
            List<string> items = new List<string>(count);
            int counter = 0;
            foreach (ProductDS.SearchResultRow row in rows)
            {
                if (contextKey.Trim() == "")
                {
                    // Each suggestion is the keyword followed by its result count, wrapped in two
                    // language resources.
                    items.Add(row.Keyword.Trim() + GetLangResource("SCSearchProductController_items1") + row.ResultCount.ToString() + GetLangResource("SCSearchProductController_items2"));
                }
                else
                {
                    // When a context key is given, it is removed from the keyword text before
                    // display, so only the rest of the keyword is shown.
                    items.Add(row.Keyword.Trim().Replace(contextKey, "") + GetLangResource("SCSearchProductController_items1") + row.ResultCount.ToString() + GetLangResource("SCSearchProductController_items2"));
                }
                counter++;
                // The loop stops once count items have been added; matching rows beyond that are
                // dropped in table order.
                if (counter >= count)
                {
                    break;
                }
            }
            return items.ToArray();
        }

        #endregion

        /// <summary>
        /// 处理自由搜索框的字符串
        /// </summary>
        /// <param name="freeTextKeyWord"></param>
        /// <param name="formatedKeyWord"></param>
        /// <param name="formatedFromPrice"></param>
        /// <param name="formatedToPrice"></param>
        /// <param name="productIDKeyword"></param>
        public void FormatSearchParam(string freeTextKeyWord, ref string formatedKeyWord, ref decimal formatedFromPrice, ref decimal formatedToPrice, ref string productIDKeyword)
        {
            Regex regex;
            string keyWord = freeTextKeyWord;
            try
            {
                RegexOptions selectedRegexOptions;
                //Product id
                selectedRegexOptions = this.GetSelectedRegexOptions();
                // The product ID is taken out first, so its digits cannot later be read as a
                // price.
                regex = new Regex(PRODUCTID_REGEX, selectedRegexOptions);
                Match productMatch = regex.Match(keyWord);
                if (productMatch.Success)
                {
                    try
                    {
                        productIDKeyword = productMatch.Groups["productID"].ToString();
                        // Replace removes every match of a pattern, although only the first
                        // match's value is kept; the same holds for each price step below.
                        keyWord = regex.Replace(keyWord, "").Trim();
                    }
                    catch
                    {
                        productIDKeyword = "";
                    }
                }
                //从价格
                decimal fromPrice = 0M;
                selectedRegexOptions = this.GetSelectedRegexOptions();
                regex = new Regex(FROMPRICE_REGEX, selectedRegexOptions);
                Match fromPriceMatch = regex.Match(keyWord);
                if (fromPriceMatch.Success)
                {
                    try
                    {
                        fromPrice = Convert.ToDecimal(fromPriceMatch.Groups["fromPrice"].ToString());
                        // Example: "shirt >200元" gives fromPrice 200 and leaves the keyword
                        // "shirt".
                        keyWord = regex.Replace(keyWord, "").Trim();
                    }
                    catch
                    {
                        fromPrice = 0M;
                    }
                }
                //到价格
                decimal toPrice = 0M;
                selectedRegexOptions = this.GetSelectedRegexOptions();
                regex = new Regex(TOPRICE_REGEX, selectedRegexOptions);
                Match toPriceMatch = regex.Match(keyWord);
                if (toPriceMatch.Success)
                {
                    try
                    {
                        toPrice = Convert.ToDecimal(toPriceMatch.Groups["toPrice"].ToString());
                        keyWord = regex.Replace(keyWord, "").Trim();
                    }
                    catch
                    {
                        toPrice = 0M;
                    }
                }
                //价格范围
                if (fromPrice == 0 && toPrice == 0)
                {
                    selectedRegexOptions = this.GetSelectedRegexOptions();
                    regex = new Regex(PRICERANGE_REGEX, selectedRegexOptions);
                    Match priceRangeMatch = regex.Match(keyWord);
                    try
                    {
                        // Success is not checked here. If there is no range, the group value is an
                        // empty string, Convert.ToDecimal throws FormatException, and the catch
                        // resets both bounds to 0.
                        fromPrice = Convert.ToDecimal(priceRangeMatch.Groups["fromPrice"].ToString());
                        toPrice = Convert.ToDecimal(priceRangeMatch.Groups["toPrice"].ToString());
                        keyWord = regex.Replace(keyWord, "").Trim();
                    }
                    catch
                    {
                        toPrice = 0M;
                        fromPrice = 0M;
                    }
                }
                //精准价格
                selectedRegexOptions = this.GetSelectedRegexOptions();
                // An exact price is parsed after the bounds and, when non-zero, overrides them
                // below.
                Regex price1Regex = new Regex(PRICE1_REGEX, selectedRegexOptions);
                Match priceMatch1 = price1Regex.Match(keyWord);
                decimal price1 = 0M;
                if (priceMatch1.Success)
                {
                    try
                    {
                        price1 = Convert.ToDecimal(priceMatch1.Groups["price"].ToString());
                        keyWord = price1Regex.Replace(keyWord, "").Trim();
                    }
                    catch
                    {
                        price1 = 0M;
                    }
                }

                selectedRegexOptions = this.GetSelectedRegexOptions();
                Regex price2Regex = new Regex(PRICE2_REGEX, selectedRegexOptions);
                Match priceMatch2 = price2Regex.Match(keyWord);
                decimal price2 = 0M;
                if (priceMatch2.Success)
                {
                    try
                    {
                        price2 = Convert.ToDecimal(priceMatch2.Groups["price"].ToString());
                        keyWord = price2Regex.Replace(keyWord, "").Trim();
                    }
                    catch
                    {
                        price2 = 0M;
                    }
                }

                formatedKeyWord = keyWord;
                // The order of precedence is: leading exact price, then spaced exact price, then
                // both bounds, then lower bound only (upper set to 99999), then upper bound only
                // (lower set to 0).
                if (price1 != 0)
                {
                    formatedFromPrice = price1;
                    formatedToPrice = price1;
                }
                else if (price2 != 0)
                {
                    formatedFromPrice = price2;
                    formatedToPrice = price2;
                }
                else if (fromPrice != 0 && toPrice != 0)
                {
                    formatedFromPrice = fromPrice;
                    formatedToPrice = toPrice;
                }
                else if (fromPrice != 0 && toPrice == 0)
                {
                    formatedFromPrice = fromPrice;
                    formatedToPrice = 99999;
                }
                else if (fromPrice == 0 && toPrice != 0)
                {
                    formatedFromPrice = 0M;
                    formatedToPrice = toPrice;
                }
                else
                {//默认全价格
                    // When no price term is found, the range -1 to 99999 is used.
                    formatedFromPrice = -1M;
                    formatedToPrice = 99999;
                }
            }
            catch
            {
                // If anything unexpected throws, the keyword and product ID become empty and both
                // prices become -1.
                formatedKeyWord = "";
                formatedFromPrice = -1M;
                formatedToPrice = -1M;
                productIDKeyword = "";
            }
        }

        /// <summary>
        /// Every pattern is matched ignoring case and in single-line mode, so . would also match
        /// newlines.
        /// </summary>
        private RegexOptions GetSelectedRegexOptions()
        {
            RegexOptions selectedOption = RegexOptions.None;
            selectedOption |= RegexOptions.IgnoreCase;
            selectedOption |= RegexOptions.Singleline;
            return selectedOption;
        }

        /// <summary>
        /// 转义筛选表达式中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeFilterValue(string value)
        {
            // Every single quote is doubled for use inside a quoted Select literal; null is passed
            // through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 转义LIKE筛选表达式中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeLikeValue(string value)
        {
            // A null value is passed through as null rather than becoming an empty string.
            if (value == null) return null;
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '[':
                    case ']':
                    case '*':
                    case '%':
                        // In a DataTable LIKE expression, brackets make the enclosed character
                        // literal; for example, "50%" becomes "50[%]", which matches a literal
                        // percent sign instead of acting as a wildcard.
                        builder.Append('[').Append(c).Append(']');
                        break;
                    case '\'':
                        // A single quote is doubled, as in EscapeFilterValue, so it cannot end the
                        // quoted pattern.
                        builder.Append("''");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }
            return builder.ToString();
        }
    }
}
