/*
 * Fetches one news article by ID, decodes its Base64 Content with FromBase64 and returns it as a
 * one-item list.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    public class NewsDetailService:DataServiceBase<NewsDetail>
    {
        public NewsDetailService(int newsID) : base(Feed.News.NewsDetail(newsID))
        {
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<NewsDetail> ConvertData(string responseContent)
        {
            var news = JsonHelper.Deserialize<NewsDetail>(responseContent);
            if (news != null)
            {
                // FromBase64 returns null or empty content unchanged, and drops every 0x3F byte
                // before UTF-8 decoding.
                news.Content = news.Content.FromBase64();
                var list = new List<NewsDetail>();
                list.Add(news);
                return list;
            }
            // Returns null, not an empty list, when the reply does not parse.
            return null;
        }
    }
}
