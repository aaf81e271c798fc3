/*
 * Runs the dealer order page for two kinds of order: a trade-in order and an enquiry order whose
 * TypeID picks a price enquiry (1) or a test drive (2). InitialOrder runs from the constructor and
 * on every navigation. It takes an order handed over in GeneralViewModel.PageParameter, clears
 * that parameter, and sets the title, prompt flags and error texts; with no such parameter it
 * keeps the current orders. Submitting moves focus away, validates on the dispatcher into bound
 * error properties, and sends the order through one shared DealerOrderService only when no error
 * is left. That service's callbacks show the result using PromptOrderName, and internal static
 * factories build enquiry orders from a dealer price or a promotion.
 */
using System;
using System.Collections.Generic;
using TorneFen.Phone.Model;
using TorneFen.Phone.DataService;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Controls;
using TorneFen.Phone;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Navigation;
using System.Windows;
using Coding4Fun.Toolkit.Controls;

namespace QiCheBaoJia.ViewModel
{
    public class DealerOrderViewModel : GeneralViewModel
    {
        private string _reCarNumberDate;
        private string _dateError;
        private string _milesError;
        private string _reCarError;
        private string _reCarMiles;
        /// <summary>
        /// One service serves both submit paths, so its callbacks can only tell the order kinds
        /// apart through PromptOrderName.
        /// </summary>
        private DealerOrderService _orderService;
        private DealerSwapOrder _swapOrder;
        private DealerEnquiryOrder _enquiryOrder;
        private string _mobileError;
        private string _nameError;
        private string _orderTitle;
        private bool _displayEnquiryPrompt;
        private bool _displayDriverPrompt;
        private bool _displayEnquirySmsPrompt;

        public DealerOrderViewModel()
        {
            InitialOrder();

            AddSwapOrderCommand = new GalaSoft.MvvmLight.Command.RelayCommand(SubmitSwapOrder);
            AddEnquiryOrderCommand = new GalaSoft.MvvmLight.Command.RelayCommand(SubmitEnquiryOrder);
            CancelEnquiryOrderCommand = new GalaSoft.MvvmLight.Command.RelayCommand(ResetEnquiryOrder);
            NameOrMobileChanged = new GalaSoft.MvvmLight.Command.RelayCommand(ToCheckNameOrMobile);
            OtherInfoChanged = new GalaSoft.MvvmLight.Command.RelayCommand(ToCheckSwapOrder);
            // The callbacks run off the UI thread, so both of them marshal onto the dispatcher
            // before touching bound properties.
            _orderService = new DealerOrderService() { UpdateDataAction = OrderStatusCallback, UpdateErrorAction = OrderFailedCallback };
        }

        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            InitialOrder();
        }

        /// <summary>
        /// Each Initial* method sets PageParameter to null once it has taken the order. A second
        /// navigation with no new parameter therefore keeps the orders already being edited, and
        /// new empty orders are created only when none exist. A swap parameter is consumed before
        /// the second test, so only one branch takes a parameter per call.
        /// </summary>
        private void InitialOrder()
        {
            if (GeneralViewModel.PageParameter is DealerSwapOrder)
                InitialSwapOrder();
            else if (_swapOrder == null)
                _swapOrder = new DealerSwapOrder();

            if (GeneralViewModel.PageParameter is DealerEnquiryOrder)
                InitialEnquiryOrder();
            else if (_enquiryOrder == null)
                _enquiryOrder = new DealerEnquiryOrder();
        }

        /// <summary>
        /// Handles the car picked for the trade-in, received through the messenger under the
        /// DealerSwapOrder page token. The picked car's ID and full name fill the order, and the
        /// car error is cleared because CheckOther tests exactly these two values.
        /// </summary>
        private void CarModelSelectedCallBack(CarModel newModel)
        {
            if (SwapOrder == null) return;

            SwapOrder.ReCarID = newModel.CarID;
            SwapOrder.Remark = newModel.GetCarFullName();
            ReCarError = string.Empty;
        }

