/*
 * Fetches one dealer's details by ID and parses them as a list; caching is on, so the saved copy
 * is offered when a request fails.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 经销商详细信息服务
    /// </summary>
    public class DealerDetailService : DataServiceBase<DealerDetail>
    {
        public DealerDetailService(int dealerID)
            : base(Dealer.DealerDetail(dealerID),true)
        { }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<DealerDetail> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<DealerDetail>(responseContent);
        }
    }
}
