/*
 * Represents one picker choice (Param, Key, Value) and routes a selection to the right model.
 * Which collaborator is set depends on the constructor: the CarCalculation one serves the Ctali
 * and UsageTax params, and the CommercialInsurance one serves the insurance params. SetData relies
 * on Param matching the constructor that was used. After an insurance pick, the item shows the
 * premium computed for it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight;

namespace TorneFen.Phone.Model
{
    public class ListPickerData : ObservableObject
    {
        CommercialInsurance insurance;

        public ListPickerData(CommercialInsurance insurance)
        {
            this.insurance = insurance;
        }
        CarCalculation calculation;
        public ListPickerData(CarCalculation calculation)
        {
            this.calculation = calculation;
        }
        //移除光标回调
        public void SetData()
        {         
            double dValue = 0;
            // A Value that does not parse as a number is ignored, and nothing changes.
            if(Param=="Ctali")
            {
                if (!double.TryParse(Value, out dValue))
                {
                    return;
                }
                calculation.SetData(Param, dValue);                
            }
            else if (Param == "UsageTax")
            {
                if (calculation.DicUsageTax.ContainsKey(Key))
                {
                    // Prorates the amount by the remaining months, including the current one: with
                    // an amount of 480 in July, 480 × 6 / 12 = 240; in January the full amount
                    // applies.
                    dValue = calculation.DicUsageTax[Key] * (13 - DateTime.Now.Month) / 12;
                    // The int cast truncates any fraction; the item's Value then shows the
                    // prorated tax.
                    calculation.UsageTax = (int)dValue;
                    Value = calculation.UsageTax.ToString();
                }
            }
            else
            {
                // The insurance records this item and recalculates before the premium is read back
                // into Value.
                insurance.SetData(Param, this);
                if (Param == "No9")
                {
                    Value = insurance.VINO9.ToString();
                }
                if (Param == "No3")
                {
                    Value = insurance.VINO3.ToString();
                }
                if (Param == "No7")
                {
                    Value = insurance.VINO7.ToString();
                }
                if (Param == "No8")
                {
                    Value = insurance.VINO8.ToString();
                }
            }
        }

        private string _param;
        public string Param
        {
            get
            {
                return _param;
            }
            set
            {
                _param = value;
                RaisePropertyChanged("Param");
            }
        }
        private string _key;
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
                RaisePropertyChanged("Key");
            }
        }
        private string _value;
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

    }
}
