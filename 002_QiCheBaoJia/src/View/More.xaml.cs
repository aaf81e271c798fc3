/*
 * Settings page that shows the default city and the small-picture setting, clears the data cache,
 * checks for updates through UmengAnalytics, and opens the marketplace review. Page start and end
 * are paired under PageView.More, and the update callback is subscribed on arrival and removed on
 * leaving. progressWait is shown while a cache clear or update check runs; ShowPrompt, the update
 * callback or page setup hide it. UI work from the cache clear and the update callback is posted
 * through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Coding4Fun.Toolkit.Controls;
using TorneFen.Phone;
using UmengSDK;
using Microsoft.Phone.Tasks;

namespace QiCheBaoJia.View
{
    public partial class More : PhoneApplicationPage
    {
        /// <summary>
        /// Guards ClearCache_Click so a second tap while a clear is queued or running is ignored;
        /// it is reset after the clear on both success and failure.
        /// </summary>
        private bool _isClearCache = false;
        /// <summary>
        /// The last toast shown, kept so a new prompt can hide the old one first.
        /// </summary>
        private ToastPrompt _toastPrompt;

        public More()
        {
            InitializeComponent();
        }

        private void InitialPage()
        {
            this.txtCityName.Text = AppConfig.DefaultCity.CityName;
            this.toggleSwitch.IsChecked = AppConfig.LoadSmallPicture;
            progressWait.Visibility = Visibility.Collapsed;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.More);

            UmengAnalytics.UpdateEvent += new UmengAnalytics.UpdateEventHandler(UmengAnalytics_UpdateEvent);

            // Posted to the dispatcher, so the fields are filled after OnNavigatedTo returns.
            Dispatcher.BeginInvoke(InitialPage);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.More);

            // A new delegate with the same target and method matches the one added in
            // OnNavigatedTo, so the handler is removed and repeated visits do not stack it.
            UmengAnalytics.UpdateEvent -= new UmengAnalytics.UpdateEventHandler(UmengAnalytics_UpdateEvent);
        }

        private void ToggleSwitch_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; a null state leaves the stored setting as it was.
            if (this.toggleSwitch.IsChecked != null)
            {
                AppConfig.LoadSmallPicture = this.toggleSwitch.IsChecked.Value;
            }
        }

        private void ClearCache_Click(object sender, RoutedEventArgs e)
        {
            if (this._isClearCache)
            {
                return;
            }

            this._isClearCache = true;
            this.progressWait.Visibility = Visibility.Visible;
            Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    // The default city is saved before ClearDataCache and written back afterwards,
                    // so it survives the clear.
                    var city = AppConfig.DefaultCity;
                    TorneFen.Phone.AppData.ClearDataCache();
                    AppConfig.DefaultCity = city;
                    ShowPrompt("缓存清理成功！");
                }
                catch (Exception ex)
                {
                    // Failures are reported in the toast with the exception message rather than
                    // thrown, and the toast also hides the progress indicator.
                    ShowPrompt("缓存出错: " + ex.Message);
                }

                this._isClearCache = false;
            });
        }

        private void ShowPrompt(string msg)
        {
            if (_toastPrompt != null)
                _toastPrompt.Hide();
            _toastPrompt = new ToastPrompt()
            {
                ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Toolkit.Content/small_icon.png", UriKind.Relative)),
                Message = msg,
            };
            this.progressWait.Visibility = Visibility.Collapsed;
            _toastPrompt.Show();
        }

        private void Update_Click(object sender, RoutedEventArgs e)
        {
            //日志统计中设置的AppKey
            progressWait.Visibility = Visibility.Visible;
            UmengAnalytics.update(App.UmengAppKey);
        }

        /// <summary>
        /// Any nonzero statusCode, a null e, or no update available all lead to the up-to-date
        /// message box.
        /// </summary>
        private void UmengAnalytics_UpdateEvent(int statusCode, UpdateEventArgs e)
        {
            Dispatcher.BeginInvoke(() => progressWait.Visibility = Visibility.Collapsed);
            if (statusCode == 0 && e != null && e.update == true)
            {
                // Marked handled only on the branch where this page shows its own update dialog.
                e.Handled = true;
                string updateLog = string.Format("发现新版本 {0}\r\n{1}", e.VersionName, e.UpdateLog);
                // e.ProductID is passed as the URL argument of ShowUpdateMsg.
                Dispatcher.BeginInvoke(() => ShowUpdateMsg(updateLog, e.ProductID));
            }
            else
            {
                Dispatcher.BeginInvoke(() => MessageBox.Show("您现在使用的是最新版本", "温馨提示", MessageBoxButton.OK));
            }
        }

        private void ShowUpdateMsg(string updateLog, string updateUrl)
        {
            var msgBox = new Microsoft.Phone.Controls.CustomMessageBox()
            {
                Caption = "温馨提示",
                Message = updateLog,
                LeftButtonContent = "立刻升级",
                RightButtonContent = "下次再说"
            };
            msgBox.Dismissed += (sender, e) =>
            {
                switch (e.Result)
                {
                    case Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton:
                        Dispatcher.BeginInvoke(() =>
                        {
                            #region 跳转到应用商店
                            // The prefix check ignores case: "HTTPS…" or "http…" opens the
                            // browser, while an empty value or a plain id opens the marketplace
                            // detail task.
                            if (string.IsNullOrEmpty(updateUrl) || !updateUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                            {
                                var task = new Microsoft.Phone.Tasks.MarketplaceDetailTask()
                                {
                                    ContentIdentifier = "YOUR_MARKETPLACE_APP_ID"
                                };
                                task.Show();
                            }
                            else
                            {
                                var webTask = new Microsoft.Phone.Tasks.WebBrowserTask()
                                {
                                    Uri = new Uri(updateUrl, UriKind.Absolute)
                                };
                                webTask.Show();
                            }
                            #endregion
                        });
                        break;
                    // The right button, or any other way of dismissing the box, does nothing.
                    default:
                        break;
                }
            };
            msgBox.Show();
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Review_Click(object sender, RoutedEventArgs e)
        {
            // Opens the store review page for this app.
            new MarketplaceReviewTask().Show();
        }
    }
}
