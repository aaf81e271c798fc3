/*
 * Backs the form that adds a CarNumberUser entry for a city. Each visit resets the model and the
 * error texts and stamps the city ID from the query. Validation requires a LotteryID of exactly 13
 * digits and a non-empty Name. A valid submit sends the model to the CarNumber token and goes
 * back. Cancel clears the errors and goes back without sending anything.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.ViewModel
{
    public class CarNumberAddViewModel : GeneralViewModel
    {
        #region 属性

        private CarNumberUser _CarNumberUser;
        public CarNumberUser CarNumberUserModel
        {
            get { return _CarNumberUser; }
            set
            {
                _CarNumberUser = value;
                RaisePropertyChanged("CarNumberUserModel");
            }
        }

        /// <summary>
        /// LotteryID和Name验证后的回调事件
        /// </summary>
        public RelayCommand LotteryIDOrNameChanged { get; set; }

        /// <summary>
        /// 添加摇号信息命令
        /// </summary>
        public RelayCommand<object> AddCarNumberUserCommand { get; set; }

        /// <summary>
        /// 取消添加摇号信息命令
        /// </summary>
        public RelayCommand CancelCarNumberUserCommand { get; set; }

        private string _LotteryIDError;
        public string LotteryIDError
        {
            get { return _LotteryIDError; }
            set
            {
                _LotteryIDError = value;
                RaisePropertyChanged("LotteryIDError");
            }
        }

        private string _NameError;
        public string NameError
        {
            get { return _NameError; }
            set
            {
                _NameError = value;
                RaisePropertyChanged("NameError");
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CarNumberAddViewModel()
        {
            //查询对象
            CarNumberUserModel = new CarNumberUser();

            //申请号码
            AddCarNumberUserCommand = new RelayCommand<object>(AddCarNumberUser);

            //取消申请号码
            CancelCarNumberUserCommand = new RelayCommand(ResetCarNumberUser);

            //lotteryID或Name失去焦点事件
            LotteryIDOrNameChanged = new RelayCommand(ToCheckLotteryIDOrName);
        }

        public override void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
            // Each visit starts with a fresh model and blank errors, so a cancelled entry does not
            // reappear.
            LotteryIDError = string.Empty;
            NameError = string.Empty;
            CarNumberUserModel = new CarNumberUser();
            //获取页面跳转过来的参数
            var id = queryString.Get(Fields.CityID).AsInt();

            //城市ID初始化
            CarNumberUserModel.CityID = id;
        }

        /// <summary>
        /// 添加摇号信息
        /// </summary>
        /// <param name="sender"></param>
        private void AddCarNumberUser(object sender)
        {
            // The button is taken from CurrentSender, not from the command parameter.
            var button = CurrentSender as Button;
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Validation runs on the dispatcher. A true result means the input is invalid, and
                // the method stops before sending.
                if (CheckLotteryIDAndName(button))
                    return;
                Messenger.Default.Send(CarNumberUserModel, PageView.CarNumber);
                GoBack();
            });
        }

        /// <summary>
        /// 清空选择数据
        /// </summary>
        private void ResetCarNumberUser()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                LotteryIDError = string.Empty;
                NameError = string.Empty;
                GoBack();
            });
        }

        /// <summary>
        /// LotteryID和Name验证
        /// </summary>
        /// <param name="button">添加提交按钮</param>
        /// <returns>校验非法，返回true</returns>
        private bool CheckLotteryIDAndName(Button button)
        {
            if (CarNumberUserModel == null)
                return true;

            // The ID must be exactly 13 digits: 1234567890123 passes, while 12 digits or any
            // letter fails.
            LotteryIDError = Regex.IsMatch(CarNumberUserModel.LotteryID, "^\\d{13}$") ? string.Empty : "请添加13位数字申请号码";
            // Focus moves to the button only when the ID is valid and a button was passed. The
            // lost-focus check passes null, so it never moves focus.
            if (string.IsNullOrEmpty(LotteryIDError) && button != null)
                button.Focus();
            NameError = string.IsNullOrEmpty(CarNumberUserModel.Name) ? "请填写姓名" : string.Empty;
            // Both error texts are set before returning, so both messages can show at the same
            // time.
            return (!string.IsNullOrEmpty(LotteryIDError) || !string.IsNullOrEmpty(NameError));
        }

        /// <summary>
        /// LotteryID和Name校验
        /// </summary>
        private void ToCheckLotteryIDOrName()
        {
            // Called by the lost-focus command. The result is ignored; only the error texts
            // change.
            Deployment.Current.Dispatcher.BeginInvoke(() => CheckLotteryIDAndName(null));
        }
    }
}
