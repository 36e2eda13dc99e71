/*
 * Turns a Color into a SolidColorBrush for bindings, and can invert its red, green and blue
 * channels while keeping alpha. A value that is already a Brush passes through unchanged, and any
 * other non-null type throws. Converting back gives the Color of a SolidColorBrush and null for
 * anything else.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Color = System.Windows.Media.Color;
using WPFBrush = System.Windows.Media.Brush;
using WPFSolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace FendaNor.Converters
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;
            WPFBrush brush;

            // The invert flag only affects Color inputs, and Brush inputs are returned as they
            // came in.
            bool invertColorFlag = IsInvertingColorRequired(parameter);

            if (value is Color)   // if a Color value
            {
                Color color = (Color)value;

                // Each channel becomes 255 minus itself, so R=200, G=0, B=100 turns into 55, 255,
                // 155, and alpha stays as given.
                if (invertColorFlag) color = Color.FromArgb(color.A, (byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B));

                brush = new WPFSolidColorBrush(color);
            }
            else if (value is WPFBrush)  // if already a brush
                brush = value as WPFBrush;
            else
            {
                Type t = value.GetType();
                throw new InvalidOperationException("Unsupported type [" + t.Name + "]");
            }

            return brush;
        }

        /// <summary>
        /// A string parameter is trimmed and lowercased, then checked against the invert flags, so
        /// " INV " counts. A parameter that is absent or not a string means no inversion.
        /// </summary>
        private bool IsInvertingColorRequired(Object parameter)
        {
            bool invertColorFlag = false;
            if ((parameter != null) && (parameter is string)) // if there is a parameter
            {   // check to see if it is meant to invert the color
                string[] flags = { "invert", "inv", "i", "not" };
                try
                {
                    invertColorFlag = flags.Contains(((string)parameter).Trim().ToLower()); // compare the paramater against the flags list...if it matches, they are invert
                }
                catch { }
            }

            return invertColorFlag;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is WPFSolidColorBrush)
            {
                return (value as WPFSolidColorBrush).Color;
            }

            return null;
        }
    }
}
