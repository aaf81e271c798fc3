// Stand-in for System.Windows.Media, .Media.Imaging and System.Windows.Input (Silverlight for Windows Phone 8):
// brushes, transforms, images, keys, gestures and input scopes hold their values; nothing is drawn.
using System;

namespace System.Windows.Media
{
    /// <summary>
    /// Brushes, colors, transforms, images, key and gesture arguments and input scopes only hold
    /// their values. Nothing renders, and BitmapImage only keeps its URI, where Silverlight's
    /// downloads and decodes the image.
    /// </summary>
    public abstract class Brush : DependencyObject { }

    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public abstract class ImageSource : DependencyObject { }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public abstract class Transform : DependencyObject { }

    public class CompositeTransform : Transform
    {
        public CompositeTransform() { ScaleX = ScaleY = 1; }
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public double Rotation { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// Only None and Enter exist here, while the platform's Key enum lists many more keys.
    /// </summary>
    public enum Key { None, Enter }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public enum InputScopeNameValue { Default, Number, CurrencyAmount, TelephoneNumber }

    public class InputScopeName
    {
        public InputScopeNameValue NameValue { get; set; }
    }

    public class InputScope
    {
        private readonly System.Collections.Generic.List<InputScopeName> _names = new System.Collections.Generic.List<InputScopeName>();
        public System.Collections.IList Names { get { return _names; } }
    }
}
