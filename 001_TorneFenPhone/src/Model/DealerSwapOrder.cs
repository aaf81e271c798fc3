/*
 * Extends the dealer inquiry form with trade-in details for the user's current car: purchase year
 * and month, plate city, mileage, model, new-car guide price and a remark. It inherits every
 * inquiry field and the same store-then-notify setters, so one object can carry both the new-car
 * request and the old-car data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Shell;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class DealerSwapOrder : DealerEnquiryOrder
    {
        /// <summary>
        /// Backing fields for the trade-in properties. The numbers start at zero, and _reCarID and
        /// _remark start as null, until the form sets them.
        /// </summary>
        private int _reCarBuyYear;
        private int _reCarBuyMonth;
        private int _reCityID;
        private int _miles;
        private string _reCarID;
        private double _carPrice;
        private string _remark;

        /// <summary>
        /// 旧车购买年份
        /// </summary>
        public int ReCarBuyYear
        {
            get { return _reCarBuyYear; }
            set
            {
                _reCarBuyYear = value;
                RaisePropertyChanged("ReCarBuyYear");
            }
        }

        /// <summary>
        /// 旧车购买月份
        /// </summary>
        public int ReCarBuyMonth
        {
            get { return _reCarBuyMonth; }
            set
            {
                _reCarBuyMonth = value;
                RaisePropertyChanged("ReCarBuyMonth");
            }
        }
        
        /// <summary>
        /// 旧车牌照城市
        /// </summary>
        public int ReCityID
        {
            get { return _reCityID; }
            set
            {
                _reCityID = value;
                RaisePropertyChanged("ReCityID");
            }
        }
        
        /// <summary>
        /// 行驶公里数
        /// </summary>
        public int Miles
        {
            // Mileage is a plain int with no range check, so zero or negative values are stored as
            // given.
            get { return _miles; }
            set
            {
                _miles = value;
                RaisePropertyChanged("Miles");
            }
        }

        /// <summary>
        /// 旧车车型ID
        /// </summary>
        public string ReCarID
        {
            // The old car's model id is kept as a string, unlike the inherited CarID, which is an
            // int.
            get { return _reCarID; }
            set
            {
                _reCarID = value;
                RaisePropertyChanged("ReCarID");
            }
        }

        /// <summary>
        /// 新车指导价
        /// </summary>
        public double CarPrice
        {
            get { return _carPrice; }
            set
            {
                _carPrice = value;
                RaisePropertyChanged("CarPrice");
            }
        }

        /// <summary>
        /// 旧车备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set
            {
                _remark = value;
                RaisePropertyChanged("Remark");
            }
        }
    }
}
