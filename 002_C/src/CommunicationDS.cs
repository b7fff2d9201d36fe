using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 客户沟通: 沟通 (会话), 在线接待, 接待的目的标签, 会话中的发言
    /// </summary>
    public partial class CommunicationDS : EntityDataSet
    {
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
            public CommunicationDataTable() : base("Communication", "CommunicationGuid:Guid StatementGuid:Guid Status InReference CreateTime:DateTime", "CommunicationGuid") { }

            public CommunicationRow FindByCommunicationGuid(Guid communicationGuid) { return FindRow(communicationGuid); }
        }

        public class CommunicationRow : EntityRow
        {
            internal CommunicationRow(DataRowBuilder builder) : base(builder) { }
            public Guid StatementGuid { get { return Get<Guid>("StatementGuid"); } set { this["StatementGuid"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public bool IsStatusNull() { return IsNull("Status"); }
        }

        /// <summary>在线接待: 客户进入、接线员应答的时间与接线员 (未应答为 -1)</summary>
        public class OnlineReceptionDataTable : EntityTable<OnlineReceptionRow>
        {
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
        }

        /// <summary>接待的目的标签</summary>
        public class PurposeTagDataTable : EntityTable<PurposeTagRow>
        {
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
            public StatmentChatDataTable() : base("StatmentChat", "StatementGuid:Guid Time:DateTime InOut OperatorID:short Words") { }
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
