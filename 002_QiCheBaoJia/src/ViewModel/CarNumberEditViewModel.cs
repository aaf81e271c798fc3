/*
 * Backs the page that lists and deletes stored CarNumberUser entries for a city. On navigation the
 * list is filled from the collection handed over in PageParameter when its first entry belongs to
 * the requested city, and otherwise from CarNumberUserData. The delete command works in two
 * presses on the MultiselectList: the first turns selection on. The second removes each selected
 * entry from storage and from the list, shows how many went, and sends the city ID to the
 * CarNumber token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using TorneFen.Phone;
using TorneFen.Phone.Data;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.ViewModel
{
    public class CarNumberEditViewModel : GeneralViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CarNumberEditViewModel()
        {
            CarNumberUserList = new ObservableCollection<CarNumberUser>();
            DeleteCarNumberUserCommand = new RelayCommand<object>(DeleteCarNumberUser);
        }

        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            int cityId = queryString.Get(Fields.CityID).AsInt();
            InitialCarNumberUserList(cityId);
        }

        #region 属性

        /// <summary>
        /// 摇号信息
        /// </summary>
        public ObservableCollection<CarNumberUser> CarNumberUserList { get; private set; }

        /// <summary>
        /// 删除摇号信息命令
        /// </summary>
        public RelayCommand<object> DeleteCarNumberUserCommand { get; private set; }

        #endregion

        private void InitialCarNumberUserList(int cityID)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // The handed-over collection is used once, since PageParameter is cleared at once.
                // An empty collection, or one for another city, falls back to CarNumberUserData.
                if (PageParameter != null && PageParameter is ObservableCollection<CarNumberUser>)
                {
                    var param = PageParameter as ObservableCollection<CarNumberUser>;
                    PageParameter = null;
                    if (param.Count > 0 && param[0].CityID == cityID)
                    {
                        CarNumberUserList.AddRange(param.ToList(), true);
                        return;
                    }
                }
                CarNumberUserList.AddRange(CarNumberUserData.GetCarNumberUser(cityID), false);
            });
        }

        private void DeleteCarNumberUser(object sender)
        {
            // The control comes from CurrentSender; if it is not a MultiselectList, nothing
            // happens.
            var list = CurrentSender as MultiselectList;
            if (list == null)
                return;

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // When selection is off, the press only switches it on, and deletion waits for the
                // next press.
                if (list.IsSelectionEnabled)
                {
                    var cityID = 0;
                    //防止被选中项数变化引发错误，与常规直接复制出被选中数组以便循环
                    int selSum = 0, count = list.SelectedItems.Count;
                    Array selItem = Array.CreateInstance(typeof(object), count);
                    list.SelectedItems.CopyTo(selItem, 0);
                    foreach (var sItem in selItem)
                    {
                        var item = sItem as CarNumberUser;
                        // Only entries that CarNumberUserData.Remove reports as removed leave the
                        // list and the selection, and only they are counted.
                        if (CarNumberUserData.Remove(item))
                        {
                            cityID = item.CityID;
                            CarNumberUserList.Remove(item);
                            list.SelectedItems.Remove(sItem);
                            selSum++;
                        }
                        // The loop stops as soon as the selection is empty.
                        if (list.SelectedItems.Count == 0)
                            break;
                    }
                    if (selSum > 0)
                        ShowToastPrompt(string.Format("成功删除{0}条摇号信息", selSum));

                    // cityID holds the city of the last removed entry. It stays 0 when nothing was
                    // removed, so no message is sent.
                    if (cityID > 0)
                        Messenger.Default.Send(cityID, PageView.CarNumber);
                    // Selection mode ends after every delete pass, however many entries were
                    // removed.
                    list.IsSelectionEnabled = false;
                    return;
                }
                list.IsSelectionEnabled = true;
            });
        }
    }
}
