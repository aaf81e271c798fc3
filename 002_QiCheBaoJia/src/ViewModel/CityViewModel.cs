/*
 * Runs a two-level city picker. With no positive province ID, the page shows a "my city" tab,
 * which an IP location lookup fills, followed by the cached area groups. With a positive province
 * ID, it loads that province's cities from CityListService. A major city picked from the groups is
 * returned at once; picking any other item opens this page again for its province. SetCityAndBack
 * broadcasts the chosen city to the page picked by Refresh and to the main page, stores it as the
 * default city, and goes back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using TorneFen.Phone.DataService;
using Coding4Fun.Toolkit.Controls;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Navigation;
using GalaSoft.MvvmLight;

namespace QiCheBaoJia.ViewModel
{
    public class CityViewModel : GeneralViewModel
    {
        /// <summary>
        /// Marks the first province tab so FillupCurrentCity only replaces that tab while it is
        /// still first.
        /// </summary>
        private const string MyCityTabName = "我的城市";

        public CityViewModel()
        {
            ProvinceList = new ObservableCollection<TabInGroup<City>>();
            CityList = new ObservableCollection<City>();

            _cityService = new CityListService();

            SelectProvinceCommand = new RelayCommand<object>(ProvinceSelected);
            SelectCityCommand = new RelayCommand<object>(CitySelected);
        }

        /// <summary>
        /// 省会列表
        /// </summary>
        public ObservableCollection<TabInGroup<City>> ProvinceList { get; set; }

        /// <summary>
        /// 城市列表
        /// </summary>
        public ObservableCollection<City> CityList { get; set; }

        private string _provinceName;

        /// <summary>
        /// 省会名字
        /// </summary>
        public string ProvinceName
        {
            get { return _provinceName; }
            set { _provinceName = value; RaisePropertyChanged("ProvinceName"); }
        }

        private readonly CityListService _cityService;

        #region Commands
        /// <summary>
        /// 选择
        /// </summary>
        public RelayCommand<object> SelectProvinceCommand { get; set; }
        /// <summary>
        /// 选择市
        /// </summary>
        public RelayCommand<object> SelectCityCommand { get; set; }
        #endregion

        #region LoadFunctions
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="provinceID"></param>
        public void LoadCityList(int provinceID)
        {
            // IsLoading stays true until FillupCityList runs. On failure, the base
            // UpdatePageFailed handler is called instead.
            IsLoading = true;
            _cityService.UpdateDataAction = FillupCityList;
            _cityService.UpdateErrorAction = UpdatePageFailed;
            _cityService.GetCityList(provinceID);
        }

        /// <summary>
        /// 显示列表
        /// </summary>
        private void FillupCityList(List<City> list)
        {

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                // The list is cleared even when the result is empty, so a province with no cities
                // shows the empty state and no stale entries.
                CityList.Clear();
                IsEmpty = list.IsEmpty();
                if (!IsEmpty)
                {
                    CityList.AddRange(list);
                }
            }
            );
        }

        /// <summary>
        /// 绑定省城
        /// </summary>
        public void LoadProvinceList()
        {
            // The tabs are built only once per view model; a later visit to the province page
            // reuses them.
            if (ProvinceList.Count > 0)
            {
                return;
            }
            IsLoading = true;
            ProvinceList.Add(new TabInGroup<City>(MyCityTabName));
            ProvinceList.AddRange(AreaGroupList);

            // IsLoading set here is cleared only by the IP location callbacks.
            GetIPLocation();
        }

        /// <summary>
        /// 获取地区组
        /// </summary>
        /// <returns></returns>
        public List<TabInGroup<City>> AreaGroupList
        {
            get
            {
                // GetAreaGroupList is called on first access only; the result is cached in
                // _areaGroupList.
                return (_areaGroupList == null) ? _areaGroupList = GetAreaGroupList() : _areaGroupList;
            }
        }

        /// <summary>
        /// 获取省市
        /// </summary>
        /// <returns></returns>
        private List<TabInGroup<City>> GetAreaGroupList()
        {
            return _cityService.GetAreaGroupList();
        }

        private List<TabInGroup<City>> _areaGroupList;

        private IPLocationService _ipService;
        public void GetIPLocation()
        {
            // Once a lookup has started, this guard blocks every later lookup, even one after a
            // failure.
            if (_ipService!=null)
            {
                return;
            }
            IPLocationService ipService = new IPLocationService();
            ipService.UpdateDataAction = FillupCurrentCity;
            ipService.UpdateErrorAction = FillupCurrentCityFailed;
            _ipService = ipService;
            _ipService.LoadData();
        }

        private void FillupCurrentCity(List<City> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
             {
                 IsLoading = false;
                 // An empty location result is treated as a failure, so the user gets the toast
                 // asking for a manual choice.
                 if (list.IsEmpty())
                 {
                     FillupCurrentCityFailed(null);
                     return;
                 }
                 if (ProvinceList.Count > 0 && ProvinceList[0].Key == MyCityTabName)
                 {
                     // Assigning index 0 replaces the tab item, which the collection reports as a
                     // change, so the bound list shows the located cities.
                     ProvinceList[0] = new TabInGroup<City>(MyCityTabName, list);
                 }
             }
            );
        }

        private void FillupCurrentCityFailed(WebError obj)
        {
            // Only the IsLoading reset goes through the dispatcher. The toast is shown from the
            // thread that called this method.
            Deployment.Current.Dispatcher.BeginInvoke(() => IsLoading = false);
            ShowToastPrompt("网络定位失败, 请手动选择城市!");
        }

        #endregion
        #region PageFrame Communications
        public override void OnNavigatedTo(IDictionary<string, string> query, NavigationEventArgs e)
        {
            int provinceID = query.Get(Fields.ProvinceID).AsInt();
            // Refresh picks the page that receives the chosen city in SetCityAndBack, and it is
            // forwarded when moving on to the city list page.
            Refresh = query.Get(Fields.Type).AsInt();
            if (provinceID > 0)
            {
                ProvinceName = query.Get(Fields.ProvinceName);
                // CityList is an auto-property with no change event, so the new collection is
                // announced by hand.
                CityList = new ObservableCollection<City>();
                RaisePropertyChanged("CityList");
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                LoadCityList(provinceID)
                );
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(LoadProvinceList);
            }
        }

        private void SetCityAndBack(City entity, bool isRemove = false)
        {
            // Refresh 1, 2 and 3 map to CarDetail, SerialDetail and More; any other value sends
            // only to MainPage. For example, Refresh 2 sends the city to SerialDetail and then
            // also to MainPage.
            PageView page = PageView.MainPage;
            switch (Refresh)
            {
                case 1:
                    page = PageView.CarDetail;
                    break;
                case 2:
                    page = PageView.SerialDetail;
                    break;
                case 3:
                    page = PageView.More;
                    break;
            }
            Messenger.Default.Send<City>(entity, page);
            if (page != PageView.MainPage)
            {
                Messenger.Default.Send<City>(entity, PageView.MainPage);
            }
            AppConfig.DefaultCity = entity;
            // The city list page passes isRemove as true, giving GoBack 1; the province page
            // passes 0.
            GoBack(isRemove ? 1 : 0);
        }

        public int Refresh { get; set; }

        #endregion

        #region Events
        private void ProvinceSelected(object sender)
        {
            LongListSelector lls = sender.AsLongListSelector();
            if (lls == null || !(lls.SelectedItem is City))
            {
                return;
            }
            City selectedCity = lls.SelectedItem as City;
            // Clearing the selection allows the same item to be tapped again and raise the command
            // again.
            lls.SelectedItem = null;
            if (selectedCity.IsMajor)
            {
                SetCityAndBack(selectedCity, false);
                return;
            }

            // The picked item's ParentID and CityName become the province ID and title of the next
            // page.
            Navigate(PageViewMethod.AsUri(
                  PageView.CityList,
                      Fields.ProvinceID,
                      selectedCity.ParentID,
                      Fields.ProvinceName,
                      selectedCity.CityName,
                      Fields.Type,
                      Refresh
                )
            );
        }

        private void CitySelected(object sender)
        {
            ListBox cmsCity = sender.AsListBox();
            if (cmsCity == null || !(cmsCity.SelectedItem is City))
            {
                return;
            }
            City selectedCity = cmsCity.SelectedItem as City;

            cmsCity.SelectedItem = null;
            if (!string.IsNullOrEmpty(ProvinceName))
            {
                // The chosen city gets the province name shown on this page before it is sent
                // back.
                selectedCity.ParentName = ProvinceName;
            }

            SetCityAndBack(selectedCity, true);
        }
        #endregion
    }
}
