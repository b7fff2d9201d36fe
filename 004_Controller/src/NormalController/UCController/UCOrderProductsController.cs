/*
 * Supplies order-related product data for order pages. This covers display names for a SKU,
 * inventory rows for a SKU in the current market, picking, batch and detail data, readable reason
 * text for an order adjustment, SKU swaps on an order, and refund details per product. Most
 * methods delegate to OrderManager, ProductManager or InventoryManager, while GetDTControllingInvy
 * and GetDTControlling query typed TableAdapters directly. Values placed in DataTable.Select
 * filters pass through EscapeFilterValue. One return transaction's cash-balance data is cached in
 * fields between GetReturnProductInfo calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using InventoryDSTableAdapters = Tiger.EShop.Entity.InventoryDSTableAdapters;
using System.Text;
using Tiger.Common;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCOrderProductsController 封装商品信息的方法
    /// </summary>
    public class UCOrderProductsController:SCOrderController
    {
        /// <summary>
        /// 获取某个sku在tigersystem的描述信息
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="productName"></param>
        /// <param name="colorName"></param>
        /// <param name="sizeName"></param>
        public void GetDescription(string productID, ref string productName, ref string colorName, ref string sizeName ,bool ignoreTigerInfo)
        {
            // SKU data is loaded for the current market, language and customer level.
            ProductDS productDS =
                ProductManager.Instance.GetDSBySkun(productID, CurrentMarketID, CurrentLanguage, CustomerLevelID , ignoreTigerInfo);
            // When no SKU row is found, the ref arguments keep whatever the caller passed in.
            if (productDS.ProductSkun.Count > 0)
            {
                // E-shop names are preferred; a missing colour or size row falls back to the raw
                // ColorID or SizeID.
                if (productDS.ProductSkun.ExistsInEshop)
                {
                    productName = productDS.ProductSkun[0].StyleInEshopRow.Name;
                    if (productDS.ProductSkun[0].ColorsInEshopRowParent != null)
                        colorName = productDS.ProductSkun[0].ColorsInEshopRowParent.Name;
                    else
                        colorName = productDS.ProductSkun[0].ColorID;

                    if (productDS.ProductSkun[0].SizesInEshopRowParent != null)
                        sizeName = productDS.ProductSkun[0].SizesInEshopRowParent.Name;
                    else
                        sizeName = productDS.ProductSkun[0].SizeID;
                }
                else if (productDS.ProductSkun[0].StyleDescripstionInTigerSystemRow != null)
                {
                    // Each name is read in its own try, so a missing piece falls back to its slice
                    // of productID without affecting the others.
                    try
                    {
                        productName = productDS.ProductSkun[0].StyleDescripstionInTigerSystemRow.LocalName;
                    }
                    catch
                    {
                        // The fallback slices are characters 0-10 for the style, 11-12 for the
                        // colour and 13-14 for the size. For "ABCDEFGHIJK0102" this gives
                        // "ABCDEFGHIJK", "01" and "02"; productID needs at least 15 characters.
                        productName = productID.Substring(0, 11);
                    }
                    try
                    {
                        colorName = productDS.ProductSkun[0].ColorsInTigerSystemRowParent.LocalName;
                    }
                    catch
                    {
                        colorName = productID.Substring(11, 2);
                    }
                    try
                    {
                        sizeName = productDS.ProductSkun[0].SizesInTigerSystemRowParent.Name;
                    }
                    catch
                    {
                        sizeName = productID.Substring(13, 2);
                    }
                }
                else
                {
                    // Uses the same fixed slices when no description data exists at all.
                    productName = productID.Substring(0, 11);
                    colorName = productID.Substring(11, 2);
                    sizeName = productID.Substring(13, 2);
                }

            }
        }


        /// <summary>
        /// 获取某个sku在tigersystem的描述信息
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="productName"></param>
        /// <param name="colorName"></param>
        /// <param name="sizeName"></param>
        public void GetDescription(string productID, ref string productName, ref string colorName, ref string sizeName)
        {
            // Passes false for ignoreTigerInfo.
            GetDescription(productID, ref productName, ref colorName, ref sizeName, false);
        }

        public string GetDescription(string productID)
        {
            string ret = string.Empty;
            string productName = string.Empty;
            string colorName = string.Empty;
            string sizeName = string.Empty;
            // Passes true for ignoreTigerInfo to the ProductManager query.
            GetDescription(productID, ref productName, ref colorName, ref sizeName,true);
            // With a blank size the text is "name color", for example "Shirt Red"; otherwise the
            // parts are joined with slashes, as in "Shirt/Red/M".
            if (sizeName.Trim() == "")
            {
                ret = productName + " " + colorName + sizeName;
            }
            else
            {
                ret = productName + "/" + colorName + "/" + sizeName;
            }
            return ret;
        }

        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted Select literal; O'Neil
            // becomes O''Neil, and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 库存相关

        /// <summary>
        /// 根据SKU和MarketID过滤库存数据集。
        /// </summary>
        /// <param name="sku">SKU代码</param>
        /// <returns></returns>
        public InventoryDS.TigerSystemInventoryDataTable GetDTTigerSystemInventory(string sku)
        {
            InventoryDS.TigerSystemInventoryDataTable TigerSystemInvy = InventoryManager.Instance.GetDTTigerSystemInventory();
            // Filters the full inventory table in memory on both the SKU and the current market.
            InventoryDS.TigerSystemInventoryRow[] rowArray = (InventoryDS.TigerSystemInventoryRow[])TigerSystemInvy.Select("SKU='" + EscapeFilterValue(sku) + "' and MarketID='" + EscapeFilterValue(CurrentMarketID) + "'");
            // ImportRow copies the matches into a new table, so the caller gets a separate table
            // holding only those rows.
            InventoryDS.TigerSystemInventoryDataTable dtable = new InventoryDS.TigerSystemInventoryDataTable();
            foreach (InventoryDS.TigerSystemInventoryRow row in rowArray)
            {
                dtable.ImportRow(row);
            }
            return dtable;
        }

        public InventoryDS.factCenterReferencedInventoryDataTable GetDTControllingInvy(string sku)
        {
            // Creates a new adapter on every call and queries it directly by SKU.
            InventoryDSTableAdapters.factCenterReferencedInventoryTableAdapter adp = new InventoryDSTableAdapters.factCenterReferencedInventoryTableAdapter();
            InventoryDS.factCenterReferencedInventoryDataTable dt = adp.GetControllingInvy(sku);
            return dt;
        }

        public InventoryDS.TigerSystemInventoryDataTable GetDTControlling(string sku)
        {
            // Like GetDTControllingInvy, this uses a fresh adapter, here returning
            // TigerSystemInventory rows.
            InventoryDSTableAdapters.TigerSystemInventoryTableAdapter adp = new InventoryDSTableAdapters.TigerSystemInventoryTableAdapter();
            InventoryDS.TigerSystemInventoryDataTable dt = adp.GetControlling(sku);
            return dt;
        }
        #endregion


        public OrderDS.OrderPickingDataTable GetDTOrderPicking(string orderID)
        {
            return OrderManager.Instance.GetDTOrderPicking(orderID);
        }

        public OrderDS.OrderBatchDataTable GetDtOrderBatch(string orderID)
        {
            return OrderManager.Instance.GetDTOrderBatch(orderID);
        }

        public OrderDS.es_office_order_conShow1DataTable GetDTConInfo(string orderID)
        {
            return OrderManager.Instance.GetDTConInfo(orderID);
        }
        public OrderDS.OrderDetailDataTable GetDTOrderDetailByOrderIDWithoutMergeOrder(string orderID)
        {
            // The detail query is also scoped to the current customer GUID.
            return OrderManager.Instance.GetDTOrderDetailByOrderIDWithoutMergeOrder(orderID, CustomerGuid);
        }

        /// <summary>
        /// 根据ReasonID获取oms提供的订单原因描述
        /// </summary>
        /// <param name="reasonID"></param>
        public string GetOrderReasonByID(long reasonID)
        {
            // Picks a reason text in order of preference: premium description, then promotion
            // description, then a language resource built from the row's flag columns, then a
            // resource for the last flag alone.
            OrderDS.OrderReasonDataTable dtOrderReason = OrderManager.Instance.GetDTOrderReasonByID(reasonID);
            string reallyReason = string.Empty;
            List<string> columnList = new List<string>();
            string reasonString = string.Empty;
            string orderReasonKey = "DiscountDescription_";

            if (dtOrderReason.Count > 0)
            {
                OrderDS.OrderReasonRow newRow = dtOrderReason[0];
                foreach (DataColumn column in dtOrderReason.Columns)
                {
                    // Looks at each one-character string column. "Y" adds the column name, and any
                    // other value except a single space adds name_value; column A holding "Y" and
                    // B holding "n" give "A" and "B_N".
                    if (column.DataType == typeof(string) && column.MaxLength == 1 && newRow[column].ToString().ToUpper() == "Y")
                        columnList.Add(column.ColumnName);
                    if (column.DataType == typeof(string) && column.MaxLength == 1 && newRow[column].ToString().ToUpper() != "Y" && newRow[column].ToString().ToUpper() != " ")
                        columnList.Add(column.ColumnName + "_" + newRow[column].ToString().ToUpper());
                }
                // The premium description is used when the Premium flag is set and a non-empty
                // premium GUID is present.
                if (reasonString.Trim() == string.Empty && columnList.Contains("Premium")
                    && !newRow.IsPremiumGuidNull() && newRow.PremiumGuid != Guid.Empty)
                {
                    ProductDS premiumDS = ProductManager.Instance.GetDSPremium();
                    ProductDS.PremiumHeaderRow premiumRow = premiumDS.PremiumHeader.FindByPremiumID(newRow.PremiumGuid);
                    if (null != premiumRow && !premiumRow.IsDescriptionNull())
                        reasonString = premiumRow.Description;
                }

                // Next comes the promotion description, looked up by the current brand, the
                // current market and the row's PromotionID.
                if (reasonString.Trim() == string.Empty && columnList.Contains("Promotion")
                    && !newRow.IsPromotionIDNull() && newRow.PromotionID.Trim() != string.Empty)
                {
                    PromotionDS.PromotionDataTable promotionDT = PromotionManager.Instance.GetDTPromotion();
                    PromotionDS.PromotionRow promotionRow = promotionDT.FindByBrandIDMarketIDPromotionID(
                        CurrentBrandID, CurrentMarketID, newRow.PromotionID);
                    if (null != promotionRow && !promotionRow.IsDescriptionNull())
                        reasonString = promotionRow.Description;
                    reasonString = reasonString.Trim();
                    // A trimmed text longer than 6 characters that ends in 6 characters
                    // SysUtil.IsNumeric accepts loses them, so "Gift 123456" becomes "Gift ".
                    if (reasonString.Length > 6)
                    {
                        string splitString = reasonString.Substring(reasonString.Length - 6);
                        if (SysUtil.IsNumeric(splitString))
                            reasonString = reasonString.Substring(0, reasonString.Length - 6);
                    }
                }


                if (reasonString.Trim() == string.Empty)
                {
                    // Joins all flags with "+", so the key becomes "DiscountDescription_A+B_N".
                    reallyReason = string.Join("+", columnList.ToArray());
                    reasonString = LanguageResourceManager.Instance.GetString(CurrentLanguage, orderReasonKey + reallyReason);
                }

                if (reasonString.Trim() == string.Empty && columnList.Count > 0)
                {
                    // As a last resort, only the last flag is used, giving
                    // "DiscountDescription_B_N".
                    reasonString = LanguageResourceManager.Instance.GetString(CurrentLanguage, orderReasonKey + columnList[columnList.Count - 1]);
                }
            }
            // Empty when no reason row exists or when no step above produced text.
            return reasonString;
        }
        public ProductDS.ProductReceiveTimeDataTable GetDTProductReceiveTime(string productID)
        {
            return ProductManager.Instance.GetDTProductReceiveTime(productID, "");
        }

        public int UpdateOrderDetail(string orderID, string oldSku, string newSku)
        {
            OrderDS.OrderHeaderDataTable headerDT = OrderManager.Instance.GetDTOrderHeader(orderID);
            // Uses the order's own customer from the first header row, not the signed-in one, to
            // find the customer level; the order must have a header.
            Guid customerGUID = headerDT[0].CustomerGUID;
            string customerLevelID = CustomerLogicManager.Instance.GetCustomerLevelID(customerGUID, CurrentMarketID);
            // Returns the manager's result unchanged.
            return OrderManager.Instance.UpdateOrderDetail(CurrentBrandID, CurrentMarketID, customerGUID, customerLevelID, orderID, oldSku, newSku);
        }

        /// <summary>
        /// Cached cash-balance data and the transaction ID it was loaded for, shared across
        /// GetReturnProductInfo calls.
        /// </summary>
        OrderDS cashBalanceDS;
        string cashBalanceTxntID;
        /// <summary>
        /// 获取商品退货的信息
        /// </summary>
        /// <param name="returnTxntID"></param>
        /// <param name="productID"></param>
        /// <param name="isReturnProduct"></param>
        /// <param name="returnMoney"></param>
        /// <param name="returnRemark"></param>
        public void GetReturnProductInfo(string returnTxntID, string productID, ref bool isReturnProduct,
            ref string returnMoney, ref string returnRemark)
        {
            // Reloads only when the transaction changes, so checking many products of one return
            // costs a single load.
            if (cashBalanceDS == null || cashBalanceTxntID != returnTxntID)
            {
                cashBalanceDS = OrderManager.Instance.GetDSCashBalanceByTxntID(returnTxntID);
                cashBalanceTxntID = returnTxntID;
            }
            OrderDS.CashBalanceDetailRow[] cashBalanceDetailRowArr =
                (OrderDS.CashBalanceDetailRow[])cashBalanceDS.CashBalanceDetail.Select("ProductID='" + EscapeFilterValue(productID) + "'");
            // Only the first row matching the product is considered.
            if (cashBalanceDetailRowArr.Length != 0)
            {
                // Type "ORD" marks the product as returned. Amount is formatted with {0:C} in the
                // current culture, and a null amount or remark becomes empty.
                if (cashBalanceDetailRowArr[0].Type == "ORD")
                {
                    isReturnProduct = true;
                    returnMoney = cashBalanceDetailRowArr[0].IsAmountNull() ? string.Empty :
                        string.Format("{0:C}", cashBalanceDetailRowArr[0].Amount);
                    returnRemark = cashBalanceDetailRowArr[0].IsRemarkNull() ? string.Empty :
                        cashBalanceDetailRowArr[0].Remark;
                }
                else
                {
                    // In both non-returned branches, returnMoney and returnRemark keep the
                    // caller's values.
                    isReturnProduct = false;
                }
            }
            else
            {
                isReturnProduct = false;
            }
        }
    }
}
