/*
 * Drives a series' detail page through the phone host: its sections, saving it as a favourite, the
 * links it opens and the city it reloads for. OpenSeries opens series 1101 and waits for the forum
 * list. The forum is requested only after the detail arrives, so once the forum list is filled the
 * other sections are in place. Link taps a control, reads the address the frame went to and, by
 * default, goes back so the next tap starts again from the detail page.
 */
using System.Linq;
using CarApi;
using QiCheBaoJia.ViewModel;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Job: a series' detail page and where it leads.
    /// </summary>
    [Collection("Isolated")]
    public class SerialDetailTests : AppTest
    {
        private const string Open = "open /View/SerialDetail.xaml?CarSerialID=1101&CarSerialName=安达A3";

        [Fact]
        public void SeriesShowsItsSectionsIsKeptAsFavouriteAndOpensAModel()
        {
            var phone = StartApp();
            var vm = OpenSeries(phone);
            Assert.Equal(7101, vm.CurrentSerial.ForumID);
            Assert.Equal(new[] { "2014", "2013" }, vm.CarYearList.Select(g => g.First().Car_YearType));
            Assert.Equal(4, vm.PhotoAlbum.Count);
            Assert.Equal("12", vm.PhotoExplain.PhotoID);
            Assert.Equal("油耗低，操控轻便，保养便宜", vm.ReviewReport1);
            Assert.Equal(new[] { "8001", "8002" }, vm.NewsList.Select(n => n.NewsID));
            Assert.NotEmpty(vm.ForumList);
            // The forum request uses the series' ForumID as its bbsid.
            Assert.Contains(CarApiServer.Requests, r => r.Contains("bbs_topiclist2") && r.Contains("bbsid=7101"));

            phone.Do("tap btnFavorite");
            Assert.Contains("收藏成功", string.Join("\n", phone.Shown));
            // After the save, the favourite button no longer offers to add.
            Assert.False(vm.IsAddFavorite);

            var screen = phone.Do("tap listCarYear 0");
            Assert.Contains("/View/CarDetail.xaml?CarID=110102&Name=", screen);
            phone.Do("wait");
            Assert.Equal(110102, ((CarDetailViewModel)phone.ViewModel).CarID);

            // StartApp(false) starts the app again, and the Favorite page still lists series 1101,
            // so the favourite outlived the restart.
            phone = StartApp(false);
            screen = phone.Do("open /View/Favorite.xaml");
            Assert.Contains("SerialID=1101", screen);
        }

        [Fact]
        public void EachLinkSendsTheKeysItsPageReads()
        {
            var phone = StartApp();
            OpenSeries(phone);
            Assert.StartsWith("/View/PhotoList.xaml?SerialID=1101&PhotoGroupID=7&SerialName=", Link(phone, "tap listPhoto 1"));
            Assert.StartsWith("/View/ReviewList.xaml?SerialID=1101&SerialName=", Link(phone, "tap btnReview2"));
            // The same control is tapped again, since Link went back after the first tap.
            Assert.EndsWith("&Index=2", Link(phone, "tap btnReview2"));
            // Promotion-type dealer news (NewsType 2) opens the promotion, other dealer news the article.
            Assert.StartsWith("/View/DealerPromotion.xaml?NewsID=6001&CarName=", Link(phone, "tap listPromotion 0"));
            Assert.EndsWith("&DealerID=9001", Link(phone, "tap listPromotion 0"));
            Assert.StartsWith("/View/DealerNews.xaml?newsid=7002&dealerid=9009", Link(phone, "tap listPromotion 1"));
            Assert.Equal("/View/NewsView.xaml?NewsID=8001", Link(phone, "tap listNewsList 0"));
            Assert.Equal("/View/TopicView.xaml?ForumID=7101&TopicID=30001", Link(phone, "tap listForum 0"));

            // The city chosen on City (Type 2) comes back here and reloads the dealer news of that city.
            Assert.Equal("/View/City.xaml?Type=2", Link(phone, "tap btnCity", false));
            phone.Do("wait");
            phone.Do("tap listProvince 12");
            var vm = (SerialDetailViewModel)phone.ViewModel;
            // The detail page reloads its dealer news for the chosen city, so the test waits for
            // that list.
            WaitFor(phone, () => vm.PromotionList.Count > 0);
            Assert.Equal(2401, vm.CurrentCity.CityID);
            Assert.Equal(new[] { 7005 }, vm.PromotionList.Select(n => n.NewsID));
        }

        [Fact]
        public void ALateDetailOfTheSeriesLeftLoadsNoForum()
        {
            var phone = StartApp();
            // The first series is left before its replies arrive. The forum of series 1101 (bbsid
            // 7101) must not be requested when its late detail comes in.
            OpenThenAnotherBeforeReplies(phone, "/View/SerialDetail.xaml?CarSerialID=1101&CarSerialName=A3", "/View/SerialDetail.xaml?CarSerialID=1201&CarSerialName=S6");
            var vm = (SerialDetailViewModel)phone.ViewModel;
            WaitFor(phone, () => vm.ForumList.Count > 0);
            Assert.Equal(1201, vm.CurrentSerial.SerialID);
            Assert.DoesNotContain(CarApiServer.Requests, r => r.Contains("bbsid=7101"));
        }

        /// <summary>Opens the series; the forum, asked for once the detail arrives, comes last (a loaded machine may need more waits).</summary>
        private static SerialDetailViewModel OpenSeries(PhoneHost.Phone phone)
        {
            phone.Do(Open);
            var vm = (SerialDetailViewModel)phone.ViewModel;
            WaitFor(phone, () => vm.ForumList.Count > 0);
            return vm;
        }

        private static string Link(PhoneHost.Phone phone, string tap, bool back = true)
        {
            // The frame's current source right after the tap is the link's target address.
            phone.Do(tap);
            string uri = phone.Frame.CurrentSource.OriginalString;
            if (back) phone.Do("back");
            return uri;
        }
    }
}
