/*
 * Shows the review data of one car series on a four-page pivot: page 0 lists review reports, and
 * pages 1 to 3 list reviews for levels 1 to 3. EmptyList holds one flag per page. ReviewList holds
 * one collection per level page, so its slot 0 stays null. On navigation the pivot page is chosen
 * every time, but data is reset and requested again only when the series id changes. Replies are
 * applied through the dispatcher, and selecting a review passes it as PageParameter to the detail
 * page.
 */
using System;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using TorneFen.Phone.DataService;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows;


namespace QiCheBaoJia.ViewModel
{
    public class ReviewListViewModel : GeneralViewModel
    {
        private ObservableCollection<ReviewDetail>[] _reviewList;
        private ReviewReportService _reviewService;
        private ObservableCollection<bool> _emptyList;
        private string _serialName;

        public ReviewListViewModel()
        {
            IsLoading = true;
            SelectReviewCommand = new RelayCommand<object>(ReviewSelected);
            InitialData();
        }

        private void InitialData()
        {
            ReviewReports = new ObservableCollection<ReviewReport>();
            EmptyList = new ObservableCollection<bool> { false, false, false, false };
            // The array is indexed by level, so slot 0 is never filled: levels 3, 2 and 1 use
            // slots 3, 2 and 1.
            ReviewList = new ObservableCollection<ReviewDetail>[4] { 
                null,
                new ObservableCollection<ReviewDetail>(),
                new ObservableCollection<ReviewDetail>(),
                new ObservableCollection<ReviewDetail>()
            };
        }

        private void SelectPivotList(int index)
        {
            if (CurrentSender == null || !(CurrentSender is Pivot))
            {
                return;
            }
            var sender = CurrentSender as Pivot;
            // A negative index selects the page of its absolute value and marks the report page
            // empty; for example, -2 opens page 2 and sets EmptyList[0] to true.
            sender.SelectedIndex = Math.Abs(index);
            EmptyList[0] = index < 0;

        }

        private void ReviewSelected(object argu)
        {
            // Clearing SelectedItem below fires the command again, so only a review goes on.
            var listBox = argu.AsListBox();
            if (listBox == null || listBox.SelectedItem is ReviewDetail == false)
                return;
            // The review is stored in PageParameter before the selection is cleared and the page
            // changes.
            PageParameter = listBox.SelectedItem;
            listBox.SelectedItem = null;
            Navigate(PageViewMethod.AsUri(PageView.ReviewDetail));
        }

        public override void OnNavigatedTo(IDictionary<string, string> queryString, System.Windows.Navigation.NavigationEventArgs e)
        {
            int serialID = queryString.Get(Fields.SerialID).AsInt();
            SerialName = queryString.Get(Fields.SerialName);
            int index = queryString.Get(Fields.Index).AsInt();
            SelectPivotList(index);

            // The same series skips reloading, since the pivot page was already set above.
            if (SerialID == serialID)
                return;
            InitialData();
            SerialID = serialID;
            // Reports passed in by the previous page are filled in here rather than only through
            // the report service.
            if (PageParameter is List<ReviewReport>)
            {
                FillupReviewReport(PageParameter as List<ReviewReport>);
                PageParameter = null;
            }
            InitialReviewReport();
            InitialReviewList();
        }
        #region Property & Command

        public ObservableCollection<ReviewDetail>[] ReviewList { get { return _reviewList; } set { _reviewList = value; RaisePropertyChanged("ReviewList"); } }

        private void InitialReviewList()
        {
            // One request is sent per level; the level comes back with the reply as ExtendData and
            // picks the slot to fill.
            foreach (var level in new int[] { 3, 2, 1 })
            {
                ReviewListService service = new ReviewListService(SerialID, level)
                {
                    ExtendData = level,
                    UpdateDataExtendAction = FillupReviewList,
                    UpdateErrorAction = UpdatePageFailed
                };
                service.LoadData();
            }
        }
        private void FillupReviewList(List<ReviewDetail> list, object extendData)
        {
            int level = extendData.AsInt();
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsLoading = false;
                // Clearing first means a repeated reply for a level replaces that page's reviews
                // rather than adding to them.
                ReviewList[level].Clear();
                EmptyList[level] = list.IsEmpty();
                ReviewList[level].AddRange(list);
            });
        }

        private void InitialReviewReport()
        {
            // No request is made when ReviewReports already holds entries at the time of this
            // call.
            if (ReviewReports.Count > 0)
                return;
            _reviewService = new ReviewReportService(SerialID)
            {
                UpdateDataAction = FillupReviewReport,
                UpdateErrorAction = UpdatePageFailed
            };
            _reviewService.LoadData();
        }

        public ObservableCollection<ReviewReport> ReviewReports { get; set; }

        private void FillupReviewReport(List<ReviewReport> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // A null or empty list marks the report page empty and leaves ReviewReports
                // cleared.
                EmptyList[0] = list == null || list.Count == 0;
                ReviewReports.Clear();
                if (EmptyList[0])
                    return;
                foreach (var item in list)
                {
                    // Entries whose Name equals this literal are left out; all other entries are
                    // kept in the order given.
                    if (!string.Equals("标题", item.Name))
                        ReviewReports.Add(item);
                }
            });
        }

        public RelayCommand<object> SelectReviewCommand { get; set; }
        public ObservableCollection<bool> EmptyList { get { return _emptyList; } set { _emptyList = value; RaisePropertyChanged("EmptyList"); } }
        public string SerialName { get { return _serialName; } set { _serialName = value; RaisePropertyChanged("SerialName"); } }
        public int SerialID { get; set; }
        #endregion
    }
}
