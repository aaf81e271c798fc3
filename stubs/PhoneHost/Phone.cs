// Stand-in for the phone itself: starts the app as the phone does (App, Launching, the manifest's start page),
// runs its UI queue, plays the user's touches and prints the screen as text. Usable in-process by tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Coding4Fun.Toolkit.Controls;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhoneStub;

namespace PhoneHost
{
    /// <summary>
    /// Drives the app in-process as a phone would. Start clears the IoC container, the messenger,
    /// the settings, the screen and the UI queue. It resets the writable static fields of the app
    /// and library types that have no generic parameters and reruns their type initializers. Then
    /// it builds App, raises Launching and navigates to the start page read from the embedded
    /// WMAppManifest.xml. Do plays one command, and Run then drains the UI queue until it is idle
    /// and WebRequests counts no HttpClient request on its way, for up to about 30 seconds. Render
    /// prints the page's named elements, app bar, view model properties and the collected Shown
    /// lines.
    /// </summary>
    public class Phone
    {
        private readonly List<string> _shown = new List<string>();

        public QiCheBaoJia.App App { get; private set; }
        public PhoneApplicationFrame Frame { get { return App.RootFrame; } }
        public PhoneApplicationPage Page { get { return Frame.Content as PhoneApplicationPage; } }
        public object ViewModel { get { return Page == null ? null : Page.DataContext; } }
        public bool Closed { get; private set; }

        /// <summary>What the app showed outside its pages since the last command (message boxes, toasts, tasks).</summary>
        public IList<string> Shown { get { return _shown; } }

        /// <summary>Starts the app as a fresh process would: no view models, messages or settings left in memory.</summary>
        public static Phone Start()
        {
            WebRequests.Watch();
            SimpleIoc.Default.Reset();
            Messenger.Reset();
            System.IO.IsolatedStorage.IsolatedStorageSettings.Reset();
            Screen.Take();
            Dispatcher.Current.Clear();
            // The app's and library's static state starts anew, as in a new process: every static field back
            // to its default, then each type initializer run again (library first; reflection's
            // TypeInitializer.Invoke runs one only once, so it is called through a dynamic method).
            var types = new[] { typeof(TorneFen.Phone.AppConfig).Assembly, typeof(QiCheBaoJia.App).Assembly }
                .SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
            foreach (var field in types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
                if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            foreach (var type in types.Where(t => t.TypeInitializer != null))
            {
                var rerun = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                ((Action)rerun.CreateDelegate(typeof(Action)))();
            }
            var phone = new Phone { App = new QiCheBaoJia.App() };
            PhoneApplicationService.Current.RaiseLaunching();
            phone.Frame.Navigate(new Uri("/" + StartPage(), UriKind.Relative));
            phone.Run(400);
            return phone;
        }

        private static string StartPage()
        {
            var assembly = typeof(QiCheBaoJia.App).Assembly;
            using (var stream = assembly.GetManifestResourceStream("WMAppManifest.xml"))
            {
                var task = XDocument.Load(stream).Descendants().First(e => e.Name.LocalName == "DefaultTask");
                return (string)task.Attribute("NavigationPage");
            }
        }

        /// <summary>
        /// Runs the UI queue until it stays idle and no web request is on its way, lays out the page, and
        /// collects what was shown.
        /// </summary>
        public void Run(int quietMilliseconds)
        {
            var start = DateTime.UtcNow;
            do Dispatcher.Current.RunUntilIdle(quietMilliseconds);
            while (WebRequests.InFlight > 0 && (DateTime.UtcNow - start).TotalSeconds < 30);
            // As on the phone, a pivot that has items shows (selects) its first one.
            if (Page != null)
                foreach (var pivot in Page.NamedElements.Select(n => n.Value).OfType<Pivot>())
                    if (pivot.SelectedItem == null && pivot.Items.Count > 0) pivot.SelectedIndex = 0;
            Dispatcher.Current.RunUntilIdle(100);
            _shown.AddRange(Screen.Take());
        }

        /// <summary>Plays one line of the user's input and returns the screen.</summary>
        public string Do(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // What was shown stays listed until the next touch (wait and show only look).
            if (words.Length > 0 && words[0] != "wait" && words[0] != "show") _shown.Clear();
            if (words.Length == 0) return Render();
            int quiet = 300;
            switch (words[0])
            {
                case "tap": Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0); break;
                case "type": ((TextBox)Find(words[1])).PerformType(words.Length > 2 ? words[2] : string.Empty); break;
                case "appbar":
                    var bar = (ApplicationBar)Page.ApplicationBar;
                    var entries = words[1] == "menu" ? bar.MenuItems : bar.Buttons;
                    ((ApplicationBarMenuItem)entries[int.Parse(words[words.Length - 1])]).PerformClick();
                    break;
                // A real phone ends the app when Back is pressed with nothing left to go back to,
                // and raises Closing first. Here only Closed is set: no Closing event is raised
                // and App stays in memory, so later commands still reach it while Render reports
                // the app as closed.
                case "back": if (!Frame.PressBack()) Closed = true; break;
                case "open": Frame.Navigate(new Uri(words[1], UriKind.Relative)); break;
                case "answer": Screen.AnswerNext(words[1] == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK); break;
                case "wait": quiet = 1500; break;
                case "show": break;
                default: throw new ArgumentException("unknown command: " + words[0]);
            }
            Run(quiet);
            return Render();
        }

