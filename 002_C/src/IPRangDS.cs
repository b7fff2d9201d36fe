/*
 * Loads numeric IP ranges and the site address for each range type. Ranges are matched against a
 * visitor's dotted address in SQL with INET_ATON, and WebSiteMaster rows map a range's Type to an
 * Address.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// IP 段 (数值形式的起止地址) 与各类 IP 段所转向的网站
    /// </summary>
    public partial class IPRangDS : EntityDataSet
    {
        public IPRangDS() : base("IPRangDS", new IPRangDataTable(), new WebSiteMasterDataTable())
        {
        }

        public IPRangDataTable IPRang { get { return (IPRangDataTable)Tables["IPRang"]; } }
        public WebSiteMasterDataTable WebSiteMaster { get { return (WebSiteMasterDataTable)Tables["WebSiteMaster"]; } }

        /// <summary>IP 段: FromValue..ToValue (a*16777216 + b*65536 + c*256 + d), 类型 Type</summary>
        public class IPRangDataTable : EntityTable<IPRangRow>
        {
            /// <summary>
            /// No key columns are given, so ranges may overlap and the table has no FindBy lookup.
            /// </summary>
            public IPRangDataTable() : base("IPRang", "FromValue:long ToValue:long Type:int")
            {
            }
        }

        public class IPRangRow : EntityRow
        {
            internal IPRangRow(DataRowBuilder builder) : base(builder)
            {
            }

            public long FromValue { get { return Get<long>("FromValue"); } set { this["FromValue"] = value; } }
            public long ToValue { get { return Get<long>("ToValue"); } set { this["ToValue"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
        }

        /// <summary>各类型 IP 段的网站地址</summary>
        public class WebSiteMasterDataTable : EntityTable<WebSiteMasterRow>
        {
            public WebSiteMasterDataTable() : base("WebSiteMaster", "Type:int Address")
            {
            }
        }

        public class WebSiteMasterRow : EntityRow
        {
            internal WebSiteMasterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public string Address { get { return Get<string>("Address"); } set { this["Address"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.IPRangDSTableAdapters
{
    /// <summary>IP 段</summary>
    public class IPRangTableAdapter : EntityTableAdapter
    {
        /// <summary>含有地址 ipAddress (如 "10.1.2.3") 的 IP 段, 窄的在前; ipAddress 为空时全部 IP 段</summary>
        public int Fill(IPRangDS.IPRangDataTable table, string ipAddress)
        {
            if (string.IsNullOrEmpty(ipAddress))
                return FillTable(table, "SELECT * FROM IPRang ORDER BY FromValue");
            return FillTable(table, "SELECT * FROM IPRang WHERE INET_ATON(@p0) BETWEEN FromValue AND ToValue ORDER BY ToValue - FromValue", ipAddress.Trim());
        }
    }

    /// <summary>网站</summary>
    public class WebSiteMasterTableAdapter : EntityTableAdapter
    {
        public int Fill(IPRangDS.WebSiteMasterDataTable table)
        {
            // Loads every row; ClearBeforeFill decides whether rows already in the table are kept.
            return FillTable(table, "SELECT * FROM WebSiteMaster ORDER BY Type");
        }
    }
}
