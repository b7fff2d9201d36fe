/*
 * Holds the order domain in one in-memory dataset: headers, detail lines, bills, properties, cash
 * balance transactions, lookup lists and logistics views. It also holds the adapters that fill,
 * query and write these tables with MySQL-dialect SQL. Tables declare their columns in a
 * space-separated spec with optional ':type' suffixes, and some also name key columns that back
 * their Find methods. The constructor links OrderHeader to OrderDetail and OrderStatus to
 * OrderHeader, so a header row can reach its lines and its status description. Adapters bind
 * arguments by position to @p0, @p1 and so on, and several customer queries take the market from
 * characters 4 and 5 of the order ID and skip draft orders with status N.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 订单
    /// </summary>
    public partial class OrderDS : EntityDataSet
    {
        /// <summary>
        /// The accessors below look tables up by name, not by their position in this list, so each
        /// property's string must match the name passed in that table's constructor or the property
        /// returns null.
        /// </summary>
        public OrderDS() : base("OrderDS",
            new OrderListDataTable(), new BillDataTable(), new BirthDayOrdersDataTable(), new BoxesDataTable(),
            new CardsDataTable(), new CashBalanceDetailDataTable(), new CashBalanceHeadDataTable(),
            new OrderBatchDataTable(), new OrderDetailDataTable(), new OrderHeaderDataTable(), new OrderStatusDataTable(),
            new OrderPickingDataTable(), new OrderProcessInfoDataTable(), new OrderPropertyDataTable(),
            new OrderReasonDataTable(), new PayMethodDataTable(), new ProcessLogDataTable(),
            new es_office_order_conShow1DataTable())
        {
            // Arguments run relation name, parent table and column, then child table and column,
            // as shown by GetOrderDetailRows using GetChildRows and OrderStatusRow using
            // GetParentRow with these names.
            Relation("FK_OrderHeader_OrderDetail", "OrderHeader", "OrderID", "OrderDetail", "OrderID");
            // OrderStatus is the parent here, so a header's Status value resolves to the
            // OrderStatus row that carries its Description.
            Relation("FK_OrderStatus_OrderHeader", "OrderStatus", "Status", "OrderHeader", "Status");
        }

        public OrderListDataTable OrderList
        {
            get { return (OrderListDataTable)Tables["OrderList"]; }
        }

        public BillDataTable Bill
        {
            get { return (BillDataTable)Tables["Bill"]; }
        }

        public BirthDayOrdersDataTable BirthDayOrders
        {
            get { return (BirthDayOrdersDataTable)Tables["BirthDayOrders"]; }
        }

        public BoxesDataTable Boxes
        {
            get { return (BoxesDataTable)Tables["Boxes"]; }
        }

        public CardsDataTable Cards
        {
            get { return (CardsDataTable)Tables["Cards"]; }
        }

        public CashBalanceDetailDataTable CashBalanceDetail
        {
            get { return (CashBalanceDetailDataTable)Tables["CashBalanceDetail"]; }
        }

        public CashBalanceHeadDataTable CashBalanceHead
        {
            get { return (CashBalanceHeadDataTable)Tables["CashBalanceHead"]; }
        }

        public OrderBatchDataTable OrderBatch
        {
            get { return (OrderBatchDataTable)Tables["OrderBatch"]; }
        }

        public OrderDetailDataTable OrderDetail
        {
            get { return (OrderDetailDataTable)Tables["OrderDetail"]; }
        }

        public OrderHeaderDataTable OrderHeader
        {
            get { return (OrderHeaderDataTable)Tables["OrderHeader"]; }
        }

        public OrderStatusDataTable OrderStatus
        {
            get { return (OrderStatusDataTable)Tables["OrderStatus"]; }
        }

        public OrderPickingDataTable OrderPicking
        {
            get { return (OrderPickingDataTable)Tables["OrderPicking"]; }
        }

        public OrderProcessInfoDataTable OrderProcessInfo
        {
            get { return (OrderProcessInfoDataTable)Tables["OrderProcessInfo"]; }
        }

        public OrderPropertyDataTable OrderProperty
        {
            get { return (OrderPropertyDataTable)Tables["OrderProperty"]; }
        }

        public OrderReasonDataTable OrderReason
        {
            get { return (OrderReasonDataTable)Tables["OrderReason"]; }
        }

        public PayMethodDataTable PayMethod
        {
            get { return (PayMethodDataTable)Tables["PayMethod"]; }
        }

        public ProcessLogDataTable ProcessLog
        {
            get { return (ProcessLogDataTable)Tables["ProcessLog"]; }
        }

        public es_office_order_conShow1DataTable es_office_order_conShow1
        {
            get { return (es_office_order_conShow1DataTable)Tables["es_office_order_conShow1"]; }
        }

        public class OrderListDataTable : EntityTable<OrderListRow>
        {
            /// <summary>
            /// OrderList is a flat listing with its own Status and OrderStatus columns and no
            /// relation to OrderHeader, so editing a header row does not change any OrderList row.
            /// </summary>
            public OrderListDataTable() : base("OrderList",
                "OrderID UserName Date:DateTime PaymentDate:DateTime CompleteDate:DateTime Qty:int Amount:decimal Status PayMethod Receiver " +
                "LocationStatus ParentOrderID ErrorBit ErrorDesc Hold OrderStatus WWSCustomerGUID CustomerGUID IdentifierColor ExpressCompany")
            {
            }
        }

        public class OrderListRow : EntityRow
        {
            internal OrderListRow(System.Data.DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class BillDataTable : EntityTable<BillRow>
        {
            /// <summary>
            /// The trailing "OrderID" names the key column, and FindByOrderID passes a single value
            /// for it.
            /// </summary>
            public BillDataTable() : base("Bill",
                "OrderID PayMethodID BillTotalAmount:decimal BillTotalPoints:decimal ShippingCost:decimal BoxCost:decimal " +
                "CardCost:decimal OtherCost:decimal CouponAmount:decimal CouponPointValue:decimal CouponPointAmount:decimal", "OrderID")
            {
            }

            public BillRow FindByOrderID(string orderID) { return FindRow(orderID); }
        }

        public class BillRow : EntityRow
        {
            internal BillRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each accessor's Get&lt;T&gt; uses the type from the column's suffix in
            /// BillDataTable, e.g. BillTotalAmount is ':decimal' and is read with
            /// Get&lt;decimal&gt;, so change both together.
            /// </summary>
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string PayMethodID { get { return Get<string>("PayMethodID"); } set { this["PayMethodID"] = value; } }
            public decimal BillTotalAmount { get { return Get<decimal>("BillTotalAmount"); } set { this["BillTotalAmount"] = value; } }
            public decimal BillTotalPoints { get { return Get<decimal>("BillTotalPoints"); } set { this["BillTotalPoints"] = value; } }
            public decimal ShippingCost { get { return Get<decimal>("ShippingCost"); } set { this["ShippingCost"] = value; } }
            public decimal BoxCost { get { return Get<decimal>("BoxCost"); } set { this["BoxCost"] = value; } }
            public decimal CardCost { get { return Get<decimal>("CardCost"); } set { this["CardCost"] = value; } }
            public decimal OtherCost { get { return Get<decimal>("OtherCost"); } set { this["OtherCost"] = value; } }
            public decimal CouponAmount { get { return Get<decimal>("CouponAmount"); } set { this["CouponAmount"] = value; } }
            public decimal CouponPointValue { get { return Get<decimal>("CouponPointValue"); } set { this["CouponPointValue"] = value; } }
            public decimal CouponPointAmount { get { return Get<decimal>("CouponPointAmount"); } set { this["CouponPointAmount"] = value; } }
        }

        public class BirthDayOrdersDataTable : EntityTable<BirthDayOrdersRow>
        {
            /// <summary>
            /// CreateDateTime is the column that BirthDayOrdersTableAdapter filters on to keep only
            /// the last year of orders.
            /// </summary>
            public BirthDayOrdersDataTable() : base("BirthDayOrders", "OrderID CustomerGUID:Guid CreateDateTime:DateTime")
            {
            }
        }

        public class BirthDayOrdersRow : EntityRow
        {
            internal BirthDayOrdersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public DateTime CreateDateTime { get { return Get<DateTime>("CreateDateTime"); } set { this["CreateDateTime"] = value; } }
        }

        public class BoxesDataTable : EntityTable<BoxesRow>
        {
            /// <summary>
            /// BoxesTableAdapter loads every box sorted by BoxID, and FindByBoxID then looks one up
            /// by the key column named in the third argument.
            /// </summary>
            public BoxesDataTable() : base("Boxes", "BoxID Name Price:decimal", "BoxID")
            {
            }

            public BoxesRow FindByBoxID(string boxID) { return FindRow(boxID); }
        }

        public class BoxesRow : EntityRow
        {
            internal BoxesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BoxID { get { return Get<string>("BoxID"); } set { this["BoxID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
            public decimal Price { get { return Get<decimal>("Price"); } set { this["Price"] = value; } }
        }

        public class CardsDataTable : EntityTable<CardsRow>
        {
            /// <summary>
            /// Same shape and key pattern as Boxes, but keyed on CardID.
            /// </summary>
            public CardsDataTable() : base("Cards", "CardID Name Price:decimal", "CardID")
            {
            }

            public CardsRow FindByCardID(string cardID) { return FindRow(cardID); }
        }

        public class CardsRow : EntityRow
        {
            internal CardsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CardID { get { return Get<string>("CardID"); } set { this["CardID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
            public decimal Price { get { return Get<decimal>("Price"); } set { this["Price"] = value; } }
        }

        public class CashBalanceDetailDataTable : EntityTable<CashBalanceDetailRow>
        {
            /// <summary>
            /// Detail rows belong to a CashBalanceHead through TxntID, but no relation links the
            /// two tables in this dataset, so the adapters join them in SQL instead.
            /// </summary>
            public CashBalanceDetailDataTable() : base("CashBalanceDetail", "TxntID Type OrderID ProductID Qty:int Amount:decimal TtlAmount:decimal Remark")
            {
            }
        }

        public class CashBalanceDetailRow : EntityRow
        {
            internal CashBalanceDetailRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TxntID { get { return Get<string>("TxntID"); } set { this["TxntID"] = value; } }
            public string Type { get { return Get<string>("Type"); } set { this["Type"] = value; } }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public decimal Amount { get { return Get<decimal>("Amount"); } set { this["Amount"] = value; } }
            public decimal TtlAmount { get { return Get<decimal>("TtlAmount"); } set { this["TtlAmount"] = value; } }
            public string Remark { get { return Get<string>("Remark"); } set { this["Remark"] = value; } }
            /// <summary>
            /// Only Amount and Remark offer null checks among the detail columns; call IsAmountNull
            /// first to tell a missing amount apart from whatever Get returns for a null cell.
            /// </summary>
            public bool IsAmountNull() { return IsNull("Amount"); }
            public bool IsRemarkNull() { return IsNull("Remark"); }
        }

        public class CashBalanceHeadDataTable : EntityTable<CashBalanceHeadRow>
        {
            /// <summary>
            /// OrderID and NewOrderID both refer to orders: CancelByNewOrderID matches NewOrderID
            /// only, while GetCustomerGUIDByOrderID checks either column.
            /// </summary>
            public CashBalanceHeadDataTable() : base("CashBalanceHead", "TxntID CustomerGUID:Guid Status OrderID NewOrderID CreateDate:DateTime")
            {
            }
        }

        public class CashBalanceHeadRow : EntityRow
        {
            internal CashBalanceHeadRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TxntID { get { return Get<string>("TxntID"); } set { this["TxntID"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string NewOrderID { get { return Get<string>("NewOrderID"); } set { this["NewOrderID"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public bool IsOrderIDNull() { return IsNull("OrderID"); }
            public bool IsNewOrderIDNull() { return IsNull("NewOrderID"); }
            public bool IsCreateDateNull() { return IsNull("CreateDate"); }
        }

        public class OrderBatchDataTable : EntityTable<OrderBatchRow>
        {
            /// <summary>
            /// No key columns are declared, so one order may have several batch rows.
            /// </summary>
            public OrderBatchDataTable() : base("OrderBatch", "OrderID BatchID")
            {
            }
        }

        public class OrderBatchRow : EntityRow
        {
            internal OrderBatchRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string BatchID { get { return Get<string>("BatchID"); } set { this["BatchID"] = value; } }
        }

        public class OrderDetailDataTable : EntityTable<OrderDetailRow>
        {
            /// <summary>
            /// The four-column key lets one order hold the same ProductID more than once only when
            /// Type or SaleOrReturn differs, e.g. a sale line and a return line for one SKU.
            /// </summary>
            public OrderDetailDataTable() : base("OrderDetail",
                "OrderID ProductID Type SaleOrReturn Qty:int OriginPrice:decimal NewPrice:decimal FinialPrice:decimal " +
                "PackagePrice:decimal SubTotalAmount:decimal AlipayAmount:decimal UnitPoint:decimal SubTotalPoint:decimal " +
                "PromotionID MemberDiscountEnable ShipID Brand Market", "OrderID ProductID Type SaleOrReturn")
            {
            }

            /// <summary>
            /// NewRow builds a detached row with this table's columns; the row is not part of the
            /// table until it is added to Rows.
            /// </summary>
            public OrderDetailRow NewOrderDetailRow() { return (OrderDetailRow)NewRow(); }
        }

        public class OrderDetailRow : EntityRow
        {
            internal OrderDetailRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string Type { get { return Get<string>("Type"); } set { this["Type"] = value; } }
            public string SaleOrReturn { get { return Get<string>("SaleOrReturn"); } set { this["SaleOrReturn"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public decimal OriginPrice { get { return Get<decimal>("OriginPrice"); } set { this["OriginPrice"] = value; } }
            public decimal NewPrice { get { return Get<decimal>("NewPrice"); } set { this["NewPrice"] = value; } }
            public decimal FinialPrice { get { return Get<decimal>("FinialPrice"); } set { this["FinialPrice"] = value; } }
            public decimal PackagePrice { get { return Get<decimal>("PackagePrice"); } set { this["PackagePrice"] = value; } }
            public decimal SubTotalAmount { get { return Get<decimal>("SubTotalAmount"); } set { this["SubTotalAmount"] = value; } }
            public decimal AlipayAmount { get { return Get<decimal>("AlipayAmount"); } set { this["AlipayAmount"] = value; } }
            public decimal UnitPoint { get { return Get<decimal>("UnitPoint"); } set { this["UnitPoint"] = value; } }
            public decimal SubTotalPoint { get { return Get<decimal>("SubTotalPoint"); } set { this["SubTotalPoint"] = value; } }
            public string PromotionID { get { return Get<string>("PromotionID"); } set { this["PromotionID"] = value; } }
            public string MemberDiscountEnable { get { return Get<string>("MemberDiscountEnable"); } set { this["MemberDiscountEnable"] = value; } }
            public string ShipID { get { return Get<string>("ShipID"); } set { this["ShipID"] = value; } }
            public string Brand { get { return Get<string>("Brand"); } set { this["Brand"] = value; } }
            public string Market { get { return Get<string>("Market"); } set { this["Market"] = value; } }
        }

        public class OrderHeaderDataTable : EntityTable<OrderHeaderRow>
        {
            /// <summary>
            /// OrderID is the key, and it is also the parent column of FK_OrderHeader_OrderDetail.
            /// </summary>
            public OrderHeaderDataTable() : base("OrderHeader",
                "OrderID CustomerGUID:Guid UserEMail Status CreateDateTime:DateTime PaymentDateTime:DateTime " +
                "GoodsReceiverGUID:Guid BillReceiverGUID:Guid ExpressProviderID:int BoxID CardID GiftMessage StockOutOperation " +
                "OrderCameForm WWSCardNo WWSApplicationFormGUID:Guid", "OrderID")
            {
            }

        }

        public class OrderHeaderRow : EntityRow
        {
            internal OrderHeaderRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string UserEMail { get { return Get<string>("UserEMail"); } set { this["UserEMail"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public DateTime CreateDateTime { get { return Get<DateTime>("CreateDateTime"); } set { this["CreateDateTime"] = value; } }
            public DateTime PaymentDateTime { get { return Get<DateTime>("PaymentDateTime"); } set { this["PaymentDateTime"] = value; } }
            public Guid GoodsReceiverGUID { get { return Get<Guid>("GoodsReceiverGUID"); } set { this["GoodsReceiverGUID"] = value; } }
            public Guid BillReceiverGUID { get { return Get<Guid>("BillReceiverGUID"); } set { this["BillReceiverGUID"] = value; } }
            public int ExpressProviderID { get { return Get<int>("ExpressProviderID"); } set { this["ExpressProviderID"] = value; } }
            public string BoxID { get { return Get<string>("BoxID"); } set { this["BoxID"] = value; } }
            public string CardID { get { return Get<string>("CardID"); } set { this["CardID"] = value; } }
            public string GiftMessage { get { return Get<string>("GiftMessage"); } set { this["GiftMessage"] = value; } }
            public string StockOutOperation { get { return Get<string>("StockOutOperation"); } set { this["StockOutOperation"] = value; } }
            public string OrderCameForm { get { return Get<string>("OrderCameForm"); } set { this["OrderCameForm"] = value; } }
            public string WWSCardNo { get { return Get<string>("WWSCardNo"); } set { this["WWSCardNo"] = value; } }
            public Guid WWSApplicationFormGUID { get { return Get<Guid>("WWSApplicationFormGUID"); } set { this["WWSApplicationFormGUID"] = value; } }
            /// <summary>
            /// Check these before reading the matching Guid accessors when a header may have no
            /// goods receiver or no application form.
            /// </summary>
            public bool IsGoodsReceiverGUIDNull() { return IsNull("GoodsReceiverGUID"); }
            public bool IsWWSApplicationFormGUIDNull() { return IsNull("WWSApplicationFormGUID"); }
            /// <summary>
            /// Follows the relation set up in the OrderDS constructor, so it returns only detail
            /// rows loaded into this same dataset, and an empty array when none are loaded;
            /// Array.ConvertAll casts each plain DataRow back to OrderDetailRow.
            /// </summary>
            public OrderDetailRow[] GetOrderDetailRows() { return Array.ConvertAll(GetChildRows("FK_OrderHeader_OrderDetail"), r => (OrderDetailRow)r); }
            /// <summary>
            /// Returns the OrderStatus row whose Status equals this header's Status, and null when
            /// OrderStatus was not filled or has no matching status.
            /// </summary>
            public OrderStatusRow OrderStatusRow { get { return (OrderStatusRow)GetParentRow("FK_OrderStatus_OrderHeader"); } }
        }

        public class OrderStatusDataTable : EntityTable<OrderStatusRow>
        {
            /// <summary>
            /// Status is the parent column of FK_OrderStatus_OrderHeader, which maps each header to
            /// its status description.
            /// </summary>
            public OrderStatusDataTable() : base("OrderStatus", "Status Description")
            {
            }
        }

        public class OrderStatusRow : EntityRow
        {
            internal OrderStatusRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
        }

        public class OrderPickingDataTable : EntityTable<OrderPickingRow>
        {
            /// <summary>
            /// Each row is one product at one Location; OrderPickingTableAdapter returns these rows
            /// sorted by Location and then ProductID.
            /// </summary>
            public OrderPickingDataTable() : base("OrderPicking", "OrderID ProductID Location Qty:int PickedQty:int")
            {
            }
        }

        public class OrderPickingRow : EntityRow
        {
            internal OrderPickingRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string Location { get { return Get<string>("Location"); } set { this["Location"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public int PickedQty { get { return Get<int>("PickedQty"); } set { this["PickedQty"] = value; } }
        }

        public class OrderProcessInfoDataTable : EntityTable<OrderProcessInfoRow>
        {
            /// <summary>
            /// The lower-case names step, info and date must match the adapter's SELECT list
            /// exactly, because that query names its columns instead of using *.
            /// </summary>
            public OrderProcessInfoDataTable() : base("OrderProcessInfo", "step:int info date:DateTime")
            {
            }
        }

        public class OrderProcessInfoRow : EntityRow
        {
            internal OrderProcessInfoRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int step { get { return Get<int>("step"); } set { this["step"] = value; } }
            public string info { get { return Get<string>("info"); } set { this["info"] = value; } }
            public DateTime date { get { return Get<DateTime>("date"); } set { this["date"] = value; } }
        }

        public class OrderPropertyDataTable : EntityTable<OrderPropertyRow>
        {
            /// <summary>
            /// The two key columns allow one value per Key for each order, and FindByOrderIDKey
            /// passes them in this same order.
            /// </summary>
            public OrderPropertyDataTable() : base("OrderProperty", "OrderID Key Value", "OrderID Key")
            {
            }

            public OrderPropertyRow NewOrderPropertyRow() { return (OrderPropertyRow)NewRow(); }
            /// <summary>
            /// A row built with NewOrderPropertyRow stays outside the table until it is passed
            /// here.
            /// </summary>
            public void AddOrderPropertyRow(OrderPropertyRow row) { Rows.Add(row); }
            public OrderPropertyRow FindByOrderIDKey(string orderID, string key) { return FindRow(orderID, key); }
        }

        public class OrderPropertyRow : EntityRow
        {
            internal OrderPropertyRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string Key { get { return Get<string>("Key"); } set { this["Key"] = value; } }
            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
        }

        public class OrderReasonDataTable : EntityTable<OrderReasonRow>
        {
            /// <summary>
            /// ReasonID is long, which matches GetDataByReasonID's parameter. Once the base
            /// constructor has built the columns, each flag column is limited to one character, so
            /// assigning a longer string to one of them throws. Each name in the loop must be
            /// spelled as in this spec, because Columns[flag] is null for an unknown name.
            /// </summary>
            public OrderReasonDataTable() : base("OrderReason", "ReasonID:long Premium Promotion Member Birthday Package PremiumGuid:Guid PromotionID")
            {
                // 单字符的列是原因标记 (Y 或某个代码), 调用方按 MaxLength == 1 认出它们
                foreach (string flag in new[] { "Premium", "Promotion", "Member", "Birthday", "Package" })
                    Columns[flag].MaxLength = 1;
            }
        }

        public class OrderReasonRow : EntityRow
        {
            internal OrderReasonRow(DataRowBuilder builder) : base(builder)
            {
            }

            public long ReasonID { get { return Get<long>("ReasonID"); } set { this["ReasonID"] = value; } }
            public string Premium { get { return Get<string>("Premium"); } set { this["Premium"] = value; } }
            public string Promotion { get { return Get<string>("Promotion"); } set { this["Promotion"] = value; } }
            public string Member { get { return Get<string>("Member"); } set { this["Member"] = value; } }
            public string Birthday { get { return Get<string>("Birthday"); } set { this["Birthday"] = value; } }
            public string Package { get { return Get<string>("Package"); } set { this["Package"] = value; } }
            public Guid PremiumGuid { get { return Get<Guid>("PremiumGuid"); } set { this["PremiumGuid"] = value; } }
            public string PromotionID { get { return Get<string>("PromotionID"); } set { this["PromotionID"] = value; } }
            public bool IsPremiumGuidNull() { return IsNull("PremiumGuid"); }
            public bool IsPromotionIDNull() { return IsNull("PromotionID"); }
        }

        public class PayMethodDataTable : EntityTable<PayMethodRow>
        {
            /// <summary>
            /// The key on PayMethodID backs FindByPayMethodID, and Cancel and Sort drive the filter
            /// and the order in PayMethodTableAdapter.GetData.
            /// </summary>
            public PayMethodDataTable() : base("PayMethod",
                "PayMethodID Name Sort:int Cancel PaymentBit:int ChargeCost:decimal RetailCharge:decimal " +
                "WholeSaleCharge:decimal PromotionCharge:decimal", "PayMethodID")
            {
            }

            public PayMethodRow FindByPayMethodID(string payMethodID) { return FindRow(payMethodID); }
        }

        public class PayMethodRow : EntityRow
        {
            internal PayMethodRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string PayMethodID { get { return Get<string>("PayMethodID"); } set { this["PayMethodID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
            public int Sort { get { return Get<int>("Sort"); } set { this["Sort"] = value; } }
            public string Cancel { get { return Get<string>("Cancel"); } set { this["Cancel"] = value; } }
            public int PaymentBit { get { return Get<int>("PaymentBit"); } set { this["PaymentBit"] = value; } }
            public decimal ChargeCost { get { return Get<decimal>("ChargeCost"); } set { this["ChargeCost"] = value; } }
            public decimal RetailCharge { get { return Get<decimal>("RetailCharge"); } set { this["RetailCharge"] = value; } }
            public decimal WholeSaleCharge { get { return Get<decimal>("WholeSaleCharge"); } set { this["WholeSaleCharge"] = value; } }
            public decimal PromotionCharge { get { return Get<decimal>("PromotionCharge"); } set { this["PromotionCharge"] = value; } }
        }

        public class ProcessLogDataTable : EntityTable<ProcessLogRow>
        {
            /// <summary>
            /// CreateDate is filled by the server's NOW() in ProcessLogTableAdapter.Insert, not by
            /// the caller.
            /// </summary>
            public ProcessLogDataTable() : base("ProcessLog", "MarketID BrandID OrderID Content Operator IsShow CreateDate:DateTime")
            {
            }
        }

        public class ProcessLogRow : EntityRow
        {
            internal ProcessLogRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string Content { get { return Get<string>("Content"); } set { this["Content"] = value; } }
            public string Operator { get { return Get<string>("Operator"); } set { this["Operator"] = value; } }
            public string IsShow { get { return Get<string>("IsShow"); } set { this["IsShow"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        public class es_office_order_conShow1DataTable : EntityTable<es_office_order_conShow1Row>
        {
            /// <summary>
            /// All four columns are untyped and no key is declared; rows are loaded by order ID
            /// through this table's adapter.
            /// </summary>
            public es_office_order_conShow1DataTable() : base("es_office_order_conShow1", "OrderID ConsolidateID Location Status")
            {
            }
        }

        public class es_office_order_conShow1Row : EntityRow
        {
            internal es_office_order_conShow1Row(DataRowBuilder builder) : base(builder)
            {
            }

            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string ConsolidateID { get { return Get<string>("ConsolidateID"); } set { this["ConsolidateID"] = value; } }
            public string Location { get { return Get<string>("Location"); } set { this["Location"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.OrderDSTableAdapters
{
    /// <summary>
    /// 订单头
    /// </summary>
    public class OrderHeaderTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Hands the table's pending row changes to UpdateTable and returns its result; the other
        /// adapters' Update methods follow the same one-line pattern.
        /// </summary>
        public int Update(OrderDS.OrderHeaderDataTable table) { return UpdateTable(table); }

        /// <summary>订单生成后: 订单置为待确认 (B), 记下 WWS 卡号, 没有账号的订单开一个账号; 返回 "登录名&amp;密码" (已有账号时密码为空)</summary>
        public object AfterGenOrder(string orderID, string wwsID, string market)
        {
            // Arguments bind in order to the procedure's three parameters, and the first value it
            // yields comes back as object, so callers must convert it themselves.
            return Scalar("CALL es_order_AfterGenOrder(@p0, @p1, @p2)", orderID, wwsID, market);
        }

        public OrderDS.OrderHeaderDataTable GetDataByOrderID(string orderID)
        {
            return Query<OrderDS.OrderHeaderDataTable>("SELECT * FROM OrderHeader WHERE OrderID = @p0", orderID);
        }

        /// <summary>某顾客在某市场 (订单号第 4、5 位) 的订单, 未确认的草稿 (N) 除外, 新的在前</summary>
        public int FillByCustomerGUID(OrderDS.OrderHeaderDataTable table, Guid customerGUID, string marketID)
        {
            // SUBSTRING is 1-based in MySQL, so for an ID like 'ABCCN12345' characters 4 and 5
            // give 'CN'. IFNULL keeps headers whose Status is null; a plain Status <> 'N' would
            // drop them, because comparing NULL yields unknown.
            return FillTable(table, "SELECT * FROM OrderHeader WHERE CustomerGUID = @p0 AND SUBSTRING(OrderID, 4, 2) = @p1 AND IFNULL(Status, '') <> 'N' ORDER BY CreateDateTime DESC", customerGUID, marketID);
        }

        /// <summary>经某推荐号 (订单来源以它结尾) 下的某市场的订单, 草稿 (N) 和取消的 (X) 除外</summary>
        public int FillByLinkFrom(OrderDS.OrderHeaderDataTable table, string marketID, string linkFrom)
        {
            // marketID binds to @p0 and linkFrom to @p1, the reverse of their order in the WHERE
            // clause. The @p1 <> '' test makes an empty linkFrom return nothing, because
            // CONCAT('%', '') would otherwise match every source. Otherwise, LIKE with a leading %
            // matches any source that ends with linkFrom, e.g. 'xyz' matches 'web-xyz'.
            return FillTable(table, "SELECT * FROM OrderHeader WHERE @p1 <> '' AND OrderCameForm LIKE CONCAT('%', @p1) AND SUBSTRING(OrderID, 4, 2) = @p0 AND IFNULL(Status, '') NOT IN ('N', 'X') ORDER BY CreateDateTime DESC", marketID, linkFrom);
        }

        /// <summary>带某来源单号 (属性 CREFE) 的最近一张订单的单号; 来源 (属性 CFROM) 不同的除外</summary>
        public object GetOrderIDByReference(string cameFrom, string reference)
        {
            // The inner join keeps only orders whose CREFE property equals reference. The left
            // join on CFROM leaves f.Value null when an order has no recorded source, and such
            // orders pass. An empty cameFrom turns the source check off. The newest CreateDateTime
            // wins, with the higher OrderID breaking ties, so at most one ID is returned.
            return Scalar("SELECT h.OrderID FROM OrderHeader h JOIN OrderProperty r ON r.OrderID = h.OrderID AND r.`Key` = 'CREFE' AND r.Value = @p1 " +
                "LEFT JOIN OrderProperty f ON f.OrderID = h.OrderID AND f.`Key` = 'CFROM' WHERE f.Value IS NULL OR f.Value = @p0 OR @p0 = '' " +
                "ORDER BY h.CreateDateTime DESC, h.OrderID DESC LIMIT 1", cameFrom, reference);
        }

        /// <summary>某前缀的下一个订单流水号 (从 1 起, 每个前缀各自计数)</summary>
        public long NextOrderNumber(string prefix)
        {
            // Uses MySQL's LAST_INSERT_ID(expr), which stores expr as the connection's last insert
            // ID. The first call for a prefix inserts LastNo 1; later calls hit the duplicate key
            // and raise LastNo by one, and the trailing SELECT reads the value just stored. For
            // example, three calls for prefix 'AB' return 1, 2 and 3. This needs a unique key on
            // Prefix, and both statements must run on one connection because the stored ID is per
            // connection.
            return Convert.ToInt64(Scalar("INSERT INTO OrderIDSequence (Prefix, LastNo) VALUES (@p0, LAST_INSERT_ID(1)) " +
                "ON DUPLICATE KEY UPDATE LastNo = LAST_INSERT_ID(LastNo + 1); SELECT LAST_INSERT_ID();", prefix));
        }

        public int UpdateStatus(string orderID, string status)
        {
            // An unknown orderID matches no row and changes nothing.
            return Execute("UPDATE OrderHeader SET Status = @p1 WHERE OrderID = @p0", orderID, status);
        }
    }

    /// <summary>
    /// 订单明细
    /// </summary>
    public class OrderDetailTableAdapter : EntityTableAdapter
    {
        public int Update(OrderDS.OrderDetailDataTable table) { return UpdateTable(table); }

        public OrderDS.OrderDetailDataTable GetDataByOrderID(string orderID)
        {
            // Sorted by ProductID so an order's lines come back in a fixed order.
            return Query<OrderDS.OrderDetailDataTable>("SELECT * FROM OrderDetail WHERE OrderID = @p0 ORDER BY ProductID", orderID);
        }

        /// <summary>某顾客在某市场的订单 (草稿除外) 的明细</summary>
        public int FillByCustomerGUID(OrderDS.OrderDetailDataTable table, Guid customerGUID, string marketID)
        {
            // Applies the same customer, market and draft rules as
            // OrderHeaderTableAdapter.FillByCustomerGUID through the header join, so the detail
            // rows line up with the headers filled by that method.
            return FillTable(table, "SELECT d.* FROM OrderDetail d JOIN OrderHeader h ON h.OrderID = d.OrderID WHERE h.CustomerGUID = @p0 AND SUBSTRING(h.OrderID, 4, 2) = @p1 AND IFNULL(h.Status, '') <> 'N'", customerGUID, marketID);
        }

        /// <summary>商品 (按 SKU 前 11 位的款色) 的现价: 会员级别的价格优先, 没有时取通用价格; 没有价格时为 null</summary>
        public object GetCurrentPrice(string productID, string marketID, string levelID)
        {
            // LEFT(@p0, 11) cuts the SKU down to its style, e.g. 'ABC12345678XL' becomes
            // 'ABC12345678'. The derived table s always gives one row, so a missing price yields a
            // single NULL rather than no row. COALESCE tries the level's current price, then the
            // general current price, then the level's original price, then the general original
            // price. A null levelID becomes '', which fails @p2 <> '', so the level join
            // contributes nothing.
            return Scalar("SELECT COALESCE(pl.CurPrice, p.CurPrice, pl.OriPrice, p.OriPrice) FROM (SELECT LEFT(@p0, 11) AS StyleID) s " +
                "LEFT JOIN Price p ON p.StyleID = s.StyleID AND p.MarketID = @p1 AND p.UserLevelID = '' " +
                "LEFT JOIN Price pl ON pl.StyleID = s.StyleID AND pl.MarketID = @p1 AND pl.UserLevelID = @p2 AND @p2 <> ''", productID, marketID, levelID ?? string.Empty);
        }
    }

    /// <summary>
    /// 订单账单
    /// </summary>
    public class BillTableAdapter : EntityTableAdapter
    {
        public int Update(OrderDS.BillDataTable table) { return UpdateTable(table); }

        public OrderDS.BillDataTable GetDataByOrderID(string orderID)
        {
            return Query<OrderDS.BillDataTable>("SELECT * FROM Bill WHERE OrderID = @p0", orderID);
        }

        public int FillByCustomerGUID(OrderDS.BillDataTable table, Guid customerGUID, string marketID)
        {
            // Bill rows carry no customer or market of their own, so the filter comes from the
            // joined header, with the same draft exclusion.
            return FillTable(table, "SELECT b.* FROM Bill b JOIN OrderHeader h ON h.OrderID = b.OrderID WHERE h.CustomerGUID = @p0 AND SUBSTRING(h.OrderID, 4, 2) = @p1 AND IFNULL(h.Status, '') <> 'N'", customerGUID, marketID);
        }
    }

    /// <summary>
    /// 订单属性
    /// </summary>
    public class OrderPropertyTableAdapter : EntityTableAdapter
    {
        public int Update(OrderDS.OrderPropertyDataTable table) { return UpdateTable(table); }

        public OrderDS.OrderPropertyDataTable GetDataByOrderID(string orderID)
        {
            return Query<OrderDS.OrderPropertyDataTable>("SELECT * FROM OrderProperty WHERE OrderID = @p0", orderID);
        }

        public int FillByCustomerGUID(OrderDS.OrderPropertyDataTable table, Guid customerGUID, string marketID)
        {
            // Same header-based filter as the detail and bill fills, so properties match the
            // headers loaded for that customer and market.
            return FillTable(table, "SELECT p.* FROM OrderProperty p JOIN OrderHeader h ON h.OrderID = p.OrderID WHERE h.CustomerGUID = @p0 AND SUBSTRING(h.OrderID, 4, 2) = @p1 AND IFNULL(h.Status, '') <> 'N'", customerGUID, marketID);
        }

        /// <summary>写入 (或改写) 订单的一个属性</summary>
        public int Save(string orderID, string key, string value)
        {
            // Relies on a unique key over (OrderID, Key): a new pair is inserted, and an existing
            // pair has its Value replaced with @p2. Key is backquoted because KEY is a reserved
            // word in MySQL.
            return Execute("INSERT INTO OrderProperty (OrderID, `Key`, Value) VALUES (@p0, @p1, @p2) ON DUPLICATE KEY UPDATE Value = @p2", orderID, key, value);
        }
    }

    /// <summary>
    /// 订单的选项: 支付方式、礼盒、贺卡、订单状态
    /// </summary>
    public class PayMethodTableAdapter : EntityTableAdapter
    {
        /// <summary>未停用的支付方式, 按顺序</summary>
        public OrderDS.PayMethodDataTable GetData()
        {
            // IFNULL counts a null Cancel as active, so only 'X' hides a method; equal Sort values
            // fall back to PayMethodID for a fixed order.
            return Query<OrderDS.PayMethodDataTable>("SELECT * FROM PayMethod WHERE IFNULL(Cancel, '') <> 'X' ORDER BY Sort, PayMethodID");
        }
    }

    public class BoxesTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// The Boxes, Cards and OrderStatus lookups each load their whole table, sorted by its ID
        /// column.
        /// </summary>
        public OrderDS.BoxesDataTable GetData() { return Query<OrderDS.BoxesDataTable>("SELECT * FROM Boxes ORDER BY BoxID"); }
    }

    public class CardsTableAdapter : EntityTableAdapter
    {
        public OrderDS.CardsDataTable GetData() { return Query<OrderDS.CardsDataTable>("SELECT * FROM Cards ORDER BY CardID"); }
    }

    public class OrderStatusTableAdapter : EntityTableAdapter
    {
        public OrderDS.OrderStatusDataTable GetData() { return Query<OrderDS.OrderStatusDataTable>("SELECT * FROM OrderStatus ORDER BY Status"); }
    }

    /// <summary>
    /// 现金余额 (交易头与明细)
    /// </summary>
    public class CashBalanceHeadTableAdapter : EntityTableAdapter
    {
        public int Update(OrderDS.CashBalanceHeadDataTable table) { return UpdateTable(table); }

        public OrderDS.CashBalanceHeadDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // Sorted by CreateDate and then TxntID; in MySQL ascending order, rows with a null
            // CreateDate come first.
            return Query<OrderDS.CashBalanceHeadDataTable>("SELECT * FROM CashBalanceHead WHERE CustomerGUID = @p0 ORDER BY CreateDate, TxntID", customerGUID);
        }

        public OrderDS.CashBalanceHeadDataTable GetDataByTxntID(string txntID)
        {
            return Query<OrderDS.CashBalanceHeadDataTable>("SELECT * FROM CashBalanceHead WHERE TxntID = @p0", txntID);
        }

        /// <summary>某订单付款用的现金余额交易置为无效 (订单取消时)</summary>
        public int CancelByNewOrderID(string orderID)
        {
            // Only heads whose TxntID has at least one detail of Type 'PAY' are set to N. Heads
            // tied to the order through NewOrderID without such a detail stay as they are, and an
            // order with no heads changes nothing.
            return Execute("UPDATE CashBalanceHead SET Status = 'N' WHERE NewOrderID = @p0 AND TxntID IN (SELECT TxntID FROM CashBalanceDetail WHERE Type = 'PAY')", orderID);
        }

        /// <summary>用到或退到某订单的现金余额交易的顾客</summary>
        public object GetCustomerGUIDByOrderID(string orderID)
        {
            // Looks for the order in either order column of the cash balance heads and in the
            // order header. UNION drops duplicate GUIDs and LIMIT 1 applies to the combined
            // result, so one value comes back, or nothing when no source has the order.
            return Scalar("SELECT CustomerGUID FROM CashBalanceHead WHERE OrderID = @p0 OR NewOrderID = @p0 UNION SELECT CustomerGUID FROM OrderHeader WHERE OrderID = @p0 LIMIT 1", orderID);
        }
    }

    public class CashBalanceDetailTableAdapter : EntityTableAdapter
    {
        public int Update(OrderDS.CashBalanceDetailDataTable table) { return UpdateTable(table); }

        public OrderDS.CashBalanceDetailDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // Details are picked through their head's CustomerGUID and sorted only by TxntID,
            // which keeps the lines of one transaction together.
            return Query<OrderDS.CashBalanceDetailDataTable>("SELECT d.* FROM CashBalanceDetail d JOIN CashBalanceHead h ON h.TxntID = d.TxntID WHERE h.CustomerGUID = @p0 ORDER BY d.TxntID", customerGUID);
        }

        public OrderDS.CashBalanceDetailDataTable GetDataByTxntID(string txntID)
        {
            return Query<OrderDS.CashBalanceDetailDataTable>("SELECT * FROM CashBalanceDetail WHERE TxntID = @p0", txntID);
        }
    }

    /// <summary>
    /// 订单处理日志 (备注)
    /// </summary>
    public class ProcessLogTableAdapter : EntityTableAdapter
    {
        public OrderDS.ProcessLogDataTable GetDataByOrderID(string marketID, string brandID, string orderID)
        {
            return Query<OrderDS.ProcessLogDataTable>("SELECT * FROM ProcessLog WHERE MarketID = @p0 AND BrandID = @p1 AND OrderID = @p2 ORDER BY CreateDate", marketID, brandID, orderID);
        }

        public int Insert(string marketID, string brandID, string orderID, string content, string operatorName, string isShow)
        {
            // CreateDate comes from the server's NOW() at insert time, not from the caller's
            // clock, and GetDataByOrderID sorts by it.
            return Execute("INSERT INTO ProcessLog (MarketID, BrandID, OrderID, Content, Operator, IsShow, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, NOW())", marketID, brandID, orderID, content, operatorName, isShow);
        }
    }

    /// <summary>
    /// 订单的物流进度、拣货、批次、合并发货信息、原因
    /// </summary>
    public class OrderProcessInfoTableAdapter : EntityTableAdapter
    {
        public OrderDS.OrderProcessInfoDataTable GetDataByOrderID(string orderID)
        {
            // Selects only step, info and date, the three columns of OrderProcessInfoDataTable;
            // OrderID filters the rows but is not returned. Sorted by date so the steps read in
            // time order.
            return Query<OrderDS.OrderProcessInfoDataTable>("SELECT step, info, date FROM OrderProcessInfo WHERE OrderID = @p0 ORDER BY date", orderID);
        }
    }

    public class OrderPickingTableAdapter : EntityTableAdapter
    {
        public OrderDS.OrderPickingDataTable GetDataByOrderID(string orderID)
        {
            // Sorted by Location and then ProductID, which groups pick lines by place.
            return Query<OrderDS.OrderPickingDataTable>("SELECT * FROM OrderPicking WHERE OrderID = @p0 ORDER BY Location, ProductID", orderID);
        }
    }

    public class OrderBatchTableAdapter : EntityTableAdapter
    {
        public OrderDS.OrderBatchDataTable GetDataByOrderID(string orderID)
        {
            // Returns every batch row for the order, in no defined order.
            return Query<OrderDS.OrderBatchDataTable>("SELECT * FROM OrderBatch WHERE OrderID = @p0", orderID);
        }
    }

    public class es_office_order_conShow1TableAdapter : EntityTableAdapter
    {
        public OrderDS.es_office_order_conShow1DataTable GetDataByOrderID(string orderID)
        {
            // Filters by order ID only; no brand or market condition applies.
            return Query<OrderDS.es_office_order_conShow1DataTable>("SELECT * FROM es_office_order_conShow1 WHERE OrderID = @p0", orderID);
        }
    }

    public class OrderReasonTableAdapter : EntityTableAdapter
    {
        public OrderDS.OrderReasonDataTable GetDataByReasonID(long reasonID)
        {
            // ReasonID is long on both sides, matching the ReasonID:long column.
            return Query<OrderDS.OrderReasonDataTable>("SELECT * FROM OrderReason WHERE ReasonID = @p0", reasonID);
        }
    }

    /// <summary>
    /// 用过生日折扣的订单
    /// </summary>
    public class BirthDayOrdersTableAdapter : EntityTableAdapter
    {
        /// <summary>某顾客近一年内用过生日折扣的订单</summary>
        public OrderDS.BirthDayOrdersDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // The window rolls back one year from the database server's clock at the time of the
            // call, so older birthday orders are left out; results run oldest first.
            return Query<OrderDS.BirthDayOrdersDataTable>("SELECT * FROM BirthDayOrders WHERE CustomerGUID = @p0 AND CreateDateTime >= DATE_SUB(NOW(), INTERVAL 1 YEAR) ORDER BY CreateDateTime", customerGUID);
        }
    }
}
