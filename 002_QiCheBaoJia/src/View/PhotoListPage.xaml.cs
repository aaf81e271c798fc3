/*
 * Hosts the photo list page: it reports page start and end to App and, on each arrival, hands its
 * bound view model the pivot control and the query string.
 */
using System.Windows.Navigation;
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class PhotoListPage : PhoneApplicationPage
    {
        public PhotoListPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.PhotoList);
            var viewModel = DataContext.AsViewModel();
            if (viewModel == null) return;
            // CurrentSender is set before the view model's OnNavigatedTo runs, so the pivot is
            // already in place during that call.
            viewModel.CurrentSender = pivotList;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.PhotoList);
        }
    }
}
