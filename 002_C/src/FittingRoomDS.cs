/*
 * Holds a customer's fitting room state on one machine in three typed tables: the full outfits
 * tried (FittingHistory), the style-colors currently placed on a model (FittingOn), and the
 * style-colors put into the room (StyleColorInFittingRoom). Each table adapter loads its table for
 * one customer and machine pair and writes the edited table back through UpdateTable. Callers
 * create rows with the New...Row methods, set the properties, add them with the Add...Row methods
 * and then call the adapter's Update, which inserts the added rows.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 试衣间
    /// </summary>
    public partial class FittingRoomDS : EntityDataSet
    {
        public FittingRoomDS() : base("FittingRoomDS",
            new FittingHistoryDataTable(), new FittingOnDataTable(), new StyleColorInFittingRoomDataTable())
        {
        }

        public FittingHistoryDataTable FittingHistory
        {
            get { return (FittingHistoryDataTable)Tables["FittingHistory"]; }
        }

        public FittingOnDataTable FittingOn
        {
            get { return (FittingOnDataTable)Tables["FittingOn"]; }
        }

        public StyleColorInFittingRoomDataTable StyleColorInFittingRoom
        {
            get { return (StyleColorInFittingRoomDataTable)Tables["StyleColorInFittingRoom"]; }
        }

        public class FittingHistoryDataTable : EntityTable<FittingHistoryRow>
        {
            /// <summary>
            /// One history row per FittingGuid holds a whole outfit: the model plus a style and
            /// color for each of the outer, top, bottom and accessories slots.
            /// </summary>
            public FittingHistoryDataTable() : base("FittingHistory",
                "FittingGuid:Guid CustomerGuid:Guid MachineGuid:Guid Model OuterStyleID OuterColorID TopStyleID TopColorID " +
                "BottomStyleID BottomColorID AccessoriesStyleID AccessoriesColorID CreateDate:DateTime", "FittingGuid")
            {
            }

            /// <summary>
            /// The cast expects NewRow to build a FittingHistoryRow; the new row stays detached
            /// until AddFittingHistoryRow.
            /// </summary>
            public FittingHistoryRow NewFittingHistoryRow() { return (FittingHistoryRow)NewRow(); }
            /// <summary>
            /// Rows.Add marks the row as Added, so the next FittingHistoryTableAdapter.Update
            /// inserts it.
            /// </summary>
            public void AddFittingHistoryRow(FittingHistoryRow row) { Rows.Add(row); }
        }

        public class FittingHistoryRow : EntityRow
        {
            internal FittingHistoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid FittingGuid { get { return Get<Guid>("FittingGuid"); } set { this["FittingGuid"] = value; } }
            public Guid CustomerGuid { get { return Get<Guid>("CustomerGuid"); } set { this["CustomerGuid"] = value; } }
            public Guid MachineGuid { get { return Get<Guid>("MachineGuid"); } set { this["MachineGuid"] = value; } }
            public string Model { get { return Get<string>("Model"); } set { this["Model"] = value; } }
            public string OuterStyleID { get { return Get<string>("OuterStyleID"); } set { this["OuterStyleID"] = value; } }
            public string OuterColorID { get { return Get<string>("OuterColorID"); } set { this["OuterColorID"] = value; } }
            public string TopStyleID { get { return Get<string>("TopStyleID"); } set { this["TopStyleID"] = value; } }
            public string TopColorID { get { return Get<string>("TopColorID"); } set { this["TopColorID"] = value; } }
            public string BottomStyleID { get { return Get<string>("BottomStyleID"); } set { this["BottomStyleID"] = value; } }
            public string BottomColorID { get { return Get<string>("BottomColorID"); } set { this["BottomColorID"] = value; } }
            public string AccessoriesStyleID { get { return Get<string>("AccessoriesStyleID"); } set { this["AccessoriesStyleID"] = value; } }
            public string AccessoriesColorID { get { return Get<string>("AccessoriesColorID"); } set { this["AccessoriesColorID"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        public class FittingOnDataTable : EntityTable<FittingOnRow>
        {
            /// <summary>
            /// Place and CreateDate are not key columns, so each row stands for one style-color on
            /// one model of a customer's machine, whatever its Place.
            /// </summary>
            public FittingOnDataTable() : base("FittingOn", "CustomerGuid:Guid MachineGuid:Guid Model StyleID ColorID Place:short CreateDate:DateTime", "CustomerGuid MachineGuid Model StyleID ColorID")
            {
            }

            public FittingOnRow NewFittingOnRow() { return (FittingOnRow)NewRow(); }
            public void AddFittingOnRow(FittingOnRow row) { Rows.Add(row); }
            /// <summary>
            /// Arguments follow the key order given in the constructor.
            /// </summary>
            public FittingOnRow FindByCustomerGuidMachineGuidModelStyleIDColorID(Guid customerGuid, Guid machineGuid, string model, string styleID, string colorID) { return FindRow(customerGuid, machineGuid, model, styleID, colorID); }
        }

        public class FittingOnRow : EntityRow
        {
            internal FittingOnRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGuid { get { return Get<Guid>("CustomerGuid"); } set { this["CustomerGuid"] = value; } }
            public Guid MachineGuid { get { return Get<Guid>("MachineGuid"); } set { this["MachineGuid"] = value; } }
            public string Model { get { return Get<string>("Model"); } set { this["Model"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public short Place { get { return Get<short>("Place"); } set { this["Place"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        public class StyleColorInFittingRoomDataTable : EntityTable<StyleColorInFittingRoomRow>
        {
            /// <summary>
            /// Unlike FittingOn the key has no Model: a style-color is in the room once per
            /// customer and machine; Cancel is held as a string column.
            /// </summary>
            public StyleColorInFittingRoomDataTable() : base("StyleColorInFittingRoom", "CustomerGuid:Guid MachineGuid:Guid StyleID ColorID Cancel CreateDate:DateTime", "CustomerGuid MachineGuid StyleID ColorID")
            {
            }

            public StyleColorInFittingRoomRow NewStyleColorInFittingRoomRow() { return (StyleColorInFittingRoomRow)NewRow(); }
            public void AddStyleColorInFittingRoomRow(StyleColorInFittingRoomRow row) { Rows.Add(row); }
            /// <summary>
            /// Arguments follow the key order given in the constructor.
            /// </summary>
            public StyleColorInFittingRoomRow FindByCustomerGuidMachineGuidStyleIDColorID(Guid customerGuid, Guid machineGuid, string styleID, string colorID) { return FindRow(customerGuid, machineGuid, styleID, colorID); }
        }

        public class StyleColorInFittingRoomRow : EntityRow
        {
            internal StyleColorInFittingRoomRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGuid { get { return Get<Guid>("CustomerGuid"); } set { this["CustomerGuid"] = value; } }
            public Guid MachineGuid { get { return Get<Guid>("MachineGuid"); } set { this["MachineGuid"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string Cancel { get { return Get<string>("Cancel"); } set { this["Cancel"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.FittingRoomDSTableAdapters
{
    /// <summary>
    /// 放进试衣间的款色
    /// </summary>
    public class StyleColorInFittingRoomTableAdapter : EntityTableAdapter
    {
        /// <summary>某顾客 (未登录时 Guid.Empty) 在某机器上放进试衣间的款色, 新的在前 (行不带市场: 调用方不写它, 所以不按市场分)</summary>
        public FittingRoomDS.StyleColorInFittingRoomDataTable GetDataByCustomerGUIDAndMachineGUIDAndMarketID(string marketID, Guid customerGuid, Guid machineGuid)
        {
            // Newest first, so index 0 is the style-color added last.
            return Query<FittingRoomDS.StyleColorInFittingRoomDataTable>("SELECT * FROM StyleColorInFittingRoom WHERE CustomerGuid = @p0 AND MachineGuid = @p1 ORDER BY CreateDate DESC", customerGuid, machineGuid);
        }

        /// <summary>
        /// Only rows marked with Delete become DELETE statements; rows taken out with Rows.Remove
        /// are not sent.
        /// </summary>
        public int Update(FittingRoomDS.StyleColorInFittingRoomDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 试衣记录
    /// </summary>
    public class FittingHistoryTableAdapter : EntityTableAdapter
    {
        public FittingRoomDS.FittingHistoryDataTable GetDataByCustomerGuidAndMachineGuid(Guid customerGuid, Guid machineGuid)
        {
            // Same customer and machine filter as the other adapters, newest outfit first.
            return Query<FittingRoomDS.FittingHistoryDataTable>("SELECT * FROM FittingHistory WHERE CustomerGuid = @p0 AND MachineGuid = @p1 ORDER BY CreateDate DESC", customerGuid, machineGuid);
        }

        /// <summary>
        /// New rows become inserts; edits and deletes are matched on the database table's primary
        /// key.
        /// </summary>
        public int Update(FittingRoomDS.FittingHistoryDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 模特身上正在试穿的款色
    /// </summary>
    public class FittingOnTableAdapter : EntityTableAdapter
    {
        /// <summary>某顾客在某机器上给模特穿上的款色, 先穿的在前 (同样不按市场分)</summary>
        public FittingRoomDS.FittingOnDataTable GetDataCustomerGuidAndMachineGuidAndMarket(Guid customerGuid, Guid machineGuid, string marketID)
        {
            return Query<FittingRoomDS.FittingOnDataTable>("SELECT * FROM FittingOn WHERE CustomerGuid = @p0 AND MachineGuid = @p1 ORDER BY CreateDate", customerGuid, machineGuid);
        }

        /// <summary>
        /// Like the other Update methods, returns the number of rows the database reported as
        /// changed.
        /// </summary>
        public int Update(FittingRoomDS.FittingOnDataTable table) { return UpdateTable(table); }
    }
}
