/*
 * Shares a message to Weibo: on arrival the page reads the message from the query string, then
 * opens the SDK share panel at once if an access token is stored, or first sends the user to the
 * SDK authentication page. The result comes back through VerifyBack, which saves the tokens and
 * opens the share panel, reports a network or server error, or leaves the page. Tokens persist in
 * AppData and are cached in private fields after the first read. IsBackMode, set whenever the page
 * is left, makes any later arrival go straight back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;


namespace QiCheBaoJia.View
{
    using TorneFen.Phone;
    using Microsoft.Phone.Shell;

    using WeiboSdk;
    using WeiboSdk.PageViews;

    public partial class WeiBo : PhoneApplicationPage
    {
        /// <summary>
        /// AppData key for the saved access token; changing it loses any token stored under the old
        /// key.
        /// </summary>
        private const string AccessTokenKey = "2216994A8FE1224F5C7A4F255148BA21";

        private const string RefleshTokenKey = "20E9398FE0C0EE5406A9ADAA3FBC4520";

        public WeiBo()
        {
            InitializeComponent();
            // SDK credentials and redirect address are set on the static SdkData each time the
            // page is constructed, before any authentication view can open.
            SdkData.AppKey = "YOUR_APP_KEY";
            SdkData.AppSecret = "YOUR_APP_SECRET";
            SdkData.RedirectUri = "http://app.example/loading.html";

            ShareCaption = "新浪微博";
            ShareMessage = string.Empty;

            // 标识从森麻好友分享页面返回时，需要自动调用返回操作
            IsBackMode = false;
        }

        public string ShareMessage { get; set; }
        public string ShareCaption { get; set; }
        public bool IsBackMode { get; set; }
  
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

            base.OnNavigatedTo(e);

            // Once the page has been left, arriving again returns at once without reading the
            // query string or reporting a page start.
            if (this.IsBackMode)
            {
                this.GoBack();
                return;
            }
            App.OnPageStart(PageView.WeiBo);
            this.ShareMessage = this.NavigationContext.QueryString.Get(Fields.URLData1);

            // An empty token, the value used when nothing is stored, leads to authentication
            // instead of sharing.
            if (!string.IsNullOrEmpty(this.AccessToken))
            {
                ShowShareView();
                return;
            }

            // Handlers are reassigned on each attempt, so the result reaches this instance's
            // VerifyBack or CancelEvent.
            AuthenticationView.OAuth2VerifyCompleted = VerifyBack;
            AuthenticationView.OBrowserCancelled = CancelEvent;

            #region 跳转至验证界面
            // Deferred through the dispatcher so the navigation starts only after this
            // OnNavigatedTo has returned.
            Deployment.Current.Dispatcher.BeginInvoke(() => { this.NavigationService.Navigate(new Uri("/WeiboSdk;component/PageViews/AuthenticationView.xaml", UriKind.RelativeOrAbsolute)); });
            #endregion
        }
 
       protected override void  OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
       {
 	         base.OnNavigatedFrom(e);
             // A visit that only went back reported no page start, so it reports no page end.
             if (!IsBackMode) App.OnPageEnd(PageView.WeiBo);
             // From here on, the next OnNavigatedTo goes back instead of starting over.
             IsBackMode = true;
       }

        #region 登录结果回调区域
        /// <summary>
        ///     取消验证操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelEvent(object sender,EventArgs e)
        {

            // Cancelling authentication leaves the page without sharing.
            this.Dispatcher.BeginInvoke(this.GoBack);

        }
        #endregion

        private void GoBack()
        {
            this.NavigationService.GoBack();
        }

        private void ShowShareView()
        {
            #region 跳转至分享面板

            // The panel takes the token and message current at this moment; SendCompleted handles
            // its result.
            var share = new SdkShare
            {
                AccessToken = AccessToken,
                Completed = SendCompleted,
                Message = ShareMessage
            };

            share.Show();

            #endregion
        }

        #region 发送微博回调
        /// <summary>
        /// 发送微博结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>       
        private void SendCompleted(object sender, SendCompletedEventArgs eventArgs)
        {
            //Back to Parent NavigationContact
            if (eventArgs.IsSendSuccess)
            {
                // Only a successful send leaves the page; a failure shows the error code followed
                // by the raw response and keeps the user here.
                MessageBox.Show("分享成功", ShareCaption, MessageBoxButton.OK);
                this.GoBack();
                
            }
            else
                MessageBox.Show(eventArgs.ErrorCode.ToString() + eventArgs.Response, ShareCaption, MessageBoxButton.OK);

        }
        #endregion

        #region 登录Response
        /// <summary>
        /// 登录结束处理
        /// </summary>
        /// <param name="errCode"></param>
        private void VerifyBack(bool isSuccess, SdkAuthError errCode, SdkAuth2Res response)
        {
            // Every branch goes through the Dispatcher, so the dialogs and navigation run on the
            // UI thread whichever thread the SDK calls back on.
            switch (errCode.errCode)
            {
                case SdkErrCode.SUCCESS:
                    // With a null response the stored tokens stay as they were and the share panel
                    // still opens with them.
                    if (response != null)
                    {
                        #region 写入全局AccessToken变量
                        this.AccessToken = response.accesssToken;
                        this.RefleshToken = response.refleshToken;
                        #endregion
                    }
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        ShowShareView();
                    });
                    break;
                // 网络通信失败
                case SdkErrCode.NET_UNUSUAL:
                    // Network and server errors show a message but stay on this page, unlike the
                    // default branch.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show("网络异常，请检查网络连接。", ShareCaption, MessageBoxButton.OK);
                    });
                    break;
                // jion failed due to Domain error code
                case SdkErrCode.SERVER_ERR:
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show("服务器返回错误，错误代码：" + errCode.specificCode, ShareCaption, MessageBoxButton.OK);
                    });
                    break;
                // Any other error code simply leaves the page.
                default:
                    this.Dispatcher.BeginInvoke(this.GoBack);
                    break;

            }
        }
        #endregion



        /// <summary>
        /// Read lazily: the first get loads from AppData, falling back to an empty string, and
        /// later gets use the cached field; a set writes to AppData first, then updates the cache.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (_accessToken == null)
                {
                    if (!AppData.TryGet(AccessTokenKey, out _accessToken))
                    {
                        _accessToken = string.Empty;
                    }
                }
                return _accessToken;
            }
            set
            {
                AppData.Add(AccessTokenKey, value);

                _accessToken = value;
            }
        }

        /// <summary>
        /// Loaded and saved the same way as AccessToken, under its own AppData key.
        /// </summary>
        public string RefleshToken
        {
            get
            {
                if (_refleshToken == null)
                {
                    if (!AppData.TryGet(RefleshTokenKey, out _refleshToken))
                    {
                        _refleshToken = string.Empty;
                    }
                }

                return _refleshToken;
            }
            set
            {
                AppData.Add(RefleshTokenKey, value);

                _refleshToken = value;
            }
        }
        /// <summary>
        /// Null means not yet loaded from AppData.
        /// </summary>
        private string _accessToken;
        private string _refleshToken;
    }
}
