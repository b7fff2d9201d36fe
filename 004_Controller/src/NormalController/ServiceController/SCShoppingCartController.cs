/*
 * Wraps ShoppingCartManager for one browser's cart. Init records the machine GUID and, for a
 * signed-in customer with a non-blank WWS card number, sets the WWS flag. Most later calls pass
 * these, with the market, customer GUID and promotion code, to GetDSByBrowsingMachineGUID. Read
 * members fetch the cart dataset anew on each call and fold its rows by Type code into item
 * counts, money totals or point totals. Write members load the dataset, add, replace or mark rows
 * deleted, then hand the change back through AddItem, AddTogetherItem or UpdateShoppingCart. Init
 * must run first; until then the machine GUID is Guid.Empty and the WWS flag is false.
 */
using System;
using Tiger.EShop.Entity;
using Tiger.Common;
using System.Data;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// 代表购物车的控制器类
    /// </summary>
    public class SCShoppingCartController : BaseNormalController
    {
        /// <summary>
        /// 客户控制器
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // Each access asks the factory again with this controller's market, customer GUID
                // and promotion code, so a caller that reads it twice, such as
                // GetFreeShippingAmount, makes two factory calls.
                SCCustomerController customerController = NormalControllerFactory<SCCustomerController>.CreateController(this.CurrentMarketID, this.CustomerGuid, this.PromotionCode);
                return customerController;
            }
        }

        /// <summary>
        /// Default cart key for this browser, set by Init and used by cart lookups and writes
        /// unless a temp cart GUID is given.
        /// </summary>
        private Guid _machineGUID;
        /// <summary>
        /// True only when Init found a signed-in customer whose WWS card number is not blank;
        /// passed as the WWS flag on cart reads and item adds.
        /// </summary>
        private bool _isWWS;
        private bool _bInit;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="machineGUID">浏览器GUID</param>
        public void Init(Guid machineGUID)
        {
            _machineGUID = machineGUID;
            // An anonymous visitor (Empty customer GUID) never counts as WWS, and the customer
            // controller is not consulted at all.
            if (CustomerGuid == Guid.Empty)
                _isWWS = false;
            else
            {
                // A blank or whitespace-only card number gives false; any other text gives true.
                _isWWS = (CustomerController.WWSCardNO.Trim() == "") ? false : true;
            }
            _bInit = true;
        }

        /// <summary>
        /// 获取当前购物车数据集对象
        /// </summary>
        public ShoppingCartDS ShoppingCart
        {
            get
            {
                // Fetched fresh on each access with the birthday discount on; edits to the
                // returned dataset persist only if passed to UpdateShoppingCart, as SwitchItem and
                // RemoveItem do.
                return ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, true);
            }
        }

        /// <summary>
        /// 得到购物车数据，也可选择是否用生日卡折扣
        /// </summary>
        /// <param name="useBirthDayDiscount"></param>
        /// <returns></returns>
        public ShoppingCartDS GetShoppingCartWithBirthDayDiscount(bool useBirthDayDiscount)
        {
          // Same lookup as the ShoppingCart property, but lets the caller turn the birthday
          // discount off.
          return ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, useBirthDayDiscount);
        }
        /// <summary>
        /// 获取购物车数量
        /// </summary>
        /// <returns>购物车数量</returns>
        public int GetQtyInShoppingCart()
        {
            int number = 0;
            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, true);
            foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
            {
                // Every type except X adds its Qty. Example: G with Qty 2, X with Qty 1 and P with
                // Qty 1 give 3; an empty cart gives 0.
                if (sc.Type != "X") //不算销退产品
                {
                    number = number + sc.Qty;
                }
            }
            return number;
        }

        /// <summary>
        /// 获取购物车金额。
        /// </summary>
        /// <returns>购物车金额</returns>
        public decimal GetAmountInShoppingCart()
        {
            // The Empty GUID goes through the Guid overload and then the two-argument one with a
            // blank exchange ID, so the main cart is summed.
            return this.GetAmountInShoppingCart(Guid.Empty);
        }

        /// <summary>
        /// 获取购物车金额。
        /// </summary>
        /// <param name="TempShoppingCartGuid">临时购物车Guid</param>
        /// <returns>购物车金额</returns>
        public decimal GetAmountInShoppingCart(Guid TempShoppingCartGuid, string exchangeOrderID)
        {
            decimal dcTotalAmount;
            dcTotalAmount = 0;

            ShoppingCartDS ds = null;
            // An Empty temp GUID selects the browser's own cart, and exchangeOrderID is then not
            // read.
            if (TempShoppingCartGuid.Equals(Guid.Empty))
                ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, true);
            else if (exchangeOrderID.Trim() != string.Empty)
            {
                // For an exchange, a new dataset is built and the manager's exchange bag table is
                // merged into its ShoppingCart table, so the sum below runs over those rows.
                ds = new ShoppingCartDS();
                ds.ShoppingCart.Merge(ShoppingCartManager.Instance.GetDTExchangeShoppingBag(
                                        this.CurrentBrandID, this.CurrentMarketID, TempShoppingCartGuid, 
                                        exchangeOrderID, this.CustomerGuid, this.PromotionCode, "", ""));
            }
            else
            {
                // Otherwise the temp GUID is used as the machine key, reading a temporary cart
                // through the same lookup.
                ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(TempShoppingCartGuid, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, true);
            }

            foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
            {
                // Only types G, X and B add their SubTotalAmount. Example: G at 100, B at 50 and T
                // at 20 give 150.
                if (sc.Type == "G" || sc.Type == "X" || sc.Type == "B")
                {
                    dcTotalAmount += sc.SubTotalAmount;
                }
            }
            return dcTotalAmount;
        }

        public decimal GetAmountInShoppingCart(Guid TempShoppingCartGuid)
        {
            // A blank exchange ID means this reads either the main cart or the temp cart, never
            // the exchange bag.
            return GetAmountInShoppingCart(TempShoppingCartGuid, "");
        }

        /// <summary>
        /// 获取购物车金额。
        /// </summary>
        /// <param name="paymethodID">支付方式</param>
        /// <returns>购物车金额</returns>
        public decimal GetAmountInShoppingCart(string paymethodID)
        {
            decimal dcTotalAmount;
            dcTotalAmount = 0;

            // Sums the main cart the same way as the Guid overloads, over types G, X and B only.
            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, true);
            foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
            {
                if (sc.Type == "G" || sc.Type == "X" || sc.Type == "B")
                {
                    dcTotalAmount += sc.SubTotalAmount;
                }
            }
            return dcTotalAmount;
        }

        /// <summary>
        /// 购物车中各项商品的小计总和
        /// </summary>
        public decimal AmountSubTotal
        {
            get
            {
                decimal dTotal;
                dTotal = 0;

                ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, this.CustomerGuid, this.PromotionCode, true);
                // Every row counts, whatever its Type, as OriginPrice times Qty rather than
                // SubTotalAmount. Example: OriginPrice 99.5 with Qty 2 adds 199.
                foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
                {
                    //由于批发价可能会产生SubTotalAmount是原价而不是折扣价的情况，所以要有此修改
                    dTotal += sc.OriginPrice * sc.Qty;
                }

                return dTotal;
            }
        }



        /// <summary>
        /// 购物车中各项商品折扣后的小计总和
        /// </summary>
        public decimal GetFinialAmountSubTotal( Guid customerGuid)
        {
            // Calls the three-argument overload with the birthday discount on.
            return GetFinialAmountSubTotal(customerGuid ,true );
        }

        /// <summary>
        /// 购物车中各项商品折扣后的小计总和
        /// </summary>
        public decimal GetFinialAmountSubTotal(Guid customerGuid ,bool useBirthDayDiscount )
        {
             SCCustomerController customerController = this.CustomerController;

            int iDiscount = customerController.Discount;



            decimal dTotal;
            dTotal = 0;
            decimal dDiscount;
            dDiscount = 0;

            // The lookup uses the customerGuid argument, not the CustomerGuid property.
            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, customerGuid, this.PromotionCode, useBirthDayDiscount);
            foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
            {
                // Rows with a null SubTotalAmount are skipped for both sums, since reading that
                // typed column on a null would throw.
                if (sc.IsSubTotalAmountNull())
                    continue;

                // Every other row adds its SubTotalAmount, whatever its Type.
                dTotal += sc.SubTotalAmount;

                //Type为X 和 G 都是入库的商品
                if ((sc.Type == "G" || sc.Type == "X") && (sc.PromationID.Trim().Length == 0 || sc.PromationID.Trim() == "P-CODE") && sc.OriginPrice == sc.NewPrice)
                {
                    dDiscount += sc.SubTotalAmount;
                }
            }

            // Clearing dDiscount here means the value returned is dTotal alone, whatever the loop
            // added to dDiscount.
            dDiscount = 0;

            return dTotal - dDiscount;
        }


        /// 修改线上线下购物车差异化的计算方式
        public decimal GetFinialAmountSubTotal(Guid customerGuid, bool useBirthDayDiscount, string payMethodID)
        {
            SCCustomerController customerController = this.CustomerController;
            int iDiscount = customerController.Discount;

            decimal dTotal;
            dTotal = 0;
            decimal dDiscount;
            dDiscount = 0;

            // As in the two-argument overload, the lookup uses the customerGuid argument.
            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, customerGuid, this.PromotionCode, useBirthDayDiscount);

            foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
            {
                if (sc.IsSubTotalAmountNull())
                    continue;

                // When payMethodID is exactly GAL, the AlipaySubTotalAmount column is summed in
                // place of SubTotalAmount; any other value, null included, uses SubTotalAmount.
                if (payMethodID == "GAL")
                {
                    dTotal += sc.AlipaySubTotalAmount;
                }
                else
                {
                    dTotal += sc.SubTotalAmount;
                }

                //Type为X 和 G 都是入库的商品
                if ((sc.Type == "G" || sc.Type == "X") && (sc.PromationID.Trim().Length == 0 || sc.PromationID.Trim() == "P-CODE") && sc.OriginPrice == sc.NewPrice)
                {
                    if (payMethodID == "GAL")
                    {
                        dDiscount += sc.AlipaySubTotalAmount;
                    }
                    else
                    {
                        dDiscount += sc.SubTotalAmount;
                    }
                }
            }

            // As in the two-argument overload, dDiscount is cleared, so the result is dTotal.
            dDiscount = 0;
            return dTotal - dDiscount;
        }

        /// 购物车产品检查（库存、比较金额）线上购物车也添加
        public int GetShoppingCartCheckResult(Guid customerGuid)
        {
            int iResult = 0;

            // Only the CN market runs the check; every other market returns 0 without touching the
            // database.
            if (this.CurrentMarketID == "CN")
            {
                // Stored procedure call whose four arguments are quoted string literals filled in
                // by string.Format.
                string strSql = "Entity_ShoppingCartDS_Check '{0}','{1}','{2}','{3}'";

                // Brand and market pass through EscapeSqlValue; the two Guids are formatted as
                // they are, since their text holds only hex digits and hyphens. The scalar result
                // is cast to int.
                iResult = (int)DBClient.GetScalar(string.Format(strSql, EscapeSqlValue(this.CurrentBrandID), EscapeSqlValue(this.CurrentMarketID), _machineGUID, customerGuid), GlobalVar.EshopDBConnectingString);
            }

            return iResult;
        }

        private static string EscapeSqlValue(object value)
        {
            // Converts the value to text and doubles each single quote so it stays inside its
            // quoted literal, e.g. O'Neil becomes O''Neil; a null value becomes an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 获取积分商城的小计金额
        /// </summary>
        public decimal PantsStickerSubTotal
        {
            get
            {
                decimal dTotal;
                dTotal = 0;

                ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, this.CustomerGuid, this.PromotionCode, true);
                // Only Type T rows add, and what they add is SubTotalPoint rather than a money
                // column.
                foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
                {
                    if (sc.Type == "T") //pant & sticker avector point
                        dTotal += sc.SubTotalPoint;
                }
                return dTotal;
            }
        }

        /// <summary>
        /// 获取积分商城的小计积分
        /// </summary>
        public decimal PointsSubTotal
        {
            get
            {
                decimal dTotal;
                dTotal = 0;

                ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, this.CustomerGuid, this.PromotionCode, true);
                // Every row adds its SubTotalPoint, whatever its Type.
                foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
                {
                    dTotal += sc.SubTotalPoint;
                }
                return dTotal;
            }
        }
        /// <summary>
        /// 获取WWS积分商城的小计金额
        /// </summary>
        public decimal WWSPointsSubTotal
        {
            get
            {
                decimal dTotal;
                dTotal = 0;

                ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, this.CustomerGuid, this.PromotionCode, true);
                foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
                {
                    // Only Type C rows contribute their SubTotalPoint.
                    if (sc.Type == "C")
                    {
                        dTotal += sc.SubTotalPoint;
                    }
                }
                return dTotal;
            }
        }

        /// <summary>
        /// 获取购物车中所有赠品的数组
        /// </summary>
        /// <param name="TempShoppingCartGuid">如果为Guid.Empty，那么获取正式购物车，如果指定了，那么获取临时购物车</param>
        /// <returns>赠品数组对象</returns>
        public ShoppingCartDS.ShoppingCartRow[] GetPremiumsInShoppingCart(Guid TempShoppingCartGuid)
        {
            ShoppingCartDS ds = null;
            if (TempShoppingCartGuid.Equals(Guid.Empty))
                ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, true);
            else
            {
                ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(TempShoppingCartGuid, CurrentMarketID, _isWWS, CustomerGuid, PromotionCode, true);
            }

            // Filters the table on Type P; the result can be an empty array when the cart holds no
            // such rows.
            ShoppingCartDS.ShoppingCartRow[] rows = ((ShoppingCartDS.ShoppingCartRow[])(ds.ShoppingCart.Select("[Type] = 'P'")));
            return rows;
        }

        /// <summary>
        /// 添加搭配商品到购物车
        /// </summary>
        /// <param name="productID">商品编号</param>
        /// <param name="qty">商品数量</param>
        /// <param name="type">类型</param>
        public void AddTogetherItem(string productID, string refstyl, int qty, string type)
        {
            // Defaults shipTo to ME and writes the item at once through the manager.
            AddTogetherItem(productID, refstyl, qty, type, "ME", true);
        }

        /// <summary>
        /// 添加搭配商品到购物车
        /// </summary>
        /// <param name="productID">商品编号</param>
        /// <param name="qty">商品数量</param>
        /// <param name="type">类型</param>
        public void AddTogetherItem(string productID, string refstyl, int qty, string type, string shipTo, bool submitChange)
        {
            // A blank product ID returns without loading or changing the cart.
            if (productID.Trim() == string.Empty)
                return;

            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, this.CustomerGuid, this.PromotionCode, true);
            // The new row's Sequence is one more than the largest in the cart, so an empty cart
            // gives 1 and sequences 1, 2 and 5 give 6.
            int convert = 0;
            foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
            {
                if (sc.Sequence > convert)
                    convert = sc.Sequence;
            }
            convert++;

            ShoppingCartDS.ShoppingCartRow scrow = ds.ShoppingCart.NewShoppingCartRow();

            scrow.MarketID = CurrentMarketID;
            scrow.BrandID = CurrentBrandID;
            scrow.MachineGUID = _machineGUID;
            scrow.Sequence = convert;
            scrow.ProductID = productID;
            scrow.Qty = qty;

            // 如果是sold out的产品转成backorder
            if (type == "G" && ProductManager.Instance.IsBackOrderItem(productID, CurrentMarketID))
            {
                // Only a requested G item is checked; one that ProductManager reports as backorder
                // is stored as type B, which still counts in the G/X/B amount totals.
                scrow.Type = "B";
            }
            else
            {
                scrow.Type = type;
            }
            // Rows added here always carry an empty promotion ID.
            scrow.PromationID = "";
            scrow.ShipTo = shipTo;

            ds.ShoppingCart.AddShoppingCartRow(scrow);
            // With submitChange the row's values and refstyl go to the manager's AddTogetherItem.
            // Without it, the whole dataset, new row included, is saved through
            // UpdateShoppingCart, and refstyl is not passed.
            if (submitChange)
            {
                ShoppingCartManager.Instance.AddTogetherItem(scrow.Sequence, scrow.ProductID, refstyl, scrow.Type, scrow.Qty, scrow.MachineGUID, scrow.MarketID, _isWWS, CustomerGuid, this.PromotionCode, true);
            }
            else
            {
                ShoppingCartManager.Instance.UpdateShoppingCart(ds, _machineGUID, CurrentMarketID);
            }
        }

        /// <summary>
        /// 添加销售类型商品到购物车
        /// </summary>
        /// <param name="productID">商品编号</param>
        /// <param name="qty">商品数量</param>
        /// <param name="type">类型</param>
        public void AddSaleItem(string productID, int qty, string type)
        {
            // Defaults shipTo to ME and submits at once.
            AddSaleItem(productID, qty, type, "ME", true);
        }

        /// <summary>
        /// 添加销售类型商品到购物车
        /// </summary>
        /// <param name="productID">商品编号</param>
        /// <param name="qty">商品数量</param>
        /// <param name="type">类型</param>
        public void AddSaleItem(string productID, int qty, string type, string shipTo, bool submitChange)
        {
            // A blank product ID returns without loading or changing the cart.
            if (productID.Trim() == string.Empty)
                return;

            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, this.CustomerGuid, this.PromotionCode, true);
            // Same numbering as AddTogetherItem: the highest existing Sequence plus one, or 1 for
            // an empty cart.
            int convert = 0;
            foreach (ShoppingCartDS.ShoppingCartRow sc in ds.ShoppingCart)
            {
                if (sc.Sequence > convert)
                    convert = sc.Sequence;
            }
            convert++;
            ShoppingCartDS.ShoppingCartRow scrow = ds.ShoppingCart.NewShoppingCartRow();

            scrow.MarketID = CurrentMarketID;
            scrow.BrandID = CurrentBrandID;
            scrow.MachineGUID = _machineGUID;
            scrow.Sequence = convert;
            scrow.ProductID = productID;
            scrow.Qty = qty;

            // 如果是sold out的产品转成backorder
            if (type == "G" && ProductManager.Instance.IsBackOrderItem(productID, CurrentMarketID))
            {
                scrow.Type = "B";
            }
            else
            {
                scrow.Type = type;
            }

            scrow.PromationID = "";
            scrow.ShipTo = shipTo;

            ds.ShoppingCart.AddShoppingCartRow(scrow);
            // With submitChange the row's fields go to ShoppingCartManager.AddItem; otherwise the
            // modified dataset is saved whole through UpdateShoppingCart.
            if (submitChange)
            {
                ShoppingCartManager.Instance.AddItem(scrow.Sequence, scrow.ProductID, scrow.Type, scrow.Qty, scrow.MachineGUID, scrow.MarketID, _isWWS, CustomerGuid, this.PromotionCode, true);
            }
            else
            {
                ShoppingCartManager.Instance.UpdateShoppingCart(ds, _machineGUID, CurrentMarketID);
            }
        }

        /// <summary>
        /// 合并购物车
        /// </summary>
        public void SubmitShoppingCartChange()
        {
            // Reloads the stored cart and passes it straight back to UpdateShoppingCart, with no
            // edits in between.
            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, this.CurrentMarketID, _isWWS, this.CustomerGuid, this.PromotionCode, true);
            ShoppingCartManager.Instance.UpdateShoppingCart(ds, _machineGUID, CurrentMarketID);
        }

        public void AddSaleItem(string productID, int qty, string type, string shipTo)
        {
            // Submits at once, keeping the caller's shipTo.
            AddSaleItem(productID, qty, type, shipTo, true);
        }

        /// <summary>
        /// 削除购物车中指定的商品条目
        /// </summary>
        /// <param name="NewSKU">sku</param>
        /// <param name="OldSKU">sku</param>
        /// <param name="type">商品类型</param>
        /// <param name="sequence">商品顺序号</param>
        public void SwitchItem(string NewSKU, string OldSKU, string type, string sequence, int qty)
        {
            // Loaded through the ShoppingCart property, so the birthday discount is on.
            ShoppingCartDS ds = this.ShoppingCart;

            // The filter is built by concatenation: sequence goes in unquoted, so it must be
            // numeric text, while OldSKU and type sit inside single quotes.
            ShoppingCartDS.ShoppingCartRow[] rowFind =
                (ShoppingCartDS.ShoppingCartRow[])(ds.ShoppingCart.Select(
                "Sequence=" + sequence + " and productID='" + OldSKU + "' and Type='" + type + "'"));

            if (rowFind.Length != 0)
            {
                // Only the first match is marked deleted, and the replacement row reuses its
                // Sequence so the item keeps its place.
                rowFind[0].Delete();

                ShoppingCartDS.ShoppingCartRow scrow = ds.ShoppingCart.NewShoppingCartRow();

                scrow.MarketID = CurrentMarketID;
                scrow.BrandID = CurrentBrandID;
                scrow.MachineGUID = _machineGUID;
                // Parsed from the same text used in the filter; int.Parse throws if it is not an
                // integer string.
                scrow.Sequence = int.Parse(sequence);
                scrow.ProductID = NewSKU;
                scrow.Qty = qty;

                // 如果是sold out的产品转成backorder
                if (type == "G" && ProductManager.Instance.IsBackOrderItem(NewSKU, CurrentMarketID))
                {
                    // As when adding, a G item that is on backorder is stored as B.
                    scrow.Type = "B";
                }
                else
                {
                    scrow.Type = type;
                }

                scrow.PromationID = "";

                ds.ShoppingCart.AddShoppingCartRow(scrow);
            }
            // Saved even when no row matched, in which case the cart goes back unchanged.
            ShoppingCartManager.Instance.UpdateShoppingCart(ds, _machineGUID, CurrentMarketID);
        }

        /// <summary>
        /// 删除购物车中的指定的商品条目
        /// </summary>
        /// <param name="sequence">商品的顺序编号</param>
        /// <param name="productID">商品的编号</param>
        /// <param name="type">类型</param>
        public void RemoveItem(int sequence, string productID, string type)
        {
            ShoppingCartDS ds = this.ShoppingCart;

            // Matches on sequence, product ID and type together; only the first match is marked
            // deleted.
            ShoppingCartDS.ShoppingCartRow[] rowFind =
                (ShoppingCartDS.ShoppingCartRow[])(ds.ShoppingCart.Select(
                "Sequence=" + sequence + " and productID='" + productID + "' and Type='" + type + "'"));

            if (rowFind.Length != 0)
            {
                rowFind[0].Delete();
            }

            // The dataset is written back whether or not a row was found.
            ShoppingCartManager.Instance.UpdateShoppingCart(ds, _machineGUID, CurrentMarketID);
        }

        /// <summary>
        /// 删除购物车中的所有条目
        /// </summary>
        public void RemoveAll()
        {
            // Any exception from the manager is caught and dropped, so the call returns normally
            // whether or not the cart was cleared.
            try
            {
                ShoppingCartManager.Instance.RemoveAll(_machineGUID, CurrentMarketID);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取该地区免运费额度
        /// </summary>
        /// <param name="browsingCityID">地区编号</param>
        /// <returns>该本次ID的免运费额度</returns>
        public decimal GetFreeShippingAmount(int browsingCityID)
        {
            //如果客户Customer上的省份不为空，则以省份的运费为准
            int provinceID = this.CustomerController.ResidenceProvinceID;

            //如果省份为空，则以CityID对应的省份计算运费（以前的逻辑）
            if (provinceID == 0)
            {
                // Example: a customer with residence province 0 who browses from city 101 gets the
                // province that AddressLogicManager maps 101 to.
                provinceID = AddressLogicManager.Instance.GetProvinceIDByCityID(browsingCityID);
            }

            decimal fee = 0;
            // Each customer type maps to a one-letter code, R, W or P, for the threshold lookup;
            // any other type falls back to R, the same as Retail.
            switch (CustomerController.GetCustomerType(true))
            {
                case SCCustomerController.CustomerType.Retail://有消费记录的会员
                    fee = ExpressProviderManager.Instance.GetFreeShippingAmount(provinceID, "R");
                    break;
                case SCCustomerController.CustomerType.WholeSales://VIP会员和市场人员
                    fee = ExpressProviderManager.Instance.GetFreeShippingAmount(provinceID, "W");
                    break;
                case SCCustomerController.CustomerType.Promotion://别的类型
                    fee = ExpressProviderManager.Instance.GetFreeShippingAmount(provinceID, "P");
                    break;
                default:
                    fee = ExpressProviderManager.Instance.GetFreeShippingAmount(provinceID, "R");
                    break;
            }
            // A looked-up threshold of 0 is replaced by 238, so this method never returns 0.
            if (fee == 0)
            {
                fee = 238;
            }
            return fee;
        }
    }
}
