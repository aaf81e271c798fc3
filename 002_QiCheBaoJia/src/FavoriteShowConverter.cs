/*
 * Supplies application bar icons and labels from a bool, selected by the lowercased binding
 * parameter: "icon" and "text" for one button, "edit-icon" and "edit-text" for another. A null or
 * non-bool value counts as false, and an unknown parameter yields null.
 */
using System;
using System.Windows.Data;
using Microsoft.Phone;

namespace QiCheBaoJia
{
    public class FavoriteShowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool currentValue = value is bool && (bool)value;
            string parame = parameter != null ? parameter.ToString().ToLower() : string.Empty;
            switch (parame)
            {
                case "icon":
                    // true gives the addto icon with the "收藏" label, and false gives the del icon
                    // with "取消收藏". The icon and text cases test opposite conditions but stay
                    // paired.
                    if (!currentValue)
                    {
                        return new Uri("/Toolkit.Content/appbar.favs.del.rest.png", UriKind.Relative);
                    }
                    return new Uri("/Toolkit.Content/appbar.favs.addto.rest.png", UriKind.Relative);
                case "text":
                    if (currentValue)
                    {
                        return "收藏";
                    }
                    return "取消收藏";
                case "edit-icon":
                    // true switches the edit button to the delete icon and "删除"; false shows the
                    // edit icon and "编辑".
                    if (currentValue)
                    {
                        return new Uri("/Toolkit.Content/ApplicationBar.Delete.png", UriKind.Relative);
                    }
                    return new Uri("/Toolkit.Content/appbar.edit.rest.png", UriKind.Relative);
                case "edit-text":
                    if (currentValue)
                    {
                        return "删除";
                    }
                    return "编辑";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
