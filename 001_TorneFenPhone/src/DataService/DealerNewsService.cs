/*
 * Loads a dealer news list for one serial and city. The instance starts with an empty URL, caching
 * is off and LoadData does nothing, so loading happens only through LoadNewsList. ConvertData
 * returns an empty list, not null, when nothing parses.
 */
using System.Collections.Generic;
using System.Linq;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    public class DealerNewsService : DataServiceBase<DealerNews>
    {
        public readonly List<int> PromotionNewsType = new List<int>() { 2 };

        public DealerNewsService()
            : base(WebUrl.Empty)
        { }

        public override void LoadData()
        {
        }

        public void LoadNewsList(int serialID,int cityID)
        {
            // Every call uses the fixed arguments 2, 1 and 25.
            CurrentRequest.Url = Dealer.NewsList(serialID, 2, cityID, 1, 25);
            LoadDataFromWeb();
        }

        public override List<DealerNews> ConvertData(string responseContent)
        {
            var list = JsonHelper.DeserializeList<DealerNews>(responseContent);
            List<DealerNews> results = new List<DealerNews>();
            if (!list.IsEmpty())
            {
                // Type 2 items (PromotionNewsType) are kept: the page opens them as promotions.
                results.AddRange(list);
            }

            return results;
        }
    }
}
