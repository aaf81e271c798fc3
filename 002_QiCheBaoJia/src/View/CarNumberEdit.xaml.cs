/*
 * Code-behind for a page that reports start and end under PageView.CarNumberEdit. On arrival it
 * hands the listCarNumberUser control and the query string to its view model. While the list is in
 * selection mode, the back key leaves that mode instead of the page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia.View
{
    public partial class CarNumberEdit : PhoneApplicationPage
    {
        public CarNumberEdit()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.CarNumberEdit);

            var vm = this.DataContext.AsViewModel();
            // When the DataContext yields no view model, navigation goes on without handing over
            // the list or the query string.
            if (vm == null) { return; }

            vm.CurrentSender = this.listCarNumberUser;

            vm.OnNavigatedTo(this.NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.CarNumberEdit);
        }

        /// <summary>
        /// In selection mode the back press only leaves selection mode.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            if (this.listCarNumberUser.IsSelectionEnabled)
            {
                this.listCarNumberUser.IsSelectionEnabled = false;
                // Cancelling keeps the page open; a second back press, with selection now off,
                // navigates back.
                e.Cancel = true;
            }

            base.OnBackKeyPress(e);
        }
    }
}
