/*
 * Downloads the CarMaster list from Car.MasterList and deserializes the whole body directly as a
 * JSON array, with no reshaping.
 */
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using System.Collections.Generic;

namespace TorneFen.Phone.DataService
{
    public class MasterListService : DataServiceBase<CarMaster>
    {
        public MasterListService()
            : base(Car.MasterList(), true)
        {

        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<CarMaster> ConvertData(string responseContent)
        {
            // Returns whatever DeserializeList gives, including for a body that does not parse.
            return JsonHelper.DeserializeList<CarMaster>(responseContent);
        }
    }
}
