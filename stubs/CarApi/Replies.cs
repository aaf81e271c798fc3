// Stand-in for the content servers' endpoints: each reply is computed from the request (ids, paging,
// sign) and the made-up data set in data/*.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Http;

namespace CarApi
{
    public class Replies
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly string[] Signed = { "dealerinfolist.ashx", "dealerorder.ashx", "replacecarorder.ashx", "dealerpromotionrank.ashx" };
        private static readonly Reply NotFound = new Reply(404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
        private static int _lastID;
        private readonly string _dataDir;
        private readonly JsonNode _cars, _params, _cities, _dealers, _reviews, _photos, _lottery, _forum, _news;

        public Replies(string dataDir)
        {
            _dataDir = dataDir;
            _cars = Load("cars.json");
            _params = Load("params.json");
            _cities = Load("cities.json");
            _dealers = Load("dealers.json");
            _reviews = Load("reviews.json");
            _photos = Load("photos.json");
            _lottery = Load("lottery.json");
            _forum = Load("forum.json");
            _news = Load("news.json");
        }

        public Reply Answer(HttpRequest r)
        {
            string host = r.Host.Host.ToLowerInvariant();
            string path = r.Path.Value ?? string.Empty;
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".gif")
                return new Reply(200, "image/png", Picture.Png(host + path));
            // The search address: answered by its path, whatever the host.
            if (path == "/sugforapp.php")
                return Json(Search(Q(r, "k").Trim()));
            if ((host == "api.autoapp.example" || host == "api.app.cyterio.com") && path.StartsWith("/file/") && ext == ".html")
                return Page(Path.GetFileName(path));
            if (host == "api.autoapp.example" && path.StartsWith("/webapi/"))
            {
                string name = path.Substring(8);
                if (Array.IndexOf(Signed, name) >= 0 && !Protocol.SignOk(r.QueryString.Value))
                    return Json(Result("0", "-1", "签名验证失败"));
                switch (name)
                {
                    case "list.ashx": return Text(Protocol.Encrypt(S(List(r)), CarApiServer.TamperEncryption), "text/plain");
                    case "piece.ashx": return Json(HotSerials(Q(r, "name")));
                    case "param.ashx": return Json(Q(r, "key") == "group" ? _params["groups"].DeepClone() : CarParams(I(r, "carid")));
                    case "carprice.ashx": return Json(CarPrices(I(r, "carid")));
                    case "review.ashx": return Json(Arr(All(_reviews, "reports").Where(x => Int(x, "SerialID") == I(r, "serialid")).SelectMany(x => x["Report"].AsArray()).Select(x => x.DeepClone())));
                    case "reviewtopic.ashx": return Json(ReviewList(r));
                    case "carnumber.ashx": return Json(CarNumber(I(r, "cityid"), Q(r, "ids")));
                    case "remind.ashx": return Json(NewCarNews(r));
                    case "news2013.ashx": return Json(NewsDetail(I(r, "newsid")));
                    case "dealernews.ashx": return Q(r, "newsid") != "" ? Html(DealerNewsBody(r)) : Json(DealerNewsList(r));
                    case "ip.ashx": return Json(CityItem(City(IPCity(r.HttpContext.Connection.RemoteIpAddress))));
                    case "dealerinfolist.ashx": return Json(DealerPrices(r));
                    case "dealerorder.ashx": return Json(Order(r, "dealerorder", "usertel"));
                    case "replacecarorder.ashx": return Json(Order(r, "replacecarorder", "usermobile"));
                    case "dealerpromotionrank.ashx": return Json(Promotion(r));
                }
                return NotFound;
            }
            switch (host + path.TrimEnd('/'))
            {
                case "m.tornefen.com/g/ext/feedback2.ashx": return Json(AddFeedback(r));
                case "m.tornefen.com/iphoneapi/v2/bbs_topiclist2": return Topics(r);
                case "m.tornefen.com/iphoneapi/v2/sysnews": return Json(NewsList(I(r, "categoryid"), I(r, "carid")));
                case "m.tornefen.com/g/topic.aspx": return TopicPage(I(r, "forumid"), I(r, "topicid"));
                case "m.autosite.example/g/ext/album.aspx": return Json(Album(I(r, "serialid"), I(r, "groupid")));
            }
            return NotFound;
        }

