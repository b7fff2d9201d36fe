/*
 * Builds filter-panel data for product listings: properties, their options and per-style-colour
 * values. GetPropertyByCategory turns a category into a list of style-plus-colour codes and hands
 * it to GetPropertyByItems. That method assembles a FormStylePropertyDS from product extension
 * data, localises names, marks selected options, counts per style how many selections it matches
 * and adds fit rows. GetPropertyOptionDT reuses it to list options in property priority order.
 * These three building methods first look in the cache under a key made from the class key and
 * their arguments, and store what they build there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Tiger.EShop.Controller;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController
{
    public class FormStyleProperty : BaseNormalController
    {
        /// <summary>
        /// Prefix of every cache key built in this class.
        /// </summary>
        protected string ClassKey
        {
            get { return "Product"; }
        }

        public SCSearchProductController SearchProductController
        {
            get
            {
                // The factory is called on every access, bound to the current market, language,
                // customer and promotion code.
                SCSearchProductController _SearchProductController = NormalControllerFactory<SCSearchProductController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                return _SearchProductController;
            }
        }
        /// <summary>
        /// 根据产品类别返回筛选项集合数据集
        /// </summary>
        /// <param name="cateID">产品类别</param>
        /// <returns>产品属性数据集</returns>
        public FormStylePropertyDS GetPropertyByCategory(string cateID)
        {
            // Delegates with an empty selection list, so the result matches a call with no filters
            // selected.
            return this.GetPropertyByCategory(cateID, new List<string>());
        }
        /// <summary>
        /// 根据产品类别返回筛选项集合数据集
        /// </summary>
        /// <param name="cateID">产品类别</param>
        /// <param name="selectedList">已选中过滤项属性列表集合</param>
        /// <returns>产品属性数据集</returns>
        public FormStylePropertyDS GetPropertyByCategory(string cateID, List<string> selectedList)
        {
            FormStylePropertyDS returnDs = null;
            // Category and selections are joined in the given order, so the same selections in
            // another order make a separate cache entry. Category C1 with selections 3:2 and 5:1
            // gives Product.GetPropertyByCategory__C1__3:2|5:1.
            string key = this.ClassKey + ".GetPropertyByCategory__" + cateID + "__" + string.Join("|", selectedList.ToArray());
            returnDs = (FormStylePropertyDS)Cache.LoadObjFromCache(key);
            if (returnDs == null)
            {
                Tiger.EShop.Entity.ProductDS ds = Tiger.EShop.BusinessLogic.ProductManager.Instance.
                    GetDSByProductCategory(cateID, string.Empty, this.CurrentMarketID, this.CurrentLanguage, this.CustomerLevelID);
                List<string> items = new List<string>();
                // Each item is StyleID followed by ColorID; repeats are skipped so each
                // style-colour pair is passed once, in table order.
                foreach (ProductDS.ColorsInEshopRow row in ds.ColorsInEshop)
                {
                    if (!items.Contains(row.StyleID + row.ColorID))
                    {
                        items.Add(row.StyleID + row.ColorID);
                    }
                }
                returnDs = this.GetPropertyByItems(items, selectedList);
                Cache.SaveObjToCache(key, returnDs, false);
            }
            return returnDs;
        }
        /// <summary>
        /// 根据具体的产品款色信息返回筛选项集合数据集
        /// </summary>
        /// <param name="items">产品款式及颜色列表集合</param>
        /// <param name="selectedList">已选中过滤项属性列表集合</param>
        /// <returns>产品属性数据集</returns>
        public FormStylePropertyDS GetPropertyByItems(List<string> items, List<string> selectedList)
        {
            string key = this.ClassKey + ".GetPropertyByItems__" + string.Join("|", items.ToArray()) + "__" + string.Join("|", selectedList.ToArray());
            FormStylePropertyDS returnDs = (FormStylePropertyDS)Cache.LoadObjFromCache(key, false);
            if (returnDs == null)
            {
                returnDs = new FormStylePropertyDS();

                // Extension data for all items is fetched in one call; every loop below reads from
                // it or from the result being built.
                ProductExtension ExtensionDs = ProductExtensionManager.Instance.GetDSStylePropertyByItems(items, this.CurrentMarketID);
                LanguageResourceManager lm = LanguageResourceManager.Instance;

                int PropertyID = 0;
                string PropertyNameLKey = string.Empty;
                string PropertyName = string.Empty;
                int OptionID = 0;
                string OptionNameLKey = string.Empty;
                string OptionName = string.Empty;
                string LinkTo = string.Empty;
                string styleID = string.Empty;
                string colorID = string.Empty;

                for (int i = 0; i < items.Count; i++)
                {
                    // Every item needs at least 13 characters: the first 11 are the style ID and
                    // the next 2 the colour ID. A shorter item makes Substring throw
                    // ArgumentOutOfRangeException.
                    styleID = items[i].Substring(0, 11);
                    colorID = items[i].Substring(11, 2);
                    // Repeated items are skipped here because StyleColor is looked up by its style
                    // and colour key.
                    if (returnDs.StyleColor.FindByStyleIDColorID(styleID, colorID) == null)
                    {
                        returnDs.StyleColor.AddStyleColorRow(styleID, colorID);
                    }
                }

                foreach (ProductExtension.PropertyRow row in ExtensionDs.Property)
                {
                    // Property 1 is skipped here and again in the option loop, so it never appears
                    // as a filter.
                    if (row.PropertyID == 1) continue;
                    // Only the first row per PropertyID is copied; its name is localised from the
                    // language key, and Selected starts false until the selection pass.
                    if (returnDs.Property.FindByPropertyID(row.PropertyID) == null)
                    {
                        PropertyNameLKey = row.NameLKey;
                        PropertyName = lm.GetString(this.CurrentLanguage, PropertyNameLKey);
                        FormStylePropertyDS.PropertyRow newRow = returnDs.Property.NewPropertyRow();
                        newRow.PropertyID = row.PropertyID;
                        newRow.NameLKey = PropertyNameLKey;
                        newRow.Type = row.Type;
                        newRow.LocalName = PropertyName;
                        newRow.Priority = row.Priority;
                        newRow.Selected = false;
                        returnDs.Property.AddPropertyRow(newRow);
                    }
                }

                foreach (ProductExtension.ExtensionPropertyRow row in ExtensionDs.ExtensionProperty)
                {
                    PropertyID = row.PropertyID;
                    OptionID = row.OptionID;
                    styleID = row.StyleID;

                    if (PropertyID == 1) continue;

                    // Each style, property and option combination is added once, with one row per
                    // colour of that style in StyleColor. A style with colours 01 and 02 gets two
                    // rows for option 3 of property 5, and a style absent from StyleColor gets
                    // none.
                    if (returnDs.StyleProperty.Select("StyleID='" + styleID + "' and PropertyID=" + PropertyID.ToString() + " and OptionID=" + OptionID.ToString()).Length == 0)
                    {
                        FormStylePropertyDS.StyleColorRow[] rows = (FormStylePropertyDS.StyleColorRow[])returnDs.StyleColor.Select("StyleID='" + styleID + "'");
                        foreach (FormStylePropertyDS.StyleColorRow srow in rows)
                        {
                            FormStylePropertyDS.StylePropertyRow newRow = returnDs.StyleProperty.NewStylePropertyRow();
                            newRow.StyleID = styleID;
                            newRow.ColorID = srow.ColorID;
                            newRow.PropertyID = PropertyID;
                            newRow.OptionID = OptionID;
                            newRow.Value = row.Value;
                            // Selected is a count here, not a flag; the selection pass raises it.
                            newRow.Selected = 0;
                            returnDs.StyleProperty.AddStylePropertyRow(newRow);
                        }
                    }

                    // Each option is copied once, and only when the extension data defines it; an
                    // undefined option still keeps its style rows.
                    if (returnDs.PropertyOption.FindByPropertyIDOptionID(PropertyID, OptionID) == null)
                    {
                        ProductExtension.PropertyOptionRow tmpRow = ExtensionDs.PropertyOption.FindByPropertyIDOptionID(PropertyID, OptionID);
                        if (tmpRow != null)
                        {
                            OptionNameLKey = tmpRow.NameLKey;
                            OptionName = lm.GetString(this.CurrentLanguage, OptionNameLKey);
                            FormStylePropertyDS.PropertyOptionRow newRow = returnDs.PropertyOption.NewPropertyOptionRow();
                            newRow.PropertyID = PropertyID;
                            newRow.OptionID = OptionID;
                            newRow.NameLKey = OptionNameLKey;
                            newRow.LocalName = OptionName;
                            newRow.LinkTo = tmpRow.LinkTo;
                            newRow.Visible = tmpRow.Visible;
                            newRow.Selected = false;
                            returnDs.PropertyOption.AddPropertyOptionRow(newRow);
                        }
                    }
                }

                // Selections are "PropertyID:OptionID" strings, and entries without a colon are
                // skipped. A part that is not a number, or is out of range for short or byte,
                // makes Parse throw.
                if (selectedList.Count > 0)
                {
                    string[] tmpArray = null;
                    List<string> tmpList = new List<string>();
                    for (int i = 0; i < selectedList.Count; i++)
                    {
                        tmpArray = selectedList[i].Split(':');
                        if (tmpArray.Length < 2) continue;
                        PropertyID = Int16.Parse(tmpArray[0]);
                        OptionID = byte.Parse(tmpArray[1]);

                        // The matching property and the exact option are flagged as selected.
                        foreach (FormStylePropertyDS.PropertyRow prow in returnDs.Property)
                        {
                            if (prow.PropertyID == PropertyID) prow.Selected = true;
                        }

                        foreach (FormStylePropertyDS.PropertyOptionRow porow in returnDs.PropertyOption)
                        {
                            if (porow.PropertyID == PropertyID && porow.OptionID == OptionID) porow.Selected = true;
                        }

                        // Every style carrying the selected option gets all of its StyleProperty
                        // rows, for every colour and property, raised by one. Afterwards Selected
                        // counts how many selections the style matches: with two selections, a
                        // style carrying both ends at 2 and one carrying a single match ends at 1.
                        FormStylePropertyDS.StylePropertyRow[] rows = (FormStylePropertyDS.StylePropertyRow[])returnDs.StyleProperty.Select("PropertyID=" + PropertyID.ToString() + " and OptionID=" + OptionID.ToString());
                        // The style list is rebuilt per selection, so a style is counted once per
                        // selection even when several of its colours carry the option.
                        tmpList.Clear();
                        foreach (FormStylePropertyDS.StylePropertyRow row in rows)
                        {
                            if (!tmpList.Contains(row.StyleID)) tmpList.Add(row.StyleID);
                        }

                        for (int spnum = 0; spnum < tmpList.Count; spnum++)
                        {
                            FormStylePropertyDS.StylePropertyRow[] yrows = (FormStylePropertyDS.StylePropertyRow[])returnDs.StyleProperty.Select("StyleID='" + tmpList[spnum] + "'");
                            foreach (FormStylePropertyDS.StylePropertyRow yrow in yrows)
                            {
                                yrow.Selected++;
                            }
                        }
                    }
                    returnDs.AcceptChanges();
                }

                // For each style-colour whose style has a fit, the property 7 rows are replaced by
                // one row with option 0, an empty value and count 0. fitRow keeps only the first
                // fit found, and it alone shapes the option added afterwards.
                ProductDS.FitMasterRow fitRow = null;
                foreach (FormStylePropertyDS.StyleColorRow scRow in returnDs.StyleColor)
                {
                    ProductDS.FitMasterRow styleFitRow = GetFit(scRow.StyleID);
                    if (styleFitRow == null) continue;
                    if (fitRow == null) fitRow = styleFitRow;
                    styleID = scRow.StyleID;
                    colorID = scRow.ColorID;

                    FormStylePropertyDS.StylePropertyRow[] tmpRows = (FormStylePropertyDS.StylePropertyRow[])returnDs.StyleProperty.Select("StyleID='" + styleID + "' AND ColorID='" + colorID + "' AND PropertyID=7");
                    foreach (FormStylePropertyDS.StylePropertyRow tmpRow in tmpRows)
                    {
                        returnDs.StyleProperty.RemoveStylePropertyRow(tmpRow);
                    }

                    FormStylePropertyDS.StylePropertyRow newsRow = returnDs.StyleProperty.NewStylePropertyRow();
                    newsRow.StyleID = styleID;
                    newsRow.ColorID = colorID;
                    newsRow.PropertyID = 7;
                    newsRow.OptionID = 0;
                    newsRow.Selected = 0;
                    newsRow.Value = string.Empty;
                    returnDs.StyleProperty.AddStylePropertyRow(newsRow);
                }

                // When any style has a fit, all property 7 options are replaced by a single option
                // 0 built from that first fit.
                if (fitRow != null)
                {
                    FormStylePropertyDS.PropertyOptionRow[] tmpPORows = (FormStylePropertyDS.PropertyOptionRow[])returnDs.PropertyOption.Select("PropertyID=7");
                    foreach (FormStylePropertyDS.PropertyOptionRow tmpPORow in tmpPORows)
                    {
                        returnDs.PropertyOption.RemovePropertyOptionRow(tmpPORow);
                    }

                    FormStylePropertyDS.PropertyOptionRow newRow = returnDs.PropertyOption.NewPropertyOptionRow();

                    // A fit master ID of 12 gives the article ID FIT_12 and the resource key
                    // FITMASTER_12.
                    string articleID = "FIT_" + fitRow.ID.ToString();

                    string context = Tiger.EShop.BusinessLogic.ConfiguationManager.Instance.GetHtmlContent(CurrentBrandID, CurrentMarketID, articleID);
                    // The option links to the article page only when the brand and market have
                    // content for that article; otherwise LinkTo stays empty.
                    if (context == string.Empty)
                        newRow.LinkTo = string.Empty;
                    else
                        newRow.LinkTo = "/article.aspx?articleid=" + articleID;

                    newRow.LocalName = this.GetLangResource("FITMASTER_" + fitRow.ID);
                    newRow.NameLKey = string.Empty;
                    newRow.OptionID = 0;
                    newRow.PropertyID = 7;
                    newRow.Visible = "Y";
                    newRow.Selected = false;

                    returnDs.PropertyOption.AddPropertyOptionRow(newRow);
                }
                // The cached dataset already holds this call's selection marks and fit rows, which
                // is why the selections are part of the key.
                Cache.SaveObjToCache(key, returnDs, false);
            }

            return returnDs;
        }
        /// <summary>
        /// 获取已选属性集合
        /// </summary>
        /// <param name="_style">产品款色集合</param>
        /// <returns>属性集合数据集</returns>
        public FormStylePropertyDS.PropertyOptionDataTable GetPropertyOptionDT(List<string> _style)
        {
            FormStylePropertyDS.PropertyOptionDataTable returnDs = null;
            // The key depends only on the items, because options are built with no selection.
            string key = this.ClassKey + ".GetPropertyOptionDT__" + string.Join("|", _style.ToArray());
            returnDs = (FormStylePropertyDS.PropertyOptionDataTable)Cache.LoadObjFromCache(key);
            if (returnDs == null)
            {
                returnDs = new FormStylePropertyDS.PropertyOptionDataTable();
                FormStylePropertyDS tmpDs = this.GetPropertyByItems(_style, new List<string>());
                // Properties are sorted by Priority and each one's options are appended through
                // the dataset relation, so options follow their property's priority.
                FormStylePropertyDS.PropertyRow[] tmpPRows = (FormStylePropertyDS.PropertyRow[])tmpDs.Property.Select(string.Empty, "Priority");
                foreach (FormStylePropertyDS.PropertyRow prow in tmpPRows)
                {
                    foreach (FormStylePropertyDS.PropertyOptionRow porow in prow.GetPropertyOptionRows())
                    {
                        // ImportRow copies each option, so the returned table is separate from the
                        // cached dataset it came from.
                        returnDs.ImportRow(porow);
                    }
                }
                Cache.SaveObjToCache(key, returnDs, false);
            }
            return returnDs;
        }

        /// <summary>
        /// Returns the fit master parent of the style's StyleFit row, or null when the style has
        /// none; fit data is fetched again for each style.
        /// </summary>
        private ProductDS.FitMasterRow GetFit(string styleID)
        {
            ProductDS ds = ProductManager.Instance.GetDSFit(CurrentMarketID, styleID);
            ProductDS.StyleFitRow styleRow = ds.StyleFit.FindByStyleID(styleID);
            if (styleRow != null)
            {
                return styleRow.FitMasterRow;
            }
            return null;
        }

    }
}
