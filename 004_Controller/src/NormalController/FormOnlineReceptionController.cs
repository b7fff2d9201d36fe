using System;
using System.Text;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;



namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 说明：FormOnlineReceptionController 的摘要说明
    /// </summary>
    public class FormOnlineReceptionController : BaseNormalController
    {
        /// <summary>
        /// Returns the CommunicationGuid of the first reception row as a string, or the string form
        /// of Guid.Empty when the lookup yields no rows.
        /// </summary>
        public string ReachReception(Guid machineGuid, string customerip, Guid customerguid)
        {
            CommunicationDS.OnlineReceptionDataTable dt = CommunicationManager.Instance.GetDTReachOnlineReception(machineGuid, customerip, customerguid);

            if (dt.Count > 0)
            {
                return dt[0].CommunicationGuid.ToString();
            }
            else
            {
                return Guid.Empty.ToString();
            }
        }

        //回答问答
        public int Answer(short operatorID, Guid machineGuid, Guid communicationGuid, string words,Guid transactionid, bool multipulAnswer)
        {
            // The short operator ID is widened to int for the manager call.
            return CommunicationManager.Instance.OnlineAnswer(machineGuid, communicationGuid, words, (int)operatorID, transactionid, multipulAnswer);
           
        }

        //退出访谈
        public void ExitReception(Guid machineGuid, Guid communicationGuid)
        {
            CommunicationManager.Instance.ExitOnlineReception(machineGuid, communicationGuid);
        }

        //格式化发言
        public string FormatStatement(bool isOpeartor, string words)
        {
            StringBuilder text = new StringBuilder();
            text.Append("<span style='color:");


            if (isOpeartor)
            {
                // The operator is taken from the thread's current principal, not from a parameter,
                // so this branch needs an authenticated request context.
                string loginname = System.Threading.Thread.CurrentPrincipal.Identity.Name;
                short operatorId = (short)EmployeeManager.Instance.GetOperatorIDByLoginName(loginname);
                string nickname = EmployeeManager.Instance.GetNickNameByOperatorID(operatorId);
                // A null or empty nickname falls back to the login name.
                if (string.IsNullOrEmpty(nickname)) nickname = loginname;

                text.Append("black;'>");
                // The arguments are reversed against their indices, so the name prints first and
                // the time follows in brackets.
                text.AppendFormat("{1}({0}):", DateTime.Now.ToLongTimeString(),nickname);
                text.AppendLine();
            }
            else
            {
                text.Append("blue;'>");
                text.AppendFormat(GetLangResource("FormOnlineReceptionController_Customers") + "({0}):", DateTime.Now.ToLongTimeString());
                text.AppendLine();
            }
            // Only the message text is HTML-encoded; the span markup around it is fixed. A null
            // words value throws here.
            text.Append(HttpUtility.HtmlEncode(words.Trim ()));
            text.AppendLine("</span><br>");
            return text.ToString();
        }

        //取得当前最新发言
        public string GetLastStatement(Guid communicationGuid,DateTime lastMessageTime)
        {
            Tiger.EShop.Entity.CommunicationDS.StatmentChatRow[] dr = GetLastStatement1(communicationGuid, lastMessageTime);


            StringBuilder text = new StringBuilder();
            foreach (Tiger.EShop.Entity.CommunicationDS.StatmentChatRow rr in dr)
            {
                text.Append("<span style='color:");

                // Customer-side view: "I" rows use the "You" resource label in black, and all
                // other rows are shown under the operator's name in blue.
                if (rr.InOut == "I")
                {
                    text.Append("black;'>");
                    text.AppendFormat(GetLangResource("FormOnlineReceptionController_You") + "({0}):", rr.Time.ToLongTimeString());
                    text.AppendLine();
                }
                else
                {
                    string operatorname = EmployeeManager.Instance.GetNickNameByOperatorID(rr.OperatorID);
                    // Here the login name is used only when the nickname is exactly an empty
                    // string.
                    if (operatorname == string.Empty) operatorname = EmployeeManager.Instance.GetLoginNameByOperatorID(rr.OperatorID);

                    text.Append("blue;'>");
                    text.AppendFormat("{1}:({0}):", rr.Time.ToLongTimeString(),operatorname);
                    text.AppendLine();
                }

                // Each trimmed line is encoded separately and joined with <br>, with none after
                // the last line; "a\nb" becomes "a<br>b".
                if (rr.Words.Trim().Length > 0)
                {
                    text.Append("<br>");
                    string[] words = rr.Words.Trim().Split('\n');
                    for (int i = 0; i < words.Length - 1; i++)
                    {
                        text.Append(HttpUtility.HtmlEncode(words[i]) + "<br>");
                    }
                    text.Append(HttpUtility.HtmlEncode(words[words.Length-1]));
                }
                else
                    text.Append(HttpUtility.HtmlEncode(rr.Words.Trim()));


                text.AppendLine("</span><br>");
            }
    
           
            // Rows come back sorted by Time ascending, so the last row is the newest. Its time is
            // appended in the same millisecond format the filter uses, so the caller can send it
            // back as lastMessageTime.
            if (dr.Length != 0)
            {
                DateTime date = (dr[dr.Length - 1]).Time;
                text.AppendFormat("CMD_{0:yyyy-MM-dd HH:mm:ss.fff}", date);
            }
            return text.ToString();

        }

        //客服人员取得信访客的发言
        public string GetLastStatementOperator(Guid communicationGuid,DateTime lastMessageTime)
        {
            Tiger.EShop.Entity.CommunicationDS.StatmentChatRow[] dr = GetLastStatement1(communicationGuid,lastMessageTime);

            StringBuilder text = new StringBuilder();
            foreach (Tiger.EShop.Entity.CommunicationDS.StatmentChatRow rr in dr)
            {
                text.Append("<span style='color:");

                // Operator-side view: the colours are the reverse of GetLastStatement, "I" rows
                // use the customer label, and line breaks are not converted to <br>.
                if (rr.InOut == "I")
                {
                    text.Append("blue;'>");
                    text.AppendFormat(GetLangResource("FormOnlineReceptionController_Customers") + "({0}):", rr.Time.ToLongTimeString());
                    text.AppendLine();
                }
                else
                {
                    string operatorname = EmployeeManager.Instance.GetNickNameByOperatorID(rr.OperatorID);
                    if (operatorname == string.Empty) operatorname = EmployeeManager.Instance.GetLoginNameByOperatorID(rr.OperatorID);

                    text.Append("black;'>");
                    text.AppendFormat("{1}({0}):", rr.Time.ToLongTimeString(), operatorname);
                    text.AppendLine();
                }


                text.Append(HttpUtility.HtmlEncode(rr.Words.Trim()));


                text.AppendLine("</span><br>");
            }
        

            // Same trailing CMD_ marker as GetLastStatement, holding the newest row's time.
            if (dr.Length != 0)
            {
                DateTime date = (dr[dr.Length - 1]).Time;
                text.AppendFormat("CMD_{0:yyyy-MM-dd HH:mm:ss.fff}", date);
            }
            return text.ToString();
        }

        //取得最新的发言数据
        public Tiger.EShop.Entity.CommunicationDS.StatmentChatRow[] GetLastStatement1(Guid communicationGuid, DateTime lastMessageTime)
        {
            // Strict greater-than on a millisecond timestamp excludes the row already reported
            // through the CMD_ marker. The cast depends on Select returning an array of the typed
            // row class.
            Tiger.EShop.Entity.CommunicationDS.StatmentChatRow[] dr =
                (Tiger.EShop.Entity.CommunicationDS.StatmentChatRow[])CommunicationManager.Instance.GetDTStatementChat(communicationGuid).Select("Time>'" + string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", lastMessageTime) + "'", "Time asc");
          
            return dr;
        }

        //取得信客的最新信息
        public string GetLastStatementWithAsk(Guid communicationGuid, DateTime lastMessageTime)
        {
            // The customer-side poll uses the same formatting as GetLastStatement.
            return GetLastStatement(communicationGuid, lastMessageTime);
        }

        //提问
        public void SendWorks(Guid machineGuid, Guid communicationGuid, string words, Guid transactionid)
        {
            CommunicationManager.Instance.OnlineAsk(machineGuid, communicationGuid, words, transactionid);
        }

        //登记会员到会话
        public void RegisterCustomerIDinDialogist(Guid customerguid, Guid communicationguid)
        {
            CommunicationManager.Instance.RegisterCustomerID(customerguid, communicationguid);
        }

        //更改邮件状态 Send or not send
        public string UpdateEmailStatus(Guid communicationGuid,string status,string email,Guid machineGuid)
        {
            // CommunicationManager takes email before status, the reverse of this method's
            // parameter order.
            return  CommunicationManager.Instance.UpdateEmailStatus(communicationGuid,  email, status, machineGuid);
        }
    }
}
