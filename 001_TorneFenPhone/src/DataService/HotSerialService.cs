/*
 * Loads groups of car series and turns each group into a tab group. The raw JSON is reshaped first
 * so it parses as a flat list.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Text;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using Newtonsoft.Json;

namespace TorneFen.Phone.DataService
{
    public class HotSerialService : DataServiceBase<TabInGroup<CarSerial>>
    {
        public HotSerialService()
            : base(Car.HotSerialList(), true)
        {

        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<TabInGroup<CarSerial>> ConvertData(string responseContent)
        {
            var result = new List<TabInGroup<CarSerial>>();
            var list = JsonHelper.DeserializeList<HotSerial>(CorrectJson(responseContent));

            if (list != null)
            {
                // Walks the list from the end, so the groups come out in reverse of the server's
                // order: A, B, C becomes C, B, A. Each group name has "热门" removed.
                for (int i = list.Count - 1; i >= 0; i--)
                    result.Add(new TabInGroup<CarSerial>(list[i].Name.Replace("热门", string.Empty), list[i].List));
            }

            return result;
        }

        private static string CorrectJson(string responseContent)
        {
            // A body with no '[' is passed through unchanged.
            if (!responseContent.Contains("["))
                return responseContent;

            var sb = new StringBuilder(responseContent);
            // Collapses doubled brackets, with or without one space between them, into single
            // ones, so "[[{...}]]" becomes "[{...}]". The replacement applies anywhere in the
            // text.
            sb.Replace("[ [", "[");
            sb.Replace("] ]", "]");

            sb.Replace("[[", "[");
            sb.Replace("]]", "]");

            return sb.ToString();
        }

        /// <summary>
        /// The parsed shape of each group: a name and its list of series.
        /// </summary>
        public class HotSerial
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("list")]
            public List<CarSerial> List { get; set; }
        }
    }
}
