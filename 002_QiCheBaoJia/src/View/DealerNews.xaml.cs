/*
 * Shows one dealer news item by filling an HTML template with loaded content and rendering it in a
 * web browser control. The page owns a DealerNewsViewModel whose loading and failure callbacks are
 * posted to the UI dispatcher. Arrival with a new nonzero newsid starts a load, and the success
 * callback writes the content into CurrentNews and renders it. A messenger registration can
 * replace CurrentNews from elsewhere, and the progress bar is hidden on failure, on a zero newsid,
 * and when the browser finishes or fails navigating.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone;
using GalaSoft.MvvmLight.Messaging;
using TorneFen.Phone.Model;

namespace QiCheBaoJia.View
{
    public partial class DealerNewsView : PhoneApplicationPage
    {
        /// <summary>
        /// Static and read only in the constructor, so a value set later affects only pages built
        /// afterwards.
        /// </summary>
        public static TorneFen.Phone.Model.DealerNews DefaultNews { get; set; }

        private DealerNewsViewModel _viewModel;
        public DealerNewsView()
        {
            InitializeComponent();
            CurrentNews = DefaultNews ?? new TorneFen.Phone.Model.DealerNews();
            this._viewModel = new DealerNewsViewModel()
            {
                LoadingAction = () => Dispatcher.BeginInvoke(ShowNews),
                FailAction = () => Dispatcher.BeginInvoke(LoadError)
            };
            // Messages of type DealerNews sent with the PageView.DealerNews token replace
            // CurrentNews; the next ShowNews writes loaded content into that object.
            Messenger.Default.Register<TorneFen.Phone.Model.DealerNews>(this, PageView.DealerNews, CurrentDealerNewsCallBack);
        }

        private void CurrentDealerNewsCallBack(TorneFen.Phone.Model.DealerNews news)
        {
            CurrentNews = news;
        }

        private void LoadError()
        {
            this.progreeBar.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void ShowNews()
        {
            CurrentNews.Content = this._viewModel.NewsContent;
            // Empty content keeps the progress bar visible, yet the template is still filled and
            // navigated to.
            if (string.IsNullOrEmpty(CurrentNews.Content))
                this.progreeBar.Visibility = System.Windows.Visibility.Visible;
            else
                this.progreeBar.Visibility = System.Windows.Visibility.Collapsed;
            string htmlcontent = this._viewModel.NewsTemplate.ReplaceContent(CurrentNews);
            this.webBrower.NavigateToString(htmlcontent.ToExtendAsciiCode());
        }

        public TorneFen.Phone.Model.DealerNews CurrentNews { get; set; }

        public int NewsID { get; set; }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.DealerNews);
            int newsid = this.NavigationContext.QueryString.Get(Fields.newsid).AsInt();
            DealerID= this.NavigationContext.QueryString.Get(Fields.dealerid).AsInt();
            // A newsid that reads as 0 hides the progress bar and loads nothing; DealerID has
            // already been assigned by then.
            if (newsid == 0)
            {
                LoadError();
                return;
            }
            // Reloading only for a new id means that returning with the same newsid, say 5 then 5
            // again, keeps the rendered page without a second request.
            if (this.NewsID != newsid)
            {
                NewsID = newsid;
                IsFirstError = true;
                this._viewModel.LoadNewsContent(newsid);
            }
        }

        public int DealerID { get; set; }

        public bool IsFirstError { get; set; }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.DealerNews);
        }

        private void webBrower_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            this.progreeBar.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void webBrower_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            this.progreeBar.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
