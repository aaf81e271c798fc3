using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    /// <summary>
    /// Price figures for one car model keyed by CarID. It holds the guide range (MsMin/MsMax) and
    /// the dealer range (Min/Max). Nothing here checks that min does not exceed max.
    /// </summary>
    public class CarPrice
    {
        /// <summary>
        /// 指导价格范围 - 区间小值
        /// </summary>
        public double MsMinPrice { get; set; }

        /// <summary>
        /// 指导价格范围 - 区间大值
        /// </summary>
        public double MsMaxPrice { get; set; }

        /// <summary>
        /// 参考成交价
        /// </summary>
        public double ReferSalePrice { get; set; }

        /// <summary>
        /// 商家低价
        /// </summary>
        public double MinPrice { get; set; }

        /// <summary>
        /// 商家高价
        /// </summary>
        public double MaxPrice { get; set; }

        /// <summary>
        /// 参考价格
        /// </summary>
        public double ReferPrice { get; set; }

        /// <summary>
        /// 车型ID
        /// </summary>
        public int CarID { get; set; }

    }
}
