/*
 * Saves, reads and deletes favourite car series and dealers in a local data context. Every call
 * opens a new DataStore and disposes it before returning, so no entity stays tracked from one call
 * to the next. Both lists come back with the newest CreatedOn first. The generic lookup, removal
 * and save accept any class but act only on CarSerial, matched by SerialID, and DealerDetail,
 * matched by DealerID. Those three swallow every exception and report the outcome only through
 * their bool result.
 */
using TorneFen.Phone.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorneFen.Phone.Data
{
    /// <summary>
    /// Holds no state: each static method opens its own context, so an entity loaded by one call is
    /// not tracked by the next.
    /// </summary>
    public class FavoriteData
    {
        /// <summary>
        /// 获取产品线
        /// </summary>
        /// <returns></returns>
        public static List<CarSerial> GetCarSerial()
        {
            IEnumerable<CarSerial> allList;
            List<CarSerial> list;
            using (var context = new DataStore())
            {
                allList = (from item in context.CarSerialCollect
                           orderby item.CreatedOn descending
                           select item);
                // The query is deferred, so copying it into a List here runs it while the context
                // is still open. Enumerating it after the using block would use a disposed
                // context.
                list = new List<CarSerial>(allList);
            }
            return list;
        }

        /// <summary>
        /// 获取经销商
        /// </summary>
        /// <returns></returns>
        public static List<DealerDetail> GetDealer()
        {
            IEnumerable<DealerDetail> allList;
            List<DealerDetail> list;
            using (var context = new DataStore())
            {
                allList = (from item in context.DealerCollect
                           orderby item.CreatedOn descending
                           select item);
                // Same pattern as GetCarSerial: the query is run before the context is disposed,
                // with the newest dealer first.
                list = new List<DealerDetail>(allList);
            }
            return list;
        }

        /// <summary>
        /// 是否有
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool Has<TEntity>(TEntity entity)
            where TEntity : class
        {
            var found = false;
            try
            {
                using (var context = new DataStore())
                {
                    // Stays 0 when the entity is neither CarSerial nor DealerDetail, so such types
                    // always report false.
                    int id = 0;
                    if (entity is CarSerial)
                    {
                        // FirstOrDefault on an int projection yields 0 when nothing matches, which
                        // is why the result is tested as id > 0. A stored key of 0 or below
                        // therefore reads as absent.
                        id = (from item in context.CarSerialCollect
                              where item.SerialID == (entity as CarSerial).SerialID
                              select item.SerialID).FirstOrDefault();
                    }
                    else if (entity is DealerDetail)
                    {
                        id = (from item in context.DealerCollect
                              where item.DealerID == (entity as DealerDetail).DealerID
                              select item.DealerID).FirstOrDefault();
                    }
                    found = id > 0;
                }
            }
            catch (Exception)
            {
            }
            // Any exception leaves found false, so callers cannot tell an error from a missing
            // favourite.
            return found;
        }

        /// <summary>
        /// 移除列表
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool Remove<TEntity>(TEntity entity)
            where TEntity : class
        {
            var isSuccess = false;
            try
            {
                using (var context = new DataStore())
                {
                    if (entity is CarSerial)
                    {
                        // Deletes the instance this context loaded, not the caller's object, so
                        // the row is tracked by the context that submits the delete.
                        var model = context.CarSerialCollect.FirstOrDefault(m => m.SerialID == (entity as CarSerial).SerialID);
                        if (model != null)
                        {
                            context.CarSerialCollect.DeleteOnSubmit(model);
                        }
                    }
                    else if (entity is DealerDetail)
                    {
                        var model = context.DealerCollect.FirstOrDefault(m => m.DealerID == (entity as DealerDetail).DealerID);
                        if (model != null)
                        {
                            context.DealerCollect.DeleteOnSubmit(model);
                        }
                    }
                    // Runs even when no row matched or the type is unsupported, so removing a
                    // missing favourite still returns true.
                    context.SubmitChanges();
                    isSuccess = true;
                }

            }
            catch (Exception)
            {
            }
            return isSuccess;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool Save<TEntity>(TEntity entity)
            where TEntity : class
        {
            var isSuccess = false;
            try
            {
                if (entity is CarSerial)
                {
                    var carSerial = entity as CarSerial;
                    // CreatedOn is stamped before the lookup. The newest save then sorts first in
                    // GetCarSerial, and because the stamp is non-null it is always copied onto an
                    // existing row.
                    carSerial.CreatedOn = DateTime.Now;
                    using (var context = new DataStore())
                    {
                        var item = (from m in context.CarSerialCollect
                                    where m.SerialID == carSerial.SerialID
                                    select m).FirstOrDefault();
                        if (item != null)
                        {

                            // Copies every public property of the incoming object onto the tracked
                            // row, skipping only null values. Boxed value types are never null, so
                            // they always overwrite. A string property that is null keeps the
                            // stored text, while CreatedOn is refreshed.
                            var type = item.GetType();
                            foreach (var property in type.GetProperties())
                            {
                                var newVal = property.GetValue(carSerial, null);
                                if (newVal != null)
                                {
                                    property.SetValue(item, newVal, null);
                                }
                            }
                        }
                        else
                        {
                            // No row has that SerialID yet, so the caller's object itself is
                            // inserted and becomes tracked by this context.
                            context.CarSerialCollect.InsertOnSubmit(carSerial);
                        }
                        context.SubmitChanges();
                    }
                }
                else if (entity is DealerDetail)
                {
                    var dealer = entity as DealerDetail;
                    dealer.CreatedOn = DateTime.Now;
                    using (var context = new DataStore())
                    {
                        var item = (from m in context.DealerCollect
                                    where m.DealerID == dealer.DealerID
                                    select m).FirstOrDefault();
                        if (item != null)
                        {
                            // Same null-skipping property copy as the CarSerial branch, matched by
                            // DealerID instead.
                            var type = item.GetType();
                            foreach (var property in type.GetProperties())
                            {
                                var newVal = property.GetValue(dealer, null);
                                if (newVal != null)
                                {
                                    property.SetValue(item, newVal, null);
                                }
                            }
                        }
                        else
                        {
                            context.DealerCollect.InsertOnSubmit(dealer);
                        }
                        context.SubmitChanges();
                    }
                }

                // Also reached when the entity is neither type, so Save returns true without
                // writing anything.
                isSuccess = true;
            }
            catch (Exception)
            {

            }
            return isSuccess;
        }
    }
}
