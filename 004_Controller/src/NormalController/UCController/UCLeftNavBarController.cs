/*
 * Supplies data for a left navigation bar: category sets for the current market and language,
 * optionally narrowed by brand, and a short "hot category" list under a given root. GetHotCategory
 * finds leaf categories below the root and records each one's path of names. It then sorts them by
 * OrderBy and returns up to five, keyed by category ID.
 */
using System;
using System.Collections.Generic;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCLeftNavBarController : BaseNormalController
    {
        /// <summary>
        /// 获取分类
        /// </summary>
        /// <returns></returns>
        public ProductDS GetCategorys()
        {
            return ProductManager.Instance.GetDSCategory(CurrentMarketID, CurrentLanguage);
        }
        public ProductDS GetCategorys(string brandID)
        {
            return ProductManager.Instance.GetDSCategory(brandID, CurrentMarketID, CurrentLanguage);
        }

        /// <summary>
        /// GetHotCategory
        /// </summary>
        /// <param name="rootCategory">首页上的category</param>
        /// <returns></returns>
        public Dictionary<string, string> GetHotCategory(string rootCategory, string brandID)
        {
            ProductDS categoryDS;
            // An empty brand picks the overload without a brand filter.
            if (brandID == string.Empty)
            {
                categoryDS = GetCategorys();
            }
            else
            {
                categoryDS = GetCategorys(brandID);
            }

            ProductDS.CategoryDataTable dt = new ProductDS.CategoryDataTable();
            Dictionary<string, string> p = new Dictionary<string, string>();
            Dictionary<string, string> ret = new Dictionary<string, string>();

            foreach (ProductDS.CategoryRow categoryRow in categoryDS.Category)
            {
                // Only leaves, meaning categories with no child rows, whose Type is non-null and
                // equal to 0 are candidates.
                if (categoryRow.GetCategoryRows().Length == 0 && !categoryRow.IsTypeNull() && categoryRow.Type == 0)
                {
                    string key = categoryRow.CategoryID;
                    string pathValue = categoryRow.Name;
                    ProductDS.CategoryRow pRow = categoryRow;
                    // Walks up the parents, adding each ancestor's name in front of the path; the
                    // root match is trimmed and case-insensitive. For R > Shoes > Running the path
                    // becomes "Shoes>Running" and the walk stops because Shoes' parent is R.
                    // Leaves that never reach the root are dropped.
                    while (pRow.CategoryRowParent != null)
                    {
                        pRow = pRow.CategoryRowParent;
                        pathValue = pRow.Name + ">" + pathValue;
                        if (!pRow.IsParentCategoryIDNull() && pRow.ParentCategoryID.Trim().ToUpper() == rootCategory.Trim().ToUpper())
                        {
                            dt.ImportRow(categoryRow);
                            p.Add(key, pathValue);
                            break;
                        }
                    }
                }
            }
            // Only the first five sorted positions are examined. Ids starting with "GRP" are
            // skipped but still take up a position, so if two of the top five are GRP ids, three
            // entries are returned.
            dt.DefaultView.Sort = "OrderBy";
            for (int i = 0; i < dt.DefaultView.Count; i++)
            {
                if (i < 5)
                {
                    string reallyKey = ((ProductDS.CategoryRow)dt.DefaultView[i].Row).CategoryID;
                    string reallyValue = p[reallyKey];
                    if (!reallyKey.StartsWith("GRP"))
                        ret.Add(reallyKey, reallyValue);
                }
            }
            return ret;
        }

        /// <summary>
        /// Convenience overload that applies no brand filter.
        /// </summary>
        public Dictionary<string, string> GetHotCategory(string rootCategory)
        {
            return GetHotCategory(rootCategory, string.Empty);
        }
    }
}
