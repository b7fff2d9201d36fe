using System;
using System.Data;
using Tiger.EShop.Entity;
using OrderDSTableAdapters = Tiger.EShop.Entity.OrderDSTableAdapters;
using InventoryDSTableAdapters = Tiger.EShop.Entity.InventoryDSTableAdapters;
using PromotionDSTableAdapters = Tiger.EShop.Entity.PromotionDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 订单: 新订单 (由购物车生成) 与确认, 修改, 状态, 选项, 现金余额, 账单, 日志
    /// 订单号: 品牌 (3 位) + 市场 (2 位) + 类别 (ORD 网店, TPS Tigerpos) + 8 位流水号
    /// 订单状态: N 草稿 (未确认), B 待付款, P 已付款, X 取消 ...
    /// </summary>
    public class OrderManager : BusinessLogicManager
    {
        private static OrderManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "OrderManager";

        public static OrderManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new OrderManager();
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

        #region 订单号
        /// <summary>
        /// 生成一个新订单号
        /// </summary>
        private string GenNewOrderID(string brandID, string marketID, string kind)
        {
            string prefix = (brandID + "___").Substring(0, 3) + (marketID + "__").Substring(0, 2) + kind;
            long number = new OrderDSTableAdapters.OrderHeaderTableAdapter().NextOrderNumber(prefix);
            return prefix + number.ToString("D8");
        }

        /// <summary>
        /// 生成 Tigerpos 订单号, 并建好订单的空头和账单 (草稿 N), 供随后写入订单内容
        /// </summary>
        public string GenNewTigerPosOrderID()
        {
            string orderID = GenNewOrderID(_Bran, _Makt, "TPS");
            OrderDS ds = new OrderDS();
            NewHeaderRow(ds, orderID, Guid.Empty);
            NewBillRow(ds, orderID, string.Empty);
            new OrderDSTableAdapters.OrderHeaderTableAdapter().Update(ds.OrderHeader);
            new OrderDSTableAdapters.BillTableAdapter().Update(ds.Bill);
            return orderID;
        }

        /// <summary>
        /// 某来源 (如 TIGERPOS) 的某单号已生成过的订单号, 没有时为空
        /// </summary>
        public string GetGenedOrderID(string cameFrom, string dealID)
        {
            object orderID = new OrderDSTableAdapters.OrderHeaderTableAdapter().GetOrderIDByReference(cameFrom, dealID);
            return orderID == null ? string.Empty : orderID.ToString();
        }
        #endregion

        #region 订单
        private string OrderKey(string orderID)
        {
            return ClassKey + ".GetDSOrder__" + orderID;
        }

        /// <summary>
        /// 从数据库读出一张订单: 头、明细、账单、属性, 以及订单状态表
        /// </summary>
        private OrderDS LoadOrder(string orderID)
        {
            OrderDS ds = new OrderDS();
            ds.OrderStatus.Merge(GetDSOptions(_Makt).OrderStatus);
            ds.OrderHeader.Merge(new OrderDSTableAdapters.OrderHeaderTableAdapter().GetDataByOrderID(orderID));
            ds.OrderDetail.Merge(new OrderDSTableAdapters.OrderDetailTableAdapter().GetDataByOrderID(orderID));
            ds.Bill.Merge(new OrderDSTableAdapters.BillTableAdapter().GetDataByOrderID(orderID));
            ds.OrderProperty.Merge(new OrderDSTableAdapters.OrderPropertyTableAdapter().GetDataByOrderID(orderID));
            ds.AcceptChanges();
            return ds;
        }

        /// <summary>
        /// 得到一张订单 (头、明细、账单、属性) 和订单状态表 (顾客与推广码不影响结果: 后台人员也用它查别人的订单)
        /// </summary>
        public OrderDS GetDSOrder(string orderID, Guid customerGuid, string promotionCode)
        {
            string k = OrderKey(orderID);
            OrderDS ds = (OrderDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = LoadOrder(orderID);
                SaveObjToCache(k, ds);
            }
            return (OrderDS)ds.Copy();
        }

        /// <summary>
        /// 得到修改前的订单: 丢掉缓存中未保存的改动, 从数据库重新读出
        /// </summary>
        public OrderDS GetDSModifyOrder(string orderID, Guid customerGuid, string promotionCode)
        {
            RemoveObjFromCache(OrderKey(orderID));
            return GetDSOrder(orderID, customerGuid, promotionCode);
        }

        /// <summary>
        /// 某顾客在某市场的历史订单 (草稿除外), 新的在前
        /// </summary>
        public OrderDS GetDSOrders(Guid customerGuid, string marketID)
        {
            string k = ClassKey + ".GetDSOrders__" + customerGuid.ToString() + "__" + marketID;
            OrderDS ds = (OrderDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new OrderDS();
                ds.OrderStatus.Merge(GetDSOptions(marketID).OrderStatus);
                new OrderDSTableAdapters.OrderHeaderTableAdapter().FillByCustomerGUID(ds.OrderHeader, customerGuid, marketID);
                new OrderDSTableAdapters.OrderDetailTableAdapter().FillByCustomerGUID(ds.OrderDetail, customerGuid, marketID);
                new OrderDSTableAdapters.BillTableAdapter().FillByCustomerGUID(ds.Bill, customerGuid, marketID);
                new OrderDSTableAdapters.OrderPropertyTableAdapter().FillByCustomerGUID(ds.OrderProperty, customerGuid, marketID);
                ds.AcceptChanges();
                SaveObjToCache(k, ds);
            }
            return (OrderDS)ds.Copy();
        }

        /// <summary>
        /// 经某会员推荐 (订单来源以其推荐号结尾) 下的订单, 连同账单和明细
        /// </summary>
        public OrderDS GetDSOrdersByLinkFrom(string marketID, Guid customerGuid, string simpleID, string promotionCode)
        {
            OrderDS ds = new OrderDS();
            ds.OrderStatus.Merge(GetDSOptions(marketID).OrderStatus);
            OrderDS.OrderHeaderDataTable headers = new OrderDS.OrderHeaderDataTable();
            new OrderDSTableAdapters.OrderHeaderTableAdapter().FillByLinkFrom(headers, marketID, simpleID ?? string.Empty);
            foreach (OrderDS.OrderHeaderRow header in headers)
            {
                OrderDS order = LoadOrder(header.OrderID);
                ds.OrderHeader.Merge(order.OrderHeader);
                ds.OrderDetail.Merge(order.OrderDetail);
                ds.Bill.Merge(order.Bill);
                ds.OrderProperty.Merge(order.OrderProperty);
            }
            return ds;
        }

        /// <summary>
        /// 订单头 (直接读数据库, 供修改后保存)
        /// </summary>
        public OrderDS.OrderHeaderDataTable GetDTOrderHeader(string orderID)
        {
            return new OrderDSTableAdapters.OrderHeaderTableAdapter().GetDataByOrderID(orderID);
        }

        /// <summary>
        /// 订单本身的账单 (不含合并进来的订单; 直接读数据库, 供修改后保存)
        /// </summary>
        public OrderDS.BillDataTable GetDTBillWithOutMergeOrder(string orderID)
        {
            return new OrderDSTableAdapters.BillTableAdapter().GetDataByOrderID(orderID);
        }

        /// <summary>
        /// 订单本身的明细 (不含合并进来的订单)
        /// </summary>
        public OrderDS.OrderDetailDataTable GetDTOrderDetailByOrderIDWithoutMergeOrder(string orderID, Guid customerGuid)
        {
            OrderDS ds = GetDSOrder(orderID, customerGuid, string.Empty);
            OrderDS.OrderDetailDataTable dt = new OrderDS.OrderDetailDataTable();
            dt.Merge(ds.OrderDetail);
            return dt;
        }

        /// <summary>
        /// 订单的拣货信息
        /// </summary>
        public OrderDS.OrderPickingDataTable GetDTOrderPicking(string orderID)
        {
            return new OrderDSTableAdapters.OrderPickingTableAdapter().GetDataByOrderID(orderID);
        }

        /// <summary>
        /// 订单所在的批次
        /// </summary>
        public OrderDS.OrderBatchDataTable GetDTOrderBatch(string orderID)
        {
            return new OrderDSTableAdapters.OrderBatchTableAdapter().GetDataByOrderID(orderID);
        }

        /// <summary>
        /// 订单的合并发货信息
        /// </summary>
        public OrderDS.es_office_order_conShow1DataTable GetDTConInfo(string orderID)
        {
            return new OrderDSTableAdapters.es_office_order_conShow1TableAdapter().GetDataByOrderID(orderID);
        }

        /// <summary>
        /// OMS 提供的订单 (折扣) 原因
        /// </summary>
        public OrderDS.OrderReasonDataTable GetDTOrderReasonByID(long reasonID)
        {
            return new OrderDSTableAdapters.OrderReasonTableAdapter().GetDataByReasonID(reasonID);
        }

        /// <summary>
        /// 订单的物流进度
        /// </summary>
        public OrderDS.OrderProcessInfoDataTable GetOrderProcessInfo(string brandID, string marketID, string orderID)
        {
            return new OrderDSTableAdapters.OrderProcessInfoTableAdapter().GetDataByOrderID(orderID);
        }

        /// <summary>
        /// 某顾客近一年用过生日折扣的订单
        /// </summary>
        public OrderDS.BirthDayOrdersDataTable GetDTBirthDayOrders(Guid customerGuid)
        {
            return new OrderDSTableAdapters.BirthDayOrdersTableAdapter().GetDataByCustomerGUID(customerGuid);
        }

        /// <summary>
        /// 订单的选项: 支付方式 (未停用的)、礼盒、贺卡、订单状态
        /// </summary>
        public OrderDS GetDSOptions(string marketID)
        {
            string k = ClassKey + ".GetDSOptions__" + marketID;
            OrderDS ds = (OrderDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new OrderDS();
                ds.PayMethod.Merge(new OrderDSTableAdapters.PayMethodTableAdapter().GetData());
                ds.Boxes.Merge(new OrderDSTableAdapters.BoxesTableAdapter().GetData());
                ds.Cards.Merge(new OrderDSTableAdapters.CardsTableAdapter().GetData());
                ds.OrderStatus.Merge(new OrderDSTableAdapters.OrderStatusTableAdapter().GetData());
                ds.AcceptChanges();
                SaveObjToCache(k, ds);
            }
            return (OrderDS)ds.Copy();
        }

        /// <summary>
        /// 从缓存中删除订单 (连同各顾客的订单列表)
        /// </summary>
        public void RemoveOrderCache(string orderID)
        {
            RemoveObjFromCache(OrderKey(orderID));
            RemoveObjAllFromCache(ClassKey + ".GetDSOrders__");
        }

        /// <summary>
        /// 从缓存中删除数据集中的各订单
        /// </summary>
        public void RemoveOrderCache(OrderDS order, string marketID)
        {
            foreach (OrderDS.OrderHeaderRow row in order.OrderHeader)
            {
                if (row.RowState != DataRowState.Deleted)
                    RemoveOrderCache(row.OrderID);
            }
        }
        #endregion

        #region 新订单
        private static OrderDS.OrderHeaderRow NewHeaderRow(OrderDS ds, string orderID, Guid customerGuid)
        {
            OrderDS.OrderHeaderRow header = (OrderDS.OrderHeaderRow)ds.OrderHeader.NewRow();
            header.OrderID = orderID;
            header.CustomerGUID = customerGuid;
            header.UserEMail = string.Empty;
            header.Status = "N";
            header.CreateDateTime = DateTime.Now;
            header.GoodsReceiverGUID = Guid.Empty;
            header.BillReceiverGUID = Guid.Empty;
            header.ExpressProviderID = -1;
            header.BoxID = string.Empty;
            header.CardID = string.Empty;
            header.GiftMessage = string.Empty;
            header.StockOutOperation = string.Empty;
            header.OrderCameForm = string.Empty;
            header.WWSCardNo = string.Empty;
            ds.OrderHeader.Rows.Add(header);
            return header;
        }

        private static OrderDS.BillRow NewBillRow(OrderDS ds, string orderID, string payMethodID)
        {
            OrderDS.BillRow bill = (OrderDS.BillRow)ds.Bill.NewRow();
            bill.OrderID = orderID;
            bill.PayMethodID = payMethodID;
            bill.BillTotalAmount = 0;
            bill.BillTotalPoints = 0;
            bill.ShippingCost = 0;
            bill.BoxCost = 0;
            bill.CardCost = 0;
            bill.OtherCost = 0;
            bill.CouponAmount = 0;
            bill.CouponPointValue = 0;
            bill.CouponPointAmount = 0;
            ds.Bill.Rows.Add(bill);
            return bill;
        }

        private static void SetProperty(OrderDS ds, string orderID, string key, string value)
        {
            OrderDS.OrderPropertyRow row = ds.OrderProperty.FindByOrderIDKey(orderID, key);
            if (row == null)
            {
                row = ds.OrderProperty.NewOrderPropertyRow();
                row.OrderID = orderID;
                row.Key = key;
                row.Value = value;
                ds.OrderProperty.AddOrderPropertyRow(row);
            }
            else
            {
                row.Value = value;
            }
        }

        /// <summary>
        /// 由购物车生成零售订单 (未保存, 草稿 N): 单价用购物车的价格 (含推广码的促销价);
        /// 没有促销、未降价的商品再打会员折扣 (discount 为折扣百分点, 成交价 = 单价 × (100 - discount) / 100);
        /// 账单合计为各明细小计之和. orderID 为空时生成新订单号, 否则重算这张订单
        /// </summary>
        public OrderDS GetDSNewOrderDetail(Guid machineGUID, Guid customerGuid, int discount, string marketID, string promotionCode, string payMethodID, bool useBirthDayDiscount, string orderID)
        {
            return NewOrderFromCart(machineGUID, customerGuid, discount, marketID, promotionCode, payMethodID, useBirthDayDiscount, orderID, false);
        }

        /// <summary>
        /// 由购物车生成批发订单 (未保存, 草稿 N): 单价用批发 (WWS) 价, 不用推广码; 会员折扣打在所有销售商品上
        /// </summary>
        public OrderDS GetDSWholeSaleOrderDetail(Guid machineGUID, Guid customerGuid, int discount, string marketID, string promotionCode, string payMethodID, bool useBirthDayDiscount, string orderID)
        {
            return NewOrderFromCart(machineGUID, customerGuid, discount, marketID, promotionCode, payMethodID, useBirthDayDiscount, orderID, true);
        }

        private OrderDS NewOrderFromCart(Guid machineGUID, Guid customerGuid, int discount, string marketID, string promotionCode, string payMethodID, bool useBirthDayDiscount, string orderID, bool wholeSale)
        {
            orderID = (orderID ?? string.Empty).Trim();
            OrderDS ds = orderID == string.Empty ? new OrderDS() : LoadOrder(orderID);
            if (orderID == string.Empty)
                orderID = GenNewOrderID(_Bran, marketID, "ORD");

            OrderDS.OrderHeaderRow header = ds.OrderHeader.Count > 0 ? ds.OrderHeader[0] : NewHeaderRow(ds, orderID, customerGuid);
            if (customerGuid != Guid.Empty)
                header.CustomerGUID = customerGuid;
            OrderDS.BillRow bill = ds.Bill.Count > 0 ? ds.Bill[0] : NewBillRow(ds, orderID, payMethodID);
            bill.PayMethodID = payMethodID;

            foreach (OrderDS.OrderDetailRow old in ds.OrderDetail.Select())
                old.Delete();
            if (new OrderDSTableAdapters.OrderDetailTableAdapter().Update(ds.OrderDetail) > 0)   // 旧明细随即删去: 调用方遍历明细时不会碰到已删的行
                RemoveOrderCache(orderID);

            ShoppingCartDS cart = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(machineGUID, marketID, wholeSale, customerGuid,
                wholeSale ? string.Empty : promotionCode, useBirthDayDiscount);
            decimal amount = 0, points = 0;
            foreach (ShoppingCartDS.ShoppingCartRow item in cart.ShoppingCart)
            {
                if (item["Cancel"].ToString() == "X" || item.Qty <= 0)
                    continue;
                bool sale = item.Type == "G" || item.Type == "B" || item.Type == "X";
                string promotionID = item["PromationID"].ToString();
                bool memberDiscount = sale && discount > 0 && (wholeSale || (promotionID.Trim() == string.Empty && item.NewPrice == item.OriginPrice));
                decimal price = memberDiscount ? Math.Round(item.NewPrice * (100 - discount) / 100, 2) : item.NewPrice;
                decimal alipay = memberDiscount ? Math.Round(item.AlipaySubTotalAmount * (100 - discount) / 100, 2) : item.AlipaySubTotalAmount;

                OrderDS.OrderDetailRow row = (OrderDS.OrderDetailRow)ds.OrderDetail.Rows.Find(new object[] { orderID, item.ProductID, item.Type, "S" });
                if (row == null)
                {
                    row = ds.OrderDetail.NewOrderDetailRow();
                    row.OrderID = orderID;
                    row.ProductID = item.ProductID;
                    row.Type = item.Type;
                    row.SaleOrReturn = "S";
                    row.Qty = 0;
                    row.SubTotalAmount = 0;
                    row.AlipayAmount = 0;
                    row.SubTotalPoint = 0;
                    row.OriginPrice = item.OriginPrice;
                    row.NewPrice = item.NewPrice;
                    row.PackagePrice = item.NewPrice;
                    row.PromotionID = promotionID;
                    row.MemberDiscountEnable = memberDiscount ? "Y" : "N";
                    row.ShipID = item["ShipTo"].ToString();
                    row.Brand = item["BrandID"].ToString() == string.Empty ? _Bran : item.BrandID;
                    row.Market = marketID;
                    ds.OrderDetail.Rows.Add(row);
                }
                row.Qty += item.Qty;
                row.SubTotalAmount += price * item.Qty;
                row.AlipayAmount += alipay;
                row.SubTotalPoint += item.SubTotalPoint;
                row.FinialPrice = Math.Round(row.SubTotalAmount / row.Qty, 2);
                row.UnitPoint = Math.Round(row.SubTotalPoint / row.Qty, 2);
                amount += price * item.Qty;
                points += item.SubTotalPoint;
            }
            bill.BillTotalAmount = amount;
            bill.BillTotalPoints = points;

            SetProperty(ds, orderID, "PROMO", wholeSale ? string.Empty : (promotionCode ?? string.Empty));
            SetProperty(ds, orderID, "USBRT", useBirthDayDiscount ? "Y" : "N");
            SetProperty(ds, orderID, "DISCT", discount.ToString());
            SetProperty(ds, orderID, "CType", wholeSale ? "W" : "R");
            return ds;
        }

        /// <summary>
        /// 订单合计: 各明细小计 + 运费 + 贺卡费 + 手续费 + 现金余额抵用 (BoxCost, 为负) - 优惠券 - 积分抵用金额, 不小于 0;
        /// 积分合计: 各明细积分 + 抵用的积分 (用积分付运费时再加 500)
        /// </summary>
        internal static void CalcBillTotal(OrderDS ds)
        {
            OrderDS.BillRow bill = ds.Bill[0];
            decimal amount = 0, points = 0;
            foreach (OrderDS.OrderDetailRow row in ds.OrderDetail)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                amount += row.IsNull("SubTotalAmount") ? 0 : row.SubTotalAmount;
                points += row.IsNull("SubTotalPoint") ? 0 : row.SubTotalPoint;
            }
            amount += Value(bill, "ShippingCost") + Value(bill, "CardCost") + Value(bill, "OtherCost") + Value(bill, "BoxCost")
                - Value(bill, "CouponAmount") - Value(bill, "CouponPointAmount");
            points += Value(bill, "CouponPointValue");
            OrderDS.OrderPropertyRow upfsf = ds.OrderProperty.FindByOrderIDKey(bill.OrderID, "UPFSF");
            if (upfsf != null && upfsf.Value == "Y")
                points += 500;
            bill.BillTotalAmount = amount < 0 ? 0 : amount;
            bill.BillTotalPoints = points;
        }

        private static decimal Value(DataRow row, string column)
        {
            return row.IsNull(column) ? 0 : Convert.ToDecimal(row[column]);
        }

        /// <summary>
        /// 确认新订单: 草稿置为待付款 (B), 记下支付方式和贺卡费, 算出账单合计后保存;
        /// 记下用过的推广码, 用了现金余额 (BoxCost 为负) 时记一笔付款, 写订单日志
        /// </summary>
        public void ConfirmNewOrder(OrderDS orderDS, string marketID, Guid machineGUID, int discount, string promotionCode, string paymenttype, bool useBirthDayDiscount)
        {
            OrderDS.OrderHeaderRow header = orderDS.OrderHeader[0];
            string orderID = header.OrderID;
            if (header.IsNull("Status") || header.Status == "N" || header.Status.Trim() == string.Empty)
                header.Status = "B";
            OrderDS.BillRow bill = orderDS.Bill[0];
            if (!string.IsNullOrEmpty(paymenttype))
                bill.PayMethodID = paymenttype;
            if (!header.IsNull("CardID") && header.CardID != string.Empty && Value(bill, "CardCost") == 0)
            {
                OrderDS.CardsRow card = GetDSOptions(marketID).Cards.FindByCardID(header.CardID);
                if (card != null && !card.IsNull("Price"))
                    bill.CardCost = card.Price;
            }
            CalcBillTotal(orderDS);
            UpdateOrderInformation(orderDS, marketID);

            Guid customerGuid = header.IsNull("CustomerGUID") ? Guid.Empty : header.CustomerGUID;
            if (!string.IsNullOrEmpty(promotionCode) && customerGuid != Guid.Empty)
            {
                new PromotionDSTableAdapters.UsedPromotionCodeLogTableAdapter().Insert(customerGuid, promotionCode.Trim(), orderID);
                PromotionManager.Instance.Refresh(customerGuid);
            }
            if (Value(bill, "BoxCost") < 0 && customerGuid != Guid.Empty)
            {
                OrderDS cash = new OrderDS();
                OrderDS.CashBalanceHeadRow head = (OrderDS.CashBalanceHeadRow)cash.CashBalanceHead.NewRow();
                head.TxntID = ("P" + orderID).Length > 20 ? ("P" + orderID).Substring(0, 20) : "P" + orderID;
                head.CustomerGUID = customerGuid;
                head.Status = "Y";
                head.NewOrderID = orderID;
                head.CreateDate = DateTime.Now;
                cash.CashBalanceHead.Rows.Add(head);
                OrderDS.CashBalanceDetailRow line = (OrderDS.CashBalanceDetailRow)cash.CashBalanceDetail.NewRow();
                line.TxntID = head.TxntID;
                line.Type = "PAY";
                line.OrderID = orderID;
                line.ProductID = string.Empty;
                line.Qty = 0;
                line.Amount = bill.BoxCost;
                line.TtlAmount = bill.BoxCost;
                line.Remark = string.Empty;
                cash.CashBalanceDetail.Rows.Add(line);
                new OrderDSTableAdapters.CashBalanceHeadTableAdapter().Update(cash.CashBalanceHead);
                new OrderDSTableAdapters.CashBalanceDetailTableAdapter().Update(cash.CashBalanceDetail);
                RefreshCashBalance(orderID);
            }
            SaveDTProcessLog(marketID, _Bran, orderID, "订单确认, 金额 " + bill.BillTotalAmount.ToString("0.00"), "系统", "N");
        }

        /// <summary>
        /// 保存修改后的订单 (头、明细、账单、属性); 订单取消时退回付款用的现金余额
        /// </summary>
        public void UpdateOrderInformation(OrderDS order, string marketID)
        {
            new OrderDSTableAdapters.OrderHeaderTableAdapter().Update(order.OrderHeader);
            new OrderDSTableAdapters.OrderDetailTableAdapter().Update(order.OrderDetail);
            new OrderDSTableAdapters.BillTableAdapter().Update(order.Bill);
            new OrderDSTableAdapters.OrderPropertyTableAdapter().Update(order.OrderProperty);
            order.AcceptChanges();
            foreach (OrderDS.OrderHeaderRow header in order.OrderHeader)
            {
                if (!header.IsNull("Status") && header.Status == "X")
                    CancelCashBalance(header.OrderID);
                RemoveOrderCache(header.OrderID);
            }
        }

        /// <summary>
        /// 改订单状态; 取消 (X) 时退回付款用的现金余额
        /// </summary>
        public void UpdateOrderStatus(string brandID, string marketID, string orderID, string status)
        {
            new OrderDSTableAdapters.OrderHeaderTableAdapter().UpdateStatus(orderID, status);
            if (status == "X")
                CancelCashBalance(orderID);
            RemoveOrderCache(orderID);
            SaveDTProcessLog(marketID, brandID, orderID, "订单状态: " + status, "系统", "N");
        }

        /// <summary>
        /// 取消的订单付款用的现金余额交易置为无效
        /// </summary>
        private void CancelCashBalance(string orderID)
        {
            if (new OrderDSTableAdapters.CashBalanceHeadTableAdapter().CancelByNewOrderID(orderID) > 0)
                RefreshCashBalance(orderID);
        }

        /// <summary>
        /// 订单中的商品换成另一个 SKU (未付款前): 同款同色 (只换尺码) 保持原价, 否则按新商品的现价 (会员级别) 以原来的折扣率重算;
        /// 数量不变, 账单合计随之更新; 返回换了的明细行数 (订单已付款或没有此商品时为 0)
        /// </summary>
        public int UpdateOrderDetail(string brandID, string marketID, Guid customerGUID, string customerLevelID, string orderID, string oldSku, string newSku)
        {
            OrderDS ds = LoadOrder(orderID);
            if (ds.OrderHeader.Count == 0 || oldSku == newSku)
                return 0;
            string status = ds.OrderHeader[0].IsNull("Status") ? string.Empty : ds.OrderHeader[0].Status;
            if (status != "N" && status != "A" && status != "B")
                return 0;
            int count = 0;
            foreach (OrderDS.OrderDetailRow row in ds.OrderDetail.Select("ProductID = '" + oldSku.Replace("'", "''") + "' AND SaleOrReturn = 'S'"))
            {
                if (ds.OrderDetail.Rows.Find(new object[] { orderID, newSku, row.Type, "S" }) != null)
                    continue;
                OrderDS.OrderDetailRow copy = ds.OrderDetail.NewOrderDetailRow();
                copy.ItemArray = row.ItemArray;
                copy.ProductID = newSku;
                bool sameStyleColor = oldSku.Length >= 11 && newSku.Length >= 11 && oldSku.Substring(0, 11) == newSku.Substring(0, 11);
                if (!sameStyleColor && row.Type != "P")
                {
                    object price = new OrderDSTableAdapters.OrderDetailTableAdapter().GetCurrentPrice(newSku, marketID, customerLevelID);
                    if (price == null)
                        continue;
                    decimal rate = Value(row, "NewPrice") == 0 ? 1 : Value(row, "FinialPrice") / Value(row, "NewPrice");
                    copy.OriginPrice = Convert.ToDecimal(price);
                    copy.NewPrice = Convert.ToDecimal(price);
                    copy.PackagePrice = copy.NewPrice;
                    copy.FinialPrice = Math.Round(copy.NewPrice * rate, 2);
                    copy.SubTotalAmount = copy.FinialPrice * copy.Qty;
                    copy.AlipayAmount = copy.SubTotalAmount;
                }
                row.Delete();
                ds.OrderDetail.Rows.Add(copy);
                count++;
            }
            if (count == 0)
                return 0;
            if (ds.Bill.Count > 0)
                CalcBillTotal(ds);
            new OrderDSTableAdapters.OrderDetailTableAdapter().Update(ds.OrderDetail);
            new OrderDSTableAdapters.BillTableAdapter().Update(ds.Bill);
            RemoveOrderCache(orderID);
            SaveDTProcessLog(marketID, brandID, orderID, "商品 " + oldSku + " 换成 " + newSku, "系统", "Y");
            return count;
        }

        /// <summary>
        /// 订单用优惠券 (电子币) 抵用: 订单还没用过且金额够时, 优惠券金额记入账单并从合计中扣除, 返回 true; 否则不改, 返回 false
        /// </summary>
        public bool UseEmoney(string orderID, decimal coupon)
        {
            OrderDS.BillDataTable dt = GetDTBillWithOutMergeOrder(orderID);
            if (dt.Count == 0 || coupon <= 0 || Value(dt[0], "CouponAmount") > 0 || coupon > Value(dt[0], "BillTotalAmount"))
                return false;
            dt[0].CouponAmount = coupon;
            dt[0].BillTotalAmount = Value(dt[0], "BillTotalAmount") - coupon;
            new OrderDSTableAdapters.BillTableAdapter().Update(dt);
            RemoveOrderCache(orderID);
            SaveDTProcessLog(_Makt, _Bran, orderID, "使用优惠券 金额为：" + coupon.ToString("0.00"), "系统", "N");
            return true;
        }

        /// <summary>
        /// 写入 (或改写) 订单的一个属性
        /// </summary>
        public void SaveOrderPropertye(string orderID, string key, string value)
        {
            new OrderDSTableAdapters.OrderPropertyTableAdapter().Save(orderID, key, value);
            RemoveOrderCache(orderID);
        }
        #endregion

        #region 订单日志
        /// <summary>
        /// 订单的处理日志 (说明、备注), 先写的在前
        /// </summary>
        public OrderDS.ProcessLogDataTable GetDTProcessLog(string marketID, string brandID, string orderID)
        {
            return new OrderDSTableAdapters.ProcessLogTableAdapter().GetDataByOrderID(marketID, brandID, orderID);
        }

        /// <summary>
        /// 写一条订单处理日志 (isShow: Y 顾客可见)
        /// </summary>
        public void SaveDTProcessLog(string marketID, string brandID, string orderID, string content, string operatorName, string isShow)
        {
            new OrderDSTableAdapters.ProcessLogTableAdapter().Insert(marketID, brandID, orderID, content, operatorName, isShow);
        }
        #endregion

        #region 现金余额
        private string CashBalanceKey(Guid customerGuid)
        {
            return ClassKey + ".GetDSCashBalanceByCustomerID__" + customerGuid.ToString();
        }

        /// <summary>
        /// 某顾客的现金余额交易 (头与明细); 余额为有效 (Y) 交易的明细金额之和
        /// </summary>
        public OrderDS GetDSCashBalanceByCustomerID(Guid customerGuid)
        {
            string k = CashBalanceKey(customerGuid);
            OrderDS ds = (OrderDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new OrderDS();
                ds.CashBalanceHead.Merge(new OrderDSTableAdapters.CashBalanceHeadTableAdapter().GetDataByCustomerGUID(customerGuid));
                ds.CashBalanceDetail.Merge(new OrderDSTableAdapters.CashBalanceDetailTableAdapter().GetDataByCustomerGUID(customerGuid));
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 一笔现金余额交易 (头与明细)
        /// </summary>
        public OrderDS GetDSCashBalanceByTxntID(string txntID)
        {
            OrderDS ds = new OrderDS();
            ds.CashBalanceHead.Merge(new OrderDSTableAdapters.CashBalanceHeadTableAdapter().GetDataByTxntID(txntID));
            ds.CashBalanceDetail.Merge(new OrderDSTableAdapters.CashBalanceDetailTableAdapter().GetDataByTxntID(txntID));
            return ds;
        }

        /// <summary>
        /// 清除订单所属顾客的现金余额缓存
        /// </summary>
        public void RefreshCashBalance(string orderID)
        {
            object customer = new OrderDSTableAdapters.CashBalanceHeadTableAdapter().GetCustomerGUIDByOrderID(orderID);
            if (customer != null)
                RemoveObjFromCache(CashBalanceKey(customer is Guid ? (Guid)customer : new Guid(customer.ToString())));
        }
        #endregion
    }
}
