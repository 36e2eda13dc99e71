using System;

namespace FendaNor.Controls
{
    /// <summary>
    /// Object used to specify a range of values on the X or Y axis.
    /// </summary>
    public class Range
    {
        public double Min { get; set; }
        public double Max { get; set; }

        /// <summary>
        /// The default range is 0 to 100. Neither constructor checks that Min is below Max.
        /// These defaults match the 0..100 defaults of the Min and Max properties.
        /// </summary>
        public Range()
        {
            Min = 0;
            Max = 100;
        }

        public Range(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }
}
