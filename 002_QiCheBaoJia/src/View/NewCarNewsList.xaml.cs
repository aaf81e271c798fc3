/*
 * Hosts the new-car news list page: it reports page start and end to App and, on each arrival,
 * hands its bound view model the scroll control and the query string.
 */
using System.Windows.Navigation;
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class NewCarNewsList : PhoneApplicationPage
    {
        public NewCarNewsList()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.NewCarNewsList);
            var viewModel = DataContext.AsViewModel();
            if (viewModel == null) return;
            // CurrentSender is set before the view model's OnNavigatedTo runs, so the scroll
            // control is already in place during that call; without a view model nothing is handed
            // over.
            viewModel.CurrentSender = scrollNewCarNewsList;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.NewCarNewsList);
        }
    }
}