        #region list.ashx (encrypted)
        private JsonNode List(HttpRequest r)
        {
            switch (I(r, "queryid"))
            {
                case 17: return Arr(All(_cars, "masters").Select(m => m.DeepClone()));
                case 34: return Arr(All(_cars, "serials").Where(s => Int(s, "MasterID") == I(r, "masterid")).Select(SerialItem));
                case 7: return Arr(All(_cars, "serials").Where(s => Int(s, "SerialID") == I(r, "serialid")).Select(SerialItem));
                case 20: return Arr(All(_cars, "cars").Where(c => Int(c, "SerialID") == I(r, "serialid")).Select(CarItem));
                case 44:
                    int parent = I(r, "parentid");
                    if (parent == 0) return Arr(All(_cities, "provinces").Select(p => p.DeepClone()));
                    return Arr(All(_cities, "cities").Where(c => Int(c, "ParentID") == parent).Select(CityItem));
            }
            // Any other query id with a dealerid is the dealer detail (the app's Command.Dealer).
            return Arr(All(_dealers, "dealers").Where(d => Q(r, "dealerid") != "" && Int(d, "DealerID") == I(r, "dealerid")).Select(DealerItem));
        }

        private JsonObject SerialItem(JsonNode s)
        {
            var o = Copy(s, "Params", "Hot");
            int id = Int(s, "SerialID");
            var cars = All(_cars, "cars").Where(c => Int(c, "SerialID") == id).ToList();
            o["BrandName"] = Str(Master(Int(s, "MasterID")), "Name");
            if (cars.Count > 0)
            {
                o["PriceRange"] = Range(cars.Min(c => Num(c, "MinPrice")), cars.Max(c => Num(c, "MaxPrice")));
                var quotes = cars.SelectMany(Quotes).Select(q => Num(q, "PrePrice")).ToList();
                if (quotes.Count > 0) o["DealerPrice"] = Range(quotes.Min(), quotes.Max());
            }
            var counts = PhotoCounts(id);
            o["WgImgNum"] = Count(counts, "6");
            o["NsImgNum"] = Count(counts, "7");
            o["KjImgNum"] = Count(counts, "8");
            o["GfImgNum"] = Count(counts, "11");
            o["TjImgNum"] = Count(counts, "12");
            return o;
        }

        private JsonObject CarItem(JsonNode c)
        {
            var o = Copy(c, "Params", "SerialID");
            var serial = Serial(Int(c, "SerialID"));
            o["SerialName"] = Str(serial, "Name");
            o["CarImg"] = Str(serial, "CoverPhoto");
            var quotes = Quotes(c).Select(q => Num(q, "PrePrice")).ToList();
            o["AveragePrice"] = quotes.Count > 0 ? Wan(quotes.Average()) : "";
            return o;
        }

        private JsonObject CityItem(JsonNode c)
        {
            var o = Copy(c);
            var province = All(_cities, "provinces").FirstOrDefault(p => Int(p, "ParentID") == Int(c, "ParentID"));
            o["ParentName"] = Str(province, "CityName");
            return o;
        }

        private JsonObject DealerItem(JsonNode d)
        {
            var o = Copy(d, "MasterID", "Discount", "Weighing", "SmsPrice");
            o["CallCenterNumber"] = Str(d, "DealerTel").Split('$')[0];
            o["DealerWebSite"] = Str(d, "MobileSiteDomain");
            return o;
        }
        #endregion

        #region Cars, params, prices
        private string HotSerials(string name)
        {
            if (name != "hotbrand2013") return "[]";
            var serials = All(_cars, "serials").OrderByDescending(s => Int(s, "PV")).ToList();
            var groups = serials.Select(s => Str(s, "Hot")).Distinct()
                .Select(hot => new JsonObject { ["name"] = "热门" + hot, ["list"] = Arr(serials.Where(s => Str(s, "Hot") == hot).Select(SerialItem)) });
            // The feed nests the groups one array deeper; HotSerialService flattens it.
            return "[" + S(Arr(groups)) + "]";
        }

