/*
 * Builds the forum topic-list feed and a topic page link from fixed absolute addresses, without
 * going through Config.
 */
using TorneFen.Phone.Model;

namespace TorneFen.Phone.Feed
{
    public static class Forum
    {
        public static WebUrl TopicList(int forumID, int categoryID, int pageIndex = 1, int pageSize = 25)
        {
            // Placeholders are out of order: {3} fills count with pageSize and {2} fills
            // pageindex, so TopicList(5, 0, 2, 25) asks for page 2 of 25 topics.
            string url = string.Format("http://m.tornefen.com/iphoneapi/v2/bbs_topiclist2/?bbsid={0}&count={3}&cate={1}&summarycount=&pageindex={2}&order=0", forumID, categoryID, pageIndex, pageSize);

            return new WebUrl(url);
        }
        /// <summary>
        /// 帖子页地址
        /// </summary>
        /// <param name="forumID"></param>
        /// <param name="topicID"></param>
        public static string TopicPage(int forumID, int topicID)
        {
            return string.Format("http://m.tornefen.com/g/topic.aspx?forumid={0}&topicid={1}", forumID, topicID);
        }
    }
}
