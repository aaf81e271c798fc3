/*
 * Fetches the models of one car serial and gives every model whose year type is empty the
 * placeholder label 未知年款, so each item carries a year label. Caching is on, so a successful list
 * is saved and offered again if a later request fails.
 */
using System.Collections.Generic;
using System.Linq;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 获取子品牌规格列表
    /// </summary>
    public class CarListService : DataServiceBase<CarModel>
    {
        public CarListService(int serialID)
            : base(Car.CarYearList(serialID), true)
        { }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<CarModel> ConvertData(string responseContent)
        {
            var list = JsonHelper.DeserializeList<CarModel>(responseContent);
            if (list != null)
            {
                var withoutYear = from m in list where string.IsNullOrEmpty(m.Car_YearType) select m ;
                foreach (var m in withoutYear)
                {
                    m.Car_YearType = "未知年款";
                }
            }

            return list;
        }
    }
}
