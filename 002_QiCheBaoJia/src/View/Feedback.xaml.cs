/*
 * Code-behind that pairs start and end calls under PageView.Feedback and gives the view model only
 * the NavigationService, without passing it the query string. The cancel button clears the text
 * box, then goes back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TorneFen.Phone;

namespace QiCheBaoJia.View
{
    public partial class Feedback : PhoneApplicationPage
    {
        public Feedback()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.OnPageStart(PageView.Feedback);

            var vm = this.DataContext.AsViewModel();
            if (vm == null) { return; }

            vm.CurrentNavigation = this.NavigationService;
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.OnPageEnd(PageView.Feedback);
        }

        private void AppbarCancel_Click(object sender, EventArgs e)
        {
            // Emptying txtContent first discards the typed text along with leaving the page.
            txtContent.Text = string.Empty;
            NavigationService.GoBack();
        }
    }
}
