/*
 * Defines a typed in-memory DataSet and the adapters that load and save its tables with
 * MySQL-style SQL. EShopOfficeDS registers one typed table per entity. Each table declares its
 * columns, and optionally its key columns, as space-separated strings. Row classes expose columns
 * as typed properties through Get<T> and the string indexer. The adapters in the second namespace
 * pass @p0, @p1, … placeholders that map to their arguments in order. They cover transfers into an
 * e-shop, the picking log kept against orders at locations, the picking status computed from order
 * details and that log, leftover scans, consolidation counts, and the numbering of new outbound
 * transfers.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 网店办公室 (掌上电脑): 调拨单的收发、订单拣货、拣货位置、合并码、集货请求
    /// </summary>
    public partial class EShopOfficeDS : EntityDataSet
    {
        /// <summary>
        /// Each table object created here joins the set under the name its own constructor passes
        /// to base. The properties below look tables up by those same names. A rename therefore has
        /// to be made in both places, or the property's cast gets null, or throws if the name now
        /// belongs to another table type.
        /// </summary>
        public EShopOfficeDS() : base("EShopOfficeDS", new ConsolidateRequestDataTable(), new EShopConDataTable(), new EShopOrderPickingLogDataTable(),
            new EShopOrderReuestDataTable(), new EShopTransferInDataTable(), new EShopTransferInDetailsDataTable(), new InventoryConsolidationShopDataTable(),
            new LocationStatusDataTable(), new MergeCodeDataTable(), new OrderPickingStatusDataTable(), new PickingDumpDataTable(), new ProductLocationDataTable(),
            new TransferShopDataTable(), new WareHouseTransferOutDataTable(), new WareHouseTransferOutDetailsDataTable(),
            new EShopTransferOutDataTable(), new EShopTransferOutDetailsDataTable(), new WareHouseHoldDataTable())
        {
        }

        /// <summary>
        /// Each property looks the table up by name on every call rather than caching it, so it
        /// always returns the instance currently held in Tables.
        /// </summary>
        public ConsolidateRequestDataTable ConsolidateRequest { get { return (ConsolidateRequestDataTable)Tables["ConsolidateRequest"]; } }
        public EShopConDataTable EShopCon { get { return (EShopConDataTable)Tables["EShopCon"]; } }
        public EShopOrderPickingLogDataTable EShopOrderPickingLog { get { return (EShopOrderPickingLogDataTable)Tables["EShopOrderPickingLog"]; } }
        public EShopOrderReuestDataTable EShopOrderReuest { get { return (EShopOrderReuestDataTable)Tables["EShopOrderReuest"]; } }
        public EShopTransferInDataTable EShopTransferIn { get { return (EShopTransferInDataTable)Tables["EShopTransferIn"]; } }
        public EShopTransferInDetailsDataTable EShopTransferInDetails { get { return (EShopTransferInDetailsDataTable)Tables["EShopTransferInDetails"]; } }
        public InventoryConsolidationShopDataTable InventoryConsolidationShop { get { return (InventoryConsolidationShopDataTable)Tables["InventoryConsolidationShop"]; } }
        public LocationStatusDataTable LocationStatus { get { return (LocationStatusDataTable)Tables["LocationStatus"]; } }
        public MergeCodeDataTable MergeCode { get { return (MergeCodeDataTable)Tables["MergeCode"]; } }
        public OrderPickingStatusDataTable OrderPickingStatus { get { return (OrderPickingStatusDataTable)Tables["OrderPickingStatus"]; } }
        public PickingDumpDataTable PickingDump { get { return (PickingDumpDataTable)Tables["PickingDump"]; } }
        public ProductLocationDataTable ProductLocation { get { return (ProductLocationDataTable)Tables["ProductLocation"]; } }
        public TransferShopDataTable TransferShop { get { return (TransferShopDataTable)Tables["TransferShop"]; } }
        public WareHouseTransferOutDataTable WareHouseTransferOut { get { return (WareHouseTransferOutDataTable)Tables["WareHouseTransferOut"]; } }
        public WareHouseTransferOutDetailsDataTable WareHouseTransferOutDetails { get { return (WareHouseTransferOutDetailsDataTable)Tables["WareHouseTransferOutDetails"]; } }

        /// <summary>集货请求: 调拨单到货后要补给的订单 (Reference 为订单号)</summary>
        public class ConsolidateRequestDataTable : EntityTable<ConsolidateRequestRow>
        {
            /// <summary>
            /// The second argument lists the columns. Names with a :type suffix get that type, and
            /// the rest are read as strings by the row properties. No third argument is given, so
            /// no key columns are named for this table.
            /// </summary>
            public ConsolidateRequestDataTable() : base("ConsolidateRequest", "TransferID ProductID Reference") { }
        }

        public class ConsolidateRequestRow : EntityRow
        {
            /// <summary>
            /// Rows come from the table through a DataRowBuilder, so callers obtain them from the
            /// table rather than with new. TransferID is a column but has no property here, so it
            /// is read through the row indexer.
            /// </summary>
            internal ConsolidateRequestRow(DataRowBuilder builder) : base(builder) { }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            /// <summary>
            /// Reference values are matched against LocationStatus.OrderID by
            /// OrderPickingStatusTableAdapter.GetDataByCurrentRequest. That match is how a transfer
            /// is linked to the orders waiting at picking locations.
            /// </summary>
            public string Reference { get { return Get<string>("Reference"); } set { this["Reference"] = value; } }
        }

        /// <summary>网店集货的调出单号</summary>
        public class EShopConDataTable : EntityTable<EShopConRow>
        {
            /// <summary>
            /// The column names esshop and estwot are used as they stand in SQL. Only estwot has a
            /// row property, and EShopConTableAdapter.GetData filters on esshop and sorts on
            /// estwot.
            /// </summary>
            public EShopConDataTable() : base("EShopCon", "esshop estwot") { }
        }

        public class EShopConRow : EntityRow
        {
            internal EShopConRow(DataRowBuilder builder) : base(builder) { }
            public string estwot { get { return Get<string>("estwot"); } set { this["estwot"] = value; } }
        }

        /// <summary>订单拣货记录</summary>
        public class EShopOrderPickingLogDataTable : EntityTable<EShopOrderPickingLogRow>
        {
            /// <summary>
            /// OrderID and Sequence are named as the key columns, so two log rows for one order
            /// need different Sequence values, for example 1 and 2. The Qty of every row for an
            /// order and product is summed into PickedQty by the picking-status query.
            /// </summary>
            public EShopOrderPickingLogDataTable() : base("EShopOrderPickingLog",
                "OrderID Sequence:short ProductID Qty:int TransferFromShop TransferID CreateDate:DateTime", "OrderID Sequence") { }

            /// <summary>
            /// Creates a detached row with this table's columns. It joins the table only when
            /// passed to AddEShopOrderPickingLogRow, and it is saved when the table is given to
            /// EShopOrderPickingLogTableAdapter.Update.
            /// </summary>
            public EShopOrderPickingLogRow NewEShopOrderPickingLogRow() { return (EShopOrderPickingLogRow)NewRow(); }
            public void AddEShopOrderPickingLogRow(EShopOrderPickingLogRow row) { Rows.Add(row); }
        }

        public class EShopOrderPickingLogRow : EntityRow
        {
            internal EShopOrderPickingLogRow(DataRowBuilder builder) : base(builder) { }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public short Sequence { get { return Get<short>("Sequence"); } set { this["Sequence"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public string TransferFromShop { get { return Get<string>("TransferFromShop"); } set { this["TransferFromShop"] = value; } }
            public string TransferID { get { return Get<string>("TransferID"); } set { this["TransferID"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        /// <summary>网店集货请求: 各店每个 SKU 的需求、确认、库存、在途、价格与销售</summary>
        public class EShopOrderReuestDataTable : EntityTable<EShopOrderReuestRow>
        {
            /// <summary>
            /// The ts-prefixed names are used as they stand. tsrequ, tsconf, tsonhd, tsintr and
            /// tstsal are integers, tspric and tsnpri are decimals, and the rest are strings.
            /// </summary>
            public EShopOrderReuestDataTable() : base("EShopOrderReuest",
                "tsshop tsskun tsssku tsrequ:int tsconf:int tsonhd:int tsintr:int tspric:decimal tsnpri:decimal tstsal:int tsoper tstxnt") { }
        }

        public class EShopOrderReuestRow : EntityRow
        {
            internal EShopOrderReuestRow(DataRowBuilder builder) : base(builder) { }
            public string tsshop { get { return Get<string>("tsshop"); } set { this["tsshop"] = value; } }
            public string tsskun { get { return Get<string>("tsskun"); } set { this["tsskun"] = value; } }
            public string tsssku { get { return Get<string>("tsssku"); } set { this["tsssku"] = value; } }
            public int tsrequ { get { return Get<int>("tsrequ"); } set { this["tsrequ"] = value; } }
            /// <summary>
            /// tsconf is the count the adapter clears with ConStartWork and then sets or increments
            /// with updateEshopConRequest. Its value therefore depends on the order of those calls.
            /// </summary>
            public int tsconf { get { return Get<int>("tsconf"); } set { this["tsconf"] = value; } }
            public int tsonhd { get { return Get<int>("tsonhd"); } set { this["tsonhd"] = value; } }
            public int tsintr { get { return Get<int>("tsintr"); } set { this["tsintr"] = value; } }
            public decimal tspric { get { return Get<decimal>("tspric"); } set { this["tspric"] = value; } }
            public decimal tsnpri { get { return Get<decimal>("tsnpri"); } set { this["tsnpri"] = value; } }
            public int tstsal { get { return Get<int>("tstsal"); } set { this["tstsal"] = value; } }
            public string tsoper { get { return Get<string>("tsoper"); } set { this["tsoper"] = value; } }
            public string tstxnt { get { return Get<string>("tstxnt"); } set { this["tstxnt"] = value; } }
        }

        /// <summary>网店的调入单 (补货单)</summary>
        public class EShopTransferInDataTable : EntityTable<EShopTransferInRow>
        {
            /// <summary>
            /// Keyed by EShopID and TransferID. OutDate has no row property; FillRecentTransfers
            /// uses it only inside SQL to limit the date range.
            /// </summary>
            public EShopTransferInDataTable() : base("EShopTransferIn",
                "EShopID TransferID FromShop OutUpdate ConfirmUpdate OutDate:DateTime ConfirmDate:DateTime", "EShopID TransferID") { }
        }

        public class EShopTransferInRow : EntityRow
        {
            internal EShopTransferInRow(DataRowBuilder builder) : base(builder) { }
            public string EShopID { get { return Get<string>("EShopID"); } set { this["EShopID"] = value; } }
            public string TransferID { get { return Get<string>("TransferID"); } set { this["TransferID"] = value; } }
            public string FromShop { get { return Get<string>("FromShop"); } set { this["FromShop"] = value; } }
            /// <summary>
            /// FillRecentTransfers treats a ConfirmUpdate of 'Y' as confirmed. Any other value,
            /// null included, counts as still open.
            /// </summary>
            public string OutUpdate { get { return Get<string>("OutUpdate"); } set { this["OutUpdate"] = value; } }
            public string ConfirmUpdate { get { return Get<string>("ConfirmUpdate"); } set { this["ConfirmUpdate"] = value; } }
            public DateTime ConfirmDate { get { return Get<DateTime>("ConfirmDate"); } set { this["ConfirmDate"] = value; } }
        }

        /// <summary>网店调入单的明细</summary>
        public class EShopTransferInDetailsDataTable : EntityTable<EShopTransferInDetailsRow>
        {
            /// <summary>
            /// The key covers EShopID, TransferID, Carton and ProductID. The same product packed in
            /// two cartons of one transfer is therefore two rows, each with its own quantities and
            /// cost.
            /// </summary>
            public EShopTransferInDetailsDataTable() : base("EShopTransferInDetails",
                "EShopID TransferID Carton ProductID OutQty:int ConfirmQty:int Cost:decimal Discount:decimal", "EShopID TransferID Carton ProductID") { }

            /// <summary>
            /// Creates a detached detail row. It is added with AddEShopTransferInDetailsRow and
            /// saved through EShopTransferInDetailsTableAdapter.Update.
            /// </summary>
            public EShopTransferInDetailsRow NewEShopTransferInDetailsRow() { return (EShopTransferInDetailsRow)NewRow(); }
            public void AddEShopTransferInDetailsRow(EShopTransferInDetailsRow row) { Rows.Add(row); }
        }

        public class EShopTransferInDetailsRow : EntityRow
        {
            internal EShopTransferInDetailsRow(DataRowBuilder builder) : base(builder) { }
            public string EShopID { get { return Get<string>("EShopID"); } set { this["EShopID"] = value; } }
            public string TransferID { get { return Get<string>("TransferID"); } set { this["TransferID"] = value; } }
            public string Carton { get { return Get<string>("Carton"); } set { this["Carton"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int OutQty { get { return Get<int>("OutQty"); } set { this["OutQty"] = value; } }
            public int ConfirmQty { get { return Get<int>("ConfirmQty"); } set { this["ConfirmQty"] = value; } }
            public decimal Cost { get { return Get<decimal>("Cost"); } set { this["Cost"] = value; } }
            public decimal Discount { get { return Get<decimal>("Discount"); } set { this["Discount"] = value; } }
        }

        /// <summary>网店调出单 (集货后调往他处)</summary>
        public class EShopTransferOutDataTable : EntityTable<EShopTransferOutRow>
        {
            /// <summary>
            /// Rows are inserted by EShopTransferOutTableAdapter.GetNewskotxnt, which builds
            /// TransferID in SQL. The row class has no properties, so any values are read through
            /// the indexer.
            /// </summary>
            public EShopTransferOutDataTable() : base("EShopTransferOut", "Shop TransferID ToShop Reference CreateDate:DateTime", "Shop TransferID") { }
        }

        public class EShopTransferOutRow : EntityRow
        {
            internal EShopTransferOutRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>网店调出单明细</summary>
        public class EShopTransferOutDetailsDataTable : EntityTable<EShopTransferOutDetailsRow>
        {
            /// <summary>
            /// No key columns are named here. Rows are written one at a time by
            /// EShopTransferOutDetailsTableAdapter.InsertTransferOut.
            /// </summary>
            public EShopTransferOutDetailsDataTable() : base("EShopTransferOutDetails", "Shop TransferID Carton ProductID OutQty:int InQty:int Cost:decimal") { }
        }

        public class EShopTransferOutDetailsRow : EntityRow
        {
            internal EShopTransferOutDetailsRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>仓库为订单保留的商品</summary>
        public class WareHouseHoldDataTable : EntityTable<WareHouseHoldRow>
        {
            /// <summary>
            /// Rows are written by WareHouseHoldTableAdapter.LoadProduct. Its ON DUPLICATE KEY
            /// UPDATE depends on a unique key defined in the database, not on this column list.
            /// </summary>
            public WareHouseHoldDataTable() : base("WareHouseHold", "WareHouseID HoldType:int HoldReference ProductID HoldQty:int OrderTime:DateTime") { }
        }

        public class WareHouseHoldRow : EntityRow
        {
            internal WareHouseHoldRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>参与集货的店</summary>
        public class InventoryConsolidationShopDataTable : EntityTable<InventoryConsolidationShopRow>
        {
            public InventoryConsolidationShopDataTable() : base("InventoryConsolidationShop", "shop") { }
        }

        public class InventoryConsolidationShopRow : EntityRow
        {
            internal InventoryConsolidationShopRow(DataRowBuilder builder) : base(builder) { }
            public string shop { get { return Get<string>("shop"); } set { this["shop"] = value; } }
        }

        /// <summary>拣货位置及其上的订单; Status 为 X 时订单已取消</summary>
        public class LocationStatusDataTable : EntityTable<LocationStatusRow>
        {
            /// <summary>
            /// Location is the only key column named, and FindByLocation passes one value to
            /// FindRow to look a row up by it. A Status of X keeps a row out of the picking-status
            /// query, but GetOrderCancelLoaction returns it.
            /// </summary>
            public LocationStatusDataTable() : base("LocationStatus", "Location OrderID Status CreateDate:DateTime", "Location") { }

            public LocationStatusRow FindByLocation(string location) { return FindRow(location); }
        }

        public class LocationStatusRow : EntityRow
        {
            internal LocationStatusRow(DataRowBuilder builder) : base(builder) { }
            public string Location { get { return Get<string>("Location"); } set { this["Location"] = value; } }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        /// <summary>合并码: 旧商品编号对应的新编号</summary>
        public class MergeCodeDataTable : EntityTable<MergeCodeRow>
        {
            /// <summary>
            /// No key is named, so this table does not stop one ProductID from appearing in more
            /// than one row.
            /// </summary>
            public MergeCodeDataTable() : base("MergeCode", "ProductID NewProductID") { }
        }

        public class MergeCodeRow : EntityRow
        {
            internal MergeCodeRow(DataRowBuilder builder) : base(builder) { }
            public string NewProductID { get { return Get<string>("NewProductID"); } set { this["NewProductID"] = value; } }
        }

        /// <summary>拣货状态: 每个位置上订单的每件商品的需求量与已拣量 (计算所得)</summary>
        public class OrderPickingStatusDataTable : EntityTable<OrderPickingStatusRow>
        {
            /// <summary>
            /// Rows are filled from the join query in OrderPickingStatusTableAdapter, where
            /// RequestQty and PickedQty are computed. That adapter has no Update method, so the
            /// table is read-only in practice.
            /// </summary>
            public OrderPickingStatusDataTable() : base("OrderPickingStatus", "Location OrderID ProductID RequestQty:int PickedQty:int CreateDate:DateTime") { }
        }

        public class OrderPickingStatusRow : EntityRow
        {
            internal OrderPickingStatusRow(DataRowBuilder builder) : base(builder) { }
            public string Location { get { return Get<string>("Location"); } set { this["Location"] = value; } }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int RequestQty { get { return Get<int>("RequestQty"); } set { this["RequestQty"] = value; } }
            /// <summary>
            /// The remaining quantity for an order and product is RequestQty minus PickedQty. For
            /// example, 3 requested and 2 logged leave 1 still to pick.
            /// </summary>
            public int PickedQty { get { return Get<int>("PickedQty"); } set { this["PickedQty"] = value; } }
        }

        /// <summary>拣货时扫描多出的商品 (余货)</summary>
        public class PickingDumpDataTable : EntityTable<PickingDumpRow>
        {
            /// <summary>
            /// Sequence is a Guid key, so each new row needs its own Guid before it is added.
            /// PickingDumpTableAdapter.DeleteRemain later removes a row by that value.
            /// </summary>
            public PickingDumpDataTable() : base("PickingDump",
                "Sequence:Guid MachineName TransferFromShop TransferID ProductID Qty:int ScanTime:DateTime", "Sequence") { }

            /// <summary>
            /// Creates a detached row. After AddPickingDumpRow it can be saved through
            /// PickingDumpTableAdapter.Update, which takes a single DataRow.
            /// </summary>
            public PickingDumpRow NewPickingDumpRow() { return (PickingDumpRow)NewRow(); }
            public void AddPickingDumpRow(PickingDumpRow row) { Rows.Add(row); }
        }

        public class PickingDumpRow : EntityRow
        {
            internal PickingDumpRow(DataRowBuilder builder) : base(builder) { }
            public Guid Sequence { get { return Get<Guid>("Sequence"); } set { this["Sequence"] = value; } }
            public string MachineName { get { return Get<string>("MachineName"); } set { this["MachineName"] = value; } }
            public string TransferFromShop { get { return Get<string>("TransferFromShop"); } set { this["TransferFromShop"] = value; } }
            public string TransferID { get { return Get<string>("TransferID"); } set { this["TransferID"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public DateTime ScanTime { get { return Get<DateTime>("ScanTime"); } set { this["ScanTime"] = value; } }
        }

        /// <summary>商品在仓库中的存放位置</summary>
        public class ProductLocationDataTable : EntityTable<ProductLocationRow>
        {
            /// <summary>
            /// No key is named, so a product may have several locations in one shop. The adapter
            /// returns all of them sorted by Location.
            /// </summary>
            public ProductLocationDataTable() : base("ProductLocation", "Shop ProductID Location") { }
        }

        public class ProductLocationRow : EntityRow
        {
            internal ProductLocationRow(DataRowBuilder builder) : base(builder) { }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string Location { get { return Get<string>("Location"); } set { this["Location"] = value; } }
        }

        /// <summary>可调出某 SKU 的店及其库存</summary>
        public class TransferShopDataTable : EntityTable<TransferShopRow>
        {
            /// <summary>
            /// Qty is the only typed column. TransferShopTableAdapter.GetData keeps only positive
            /// values and sorts on it.
            /// </summary>
            public TransferShopDataTable() : base("TransferShop", "shop StyleID ColorID SizeID Qty:int") { }
        }

        public class TransferShopRow : EntityRow
        {
            internal TransferShopRow(DataRowBuilder builder) : base(builder) { }
            public string shop { get { return Get<string>("shop"); } set { this["shop"] = value; } }
        }

        /// <summary>仓库的调出单</summary>
        public class WareHouseTransferOutDataTable : EntityTable<WareHouseTransferOutRow>
        {
            /// <summary>
            /// Laid out like EShopTransferIn, with WareHouseID and ToShop in place of EShopID and
            /// FromShop, and keyed by WareHouseID and TransferID.
            /// </summary>
            public WareHouseTransferOutDataTable() : base("WareHouseTransferOut",
                "WareHouseID TransferID ToShop OutUpdate ConfirmUpdate OutDate:DateTime ConfirmDate:DateTime", "WareHouseID TransferID") { }
        }

        public class WareHouseTransferOutRow : EntityRow
        {
            internal WareHouseTransferOutRow(DataRowBuilder builder) : base(builder) { }
            public string WareHouseID { get { return Get<string>("WareHouseID"); } set { this["WareHouseID"] = value; } }
            public string TransferID { get { return Get<string>("TransferID"); } set { this["TransferID"] = value; } }
            public string OutUpdate { get { return Get<string>("OutUpdate"); } set { this["OutUpdate"] = value; } }
            public string ConfirmUpdate { get { return Get<string>("ConfirmUpdate"); } set { this["ConfirmUpdate"] = value; } }
            public DateTime OutDate { get { return Get<DateTime>("OutDate"); } set { this["OutDate"] = value; } }
            /// <summary>
            /// Lets callers test OutDate for a database null before reading the typed OutDate
            /// property.
            /// </summary>
            public bool IsOutDateNull() { return IsNull("OutDate"); }
            public DateTime ConfirmDate { get { return Get<DateTime>("ConfirmDate"); } set { this["ConfirmDate"] = value; } }
        }

        /// <summary>仓库调出单的明细</summary>
        public class WareHouseTransferOutDetailsDataTable : EntityTable<WareHouseTransferOutDetailsRow>
        {
            /// <summary>
            /// The key covers WareHouseID, TransferID, Carton and ProductID.
            /// ProductLocationTableAdapter reads ProductID from the database table of this name to
            /// find where each product of a transfer is stored.
            /// </summary>
            public WareHouseTransferOutDetailsDataTable() : base("WareHouseTransferOutDetails",
                "WareHouseID TransferID Carton ProductID OutQty:int ConfirmQty:int Cost:decimal", "WareHouseID TransferID Carton ProductID") { }

            public WareHouseTransferOutDetailsRow NewWareHouseTransferOutDetailsRow() { return (WareHouseTransferOutDetailsRow)NewRow(); }
            public void AddWareHouseTransferOutDetailsRow(WareHouseTransferOutDetailsRow row) { Rows.Add(row); }
        }

        public class WareHouseTransferOutDetailsRow : EntityRow
        {
            internal WareHouseTransferOutDetailsRow(DataRowBuilder builder) : base(builder) { }
            public string WareHouseID { get { return Get<string>("WareHouseID"); } set { this["WareHouseID"] = value; } }
            public string TransferID { get { return Get<string>("TransferID"); } set { this["TransferID"] = value; } }
            public string Carton { get { return Get<string>("Carton"); } set { this["Carton"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int OutQty { get { return Get<int>("OutQty"); } set { this["OutQty"] = value; } }
            public int ConfirmQty { get { return Get<int>("ConfirmQty"); } set { this["ConfirmQty"] = value; } }
            public decimal Cost { get { return Get<decimal>("Cost"); } set { this["Cost"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.EShopOfficeDSTableAdapters
{
    /// <summary>集货请求</summary>
    public class ConsolidateRequestTableAdapter : EntityTableAdapter
    {
        /// <summary>某调拨单的集货请求</summary>
        public EShopOfficeDS.ConsolidateRequestDataTable GetDataByTransaferID(string transferID)
        {
            // Returns every request row for the transfer, possibly several per product. An unknown
            // transfer ID gives an empty table.
            return Query<EShopOfficeDS.ConsolidateRequestDataTable>("SELECT * FROM ConsolidateRequest WHERE TransferID = @p0", transferID);
        }
    }

    /// <summary>网店集货的调出单号</summary>
    public class EShopConTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.EShopConDataTable GetData(string shop)
        {
            // Filters on esshop and sorts by estwot, so callers get that shop's numbers in
            // ascending string order.
            return Query<EShopOfficeDS.EShopConDataTable>("SELECT * FROM EShopCon WHERE esshop = @p0 ORDER BY estwot", shop);
        }
    }

    /// <summary>订单拣货记录</summary>
    public class EShopOrderPickingLogTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.EShopOrderPickingLogDataTable GetDataByOrderID(string orderID)
        {
            // Returns every log row for the order in Sequence order. An order with nothing picked
            // gives an empty table.
            return Query<EShopOfficeDS.EShopOrderPickingLogDataTable>("SELECT * FROM EShopOrderPickingLog WHERE OrderID = @p0 ORDER BY Sequence", orderID);
        }

        /// <summary>按某调拨单 (由调出店) 拣入订单的记录</summary>
        public EShopOfficeDS.EShopOrderPickingLogDataTable GetDataByTransfer(string transferFromShop, string transferID)
        {
            // TransferFromShop and TransferID must both match. Rows come back in CreateDate order.
            return Query<EShopOfficeDS.EShopOrderPickingLogDataTable>(
                "SELECT * FROM EShopOrderPickingLog WHERE TransferFromShop = @p0 AND TransferID = @p1 ORDER BY CreateDate", transferFromShop, transferID);
        }

        /// <summary>
        /// Saves rows added with AddEShopOrderPickingLogRow, or changed in the table. This is how
        /// new picks reach the log that PickedQty is summed from.
        /// </summary>
        public int Update(EShopOfficeDS.EShopOrderPickingLogDataTable table) { return UpdateTable(table); }
    }

    /// <summary>网店集货请求</summary>
    public class EShopOrderReuestTableAdapter : EntityTableAdapter
    {
        /// <summary>某店的集货请求; sku、单号为空时不限</summary>
        public EShopOfficeDS.EShopOrderReuestDataTable GetData(string shop, string sku, string txnt)
        {
            // A null or empty sku or txnt makes IFNULL(…, '') = '' true, which turns that filter
            // off. For example, a shop with a null sku and txnt T9 returns every SKU of that shop
            // whose tstxnt is T9. The shop argument has no such fallback: a null shop matches no
            // rows.
            return Query<EShopOfficeDS.EShopOrderReuestDataTable>(
                "SELECT * FROM EShopOrderReuest WHERE tsshop = @p0 AND (IFNULL(@p1, '') = '' OR tsskun = @p1) AND (IFNULL(@p2, '') = '' OR tstxnt = @p2) ORDER BY tsskun",
                shop, sku, txnt);
        }

        /// <summary>登记集货确认数: type 为 S 时设为 quty, 否则加上 quty</summary>
        public int updateEshopConRequest(string shop, string txnt, string type, string skun, int quty)
        {
            // The arguments map to @p0 shop, @p1 txnt, @p2 type, @p3 skun and @p4 quty. With
            // tsconf at 3 and quty 2, type S sets it to 2 and any other type makes it 5. IFNULL
            // makes a null tsconf count as 0 when adding.
            return Execute("UPDATE EShopOrderReuest SET tsconf = IF(@p2 = 'S', @p4, IFNULL(tsconf, 0) + @p4) WHERE tsshop = @p0 AND tstxnt = @p1 AND tsskun = @p3",
                shop, txnt, type, skun, quty);
        }

        /// <summary>开始集货: 该店的确认数归零</summary>
        public int ConStartWork(string shop)
        {
            // Clears tsconf on every row of the shop, so later additive calls to
            // updateEshopConRequest count from zero.
            return Execute("UPDATE EShopOrderReuest SET tsconf = 0 WHERE tsshop = @p0", shop);
        }
    }

    /// <summary>网店调入单</summary>
    public class EShopTransferInTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.EShopTransferInDataTable GetDataByEShopIDAndTransferID(string eshopID, string transferID)
        {
            // Both EShopID and TransferID must match; they form the table's named key.
            return Query<EShopOfficeDS.EShopTransferInDataTable>("SELECT * FROM EShopTransferIn WHERE EShopID = @p0 AND TransferID = @p1", eshopID, transferID);
        }

        /// <summary>近 30 天内调入该网店、尚未确认的单据 (本仓库调来的除外, 它们在仓库调出单中)</summary>
        public int FillRecentTransfers(EShopOfficeDS.EShopTransferInDataTable table, string warehouseID, string eshopID)
        {
            // The arguments map to @p0 warehouseID and @p1 eshopID, although the SQL names @p1
            // first. Rows from the warehouse are left out, and under SQL null rules so are rows
            // with a null FromShop. A null OutDate becomes NOW(), so undated transfers always pass
            // the date test. CURDATE is midnight, so a transfer dated 30 days back at any hour is
            // kept and one 31 days back is not.
            return FillTable(table, "SELECT * FROM EShopTransferIn WHERE EShopID = @p1 AND FromShop <> @p0 AND IFNULL(ConfirmUpdate, '') <> 'Y' " +
                "AND IFNULL(OutDate, NOW()) >= DATE_SUB(CURDATE(), INTERVAL 30 DAY) ORDER BY TransferID", warehouseID, eshopID);
        }

        /// <summary>
        /// Saves added or changed header rows, such as a new ConfirmUpdate or ConfirmDate set on
        /// rows loaded by FillRecentTransfers.
        /// </summary>
        public int Update(EShopOfficeDS.EShopTransferInDataTable table) { return UpdateTable(table); }
    }

    /// <summary>网店调入单明细</summary>
    public class EShopTransferInDetailsTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.EShopTransferInDetailsDataTable GetDataByEShopIDAndTransferID(string eshopID, string transferID)
        {
            // Sorted by Carton, then ProductID, so lines of one carton come together.
            return Query<EShopOfficeDS.EShopTransferInDetailsDataTable>(
                "SELECT * FROM EShopTransferInDetails WHERE EShopID = @p0 AND TransferID = @p1 ORDER BY Carton, ProductID", eshopID, transferID);
        }

        public int Update(EShopOfficeDS.EShopTransferInDetailsDataTable table) { return UpdateTable(table); }
    }

    /// <summary>网店调出单 (集货后调到其他店)</summary>
    public class EShopTransferOutTableAdapter : EntityTableAdapter
    {
        /// <summary>开新调出单, 返回单号: 店号后四位 + 日期 yyMMdd + 当日序号 (6 位)</summary>
        public object GetNewskotxnt(string shop, string toShop, string reference)
        {
            // SUBSTRING is 1-based, so this takes characters 2 to 5 of the shop code and appends
            // the current date as yymmdd. For shop code A1234 the prefix is 1234 plus six date
            // digits, ten characters in all. The sequence is later read from position 11, so the
            // shop code needs at least five characters for the prefix to be ten long.
            const string prefix = "CONCAT(SUBSTRING(@p0, 2, 4), DATE_FORMAT(NOW(), '%y%m%d'))";
            // An INSERT … SELECT over MAX yields one row even when no ID with today's prefix
            // exists. In that case MAX is null, IFNULL gives 0, and the new ID ends 000001.
            // Otherwise the digits after the prefix are cast to numbers and the largest plus one
            // is padded to six digits, so 000041 leads to 000042. LPAD also cuts longer values to
            // six characters. The second statement returns the highest ID with the prefix as an
            // object.
            return Scalar("INSERT INTO EShopTransferOut (Shop, TransferID, ToShop, Reference, CreateDate) " +
                "SELECT @p0, CONCAT(" + prefix + ", LPAD(IFNULL(MAX(CAST(SUBSTRING(TransferID, 11) AS UNSIGNED)), 0) + 1, 6, '0')), @p1, @p2, NOW() " +
                "FROM EShopTransferOut WHERE Shop = @p0 AND TransferID LIKE CONCAT(" + prefix + ", '%'); " +
                "SELECT MAX(TransferID) FROM EShopTransferOut WHERE Shop = @p0 AND TransferID LIKE CONCAT(" + prefix + ", '%')", shop, toShop, reference);
        }
    }

    /// <summary>网店调出单明细</summary>
    public class EShopTransferOutDetailsTableAdapter : EntityTableAdapter
    {
        public int InsertTransferOut(string shop, string transferID, string carton, string productID, int outQty, int inQty, decimal cost)
        {
            // Inserts one detail line with the seven values in parameter order. It is typically
            // given the TransferID returned by GetNewskotxnt.
            return Execute("INSERT INTO EShopTransferOutDetails (Shop, TransferID, Carton, ProductID, OutQty, InQty, Cost) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                shop, transferID, carton, productID, outQty, inQty, cost);
        }
    }

    /// <summary>参与集货的店</summary>
    public class InventoryConsolidationShopTableAdapter : EntityTableAdapter
    {
        public int Fill(EShopOfficeDS.InventoryConsolidationShopDataTable table)
        {
            // Loads every consolidation shop into the caller's table, sorted by shop.
            return FillTable(table, "SELECT * FROM InventoryConsolidationShop ORDER BY shop");
        }
    }

    /// <summary>拣货位置</summary>
    public class LocationStatusTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.LocationStatusDataTable GetALLData()
        {
            // Returns every location row, including empty and cancelled ones, sorted by Location.
            return Query<EShopOfficeDS.LocationStatusDataTable>("SELECT * FROM LocationStatus ORDER BY Location");
        }

        /// <summary>放着已取消订单的位置</summary>
        public EShopOfficeDS.LocationStatusDataTable GetOrderCancelLoaction()
        {
            // Returns only rows with Status X that still hold a non-empty OrderID. These are the
            // locations whose goods belong to a cancelled order.
            return Query<EShopOfficeDS.LocationStatusDataTable>("SELECT * FROM LocationStatus WHERE Status = 'X' AND IFNULL(OrderID, '') <> '' ORDER BY Location");
        }
    }

    /// <summary>合并码</summary>
    public class MergeCodeTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.MergeCodeDataTable GetMergecodeByProductID(string productID)
        {
            // An empty table means the product has no merge entry. Otherwise each row's
            // NewProductID gives the code the product now maps to.
            return Query<EShopOfficeDS.MergeCodeDataTable>("SELECT * FROM MergeCode WHERE ProductID = @p0", productID);
        }
    }

    /// <summary>
    /// 拣货状态: 拣货位置上 (未取消) 的订单, 每件商品的需求量 (订单明细中销售的数量) 与已拣量 (拣货记录之和)
    /// </summary>
    public class OrderPickingStatusTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// LocationStatus is inner-joined to per-order, per-product sums of sale lines from
        /// OrderDetail, and left-joined to sums of the picking log. A location with no order, or
        /// whose order has no sale lines, yields no rows. A product never picked gets PickedQty 0,
        /// and a null Status counts as not cancelled. CAST AS SIGNED turns MySQL's decimal SUM into
        /// an integer. For example, sale lines of 2 and 1 plus a log of 2 give RequestQty 3 and
        /// PickedQty 2. The trailing space lets callers append AND conditions.
        /// </summary>
        private const string Status =
            "SELECT l.Location, l.OrderID, d.ProductID, d.RequestQty, IFNULL(p.PickedQty, 0) AS PickedQty, l.CreateDate FROM LocationStatus l " +
            "JOIN (SELECT OrderID, ProductID, CAST(SUM(Qty) AS SIGNED) AS RequestQty FROM OrderDetail WHERE SaleOrReturn = 'S' GROUP BY OrderID, ProductID) d ON d.OrderID = l.OrderID " +
            "LEFT JOIN (SELECT OrderID, ProductID, CAST(SUM(Qty) AS SIGNED) AS PickedQty FROM EShopOrderPickingLog GROUP BY OrderID, ProductID) p " +
            "ON p.OrderID = d.OrderID AND p.ProductID = d.ProductID WHERE IFNULL(l.Status, '') <> 'X' ";
        /// <summary>
        /// Starts with a space so it can follow an appended condition. Rows come oldest location
        /// first, then by location and product.
        /// </summary>
        private const string Order = " ORDER BY l.CreateDate, l.Location, d.ProductID";

        public EShopOfficeDS.OrderPickingStatusDataTable GetAllData()
        {
            // Returns the status of every non-cancelled location, with no extra filter.
            return Query<EShopOfficeDS.OrderPickingStatusDataTable>(Status + Order);
        }

        /// <summary>某商品在各位置上的拣货状态</summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDataByLocation(string productID)
        {
            return Query<EShopOfficeDS.OrderPickingStatusDataTable>(Status + "AND d.ProductID = @p0" + Order, productID);
        }

        /// <summary>某商品 (如合并后的编号) 的拣货状态</summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDataByProductID(string productID)
        {
            // Adds a product filter, so only lines for that product ID appear, across all
            // non-cancelled locations.
            return Query<EShopOfficeDS.OrderPickingStatusDataTable>(Status + "AND d.ProductID = @p0" + Order, productID);
        }

        /// <summary>某位置上的拣货状态</summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDataByLocationID(string locationID)
        {
            // Adds a location filter, returning every product line of the order held at that
            // location.
            return Query<EShopOfficeDS.OrderPickingStatusDataTable>(Status + "AND l.Location = @p0" + Order, locationID);
        }

        /// <summary>某调拨单的集货请求所指订单的拣货状态</summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDataByCurrentRequest(string transferID)
        {
            // Keeps only locations whose OrderID appears as a Reference in the transfer's
            // ConsolidateRequest rows. An order with no request for that transfer is left out.
            return Query<EShopOfficeDS.OrderPickingStatusDataTable>(
                Status + "AND l.OrderID IN (SELECT Reference FROM ConsolidateRequest WHERE TransferID = @p0)" + Order, transferID);
        }

        /// <summary>撤销某订单中按某调拨单拣入的某商品</summary>
        public int DeletePick(string orderID, string productID, string transferID)
        {
            // Deletes every log row matching the order, product and transfer, whatever its
            // TransferFromShop or Sequence. The next status query shows PickedQty reduced by their
            // total.
            return Execute("DELETE FROM EShopOrderPickingLog WHERE OrderID = @p0 AND ProductID = @p1 AND TransferID = @p2", orderID, productID, transferID);
        }
    }

    /// <summary>拣货余货</summary>
    public class PickingDumpTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.PickingDumpDataTable GetDataByTransferID(string transferID)
        {
            // Returns the leftover scans of the transfer in scan order, whatever the machine or
            // source shop.
            return Query<EShopOfficeDS.PickingDumpDataTable>("SELECT * FROM PickingDump WHERE TransferID = @p0 ORDER BY ScanTime", transferID);
        }

        public int DeleteRemain(Guid sequence)
        {
            // Removes one leftover row by its Guid key and returns the Execute result.
            return Execute("DELETE FROM PickingDump WHERE Sequence = @p0", sequence);
        }

        /// <summary>
        /// Wraps the single row in an array so UpdateRows can save one leftover row at a time.
        /// </summary>
        public int Update(DataRow row) { return UpdateRows(new[] { row }); }
    }

    /// <summary>商品存放位置</summary>
    public class ProductLocationTableAdapter : EntityTableAdapter
    {
        /// <summary>某仓库调出单中各商品在该仓库的存放位置</summary>
        public EShopOfficeDS.ProductLocationDataTable GetDataByTransferID(string shopID, string transferID)
        {
            // @p0 fills both Shop and WareHouseID, so only the warehouse's own locations are
            // returned. A product with several locations appears once per location, sorted by
            // Location.
            return Query<EShopOfficeDS.ProductLocationDataTable>("SELECT * FROM ProductLocation WHERE Shop = @p0 AND ProductID IN " +
                "(SELECT ProductID FROM WareHouseTransferOutDetails WHERE WareHouseID = @p0 AND TransferID = @p1) ORDER BY Location", shopID, transferID);
        }
    }

    /// <summary>可调出某 SKU 的店</summary>
    public class TransferShopTableAdapter : EntityTableAdapter
    {
        /// <summary>有该 SKU 库存的店, 库存多的在前</summary>
        public EShopOfficeDS.TransferShopDataTable GetData(string style, string color, string size)
        {
            // Style, color and size must all match, and shops with zero or negative Qty are
            // dropped. The highest stock comes first, and shops with equal Qty are sorted by shop
            // code.
            return Query<EShopOfficeDS.TransferShopDataTable>(
                "SELECT * FROM TransferShop WHERE StyleID = @p0 AND ColorID = @p1 AND SizeID = @p2 AND Qty > 0 ORDER BY Qty DESC, shop", style, color, size);
        }
    }

    /// <summary>仓库为订单保留的商品</summary>
    public class WareHouseHoldTableAdapter : EntityTableAdapter
    {
        /// <summary>为订单 (holdReference) 在仓库保留商品; 同一订单同一商品再次保留时改为新数量 (返回 1 为新保留, 2 为改数量)</summary>
        public int LoadProduct(string wareHouseID, int holdType, string holdReference, string productID, int holdQty, DateTime orderTime)
        {
            // A repeated hold replaces HoldType, HoldQty and OrderTime rather than adding to them.
            // A hold of 3 followed by a call with 5 leaves 5, not 8.
            return Execute("INSERT INTO WareHouseHold (WareHouseID, HoldType, HoldReference, ProductID, HoldQty, OrderTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5) " +
                "ON DUPLICATE KEY UPDATE HoldType = @p1, HoldQty = @p4, OrderTime = @p5", wareHouseID, holdType, holdReference, productID, holdQty, orderTime);
        }
    }

    /// <summary>仓库调出单</summary>
    public class WareHouseTransferOutTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.WareHouseTransferOutDataTable GetDataByWareHouseIDAndTransferID(string wareHouseID, string transferID)
        {
            // Both WareHouseID and TransferID must match; they form the table's named key.
            return Query<EShopOfficeDS.WareHouseTransferOutDataTable>("SELECT * FROM WareHouseTransferOut WHERE WareHouseID = @p0 AND TransferID = @p1", wareHouseID, transferID);
        }

        /// <summary>近 30 天内从该仓库调往该网店、尚未确认的单据</summary>
        public int FillRecentTransfers(EShopOfficeDS.WareHouseTransferOutDataTable table, string wareHouseID, string eshopID)
        {
            // The arguments map to @p0 wareHouseID and @p1 eshopID. As in the e-shop version, a
            // null ConfirmUpdate counts as open and a null OutDate always passes the 30-day test.
            return FillTable(table, "SELECT * FROM WareHouseTransferOut WHERE WareHouseID = @p0 AND ToShop = @p1 AND IFNULL(ConfirmUpdate, '') <> 'Y' " +
                "AND IFNULL(OutDate, NOW()) >= DATE_SUB(CURDATE(), INTERVAL 30 DAY) ORDER BY TransferID", wareHouseID, eshopID);
        }

        /// <summary>
        /// Saves added or changed header rows, such as confirmation fields set on rows loaded by
        /// FillRecentTransfers.
        /// </summary>
        public int Update(EShopOfficeDS.WareHouseTransferOutDataTable table) { return UpdateTable(table); }
    }

    /// <summary>仓库调出单明细</summary>
    public class WareHouseTransferOutDetailsTableAdapter : EntityTableAdapter
    {
        public EShopOfficeDS.WareHouseTransferOutDetailsDataTable GetDataByWareHouseIDAndTransferID(string wareHouseID, string transferID)
        {
            // Sorted by Carton, then ProductID, so the lines of each carton come together.
            return Query<EShopOfficeDS.WareHouseTransferOutDetailsDataTable>(
                "SELECT * FROM WareHouseTransferOutDetails WHERE WareHouseID = @p0 AND TransferID = @p1 ORDER BY Carton, ProductID", wareHouseID, transferID);
        }

        /// <summary>
        /// Saves detail rows added with AddWareHouseTransferOutDetailsRow, or changed in the table,
        /// such as an updated ConfirmQty.
        /// </summary>
        public int Update(EShopOfficeDS.WareHouseTransferOutDetailsDataTable table) { return UpdateTable(table); }
    }
}
