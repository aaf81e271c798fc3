/*
 * Runs serial searches by keyword and keeps a history of recent picks in app storage. Before each
 * request, the constructor and SearchList both set ExtendData to the keyword. History loads lazily
 * on first use. AddHistory changes it only in memory, and SaveHistoryList writes it back.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 按关键字搜索车系，并保存搜索历史
    /// </summary>
    public class SearchService : DataServiceBase<SearchSerialResult>
    {
        private const string HistoryFileName = "SearchHistory";

        private List<SearchSerialResult> _history;

        public SearchService(string keyword)
            : base(Car.SearchSerial(keyword))
        {
            ExtendData = keyword;
        }

        /// <summary>
        /// 关键字随结果通过 ExtendData 传回
        /// </summary>
        public void SearchList(string keyword)
        {
            ExtendData = keyword;
            CurrentRequest.Url = Car.SearchSerial(keyword);
            LoadDataFromWeb();
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        public override List<SearchSerialResult> ConvertData(string responseContent)
        {
            return JsonHelper.DeserializeList<SearchSerialResult>(responseContent);
        }

        private List<SearchSerialResult> History
        {
            // When storage gives null, this falls back to an empty list, so History is never null.
            // The list is then cached in _history for as long as this service lives.
            get { return _history ?? (_history = AppData.GetList<SearchSerialResult>(HistoryFileName) ?? new List<SearchSerialResult>()); }
        }

        /// <summary>
        /// 搜索历史，最近的在前
        /// </summary>
        public List<SearchSerialResult> GetLastSearchResult()
        {
            // Returns a copy, so callers can reorder or change it without touching the stored
            // history.
            return new List<SearchSerialResult>(History);
        }

        /// <summary>
        /// 加入历史，同一车系只保留最近一条
        /// </summary>
        public void AddHistory(SearchSerialResult result)
        {
            History.RemoveAll(item => item.SerialID == result.SerialID);
            // Stores a fresh object with only AliasName and SerialID, flagged IsHistory. Picking
            // A, then B, then A again leaves A, B.
            History.Insert(0, new SearchSerialResult() { AliasName = result.AliasName, SerialID = result.SerialID, IsHistory = true });
        }

        public void SaveHistoryList()
        {
            AppData.AddList(HistoryFileName, History);
        }
    }
}
