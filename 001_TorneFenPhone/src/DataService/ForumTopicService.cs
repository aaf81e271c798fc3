/*
 * Fetches the topic list for a forum category and unwraps it from the nested "topics" and "topic"
 * JSON objects.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using Newtonsoft.Json;

namespace TorneFen.Phone.DataService
{
    public class ForumTopicService : DataServiceBase<ForumTopic>
    {
        /// <summary>
        /// The two literal arguments are fixed, so every instance asks for the same slice of its
        /// forum and category.
        /// </summary>
        public ForumTopicService(int forumID, int categoryID)
            : base(Forum.TopicList(forumID, categoryID, 1, 25), true)
        { }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<ForumTopic> ConvertData(string responseContent)
        {
            // A body of exactly "0" means no data and gives null rather than an empty list.
            if (responseContent == "0")
            {
                return null;
            }

            ForumResult result = JsonHelper.Deserialize<ForumResult>(responseContent);
            if (result != null && result.Topics != null)
            {
                // Null is also returned when either the wrapper or its topics object is missing.
                return result.Topics.TopicList;
            }
            return null;
        }

        /// <summary>
        /// These wrapper classes mirror the reply shape { "topics": { "topic": [ ... ] } }.
        /// </summary>
        public class ForumResult
        {
            [JsonProperty("topics")]
            public TopicResult Topics { get; set; }
        }

        public class TopicResult
        {
            [JsonProperty("topic")]
            public List<ForumTopic> TopicList { get; set; }
        }
    }
}