        private JsonNode CarParams(int carID)
        {
            var car = Car(carID);
            if (car == null) return new JsonArray();
            var o = new JsonObject();
            foreach (var values in new[] { Serial(Int(car, "SerialID"))["Params"], car["Params"] })
            {
                foreach (var kv in values.AsObject().Where(kv => kv.Value is JsonArray || kv.Value.ToString() != ""))
                    o[kv.Key] = kv.Value.DeepClone();
            }
            foreach (var key in new[] { "Car_ID", "Car_Name", "Car_YearType", "Engine_ExhaustForFloat", "Engine_MaxPower", "UnderPan_ForwardGearNum", "UnderPan_TransmissionType" })
            {
                if (Str(car, key) != "") o[key] = Str(car, key);
            }
            o["CarReferPrice"] = Refer(car).ToString("0.00", CultureInfo.InvariantCulture);
            return new JsonArray(o);
        }

        private JsonNode CarPrices(int carID)
        {
            var car = Car(carID);
            if (car == null) return new JsonArray();
            var quotes = Quotes(car).Select(q => Num(q, "PrePrice")).DefaultIfEmpty(0).ToList();
            return new JsonArray(new JsonObject
            {
                ["CarID"] = carID,
                ["ReferPrice"] = Refer(car),
                ["MsMinPrice"] = Num(car, "MinPrice"),
                ["MsMaxPrice"] = Num(car, "MaxPrice"),
                ["MinPrice"] = quotes.Min(),
                ["MaxPrice"] = quotes.Max(),
                ["ReferSalePrice"] = Math.Round(quotes.Average(), 2)
            });
        }

        /// <summary>Each dealer of the car's brand quotes the guide price less its discount or its running promotion.</summary>
        private IEnumerable<JsonObject> Quotes(JsonNode car)
        {
            double refer = Refer(car);
            int carID = Int(car, "Car_ID");
            int master = Int(Serial(Int(car, "SerialID")), "MasterID");
            foreach (var d in All(_dealers, "dealers").Where(d => Int(d, "MasterID") == master))
            {
                var promoted = Promotions().Where(p => Int(p, "DealerID") == Int(d, "DealerID"))
                    .SelectMany(p => p["Cars"].AsArray()).FirstOrDefault(c => Int(c, "CarID") == carID);
                double off = Math.Max(Num(d, "Discount"), promoted == null ? 0 : Num(promoted, "FavPrice"));
                yield return new JsonObject
                {
                    ["DealerID"] = Int(d, "DealerID"),
                    ["DealerName"] = Str(d, "DealerName"),
                    ["DealerFullName"] = Str(d, "DealerFullName"),
                    ["DealerBizModeName"] = Int(d, "DealerBizMode") == 2 ? "4S店" : "综合店",
                    ["DealerSaleAddr"] = Str(d, "DealerSaleAddr"),
                    ["DealerTel"] = Str(d, "DealerTel"),
                    ["MobileSiteUrl"] = Str(d, "MobileSiteDomain"),
                    ["CityID"] = Int(d, "CityID"),
                    ["CarID"] = carID,
                    ["Weighing"] = Int(d, "Weighing"),
                    ["IsPromotion"] = promoted == null ? 0 : 1,
                    ["SmsPrice"] = Str(d, "SmsPrice"),
                    ["CarVendorPrice"] = refer,
                    ["CarAdvicePrice"] = refer,
                    ["PrePrice"] = Math.Round(refer - off, 2)
                };
            }
        }

        private JsonNode DealerPrices(HttpRequest r)
        {
            var car = Car(I(r, "carid"));
            var list = car == null ? new List<JsonObject>() : Quotes(car).Where(q => Int(q, "CityID") == I(r, "cityid")).OrderByDescending(q => Int(q, "Weighing")).ToList();
            return new JsonObject { ["List"] = Arr(Paged(list, I(r, "pageindex", 1), I(r, "pagesize", 100))), ["Count"] = list.Count };
        }

        private string Search(string keyword)
        {
            if (keyword == "") return "[]";
            return S(Arr(All(_cars, "serials")
                .Where(s => new[] { Str(s, "Name"), Str(s, "AliasName"), Str(s, "FullSpelling"), Str(Master(Int(s, "MasterID")), "Name") }
                    .Any(x => x.Contains(keyword, StringComparison.OrdinalIgnoreCase)))
                .Select(s => new JsonObject { ["name"] = Str(s, "Name"), ["id"] = Str(s, "SerialID") })));
        }

