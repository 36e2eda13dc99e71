using System;

namespace FendaNor.Model
{
    /// <summary>
    /// Type of the file being dragged into the application.
    /// </summary>
    public enum DraggingFileType : byte
    {
        /// <summary>
        /// no file
        /// </summary>
        None = 0,

        /// <summary>
        /// binary weld data file
        /// </summary>
        BIN = 1,

        /// <summary>
        /// CVT file
        /// </summary>
        CVT = 2,

        /// <summary>
        /// zip archive
        /// </summary>
        ZIP = 3,

        /// <summary>
        /// CZIP archive
        /// </summary>
        CZIP = 4,

        /// <summary>
        /// DAT file
        /// </summary>
        DAT = 5,

        /// <summary>
        /// JPG image
        /// </summary>
        JPG = 6,

        /// <summary>
        /// PNG image
        /// </summary>
        PNG = 7,

        /// <summary>
        /// unknown file type
        /// </summary>
        Unknown = 255
    }
}
