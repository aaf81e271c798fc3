/*
 * Shows vehicle-plate lottery applicants grouped by city in a pivot, and checks each city's
 * pending applicants against a lottery result service. Navigation first loads each city's saved
 * applicants from local storage, then starts one service query per city. When a result arrives
 * back on the UI thread, it marks matching applicants as hit and saves them. Messages sent with
 * the CarNumber page token report an added applicant (a CarNumberUser) or an edited city (an int
 * city ID). CurrentCityID is set when the pivot selection changes, and the add and edit commands
 * read it to choose their target city.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Navigation;
using TorneFen.Phone;
using TorneFen.Phone.Data;
using TorneFen.Phone.Model;
using TorneFen.Phone.DataService;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows;

namespace QiCheBaoJia.ViewModel
{
    public class CarNumberViewModel : GeneralViewModel
    {
        public CarNumberViewModel()
        {
            CityList = new ObservableCollection<CarNumberCity>(CarNumberService.GetFullCityList());

            CitySelectedCommand = new RelayCommand<object>(SwitchCityList);
            AddCommand = new RelayCommand(AddCarNumberUser);
            EditCommand = new RelayCommand(EditCarNumberList);
            ShareCommand = new RelayCommand<object>(ShareCarNumberUser);

            Data = new ObservableCollection<CarNumberUser>();

            // The CarNumber token limits these handlers to messages meant for this page; the two
            // handlers are told apart by payload type (CarNumberUser for an add, int for a city
            // edit).
            Messenger.Default.Register<CarNumberUser>(this, PageView.CarNumber, CarNumberAddedCallBack);
            Messenger.Default.Register<int>(this, PageView.CarNumber, CarNumberEditedCallBack);
        }

        public ObservableCollection<CarNumberCity> CityList { get; set; }

        private int _CurrentCityID;
        public int CurrentCityID
        {
            get { return _CurrentCityID; }
            set
            {
                _CurrentCityID = value;
                RaisePropertyChanged("CurrentCityID");
            }
        }

        /// <summary>
        /// Holds the app bar's original buttons, copied the first time InitialAppBar sees them, so
        /// they can be put back after the bar is cleared.
        /// </summary>
        private List<ApplicationBarIconButton> _defaultButtonItems;
 
        public RelayCommand<object> CitySelectedCommand { get; set; }

        #region 车牌轮候相关属性

        public RelayCommand EditCommand { get; set; }

        public RelayCommand AddCommand { get; private set; }

        public RelayCommand<object> ShareCommand { get; private set; }

        /// <summary>
        /// Returns the comma-joined LotteryIDs of the city's applicants that are not yet hit, e.g.
        /// "A,C" when A and C are pending and B is hit. It returns an empty string when the city is
        /// unknown or nothing is pending.
        /// </summary>
        private string GetCarNumberIDList(int cityID)
        {
            List<string> list = new List<string>();
            CarNumberCity city = CityList.FirstOrDefault(a => { return a.CityID == cityID; });
            if (city != null)
            {
                if (city.Items.Count > 0)
                {
                    foreach (CarNumberUser item in city.Items)
                    {
                        if (!item.IsHit)
                        {
                            list.Add(item.LotteryID);
                        }
                    }
                }
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// An empty ids value means the whole city is queried. A non-empty value queries only those
        /// IDs. ExtendData carries cityID so the result callback can find the city.
        /// </summary>
        private void InitialCarNumberList(int cityID, string ids = "")
        {
            if (string.IsNullOrEmpty(ids))
            {
                ids = GetCarNumberIDList(cityID);
            }
            CarNumberService carNumberService = new CarNumberService(cityID, ids)
            {
                UpdateDataExtendAction = UpdateCarNumberList,
                UpdateErrorAction = UpdatePageFailed,
                ExtendData=cityID
            };
            carNumberService.LoadData();
        }

        #region 更新
        /// <summary>
        /// The callback may arrive off the UI thread, so the bound properties are changed through
        /// the dispatcher. On an empty result only IsLoading is cleared, and IsEmpty and
        /// IsRefreshMode keep their earlier values.
        /// </summary>
        private void UpdateCarNumberList(List<CarNumberResult> resultList, object ext)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                if (resultList.IsEmpty())
                {
                    return;
                }
                this.IsEmpty = false;
                if (ext is int)
                {
                    int cityID = (int)ext;
                    UpdateCarNumberHitList(resultList, cityID);
                }
                this.IsRefreshMode = false;
            }
            );
        }

        /// <summary>
        /// Only the first result is used. Its QueryList is matched to the city's applicants by
        /// LotteryID, and entries with no match are skipped.
        /// </summary>
        private void UpdateCarNumberHitList(List<CarNumberResult> resultList, int cityID)
        {
            CarNumberCity city = CityList.FirstOrDefault(a => { return a.CityID == cityID; });
            if (city != null)
            {
                city.NumberInfo = resultList[0];
                if (!resultList[0].QueryList.IsEmpty())
                {
                    foreach (CarNumberUser item in resultList[0].QueryList)
                    {
                        CarNumberUser user = city.Items.FirstOrDefault(u => u.LotteryID == item.LotteryID);
                        if (user != null)
                        {
                            user.NumberID = item.NumberID;
                            user.IsHit = true;
                            // RealName is set only when the service name differs from the stored
                            // name, ignoring case; for example "li" and "LI" count as the same.
                            if (!string.Equals(item.Name, user.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                user.RealName = item.Name;
                            }
                            // Each matched applicant is saved right away, so the hit state is kept
                            // when the city is reloaded from storage.
                            CarNumberUserData.Save(user);
                        }
                    }
                }
            }
        }

        #endregion

        private void AddCarNumberUser()
        {
            Navigate(PageViewMethod.AsUri(
                  PageView.CarNumberAdd,
                      Fields.CityID,
                      CurrentCityID
                )
            );
        }

        public ObservableCollection<CarNumberUser> Data { get; set; }

        private void EditCarNumberList()
        {
            CarNumberCity city = CityList.FirstOrDefault(a => { return a.CityID == CurrentCityID;});
            if (city != null)
            {
                // The edit page gets the live Items collection through PageParameter. If the city
                // is not found, PageParameter is left as it was.
                PageParameter = city.Items;            
            }
            Navigate(PageViewMethod.AsUri(
                  PageView.CarNumberEdit,
                      Fields.CityID,
                      CurrentCityID
                )
            );
        }

        private void ShareCarNumberUser(object sender)
        {
            CarNumberUser user = sender as CarNumberUser;
            if (user == null)
            {
                return;
            }

            // From day 26 onward the current month is used, and before it the previous month. For
            // example, on day 10 of January, AddMonths(-1) gives December of the year before.
            DateTime drawDate = DateTime.Now.Day >= 26 ? DateTime.Now : DateTime.Now.AddMonths(-1);
            string shareContent = "郁闷又没中！{0}年{1}月26日的机动车指标我又没中！攒人品，期待下一期！什么时候才能买上车呢？＃汽车报价大全＃ @示例官方微博";
            string content = string.Format(shareContent, drawDate.Year, drawDate.Month);
            // Hit applicants get the success message instead of the no-win message, with the same
            // year and month.
            if (user.IsHit)
            {
                string shareHitContent = "哈哈，摇中号了！可以买车了！我在{0}年{1}月26日的摇号中获得了机动车指标！感谢＃汽车报价大全＃ @示例官方微博";
                content = string.Format(shareHitContent, drawDate.Year, drawDate.Month); 
            }
            Navigate(PageViewMethod.AsUri(
                  PageView.WeiBo,
                      Fields.URLData1,
                      content
                )
            );
        }
        #endregion

        public void SwitchCityList(object sender)
        {
            Pivot cityPivot = sender as Pivot;
            if (cityPivot == null)
            {
                return;
            }

            CarNumberCity city = cityPivot.SelectedItem as CarNumberCity;
            // CurrentCityID is what AddCarNumberUser and EditCarNumberList later pass to their
            // pages.
            CurrentCityID = city.CityID;
            InitialAppBar(city.IsEmpty);
        }

        /// <summary>
        /// Works only when CurrentSender is the page's ApplicationBar. The bar is rebuilt from the
        /// cached buttons, and for an empty city the early return puts back only the first cached
        /// button.
        /// </summary>
        private void InitialAppBar(bool isEmpty)
        {
            ApplicationBar appBar = this.CurrentSender as ApplicationBar;
            if (appBar == null)
                return;
            if (this._defaultButtonItems == null && appBar.Buttons.Count > 0)
            {
                this._defaultButtonItems = new List<ApplicationBarIconButton>();
                foreach (ApplicationBarIconButton item in appBar.Buttons)
                {
                    this._defaultButtonItems.Add(item);
                }
            }
            appBar.Buttons.Clear();
            foreach (ApplicationBarIconButton item in this._defaultButtonItems)
            {
                appBar.Buttons.Add(item);
                if (isEmpty)
                {
                    return;
                }
            }
        }

        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
           {
               // IsLoaded makes each city read storage and query the service once per view model.
               // Later navigations back to the page do not reload it.
               foreach (CarNumberCity city in CityList)
               {
                   if (!city.IsLoaded)
                   {
                       city.Items = new ObservableCollection<CarNumberUser>(CarNumberUserData.GetCarNumberUser(city.CityID));
                       city.IsEmpty = city.Items.IsEmpty();
                       city.IsLoaded = true;
                       InitialCarNumberList(city.CityID);
                   }
               }
           });
        }

        private void CarNumberAddedCallBack(CarNumberUser carNumberUser)
        {
            if (carNumberUser == null)
            {
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Saving happens before the in-memory list is updated, so storage and the list
                // hold the same applicant.
                CarNumberUserData.Save(carNumberUser);
                CarNumberCity city = CityList.FirstOrDefault(a => { return a.CityID == carNumberUser.CityID; });
                if (city != null)
                {
                    city.Items.Add(carNumberUser);
                    city.IsEmpty = city.Items.IsEmpty();
                    InitialAppBar(city.IsEmpty);
                }
                // Only the new applicant's LotteryID is queried. If that ID is empty,
                // InitialCarNumberList falls back to all of the city's pending IDs.
                InitialCarNumberList(carNumberUser.CityID, carNumberUser.LotteryID);
            });
        }

        private void CarNumberEditedCallBack(int cityID)
        {
            CarNumberCity city = CityList.FirstOrDefault(a => { return a.CityID == cityID; });
            if (city != null)
            {
                // Items is replaced with a fresh copy from storage, not changed in place, and no
                // service query follows the edit.
                city.Items = new ObservableCollection<CarNumberUser>(CarNumberUserData.GetCarNumberUser(cityID));
                city.IsEmpty = city.Items.IsEmpty();
                InitialAppBar(city.IsEmpty);
            }
        }
    }
}
