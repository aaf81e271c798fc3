/*
 * Pages through the promotion list of one serial in one city. PageSize starts at 0, and the first
 * non-null conversion sets it to that page's item count. NextPage builds the next request, and
 * LoadData fetches it.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 经销商的促销列表服务
    /// </summary>
    public class DealerPromotionListService : DataServiceBase<DealerPromotion>
    {
        public DealerPromotionListService(int cityID, int serialID)
            : base(Dealer.PromotionList(cityID, serialID, 1, 1, 0, 0), true)
        {
            InitialPage();
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        /// <summary>
        /// Resets to page 1 and an unknown size, so the next response sets PageSize again.
        /// </summary>
        public void InitialPage()
        {
            PageIndex = 1;
            PageSize = 0;
        }

        public void NextPage(int cityID, int serialID)
        {
            PageIndex++;
            var url = Dealer.PromotionList(cityID, serialID, 1, 1,PageIndex, 0);
            CurrentRequest = new WebHelper(url);
        }

        public override List<DealerPromotion> ConvertData(string responseContent)
        {
            var result = JsonHelper.DeserializeList<DealerPromotion>(responseContent);
            // Example: a first page of 20 items sets PageSize to 20, and later pages leave it
            // unchanged.
            if (PageSize== 0 &&  result != null)
            {
                PageSize = result.Count;
            }
            return result;
        }
    }
}
