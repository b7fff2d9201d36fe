using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.PocketEShopOfficeController
{
    /// <summary>
    /// 收货/转仓 (掌上 EShopOffice): 转移单、拣货位置、确认预览、单据明细与门店请求
    /// </summary>
    public partial class FormReceiveTransferDS : EntityDataSet
    {
        /// <summary>
        /// The five tables are created once here. Each property below finds its table by the name
        /// passed to that table's constructor, so renaming only one side makes the property return
        /// null.
        /// </summary>
        public FormReceiveTransferDS() : base("FormReceiveTransferDS", new TransferListDataTable(), new LocationListDataTable(), new TransferConfirmDataTable(), new TransferDetailDataTable(), new TransferOrderRequestDataTable()) { }

        /// <summary>
        /// The cast throws InvalidCastException if the table stored under this name is of another
        /// type.
        /// </summary>
        public TransferListDataTable TransferList { get { return (TransferListDataTable)Tables["TransferList"]; } }
        public LocationListDataTable LocationList { get { return (LocationListDataTable)Tables["LocationList"]; } }
        public TransferConfirmDataTable TransferConfirm { get { return (TransferConfirmDataTable)Tables["TransferConfirm"]; } }
        public TransferDetailDataTable TransferDetail { get { return (TransferDetailDataTable)Tables["TransferDetail"]; } }
        public TransferOrderRequestDataTable TransferOrderRequest { get { return (TransferOrderRequestDataTable)Tables["TransferOrderRequest"]; } }

        /// <summary>转移单号 (或状态码、门店)</summary>
        public class TransferListDataTable : EntityTable<TransferListRow>
        {
            public TransferListDataTable() : base("TransferList", "TransferID") { }
            /// <summary>
            /// The row comes from NewRow, so this cast holds only while
            /// EntityTable&lt;TransferListRow&gt; creates TransferListRow instances. The internal
            /// row constructor keeps other assemblies from building rows directly.
            /// </summary>
            public TransferListRow NewTransferListRow() { return (TransferListRow)NewRow(); }
            public void AddTransferListRow(TransferListRow row) { Rows.Add(row); }
        }

        public class TransferListRow : EntityRow
        {
            internal TransferListRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Column names in the accessors must match the column list given to the table
            /// constructor. A misspelt name only fails when the property is first read or set, not
            /// when the table is built.
            /// </summary>
            public string TransferID { get { return Get<string>("TransferID"); } set { this["TransferID"] = value; } }
        }

        /// <summary>需拣货的位置与订单</summary>
        public class LocationListDataTable : EntityTable<LocationListRow>
        {
            public LocationListDataTable() : base("LocationList", "LocationID OrderID RequestQty:int", "LocationID") { }
            public LocationListRow NewLocationListRow() { return (LocationListRow)NewRow(); }
            public void AddLocationListRow(LocationListRow row) { Rows.Add(row); }
            /// <summary>
            /// Only a LocationID is passed to FindRow, so this lookup cannot tell apart rows that
            /// differ only in OrderID.
            /// </summary>
            public LocationListRow FindByLocationID(string locationID) { return FindRow(locationID); }
        }

        public class LocationListRow : EntityRow
        {
            internal LocationListRow(DataRowBuilder builder) : base(builder) { }
            public string LocationID { get { return Get<string>("LocationID"); } set { this["LocationID"] = value; } }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public int RequestQty { get { return Get<int>("RequestQty"); } set { this["RequestQty"] = value; } }
        }

        /// <summary>转移单的确认预览: 输出、已拣、剩余、当前请求数量与位置</summary>
        public class TransferConfirmDataTable : EntityTable<TransferConfirmRow>
        {
            /// <summary>
            /// Only CurrentRequest gets a default here. The other int columns must be filled before
            /// they are read through Get&lt;int&gt;.
            /// </summary>
            public TransferConfirmDataTable() : base("TransferConfirm", "Barcode OutQty:int FillQty:int RemainQty:int CurrentRequest:int Location")
            {
                Columns["CurrentRequest"].DefaultValue = 0;   // GetConfirmPreview 在新行上累加当前请求数量, 从 0 起
            }
            public TransferConfirmRow NewTransferConfirmRow() { return (TransferConfirmRow)NewRow(); }
            public void AddTransferConfirmRow(TransferConfirmRow row) { Rows.Add(row); }
        }

        public class TransferConfirmRow : EntityRow
        {
            internal TransferConfirmRow(DataRowBuilder builder) : base(builder) { }
            public string Barcode { get { return Get<string>("Barcode"); } set { this["Barcode"] = value; } }
            /// <summary>
            /// The type argument of Get must match the type declared for the column, such as int
            /// for OutQty.
            /// </summary>
            public int OutQty { get { return Get<int>("OutQty"); } set { this["OutQty"] = value; } }
            public int FillQty { get { return Get<int>("FillQty"); } set { this["FillQty"] = value; } }
            public int RemainQty { get { return Get<int>("RemainQty"); } set { this["RemainQty"] = value; } }
            public int CurrentRequest { get { return Get<int>("CurrentRequest"); } set { this["CurrentRequest"] = value; } }
            public string Location { get { return Get<string>("Location"); } set { this["Location"] = value; } }
        }

        /// <summary>调整单/补货单的明细</summary>
        public class TransferDetailDataTable : EntityTable<TransferDetailRow>
        {
            public TransferDetailDataTable() : base("TransferDetail", "Carton Barcode OutQty:int ConfirmQty:int") { }
            public TransferDetailRow NewTransferDetailRow() { return (TransferDetailRow)NewRow(); }
            public void AddTransferDetailRow(TransferDetailRow row) { Rows.Add(row); }
        }

        public class TransferDetailRow : EntityRow
        {
            internal TransferDetailRow(DataRowBuilder builder) : base(builder) { }
            public string Carton { get { return Get<string>("Carton"); } set { this["Carton"] = value; } }
            public string Barcode { get { return Get<string>("Barcode"); } set { this["Barcode"] = value; } }
            public int OutQty { get { return Get<int>("OutQty"); } set { this["OutQty"] = value; } }
            public int ConfirmQty { get { return Get<int>("ConfirmQty"); } set { this["ConfirmQty"] = value; } }
        }

        /// <summary>门店的订单请求</summary>
        public class TransferOrderRequestDataTable : EntityTable<TransferOrderRequestRow>
        {
            /// <summary>
            /// tspric and tsnpri are the only decimal columns, so their accessors use
            /// Get&lt;decimal&gt;. Changing the suffix here means changing the accessor type as
            /// well.
            /// </summary>
            public TransferOrderRequestDataTable() : base("TransferOrderRequest", "tsshop tsskun tsssku tsrequ:int tsconf:int tsonhd:int tsintr:int tspric:decimal tsnpri:decimal tstsal:int tsoper tstxnt") { }
            public TransferOrderRequestRow NewTransferOrderRequestRow() { return (TransferOrderRequestRow)NewRow(); }
            public void AddTransferOrderRequestRow(TransferOrderRequestRow row) { Rows.Add(row); }
        }

        public class TransferOrderRequestRow : EntityRow
        {
            internal TransferOrderRequestRow(DataRowBuilder builder) : base(builder) { }
            public string tsshop { get { return Get<string>("tsshop"); } set { this["tsshop"] = value; } }
            public string tsskun { get { return Get<string>("tsskun"); } set { this["tsskun"] = value; } }
            public string tsssku { get { return Get<string>("tsssku"); } set { this["tsssku"] = value; } }
            public int tsrequ { get { return Get<int>("tsrequ"); } set { this["tsrequ"] = value; } }
            public int tsconf { get { return Get<int>("tsconf"); } set { this["tsconf"] = value; } }
            public int tsonhd { get { return Get<int>("tsonhd"); } set { this["tsonhd"] = value; } }
            public int tsintr { get { return Get<int>("tsintr"); } set { this["tsintr"] = value; } }
            public decimal tspric { get { return Get<decimal>("tspric"); } set { this["tspric"] = value; } }
            public decimal tsnpri { get { return Get<decimal>("tsnpri"); } set { this["tsnpri"] = value; } }
            public int tstsal { get { return Get<int>("tstsal"); } set { this["tstsal"] = value; } }
            public string tsoper { get { return Get<string>("tsoper"); } set { this["tsoper"] = value; } }
            public string tstxnt { get { return Get<string>("tstxnt"); } set { this["tstxnt"] = value; } }
        }
    }
}
