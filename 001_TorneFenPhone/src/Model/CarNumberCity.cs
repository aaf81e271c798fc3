/*
 * Holds one city's lottery view state for data binding: identifiers, load flags, a summary
 * CarNumber and an observable list of CarNumberUser entries. IsEmpty, NumberInfo and Items raise
 * change notifications through ObservableObject; CityID, CityName and IsLoaded are plain
 * properties and do not.
 */
using System.Collections.ObjectModel;
using System.Data.Linq.Mapping;
using GalaSoft.MvvmLight;

namespace TorneFen.Phone.Model
{
    public class CarNumberCity : ObservableObject
    {
        /// <summary>
        /// Both objects are created up front, so bindings to Items and NumberInfo have objects to
        /// read before any data is loaded.
        /// </summary>
        public CarNumberCity()
        {
            this.Items = new ObservableCollection<CarNumberUser>();
            this._NumberInfo = new CarNumber();
        }
        public int CityID { get; set; }
        public string CityName { get; set; }
        public bool IsLoaded { get; set; }

        private bool _IsEmpty;
        public bool IsEmpty
        {
            get { return _IsEmpty; }
            set
            {
                _IsEmpty = value;
                RaisePropertyChanged("IsEmpty");
            }
        }

        private CarNumber _NumberInfo;
        public CarNumber NumberInfo
        {
            get { return _NumberInfo; }
            set
            {
                _NumberInfo = value;
                RaisePropertyChanged("NumberInfo");
            }
        }

        private ObservableCollection<CarNumberUser> _Items;
        public ObservableCollection<CarNumberUser> Items
        {
            get { return _Items; }
            set
            {
                _Items = value;
                RaisePropertyChanged("Items");
            }
        }
    }
}
