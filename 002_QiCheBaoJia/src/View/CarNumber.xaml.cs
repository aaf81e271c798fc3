/*
 * Page that reports start and end to App, passes its application bar and the query string to the
 * view model in DataContext when shown, and shows a message box when its button is clicked.
 */
using System.Windows;
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class CarNumber : PhoneApplicationPage
    {
        #region constructor
        public CarNumber()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.CarNumber);
            var viewModel = DataContext.AsViewModel();
            if (viewModel == null) return;
            // The application bar is assigned before OnNavigatedTo, so it is already set when the
            // view model handles the query string.
            viewModel.CurrentSender = ApplicationBar;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.CarNumber);
        }
        #endregion



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("test");
        }
    }
}
