/*
 * Page with no logic of its own beyond reporting to App that the About entry of PageView has
 * started when navigated to and ended when navigated away from.
 */
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.About);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.About);
        }
    }
}
