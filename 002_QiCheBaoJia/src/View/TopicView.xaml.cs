/*
 * Shows a forum topic in an embedded web browser: ForumID and TopicID are read from the query
 * string as integers, Forum.TopicPage turns them into a URL, and the browser loads it. The
 * progress bar is collapsed by whichever browser event arrives first, whether the load succeeds or
 * fails.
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
	public partial class TopicView : PhoneApplicationPage
	{
		public TopicView()
		{
			InitializeComponent();
		}

		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
            App.OnPageStart(PageView.TopicView);
			var forumid = this.NavigationContext.QueryString.Get(Fields.ForumID).AsInt();
			var topicid = this.NavigationContext.QueryString.Get(Fields.TopicID).AsInt();
			// The URL is built fresh on every arrival, so returning to the page reloads the topic.
			var url = Forum.TopicPage(forumid, topicid);
			this.webBrower.Navigate(new System.Uri(url));
		}

	    protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
	    {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.TopicView);
        }

		/// <summary>
		/// Hiding the bar on failure as well stops a failed load from leaving it showing for good.
		/// </summary>
		private void webBrower_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
		{
			this.progreeBar.Visibility = Visibility.Collapsed;
		}

		private void webBrower_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
			this.progreeBar.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Navigated usually comes before LoadCompleted, so the bar goes away at the first sign of
		/// a response; hiding it again later does no harm.
		/// </summary>
		private void webBrower_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
			this.progreeBar.Visibility = Visibility.Collapsed;
		}
	}
}
