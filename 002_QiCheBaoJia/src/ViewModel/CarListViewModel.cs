/*
 * Backs the list of cars for the SerialID given in the query string. On a new ID it loads the cars
 * through CarListService and groups them by Car_YearType, with the highest year type first and the
 * lowest CarReferPrice first inside each group. Tapping a car opens its detail page in browse
 * mode. In a select mode it instead sends the car as a message to a page token chosen by
 * IsSelectMode and goes back two pages.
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
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// 车系下车款列表ViewModel
    /// </summary>
    public class CarListViewModel : GeneralViewModel
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public CarListViewModel()
        {
            SelectedCarCommand = new RelayCommand<object>(SelectedCar);
            InitialData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitialData()
        {
            CarYearList = new ObservableCollection<GroupList<CarModel>>();
            RaisePropertyChanged("CarYearList");
        }

        #endregion

        #region 属性

        public int SerialID { get; set; }

        /// <summary>
        /// 0 means browse. 3, 4 and 5 each send to their own token, and any other positive value
        /// sends to DealerSwapOrder (see SelectedCar).
        /// </summary>
        public int IsSelectMode { get; set; }

        private string _serialName;
        public string SerialName
        {
            get { return _serialName; }
            set
            {
                _serialName = value;
                RaisePropertyChanged("SerialName");
            }
        }

        /// <summary>
        /// 获取数据，如果获得数据
        /// </summary>
        private void InitialCarList()
        {
            IsLoading = true;
            // The collection is replaced before the request, so the previous serial's groups
            // disappear while loading.
            InitialData();

            _carListService = new CarListService(SerialID)
                                  {
                                      UpdateDataAction = FillupCarList,
                                      UpdateErrorAction = UpdatePageFailed
                                  };

            _carListService.LoadData();
        }

        /// <summary>
        /// 选中某一个页面所跳转的页面
        /// </summary>
        /// <param name="sender"></param>
        private void SelectedCar(object sender)
        {
            var listControl = sender.AsLongListSelector();
            //如果没有此控件或为空同时选中的值为基类控件就返回，否则转CarModel
            if (listControl == null || !(listControl.SelectedItem is CarModel))
                return;

            var model = listControl.SelectedItem as CarModel;
            // The serial name is copied onto the model, so anyone receiving the message gets it
            // together with the car.
            model.SerialName = SerialName;
            // The checks run in order: modes 3, 4 and 5 are tested first, so the later positive
            // test catches only the other positive values, such as 1 or 2. Every select mode goes
            // back two pages instead of navigating forward.
            if (IsSelectMode == 3)
            {
                Messenger.Default.Send(model, PageView.CarCalculation);
                GoBack(2);
                return;
            }
            if (IsSelectMode == 4)
            {
                Messenger.Default.Send(model, PageView.CarCompareNo1);
                GoBack(2);
                return;
            }
            if (IsSelectMode == 5)
            {
                Messenger.Default.Send(model, PageView.CarCompareNO2);
                GoBack(2);
                return;
            }
            if (IsSelectMode > 0)
            {
                Messenger.Default.Send(model, PageView.DealerSwapOrder);
                GoBack(2);
                return;
            }

            // The selection is cleared only in browse mode, so the same car can be tapped again
            // after returning.
            listControl.SelectedItem = null;
            Navigate(PageView.CarDetail.AsUri(Fields.CarID, model.CarID, Fields.Name, model.GetCarFullName()));
        }

        /// <summary>
        /// 获取数据之后的处理
        /// </summary>
        /// <param name="list"></param>
        private void FillupCarList(List<CarModel> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                CarYearList.Clear();
                IsEmpty = list.IsEmpty();
                if (IsEmpty)
                    return;

                // Sorting by price before grouping keeps each group in price order. For example,
                // 2013 cars priced 15 and 12 plus a 2014 car priced 20 give 2014 (20) first, then
                // 2013 (12, 15).
                var groupData = from item in list
                                orderby item.CarReferPrice
                                group item by item.Car_YearType
                                    into yearList
                                    orderby yearList.Key descending
                                    select new GroupList<CarModel>(yearList);

                foreach (GroupList<CarModel> element in groupData)
                {
                    CarYearList.Add(element);
                }
            });
        }

        /// <summary>
        /// 按年款分组车型集合
        /// </summary>
        public ObservableCollection<GroupList<CarModel>> CarYearList { get; set; }

        /// <summary>
        /// 当前车系的车型数据
        /// </summary>
        private CarListService _carListService;

        /// <summary>
        /// 车款选择命令
        /// </summary>
        public RelayCommand<object> SelectedCarCommand { get; private set; }

        #endregion

        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            IsSelectMode = queryString.Get(Fields.IsSelectMode).AsInt();
            var id = queryString.Get(Fields.ID).AsInt();
            SerialName = queryString.Get(Fields.Name);
            // IsSelectMode and SerialName are refreshed on every visit, but only a new ID triggers
            // a reload.
            if (SerialID == id)
                return;

            SerialID = id;
            InitialCarList();
        }
    }
}
