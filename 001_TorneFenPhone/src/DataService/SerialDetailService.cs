/*
 * Fetches details for one series ID. The reply is parsed as a JSON list of CarSerial, so a single
 * series still arrives as a list.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    public class SerialDetailService : DataServiceBase<CarSerial>
    {
        public SerialDetailService(int serialID) : base(Car.SerialDetail(serialID), true)
        { }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<CarSerial> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<CarSerial>(responseContent);
        }
    }
}
