/*
 * Code-behind for the page that adds a news review; it only reports page start on arrival and page
 * end on departure to App under PageView.NewsReviewAdd.
 */
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class NewsReviewAdd : PhoneApplicationPage
    {
        public NewsReviewAdd()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Runs on every arrival, including a return by Back.
            App.OnPageStart(PageView.NewsReviewAdd);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.NewsReviewAdd);
        }
    }
}
