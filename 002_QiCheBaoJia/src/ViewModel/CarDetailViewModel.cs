/*
 * Backs the car detail page: for the car ID passed in the query string it starts three separate
 * loads, which are the price, the dealer quotes in the current city and the parameters. Each load
 * goes through a service whose UpdateDataAction and UpdateErrorAction callbacks hand their work to
 * the UI dispatcher before touching bound properties. Dealer quotes are paged through one kept
 * DealerPriceService, and a City message sent with the CarDetail token reloads them for that city.
 * Parameters load in two steps, first the groups and then the items, which are regrouped by group
 * name. Tapping a dealer or its order button navigates onward with the item placed in
 * PageParameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// 车款页面ViewModel
    /// </summary>
    public class CarDetailViewModel : GeneralViewModel
    {

        #region 属性

        /// <summary>
        /// Current dealer quote service. It is kept so NextDealerList pages with the same instance,
        /// and so InitialDealerList can detach its callbacks before replacing it.
        /// </summary>
        private DealerPriceService _dealerService;
        private CarParamGroupServcie _groupService;

        /// <summary>
        /// Parameter items grouped by GroupName. Only FillupCarParamList fills it, and InitialData
        /// replaces it with a new instance.
        /// </summary>
        public ObservableCollection<GroupList<CarParamItem>> ParamGroupList { get; set; }

        /// <summary>
        /// Dealer quotes for the current city and car. A fresh load or a city change empties it,
        /// and FillupDealerList fills it from each reply.
        /// </summary>
        public ObservableCollection<DealerPrice> DealerList { get; set; }

        private CarPrice _priceDetail;
        public CarPrice PriceDetail
        {
            get { return _priceDetail; }
            set
            {
                _priceDetail = value;
                RaisePropertyChanged("PriceDetail");
            }
        }

        private City _currentCity;
        public City CurrentCity
        {
            get { return _currentCity; }
            set
            {
                _currentCity = value;
                RaisePropertyChanged("CurrentCity");
            }
        }

        /// <summary>
        /// Serves as the reload guard: OnNavigatedTo reloads only for a different ID, and
        /// FillupCarParamList drops replies whose captured ID no longer matches.
        /// </summary>
        public int CarID { get; set; }

        private string _carName;
        public string CarName
        {
            get { return _carName; }
            set
            {
                _carName = value;
                RaisePropertyChanged("CarName");
            }
        }
        private bool _paramIsLoading;
        public bool ParamIsLoading
        {
            get { return _paramIsLoading; }
            set
            {
                _paramIsLoading = value;
                RaisePropertyChanged("ParamIsLoading");
            }
        }

        private bool _paramIsEmpty;
        public bool ParamIsEmpty
        {
            get { return _paramIsEmpty; }
            set
            {
                _paramIsEmpty = value;
                RaisePropertyChanged("ParamIsEmpty");
            }
        }

        /// <summary>
        /// Set false while a price load runs; FillupPrice sets it true only when the price service
        /// returns at least one entry.
        /// </summary>
        private bool _hasPriceMap;
        public bool HasPriceMap
        {
            get { return _hasPriceMap; }
            set
            {
                _hasPriceMap = value;
                RaisePropertyChanged("HasPriceMap");
            }
        }

        /// <summary>
        /// 经销商报价命令
        /// </summary>
        public RelayCommand<object> DealerOrderCommand { get; set; }

        /// <summary>
        /// 单车获取指定车款下的经销商报价命令
        /// </summary>
        public RelayCommand<object> RefreshCommand { get; private set; }

        /// <summary>
        /// 单车获取指定车款下的经销商报价命令
        /// </summary>
        public RelayCommand NextPageCommand { get; private set; }

        /// <summary>
        /// LongListSelector中点击选择的方法
        /// </summary>
        public RelayCommand<object> DealerSelectedCommand { get; private set; }

        /// <summary>
        /// The selection is cleared before navigating so the same dealer can be picked again later.
        /// The whole DealerPrice goes in PageParameter, while the URI carries the dealer ID, car ID
        /// and this page's car name.
        /// </summary>
        private void SelectedDealer(object listControl)
        {
            var selector = listControl.AsListBox();
            if (selector == null || selector.SelectedItem == null)
                return;

            var selectValue = selector.SelectedItem as DealerPrice;
            selector.SelectedItem = null;

            PageParameter = selectValue;
            Navigate(PageView.DealerView.AsUri(Fields.DealerID, selectValue.DealerID, Fields.ID, selectValue.CarID, Fields.CarName, CarName));
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CarDetailViewModel()
        {
            // The collections are created before anything can bind to them or load into them.
            InitialData();
            CurrentCity = AppConfig.DefaultCity;
            // Starts true until a dealer reply or a dealer error clears it.
            IsLoading = true;
            _priceDetail = null;
            DealerOrderCommand = new RelayCommand<object>(ToDealerOrder);
            DealerSelectedCommand = new RelayCommand<object>(SelectedDealer);
            RefreshCommand = new RelayCommand<object>(RefreshDealerList);
            NextPageCommand = new RelayCommand(NextDealerList);

            // Only City messages sent with the CarDetail token reach CitySelectedCallBack.
            Messenger.Default.Register<City>(this, PageView.CarDetail, CitySelectedCallBack);
        }

        /// <summary>
        /// 此方法用来初始化数据
        /// </summary>
        private void InitialData()
        {
            DealerList = new ObservableCollection<DealerPrice>();
            ParamGroupList = new ObservableCollection<GroupList<CarParamItem>>();
            RaisePropertyChanged("DealerList");
            RaisePropertyChanged("ParamGroupList");
        }

        private void CitySelectedCallBack(City newCity)
        {
            // Null messages and messages for the city already shown are ignored, so the loaded
            // quotes stay.
            if (newCity == null || CurrentCity.CityID == newCity.CityID)
                return;

            CurrentCity = newCity;
            DealerList.Clear();
            InitialDealerList();
        }

        /// <summary>
        /// 页面导航至此的情况
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="e"></param>
        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            // The name is taken on every visit, even when the reload below is skipped.
            CarName = queryString.Get(Fields.Name);
            var id = queryString.Get(Fields.CarID).AsInt();
            // The same ID keeps the loaded price, quotes and parameters, and none of the three
            // requests is sent again.
            if (CarID == id)
                return;

            CarID = id;
            InitialList();
        }

        private void InitialList()
        {
            // New collections are created rather than cleared; the change is raised so the view
            // binds to the new instances.
            InitialData();
            InitialDealerList();
            InitialPrice();
            InitialCarParam();
        }

        #region 获取对应车款的价格

        /// <summary>
        /// The price service is only a local; FillupPrice and UpdatePageFailed are what tie its
        /// replies back to this page.
        /// </summary>
        private void InitialPrice()
        {
            var priceService = new CarPriceServcie(CarID)
            {
                UpdateDataAction = FillupPrice,
                UpdateErrorAction = UpdatePageFailed
            };
            HasPriceMap = false;
            priceService.LoadData();
        }

        private void FillupPrice(List<CarPrice> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Only the first returned price is shown; PriceDetail is set only when the list
                // has an entry.
                HasPriceMap = !list.IsEmpty();
                if (HasPriceMap)
                    PriceDetail = list[0];
            });
        }

        #endregion

        #region 获取对应车款在当前城市的经销商报价

        private void InitialDealerList()
        {
            // A new service is built on each call with the current city and car, so a city change
            // queries the new city; the previous service's replies are no longer taken.
            if (_dealerService != null)
            {
                _dealerService.UpdateDataAction = null;
                _dealerService.UpdateErrorAction = null;
            }
            _dealerService = new DealerPriceService(CurrentCity.CityID, CarID)
            {
                UpdateDataAction = FillupDealerList,
                UpdateErrorAction = FillupDealerFailed
            };
            // The list is emptied before the request, so a refresh or a new city does not mix its
            // results with earlier ones.
            IsLoading = true;
            DealerList.Clear();
            _dealerService.LoadData();
        }

        private void RefreshDealerList(object sender)
        {
            // When the command passes a ScrollViewer, the view scrolls back to the top before the
            // reload.
            if (sender is ScrollViewer)
                (sender as ScrollViewer).ScrollToVerticalOffset(0);
            InitialDealerList();
        }

        /// <summary>
        /// Needs an earlier InitialDealerList, because it reuses _dealerService. NextPage gets the
        /// current city and car, and the reply comes back through FillupDealerList like the first
        /// page did.
        /// </summary>
        private void NextDealerList()
        {
            IsLoading = true;
            _dealerService.NextPage(CurrentCity.CityID, CarID);
            _dealerService.LoadData();
        }

        private void FillupDealerFailed(WebError obj)
        {
            // Only the flag change goes through the dispatcher. The toast joins a fixed failure
            // text to the service's PromptMessage.
            Deployment.Current.Dispatcher.BeginInvoke(() => IsLoading = false);
            ShowToastPrompt("获取经销商报价失败。" + obj.PromptMessage);
        }

        private void FillupDealerList(List<DealerPrice> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
                                                       {
                                                           IsLoading = false;
                                                           // 下一页追加在已有报价之后；不满一页即没有下一页
                                                           DealerList.AddRange(list, false);
                                                           // IsEmpty is based on the whole list, so an empty
                                                           // later page after earlier quotes leaves it false.
                                                           IsEmpty = DealerList.Count == 0;
                                                           // A null reply counts as no further page. For
                                                           // example, with a PageSize of 20, a reply of 20
                                                           // leaves paging open and a reply of 7 ends it.
                                                           HasMore = list != null && list.Count == _dealerService.PageSize;
                                                       });
        }

        #endregion

        #region 预约/比价中的导航命令

        private void ToDealerOrder(object sender)
        {
            DealerEnquiryOrder model = null;
            // Only a DealerPrice sender builds an enquiry order; any other sender, or a null
            // result, leaves the page where it is.
            if (sender is DealerPrice)
                model = DealerOrderViewModel.GenerateEnquiryOrderEntity<DealerEnquiryOrder>(sender as DealerPrice, CarName, 1);

            if (model == null)
                return;

            // The order entity travels in PageParameter, and the URI carries no arguments.
            PageParameter = model;
            Navigate(PageView.DealerEnquiryOrder.AsUri());
        }

        #endregion

        #region 获取对应车款的参数配置

        private void InitialCarParam()
        {
            ParamGroupList.Clear();
            // The car of this load goes with it, so a late reply for a car left meanwhile is dropped.
            int carID = CarID;
            // This service fetches only the groups; FillupCarParamGroup then starts the request
            // for the items.
            _groupService = new CarParamGroupServcie
            {
                UpdateDataAction = group => FillupCarParamGroup(group, carID),
                UpdateErrorAction = FillupCarParamFailed
            };
            ParamIsLoading = true;
            _groupService.LoadData();
        }

        private void FillupCarParamGroup(List<CarParamGroup> group, int carID)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // With no groups, loading ends and ParamIsEmpty is set. Otherwise loading stays on
                // until the item request answers.
                ParamIsEmpty = group.IsEmpty();
                ParamIsLoading = !ParamIsEmpty;
                if (ParamIsEmpty)
                    return;

                // The item service gets the captured car ID, and the fetched groups as ExtendData.
                // Its reply is checked against CarID in FillupCarParamList.
                CarParamListService service = new CarParamListService(carID)
                                                  {
                                                      UpdateDataAction = list => FillupCarParamList(list, carID),
                                                      UpdateErrorAction = FillupCarParamFailed,
                                                      ExtendData = group
                                                  };
                service.LoadData();
            });
        }

        private void FillupCarParamList(List<CarParamItem> list, int carID)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // A reply for a car no longer shown is dropped, so it cannot overwrite the newer
                // load's state.
                if (carID != CarID)
                    return;
                ParamIsLoading = false;
                ParamIsEmpty = list.IsEmpty();
                if (ParamIsEmpty)
                    return;

                // Items are grouped by GroupName in the order each name first appears. For
                // example, items A/x, B/y, A/z give group A (x, z) and then group B (y).
                var groupData = from item in list
                                group item by item.GroupName
                                    into c
                                    select new GroupList<CarParamItem>(c);

                foreach (GroupList<CarParamItem> element in groupData)
                {
                    ParamGroupList.Add(element);
                }
            });
        }

        /// <summary>
        /// The toast is shown right away rather than on the dispatcher.
        /// </summary>
        private void FillupCarParamFailed(WebError obj)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                ParamIsLoading = false;
            });
            // Unlike the dealer failure, the toast here shows only the service's PromptMessage,
            // with no fixed text in front.
            ShowToastPrompt(obj.PromptMessage);
        }

        #endregion
    }
}
