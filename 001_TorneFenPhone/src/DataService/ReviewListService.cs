/*
 * Fetches reviews for a series and level, stripping HTML from the raw reply before parsing it as a
 * JSON list.
 */
using System.Linq;
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    public class ReviewListService : DataServiceBase<ReviewDetail>
    {
        public ReviewListService(int serialID, int level) : base(Car.ReviewList(serialID, level, 1, 25), true)
        {}

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<ReviewDetail> ConvertData(string responseContent)
        {
            // The whole body, JSON included, goes through Utils.RemoveHtmlAndRetainLine whenever
            // any '<' appears; an empty body is parsed unchanged.
            if (!string.IsNullOrEmpty(responseContent) && responseContent.Contains('<'))
            {
                // 去掉所有的HTML标识，保留换行标识
                responseContent = Utils.RemoveHtmlAndRetainLine(responseContent);
            }
            return JsonHelper.DeserializeList<ReviewDetail>(responseContent);
        }
    }
}
