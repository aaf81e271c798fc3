namespace TorneFen.Phone.Model
{
    public class City
    {
        /// <summary>
        /// 父省份ID
        /// </summary>
        public int ParentID { get; set; }
        /// <summary>
        /// 城市名称
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// 城市ID
        /// </summary>
        public int CityID { get; set; }

        /// <summary>
        /// 城市英文名
        /// </summary>
        public string EngName { get; set; }

        /// <summary>
        /// 天气ID
        /// </summary>
        public string WeatherID { get; set; }

        /// <summary>
        /// 父省份名
        /// </summary>
        public string ParentName { get; set; }
        /// <summary>
        /// 对应子集是否为主要城市,由soap接口提供
        /// </summary>
        public bool IsMajor { get; set; }

        /// <summary>
        /// 无定位情况下的默认城市
        /// </summary>
        /// <returns></returns>
        public static City DefaultCity()
        {
            // Hard-coded fallback city used when no location is available; the IDs must match
            // those the server uses for the same city.
            return new City() { CityName = "北京", CityID = 201, EngName = "beijing", IsMajor = true, ParentName = "北京", ParentID = 2, WeatherID = "101010100" };
        }
    }
}
