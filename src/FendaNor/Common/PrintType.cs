namespace FendaNor.Common
{
    /// <summary>
    /// Members are 0 to 3 in declaration order; inserting one shifts every number after it.
    /// </summary>
    public enum PrintType
    {
        Details,
        SummaryFull,
        Calibration,
        Barcodes,
        /// <summary>
        /// summary of a range
        /// </summary>
        SummaryRange
    }
}