        private JsonNode Album(int serialID, int groupID)
        {
            var counts = PhotoCounts(serialID);
            var groups = All(_photos, "groups");
            if (groupID <= 0)
            {
                return new JsonObject
                {
                    ["serialgroup"] = Arr(groups.Where(g => Count(counts, Str(g, "id")) > 0).Select(g => new JsonObject
                    {
                        ["id"] = Str(g, "id"),
                        ["name"] = Str(g, "name"),
                        ["url"] = PhotoUrl(serialID, Str(g, "id"), 1),
                        ["count"] = Count(counts, Str(g, "id")).ToString()
                    }))
                };
            }
            int n = Count(counts, groupID.ToString());
            string name = Str(Serial(serialID), "Name") + " " + Str(groups.FirstOrDefault(g => Str(g, "id") == groupID.ToString()), "name");
            return new JsonObject
            {
                ["photos"] = Arr(Enumerable.Range(1, n).Select(i => new JsonObject
                {
                    ["id"] = string.Format("{0}{1:00}{2:000}", serialID, groupID, i),
                    ["name"] = name + " " + i,
                    ["url"] = PhotoUrl(serialID, groupID.ToString(), i),
                    ["count"] = n.ToString()
                }))
            };
        }

        private static string PhotoUrl(int serialID, string groupID, int index)
        {
            return string.Format("http://m.autosite.example/photo/{0}/{1}/{2}.jpg", serialID, groupID, index);
        }
        #endregion

        #region Cities, lottery
        private int IPCity(IPAddress address)
        {
            string ip = address == null ? "" : (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).ToString();
            var match = All(_cities, "ip").FirstOrDefault(x => ip.StartsWith(Str(x, "Prefix")));
            return match != null ? Int(match, "CityID") : Int(_cities, "defaultCityID");
        }

        private JsonNode CarNumber(int cityID, string ids)
        {
            var asked = ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var city = All(_lottery, "cities").FirstOrDefault(c => Int(c, "CityID") == cityID);
            if (city == null)
                return new JsonObject { ["CityID"] = cityID, ["Total"] = 0, ["HitCount"] = 0, ["HitRate"] = 0, ["QueryList"] = new JsonArray() };
            var o = Copy(city, "Winners", "Rule");
            o["HitRate"] = Math.Round(Int(city, "HitCount") * 100.0 / Int(city, "Total"), 2);
            o["QueryList"] = Arr(city["Winners"].AsArray().Where(w => asked.Contains(Str(w, "LotteryID"))).Select(w =>
            {
                var user = Copy(w);
                user["CityID"] = cityID;
                user["IsHit"] = true;
                return user;
            }));
            return o;
        }
        #endregion

        #region Dealers: news, promotions, orders
        private string DealerNewsBody(HttpRequest r)
        {
            string body = Str(All(_dealers, "news").FirstOrDefault(n => Int(n, "ID") == I(r, "newsid")), "Content");
            return Q(r, "style") == "remove" ? Regex.Replace(body, "\\s+style=\"[^\"]*\"", "") : body;
        }

        private JsonNode DealerNewsList(HttpRequest r)
        {
            int category = I(r, "categoryid"), city = I(r, "cityid"), serial = I(r, "serialid");
            int index = I(r, "pageindex", 1), size = I(r, "pagesize", 25);
            var items = All(_dealers, "news")
                .Where(n => (category <= 0 || Int(n, "CategoryID") == category) && (serial <= 0 || Int(n, "SerialID") == serial)
                    && (city <= 0 || Int(Dealer(Int(n, "DealerID")), "CityID") == city))
                .OrderByDescending(n => Str(n, "PublishTime"));
            return Arr(Paged(items, index, size).Select((n, i) => new JsonObject
            {
                ["ID"] = Int(n, "ID"),
                ["Title"] = Str(n, "Title"),
                ["DealerName"] = Str(Dealer(Int(n, "DealerID")), "DealerName"),
                ["CityID"] = Int(Dealer(Int(n, "DealerID")), "CityID"),
                ["SerialID"] = Int(n, "SerialID"),
                ["DealerID"] = Int(n, "DealerID"),
                ["PublishTime"] = Str(n, "PublishTime"),
                ["NewsType"] = Int(n, "NewsType"),
                ["Index"] = (Math.Max(index, 1) - 1) * size + i + 1
            }));
        }

