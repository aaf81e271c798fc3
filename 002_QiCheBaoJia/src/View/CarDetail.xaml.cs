/*
 * Page that reports start and end to App and, on arrival, passes its promotion scroll viewer as
 * CurrentSender, then the query string, to the view model held in DataContext.
 */
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class CarDetail : PhoneApplicationPage
    {
        #region constructor
        public CarDetail()
        {
            InitializeComponent();
        }
        #endregion

        #region override methods
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.CarDetail);
            var viewModel = DataContext.AsViewModel();
            if (viewModel == null) return;
            // CurrentSender is assigned first, so the scroll viewer is already in place when the
            // view model's OnNavigatedTo runs with the query.
            viewModel.CurrentSender = scrollPromotionList;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.CarDetail);
        }
        #endregion

    }
}
