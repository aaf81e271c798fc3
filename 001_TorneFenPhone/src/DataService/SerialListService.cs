/*
 * Fetches the CarSerial list under one master ID and parses it directly as a JSON array. MasterID
 * keeps the ID for callers, since this class does not read it again.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    public class SerialListService : DataServiceBase<CarSerial>
    {
        public SerialListService(int masterID) : base(Car.SerialList(masterID), true)
        {
            MasterID = masterID;
        }

        public int MasterID { get; set; }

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
