using System.Collections.Generic;

namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// 接口配置
    /// </summary>
    public static class Config
    {
        #region Api
        /// <summary>
        /// API
        /// </summary>
        public const string ApiSite = "http://api.autoapp.example";

        /// <summary>
        /// 搜索接口
        /// </summary>
        public static readonly string SearchApi = @"http://search.autosite.example/sugforapp.php?k={0}&en=utf-8";
        /// <summary>
        /// 扩展目录
        /// </summary>
        public const string WapExtDir = @"http://m.autosite.example/g/ext/";
        #endregion

        #region JoinPath
        /// <summary>
        /// 追加key-value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="sourceValue"></param>
        /// <returns></returns>
        public static string Set<T>(this string key, T sourceValue)
        {
            string value = string.Empty;
            if (sourceValue != null)
            {
                // Same output as Fields.EQ but keyed by a string; a null value gives "key=".
                value = HttpUtility.UrlEncode(sourceValue.ToString());
            }
            return key.ToLower() + "=" + value;
        }

        /// <summary>
        /// 优化地址
        /// </summary>
        /// <param name="urlPaths"></param>
        /// <returns></returns>
        public static string JoinUrlPath(params string[] urlPaths)
        {
            return string.Join("/", urlPaths);
        }

        /// <summary>
        /// 请求API
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static string GetWebApi(string page)
        {
            // page must not begin with "/", or the address gets a double slash.
            return ApiSite + "/webapi/" + page;
        }

        /// <summary>
        /// 取得单件
        /// </summary>
        /// <param name="pieceName"></param>
        /// <returns></returns>
        public static WebUrl GetPieceUrl(string pieceName)
        {
            var query = JoinUrlQuery("piece.ashx", Fields.Name.EQ(pieceName));
            return new WebUrl(GetWebApi(query));
        }

        /// <summary>
        /// Empty or null arguments give the bare file name, with no trailing "?".
        /// </summary>
        public static string JoinUrlQuery(string fileName, params string[] arguments)
        {
            if (arguments==null || arguments.Length == 0)
            {
                return fileName;
            }
            return fileName + "?" + string.Join("&", arguments);
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="queryID"></param>
        /// <param name="pageArguments"></param>
        /// <returns></returns>
        public static WebUrl GetQueryListUrl(int queryID, params string[] pageArguments)
        {
            // queryID always comes first, followed by the caller's arguments in their given order.
            // Example: GetQueryListUrl(34, "masterid=5") gives "list.ashx?queryid=34&masterid=5".
            var arguments = new List<string>() { Fields.QueryID.EQ(queryID) };
            if (pageArguments != null)
            {
                arguments.AddRange(pageArguments);
            }
            var query = JoinUrlQuery("list.ashx", arguments.ToArray());
            return new WebUrl(GetWebApi(query), false, true);
        }
        #endregion
    }


}
