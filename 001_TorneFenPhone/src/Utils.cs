/*
 * Strips HTML tags, first turning each br and closing p into the two characters backslash and n.
 * Null or empty input comes back unchanged.
 */
using System.Text.RegularExpressions;

namespace TorneFen.Phone
{
    /// <summary>
    /// 文本工具
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 去掉所有的HTML标识，换行标识转为 JSON 字符串中的 \n，结果仍是合法的 JSON
        /// </summary>
        public static string RemoveHtmlAndRetainLine(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }
            content = Regex.Replace(content, @"<br\s*/?>|</p>", @"\n", RegexOptions.IgnoreCase);
            return Regex.Replace(content, @"<[^>]*>", string.Empty);
        }
    }
}
