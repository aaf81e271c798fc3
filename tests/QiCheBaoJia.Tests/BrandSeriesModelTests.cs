/*
 * Walks the brand list into one brand's series and on to a series detail. It then runs the same
 * brand and series lists as the cost calculator's model picker, which returns the chosen car to
 * the calculator. Each tap that loads from the content server is followed by a wait, so the reply
 * arrives before the next step.
 */
using System.Linq;
using CarApi;
using QiCheBaoJia.ViewModel;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Brand → series → detail, and the same chain as the model picker of the cost calculator.
    /// </summary>
    [Collection("Isolated")]
    public class BrandSeriesModelTests : AppTest
    {
        [Fact]
        public void BrandThenSeriesOpensSerialDetail()
        {
            var phone = StartApp();
            phone.Do("wait");
            phone.Do("tap linkMasterListAll");
            phone.Do("wait");
            phone.Do("tap listMasterAll 0");
            phone.Do("wait");
            var serials = (SerialListViewModel)phone.ViewModel;
            // Index 0 of the full brand list is brand 1, and the series page must ask list.ashx
            // with masterid=1.
            Assert.Equal(1, serials.MasterID);
            Assert.Equal("安达", serials.MasterName);
            Assert.Contains(CarApiServer.Requests, r => r.Contains("list.ashx") && r.Contains("masterid=1"));

            phone.Do("tap listSerial 0");
            phone.Do("wait");
            Assert.Equal("/View/SerialDetail.xaml?CarSerialID=1101&CarSerialName=A3", phone.Frame.CurrentSource.ToString());
            var detail = (SerialDetailViewModel)phone.ViewModel;
            Assert.Equal(1101, detail.SerialID);
            Assert.Equal("A3", detail.CurrentSerial.AliasName);
        }

        [Fact]
        public void CalculatorPicksModelAndGoesBackPastThePicker()
        {
            var phone = StartApp();
            phone.Do("wait");
            phone.Do("tap linkCarCalculation");
            phone.Do("tap linkSelectCar");
            phone.Do("wait");
            phone.Do("tap listMaster 1");
            phone.Do("wait");
            phone.Do("tap listSerial 0");
            phone.Do("wait");
            // IsSelectMode=3 in the car list query marks picker mode, where a tap sends the model
            // back to the calculator.
            Assert.Equal("/View/CarList.xaml?ID=1101&Name=A3&IsSelectMode=3", phone.Frame.CurrentSource.ToString());
            // A3 1.8T, 2014, 15.98万
            var car = ((CarListViewModel)phone.ViewModel).CarYearList.SelectMany(g => g).ElementAt(1);
            Assert.Equal("110103", car.CarID);

            phone.Do("tap listCar 1");
            Assert.Equal("/View/CarCalculation.xaml", phone.Frame.CurrentSource.ToString());
            // The reference price 15.98万 becomes 159800 yuan, and back then skips the picker pages
            // and lands on the main page.
            Assert.Equal(159800, ((CarCalculationViewModel)phone.ViewModel).CarPrice);
            phone.Do("back");
            Assert.Equal("/MainPage.xaml", phone.Frame.CurrentSource.ToString());
        }
    }
}
