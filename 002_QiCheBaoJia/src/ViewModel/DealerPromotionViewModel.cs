/*
 * Backs a page for one dealer promotion item. OnNavigatedTo reads the car name, news id and dealer
 * id from the query string, and starts a DealerPromotionDetailService or DealerDetailService load
 * only when the matching id differs from the one already held. The services report back through
 * FillupNews, FillupDealerInfo or UpdatePageFailed, and the fill methods post their results to the
 * UI dispatcher before touching bound properties. Favourite state comes from FavoriteData:
 * InitialFavorite sets IsAddFavorite from whether the dealer is stored, and AddToFavorite saves or
 * removes DealerInfo and then checks storage again. The remaining commands pass an enquiry order
 * to the order page through PageParameter, open a car detail page, or dial the dealer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Controls;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using TorneFen.Phone.Model;
using TorneFen.Phone.Data;
using TorneFen.Phone.DataService;
using TorneFen.Phone;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// 厂商促销单品视图模型
    /// </summary>
    public class DealerPromotionViewModel : GeneralViewModel
    {
        /// <summary>
        /// IsAddFavorite true makes AddToFavorite save the dealer, and false makes it remove the
        /// dealer.
        /// </summary>
        private bool _allowFavorite;
        private bool _isAddFavorite;

        /// <summary>
        /// These hold the most recent services, and LoadDealer and LoadNews each replace theirs
        /// with a new instance on every load.
        /// </summary>
        private DealerDetailService _dealerService;
        private DealerPromotionDetailService _newsService;

        private DealerPromotion _promotionItem;
        /// <summary>
        /// 促销单品
        /// </summary>
        public DealerPromotion PromotionItem
        {
            get { return _promotionItem; }
            set { _promotionItem = value; RaisePropertyChanged("PromotionItem"); }
        }

        private DealerPromotionDetail _promotionDetail;
        /// <summary>
        /// 促销单品详情
        /// </summary>
        public DealerPromotionDetail PromotionDetail
        {
            get { return _promotionDetail; }
            set { _promotionDetail = value; RaisePropertyChanged("PromotionDetail"); }
        }

        private DealerDetail _dealerInfo;
        /// <summary>
        /// 经销商详情
        /// </summary>
        public DealerDetail DealerInfo
        {
            get { return _dealerInfo; }
            set { _dealerInfo = value; RaisePropertyChanged("DealerInfo"); }
        }

        private string _carName;
        /// <summary>
        /// 车型名称
        /// </summary>
        public string CarName
        {
            get { return _carName; }
            set { _carName = value; RaisePropertyChanged("CarName"); }
        }

        private int _carID;
        /// <summary>
        /// 车型Id
        /// </summary>
        public int CarID
        {
            get { return _carID; }
            set { _carID = value; RaisePropertyChanged("CarID"); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DealerPromotionViewModel()
        {
            //初始化数据
            InitialData();
            
            //事件绑定
            DealerOrderCommand = new RelayCommand<object>(ToDealerOrder);
            SelectedCarCommand = new RelayCommand<object>(ToSelectCar);
            OpenWebCommand = new RelayCommand<object>(OpenWeb);
            FavoriteCommand = new RelayCommand(AddToFavorite);
            // Both flags start true, so a favourite tap saves until InitialFavorite runs on
            // navigation and checks storage.
            AllowFavorite = true;
            IsAddFavorite = true;
            CallDealerCommand = new RelayCommand(() =>
            {
                // Uses whatever DealerInfo holds at tap time, which is the blank DealerDetail from
                // InitialData or LoadDealer until a dealer load completes.
                var phoneTask = new PhoneCallTask
                {
                    DisplayName = DealerInfo.DealerName,
                    PhoneNumber = DealerInfo.CallCenterNumber
                };
                phoneTask.Show();
            });
        }

        private void InitialData()
        {
            // Blank objects keep the bound properties non-null before the first load finishes.
            PromotionItem = new DealerPromotion();
            PromotionDetail = new DealerPromotionDetail();
            DealerInfo = new DealerDetail();
        }

        /// <summary>
        /// 浏览找车列表传递参数
        /// </summary>
        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            #region 获取参数值
            string carName = queryString.Get(Fields.CarName);
            //如果车型名称不为空，更新车型名称
            if (!string.IsNullOrEmpty(carName))
            {
                CarName = carName;
            }            
            // Comparing against NewsID skips the request when the page is shown again for the same
            // item, for example on going back to it.
            var newsID = queryString.Get(Fields.NewsID).AsInt();
            if (newsID != NewsID)
            {
                LoadNews(newsID);
            }
            var dealerID = queryString.Get(Fields.DealerID).AsInt();
            // Runs before DealerID is updated, so it receives the new id explicitly; if the parsed
            // id is 0 or below, InitialFavorite falls back to the DealerID kept from the previous
            // visit.
            InitialFavorite(dealerID);
            if (DealerID != dealerID)
            {
                // Assigned before LoadDealer because LoadDealer builds its service from the
                // DealerID property.
                DealerID = dealerID;
                LoadDealer();
            }
            #endregion
        }
        #region 加入收藏

        /// <summary>
        /// 初始化收藏
        /// </summary>
        /// <param name="dealerID">经销商Id</param>
        private void InitialFavorite(int dealerID = 0)
        {
            AllowFavorite = true;
            // Only the id is filled in on the probe object; with no argument, as after
            // AddToFavorite, the current DealerID is used.
            var favorite = new DealerDetail { DealerID = dealerID > 0 ? dealerID : DealerID };
            IsAddFavorite = !FavoriteData.Has(favorite);
        }

        /// <summary>
        /// 收藏操作
        /// </summary>
        private void AddToFavorite()
        {
            // Everything in this handler runs on the UI dispatcher, so the flags and the toast are
            // updated on that thread.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                string message = "收藏";
                try
                {
                    // Without a dealer name, nothing is saved or removed and the message reports
                    // failure.
                    if (string.IsNullOrEmpty(DealerInfo.DealerName))
                    {
                        message += "失败，请稍后再试！";
                    }
                    //收藏
                    else if (IsAddFavorite)
                    {
                        message += FavoriteData.Save(DealerInfo) ? "成功" : "失败";
                    }
                    else
                    {
                        // The removal branch prefixes the message instead, so a successful remove
                        // yields 取消收藏成功 and a failed save yields 收藏失败.
                        message = "取消" + message + (FavoriteData.Remove(DealerInfo) ? "成功" : "失败");
                    }
                }
                catch (Exception exception)
                {
                    // An exception from FavoriteData still falls through to the state refresh and
                    // the toast.
                    message += "出错: " + exception.Message;
                }
                //更新状态
                InitialFavorite();
                // InitialFavorite above reads storage again, so IsAddFavorite flips only if the
                // save or remove actually changed what is stored.
                ShowToastPrompt(message);
            });
        }

        /// <summary>
        /// 允许收藏
        /// </summary>
        public bool AllowFavorite
        {
            get { return _allowFavorite; }
            set
            {
                _allowFavorite = value;
                RaisePropertyChanged("AllowFavorite");
            }
        }

        /// <summary>
        /// 是否添加收藏
        /// </summary>
        public bool IsAddFavorite
        {
            get { return _isAddFavorite; }
            set
            {
                _isAddFavorite = value;
                RaisePropertyChanged("IsAddFavorite");
            }
        }

        public RelayCommand FavoriteCommand { get; private set; }
        #endregion

        #region 加载数据
        #region 加载经销商信息
        /// <summary>
        /// 加载经销商信息
        /// </summary>
        private void LoadDealer()
        {
            DealerInfo = new DealerDetail();
            // DealerInfo is blanked first, so favourite taps made during the request see the blank
            // object rather than the previous dealer.
            _dealerService = new DealerDetailService(DealerID)
            {
                UpdateDataAction = FillupDealerInfo,
                UpdateErrorAction = UpdatePageFailed
            };
            IsLoading = true;
            _dealerService.LoadData();
        }

        /// <summary>
        /// 填充经销商信息
        /// </summary>
        private void FillupDealerInfo(List<DealerDetail> list)
        {
            // On an empty result loading ends and favouriting is disabled, on the dispatcher like
            // the dealer below.
            if (list.IsEmpty())
            {
                Deployment.Current.Dispatcher.BeginInvoke(() => { AllowFavorite = false; IsLoading = false; });
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {                
                DealerInfo = list[0];
                IsLoading = false;
                // Restores favouriting after an earlier empty result turned it off.
                if (!AllowFavorite)
                {
                    AllowFavorite = true;
                }
            });
        }
        #endregion
        /// <summary>
        /// 单品Id
        /// </summary>
        public int NewsID { get; set; }
        /// <summary>
        /// 经销商Id
        /// </summary>
        public int DealerID { get; set; }
        /// <summary>
        /// 加载促销单品新闻
        /// </summary>
        private void LoadNews(int newsID)
        {
            NewsID = newsID;
            // Reset before PageParameter is checked, so a previous item does not survive when none
            // was passed.
            PromotionItem = new DealerPromotion();
            PromotionDetail = new DealerPromotionDetail();
            //获取促销单品的参数
            if (PageParameter is DealerPromotion)
            {
                PromotionItem = PageParameter as DealerPromotion;
                // Cleared after use so a later navigation does not pick up the same promotion
                // again.
                PageParameter = null;
            }
            _newsService = new DealerPromotionDetailService(newsID)
            {
                UpdateDataAction = FillupNews,
                UpdateErrorAction = UpdatePageFailed
            };
            IsLoading = true;
            _newsService.LoadData();
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        private void FillupNews(List<DealerPromotionDetail> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {      
                // When the list is empty, PromotionDetail stays the blank object set in LoadNews.
                IsEmpty = list.IsEmpty();
                IsLoading = false;
                if (!IsEmpty)
                {
                    PromotionDetail = list[0];    
                }
            });
        }

        #endregion

        /// <summary>
        /// 点击我要下单事件
        /// </summary>
        public RelayCommand<object> DealerOrderCommand { get; set; }
        /// <summary>
        /// 前往预约下单
        /// </summary>
        private void ToDealerOrder(object sender)
        {
            //此次股预约基本信息
            DealerEnquiryOrder order = null;
            // The first argument of GenerateEnquiryOrderEntity is always PromotionItem; the sender
            // only decides whether a specific promotion item is passed, and any other sender type
            // does nothing.
            if (sender is DealerPromotion)
            {
                order = DealerOrderViewModel.GenerateEnquiryOrderEntity(PromotionItem, null, 1);
            }
            else if (sender is DealerPromotionItem)
            {
                order = DealerOrderViewModel.GenerateEnquiryOrderEntity(PromotionItem, sender as DealerPromotionItem, 1);
            }
            if (order == null)
            {
                return;
            }
            // Orders built from this page always go out with HasSms false.
            order.HasSms = false;
            // PageParameter carries the order to the enquiry page, the same handoff that LoadNews
            // reads for promotions.
            PageParameter = order;
            Navigate(PageView.DealerEnquiryOrder.AsUri());
        }

        /// <summary>
        /// 选中车型所属推广车型
        /// </summary>
        public RelayCommand<object> SelectedCarCommand { get; set; }

        /// <summary>
        /// 调用电话
        /// </summary>
        public RelayCommand CallDealerCommand { get; set; }

        /// <summary>
        /// 跳转当地车型详情
        /// </summary>
        private void ToSelectCar(object sender)
        {
            var list = sender.AsListBox();
            // Returns without navigating when the sender is not a list box, or when its selection
            // is empty or of another type.
            if (list == null || !(list.SelectedItem is DealerPromotionItem))
            {
                return;
            }
            var cardata = list.SelectedItem as DealerPromotionItem;
            // Resetting the selection lets the same car be picked again later, because a list box
            // only reports selection changes.
            list.SelectedItem = null;
            Navigate(PageView.CarDetail.AsUri(Fields.CarID, cardata.CarID, Fields.Name, cardata.CarName));
        }
    }
}
