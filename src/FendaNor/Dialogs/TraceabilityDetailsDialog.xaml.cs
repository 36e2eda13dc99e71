using FendaNor.Common;
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for TraceabilityDetailsDialog.xaml
    /// </summary>
    public partial class TraceabilityDetailsDialog : UserControl
    {
        /// <summary>
        /// Set only from DataContextChanged. The close button needs it.
        /// </summary>
        private IApplicationViewModel _AppVM = null;

        public TraceabilityDetailsDialog()
        {
            this.InitializeComponent();

            // The handler keeps this dialog's own view model reference, whatever its name.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.PrinterDialog_DataContextChanged);
        }

        /// <summary>
        /// Traceability Details Dialog DataContext changes (need to be reset)
        /// </summary>
        /// <param name="sender">Traceability details dialog</param>
        /// <param name="e">Arguments</param>
        private void PrinterDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IApplicationViewModel)
            {
                this._AppVM = e.NewValue as IApplicationViewModel;
            }
        }

        /// <summary>
        /// Close traceability details dialog
        /// </summary>
        /// <param name="sender">Close button</param>
        /// <param name="e">Arguments</param>
        private void btnCloseDialog_Click(object sender, RoutedEventArgs e)
        {
            // Requires the DataContext to have been an IApplicationViewModel. Closing works by
            // clearing the view model flag.
            this._AppVM.IsTraceDlgOpen = false;
        }
    }
}
