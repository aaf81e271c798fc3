/*
 * Shows one review taken from the shared GeneralViewModel.PageParameter, and reports page start
 * and end to App.
 */
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class ReviewDetail : PhoneApplicationPage
    {
        public ReviewDetail()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.ReviewDetail);
            // The review tapped on ReviewList comes as PageParameter; the XAML binds to it.
            if (TorneFen.Phone.GeneralViewModel.PageParameter is TorneFen.Phone.Model.ReviewDetail)
            {
                DataContext = TorneFen.Phone.GeneralViewModel.PageParameter;
                // Clearing the parameter stops a later arrival from reusing it; when the parameter
                // holds no ReviewDetail, the DataContext is left as it was.
                TorneFen.Phone.GeneralViewModel.PageParameter = null;
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.ReviewDetail);
        }
    }
}
