/*
 * Binding converter that shows a DateTime as its 24-hour hours and minutes, turns null into an
 * empty string and cannot convert back.
 */
using System;

using System.Windows.Data;
using System.Globalization;

namespace CloudClippy.Converters
{
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            else
            {
                // A non-DateTime value fails this cast; for example, 2:05 PM becomes "14:05".
                return ((DateTime)value).ToString("HH:mm");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
