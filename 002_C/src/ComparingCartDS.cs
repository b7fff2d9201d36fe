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
