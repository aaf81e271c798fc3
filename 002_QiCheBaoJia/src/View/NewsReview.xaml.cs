/*
 * Code-behind for the news review page; it only reports page start on arrival and page end on
 * departure to App under PageView.NewsReview.
 */
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class NewsReview : PhoneApplicationPage
    {
        public NewsReview()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Runs on every arrival, including a return by Back.
            App.OnPageStart(PageView.NewsReview);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.NewsReview);
        }
    }
}
