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

    /// <summary>
    /// Interface for pages with messagebox functionality used mainly in popup pages.
    /// </summary>
    public interface IMessageBoxPage
    {
        bool IsVisible
        {
            get;
        }

        void Hide();

        void Show(string title, string message, Dialogs.MessageButton[] buttons, Dialogs.MessageBoxPageImage image);

        /// <summary>
        /// The argument order is message, then title, the reverse of Show. Both are strings, so
        /// swapped arguments still compile.
        /// </summary>
        Dialogs.MessageBoxPageResult ShowDialog(string message, string title, Dialogs.MessageButton[] buttons, Dialogs.MessageBoxPageImage image);

        void ProcessKeyEvent(System.Windows.Input.KeyEventArgs e);
    }
}
