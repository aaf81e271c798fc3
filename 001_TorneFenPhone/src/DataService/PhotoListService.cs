/*
 * Loads photo groups for a car series. When the reply contains a "serialgroup" key, only the
 * groups whose PhotoID is in GroupList are kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    public class PhotoListService : DataServiceBase<PhotoList>
    {
        /// <summary>
        /// 高清效果图、高清内饰图、高清外观图、官方图片库、高清工业设计图（6，7，8，11，12）
        /// </summary>
        protected readonly string[] GroupList = { "6", "7", "8", "11", "12" };

        public PhotoListService(int serialId, int groupID = 0)
            : base(Car.SerialPhoto(serialId, groupID), true)
        {
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<PhotoList> ConvertData(string responseContent)
        {
            var dictResult = JsonHelper.DeserializeDictionary<List<PhotoList>>(responseContent);
            // A null or empty dictionary gives null.
            if (dictResult == null || dictResult.Count == 0)
                return null;
            if (!dictResult.ContainsKey("serialgroup"))
            {
                // Without "serialgroup", the first entry's list is returned unfiltered.
                return dictResult.Select(item => item.Value).FirstOrDefault();
            }
            // Matching uses exact strings, so IDs 6, 9 and 11 keep 6 and 11, while "06" would not
            // pass.
            return dictResult["serialgroup"].Where(photo => GroupList.Contains(photo.PhotoID)).ToList();
        }
    }
}
