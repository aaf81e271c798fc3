/*
 * Reads and writes saved licence-plate entries in the local database. Each call opens a new
 * DataStore and disposes it before returning. Entries are matched by LotteryID: Remove deletes the
 * match if there is one. Save either copies the non-null property values of the given entity onto
 * the stored row or inserts the entity as a new row. Both writers report success as a bool and
 * hide any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.Data
{
    /// <summary>
    /// 限行查询（收藏）
    /// </summary>
    public class CarNumberUserData
    {
        /// <summary>
        /// 根据城市ID 获取绑定的车牌号
        /// </summary>
        /// <param name="cityID"></param>
        /// <returns></returns>
        public static List<CarNumberUser> GetCarNumberUser(int cityID)
        {
            using (DataStore dstore = new DataStore())
            {
                // The query is turned into a List inside the using block, because enumerating it
                // after the context is disposed would fail.
                var result = dstore.CarNumberUserCollect.Where(item => item.CityID == cityID);

                return new List<CarNumberUser>(result);
            }
        }

        /// <summary>
        /// 移除常用车牌
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool Remove(global::TorneFen.Phone.Model.CarNumberUser entity)
        {
            bool isSuccess = false;
            try
            {
                using (DataStore dstore = new DataStore())
                {
                    CarNumberUser model = dstore.CarNumberUserCollect.FirstOrDefault(a => a.LotteryID == entity.LotteryID);
                    if (model != null)
                    {
                        dstore.CarNumberUserCollect.DeleteOnSubmit(model);
                        dstore.SubmitChanges();
                    }
                }
                // Also true when no matching row existed, so true means no exception occurred, not
                // that a row was deleted.
                isSuccess = true;
            }
            catch (Exception)
            {
            }
            return isSuccess;
        }

        /// <summary>
        /// 添加常用车牌，如果本地存在车牌，更新车牌信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool Save(global::TorneFen.Phone.Model.CarNumberUser entity)
        {
            bool isSuccess = false;
            try
            {
                using (DataStore dstore = new DataStore())
                {
                    CarNumberUser model = dstore.CarNumberUserCollect.FirstOrDefault(a => a.LotteryID == entity.LotteryID);
                    if (model != null)
                    {
                        // Reflection copies every public property whose value on the incoming
                        // entity is non-null. A null property leaves the stored value unchanged,
                        // so Save cannot set a field to null. Value-type properties are never
                        // null, so they are always copied.
                        Type t = model.GetType();
                        var properties = t.GetProperties();
                        object value = null;
                        foreach (var pro in properties)
                        {
                            value = pro.GetValue(entity, null);
                            if (value != null)
                                pro.SetValue(model, value, null);
                        }
                    }
                    else
                    {
                        dstore.CarNumberUserCollect.InsertOnSubmit(entity);
                    }
                    // Commits either the in-place update of the tracked row or the pending insert.
                    dstore.SubmitChanges();
                }
                isSuccess = true;
            }
            catch (Exception)
            {
            }
            return isSuccess;
        }
    }
}
