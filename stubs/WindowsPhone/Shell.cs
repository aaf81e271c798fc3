// Stand-in for Microsoft.Phone.Shell (application bar, application service and lifetime events, system tray)
// and Microsoft.Phone.Tasks (tasks that open another app: the stand-in shows on the screen what was launched).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PhoneStub;

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// Application bar and lifetime types for the phone shell. Bar entries are elements whose
    /// Perform methods play taps, and the Raise methods fire Launching and Closing.
    /// </summary>
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    /// <summary>Application-bar entries are elements here, so XAML triggers and bindings on them work.</summary>
    public class ApplicationBar : FrameworkElement, IApplicationBar
    {
        private ArrayList _buttons, _menuItems;
        public bool IsVisible { get { return Get(true); } set { Set(value); } }
        public IList Buttons { get { return _buttons ?? (_buttons = new ParentingList(this)); } }
        public IList MenuItems { get { return _menuItems ?? (_menuItems = new ParentingList(this)); } }

        private class ParentingList : ArrayList
        {
            private readonly FrameworkElement _owner;
            public ParentingList(FrameworkElement owner) { _owner = owner; }
            public override int Add(object value)
            {
                _owner.Adopt(value);
                return base.Add(value);
            }
        }
    }

    public class ApplicationBarMenuItem : FrameworkElement
    {
        public string Text { get { return Get<string>(); } set { Set(value); } }
        public bool IsEnabled { get { return Get(true); } set { Set(value); } }
        public event EventHandler Click;

        /// <summary>Stand-in: the user taps the entry.</summary>
        public void PerformClick() { if (IsEnabled && Click != null) Click(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get { return Get<Uri>(); } set { Set(value); } }
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    /// <summary>Declared in App.xaml; the phone stand-in raises its lifetime events.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        /// <summary>
        /// Nothing here raises Activated or Deactivated, so leaving and resuming the app never
        /// happen, unlike on the phone.
        /// </summary>
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching() { if (Launching != null) Launching(this, new LaunchingEventArgs()); }
        public void RaiseClosing() { if (Closing != null) Closing(this, new ClosingEventArgs()); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public sealed class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }
        public void Show() { Screen.Show("task: call " + PhoneNumber + " (" + DisplayName + ")"); }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { Screen.Show("task: browser " + Uri); }
    }

    public sealed class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public void Show() { Screen.Show("task: store page " + ContentIdentifier); }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show() { Screen.Show("task: store review page"); }
    }

    public sealed class PhotoChooserTask
    {
        public void Show() { Screen.Show("task: photo chooser"); }
    }
}
