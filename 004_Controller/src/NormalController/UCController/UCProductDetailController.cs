using System;
using System.Linq;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Product detail page controller. Init must be called before the customer, cart, comparing
    /// cart or fitting room controller is read, or the getter throws.
    /// </summary>
    public class UCProductDetailController : SCProductController
    {
        #region Init
        /// <summary>
        /// whether the controller is initialized
        /// </summary>
        protected bool _isInit = false;

        protected Guid _machineGUID;

        public void Init(Guid machineGUID)
        {
            _machineGUID = machineGUID;
            _isInit = true;
        }
        #endregion

        #region Properties
        public SCCustomerController CustomerController
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }

                SCCustomerController customerController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);

                return customerController;
            }
        }

        public SCShoppingCartController ShoppingCartController
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }

                SCShoppingCartController shoppingCartController = NormalControllerFactory<SCShoppingCartController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);

                shoppingCartController.Init(_machineGUID);

                return shoppingCartController;
            }
        }

        public SCComparingCartController ComparingCartController
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }

                SCComparingCartController comparingCartController = NormalControllerFactory<SCComparingCartController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);

                comparingCartController.Init(_machineGUID);

                return comparingCartController;
            }
        }

        public SCFittingRoomController FittingRoomController
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }

                SCFittingRoomController fittingRoomController = NormalControllerFactory<SCFittingRoomController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);

                fittingRoomController.Init(_machineGUID);

                return fittingRoomController;
            }
        }

        /// <summary>
        /// Unlike the controllers above, this one does not require Init.
        /// </summary>
        public FormStyleProperty ProductPropertyController
        {
            get
            {
                FormStyleProperty productPropertyController = NormalControllerFactory<FormStyleProperty>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                return productPropertyController;
            }
        }
        #endregion

        #region Business logic mehtods
        /// <summary>
        /// whether the given style is a style following special offer campaign
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public bool IsBargainStyle(string styleID)
        {
            // A style is a bargain style exactly when it has a row in the bargain style table.
            ProductDS.BargainStyleDataTable dt = ProductManager.Instance.GetDTBargainStyle();
            ProductDS.BargainStyleRow row = dt.FindByStyleID(styleID);
            if (row != null)
                return true;
            return false;
        }

        public decimal GetMemberPrice(string styleID, string colorID, string groupID, ref decimal memMax)
        {
            return GetMemberPrice(styleID, colorID, groupID, false, ref memMax);
        }

        /// <summary>
        /// Returns the lowest member price for one style and colour, and writes the highest to
        /// memMax. Discounts are percentages, so price * (100 - d) / 100 takes d percent off.
        /// </summary>
        public decimal GetMemberPrice(string styleID, string colorID, string groupID, bool isBackOrder, ref decimal memMax)
        {
            decimal cost = new decimal();
            ProductDS ds =
                ProductManager.Instance.GetDSByStyleInEshop(styleID, this.CurrentMarketID, this.CurrentLanguage, this.CustomerLevelID);
            ProductDS.StyleInEshopRow styleRow = ds.StyleInEshop.FindByStyleID(styleID);
            // An unknown style returns 0 and leaves memMax unchanged.
            if (styleRow == null)
                return decimal.Zero;

            int discount = this.CustomerController.Discount;
            int discount2 = this.CustomerController.BackOrderExtraDiscount;
            int discount3 = this.CustomerController.OutletDiscount;
            
            // The back-order extra discount applies only to back orders.
            if (!isBackOrder)
            {
                discount2 = 0;
            }

            // A customer with a non-blank WWS card number is priced as a WWS member.
            bool isWWSMember = this.CustomerController.WWSCardNO.Trim() == "" ? false : true;
            decimal priceMax, priceMin, price2Max, price2Min, price3Max, price3Min, price4Max, price4Min,priceBackOrderMax,priceBackOrderMin;
            // Matches price rows whose first 13 StyleID characters equal the style plus colour, so
            // each min and max covers every price of that colour in the current market. When no
            // row matches, Compute yields an empty value and the style's own price row is used.
            object obj = ds.Price.Compute("MAX(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
            {
                priceMax = decimal.Parse(obj.ToString());
                obj = ds.Price.Compute("MIN(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                priceMin = decimal.Parse(obj.ToString());

                obj = ds.Price.Compute("MAX(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                price2Max = decimal.Parse(obj.ToString());
                obj = ds.Price.Compute("MIN(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                price2Min = decimal.Parse(obj.ToString());

                obj = ds.Price.Compute("MAX(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                price3Max = decimal.Parse(obj.ToString());
                obj = ds.Price.Compute("MIN(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                price3Min = decimal.Parse(obj.ToString());

                obj = ds.Price.Compute("MAX(AlipayPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                price4Max = decimal.Parse(obj.ToString());
                obj = ds.Price.Compute("MIN(AlipayPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                price4Min = decimal.Parse(obj.ToString());

                obj = ds.Price.Compute("MAX(BackOrderPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                priceBackOrderMax = decimal.Parse(obj.ToString());
                obj = ds.Price.Compute("MIN(BackOrderPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + styleRow.StyleID + colorID + "'");
                priceBackOrderMin = decimal.Parse(obj.ToString());           
            }
            else
            {
                // In this branch every min equals its max.
                ProductDS.PriceRow priceRow = ds.Price.FindByStyleIDMarketID(styleRow.StyleID, CurrentMarketID);
                priceMax = priceMin=priceRow.OriPrice;
                price2Max = price2Min=priceRow.CurPrice;
                price4Max = price4Min = priceRow.AlipayPrice;
                price3Max = price3Min = priceRow.WWSPrice;
                priceBackOrderMax = priceBackOrderMin = priceRow.BackOrderPrice;
            }

            if (!isWWSMember)
            {
                // On a back order whose lowest original price is above the highest current price,
                // the back-order discount is taken from the current price: 200 with discount2 10
                // gives 180.
                if (isBackOrder && priceMin > price2Max)
                {
                    memMax = price2Max * (decimal)(100 - discount2) / 100;
                    cost = price2Min * (decimal)(100 - discount2) / 100;
                }
                else
                {
                    // Otherwise both discounts are taken from the original price: 300 with
                    // discount 20 and discount2 10 gives 240 - 30 = 210.
                    cost = priceMin * (decimal)(100 - discount) / 100 - priceMin * (decimal)discount2 / 100;
                    memMax = priceMax * (decimal)(100 - discount) / 100 - priceMax * (decimal)discount2 / 100;
                }
            }
            else
            {
                decimal cost1 = priceMin;

                // On a member's birthday, when the birthday discount is available, only the
                // customer discount applies and the back-order extra is dropped.
                if (this.CustomerController.IsMemberBirthdayToday() && this.CustomerController.BirthDayDiscountAvailable)
                {
                    memMax = priceMax * (decimal)(100 - discount) / 100 - priceMax * (decimal)0 / 100;
                    cost1 = priceMin * (decimal)(100 - discount) / 100 - priceMin * (decimal)0 / 100;
                }
                else if (isBackOrder && priceMin > price2Max)
                {
                    memMax = price2Max * (decimal)(100 - discount2) / 100;
                    cost1 = price2Min * (decimal)(100 - discount2) / 100;
                }
                else
                {
                    memMax = priceMax * (decimal)(100 - discount) / 100 - priceMax * (decimal)discount2 / 100;
                    cost1 = priceMin * (decimal)(100 - discount) / 100 - priceMin * (decimal)discount2 / 100;
                }

                // For WWS members, the WWS price caps both the high and the low result.
                memMax = (memMax < price3Max ? memMax : price3Max);
                cost =(cost1 < price3Min ? cost1 : price3Min);
            }
            // The outlet discount applied to the current price gives one more candidate: 200 with
            // discount3 30 gives 140.
            decimal memMax3 = price2Max * (decimal)(100 - discount3) / 100;
            decimal cost3 = price2Min * (decimal)(100 - discount3) / 100;

            // For every customer, the back-order price and the outlet candidate cap both memMax
            // and cost, whether or not this is a back order.
            if(priceBackOrderMax<memMax)
                memMax = priceBackOrderMax;
            if(memMax3<memMax)
                memMax = memMax3;

            if (priceBackOrderMin < cost)
                cost = priceBackOrderMin;
            if (cost3 < cost)
                cost = cost3;

            return cost;
        }

        /// <summary>
        /// The point cost comes from the first price row in the current market whose first 11
        /// StyleID characters match the style. With no such row, the cost is int.MaxValue and the
        /// check fails. For example, with 1000 points held and 300 in the cart, a cost of 100
        /// passes for qty 7 and fails for qty 8.
        /// </summary>
        public bool IsEnoughPoints(string styleID, string productGroup, int qty)
        {
            ProductDS ds = this.GetProductByStyle(styleID);
            ProductDS.StyleInEshopRow row = ds.StyleInEshop.FindByStyleID(styleID);
            if (row == null)
                return false;

            ProductDS.PriceRow[] colorPriceRow = (ProductDS.PriceRow[])ds.Price.Select("MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,11)='" + styleID + "'");
            int point = int.MaxValue;
            if (colorPriceRow.Length > 0)
                point = colorPriceRow[0].Point;
            // The point cost is cast to decimal before it is multiplied, so int.MaxValue * qty
            // cannot overflow int.
            if (this.CustomerController.WWSPoints - this.ShoppingCartController.WWSPointsSubTotal >= (decimal)point * qty)
                return true;
            return false;
        }

        /// <summary>
        /// Returns null when the manager gives no table. Otherwise returns this style's campus WWS
        /// promotion rows, which may be empty.
        /// </summary>
        public ProductDS.CampusWWSPromotionRow[] GetCampusWWSPromotion(string styleID)
        {
            ProductDS.CampusWWSPromotionDataTable dt = ProductManager.Instance.GetCampusWWSPromotion(CurrentBrandID, CurrentMarketID, CustomerGuid, this.PromotionCode);

            if (dt != null)
            {
                ProductDS.CampusWWSPromotionRow[] rows = (ProductDS.CampusWWSPromotionRow[])dt.Select("StyleID='" + styleID + "'");

                return rows;
            }
            else
                return null;
        }
        #endregion

        #region ECatalogue CA199
        /// <summary>
        /// Get onhand from DWArchive
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public int CheckECatalogueOnhand(string sku)
        {
            // Returns the onhand of the first row for this SKU, or 0 when there is none.
            int qty = 0;
            ProductDS.ProductOnhandRow row = null;

            ProductDS.ProductOnhandDataTable dtCACheck = ProductManager.Instance1.GetDTCA199ProductOnhand(sku);
            if (dtCACheck.Count > 0)
            {
                row = dtCACheck[0];
            }

            if (row != null)
            {
                qty = row.Onhand;
            }

            return qty;
        }
        #endregion
    }
}
