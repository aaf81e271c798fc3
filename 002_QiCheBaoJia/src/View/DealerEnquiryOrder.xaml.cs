/*
 * Code-behind that pairs start and end calls under PageView.DealerEnquiryOrder. On arrival it
 * hands the view model the scrollList control and this page's NavigationService, then passes it
 * the query string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia.View
{
    public partial class DealerEnquiryOrderView : PhoneApplicationPage
    {
        public DealerEnquiryOrderView()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.DealerEnquiryOrder);

            var vm = this.DataContext.AsViewModel();
            // Without a view model, neither the control nor the navigation service is handed over,
            // and the query string is ignored.
            if (vm == null) { return; }

            vm.CurrentSender = this.scrollList;
            vm.CurrentNavigation = this.NavigationService;

            vm.OnNavigatedTo(this.NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.DealerEnquiryOrder);
        }
    }
}