        private JsonNode Promotion(HttpRequest r)
        {
            if (Q(r, "op") == "detail")
            {
                var p = All(_dealers, "promotions").FirstOrDefault(x => Int(x, "NewsID") == I(r, "newsid"));
                return p == null ? Result("0", "0", "活动不存在") : PromotionDetail(p);
            }
            if (Q(r, "op") != "list") return Result("0", "0", "不支持的操作");
            int city = I(r, "cityid"), serial = I(r, "serialid");
            var items = Promotions().Where(p => Int(Dealer(Int(p, "DealerID")), "CityID") == city && (serial <= 0 || Int(p, "SerialID") == serial));
            // Order type 1: newest first; otherwise: ending soonest first.
            items = I(r, "ordertype", 1) == 1 ? items.OrderByDescending(p => Int(p, "StartDay")).ThenBy(p => Int(p, "NewsID")) : items.OrderBy(p => Int(p, "EndDay")).ThenBy(p => Int(p, "NewsID"));
            return Arr(Paged(items, I(r, "pageindex", 1), I(r, "pagesize", 5)).Select(PromotionItem));
        }

        private JsonObject PromotionItem(JsonNode p)
        {
            var dealer = Dealer(Int(p, "DealerID"));
            var first = p["Cars"][0];
            var car = Car(Int(first, "CarID"));
            double refer = Refer(car), fav = Num(first, "FavPrice");
            return new JsonObject
            {
                ["DealerID"] = Int(dealer, "DealerID"),
                ["DealerName"] = Str(dealer, "DealerName"),
                ["CallCenterNumber"] = Str(dealer, "DealerTel").Split('$')[0],
                ["Is4s"] = Int(dealer, "DealerBizMode") == 2 ? 1 : 0,
                ["ProvinceID"] = Int(City(Int(dealer, "CityID")), "ParentID"),
                ["CityID"] = Int(dealer, "CityID"),
                ["CarID"] = Int(car, "Car_ID"),
                ["CarName"] = Str(Serial(Int(car, "SerialID")), "Name") + " " + Str(car, "Car_Name"),
                ["ReferPrice"] = refer,
                ["IamgeUrl"] = "http://img.autosite.example/promotion/" + Int(p, "NewsID") + ".jpg",
                ["PicUrl"] = Str(Serial(Int(p, "SerialID")), "CoverPhoto"),
                ["NewsID"] = Int(p, "NewsID"),
                ["FavPrice"] = fav,
                ["ActPrice"] = Math.Round(refer - fav, 2),
                ["Discount"] = (int)Math.Round((refer - fav) / refer * 100),
                ["PrePrice"] = Math.Round(refer - fav, 2),
                ["RemainDay"] = Int(p, "EndDay"),
                ["UpdateTime"] = Day(Int(p, "StartDay")),
                ["IsPresent"] = Str(p, "PreInfo") != "" ? 1 : 0,
                ["PreInfo"] = Str(p, "PreInfo")
            };
        }

        private JsonObject PromotionDetail(JsonNode p)
        {
            return new JsonObject
            {
                ["NewsID"] = Int(p, "NewsID"),
                ["Content"] = Str(p, "Content"),
                ["StartTime"] = Day(Int(p, "StartDay")),
                ["EndTime"] = Day(Int(p, "EndDay")),
                ["SerialID"] = Int(p, "SerialID"),
                ["SerialName"] = Str(Serial(Int(p, "SerialID")), "Name"),
                ["CarList"] = Arr(p["Cars"].AsArray().Select(c =>
                {
                    var car = Car(Int(c, "CarID"));
                    double refer = Refer(car), fav = Num(c, "FavPrice");
                    return new JsonObject
                    {
                        ["CarID"] = Int(c, "CarID"),
                        ["CarName"] = Str(car, "Car_Name"),
                        ["ReferPrice"] = refer,
                        ["FavPrice"] = fav,
                        ["ActPrice"] = Math.Round(refer - fav, 2),
                        ["Discount"] = (int)Math.Round((refer - fav) / refer * 100)
                    };
                })),
                ["SaleTime"] = "活动时间：" + Day(Int(p, "StartDay")).Substring(0, 10) + "至" + Day(Int(p, "EndDay")).Substring(0, 10)
            };
        }

        /// <summary>Promotions running today (their days are counted from today).</summary>
        private IEnumerable<JsonNode> Promotions()
        {
            return All(_dealers, "promotions").Where(p => Int(p, "StartDay") <= 0 && Int(p, "EndDay") >= 0);
        }

