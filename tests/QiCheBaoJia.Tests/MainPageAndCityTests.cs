using System;
using System.Linq;
using CarApi;
using PhoneHost;
using QiCheBaoJia.ViewModel;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Job: the main page (hot series, the default city's promotions, paging and refresh) and choosing a city.
    /// </summary>
    [Collection("Isolated")]
    public class MainPageAndCityTests : AppTest
    {
        private static string LastPromotionRequest()
        {
            return CarApiServer.Requests.Last(r => r.Contains("dealerpromotionrank.ashx"));
        }


        [Fact]
        public void MainPageShowsCityPromotionsRefreshesAndKeepsTheChosenCity()
        {
            var phone = StartApp();
            var main = (MainViewModel)phone.ViewModel;
            WaitFor(phone, () => main.SerialGroupTabs.Count > 0 && main.PromotionList.Count > 0);
            Assert.Equal(3, main.SerialGroupTabs.Count);
            Assert.Equal(201, main.CurrentCity.CityID);
            Assert.Equal(5, main.PromotionList.Count);
            Assert.All(main.PromotionList, p => Assert.Equal(201, p.CityID));

            // Beijing has two pages; refresh goes back to the first one.
            phone.Do("tap btnNextPage");
            phone.Do("wait");
            Assert.Equal(7, main.PromotionList.Count);
            phone.Do("tap btnRefresh");
            phone.Do("wait");
            Assert.Equal(5, main.PromotionList.Count);
            Assert.DoesNotContain("pageindex", LastPromotionRequest());

            // Province 广东 opens its cities; 深圳 goes back past City to the main page.
            Assert.StartsWith("== /View/City.xaml", phone.Do("tap btnCity"));
            phone.Do("wait");
            phone.Do("tap listProvince 15");
            Assert.StartsWith("== /View/CityList.xaml?ProvinceID=5", phone.Do("wait"));
            Assert.StartsWith("== /MainPage.xaml", phone.Do("tap listCity 1"));
            phone.Do("wait");
            Assert.False(phone.Frame.CanGoBack);
            Assert.Equal(502, main.CurrentCity.CityID);
            Assert.Equal(6012, main.PromotionList.Single().NewsID);
            Assert.Contains("cityid=502", LastPromotionRequest());

            Assert.Contains("/View/DealerPromotion.xaml", phone.Do("tap listPromotion 0"));

            // The chosen city is the default city after a restart.
            phone = StartApp(false);
            main = (MainViewModel)phone.ViewModel;
            WaitFor(phone, () => main.PromotionList.Count > 0);
            Assert.Equal(502, main.CurrentCity.CityID);
            Assert.Equal(6012, main.PromotionList.Single().NewsID);
        }
    }
}
