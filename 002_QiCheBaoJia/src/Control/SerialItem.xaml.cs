/*
 * A user control that shows a list of strings through its ItemSource dependency property and binds
 * its own XAML to itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace QiCheBaoJia.Control
{
    public partial class SerialItem : UserControl
    {
        public SerialItem()
        {
            InitializeComponent();
            // With the control as its own DataContext, bindings in its XAML resolve against
            // ItemSource directly.
            this.DataContext = this;
        }

        public static readonly DependencyProperty ItemSourceProperty =
            DependencyProperty.Register("ItemSource", typeof(List<string>), typeof(SerialItem),
            new PropertyMetadata(null));
        public List<string> ItemSource
        {
            get { return (List<string>)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

    }
}
