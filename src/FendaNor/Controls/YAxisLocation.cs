using System.Windows.Controls;

namespace FendaNor.Controls
{
    /// <summary>
    /// Which side a Y axis sits on; Left is 0, so it is the default.
    /// Side of the graph where the Y axis is placed.
    /// </summary>
    public enum YAxisLocation
    {
        /// <summary>
        /// left side
        /// </summary>
        Left = 0,

        /// <summary>
        /// right side
        /// </summary>
        Right = 1
    }
}
