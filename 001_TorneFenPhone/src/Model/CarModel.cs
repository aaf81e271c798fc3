/*
 * Holds one car trim's listing data and derives two display strings from it. GetCarFullName joins
 * the series name, the trim name and the year type, for example "S C 2款" from the values S, C and
 * 2. EnginePower builds a power-and-gearbox summary through GetEnginePower the first time it is
 * read and keeps it in _enginePower. CarName and CarID read and write the same values as Car_Name
 * and Car_ID, so setting either name changes both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using Newtonsoft.Json;
using System.Text;

namespace TorneFen.Phone.Model
{
    [Table]
    public class CarModel
    {
        #region 属性

        private string _enginePower;

        public string Car_Name { get; set; }

        public string Car_ID { get; set; }

        public string CarName
        {
            get { return Car_Name; }
            set { Car_Name = value; }
        }

        public string CarID
        {
            get { return Car_ID; }
            set { Car_ID = value; }
        }


        public string CarImg { get; set; }

        public double MinPrice { get; set; }

        public double MaxPrice { get; set; }

        public string AveragePrice { get; set; }

        public string CarReferPrice { get; set; }

        public string Car_YearType { get; set; }

        public string Engine_MaxPower { get; set; }

        public string UnderPan_ForwardGearNum { get; set; }

        public string Engine_ExhaustForFloat { get; set; }

        public string UnderPan_TransmissionType { get; set; }

        public string Car_SaleState { get; set; }

        public int SaleStatus { get; set; }

        public string SerialName { get; set; }


        #endregion

        public string GetCarFullName()
        {
            return string.Format("{0} {1} {2}款", SerialName, CarName, Car_YearType);
        }

        public string EnginePower
        {
            get
            {
                // The test treats an empty string like null, so a summary that came out empty is
                // rebuilt on every read; only non-empty text, computed or assigned, is reused.
                if (string.IsNullOrEmpty(_enginePower))
                {
                    _enginePower = GetEnginePower();
                }
                return _enginePower;
            }
            set 
            {
                _enginePower = value;
            }
        }

        private string GetEnginePower()
        {
            StringBuilder sb = new StringBuilder(16);
            int power = this.Engine_MaxPower.AsInt();
            // A power that is not positive is left out. Otherwise the cast truncates: 100 kW gives
            // 136.4 and appends "136马力 ", and 74 kW gives 101.04 and appends "101马力 ". The
            // trailing space separates this from the gearbox part.
            if (power > 0)
            {
                //每千瓦为 1.36 马力 根据软车的算法千瓦数乘1.36后加0.4 
                //解决转换不一致问题
                power = (int)(power * 1.36 + 0.4);
                sb.AppendFormat("{0}马力 ", power);
            }
            int levs = this.UnderPan_ForwardGearNum.AsInt();
            // With 5 gears and a transmission type of 手动 this appends 5档手动, so the full summary
            // reads "136马力 5档手动". When neither part applies, the result is an empty string.
            if (levs > 0)
            {
                sb.AppendFormat("{0}档{1}", levs, this.UnderPan_TransmissionType);
            }
            return sb.ToString();
        }
    }
}
