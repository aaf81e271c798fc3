/*
 * Base view model for the loading state, navigation and prompts that pages share. Navigate and
 * GoBack use CurrentNavigation when it is set. Without it, Navigate falls back to the static
 * RootFrame and GoBack does nothing. UpdatePageFailed may be called from any thread because it
 * posts its work to the UI dispatcher. PageLayoutUpdated runs a one-shot handler on the first
 * layout pass.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using Coding4Fun.Toolkit.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace TorneFen.Phone
{
    /// <summary>
    /// 页面视图模型基类：导航、加载状态、提示
    /// </summary>
    public class GeneralViewModel : ViewModelBase
    {
        /// <summary>
        /// 应用的根框架，页面未设置 CurrentNavigation 时用它导航
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; set; }

        /// <summary>
        /// 页面间传递的对象，接收方用后清空
        /// </summary>
        public static object PageParameter { get; set; }

        /// <summary>
        /// 页面交给视图模型的控件
        /// </summary>
        public object CurrentSender { get; set; }

        public NavigationService CurrentNavigation { get; set; }

        #region 状态

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            // Every set raises the change notice, even when the value is unchanged; the other
            // state flags below do the same.
            set { _isLoading = value; RaisePropertyChanged("IsLoading"); }
        }

        private bool _isEmpty;
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { _isEmpty = value; RaisePropertyChanged("IsEmpty"); }
        }

        private bool _hasMore;
        public bool HasMore
        {
            get { return _hasMore; }
            set { _hasMore = value; RaisePropertyChanged("HasMore"); }
        }

        private bool _isMultiPage;
        public bool IsMultiPage
        {
            get { return _isMultiPage; }
            set { _isMultiPage = value; RaisePropertyChanged("IsMultiPage"); }
        }

        private bool _isRefreshMode;
        public bool IsRefreshMode
        {
            get { return _isRefreshMode; }
            set { _isRefreshMode = value; RaisePropertyChanged("IsRefreshMode"); }
        }

        #endregion

        #region 导航

        /// <summary>
        /// Both hooks are empty by default, so an override needs no base call.
        /// </summary>
        public virtual void OnNavigatedTo(IDictionary<string, string> queryString, NavigationEventArgs e)
        {
        }

        public virtual void OnNavigatingFrom(NavigationEventArgs e)
        {
        }

        public void Navigate(Uri uri)
        {
            if (CurrentNavigation != null)
            {
                CurrentNavigation.Navigate(uri);
            }
            else
            {
                // RootFrame must already be set before this branch runs.
                RootFrame.Navigate(uri);
            }
        }

        /// <summary>
        /// 先移除 count 条后退记录，再后退
        /// </summary>
        public void GoBack(int count = 0)
        {
            if (CurrentNavigation == null)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                CurrentNavigation.RemoveBackEntry();
            }
            // This check comes after the removals, so removing every entry ends without going
            // back.
            if (CurrentNavigation.CanGoBack)
            {
                CurrentNavigation.GoBack();
            }
        }

        #endregion

        #region 提示

        /// <summary>
        /// 加载失败：在界面线程结束加载并提示
        /// </summary>
        public void UpdatePageFailed(WebError error)
        {
            // Posts to the UI thread because the bound IsLoading change and the toast touch the
            // UI, while WebHelper calls back on a background thread.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                ShowToastPrompt(error.PromptMessage);
            });
        }

        public void ShowToastPrompt(string message, string title = "提示", ImageSource image = null, EventHandler<PopUpEventArgs<string, PopUpResult>> completed = null)
        {
            var toast = new ToastPrompt() { Title = title, Message = message, ImageSource = image };
            if (completed != null)
            {
                // Attached before Show so the handler is in place for this toast's completion.
                toast.Completed += completed;
            }
            toast.Show();
        }

        #endregion

        #region 页面布局

        /// <summary>
        /// 页面第一次布局完成时执行一次
        /// </summary>
        public EventHandler OnPageFirstLayoutUpdated { get; set; }

        public void PageLayoutUpdated(object sender, EventArgs e)
        {
            // The handler is cleared before it is called, so it runs only once, even if layout
            // updates again during or after the call.
            var handler = OnPageFirstLayoutUpdated;
            OnPageFirstLayoutUpdated = null;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #endregion

        #region 打开网页

        /// <summary>
        /// Not set in this class; it stays null until something assigns it.
        /// </summary>
        public RelayCommand<object> OpenWebCommand { get; set; }

        /// <summary>
        /// 用浏览器打开地址（字符串或 Uri）
        /// </summary>
        public void OpenWeb(object address)
        {
            Uri uri;
            if (address != null && Uri.TryCreate(address.ToString(), UriKind.Absolute, out uri))
            {
                new WebBrowserTask() { Uri = uri }.Show();
            }
        }

        #endregion
    }
}
