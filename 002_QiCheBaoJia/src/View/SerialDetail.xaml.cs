/*
 * Page that reports its own start and end to App and otherwise hands the navigation query string
 * and event arguments to the view model obtained from its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using TorneFen.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TorneFen.Phone.Feed;
using Microsoft.Phone.Marketplace;
namespace QiCheBaoJia.View
{
	public partial class SerialDetail : PhoneApplicationPage
	{
		public SerialDetail()
		{
			InitializeComponent();
		}

		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
			App.OnPageStart(PageView.SerialDetail);
			var mvvm = this.DataContext.AsViewModel();
			// Without a view model the page start has already been reported, but the query string
			// is ignored.
			if (mvvm == null) return;
			mvvm.OnNavigatedTo(this.NavigationContext.QueryString, e);
		}
	    protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
	    {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.SerialDetail);
        }
	}
}
