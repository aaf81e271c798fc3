/*
 * Forwards to WebUtility.UrlEncode, which encodes a space as "+".
 */
using System.Net;

namespace TorneFen.Phone
{
    /// <summary>
    /// URL 编码
    /// </summary>
    public static class HttpUtility
    {
        public static string UrlEncode(string value)
        {
            return WebUtility.UrlEncode(value);
        }
    }
}
