/*
 * Search page that hands its bound view model the keyword box and the NavigationService on
 * arrival, and on departure clears the box and passes the departure to the view model. Focus is
 * moved to the page on arrival, on a tap of the box's action icon and on Enter. The box's focus
 * handlers recolor it, and losing focus also scrolls the view to the top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using TorneFen.Phone;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class Search : PhoneApplicationPage
    {
        public Search()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.Search);
            Focus();
            var viewModel = DataContext.AsViewModel();
            if (viewModel == null) return;
            viewModel.CurrentSender = txtKeyword;
            // Both CurrentSender and CurrentNavigation are set before the view model's
            // OnNavigatedTo runs.
            viewModel.CurrentNavigation = NavigationService;
            viewModel.OnNavigatedTo(NavigationContext.QueryString, e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.Search);
            // The clear is queued on the box's dispatcher, so it runs after this handler returns.
            txtKeyword.Dispatcher.BeginInvoke(() => { txtKeyword.Text = string.Empty; });
            var viewModel = DataContext.AsViewModel();
            if (viewModel == null) return;
            viewModel.OnNavigatingFrom(e);
        }

        private void txtKeyword_OnActionIconTapped(object sender, EventArgs e)
        {
            Focus();
            ScrollToTop();
        }

        private void txtKeyword_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Any key other than Enter is ignored.
            if (e.Key != Key.Enter) return;
            Focus();
            ScrollToTop();
        }

        /// <summary>
        /// 文本框失去焦点
        /// </summary>
        private void txtKeyword_LostFocus(object sender, RoutedEventArgs e)
        {
            // The box turns light grey (244, 244, 244) when unfocused and white when focused.
            txtKeyword.Background = new SolidColorBrush(Color.FromArgb(255, 244, 244, 244));
            ScrollToTop();

        }

        private void txtKeyword_GotFocus(object sender, RoutedEventArgs e)
        {
            txtKeyword.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }

        /// <summary>
        /// 滚动到顶部
        /// </summary>
        private void ScrollToTop()
        {
            // Offset 0 is the top of the scroll viewer's content.
            scrollViewer.ScrollToVerticalOffset(0);
        }
    }
}
