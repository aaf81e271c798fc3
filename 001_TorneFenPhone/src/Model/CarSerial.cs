/*
 * Maps one car series to a Windows Phone local database table through LINQ to SQL, with SerialID
 * as the primary key and an index on CreatedOn in descending order. The protected _version column
 * lets LINQ to SQL detect changes made elsewhere since the row was read. Only DealerPrice raises
 * PropertyChanged; the other columns are plain auto-properties, so setting them does not notify
 * bindings.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Data.Linq.Mapping;
using GalaSoft.MvvmLight;

namespace TorneFen.Phone.Model
{
    [Table]
    [Index(Columns = "CreatedOn DESC")]
    public class CarSerial : ObservableObject
    {
        /// <summary>
        /// LINQ to SQL fills this version value on insert and update and compares it on submit; a
        /// mismatch makes SubmitChanges report a change conflict instead of overwriting the newer
        /// row.
        /// </summary>
        [Column(IsVersion = true)]
        protected Binary _version;

        [Column]
        public int MasterID { get; set; }

        [Column]
        public string BrandName { get; set; }

        /// <summary>
        /// As the primary key, it prevents two rows with the same SerialID from both being
        /// inserted.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int SerialID { get; set; }
        [Column]
        public string Name { get; set; }
        [Column]
        public string AliasName { get; set; }
        [Column]
        public string CoverPhoto { get; set; }
        /// <summary>
        /// 排量说明:2排量相关的详细信息,一汽丰田 1.8L/2.0L/2.5L
        /// </summary>
        [Column]
        public string Picture { get; set; }
        [Column]
        public string FullSpelling { get; set; }
        [Column]
        public int PV { get; set; }
        private string _dealerPrice;
        [Column]
        public string DealerPrice 
        {
            get { return _dealerPrice; }
            set 
            {
                _dealerPrice = value;
                RaisePropertyChanged("DealerPrice");
            }
        }
        [Column]
        public string PriceRange { get; set; }

        /// <summary>
        /// 销售状态:待销、在销、停销
        /// </summary>
        [Column]
        public string SaleState { get; set; }
        [Column]
        public string Level { get; set; }
        [Column]
        public string Displacement { get; set; }
        /// <summary>
        /// 工信部油耗
        /// </summary>
        [Column]
        public string OfficialFuel { get; set; }


        /// <summary>
        /// 变速箱
        /// </summary>
        [Column]
        public string Transmission { get; set; }

        /// <summary>
        /// 论坛ID
        /// </summary>
        [Column]
        public int ForumID { get; set; }

        /// <summary>
        /// 实拍图图片数量
        /// </summary>
        [Column]
        public int GfImgNum { get; set; }

        /// <summary>
        /// 口碑图片数量
        /// </summary>
        [Column]
        public int KjImgNum { get; set; }
        /// <summary>
        /// 内饰图片数量
        /// </summary>
        [Column]
        public int NsImgNum { get; set; }
        /// <summary>
        /// 图解图片数量
        /// </summary>
        [Column]
        public int TjImgNum { get; set; }
        /// <summary>
        /// 外观图片数量
        /// </summary>
        [Column]
        public int WgImgNum { get; set; }

        /// <summary>
        /// 创建日期的日期型
        /// </summary>
        [Column]
        public DateTime CreatedOn { get; set; }

    }
}
