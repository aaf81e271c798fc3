/*
 * Builds request URLs for the dealer endpoints: order submission, price lists, news, dealer
 * details and promotions. Most methods turn their arguments into query fragments with Fields.X.EQ
 * or the string Set extension. They join those fragments onto a handler name with
 * Config.JoinUrlQuery and wrap the Config.GetWebApi result in a WebUrl. DealerDetail goes through
 * Config.GetQueryListUrl instead, and WapNewsUrl returns a plain string. The two order methods
 * first fill in a missing gender, the news and promotion methods share the private News and
 * Promotion helpers, and auth codes and source IDs come from ProductAuthCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneFen.Phone.Model;
using Microsoft.Phone.Controls;
using Newtonsoft.Json;

namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// 经销商相关接口
    /// </summary>
     public class Dealer
    {
        /// <summary>
        /// 促销活动模板页地址
        /// </summary>
        public const string NewsTemplate = "http://api.app.cyterio.com/file/promotion.html";
        /// <summary>
        /// 车辆置换提交
        /// </summary>
        /// <param name="order"></param>
        public static WebUrl SwapOrder(DealerSwapOrder order)
        {
            // With no gender given, it is taken from the name: a name containing 女士 or 小姐 gets 女,
            // and any other name gets 男. The value is written onto order before the query is
            // built.
            if (string.IsNullOrEmpty(order.UserGender))
            {
                if (order.Username.Contains("女士") || order.Username.Contains("小姐"))
                {
                    order.UserGender = "女";
                }
                else
                {
                    order.UserGender = "男";
                }
            }

            // The auth code is picked per product by ProductAuthCode, so it is empty for a product
            // that method does not list.
            List<string> argus = new List<string>() {
                Fields.OP.EQ("add"),
                Fields.CarID.EQ(order.CarID),
                "carname".Set(order.CarName),
                "carprice".Set(order.CarPrice),
                Fields.CityID.EQ(order.CityID),
                "uname".Set(order.Username),
                "usersex".Set(order.UserGender),
                "usermobile".Set(order.UserMobile),
                Fields.DealerID.EQ(order.DealerID),
                "typeid".Set(order.TypeID),
                Fields.Authcode.EQ( ProductAuthCode.DealerSwapOrderAuthCode()), 
                "recarid".Set(order.ReCarID),
                "miles".Set(order.Miles),
                "recarbuyyear".Set(order.ReCarBuyYear),
                "recarbuymonth".Set(order.ReCarBuyMonth)
            };
            string url = Config.JoinUrlQuery("replacecarorder.ashx",argus.ToArray());
            // Submit and list calls here use the three-argument WebUrl form, while plain lookups
            // such as CarPrice and News use the one-argument form.
            return new WebUrl(Config.GetWebApi(url), true, false);
        }
        /// <summary>
        /// 留言预约提交
        /// </summary>
        /// <param name="order"></param>
        public static WebUrl EnquiryOrder(DealerEnquiryOrder order)
        {
            // Same gender fallback as SwapOrder.
            if (string.IsNullOrEmpty(order.UserGender))
            {
                if (order.Username.Contains("女士") || order.Username.Contains("小姐"))
                {
                    order.UserGender = "女";
                }
                else
                {
                    order.UserGender = "男";
                }
            }
            // Unlike SwapOrder, the phone goes out as usertel, and the request carries a source
            // ID, a serial ID and the AppConfig channel instead of car name, price and trade-in
            // details.
            List<string> argus = new List<string>() {
                Fields.OP.EQ("add"), 
                Fields.CarID.EQ(order.CarID),
                Fields.CityID.EQ(order.CityID),
                "uname".Set(order.Username),
                 "usersex".Set(order.UserGender),
                "usertel".Set(order.UserMobile),
                 Fields.DealerID.EQ(order.DealerID),
                 "typeid".Set(order.TypeID),
                 Fields.SourceID.EQ(ProductAuthCode.DealerEnquiryOrderSourceID()),
                 "appid".Set("YOUR_DEALER_ORDER_APP_ID"),
                 Fields.SerialID.EQ(order.SerialID),
                 "channel".Set(AppConfig.CurrentChannel)
            };
            string url = Config.JoinUrlQuery("dealerorder.ashx", argus.ToArray());
            return new WebUrl(Config.GetWebApi(url), true, false);
        }
        /// <summary>
        /// 车型价格
        /// </summary>
        /// <param name="carID"></param>
        /// <returns></returns>
        public static WebUrl CarPrice(int carID)
        {
            // The query is formatted by hand rather than through JoinUrlQuery; carID 123 gives
            // carprice.ashx?carid=123 before GetWebApi completes it.
            string url = string.Format("carprice.ashx?carid={0}", carID);
            return new WebUrl(Config.GetWebApi(url));
        }
        /// <summary>
        ///  经销商车型报价列表
        /// </summary>
        /// <returns></returns>
        public static WebUrl PriceList(int cityID, int carID, int skip = 1, int pageIndex = 1, int pageSize = 100)
        {

            // All five values are always sent, so a call with only cityID and carID still asks for
            // skip 1, page 1 and 100 rows.
            string url = Config.JoinUrlQuery("dealerinfolist.ashx",
                Fields.CarID.EQ(carID),
                Fields.CityID.EQ(cityID),
                Fields.Skip.EQ(skip),
                Fields.PageIndex.EQ(pageIndex),
                Fields.PageSize.EQ(pageSize)
            );
            return new WebUrl(Config.GetWebApi(url), true, false);
        }
        /// <summary>
        /// 经销商新闻列表
        /// </summary>
        /// <param name="categoryID">新闻分类，1经销商新闻，2厂家活动，3置换流程</param>
        /// <param name="serialID">车型ID ，0全部</param>
        /// <param name="cityID">城市ID</param>
        /// <param name="pageIndex">页编号</param>
        /// <param name="pageSize">每页展示条数</param>
        /// <returns></returns>
        public static WebUrl NewsList(int serialID, int categoryID, int cityID, int pageIndex = 1, int pageSize = 25)
        {
            // serialID comes first in the signature, so positional callers pass it before
            // categoryID; all five values are always sent.
            return News(
                Fields.CategoryID.EQ(categoryID),
                Fields.CityID.EQ(cityID),
                Fields.PageSize.EQ(pageSize),
                Fields.SerialID.EQ(serialID),
                Fields.PageIndex.EQ(pageIndex)
            );
        }
        /// <summary>
        /// 经销商新闻详情
        /// </summary>
        /// <param name="newsID">新闻ID</param>
        /// <returns></returns>
        public static WebUrl NewsDetail(int newsID)
        {
            // The second argument is a ready-made fragment holding two pairs, passed through the
            // same params array as the Fields-built one.
            return News(Fields.NewsID.EQ(newsID),"Width=480&style=remove");
        }

        /// <summary>
        /// 经销商详情
        /// </summary>
        /// <param name="dealerID"></param>
        public static WebUrl DealerDetail(int dealerID)
        {
            // Goes through Config.GetQueryListUrl with Command.Dealer rather than a handler name
            // and GetWebApi.
            return Config.GetQueryListUrl(Command.Dealer, Fields.DealerID.EQ(dealerID));
        
        }

        /// <summary>
        /// wap地址
        /// </summary>
        /// <param name="dealerID"></param>
        /// <param name="newsID"></param>
        /// <returns></returns>
        public static string WapNewsUrl(int dealerID, int newsID)
        {
            // Returns a string, not a WebUrl; (12, 345) ends in /12/news_345.html.
            return string.Format("http://m.gallara.cn/{0}/news_{1}.html", dealerID, newsID);
        }


        /// <summary>
        /// Shared by NewsList and NewsDetail: it joins whatever fragments it gets onto the dealer
        /// news handler.
        /// </summary>
        private static WebUrl News(params string[] argus)
        {
            string url = Config.JoinUrlQuery("dealernews.ashx", argus);
            return new WebUrl(Config.GetWebApi(url));
        }
        #region 促销活动
        /// <summary>
        /// 促销活动详情
        /// </summary>
        /// <param name="newsID"></param>
        /// <returns></returns>
        public static WebUrl PromotionDetail(int newsID)
        {
            return Promotion(false, Fields.NewsID.EQ(newsID));
        }
        /// <summary>
        /// 促销活动列表
        /// </summary>
        /// <param name="cityID"></param>
        /// <param name="serialID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public static WebUrl PromotionList(int cityID, int serialID = 0, int orderType = 1, int skip = 1, int pageIndex = 0,int pageSize=0)
        {
            // City, order type and skip are always sent; the rest only past their thresholds, so
            // page index 0 or 1 and page size 0 are left out. PromotionList(10) sends just city
            // 10, order type 1 and skip 1.
            List<string> argus = new List<string>() {
                Fields.CityID.EQ(cityID),
                Fields.OrderType.EQ(orderType),
                Fields.Skip.EQ(skip)
             };
            if (serialID > 0)
            {
                argus.Add(Fields.SerialID.EQ(serialID));
            }
            if (pageIndex > 1)
            {
                argus.Add(Fields.PageIndex.EQ(pageIndex));
            }
            if (pageSize > 0)
            {
                argus.Add(Fields.PageSize.EQ(pageSize));
            }
             return Promotion(true,argus.ToArray());
        }

        /// <summary>
        /// op is list or detail by isList, followed by the promotion auth code and source ID, then
        /// the caller's fragments; a null or empty argus adds nothing.
        /// </summary>
        private static WebUrl Promotion(bool isList, params string[] argus)
        {
            List<string> args = new List<string>() {
                Fields.OP.EQ(isList? "list" : "detail"),
                Fields.Authcode.EQ( ProductAuthCode.DealerPromotionAuthCode()), 
                Fields.SourceID.EQ( ProductAuthCode.DealerPromotionSourceID())
            };
            if (argus != null && argus.Length > 0)
            {
                args.AddRange(argus);
            }
            string url = Config.JoinUrlQuery("dealerpromotionrank.ashx", args.ToArray());
            return new WebUrl(Config.GetWebApi(url), true, false);
        } 
        #endregion

    }
}
