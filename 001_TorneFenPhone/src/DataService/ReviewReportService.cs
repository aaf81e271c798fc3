/*
 * Fetches the review report for one series ID and parses the whole body as a JSON list of
 * ReviewReport, with no extra handling of empty or odd replies.
 */
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using System.Collections.Generic;

namespace TorneFen.Phone.DataService
{
    public class ReviewReportService : DataServiceBase<ReviewReport>
    {
        public ReviewReportService(int serialID)
            : base(Car.ReviewReport(serialID), true)
        { }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<ReviewReport> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<ReviewReport>(responseContent);
        }
    }
}
