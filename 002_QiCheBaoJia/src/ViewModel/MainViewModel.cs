/*
 * Drives the main page, which has a grouped list of hot car serials and a paged list of dealer
 * price-cut promotions filtered by the current city and car serial. Loading waits for the page's
 * first layout update, which sets the default city and starts both services. City and serial
 * choices arrive as Messenger messages under the MainPage token. Each one clears the promotions
 * and runs RefreshCommand, which resets the shared promotion service to page 1 in refresh mode,
 * while NextPageCommand moves on one page. Picking a serial or a promotion navigates to its detail
 * page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Device.Location;

namespace QiCheBaoJia.ViewModel
{
    public class MainViewModel : GeneralViewModel
    {
        /// <summary>
        /// Replaced by a new service on each InitialHotSerialList call.
        /// </summary>
        private HotSerialService _serialService;
        /// <summary>
        /// Created once in InitialPromotionList and then reused. RefreshPromotionList and
        /// NextPromotionList dereference it, so they need InitialPromotionList to have run first.
        /// </summary>
        private DealerPromotionListService _promotionService;
        private string _emptyPrompt;
        private City _currentCity;
        private CarSerial _currentCarSerial;
        private bool _promotionIsLoading;

        public MainViewModel()
        {
            // An empty serial gives the first promotion request and the SerialID comparison in
            // CarSerialSelectedCallBack an object to read before any serial is picked.
            this.CurrentCarSerial = new CarSerial();
            this.IsLoading = true;
            this.InitialData();
            // CurrentCity is assigned here before InitialPromotionList reads its CityID, so this
            // order must stay.
            this.OnPageFirstLayoutUpdated = (s, e) => 
            {
                this.CurrentCity = AppConfig.DefaultCity;
                this.InitialPromotionList();
                this.InitialHotSerialList();
            };
            // Only messages sent with the MainPage token reach these handlers, such as the empty
            // CarSerial sent by MasterListViewModel's all-models entry.
            Messenger.Default.Register<City>(this, PageView.MainPage, CitySelectedCallBack);
            Messenger.Default.Register<CarSerial>(this, PageView.MainPage, CarSerialSelectedCallBack);
            this.SelectedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(IamSelected);
            this.SelectedPromotionCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(SelectedPromotion);
            this.RefreshCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(RefreshPromotionList);
            this.NextPageCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => 
            {
                // The next page is queued on the dispatcher rather than loaded inline inside the
                // command.
                Deployment.Current.Dispatcher.BeginInvoke(NextPromotionList);
            });
            this.SelectCityCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => 
            {
                base.Navigate(PageViewMethod.AsUri(PageView.City));
            });
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitialData()
        {
            PromotionList = new ObservableCollection<DealerPromotion>();
            SerialGroupTabs = new ObservableCollection<TabInGroup<CarSerial>>();
        }

        /// <summary>
        /// 车款选择回调
        /// </summary>
        private void CarSerialSelectedCallBack(CarSerial carSerial)
        {
            // Choosing a serial with the same SerialID as the current one does nothing, so the
            // list is not reloaded. An empty CarSerial resets the filter only when the current
            // serial's ID differs from the empty one's.
            if (carSerial == null || this.CurrentCarSerial.SerialID == carSerial.SerialID) return;
            this.CurrentCarSerial = carSerial;
            this.PromotionList.Clear();
            // CurrentSender is passed on so that RefreshPromotionList can scroll it back to the
            // top when it is a ScrollViewer.
            this.RefreshCommand.Execute(this.CurrentSender);
        }

        /// <summary>
        /// 城市选择回调
        /// </summary>
        private void CitySelectedCallBack(City newCity)
        {
            // Works like the serial callback: the same CityID is ignored, and a new city clears
            // the list and reloads page 1 for that city.
            if (newCity == null || this.CurrentCity.CityID == newCity.CityID) return;
            this.CurrentCity = newCity;
            this.PromotionList.Clear();
            this.RefreshCommand.Execute(this.CurrentSender);
        }
        /// <summary>
        /// 品牌列表选择事件
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> SelectedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化车型列表
        /// </summary>
        private void InitialHotSerialList()
        {
            // On the first call IsLoading is already true from the constructor, so it is only
            // raised here on later calls.
            if (!this.IsLoading)
            {
                this.IsLoading = true;
            }
            this._serialService = new HotSerialService()
            {
                UpdateDataAction = UpdateSerialList,
                UpdateErrorAction = this.UpdatePageFailed
            };
            this._serialService.LoadData();
        }

        /// <summary>
        /// 在售车列表
        /// </summary>
        public ObservableCollection<TabInGroup<CarSerial>> SerialGroupTabs { get; set; }

        #region 回调方法
        /// <summary>
        /// 更新车款列表
        /// </summary>
        /// <param name="list"></param>
        private void UpdateSerialList(List<TabInGroup<CarSerial>> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                this.IsLoading = false;
                // An empty result leaves any existing tabs as they are.
                if (list.IsEmpty()) return;
                //提取Key
                List<string> configKeys = null;
                // When the first tab has no key, the saved keys are reused, but only if their count
                // matches the tab count exactly.
                if (string.IsNullOrEmpty(list[0].Key) && AppData.TryGet<List<string>>("hotbrand2013_keys", out configKeys) && configKeys.Count == list.Count)
                {
                    // Keys are copied by index. For example, 3 tabs and 3 saved keys give tab i
                    // the saved key i; 3 tabs and 4 saved keys copy nothing.
                    for (int i = 0; i < configKeys.Count; i++)
                    {
                        list[i].Key = configKeys[i];
                    }
                }

                // Passing false appends the tabs to the existing collection instead of replacing
                // it.
                this.SerialGroupTabs.AddRange(list, false);
                // Keys are stored only when no saved keys were found.
                if (configKeys == null) AppData.Add("hotbrand2013_keys", list.Select(item => item.Key).ToList());

            });
        }
        #endregion

        #region 降价安排、下次降价
        public ObservableCollection<DealerPromotion> PromotionList { get; set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<object> SelectedPromotionCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<object> RefreshCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand NextPageCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand SelectCityCommand
        {
            get;
            private set;
        }

        private void InitialPromotionList()
        {
            // Only the first call builds the service. Later page changes go through
            // NextPromotionList and RefreshPromotionList.
            if (this._promotionService != null) return;
            if (!this.PromotionIsLoading)
            {
                this.PromotionIsLoading = true;
            }
            this._promotionService = new DealerPromotionListService(this.CurrentCity.CityID, this.CurrentCarSerial.SerialID)
            {
                UpdateDataAction = UpdatePromotionList,
                UpdateErrorAction = (e) =>
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        this.PromotionIsLoading = false;
                    });
                    this.UpdatePageFailed(e);
                }
            };
            // Marks the page as paged, alongside HasMore, which UpdatePromotionList maintains.
            this.IsMultiPage = true;
            this._promotionService.LoadData();
        }

        private void NextPromotionList()
        {
            this.PromotionIsLoading = true;
            // Passes the current city and serial IDs, which can differ from those the service was
            // built with once a selection callback has run.
            this._promotionService.NextPage(this.CurrentCity.CityID, this.CurrentCarSerial.SerialID);
            this._promotionService.LoadData();
        }

        private void RefreshPromotionList(object sender)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                this.IsRefreshMode = true;
                if (sender is ScrollViewer)
                {
                    (sender as ScrollViewer).ScrollToVerticalOffset(0);
                }
                // Paging is reset to before the first page, so NextPromotionList (which steps the
                // page first) loads page 1 again; refresh mode makes AddRange replace rather than append.
                this._promotionService.InitialPage();
                this._promotionService.PageIndex = 0;
                this.NextPromotionList();
            });
        }

        private void UpdatePromotionList(List<DealerPromotion> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                this.PromotionIsLoading = false;
                //没有结果
                if (list.IsEmpty())
                {
                    // IsEmpty is set only when nothing is shown. An empty later page keeps earlier
                    // items but still ends paging through HasMore.
                    this.IsEmpty = this.PromotionList.Count == 0;
                    this.EmptyPrompt = string.Format("{0}暂无{1}的降价信息，我们会陆续添加的噢~", this.CurrentCity.CityName, this.CurrentCarSerial.AliasName);
                    base.HasMore = false;
                    return;
                }
                else
                {
                    this.IsEmpty = false;
                }
                this.PromotionList.AddRange(list, this.IsRefreshMode);
                // More pages are assumed only when a full page came back and it held more than 10
                // items. With PageSize 20, 20 items give true and 15 give false; with PageSize 10,
                // 10 items give false.
                base.HasMore = (this._promotionService.PageSize == list.Count && list.Count > 10);
                // Cleared after the first page of a refresh, so following pages are appended.
                this.IsRefreshMode = false;
            });
        }

        /// <summary>
        /// 降价提示信息
        /// </summary>
        public string EmptyPrompt
        {
            get { return _emptyPrompt; }
            set
            {
                _emptyPrompt = value;
                RaisePropertyChanged("EmptyPrompt");
            }
        }

        public City CurrentCity
        {
            get { return _currentCity; }
            set
            {
                _currentCity = value;
                RaisePropertyChanged("CurrentCity");
            }
        }

        public CarSerial CurrentCarSerial
        {
            get { return _currentCarSerial; }
            set
            {
                _currentCarSerial = value;
                RaisePropertyChanged("CurrentCarSerial");
            }
        }

        /// <summary>
        /// 降价加载中...
        /// </summary>
        public bool PromotionIsLoading
        {
            get { return _promotionIsLoading; }
            set 
            {
                _promotionIsLoading = value;
                RaisePropertyChanged("PromotionIsLoading");
            }
        }

        /// <summary>
        /// 跳转到车款列表
        /// </summary>
        /// <param name="sender"></param>
        private void IamSelected(object sender)
        {
            LongListSelector list = sender.AsLongListSelector();
            // Only a LongListSelector whose selected item is a CarSerial goes on to navigation.
            if (list == null || !(list.SelectedItem is CarSerial)) return;
            var carserial = list.SelectedItem as CarSerial;
            // Clearing the selection lets the same item be tapped again later.
            list.SelectedItem = null;
            // The serial reaches the detail page three ways: as PageParameter, as a message under
            // the SerialDetail token, and as ID and alias in the query string.
            PageParameter = carserial;
            Messenger.Default.Send<CarSerial>(carserial, PageView.SerialDetail);
            base.Navigate(PageViewMethod.AsUri(PageView.SerialDetail, Fields.CarSerialID, carserial.SerialID, Fields.CarSerialName, carserial.AliasName));
        }

        /// <summary>
        /// 跳转到降价详情
        /// </summary>
        private void SelectedPromotion(object sender)
        {
            ListBox list = sender.AsListBox();
            if (list == null || !(list.SelectedItem is DealerPromotion)) return;
            var dealerPromotion = list.SelectedItem as DealerPromotion;

            list.SelectedItem = null;
            PageParameter = dealerPromotion;
            // The query string carries the news ID, car name and dealer ID, while PageParameter
            // holds the whole promotion.
            base.Navigate(PageViewMethod.AsUri(PageView.DealerPromotion, Fields.NewsID, dealerPromotion.NewsID, Fields.CarName, dealerPromotion.CarName, Fields.DealerID, dealerPromotion.DealerID));
        }
    
        #endregion
    }

}
