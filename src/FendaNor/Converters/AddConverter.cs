/*
 * Adds a number to a bound value for WPF bindings. The value is parsed as a double with "." as the
 * decimal separator, whatever the binding culture. A string parameter supplies the amount to add,
 * and 1 is added when there is none. Any value or amount that cannot be parsed yields null.
 * Converting back is not supported and always returns null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace FendaNor.Converters
{
    public class AddConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            NumberFormatInfo invariantFormat = new NumberFormatInfo();
            string originalDecimalSeparator = invariantFormat.NumberDecimalSeparator;
            string originalGroupSeparator = invariantFormat.NumberGroupSeparator;
            int[] originalGroupSizes = invariantFormat.NumberGroupSizes;

            try {
                // Setting the separator before parsing makes a string like "2.5" parse as 2.5
                // under any culture. The culture argument itself is never read.
                invariantFormat.NumberDecimalSeparator = ".";
                invariantFormat.NumberGroupSeparator = "";
                invariantFormat.NumberGroupSizes = new int[] { 3 };

                double result;

                // the bound value is handled as a double
                try {
                    result = System.Convert.ToDouble(value, invariantFormat);
                } catch (Exception) { return null; }

                // add one unless the parameter gives another amount
                double amountToAdd = 1d;
                // Only string parameters are parsed, and a parameter of any other type is ignored,
                // so 1 is added. Example: value "2.5" with parameter "3" gives 5.5.
                if (parameter != null && parameter is string)
                {
                    try {
                        amountToAdd = System.Convert.ToDouble(parameter, invariantFormat);
                    } catch (Exception) { return null; }
                }

                try {
                    result += amountToAdd;
                } catch { }

                return result;
            } finally {
                // Restore NumberFormatInfo for future use.
                invariantFormat.NumberDecimalSeparator = originalDecimalSeparator;
                invariantFormat.NumberGroupSeparator = originalGroupSeparator;
                invariantFormat.NumberGroupSizes = originalGroupSizes;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
