#region Using directives

using System.Windows;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;

#endregion //Using Directive

namespace FendaNor.Common.Events
{
    /// <summary>
    /// Extended version of <see cref="DragDeltaEventArgs"/> provides cancelable control
    /// </summary>
    public class DragDeltaExEventArgs : DragDeltaEventArgs
    {
        /// <summary>
        /// Gets a value that indicates whether the event handler has marked this drag attempt as handled.
        /// </summary>
        /// <value></value>
        /// <returns>true if the event handler has marked this task as handled; otherwise, false. The default is false</returns>
        public bool IsAllowed { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DragDeltaExEventArgs"/> class.
        /// </summary>
        /// <param name="horizontalChange">The horizontal change.</param>
        /// <param name="verticalChange">The vertical change.</param>
        public DragDeltaExEventArgs(double horizontalChange, double verticalChange)
            :base(horizontalChange, verticalChange)
        {
        }
    }

    /// <summary>
    /// Represents a method that will handle the <see cref="Thumb.DragDelta"/> event. 
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The instance containing the event data.</param>
    public delegate void DragDeltaExEventHandler(object sender, DragDeltaExEventArgs args);
}
