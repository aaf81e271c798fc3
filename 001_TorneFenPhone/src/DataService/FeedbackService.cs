/*
 * Sends a feedback text for a product to the server. The reply becomes a one-element list holding
 * the parsed result, or an empty list when parsing gives null.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using TorneFen.Phone.Model;
using TorneFen.Phone.Feed;

namespace TorneFen.Phone.DataService
{
    public class FeedbackService : DataServiceBase<DefaultResult>
    {
        /// <summary>
        /// The three remaining Feedback arguments are passed as empty strings.
        /// </summary>
        public FeedbackService(Product product, string content)
            : base(Feed.Other.Feedback(product, content, "", "", ""))
        {
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<DefaultResult> ConvertData(string responseContent)
        {
            var result = new List<DefaultResult>();
            var defaultResult = JsonHelper.Deserialize<DefaultResult>(responseContent);
            if (defaultResult != null)
                result.Add(defaultResult);
            return result;
        }
    }
}
