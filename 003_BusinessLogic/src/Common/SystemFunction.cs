/*
 * Small string, number, date and mail helpers with no shared state; each call stands alone.
 */
using System;
using System.Globalization;
using System.Net.Mail;

namespace Tiger.Common
{
    /// <summary>
    /// 常用函数: 取字符串左右部分, 数字判断, 初始日期, 发送邮件
    /// </summary>
    public static class SystemFunction
    {
        /// <summary>左边 length 个字符 (不足时为整个字符串, null 为空串)</summary>
        public static string Left(string value, int length)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            // A negative length is clamped to 0 and yields an empty string; Left("abc", 5) returns
            // "abc".
            return value.Length <= length ? value : value.Substring(0, Math.Max(length, 0));
        }

        /// <summary>右边 length 个字符 (不足时为整个字符串, null 为空串)</summary>
        public static string Right(string value, int length)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            // Right("abcdef", 2) takes Substring(4) and returns "ef"; a negative length gives
            // Substring(Length), an empty string.
            return value.Length <= length ? value : value.Substring(value.Length - Math.Max(length, 0));
        }

        /// <summary>是否为数字: 数值类型, 或可解析为数字的字符串 (如 VB 的 IsNumeric); null 与 DBNull 不是</summary>
        public static bool IsNumeric(object value)
        {
            // bool and char are rejected here because they implement IConvertible and would
            // otherwise pass the next check.
            if (value == null || value is DBNull || value is bool || value is char)
                return false;
            // Any other IConvertible except string and DateTime, such as int, decimal or double,
            // counts as numeric without parsing.
            if (value is IConvertible && !(value is string) && !(value is DateTime))
                return true;
            double d;
            // Text is trimmed and parsed with invariant culture allowing thousands separators and
            // exponents, so "1,234.5", "1e3" and " 12 " are numeric.
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(),
                NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>初始日期 (未设定的日期): 1900-01-01</summary>
        public static DateTime InitDate()
        {
            return new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// 发送 HTML 邮件, SMTP 服务器取自配置 system.net/mailSettings; cc 可为空, 多个地址以逗号分隔
        /// </summary>
        public static void SendMail(string from, string to, string cc, string subject, string body)
        {
            using (MailMessage message = new MailMessage())
            {
                message.From = new MailAddress(from);
                // MailAddressCollection.Add accepts a comma-separated list, which is how several
                // recipients in to or cc are added.
                message.To.Add(to);
                if (!string.IsNullOrEmpty(cc))
                    message.CC.Add(cc);
                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = true;
                message.SubjectEncoding = System.Text.Encoding.UTF8;
                message.BodyEncoding = System.Text.Encoding.UTF8;
                // The parameterless SmtpClient takes host, port and credentials from the
                // mailSettings configuration.
                using (SmtpClient client = new SmtpClient())
                {
                    client.Send(message);
                }
            }
        }
    }
}
