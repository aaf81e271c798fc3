/*
 * Represents one image or album entry read from JSON, where the id and the count arrive as
 * strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class PhotoList
    {
        [JsonProperty("id")]
        public string PhotoID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string ImageUrl { get; set; }

        [JsonProperty("count")]
        public string ImageCount { get; set; }

        public int ImageIndex { get; set; }

        /// <summary>
        /// Returns a new object with all five properties copied, so changing ImageIndex on the copy
        /// leaves the original untouched. The strings are shared references, and strings cannot be
        /// changed.
        /// </summary>
        public PhotoList Clone()
        {
            return new PhotoList
                {
                    PhotoID = PhotoID,
                    Name = Name,
                    ImageUrl = ImageUrl,
                    ImageCount = ImageCount,
                    ImageIndex = ImageIndex
                };
        }
    }
}
