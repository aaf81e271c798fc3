/*
 * Code-behind for a pivot page with listCar on pivot item 0 and listDealer on item 1. It pairs
 * start and end calls under PageView.Favorite and passes the query string to the view model. On
 * the current pivot item, the back key first ends that list's multi-select.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia.View
{
    public partial class Favorite : PhoneApplicationPage
    {
        public Favorite()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.Favorite);

            var vm = this.DataContext.AsViewModel();
            if (vm == null) { return; }

            vm.OnNavigatedTo(this.NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.Favorite);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The base handler runs first, and the switch then decides whether to cancel the back
            // navigation.
            base.OnBackKeyPress(e);

            switch (this.pivotFavorite.SelectedIndex)
            {
                // For example, back on item 0 with listCar in selection mode turns selection off
                // and cancels; with selection already off, the method returns and the page is
                // left.
                case 0:
                    {
                        if (this.listCar.IsSelectionEnabled)
                        {
                            this.listCar.IsSelectionEnabled = false;
                            e.Cancel = true;
                            break;
                        }

                        return;
                    }

                case 1:
                    {
                        if (this.listDealer.IsSelectionEnabled)
                        {
                            this.listDealer.IsSelectionEnabled = false;
                            e.Cancel = true;
                            break;
                        }

                        return;
                    }

                // Any other pivot index lets back navigation proceed unchanged.
                default:
                    return;
            }
        }
    }
}
