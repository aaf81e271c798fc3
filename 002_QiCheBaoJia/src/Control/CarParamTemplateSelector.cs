/*
 * Chooses the item template for a car parameter from its GroupName: the color group and the size
 * group each get their own template, and every other item gets NormalTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using TorneFen.Phone.Model;

namespace QiCheBaoJia.Control
{
    public class CarParamTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CarColorTemplate
        {
            get;
            set;
        }
        public DataTemplate CarSizeTemplate
        {
            get;
            set;
        }
        public DataTemplate NormalTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            string templateKey = string.Empty;
            if (item is CarParamItem)
            {
                templateKey = (item as CarParamItem).GroupName;
            }
            // An item that is not a CarParamItem keeps the empty key and falls through to
            // NormalTemplate. A template property left unset returns null.
            switch (templateKey)
            {
                case "车身颜色" :
                    return CarColorTemplate;
                case "基本尺寸":
                    return CarSizeTemplate;

            }
            return NormalTemplate;
        }
    }
}
