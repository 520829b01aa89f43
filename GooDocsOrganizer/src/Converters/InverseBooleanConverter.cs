using System;
using System.Globalization;
using Xamarin.Forms;

namespace GooDocsOrganizer.Converters
{
    /// <summary>
    /// True gives false and the other way round; a value that is not a bool reads as false.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
