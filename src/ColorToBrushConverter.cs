using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace BingMapBrowser
{
    /// <summary>
    /// Turns a colour as the configuration gives it, a name such as Red or a #hex value, into a brush,
    /// the way XAML reads it.
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return XamlReader.Load("<SolidColorBrush xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Color=\"" + value + "\"/>");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
