/*
 * Fetches the detail of one promotion by news ID and wraps the single parsed object in a list, or
 * returns null when nothing parses. The one-argument base constructor turns caching off.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 厂商促销详情服务
    /// </summary>
    public class DealerPromotionDetailService : DataServiceBase<DealerPromotionDetail>
    {
        public DealerPromotionDetailService(int newsID)
            : base(Dealer.PromotionDetail(newsID))
        { }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<DealerPromotionDetail> ConvertData(string responseContent)
        {
            DealerPromotionDetail promotion = JsonHelper.Deserialize<DealerPromotionDetail>(responseContent);
            if (promotion == null)
            {
                return null;
            }
            List<DealerPromotionDetail> result = new List<DealerPromotionDetail>();
            result.Add(promotion);
            return result;
        }
    }
}
