// Stand-in for the Weibo SDK's sign-in page: signs in on this machine and hands back a token made here.
using System;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace WeiboSdk.PageViews
{
    public partial class AuthenticationView : PhoneApplicationPage
    {
        public static Action<bool, SdkAuthError, SdkAuth2Res> OAuth2VerifyCompleted { get; set; }
        public static EventHandler OBrowserCancelled { get; set; }

        public AuthenticationView()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (e.NavigationMode != NavigationMode.New || OAuth2VerifyCompleted == null) return;
            var token = new SdkAuth2Res { accesssToken = Guid.NewGuid().ToString("N"), refleshToken = Guid.NewGuid().ToString("N") };
            Dispatcher.BeginInvoke(() => OAuth2VerifyCompleted(true, new SdkAuthError { errCode = SdkErrCode.SUCCESS }, token));
        }
    }
}