        public object Find(string name)
        {
            var element = Page.FindName(name);
            if (element == null) throw new ArgumentException("no element named " + name + " on " + Frame.CurrentSource);
            return element;
        }

        private void Tap(string name, int index)
        {
            if (name == "toast")
            {
                if (ToastPrompt.Showing != null) ToastPrompt.Showing.RaiseTap();
                return;
            }
            object element = Find(name);
            if (element is MultiselectList) ((MultiselectList)element).PerformTap(index);
            else if (element is Selector) ((Selector)element).SelectedItem = TappableItems((Selector)element)[index];
            else if (element is ToggleSwitch) ((ToggleSwitch)element).PerformClick();
            else if (element is ButtonBase) ((ButtonBase)element).PerformClick();
            else ((UIElement)element).RaiseTap();
        }

        /// <summary>A long list of groups is tapped on the items inside its groups.</summary>
        public static IList TappableItems(Selector list)
        {
            var items = list.Items;
            bool grouped = list is LongListSelector && items.Count > 0 && items.Cast<object>().All(i => i is IEnumerable && !(i is string));
            return grouped ? items.Cast<IEnumerable>().SelectMany(g => g.Cast<object>()).ToList() : items;
        }

        public string Render()
        {
            var text = new StringBuilder();
            if (Closed) return "(the app has closed)\n";
            text.AppendLine("== " + Frame.CurrentSource + "  (" + (Page == null ? "no page" : Page.GetType().Name) + ")");
            if (Page != null)
            {
                foreach (var named in Page.NamedElements) RenderElement(text, named.Key, named.Value);
                var bar = Page.ApplicationBar as ApplicationBar;
                if (bar != null)
                    text.AppendLine("  app bar" + (bar.IsVisible ? "" : " (hidden)") + ": " +
                        string.Join("  ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select((b, i) => "[" + i + "] " + b.Text)) +
                        (bar.MenuItems.Count > 0 ? "  menu: " + string.Join("  ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select((b, i) => "[" + i + "] " + b.Text)) : ""));
                if (ViewModel != null) RenderViewModel(text, ViewModel);
            }
            foreach (var line in _shown) text.AppendLine("  ! " + line);
            return text.ToString();
        }

        private static void RenderElement(StringBuilder text, string name, object element)
        {
            var ui = element as UIElement;
            string state = ui != null && ui.Visibility == Visibility.Collapsed ? " (collapsed)" : "";
            string type = element.GetType().Name;
            if (element is Selector)
            {
                var list = (Selector)element;
                var items = TappableItems(list);
                int selected = list.SelectedItem == null ? -1 : items.IndexOf(list.SelectedItem);
                text.AppendLine("  " + name + ": " + type + state + ", " + items.Count + " items, selected " + selected);
                for (int i = 0; i < items.Count && i < 30; i++) text.AppendLine("    [" + i + "] " + Describe(items[i]));
                var multi = element as MultiselectList;
                if (multi != null && multi.IsSelectionEnabled) text.AppendLine("    (selection mode: " + multi.SelectedItems.Count + " checked)");
                return;
            }
            string value = null;
            if (element is TextBox) value = "\"" + ((TextBox)element).Text + "\"";
            else if (element is TextBlock) value = "\"" + ((TextBlock)element).Text + "\"";
            else if (element is ToggleSwitch) value = ((ToggleSwitch)element).IsChecked == true ? "on" : "off";
            else if (element is HyperlinkButton) value = Describe(((HyperlinkButton)element).Content) + " -> " + ((HyperlinkButton)element).NavigateUri;
            else if (element is ContentControl && !(element is ScrollViewer)) value = Describe(((ContentControl)element).Content);
            else if (element is WebBrowser) value = ((WebBrowser)element).Source != null ? ((WebBrowser)element).Source.ToString() : Shorten(((WebBrowser)element).Html, 400);
            text.AppendLine("  " + name + ": " + type + state + (value == null ? "" : " " + value));
        }

        private static void RenderViewModel(StringBuilder text, object viewModel)
        {
            text.AppendLine("  view model " + viewModel.GetType().Name + ":");
            foreach (var property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // A page that is its own DataContext shows only its own properties.
                if (property.DeclaringType.Assembly == typeof(UIElement).Assembly || property.GetIndexParameters().Length > 0 || typeof(System.Windows.Input.ICommand).IsAssignableFrom(property.PropertyType)) continue;
                object value;
                try { value = property.GetValue(viewModel, null); }
                catch (Exception) { continue; }
                if (value == null || value is Delegate) continue;
                text.AppendLine("    " + property.Name + " = " + Describe(value));
            }
        }

        /// <summary>An item's main fields: scalars as they are, lists by count, objects by their scalar properties.</summary>
        public static string Describe(object value)
        {
            if (value == null) return "";
            var type = value.GetType();
            if (IsScalar(type)) return Shorten(value.ToString(), 120);
            if (value is IEnumerable)
            {
                var key = type.GetProperty("Key");
                int count = ((IEnumerable)value).Cast<object>().Count();
                return (key != null ? key.GetValue(value, null) + " " : "") + "(" + count + " items)";
            }
            var fields = new List<string>();
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (fields.Count == 6 || property.GetIndexParameters().Length > 0 || !IsScalar(property.PropertyType)) continue;
                object v;
                try { v = property.GetValue(value, null); }
                catch (Exception) { continue; }
                if (v == null || v.Equals(string.Empty) || (v is int && (int)v == 0) || (v is double && (double)v == 0)) continue;
                fields.Add(property.Name + "=" + Shorten(v.ToString(), 40));
            }
            return fields.Count == 0 ? type.Name : string.Join(" ", fields);
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Uri);
        }

        private static string Shorten(string s, int max)
        {
            if (s == null) return "";
            s = s.Replace("\r", " ").Replace("\n", " ");
            return s.Length <= max ? s : s.Substring(0, max) + "…";
        }
    }

    /// <summary>Counts the app's web requests on their way, from HttpClient's diagnostic events.</summary>
    internal class WebRequests : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int _inFlight;
        public static int InFlight { get { return _inFlight; } }

        private static bool _watching;

        public static void Watch()
        {
            if (_watching) return;
            _watching = true;
            System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new WebRequests());
        }

        public void OnNext(System.Diagnostics.DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request") System.Threading.Interlocked.Increment(ref _inFlight);
            else if (e.Key == "System.Net.Http.Response") System.Threading.Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
