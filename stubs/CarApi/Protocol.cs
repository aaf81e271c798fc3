// Stand-in for the content servers' side of the API protocol: URL signing and reply encryption, the
// counterparts of what the app's AsymmetricCrypto checks (GetSignUrl) and reads (Decrypt).
using System;
using System.Security.Cryptography;
using System.Text;

namespace CarApi
{
    public static class Protocol
    {
        private const string PrivateKey = "YOUR_PRIVATE_KEY";

        private const string SignKey = "YOUR_SIGN_KEY";

        /// <summary>Uppercase hex MD5 of the UTF-8 text.</summary>
        public static string Md5Hex(string source)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(source)));
        }

        /// <summary>
        /// MD5 of the text, then base64 of each byte plus the cycling key byte, wrapped at 255 so that
        /// Decrypt's "c = cipher - key; if (c &lt; 0) c += 255;" gives the byte back.
        /// </summary>
        public static string Encrypt(string content, bool tamper = false)
        {
            byte[] plain = Encoding.UTF8.GetBytes(content);
            byte[] key = Encoding.UTF8.GetBytes(PrivateKey);
            var cipher = new byte[plain.Length];
            for (int i = 0; i < plain.Length; i++)
            {
                int c = plain[i] + key[i % key.Length];
                cipher[i] = (byte)(c > 255 ? c - 255 : c);
            }
            return Md5Hex(tamper ? content + " " : content) + Convert.ToBase64String(cipher);
        }

        /// <summary>
        /// Checks a raw query as received ("?a=1&amp;b=2&amp;sign=X"): X must be the MD5 of the query before
        /// "&amp;sign=", leading "?" included, followed by the sign key.
        /// </summary>
        public static bool SignOk(string rawQuery)
        {
            int at = rawQuery == null ? -1 : rawQuery.LastIndexOf("&sign=", StringComparison.Ordinal);
            if (at < 0)
            {
                return false;
            }
            return string.Equals(Md5Hex(rawQuery.Substring(0, at) + SignKey), rawQuery.Substring(at + 6), StringComparison.OrdinalIgnoreCase);
        }
    }
}
