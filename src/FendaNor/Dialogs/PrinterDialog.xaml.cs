/*
 * Code-behind for the print dialog. It picks up an application view model and a shell view model
 * from its DataContext and uses them for closing and for the weld range. The range list boxes
 * start collapsed. ShowRangeBoxes fills both from the same records and reveals them,
 * HideRangeBoxes collapses them, and each call moves the height by 110, so the two must be called
 * in pairs. Selecting a start or end record copies its weld and date time into WeldData, and moves
 * the other list back when the start would come after the end.
 */
using FendaNor.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for PrinterDialog.xaml
    /// </summary>
    public partial class PrinterDialog : UserControl
    {
        private IApplicationViewModel _AppVM = null;
        /// <summary>
        /// The shell's view model when the dialog is hosted by View/MainWindow.
        /// </summary>
        private IShellViewModel _ShellVM = null;

        public PrinterDialog()
        {
            this.InitializeComponent();

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(PrinterDialog_DataContextChanged);

            listboxRangeFrom.Visibility = Visibility.Collapsed;
            listboxRangeTo.Visibility = Visibility.Collapsed;
            labelRangeWeldNumbers.Visibility = Visibility.Collapsed;
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread
                         .CurrentCulture.Name);
        }

        /// <summary>
        /// Printer Dialog DataContext changes (need to be reset)
        /// </summary>
        /// <param name="sender">Printer dialog</param>
        /// <param name="e">Arguments</param>
        private void PrinterDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IApplicationViewModel)
            {
                this._AppVM = e.NewValue as IApplicationViewModel;
            }
            // Both checks run independently. A DataContext implementing both interfaces fills both
            // fields, and one implementing neither leaves earlier values in place.
            if (e.NewValue is IShellViewModel)
            {
                this._ShellVM = e.NewValue as IShellViewModel;
            }
        }

        /// <summary>
        /// Shows the print range check boxes for printing selected reports
        /// </summary>
        public void ShowRangeBoxes()
        {
            // This needs _AppVM, so the DataContext must already be an IApplicationViewModel. Both
            // lists share one record collection, so start and end come from the same sequence.
            this.listboxRangeFrom.ItemsSource = this.listboxRangeTo.ItemsSource = this._AppVM.WeldData.DataFile.Records;
            this.listboxRangeFrom.Visibility = Visibility.Visible;
            this.listboxRangeTo.Visibility = Visibility.Visible;
            this.labelRangeWeldNumbers.Visibility = Visibility.Visible;
            // HideRangeBoxes subtracts the same 110, so showing twice without hiding grows the
            // dialog by 220.
            this.Height += 110;
        }

        /// <summary>
        /// Hide the print range check boxes
        /// </summary>
        public void HideRangeBoxes()
        {
            this.listboxRangeFrom.Visibility = Visibility.Collapsed;
            this.listboxRangeTo.Visibility = Visibility.Collapsed;
            this.labelRangeWeldNumbers.Visibility = Visibility.Collapsed;
            this.Height -= 110;
        }

        /// <summary>
        /// Close file print dialog
        /// </summary>
        /// <param name="sender">Ok button</param>
        /// <param name="e">Arguments</param>
        private void btnCloseDialog_Click(object sender, RoutedEventArgs e)
        {
            // The shell view model is used when it is set, as when the dialog is hosted by the
            // main window. Otherwise the application view model closes the dialog.
            if (this._ShellVM != null)
                this._ShellVM.IsPrintDialogOpen = false;
            else
                this._AppVM.IsPrintDlgOpen = false;
        }

        /// <summary>
        /// Range Start selected for printing
        /// </summary>
        /// <param name="sender">Combobox</param>
        /// <param name="e">Arguments</param>
        private void listboxRangeFrom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // There is nothing to store when the change only removes a selection.
            if (e.AddedItems.Count == 0)
                return;

            this._AppVM.WeldData.PrintRangeStartSelected = (e.AddedItems[0] as Model.WeldRecord).Weld;
            this._AppVM.WeldData.PrintRangeStartSelected_DateTime = (e.AddedItems[0] as Model.WeldRecord).DateTime;

            var indexTo = this.listboxRangeTo.SelectedIndex;

            if (this._AppVM.WeldData.PrintRangeStartSelected_DateTime > this._AppVM.WeldData.PrintRangeEndSelected_DateTime)
            {
                MessageBox.Show("Start date selected is greater than end date!", "Range error", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                // This moves the start to the item just before the end: with the end at index 5,
                // the start goes to index 4. Setting SelectedIndex raises this handler again with
                // the new record.
                this.listboxRangeFrom.SelectedIndex = indexTo - 1;
            }
        }

        /// <summary>
        /// Range End selected for printing
        /// </summary>
        /// <param name="sender">Combobox</param>
        /// <param name="e">Arguments</param>
        private void listboxRangeTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            this._AppVM.WeldData.PrintRangeEndSelected = (e.AddedItems[0] as Model.WeldRecord).Weld;
            this._AppVM.WeldData.PrintRangeEndSelected_DateTime = (e.AddedItems[0] as Model.WeldRecord).DateTime;

            var indexFrom = this.listboxRangeFrom.SelectedIndex;

            if (this._AppVM.WeldData.PrintRangeEndSelected_DateTime < this._AppVM.WeldData.PrintRangeStartSelected_DateTime)
            {
                MessageBox.Show("End date is earlier than start date!", "Range error", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                // This mirrors the start case: with the start at index 3, the end moves to index
                // 4, and this handler runs again for that record.
                this.listboxRangeTo.SelectedIndex = indexFrom + 1;
            }
        }
    }
}
