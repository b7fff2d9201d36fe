using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Builds the category tree for a set of items. Type 0 categories go into SubCategory, their
    /// parents into Category (with every sibling in CategoryChildren), and grandparents into
    /// MainCategory.
    /// </summary>
    public class UCProductSimilarPropertyController : BaseNormalController
    {
        #region Init
        private ProductDS _dssource = null;
        /// <summary>
        /// Loads category membership and category rows once per instance. They are shared through
        /// the cache under a market- and language-specific key, so later instances skip the
        /// managers.
        /// </summary>
        private ProductDS _ds
        {
            get
            {
                if (this._dssource == null)
                {
                    string sKey = this.ClassKey + ".UCProductSimilarPropertyController.Init__" + this.CurrentMarketID + "__" + this.CurrentLanguage;
                    this._dssource = (ProductDS)Cache.LoadObjFromCache(sKey);
                    if (this._dssource == null)
                    {
                        this._dssource = new ProductDS();
                        this._dssource.ProductCategoryInEshop.Merge(ProductManager.Instance.GetDTProductCategoryInEshop(this.CurrentMarketID));
                        this._dssource.Category.Merge(ProductManager.Instance.GetDTCategory(this.CurrentMarketID, this.CurrentLanguage));
                        Cache.SaveObjToCache(sKey, this._dssource);
                    }
                }
                return this._dssource;
            }
        }
        #endregion

        #region Properties

        #endregion

        #region Public, Protected Methods

        /// <summary>
        /// Nothing to set up, because the source data loads on first use of _ds.
        /// </summary>
        public void Init()
        {
        }

        protected string ClassKey
        {
            get
            {
                return "Product";
            }
        }
        #endregion

        #region Business logic methods
        public UCProductSimilarPropertyDS GetStyleSimilarProperty(List<string> items)
        {
            // The key joins every item in order with "|", so the same items in another order are
            // built and cached separately.
            string Key = this.ClassKey + ".UCProductSimilarPropertyController.GetStyleSimilarProperty__" + this.CurrentMarketID + "__" + this.CurrentLanguage + "__" + string.Join("|", items.ToArray());
            UCProductSimilarPropertyDS ds = (UCProductSimilarPropertyDS)Cache.LoadObjFromCache(Key);
            if (ds == null)
            {
                ds = new UCProductSimilarPropertyDS();
                LanguageResourceManager lm = LanguageResourceManager.Instance;
                string categoryID = string.Empty; string styleID = string.Empty; string colorID = string.Empty;
                // An empty item list gives an empty data set, which is cached like any other
                // result.
                for (int i = 0; i < items.Count; i++)
                {
                    // Each item must be 11 characters of style ID followed by 2 of colour ID.
                    // Shorter items throw ArgumentOutOfRangeException.
                    styleID = items[i].Substring(0, 11); colorID = items[i].Substring(11, 2);
                    ProductDS.ProductCategoryInEshopRow[] rows = (ProductDS.ProductCategoryInEshopRow[])this._ds.ProductCategoryInEshop.Select("StyleID='" + styleID + "'");
                    foreach (ProductDS.ProductCategoryInEshopRow row in rows)
                    {
                        // Only categories whose Type is set and equals 0 are used.
                        if (!row.CategoryRow.IsTypeNull())
                        {
                            if (row.CategoryRow.Type == 0)
                            {
                                categoryID = row.CategoryID;
                                // Adds one CategoryProduct row per category, style and colour,
                                // even when an item repeats.
                                if (ds.CategoryProduct.Select("CategoryID='" + categoryID + "' and StyleID='" + styleID + "' and ColorID='" + colorID + "'").Length == 0)
                                {
                                    UCProductSimilarPropertyDS.CategoryProductRow categoryRow = ds.CategoryProduct.NewCategoryProductRow();
                                    categoryRow.CategoryID = row.CategoryID;
                                    categoryRow.StyleID = styleID;
                                    categoryRow.ColorID = colorID;
                                    ds.CategoryProduct.AddCategoryProductRow(categoryRow);
                                }
                                ProductDS.CategoryRow categoryRow0 = this._ds.Category.FindByCategoryID(categoryID);
                                string parentCategory = string.Empty; string localName = string.Empty;
                                if (categoryRow0 != null)
                                {
                                    // Only the first item reaching a given leaf category adds it
                                    // and walks up the tree, so its parents are processed once per
                                    // leaf.
                                    if (ds.SubCategory.FindByCategoryID(categoryID) == null)
                                    {
                                        UCProductSimilarPropertyDS.SubCategoryRow subCategoryRow = ds.SubCategory.NewSubCategoryRow();
                                        parentCategory = categoryRow0.ParentCategoryID;
                                        // The local name falls back to the language key when the
                                        // resource lookup returns empty text.
                                        subCategoryRow.CategoryID = categoryID; subCategoryRow.ParentCategory = parentCategory; subCategoryRow.NameLKey = categoryRow0.NameLKey; localName = lm.GetString(CurrentLanguage, categoryRow0.NameLKey); if (!(localName.Length > 0)) localName = categoryRow0.NameLKey; subCategoryRow.LocalName = localName; subCategoryRow.Type = categoryRow0.Type; subCategoryRow.Order = categoryRow0.OrderBy;
                                        ds.SubCategory.AddSubCategoryRow(subCategoryRow);

                                        categoryRow0 = this._ds.Category.FindByCategoryID(parentCategory);
                                        if (categoryRow0 != null)
                                        {
                                            // A parent already in Category is not processed again,
                                            // so its children and grandparent are not added twice.
                                            if (ds.Category.FindByCategoryID(parentCategory) == null)
                                            {
                                                // Every child of the parent goes into
                                                // CategoryChildren, of any Type and whether or not
                                                // an item belongs to it.
                                                ProductDS.CategoryRow[] categoryRows = (ProductDS.CategoryRow[])this._ds.Category.Select("ParentCategoryID='" + parentCategory + "'");
                                                if (categoryRows.Length > 0)
                                                {
                                                    foreach (ProductDS.CategoryRow _row in categoryRows)
                                                    {
                                                        if (ds.CategoryChildren.FindByCategoryID(_row.CategoryID) == null)
                                                        {
                                                            UCProductSimilarPropertyDS.CategoryChildrenRow _cRow = ds.CategoryChildren.NewCategoryChildrenRow();
                                                            _cRow.CategoryID = _row.CategoryID;
                                                            _cRow.ParentCategory = _row.ParentCategoryID;
                                                            _cRow.NameLKey = _row.NameLKey;
                                                            localName = lm.GetString(CurrentLanguage, _row.NameLKey);
                                                            if (!(localName.Length > 0)) localName = _row.NameLKey;
                                                            _cRow.LocalName = localName;
                                                            _cRow.Type = _row.Type;
                                                            _cRow.Order = _row.OrderBy;
                                                            ds.CategoryChildren.AddCategoryChildrenRow(_cRow);
                                                        }
                                                    }
                                                }

                                                UCProductSimilarPropertyDS.CategoryRow cRow = ds.Category.NewCategoryRow();
                                                cRow.CategoryID = parentCategory;
                                                // parentCategory now moves up to the grandparent for
                                                // the MainCategory step.
                                                parentCategory = categoryRow0.ParentCategoryID;
                                                cRow.ParentCategory = parentCategory; cRow.NameLKey = categoryRow0.NameLKey; localName = lm.GetString(CurrentLanguage, categoryRow0.NameLKey); if (!(localName.Length > 0)) localName = categoryRow0.NameLKey; cRow.LocalName = localName; cRow.Type = categoryRow0.Type; cRow.Order = categoryRow0.OrderBy;
                                                ds.Category.AddCategoryRow(cRow);

                                                categoryRow0 = this._ds.Category.FindByCategoryID(parentCategory);
                                                if (categoryRow0 != null)
                                                {
                                                    if (ds.MainCategory.FindByCategoryID(parentCategory) == null)
                                                    {
                                                        UCProductSimilarPropertyDS.MainCategoryRow mcRow = ds.MainCategory.NewMainCategoryRow();
                                                        mcRow.CategoryID = parentCategory;
                                                        mcRow.ParentCategory = categoryRow0.ParentCategoryID;
                                                        mcRow.NameLKey = categoryRow0.NameLKey; localName = lm.GetString(CurrentLanguage, categoryRow0.NameLKey); if (!(localName.Length > 0)) localName = categoryRow0.NameLKey; mcRow.LocalName = localName;
                                                        mcRow.Type = categoryRow0.Type; mcRow.Order = categoryRow0.OrderBy;
                                                        ds.MainCategory.AddMainCategoryRow(mcRow);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                Cache.SaveObjToCache(Key, ds);
            }
            return ds;
        }
        #endregion        
    }
}
