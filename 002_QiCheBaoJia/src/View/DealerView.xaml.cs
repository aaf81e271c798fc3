/*
 * Code-behind that pairs start and end calls under PageView.DealerView and passes the navigation
 * query string to the view model, giving it no control or navigation service.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia.View
{
    public partial class DealerView : PhoneApplicationPage
    {
        public DealerView()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.DealerView);

            var vm = this.DataContext.AsViewModel();
            // The start call has already been made, so a missing view model still leaves start and
            // end paired.
            if (vm == null) { return; }

            vm.OnNavigatedTo(this.NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.DealerView);
        }
    }
}
