/*
 * Holds one car-series search hit read from JSON, with its name and id, plus an IsHistory flag
 * that has no JSON mapping.
 */
using Newtonsoft.Json;
using System.Data.Linq.Mapping;

namespace TorneFen.Phone.Model
{
    [Table]
    public class SearchSerialResult
    {
        /// <summary>
        /// 车系名称
        /// </summary>
        [JsonProperty("name")]
        public string AliasName { get; set; }

        /// <summary>
        /// 车系ID
        /// </summary>
        [JsonProperty("id")]
        public string SerialID { get; set; }

        public bool IsHistory { get; set; }
    }
}
