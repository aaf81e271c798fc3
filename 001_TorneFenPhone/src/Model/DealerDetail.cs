/*
 * Describes a dealer as a LINQ to SQL row for the phone's local database, indexed by CreatedOn
 * descending, and also notifies bindings through ObservableObject. The version column lets LINQ to
 * SQL detect conflicting updates. CityID has no Column attribute, so it is not stored.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Device.Location;
using Microsoft.Phone.Shell;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Microsoft.Phone.Data.Linq.Mapping;

namespace TorneFen.Phone.Model
{
    [Table]
    [Index(Columns = "CreatedOn DESC")]
    public class DealerDetail : ObservableObject
    {
        private string _callCenterNumber;

        [Column(IsVersion = true)]
        protected Binary _version;

        [Column(IsPrimaryKey = true)]
        public int DealerID { get; set; }

        [Column]
        public string DealerName { get; set; }

        [Column]
        public string DealerFullName { get; set; }

        [Column]
        public string DealerSaleAddr { get; set; }

        public int CityID { get; set; }

        [Column]
        public string CallCenterNumber
        {
            get
            {
                // When no number was set, the first '$'-separated part of DealerTel is used, so
                // "111$222" yields "111". This fallback is returned without being written into
                // _callCenterNumber.
                if(string.IsNullOrEmpty(_callCenterNumber) && !string.IsNullOrEmpty(DealerTel))
                {
                    return DealerTel.Split('$')[0];
                }
                return _callCenterNumber;
            }
            set { _callCenterNumber = value; }
        }

        [Column]
        public string DealerTel { get; set; }

        [Column]
        public string DealerWebSite { get; set; }

        [Column]
        public string MobileSiteDomain { get; set; }

        [Column]
        public bool Is4S { get; set; }

        private int _dealerBizMode;
        [Column]
        public int DealerBizMode
        {
            get
            {
                return _dealerBizMode;
            }
            set
            {
                // Is4S is only ever switched on here. A mode of 2 sets it, and once it is true,
                // later modes leave it true. The Is4S notification fires even when the value stays
                // false.
                _dealerBizMode = value;
                //设置经销商是4S
                if (!Is4S)
                {
                    Is4S = DealerBizMode == 2;
                    RaisePropertyChanged("Is4S");
                }
            }
        }
        [Column]
        public DateTime CreatedOn { get; set; }
    }
}
