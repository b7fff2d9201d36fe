/*
 * Keeps each browser's list of style and colour pairs picked for comparison, keyed by MachineGUID,
 * StyleID and ColorID, and uses a Cancel flag instead of deleting rows. The adapter reads only
 * entries whose Cancel is not X, adds entries with an upsert that also revives cancelled ones, and
 * writes edited tables back through UpdateTable.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 比较车
    /// </summary>
    public partial class ComparingCartDS : EntityDataSet
    {
        public ComparingCartDS() : base("ComparingCartDS", new ComparingCartDataTable())
        {
        }

        public ComparingCartDataTable ComparingCart
        {
            get { return (ComparingCartDataTable)Tables["ComparingCart"]; }
        }

        public class ComparingCartDataTable : EntityTable<ComparingCartRow>
        {
            /// <summary>
            /// Cancel has no type suffix and is a string flag; X marks an entry the reads ignore.
            /// </summary>
            public ComparingCartDataTable() : base("ComparingCart", "MachineGUID:Guid StyleID ColorID Cancel", "MachineGUID StyleID ColorID")
            {
            }

            public ComparingCartRow FindByMachineGUIDStyleIDColorID(Guid machineGUID, string styleID, string colorID) { return FindRow(machineGUID, styleID, colorID); }
        }

        public class ComparingCartRow : EntityRow
        {
            internal ComparingCartRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid MachineGUID { get { return Get<Guid>("MachineGUID"); } set { this["MachineGUID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string Cancel { get { return Get<string>("Cancel"); } set { this["Cancel"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.ComparingCartDSTableAdapters
{
    /// <summary>
    /// 比较车
    /// </summary>
    public class ComparingCartTableAdapter : EntityTableAdapter
    {
        /// <summary>某浏览器放进比较车的款色 (未删除的)</summary>
        public ComparingCartDS.ComparingCartDataTable GetDataByMachineGUID(Guid machineGUID)
        {
            // IFNULL maps a null Cancel to an empty string, so a null counts as still in the cart;
            // only the exact value X hides a row.
            return Query<ComparingCartDS.ComparingCartDataTable>("SELECT * FROM ComparingCart WHERE MachineGUID = @p0 AND IFNULL(Cancel, '') <> 'X' ORDER BY StyleID, ColorID", machineGUID);
        }

        /// <summary>放进一个款色 (已在车中则不重复, 删除过的恢复)</summary>
        public int Insert(Guid machineGUID, string styleID, string colorID)
        {
            // The upsert depends on a unique key over MachineGUID, StyleID and ColorID in the
            // database; MySQL reports 1 affected row for a new entry, 2 when a cancelled entry is
            // revived, and 0 when it was already active.
            return Execute("INSERT INTO ComparingCart (MachineGUID, StyleID, ColorID, Cancel) VALUES (@p0, @p1, @p2, '') ON DUPLICATE KEY UPDATE Cancel = ''", machineGUID, styleID, colorID);
        }

        public int Update(ComparingCartDS.ComparingCartDataTable table) { return UpdateTable(table); }
    }
}
