/*
 * Defines the containers for car parameter data: named groups of CarParamItem fields, body color
 * entries, and CarOutSize, which stores integer size measurements by string key. CarOutSize's
 * indexer reads a missing key as 0 and adds or replaces on write. Each display property reads one
 * fixed key through that indexer and formats it with a Chinese label and unit, returning an empty
 * string when the value is zero or negative. The GroupName constants give the group titles for the
 * color and size data.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

namespace TorneFen.Phone.Model
{
    /// <summary>
    /// 车型参数组
    /// </summary>
    public class CarParamGroup
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public int GroupID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// This collection is not created here; callers must assign it before adding fields.
        /// </summary>
        public ObservableCollection<CarParamItem> Fields { get; set; }
    }

    /// <summary>
    /// 颜色
    /// </summary>
    public class CarOutColor
    {
        /// <summary>
        /// Fixed group title for color entries; as a const it is copied into any assembly that uses
        /// it.
        /// </summary>
        public const string GroupName = "车身颜色";

        public string Name { get; set; }
        public string RGB { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string Url { get; set; }
    }
    /// <summary>
    /// 规格 ：长宽高、轴距、轮距等等规格信息
    /// </summary>
    public class CarOutSize
    {
        public const string GroupName = "基本尺寸";

        public CarOutSize()
        {
            List = new Dictionary<string, int>();
        }

        /// <summary>
        /// Counts stored keys, including keys whose value is zero or negative and so display as
        /// empty; a null List counts as 0.
        /// </summary>
        public int Count
        {
            get
            {
                if (List != null)
                {
                    return List.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Keyed by names such as OutSet_Length; protected so that derived types can reach it,
        /// while other code goes through the indexer.
        /// </summary>
        protected Dictionary<string, int> List { get; set; }

        /// <summary>
        /// 长
        /// </summary>
        public string Length
        {
            get
            {
                // Example: after this["OutSet_Length"] = 4630 this returns 长:4630mm; with the key
                // missing the indexer gives 0 and the result is empty.
                int length = this["OutSet_Length"];
                if (length <= 0)
                {
                    return string.Empty;
                }
                return string.Format("长:{0}mm", length);
            }
        }

        /// <summary>
        /// 宽
        /// </summary>
        public string Width
        {
            get
            {
                int width = this["OutSet_Width"];
                if (width <= 0)
                {
                    return string.Empty;
                }
                return string.Format("宽:{0}mm", width);
            }
        }
        /// <summary>
        /// 高
        /// </summary>
        public string Height
        {
            get
            {
                int height = this["OutSet_Height"];
                if (height <= 0)
                {
                    return string.Empty;
                }
                return string.Format("高:{0}mm", height);
            }
        }

        /// <summary>
        /// 轴距
        /// </summary>
        public string WheelBase
        {
            get
            {
                int wheelBase = this["OutSet_WheelBase"];
                if (wheelBase <= 0)
                {
                    return string.Empty;
                }
                return string.Format("轴距:{0}mm", wheelBase);
            }
        }

        /// <summary>
        /// 前轮距
        /// </summary>
        public string FrontTread
        {
            get
            {
                int ft= this["OutSet_FrontTread"];
                if (ft <= 0)
                {
                    return string.Empty;
                }
                return string.Format("前轮距:{0}mm", ft);
            }
        }
        /// <summary>
        /// 后轮距
        /// </summary>
        public string BackTread
        {
            get
            {
                int bt = this["OutSet_BackTread"];
                if (bt <= 0)
                {
                    return string.Empty;
                }
                return string.Format("后轮距:{0}mm", bt);
            }
        }

        /// <summary>
        /// 接近角
        /// </summary>
        public string NearCorner
        {
            get
            {
                // The angle values are written with an apostrophe after the number; for example,
                // 25 becomes 接近角:25'.
                int nc = this["OutSet_NearCorner"];
                if (nc <= 0)
                {
                    return string.Empty;
                }
                return string.Format("接近角:{0}'", nc);
            }
        }

        /// <summary>
        /// 离去角
        /// </summary>
        public string AwayCorner
        {
            get
            {
                int ac = this["OutSet_AwayCorner"];
                if (ac <= 0)
                {
                    return string.Empty;
                }
                return string.Format("离去角:{0}'", ac);
            }
        }

        /// <summary>
        /// 最小离地间隙
        /// </summary>
        public string MinGapFromEarth
        {
            get
            {
                int mgfe = this["OutSet_MinGapFromEarth"];
                if (mgfe <= 0)
                {
                    return string.Empty;
                }
                return string.Format("最小离地间隙:{0}mm", mgfe);
            }
        }

        /// <summary>
        /// Reading a missing key returns 0 instead of throwing, which is why every display property
        /// treats 0 as absent. Writing adds the key the first time and overwrites it afterwards, so
        /// repeated assignments never fail on a duplicate key.
        /// </summary>
        public int this[string key]
        {
            get
            {
                int v = 0;
                if (List.ContainsKey(key))
                {
                    v = List[key];
                }
                return v;
            }
            set
            {
                if (List.ContainsKey(key))
                {
                    List[key] = value;
                }
                else
                {
                    List.Add(key, value);
                }
            }
        }
    }
}
