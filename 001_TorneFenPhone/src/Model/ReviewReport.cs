/*
 * Holds one section of a car review report: a title, its display content, an icon number and an
 * optional article tag. HasTag is true only when TagID is non-empty, which marks the section as
 * linking to an article.
 */
using System.Data.Linq.Mapping;
using TorneFen.Phone.Feed;

using Newtonsoft.Json;
namespace TorneFen.Phone.Model
{
    public class ReviewReport
    {
        /// <summary>
        /// 评测报告的标题
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 是否是文章链接，不为空的时候转跳到文章详细页面
        /// </summary>
        [JsonProperty("tag")]
        public string TagID { get; set; }

        /// <summary>
        /// 图标的编号
        /// </summary>
        public int IconID { get; set; }

        /// <summary>
        /// 报告的具体显示内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

        public bool HasTag
        {
            get { return !string.IsNullOrEmpty(TagID); }
        }
    }
}
