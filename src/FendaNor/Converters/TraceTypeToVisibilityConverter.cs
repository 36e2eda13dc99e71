/*
 * Shows a grid only when the bound trace type matches the grid named by the parameter: ISO shows
 * for "ISO" and ASTM for "ASTM". Every other combination, including other trace types, collapses
 * rather than hides, so the grid takes no layout space. Null or non-TraceType values give null,
 * and ConvertBack always returns Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;
using FendaNor.ViewModels;
using static FendaNor.Model.WeldDetails;

namespace FendaNor.Converters
{
    public class TraceTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object gridType, System.Globalization.CultureInfo culture)
        {
            if (value == null)  return null; // always return if null
            if (!(value is TraceType)) // we can only handle TraceType.  if this is a different type, return null.
                return null;

            TraceType traceType = (TraceType)value;

            if (traceType == TraceType.ISO)
            {
                // The comparison is exact and case-sensitive, so "iso" does not match.
                if ((string)gridType == "ISO")
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            else if (traceType == TraceType.ASTM)
            {
                if ((string)gridType == "ASTM")
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }

            return Visibility.Collapsed; // if can't return a visibility value
        }

        public object ConvertBack(object value, Type targetType, object comparison, System.Globalization.CultureInfo culture)
        {
            return Visibility.Visible;
        }
    }   // class
}       // namespace
