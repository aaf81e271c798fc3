/*
 * Pages through a car's dealer prices in one city, starting at page 1 with 100 per page, and reads
 * the items from the response's List property. NextPage only swaps in the next request; LoadData
 * must still be called to fetch it.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 车型所有城市的报价服务
    /// </summary>
    public class DealerPriceService : DataServiceBase<DealerPrice>
    {


        public DealerPriceService(int cityID, int carID)
            : base(Dealer.PriceList(cityID, carID, 1, 1,100), true)
        {
            PageIndex = 1;
            PageSize = 100;
        }

        /// <summary>
        /// 换成下一页的请求
        /// </summary>
        public void NextPage(int cityID, int carID)
        {
            // Example: after one call PageIndex is 2 and the new request asks for page 2 with size
            // 100. The base class caches only the first page.
            PageIndex++;
            CurrentRequest = new WebHelper(Dealer.PriceList(cityID, carID, 1, PageIndex, PageSize));
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<DealerPrice> ConvertData(string responseContent)
        {
            PriceResult result = JsonHelper.Deserialize<PriceResult>(responseContent);
            if (result == null)
            {
                return null;
            }
            return result.List;
        }

        public class PriceResult
        {
            public List<DealerPrice> List { get; set; }
        }
    }
}
