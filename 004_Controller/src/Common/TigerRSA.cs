/*
 * Encrypts a string one UTF-16 code unit at a time with modular exponentiation, using PublicKey
 * and Modulus, which must be set before Encode is called.
 */
using System.Text;

namespace Tiger.Common
{
    /// <summary>
    /// 简单 RSA 加密 (密码): 每个字符 c 加密为 c^PublicKey mod Modulus, 写成 4 位大写十六进制
    /// </summary>
    public class TigerRSA
    {
        public int PublicKey { get; set; }

        public int Modulus { get; set; }

        public string Encode(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
                sb.Append(PowMod(c, PublicKey, Modulus).ToString("X4"));
            return sb.ToString();
        }

        private static long PowMod(long b, long e, long m)
        {
            long result = 1;
            b %= m;
            // Square-and-multiply over the bits of e: for 2^5 mod 7, result goes 2 then 4 while b
            // goes 4, 2, 4, giving 4 (32 mod 7).
            for (; e > 0; e >>= 1)
            {
                if ((e & 1) == 1)
                    result = result * b % m;
                b = b * b % m;
            }
            return result;
        }
    }
}
