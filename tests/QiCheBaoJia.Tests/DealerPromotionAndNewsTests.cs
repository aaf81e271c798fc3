/*
 * Follows a dealer promotion, reached from the main page list and from a series page, into its
 * detail, its dealer, an enquiry order and a car detail. It also shows a dealer's news article in
 * the page's web browser. BrowserHtml waits until the browser holds a filled content paragraph, so
 * the article's HTML can be searched. A promotion whose dealer has no details must still end its
 * loading state.
 */
using System;
using CarApi;
using Microsoft.Phone.Controls;
using PhoneHost;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Job: a dealer promotion (detail, dealer, ordering a car, opening a car), and a dealer's news article.
    /// </summary>
    [Collection("Isolated")]
    public class DealerPromotionAndNewsTests : AppTest
    {

        private static string BrowserHtml(Phone phone)
        {
            var browser = (WebBrowser)phone.Find("webBrower");
            WaitFor(phone, () => browser.Html != null && browser.Html.Contains("<div class=\"content\"><p>"));
            return browser.Html;
        }

        [Fact]
        public void PromotionFromMainPage_ShowsDetailAndDealer_OrdersAndOpensACar()
        {
            var phone = StartApp();
            // Index 1 needs at least two promotions loaded, so the wait checks the count first.
            WaitFor(phone, () => ((MainViewModel)phone.ViewModel).PromotionList.Count > 1);
            var promotion = ((MainViewModel)phone.ViewModel).PromotionList[1];
            phone.Do("tap listPromotion 1");
            var vm = (DealerPromotionViewModel)phone.ViewModel;
            // The detail and the dealer come from separate replies, so both are waited for.
            WaitFor(phone, () => vm.PromotionDetail.NewsID != 0 && vm.DealerInfo.DealerName != null);
            Assert.Equal(promotion.NewsID, vm.PromotionDetail.NewsID);
            Assert.NotEmpty(vm.PromotionDetail.CarList);
            Assert.Equal(promotion.DealerID, vm.DealerInfo.DealerID);
            Assert.False(string.IsNullOrEmpty(vm.DealerInfo.DealerName));
            Assert.Contains(CarApiServer.Requests, r => r.Contains("dealerpromotionrank.ashx") && r.Contains("op=detail") && r.Contains("newsid=" + promotion.NewsID));

            var car = vm.PromotionDetail.CarList[0];
            phone.Do("tap listCarOrder 0");
            var order = ((DealerOrderViewModel)phone.ViewModel).EnquiryOrder;
            Assert.Equal("/View/DealerEnquiryOrder.xaml", phone.Frame.CurrentSource.ToString());
            Assert.Equal(promotion.DealerID, order.DealerID);
            // The enquiry from a promotion's car is placed with that promotion's dealer and that
            // car.
            Assert.Equal(car.CarID, order.CarID);

            phone.Do("back");
            phone.Do("tap listCar 0");
            var carDetail = (CarDetailViewModel)phone.ViewModel;
            Assert.Equal(car.CarID, carDetail.CarID);
            Assert.Equal(car.CarName, carDetail.CarName);
        }

        [Fact]
        public void PromotionFromASeries_OrdersFromThePromotionsDealer()
        {
            var phone = StartApp();
            phone.Do("open /View/SerialDetail.xaml?CarSerialID=1101&CarSerialName=A3");
            phone.Do("wait");
            phone.Do("tap listPromotion 0");
            phone.Do("wait");
            phone.Do("tap btnOrder");

            var sent = SubmitEnquiry(phone);
            // Ordering from the promotion page itself chooses no car, so carid is 0, with the
            // promotion's dealer 9001.
            Assert.Equal(("9001", "201", "0"), (sent["dealerid"], sent["cityid"], sent["carid"]));
        }

        [Fact]
        public void PromotionOfADealerWithNoDetails_StopsLoading()
        {
            var phone = StartApp();
            phone.Do("open /View/DealerPromotion.xaml?DealerID=99999");
            phone.Do("wait");
            var vm = (DealerPromotionViewModel)phone.ViewModel;
            Assert.False(vm.AllowFavorite);
            // Both flags are false once the empty reply has been handled, so the page neither
            // keeps loading nor offers a favourite.
            Assert.False(vm.IsLoading);
        }

        [Fact]
        public void DealerNews_ShowsArticleInTemplate()
        {
            var phone = StartApp();
            phone.Do("open /View/DealerNews.xaml?newsid=7001&dealerid=9001");
            var html = BrowserHtml(phone);
            Assert.Contains("<div class=\"content\">", html);
            // The article text is compared in the form ToExtendAsciiCode gives it, as the page
            // HTML holds it, and the template placeholder must be gone.
            Assert.Contains("欢迎致电预约试驾".ToExtendAsciiCode(), html);
            Assert.DoesNotContain("<x:content/>", html);
        }

        [Fact]
        public void DealerNews_EmptyBody_ShowsPromotionDetail()
        {
            var phone = StartApp();
            phone.Do("open /View/DealerNews.xaml?newsid=6002&dealerid=9002");
            var html = BrowserHtml(phone);
            Assert.Contains("<div class=\"content\"><p>" + "北辰S6 限时特惠".ToExtendAsciiCode(), html);
            // An empty article body makes the page fetch the promotion detail for the same news ID
            // and show its text instead.
            Assert.Contains(CarApiServer.Requests, r => r.Contains("op=detail") && r.Contains("newsid=6002"));
        }
    }
}
