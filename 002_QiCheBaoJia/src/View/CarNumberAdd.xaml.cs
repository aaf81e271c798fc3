/*
 * Page that, when shown, resets a one-shot scroll flag and gives the view model in DataContext a
 * focus button, its NavigationService and the query string. The first focus of the number box then
 * scrolls the view down; later focuses leave it alone until the next visit.
 */
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class CarNumberAdd : PhoneApplicationPage
    {
        /// <summary>
        /// Becomes true once the number box has scrolled the view during this visit; OnNavigatedTo
        /// clears it again.
        /// </summary>
        private bool IsScroll;
        #region constructor
        public CarNumberAdd()
        {
            InitializeComponent();
        }
        #endregion

        #region override methods
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.CarNumberAdd);
            IsScroll = false;
            var viewModel = DataContext.AsViewModel();
            if (viewModel == null) return;
            viewModel.CurrentSender =btnFocus;
            viewModel.CurrentNavigation = NavigationService;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.CarNumberAdd);
        }
        #endregion

        private void txtNumber_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsScroll) return;
            scrollNumAdd.ScrollToVerticalOffset(0);
            scrollNumAdd.ScrollToVerticalOffset(100);
            IsScroll = true;
        }
    }
}
