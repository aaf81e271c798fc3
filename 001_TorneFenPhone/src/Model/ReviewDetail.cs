using System;
using System.Data.Linq.Mapping;
using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    /// <summary>
    /// One review read from JSON. The ID and level stay strings, while "updated" is parsed as a
    /// DateTime.
    /// </summary>
    public class ReviewDetail
    {
        /// <summary>
        /// 评测ID
        /// </summary>
        [JsonProperty("id")]
        public string ReviewID { get; set; }

        /// <summary>
        /// 评测作者
        /// </summary>
        [JsonProperty("author")]
        public string Author { get; set; }

        /// <summary>
        /// 评测内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// 评测标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// 评测时间
        /// </summary>
        [JsonProperty("updated")]
        public DateTime Updated { get; set; }
        
        /// <summary>
        /// 评测排名
        /// </summary>
        [JsonProperty("level")]
        public string Level { get; set; }
    }
}
