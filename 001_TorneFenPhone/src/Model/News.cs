/*
 * Defines three JSON shapes for articles. NewsDetail is an article body with its image list and
 * template, NewsTemplate pairs a source URL with content, and News is one list entry. News
 * supplies a default image when the feed sends no first picture.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Newtonsoft.Json;
using Microsoft.Phone.Data.Linq.Mapping;
using TorneFen.Phone.Feed;

namespace TorneFen.Phone.Model
{
    public class NewsDetail
    {
        /// <summary>
        /// 保持和服务端一样，用json反序列化的对象名还是叫content
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("imageList")]
        public List<string> ImageList { get; set; }

        [JsonProperty("template")]
        public string Template { get; set; }
    }

    public class NewsTemplate
    {
        public string SourceUrl { get; set; }

        public string Content { get; set; }
    }

    public class News
    {
        private string _imageUrl2;

        [JsonProperty("newsid")]
        public string NewsID { get; set; }

        [JsonProperty("imgurl")]
        public string ImageUrl { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("facetitle")]
        public string FaceTitle { get; set; }

        [JsonProperty("author")]
        public string Author { get; set; }

        [JsonProperty("firstPicUrl")]
        public string ImageUrl2
        {
            get
            {
                // An empty or missing firstPicUrl falls back to the feed's default image. The full
                // namespace is needed because, inside this class, the bare name News refers to
                // Model.News itself.
                if (!string.IsNullOrEmpty(_imageUrl2))
                {
                    return _imageUrl2;
                }
                return TorneFen.Phone.Feed.News.DefaultImageUrl;
            }
            set { _imageUrl2 = value; }
        }

        [JsonProperty("sourceName")]
        public string SourceName { get; set; }

        [JsonProperty("publishtime")]
        public DateTime PublishTime { get; set; }

        /// <summary>
        /// Content has no JsonProperty attribute, so Json.NET matches it by the property name.
        /// </summary>
        public string Content { get; set; }
    }
}
