using System.Windows.Input;

namespace FendaNor.Common
{
    /// <summary>
    /// Generic sorter to be added to the class representing data
    /// for datagrid.
    /// </summary>
    public interface IGridSorter
    {
        /// <summary>
        /// The setter lets an implementer wire the command to the two methods below, which receive
        /// the command parameter untyped.
        /// </summary>
        ICommand SortCommand { get; set; }

        void SortCommand_Execute(object param);

        /// <summary>
        /// Return false to disable sorting for the given parameter.
        /// </summary>
        bool SortCommand_CanExecute(object param);
    }

    /// <summary>
    /// Descriptor of general method handling event MessageAvailable.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="args">The custom arguments.</param>
    public delegate void MessageEventHandler(object sender, MessageEventArgs args);

    /// <summary>
    /// The weld data held before and after a change.
    /// </summary>
    public class WeldDataEventArgs : System.EventArgs
    {
        public Model.WeldDataModel OldValue { get; set; }
        public Model.WeldDataModel NewValue { get; set; }
    }

    /// <summary>
    /// Descriptor of method handling changes of weld data.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="args">The weld data arguments.</param>
    public delegate void WeldDataEventHandler(object sender, WeldDataEventArgs args);

    /// <summary>
    /// To be used for sorting in ListView
    /// Represents the different directions in which lists are sorted.
    /// </summary>
    public enum ListSortDirectionEx
    {
        /// <summary>
        /// The list is sorted in ascending order.
        /// </summary>
        Ascending,
        /// <summary>
        /// The list is sorted in descending order.
        /// </summary>
        Descending
    }
}
