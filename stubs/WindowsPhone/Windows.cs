// Stand-in for the Windows Phone 8 (Silverlight) System.Windows core: property store with lazy bindings,
// elements with names and inherited DataContext, Application, Deployment, MessageBox.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Threading;
using PhoneStub;

namespace System.Windows
{
    public class DependencyObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, Binding> _bindings = new Dictionary<string, Binding>();

        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }

        public object GetValue(DependencyProperty dp) { return GetValue(dp.Name, dp.DefaultValue); }
        public void SetValue(DependencyProperty dp, object value) { SetValue(dp.Name, value); }

        /// <summary>Stand-in: a bound property reads its source each time it is read.</summary>
        public object GetValue(string name, object defaultValue = null)
        {
            Binding binding;
            if (_bindings.TryGetValue(name, out binding)) return binding.GetValue(this);
            object value;
            return _values.TryGetValue(name, out value) ? value : defaultValue;
        }

        /// <summary>Stand-in: a TwoWay binding writes back; any other binding is replaced by the value.</summary>
        public void SetValue(string name, object value)
        {
            Binding binding;
            if (_bindings.TryGetValue(name, out binding))
            {
                if (binding.Mode == BindingMode.TwoWay) { binding.SetValue(this, value); return; }
                _bindings.Remove(name);
            }
            _values[name] = value;
        }

        public void SetBinding(string name, Binding binding) { binding.TargetProperty = name; _bindings[name] = binding; }
        public bool HasLocalValue(string name) { return _bindings.ContainsKey(name) || _values.ContainsKey(name); }

        protected T Get<T>(T defaultValue = default(T), [CallerMemberName] string name = null)
        {
            return Converter.To<T>(GetValue(name, defaultValue), defaultValue);
        }
        protected void Set(object value, [CallerMemberName] string name = null) { SetValue(name, value); }
    }

    public class DependencyProperty
    {
        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public object DefaultValue { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            var dp = new DependencyProperty { Name = name, PropertyType = propertyType, DefaultValue = typeMetadata == null ? null : typeMetadata.DefaultValue };
            return dp;
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public object DefaultValue { get; private set; }
    }

    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { public object OriginalSource { get; set; } }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get { return Get(Visibility.Visible); } set { Set(value); } }
        public Media.Transform RenderTransform { get { return Get<Media.Transform>(); } set { Set(value); } }

        public event EventHandler<Input.GestureEventArgs> Tap;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event Input.KeyEventHandler KeyUp;

        /// <summary>Stand-in: the phone stand-in raises the user's touches through these.</summary>
        public void RaiseTap() { if (Tap != null) Tap(this, new Input.GestureEventArgs()); }
        public void RaiseGotFocus() { if (GotFocus != null) GotFocus(this, new RoutedEventArgs { OriginalSource = this }); }
        public void RaiseLostFocus() { if (LostFocus != null) LostFocus(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public class FrameworkElement : UIElement
    {
        private Dictionary<string, object> _names;

        /// <summary>Stand-in: the element that holds this one (for DataContext inheritance and FindName).</summary>
        public FrameworkElement Parent { get; set; }
        public string Name { get { return Get<string>(); } set { Set(value); } }
        public double Height { get { return Get(double.NaN); } set { Set(value); } }
        public double Width { get { return Get(double.NaN); } set { Set(value); } }
        public ResourceDictionary Resources { get { return _resources ?? (_resources = new ResourceDictionary()); } set { _resources = value; } }
        private ResourceDictionary _resources;

        public object DataContext
        {
            get { return HasLocalValue("DataContext") ? GetValue("DataContext") : (Parent == null ? null : Parent.DataContext); }
            set { Set(value); }
        }

        public event EventHandler LayoutUpdated;
        public event RoutedEventHandler Loaded;
        public void RaiseLayoutUpdated() { if (LayoutUpdated != null) LayoutUpdated(this, EventArgs.Empty); }
        public void RaiseLoaded() { if (Loaded != null) Loaded(this, new RoutedEventArgs { OriginalSource = this }); }

        /// <summary>Stand-in: a child element held by this one gets it as its parent.</summary>
        public void Adopt(object child)
        {
            var element = child as FrameworkElement;
            if (element != null) element.Parent = this;
        }

        /// <summary>Stand-in: names are kept by the outermost element (the page or user control).</summary>
        public void RegisterName(string name, object element)
        {
            if (_names == null) _names = new Dictionary<string, object>();
            _names[name] = element;
        }

        public object FindName(string name)
        {
            object found;
            for (FrameworkElement e = this; e != null; e = e.Parent)
                if (e._names != null && e._names.TryGetValue(name, out found)) return found;
            return null;
        }

        /// <summary>Stand-in: the named elements of this name scope, in the order they were named.</summary>
        public IEnumerable<KeyValuePair<string, object>> NamedElements
        {
            get { return _names ?? new Dictionary<string, object>(); }
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }

    public class DataTemplate : DependencyObject
    {
        /// <summary>Stand-in: the template's XAML, kept unparsed; items are not drawn.</summary>
        public string Xaml { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { ExceptionObject = ex; }
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            ApplicationLifetimeObjects = new List<object>();
            Host = new AppHost();
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; set; }
        public List<object> ApplicationLifetimeObjects { get; private set; }
        public AppHost Host { get; private set; }
        public UIElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Stand-in: the phone hands an uncaught exception to the app before it closes.</summary>
        public bool RaiseUnhandledException(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex);
            if (UnhandledException != null) UnhandledException(this, args);
            return args.Handled;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        public class AppHost
        {
            public AppHost() { Settings = new AppSettings(); }
            public AppSettings Settings { get; private set; }
        }

        public class AppSettings
        {
            public bool EnableFrameRateCounter { get; set; }
        }
    }

    public class Deployment
    {
        private static readonly Deployment Instance = new Deployment();
        public static Deployment Current { get { return Instance; } }
        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK);
        }

        /// <summary>Stand-in: shown on the phone's screen; answered OK unless the user said otherwise beforehand.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            var answer = button == MessageBoxButton.OK ? MessageBoxResult.OK : Screen.TakeAnswer();
            Screen.Show("message box: " + (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText + " -> " + answer);
            return answer;
        }
    }
}

