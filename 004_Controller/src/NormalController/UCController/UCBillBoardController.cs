/*
 * Reads billboard product data for the current market and looks up a style's category within a
 * given market.
 */
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCBillBoardController:BaseNormalController
    {

        public ProductDS GetBillBoard(string billBoardKey)
        {
            return ProductManager.Instance.GetDSBillBoard(this.CurrentMarketID, billBoardKey);
        }

        public string GetProductCate(string styleid,string marketid)
        {
            string result = string.Empty;
            ProductDS.ProductCategoryInEshopDataTable dt = ProductManager.Instance.GetDTProductCategoryInEshop(styleid, marketid);
            // Yields the first category when a style has several, and an empty string when it has
            // none.
            if (dt.Count>0)
            {
                result = dt[0].CategoryID;
            }
            return result;
        }
    }
}
