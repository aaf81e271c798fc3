/*
 * Describes one lottery participant as a LINQ to SQL table row that also notifies bindings of each
 * change. LotteryID is the primary key, NumberID may be null in storage, and every mapped property
 * raises PropertyChanged with its own name when it is set.
 */
using System;
using System.Data.Linq.Mapping;
using GalaSoft.MvvmLight;

namespace TorneFen.Phone.Model
{
    [Table]
    public class CarNumberUser : ObservableObject
    {
        /// <summary>
        /// LotteryID and Name start as empty strings rather than null, so the primary key column
        /// LotteryID has a value even before one is assigned.
        /// </summary>
        public CarNumberUser()
        {
            _LotteryID = String.Empty;
            _Name = String.Empty;
        }

        private string _NumberID;
        [Column(CanBeNull=true)]
        public string NumberID
        {
            get { return _NumberID; }
            set
            {
                _NumberID = value;
                RaisePropertyChanged("NumberID");
            }
        }


        private bool _IsHit;
        [Column()]
        public bool IsHit
        {
            get { return _IsHit; }
            set
            {
                _IsHit = value;
                RaisePropertyChanged("IsHit");
            }
        }


        private string _LotteryID;
        [Column(IsPrimaryKey = true)]
        public string LotteryID
        {
            get { return _LotteryID; }
            set
            {
                _LotteryID = value;
                RaisePropertyChanged("LotteryID");
            }
        }

        private string _Name;
        [Column()]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                RaisePropertyChanged("Name");
            }
        }

        private string _realName;
        [Column()]
        public string RealName
        {
            get { return _realName; }
            set
            {
                _realName = value;
                RaisePropertyChanged("RealName");
            }
        }
        
        /// <summary>
        /// This field is public, so assigning it directly changes CityID without raising
        /// PropertyChanged; only the property setter notifies.
        /// </summary>
        public int _CityID;
        [Column()]
        public int CityID
        {
            get { return _CityID; }
            set
            {
                _CityID = value;
                RaisePropertyChanged("CityID");
            }
        }
    }
}
