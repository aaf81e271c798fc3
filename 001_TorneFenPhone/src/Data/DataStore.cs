/*
 * LINQ to SQL context for the app's local database file in isolated storage, exposing three
 * tables. InitialDB creates the database when it is missing and hides any error; Clearup deletes
 * it if it is present. Each caller creates its own short-lived instance.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.Data
{
    public class DataStore : DataContext
    {
        public static readonly string ConnectionString = "Data Source=isostore:/Db1.sdf";

        public Table<CarSerial> CarSerialCollect; //行情数据
        public Table<DealerDetail> DealerCollect; // 商户数据
        public Table<Model.CarNumberUser> CarNumberUserCollect; // 车牌收藏

        /// <summary>
        /// The default constructor targets the isostore database named in ConnectionString.
        /// </summary>
        public DataStore() : base(ConnectionString) { }

        public DataStore(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        public static void InitialDB()
        {
            try
            {
                using (DataStore dstore = new DataStore())
                {
                    // Checking first lets InitialDB run on every start without recreating an
                    // existing database.
                    if (dstore.DatabaseExists() == false)
                        dstore.CreateDatabase();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Clearup()
        {
            using (DataStore dstore = new DataStore())
            {
                if (dstore.DatabaseExists())
                    dstore.DeleteDatabase();
            }
        }
    }
}
