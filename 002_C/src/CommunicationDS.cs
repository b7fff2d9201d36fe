/*
 * Models customer service sessions: each Communication row points at a group of chat lines through
 * StatementGuid, an OnlineReception row records who entered and which operator answered, and
 * PurposeTag rows attach tags to a session. The adapters run MySQL statements directly, either
 * returning a newly built table through Query or changing rows through Execute. Date-range reports
 * filter on OnlineReception.Date through inner joins, so a session without a reception row never
 * appears in them. Chat lines carry a TransactionID that ExistsTransaction can check before
 * Insert.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 客户沟通: 沟通 (会话), 在线接待, 接待的目的标签, 会话中的发言
    /// </summary>
    public partial class CommunicationDS : EntityDataSet
    {
        /// <summary>
        /// No relations are declared, so the tables are linked only by the GUID joins inside the
        /// adapter queries.
        /// </summary>
        public CommunicationDS() : base("CommunicationDS", new CommunicationDataTable(), new OnlineReceptionDataTable(), new PurposeTagDataTable(), new StatmentChatDataTable())
        {
        }

        public CommunicationDataTable Communication { get { return (CommunicationDataTable)Tables["Communication"]; } }
        public OnlineReceptionDataTable OnlineReception { get { return (OnlineReceptionDataTable)Tables["OnlineReception"]; } }
        public PurposeTagDataTable PurposeTag { get { return (PurposeTagDataTable)Tables["PurposeTag"]; } }
        public StatmentChatDataTable StatmentChat { get { return (StatmentChatDataTable)Tables["StatmentChat"]; } }

        /// <summary>沟通: 其发言 (StatementGuid), 状态 (T 转接、J 等, 空为一般), 来源</summary>
        public class CommunicationDataTable : EntityTable<CommunicationRow>
        {
            /// <summary>
            /// StatementGuid is shared by all StatmentChat lines of this session; it is not the key
            /// of one line.
            /// </summary>
            public CommunicationDataTable() : base("Communication", "CommunicationGuid:Guid StatementGuid:Guid Status InReference CreateTime:DateTime Email EmailStatus", "CommunicationGuid") { }

            public CommunicationRow FindByCommunicationGuid(Guid communicationGuid) { return FindRow(communicationGuid); }
        }

        public class CommunicationRow : EntityRow
        {
            internal CommunicationRow(DataRowBuilder builder) : base(builder) { }
            public Guid CommunicationGuid { get { return Get<Guid>("CommunicationGuid"); } set { this["CommunicationGuid"] = value; } }
            public Guid StatementGuid { get { return Get<Guid>("StatementGuid"); } set { this["StatementGuid"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public bool IsStatusNull() { return IsNull("Status"); }
        }

        /// <summary>在线接待: 客户进入、接线员应答的时间与接线员 (未应答为 -1)</summary>
        public class OnlineReceptionDataTable : EntityTable<OnlineReceptionRow>
        {
            /// <summary>
            /// Keyed by CommunicationGuid, so a session has one reception row here; Date is stored
            /// apart from EnterTime and is the column that the date-range queries filter on.
            /// </summary>
            public OnlineReceptionDataTable() : base("OnlineReception",
                "CommunicationGuid:Guid MachineGuid:Guid CustomerIP CustomerGuid:Guid ResponseOperatorID:short Date:DateTime EnterTime:DateTime ResponseTime:DateTime", "CommunicationGuid") { }
        }

        public class OnlineReceptionRow : EntityRow
        {
            internal OnlineReceptionRow(DataRowBuilder builder) : base(builder) { }
            public Guid CommunicationGuid { get { return Get<Guid>("CommunicationGuid"); } set { this["CommunicationGuid"] = value; } }
            public short ResponseOperatorID { get { return Get<short>("ResponseOperatorID"); } set { this["ResponseOperatorID"] = value; } }
            public DateTime Date { get { return Get<DateTime>("Date"); } set { this["Date"] = value; } }
            public DateTime EnterTime { get { return Get<DateTime>("EnterTime"); } set { this["EnterTime"] = value; } }
            public DateTime ResponseTime { get { return Get<DateTime>("ResponseTime"); } set { this["ResponseTime"] = value; } }
            public Guid MachineGuid { get { return Get<Guid>("MachineGuid"); } set { this["MachineGuid"] = value; } }
        }

        /// <summary>接待的目的标签</summary>
        public class PurposeTagDataTable : EntityTable<PurposeTagRow>
        {
            /// <summary>
            /// The composite key lets a session hold each TagID at most once in this table.
            /// </summary>
            public PurposeTagDataTable() : base("PurposeTag", "CommunicationGuid:Guid TagID:int", "CommunicationGuid TagID") { }

            public PurposeTagRow FindByCommunicationGuidTagID(Guid communicationGuid, int tagID) { return FindRow(communicationGuid, tagID); }
        }

        public class PurposeTagRow : EntityRow
        {
            internal PurposeTagRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>发言: I 为客户的, 其余为接线员的</summary>
        public class StatmentChatDataTable : EntityTable<StatmentChatRow>
        {
            /// <summary>
            /// No key argument: many lines share one StatementGuid and are ordered by Time when
            /// read.
            /// </summary>
            public StatmentChatDataTable() : base("StatmentChat", "StatementGuid:Guid Time:DateTime InOut OperatorID:short Words TransactionID:Guid") { }
        }

        public class StatmentChatRow : EntityRow
        {
            internal StatmentChatRow(DataRowBuilder builder) : base(builder) { }
            public Guid StatementGuid { get { return Get<Guid>("StatementGuid"); } set { this["StatementGuid"] = value; } }
            public DateTime Time { get { return Get<DateTime>("Time"); } set { this["Time"] = value; } }
            public string InOut { get { return Get<string>("InOut"); } set { this["InOut"] = value; } }
            public short OperatorID { get { return Get<short>("OperatorID"); } set { this["OperatorID"] = value; } }
            public string Words { get { return Get<string>("Words"); } set { this["Words"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.CommunicationDSTableAdapters
{
    /// <summary>
    /// 沟通 (会话)
    /// </summary>
    public class CommunicationTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns a newly built table rather than filling one the caller owns.
        /// </summary>
        public CommunicationDS.CommunicationDataTable GetDataByCommunicationGuid(Guid communicationGuid)
        {
            return Query<CommunicationDS.CommunicationDataTable>("SELECT * FROM Communication WHERE CommunicationGuid = @p0", communicationGuid);
        }

        /// <summary>接待日期在 [fromDate, toDate] 内的在线接待的沟通</summary>
        public CommunicationDS.CommunicationDataTable GetDataOnlineByTime(DateTime fromDate, DateTime toDate)
        {
            // Inner join, so a session with no reception row is left out of the result.
            return Query<CommunicationDS.CommunicationDataTable>(
                "SELECT c.* FROM Communication c JOIN OnlineReception r ON r.CommunicationGuid = c.CommunicationGuid WHERE r.Date >= @p0 AND r.Date <= @p1", fromDate, toDate);
        }

        /// <summary>
        /// Email and EmailStatus are left out of the insert; UpdateEmailStatus sets them.
        /// </summary>
        public int Insert(Guid communicationGuid, Guid statementGuid, string status, string inReference, DateTime createTime)
        {
            return Execute("INSERT INTO Communication (CommunicationGuid, StatementGuid, Status, InReference, CreateTime) VALUES (@p0, @p1, @p2, @p3, @p4)",
                communicationGuid, statementGuid, status, inReference, createTime);
        }

        /// <summary>记下把对话寄往的邮箱与寄送状态</summary>
        public int UpdateEmailStatus(Guid communicationGuid, string email, string emailStatus)
        {
            // Parameters are numbered by argument position, so @p0 is the GUID even though it
            // appears last in the SQL text.
            return Execute("UPDATE Communication SET Email = @p1, EmailStatus = @p2 WHERE CommunicationGuid = @p0", communicationGuid, email, emailStatus);
        }
    }

    /// <summary>
    /// 在线接待 (日期区间含两端)
    /// </summary>
    public class OnlineReceptionTableAdapter : EntityTableAdapter
    {
        public CommunicationDS.OnlineReceptionDataTable GetData()
        {
            // Reads every reception, with no filter or order.
            return Query<CommunicationDS.OnlineReceptionDataTable>("SELECT * FROM OnlineReception");
        }

        public CommunicationDS.OnlineReceptionDataTable GetDataByDate(DateTime fromDate, DateTime toDate)
        {
            // Results come back in EnterTime order, earliest first.
            return Query<CommunicationDS.OnlineReceptionDataTable>("SELECT * FROM OnlineReception WHERE Date >= @p0 AND Date <= @p1 ORDER BY EnterTime", fromDate, toDate);
        }

        public CommunicationDS.OnlineReceptionDataTable GetDataByCommunicationGuid(Guid communicationGuid)
        {
            return Query<CommunicationDS.OnlineReceptionDataTable>("SELECT * FROM OnlineReception WHERE CommunicationGuid = @p0", communicationGuid);
        }

        /// <summary>某机器今天尚未结束 (其发言中没有 CMD_END) 的最近一次接待</summary>
        public CommunicationDS.OnlineReceptionDataTable GetDataOpenByMachineGuid(Guid machineGuid)
        {
            // CURDATE() is the database server's date, so "today" follows the server clock;
            // ordering by EnterTime DESC with LIMIT 1 returns only the latest open reception, and
            // an empty table when every reception of the day has a CMD_END line.
            return Query<CommunicationDS.OnlineReceptionDataTable>(
                "SELECT r.* FROM OnlineReception r JOIN Communication c ON c.CommunicationGuid = r.CommunicationGuid " +
                "WHERE r.MachineGuid = @p0 AND r.Date = CURDATE() " +
                "AND NOT EXISTS (SELECT 1 FROM StatmentChat s WHERE s.StatementGuid = c.StatementGuid AND s.Words = 'CMD_END') " +
                "ORDER BY r.EnterTime DESC LIMIT 1", machineGuid);
        }

        /// <summary>
        /// UpdateResponse only changes rows whose ResponseOperatorID is -1, so a reception inserted
        /// with any other operator value can never be answered through it.
        /// </summary>
        public int Insert(Guid communicationGuid, Guid machineGuid, string customerIP, Guid customerGuid, short responseOperatorID, DateTime date, DateTime enterTime)
        {
            return Execute("INSERT INTO OnlineReception (CommunicationGuid, MachineGuid, CustomerIP, CustomerGuid, ResponseOperatorID, Date, EnterTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                communicationGuid, machineGuid, customerIP, customerGuid, responseOperatorID, date, enterTime);
        }

        /// <summary>接线员应答: 只在尚无人应答 (-1) 时记下接线员与应答时间; 返回受影响的行数</summary>
        public int UpdateResponse(Guid communicationGuid, short responseOperatorID, DateTime responseTime)
        {
            // The -1 condition makes the first answer win: if operator 5 answers first the row
            // becomes 5, and a second operator's call then matches no row and returns 0, which is
            // how a caller learns it came too late.
            return Execute("UPDATE OnlineReception SET ResponseOperatorID = @p1, ResponseTime = @p2 WHERE CommunicationGuid = @p0 AND ResponseOperatorID = -1",
                communicationGuid, responseOperatorID, responseTime);
        }

        public int UpdateCustomerGuid(Guid communicationGuid, Guid customerGuid)
        {
            // Overwrites unconditionally, unlike UpdateResponse; an unknown CommunicationGuid
            // simply returns 0.
            return Execute("UPDATE OnlineReception SET CustomerGuid = @p1 WHERE CommunicationGuid = @p0", communicationGuid, customerGuid);
        }
    }

    /// <summary>
    /// 接待的目的标签
    /// </summary>
    public class PurposeTagTableAdapter : EntityTableAdapter
    {
        /// <summary>接待日期在 [fromDate, toDate] 内的接待的标签</summary>
        public CommunicationDS.PurposeTagDataTable GetDataByDate(DateTime fromDate, DateTime toDate)
        {
            // Sessions with no reception in the range drop out of the inner join, so their tags
            // are not returned.
            return Query<CommunicationDS.PurposeTagDataTable>(
                "SELECT t.* FROM PurposeTag t JOIN OnlineReception r ON r.CommunicationGuid = t.CommunicationGuid WHERE r.Date >= @p0 AND r.Date <= @p1", fromDate, toDate);
        }
    }

    /// <summary>
    /// 发言
    /// </summary>
    public class StatmentChatTableAdapter : EntityTableAdapter
    {
        /// <summary>某沟通的所有发言, 按时间</summary>
        public CommunicationDS.StatmentChatDataTable GetDataByCommunicationGuid(Guid communicationGuid)
        {
            // Joins from the session to its chat lines through StatementGuid; lines with equal
            // Time come back in no fixed order.
            return Query<CommunicationDS.StatmentChatDataTable>(
                "SELECT s.* FROM StatmentChat s JOIN Communication c ON c.StatementGuid = s.StatementGuid WHERE c.CommunicationGuid = @p0 ORDER BY s.Time", communicationGuid);
        }

        /// <summary>接待日期在 [fromDate, toDate] 内的每个接待的最后一句发言</summary>
        public CommunicationDS.StatmentChatDataTable GetDataLastByTime(DateTime fromDate, DateTime toDate)
        {
            // The correlated subquery keeps, per StatementGuid, the lines whose Time equals that
            // group's maximum, so two lines stamped with the same last time both come back.
            return Query<CommunicationDS.StatmentChatDataTable>(
                "SELECT s.* FROM StatmentChat s JOIN Communication c ON c.StatementGuid = s.StatementGuid " +
                "JOIN OnlineReception r ON r.CommunicationGuid = c.CommunicationGuid " +
                "WHERE r.Date >= @p0 AND r.Date <= @p1 AND s.Time = (SELECT MAX(l.Time) FROM StatmentChat l WHERE l.StatementGuid = s.StatementGuid)", fromDate, toDate);
        }

        /// <summary>某交易号的发言是否已记下 (重发的不再记)</summary>
        public bool ExistsTransaction(Guid statementGuid, Guid transactionID)
        {
            // LIMIT 1 stops at the first match; a null scalar, meaning no matching line, is read
            // as false.
            return Scalar("SELECT 1 FROM StatmentChat WHERE StatementGuid = @p0 AND TransactionID = @p1 LIMIT 1", statementGuid, transactionID) != null;
        }

        public int Insert(Guid statementGuid, DateTime time, string inOut, short operatorID, string words, Guid transactionID)
        {
            // InOut is quoted with backticks because INOUT is a reserved word in MySQL.
            return Execute("INSERT INTO StatmentChat (StatementGuid, Time, `InOut`, OperatorID, Words, TransactionID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                statementGuid, time, inOut, operatorID, words, transactionID);
        }
    }
}
