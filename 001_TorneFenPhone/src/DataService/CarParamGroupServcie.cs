/*
 * Loads the parameter-group definitions cache-first. A non-empty cached list is delivered at once
 * and no request is made; otherwise the web result is delivered and then cached.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 车型参数组
    /// </summary>
    public class CarParamGroupServcie : DataServiceBase<CarParamGroup>
    {
        public CarParamGroupServcie()
            : base(Car.ParameterGroup(), true)
        { }

        public override void LoadData()
        {

            List<CarParamGroup> cache;
            // TryGetLocalCache sets IsCacheData, so delivering the cache here does not write it
            // back.
            if (TryGetLocalCache(out cache))
            {
                RaiseUpdateAction(cache);
                return;
            }
            LoadDataFromWeb();
        }

        public override List<CarParamGroup> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<CarParamGroup>(responseContent);
        }
    }
}
