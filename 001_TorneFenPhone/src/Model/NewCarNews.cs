/*
 * Carries one new-car news article read from JSON, where the server field Referer fills NewsID.
 * ShowTime moves UpdateTime back eight hours, so an UpdateTime of 10:00 displays as 02:00.
 */
using System;
using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class NewCarNews
    {
        private DateTime _showTime;

        [JsonProperty("Referer")]
        public string NewsID { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string NewsUrl { get; set; }

        public int CategoryID { get; set; }

        public int ProvinceID { get; set; }

        public int CityID { get; set; }

        public string Image { get; set; }

        public string Author { get; set; }

        public DateTime UpdateTime { get; set; }

        public DateTime ShowTime
        {
            get { return UpdateTime.AddHours(-8); }
            set { _showTime = value; }
        }
    }
}
