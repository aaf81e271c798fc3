using System.Collections.Generic;

namespace TorneFen.Phone.Model
{
    #region 汽车摇号

    /// <summary>
    /// Summary figures for one lottery draw; HitRate is stored as given and is not derived from
    /// HitCount and Total here.
    /// </summary>
    public class CarNumber
    {
        /// <summary>
        /// 摇号任务ID
        /// </summary>
        public string NumberID { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public int CityID { get; set; }

        /// <summary>
        /// 摇号总数
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// 中签的数量
        /// </summary>
        public int HitCount { get; set; }

        /// <summary>
        /// 中签率
        /// </summary>
        public double HitRate { get; set; }

        /// <summary>
        /// 摇号结果的更新时间
        /// </summary>
        public string Uptime { get; set; }

    }

    /// <summary>
    /// 摇号查询结果
    /// </summary>
    public class CarNumberResult : CarNumber
    {
        /// <summary>
        /// 查询结果记录条数
        /// </summary>
        public List<CarNumberUser> QueryList { get; set; }
    }

    #endregion
}
