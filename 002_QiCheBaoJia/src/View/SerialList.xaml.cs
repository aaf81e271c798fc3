/*
 * Page that reports its start and end to App, gives the view model from its DataContext this
 * page's NavigationService, and then passes the query string on to it.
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
	public partial class SerialList : PhoneApplicationPage
	{

		public SerialList()
		{
			InitializeComponent();
		}

		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
			App.OnPageStart(PageView.SerialList);
			var mvvm = this.DataContext.AsViewModel();
			if (mvvm == null) return;
			// The navigation service is assigned before the view model's OnNavigatedTo runs, so it
			// is already in place during that call.
			mvvm.CurrentNavigation = base.NavigationService;
			mvvm.OnNavigatedTo(this.NavigationContext.QueryString,e);
		}
	    protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
	    {
	        base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.SerialList);
	    }

	}
}
