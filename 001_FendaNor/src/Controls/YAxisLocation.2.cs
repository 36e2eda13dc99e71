namespace FendaNor.Controls
{
    /// <summary>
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
