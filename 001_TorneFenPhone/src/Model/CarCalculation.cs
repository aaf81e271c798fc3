/*
 * Holds a car purchase cost calculator's state for data binding, deriving taxes, down payment,
 * monthly installment, interest and total price from the car price and chosen options. Every
 * setter raises PropertyChanged through the MVVM Light ObservableObject base. Setting CarPrice,
 * Ctali, UsageTax or VISum runs the private calculate(); CarPrice and Ctali first call Calculate
 * on each of the four CommercialInsurance objects that is set. FirstPayRate and PayYear only swap
 * image paths and, for PayYear, the monthly rate, so their effect shows at the next recalculation.
 * Picker items carry a Param name that SetData routes to a setter.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace TorneFen.Phone.Model
{
    public class CarCalculation : ObservableObject
    {

        /// <summary>
        /// The four plan images start with the basic one selected; the down-payment and term images
        /// stay null until FirstPayRate and PayYear are set.
        /// </summary>
        public CarCalculation()
        {
            BasicImg = "/Toolkit.Content/selectbtn.png";
            EconomicImg = "/Toolkit.Content/unselectbtn.png";
            FullImg = "/Toolkit.Content/unselectbtn.png";
            UserdefinedImg = "/Toolkit.Content/unselectbtn.png";
        }


        /// <summary>
        /// Recomputes every derived figure from the current fields and writes each through its
        /// setter, so each result raises its own PropertyChanged. IsCredit picks the branch: loan
        /// figures when true, a cash total in units of 10000 when false.
        /// </summary>
        private void calculate()
        {

            // The price is truncated to an integer before dividing and the result truncated again:
            // a price of 150000 gives 150000 / 1.17 * 0.1 = 12820.51, stored as 12820.
            PurchaseTax = (int)((int)CarPrice / 1.17 * 0.1);  //购置税           
            // Reset to 500 on every run, so a value set through LicensingFees lasts only until the
            // next calculation.
            LicensingFees = 500; //上牌费
            if (IsCredit)
            {
                // SumTax is refreshed first, so the down payment includes this run's taxes.
                SumTax = PurchaseTax + Ctali + LicensingFees + UsageTax;  // 总  购置税+交强险+上牌费+车船税
                // The down payment is the price share plus all of this run's taxes and VISum; at
                // 100000 and a rate of 0.3 the price share is 30000.
                FirstPay = CarPrice * FirstPayRate + this.SumTax + this.VISum;   //首付             
                // This is the standard annuity payment on the financed part, rounded to a whole
                // amount. Example: 100000 at 70% financed, rate 0.005125, over 36 months gives
                // about 2134. A rate of 0 would divide by zero and give NaN.
                MonthPayNum = Math.Round(CarPrice * (1 - FirstPayRate) * MonthPayRate * Math.Pow((1 + MonthPayRate), (PayYear * 12)) / (Math.Pow((1 + MonthPayRate), (PayYear * 12)) - 1), 0);    //每月月供
                // The credit total is down payment plus all installments as a whole number with no
                // unit suffix; in the example, 2134 * 36 = 76824 is added to the down payment.
                SumPrice = (FirstPay + MonthPayNum * payYear * 12).ToString("F0");
                // Interest is what the installments repay beyond the financed part: 30000 + 76824
                // - 100000 = 6824 in the example, rounded to a whole number through the F0 string.
                Interest = double.Parse((CarPrice * FirstPayRate + MonthPayNum * payYear * 12 - CarPrice).ToString("F0")); //支付利息         
            }
            else
            {
                SumTax = PurchaseTax + Ctali + LicensingFees + UsageTax;  // 总  购置税+交强险+上牌费+车船税
                // The cash total is price plus taxes plus VISum in units of 10000 with two
                // decimals and the 万 suffix: 100000 + 12000 + 3000 gives 11.50万.
                SumPrice = ((SumTax + CarPrice + VISum) / 10000).ToString("F2") + "万";
            }

        }

        #region 属性（图片地址，价格，基本贷款等）

        /// <summary>
        /// Backing fields for the image paths bound to the plan, down-payment and term selectors;
        /// the constructor and setters set them only to the selected or unselected button image.
        /// </summary>
        private string _BasicImg;
        private string _EconomicImg;
        private string _FullImg;
        private string _UserdefinedImg;
        private string _FirstPayRate30dImg;
        private string _FirstPayRate40dImg;
        private string _FirstPayRate50dImg;
        private string _FirstPayRate60dImg;
        private string _PayYear1Img;
        private string _PayYear2Img;
        private string _PayYear3Img;
        private string _PayYear4Img;
        private string _PayYear5Img;
        private double _carPrice;
        private string _carFullName;
        /// <summary>
        /// A plain field with no change notification; calculate() reads it to choose the credit or
        /// cash branch, so changing it shows only after something triggers a recalculation.
        /// </summary>
        public bool IsCredit;
        private double firstPay;
        private double firstPayRate;
        private int payYear;
        private double monthPayNum;
        private string payMonths;
        private double monthPayRate;
        private double interest;
        private string _sumPrice;
        private CommercialInsurance _InsuranceNo1;
        private CommercialInsurance _InsuranceNo2;
        private CommercialInsurance _InsuranceNo3;
        private CommercialInsurance _InsuranceNo4;
        private double _sumTax;
        private int purchaseTax;
        private double compulsoryTrafficAccidentLiabilityInsurance;
        private double vehicle_and_vessel_usage_tax;
        private double licensingFees;
        private double vISum;
        private string _isCalculate;
        private string _noCalculate;
        public string BasicImg
        {
            get
            {
                return _BasicImg;
            }
            set
            {
                _BasicImg = value;
                RaisePropertyChanged("BasicImg");
            }
        }
        public string EconomicImg
        {
            get
            {
                return _EconomicImg;
            }
            set
            {
                _EconomicImg = value;
                RaisePropertyChanged("EconomicImg");
            }
        }
        public string FullImg
        {
            get
            {
                return _FullImg;
            }
            set
            {
                _FullImg = value;
                RaisePropertyChanged("FullImg");
            }
        }
        public string UserdefinedImg
        {
            get
            {
                return _UserdefinedImg;
            }
            set
            {
                _UserdefinedImg = value;
                RaisePropertyChanged("UserdefinedImg");
            }
        }

        public string FirstPayRate30dImg
        {
            get
            {
                return _FirstPayRate30dImg;
            }
            set
            {
                _FirstPayRate30dImg = value;
                RaisePropertyChanged("FirstPayRate30dImg");
            }
        }
        public string FirstPayRate40dImg
        {
            get
            {
                return _FirstPayRate40dImg;
            }
            set
            {
                _FirstPayRate40dImg = value;
                RaisePropertyChanged("FirstPayRate40dImg");
            }
        }
        public string FirstPayRate50dImg
        {
            get
            {
                return _FirstPayRate50dImg;
            }
            set
            {
                _FirstPayRate50dImg = value;
                RaisePropertyChanged("FirstPayRate50dImg");
            }
        }
        public string FirstPayRate60dImg
        {
            get
            {
                return _FirstPayRate60dImg;
            }
            set
            {
                _FirstPayRate60dImg = value;
                RaisePropertyChanged("FirstPayRate60dImg");
            }
        }
        public string PayYear1Img
        {
            get
            {
                return _PayYear1Img;
            }
            set
            {
                _PayYear1Img = value;
                RaisePropertyChanged("PayYear1Img");
            }
        }
        public string PayYear2Img
        {
            get
            {
                return _PayYear2Img;
            }
            set
            {
                _PayYear2Img = value;
                RaisePropertyChanged("PayYear2Img");
            }
        }
        public string PayYear3Img
        {
            get
            {
                return _PayYear3Img;
            }
            set
            {
                _PayYear3Img = value;
                RaisePropertyChanged("PayYear3Img");
            }
        }
        public string PayYear4Img
        {
            get
            {
                return _PayYear4Img;
            }
            set
            {
                _PayYear4Img = value;
                RaisePropertyChanged("PayYear4Img");
            }
        }
        public string PayYear5Img
        {
            get
            {
                return _PayYear5Img;
            }
            set
            {
                _PayYear5Img = value;
                RaisePropertyChanged("PayYear5Img");
            }
        }


        public double CarPrice
        {
            get
            {
                return _carPrice;
            }
            set
            {
                _carPrice = value;
                RaisePropertyChanged("CarPrice");

                // The insurance objects are recalculated before this object's totals, and any of
                // the four left null is skipped.
                if (InsuranceNo1 != null)
                {
                    InsuranceNo1.Calculate();
                }
                if (InsuranceNo2 != null)
                {
                    InsuranceNo2.Calculate();
                }
                if (InsuranceNo3 != null)
                {
                    InsuranceNo3.Calculate();
                }
                if (InsuranceNo4 != null)
                {
                    InsuranceNo4.Calculate();
                }
                calculate();
            }
        }
        public string CarFullName
        {
            get
            {
                return _carFullName;
            }
            set
            {
                _carFullName = value;
                RaisePropertyChanged("CarFullName");
            }
        }

        public double FirstPay
        {
            get
            {
                return firstPay;
            }
            set
            {
                firstPay = value;
                RaisePropertyChanged("FirstPay");
            }
        }

        public double FirstPayRate
        {
            get
            {
                return firstPayRate;
            }
            set
            {
                firstPayRate = value;

                #region FirstPayRateImg
                // Exact double comparison against the four offered rates; any other value is still
                // stored but leaves the four image paths as they were. No recalculation happens
                // here.
                if (firstPayRate == 0.3)
                {
                    FirstPayRate30dImg = "/Toolkit.Content/selectbtn.png";
                    FirstPayRate40dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate50dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate60dImg = "/Toolkit.Content/unselectbtn.png";
                }
                else if (firstPayRate == 0.4)
                {
                    FirstPayRate30dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate40dImg = "/Toolkit.Content/selectbtn.png";
                    FirstPayRate50dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate60dImg = "/Toolkit.Content/unselectbtn.png";
                }
                else if (firstPayRate == 0.5)
                {
                    FirstPayRate30dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate40dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate50dImg = "/Toolkit.Content/selectbtn.png";
                    FirstPayRate60dImg = "/Toolkit.Content/unselectbtn.png";
                }
                else if (firstPayRate == 0.6)
                {
                    FirstPayRate30dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate40dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate50dImg = "/Toolkit.Content/unselectbtn.png";
                    FirstPayRate60dImg = "/Toolkit.Content/selectbtn.png";
                }
                #endregion
                RaisePropertyChanged("FirstPayRate");
            }
        }
        public int PayYear
        {
            get
            {
                return payYear;
            }
            set
            {
                payYear = value;
                #region monthPayRate
                // Terms of 1 to 3 years use 0.005125 per month and any other term 0.005333; the
                // backing field is written directly, so MonthPayRate raises no PropertyChanged
                // here.
                if (payYear == 1 || payYear == 2 || payYear == 3)
                {
                    monthPayRate = 0.005125;
                }
                else
                {
                    monthPayRate = 0.005333;
                }
                #region PayYearImg
                // Only terms 1 to 5 change the images; other values leave them as they were.
                if (payYear == 1)
                {
                    PayYear1Img = "/Toolkit.Content/selectbtn.png";
                    PayYear2Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear3Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear4Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear5Img = "/Toolkit.Content/unselectbtn.png";
                }
                else if (payYear == 2)
                {
                    PayYear1Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear2Img = "/Toolkit.Content/selectbtn.png";
                    PayYear3Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear4Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear5Img = "/Toolkit.Content/unselectbtn.png";
                }
                else if (payYear == 3)
                {
                    PayYear1Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear2Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear3Img = "/Toolkit.Content/selectbtn.png";
                    PayYear4Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear5Img = "/Toolkit.Content/unselectbtn.png";
                }
                else if (payYear == 4)
                {
                    PayYear1Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear2Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear3Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear4Img = "/Toolkit.Content/selectbtn.png";
                    PayYear5Img = "/Toolkit.Content/unselectbtn.png";
                }
                else if (payYear == 5)
                {
                    PayYear1Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear2Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear3Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear4Img = "/Toolkit.Content/unselectbtn.png";
                    PayYear5Img = "/Toolkit.Content/selectbtn.png";
                }
                // The label shows the month count, so a 3-year term gives 月供(36个月).
                PayMonths = "月供(" + (payYear * 12) + "个月)";
                #endregion

                #endregion
                RaisePropertyChanged("PayYear");
            }
        }
        public double MonthPayNum
        {
            get
            {
                return monthPayNum;
            }
            set
            {
                monthPayNum = value;
                RaisePropertyChanged("MonthPayNum");
            }
        }
        public string PayMonths
        {
            get
            {
                return payMonths;
            }
            set
            {
                payMonths = value;
                RaisePropertyChanged("PayMonths");
            }
        }
        public double MonthPayRate
        {
            get
            {
                return monthPayRate;
            }
            set
            {
                monthPayRate = value;
                RaisePropertyChanged("MonthPayRate");
            }
        }
        public double Interest
        {
            get
            {
                return interest;
            }
            set
            {
                interest = value;
                RaisePropertyChanged("Interest");
            }
        }

        public string SumPrice
        {
            get
            {
                return _sumPrice;
            }
            set
            {
                _sumPrice = value;
                RaisePropertyChanged("SumPrice");
            }
        }
        public CommercialInsurance InsuranceNo1
        {
            get
            {
                return _InsuranceNo1;
            }
            set
            {
                _InsuranceNo1 = value;
                RaisePropertyChanged("InsuranceNo1");
            }
        }
        public CommercialInsurance InsuranceNo2
        {
            get
            {
                return _InsuranceNo2;
            }
            set
            {
                _InsuranceNo2 = value;
                RaisePropertyChanged("InsuranceNo2");
            }
        }
        public CommercialInsurance InsuranceNo3
        {
            get
            {
                return _InsuranceNo3;
            }
            set
            {
                _InsuranceNo3 = value;
                RaisePropertyChanged("InsuranceNo3");
            }
        }
        public CommercialInsurance InsuranceNo4
        {
            get
            {
                return _InsuranceNo4;
            }
            set
            {
                _InsuranceNo4 = value;
                RaisePropertyChanged("InsuranceNo4");
            }
        }
        /// <summary>
        /// Recomputed by calculate() in both branches, so a value set from outside lasts only until
        /// the next calculation.
        /// </summary>
        public double SumTax
        {
            get
            {
                return _sumTax;
            }
            set
            {
                _sumTax = value;
                RaisePropertyChanged("SumTax");
            }
        }
        /// <summary>
        /// Held as an int because calculate() truncates the tax to whole units.
        /// </summary>
        public int PurchaseTax
        {
            get
            {
                return purchaseTax;
            }
            set
            {
                purchaseTax = value;
                RaisePropertyChanged("PurchaseTax");
            }
        }
        public double Ctali
        {
            get
            {
                return compulsoryTrafficAccidentLiabilityInsurance;
            }
            set
            {
                compulsoryTrafficAccidentLiabilityInsurance = value;
                RaisePropertyChanged("Ctali");
                // Same order as in CarPrice: the insurance objects first, then this object's
                // totals.
                if (InsuranceNo1 != null)
                {
                    InsuranceNo1.Calculate();
                }
                if (InsuranceNo2 != null)
                {
                    InsuranceNo2.Calculate();
                }
                if (InsuranceNo3 != null)
                {
                    InsuranceNo3.Calculate();
                }
                if (InsuranceNo4 != null)
                {
                    InsuranceNo4.Calculate();
                }
                calculate();
            }
        }
        public double UsageTax
        {
            get
            {
                return vehicle_and_vessel_usage_tax;
            }
            set
            {
                vehicle_and_vessel_usage_tax = value;
                RaisePropertyChanged("UsageTax");
                // Only this object's totals are recalculated; the insurance objects are not
                // touched.
                calculate();
            }
        }
        public double LicensingFees
        {
            get
            {
                return licensingFees;
            }
            set
            {
                // This setter does not run calculate(), and each calculate() run overwrites the
                // value.
                licensingFees = value;
                RaisePropertyChanged("LicensingFees");
            }
        }
        public double VISum
        {
            get
            {
                return vISum;
            }
            set
            {
                vISum = value;
                RaisePropertyChanged("VISum");
                // VISum enters both the credit down payment and the cash total, so a change
                // refreshes them at once.
                calculate();
            }
        }
        public List<ListPickerData> ListPickerDataCtali
        {
            get
            {
                // A new list of new items is built on every get; each item gets this object and
                // Param Ctali, the name SetData routes on, with Key as the label and Value as the
                // amount in text.
                List<ListPickerData> ctaliPicker = new List<ListPickerData>();

                ctaliPicker.Add(new ListPickerData(this) { Value = "950", Key = "家用6座以下", Param = "Ctali" });
                ctaliPicker.Add(new ListPickerData(this) { Value = "1100", Key = "家用6座以上", Param = "Ctali" });

                return ctaliPicker;

            }
        }
        public List<ListPickerData> ListPickerDataListPickerDataUsageTax
        {
            get
            {
                // Seven bands keyed by displacement label, each tagged with Param UsageTax so
                // SetData sends the choice to UsageTax.
                List<ListPickerData> usageTaxPicker = new List<ListPickerData>();

                usageTaxPicker.Add(new ListPickerData(this) { Value = "75", Key = "1.0L(含以下)", Param = "UsageTax" });
                usageTaxPicker.Add(new ListPickerData(this) { Value = "105", Key = "1.0-1.6L(含)", Param = "UsageTax" });
                usageTaxPicker.Add(new ListPickerData(this) { Value = "120", Key = "1.6L-2.0(含)", Param = "UsageTax" });
                usageTaxPicker.Add(new ListPickerData(this) { Value = "225", Key = "2.0L-2.5(含)", Param = "UsageTax" });
                usageTaxPicker.Add(new ListPickerData(this) { Value = "480", Key = "2.5L-3.0", Param = "UsageTax" });
                usageTaxPicker.Add(new ListPickerData(this) { Value = "870", Key = "3.0L-4.0", Param = "UsageTax" });
                usageTaxPicker.Add(new ListPickerData(this) { Value = "1320", Key = "4.0以上", Param = "UsageTax" });


                return usageTaxPicker;

            }
        }
        /// <summary>
        /// The amounts here differ from the picker list above; the keys match the picker keys. Built
        /// fresh on each get.
        /// </summary>
        public Dictionary<string, double> DicUsageTax
        {
            get
            {
                // Each amount is four times the picker value with the same key: 75 in the picker
                // becomes 300 here for 1.0L(含以下), and 1320 becomes 5280.
                Dictionary<string, double> usageTaxPicker = new Dictionary<string, double>();

                usageTaxPicker.Add("1.0L(含以下)", 300);
                usageTaxPicker.Add("1.0-1.6L(含)", 420);
                usageTaxPicker.Add("1.6L-2.0(含)", 480);
                usageTaxPicker.Add("2.0L-2.5(含)", 900);
                usageTaxPicker.Add("2.5L-3.0", 1920);
                usageTaxPicker.Add("3.0L-4.0", 3480);
                usageTaxPicker.Add("4.0以上", 5280);
                return usageTaxPicker;

            }
        }
        #endregion



        /// <summary>
        /// Routes a picker's Param name to its setter. Names compare case-sensitively, null or
        /// empty returns at once, and any other name is ignored. SetData("UsageTax", 120) sets
        /// UsageTax, which recalculates the totals.
        /// </summary>
        public void SetData(string param, double value)
        {
            if (string.IsNullOrEmpty(param))
            {
                return;
            }
            if (param == "Ctali")
            {
                Ctali = value;
            }
            if (param == "UsageTax")
            {
                UsageTax = value;
            }
        }

        public string IsCalculate
        {
            get
            {
                return _isCalculate;
            }
            set
            {
                _isCalculate = value;
                RaisePropertyChanged("IsCalculate");
            }
        }
        public string NoCalculate
        {
            get
            {
                return _noCalculate;
            }
            set
            {
                _noCalculate = value;
                RaisePropertyChanged("NoCalculate");
            }
        }


    }

}
