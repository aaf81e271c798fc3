/*
 * Drives the comparison page by sending CarModel messages tokened PageView.CarCompareNo1 and
 * PageView.CarCompareNO2, as the model picker would. It then waits for each car's param.ashx reply
 * to fill its column of ParamGroupList. The test checks the side-by-side rows, the hide-identical
 * toggle, clearing the first slot, and two picks made before either load finishes.
 */
using System;
using System.Linq;
using CarApi;
using GalaSoft.MvvmLight.Messaging;
using PhoneHost;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone.Model;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Compare two cars: the models arrive as the model picker (MasterList FLAG 4 / 5) sends them.
    /// </summary>
    [Collection("Isolated")]
    public class CarCompareTests : AppTest
    {

        [Fact]
        public void ComparesTwoPickedModelsSideBySide()
        {
            var phone = StartApp();
            Assert.Contains("linkCar2: HyperlinkButton 添加车型", phone.Do("tap linkCarCompare"));
            var vm = (CarCompareViewMode)phone.ViewModel;
            Messenger.Default.Send(new CarModel { CarID = "110102", CarName = "1.6L 自动 豪华型", SerialName = "安达A3", Car_YearType = "2014" }, PageView.CarCompareNo1);
            // The second car is sent only after the first car's rows exist, so its Value2 values
            // are checked against rows already in place.
            WaitFor(phone, () => vm.ParamGroupList.Count > 0);
            Messenger.Default.Send(new CarModel { CarID = "120101", CarName = "1.8T 自动 舒适型", SerialName = "北辰S6", Car_YearType = "2014" }, PageView.CarCompareNO2);
            WaitFor(phone, () => vm.ParamGroupList.SelectMany(g => g).Any(r => !string.IsNullOrEmpty(r.Value2)));

            var rows = vm.ParamGroupList.SelectMany(g => g).ToList();
            Assert.Contains(rows, r => r.Key == "Engine_ExhaustForFloat" && r.Value == "1.6L" && r.Value2 == "1.8T");
            // Every row has both values, so each listed parameter exists for both cars.
            Assert.All(rows, r => Assert.False(string.IsNullOrEmpty(r.Value) || string.IsNullOrEmpty(r.Value2)));
            Assert.Contains(CarApiServer.Requests, u => u.Contains("param.ashx") && u.Contains("carid=110102"));
            Assert.Contains(CarApiServer.Requests, u => u.Contains("param.ashx") && u.Contains("carid=120101"));
            Assert.Equal("北辰S6 1.8T 自动 舒适型 2014款", vm.SerialName2);
            Assert.Matches("txtCar1: TextBlock \"安达A3 1.6L .*\\s+linkCar2: HyperlinkButton\\s.*\\s+txtCar2: TextBlock \"北辰S6 1.8T ", phone.Do("show"));

            // CompareCommand hides identical rows and renames its button; pressed again it shows them all.
            Assert.Contains("btnCompare: Button 显示相同项", phone.Do("tap btnCompare"));
            var differing = vm.ParamGroupList.SelectMany(g => g).ToList();
            // Hiding leaves a non-empty subset of the rows in which no row has equal values.
            Assert.True(differing.Count > 0 && differing.Count < rows.Count && differing.All(r => r.Value != r.Value2));
            Assert.Contains("btnCompare: Button 隐藏相同项", phone.Do("tap btnCompare"));
            Assert.Equal(rows.Count, vm.ParamGroupList.SelectMany(g => g).Count());

            var cleared = phone.Do("tap btnClear1");
            // Clearing slot 1 empties every Value but keeps Value2. The link returns to its add
            // label while the collapsed text block still holds the old name.
            Assert.All(vm.ParamGroupList.SelectMany(g => g), r => Assert.True(r.Value == "" && r.Value2 != ""));
            Assert.Matches("linkCar1: HyperlinkButton 添加车型 .*\\s+txtCar1: TextBlock \\(collapsed\\) \"安达A3", cleared);

            // A car picked for each slot before either load has finished: each slot gets its own car's values.
            Messenger.Default.Send(new CarModel { CarID = "110103", CarName = "1.8T 自动 运动型", SerialName = "安达A3", Car_YearType = "2014" }, PageView.CarCompareNo1);
            Messenger.Default.Send(new CarModel { CarID = "120102", CarName = "2.0T 自动 尊贵型", SerialName = "北辰S6", Car_YearType = "2014" }, PageView.CarCompareNO2);
            WaitFor(phone, () => vm.ParamGroupList.SelectMany(g => g).Any(r => r.Value == "1.8T"));
            // Each value lands in its own column even though both replies were pending at once.
            Assert.Contains(vm.ParamGroupList.SelectMany(g => g), r => r.Key == "Engine_ExhaustForFloat" && r.Value == "1.8T" && r.Value2 == "2.0T");
        }
    }
}
