// Stand-in for the Weibo SDK (sign-in and share service): no Weibo server is rebuilt. Sign-in happens locally
// (see PageViews/AuthenticationView) and share records the message and reports success.
using System;
using System.Collections.Generic;
using PhoneStub;

namespace WeiboSdk
{
    public static class SdkData
    {
        public static string AppKey { get; set; }
        public static string AppSecret { get; set; }
        public static string RedirectUri { get; set; }
    }

    public enum SdkErrCode { SUCCESS, NET_UNUSUAL, SERVER_ERR, USER_CANCEL }

    public class SdkAuthError
    {
        public SdkErrCode errCode { get; set; }
        public string specificCode { get; set; }
    }

    public class SdkAuth2Res
    {
        public string accesssToken { get; set; }
        public string refleshToken { get; set; }
    }

    public class SendCompletedEventArgs : EventArgs
    {
        public bool IsSendSuccess { get; set; }
        public SdkErrCode ErrorCode { get; set; }
        public string Response { get; set; }
    }

    public class SdkShare
    {
        /// <summary>Stand-in: the messages posted, for tests to read.</summary>
        public static readonly List<string> Sent = new List<string>();

        public string AccessToken { get; set; }
        public string Message { get; set; }
        public EventHandler<SendCompletedEventArgs> Completed { get; set; }

        public void Show()
        {
            Sent.Add(Message);
            Screen.Show("weibo share: " + Message);
            if (Completed != null) Completed(this, new SendCompletedEventArgs { IsSendSuccess = true, ErrorCode = SdkErrCode.SUCCESS, Response = string.Empty });
        }
    }
}
