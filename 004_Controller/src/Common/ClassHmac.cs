using System.Security.Cryptography;
using System.Text;

namespace ClassHmac2003
{
    /// <summary>
    /// HMAC-MD5 签名 (首信易支付 v_md5info)
    /// </summary>
    public class ClassHmac
    {
        /// <summary>以 key 对 data (UTF-8) 做 HMAC-MD5 (RFC 2104), 32 位小写十六进制</summary>
        public string hex_hmac_md5(string data, string key)
        {
            using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(key ?? string.Empty)))
            {
                return Tiger.Common.Hex.Of(hmac.ComputeHash(Encoding.UTF8.GetBytes(data ?? string.Empty)));
            }
        }
    }
}
