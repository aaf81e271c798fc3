/*
 * Page that reports start and end to App under the CarCompareNo1 entry and, when shown, hands its
 * application bar and the navigation query string to the view model bound as DataContext.
 */
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class CarCompare : PhoneApplicationPage
    {
        public CarCompare()
        {
            InitializeComponent();
        }

        #region override methods

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.CarCompareNo1);
            var viewModel = DataContext.AsViewModel();
            // When DataContext is not a view model nothing is handed over, though the page start
            // has already been reported.
            if (viewModel == null) return;

            viewModel.CurrentSender = ApplicationBar;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);

        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.CarCompareNo1);
        }
        #endregion
    }
}
