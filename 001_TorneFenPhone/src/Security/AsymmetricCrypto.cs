/*
 * Checks and decodes server payloads and signs outgoing request URLs with MD5. Decrypt expects a
 * 32-character hex MD5 followed by Base64 data. It undoes a repeating-key byte subtraction through
 * ByteMinusCompute and returns the text only when its MD5 from GetMd5Content matches the prefix.
 * GetSignUrl appends a sign parameter computed from the query string plus SignKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;

namespace TorneFen.Phone.Security
{
    public class AsymmetricCrypto
    {
        private const string PrivateKey = "YOUR_PRIVATE_KEY";

        private const string SignKey = "YOUR_SIGN_KEY";

        /// <summary>
        /// 解密验证整串内容
        /// </summary>
        /// <param name="encryptContent"></param>
        /// <returns></returns>
        public static string Decrypt(string encryptContent)
        {
            // Anything shorter than the 32-character hash prefix is rejected at once. Exactly 32
            // characters leaves empty Base64 data, which decodes to an empty string and is
            // rejected below.
            if (string.IsNullOrEmpty(encryptContent) || encryptContent.Length < 32)
            {
                return string.Empty;
            }
            string cipherBase64 = encryptContent.Substring(32);
            string sourceString = ByteMinusCompute(cipherBase64, PrivateKey);
            if (!string.IsNullOrEmpty(sourceString))
            {
                // Remove(32) keeps the first 32 characters, the expected hash. The comparison
                // ignores case because GetMd5Content produces upper-case hex.
                string srcMd5String = encryptContent.Remove(32);
                string md5 = GetMd5Content(sourceString);
                if (string.Equals(srcMd5String, md5, StringComparison.OrdinalIgnoreCase))
                {
                    return sourceString;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 对请求的url按秘钥加密，用以签名发送到联盟官网
        /// </summary>
        /// <param name="sourceUrl">源url</param>
        /// <returns></returns>
        public static string GetSignUrl(string sourceUrl)
        {
            // Port -1 drops any explicit port from the rebuilt URL.
            UriBuilder ub = new UriBuilder(sourceUrl) { Port = -1 };
            if (!string.IsNullOrEmpty(ub.Query))
            {
                // The hash covers the query, including its leading '?', with SignKey appended.
                // Substring(1) then strips that '?' because assigning UriBuilder.Query adds one
                // itself, so the result reads ?a=1&sign=HASH rather than ??a=1. A URL with no
                // query is returned unsigned.
                string md5String = GetMd5Content(ub.Query + SignKey);
                ub.Query = ub.Query.Substring(1) + "&sign=" + md5String;
            }
            return ub.ToString();
        }

        /// <summary>
        /// 获取字符串的MD5值
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string GetMd5Content(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }
            byte[] bytes = ComputeHash(source);
            return ByteArrayToHexString(bytes);
        }

        /// <summary>
        /// 计算字符md5哈希值
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static byte[] ComputeHash(string source)
        {
            using (Md5 md5 = new Md5())
            {
                byte[] messageBytes = Encoding.UTF8.GetBytes(source);
                return md5.ComputeHash(messageBytes);
            }
        }

        /// <summary>
        /// 字节组转换为大写字母的Hex串
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static string ByteArrayToHexString(byte[] byteArray)
        {
            if (byteArray == null)
            {
                return string.Empty;
            }
            StringBuilder strb = new StringBuilder(byteArray.Length * 2);
            for (int i = 0; i < byteArray.Length; i++)
            {
                // X2 writes each byte as two upper-case hex digits, so 0x0A becomes 0A and a
                // 16-byte MD5 becomes 32 characters.
                strb.Append(byteArray[i].ToString("X2"));
            }
            return strb.ToString();
        }

        /// <summary>
        /// 从base64字符串转换并与密钥减计算
        /// </summary>
        /// <param name="base64String"></param>
        /// <param name="secretKey"></param>
        /// <returns></returns>
        public static string ByteMinusCompute(String base64String, string secretKey)
        {
            byte[] cipher = GetByteArrayFromBase64(base64String);
            if (cipher == null)
            {
                return String.Empty;
            }
            byte[] keyBytes = Encoding.UTF8.GetBytes(secretKey);
            int j = 0;
            for (int i = 0; i < cipher.Length; i++)
            {
                // Each byte has the matching key byte subtracted, cycling through the key. A
                // negative result wraps by adding 255, so a cipher byte of 10 with a key byte of
                // 20 gives -10 + 255 = 245.
                int c = cipher[i] - keyBytes[j];
                if (c < 0)
                {
                    c += 255;
                }
                cipher[i] = (byte)c;
                // Setting j to -1 just before the increment restarts the key at index 0, so a
                // 3-byte key is used at positions 0, 1, 2, 0, 1, 2.
                if ((j + 1) == keyBytes.Length)
                {
                    j = -1;
                }
                j++;
            }
            return Encoding.UTF8.GetString(cipher, 0, cipher.Length);
        }

        /// <summary>
        /// 将base64编码字符串转换为字节组
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public static byte[] GetByteArrayFromBase64(string base64String)
        {
            try
            {
                // Malformed Base64 is caught and returned as null, which ByteMinusCompute turns
                // into an empty string.
                return Convert.FromBase64String(base64String);
            }
            catch
            {
                return null;
            }
        }
    }
}
