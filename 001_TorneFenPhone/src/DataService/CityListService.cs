/*
 * Serves city and province data. GetCityList fetches one province's cities from the web, while the
 * province and region lists are built in code. GetAreaGroupList joins the two built-in lists by
 * province name. The instance starts with an empty URL and LoadData does nothing, so cities are
 * fetched only through GetCityList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using City = TorneFen.Phone.Model.City;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 获取城市列表
    /// </summary>
    public class CityListService : DataServiceBase<City>
    {
        public CityListService()
            : base(WebUrl.Empty, true)
        { }

        /// <summary>
        /// The province last requested through GetCityList.
        /// </summary>
        public int ProvinceID { get; set; }

        /// <summary>
        /// Sets the URL on the existing request before loading, so the cache name derived from that
        /// URL differs per province.
        /// </summary>
        public void GetCityList(int provinceID)
        {
            ProvinceID = provinceID;
            CurrentRequest.Url = Feed.City.CityList(provinceID);
            LoadDataFromWeb();
        }

        public override void LoadData()
        {
        }

        public override List<City> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<City>(responseContent);
        }
        /// <summary>
        /// 获取组合排序后的区域列表并包含城市列表
        /// </summary>
        /// <returns></returns>
        public List<TabInGroup<City>> GetAreaGroupList()
        {
            var provinces = GetProvinceList();
            var areas = GetAreaList();
            List<TabInGroup<City>> resultList = new List<TabInGroup<City>>();
            // For each region, the provinces whose CityName appears in its array are taken in
            // GetProvinceList order; regions with no match are skipped. For example, 东北地区 lists
            // 辽宁, 吉林, 黑龙江, but the group comes out as 黑龙江, 吉林, 辽宁. With the data shown, each of
            // the 31 provinces falls into exactly one of the seven regions.
            foreach (var kvp in areas)
            {
                var names = kvp.Value;
                var cities = provinces.Where(province => names.Contains(province.CityName)).ToList();
                if (cities.Count == 0) continue;
                resultList.Add(new TabInGroup<City>(kvp.Key,cities));
            }

            return resultList;
        }

        /// <summary>
        /// 获取排序后的区域列表
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string[]> GetAreaList()
        {
            // Values are matched against CityName by exact string, so names here must be spelled
            // as in GetProvinceList.
            var res = new Dictionary<string, string[]>();
            res.Add("华北地区", new[] { "北京", "天津", "河北", "山东", "山西", "内蒙古" });
            res.Add("东北地区", new[] { "辽宁", "吉林", "黑龙江" });
            res.Add("华东地区", new[] { "上海", "江苏", "安徽", "浙江" });
            res.Add("华南地区", new[] { "广东", "广西", "海南", "福建", "江西" });
            res.Add("华中地区", new[] { "湖北", "湖南", "河南" });
            res.Add("西南地区", new[] { "重庆", "四川", "云南", "贵州", "西藏" });
            res.Add("西北地区", new[] { "陕西", "宁夏", "新疆", "青海", "甘肃" });
            return res;
        }

        /// <summary>
        /// Built on the first call to GetProvinceList and reused for the life of this instance.
        /// </summary>
        private List<City> _provinceList;

        /// <summary>
        /// 获取标记了热点城市的省份列表
        /// </summary>
        /// <returns></returns>
        public List<City> GetProvinceList()
        {
            // The order of this list is the order provinces take inside each region group. CityID
            // is ParentID times 100 plus 1, e.g. ParentID 5 gives 501. IsMajor marks the four
            // municipalities.
            return _provinceList ??
                   (_provinceList =
                    new List<City>
                        {
new City { CityName = "安徽", ParentID = 1, EngName = "anhui", CityID = 101 },
new City { CityName = "北京", ParentID = 2, EngName = "beijing", CityID = 201, IsMajor = true },
new City { CityName = "福建", ParentID = 3, EngName = "fujian", CityID = 301 },
new City { CityName = "甘肃", ParentID = 4, EngName = "gansu", CityID = 401 },
new City { CityName = "广东", ParentID = 5, EngName = "guangdong", CityID = 501 },
new City { CityName = "广西", ParentID = 6, EngName = "guangxi", CityID = 601 },
new City { CityName = "贵州", ParentID = 7, EngName = "guizhou", CityID = 701 },
new City { CityName = "海南", ParentID = 8, EngName = "hainan", CityID = 801 },
new City { CityName = "河北", ParentID = 9, EngName = "hebei", CityID = 901 },
new City { CityName = "河南", ParentID = 10, EngName = "henan", CityID = 1001 },
new City { CityName = "黑龙江", ParentID = 11, EngName = "heilongjiang", CityID = 1101 },
new City { CityName = "湖北", ParentID = 12, EngName = "hubei", CityID = 1201 },
new City { CityName = "湖南", ParentID = 13, EngName = "hunan", CityID = 1301 },
new City { CityName = "吉林", ParentID = 14, EngName = "jl", CityID = 1401 },
new City { CityName = "江苏", ParentID = 15, EngName = "jiangsu", CityID = 1501 },
new City { CityName = "江西", ParentID = 16, EngName = "jiangxi", CityID = 1601 },
new City { CityName = "辽宁", ParentID = 17, EngName = "liaoning", CityID = 1701 },
new City { CityName = "内蒙古", ParentID = 18, EngName = "neimenggu", CityID = 1801 },
new City { CityName = "宁夏", ParentID = 19, EngName = "ningxia", CityID = 1901 },
new City { CityName = "青海", ParentID = 20, EngName = "qinghai", CityID = 2001 },
new City { CityName = "山东", ParentID = 21, EngName = "shandong", CityID = 2101 },
new City { CityName = "山西", ParentID = 22, EngName = "shanxi", CityID = 2201 },
new City { CityName = "陕西", ParentID = 23, EngName = "shaanxi", CityID = 2301 },
new City { CityName = "上海", ParentID = 24, EngName = "shanghai", CityID = 2401, IsMajor = true },
new City { CityName = "四川", ParentID = 25, EngName = "sichuan", CityID = 2501 },
new City { CityName = "天津", ParentID = 26, EngName = "tianjin", CityID = 2601, IsMajor = true },
new City { CityName = "西藏", ParentID = 27, EngName = "xizang", CityID = 2701 },
new City { CityName = "新疆", ParentID = 28, EngName = "xinjiang", CityID = 2801 },
new City { CityName = "云南", ParentID = 29, EngName = "yunnan", CityID = 2901 },
new City { CityName = "浙江", ParentID = 30, EngName = "zhejiang", CityID = 3001 },
new City { CityName = "重庆", ParentID = 31, EngName = "chongqing", CityID = 3101, IsMajor = true }

                        });

        }
    }
}
