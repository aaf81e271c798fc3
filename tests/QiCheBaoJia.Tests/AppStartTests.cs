/*
 * Starts the app through StartApp and checks three things on the hosted phone: the start page with
 * its locator view model, a page query passed into a view model, and the exit prompt on the back
 * key.
 */
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using QiCheBaoJia.ViewModel;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>The app starts on the phone stand-in, its pages load from XAML, and the back key leaves it.</summary>
    [Collection("Isolated")]
    public class AppStartTests : AppTest
    {
        [Fact]
        public void StartsOnTheManifestsStartPageWithItsViewModelFromTheLocator()
        {
            var phone = StartApp();
            Assert.Equal("/MainPage.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.Same(SimpleIoc.Default.GetInstance<MainViewModel>(), phone.ViewModel);
            Assert.NotNull(phone.Find("scrollPromotionList"));
            // The main view model holds the promotion scroller from the page XAML as its
            // CurrentSender.
            Assert.Same(phone.Find("scrollPromotionList"), ((MainViewModel)phone.ViewModel).CurrentSender);
        }

        [Fact]
        public void APageUriQueryReachesThePagesViewModel()
        {
            var phone = StartApp();
            phone.Do("open /View/ReviewList.xaml?SerialID=1101&SerialName=安达A3&Index=1");
            Assert.Equal("安达A3", ((ReviewListViewModel)phone.ViewModel).SerialName);
            Assert.True(phone.Frame.CanGoBack);
        }

        [Fact]
        public void BackOnTheFirstPageAsksAndClosesOnlyOnOk()
        {
            var phone = StartApp();
            // The cancel answer is queued before the first back, so that prompt is refused and
            // only the second back closes the app.
            phone.Do("answer cancel");
            phone.Do("back");
            Assert.False(phone.Closed);
            Assert.Contains(phone.Shown, line => line.Contains("即将离开汽车报价大全"));
            phone.Do("back");
            Assert.True(phone.Closed);
        }
    }
}
