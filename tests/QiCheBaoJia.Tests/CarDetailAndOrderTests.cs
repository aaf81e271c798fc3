/*
 * Opens the detail page of car 110101 and follows its dealers into the enquiry, test-drive and
 * trade-in forms. It checks the orders the content server receives and their sign field.
 * OpenDealer is the shared start: a fresh app, the detail page, a wait for its dealer list, then a
 * tap on one dealer. Other tests feed CarParamListService directly, open two detail pages in quick
 * succession, or reach a dealer through favourites.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CarApi;
using PhoneHost;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>A car's detail, its dealers, and the enquiry and trade-in orders sent to them.</summary>
    [Collection("Isolated")]
    public class CarDetailAndOrderTests : AppTest
    {
        private static Phone OpenDealer(int index)
        {
            var phone = StartApp();
            phone.Do("open /View/CarDetail.xaml?CarID=110101&Name=安达A3");
            phone.Do("wait");
            phone.Do("tap listDealer " + index);
            return phone;
        }

        [Fact]
        public void DealerQuotesLoadForTheCityAndAnEnquiryReachesCarApiSigned()
        {
            var phone = StartApp();
            phone.Do("open /View/CarDetail.xaml?CarID=110101&Name=安达A3");
            phone.Do("wait");
            var detail = (CarDetailViewModel)phone.ViewModel;
            // On a fresh start the dealer request carries cityid 201. Its list for this car holds
            // 9001 then 9009, the order the listDealer indexes follow.
            Assert.Equal(new[] { 9001, 9009 }, detail.DealerList.Select(d => d.DealerID));
            Assert.Contains(CarApiServer.Requests, r => r.Contains("dealerinfolist.ashx") && r.Contains("cityid=201") && r.Contains("carid=110101"));
            Assert.Contains(detail.ParamGroupList, g => g.Any(p => p.GroupName == "车身颜色" && p.ColorList.Count == 3));
            Assert.False(detail.ParamIsLoading);

            phone.Do("tap listDealer 0");
            Assert.Equal("安达A3", ((DealerViewModel)phone.ViewModel).CarName);
            Assert.Contains("! task: call 400-800-9001 (", phone.Do("tap btnCall"));
            phone.Do("tap btnEnquiry");
            phone.Do("type txtMobile 13800138000");
            // With a mobile number but no name the form refuses to send: NameError is set and no
            // order reaches the server.
            Assert.Contains("txtNameError: TextBlock \"请填写姓名\"", phone.Do("tap btnSubmit"));
            var order = (DealerOrderViewModel)phone.ViewModel;
            Assert.Equal("请填写姓名", order.NameError);
            Assert.Empty(CarApiServer.Orders);

            phone.Do("type txtName 王先生");
            string screen = phone.Do("tap btnSubmit") + phone.Do("wait");
            var sent = Assert.Single(CarApiServer.Orders);
            Assert.Equal("dealerorder", sent["handler"]);
            // typeid 1 marks an enquiry; the test-drive order later carries TypeID 2.
            Assert.Equal(("王先生", "13800138000", "9001", "110101", "1"), (sent["uname"], sent["usertel"], sent["dealerid"], sent["carid"], sent["typeid"]));
            Assert.True(sent.ContainsKey("sign"));
            Assert.Contains("询价成功，请等待商家回复！", screen);
            Assert.StartsWith("/View/DealerView.xaml", phone.Frame.CurrentSource.OriginalString);
        }

        [Fact]
        public void ALateParameterReplyOfTheCarLeftStaysOut()
        {
            var phone = StartApp();
            // The first page's reply may still arrive after the second page is open.
            OpenThenAnotherBeforeReplies(phone, "/View/CarDetail.xaml?CarID=110101&Name=A3", "/View/CarDetail.xaml?CarID=110201&Name=X5");
            var detail = (CarDetailViewModel)phone.ViewModel;
            WaitFor(phone, () => !detail.ParamIsLoading && detail.ParamGroupList.Count > 0);
            phone.Do("wait");
            var keys = detail.ParamGroupList.SelectMany(g => g).Select(p => p.Key).Where(k => !string.IsNullOrEmpty(k)).ToList();
            // Every parameter key appears once, so no rows of the first car were added to the
            // second car's list.
            Assert.Equal(keys.Distinct().Count(), keys.Count);
        }

        [Fact]
        public void ParametersWithANullValueAreSkipped()
        {
            var seats = new CarParamItem { Key = "Body_Seats", Units = "个" };
            var volume = new CarParamItem { Key = "Oil_Volume", Units = "L" };
            var service = new TorneFen.Phone.DataService.CarParamListService(110101, false)
            {
                ExtendData = new List<CarParamGroup> { new CarParamGroup { Name = "车身", Fields = new ObservableCollection<CarParamItem> { seats, volume } } }
            };
            // Body_Seats is null in the reply and yields no item, while Oil_Volume 55 takes its
            // unit L, giving 55L.
            var list = service.ConvertData("[{\"Body_Seats\":null,\"Oil_Volume\":55,\"CarColorList\":null}]");
            Assert.Equal("55L", Assert.Single(list).Value);
        }

        [Fact]
        public void TradeInWithAnOldCarPickedThroughFlag2ReachesCarApiWithItsRecarid()
        {
            var phone = OpenDealer(1);
            phone.Do("tap btnSwap");
            phone.Do("type txtName 张先生");
            phone.Do("type txtMobile 13900139000");
            // The purchase date 2010-05-01 is sent split into recarbuyyear 2010 and recarbuymonth
            // 5.
            phone.Do("type txtDate 2010-05-01");
            phone.Do("type txtMiles 5");
            phone.Do("tap linkSelectCar");
            // IsSelectMode 2 marks the picker as choosing the old car for the trade-in form.
            Assert.Equal(2, ((MasterListViewModel)phone.ViewModel).IsSelectMode);
            phone.Do("wait");
            phone.Do("tap listMaster 1");
            phone.Do("wait");
            phone.Do("tap listSerial 1");
            phone.Do("wait");
            phone.Do("tap listCar 0");
            // Picking a car returns straight to the trade-in form, past the brand, series and car
            // pages.
            Assert.EndsWith("DealerSwapOrder.xaml", phone.Frame.CurrentSource.OriginalString);
            string screen = phone.Do("tap btnSubmit") + phone.Do("wait");

            var sent = Assert.Single(CarApiServer.Orders);
            Assert.Equal("replacecarorder", sent["handler"]);
            // recarid 110202 is car index 0 of the second series of the second brand, while carid
            // stays the detail page's car.
            Assert.Equal(("110202", "9009", "110101", "5", "2010", "5"), (sent["recarid"], sent["dealerid"], sent["carid"], sent["miles"], sent["recarbuyyear"], sent["recarbuymonth"]));
            Assert.True(sent.ContainsKey("sign"));
            Assert.Contains("信息已提交，请等待商家回复！", screen);
        }

        [Fact]
        public void ASecondDealerOrdersForItselfAndTheEnquiryChecksItsOwnOrderAfterATradeIn()
        {
            var phone = OpenDealer(0);
            phone.Do("tap btnSwap");
            phone.Do("type txtName 张先生");
            phone.Do("type txtMobile 13900139000");
            phone.Do("back");
            // Two backs abandon the half-filled trade-in form at dealer 9001 and return to the
            // detail page.
            phone.Do("back");
            phone.Do("tap listDealer 1");
            phone.Do("tap btnTestDrive");
            var order = (DealerOrderViewModel)phone.ViewModel;
            Assert.Equal((9009, 2), (order.EnquiryOrder.DealerID, order.EnquiryOrder.TypeID));

            // Typing an empty name re-validates the form, so both the name and the untouched
            // mobile report errors.
            phone.Do("type txtName");
            Assert.Equal(("请填写姓名", "请填写正确的手机号码"), (order.NameError, order.MobileError));
        }

        [Fact]
        public void ADealerOpenedFromFavouritesOrdersForItselfAfterAnotherDealersQuote()
        {
            var phone = OpenDealer(0);
            phone.Do("tap btnFavorite");
            phone.Do("back");
            phone.Do("tap listDealer 1");
            phone.Do("back");
            phone.Do("back");
            phone.Do("tap linkFavorite");
            phone.Do("tap listDealer 0");
            phone.Do("wait");
            phone.Do("tap btnEnquiry");

            var sent = SubmitEnquiry(phone);
            // Opened from favourites, the dealer has no car, so carid is 0. dealerid is the
            // favourited 9001, not the dealer viewed afterwards.
            Assert.Equal(("9001", "201", "0"), (sent["dealerid"], sent["cityid"], sent["carid"]));
        }
    }
}
