/*
 * Holds the body of one dealer promotion, its start and end times and its series. It also holds
 * one DealerPromotionItem per discounted car, with reference, favourable and activity prices.
 * CarList has no initializer, so it stays null until it is set.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class DealerPromotionItem
    {
        public int CarID { get; set; }

        public string CarName { get; set; }

        public double ReferPrice { get; set; }

        public double FavPrice { get; set; }

        public double ActPrice { get; set; }

        public int Discount { get; set; }
    }

    public class DealerPromotionDetail
    {
        public int NewsID { get; set; }

        public string Content { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int SerialID { get; set; }

        public string SerialName { get; set; }

        public List<DealerPromotionItem> CarList { get; set; }

        public string SaleTime { get; set; }
    }
}
