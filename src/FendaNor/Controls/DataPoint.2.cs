using System;
using System.Windows.Media;

namespace FendaNor.Controls
{
    /// <summary>
    /// Object used to represent a single data point in a plot. If instances of these objects are supplied to the plot, then the starting sample and timestamp
    /// and unit label will be set automatically by the pane object. Description, Color, and other properties are optional.
    /// </summary>
    public class DataPoint
    {
        /// <summary>
        /// X Data 
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y Data
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Description of the point, which will be added to the tooltip.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Sample, Timestamp and Unit are fields, not properties, so WPF data binding cannot reach
        /// them.
        /// </summary>
        public int Sample;
        public double Timestamp;
        public string Unit;
        /// <summary>
        /// Color override.
        /// </summary>
        public SolidColorBrush Color { get; set; }

        public DataPoint()
        {

        }

        /// <summary>
        /// When not given, Sample and Timestamp default to -1 and Unit to an empty string.
        /// </summary>
        public DataPoint(double x, double y, string description, int sample = -1, double timestamp = -1, string unit = "")
        {
            X = x;
            Y = y;
            Description = description;
            Sample = sample;
            Timestamp = timestamp;
            Unit = unit;
        }

        public override string ToString()
        {
            // The numbers use the current culture, so a comma decimal separator can make the text
            // unclear. For example, X=1.5, Y=2 and "peak" give "(1.5,2)  = peak". A null
            // Description still leaves a trailing " = ".
            return String.Format("({0},{1}) {2}", X, Y, " = " + Description);
        }
    }
}
