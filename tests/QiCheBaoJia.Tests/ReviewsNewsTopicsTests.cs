/*
 * Drives the app through its phone host, using taps, opens and waits, to check owners' reviews,
 * new-car news and forum topics. Each test starts the app, opens or taps into a page, and then
 * checks the page's view model, the controls found by name and the requests CarApiServer recorded.
 */
using System.Linq;
using System.Net;
using System.Windows.Controls;
using CarApi;
using Microsoft.Phone.Controls;
using QiCheBaoJia.ViewModel;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Owners' reviews, new-car news and their articles, forum topics.
    /// </summary>
    [Collection("Isolated")]
    public class ReviewsNewsTopicsTests : AppTest
    {
        [Fact]
        public void ReviewsLoadAtChosenLevelAndOpenDetail()
        {
            var phone = StartApp();
            phone.Do("open /View/ReviewList.xaml?SerialID=1101&SerialName=安达A3&Index=3");
            phone.Do("wait");
            var vm = (ReviewListViewModel)phone.ViewModel;
            // The Index key of the page URI picks the pivot item shown first.
            Assert.Equal(3, ((Pivot)phone.Find("pivotList")).SelectedIndex);
            Assert.Equal(new[] { "5001", "5002", "5003" }, vm.ReviewList[3].Select(r => r.ReviewID));
            Assert.All(vm.ReviewList[1], r => Assert.Equal("1", r.Level));
            Assert.NotEmpty(vm.ReviewReports);
            // The level sent to the review feed matches the Index in the page URI.
            Assert.Contains(CarApiServer.Requests, u => u.Contains("reviewtopic.ashx") && u.Contains("serialid=1101") && u.Contains("level=3"));

            // Taps the second review of level 3; the detail page shows that review's title and
            // author.
            phone.Do("tap listReview3 1");
            Assert.Equal("/View/ReviewDetail.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.Equal("家用首选", ((TextBlock)phone.Find("txtTitle")).Text);
            Assert.Equal("北方的风", ((TextBlock)phone.Find("txtAuthor")).Text);
        }

        [Fact]
        public void NewCarNewsItemOpensArticleInTemplate()
        {
            var phone = StartApp();
            phone.Do("tap linkNewCarNewsList");
            phone.Do("wait");
            var vm = (NewCarNewsListViewModel)phone.ViewModel;
            Assert.Equal("8001", vm.FocusItems.Single().NewsID.ToString());
            // Nineteen items on the first page; the next page appends instead of replacing, which
            // gives 24.
            Assert.Equal(19, vm.NewCarNewsList.Count);
            phone.Do("tap btnNextPage");
            phone.Do("wait");
            Assert.Equal(24, vm.NewCarNewsList.Count);

            phone.Do("tap listNewCarNews 2");
            phone.Do("wait");
            Assert.Equal("/View/NewsView.xaml?NewsID=8004", phone.Frame.CurrentSource.OriginalString);
            string html = WebUtility.HtmlDecode(((WebBrowser)phone.Find("webBrower")).Html);
            Assert.Contains("<h1>安达X5官图发布</h1>", html);
            Assert.Contains("<p>新车共提供2种动力组合，预计售价区间与现款接近。</p>", html);
            // The article is placed into the template, so its placeholder tag is gone from the
            // HTML.
            Assert.DoesNotContain("<x:content/>", html);
            Assert.Contains(CarApiServer.Requests, u => u.Contains("news2013.ashx") && u.Contains("newsid=8004"));
        }

        [Fact]
        public void TopicOpensPageOfForumAndTopic()
        {
            var phone = StartApp();
            phone.Do("open /View/TopicView.xaml?ForumID=7101&TopicID=30001");
            phone.Do("wait");
            var browser = (WebBrowser)phone.Find("webBrower");
            // The page address is built from the forum and topic IDs in the page URI.
            Assert.Equal("http://m.tornefen.com/g/topic.aspx?forumid=7101&topicid=30001", browser.Source.OriginalString);
            Assert.DoesNotContain("帖子不存在", browser.Html);
            Assert.Contains(CarApiServer.Requests, u => u.Contains("topic.aspx?forumid=7101&topicid=30001"));
        }
    }
}
