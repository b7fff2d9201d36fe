using System;
using System.Linq;
using System.Web;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// 邮件控制器
    /// </summary>
    public class SCMailController : BaseNormalController
    {
        /// <summary>
        /// 激活项
        /// </summary>
        public class ActiveMailItem
        {
            /// <summary>
            /// 客户GUID
            /// </summary>
            private Guid _CustomerGUID;
            /// <summary>
            /// 交易日期
            /// </summary>
            private DateTime _TransactionDate;
            /// <summary>
            /// 类别
            /// </summary>
            private string _Kind;
            /// <summary>
            /// 子类别
            /// </summary>
            private short _Type;
            /// <summary>
            /// 引用
            /// </summary>
            private string _Reference;
            /// <summary>
            /// 市场
            /// </summary>
            private string _Market;
            /// <summary>
            /// 激活KEY
            /// </summary>
            private Guid _ActiveKey;
            /// <summary>
            /// 日期字符串
            /// </summary>
            private string _DateString;
            /// <summary>
            /// 类型描述
            /// </summary>
            private string _TypeDesc;
            /// <summary>
            /// 市场描述
            /// </summary>
            private string _MarketDesc;
            /// <summary>
            /// 点数
            /// </summary>
            private decimal _Points;

            /// <summary>
            /// 客户GUID
            /// </summary>
            public Guid CustomerGUID
            {
                get { return _CustomerGUID; }
            }

            /// <summary>
            /// 交易日期
            /// </summary>
            public DateTime TransactionDate
            {
                get { return _TransactionDate; }
            }

            /// <summary>
            /// 类别
            /// </summary>
            public string Kind
            {
                get { return _Kind; }
            }

            /// <summary>
            /// 子类别
            /// </summary>
            public short Type
            {
                get { return _Type; }
            }

            /// <summary>
            /// 引用
            /// </summary>
            public string Reference
            {
                get { return _Reference; }
            }

            /// <summary>
            /// 市场
            /// </summary>
            public string Market
            {
                get { return _Market; }
            }

            /// <summary>
            /// 点数
            /// </summary>
            public decimal Points
            {
                get { return _Points; }
            }

            /// <summary>
            /// 激活的KEY
            /// </summary>
            public Guid ActiveKey
            {
                get { return _ActiveKey; }
                // SendActiveMail writes this after asking the business layer for a key. The table
                // skips the item while it is still Guid.Empty.
                set { _ActiveKey = value; }
            }

            /// <summary>
            /// 日期字符串
            /// </summary>
            public string DateString
            {
                get { return _DateString; }
                set { _DateString = value; }
            }

            /// <summary>
            /// 类型描述
            /// </summary>
            public string TypeDesc
            {
                get { return _TypeDesc; }
                set { _TypeDesc = value; }
            }

            /// <summary>
            /// 市场描述
            /// </summary>
            public string MarketDesc
            {
                get { return _MarketDesc; }
                set { _MarketDesc = value; }
            }

            /// <summary>
            /// 构造邮件激活项
            /// </summary>
            /// <param name="customerGUID">客户GUID</param>
            /// <param name="transactionDate">交易日期</param>
            /// <param name="kind">类别</param>
            /// <param name="type">子类别</param>
            /// <param name="reference">引用</param>
            /// <param name="market">市场</param>
            public ActiveMailItem(Guid customerGUID, DateTime transactionDate, string kind, short type, string reference, string market, decimal points)
            {
                // ActiveKey, DateString, TypeDesc and MarketDesc are not set here. ActiveKey stays
                // Guid.Empty until SendActiveMail assigns it.
                this._CustomerGUID = customerGUID;
                this._TransactionDate = transactionDate;
                this._Kind = kind;
                this._Type = type;
                this._Reference = reference;
                this._Market = market;
                this._Points = points;
            }
        }

        /// <summary>
        /// 单点发送激活邮件
        /// </summary>
        /// <param name="domain">域名</param>
        /// <param name="to">邮件接收者</param>
        /// <param name="items">邮件激活项数组</param>
        /// <param name="register">注册</param>
        /// <returns>发送状态</returns>
        public bool SendActiveMail(string domain, string to, ActiveMailItem[] items, bool register)
        {
            // The first loop must finish before the table is built, because the table reads the
            // ActiveKey each item is given here. A key is requested for every item, including
            // items with zero points that never get a row in the mail.
            foreach (ActiveMailItem item in items)
            {
                Guid activeKey = CustomerLogicManager.Instance.SendActiveMail(item.CustomerGUID, item.TransactionDate, 
                    item.Kind, item.Type, item.Reference, item.Market);
                item.ActiveKey = activeKey;
                item.DateString = item.TransactionDate.ToShortDateString();
                // The description resource key is "WWSBalance" followed by the Type number, so
                // Type 3 reads the resource "WWSBalance3".
                item.TypeDesc = this.GetLangResource("WWSBalance" + item.Type.ToString());
            }

            // The template is expected to hold the PARAMETER_CONTENT and PARAMETER_TITLE markers,
            // which are replaced below. If a marker is absent, that replacement does nothing.
            string content = this.GetHtmlContent("MAIL_POINT_ACTIVATION", true);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<table style=\"font-size:12px\" cellpadding=\"10px\">");
            foreach (ActiveMailItem item in items)
            {
                // An empty key means no activation record came back for this item, so there is
                // nothing to link to and the row is left out.
                if (item.ActiveKey == System.Guid.Empty)
                {
                    continue;
                }

                // Items worth zero points are also left out. If every item is skipped, the mail is
                // still sent, with an empty table.
                if (item.Points == 0)
                {
                    continue;
                }
                
                sb.Append("<tr>");
                sb.Append("<td>");
                // The row uses a fixed two-digit-year, month, day pattern with zero padding. It
                // does not use DateString, the culture-dependent short date set above.
                sb.Append(item.TransactionDate.ToString("yy-MM-dd"));
                sb.Append("，" + item.TypeDesc + this.GetLangResource("SCMailController_Gift") + item.Points.ToString() + this.GetLangResource("SCMailController_Points"));
                sb.Append("</td>");

                sb.Append("<td>");

                string key = item.ActiveKey.ToString();
                // The link is built from the domain exactly as passed in. The key uses the default
                // Guid format of 32 hex digits with hyphens.
                sb.Append("<a href=\"http://" + domain + "/Member/PointActivation.aspx?key=" + key + "\">");
                sb.Append(this.GetLangResource("SCMailController_activatePoints"));
                sb.Append("</a>");

                sb.Append("</td>");

                sb.Append("</tr>");
            }
            sb.Append("</table>");


            content = content.Replace("PARAMETER_CONTENT", sb.ToString());
            // Only the register case fills the title marker and uses the template2 subject.
            // Otherwise the title becomes empty and the template3 subject is used.
            if (register)
            {
                content = content.Replace("PARAMETER_TITLE", this.GetLangResource("SCMailController_template1"));
                this.Send(to, this.GetLangResource("SCMailController_template2"), content);
            }
            else
            {
                content = content.Replace("PARAMETER_TITLE", string.Empty);
                this.Send(to, this.GetLangResource("SCMailController_template3"), content);
            }
            // This always returns true. Send discards any exception, so the result says nothing
            // about delivery.
            return true;
        }

        /// <summary>
        /// 单点发送激活邮件
        /// </summary>
        /// <param name="domain">域名</param>
        /// <param name="to">邮件接收者</param>
        /// <param name="items">邮件激活项数组</param>
        /// <returns>发送状态</returns>
        public bool SendActiveMail(string domain, string to, ActiveMailItem[] items)
        {
            // This does the same work as the other overload with register set to false. The key is
            // requested for every item first, and zero-point or keyless items are then left out of
            // the table.
            foreach (ActiveMailItem item in items)
            {
                Guid activeKey = CustomerLogicManager.Instance.SendActiveMail(item.CustomerGUID, item.TransactionDate,
                    item.Kind, item.Type, item.Reference, item.Market);
                item.ActiveKey = activeKey;
                item.DateString = item.TransactionDate.ToShortDateString();
                item.TypeDesc = this.GetLangResource("WWSBalance" + item.Type.ToString());
            }

            string content = this.GetHtmlContent("MAIL_POINT_ACTIVATION", true);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<table style=\"font-size:12px\" cellpadding=\"10px\">");
            foreach (ActiveMailItem item in items)
            {
                if (item.ActiveKey == System.Guid.Empty)
                {
                    continue;
                }

                if (item.Points == 0)
                {
                    continue;
                }

                sb.Append("<tr>");
                sb.Append("<td>");
                sb.Append(item.TransactionDate.ToString("yy-MM-dd"));
                sb.Append("，" + item.TypeDesc + this.GetLangResource("SCMailController_Gift") + item.Points.ToString() + this.GetLangResource("SCMailController_Points"));
                sb.Append("</td>");

                sb.Append("<td>");

                string key = item.ActiveKey.ToString();
                sb.Append("<a href=\"http://" + domain + "/Member/PointActivation.aspx?key=" + key + "\">");

                sb.Append(this.GetLangResource("SCMailController_activatePoints"));
                sb.Append("</a>");

                sb.Append("</td>");

                sb.Append("</tr>");
            }
            sb.Append("</table>");

            // The title marker is always cleared here, so this mail never shows a title.
            content = content.Replace("PARAMETER_TITLE", string.Empty);
            content = content.Replace("PARAMETER_CONTENT", sb.ToString());
            this.Send(to, this.GetLangResource("SCMailController_template3"), content);
            return true;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="to">邮件接收者</param>
        /// <param name="subject">主题</param>
        /// <param name="body">内容</param>
        public void Send(string to, string subject, string body)
        {
            // Every mail from this controller goes out with the same fixed sender address. The
            // display name is built from the localized shop resource.
            this.SendMailCredentials("noreply@shop.example", "Selbevo . " + this.GetLangResource("SCMailController_ShopOnline"), to, "archive@shop.example", subject, body);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">来源地址</param>
        /// <param name="displayName">来源显示名称</param>
        /// <param name="to">邮件接收者</param>
        /// <param name="bcc">秘密抄送</param>
        /// <param name="subject">主题</param>
        /// <param name="body">内容</param>
        private void SendMailCredentials(string from, string displayName, string to, string bcc, string subject, string body)
        {
            #region 若出错，忽略
            // Any exception from sending is swallowed, so callers cannot see a failure.
            try
            {
                Tiger.Common.SystemFunction.SendMail(from, to, string.Empty, subject, body);
            }
            catch
            {
            }
            #endregion
        } 
    }
}
