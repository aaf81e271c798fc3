/*
 * Builds the WebUrl for each car-related feed: brand and series lists, series details and model
 * years, parameter tables, reviews, photo galleries, search and driving-restriction settings. The
 * methods only compose strings; nothing is fetched here. List feeds go through
 * Config.GetQueryListUrl with a numeric query ID plus extra pairs. Other endpoints combine a
 * handler page and a JoinUrlQuery string under Config.GetWebApi. Search and photo URLs start from
 * their own bases in Config. Values passed through Fields.EQ are URL-encoded.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// 汽车
    /// </summary>
    public static class Car
    {
        /// <summary>
        /// 品牌主列表
        /// </summary>
        /// <returns></returns>
        public static WebUrl MasterList()
        {
            // A list feed with no extra arguments, so only the queryid pair is sent.
            return Config.GetQueryListUrl(17);
        }

        /// <summary>
        /// 参数组接口
        /// </summary>
        /// <returns></returns>
        public static WebUrl ParameterGroup()
        {
            return new WebUrl(Config.GetWebApi("param.ashx?key=group"));
        }

        /// <summary>
        /// 车型参数
        /// </summary>
        /// <param name="carID"></param>
        /// <returns></returns>
        public static WebUrl ParameterList(int carID)
        {
            // carID is an int, so formatting it straight into the query needs no encoding.
            // Example: 501 gives param.ashx?carid=501 under the webapi path.
            var path = string.Format("param.ashx?carid={0}", carID);
            return new WebUrl(Config.GetWebApi(path));
        }

        /// <summary>
        /// 口碑概况
        /// </summary>
        /// <param name="serialID"></param>
        /// <returns></returns>
        public static WebUrl ReviewReport(int serialID)
        {
            // Example: serialID 12 gives review.ashx?serialid=12, to which GetWebApi adds the site
            // and /webapi/ prefix.
            var query = Config.JoinUrlQuery("review.ashx", Fields.SerialID.EQ(serialID));
            return new WebUrl(Config.GetWebApi(query));
        }

        /// <summary>
        /// 口碑列表
        /// </summary>
        /// <param name="serialID">车系ID</param>
        /// <param name="level">评分等级</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <returns></returns>
        public static WebUrl ReviewList(int serialID, int level, int pageIndex = 1, int pageSize = 25)
        {
            // Pairs are joined in this order: serialid, op=get, pageindex, pagesize, level. With
            // the defaults, ReviewList(12, 5) asks for page 1 of 25 entries.
            var query = Config.JoinUrlQuery("reviewtopic.ashx",
                            Fields.SerialID.EQ(serialID),
                            Fields.OP.EQ("get"),
                            Fields.PageIndex.EQ(pageIndex),
                            Fields.PageSize.EQ(pageSize),
                            Fields.Level.EQ(level));
            return new WebUrl(Config.GetWebApi(query));
        }

        /// <summary>
        /// 车系列表
        /// </summary>
        /// <param name="masterID"></param>
        /// <returns></returns>
        public static WebUrl SerialList(int masterID)
        {
            return Config.GetQueryListUrl(34, Fields.MasterID.EQ(masterID));
        }


        /// <summary>
        /// 车系图片画廊
        /// </summary>
        /// <param name="serialID"></param>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public static WebUrl SerialPhoto(int serialID, int groupID)
        {
            // A groupID of 0 or below drops the group filter.
            var extDir = Config.WapExtDir;
            // The album page sits under WapExtDir rather than the webapi path the other methods
            // use.
            var photoUrl = extDir + "album.aspx?serialid=" + serialID;
            if (groupID > 0)
            {
                photoUrl += "&groupid=" + groupID;
            }
            return new WebUrl(photoUrl);

        }

        /// <summary>
        /// 热门车系列表
        /// </summary>
        /// <returns></returns>
        public static WebUrl HotSerialList()
        {
            // Fetched as a named piece through GetPieceUrl rather than as a numbered list query.
            return Config.GetPieceUrl("hotbrand2013");
        }

        /// <summary>
        /// 搜索厂商接口
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static WebUrl SearchSerial(string keyword)
        {
            // The keyword is URL-encoded and placed in the {0} slot of SearchApi; the rest of that
            // template is fixed.
            return new WebUrl(string.Format(Config.SearchApi, HttpUtility.UrlEncode(keyword)));
        }

        /// <summary>
        /// 车系详情
        /// </summary>
        /// <param name="serialID"></param>
        /// <returns></returns>
        public static WebUrl SerialDetail(int serialID)
        {
            return Config.GetQueryListUrl(7, Fields.SerialID.EQ(serialID));
        }

        /// <summary>
        /// 车系年款
        /// </summary>
        /// <param name="serialID"></param>
        /// <returns></returns>
        public static WebUrl CarYearList(int serialID)
        {
            return Config.GetQueryListUrl(20, Fields.SerialID.EQ(serialID));
        }

        /// <summary>
        /// 限行数据
        /// </summary>
        /// <param name="cityID"></param>
        /// <param name="numberIDList"></param>
        /// <returns></returns>
        public static WebUrl CarNumber(int cityID, string numberIDList)
        {
            // cityid always comes first; ids is added only when the list is non-empty.
            var arguments = new List<string>() { Fields.CityID.EQ(cityID) };
            if (!string.IsNullOrEmpty(numberIDList))
            {
                // numberIDList is inserted as given, without the encoding EQ applies to other
                // values.
                arguments.Add(string.Format("ids={0}", numberIDList));
            }
            var query = Config.JoinUrlQuery("carnumber.ashx", arguments.ToArray());
            return new WebUrl(Config.GetWebApi(query));
        }

        /// <summary>
        /// 个人设置
        /// </summary>
        /// <param name="cityID"></param>
        /// <param name="op"></param>
        /// <param name="numberIDList"></param>
        /// <param name="appID"></param>
        /// <returns></returns>
        public static WebUrl EditCarNumber(int cityID, string op, string numberIDList, string appID)
        {
            // op and cityid are always sent; appid and then ids follow only when non-empty.
            // Example: EditCarNumber(1, "get", "", "x") gives
            // carnumberuser.ashx?op=get&cityid=1&appid=x.
            var arguments = new List<string>() 
            { 
                Fields.OP.EQ(op), 
                Fields.CityID.EQ(cityID) 
            };
            if (!string.IsNullOrEmpty(appID))
            {
                arguments.Add(Fields.AppID.EQ(appID));
            }
            if (!string.IsNullOrEmpty(numberIDList))
            {
                arguments.Add(string.Format("ids={0}", numberIDList));
            }
            var query = Config.JoinUrlQuery("carnumberuser.ashx", arguments.ToArray());
            return new WebUrl(Config.GetWebApi(query));
        }

    }

}
