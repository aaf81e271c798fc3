/*
 * Loads every car brand (CarMaster) once when constructed and publishes two groupings by name.
 * MasterGroupTabs holds the brands sorted by PV, and MasterList holds the same brands behind a
 * leading all-models entry with MasterID -1. Picking that entry sends an empty CarSerial to the
 * main page and goes back. Picking any other brand opens the serial list, passing the select-mode
 * flag unless the list control is named listMasterFromMainPage. IsSelectMode comes from the FLAG
 * query value when the page is navigated to.
 */
using System;
using System.Collections.Generic;
using TorneFen.Phone;
using System.Windows;
using System.Windows.Navigation;
using TorneFen.Phone.DataService;
using Microsoft.Phone.Controls;
using GalaSoft.MvvmLight.Messaging;
using TorneFen.Phone.Model;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// “全部品牌”直接查看最低价车款
    /// 跳转：All全部品牌列表
    /// </summary>
    public sealed class MasterListViewModel : GeneralViewModel
    {
        /// <summary>
        /// Built and started in the constructor, so the brands load once for each view model.
        /// </summary>
        private readonly MasterListService _masterService;
        private int _isSelectMode;
        private TabByName<CarMaster> _masterList;
        private TabByName<CarMaster> _masterGroupTabs;

        public MasterListViewModel()
        {
            this.IsLoading = true;
            this.MasterSelectCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(MasterSelected);
            this._masterService = new MasterListService()
            {
                UpdateDataAction = UpdateMasterList,
                UpdateErrorAction = this.UpdatePageFailed
            };
            this._masterService.LoadData();
        }

        /// <summary>
        /// 车系列表选择事件
        /// </summary>
        public void MasterSelected(object sender)
        {
            LongListSelector list = sender.AsLongListSelector();
            if (list == null || !(list.SelectedItem is CarMaster)) return;
            var master = list.SelectedItem as CarMaster;
            list.SelectedItem = null;
            // In the shown code, only the inserted all-models entry has an ID below 1.
            if (master.MasterID < 1)
            {
                // An empty CarSerial under the MainPage token reaches MainViewModel's serial
                // callback, which compares SerialIDs before reloading promotions.
                Messenger.Default.Send(new CarSerial(), PageView.MainPage);
                base.GoBack(0);
            }
            else
            {
                // Both branches pass the brand ID and name, and only lists not named
                // listMasterFromMainPage also pass IsSelectMode.
                base.Navigate(list.Name == "listMasterFromMainPage" ? PageViewMethod.AsUri(PageView.SerialList, Fields.ID, master.MasterID, Fields.Name, master.Name) : PageViewMethod.AsUri(PageView.SerialList, Fields.ID, master.MasterID, Fields.Name, master.Name, Fields.IsSelectMode, this.IsSelectMode));
            }
        }


        /// <summary>
        /// 品牌列表选择事件
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> MasterSelectCommand
        {
            get;
            set;
        }

        private void UpdateMasterList(List<CarMaster> carMasters)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                this.IsLoading = false;
                if (carMasters.IsEmpty()) return;
                // Subtracting a from b sorts the highest PV first; for example, PVs 50, 120 and 80
                // become 120, 80, 50.
                carMasters.Sort((a, b) => { return b.PV - a.PV; });
                // Built before the insert below, so these tabs do not hold the all-models entry.
                this.MasterGroupTabs = new TabByName<CarMaster>(carMasters);
                var all = new CarMaster { Initial = "#", Name = "全部车型", MasterID = -1, CoverPhoto = "/Toolkit.Content/car.png" };
                // Inserted after sorting so it stays first regardless of PV, under the "#"
                // initial.
                carMasters.Insert(0, all);
                this.MasterList = new TabByName<CarMaster>(carMasters);
            });
        }

        /// <summary>
        /// 页面跳转检测
        /// </summary>
        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            // The FLAG query value is converted with AsInt and kept for the serial-list navigation
            // in MasterSelected.
            this.IsSelectMode = queryString.Get(Fields.FLAG).AsInt();
        }

        public int IsSelectMode
        {
            get
            {
                return _isSelectMode;
            }
            set
            {
                _isSelectMode = value;
                RaisePropertyChanged("IsSelectMode");
            }
        }

        public TabByName<CarMaster> MasterList
        {
            get { return _masterList; }
            set { _masterList = value; RaisePropertyChanged("MasterList"); }
        }

        public TabByName<CarMaster> MasterGroupTabs
        {
            get { return _masterGroupTabs; }
            set { _masterGroupTabs = value; RaisePropertyChanged("MasterGroupTabs"); }
        }

    }
}
