/*
 * Holds the brand list as a one-table typed dataset keyed by BrandID, with an integer BitNumber
 * per brand, and an adapter that loads every brand ordered by BitNumber and then BrandID.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 品牌
    /// </summary>
    public partial class BrandDS : EntityDataSet
    {
        public BrandDS() : base("BrandDS", new BrandDataTable())
        {
        }

        public BrandDataTable Brand { get { return (BrandDataTable)Tables["Brand"]; } }

        /// <summary>品牌及其位</summary>
        public class BrandDataTable : EntityTable<BrandRow>
        {
            /// <summary>
            /// BrandID has no type suffix, so it is a string column and the key FindByBrandID
            /// searches on.
            /// </summary>
            public BrandDataTable() : base("Brand", "BrandID BitNumber:int", "BrandID")
            {
            }
            public BrandRow FindByBrandID(string brandID) { return FindRow(brandID); }
        }

        public class BrandRow : EntityRow
        {
            internal BrandRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public int BitNumber { get { return Get<int>("BitNumber"); } set { this["BitNumber"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.BrandDSTableAdapters
{
    /// <summary>
    /// 品牌
    /// </summary>
    public class BrandTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// BrandID breaks ties when two brands share a BitNumber.
        /// </summary>
        public int Fill(BrandDS.BrandDataTable table) { return FillTable(table, "SELECT * FROM Brand ORDER BY BitNumber, BrandID"); }
    }
}
