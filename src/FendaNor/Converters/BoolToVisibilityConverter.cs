using System;
using System.Windows;
using System.Windows.Data;
using System.Linq;

namespace FendaNor.Converters
{
    /// <summary>
    /// Maps true to Visible and false to Hidden. A string parameter of "invert", "inv", "i" or
    /// "not", trimmed and in any case, flips the mapping. Any non-bool value gives null.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)  return null; // always return if null
            if (!(value is bool)) // we can only handle bool.  if this is a different type, return null.
                return null;

            bool invertFlag = false;

            if ((parameter != null) && (parameter is string)) // if there is a parameter
            {   // check to see if it is meant to invert the bool
                string[] flags = { "invert", "inv", "i", "not" };
                try { 
                    invertFlag = flags.Contains(((string)parameter).Trim().ToLower()); // compare the paramater against the flags list...if it matches, they are invert
                }
                catch { }
            }

            try {
                bool objValue = (bool)value;
                if (invertFlag) objValue = !objValue;
                // Hidden rather than Collapsed, so an element bound to false still takes its
                // layout space.
                return (objValue ? Visibility.Visible : Visibility.Hidden);
            }
            catch { return Visibility.Collapsed; } // if can't return a visibility value
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null; // always return if null
            if (!(value is Visibility)) // we can only handle visibility.  if this is a different type, return null.
                return null;

            bool invertFlag = false;

            if ((parameter != null) && (parameter is string)) // if there is a parameter
            {
                string[] flags = { "invert", "inv", "i", "not" };
                try {
                    invertFlag = flags.Contains(((string)parameter).Trim().ToLower()); // compare the paramater against the flags list...if it matches, they are invert
                }
                catch
                {
                    invertFlag = false;
                }
            }

            bool outputFlag = true;
            // Hidden and Collapsed both give false, so a round trip from Collapsed comes back as
            // Hidden.
            Visibility visibilityValue = (Visibility)value;
            switch (visibilityValue)
            {
                case Visibility.Visible:
                    outputFlag = true;
                    break;
                case Visibility.Hidden:
                case Visibility.Collapsed:
                    outputFlag = false;
                    break;
            }
            // The parameter flags are the same as in Convert, so an inverted binding also converts
            // back inverted.
            if (invertFlag) outputFlag = !outputFlag;

            return outputFlag;
        }
    }   // class
}       // namespace
