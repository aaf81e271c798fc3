/*
 * Describes one dealer promotion for a car model, read from JSON, with dealer contact, prices,
 * discount, gift details and the days remaining. DealerShowName puts a 4S tag in front of the
 * dealer name when the Is4s flag is set.
 */
using System;

using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class DealerPromotion
    {
        private string _dealerShowName;

        //商家ID
        public int DealerID { get; set; }

        //商家名称
        public string DealerName { get; set; }

        //商家电话
        public string CallCenterNumber { get; set; }

        //是否4S店
        public int Is4s { get; set; }

        //省ID
        public int ProvinceID { get; set; }

        //城市ID
        public int CityID { get; set; }

        //车型ID
        public int CarID { get; set; }

        //车型名称
        public string CarName { get; set; }

        //参考价
        public double ReferPrice { get; set; }

        //促销图片
        public string IamgeUrl { get; set; }

        //车型图片
        public string PicUrl { get; set; }

        //促销新闻ID
        public int NewsID { get; set; }

        //商家优惠价格
        public double FavPrice { get; set; }

        //商家活动价
        public double ActPrice { get; set; }

        //折扣率
        public int Discount { get; set; }

        //最新报价
        public double PrePrice { get; set; }

        //距离促销结束时间
        public int RemainDay { get; set; }

        //报价最近的更新时间
        public DateTime UpdateTime { get; set; }

        //赠礼情况 //0 无  1有
        public int IsPresent { get; set; }

        //赠送信息
        public string PreInfo { get; set; }

        public string DealerShowName
        {
            // Only an Is4s of exactly 1 adds the tag, and it adds no space, so dealer X shows as
            // "[4S]X". A value of 0, or any other number, shows the bare name.
            get { if (Is4s == 1) return "[4S]" + DealerName; else return DealerName; }
            set { _dealerShowName = value; }
        }
    }
}
