/*
 * View model for the car series of one brand: OnNavigatedTo reads the brand ID, name and a select
 * mode from the query, and only when the ID differs from the last one loaded does it start a
 * SerialListService, whose data callback fills Items grouped by brand name. A tap on a series then
 * returns it to the main page, opens the car list, or opens series detail, depending on
 * IsSelectMode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.ViewModel
{
    public class SerialListViewModel : GeneralViewModel
    {

        #region data

        #region service callback


        /// <summary>
        /// Works through the UI dispatcher before touching bound properties. Sorting by PV from
        /// high to low happens before grouping, and grouping keeps that order, so PVs 5, 9, 2 in
        /// one brand come out 9, 5, 2, and groups appear in order of their highest PV.
        /// </summary>
        private void FillupPage(System.Collections.Generic.List<CarSerial> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                IsEmpty = list.IsEmpty<CarSerial>();
                Items.Clear();

                // A null or empty result leaves Items empty with loading switched off.
                if (list == null || list.Count == 0) return;

                var grouped = from item in list.OrderByDescending(item => item.PV)
                              group item by item.BrandName into serialList
                              select new GroupList<CarSerial>(serialList);

                foreach (GroupList<CarSerial> group in grouped)
                {
                    Items.Add(group);
                }
            });
        }

        #endregion

        private string _masterName;

        private SerialListService _service;

        #region properties : master and selected command

        public ObservableCollection<GroupList<CarSerial>> Items { get; set; }

        /// <summary>
        /// Selects what a tap does in DoSelectSerial: 1 sends the series back to the main page, 2
        /// to 5 open the car list, and any other value opens series detail.
        /// </summary>
        public int IsSelectMode { get; set; }

        /// <summary>
        /// ID of the brand whose series are loaded; OnNavigatedTo compares against it to avoid
        /// reloading the same brand.
        /// </summary>
        public int MasterID { get; set; }

        public string MasterName
        {
            get { return _masterName; }
            set
            {
                _masterName = value;
                RaisePropertyChanged("MasterName");
            }
        }

        #endregion

        #endregion

        #region constructor
        public SerialListViewModel()
        {
            InitialData();
            MasterName = "品牌";
            IsLoading = true;

            SelectedCommand = new RelayCommand<Object>(DoSelectSerial);
        }

        private void InitialData()
        {
            Items = new ObservableCollection<GroupList<CarSerial>>();
        }

        #endregion

        #region override methods
        public override void OnNavigatedTo(System.Collections.Generic.IDictionary<string, string> query, System.Windows.Navigation.NavigationEventArgs e)
        {
            int masterID = query.Get(Fields.ID).AsInt();
            IsSelectMode = query.Get(Fields.IsSelectMode).AsInt();
            MasterName = query.Get(Fields.Name);

            // Coming back for the same brand keeps the existing list, while the name and mode
            // above are still refreshed.
            if (masterID != MasterID)
            {
                LoadSerialList(masterID);
            }
        }

         #region private methods
        private void LoadSerialList(int masterID)
        {
            // A fresh collection replaces the old one so results from a previous brand are not
            // mixed in; the change is raised so the view binds to it.
            InitialData();
            RaisePropertyChanged("Items");
            MasterID = masterID;
            // Each load creates a new service bound to this brand, with its results routed to
            // FillupPage and its errors to UpdatePageFailed.
            _service = new SerialListService(masterID)
            {
                UpdateDataAction = FillupPage,
                UpdateErrorAction = UpdatePageFailed
            };
            Items.Clear();
            _service.LoadData();
        }

        private void SetSelectAndBack(CarSerial serial)
        {
            // 发送消息，设置选择的车系
            Messenger.Default.Send(serial, PageView.MainPage);
            GoBack(1);
        }

        #endregion
        #endregion

        #region command
        public RelayCommand<object> SelectedCommand { get; set; }

        public override void Cleanup()
        {
            IsSelectMode = 0;
            Items = null;
            _service = null;
            _masterName = null;
            base.Cleanup();
        }

        /// <summary>
        /// Acts only when the sender resolves to a LongListSelector whose selection is a CarSerial,
        /// then clears that selection so the same row can be tapped again before dispatching on
        /// IsSelectMode.
        /// </summary>
        private void DoSelectSerial(object sender)
        {
            // 获取点击item
            var longListSelector = sender.AsLongListSelector();
            if (longListSelector == null || !(longListSelector.SelectedItem is CarSerial)) return;
            var serial = longListSelector.SelectedItem as CarSerial;

            //注销选中
            longListSelector.SelectedItem = null;

            switch (IsSelectMode) {
                case 1:
                    SetSelectAndBack(serial);
                    break;
                case 2:
                    // Modes 2 to 5 all open the car list for this series and forward the same
                    // mode, so the choice carries on to the next page.
                    Navigate(PageView.CarList.AsUri(Fields.ID, serial.SerialID, Fields.Name, serial.AliasName,Fields.IsSelectMode,IsSelectMode));
                    break;
                case 3:
                    Navigate(PageView.CarList.AsUri(Fields.ID, serial.SerialID, Fields.Name, serial.AliasName, Fields.IsSelectMode, IsSelectMode));
                    break;
                case 4:
                    Navigate(PageView.CarList.AsUri(Fields.ID, serial.SerialID, Fields.Name, serial.AliasName, Fields.IsSelectMode, IsSelectMode));
                    break;
                case 5:
                    Navigate(PageView.CarList.AsUri(Fields.ID, serial.SerialID, Fields.Name, serial.AliasName, Fields.IsSelectMode, IsSelectMode));
                    break;
                default:
                    // The series is stored in the shared PageParameter and also sent as a message
                    // to the detail page before navigating there.
                    GeneralViewModel.PageParameter = serial;
                    Messenger.Default.Send(serial, PageView.SerialDetail);
                    Navigate(PageView.SerialDetail.AsUri(Fields.CarSerialID, serial.SerialID, Fields.CarSerialName, serial.AliasName));
                    break;
            
            }
            
        }
        #endregion
    }
}
