/*
 * Submits enquiry and swap orders. Each method puts the order's URL on the shared request and
 * starts it. The reply is parsed as one DefaultResult wrapped in a list, or null when nothing
 * parses. Caching is off and LoadData does nothing.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    public class DealerOrderService : DataServiceBase<DefaultResult>
    {
        public DealerOrderService() : base(WebUrl.Empty)
        { }

        public void AddEnquiryOrder(DealerEnquiryOrder order)
        {
            CurrentRequest.Url = Dealer.EnquiryOrder(order);
            LoadDataFromWeb();
        }


        public void AddSwapOrder(DealerSwapOrder order)
        {
            CurrentRequest.Url = Dealer.SwapOrder(order);
            LoadDataFromWeb();
        }


        public override void LoadData()
        {
        }

        public override List<DefaultResult> ConvertData(string responseContent)
        {
            DefaultResult result = JsonHelper.Deserialize<DefaultResult>(responseContent);
            if (result == null)
            {
                return null;
            }
            List<DefaultResult> resultList = new List<DefaultResult>();
            resultList.Add(result);
            return resultList;
        }
    }
}
