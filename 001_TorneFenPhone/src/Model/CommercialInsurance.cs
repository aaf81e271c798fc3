/*
 * Computes a commercial car insurance premium for one of four plans from the price and Ctali of a
 * CarCalculation that is shared with the rest of the calculator. Picker items call back into
 * SetData, which stores the chosen item in ParamKey under its param name and recalculates.
 * Calculate picks the plan method by MInsuranceType; each plan fills VINO1 to VINO9, computing
 * VINO9 first because No5 and No6 derive from it, writes some computed premiums back into the
 * stored picker items and sums a plan-specific subset into VISum. Every switch setter
 * recalculates, so one cascading change runs Calculate several times.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight;

namespace TorneFen.Phone.Model
{
    public class CommercialInsurance : ObservableObject
    {
        /// <summary>
        /// Shared with the car calculation: it supplies CarPrice and Ctali for every premium and
        /// receives the total when IsShow is set.
        /// </summary>
        CarCalculation calculation;
        public CommercialInsurance(CarCalculation calculation)
        {
            this.calculation = calculation;
        }
        /// <summary>
        /// Holds the last picked item for each param name (No3, No7, No8, No9). Plan methods read a
        /// choice's Key or Value from here and write the computed premium back into the same item.
        /// A missing entry means nothing has been picked yet, and each plan then falls back to a
        /// default or leaves the previous premium in place.
        /// </summary>
        Dictionary<string, ListPickerData> ParamKey = new Dictionary<string, ListPickerData>();

        /// <summary>
        /// Set by the owner of this plan; nothing in this class changes it.
        /// </summary>
        bool _IsShow;
        public bool IsShow
        {
            get
            {
                return _IsShow;
            }
            set
            {
                _IsShow = value;
                RaisePropertyChanged("IsShow");
            }
        }

        /// <summary>
        /// Chooses the plan in Calculate. It is a public field with no notification, so changing it
        /// has no effect until the next Calculate call. A value matching none of the four plans
        /// gives a total of 0.
        /// </summary>
        public InsuranceType MInsuranceType;//保险类型

        double vISum;

        /// <summary>
        /// Each plan method first sets this to 0 and then to its sum, and Calculate sets it once
        /// more, so bindings receive several change notifications per calculation, ending with the
        /// same final value.
        /// </summary>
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
            }
        }


        /// <summary>
        /// Premiums per coverage, named by their No number. They persist across calculations, so
        /// any premium that a pass does not recompute keeps its earlier value.
        /// </summary>
        double vINO9;

        public double VINO9
        {
            get { return vINO9; }
            set
            {
                vINO9 = value;
                RaisePropertyChanged("VINO9");
            }
        }
        double vINO1;

        public double VINO1
        {
            get { return vINO1; }
            set
            {
                vINO1 = value;
                RaisePropertyChanged("VINO1");
            }
        }
        double vINO2;

        public double VINO2
        {
            get { return vINO2; }
            set
            {
                vINO2 = value;
                RaisePropertyChanged("VINO2");
            }
        }
        double vINO3;

        public double VINO3
        {
            get { return vINO3; }
            set
            {
                vINO3 = value;
                RaisePropertyChanged("VINO3");
            }
        }
        double vINO4;

        public double VINO4
        {
            get { return vINO4; }
            set
            {
                vINO4 = value;
                RaisePropertyChanged("VINO4");
            }
        }
        double vINO5;

        public double VINO5
        {
            get { return vINO5; }
            set
            {
                vINO5 = value;
                RaisePropertyChanged("VINO5");
            }
        }
        double vINO6;

        public double VINO6
        {
            get { return vINO6; }
            set
            {
                vINO6 = value;
                RaisePropertyChanged("VINO6");
            }
        }
        double vINO7;

        public double VINO7
        {
            get { return vINO7; }
            set
            {
                vINO7 = value;
                RaisePropertyChanged("VINO7");
            }
        }
        double vINO8;

        public double VINO8
        {
            get { return vINO8; }
            set
            {
                vINO8 = value;
                RaisePropertyChanged("VINO8");
            }
        }

        /// <summary>
        /// Built with the CarCalculation constructor, so picking one of these runs the UsageTax
        /// path of ListPickerData.SetData rather than the insurance path. Each read creates a new
        /// list of new items.
        /// </summary>
        public List<ListPickerData> ListPickerDataListPickerDataUsageTax
        {
            get
            {
                List<ListPickerData> List=new List<ListPickerData>();
                List.Add(new ListPickerData(calculation) { Value = "75", Key = "1.0L(含以下)", Param = "UsageTax" });
                List.Add(new ListPickerData(calculation) { Value = "105", Key = "1.0-1.6L(含)", Param = "UsageTax" });
                List.Add(new ListPickerData(calculation) { Value = "120", Key = "1.6L-2.0(含)", Param = "UsageTax" });
                List.Add(new ListPickerData(calculation) { Value = "225", Key = "2.0L-2.5(含)", Param = "UsageTax" });
                List.Add(new ListPickerData(calculation) { Value = "480", Key = "2.5L-3.0", Param = "UsageTax" });
                List.Add(new ListPickerData(calculation) { Value = "870", Key = "3.0L-4.0", Param = "UsageTax" });
                List.Add(new ListPickerData(calculation) { Value = "1320", Key = "4.0以上", Param = "UsageTax" });
         
                return List;
            }
        }

        /// <summary>
        /// The shown Values equal the DicNO91 amounts; once an item is picked, recalculation
        /// replaces its Value with the amount from whichever table Ctali selects.
        /// </summary>
        public List<ListPickerData> ListPickerDataListPickerDataNO9
        {
            get
            {
                List<ListPickerData> List = new List<ListPickerData>();
                List.Add(new ListPickerData(this) { Value = "0", Key = "关", Param = "No9" });
                List.Add(new ListPickerData(this) { Value = "516", Key = "5万", Param = "No9" });
                List.Add(new ListPickerData(this) { Value = "746", Key = "10万", Param = "No9" });
                List.Add(new ListPickerData(this) { Value = "924", Key = "20万", Param = "No9" });
                List.Add(new ListPickerData(this) { Value = "1252", Key = "50万", Param = "No9" });
                List.Add(new ListPickerData(this) { Value = "1630", Key = "100万", Param = "No9" });

                return List;
            }
        }

        /// <summary>
        /// No9 premiums used when Ctali is 950; see No9Calculate.
        /// </summary>
        private Dictionary<string, string> DicNO91
        {
            get
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("关", "0");//No9
                dic.Add("5万", "516");//No9
                dic.Add("10万", "746");//No9
                dic.Add("20万", "924");//No9
                dic.Add("50万", "1252");//No9
                dic.Add("100万", "1630");//No9
                return dic;
            }
        }
        /// <summary>
        /// No9 premiums used for any other Ctali; for example, 20万 costs 821 here against 924 in
        /// DicNO91.
        /// </summary>
        private Dictionary<string, string> DicNO92
        {
            get
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("关", "0");//No9
                dic.Add("5万", "478");//No9
                dic.Add("10万", "674");//No9
                dic.Add("20万", "821");//No9
                dic.Add("50万", "1094");//No9
                dic.Add("100万", "1425");//No9
                return dic;
            }
        }

        /// <summary>
        /// After a pick, recalculation overwrites Value with the price-based premium from
        /// No3Calculate, so the listed 478 and 120 are only the initial text.
        /// </summary>
        public List<ListPickerData> ListPickerDataListPickerDataNO3
        {
            get
            {
                List<ListPickerData> List = new List<ListPickerData>();
                List.Add(new ListPickerData(this) { Value = "0", Key = "关", Param = "No3" });
                List.Add(new ListPickerData(this) { Value = "478", Key = "进口", Param = "No3" });
                List.Add(new ListPickerData(this) { Value = "120", Key = "国产", Param = "No3" });
                return List;
            }
        }

        /// <summary>
        /// Rates that No3Calculate multiplies by the car price. The keys must match the No3 picker
        /// keys, because a missing key makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> DicNO3
        {
            get
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("关", "0");//No3
                dic.Add("进口", "0.0025");
                dic.Add("国产", "0.0015");
                return dic;
            }
        }

        /// <summary>
        /// Here Value is the premium itself, 50 per seat; the plan methods parse
        /// ParamKey["No7"].Value directly rather than looking up the key.
        /// </summary>
        public List<ListPickerData> ListPickerDataListPickerDataNO7
        {
            get
            {
                List<ListPickerData> List = new List<ListPickerData>();
                List.Add(new ListPickerData(this) { Value = "0", Key = "关", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "50", Key = "1人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "100", Key = "2人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "150", Key = "3人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "200", Key = "4人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "250", Key = "5人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "300", Key = "6人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "350", Key = "7人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "400", Key = "8人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "450", Key = "9人", Param = "No7" });
                List.Add(new ListPickerData(this) { Value = "500", Key = "10人", Param = "No7" });
                return List;
            }
        }

        /// <summary>
        /// The listed Values equal the under-300000 price tier of No8Calculate; recalculation
        /// replaces them with the tier that matches the actual price.
        /// </summary>
        public List<ListPickerData> ListPickerDataListPickerDataNO8
        {
            get
            {
                List<ListPickerData> List = new List<ListPickerData>();
                List.Add(new ListPickerData(this) { Value = "0", Key = "关", Param = "No8" });
                List.Add(new ListPickerData(this) { Value = "400", Key = "2千", Param = "No8" });
                List.Add(new ListPickerData(this) { Value = "570", Key = "5千", Param = "No8" });
                List.Add(new ListPickerData(this) { Value = "760", Key = "1万", Param = "No8" });
                List.Add(new ListPickerData(this) { Value = "1140", Key = "2万", Param = "No8" });
                return List;
            }
        }

        /// <summary>
        /// Records the picked item, replacing any earlier pick for the same param, and
        /// recalculates. A No9 pick also goes through the SwitchNO5 and SwitchNO6 setters, so it
        /// runs Calculate three times; only the last run, with both switches and the pick in place,
        /// reflects the full state.
        /// </summary>
        public void SetData(string Param, ListPickerData item)
        {
            if (ParamKey.ContainsKey(Param))
            {
                ParamKey[Param] = item;
            }
            else
            {
                ParamKey.Add(Param, item);
            }
            // Turning No9 off also turns off No5 and No6, which derive from it; any other No9
            // choice turns them back on.
            if (Param == "No9")
            {
                if (item.Key == "关")
                {
                    SwitchNO5 = false;
                    SwitchNO6 = false;
                }
                else
                {
                    SwitchNO5 = true;
                    SwitchNO6 = true;
                }
            }
            // Runs even when the switch setters have already recalculated, so picks for No3, No7
            // and No8 also update the total.
            Calculate();
        }

        /// <summary>
        /// Writes the result both to VISum here and to calculation.VISum; keep both assignments,
        /// since the car calculation shows its own total. Only the shown plan writes the car
        /// calculation's total, since the price and Ctali setters recalculate all four plans.
        /// </summary>
        public void Calculate()
        {
            double dVISum = 0;
            if (MInsuranceType == InsuranceType.Basic)//基本险
            {
                dVISum = BasicCalculate();
            }
            else if (MInsuranceType == InsuranceType.Economic)//经济险
            {
                dVISum = EconomicCalculate();
            }
            else if (MInsuranceType == InsuranceType.Full)//全险
            {
                dVISum = FullCalculate();
            }
            else if (MInsuranceType == InsuranceType.Userdefined)//自定义
            {
                dVISum = UserdefinedCalculate();
            }
            // This final assignment is what the bindings see last; the plan methods already set
            // VISum as a side effect.
            VISum = dVISum;
            if (IsShow)
            {
                calculation.VISum = dVISum;
            }

        }

        /// <summary>
        /// 基本险
        /// </summary>
        /// <returns></returns>
        private double BasicCalculate()
        {
            // Basic plan: fixed inputs (国产 for No3, 50 for No7, 5千 for No8) are used instead of
            // the user's picks, while No9 still follows its pick.
            VISum = 0;
            if (ParamKey.ContainsKey("No9"))
            {
                 // The picked No9 item's Value is overwritten with the premium from the table that
                 // Ctali selects.
                 VINO9 = No9Calculate(ParamKey["No9"].Key);//获取险种9的数值
                ParamKey["No9"].Value = VINO9.ToString();
            }
            VINO1 = No1Calculate();//得到险种1的保险费       
            VINO2 = No2Calculate();//得到险种2的保险费       
            VINO3 = No3Calculate("国产");//得到险种3的保险费       
            VINO4 = No4Calculate();//得到险种4的保险费       
            // No5 and No6 are both derived from VINO9, so a zero No9 premium zeroes them too.
            if (VINO9 == 0)
            {
                VINO5 = 0;
                VINO6 = 0;
            }
            else
            {
                VINO5 = No5Calculate();//得到险种5的保险费      
                VINO6 = No6Calculate();//得到险种6的保险费       
            }
            VINO7 = No7Calculate("50");//得到险种7的保险费       
            VINO8 = No8Calculate("5千");//得到险种8的保险费       

            // Only VINO9 and VINO1 make up the basic total; the other premiums are still computed
            // for display. Example: VINO9 674 and VINO1 2182 give 2856.
            VISum = VINO9 + VINO1;
            return VISum;

        }

        /// <summary>
        /// 经济险
        /// </summary>
        /// <returns></returns>
        private double EconomicCalculate()
        {
            // Economic plan: uses the user's No3, No7 and No9 picks but a fixed 5千 for No8.
            VISum = 0;//保费设为0
            if (ParamKey.ContainsKey("No9"))
            {
                VINO9 = No9Calculate(ParamKey["No9"].Key);//获取险种9的数值
                ParamKey["No9"].Value = VINO9.ToString();
            }
            VINO1 = No1Calculate();//得到险种1的保险费
            VINO2 = No2Calculate();//得到险种2的保险费
            if (ParamKey.ContainsKey("No3"))
            {
                VINO3 = No3Calculate(ParamKey["No3"].Key);//得到险种3的保险费
                ParamKey["No3"].Value = VINO3.ToString();
            }
            VINO4 = No4Calculate();//得到险种4的保险费
            if (VINO9 == 0)
            {
                VINO5 = 0;
                VINO6 = 0;
            }
            else
            {
                VINO5 = No5Calculate();//得到险种5的保险费
                VINO6 = No6Calculate();//得到险种6的保险费 

            }
            if (ParamKey.ContainsKey("No7"))
            {
                VINO7 = No7Calculate(ParamKey["No7"].Value);//得到险种7的保险费
            }
            else
            {
                // With no No7 pick yet, the one-seat premium of 50 is assumed.
                VINO7 = 50;
            }
            // The fixed 5千 premium is written into any picked No8 item, so the No8 picker shows
            // the 5千 tier whatever key was chosen.
            VINO8 = No8Calculate("5千");//得到险种8的保险费
            if (ParamKey.ContainsKey("No8"))
            {
                ParamKey["No8"].Value = VINO8.ToString();
            }
            // The economic total leaves out VINO4, VINO6 and VINO8, although they are computed.
            VISum = VINO9 + VINO1 + VINO2 + VINO3 + VINO5 + VINO7;
            return VISum;
        }

        /// <summary>
        /// 全险
        /// </summary>
        /// <returns></returns>
        private double FullCalculate()
        {
            // Full plan: same inputs as the economic plan, except that No8 follows the user's
            // pick.
            VISum = 0;//保费设为0
            if (ParamKey.ContainsKey("No9"))
            {
                VINO9 = No9Calculate(ParamKey["No9"].Key);//获取险种9的数值
                ParamKey["No9"].Value = VINO9.ToString();
            }
            VINO1 = No1Calculate();//得到险种1的保险费
            VINO2 = No2Calculate();//得到险种2的保险费
            if (ParamKey.ContainsKey("No3"))
            {
                VINO3 = No3Calculate(ParamKey["No3"].Key);//得到险种3的保险费
                ParamKey["No3"].Value = VINO3.ToString();
            }
            VINO4 = No4Calculate();//得到险种4的保险费
            if (VINO9 == 0)
            {
                VINO5 = 0;
                VINO6 = 0;
            }
            else
            {
                VINO5 = No5Calculate();//得到险种5的保险费
                VINO6 = No6Calculate();//得到险种6的保险费 
            }
            if (ParamKey.ContainsKey("No7"))
            {
                VINO7 = No7Calculate(ParamKey["No7"].Value);//得到险种7的保险费
            }
            else
            {
                VINO7 = 50;
            }
            // Without a No8 pick, VINO8 is not recomputed and keeps its earlier value.
            if (ParamKey.ContainsKey("No8"))
            {
                VINO8 = No8Calculate(ParamKey["No8"].Key);//得到险种8的保险费
                ParamKey["No8"].Value =VINO8.ToString();
            }
            // All nine premiums count here.
            VISum = VINO9 + VINO1 + VINO2 + VINO4 + VINO3 + VINO5 + VINO6 + VINO7 + VINO8;
            return VISum;
        }

        /// <summary>
        /// 自定义
        /// </summary>
        /// <returns></returns>
        private double UserdefinedCalculate()
        {
            // User-defined plan: No1, No2, No4, No5, No6 and No8 are gated by their switches,
            // while No3, No7 and No9 are controlled only through their pickers, whose 关 choice
            // yields 0.
            VISum = 0;//保费设为0

            if (ParamKey.ContainsKey("No9"))
            {
                VINO9 = No9Calculate(ParamKey["No9"].Key);//获取险种9的数值
                ParamKey["No9"].Value = VINO9.ToString();
            }

            if (SwitchNO1)
            {
                VINO1 = No1Calculate();//得到险种1的保险费
            }
            else
            {
                VINO1 = 0;
            }

            if (SwitchNO2)
            {
                VINO2 = No2Calculate();//得到险种2的保险费
            }
            else
            {
                VINO2 = 0;
            }

            if (ParamKey.ContainsKey("No3"))
            {
                VINO3 = No3Calculate(ParamKey["No3"].Key);//得到险种3的保险费
                ParamKey["No3"].Value = VINO3.ToString();
            }
            if (SwitchNO4)
            {
                VINO4 = No4Calculate();//得到险种4的保险费
            }
            else
            {
                VINO4 = 0;
            }

            // Here No5 and No6 follow their switches alone, not VINO9; SetData switches both off
            // when No9 is 关.
            if (SwitchNO5)
            {
                VINO5 = No5Calculate();//得到险种5的保险费
            }
            else {
                VINO5 = 0;
            }


            if (SwitchNO6)
            {
                VINO6 = No6Calculate();//得到险种6的保险费 
            }
            else
            {
                VINO6 = 0;
            }
            if (ParamKey.ContainsKey("No7"))
            {
                VINO7 = No7Calculate(ParamKey["No7"].Value);//得到险种7的保险费
            }
            else
            {
                VINO7 = 50;
            }

            // With the switch on but no No8 pick, VINO8 keeps its earlier value.
            if (SwitchNO8)
            {
                if (ParamKey.ContainsKey("No8"))
                {
                    VINO8 = No8Calculate(ParamKey["No8"].Key);//得到险种8的保险费
                    ParamKey["No8"].Value = VINO8.ToString();
                }
            }
            else
            {
                VINO8 = 0;
            }
            VISum = VINO9 + VINO1 + VINO2 + VINO3 + VINO4 + VINO5 + VINO6 + VINO7 + VINO8;

            return VISum;
        }


        /// <summary>
        /// The switches are public fields as well as properties; only the property setters notify
        /// and recalculate. They affect only the user-defined plan.
        /// </summary>
        public bool _SwitchNO1 = true;

        public bool SwitchNO1
        {
            get { return _SwitchNO1; }
            set
            {
                _SwitchNO1 = value;
                RaisePropertyChanged("SwitchNO1");
                // Turning No1 off forces No2, No5 and No8 off. Each of those setters recalculates,
                // and this setter recalculates once more at the end.
                if (!_SwitchNO1)
                {
                    SwitchNO2 = false;
                    SwitchNO5 = false;
                    SwitchNO8 = false;
                }
                else
                {
                    SwitchNO2 = true;
                    // No5 comes back only when a No9 premium exists, matching the rule SetData
                    // applies.
                    if (VINO9 != 0)
                    {
                        SwitchNO5 = true;
                    }
                    SwitchNO8 = true;
                }
                Calculate();
            }
        }

        /// <summary>
        /// Like the others, this setter recalculates immediately, so toggling the switch updates
        /// the total at once.
        /// </summary>
        public bool _SwitchNO2 = true;
        public bool SwitchNO2
        {
            get { return _SwitchNO2; }
            set
            {
                _SwitchNO2 = value;
                RaisePropertyChanged("SwitchNO2");
                Calculate();
            }
        }


        public bool _SwitchNO4 = true;
        public bool SwitchNO4
        {
            get { return _SwitchNO4; }
            set
            {
                _SwitchNO4 = value;
                RaisePropertyChanged("SwitchNO4");
                Calculate();
            }
        }

        public bool _SwitchNO5 = true;
        public bool SwitchNO5
        {
            get { return _SwitchNO5; }
            set
            {
                _SwitchNO5 = value;
                RaisePropertyChanged("SwitchNO5");
                Calculate();
            }
        }

        public bool _SwitchNO6 = true;
        public bool SwitchNO6
        {
            get { return _SwitchNO6; }
            set
            {
                _SwitchNO6 = value;
                RaisePropertyChanged("SwitchNO6");
                Calculate();
            }
        }

        public bool _SwitchNO8 = true;
        public bool SwitchNO8
        {
            get { return _SwitchNO8; }
            set
            {
                _SwitchNO8 = value;
                RaisePropertyChanged("SwitchNO8");
                Calculate();
            }
        }

        /// <summary>
        /// 车辆损失险
        /// </summary>
        /// <returns></returns>
        private double No1Calculate()
        {
            // Car damage premium: a base of 459 when Ctali is 950, otherwise 550, plus 1.088% of
            // the price, rounded.
            double result = 0;
            int rounded = 0;
            // Adding 0.5 before the int cast rounds half up for positive prices; for example,
            // 150000 × 0.01088 = 1632 gives result = 550 + 1632 = 2182 when Ctali is not 950.
            rounded = (int)(calculation.CarPrice * 0.01088 + 0.5);//取四舍五入后的数
            if (calculation.Ctali == 950)
            {
                result = 459 + rounded;
            }
            else
            {
                result = 550 + rounded;
            }
            return result;
        }
        /// <summary>
        /// 全车盗抢险
        /// </summary>
        /// <returns></returns>
        private double No2Calculate()
        {
            // Theft premium. Example with Ctali not 950 and price 150000: 150000 × 0.00374 = 561,
            // so 119 + 561 = 680. With Ctali 950: 675.75 rounds to 676, giving 778.
            double result = 0;
            int rounded = 0;
            if (calculation.Ctali == 950)
            {
                rounded = (int)(calculation.CarPrice * 0.004505 + 0.5);//取四舍五入后的数
                result = 102 + rounded;
            }
            else
            {
                rounded = (int)(calculation.CarPrice * 0.00374 + 0.5);//取四舍五入后的数
                result = 119 + rounded;
            }
            return result;
        }
        /// <summary>
        /// 玻璃单独破碎险
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double No3Calculate(string key)
        {
            // result first receives the parsed rate and is then replaced by the rounded premium;
            // an unparsable rate leaves rounded at 0. Example: 进口 at price 200000 gives 200000 ×
            // 0.0025 = 500.
            double result = 0;
            int rounded = 0;
            if (double.TryParse(DicNO3[key], out result))
            {
                rounded = (int)(calculation.CarPrice * result + 0.5);//取四舍五入后的数
            }
            result = rounded;
            return result;
        }

        /// <summary>
        /// 火灾.爆炸自燃损失
        /// </summary>
        /// <returns></returns>
        private double No4Calculate()
        {
            // Example: price 150000 × 0.0015 = 225.
            double result = 0;
            int rounded = 0;
            rounded = (int)(calculation.CarPrice * 0.0015 + 0.5);//取四舍五入后的数
            result = rounded;
            return result;
        }

        /// <summary>
        ///  无车责任险
        /// </summary>
        /// <returns></returns>
        private double No5Calculate()
        {
            // Reads VINO9 and VINO1 as they stand, so they must be computed earlier in the same
            // pass. Example: (674 + 2182) × 0.2 = 571.2, rounded to 571.
            double result = 0;
            int rounded = 0;
            rounded = (int)((VINO9 + VINO1) * 0.2 + 0.5);//取四舍五入后的数
            result = rounded;
            return result;
        }

        /// <summary>
        /// 不计免赔特约险
        /// </summary>
        /// <returns></returns>
        private double No6Calculate()
        {
            double result = 0;
            int rounded = 0;
            // Example: 674 × 0.2 = 134.8, rounded to 135.
            rounded = (int)(VINO9 * 0.2 + 0.5);//取四舍五入后的数
            result = rounded;
            return result;
        }

        /// <summary>
        /// 车上人员责任险
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double No7Calculate(string value)
        {
            int result = 0;
            // A non-numeric value leaves result at 0 and returns 0.
            Int32.TryParse(value, out result);
            return result;
        }

        /// <summary>
        /// 不计免赔特约险*自定义险*细节None
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double No8Calculate(string key)
        {
            // Price tiers: below 300000, above 500000, and a middle band that includes both 300000
            // and 500000. Example: 1万 at price 400000 returns 1170.
            if (key == "关")
            {
                return 0;
            }
            switch (key)
            {

                case "2千":
                    if (calculation.CarPrice < 300000)
                    {
                        return 400;
                    }
                    else if (calculation.CarPrice > 500000)
                    {
                        return 850;
                    }
                    else {
                        return 585;
                    }
                case "5千":
                    if (calculation.CarPrice < 300000)
                    {
                        return 570;
                    }
                    else if (calculation.CarPrice > 500000)
                    {
                        return 1100;
                    }
                    else {
                        return 900;
                    }
                case "1万":
                    if (calculation.CarPrice < 300000)
                    {
                        return 760;
                    }
                    else if (calculation.CarPrice > 500000)
                    {
                        return 1500;
                    }
                    else {
                        return 1170;
                    }
                case "2万":
                    if (calculation.CarPrice < 300000)
                    {
                        return 1140;
                    }
                    else if (calculation.CarPrice > 500000)
                    {
                        return 2250;
                    }
                    else {
                        return 1780;
                    }

            }
            // Any key outside the four listed amounts gives 0.
            return 0;
        }

        /// <summary>
        /// 自定义险
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double No9Calculate(string key)
        {
            // The table follows Ctali: 10万 gives 746 when Ctali is 950 and 674 otherwise; a key
            // found in neither table gives 0.
            double result = 0;
            if (calculation.Ctali == 950)
            {
                if (DicNO91.ContainsKey(key))
                {
                    double.TryParse(DicNO91[key], out result);
                }
            }
            else
            {
                if (DicNO92.ContainsKey(key))
                {
                    double.TryParse(DicNO92[key], out result);
                }
            }
            return result;
        }


    }


}
