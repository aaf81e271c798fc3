/*
 * Pages through new-car news for a ProID. The constructor sets up the first request and sets page
 * 1 with size 20. NextPage advances the index and swaps in a new request, and LoadData must then
 * be called to fetch it.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
namespace TorneFen.Phone.DataService
{
    public class NewCarNewsListService : DataServiceBase<NewCarNews>
    {
        public NewCarNewsListService(int proID) : base(Feed.News.NewCarNewsList(proID), true)
        {
            ProID = proID;
            InitialPage();
        }
        public int ProID { get; set; }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public void InitialPage()
        {
            // NextPage reads these values, so the first NextPage call asks for page 2.
            PageIndex = 1;
            PageSize = 20;
        }

        public void NextPage(int proID)
        {
            PageIndex++;
            var url = Feed.News.NewCarNewsList(proID, PageIndex,PageSize);
            // NextPage only builds the new request; it downloads nothing itself.
            CurrentRequest = new WebHelper(url);
        }

        public override List<NewCarNews> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<NewCarNews>(responseContent);
        }
    }
}
