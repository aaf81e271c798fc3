/*
 * Shows one news article in a web browser control. The starting News comes from the static
 * DefaultNews or from a Messenger message. The article ID comes from the query string, and a
 * NewsViewModel loads the body. The view model's success and failure callbacks are sent back to
 * the UI dispatcher, where ShowNews merges the body into the HTML template or LoadError shows a
 * toast.
 */
using System.Windows;
using System.Windows.Navigation;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using QiCheBaoJia.ViewModel;

namespace QiCheBaoJia.View
{
    public partial class NewsView : PhoneApplicationPage
    {
        /// <summary>
        /// New页面获取的默认值
        /// </summary>
        public static News DefaultNews { get; set; }

        /// <summary>
        /// 绑定的模型
        /// </summary>
        private NewsViewModel _viewModel;

        public int NewsID { get; set; }

        public NewsView()
        {
            InitializeComponent();
            // DefaultNews must be set before navigating here; without it a blank News is used.
            CurrentNews = DefaultNews ?? new News();
            _viewModel = new NewsViewModel()
            {
                LoadingAction = () => Deployment.Current.Dispatcher.BeginInvoke(ShowNews),
                FailAction = () => Deployment.Current.Dispatcher.BeginInvoke(LoadError)
            };
            // Any News sent with the PageView.NewsView token replaces CurrentNews, so it has to
            // arrive before ShowNews runs to appear in the page.
            Messenger.Default.Register<News>(this, PageView.NewsView, CurrentNewsCallBack);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.NewsView);

            int newsId = NavigationContext.QueryString.Get(Fields.NewsID).AsInt();
            // An ID of 0 ends in the error toast without a request.
            if (newsId == 0)
            {
                LoadError();
                return;
            }
            // NewsID starts at 0, so the first arrival with a valid ID always loads; a later
            // arrival with the same ID, such as a return by Back, keeps the article already shown.
            if (NewsID != newsId)
            {
                NewsID = newsId;
                _viewModel.LoadNewsContent(newsId);
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.NewsView);
        }

        /// <summary>
        /// 加载错误提示
        /// </summary>
        private void LoadError()
        {
            progreeBar.Visibility = System.Windows.Visibility.Collapsed;
            _viewModel.ShowToastPrompt("新闻加载出错，请稍后重试！");
        }

        /// <summary>
        /// 新闻内容加载成功后展示新闻内容
        /// </summary>
        private void ShowNews()
        {
            progreeBar.Visibility = System.Windows.Visibility.Collapsed;
            // Both the template and the loaded body must be non-empty, otherwise the error toast
            // is shown instead.
            if (string.IsNullOrEmpty(_viewModel.NewsTemplate)
                || string.IsNullOrEmpty(_viewModel.NewsContent.Content))
            {
                LoadError();
                return;
            }
            CurrentNews.Content = _viewModel.NewsContent.Content;
            string html = _viewModel.NewsTemplate.ReplaceContent(CurrentNews);
            webBrower.NavigateToString(html.ToExtendAsciiCode());
        }

        /// <summary>
        /// 传入的新闻对象
        /// </summary>
        public News CurrentNews { get; set; }

        /// <summary>
        /// 从其他页传入的对象
        /// </summary>
        /// <param name="news"></param>
        private void CurrentNewsCallBack(News news)
        {
            CurrentNews = news;
        }
    }
}
