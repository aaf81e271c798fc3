/*
 * Holds the form a user fills in to ask a dealer for a price, with car, dealer, city and contact
 * fields. Each bindable property stores its backing field and then raises PropertyChanged under
 * its own name. There is no equality check, so bound views refresh even when the same value is
 * assigned again. Channe and SerialID are plain auto-properties and raise no notification.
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
    public class DealerEnquiryOrder : ObservableObject
    {
        /// <summary>
        /// Backing fields for the notifying properties. The strings other than _username and
        /// _userMobile start as null, and the numbers start at zero, until they are assigned.
        /// </summary>
        private int _typeID;
        private int _dealerID;
        private string _userMobile;
        private string _userGender;
        private string _username;
        private int _carID;
        private string _carName;
        private int _cityID;
        private string _dealerName;
        private bool _hasSms;

        /// <summary>
        /// Name and mobile start as empty strings rather than null, so code that reads them before
        /// the user types sees empty text.
        /// </summary>
        public DealerEnquiryOrder()
        {
            _username = string.Empty;
            _userMobile = string.Empty;
        }

        /// <summary>
        /// 填写价格的地方（1：参考价询价；  2：指导价询价；  3：商家论坛询价；  4：商家优惠列表询价 ； 5：SPA优惠询价 ； 6：车型商家报价询价；  7：商家优惠列表报价询价 ； 8SPA优惠询价报价询价 ； 9车型商家报价询价；10：车型商家报价咨询；11：车型商家优惠咨询；12：商家优惠列表优惠咨询；13：SPA优惠优惠咨询；14：商家车型目录；经销商名+询价；19：商家车型目录；28：车型报价报价优惠卡询价）新增2 ：ipad询价、3：手机询价
        ///Channel：针对通用询价  IPad  Ipone Wp7   Android
        /// </summary>
        public string Channe { get; set; }

        /// <summary>
        /// 因为库里面是ID 所以这个是SerialID
        /// 列名:Cre_SerialId
        /// </summary>
        public int SerialID { get; set; }

        public int TypeID
        {
            get { return _typeID; }
            set
            {
                // The field is written before RaisePropertyChanged, so handlers that read TypeID
                // during the event already see the new value. Every other setter here keeps the
                // same order.
                _typeID = value;
                RaisePropertyChanged("TypeID");
            }
        }

        public int DealerID
        {
            get { return _dealerID; }
            set
            {
                _dealerID = value;
                RaisePropertyChanged("DealerID");
            }
        }

        /// <summary>
        /// The mobile number is kept as a string, so leading zeros or a prefix survive. No format
        /// check is made when it is assigned.
        /// </summary>
        public string UserMobile
        {
            get { return _userMobile; }
            set
            {
                _userMobile = value;
                RaisePropertyChanged("UserMobile");
            }
        }

        public string UserGender
        {
            get { return _userGender; }
            set
            {
                _userGender = value;
                RaisePropertyChanged("UserGender");
            }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                RaisePropertyChanged("Username");
            }
        }

        public int CarID
        {
            get { return _carID; }
            set
            {
                _carID = value;
                RaisePropertyChanged("CarID");
            }
        }

        public string CarName
        {
            get { return _carName; }
            set
            {
                _carName = value;
                RaisePropertyChanged("CarName");
            }
        }

        public int CityID
        {
            get { return _cityID; }
            set
            {
                _cityID = value;
                RaisePropertyChanged("CityID");
            }
        }

        public string DealerName
        {
            get { return _dealerName; }
            set
            {
                _dealerName = value;
                RaisePropertyChanged("DealerName");
            }
        }

        /// <summary>
        /// 是否勾选订阅
        /// </summary>
        public bool HasSms
        {
            get { return _hasSms; }
            set
            {
                _hasSms = value;
                RaisePropertyChanged("HasSms");
            }
        }
    }
}
