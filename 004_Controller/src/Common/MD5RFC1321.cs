/*
 * Computes the MD5 of a string's UTF-8 bytes and formats digests as lowercase hex through the
 * shared Hex helper, which ClassHmac also uses.
 */
using System.Security.Cryptography;
using System.Text;

namespace Tiger.Common
{
    /// <summary>
    /// MD5 摘要 (RFC 1321)
    /// </summary>
    public static class MD5RFC1321
    {
        /// <summary>字符串 (UTF-8) 的 MD5, 32 位小写十六进制</summary>
        public static string MDString(string value)
        {
            using (MD5 md5 = MD5.Create())
            {
                // A null value is hashed as the empty string rather than throwing.
                return Hex.Of(md5.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
            }
        }
    }

    internal static class Hex
    {
        internal static string Of(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            // Each byte becomes two lowercase digits padded with 0 (10 gives "0a"), so a 16-byte
            // digest gives 32 characters.
            foreach (byte b in bytes)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