        private static JsonNode Order(HttpRequest r, string handler, string mobileKey)
        {
            if (Q(r, "op") != "add") return Result("0", "0", "不支持的操作");
            if (Q(r, "uname").Trim() == "") return Result("0", "0", "请填写姓名");
            if (Q(r, mobileKey).Trim() == "") return Result("0", "0", "请填写手机号码");
            var order = r.Query.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
            order["handler"] = handler;
            CarApiServer.Orders.Enqueue(order);
            return Result(Interlocked.Increment(ref _lastID).ToString(), "2", "提交成功");
        }
        #endregion

        #region News, reviews, forum, feedback
        private JsonNode NewsList(int categoryID, int serialID)
        {
            var items = All(_news, "articles")
                .Where(a => (categoryID <= 0 || Int(a, "categoryid") == categoryID) && (serialID <= 0 || Int(a, "SerialID") == serialID))
                .OrderByDescending(a => Str(a, "publishtime"))
                .Select(a => Copy(a, "SerialID", "categoryid", "ProID", "CityID", "ProvinceID", "body")).ToList();
            return new JsonObject { ["newsList"] = new JsonObject { ["listNews"] = Arr(items), ["newsAllCount"] = items.Count } };
        }

        private JsonNode NewCarNews(HttpRequest r)
        {
            var items = All(_news, "articles").Where(a => Int(a, "ProID") == I(r, "proid")).OrderByDescending(a => Str(a, "publishtime"));
            return Arr(Paged(items, I(r, "pageindex", 1), I(r, "pagesize", 20)).Select(a => new JsonObject
            {
                ["Referer"] = Str(a, "newsid"),
                ["Title"] = Str(a, "title"),
                ["Content"] = Regex.Replace(Str(a, "body"), "<[^>]+>", ""),
                ["CategoryID"] = Int(a, "categoryid"),
                ["ProvinceID"] = Int(a, "ProvinceID"),
                ["CityID"] = Int(a, "CityID"),
                ["Image"] = Str(a, "imgurl"),
                ["Author"] = Str(a, "author"),
                ["UpdateTime"] = Str(a, "publishtime")
            }));
        }

        private JsonNode NewsDetail(int newsID)
        {
            var a = All(_news, "articles").FirstOrDefault(x => Int(x, "newsid") == newsID);
            if (a == null) return null;
            return new JsonObject
            {
                ["content"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(Str(a, "body"))),
                ["imageList"] = Arr(new[] { Str(a, "imgurl"), Str(a, "firstPicUrl") }.Where(x => x != "").Select(x => JsonValue.Create(x))),
                ["template"] = Str(_news, "template")
            };
        }

        private JsonNode ReviewList(HttpRequest r)
        {
            if (Q(r, "op") != "get") return new JsonArray();
            int level = I(r, "level");
            var items = All(_reviews, "reviews")
                .Where(x => Int(x, "SerialID") == I(r, "serialid") && (level <= 0 || Int(x, "level") == level))
                .OrderByDescending(x => Str(x, "updated"));
            return Arr(Paged(items, I(r, "pageindex", 1), I(r, "pagesize", 25)).Select(x => Copy(x, "SerialID")));
        }

        private Reply Topics(HttpRequest r)
        {
            int cate = I(r, "cate");
            var items = All(_forum, "topics")
                .Where(t => Int(t, "FGid") == I(r, "bbsid") && (cate <= 0 || Int(t, "cate") == cate))
                .OrderByDescending(t => Str(t, "lastpost"));
            var page = Paged(items, I(r, "pageindex", 1), I(r, "count", 25)).Select(t => Copy(t, "cate", "body")).ToList();
            // The feed answers "0" when there are no topics.
            if (page.Count == 0) return Text("0", "text/plain");
            return Json(new JsonObject { ["topics"] = new JsonObject { ["topic"] = Arr(page) } });
        }

