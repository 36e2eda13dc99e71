namespace FendaNor.ViewModels
{
    /// <summary>
    /// Types of weld data files.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// DAT file
        /// </summary>
        DAT = 0,

        /// <summary>
        /// CVT file
        /// </summary>
        CVT = 1,

        /// <summary>
        /// RDF file
        /// </summary>
        RDF = 2
    }
}
