/*
 * Shows or collapses an element by testing the bound value's text against a mode named by the
 * parameter. The modes are numeric thresholds, a bool-like word test, non-emptiness, or a
 * case-insensitive match with the parameter itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using TorneFen.Phone;
namespace QiCheBaoJia
{
    public class ObjectToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Words that count as false in "bool" mode. The source is lowercased before the lookup, so
        /// "No" is false too.
        /// </summary>
        private static readonly List<string> UnlessList =
            new List<string>() { "0", "false", "no" };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;
            if (value != null)
            {
                // A null value always collapses the element, and a parameter that is not a string
                // falls back to "string" mode.
                result = Object2Bool(value.ToString(), parameter is string ? parameter as string : "string");
            }
            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected bool Object2Bool(string source, string parameter)
        {
            bool result = false;
            source = source.Trim();

            bool isNotEmpty = !string.IsNullOrEmpty(source);

            // Empty or whitespace-only text is false in every named mode, even "!int". With
            // "int2", "3" is visible and "2" is not; with "double", "0.5" is visible.
            switch (parameter.ToLower())
            {
                case "int":
                    result = isNotEmpty ? source.AsInt() > 0 : false;
                    break;
                case "!int":
                    result = isNotEmpty ? source.AsInt() == 0 : false;
                    break;
                case "int1":
                    result = isNotEmpty ? source.AsInt() > 1 : false;
                    break;
                case "int2":
                    result = isNotEmpty ? source.AsInt() > 2 : false;
                    break;
                case "bool":
                    result = isNotEmpty ? !UnlessList.Contains(source.ToLower()) : false;
                    break;
                case "string":
                    result = isNotEmpty;
                    break;
                case "double":
                    double output = 0;
                    result = isNotEmpty && double.TryParse(source, out output) ? output > 0 : false;
                    break;
                default:
                    // Any other parameter is itself the value to match, so parameter "Red" shows
                    // the element for "red". An empty parameter never matches.
                    result = !string.IsNullOrEmpty(parameter) ? string.Equals(source, parameter, StringComparison.OrdinalIgnoreCase) : false;
                    break;
            }
            return result;
        }
    }
}
