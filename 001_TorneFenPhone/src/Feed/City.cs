namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// 城市数据
    /// </summary>
    public class City
    {
        /// <summary>
        /// 定位当前城市
        /// </summary>
        /// <returns></returns>
        public static WebUrl CurrentCity()
        {
            return new WebUrl(Config.GetWebApi("ip.ashx"));
        }

        /// <summary>
        /// 省份列表
        /// </summary>
        /// <returns></returns>
        public static WebUrl ProvinceList()
        {
            // Parent 0 is the root level, which the service returns as provinces.
            return CityList(0);
        }

        /// <summary>
        /// 城市列表
        /// </summary>
        /// <param name="provinceID"></param>
        /// <returns></returns>
        public static WebUrl CityList(int provinceID)
        {
            return Config.GetQueryListUrl(44, Fields.ParentID.EQ(provinceID));
        }
    }
}
