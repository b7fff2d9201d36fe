using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// QQ 钻石: 可领的钻石, 领取记录 (钥匙 KeyID), 游戏搜索词
    /// </summary>
    public partial class QQDaimondDS : EntityDataSet
    {
        public QQDaimondDS() : base("QQDaimondDS", new DiamondMasterDataTable(), new GetDiamondRecordDataTable(), new QQDiamondSearchDataTable())
        {
        }

        /// <summary>钻石: 有效期 StartDate..EndDate, 总数 Qty (空为不限), IsFree 为免费领取的</summary>
        public class DiamondMasterDataTable : EntityTable<DiamondMasterRow>
        {
            /// <summary>
            /// No key. A null Qty means no limit; IsFree picks the free-claim diamonds.
            /// </summary>
            public DiamondMasterDataTable() : base("DiamondMaster", "DiamondID:int Name TypeID:int IsFree:bool StartDate:DateTime EndDate:DateTime Qty:int")
            {
            }
        }

        public class DiamondMasterRow : EntityRow
        {
            internal DiamondMasterRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>领取记录: GenKey 生成钥匙 KeyID, 提交时填上 QQ 号、客户、IP 与提交时间</summary>
        public class GetDiamondRecordDataTable : EntityTable<GetDiamondRecordRow>
        {
            /// <summary>
            /// Keyed by KeyID. QQID, EShopID, IPAddress and SubmitDate stay null until Submit.
            /// </summary>
            public GetDiamondRecordDataTable() : base("GetDiamondRecord",
                "KeyID:Guid DiamondID:int RefType:int RefKey QQID EShopID:Guid IPAddress CreateDate:DateTime SubmitDate:DateTime", "KeyID")
            {
            }
        }

        public class GetDiamondRecordRow : EntityRow
        {
            internal GetDiamondRecordRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid KeyID { get { return Get<Guid>("KeyID"); } set { this["KeyID"] = value; } }
            public int DiamondID { get { return Get<int>("DiamondID"); } set { this["DiamondID"] = value; } }
            public string QQID { get { return Get<string>("QQID"); } set { this["QQID"] = value; } }
            public Guid EShopID { get { return Get<Guid>("EShopID"); } set { this["EShopID"] = value; } }
            public string IPAddress { get { return Get<string>("IPAddress"); } set { this["IPAddress"] = value; } }
        }

        /// <summary>游戏搜索词</summary>
        public class QQDiamondSearchDataTable : EntityTable<QQDiamondSearchRow>
        {
            public QQDiamondSearchDataTable() : base("QQDiamondSearch", "SearchKey Title URL Sequence:int")
            {
            }
        }

        public class QQDiamondSearchRow : EntityRow
        {
            internal QQDiamondSearchRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace Tiger.EShop.Entity.QQDaimondDSTableAdapters
{
    /// <summary>钻石</summary>
    public class DiamondMasterTableAdapter : EntityTableAdapter
    {
        /// <summary>现在有效且未领完 (已提交的领取数小于 Qty) 的钻石</summary>
        internal const string Available = "NOW() BETWEEN d.StartDate AND d.EndDate AND (d.Qty IS NULL OR d.Qty > " +
            "(SELECT COUNT(*) FROM GetDiamondRecord r WHERE r.DiamondID = d.DiamondID AND r.SubmitDate IS NOT NULL))";

        /// <summary>
        /// Available is pasted into SQL with the alias d, so every query using it must name
        /// DiamondMaster as d. Only submitted records count toward Qty; keys that are generated but
        /// not submitted do not. For example, Qty 100 with 100 submitted leaves the diamond out.
        /// </summary>
        public QQDaimondDS.DiamondMasterDataTable GetDataByAvailable()
        {
            return Query<QQDaimondDS.DiamondMasterDataTable>("SELECT d.* FROM DiamondMaster d WHERE " + Available + " ORDER BY d.DiamondID");
        }

        /// <summary>某类型中可领的免费钻石</summary>
        public QQDaimondDS.DiamondMasterDataTable GetDataByFreeAvailable(int typeID)
        {
            return Query<QQDaimondDS.DiamondMasterDataTable>("SELECT d.* FROM DiamondMaster d WHERE d.IsFree = 1 AND d.TypeID = @p0 AND " + Available + " ORDER BY d.DiamondID", typeID);
        }
    }

    /// <summary>钻石领取记录</summary>
    public class GetDiamondRecordTableAdapter : EntityTableAdapter
    {
        /// <summary>为依据 (refType, refKey) 领取钻石生成钥匙: 同一依据已有的就返回它; 钻石不可领时返回空表</summary>
        public QQDaimondDS.GetDiamondRecordDataTable GetDataByGenKey(int diamondID, int refType, string refKey)
        {
            // The insert-select adds nothing when the diamond is not available or the same
            // (DiamondID, RefType, RefKey) already has a record, so repeated calls return one key.
            // A null refKey is stored as "" so it matches in both statements. The select does not
            // recheck availability, so an existing key is returned even after the diamond stops
            // being available.
            Execute("INSERT INTO GetDiamondRecord (KeyID, DiamondID, RefType, RefKey, CreateDate) SELECT UUID(), d.DiamondID, @p1, @p2, NOW() FROM DiamondMaster d " +
                "WHERE d.DiamondID = @p0 AND " + DiamondMasterTableAdapter.Available + " AND NOT EXISTS " +
                "(SELECT 1 FROM GetDiamondRecord x WHERE x.DiamondID = @p0 AND x.RefType = @p1 AND x.RefKey = @p2)", diamondID, refType, refKey ?? "");
            return Query<QQDaimondDS.GetDiamondRecordDataTable>("SELECT * FROM GetDiamondRecord WHERE DiamondID = @p0 AND RefType = @p1 AND RefKey = @p2",
                diamondID, refType, refKey ?? "");
        }

        public QQDaimondDS.GetDiamondRecordDataTable GetDataByGetByKey(Guid keyID)
        {
            return Query<QQDaimondDS.GetDiamondRecordDataTable>("SELECT * FROM GetDiamondRecord WHERE KeyID = @p0", keyID);
        }

        /// <summary>提交领取 (只提交一次): 记下 QQ 号、客户、IP 与时间</summary>
        public int Submit(Guid keyID, string qqID, Guid eshopID, int diamondID, string ipAddress)
        {
            // Returns rows changed: 1 on success. It returns 0 when the key is unknown, already
            // submitted, or belongs to another diamond, or when Qty is reached. The SubmitDate IS
            // NULL condition makes a key usable once.
            return Execute("UPDATE GetDiamondRecord g JOIN DiamondMaster d ON d.DiamondID = g.DiamondID " +
                "JOIN (SELECT COUNT(*) AS n FROM GetDiamondRecord WHERE DiamondID = @p3 AND SubmitDate IS NOT NULL) c " +
                "SET g.QQID = @p1, g.EShopID = @p2, g.IPAddress = @p4, g.SubmitDate = NOW() " +
                "WHERE g.KeyID = @p0 AND g.DiamondID = @p3 AND g.SubmitDate IS NULL AND (d.Qty IS NULL OR d.Qty > c.n)", keyID, qqID, eshopID, diamondID, ipAddress);
        }

        /// <summary>客户、机器 (免费领取的 RefKey) 或 IP 是否已领过免费钻石: 1 是, 0 否</summary>
        public object CheckExistsFullFreeGet(Guid eshopID, Guid machineID, string ipAddress)
        {
            // RefKey is compared with machineID's string form. An empty IP is excluded from the
            // match so that records without an IP do not all count as the same IP.
            return Scalar("SELECT IF(EXISTS(SELECT 1 FROM GetDiamondRecord r JOIN DiamondMaster d ON d.DiamondID = r.DiamondID WHERE d.IsFree = 1 AND r.SubmitDate IS NOT NULL " +
                "AND (r.EShopID = @p0 OR r.RefKey = @p1 OR (@p2 <> '' AND r.IPAddress = @p2))), 1, 0)", eshopID, machineID.ToString(), ipAddress ?? "");
        }
    }

    /// <summary>游戏搜索词</summary>
    public class QQDiamondSearchTableAdapter : EntityTableAdapter
    {
        public int Fill(QQDaimondDS.QQDiamondSearchDataTable table)
        {
            return FillTable(table, "SELECT * FROM QQDiamondSearch ORDER BY Sequence");
        }
    }

    /// <summary>手机注册 (QQ 钻石活动)</summary>
    public class RegisterMobileAdapter : EntityTableAdapter
    {
        /// <summary>登记手机号; 已登记过的手机号返回 false</summary>
        public bool Register(string mobile, Guid machineID, string ipAddress)
        {
            // INSERT IGNORE skips a row that hits a duplicate key; then 0 rows are affected and
            // the result is false.
            return Execute("INSERT IGNORE INTO RegisterMobile (Mobile, MachineID, IPAddress, RegisterDate) VALUES (@p0, @p1, @p2, NOW())", mobile, machineID, ipAddress) > 0;
        }
    }
}
