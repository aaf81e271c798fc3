// Stand-in for System.Windows.Data (Silverlight): IValueConverter and a Binding that is read lazily
// against the target's inherited DataContext, an element by name, or a given source; TwoWay writes back.
using System;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public enum BindingMode { OneWay, TwoWay, OneTime }

    public class Binding
    {
        public Binding() { }
        public Binding(string path) { Path = path; }

        public string Path { get; set; }
        public string ElementName { get; set; }
        public object Source { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        /// <summary>Stand-in: the property this binding is set on (a DataContext binding reads the parent's DataContext).</summary>
        public string TargetProperty { get; set; }

        private object GetSource(DependencyObject target)
        {
            if (Source != null) return Source;
            var element = target as FrameworkElement;
            if (element == null) return null;
            if (ElementName != null) return element.FindName(ElementName);
            if (TargetProperty == "DataContext") return element.Parent == null ? null : element.Parent.DataContext;
            return element.DataContext;
        }

        public object GetValue(DependencyObject target)
        {
            object value = GetSource(target);
            string[] parts = string.IsNullOrEmpty(Path) || Path == "." ? new string[0] : Path.Split('.');
            foreach (var part in parts)
            {
                if (value == null) return null;
                int bracket = part.IndexOf('[');
                string name = bracket < 0 ? part : part.Substring(0, bracket);
                if (name.Length > 0)
                {
                    var property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    if (property == null) return null;
                    value = property.GetValue(value, null);
                }
                if (bracket >= 0)
                {
                    var list = value as System.Collections.IList;
                    int index = int.Parse(part.Substring(bracket + 1, part.IndexOf(']') - bracket - 1));
                    value = list != null && index < list.Count ? list[index] : null;
                }
            }
            // The converter is always given typeof(object) as the target type, where Silverlight
            // passes the type of the bound property.
            return Converter == null ? value : Converter.Convert(value, typeof(object), ConverterParameter, CultureInfo.CurrentCulture);
        }

        public void SetValue(DependencyObject target, object value)
        {
            object owner = GetSource(target);
            string[] parts = (Path ?? string.Empty).Split('.');
            for (int i = 0; owner != null && i < parts.Length - 1; i++)
            {
                var p = owner.GetType().GetProperty(parts[i]);
                owner = p == null ? null : p.GetValue(owner, null);
            }
            if (owner == null) return;
            var property = owner.GetType().GetProperty(parts[parts.Length - 1]);
            if (property == null || !property.CanWrite) return;
            if (Converter != null) value = Converter.ConvertBack(value, property.PropertyType, ConverterParameter, CultureInfo.CurrentCulture);
            property.SetValue(owner, PhoneStub.Converter.To(value, property.PropertyType), null);
        }
    }
}
