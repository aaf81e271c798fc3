// Stand-in for Microsoft.Phone.Controls (Windows Phone 8 SDK and Toolkit): list, pivot, picker, switch,
// text box, web browser, custom message box and gesture types the app uses. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using PhoneStub;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// SDK and Toolkit controls that only store what is set. Selectors, pivot, picker and switch
    /// keep their values, and the Perform methods play taps and flips. LongListSelector adds
    /// nothing to Selector and has none of the SDK control's grouping or jump list.
    /// </summary>
    public class LongListSelector : Selector { }

    public class MultiselectList : Selector
    {
        private readonly List<object> _selected = new List<object>();

        public bool IsSelectionEnabled
        {
            get { return Get(false); }
            set { if (!value) _selected.Clear(); Set(value); }
        }

        public IList SelectedItems { get { return _selected; } }

        /// <summary>Stand-in: in selection mode a tap checks or unchecks the item, otherwise it selects it.</summary>
        public void PerformTap(int index)
        {
            var item = Items[index];
            if (!IsSelectionEnabled) { SelectedItem = item; return; }
            if (!_selected.Remove(item)) _selected.Add(item);
        }
    }

    public class Pivot : Selector
    {
        public object Title { get { return Get<object>(); } set { Set(value); } }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get { return Get<object>(); } set { Set(value); } }
    }

    public class ListPicker : Selector
    {
        public object Header { get { return Get<object>(); } set { Set(value); } }
    }

    public class ToggleSwitch : ContentControl
    {
        public bool? IsChecked { get { return Get<bool?>(false); } set { Set(value); } }
        public object Header { get { return Get<object>(); } set { Set(value); } }
        public event EventHandler<RoutedEventArgs> Click;

        /// <summary>Stand-in: the user flips the switch.</summary>
        public void PerformClick()
        {
            IsChecked = !(IsChecked ?? false);
            if (Click != null) Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class PhoneTextBox : TextBox
    {
        public event EventHandler ActionIconTapped;
    }

    /// <summary>
    /// Stand-in for the phone's web browser: Navigate fetches the page over HttpClient (so the content server
    /// answers it), NavigateToString takes the HTML; either raises Navigated and LoadCompleted, or NavigationFailed.
    /// </summary>
    public class WebBrowser : Control
    {
        private static readonly HttpClient Client = new HttpClient();

        public event EventHandler<NavigationEventArgs> Navigated;
        public event LoadCompletedEventHandler LoadCompleted;
        public event NavigationFailedEventHandler NavigationFailed;

        /// <summary>Stand-in: the address or HTML the browser shows.</summary>
        public Uri Source { get; private set; }
        public string Html { get; private set; }

        public void Navigate(Uri uri)
        {
            Source = uri;
            // Only the HTML text is downloaded. Scripts do not run, nothing is rendered and,
            // unlike the phone browser, there is no InvokeScript.
            Client.GetStringAsync(uri).ContinueWith(t => Dispatcher.BeginInvoke(() =>
            {
                if (t.IsFaulted)
                {
                    if (NavigationFailed != null) NavigationFailed(this, new NavigationFailedEventArgs(uri, t.Exception.GetBaseException()));
                    return;
                }
                Shown(uri, t.Result);
            }));
        }

        public void NavigateToString(string html)
        {
            Source = null;
            Dispatcher.BeginInvoke(() => Shown(null, html));
        }

        private void Shown(Uri uri, string html)
        {
            Html = html;
            var args = new NavigationEventArgs(html, uri, NavigationMode.New);
            if (Navigated != null) Navigated(this, args);
            if (LoadCompleted != null) LoadCompleted(this, args);
        }
    }

    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

    public enum CustomMessageBoxResult { LeftButton, RightButton, None }

    public class DismissedEventArgs : EventArgs
    {
        public DismissedEventArgs(CustomMessageBoxResult result) { Result = result; }
        public CustomMessageBoxResult Result { get; private set; }
    }

    public class CustomMessageBox : ContentControl
    {
        public string Caption { get; set; }
        public string Message { get; set; }
        public object LeftButtonContent { get; set; }
        public object RightButtonContent { get; set; }
        public event EventHandler<DismissedEventArgs> Dismissed;

        /// <summary>Stand-in: shown on the screen; the left button unless the user answered cancel beforehand.</summary>
        public void Show()
        {
            // Returns at once with an answer set earlier on the screen, where the phone's box
            // waits for the user's tap before Dismissed.
            var result = Screen.TakeAnswer() == MessageBoxResult.Cancel ? CustomMessageBoxResult.RightButton : CustomMessageBoxResult.LeftButton;
            Screen.Show("message box: " + Caption + ": " + Message + " -> " + (result == CustomMessageBoxResult.LeftButton ? LeftButtonContent : RightButtonContent));
            Dispatcher.BeginInvoke(() => { if (Dismissed != null) Dismissed(this, new DismissedEventArgs(result)); });
        }
    }

    public class GestureEventArgs : System.Windows.Input.GestureEventArgs { }

    public class PinchStartedGestureEventArgs : GestureEventArgs { }

    public class PinchGestureEventArgs : GestureEventArgs
    {
        public double DistanceRatio { get; set; }
        public double TotalAngleDelta { get; set; }
    }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public double HorizontalChange { get; set; }
        public double VerticalChange { get; set; }
    }

    /// <summary>Toolkit gesture listener, attached to an element in XAML (GestureService.GestureListener).</summary>
    public class GestureListener : DependencyObject
    {
        /// <summary>
        /// Nothing in this class raises these events, unlike the Toolkit listener, which raises
        /// them from touch input.
        /// </summary>
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<GestureEventArgs> Hold;
        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;
        public event EventHandler<PinchGestureEventArgs> PinchDelta;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
    }

    public static class GestureService
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, GestureListener> Listeners =
            new System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, GestureListener>();

        public static GestureListener GetGestureListener(DependencyObject obj) { return Listeners.GetValue(obj, o => new GestureListener()); }
        public static void SetGestureListener(DependencyObject obj, GestureListener listener) { Listeners.AddOrUpdate(obj, listener); }
    }
}
