/*
 * Page that reports start and end to App and, on arrival, gives the view model in DataContext the
 * page's NavigationService and then the query string, in that order.
 */
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class CarList : PhoneApplicationPage
    {
        #region constructor
        public CarList()
        {
            InitializeComponent();
        }

        #endregion
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.CarList);
            var viewModel = DataContext.AsViewModel();
            // Without a view model nothing is handed over, but the page has still been reported as
            // started.
            if (viewModel == null) return;
            viewModel.CurrentNavigation = NavigationService;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);
        }
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.CarList);
        }
    }

}
