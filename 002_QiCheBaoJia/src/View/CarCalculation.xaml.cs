/*
 * Code-behind for a calculation page: a list picker pushes the chosen item's data into that item,
 * a button swaps its background image when clicked, and two numeric boxes scroll their scroll
 * viewers and open two spacer text blocks while focused, then collapse them when focus leaves.
 * Page start and end are reported to App under the CarCalculation entry.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;

namespace QiCheBaoJia.View
{
    public partial class CarCalculation : PhoneApplicationPage
    {




        #region constructor
        public CarCalculation()
        {
            InitializeComponent();
        }
        #endregion

        #region override methods
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.CarCalculation);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.CarCalculation);
        }
        #endregion

        #region ListPicker's SelectionChanged handler
        /// <summary>
        /// Acts only when the sender is a ListPicker whose selected item is a ListPickerData; any
        /// other sender or a null selection returns with nothing changed, and the chosen item
        /// applies its own values through SetData.
        /// </summary>
        private void ListPicker_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listPicker = sender as ListPicker;
            if (listPicker == null) return;

            var pickerData = listPicker.SelectedItem as ListPickerData;
            if (pickerData == null) return;

            pickerData.SetData();

        }
        #endregion
        private static readonly String[] AccentColors = new string[] { "purple", "blue", "park", "teal", "red", "dark" };
        private void ButtonBase_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var button = sender as Button;
            ImageBrush buttonImageBrush = new ImageBrush();
            // The image is loaded from a relative URI inside the app package, and each click
            // builds a new brush, so the button keeps the selected look from the first click on.
            ImageSource src = new BitmapImage(new Uri("/Toolkit.Content/selectbtn.png", UriKind.Relative));
            buttonImageBrush.ImageSource = src;
            button.Background = buttonImageBrush;
        }

        private void NumericTextBoxQuan_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            scrollquan.ScrollToVerticalOffset(100);
            // Both spacers open together whichever box has focus, giving the scroll viewers extra
            // height to move into; the LostFocus handlers set both back to 0.
            txtblockDai.Height = 200;
            txtblockQuan.Height = 250;
        }

        private void NumericTextBoxQuan_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            scrollquan.ScrollToVerticalOffset(-100);
            txtblockDai.Height = 0;
            txtblockQuan.Height = 0;
        }

        private void NumericTextBoxDai_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            scrolldai.ScrollToVerticalOffset(250);
            txtblockDai.Height = 200;
            txtblockQuan.Height = 250;
        }

        private void NumericTextBoxDai_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            scrolldai.ScrollToVerticalOffset(-250);
            txtblockDai.Height = 0;
            txtblockQuan.Height = 0;
        }

        
    }
}
