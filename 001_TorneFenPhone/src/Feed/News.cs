/*
 * Builds URLs for news lists, new-car reminder lists and news details. The plain list uses a fixed
 * absolute address. The reminder and detail calls join Fields-built arguments onto a handler
 * through Config.JoinUrlQuery and then Config.GetWebApi.
 */
using System.Collections.Generic;
using System.Linq;
using TorneFen.Phone.Model;
namespace TorneFen.Phone.Feed
{
    public class News
    {
        public static readonly string DefaultImageUrl = "http://image.tornefenimg.com/wap/images/news_imageurl.png";

        public static WebUrl NewsList(int categoryID, int serialID)
        {
          
            // serialID is sent under the carid parameter.
            return new WebUrl(string.Format("http://m.tornefen.com/iphoneapi/v2/sysnews/?categoryid={0}&carid={1}", categoryID, serialID));
        }
        /// <summary>
        /// 新车提醒新闻类
        /// </summary>
        /// <param name="proID"></param>
        /// <returns></returns>
        public static WebUrl NewCarNewsList(int proID)
        {
            // Called with one argument, C# picks this overload over the one below, because that
            // one would need its defaults filled in.
            string url = Config.JoinUrlQuery("remind.ashx", Fields.ProID.EQ(proID));
            return new WebUrl(Config.GetWebApi(url));
        }

        /// <summary>
        /// 新车提醒新闻类
        /// </summary>
        /// <param name="proID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static WebUrl NewCarNewsList(int proID,int pageIndex=0,int pageSize=0)
        {
            List<string> argus = new List<string>() { 
                Fields.ProID.EQ(proID)
            };
            // Page index is sent only above 1 and page size only above 0, so with both defaults
            // the query matches the one-argument overload's.
            if (pageIndex >1)
            {
                argus.Add(Fields.PageIndex.EQ(pageIndex));
            }
            if (pageSize > 0)
            {
                argus.Add(Fields.PageSize.EQ(pageSize));

            }

            string url = Config.JoinUrlQuery("remind.ashx", argus.ToArray());
            return new WebUrl(Config.GetWebApi(url));
        }

        /// <summary>
        /// 新闻详情
        /// </summary>
        /// <param name="newsID"></param>
        /// <returns></returns>
        public static WebUrl NewsDetail(int newsID)
        {
            string url = Config.JoinUrlQuery("news2013.ashx", Fields.NewsID.EQ(newsID));
            return new WebUrl(Config.GetWebApi(url));
        }
        
    }
}
