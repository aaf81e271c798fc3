/*
 * Backs the favourites page. It holds favourite car series and dealers from FavoriteData in two
 * observable collections, which are refilled through the UI dispatcher on every navigation, with
 * IsEmpty and DealerIsEmpty tracking each list. Tapping a series or a dealer opens its detail page
 * with the id in the query string. SelectOrDeleteCommand toggles a multiselect list: one call
 * turns selection on, and the next deletes the selected items from the collections and from
 * storage, then turns selection off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using TorneFen.Phone;
using TorneFen.Phone.Data;
using TorneFen.Phone.Model;

namespace QiCheBaoJia.ViewModel
{
    public class FavoriteViewModel : GeneralViewModel
    {
        #region 构造函数
        public FavoriteViewModel()
        {
            //数据集合初始化
            CarData = new ObservableCollection<CarSerial>();
            DealerData = new ObservableCollection<DealerDetail>();

            //事件绑定
            SelectOrDeleteCommand = new RelayCommand<object>(ToDoSelectOrDeleteMode);
            SelectCarCommand = new RelayCommand<object>(SelectCar);
            SelectDealerCommand = new RelayCommand<object>(SelectDealer);
        }

        #endregion
        /// <summary>
        /// 浏览找车列表传递参数
        /// </summary>
        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            //初始化收藏列表
            InitialFavoriteList();
        }
       #region 加载数据
        /// <summary>
        /// 车系列表
        /// </summary>
        public ObservableCollection<CarSerial> CarData { get; set; }
        /// <summary>
        /// 经销商列表
        /// </summary>
        public ObservableCollection<DealerDetail> DealerData { get; set; }

        private bool _dealerIsEmpty;
        /// <summary>
        /// 经销商列表是否为空
        /// </summary>
        public bool DealerIsEmpty
        {
            get { return _dealerIsEmpty; }
            set { _dealerIsEmpty = value; RaisePropertyChanged("DealerIsEmpty"); }
        }
        #endregion

        #region 切换事件
        /// <summary>
        /// 切换选中事件Comman
        /// </summary>
        public RelayCommand<object> SelectOrDeleteCommand { get; private set; }
        /// <summary>
        /// 选中车系Command
        /// </summary>
        public RelayCommand<object> SelectCarCommand { get; private set; }
        /// <summary>
        /// 选中经销商Command
        /// </summary>
        public RelayCommand<object> SelectDealerCommand { get; private set; }
        /// <summary>
        /// 多选状态集合
        /// </summary>
        public List<bool> SelectModeList { get; set; }
        /// <summary>
        /// 选中车系触发事件
        /// </summary>
        private void SelectCar(object sender)
        {
            // Any other sender type, including null, is ignored.
            if (!(sender is CarSerial))
            {
                return;
            }
            var carSerial = sender as CarSerial;
            Navigate(PageView.SerialDetail.AsUri(Fields.CarSerialID, carSerial.SerialID, Fields.CarSerialName, carSerial.AliasName));

        }
        /// <summary>
        /// 选中经销商触发事件
        /// </summary>
        private void SelectDealer(object sender)
        {
            // Any other sender type, including null, is ignored.
            if (!(sender is DealerDetail))
            {
                return;
            }
            var dealerDetail = sender as DealerDetail;
            Navigate(PageView.DealerView.AsUri(Fields.DealerID, dealerDetail.DealerID));
        }
        /// <summary>
        /// 切换至删除操作，或执行删除
        /// </summary>
        private void ToDoSelectOrDeleteMode(object sender)
        {
            var list = sender.AsMultiselectList();
            if (list == null)
            {
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (list.IsSelectionEnabled)
                {
                    int removes = 0;
                    // The items are copied out first because the loop removes them from
                    // SelectedItems, and changing a collection while enumerating it would throw.
                    Array copy = Array.CreateInstance(typeof(Object), list.SelectedItems.Count);
                    list.SelectedItems.CopyTo(copy, 0);
                    foreach (object item in copy)
                    {
                        if (item is CarSerial)
                        {
                            CarData.Remove(item as CarSerial);
                        }
                        else if (item is DealerDetail)
                        {
                            DealerData.Remove(item as DealerDetail);
                        }
                        // Removal from storage is tried for every item, whatever its type, and
                        // only successes are counted; for example, three selected items of which
                        // two are stored give 成功删除2条收藏.
                        if (FavoriteData.Remove(item))
                        {
                            removes++;
                        }
                        list.SelectedItems.Remove(item);
                        // The loop stops once the selection is empty, even if the copy still holds
                        // items.
                        if (list.SelectedItems.Count == 0)
                        {
                            break;
                        }
                    }
                    // No toast is shown when nothing was removed from storage.
                    if (removes > 0)
                    {
                        ShowToastPrompt(string.Format("成功删除{0}条收藏", removes));
                    }
                    IsEmpty = CarData.IsEmpty();
                    DealerIsEmpty = DealerData.IsEmpty();
                    // Leaving selection mode here means the next call turns it back on.
                    list.IsSelectionEnabled = false;
                }
                else
                {
                    list.IsSelectionEnabled = true;
                }
            });
        }

        #endregion

        #region 填充数据
        /// <summary>
        /// 初始化收藏列表
        /// </summary>
        private void InitialFavoriteList()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // The two lists are filled in separate dispatcher posts, and each post sets its
                // own empty flag after filling its list.
                CarData.AddRange(FavoriteData.GetCarSerial(), true);
                IsEmpty = CarData.IsEmpty();
            });
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                DealerData.AddRange(FavoriteData.GetDealer(), true);
                DealerIsEmpty = DealerData.IsEmpty();
            });
        }
        #endregion
    }
}
