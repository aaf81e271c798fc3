/*
 * Code-behind of the start page. It hands the promotion scroller to the view model, records the
 * start and end of each page view, and asks for confirmation before the back key leaves the app.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();

            var viewmodel = DataContext.AsViewModel();
            // When the DataContext yields no view model, neither the scroller nor the layout hook
            // is wired.
            if (viewmodel == null) return;
            viewmodel.CurrentSender = scrollPromotionList;
            LayoutUpdated += viewmodel.PageLayoutUpdated;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.MainPage);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.MainPage);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // With no back history the back key would exit the app; choosing Cancel sets e.Cancel
            // and keeps the app open.
            if (!NavigationService.CanGoBack)
            {
                if (MessageBox.Show("即将离开汽车报价大全", "温馨提示", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
            base.OnBackKeyPress(e);
        }
    }
}
