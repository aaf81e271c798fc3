/*
 * Requests the licence-plate price for one city and a set of car number IDs. The single parsed
 * result is wrapped in a one-item list to fit the base class's list callback. It also supplies a
 * fixed list of two cities.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 获取车型牌照价格
    /// </summary>
    public class CarNumberService : DataServiceBase<CarNumberResult>
    {
        public CarNumberService(int cityID, string carNumberIDs)
            : base(Car.CarNumber(cityID, carNumberIDs), true)
        {
            CityID = cityID;
        }

        public int CityID { get; set; }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<CarNumberResult> ConvertData(string responseContent)
        {
            CarNumberResult result = JsonHelper.Deserialize<CarNumberResult>(responseContent);

            List<CarNumberResult> resultList = new List<CarNumberResult>();
            resultList.Add(result);
            return resultList;
        }

        /// <summary>
        /// The IDs 201 and 501 match the 北京 and 广东 entries in CityListService's province list.
        /// </summary>
        public static List<CarNumberCity> GetFullCityList()
        {
            List<CarNumberCity> list=new List<CarNumberCity>();
            list.Add(new CarNumberCity(){ CityName = "北京", CityID = 201});
            list.Add(new CarNumberCity() { CityName = "广州", CityID = 501 });
            return list;
        }
    }
}
