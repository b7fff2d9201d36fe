using System;
using System.Linq;
using System.Text;
using Tiger.EShop.BusinessLogic;
using Tiger.Common;
using System.Data;
using Tiger.EShop.Entity;
using System.Configuration;
using System.Net;
using Tiger.EShop.Entity.Properties;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 顾客与客服对话框用户控制器
    /// </summary>
    public class UCStatementController:BaseNormalController
    {
        /// <summary>
        /// 取得格式化显示后的记录
        /// </summary>
        /// <param name="communicationid">通信GUID</param>
        /// <returns>记录</returns>
        public string GetStatementDetail(Guid communicationid)
        {
            string dbstring = ConfigurationManager.ConnectionStrings["Tiger.EShop.Entity.Properties.Settings.CommunicationDBConnectionString"].ConnectionString;
            CommunicationDS.StatmentChatDataTable dt = CommunicationManager.Instance.GetDTStatementChat(communicationid,false);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Guid guid = Guid.Empty;
            string fromInfo = string.Empty;
            // Rows whose words contain a login, quick-view or end command marker are skipped
            // whole, so they add no span and no line break.
            foreach (CommunicationDS.StatmentChatRow dr in dt)
            {
                //不需要显示界面登录信息
                if (dr.Words.Contains("CMD_LOGIN") || dr.Words.Contains("CMD_QUICKVIEW") || dr.Words.Contains("CMD_END"))
                    continue;
                // Every row kept becomes one span closed by a br: incoming rows ("I") in blue, all
                // others in black.
                sb.Append("<span style='color:");
                if (dr.InOut == "I")
                {
                    sb.Append("blue;'>");
                    // The sender label is looked up once per statement GUID and reused for the
                    // following incoming rows with the same GUID, so the database is queried only
                    // when the GUID changes or no label has been found yet.
                    if (String.IsNullOrEmpty(fromInfo) || guid != dr.StatementGuid )
                    {
                        guid = dr.StatementGuid;
                        System.Data.DataTable dtStatement = DBClient.GetDBData("Entiyt_CommunicationDS_GetCommunicationByStatmentGuid '" + guid.ToString() + "'", dbstring).Tables[0];
                        // With no matching row, fromInfo keeps the earlier label, or stays empty
                        // so the next incoming row tries again.
                        if (dtStatement.Rows.Count > 0)
                            fromInfo = "[" + WebUtility.HtmlEncode(dtStatement.Rows[0]["InReference"].ToString().Trim()) + "]";
                    }
                    sb.AppendFormat(fromInfo + "({0}):", dr.Time.ToLongTimeString());
                    sb.AppendLine();
                    
                   
                }
                else
                {
                    sb.Append("black;'>");
                    //登录名称
                    string outByname = string.Empty;
                    //用工号取得登录姓名
                    outByname = EmployeeManager.Instance.GetNickNameByOperatorID(dr.OperatorID);
                    //昵称为空时使用登录名称
                    if (outByname == string.Empty)
                        outByname = EmployeeManager.Instance.GetLoginNameByOperatorID(dr.OperatorID);
                    // The operator name is HTML-encoded here because it is joined straight into
                    // the markup.
                    sb.AppendFormat("{1}({0}):", dr.Time.ToLongTimeString(), WebUtility.HtmlEncode(outByname));
                    sb.AppendLine();
                }
                // The message text is HTML-encoded; only the fixed span and br tags are written
                // raw.
                sb.Append(WebUtility.HtmlEncode(dr.Words.Trim()));
                sb.AppendLine("</span><br>");
            }
            return sb.ToString();
        }
    }
}
