namespace FendaNor.Controls
{
    public class DataPoint
    {

        public int Sample;
        public double Timestamp;

        public double X { get; set; }
        public double Y { get; set; }
        public string Description { get; set; }
        public System.Windows.Media.SolidColorBrush Color { get; set; }
        public string Unit;

        public DataPoint()
        {
        }

        /// <summary>
        /// Sample and Timestamp default to -1 when omitted; Color is not set here and stays null.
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
            // X=1.5, Y=2, "peak" gives "(1.5,2)  = peak"; a null Description leaves " = ".
            return $"({X},{Y}) {" = " + Description}";
        }
    }
}
