using System;
using System.Data;
using Tiger.EShop.Controller.NormalController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// This class provides the product maintenance report data
    /// </summary>
    public class FormProductMaintenanceReportController : BaseNormalController
    {

        /// <summary>
        /// Get Product Maintenance 
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public ProductDS.ColorsInEshopDataTable GetProductMaintenanceByCreateDate(DateTime fromDate ,DateTime toDate)
        {
            // Both dates are passed through as given, and the lookup is limited to the current
            // market and language.
            ProductDS.ColorsInEshopDataTable _colors = ProductManager.Instance.GetDTColorsInEshopByCreateDate(CurrentMarketID, CurrentLanguage, fromDate, toDate);
            return _colors;
        }

        /// <summary>
        /// Get productCategoryInEshop ByStyle
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public ProductDS.ProductCategoryInEshopDataTable GetProductCategoryInEshop(string styleID)
        {
            ProductDS.ProductCategoryInEshopDataTable dt = ProductManager.Instance.GetDTProductCategoryInEshop2();
            // Selects by StyleID from the whole ProductCategoryInEshop table. When nothing
            // matches, the array is empty.
            ProductDS.ProductCategoryInEshopRow[] rows = (ProductDS.ProductCategoryInEshopRow[])dt.Select(string.Format("StyleID='{0}'", styleID));
            // Matches are copied into a fresh table with ImportRow, because a DataRow can belong
            // to only one table. No matches give an empty table, never null.
            ProductDS.ProductCategoryInEshopDataTable returnTable = new ProductDS.ProductCategoryInEshopDataTable();
            foreach (ProductDS.ProductCategoryInEshopRow row in rows)
            {
                returnTable.ImportRow(row);
            }

            return returnTable;
        }


        /// <summary>
        /// get category
        /// </summary>
        /// <returns></returns>
        public ProductDS.CategoryDataTable GetCategory()
        {

            return ProductManager.Instance.GetDTCategory(CurrentMarketID, CurrentLanguage);
        }


        /// <summary>
        /// is or not the style is Active in eShop
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public bool IsActiveStyle(string styleID)
        {
            ProductDS.StyleInEshopDataTable dt = ProductManager.Instance.GetDTStyleInEshopActiveByStyleID(styleID);
            // A null or empty result both count as inactive. Any row at all means the style is
            // active.
            if (dt == null || dt.Count == 0) return false;
            return true;
        }


    }
}