        private Reply TopicPage(int forumID, int topicID)
        {
            var t = All(_forum, "topics").FirstOrDefault(x => Int(x, "FGid") == forumID && Int(x, "tid") == topicID);
            if (t == null) return new Reply(404, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body><p>帖子不存在</p></body></html>"));
            string title = WebUtility.HtmlEncode(Str(t, "title"));
            return Html(string.Format("<html><head><meta charset=\"utf-8\" /><title>{0}</title></head><body><h1>{0}</h1><p class=\"info\">{1} {2}</p><div class=\"content\">{3}</div></body></html>",
                title, WebUtility.HtmlEncode(Str(t, "poster")), Str(t, "postdatetime").Replace('T', ' '), WebUtility.HtmlEncode(Str(t, "body"))));
        }

        private static JsonNode AddFeedback(HttpRequest r)
        {
            if (Q(r, "content").Trim() == "") return Result("0", "0", "反馈内容不能为空");
            CarApiServer.Feedback.Enqueue(r.Query.ToDictionary(kv => kv.Key, kv => kv.Value.ToString()));
            return Result(Interlocked.Increment(ref _lastID).ToString(), "2", "感谢您的反馈");
        }

        private Reply Page(string name)
        {
            string file = Path.Combine(_dataDir, "pages", name);
            return File.Exists(file) ? Html(File.ReadAllText(file)) : NotFound;
        }
        #endregion

        #region Helpers
        private JsonNode Load(string name)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, name)));
        }

        private JsonNode Master(int id) { return All(_cars, "masters").FirstOrDefault(m => Int(m, "MasterID") == id); }

        private JsonNode Serial(int id) { return All(_cars, "serials").FirstOrDefault(s => Int(s, "SerialID") == id); }

        private JsonNode Car(int id) { return All(_cars, "cars").FirstOrDefault(c => Int(c, "Car_ID") == id); }

        private JsonNode City(int id) { return All(_cities, "cities").FirstOrDefault(c => Int(c, "CityID") == id); }

        private JsonNode Dealer(int id) { return All(_dealers, "dealers").FirstOrDefault(d => Int(d, "DealerID") == id); }

        private JsonNode PhotoCounts(int serialID)
        {
            return All(_photos, "serials").FirstOrDefault(s => Int(s, "SerialID") == serialID)?["Counts"];
        }

        private static int Count(JsonNode counts, string groupID)
        {
            return counts?[groupID] == null ? 0 : counts[groupID].GetValue<int>();
        }

        private static IEnumerable<JsonNode> All(JsonNode data, string key) { return data[key].AsArray(); }

        private static string Str(JsonNode n, string key) { return n?[key]?.ToString() ?? ""; }

        private static int Int(JsonNode n, string key) { int.TryParse(Str(n, key), out int v); return v; }

        private static double Num(JsonNode n, string key) { return double.Parse(Str(n, key), CultureInfo.InvariantCulture); }

        private static double Refer(JsonNode car) { return Num(car, "MaxPrice"); }

        private static string Wan(double price) { return price.ToString("0.00", CultureInfo.InvariantCulture) + "万"; }

        private static string Range(double low, double high)
        {
            return low.ToString("0.00", CultureInfo.InvariantCulture) + "-" + Wan(high);
        }

        private static string Day(int offset) { return DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture); }

        private static string Q(HttpRequest r, string key) { return r.Query[key].ToString(); }

        private static int I(HttpRequest r, string key, int fallback = 0) { return int.TryParse(Q(r, key), out int v) ? v : fallback; }

        private static IEnumerable<T> Paged<T>(IEnumerable<T> items, int index, int size)
        {
            return items.Skip((Math.Max(index, 1) - 1) * size).Take(size);
        }

        private static JsonObject Copy(JsonNode n, params string[] drop)
        {
            var o = (JsonObject)n.DeepClone();
            foreach (var key in drop) o.Remove(key);
            return o;
        }

        private static JsonArray Arr(IEnumerable<JsonNode> items) { return new JsonArray(items.ToArray()); }

        private static JsonObject Result(string id, string status, string message)
        {
            return new JsonObject { ["ID"] = id, ["Status"] = status, ["Message"] = message };
        }

        private static string S(JsonNode n) { return n == null ? "null" : n.ToJsonString(Options); }

        private static Reply Text(string body, string type) { return new Reply(200, type + "; charset=utf-8", Encoding.UTF8.GetBytes(body)); }

        private static Reply Json(JsonNode n) { return Text(S(n), "application/json"); }

        private static Reply Json(string body) { return Text(body, "application/json"); }

        private static Reply Html(string body) { return Text(body, "text/html"); }
        #endregion
    }
}
