/*
 * Turns a date string into either its four-digit year or a month.day text, chosen by the
 * lowercased binding parameter.
 */
using System;
using System.Windows.Data;

namespace QiCheBaoJia
{
    public class DateYearToConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string yearFormatStr = "yyyy";
            string dayFormatStr = "MM.dd";
            string parame = parameter != null ? parameter.ToString().ToLower() : string.Empty;
            switch (parame)
            {
                case "y":
                    if (value is string)
                    {
                        // DateTime.Parse throws on text it cannot read. A non-string value or an
                        // unknown parameter falls through to an empty string.
                        DateTime dateTime = DateTime.Parse(value.ToString());
                        // The year uses a fixed en-us culture, while the "d" branch below formats
                        // with the current culture; month 5, day 8 gives "05.08".
                        return dateTime.ToString(yearFormatStr, new System.Globalization.CultureInfo("en-us"));
                    }
                    break;
                case "d":
                    if (value is string)
                    {
                        DateTime dateTime = DateTime.Parse(value.ToString());
                        return dateTime.ToString(dayFormatStr);
                    }
                    break;
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
