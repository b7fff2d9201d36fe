/*
 * Lists shipping providers and computes shipping costs for the current market from a lazily loaded
 * ExpressProvider dataset. Init must be called first to store the province and the
 * retail/wholesale type; GetProviderByProvince and the three cost methods throw until it has been
 * called. Costs come from three rules: a flat cost below an order-amount threshold, a linear
 * base-plus-rate formula, or a fallback of 15 percent of the amount. IsNoTransferCost separately
 * decides free shipping from a customer list, per-style price flags and back-order status.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Tiger.Common;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using NoTransferListDataTable = Tiger.EShop.Entity.ProductDS.NoTransferListDataTable;
using NoTransferListRow = Tiger.EShop.Entity.ProductDS.NoTransferListRow;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCExpressProviderController : BaseNormalController
    {
        #region field

        protected ExpressProvider _express;
        protected int _provinceID;
        protected string _type;

        /// <summary>
        /// Set to true only by Init and never reset, so every later call works with the last
        /// province and type passed in.
        /// </summary>
        protected bool _isInit = false;
        #endregion

        /// <summary>
        /// 初始化ExpressProvider， 要调用GetProviderByProvince，CalcRetailCostByAmount，CalcWholeSaleCostByAmount前必须调用
        /// </summary>
        /// <param name="provinceID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public void Init(int provinceID, string type)
        {
            // Init only stores its values, without validating them, and can be called again to
            // switch province or type.
            _provinceID = provinceID;
            _type = type;

            _isInit = true;
        }

        public ExpressProvider ExpressProvider
        {
            get
            {
                // The dataset is loaded on first access and cached for the life of the controller.
                // Later reads return the cached copy without reloading.
                if (_express == null)
                {
                    _express = ExpressProviderManager.Instance.GetDSExpressProviderByMarket(this.CurrentMarketID);
                }
                return _express;
            }
        }

        public ExpressProvider.ExpressProviderDataTable GetProviderByProvince(string shiptoCountry)
        {
            if (!_isInit)
            {
                throw new Exception("The controller is not initialized");
            }

            ExpressProvider.ExpressProviderDataTable dt = new ExpressProvider.ExpressProviderDataTable();
            // Cost rows must match the province, the type, the ship-to market and the customer
            // level. If none match, a second Select with empty MarketID and LevelID picks up the
            // general rows.
            ExpressProvider.ShippingCostRow[] rows = (ExpressProvider.ShippingCostRow[])ExpressProvider.ShippingCost.Select("[ProvinceID]=" + _provinceID.ToString() + " And [RetailOrWholeSale]='" + _type + "' And [MarketID]='" + shiptoCountry + "' And [LevelID]='" + CustomerLevelID.ToString() + "'");

            // 如果物流中没有该shipTo对应的物流信息，再读取全球通用数据
            if (rows.Length == 0) rows = (ExpressProvider.ShippingCostRow[])ExpressProvider.ShippingCost.Select("[ProvinceID]=" + _provinceID.ToString() + " And [RetailOrWholeSale]='" + _type + "' And [MarketID]='' And [LevelID]=''");

            if (rows != null)
            {
                foreach (ExpressProvider.ShippingCostRow row in rows)
                {
                    // A provider may have several matching cost rows, but it is added only once.
                    // Its master row's values are copied into the new table.
                    ExpressProvider.ExpressProviderRow exrow = dt.FindByProviderID(row.ProviderID);
                    if (exrow == null)
                    {
                        dt.Rows.Add(ExpressProvider._ExpressProvider.FindByProviderID(row.ProviderID).ItemArray);
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 计算零售成本
        /// </summary>
        /// <returns></returns>
        public decimal CalcRetailCostByAmount(int providerID, decimal amount)
        {
            if (!_isInit)
            {
                throw new Exception("The controller is not initialized");
            }

            //通过物流系数核算运费逻辑有问题
            if (this.CurrentMarketID.ToUpper() != "CN" && this.CurrentMarketID.ToUpper() != "AU" && this.CurrentMarketID.ToUpper() != "GB" && this.CurrentMarketID.ToUpper() != "HK" && this.CurrentMarketID.ToUpper() != "TW")
            {
                // Markets other than CN, AU, GB, HK and TW use the linear formula with "R" rows,
                // which throws when no row exists. Those five markets use the threshold rule
                // below.
                return CalcByAmount(_provinceID, providerID, amount, "R");
            }
            else
            {
                decimal cost;
                cost = 0;

                // If no retail row exists for this province and provider, the cost is 15 percent
                // of the amount; for example, 200 gives 30.
                ExpressProvider.ShippingCostRow row = ExpressProvider.ShippingCost.FindByProvinceIDProviderIDRetailOrWholeSale(_provinceID, providerID, "R");
                if (row == null)
                    return amount * 0.15m;

                // Orders below the threshold pay the flat cost, and orders at or above it ship
                // free. For example, with BelowAmount 100 and BelowAmountCost 10, an amount of 80
                // costs 10 and an amount of 100 costs 0.
                if (amount < row.BelowAmount)
                {
                    cost = row.BelowAmountCost;
                }
                else
                {
                    cost = 0;
                }

                return cost;
            }
        }

        /// <summary>
        /// 计算批发成本
        /// </summary>
        /// <returns></returns>
        public decimal CalcWholeSaleCostByAmount(int providerID, decimal amount)
        {
            if (!_isInit)
            {
                throw new Exception("The controller is not initialized");
            }

            // Wholesale always uses the linear formula on "W" rows, whatever the market, so a
            // missing row throws.
            return CalcByAmount(_provinceID, providerID, amount, "W");
        }


        /// <summary>
        /// 计算促销成本
        /// </summary>
        /// <returns></returns>
        public decimal CalcPromotionCostByAmount(int providerID, decimal amount)
        {
            if (!_isInit)
            {
                throw new Exception("The controller is not initialized");
            }

            decimal cost;
            cost = 0;
            // Promotion uses "P" rows with the same threshold rule and 15 percent fallback as
            // retail, regardless of market.
            ExpressProvider.ShippingCostRow row = ExpressProvider.ShippingCost.FindByProvinceIDProviderIDRetailOrWholeSale(_provinceID, providerID, "P");
            if(row==null)
                return amount * 0.15m;

            if (amount < row.BelowAmount)
            {
                cost = row.BelowAmountCost;
            }
            else
            {
                cost = 0;
            }

            return cost;
        }

        /// <summary>
        /// 根据物流公司和订单金额计算批发运费
        /// </summary>
        private decimal CalcByAmount(int provinceID, int providerID, decimal amount, string retailOrWholeSale)
        {
            decimal cost;
            cost = 0;
            ExpressProvider.ShippingCostRow row = ExpressProvider.ShippingCost.FindByProvinceIDProviderIDRetailOrWholeSale(provinceID, providerID, retailOrWholeSale);
            if (row == null)
                throw new Exception("this ProvinceID: " + providerID.ToString() + " not exists");

            // Linear cost. For example, base 5, rate 0.02 and amount 300 give 5 + 6 = 11.
            cost = row.BaseCostByAmount + row.AdditionCostByAmount * amount;
            return cost;
        }

        /// <summary>
        ///是不是免运费商品（比如长期特价单品和海外销售的批发产品，散货批发等）
        /// </summary>
        public bool IsNoTransferCost(List<string> styles, Guid customerid )
        {
            bool isNoTransfer = false;

            NoTransferListDataTable ntdata = ProductManager.Instance.GetNoTransferList();

            // When the list has entries, a customer who is not on it gets false straight away.
            // When the list is empty, every customer goes on to the per-style checks.
            if (ntdata.Count != 0)
            {
                NoTransferListRow[] ntrows = (NoTransferListRow[])ntdata.Select("UserID='" + customerid.ToString() + "'");
                if (ntrows == null || ntrows.Length==0)
                {
                    return isNoTransfer;
                }
            }
         
            foreach (string style in styles)
            {
                string stmpstyle = style;
                // The price lookup uses the style cut to SystemFunction.Left(style, 11). The
                // back-order check further down uses the uncut code.
                if (style.Length > 11)
                    stmpstyle = SystemFunction.Left(style, 11);
                Tiger.EShop.Entity.ProductDS.PriceDataTable dt = ProductManager.Instance.GetDTPriceByUserLevel(stmpstyle, this.CurrentMarketID, this.CustomerLevelID);
                if (dt.Count == 0) continue;

                // The first style whose first price row has NoTransferCost "Y" (in any case) makes
                // the result true and ends the loop. An empty styles list returns false.
                if(dt[0].NoTransferCost.ToUpper() =="Y")
                {
                    isNoTransfer = true;
                    break;
                }
                else if (style.Length == 15)
                {
                    if(ProductManager.Instance.IsBackOrderItem(style, this.CurrentMarketID))
                    {
                        isNoTransfer = true;
                        break;
                    }
                }
            }
            return isNoTransfer;
        }
    }
}
