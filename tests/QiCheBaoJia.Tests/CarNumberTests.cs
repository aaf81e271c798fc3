/*
 * Runs the plate-lottery pages: adding applicants for a city, and the carnumber.ashx query that
 * marks each as drawn or not. It also covers sharing the result through the Weibo SDK's sent list,
 * deleting, and the query made again after a restart. Applicants are read back from
 * CarNumberUserData by city ID, so the stored list is checked apart from the screen.
 */
using System.Linq;
using System.Windows.Controls;
using CarApi;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone.Data;
using TorneFen.Phone.Model;
using WeiboSdk;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>The plate-lottery tracker: add, query, share on Weibo, delete.</summary>
    [Collection("Isolated")]
    public class CarNumberTests : AppTest
    {
        [Fact]
        public void AddQueryShareAndDeleteAnApplicant()
        {
            var phone = StartApp();
            // SdkShare.Sent is static, so it is emptied before each test counts its own shares.
            SdkShare.Sent.Clear();
            phone.Do("tap linkCarNumber");
            phone.Do("wait");
            Assert.Equal("1850000", ((TextBlock)phone.Find("txtTotal")).Text);

            phone.Do("appbar 0");
            phone.Do("type txtNumber 100100000000");
            phone.Do("type txtName 张明");
            // A 12-digit number is refused with an error and the page stays open; the next entry
            // has the 13 digits asked for.
            Assert.Contains("txtLotteryIDError: TextBlock \"请添加13位数字申请号码\"", phone.Do("tap btnAdd"));
            Assert.Equal("请添加13位数字申请号码", ((CarNumberAddViewModel)phone.ViewModel).LotteryIDError);
            Assert.StartsWith("/View/CarNumberAdd.xaml?CityID=201", phone.Frame.CurrentSource.OriginalString);

            phone.Do("type txtNumber 1001000000002");
            phone.Do("tap btnAdd");
            phone.Do("wait");
            Assert.Equal("/View/CarNumber.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.Contains(CarApiServer.Requests, r => r.Contains("carnumber.ashx") && r.Contains("ids=1001000000002"));
            var shown = (CarNumberUser)Assert.Single(((ListBox)phone.Find("listShare")).Items);
            Assert.True(shown.IsHit);
            // The hit flag from the query is stored with the applicant under city 201, not only
            // shown.
            Assert.True(Assert.Single(CarNumberUserData.GetCarNumberUser(201)).IsHit);

            phone.Do("tap listShare 0");
            Assert.StartsWith("哈哈，摇中号了！", Assert.Single(SdkShare.Sent));
            Assert.Contains(phone.Shown, l => l.Contains("分享成功"));
            Assert.Equal("/View/CarNumber.xaml", phone.Frame.CurrentSource.OriginalString);

            phone.Do("appbar 1");
            // These app bar steps lead to the applicant list and delete the tapped applicant,
            // after which the store for city 201 is empty too.
            phone.Do("appbar 0");
            phone.Do("tap listCarNumberUser 0");
            phone.Do("appbar 0");
            Assert.Contains(phone.Shown, l => l.Contains("成功删除1条摇号信息"));
            Assert.Empty(CarNumberUserData.GetCarNumberUser(201));
            phone.Do("back");
            Assert.Empty(((ListBox)phone.Find("listShare")).Items);
        }

        [Fact]
        public void AfterARestartOnlyApplicantsNotYetDrawnAreQueriedAgain()
        {
            var phone = StartApp();
            SdkShare.Sent.Clear();
            phone.Do("tap linkCarNumber");
            phone.Do("tap pivotCity 1");
            foreach (var number in new[] { "5001000000001", "5001000000009" })
            {
                phone.Do("appbar 0");
                phone.Do("type txtNumber " + number);
                phone.Do("type txtName 陈强");
                phone.Do("tap btnAdd");
                phone.Do("wait");
            }

            CarApiServer.Clear();
            // The server log is cleared, then the app restarts without clearing the store, so the
            // requests checked next come from the restart only.
            phone = StartApp(false);
            phone.Do("tap linkCarNumber");
            phone.Do("wait");
            // Only the applicant not yet drawn, ending in 9, is queried again; the one already hit
            // keeps its stored result.
            Assert.Contains(CarApiServer.Requests, r => r.Contains("carnumber.ashx") && r.Contains("ids=5001000000009") && !r.Contains("5001000000001"));
            phone.Do("tap pivotCity 1");
            var items = ((ListBox)phone.Find("listShare")).Items.Cast<CarNumberUser>().ToList();
            Assert.Equal(new[] { true, false }, items.OrderBy(u => u.LotteryID).Select(u => u.IsHit));

            phone.Do("tap listShare " + items.FindIndex(u => !u.IsHit));
            // An applicant not drawn shares the other message.
            Assert.StartsWith("郁闷又没中！", Assert.Single(SdkShare.Sent));
        }
    }
}
