/*
 * Runs the serial search page. Each change in the keyword box is trimmed and compared with the
 * last keyword. A blank keyword shows the search history, a keyword searched before is answered
 * from LocalSearchList, and any other keyword gets a new SearchService request whose reply is
 * cached and shown if that keyword is still current. _service, built with an empty keyword,
 * handles the history: it supplies the last results, records picked serials and saves them when
 * the page is left. A picked serial either opens its detail page or, in select mode, is sent back
 * to the main page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;


namespace QiCheBaoJia.ViewModel
{
    public class SearchViewModel : GeneralViewModel
    {
        private SearchService _service;

        public ObservableCollection<SearchSerialResult> Items { get; set; }
        public Dictionary<string, List<SearchSerialResult>> LocalSearchList { get; set; }
        public string LastKeyword { get; set; }
        public bool IsSelectMode { get; set; }

        public RelayCommand<object> SelectedCommand { get; set; }

        public SearchViewModel()
        {
            LastKeyword = string.Empty;
            KeywordChanged = new RelayCommand<object>(Keyword_TextChanged);
            Items = new ObservableCollection<SearchSerialResult>();
            LocalSearchList = new Dictionary<string, List<SearchSerialResult>>();
            // This instance is used here for the history calls GetLastSearchResult, AddHistory and
            // SaveHistoryList.
            _service = new SearchService(string.Empty)
            {
                UpdateDataExtendAction = FillupSearchResult,
                UpdateErrorAction = UpdatePageFailed
            };
            SelectedCommand = new RelayCommand<object>(SerialSelected);
            IsHistory = true;
            Items = new ObservableCollection<SearchSerialResult>();
        }

        private void Keyword_TextChanged(object sender)
        {
            string keyword = ((sender is TextBox) ? (sender as TextBox).Text : string.Empty).Trim();
            // The comparison comes after trimming, so adding or removing spaces starts no search;
            // for example, "A4 " typed after "A4" returns here.
            if (keyword == LastKeyword)
                return;
            LastKeyword = keyword;
            if (string.IsNullOrEmpty(keyword))
            {
                GetSearchHistoryList();
                return;
            }

            // On a cache hit, results seen before are shown without a request; the cache lasts as
            // long as this view model.
            if (LocalSearchList.ContainsKey(keyword))
            {
                PerformSearchResult(LocalSearchList[keyword]);
                return;
            }
            PerformService(keyword);
        }

        public override void OnNavigatedTo(IDictionary<string, string> query, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Set on each navigation from the Index query value; any value above zero turns on
            // select mode.
            IsSelectMode = query.Get(Fields.Index).AsInt() > 0;
            GetSearchHistoryList();
        }

        private void PerformService(string keyword)
        {
            IsLoading = true;
            // A request of its own per keyword, so its reply comes back with its keyword.
            new SearchService(keyword) { UpdateDataExtendAction = FillupSearchResult, UpdateErrorAction = UpdatePageFailed }.LoadData();
        }

        private void FillupSearchResult(List<SearchSerialResult> list, object extendData)
        {
            if (list != null)
            {
                // Aliases are upper-cased before caching, so cached and fresh results appear in
                // the same form.
                list.ForEach(item => item.AliasName = item.AliasName.ToUpper());
            }
            // The cache is filled on the UI thread, which also reads it, even if the page is gone.
            // The key is taken from extendData and is expected to be the searched keyword; only
            // the results of the keyword still in the box are shown.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                AddLocalSearchList(extendData as string, list);
                if (extendData as string == LastKeyword) PerformSearchResult(list);
            });
        }

        private void PerformSearchResult(List<SearchSerialResult> list)
        {
            if (IsHistory)
            {
                IsHistory = false;
            }

            // IsEmpty follows the list shown, so an empty reply shows the empty state instead of
            // the history.
            IsEmpty = list.IsEmpty();
            UpdatePageList(list);
        }

        private void AddLocalSearchList(string key, List<SearchSerialResult> list)
        {
            // Blank keys are not cached. A keyword already cached has its entry replaced, since
            // Add would throw on a duplicate key.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(key.Trim()))
            {
                return;
            }
            if (LocalSearchList.ContainsKey(key))
            {
                LocalSearchList[key] = list;
                return;
            }

            LocalSearchList.Add(key, list);
        }

        private void UpdatePageList(List<SearchSerialResult> list)
        {
            IsLoading = false;
            Items.AddRange(list, true);
        }

        private void GetSearchHistoryList()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Switches back to history mode and clears the empty state before the stored
                // history is shown.
                IsHistory = true;
                IsEmpty = false;
                UpdatePageList(_service.GetLastSearchResult());
            });
        }

        #region Property Define

        private string _keyword;
        public string Keyword
        {
            get
            {
                return _keyword;
            }

            set
            {
                _keyword = value;
                RaisePropertyChanged("Keyword");
            }
        }
        private bool _isHistory;

        public bool IsHistory
        {
            get
            {
                return _isHistory;
            }

            set
            {
                _isHistory = value;
                RaisePropertyChanged("IsHistory");
            }
        }

        public RelayCommand<object> KeywordChanged { get; set; }
        #endregion

        #region Design
        public override void Cleanup()
        {
            base.Cleanup();
            // Besides the base cleanup, this clears the loading state.
            IsLoading = false;
        }

        private static List<SearchSerialResult> GetDesignModeList()
        {
            // Returns a fixed sample of eight results, in which the first four entries appear
            // twice.
            return new List<SearchSerialResult>()
            {
                new SearchSerialResult(){ AliasName = "奥迪Q3" , SerialID = "3395"},
                new SearchSerialResult(){ AliasName = "奥迪A4L" , SerialID = "2593"},
                new SearchSerialResult(){ AliasName = "奥德" , SerialID = "2750"},
                new SearchSerialResult(){ AliasName = "奥迪A7" , SerialID = "2837"},
                new SearchSerialResult(){ AliasName = "奥迪Q3" , SerialID = "3395"},
                new SearchSerialResult(){ AliasName = "奥迪A4L" , SerialID = "2593"},
                new SearchSerialResult(){ AliasName = "奥德" , SerialID = "2750"},
                new SearchSerialResult(){ AliasName = "奥迪A7" , SerialID = "2837"}
            };
        }

        public void SerialSelected(object sender)
        {
            var box = sender.AsListBox();
            if (box == null || !(box.SelectedItem is SearchSerialResult))
                return;

            SearchSerialResult current = box.SelectedItem as SearchSerialResult;
            // Clearing the selection lets the same entry be picked again and fire the command
            // anew.
            box.SelectedIndex = -1;
            // Entries that came from the history are not added to it again.
            if (!current.IsHistory)
            {
                _service.AddHistory(current);
            }
            if (IsSelectMode)
            {
                SetSelectAndBack(current);
                return;
            }
            Navigate(PageViewMethod.AsUri(PageView.SerialDetail, Fields.CarSerialID, current.SerialID, Fields.CarSerialName, current.AliasName));
        }


        public override void OnNavigatingFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // History changes made on this page are written out each time the page is left.
            _service.SaveHistoryList();
        }

        private void SetSelectAndBack(SearchSerialResult entity)
        {
            // The picked serial is sent as a CarSerial, with its id parsed to int, to receivers
            // registered under the MainPage token, and the app then goes back one page.
            Messenger.Default.Send(new CarSerial() { AliasName = entity.AliasName, SerialID = entity.SerialID.AsInt() }, PageView.MainPage);
            GoBack(1);
        }
        #endregion
    }
}
