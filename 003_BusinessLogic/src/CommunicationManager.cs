using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.CommunicationDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 客户沟通: 在线接待 (客户进入、提问、接线员应答、退出), 会话的发言, 接待的目的标签
    /// </summary>
    public class CommunicationManager : BusinessLogicManager
    {
        private static CommunicationManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "CommunicationManager";

        /// <summary>客户的发言</summary>
        public const string StatementIn = "I";
        /// <summary>接线员的发言</summary>
        public const string StatementOut = "O";

        /// <summary>
        /// Checked and created inside the lock, so only one instance is ever built.
        /// </summary>
        public static CommunicationManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new CommunicationManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Cache keys of this class start with the base key plus ".CommunicationManager"; the chat
        /// cache helpers below rely on it.
        /// </summary>
        protected override string ClassKey
        {
            get { return base.ClassKey + "." + _classid; }
        }

        #region 在线接待

        /// <summary>
        /// 客户进入在线接待: 取得此机器今天尚未结束的接待, 没有时开一个新的 (新沟通、未应答, 记下 CMD_LOGIN)
        /// </summary>
        public CommunicationDS.OnlineReceptionDataTable GetDTReachOnlineReception(Guid machineGuid, string customerIP, Guid customerGuid)
        {
            OnlineReceptionTableAdapter adapter = new OnlineReceptionTableAdapter();
            // Only an existing row for this machine is reused. When there is none, a new
            // communication, reception and login statement are written.
            CommunicationDS.OnlineReceptionDataTable dt = adapter.GetDataOpenByMachineGuid(machineGuid);
            if (dt.Count == 0)
            {
                Guid communicationGuid = Guid.NewGuid();
                Guid statementGuid = Guid.NewGuid();
                DateTime now = DateTime.Now;
                // The communication row carries statementGuid, which links it to the chat rows. It
                // is written first because GetStatementGuid reads it for every later ask, answer
                // and exit.
                new CommunicationTableAdapter().Insert(communicationGuid, statementGuid, null, customerIP, now);
                // -1 as the response operator marks the reception as unanswered; OnlineAnswer
                // treats -1 the same as null. The reception date is the day part of now.
                adapter.Insert(communicationGuid, machineGuid, customerIP, customerGuid, -1, now.Date, now);
                // CMD_LOGIN gets a fresh transaction id, so it never collides with a client's
                // resend.
                new StatmentChatTableAdapter().Insert(statementGuid, now, StatementIn, 0, "CMD_LOGIN", Guid.NewGuid());
                // The table is read back from the database rather than built in memory, so the
                // caller sees the stored row.
                dt = adapter.GetDataByCommunicationGuid(communicationGuid);
            }
            else if (customerGuid != Guid.Empty && (dt[0].IsNull("CustomerGuid") || (Guid)dt[0]["CustomerGuid"] != customerGuid))
            {
                RegisterCustomerID(customerGuid, dt[0].CommunicationGuid);
                dt = adapter.GetDataByCommunicationGuid(dt[0].CommunicationGuid);
            }
            return dt;
        }

        /// <summary>
        /// 客户提问: 记下客户的发言; 同一交易号 (重发) 只记一次
        /// </summary>
        public void OnlineAsk(Guid machineGuid, Guid communicationGuid, string words, Guid transactionid)
        {
            // Empty when the communication is missing or has no StatementGuid; the question is
            // then dropped without error.
            Guid statementGuid = GetStatementGuid(communicationGuid);
            if (statementGuid == Guid.Empty)
                return;
            StatmentChatTableAdapter adapter = new StatmentChatTableAdapter();
            // A resent question with the same transactionid is written only once. The chat cache
            // is still cleared either way.
            if (!adapter.ExistsTransaction(statementGuid, transactionid))
                adapter.Insert(statementGuid, DateTime.Now, StatementIn, 0, words ?? string.Empty, transactionid);
            RemoveStatementChatCache(communicationGuid);
        }

        /// <summary>
        /// 接线员回答: 未应答的接待由此接线员接下 (记应答时间); 已由别的接线员接下时, 只有 multipulAnswer 才能回答.
        /// 返回 0 成功, -1 没有这个接待, -2 已由别的接线员接待; 同一交易号 (重发) 只记一次
        /// </summary>
        public int OnlineAnswer(Guid machineGuid, Guid communicationGuid, string words, int operatorID, Guid transactionid, bool multipulAnswer)
        {
            OnlineReceptionTableAdapter adapter = new OnlineReceptionTableAdapter();
            CommunicationDS.OnlineReceptionDataTable dt = adapter.GetDataByCommunicationGuid(communicationGuid);
            if (dt.Count == 0)
                return -1;
            DateTime now = DateTime.Now;
            // Only an unclaimed reception (null or -1) is claimed by this operator.
            if (dt[0].IsNull("ResponseOperatorID") || dt[0].ResponseOperatorID == -1)
            {
                // Zero rows updated means the claim did not take. The reread row then decides
                // below whether this operator may still answer.
                if (adapter.UpdateResponse(communicationGuid, (short)operatorID, now) == 0)
                    dt = adapter.GetDataByCommunicationGuid(communicationGuid);   // 刚被别人接下
            }
            // Another operator's reception returns -2 unless multipulAnswer is set. The same
            // operator, or an unclaimed row, may always answer.
            if (!dt[0].IsNull("ResponseOperatorID") && dt[0].ResponseOperatorID != -1 && dt[0].ResponseOperatorID != operatorID && !multipulAnswer)
                return -2;

            Guid statementGuid = GetStatementGuid(communicationGuid);
            StatmentChatTableAdapter chatAdapter = new StatmentChatTableAdapter();
            // The same transactionid guard as OnlineAsk keeps a resent answer from being stored
            // twice.
            if (!chatAdapter.ExistsTransaction(statementGuid, transactionid))
                chatAdapter.Insert(statementGuid, now, StatementOut, (short)operatorID, words ?? string.Empty, transactionid);
            RemoveStatementChatCache(communicationGuid);
            return 0;
        }

        /// <summary>
        /// 客户退出接待: 记下 CMD_END, 此后此机器再进入时开新的接待
        /// </summary>
        public void ExitOnlineReception(Guid machineGuid, Guid communicationGuid)
        {
            Guid statementGuid = GetStatementGuid(communicationGuid);
            if (statementGuid == Guid.Empty)
                return;
            // CMD_END gets a fresh transaction id, so every call adds another CMD_END statement.
            new StatmentChatTableAdapter().Insert(statementGuid, DateTime.Now, StatementIn, 0, "CMD_END", Guid.NewGuid());
            RemoveStatementChatCache(communicationGuid);
        }

        /// <summary>
        /// 把会员登记到接待 (客户登录后)
        /// </summary>
        public void RegisterCustomerID(Guid customerGuid, Guid communicationGuid)
        {
            new OnlineReceptionTableAdapter().UpdateCustomerGuid(communicationGuid, customerGuid);
        }

        /// <summary>
        /// 记下把对话寄往的邮箱及寄送状态 (Send 或不寄); 返回记下的状态, 没有这个沟通时为空串
        /// </summary>
        public string UpdateEmailStatus(Guid communicationGuid, string email, string status, Guid machineGuid)
        {
            int rows = new CommunicationTableAdapter().UpdateEmailStatus(communicationGuid, email, status);
            // Zero rows updated means no such communication, and the empty string tells the caller
            // so.
            return rows > 0 ? status : string.Empty;
        }

        /// <summary>
        /// 取得所有在线接待
        /// </summary>
        public CommunicationDS.OnlineReceptionDataTable GetDTOnlineReception()
        {
            return new OnlineReceptionTableAdapter().GetData();
        }

        /// <summary>
        /// 取得接待日期在 [fromDate, toDate] 内的在线接待 (缓存)
        /// </summary>
        public CommunicationDS.OnlineReceptionDataTable GetDTOnlineReception(DateTime fromDate, DateTime toDate)
        {
            // The "s" format keeps seconds, so two ranges give separate entries unless they match
            // to the second. Nothing in this class removes this key; new receptions show here only
            // once the cache drops it.
            string key = ClassKey + ".GetDTOnlineReception__" + fromDate.ToString("s") + "__" + toDate.ToString("s");
            CommunicationDS.OnlineReceptionDataTable dt = (CommunicationDS.OnlineReceptionDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = GetDTOnlineReception1(fromDate, toDate);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取得接待日期在 [fromDate, toDate] 内的在线接待 (不经缓存)
        /// </summary>
        public CommunicationDS.OnlineReceptionDataTable GetDTOnlineReception1(DateTime fromDate, DateTime toDate)
        {
            // Reads the database on every call; use this where the cached range above would be
            // stale.
            return new OnlineReceptionTableAdapter().GetDataByDate(fromDate, toDate);
        }

        /// <summary>
        /// 取得接待日期在 [fromDate, toDate] 内的在线接待的沟通 (状态: T 转接、J 等)
        /// </summary>
        public CommunicationDS.CommunicationDataTable GetDTCommunicationOnlineByTime(DateTime fromDate, DateTime toDate)
        {
            return new CommunicationTableAdapter().GetDataOnlineByTime(fromDate, toDate);
        }

        /// <summary>
        /// 取得接待日期在 [fromDate, toDate] 内的接待的目的标签
        /// </summary>
        public CommunicationDS.PurposeTagDataTable GetDTPurposeTagByDate(DateTime fromDate, DateTime toDate)
        {
            return new PurposeTagTableAdapter().GetDataByDate(fromDate, toDate);
        }

        #endregion

        #region 发言

        /// <summary>
        /// 取得沟通的所有发言, 按时间 (经缓存, 有新发言时清除)
        /// </summary>
        public CommunicationDS.StatmentChatDataTable GetDTStatementChat(Guid communicationGuid)
        {
            return GetDTStatementChat(communicationGuid, true);
        }

        /// <summary>
        /// 取得沟通的所有发言, 按时间; fromCache 为 false 时直接读数据库
        /// </summary>
        public CommunicationDS.StatmentChatDataTable GetDTStatementChat(Guid communicationGuid, bool fromCache)
        {
            // RemoveStatementChatCache must build exactly this key, or new statements stay hidden
            // behind the cached table.
            string key = ClassKey + ".GetDTStatementChat__" + communicationGuid.ToString();
            // With fromCache false the database is read and the result is also written back to the
            // cache, refreshing it for others.
            CommunicationDS.StatmentChatDataTable dt = fromCache ? (CommunicationDS.StatmentChatDataTable)LoadObjFromCache(key) : null;
            if (dt == null)
            {
                dt = new StatmentChatTableAdapter().GetDataByCommunicationGuid(communicationGuid);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取得接待日期在 [fromDate, toDate] 内的每个接待的最后一句发言
        /// </summary>
        public CommunicationDS.StatmentChatDataTable GetDTLastStatementChatByTime(DateTime fromDate, DateTime toDate)
        {
            return new StatmentChatTableAdapter().GetDataLastByTime(fromDate, toDate);
        }

        private Guid GetStatementGuid(Guid communicationGuid)
        {
            CommunicationDS.CommunicationDataTable dt = new CommunicationTableAdapter().GetDataByCommunicationGuid(communicationGuid);
            // Returns Guid.Empty both for an unknown communication and for a row with a null
            // StatementGuid.
            return dt.Count == 0 || dt[0].IsNull("StatementGuid") ? Guid.Empty : dt[0].StatementGuid;
        }

        private void RemoveStatementChatCache(Guid communicationGuid)
        {
            RemoveObjFromCache(ClassKey + ".GetDTStatementChat__" + communicationGuid.ToString());
        }

        #endregion
    }
}
