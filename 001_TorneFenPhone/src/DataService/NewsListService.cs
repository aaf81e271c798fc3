/*
 * Fetches a news list for a category, optionally narrowed to a series. The list is read out of a
 * dictionary-shaped JSON reply after the listNews value is forced into array form.
 */
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using News = TorneFen.Phone.Model.News;

namespace TorneFen.Phone.DataService
{
    public class NewsListService : DataServiceBase<News>
    {
        /// <summary>
        /// serialID defaults to 0 when only a category is given.
        /// </summary>
        public NewsListService(int categoryID, int serialID = 0)
            : base(Feed.News.NewsList(categoryID, serialID), true)
        {
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<News> ConvertData(string responseContent)
        {
            var dictResult = JsonHelper.DeserializeDictionary<NewsResult>(CorrectJson(responseContent));
            // The first dictionary entry supplies the list, whatever its key; a dictionary with no
            // entries gives null.
            var result = dictResult.Select(item => item.Value).FirstOrDefault();
            return result == null ? null : result.List;
        }

        private static string CorrectJson(string responseContent)
        {
            // Reshapes the reply only when listNews holds a single object written with exactly ":
            // {" spacing. It then opens a bracket after it and closes one before "newsAllCount",
            // so "listNews": {a}, "newsAllCount": becomes "listNews": [ {a} ], "newsAllCount":.
            if (!responseContent.Contains("\"listNews\": {"))
                return responseContent;

            var sb = new StringBuilder(responseContent);
            sb.Replace("\"listNews\": {", "\"listNews\": [ {");
            sb.Replace("}, \"newsAllCount\":", "} ], \"newsAllCount\":");
            return sb.ToString();
        }

        public class NewsResult
        { 
            [JsonProperty("listNews")]
            public List<News> List { get; set; }
        }
    }
}
