/*
 * Drives two parallel car-cost calculations: one starting with IsCredit left unset, and one with
 * IsCredit set, a 0.3 first-pay rate and a 3-year term. Each CarCalculation owns four
 * CommercialInsurance plans, and exactly one plan is made visible at a time. When a CarModel
 * arrives through the messenger, the callback sets both calculations' car name and price, then
 * selects and recomputes the user-defined plan on both. Button commands let the view pick another
 * plan, run the calculation, or change the second calculation's term and first-pay rate. Every
 * change reruns the visible plan's Calculate and copies its VISum into the owning calculation.
 */
using System;
using System.Linq;
using System.Linq;
using TorneFen.Phone;
using GalaSoft.MvvmLight.Messaging;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// Holds the state for both calculation panels, and exposes it to the view through bindable
    /// properties and RelayCommands.
    /// </summary>
    public class CarCalculationViewModel : GeneralViewModel
    {
        /// <summary>
        /// Backing fields for Calculation, CarPrice and Calculation2; the CarPrice setter copies
        /// its value into both calculations.
        /// </summary>
        private CarCalculation _calculation;
        private double _CarPrice;
        private CarCalculation _calculation2;
        public CarCalculationViewModel()
        {
            // Both calculations start with licensing fees of 500 and Ctali of 950. IsCalculate
            // starts "Visible" and NoCalculate starts "Collapsed"; ToCalculate later swaps these
            // two values.
            Calculation = new CarCalculation();
            Calculation.LicensingFees = 500;
            Calculation.Ctali = 950;
            // Only messages sent with the PageView.CarCalculation token reach this view model. The
            // callback expects Calculation to exist, so Calculation is created just before this
            // line.
            Messenger.Default.Register<CarModel>(this, PageView.CarCalculation, CarModelSelectedCallBack);
            Calculation.IsCalculate = "Visible";
            Calculation.NoCalculate = "Collapsed";
            Calculation.BasicImg = "/Toolkit.Content/selectbtn.png";
            // Each plan is constructed with a reference to its owning calculation, and is given a
            // different InsuranceType.
            Calculation.InsuranceNo1 = new CommercialInsurance(Calculation);
            Calculation.InsuranceNo1.MInsuranceType = InsuranceType.Basic;
            Calculation.InsuranceNo2 = new CommercialInsurance(Calculation);
            Calculation.InsuranceNo2.MInsuranceType = InsuranceType.Economic;
            Calculation.InsuranceNo3 = new CommercialInsurance(Calculation);
            Calculation.InsuranceNo3.MInsuranceType = InsuranceType.Full;
            Calculation.InsuranceNo4 = new CommercialInsurance(Calculation);
            Calculation.InsuranceNo4.MInsuranceType = InsuranceType.Userdefined;
            Calculation.CarFullName = "请选择";
            // The second calculation gets the same starting values as the first, plus IsCredit, a
            // 0.3 first-pay rate and a 3-year term. The first calculation also sets BasicImg here,
            // but the second does not.
            Calculation2 = new CarCalculation();
            Calculation2.LicensingFees = 500;
            Calculation2.IsCredit = true;
            Calculation2.Ctali = 950;
            Calculation2.IsCalculate = "Visible";
            Calculation2.NoCalculate = "Collapsed";
            Calculation2.FirstPayRate = 0.3;
            Calculation2.PayYear = 3;
            Calculation2.InsuranceNo1 = new CommercialInsurance(Calculation2);
            Calculation2.InsuranceNo1.MInsuranceType = InsuranceType.Basic;
            Calculation2.InsuranceNo2 = new CommercialInsurance(Calculation2);
            Calculation2.InsuranceNo2.MInsuranceType = InsuranceType.Economic;
            Calculation2.InsuranceNo3 = new CommercialInsurance(Calculation2);
            Calculation2.InsuranceNo3.MInsuranceType = InsuranceType.Full;
            Calculation2.InsuranceNo4 = new CommercialInsurance(Calculation2);
            Calculation2.InsuranceNo4.MInsuranceType = InsuranceType.Userdefined;
            Calculation2.CarFullName = "请选择";
            // All four commands take an object parameter. The handlers read it through ToString(),
            // so a null parameter throws before any state changes.
            CalculateCommand = new RelayCommand<object>(ToCalculate);
            VISetCommand = new RelayCommand<object>(viSetCommand);
            SetYearCommand = new RelayCommand<object>(SetYear);
            SetFirstPayRateCommand = new RelayCommand<object>(SetFirstPayRate);
        }

        /// <summary>
        /// Parses the new rate with double.Parse, so text such as "0.3" works and non-numeric text
        /// throws before anything is recalculated. It then recalculates each plan whose IsShow is
        /// true. If more than one is shown, VISum ends up with the last one's value.
        /// </summary>
        private void SetFirstPayRate(object obj)
        {
            Calculation2.FirstPayRate = double.Parse(obj.ToString());
            if(Calculation2.InsuranceNo1.IsShow)
            {
                Calculation2.InsuranceNo1.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo1.VISum;
            }
            if (Calculation2.InsuranceNo2.IsShow)
            {
                Calculation2.InsuranceNo2.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo2.VISum;
            }
            if (Calculation2.InsuranceNo3.IsShow)
            {
                Calculation2.InsuranceNo3.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo3.VISum;
            }
            if (Calculation2.InsuranceNo4.IsShow)
            {
                Calculation2.InsuranceNo4.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo4.VISum;
            }
        }

        /// <summary>
        /// Same flow as SetFirstPayRate, but it parses an integer term with int.Parse. For example,
        /// "5" sets PayYear to 5, and every shown plan of Calculation2 is then recalculated.
        /// </summary>
        private void SetYear(object obj)
        {
            Calculation2.PayYear = int.Parse(obj.ToString());
            if (Calculation2.InsuranceNo1.IsShow)
            {
                Calculation2.InsuranceNo1.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo1.VISum;
            }
            if (Calculation2.InsuranceNo2.IsShow)
            {
                Calculation2.InsuranceNo2.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo2.VISum;
            }
            if (Calculation2.InsuranceNo3.IsShow)
            {
                Calculation2.InsuranceNo3.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo3.VISum;
            }
            if (Calculation2.InsuranceNo4.IsShow)
            {
                Calculation2.InsuranceNo4.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo4.VISum;
            }
        }

        /// <summary>
        /// Selects one insurance plan by name. Names without the "2" suffix act on Calculation, and
        /// names ending in "2" act on Calculation2. For the chosen calculation, only the matching
        /// plan is shown and only its button gets selectbtn.png. That plan is then recalculated
        /// before its VISum is copied, so the sum reflects the new state. An unrecognised name
        /// changes nothing. The null check covers only Calculation, even for the "2" names.
        /// </summary>
        private void viSetCommand(object obj)
        {
            if (Calculation == null)
            {
                return;
            }

            string packageName = obj.ToString();
            //基础
            if (packageName == "basic")
            {
                Calculation.InsuranceNo1.IsShow = true;
                Calculation.InsuranceNo2.IsShow = false;
                Calculation.InsuranceNo3.IsShow = false;
                Calculation.InsuranceNo4.IsShow = false;
                Calculation.BasicImg = "/Toolkit.Content/selectbtn.png";
                Calculation.EconomicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.FullImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.UserdefinedImg = "/Toolkit.Content/unselectbtn.png";
                // Calculate must run before VISum is read. If the order were reversed, the
                // calculation would keep the plan's previous total.
                Calculation.InsuranceNo1.Calculate();
                Calculation.VISum = Calculation.InsuranceNo1.VISum;
            }
            //经济
            else if (packageName == "economic")
            {
                Calculation.InsuranceNo1.IsShow = false;
                Calculation.InsuranceNo2.IsShow = true;
                Calculation.InsuranceNo3.IsShow = false;
                Calculation.InsuranceNo4.IsShow = false;
                Calculation.BasicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.EconomicImg = "/Toolkit.Content/selectbtn.png";
                Calculation.FullImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.UserdefinedImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.InsuranceNo2.Calculate();
                Calculation.VISum = Calculation.InsuranceNo2.VISum;
            }
            //全面
            else if (packageName == "full")
            {
                Calculation.InsuranceNo1.IsShow = false;
                Calculation.InsuranceNo2.IsShow = false;
                Calculation.InsuranceNo3.IsShow = true;
                Calculation.InsuranceNo4.IsShow = false;
                Calculation.BasicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.EconomicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.FullImg = "/Toolkit.Content/selectbtn.png";
                Calculation.UserdefinedImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.InsuranceNo3.Calculate();
                Calculation.VISum = Calculation.InsuranceNo3.VISum;
            }
            //用户自定义
            else if (packageName == "userdefined")
            {
                Calculation.InsuranceNo1.IsShow = false;
                Calculation.InsuranceNo2.IsShow = false;
                Calculation.InsuranceNo3.IsShow = false;
                Calculation.InsuranceNo4.IsShow = true;
                Calculation.BasicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.EconomicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.FullImg = "/Toolkit.Content/unselectbtn.png";
                Calculation.UserdefinedImg = "/Toolkit.Content/selectbtn.png";
                Calculation.InsuranceNo4.Calculate();
                Calculation.VISum = Calculation.InsuranceNo4.VISum;
            }
            //基础
            else if (packageName == "basic2")
            {
                // Mirror of the four branches above, applied to Calculation2, using the same
                // images and the same plan order.
                Calculation2.InsuranceNo1.IsShow = true;
                Calculation2.InsuranceNo2.IsShow = false;
                Calculation2.InsuranceNo3.IsShow = false;
                Calculation2.InsuranceNo4.IsShow = false;
                Calculation2.BasicImg = "/Toolkit.Content/selectbtn.png";
                Calculation2.EconomicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.FullImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.UserdefinedImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.InsuranceNo1.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo1.VISum;
            }
            //经济
            else if (packageName == "economic2")
            {
                Calculation2.InsuranceNo1.IsShow = false;
                Calculation2.InsuranceNo2.IsShow = true;
                Calculation2.InsuranceNo3.IsShow = false;
                Calculation2.InsuranceNo4.IsShow = false;
                Calculation2.BasicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.EconomicImg = "/Toolkit.Content/selectbtn.png";
                Calculation2.FullImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.UserdefinedImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.InsuranceNo2.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo2.VISum;
            }
            //全面
            else if (packageName == "full2")
            {
                Calculation2.InsuranceNo1.IsShow = false;
                Calculation2.InsuranceNo2.IsShow = false;
                Calculation2.InsuranceNo3.IsShow = true;
                Calculation2.InsuranceNo4.IsShow = false;
                Calculation2.BasicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.EconomicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.FullImg = "/Toolkit.Content/selectbtn.png";
                Calculation2.UserdefinedImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.InsuranceNo3.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo3.VISum;
            }
            //用户自定义
            else if (packageName == "userdefined2")
            {
                Calculation2.InsuranceNo1.IsShow = false;
                Calculation2.InsuranceNo2.IsShow = false;
                Calculation2.InsuranceNo3.IsShow = false;
                Calculation2.InsuranceNo4.IsShow = true;
                Calculation2.BasicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.EconomicImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.FullImg = "/Toolkit.Content/unselectbtn.png";
                Calculation2.UserdefinedImg = "/Toolkit.Content/selectbtn.png";
                Calculation2.InsuranceNo4.Calculate();
                Calculation2.VISum = Calculation2.InsuranceNo4.VISum;
            }
        }

        /// <summary>
        /// 购车保险方案选择
        /// </summary>
        public RelayCommand<object> VISetCommand { get; set; }

        /// <summary>
        /// 计算
        /// </summary>
        public RelayCommand<object> CalculateCommand { get; set; }

        /// <summary>
        /// 分期年限
        /// </summary>
        public RelayCommand<object> SetYearCommand { get; set; }

        /// <summary>
        /// Bound to SetFirstPayRate; the command parameter text must parse as a double, such as
        /// "0.3".
        /// </summary>
        public RelayCommand<object> SetFirstPayRateCommand { get; set; }

        /// <summary>
        /// Replacing the calculation raises change notification, so views rebind to the new object.
        /// The commands and the CarPrice setter always read the current instance.
        /// </summary>
        public CarCalculation Calculation
        {
            get
            {
                return _calculation;
            }
            set
            {
                _calculation = value;
                RaisePropertyChanged("Calculation");
            }
        }

        /// <summary>
        /// Setting the price copies the value into whichever calculations exist. For example,
        /// CarPrice = 125000 makes both Calculation.CarPrice and Calculation2.CarPrice 125000.
        /// </summary>
        public double CarPrice
        {
            get
            {
                return _CarPrice;
            }
            set
            {
                _CarPrice = value;
                if (Calculation != null)
                {
                    Calculation.CarPrice = CarPrice;
                }
                if (Calculation2 != null)
                {
                    Calculation2.CarPrice = CarPrice;
                }
                RaisePropertyChanged("CarPrice");
            }
        }
        /// <summary>
        /// 是否计算
        /// </summary>
        /// <param name="sender"></param>
        private void ToCalculate(object sender)
        {
            // A parameter of exactly "1" targets Calculation; any other text targets Calculation2.
            // A price of zero or less returns before any visibility change, so the panel stays in
            // its not-calculated state.
            if (sender.ToString() == "1")
            {
                if (Calculation.CarPrice <= 0)
                {
                    return;
                }
                // Forces the user-defined plan to be shown and recalculated, then swaps the two
                // visibility strings so the view shows the result state.
                viSetCommand("userdefined");
                Calculation.IsCalculate = "Collapsed";
                Calculation.NoCalculate = "Visible";
            }
            else
            {
                if (Calculation2.CarPrice <= 0)
                {
                    return;
                }
                viSetCommand("userdefined2");
                Calculation2.IsCalculate = "Collapsed";
                Calculation2.NoCalculate = "Visible";
            }
           
        }

        /// <summary>
        /// Handles a CarModel sent with the PageView.CarCalculation token. It returns early only
        /// when Calculation is null.
        /// </summary>
        private void CarModelSelectedCallBack(CarModel newModel)
        {
            if (Calculation == null)
            {
                return;
            }

            // Only the first calculation gets the name here. Calculation2 gets the same name at
            // the end of this method.
            Calculation.CarFullName = newModel.GetCarFullName();
            // Prices quoted in 万 are ten-thousands of yuan. For example, "12.5万" becomes 12.5 ×
            // 10000 = 125000. A price without 万, or one that fails to parse, leaves CarPrice
            // at 0 here, so an earlier car's price is not kept.
            CarPrice = 0;
            // Setting CarPrice to 0 just above already pushes 0 into both calculations through the
            // setter. A failed parse here therefore leaves both of them at 0 as well.
            if (newModel.CarReferPrice.Contains("万"))
            {
                double number;
                if (double.TryParse(newModel.CarReferPrice.Replace("万", ""), out number))
                {
                    CarPrice = number * 10000;
                }
            }

            // MinPrice is also in ten-thousands. For example, 8.98 becomes 89800. This is used
            // only when the reference price gave no usable price.
            if (CarPrice < 1)
            {
                // If MinPrice is also 0, CarPrice stays 0. Both ToCalculate calls below then
                // return early, and neither panel switches to its calculated state.
                CarPrice = newModel.MinPrice * 10000;
            }

            // Each call shows the results only when its calculation's price is above zero. That
            // calculation's user-defined plan is then computed inside ToCalculate.
            ToCalculate("1");
            ToCalculate("2");
            // These calls run even when the ToCalculate calls returned early on a zero price.
            // Either way, both calculations end with the user-defined plan selected and its VISum
            // refreshed for the new car.
            viSetCommand("userdefined");
            viSetCommand("userdefined2");
            Calculation2.CarFullName = newModel.GetCarFullName();
        }



        /// <summary>
        /// The second calculation's bindable property. It raises change notification on
        /// replacement, like Calculation, so the second panel rebinds to the new instance.
        /// </summary>
        public CarCalculation Calculation2
        {
            get
            {
                return _calculation2;
            }
            set
            {
                _calculation2 = value;
                RaisePropertyChanged("Calculation2");
            }
        }
    }
}
