/*
 * Lets bindings show unix-second values, such as Message.Date, as local clock times and turn them
 * back into text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace GooDocsOrganizer.Converters
{
    /// <summary>
    /// Unix seconds, as text or a number, to the local DateTime; anything else passes through.
    /// </summary>
    public class UnixTimestampToDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value whose text is a plain integer, e.g. 12 or "12", becomes 12 seconds after
            // the epoch in local time; "12.5" or "abc" pass through.
            if (value != null && long.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long seconds))
                return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
                return new DateTimeOffset(dateTime).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            return value;
        }
    }
}
