/*
 * Fetches the dealer prices for one car as a list; caching is on, so the last list is saved and
 * offered when a request fails.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 获取某车型的经销商
    /// </summary>
    public class CarPriceServcie : DataServiceBase<CarPrice>
    {
        public CarPriceServcie(int carID)
            : base(Dealer.CarPrice(carID),true)
        { }

        public override void LoadData()
        {
            LoadDataFromWeb(); 
        }

        public override List<CarPrice> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<CarPrice>(responseContent);
        }
    }
}
