// Stand-in for System.Windows.Controls (Silverlight for Windows Phone 8): the controls the app's pages use,
// holding their state; nothing is drawn. The phone stand-in taps, types and selects through the Perform* methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    /// <summary>Children keep their parent, so names and DataContext are found up the tree.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement _owner;
        public UIElementCollection(FrameworkElement owner) { _owner = owner; }
        protected override void InsertItem(int index, UIElement item)
        {
            _owner.Adopt(item);
            base.InsertItem(index, item);
        }
    }

    public class Control : FrameworkElement
    {
        public Brush Background { get { return Get<Brush>(); } set { Set(value); } }
        public Brush Foreground { get { return Get<Brush>(); } set { Set(value); } }
        public bool IsEnabled { get { return Get(true); } set { Set(value); } }

        /// <summary>
        /// Focus always raises GotFocus and returns true, even when IsEnabled is false, unlike
        /// Silverlight, which returns false when the control cannot take focus.
        /// </summary>
        public bool Focus()
        {
            RaiseGotFocus();
            return true;
        }
    }

    public class ContentControl : Control
    {
        public object Content
        {
            get { return Get<object>(); }
            set { Adopt(value); Set(value); }
        }
    }

    public class UserControl : Control
    {
        public UIElement Content
        {
            get { return Get<UIElement>(); }
            set { Adopt(value); Set(value); }
        }
    }

    public class Panel : FrameworkElement
    {
        private UIElementCollection _children;
        public UIElementCollection Children { get { return _children ?? (_children = new UIElementCollection(this)); } }
        public Brush Background { get { return Get<Brush>(); } set { Set(value); } }
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }
    public class RowDefinition : DependencyObject { }
    public class ColumnDefinition : DependencyObject { }

    public class Border : FrameworkElement
    {
        public UIElement Child
        {
            get { return Get<UIElement>(); }
            set { Adopt(value); Set(value); }
        }
    }

    public class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get { return Get(0.0); } private set { Set(value); } }
        /// <summary>
        /// Only the lower bound is kept, so an offset past the end of the content is stored as
        /// given, unlike Silverlight, which also clamps it to ScrollableHeight.
        /// </summary>
        public void ScrollToVerticalOffset(double offset) { VerticalOffset = Math.Max(0, offset); }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get { return Get<string>(string.Empty); } set { Set(value); } }
    }

    public class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        public string Text
        {
            get { return Get<string>(string.Empty); }
            set
            {
                string old = Text;
                Set(value);
                if (old != (value ?? string.Empty) && TextChanged != null) TextChanged(this, new TextChangedEventArgs { OriginalSource = this });
            }
        }
        public int SelectionStart { get; set; }
        public InputScope InputScope { get; set; }
        public event TextChangedEventHandler TextChanged;

        /// <summary>Stand-in: the user focuses the box, types the text and leaves it.</summary>
        public void PerformType(string text)
        {
            Focus();
            Text = text;
            RaiseLostFocus();
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get { return Get<ImageSource>(); } set { Set(value); } }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get { return Get(false); } set { Set(value); } }
        public double Value { get { return Get(0.0); } set { Set(value); } }
    }

    public abstract class ButtonBase : ContentControl
    {
        public ICommand Command { get { return Get<ICommand>(); } set { Set(value); } }
        public object CommandParameter { get { return Get<object>(); } set { Set(value); } }
        public event RoutedEventHandler Click;

        /// <summary>Stand-in: the user taps the button.</summary>
        public virtual void PerformClick()
        {
            // IsEnabled is not checked here, so a tap on a disabled button still raises Click and
            // runs the command, unlike the phone, where a disabled button takes no tap.
            RaiseTap();
            if (Click != null) Click(this, new RoutedEventArgs { OriginalSource = this });
            var command = Command;
            var parameter = CommandParameter;
            if (command != null && command.CanExecute(parameter)) command.Execute(parameter);
        }
    }

    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get { return Get<Uri>(); } set { Set(value); } }

        public override void PerformClick()
        {
            base.PerformClick();
            var uri = NavigateUri;
            if (uri == null) return;
            FrameworkElement e = this;
            while (e != null && !(e is Page)) e = e.Parent;
            var page = e as Page;
            if (page != null && page.NavigationService != null) page.NavigationService.Navigate(uri);
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ItemsControl : Control
    {
        private readonly List<object> _items = new List<object>();

        public IEnumerable ItemsSource { get { return Get<IEnumerable>(); } set { Set(value); } }

        /// <summary>The items of ItemsSource when it is set, else the items added in XAML.</summary>
        public IList Items
        {
            get
            {
                var source = ItemsSource;
                // With ItemsSource set this returns a fresh copy on each read, so an item added to
                // it is silently lost, unlike Silverlight, which throws while ItemsSource is in
                // use.
                return source == null ? (IList)_items : source.Cast<object>().ToList();
            }
        }

        /// <summary>Stand-in: an item written inside the control in XAML.</summary>
        public void AddItem(object item)
        {
            Adopt(item);
            _items.Add(item);
        }

        public DataTemplate ItemTemplate { get { return Get<DataTemplate>(); } set { Set(value); } }
    }

    /// <summary>Selection shared by ListBox, LongListSelector, Pivot and ListPicker.</summary>
    public class Selector : ItemsControl
    {
        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return Get<object>(); }
            set
            {
                object old = SelectedItem;
                // Any value is accepted, including one that is not in Items (SelectedIndex then
                // reads -1), unlike Silverlight, which keeps the selection to items in the list.
                if (Equals(old, value)) return;
                Set(value);
                var added = value == null ? new object[0] : new[] { value };
                var removed = old == null ? new object[0] : new[] { old };
                if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs(removed, added) { OriginalSource = this });
            }
        }

        public int SelectedIndex
        {
            get { var item = SelectedItem; return item == null ? -1 : Items.IndexOf(item); }
            set
            {
                var items = Items;
                SelectedItem = value >= 0 && value < items.Count ? items[value] : null;
            }
        }
    }

    public class ListBox : Selector { }

    public abstract class DataTemplateSelector : ContentControl
    {
        public virtual DataTemplate SelectTemplate(object item, DependencyObject container) { return null; }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        internal void RaiseNavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void RaiseNavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
    }
}
