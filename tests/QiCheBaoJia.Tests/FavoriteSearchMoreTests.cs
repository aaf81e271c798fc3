/*
 * Covers favourites, keyword search, the More settings page and feedback, checking each through
 * the screen, the view models, the isolated store and the content server's request log. Search is
 * checked for its per-keyword cache of replies and its history of the picked series. It is also
 * checked for keywords with an ampersand and for replies that arrive after the box has changed.
 * The settings test restarts the app without clearing the store to see which choices persist.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using CarApi;
using Microsoft.Phone.Controls;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone;
using TorneFen.Phone.Data;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Favourites, search by keyword, the settings page (More) and feedback.
    /// </summary>
    [Collection("Isolated")]
    public class FavoriteSearchMoreTests : AppTest
    {
        [Fact]
        public void FavouritedSeriesShowsInFavoriteOpensAndDeletes()
        {
            var phone = StartApp();
            phone.Do("wait");
            // Index 5 of the main page's series groups is series 1101.
            phone.Do("tap listSerialGroup 5");
            phone.Do("wait");
            Assert.Equal(1101, ((SerialDetailViewModel)phone.ViewModel).SerialID);
            phone.Do("tap btnFavorite");
            phone.Do("back");
            phone.Do("tap linkFavorite");
            // The list control is kept before deleting so its selection mode can be checked
            // afterwards.
            var list = (MultiselectList)phone.Find("listCar");
            Assert.Equal(1101, ((FavoriteViewModel)phone.ViewModel).CarData.Single().SerialID);

            phone.Do("tap listCar 0");
            Assert.Equal("/View/SerialDetail.xaml?CarSerialID=1101&CarSerialName=A3", phone.Frame.CurrentSource.ToString());
            phone.Do("back");
            // The first app bar button is pressed before and after the tap that marks the row.
            // Afterwards the list has left selection mode and the store holds no favourite.
            phone.Do("appbar 0");
            phone.Do("tap listCar 0");
            phone.Do("appbar 0");
            Assert.Contains(phone.Shown, s => s.Contains("成功删除1条收藏"));
            Assert.Empty(((FavoriteViewModel)phone.ViewModel).CarData);
            Assert.False(list.IsSelectionEnabled);
            Assert.Empty(FavoriteData.GetCarSerial());
        }

        [Fact]
        public void KeywordListsMatchingSeriesCachesAndKeepsPickedOne()
        {
            var phone = StartApp();
            phone.Do("tap linkSearch");
            phone.Do("type txtKeyword 北辰");
            phone.Do("wait");
            var search = (SearchViewModel)phone.ViewModel;
            Assert.Equal(new[] { "1201", "1202", "1203" }, search.Items.Select(i => i.SerialID));
            // The keyword goes out as the k parameter of sugforapp.php.
            Assert.Contains("/sugforapp.php?k=", CarApiServer.Requests.Single(r => r.Contains("sugforapp.php")));

            phone.Do("tap listResult 1");
            Assert.Equal("/View/SerialDetail.xaml?CarSerialID=1202&CarSerialName=北辰星途", phone.Frame.CurrentSource.ToString());
            phone.Do("back");
            // Back on an empty box: the picked series is the history.
            Assert.True(search.IsHistory);
            Assert.Equal("1202", search.Items.Single().SerialID);

            phone.Do("type txtKeyword 北辰");
            Assert.Equal(3, search.Items.Count);
            // Typing the same keyword again is served from the cache: still one sugforapp.php
            // request, and three results.
            Assert.Single(CarApiServer.Requests, r => r.Contains("sugforapp.php"));

            // Opened from the series picker, a pick narrows the main page to that series.
            phone.Do("back");
            phone.Do("tap linkSelectSerial");
            phone.Do("tap linkSearch");
            phone.Do("type txtKeyword 泰山");
            phone.Do("tap listResult 0");
            Assert.Equal("/MainPage.xaml", phone.Frame.CurrentSource.ToString());
            Assert.Equal(1401, ((MainViewModel)phone.ViewModel).CurrentCarSerial.SerialID);
        }

        [Fact]
        public void KeywordWithAnAmpersandReachesTheSearchWhole()
        {
            var phone = StartApp();
            phone.Do("tap linkSearch");
            phone.Do("type txtKeyword S6&E1");
            phone.Do("wait");
            var target = new System.Uri(CarApiServer.Requests.Single(r => r.Contains("sugforapp.php")));
            // The ampersand is escaped in the query, so the whole keyword reads back as k and is
            // not split into a second parameter.
            Assert.Equal("S6&E1", System.Web.HttpUtility.ParseQueryString(target.Query)["k"]);
            Assert.Empty(((SearchViewModel)phone.ViewModel).Items);
        }

        [Fact]
        public void AReplyShowsOnlyWhileItsKeywordIsInTheBox()
        {
            var phone = StartApp();
            phone.Do("tap linkSearch");
            var box = (TextBox)phone.Find("txtKeyword");
            var search = (SearchViewModel)phone.ViewModel;
            // Typed on before the replies arrive: each keyword keeps its own results.
            box.Text = "北辰";
            box.Text = "泰山";
            phone.Do("wait");
            // The first keyword's reply is stored under its own key in LocalSearchList, while only
            // the second keyword's results are shown.
            Assert.Equal(3, search.LocalSearchList["北辰"].Count);
            Assert.Equal(search.LocalSearchList["泰山"], search.Items);
            // Cleared before the reply arrives: the history stays.
            box.Text = "长风";
            box.Text = "";
            phone.Do("wait");
            Assert.True(search.IsHistory);
            // The late reply for the cleared keyword does not replace the history view.
            Assert.Empty(search.Items);
        }

        [Fact]
        public void SmallPictureSurvivesRestartAndClearingCacheKeepsCity()
        {
            var phone = StartApp();
            phone.Do("wait");
            phone.Do("tap linkMore");
            phone.Do("tap toggleSwitch");
            // The wait after opening the city page lets the province list load before index 0 is
            // tapped.
            phone.Do("tap linkCity");
            phone.Do("wait");
            phone.Do("tap listProvince 0");
            Assert.Equal("上海", ((System.Windows.Controls.TextBlock)phone.Find("txtCityName")).Text);
            // Replies still arriving would be cached after the clear.
            phone.Do("wait");
            phone.Do("tap btnClearCache");
            Assert.Contains(phone.Shown, s => s.Contains("缓存清理成功"));
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                Assert.Equal(new[] { "City" }, store.GetFileNames(AppData.DataCacheDirectory + "/*"));
            phone.Do("tap btnUpdate");
            Assert.Contains(phone.Shown, s => s.Contains("您现在使用的是最新版本"));

            // Restarted without clearing the store, the small-picture switch and the city are read
            // back from it.
            phone = StartApp(false);
            phone.Do("tap linkMore");
            Assert.True(((ToggleSwitch)phone.Find("toggleSwitch")).IsChecked);
            Assert.Equal("上海", ((System.Windows.Controls.TextBlock)phone.Find("txtCityName")).Text);
        }

        [Fact]
        public void FeedbackNeedsTwoCharactersThenReachesCarApiAndGoesBack()
        {
            var phone = StartApp();
            phone.Do("tap linkMore");
            phone.Do("tap btnFeedback");
            phone.Do("type txtContent 好");
            phone.Do("appbar 0");
            // A single character is refused with a prompt and nothing is sent.
            Assert.Contains(phone.Shown, s => s.Contains("请输入要反馈的内容!"));
            Assert.Empty(CarApiServer.Feedback);

            phone.Do("type txtContent 希望加上油耗对比");
            string screen = phone.Do("appbar 0") + phone.Do("wait");
            Assert.Equal("希望加上油耗对比", CarApiServer.Feedback.Single()["content"]);
            Assert.Contains("感谢您的反馈意见", screen);
            // After the reply the app goes back to the More page it came from.
            Assert.Equal("/View/More.xaml", phone.Frame.CurrentSource.ToString());
        }
    }
}
