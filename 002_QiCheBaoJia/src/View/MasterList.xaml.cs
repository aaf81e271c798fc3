/*
 * Code-behind that pairs start and end calls under PageView.MasterList and, on arrival, gives the
 * view model this page's NavigationService before passing it the query string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia.View
{
    public partial class MasterList : PhoneApplicationPage
    {
        public MasterList()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.MasterList);

            var vm = this.DataContext.AsViewModel();
            if (vm == null) { return; }

            // Assigned before OnNavigatedTo so the view model can navigate while it handles the
            // query string.
            vm.CurrentNavigation = this.NavigationService;
            vm.OnNavigatedTo(this.NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.MasterList);
        }
    }
}