namespace PhoneStub
{
    /// <summary>
    /// Stand-in only: what the app showed outside its pages (message boxes, toasts, launched tasks), for the
    /// phone stand-in to print, and the user's answer to the next message box.
    /// </summary>
    public static class Screen
    {
        private static readonly List<string> Shown = new List<string>();
        private static System.Windows.MessageBoxResult _answer = System.Windows.MessageBoxResult.OK;

        public static void Show(string line) { lock (Shown) Shown.Add(line); }

        public static List<string> Take()
        {
            lock (Shown) { var list = new List<string>(Shown); Shown.Clear(); return list; }
        }

        public static void AnswerNext(System.Windows.MessageBoxResult answer) { _answer = answer; }

        internal static System.Windows.MessageBoxResult TakeAnswer()
        {
            var a = _answer; _answer = System.Windows.MessageBoxResult.OK; return a;
        }
    }

    /// <summary>Stand-in only: converts a value to a property's type (bindings and XAML attributes).</summary>
    public static class Converter
    {
        public static T To<T>(object value, T defaultValue = default(T))
        {
            object converted = To(value, typeof(T));
            return converted == null ? defaultValue : (T)converted;
        }

        public static object To(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string)) return value.ToString();
            string text = value as string;
            try
            {
                if (target.IsEnum) return text != null ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
                if (target == typeof(Uri)) return new Uri(text ?? value.ToString(), UriKind.RelativeOrAbsolute);
                if (target == typeof(object)) return value;
                return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
