using System;
using System.Windows;
using System.Windows.Data;
using FendaNor.Common;

namespace FendaNor.Converters
{
    /// <summary>
    /// The parameter names the grid. "RDF" shows only for RDF files. Any other string shows only
    /// for DAT and CVT files. Other file types collapse.
    /// </summary>
    public class FileTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object gridType, System.Globalization.CultureInfo culture)
        {
            if (value == null)  return null; // always return if null
            if (!(value is FileType)) // we can only handle FileType.  if this is a different type, return null.
                return null;

            FileType fileExtension = (FileType)value;

            if (fileExtension == FileType.RDF)
            {
                // The parameter must be a string or null, or this cast throws.
                if ((string)gridType == "RDF")
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
            else if (fileExtension == FileType.DAT
                  || fileExtension == FileType.CVT)
            {
                if ((string)gridType == "RDF")
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }

            return Visibility.Collapsed; // if can't return a visibility value
        }

        public object ConvertBack(object value, Type targetType, object comparison, System.Globalization.CultureInfo culture)
        {
            // Ignores the input, so only one-way bindings give meaningful results.
            return Visibility.Visible;
        }
    }   // class
}       // namespace
