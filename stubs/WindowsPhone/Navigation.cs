// Stand-in for the phone's page navigation (System.Windows.Navigation, PhoneApplicationFrame/Page):
// the frame creates the page from the XAML at the URI, hands it the query, keeps a back stack of page instances.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhoneStub;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Navigation types plus a frame that builds each page from the type XamlLoader gives for the
    /// URI, passes it the parsed query and keeps earlier page instances on a back stack. Navigate
    /// and GoBack run later through the Dispatcher, and PressBack plays the hardware back key. Only
    /// New and Back exist as navigation modes, where the platform also has Forward, Refresh and
    /// Reset.
    /// </summary>
    public enum NavigationMode { New, Back }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode mode) { Content = content; Uri = uri; NavigationMode = mode; }
        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationContext
    {
        public NavigationContext(IDictionary<string, string> queryString) { QueryString = queryString; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame _frame;
        internal NavigationService(PhoneApplicationFrame frame) { _frame = frame; }
        public bool CanGoBack { get { return _frame.CanGoBack; } }
        public Uri CurrentSource { get { return _frame.CurrentSource; } }
        public bool Navigate(Uri source) { return _frame.Navigate(source); }
        public void GoBack() { _frame.GoBack(); }
        public JournalEntry RemoveBackEntry() { return _frame.RemoveBackEntry(); }
    }

    public class JournalEntry
    {
        public Uri Source { get; internal set; }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<Page> _backStack = new Stack<Page>();
        private readonly NavigationService _service;

        public PhoneApplicationFrame() { _service = new NavigationService(this); }

        /// <summary>
        /// This frame has no Navigating event, so a navigation cannot be cancelled before it
        /// happens, unlike the phone frame.
        /// </summary>
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public Uri CurrentSource { get; private set; }
        public bool CanGoBack { get { return _backStack.Count > 0; } }
        public Page CurrentPage { get { return Content as Page; } }

        private readonly Dictionary<Page, Uri> _sources = new Dictionary<Page, Uri>();
        private Uri SourceOf(Page page) { Uri u; return _sources.TryGetValue(page, out u) ? u : null; }

        /// <summary>As on the phone, the navigation happens later, on the UI queue.</summary>
        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("No entry in the back stack");
            Dispatcher.BeginInvoke(GoBackNow);
        }

        public JournalEntry RemoveBackEntry()
        {
            if (_backStack.Count == 0) return null;
            var page = _backStack.Pop();
            return new JournalEntry { Source = SourceOf(page) };
        }

        private void NavigateNow(Uri source)
        {
            Page page;
            try
            {
                page = (Page)Activator.CreateInstance(XamlLoader.PageType(source));
            }
            catch (Exception ex)
            {
                var inner = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                var args = new NavigationFailedEventArgs(source, inner);
                if (NavigationFailed != null) NavigationFailed(this, args);
                Screen.Show("navigation failed: " + source + ": " + inner.Message);
                return;
            }
            page.NavigationService = _service;
            page.NavigationContext = new NavigationContext(ParseQuery(source));
            _sources[page] = source;
            var current = CurrentPage;
            if (current != null)
            {
                current.RaiseNavigatedFrom(new NavigationEventArgs(page, source, NavigationMode.New));
                _backStack.Push(current);
            }
            Show(page, source, NavigationMode.New);
        }

        private void GoBackNow()
        {
            if (_backStack.Count == 0) return;
            var page = _backStack.Pop();
            var source = SourceOf(page);
            var current = CurrentPage;
            if (current != null)
            {
                current.RaiseNavigatedFrom(new NavigationEventArgs(page, source, NavigationMode.Back));
                _sources.Remove(current);
            }
            Show(page, source, NavigationMode.Back);
        }

        private void Show(Page page, Uri source, NavigationMode mode)
        {
            Content = page;
            CurrentSource = source;
            var args = new NavigationEventArgs(page, source, mode);
            page.RaiseNavigatedTo(args);
            if (Navigated != null) Navigated(this, args);
            // The page is laid out after it is shown.
            Dispatcher.BeginInvoke(() => { if (CurrentPage == page) { page.RaiseLoaded(); page.RaiseLayoutUpdated(); } });
        }

        private static IDictionary<string, string> ParseQuery(Uri source)
        {
            var query = new Dictionary<string, string>();
            string text = source.OriginalString;
            int start = text.IndexOf('?');
            if (start < 0) return query;
            foreach (var pair in text.Substring(start + 1).Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                query[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return query;
        }

        /// <summary>
        /// Stand-in: the hardware back key. The page may cancel; otherwise the frame goes back, or on the
        /// first page the app closes (returns false).
        /// </summary>
        public bool PressBack()
        {
            var page = CurrentPage as PhoneApplicationPage;
            var args = new CancelEventArgs();
            if (page != null) page.RaiseBackKeyPress(args);
            if (args.Cancel) return true;
            if (CanGoBack) { GoBack(); return true; }
            // When the first page is left, only Closing is raised, and the frame and its page stay
            // as they are.
            PhoneApplicationService.Current.RaiseClosing();
            return false;
        }
    }

    public class TransitionFrame : PhoneApplicationFrame { }

    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar
        {
            get { return Get<IApplicationBar>(); }
            set { Adopt(value); Set(value); }
        }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        internal void RaiseBackKeyPress(CancelEventArgs e) { OnBackKeyPress(e); }
    }
}
