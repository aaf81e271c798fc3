/*
 * Loads a paged list of new-car news for the fixed channel ProID 7. The first item of the first
 * page after construction or a refresh goes into FocusItems as the featured item, and the rest go
 * into NewCarNewsList. The commands are created inside InitialNewCarNewsList, so they exist only
 * because the constructor calls it. A refresh replaces FocusItems, resets paging and loads page 1
 * in refresh mode, while the next-page command appends. Selecting an item copies it into a News
 * object and hands it to the news view through a static field, a message and the query string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using System.Windows.Controls;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace QiCheBaoJia.ViewModel
{
    public class NewCarNewsListViewModel : GeneralViewModel
    {
        /// <summary>
        /// Created once; the guard in InitialNewCarNewsList keeps it from being rebuilt, and the
        /// next-page and refresh methods reuse it.
        /// </summary>
        private NewCarNewsListService _newCarNewsService;
        private string _newCarNewsIsEmpty; 
        public NewCarNewsListViewModel()
        {
            this.NewCarNewsList = new ObservableCollection<NewCarNews>();
            this.FocusItems = new ObservableCollection<NewCarNews>();
            // The same ProID is passed to the service's constructor and to every NextPage call.
            this.ProID = 7;
            this.InitialNewCarNewsList(this.ProID);
            this.IsLoading = true;
        }

        /// <summary>
        /// 新车，每个频道和栏目的编号
        /// </summary>
        public int ProID { get; private set; }

        #region 新车关注专题
        /// <summary>
        /// 初始化新车上市列表
        /// </summary>
        /// <param name="proID"></param>
        private void InitialNewCarNewsList(int proID)
        {
            // A second call returns before touching the service or the commands.
            if (this._newCarNewsService != null) return;
            //初始化
            this._newCarNewsService = new NewCarNewsListService(proID)
            {
                UpdateDataAction = UpdateNewCarNewsList,
                UpdateErrorAction = this.UpdatePageFailed
            };
            if (this.NewCarNewsSelectedCommand == null)
            {
                this.NewCarNewsSelectedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>((sender) => SelectedNewCarNews(sender));
            }
            this.RefreshCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(this.RefreshNewCarNewsList);
            this.NextPageCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                () => { 
                    Deployment.Current.Dispatcher.BeginInvoke(() => this.NextNewCarNewsList());
                 });
            //是否可以分页
            this.IsMultiPage = true;
            //开始加载
            if (!this.IsLoading)
            {
                this.IsLoading = true;
            }
            this._newCarNewsService.LoadData();
        }

        private void NextNewCarNewsList()
        {
            this.IsLoading = true;
            // NextPage gets ProID again before LoadData fetches the next page.
            this._newCarNewsService.NextPage(this.ProID);
            this._newCarNewsService.LoadData();
        }

        #region 回调方法
        private void UpdateNewCarNewsList(List<NewCarNews> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                this.IsLoading = false;
                //没有结果
                if (list.IsEmpty())
                {
                    // IsEmpty is set only when nothing has been loaded yet; an empty later page
                    // just ends paging.
                    this.IsEmpty = this.NewCarNewsList.Count == 0;
                    this.NewCarNewsIsEmpty = "暂无新车关注的信息，我们会陆续添加的噢~";
                    base.HasMore = false;
                    return;
                }
                else
                {
                    this.IsEmpty = false;
                }

                // HasMore is worked out from the full page before the focus item is removed. For
                // example, with PageSize 20 and 20 items it is true, though only 19 items reach
                // NewCarNewsList.
                base.HasMore = (this._newCarNewsService.PageSize == list.Count && list.Count > 10);
                // FocusItems is empty only after construction or a refresh, so later pages add all
                // their items to the list.
                if (FocusItems.Count.Equals(0))
                {
                    this.FocusItems.Add(list[0]);
                    list.RemoveAt(0);
                }
                // In refresh mode the list is replaced instead of extended; the flag is then
                // cleared so the next pages append.
                this.NewCarNewsList.AddRange(list, this.IsRefreshMode);
                this.IsRefreshMode = false;

            });
        }
        #endregion

        #endregion

        #region 下拉刷新
        /// <summary>
        /// 我关注的信息
        /// </summary>
        public ObservableCollection<NewCarNews> NewCarNewsList { get; set; }
        /// <summary>
        /// 焦点地区
        /// </summary>
        public ObservableCollection<NewCarNews> FocusItems { get; set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<object> NewCarNewsSelectedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> RefreshCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand NextPageCommand
        {
            get;
            private set;
        }

        private void RefreshNewCarNewsList(object sender)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // A new collection replaces the old one so the next page refills the focus item;
                // the change is raised so bound views show the new collection.
                this.FocusItems = new ObservableCollection<NewCarNews>();
                this.RaisePropertyChanged("FocusItems");
                this.IsRefreshMode = true;
                if (sender is ScrollViewer)
                {
                    (sender as ScrollViewer).ScrollToVerticalOffset(0);
                }
                this._newCarNewsService.InitialPage();
                this._newCarNewsService.PageIndex = 0;
                this.NextNewCarNewsList();
            });
        }


        /// <summary>
        /// 跳转到新闻详情
        /// </summary>
        private void SelectedNewCarNews(object sender)
        {
            ListBox list = sender.AsListBox();
            if (list == null || !(list.SelectedItem is NewCarNews)) return;
            var origin = list.SelectedItem as NewCarNews;
            list.SelectedItem = null;
            // Title fills both Title and FaceTitle, and Image fills both image URLs.
            var news = new News 
            {
                NewsID = origin.NewsID,
                Title = origin.Title,
                FaceTitle = origin.Title,
                Content = origin.Content,
                ImageUrl = origin.Image,
                ImageUrl2 = origin.Image,
                PublishTime = origin.UpdateTime.AddHours(-8),
                Author = origin.Author
            };
            // The static DefaultNews is set before the message is sent and before navigation, so
            // the news view can read it either way.
            QiCheBaoJia.View.NewsView.DefaultNews = news;
            Messenger.Default.Send(news, PageView.NewsView);
            base.Navigate(PageViewMethod.AsUri(PageView.NewsView, Fields.NewsID, news.NewsID));
        }
        #endregion

       
        public string NewCarNewsIsEmpty
        {
            get { return _newCarNewsIsEmpty; }
            set
            {
                _newCarNewsIsEmpty = value;
                RaisePropertyChanged("NewCarNewsIsEmpty");
            }
        }

    }
}
