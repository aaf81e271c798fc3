using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia.View
{
    public partial class DealerPromotion : PhoneApplicationPage
    {
        public DealerPromotion()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.DealerPromotion);
            // The order list stands in for one order button per car: cleared on return so the same
            // car can be ordered again.
            listCarOrder.SelectedItem = null;

            var vm = this.DataContext.AsViewModel();
            if (vm == null) { return; }

            // Here the view model only gets the query string. No sender or navigation service is
            // provided.
            vm.OnNavigatedTo(this.NavigationContext.QueryString,e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.DealerPromotion);
        }
    }
}
