/*
 * Carries one dealer news item read from JSON, where the server field ID fills NewsID. ShowTime
 * shifts PublishTime forward eight hours for display, so a PublishTime of 02:00 reads back as
 * 10:00.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
namespace TorneFen.Phone.Model
{
    public class DealerNews
    {
        private DateTime _showTime;

        [JsonProperty("ID")]
        public int NewsID { get; set; }

        public string Title { get; set; }

        public string DealerName { get; set; }

        public string NewsUrl { get; set; }

        public int CityID { get; set; }

        public int SerialID { get; set; }

        public int DealerID { get; set; }

        public DateTime PublishTime { get; set; }

        public int NewsType { get; set; }

        public int Index { get; set; }

        public string Content { get; set; }

        public DateTime ShowTime
        {
            get { return PublishTime.AddHours(8); }
            set { _showTime = value; }
        }
    }
}
