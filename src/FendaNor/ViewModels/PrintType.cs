namespace FendaNor.ViewModels
{
    /// <summary>
    /// Kinds of printed reports.
    /// </summary>
    public enum PrintType
    {
        /// <summary>
        /// weld details
        /// </summary>
        Details = 0,

        /// <summary>
        /// full summary
        /// </summary>
        SummaryFull = 1,

        /// <summary>
        /// summary of a range
        /// </summary>
        SummaryRange = 2,

        /// <summary>
        /// calibration report
        /// </summary>
        Calibration = 3
    }
}
