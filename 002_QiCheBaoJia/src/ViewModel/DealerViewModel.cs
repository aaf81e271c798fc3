/*
 * Backs a dealer page. OnNavigatedTo first takes a DealerPrice left in PageParameter so it can
 * show the dealer at once. It then reads the dealer id, car id and car name from the query string,
 * and loads the dealer through DealerDetailService only when that id differs from the dealer
 * already shown. QueryOrderCommand turns a numeric argument into a phone call or into an enquiry
 * or swap order built from the price data, which is passed on through PageParameter. Favourites
 * follow FavoriteData: InitialFavorite reads it, and AddToFavorite saves or removes DealerInfo on
 * the UI thread and then reads it again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Navigation;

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
    /// 经销商视图模型
    /// </summary>
    public class DealerViewModel : GeneralViewModel
    {
        /// <summary>
        /// 经销商数传服务
        /// </summary>
        DealerDetailService _dealerService;

        /// <summary>
        /// IsAddFavorite true makes AddToFavorite save the dealer, and false makes it remove the
        /// dealer.
        /// </summary>
        private bool _allowFavorite;
        private bool _isAddFavorite;
        /// <summary>
        /// 是否收藏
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

        public RelayCommand<object> QueryOrOrderCommand { get; set; }
        /// <summary>
        /// HasSms changes only when a DealerPrice is passed in, and otherwise keeps its last value.
        /// </summary>
        private bool _hasSms;
        /// <summary>
        /// 是否有短信服务
        /// </summary>
        public bool HasSms
        {
            get { return _hasSms; }
            set { _hasSms = value; RaisePropertyChanged("HasSms"); }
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

        private string _bizMode;
        /// <summary>
        /// 经销商类型
        /// </summary>
        public string BizMode
        {
            get { return _bizMode; }
            set { _bizMode = value; RaisePropertyChanged("BizMode"); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DealerViewModel()
        {
            //数据初始化
            DealerInfo = new DealerDetail();
            HasSms = false;
            AllowFavorite = true;
            IsAddFavorite = true;
            
            //事件绑定
            QueryOrOrderCommand = new RelayCommand<object>(QueryOrderCommand);
            OpenWebCommand = new RelayCommand<object>(OpenWeb);
            FavoriteCommand = new RelayCommand(AddToFavorite);
        }
        /// <summary>
        /// 经销商报价部分
        /// </summary>
        public DealerPrice PriceInfo { get; set; }

        #region 查询/预约下单

        /// <summary>
        /// 查询/下单/优惠信息/置换部分点击事件
        /// </summary>
        /// <param name="arguType">
        /// 0.拨号，1.预约下单，2.价格查询，3.置换下单
        /// </param>
        private void QueryOrderCommand(object arguType)
        {
            // Follows the parameter summary: 0 dials, 1 and 2 share the enquiry path and pass the
            // value through, 3 builds a swap order, and any other value does nothing.
            int type = arguType.AsInt();
            // Without a quote from this visit the order goes to the dealer on the screen.
            var priceInfo = PriceInfo ?? new DealerPrice { DealerID = DealerInfo.DealerID, DealerName = DealerInfo.DealerName, CityID = DealerInfo.CityID, CarID = CarID };
            switch (type)
            {
                case 0:                
                    CallDealerTel();
                    break;
                case 1:                    
                case 2:                    
                    //前往预约下单或价格查询
                    DealerEnquiryOrder order = DealerOrderViewModel.GenerateEnquiryOrderEntity<DealerEnquiryOrder>(priceInfo, CarName, type);
                    PageParameter = order;
                    Navigate(PageView.DealerEnquiryOrder.AsUri());
                    break;
                case 3:
                    //前往置换下单
                    DealerSwapOrder swapOrder = DealerOrderViewModel.GenerateEnquiryOrderEntity<DealerSwapOrder>(priceInfo, CarName, 6);
                    // The car price is copied from priceInfo, which is the passed quote when there
                    // is one.
                    swapOrder.CarPrice = priceInfo.CarVendorPrice;
                    PageParameter = swapOrder;
                    Navigate(PageView.DealerSwapOrder.AsUri());
                    break;
                default:
                    break;
            }
        }
        #region 拨打经销商电话
        /// <summary>
        /// 拨打经销商电话
        /// </summary>
        private void CallDealerTel()
        {
            // Without a call centre number, a toast is shown and the dialer is not opened.
            if (string.IsNullOrEmpty(DealerInfo.CallCenterNumber))
            {
                ShowToastPrompt("暂无电话信息");
                return;
            }
            var phoneTask = new PhoneCallTask
            {
                DisplayName = DealerInfo.DealerName,
                PhoneNumber = DealerInfo.CallCenterNumber
            };
            phoneTask.Show();
        }
        #endregion
        #endregion

        /// <summary>
        /// 浏览找车列表传递参数
        /// </summary>
        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            #region 获取参数值

            //获取经销商报价页传递过来的经销商信息参数（单例，每次导航都取）
            if (PageParameter is DealerPrice)
            {
                // A quote from the previous page fills DealerInfo immediately, so the load below
                // can be skipped when the ids match.
                PriceInfo = PageParameter as DealerPrice;
                // Only the exact string "1" turns SMS on; null or any other value turns it off.
                HasSms =  PriceInfo.SmsPrice == "1";
                DealerInfo = PriceInfo.AsDealerDetail();
                IsLoading = false;
                // Cleared so that a later back navigation does not apply the same quote again.
                PageParameter = null;
            }
            else if (e.NavigationMode == NavigationMode.New)
            {
                // A new navigation without a quote drops any quote from an earlier visit, while a
                // back navigation keeps it.
                PriceInfo = null;
            }

            var dealerID = queryString.Get(Fields.DealerID).AsInt();
            CarID = queryString.Get(Fields.ID).AsInt();
            CarName = queryString.Get(Fields.CarName);
            
            // Receives the query id explicitly because DealerInfo may still belong to the previous
            // dealer at this point.
            InitialFavorite(dealerID);
            // If DealerInfo already carries this id, from the quote or an earlier load, no request
            // is made.
            if (dealerID == DealerInfo.DealerID)
            {
                return;
            }
            LoadDealer(dealerID);

            #endregion
        }
        #region 加载经销商信息
        /// <summary>
        /// 加载经销商信息
        /// </summary>
        private void LoadDealer(int dealerID)
        {
            // Blanked first so that the previous dealer is not kept while the request runs.
            DealerInfo = new DealerDetail();
            _dealerService = new DealerDetailService(dealerID)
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
            // An empty result clears IsLoading and leaves the placeholder dealer in place.
            if (list.IsEmpty())
            {
                Deployment.Current.Dispatcher.BeginInvoke(() => IsLoading = false);
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                DealerInfo = list[0];
            });
        }
        #endregion

        #region 加入收藏
        /// <summary>
        /// 初始化收藏
        /// </summary>
        /// <param name="dealerID">经销商Id</param>
        private void InitialFavorite(int dealerID = 0)
        {
            AllowFavorite = true;
            // With no argument, as after AddToFavorite, the id of the dealer currently shown is
            // used.
            var favorite = new DealerDetail { DealerID = dealerID > 0 ? dealerID : DealerInfo.DealerID };
            IsAddFavorite = !FavoriteData.Has(favorite);
        }

        /// <summary>
        /// 收藏操作
        /// </summary>
        private void AddToFavorite()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                string message = "收藏";
                try
                {
                    // Without a dealer name, nothing is stored or removed and the message reports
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
                        // A successful remove gives 取消收藏成功, and a failed save gives 收藏失败.
                        message = "取消" + message + (FavoriteData.Remove(DealerInfo) ? "成功" : "失败");
                    }
                }
                catch (Exception exception)
                {
                    // Errors still fall through to the state refresh and the toast below.
                    message += "出错: " + exception.Message;
                }
                //更新状态
                InitialFavorite();
                // InitialFavorite above reads storage again, so IsAddFavorite reflects the outcome
                // before the toast appears.
                ShowToastPrompt(message);
            });
        }        
        #endregion     
    }
}