        #region ReplaceCar

        private void InitialSwapOrder()
        {
            // The callback is registered for this view model under the page token, so only
            // messages sent with that token reach it.
            Messenger.Default.Register<CarModel>(this, PageView.DealerSwapOrder, CarModelSelectedCallBack);

            SwapOrder = GeneralViewModel.PageParameter as DealerSwapOrder;
            GeneralViewModel.PageParameter = null;

            PromptOrderName = "置换";
            DisplayEnquiryPrompt = false;
            DisplayEnquirySmsPrompt = false;
            NameError = string.Empty;
            MobileError = string.Empty;
            DateError = string.Empty;
            MilesError = string.Empty;
            ReCarError = string.Empty;
        }

        /// <summary>
        /// 提交置换购车订单
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand AddSwapOrderCommand { get; set; }
        /// <summary>
        /// The offset 90 scrolls the page to that position before focusing it. Validation is queued
        /// on the dispatcher so that it runs after the focus change has been handled.
        /// </summary>
        public void SubmitSwapOrder()
        {
            CallOffFocus(90);
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Both checks run before either result is tested, so every field error shows at
                // once and not just the first one.
                bool nameOrMobileError = CheckNameAndMobile(SwapOrder);
                bool otherError = CheckOther();

                if (nameOrMobileError || otherError)
                    return;

                IsLoading = true;
                _orderService.AddSwapOrder(SwapOrder);
            });
        }

        /// <summary>
        /// Returns true when any trade-in field has an error, and writes each message to its bound
        /// property. Where it succeeds, it also copies the parsed values into SwapOrder.
        /// </summary>
        private bool CheckOther()
        {
            DateError = string.IsNullOrEmpty(ReCarNumberDate) ? "请填写旧车的上牌时间" : string.Empty;
            MilesError = string.IsNullOrEmpty(ReCarMiles) ? "请填写旧车的行驶里程数" : string.Empty;
            // This message only applies when a remark is missing; the ReCarID test further down
            // overwrites it whenever no car was picked.
            ReCarError = string.IsNullOrEmpty(SwapOrder.Remark) ? "请填写旧车的车款信息" : string.Empty;

            if (string.IsNullOrEmpty(MilesError))
            {
                double result = 0;
                // The text must parse as a number strictly between 0 and 100, and it is then
                // truncated to an int. For example "12.7" stores Miles 12, while "0", "100" and
                // "abc" all get the range message.
                if (double.TryParse(ReCarMiles, out result) && result > 0 && result < 100) SwapOrder.Miles = (int)result;
                else { MilesError = "旧车行驶里程需在100万公里以内"; }
            }

            if (string.IsNullOrEmpty(SwapOrder.ReCarID))
            { ReCarError = "请选择旧车的车款信息"; }

            if (string.IsNullOrEmpty(DateError))
            {
                DateTime result;
                // The date has to parse and fall strictly before today, so today's date is
                // rejected. For example "2010-05-20" stores ReCarBuyYear 2010 and ReCarBuyMonth 5.
                if (DateTime.TryParse(ReCarNumberDate, out result) && result > DateTime.MinValue && result < DateTime.Today)
                {
                    SwapOrder.ReCarBuyYear = result.Year;
                    SwapOrder.ReCarBuyMonth = result.Month;
                }
                else
                    DateError = "请填写真实的上牌时间";
            }

            return (!string.IsNullOrEmpty(DateError) || !string.IsNullOrEmpty(MilesError) || !string.IsNullOrEmpty(ReCarError));
        }

        /// <summary>
        /// Returns true when there is any error, and a null order also counts as an error, so a
        /// submit with no order is stopped.
        /// </summary>
        private bool CheckNameAndMobile(DealerEnquiryOrder order)
        {
            if (order == null)
                return true;

            // The whole text must be 13/14/15/18 followed by nine digits. A null UserMobile makes
            // Regex.IsMatch throw, so factory-built orders start it as string.Empty.
            MobileError = Regex.IsMatch(order.UserMobile, @"^(13|14|15|18)\d{9}$") ? string.Empty : "请填写正确的手机号码";
            // A name made only of spaces is not empty, so it passes this check.
            NameError = string.IsNullOrEmpty(order.Username) ? "请填写姓名" : string.Empty;
            return (!string.IsNullOrEmpty(NameError) || !string.IsNullOrEmpty(MobileError));
        }

        /// <summary>
        /// 原车上牌日期
        /// </summary>
        public string ReCarNumberDate
        {
            get
            {
                return _reCarNumberDate;
            }
            set
            {
                _reCarNumberDate = value;
                RaisePropertyChanged("ReCarNumberDate");
            }
        }
        /// <summary>
        /// 日期验证
        /// </summary>
        public string DateError
        {
            get
            {
                return _dateError;
            }
            set
            {
                _dateError = value;
                RaisePropertyChanged("DateError");
            }
        }
        /// <summary>
        /// 里程验证
        /// </summary>
        public string MilesError
        {
            get
            {
                return _milesError;
            }
            set
            {
                _milesError = value;
                RaisePropertyChanged("MilesError");
            }
        }
        /// <summary>
        /// 车款错误提示
        /// </summary>
        public string ReCarError
        {
            get
            {
                return _reCarError;
            }
            set
            {
                _reCarError = value;
                RaisePropertyChanged("ReCarError");
            }
        }

        public string ReCarMiles
        {
            get
            {
                return _reCarMiles;
            }
            set
            {
                _reCarMiles = value;
                RaisePropertyChanged("ReCarMiles");
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand NameOrMobileChanged { get; set; }
        /// <summary>
        /// Runs the name and mobile check when a field loses focus. The trade-in order is checked
        /// if its TypeID is positive, otherwise the enquiry order is, and if neither is positive
        /// nothing is checked.
        /// </summary>
        private void ToCheckNameOrMobile()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (SwapOrder.TypeID > 0)
                    CheckNameAndMobile(SwapOrder);
                else if (EnquiryOrder.TypeID > 0)
                    CheckNameAndMobile(EnquiryOrder);
            });
        }

        public GalaSoft.MvvmLight.Command.RelayCommand OtherInfoChanged { get; set; }
        /// <summary>
        /// Rechecks every trade-in field on each change, so messages for fields not yet filled in
        /// can show as well.
        /// </summary>
        private void ToCheckSwapOrder()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                CheckOther();
            });
        }
        #endregion ReplaceCar

        #region EnquiryOrder

        /// <summary>
        /// Assumes PageParameter holds a DealerEnquiryOrder; InitialOrder calls this only after an
        /// `is` check, so the cast cannot yield null there.
        /// </summary>
        private void InitialEnquiryOrder()
        {
            EnquiryOrder = GeneralViewModel.PageParameter as DealerEnquiryOrder;
            GeneralViewModel.PageParameter = null;
            // An earlier trade-in order is dropped, so the lost-focus checks look at this order.
            SwapOrder = new DealerSwapOrder();

            // TypeID 1 shows either the SMS prompt or the plain enquiry prompt, depending on
            // HasSms. TypeID 2 shows only the test-drive prompt. Any other TypeID leaves the title
            // and prompts from the previous order in place.
            switch (EnquiryOrder.TypeID)
            {
                case 1:
                    OrderTitle = "询问底价";
                    PromptOrderName = "询价";
                    DisplayEnquirySmsPrompt = EnquiryOrder.HasSms;
                    DisplayEnquiryPrompt = !EnquiryOrder.HasSms;
                    DisplayDriverPrompt = false;
                    break;
                case 2:
                    OrderTitle = "预约试驾";
                    PromptOrderName = "预约";
                    DisplayEnquiryPrompt = false;
                    DisplayEnquirySmsPrompt = false;
                    DisplayDriverPrompt = true;
                    break;
            }

            NameError = string.Empty;
            MobileError = string.Empty;
        }

        /// <summary>
        /// Clears the errors before going back, so no stale messages remain if this view model is
        /// shown again.
        /// </summary>
        private void ResetEnquiryOrder()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NameError = string.Empty;
                MobileError = string.Empty;
                GoBack();
            });
        }

        /// <summary>
        /// 提交购车订单
        /// </summary>
        private void SubmitEnquiryOrder()
        {
            // With no offset given, the page scrolls to the top before validation runs.
            CallOffFocus();

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (CheckNameAndMobile(EnquiryOrder))
                    return;

                IsLoading = true;
                _orderService.AddEnquiryOrder(EnquiryOrder);
            });
        }

        /// <summary>
        /// Does nothing unless the last sender was a ScrollViewer. Otherwise it scrolls to the
        /// given offset and gives the viewer focus, which takes focus away from the text box being
        /// edited.
        /// </summary>
        private void CallOffFocus(double offset = 0)
        {
            if (!(CurrentSender is ScrollViewer)) return;

            var viewer = CurrentSender as ScrollViewer;
            viewer.ScrollToVerticalOffset(offset);
            viewer.Focus();
        }

        #endregion EnquiryOrder

        #region CommonMethod

        /// <summary>
        /// Clears the busy state and shows the error's prompt text as a toast.
        /// </summary>
        private void OrderFailedCallback(WebError error)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                ShowToastPrompt(error.PromptMessage);
            });
        }

        /// <summary>
        /// Handles the first result only. An empty list gets a failure toast naming the order kind,
        /// for example "置换提交失败，请稍后再试！".
        /// </summary>
        private void OrderStatusCallback(List<DefaultResult> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;

                if (list.IsEmpty())
                {
                    ShowToastPrompt(PromptOrderName + "提交失败，请稍后再试！");
                    return;
                }

                var result = list[0];
                var status = result.Status.AsInt();

                // Only status 2 leads to the confirmation box and leaving the page; any other
                // status shows the message the service returned and keeps the user on the page to
                // retry.
                if (status == 2)
                    PromptAndQuit();
                else
                    ShowToastPrompt(result.Message);
            });
        }

        private void PromptAndQuit()
        {
            // The trade-in gets its own wording: "置换" gives "信息已提交，请等待商家回复！", while "询价" gives
            // "询价成功，请等待商家回复！".
            string message = PromptOrderName == "置换" ? "信息已提交" : PromptOrderName + "成功";
            MessageBox.Show(message + "，请等待商家回复！", "温馨提示", MessageBoxButton.OK);

            // The message box blocks until it is closed, so GoBack runs only after the user has
            // seen the confirmation.
            GoBack();
        }

        #endregion CommonMethod

        #region Properties

        public DealerSwapOrder SwapOrder
        {
            get
            {
                return _swapOrder;
            }
            set
            {
                _swapOrder = value;
                RaisePropertyChanged("SwapOrder");
            }
        }

        public DealerEnquiryOrder EnquiryOrder
        {
            get
            {
                return _enquiryOrder;
            }
            set
            {
                _enquiryOrder = value;
                RaisePropertyChanged("EnquiryOrder");
            }
        }
        /// <summary>
        /// 手机号验证
        /// </summary>
        public string MobileError
        {
            get
            {
                return _mobileError;
            }
            set
            {
                _mobileError = value;
                RaisePropertyChanged("MobileError");
            }
        }
        /// <summary>
        /// 姓名验证
        /// </summary>
        public string NameError
        {
            get
            {
                return _nameError;
            }
            set
            {
                _nameError = value;
                RaisePropertyChanged("NameError");
            }
        }
        /// <summary>
        /// 订单页标题
        /// </summary>
        public string OrderTitle
        {
            get
            {
                return _orderTitle;
            }
            set
            {
                _orderTitle = value;
                RaisePropertyChanged("OrderTitle");
            }
        }
        /// <summary>
        /// 是否显示询价提示
        /// </summary>
        public bool DisplayEnquiryPrompt
        {
            get
            {
                return _displayEnquiryPrompt;
            }
            set
            {
                _displayEnquiryPrompt = value;
                RaisePropertyChanged("DisplayEnquiryPrompt");
            }
        }
        /// <summary>
        /// 是否需要试驾
        /// </summary>
        public bool DisplayDriverPrompt
        {
            get
            {
                return _displayDriverPrompt;
            }
            set
            {
                _displayDriverPrompt = value;
                RaisePropertyChanged("DisplayDriverPrompt");
            }
        }

        public bool DisplayEnquirySmsPrompt
        {
            get
            {
                return _displayEnquirySmsPrompt;
            }
            set
            {
                _displayEnquirySmsPrompt = value;
                RaisePropertyChanged("DisplayEnquirySmsPrompt");
            }
        }
        #endregion Properties

        #region  询底价和预约试驾订单(询底价)

        /// <summary>
        /// Set by the Initial* methods and read by the result callbacks to build their messages.
        /// </summary>
        public string PromptOrderName { get; set; }

        /// <summary>
        /// 提交询底价/预约试驾订单
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand AddEnquiryOrderCommand { get; set; }

        /// <summary>
        /// 取消询底价/预约试驾订单
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand CancelEnquiryOrderCommand { get; set; }

        #endregion  询价和预约试驾订单(询底价)

        #region Overrides of ViewModelBase

        /// <summary>
        /// Only the enquiry order is dropped, so a later InitialOrder without a parameter creates a
        /// new empty one. The trade-in order and the error texts are kept.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            _enquiryOrder = null;

            DisplayDriverPrompt = false;
            DisplayEnquiryPrompt = false;
            DisplayEnquirySmsPrompt = false;
        }

        #endregion

        #region StaticMethod

        /// <summary>
        /// Builds an enquiry order, or any type derived from it that has a parameterless
        /// constructor, from a dealer price. HasSms is true only when SmsPrice is exactly "1". The
        /// default orderType 1 is the case that InitialEnquiryOrder shows as a price enquiry.
        /// </summary>
        internal static TOrder GenerateEnquiryOrderEntity<TOrder>(DealerPrice dealerPrice, string name, int orderType = 1)
            where TOrder : DealerEnquiryOrder, new()
        {
            return new TOrder
            {
                CarID = dealerPrice.CarID,
                CarName = name,
                CityID = dealerPrice.CityID,
                DealerID = dealerPrice.DealerID,
                DealerName = dealerPrice.DealerName,
                TypeID = orderType,
                UserMobile = string.Empty,
                Username = string.Empty,
                HasSms = dealerPrice.SmsPrice == "1",
            };
        }

        /// <summary>
        /// Builds an enquiry order from a promotion. HasSms is not set here, so the SMS prompt
        /// shows only if the type's own default turns it on.
        /// </summary>
        internal static DealerEnquiryOrder GenerateEnquiryOrderEntity(DealerPromotion promotion, DealerPromotionItem carItem, int orderType = 1)
        {
            var entity = new DealerEnquiryOrder
            {
                CarID = promotion.CarID,
                CarName = promotion.CarName,
                CityID = promotion.CityID,
                DealerID = promotion.DealerID,
                DealerName = promotion.DealerName,
                TypeID = orderType,

                UserMobile = string.Empty,
                Username = string.Empty,
            };

            // A selected car item overrides the promotion's car ID and name; with a null item the
            // promotion's car is used.
            if (carItem != null)
            {
                entity.CarID = carItem.CarID;
                entity.CarName = carItem.CarName;
            }

            return entity;
        }

        #endregion StaticMethod
    }
}
