/*
 * Backs the car series detail page, which loads each section of the page through its own data
 * service and exposes the results as bindable collections, flags and commands. OnNavigatedTo reads
 * the series id from the query string and, when the id differs from the one already shown, runs
 * LoadSerialInfo. That method recreates the collections and queues one loader each for the detail,
 * car models, photos, promotions, news and reviews. Each service calls back into a Fillup method,
 * and every Fillup method except the detail's marshals onto the UI thread before it changes bound
 * state; the forum loader starts from the detail callback, since it needs the detail's forum id.
 * Messenger messages with the SerialDetail token can replace the current series or the city, and a
 * new city reloads only the promotions. The selection commands hand the chosen item on through
 * PageParameter, Messenger or a static DefaultNews, then navigate by URI.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TorneFen.Phone;
using TorneFen.Phone.Data;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using QiCheBaoJia.View;
using City = TorneFen.Phone.Model.City;
using System.Windows.Controls;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// 车系详细信息
    /// </summary>
    public class SerialDetailViewModel : GeneralViewModel
    {
        /// <summary>
        /// Starts as an empty series rather than null, so OnNavigatedTo can set AliasName before
        /// any detail has arrived.
        /// </summary>
        private CarSerial _serialDetail = new CarSerial();
        private SerialDetailService _serialDetailService;
        private bool _allowFavorite;
        private bool _isAddFavorite;
        private CarListService _carListService;
        private PhotoListService _photoService;
        private PhotoList _photoexplain;
        private bool _photoIsEmpty;
        private DealerNewsService _dealerService;
        /// <summary>
        /// Promotions are queried for this city; it stays at AppConfig.DefaultCity until a City
        /// message with another CityID arrives.
        /// </summary>
        private City _currentCity = AppConfig.DefaultCity;
        private bool _promotionIsEmpty;
        private ReviewReportService _reviewService;
        private bool _hasReviewReport;
        private string _reviewReport2;
        private string _reviewReport1;
        private bool _reviewIsEmpty;
        private bool _carListIsLoading;
        private NewsListService _newsService;
        private bool _newsIsEmpty;
        private ForumTopicService _forumService;
        private bool _forumIsEmpty;

        /// <summary>
        /// Builds the collections before the commands and before any data arrives, so bindings
        /// never see a null collection.
        /// </summary>
        public SerialDetailViewModel()
        {
            InitialData();

            AllowFavorite = true;
            IsAddFavorite = true;

            IsLoading = true;

            ForumSelectedCommand = new RelayCommand<object>(SelectedForum);
            FavoriteCommand = new RelayCommand(AddToFavorite);
            SelectedCarCommand = new RelayCommand<object>(SelectedCar);
            PhotoSelectedCommand = new RelayCommand<object>(SelectedPhoto);
            PhotoExplainSelectedCommand = new RelayCommand(() => { SelectedPhoto(PhotoExplain); });
            PromotionSelectedCommand = new RelayCommand<object>(SelectedPromotion);
            SelectCityCommand = new RelayCommand(() => { Navigate(PageViewMethod.AsUri(PageView.City, Fields.Type, 2)); });
            NewsSelectedCommand = new RelayCommand<object>(SelectedNews);
            SelectReviewCommand = new RelayCommand<object>(ReviewSelected);

            // A series handed over by the previous page is shown at once, before the detail
            // service answers. The shared PageParameter is then cleared, so no later page reads
            // it.
            if (GeneralViewModel.PageParameter is CarSerial)
            {
                CurrentSerial = GeneralViewModel.PageParameter as CarSerial;
                InitialFavorite();
                GeneralViewModel.PageParameter = null;
            }

            // Both registrations use the SerialDetail token, so only messages sent with that token
            // reach these callbacks.
            Messenger.Default.Register<CarSerial>(this, PageView.SerialDetail, CurrentCarSerialCallBack);
            Messenger.Default.Register<City>(this, PageView.SerialDetail, CitySelectedCallBack);
        }

        private void InitialData()
        {
            PromotionList = new ObservableCollection<DealerNews>();
            PhotoAlbum = new ObservableCollection<PhotoList>();
            CarYearList = new ObservableCollection<GroupList<CarModel>>();
            NewsList = new ObservableCollection<News>();
            ForumList = new ObservableCollection<ForumTopic>();
        }

        /// <summary>
        /// 车系ID
        /// </summary>
        public int SerialID { get; set; }

        /// <summary>
        /// Runs on every navigation to the page, including returns from pages opened here.
        /// </summary>
        public override void OnNavigatedTo(IDictionary<string, string> queryString, System.Windows.Navigation.NavigationEventArgs e)
        {
            // The id comes from the query string; AsInt's handling of a missing or malformed value
            // is not decided here.
            var serialID = queryString.Get(Fields.CarSerialID).AsInt();

            //to keep aliasname!
            CurrentSerial.AliasName = queryString.Get(Fields.CarSerialName);

            // The favourite check is queued on every navigation, even when the series is
            // unchanged, so the button follows FavoriteData as it stands at that time. The id from
            // the query string is passed explicitly.
            Deployment.Current.Dispatcher.BeginInvoke(() => { InitialFavorite(serialID); });
            // Same series as already loaded: the sections keep their data and nothing is requested
            // again.
            if (SerialID == serialID)
            {
                return;
            }

            SerialID = serialID;

            LoadSerialInfo();
        }

        #region 页面加载

        private void LoadSerialInfo()
        {
            // The collections are recreated rather than cleared, so items from a previous series
            // cannot mix with the new one; the changes are raised so the page binds to them.
            InitialData();
            this.RaisePropertyChanged("PromotionList");
            this.RaisePropertyChanged("PhotoAlbum");
            this.RaisePropertyChanged("CarYearList");
            this.RaisePropertyChanged("NewsList");
            this.RaisePropertyChanged("ForumList");

            // Raised for the whole page. In this class only FillupPromotionList lowers it again.
            IsLoading = true;

            // Each section is queued separately on the dispatcher, so the loaders start only after
            // the navigation handler returns. The order of the results is not guaranteed, because
            // each service calls back on its own. The forum waits for the detail, which holds its id.
            Deployment.Current.Dispatcher.BeginInvoke(InitialSerialDetail);
            Deployment.Current.Dispatcher.BeginInvoke(InitialCarList);
            Deployment.Current.Dispatcher.BeginInvoke(InitialPhotoList);
            Deployment.Current.Dispatcher.BeginInvoke(InitialPromotionList);
            Deployment.Current.Dispatcher.BeginInvoke(InitialNewsList);
            Deployment.Current.Dispatcher.BeginInvoke(InitialReviewReport);
        }

        /// <summary>
        /// A null message is ignored, so CurrentSerial is never set to null here.
        /// </summary>
        private void CurrentCarSerialCallBack(CarSerial newSerial)
        {
            if (newSerial != null)
            {
                CurrentSerial = newSerial;
            }
        }

        /// <summary>
        /// A null city or the city already in use is ignored, so choosing the same city again
        /// causes no request.
        /// </summary>
        private void CitySelectedCallBack(City newCity)
        {
            if (newCity == null || CurrentCity.CityID == newCity.CityID)
            {
                return;
            }

            // Only promotions depend on the city, so only that section is cleared and reloaded.
            // The car list, photos, news and reviews stay as they are.
            CurrentCity = newCity;

            PromotionList.Clear();
            this.InitialPromotionList();
        }

        #endregion

        #region 车系信息

        /// <summary>
        /// 当前车系详细信息
        /// </summary>
        public CarSerial CurrentSerial
        {
            get
            {
                return _serialDetail;
            }
            set
            {
                _serialDetail = value;
                this.RaisePropertyChanged("CurrentSerial");
            }
        }

        /// <summary>
        /// 初始化车系详细信息
        /// </summary>
        private void InitialSerialDetail()
        {
            // A new service is created on each load and replaces the field, so the previous one is
            // no longer referenced from here.
            _serialDetailService = new SerialDetailService(SerialID)
            {
                UpdateDataAction = FillupSerialDetail,
                UpdateErrorAction = base.UpdatePageFailed
            };

            _serialDetailService.LoadData();
        }

        /// <summary>
        /// 填充车系信息
        /// </summary>
        private void FillupSerialDetail(List<CarSerial> list)
        {
            if (list != null && list.Count > 0)
            {
                // Only the first returned series is used, and a null or empty result leaves
                // CurrentSerial unchanged. The update is marshalled to the UI thread, because
                // CurrentSerial raises PropertyChanged for bindings. Its ForumID then starts the forum.
                // A late detail of a series no longer shown is dropped.
                Deployment.Current.Dispatcher.BeginInvoke(() => { if (list[0].SerialID != SerialID) return; CurrentSerial = list[0]; InitialForum(); });
            }
        }

        /// <summary>
        /// 初始化收藏按钮
        /// </summary>
        private void InitialFavorite(int serialID = 0)
        {
            // The button is enabled again on every check; nothing in this class ever sets it to
            // false.
            AllowFavorite = true;

            // FavoriteData.Has is given a series that carries only the id. An argument of 0, the
            // default, falls back to SerialID; for example InitialFavorite() with SerialID 42
            // checks id 42.
            var serial = new CarSerial
            {
                SerialID = serialID > 0 ? serialID : SerialID
            };

            // True means the series is not yet stored, so the next tap saves it; false means the
            // next tap removes it.
            IsAddFavorite = FavoriteData.Has(serial) == false;
        }

        /// <summary>
        /// 添加到收藏
        /// </summary>
        private void AddToFavorite()
        {
            // The outcome is collected into one toast. Saving gives "收藏" plus "成功" or "失败".
            // Removing puts "取消" in front, for example "取消收藏成功". An exception appends "出错: " and
            // its message.
            Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    string message = "收藏";

                    try
                    {
                        if (IsAddFavorite)
                        {
                            message += FavoriteData.Save(CurrentSerial) ? "成功" : "失败";
                        }
                        else
                        {
                            message = "取消" + message + (FavoriteData.Remove(CurrentSerial) ? "成功" : "失败");
                        }
                    }
                    catch (Exception ex)
                    {
                        message = message + "出错: " + ex.Message;
                    }

                    // The state is read back from FavoriteData after the attempt, so the button
                    // flips only if the store really changed.
                    InitialFavorite();

                    ShowToastPrompt(message);
                });
        }

        /// <summary>
        /// 是否允许收藏
        /// </summary>
        public bool AllowFavorite
        {
            get
            {
                return _allowFavorite;
            }
            set
            {
                _allowFavorite = value;
                this.RaisePropertyChanged("AllowFavorite");
            }
        }

        /// <summary>
        /// 是否添加收藏
        /// </summary>
        public bool IsAddFavorite
        {
            get
            {
                return _isAddFavorite;
            }
            set
            {
                _isAddFavorite = value;
                this.RaisePropertyChanged("IsAddFavorite");
            }
        }

        /// <summary>
        /// 添加到收藏
        /// </summary>
        public RelayCommand FavoriteCommand { get; private set; }

        #endregion

        #region 车款

        public ObservableCollection<GroupList<CarModel>> CarYearList { get; set; }

        public RelayCommand<object> SelectedCarCommand { get; private set; }

        private void InitialCarList()
        {
            // Shows the car section's own progress indicator; both the success and the error path
            // turn it off again.
            CarListIsLoading = true;

            _carListService = new CarListService(SerialID)
            {
                UpdateDataAction = FillupCarList,
                UpdateErrorAction = (e) =>
                    {
                        // The flag is reset on the UI thread before the general failure handling
                        // runs, so the indicator cannot keep spinning after an error.
                        Deployment.Current.Dispatcher.BeginInvoke(() => { CarListIsLoading = false; });
                        base.UpdatePageFailed(e);
                    }
            };

            _carListService.LoadData();
        }

        /// <summary>
        /// 选择车款
        /// </summary>
        private void SelectedCar(object sender)
        {
            // The command receives the list control itself and reads the selection from it.
            var selector = sender.AsLongListSelector();

            // Ignores anything that is not a car model, such as the null selection left behind by
            // the reset below.
            if (selector == null || selector.SelectedItem is CarModel == false)
            {
                return;
            }

            var carModel = selector.SelectedItem as CarModel;
 
            //reset.
            selector.SelectedItem = null;

            // The detail page gets the series alias shown here as the model's series name, not a
            // value from the car list service.
            carModel.SerialName = CurrentSerial.AliasName;

            // The model is sent before navigating, so a receiver registered under the CarDetail
            // token already has it when the page opens.
            Messenger.Default.Send<CarModel>(carModel, PageView.CarDetail);

            Navigate(PageViewMethod.AsUri(PageView.CarDetail, new object[]
            {
                Fields.CarID, carModel.CarID,
                Fields.Name, carModel.GetCarFullName()
            }));
        }

        /// <summary>
        /// 填充车款列表
        /// </summary>
        private void FillupCarList(List<CarModel> list)
        {
            // The whole update runs on the UI thread because CarYearList and the flags are bound.
            Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    CarListIsLoading = false;

                    CarYearList.Clear();
                    // IsEmpty is the page-wide empty flag from the base class; here it reflects
                    // only the car list.
                    IsEmpty = list.IsEmpty();

                    if (IsEmpty)
                    {
                        return;
                    }

                    // Models are sorted by MinPrice before grouping, so each year group keeps
                    // ascending price; the groups themselves run from the highest year key down.
                    // Example: A(2012, 10), B(2013, 12), C(2013, 9) gives group 2013 with C then
                    // B, then group 2012 with A.
                    var yearLists = list.OrderBy(item => item.MinPrice).GroupBy(item => item.Car_YearType).OrderByDescending(yearList => yearList.Key).Select(yearList => new GroupList<CarModel>(yearList));

                    foreach (var yearList in yearLists)
                    {
                        CarYearList.Add(yearList);
                    }
                });
        }

        #endregion

        #region 图片列表

        private void InitialPhotoList()
        {
            _photoService = new PhotoListService(SerialID)
            {
                UpdateDataAction = FillupPhotoList,
                UpdateErrorAction = base.UpdatePageFailed
            };

            _photoService.LoadData();
        }

        /// <summary>
        /// 选择图片
        /// </summary>
        private void SelectedPhoto(object sender)
        {
            PhotoList photo;

            // A PhotoList arrives directly from PhotoExplainSelectedCommand; list taps arrive as
            // the ListBox.
            if (sender is PhotoList)
            {
                photo = sender as PhotoList;
            }
            else
            {
                var listBox = sender.AsListBox();

                if (listBox == null || listBox.SelectedItem is PhotoList == false)
                {
                    return;
                }

                photo = listBox.SelectedItem as PhotoList;
                //reset
                listBox.SelectedItem = null;
            }

            // A copy of the album is made so that adding PhotoExplain does not change the bound
            // PhotoAlbum.
            var photoAlbum = this.PhotoAlbum.Select(album => album).ToList();

            // The entry held apart in FillupPhotoList goes at the end of the copy, after the album
            // photos.
            if (this.PhotoExplain != null) photoAlbum.Add(PhotoExplain);

            // The photo page gets the full group list through the shared PageParameter, and the
            // tapped group's PhotoID through the URI.
            GeneralViewModel.PageParameter = photoAlbum;

            Navigate(PageViewMethod.AsUri(PageView.PhotoList, new object[] { Fields.SerialID, CurrentSerial.SerialID, Fields.PhotoGroupID, photo.PhotoID, Fields.SerialName, CurrentSerial.AliasName }));
        }

        /// <summary>
        /// 填充图片列表
        /// </summary>
        private void FillupPhotoList(List<PhotoList> photoList)
        {
            Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    // Reset first, so an entry from a previous series cannot stay when the new
                    // list has none.
                    this.PhotoExplain = null;
                    this.PhotoAlbum.Clear();
                    PhotoIsEmpty = photoList == null || photoList.Count == 0;

                    if (PhotoIsEmpty)
                    {
                        return;
                    }

                    foreach (var photo in photoList)
                    {
                        // The entry whose PhotoID is "12" is kept out of the album and exposed on
                        // its own as PhotoExplain; later entries with that id replace earlier
                        // ones.
                        if (photo.PhotoID == "12")
                        {
                            PhotoExplain = photo;
                        }
                        else
                        {
                            PhotoAlbum.Add(photo);
                        }
                    }
                });
        }

        public PhotoList PhotoExplain
        {
            get
            {
                return _photoexplain;
            }
            set
            {
                _photoexplain = value;
                this.RaisePropertyChanged("PhotoExplain");
            }
        }

        public ObservableCollection<PhotoList> PhotoAlbum { get; set; }

        public RelayCommand<object> PhotoSelectedCommand { get; private set; }

        public RelayCommand PhotoExplainSelectedCommand { get; private set; }

        public bool PhotoIsEmpty
        {
            get
            {
                return _photoIsEmpty;
            }
            set
            {
                _photoIsEmpty = value;
                this.RaisePropertyChanged("PhotoIsEmpty");
            }
        }
        #endregion

        #region 促销信息

        private void InitialPromotionList()
        {
            // A failed request is passed on as a null list, so the section shows as empty rather
            // than going through UpdatePageFailed.
            _dealerService = new DealerNewsService()
            { UpdateDataAction = FillupPromotionList, UpdateErrorAction = (error) => { FillupPromotionList(null); } };
            // Unlike the other sections, the query also carries the current city's id.
            _dealerService.LoadNewsList(this.SerialID, CurrentCity.CityID);
        }

        /// <summary>
        /// 车系促销选择
        /// </summary>
        private void SelectedPromotion(object sender)
        {
            // As with the other lists, the selection is read from the ListBox and then cleared.
            var listbox = sender.AsListBox();

            if (listbox == null || listbox.SelectedItem is DealerNews == false)
            {
                return;
            }

            var news = listbox.SelectedItem as DealerNews;

            //reset.
            listbox.SelectedIndex = -1;

            // Promotion-type news opens the promotion page with its dealer, the car type fixed to
            // "0". All other dealer news opens the general dealer news page.
            if (_dealerService.PromotionNewsType.Contains(news.NewsType))
            {
                // The promotion page gets its dealer through the shared PageParameter and the news
                // id, title and dealer id through the URI.
                PageParameter = new TorneFen.Phone.Model.DealerPromotion { DealerID = news.DealerID, DealerName = news.DealerName, CityID = news.CityID };
                Navigate(PageViewMethod.AsUri(PageView.DealerPromotion, new object[] { Fields.NewsID, news.NewsID, Fields.CarName, news.Title, Fields.CarTypeID, "0", Fields.DealerID, news.DealerID }));
                return;
            }

            // The news item goes out twice, through the static DefaultNews and through a Messenger
            // message with the DealerNews token, before the page is opened.
            DealerNewsView.DefaultNews = news;

            Messenger.Default.Send<DealerNews>(news, PageView.DealerNews);

            Navigate(PageViewMethod.AsUri(PageView.DealerNews, new object[] { Fields.newsid, news.NewsID, Fields.dealerid, news.DealerID, Fields.CarSerialName, news.Title }));
        }

        /// <summary>
        /// 填充促销信息
        /// </summary>
        private void FillupPromotionList(List<DealerNews> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    // Lowered here whether the promotions succeeded, came back empty or failed,
                    // since an error also ends up in this method.
                    base.IsLoading = false;
                    // A null list counts as empty, so the error path clears the list and shows the
                    // empty state.
                    PromotionIsEmpty = list.IsEmpty();

                    PromotionList.Clear();

                    if (!PromotionIsEmpty)
                    {
                        PromotionList.AddRange(list);
                    }
                });
        }

        public RelayCommand<object> PromotionSelectedCommand { get; private set; }

        public RelayCommand SelectCityCommand { get; private set; }

        public ObservableCollection<DealerNews> PromotionList { get; set; }

        public City CurrentCity
        {
            get
            {
                return _currentCity;
            }
            set
            {
                _currentCity = value;
                this.RaisePropertyChanged("CurrentCity");
            }
        }

        public bool PromotionIsEmpty
        {
            get
            {
                return _promotionIsEmpty;
            }
            set
            {
                _promotionIsEmpty = value;
                this.RaisePropertyChanged("PromotionIsEmpty");
            }
        }
        #endregion

        #region 车系评测

        public RelayCommand<object> SelectReviewCommand { get; set; }

        private void InitialReviewReport()
        {
            // Reports are requested once per series load and stored in full for the review list
            // page.
            _reviewService = new ReviewReportService(SerialID)
            {
                UpdateDataAction = FillupReviewReport,
                UpdateErrorAction = base.UpdatePageFailed
            };

            _reviewService.LoadData();
        }

        public List<ReviewReport> ReviewReports { get; set; }

        private void ReviewSelected(object argu)
        {
            // The command parameter chooses which part of the review list to open; its meaning is
            // decided by the review list page.
            var navigateType = argu.AsInt();

            // With reports loaded, the list goes to the review page both through PageParameter and
            // by Messenger with the ReviewList token.
            if (HasReviewReport)
            {
                GeneralViewModel.PageParameter = ReviewReports;

                Messenger.Default.Send<List<ReviewReport>>(ReviewReports, PageView.ReviewList);
            }
            else
            {
                // With no reports the index is sent negated, for example 2 becomes -2, so the
                // receiving page can tell that nothing was handed over.
                navigateType = navigateType * -1;
            }

            Navigate(PageViewMethod.AsUri(PageView.ReviewList, new object[] { Fields.SerialID, CurrentSerial.SerialID, Fields.SerialName, CurrentSerial.AliasName, Fields.Index, navigateType }));
        }

        /// <summary>
        /// 填充评测列表
        /// </summary>
        private void FillupReviewReport(List<ReviewReport> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    // A null or empty list sets both ReviewIsEmpty and HasReviewReport
                    // accordingly, then stops before the summary fields are touched.
                    ReviewIsEmpty = list.IsEmpty();

                    HasReviewReport = !ReviewIsEmpty;

                    if (ReviewIsEmpty)
                    {
                        return;
                    }

                    // Both summary texts are cleared before the scan, so a series lacking one of
                    // them shows an empty string.
                    ReviewReport1 = string.Empty;
                    ReviewReport2 = string.Empty;
                    ReviewReports = list;

                    if (HasReviewReport)
                    {
                        // Content of the item named "优点" goes to ReviewReport1 and of the item
                        // named "缺点" to ReviewReport2; a later item with the same name overwrites
                        // the earlier one.
                        foreach (var item in list)
                        {
                            if (item.Name == "优点")
                            {
                                ReviewReport1 = item.Content;
                                continue;
                            }

                            if (item.Name == "缺点")
                            {
                                ReviewReport2 = item.Content;
                                continue;
                            }

                            // The early stop is checked only on items with some other name, once
                            // both texts have been found.
                            if (!string.IsNullOrEmpty(ReviewReport1) && !string.IsNullOrEmpty(ReviewReport2))
                            {
                                break;
                            } 
                        }
                    }
                });
        }

        public bool HasReviewReport
        {
            get
            {
                return _hasReviewReport;
            }
            set
            {
                _hasReviewReport = value;
                this.RaisePropertyChanged("HasReviewReport");
            }
        }

        public string ReviewReport2
        {
            get
            {
                return _reviewReport2;
            }
            set
            {
                _reviewReport2 = value;
                this.RaisePropertyChanged("ReviewReport2");
            }
        }

        public string ReviewReport1
        {
            get
            {
                return _reviewReport1;
            }
            set
            {
                _reviewReport1 = value;
                this.RaisePropertyChanged("ReviewReport1");
            }
        }

        public bool ReviewIsEmpty
        {
            get
            {
                return _reviewIsEmpty;
            }
            set
            {
                _reviewIsEmpty = value;
                this.RaisePropertyChanged("ReviewIsEmpty");
            }
        }

        /// <summary>
        /// 车款加载状态 
        /// </summary>
        public bool CarListIsLoading
        {
            get
            {
                return _carListIsLoading;
            }
            set
            {
                _carListIsLoading = value;
                this.RaisePropertyChanged("CarListIsLoading");
            }
        }
        #endregion

        #region 新闻列表

        private void InitialNewsList()
        {
            // Requests news for the current SerialID; the first argument is passed to the service
            // unchanged.
            _newsService = new NewsListService(3, SerialID)
            { UpdateDataAction = FillupNewsList, UpdateErrorAction = base.UpdatePageFailed };
            // The section shows as empty, and stale items are cleared, until the callback reports
            // the new list.
            NewsIsEmpty = true;
            NewsList.Clear();
            _newsService.LoadData();
        }

        private void SelectedNews(object sender)
        {
            var listBox = sender.AsListBox();

            if (listBox == null || listBox.SelectedItem is News == false)
            {
                return;
            }

            var news = listBox.SelectedItem as News;
            //reset.
            listBox.SelectedItem = null;

            NewsView.DefaultNews = news;
            Messenger.Default.Send<News>(news, PageView.NewsView);

            Navigate(PageViewMethod.AsUri(PageView.NewsView, new object[] { Fields.NewsID, news.NewsID }));
        }

        /// <summary>
        /// 填充新闻
        /// </summary>
        private void FillupNewsList(List<News> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    // The flag comes from the returned list, so a null or empty result leaves the
                    // section marked empty.
                    NewsIsEmpty = list.IsEmpty();

                    NewsList.AddRange(list, true);
                });
        }

        public ObservableCollection<News> NewsList { get; set; }

        public RelayCommand<object> NewsSelectedCommand { get; set; }

        public bool NewsIsEmpty
        {
            get
            {
                return _newsIsEmpty;
            }
            set
            {
                _newsIsEmpty = value;
                this.RaisePropertyChanged("NewsIsEmpty");
            }
        }
        #endregion

        #region 论坛

        public ObservableCollection<ForumTopic> ForumList { get; set; }

        public RelayCommand<object> ForumSelectedCommand { get; set; }

        private void InitialForum()
        {
            // Called once the series detail has arrived, so CurrentSerial holds the forum id. The
            // empty flag set here is overwritten a few lines below.
            ForumIsEmpty = CurrentSerial.ForumID < 1;

            _forumService = new ForumTopicService(CurrentSerial.ForumID, 1)
            {
                UpdateDataAction = FillupForumList,
                UpdateErrorAction = base.UpdatePageFailed
            };

            // The section stays empty until FillupForumList reports results. The list is cleared
            // so a reused collection never shows topics from another forum.
            ForumIsEmpty = true;
            ForumList.Clear();
            _forumService.LoadData();
        }

        private void SelectedForum(object sender)
        {
            // The forum list is read from a ListBox in the same way as the news list.
            var listBox = sender.AsListBox();

            if (listBox == null || listBox.SelectedItem is ForumTopic == false)
            {
                return;
            }

            var forum = listBox.SelectedItem as ForumTopic;
            //reset.
            listBox.SelectedItem = null;

            // The topic page receives both ids through the URI; nothing is passed through
            // PageParameter or Messenger.
            Navigate(PageViewMethod.AsUri(PageView.TopicView, new object[] { Fields.ForumID, forum.ForumID, Fields.TopicID, forum.TopicID }));
        }

        /// <summary>
        /// 填充论坛
        /// </summary>
        private void FillupForumList(List<ForumTopic> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    // Set from the returned list, this replaces the true set by InitialForum, so
                    // the section leaves the empty state only when topics arrive.
                    ForumIsEmpty = list.IsEmpty();

                    ForumList.AddRange(list, true);
                });
        }

        public bool ForumIsEmpty
        {
            get { return _forumIsEmpty; }
            set
            {
                _forumIsEmpty = value;
                this.RaisePropertyChanged("ForumIsEmpty");
            }
        }
        #endregion
    }
}
