/*
 * Asks the server for the city matching the current IP address and returns it as a one-item list.
 */
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using System.Collections.Generic;
using City = TorneFen.Phone.Model.City;

namespace TorneFen.Phone.DataService
{
    public class IPLocationService : DataServiceBase<City>
    {
        // 通过IP定位当前位置
        public IPLocationService()
            : base(Feed.City.CurrentCity())
        {
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<City> ConvertData(string responseContent)
        {
            var city = JsonHelper.Deserialize<City>(responseContent);
            var list = new List<City>();
            if (city != null)
            {
                // The located city is flagged IsMajor before it is returned; a reply that does not
                // parse gives an empty list.
                city.IsMajor = true;
                list.Add(city);
            }
            return list;
        }
    }
}
