using System.Linq.Expressions;

namespace FendaNor.Common
{
    /// <summary>
    /// Interface for windows in application subject to be managed.
    /// </summary>
    public interface IWindow
    {
        string WindowTitle { get; set; }
        ///<summary>
        /// Style of window border
        ///</summary>
        System.Windows.WindowStyle WindowStyle { get; set; }

        /// <summary>
        /// State of window like "collapsed or expanded"
        /// </summary>
        System.Windows.WindowState WindowState { get; set; }
        /// <summary>
        /// WindowStyle, WindowState and ResizeMode match the WPF Window properties of the same
        /// names. WindowTitle has no such counterpart.
        /// </summary>
        System.Windows.ResizeMode ResizeMode { get; set; }
    }
}
