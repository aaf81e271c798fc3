/*
 * Represents one car parameter row: group, title, key and value, plus an optional unit, color list
 * and size block. Only Value and Value2 raise PropertyChanged, so a bound view refreshes when
 * those two change; changes to the other properties after binding are not announced. ColorList and
 * SizeList are not created here and stay null until a caller assigns them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace TorneFen.Phone.Model
{
    /// <summary>
    /// 车型参数
    /// </summary>
    public class CarParamItem : ObservableObject
    {
        /// <summary>
        /// 组名
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 字段名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Backing field for Value; writing it directly would skip the change notification that the
        /// setter raises.
        /// </summary>
        private string _Value;
        /// <summary>
        /// 字段参数值
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Units { get; set; }

        /// <summary>
        /// 颜色集合
        /// </summary>
        public ObservableCollection<CarOutColor> ColorList { get; set; }

        /// <summary>
        /// 规格集合
        /// </summary>
        public CarOutSize SizeList { get; set; }


        private string _Value2;
        /// <summary>
        /// 字段参数值2(如果当前元素为发动机，则此属性为变速箱；反之亦然)
        /// </summary>
        public string Value2 
        {
            get { return _Value2; }
            set
            {
                _Value2 = value;
                RaisePropertyChanged("Value2");
            }
        }
    }
}
