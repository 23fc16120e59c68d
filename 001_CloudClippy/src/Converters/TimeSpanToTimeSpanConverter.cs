/*
 * Gives a multi-binding the gap between the largest and smallest TimeSpan among its values,
 * counting any non-TimeSpan value as a zero span.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CloudClippy.Converters {
    [ValueConversion(typeof(TimeSpan), typeof(TimeSpan))]
    public class TimeSpanToTimeSpanConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            var timespanValues = values
                .Select(e => e is TimeSpan ? (TimeSpan)e : new TimeSpan() );

            // With fewer than two values there is no range, so zero is returned.
            if (timespanValues.Count() < 2)
                return new TimeSpan();

            var maxValue = timespanValues.Max();
            var minValue = timespanValues.Min();

            // Input order does not matter, so 10:45 and 10:00 in either order give 00:45.
            var result = maxValue - minValue;

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
