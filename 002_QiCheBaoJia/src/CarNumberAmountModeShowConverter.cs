/*
 * Formats a count or a percentage for display, chosen by the binding parameter, and shows "--" for
 * a value that is missing, of the wrong type or not positive.
 */
using System;
using System.Windows.Data;

namespace QiCheBaoJia
{
    public class CarNumberAmountModeShowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = "--";
            string parame = parameter != null ? parameter.ToString().ToLower() : string.Empty;
            // The parameter is lowercased, so "NUM" also works. An int 12 with "num" gives "12"
            // and a double 12.5 with "hit" gives "12.5%", while 0, a negative number, a long or an
            // unknown parameter give "--".
            switch (parame)
            {
                case "num" :
                    if (value is int)
                    {
                        result = (int)value > 0 ? value.ToString() : "--";
                    }
                    break;
                case "hit" :
                    if (value is double)
                    {
                        result = (double)value > 0 ? value + "%" : "--";
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only one-way bindings can use this converter, because writing back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
