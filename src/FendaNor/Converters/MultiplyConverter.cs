/*
 * Multiplies a bound value by a factor for WPF bindings. The value is parsed as a double with "."
 * as the decimal separator, whatever the binding culture. A string parameter gives the factor,
 * which defaults to 1. A value or factor that cannot be parsed yields null, and ConvertBack always
 * returns null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace FendaNor.Converters
{
    public class MultiplyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            NumberFormatInfo numberFormat = new NumberFormatInfo();
            string numberGroupSeparator = numberFormat.NumberGroupSeparator;
            string decimalSeparator = numberFormat.NumberDecimalSeparator;
            int[] numberGroupSizes = numberFormat.NumberGroupSizes;

            try {
                // The separator is set before parsing, so "0.5" reads as one half under any
                // culture.
                numberFormat.NumberDecimalSeparator = ".";
                numberFormat.NumberGroupSeparator = "";
                numberFormat.NumberGroupSizes = new int[] { 3 };

                double doubleValue;

                // always convert numbers to double (for greater precision in "ToString()")
                try {
                    doubleValue = System.Convert.ToDouble(value, numberFormat);
                } catch (Exception ) { return null; }

                // With no string parameter the factor stays 1, so the value comes back unchanged
                // but as a double: an int 3 becomes 3.0.
                double multipliedByValue = 1d;
                if (parameter != null && parameter is string)
                {
                    try {
                        multipliedByValue = System.Convert.ToDouble(parameter, numberFormat);
                    } catch (Exception) { return null; }
                }

                try {
                    // Example: value "2.5" with parameter "4" gives 10.0.
                    doubleValue *= multipliedByValue;
                } catch { }

                return doubleValue;
            } finally {
                // Restore NumberFormatInfo for future use.
                numberFormat.NumberDecimalSeparator = decimalSeparator;
                numberFormat.NumberGroupSeparator = numberGroupSeparator;
                numberFormat.NumberGroupSizes = numberGroupSizes;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
