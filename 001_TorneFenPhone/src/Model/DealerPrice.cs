/*
 * Holds one dealer's price quote for a car and converts it into a DealerDetail. Whether the dealer
 * counts as a 4S shop is judged from the text of DealerBizModeName. That one test decides both the
 * display prefix and the numeric mode given to DealerDetail.
 */
using System;

using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class DealerPrice
    {
        private string _dealerShowName;

        public int DealerID { get; set; }

        public string DealerName { get; set; }

        public string DealerFullName { get; set; }

        public string DealerBizModeName { get; set; }

        public string DealerSaleAddr { get; set; }

        public string DealerTel { get; set; }
        
        public string MobileSiteUrl { get; set; }

        public int CityID { get; set; }

        public int CarID { get; set; }

        /// <summary>
        /// 0:经销商竞争级别由低到高  1：经销商竞争级别中 2：经销商竞争级别高
        /// </summary>
        public int Weighing { get; set; }

        /// <summary>
        /// 是否在促销
        /// </summary>
        public int IsPromotion { get; set; }

        public string SmsPrice { get; set; }

        /// <summary>
        /// 厂商指导价
        /// </summary>
        public double CarVendorPrice { get; set; }

        /// <summary>
        /// 建议零售价
        /// </summary>
        public double CarAdvicePrice { get; set; }

        /// <summary>
        /// 最新报价
        /// </summary>
        public double PrePrice { get; set; }

        public string DealerShowName
        {
            get
            {
                // With mode text 4s店, a dealer named X shows as "[4S] X", with a space after the
                // tag. Any other or empty mode text shows the name alone.
                if (!Is4S())
                {
                    return DealerName;
                }
                return "[4S] " + DealerName;
            }
            set { _dealerShowName = value; }
        }

        private bool Is4S()
        {
            // Lower-casing first makes the match ignore case, so both 4S and 4s count. A null or
            // empty mode name counts as not 4S.
            return !string.IsNullOrEmpty(DealerBizModeName) && DealerBizModeName.ToLower().Contains("4s");
        }

        /// <summary>
        /// Only two modes come out: 2 for a 4S match and 0 otherwise. Setting DealerBizMode to 2
        /// also switches on DealerDetail.Is4S through its setter. MobileSiteUrl fills both site
        /// fields, and CreatedOn keeps its default value.
        /// </summary>
        public DealerDetail AsDealerDetail()
        {
            //DealerBizMode != 2 ? 0 【0 代表1S   1代表2S   2 代表4S  4代表综合店】
//这不是4S 就是1s 非常对应2和0
            return new DealerDetail
                {
                    DealerID = DealerID,
                    DealerBizMode = Is4S() ? 2 : 0,
                    DealerName = DealerName,
                    DealerFullName = DealerFullName,
                    DealerSaleAddr = DealerSaleAddr,
                    CityID = CityID,
                    DealerTel = DealerTel,
                    MobileSiteDomain = MobileSiteUrl,
                    DealerWebSite = MobileSiteUrl
                };
        }
    }
}
