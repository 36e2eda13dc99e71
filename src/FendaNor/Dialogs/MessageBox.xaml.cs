using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Buttons that might be displayed at popup dialog page.
    /// </summary>
    public enum MessageButton
    {
        /// <summary>
        /// no results
        /// </summary>
        None = 0,

        /// <summary>
        /// OK
        /// </summary>
        OK = 0x01,

        /// <summary>
        /// Cancel
        /// </summary>
        Cancel = 0x02,

        /// <summary>
        /// Yes
        /// </summary>
        Yes = 0x04,

        /// <summary>
        /// No
        /// </summary>
        No = 0x06
    }

    /// <summary>
    /// General results of popup controlled operation
    /// </summary>
    public enum MessageBoxPageResult
    {
        /// <summary>
        /// no results
        /// </summary>
        None = 0,

        /// <summary>
        /// OK
        /// </summary>
        OK = 0x01,

        /// <summary>
        /// Cancel
        /// </summary>
        Cancel = 0x02,

        /// <summary>
        /// Yes
        /// </summary>
        Yes = 0x04,

        /// <summary>
        /// No
        /// </summary>
        No = 0x06
    }

    /// <summary>
    /// Images to be displayed in popup if any
    /// </summary>
    public enum MessageBoxPageImage
    {
        /// <summary>
        /// no image
        /// </summary>
        None = 0,

        /// <summary>
        /// informational image
        /// </summary>
        Info = 1,

        /// <summary>
        /// warning image
        /// </summary>
        Warning = 2,

        /// <summary>
        /// error image
        /// </summary>
        Error = 3,

        /// <summary>
        /// question image
        /// </summary>
        Question = 4
    }
}
