/*
 * Maps one forum topic from JSON. The attributes bind the server's short lower-case field names,
 * such as tid and postdatetime, to readable properties, and the post times are read as DateTime
 * values.
 */
using System;
using System.Data.Linq.Mapping;
using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class ForumTopic
    {
        [JsonProperty("FGid")]
        public string ForumID { get; set; }

        [JsonProperty("tid")]
        public string TopicID { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("poster")]
        public string Poster { get; set; }

        [JsonProperty("posterid")]
        public string PosterID { get; set; }

        [JsonProperty("postdatetime")]
        public DateTime PostDateTime { get; set; }

        [JsonProperty("lastpost")]
        public DateTime LastPostDate { get; set; }
    }
}
