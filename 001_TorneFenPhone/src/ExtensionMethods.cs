using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.IO;

namespace TorneFen.Phone
{
    public static partial class ExtensionMethods
    {
        #region Collection

        /// <summary>
        /// 检查集合是否为空
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns>是否为空</returns>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>
        /// 检查集合是否非空
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns>是否是非空集合</returns>
        public static bool IsNotEmpty<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }

        public static bool IsNullOrWhiteSpace(string value)
        {
            return value == null || string.IsNullOrEmpty(value.Trim());
        }

        /// <summary>
        /// 转换到和winphone一模一样的base64字符
        /// decode base64
        /// </summary>
        /// <param name="encodeString"></param>
        /// <returns></returns>
        public static string FromBase64(this string encodeString)
        {
            // Null and empty strings come back unchanged; bad base64 throws.
            if(string.IsNullOrEmpty(encodeString)) return encodeString;
            var bytes = Convert.FromBase64String(encodeString);
            // Removes every 0x3F byte before decoding; after a removal the same index is checked
            // again, since the next byte has moved into it.
            for (var i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0x3F)
                {
                    if (i != bytes.Length - 1)
                    {
                        for (var j = i; j < bytes.Length - 1; j++)
                        {
                            bytes[j] = bytes[j + 1];
                        }
                        Array.Resize(ref bytes, bytes.Length - 1);
                        i--;
                    }
                    else
                    {
                        Array.Resize(ref bytes, bytes.Length - 1);
                    }
                }
            }
            return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }


        /// <summary>
        /// 转换成md5字符
        /// </summary>
        /// <param name="plainText">需要转换的字符</param>
        /// <returns></returns>
        public static string ToMd5(this string plainText)
        {
            var md5 = MD5.Create();
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            var hashbytes = md5.ComputeHash(inputBytes);
            md5.Clear();
            // Gives 32 uppercase hex characters with no dashes, safe as a file name.
            return BitConverter.ToString(hashbytes).Replace("-", "");
        }


        #endregion
    }
}
