using System;
using Tiger.EShop.Entity;
using ShoppingCartDSTableAdapters = Tiger.EShop.Entity.ShoppingCartDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 购物车: 浏览器 (MachineGUID) 在某市场的购物车, 价格、推广码优惠、合并同款商品
    /// </summary>
    public class ShoppingCartManager : BusinessLogicManager
    {
        private static ShoppingCartManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ShoppingCartManager";

        public static ShoppingCartManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new ShoppingCartManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + '.' + _classid;
            }
        }

        /// <summary>
        /// The trailing "__" after the market closes the prefix, so clearing market "C" does not
        /// also clear market "CN". Every cached variant of one cart starts with this text.
        /// </summary>
        private string CartKey(Guid machineGUID, string marketID)
        {
            return ClassKey + ".GetDSByBrowsingMachineGUID__" + machineGUID.ToString() + "__" + marketID + "__";
        }

        /// <summary>
        /// 清除某浏览器某市场购物车的缓存
        /// </summary>
        public void Refresh(Guid machineGUID, string marketID)
        {
            // Removes by prefix, which drops every cached variant of the cart, whatever WWS flag,
            // level or promotion code it was built with.
            RemoveObjAllFromCache(CartKey(machineGUID, marketID));
        }

        /// <summary>
        /// 得到浏览器的购物车: 商品按市场 (会员级别、WWS 会员) 的价格, 再用购物车里的推广码 (没有时用传入的推广码) 的促销价;
        /// 小计 = 单价 × 数量; 赠品 (P) 不计价, 积分商品 (T、C) 只计积分. 生日折扣按会员折扣在下单时算 (见 OrderManager)
        /// </summary>
        public ShoppingCartDS GetDSByBrowsingMachineGUID(Guid machineGUID, string marketID, bool isWWS, Guid customerGuid, string promotionCode, bool useBirthDayDiscount)
        {
            // A guest (empty customer) and a customer with no level both price at level "", so
            // they share one cached cart.
            string levelID = customerGuid == Guid.Empty ? string.Empty : CustomerLogicManager.Instance.GetCustomerLevelID(customerGuid, marketID) ?? string.Empty;
            // Each pricing input is part of the key. For a WWS guest with code "ABC", the key is
            // the cart prefix + "True____ABC".
            string k = CartKey(machineGUID, marketID) + isWWS + "__" + levelID + "__" + promotionCode;
            ShoppingCartDS ds = (ShoppingCartDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new ShoppingCartDS();
                ShoppingCartDSTableAdapters.PromotionCodeInShoppingCartTableAdapter codeAdapter = new ShoppingCartDSTableAdapters.PromotionCodeInShoppingCartTableAdapter();
                ds.PromotionCodeInShoppingCart.Merge(codeAdapter.GetDataByMachineGUID(machineGUID, marketID));
                ShoppingCartDSTableAdapters.ShoppingCartTableAdapter adapter = new ShoppingCartDSTableAdapters.ShoppingCartTableAdapter();
                ds.ShoppingCart.Merge(adapter.GetDataByMachineGUID(machineGUID, marketID, levelID, isWWS));

                // A code already saved with the cart wins over the one passed in. Only the first
                // saved code is used.
                string code = ds.PromotionCodeInShoppingCart.Count > 0 ? ds.PromotionCodeInShoppingCart[0].PromotionCode : promotionCode;
                ApplyPromotionCode(ds.ShoppingCart, marketID, code);
                // Marks the computed prices as unchanged, so a later Update through
                // UpdateShoppingCart sees only the caller's own edits as changes.
                ds.AcceptChanges();
                SaveObjToCache(k, ds);
            }
            // A deep copy goes out, so callers can edit or delete rows without touching the cached
            // cart.
            return (ShoppingCartDS)ds.Copy();
        }

        /// <summary>
        /// 推广码的促销价: 推广码 (在有效期内) 指向的促销中有此商品 (SKU 或其前缀) 且促销价更低时用促销价, 并记下促销号; 然后算小计
        /// </summary>
        internal void ApplyPromotionCode(ShoppingCartDS.ShoppingCartDataTable cart, string marketID, string promotionCode)
        {
            PromotionDS.PromotionDetailDataTable details = null;
            string promotionID = string.Empty;
            // A blank or whitespace-only code applies no promotion. Only the subtotals are
            // recomputed.
            if (promotionCode != null && promotionCode.Trim() != string.Empty)
            {
                PromotionDS.PromotionCodeLibDataTable codes = PromotionManager.Instance.GetDTPromotionCodeLib(promotionCode.Trim(), marketID);
                // FromDate is compared with the current time and ToDate with the start of today. A
                // code whose ToDate is today therefore works until midnight. Both dates are
                // optional. A code without PromoteRef applies nothing.
                if (codes.Count > 0 && (codes[0].IsNull("FromDate") || codes[0].FromDate <= DateTime.Now)
                    && (codes[0].IsNull("ToDate") || codes[0].ToDate >= DateTime.Today) && !codes[0].IsNull("PromoteRef"))
                {
                    promotionID = codes[0].PromoteRef;
                    details = PromotionManager.Instance.GetDTPromotionDetail(codes[0].BrandID, marketID, promotionID);
                }
            }
            foreach (ShoppingCartDS.ShoppingCartRow row in cart)
            {
                // Gift (P) and points (T, C) rows never get promotion prices, but they still get a
                // subtotal below.
                if (details != null && row.Type != "P" && row.Type != "T" && row.Type != "C")
                {
                    // There is no break, so each matching detail can lower the price again and the
                    // lowest discount wins. With a price of 199 and details at 159 and 149, the
                    // row ends at 149. The prefix match ignores case, so a detail for "ab12"
                    // covers SKU "AB12345".
                    foreach (PromotionDS.PromotionDetailRow d in details)
                    {
                        if (row.ProductID.StartsWith(d.ProductID, StringComparison.OrdinalIgnoreCase) && !d.IsNull("DiscountPrice") && d.DiscountPrice < row.NewPrice)
                        {
                            row.NewPrice = d.DiscountPrice;
                            row.PromationID = promotionID;
                        }
                    }
                    // The payment subtotal is only ever lowered here, and only on rows that took
                    // this promotion. For example, 149 × 2 caps it at 298.
                    if (row.PromationID == promotionID && row.AlipaySubTotalAmount > row.NewPrice * row.Qty)
                        row.AlipaySubTotalAmount = row.NewPrice * row.Qty;
                }
                // Runs for every row, with or without a code, so after this method SubTotalAmount
                // always equals NewPrice × Qty.
                row.SubTotalAmount = row.NewPrice * row.Qty;
            }
        }

        /// <summary>
        /// 把商品加入购物车: 同一商品、同一类型、同一收件人已在车中时合并为一行 (数量相加)
        /// </summary>
        public void AddItem(int sequence, string productID, string type, int qty, Guid machineGUID, string marketID, bool isWWS, Guid customerGuid, string promotionCode, bool useBirthDayDiscount)
        {
            ShoppingCartDSTableAdapters.ShoppingCartTableAdapter adapter = new ShoppingCartDSTableAdapters.ShoppingCartTableAdapter();
            adapter.AddOrMerge(machineGUID, marketID, _Bran, sequence, productID, type, qty, "ME", string.Empty);
            // Merging with an existing line is left to AddOrMerge. Clearing the cart cache
            // afterwards makes the next read reload and reprice.
            Refresh(machineGUID, marketID);
        }

        /// <summary>
        /// 把搭配商品加入购物车: 记下与之搭配的款 (促销号 "T-" + 搭配款), 同一搭配的同一商品合并为一行
        /// </summary>
        public void AddTogetherItem(int sequence, string productID, string refstyl, string type, int qty, Guid machineGUID, string marketID, bool isWWS, Guid customerGuid, string promotionCode, bool useBirthDayDiscount)
        {
            ShoppingCartDSTableAdapters.ShoppingCartTableAdapter adapter = new ShoppingCartDSTableAdapters.ShoppingCartTableAdapter();
            // A null or empty refstyl stores an empty promotion id. Otherwise "T-" plus the style
            // is stored, for example "T-ABC" for style "ABC".
            adapter.AddOrMerge(machineGUID, marketID, _Bran, sequence, productID, type, qty, "ME", string.IsNullOrEmpty(refstyl) ? string.Empty : "T-" + refstyl);
            Refresh(machineGUID, marketID);
        }

        /// <summary>
        /// 保存购物车的修改: 删掉数量不大于 0 或标了取消 (X) 的行, 同一商品、类型、收件人、促销的行合并为一行, 再写回推广码
        /// </summary>
        public void UpdateShoppingCart(ShoppingCartDS ds, Guid machineGUID, string marketID)
        {
            // Rows are taken in Sequence order, so duplicates fold into the line that was added
            // first.
            ShoppingCartDS.ShoppingCartRow[] rows = (ShoppingCartDS.ShoppingCartRow[])ds.ShoppingCart.Select("", "Sequence");
            for (int i = 0; i < rows.Length; i++)
            {
                ShoppingCartDS.ShoppingCartRow row = rows[i];
                // A row already deleted as a duplicate in this pass must be skipped, because
                // reading fields of a deleted row throws.
                if (row.RowState == System.Data.DataRowState.Deleted)
                    continue;
                // Zero, negative or cancelled ("X") lines are deleted before the merge check, so
                // they never add to another line.
                if (row.Qty <= 0 || row["Cancel"].ToString() == "X")
                {
                    row.Delete();
                    continue;
                }
                for (int j = 0; j < i; j++)
                {
                    ShoppingCartDS.ShoppingCartRow first = rows[j];
                    // ShipTo and PromationID are compared as text, so null and empty count as the
                    // same recipient or promotion.
                    if (first.RowState != System.Data.DataRowState.Deleted && first.ProductID == row.ProductID && first.Type == row.Type
                        && first["ShipTo"].ToString() == row["ShipTo"].ToString() && first["PromationID"].ToString() == row["PromationID"].ToString())
                    {
                        // Example: Sequence 1 with Qty 1 and Sequence 3 with Qty 2 for the same
                        // line become one row with Qty 3. The later row is deleted.
                        first.Qty += row.Qty;
                        row.Delete();
                        break;
                    }
                }
            }
            ShoppingCartDSTableAdapters.ShoppingCartTableAdapter adapter = new ShoppingCartDSTableAdapters.ShoppingCartTableAdapter();
            // Cart rows are written before the promotion code rows. Both come from the same
            // DataSet.
            adapter.Update(ds.ShoppingCart);
            ShoppingCartDSTableAdapters.PromotionCodeInShoppingCartTableAdapter codeAdapter = new ShoppingCartDSTableAdapters.PromotionCodeInShoppingCartTableAdapter();
            codeAdapter.Update(ds.PromotionCodeInShoppingCart);
            ds.AcceptChanges();
            Refresh(machineGUID, marketID);
        }

        /// <summary>
        /// 清空购物车 (连同输入的推广码)
        /// </summary>
        public void RemoveAll(Guid machineGUID, string marketID)
        {
            new ShoppingCartDSTableAdapters.ShoppingCartTableAdapter().DeleteByMachineGUID(machineGUID, marketID);
            // The saved code goes too, so the next read falls back to the code the caller passes.
            new ShoppingCartDSTableAdapters.PromotionCodeInShoppingCartTableAdapter().DeleteByMachineGUID(machineGUID, marketID);
            Refresh(machineGUID, marketID);
        }

        /// <summary>
        /// 换货购物袋: 临时购物车中的商品, 与换货订单中同款同色 (SKU 前 11 位) 的商品按原订单的成交价计 (只换尺码不补差价), 其余按现价
        /// </summary>
        /// <param name="customerLevelID">会员级别 (定价用, 空为通用价格)</param>
        /// <param name="shipTo">只取寄往此处的行 (空为全部)</param>
        public ShoppingCartDS.ShoppingCartDataTable GetDTExchangeShoppingBag(string brandID, string marketID, Guid tempShoppingCartGuid, string exchangeOrderID, Guid customerGuid, string promotionCode, string customerLevelID, string shipTo)
        {
            ShoppingCartDSTableAdapters.ShoppingCartTableAdapter adapter = new ShoppingCartDSTableAdapters.ShoppingCartTableAdapter();
            ShoppingCartDS.ShoppingCartDataTable dt = adapter.GetDataByMachineGUID(tempShoppingCartGuid, marketID, customerLevelID, false);
            // The current promotion is applied first. Rows that match the original order below
            // overwrite it.
            ApplyPromotionCode(dt, marketID, promotionCode);
            OrderDS.OrderDetailDataTable details = OrderManager.Instance.GetDTOrderDetailByOrderIDWithoutMergeOrder(exchangeOrderID, customerGuid);
            foreach (ShoppingCartDS.ShoppingCartRow row in dt)
            {
                // Loaded rows start unchanged, so Delete only marks them. AcceptChanges at the end
                // drops them from the returned table.
                if (!string.IsNullOrEmpty(shipTo) && row["ShipTo"].ToString() != shipTo)
                {
                    row.Delete();
                    continue;
                }
                // Style and colour are the first 11 characters of the SKU, and a shorter SKU is
                // used whole. For example, "ABCDEFGHIJK-M" compares as "ABCDEFGHIJK", so another
                // size of the same item matches.
                string styleColor = row.ProductID.Length > 11 ? row.ProductID.Substring(0, 11) : row.ProductID;
                foreach (OrderDS.OrderDetailRow d in details)
                {
                    // Only sale lines ("S") that have a price count, and the first match wins.
                    if (d.SaleOrReturn == "S" && d.ProductID.StartsWith(styleColor) && !d.IsNull("FinialPrice"))
                    {
                        row.NewPrice = d.FinialPrice;
                        row.PromationID = d["PromotionID"].ToString();
                        row.SubTotalAmount = row.NewPrice * row.Qty;
                        // The payment subtotal is set equal to the subtotal, so no promotion
                        // reduction stays on exchanged items.
                        row.AlipaySubTotalAmount = row.SubTotalAmount;
                        break;
                    }
                }
            }
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// 购物车的扩展属性: 此浏览器最近输入的推广码 (没有时为空)
        /// </summary>
        public string GetSCExtentedProperty(Guid machineID)
        {
            object code = new ShoppingCartDSTableAdapters.PromotionCodeInShoppingCartTableAdapter().GetLastPromotionCode(machineID);
            // With no saved code the method returns "", never null.
            return code == null ? string.Empty : code.ToString();
        }

        /// <summary>
        /// 某门店的 Tigerpos 企划书, 新的在前
        /// </summary>
        public ShoppingCartDS.TigerposCatalogCartDataTable GetDTTigerposCatalogCart(string shopCode)
        {
            return new ShoppingCartDSTableAdapters.TigerposCatalogCartTableAdapter().GetDataByShopCode(shopCode);
        }

        /// <summary>
        /// 一份 Tigerpos 企划书中的商品
        /// </summary>
        public ShoppingCartDS.TigerposCatalogCartDataDataTable GetDTTigerposCatalogCartData(Guid purchaseGuid)
        {
            return new ShoppingCartDSTableAdapters.TigerposCatalogCartDataTableAdapter().GetDataByPurchaseGuid(purchaseGuid);
        }
    }
}
