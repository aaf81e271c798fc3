/*
 * Checks the cost calculator in two ways. The first runs through the app, typing a price and
 * reading the cash and loan figures off the screen. The rest work directly on the library
 * CarCalculation model, built by NewCalculation with four commercial insurance plans. Those tests
 * read how the plan totals, the usage tax picker and the loan rate band feed VISum, SumTax,
 * FirstPay and MonthPayNum.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone.Model;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// The cost calculator: through the app, then its rules on the library model.
    /// </summary>
    [Collection("Isolated")]
    public class CarCalculationTests : AppTest
    {
        [Fact]
        public void CalculatesCashAndLoanForATypedPriceAndTakesAPickedModel()
        {
            var phone = StartApp();
            Assert.Contains("txtMonthPay2: TextBlock (collapsed)", phone.Do("tap linkCarCalculation"));
            phone.Do("type txtPriceQuan 150000");
            // The cash total is price plus taxes plus the full plan: 150000 + 14270 + 3562 =
            // 167832, shown as 16.78万.
            Assert.Contains("txtSumPrice: TextBlock \"16.78万\"", phone.Do("tap btnCalculate"));
            var screen = phone.Do("tap btnCalculate2");
            // The loan of 105000, which is 70% of 150000, runs over 36 months at 0.005125 a month
            // and gives 3201 a month.
            Assert.Contains("txtMonthPay2: TextBlock \"3201\"", screen);
            Assert.Contains("txtFirstPay2: TextBlock \"62832\"", screen); // 45000 down + 14270 taxes + 3562 insurance

            // As the model picker (MasterList FLAG 3) sends its choice.
            Messenger.Default.Send(new CarModel { CarID = "110102", CarName = "1.6L 自动 豪华型", SerialName = "安达A3", Car_YearType = "2014", CarReferPrice = "13.18万" }, PageView.CarCalculation);
            screen = phone.Do("show");
            Assert.Contains("linkSelectCar: HyperlinkButton 安达A3 1.6L 自动 豪华型 2014款", screen);
            Assert.Contains("txtPriceQuan: NumericTextBox \"131800\"", screen);

            // A model without a price in 万 takes its lowest price, not the earlier model's.
            Messenger.Default.Send(new CarModel { CarID = "120302", CarName = "长续航版", SerialName = "北辰E1", Car_YearType = "2014", CarReferPrice = "暂无", MinPrice = 8.98 }, PageView.CarCalculation);
            Assert.Contains("txtPriceQuan: NumericTextBox \"89800\"", phone.Do("show"));
        }

        [Fact]
        public void PriceBoxKeepsAZeroTypedAfterThePoint()
        {
            var box = new QiCheBaoJia.Control.NumericTextBox();
            box.Text = "1.0";
            Assert.Equal("1.0", box.Text);
        }

        /// <summary>A price of 150000 with 950 compulsory insurance and its four plans; none shown yet.</summary>
        private static CarCalculation NewCalculation(bool credit = false)
        {
            var calc = new CarCalculation { IsCredit = credit, Ctali = 950 };
            calc.InsuranceNo1 = new CommercialInsurance(calc) { MInsuranceType = InsuranceType.Basic };
            calc.InsuranceNo2 = new CommercialInsurance(calc) { MInsuranceType = InsuranceType.Economic };
            calc.InsuranceNo3 = new CommercialInsurance(calc) { MInsuranceType = InsuranceType.Full };
            calc.InsuranceNo4 = new CommercialInsurance(calc) { MInsuranceType = InsuranceType.Userdefined };
            if (credit)
            {
                calc.FirstPayRate = 0.3;
                calc.PayYear = 3;
            }
            // CarPrice is assigned last, after the plans, the credit flag and the loan terms
            // exist, so the figures the tests read are computed with all of them in place.
            calc.CarPrice = 150000;
            return calc;
        }

        [Fact]
        public void EachPlanTotalsItsCoversAndOnlyTheShownPlanSetsTheTotal()
        {
            var calc = NewCalculation();
            // Each plan keeps its own total even while hidden, and the model's VISum follows a
            // plan only once its IsShow is set.
            Assert.Equal(new double[] { 2091, 2919, 3144, 3562 }, new[] { calc.InsuranceNo1, calc.InsuranceNo2, calc.InsuranceNo3, calc.InsuranceNo4 }.Select(i => i.VISum));
            calc.InsuranceNo4.IsShow = true;
            calc.InsuranceNo4.SwitchNO2 = false; // theft cover 778 off
            Assert.Equal(2784, calc.VISum);

            calc.InsuranceNo4.IsShow = false;
            calc.InsuranceNo1.IsShow = true;
            calc.Ctali = 1100; // basic at 1100: 550 + 1632
            Assert.Equal(2182, calc.VISum);
        }

        [Fact]
        public void UsageTaxPickerSetsTheProratedTaxFromEitherList()
        {
            // The tax for the 3.0L-4.0 band is prorated over the months left in the year: in
            // March, 3480 × 10 / 12 = 2900.
            int expected = (int)(3480 * (13.0 - DateTime.Now.Month) / 12);
            var calc = NewCalculation();
            calc.ListPickerDataListPickerDataUsageTax.First(p => p.Key == "3.0L-4.0").SetData();
            Assert.Equal(expected, calc.UsageTax);
            Assert.Equal(12820 + 950 + 500 + expected, calc.SumTax);

            var other = NewCalculation();
            // The picker on the user-defined plan sets the same UsageTax as the calculation's own
            // picker.
            other.InsuranceNo4.ListPickerDataListPickerDataUsageTax.First(p => p.Key == "3.0L-4.0").SetData();
            Assert.Equal(expected, other.UsageTax);
        }

        [Fact]
        public void LoanUsesTheRateBandOfItsTermAndThisRunsTaxes()
        {
            var calc = NewCalculation(true);
            // A three-year term takes the 0.005125 monthly rate.
            Assert.Equal(0.005125, calc.MonthPayRate);
            Assert.Equal(3201, calc.MonthPayNum);
            calc.UsageTax = 290;
            // The down payment is 30% of the price plus the taxes, now including the 290 usage
            // tax; no plan is shown, so no insurance is added.
            Assert.Equal(45000 + 12820 + 950 + 500 + 290, calc.FirstPay);

            calc.PayYear = 4;
            // The price is assigned again after the term changes. The four-year term moves to the
            // 0.005333 band, and 105000 over 48 months then gives 2485.
            calc.CarPrice = 150000;
            Assert.Equal(0.005333, calc.MonthPayRate);
            Assert.Equal(2485, calc.MonthPayNum);
        }
    }
}
