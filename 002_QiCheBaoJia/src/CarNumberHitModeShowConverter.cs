/*
 * Maps a bool result to a color string, a message, a visibility name or a button label, selected
 * by the lowercased binding parameter. A null or non-bool value counts as false, and an unknown
 * parameter yields null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Microsoft.Phone;

namespace QiCheBaoJia
{
    public class CarNumberHitModeShowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool currentValue = value is bool && (bool)value;
            string parame = parameter != null ? parameter.ToString().ToLower() : string.Empty;
            switch (parame)
            {
                case "color" :
                    if (!currentValue)
                    {
                        return "#FF999999";
                    }
                    return "#FF63A23A";
                case "text" :
                    if (!currentValue)
                    {
                        // Before the 26th, the previous month is named as not won and the current
                        // month as pending; from the 26th on, both shift one month ahead. In month
                        // 3, day 10 gives "2月未中,请等待3月开奖" and day 27 names months 3 and 4. In month
                        // 1 before the 26th, AddMonths wraps the first month to 12.
                        return string.Format("{0}月未中,请等待{1}月开奖", DateTime.Now.Day < 26 ? DateTime.Now.AddMonths(-1).Month : DateTime.Now.Month, DateTime.Now.Day < 26 ? DateTime.Now.Month : DateTime.Now.AddMonths(1).Month);
                    }
                    return "中奖了!人品可以买彩票了!";
                case "visibly" :
                    if (!currentValue)
                    {
                        return "Collapsed";
                    }
                    return "Visible";
                case "text-weibo" :
                    if (!currentValue)
                    {
                        return "求人品";
                    }
                    return "分享";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
