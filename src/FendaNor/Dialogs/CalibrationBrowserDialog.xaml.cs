/*
 * Shows a calibration browser and copies the record picked in its tree into the shell view model.
 * The constructor subscribes to DataContextChanged so that the view model is captured once a
 * DataContext implementing IShellViewModel arrives. The selection handler then writes a new
 * CalibrationRecord into that view model.
 */
using FendaNor.Common;
using FendaNor.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for CalibrationBrowserDialog.xaml
    /// </summary>
    public partial class CalibrationBrowserDialog : UserControl
    {
        /// <summary>
        /// Stays null until a DataContext implementing IShellViewModel is set; the selection
        /// handler dereferences it without a check.
        /// </summary>
        IShellViewModel _ShellVM;

        public CalibrationBrowserDialog()
        {
            InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(CalibrationDialog_DataContextChanged);
            // WPF formats dates and numbers in bindings using the current thread culture.
            this.Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
        }

        /// <summary>
        /// DataContext changed event to get the DataContext reference.
        /// </summary>
        private void CalibrationDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue is IShellViewModel)
            {
                this._ShellVM = e.NewValue as IShellViewModel;
            }
        }

        /// <summary>
        /// Selected TreeViewItemChanged event to set the selected calibration record
        /// </summary>
        private void CalibrationSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The exact type comparison accepts only CalibrationRecord itself, not derived types;
            // any other kind of tree item is ignored.
            if (e.NewValue != null && e.NewValue.GetType() == typeof(CalibrationRecord))
            {
                CalibrationRecord currRec = e.NewValue as CalibrationRecord;
                // A new record is assigned rather than the tree item, so the view model never
                // holds the item shown in the tree; only these four fields are copied.
                _ShellVM.SelectedCalibrationRecord = new CalibrationRecord()
                {
                    SeqNo = currRec.SeqNo,
                    SerialNumber = currRec.SerialNumber,
                    CalibrationDone = currRec.CalibrationDone,
                    CalibrationDue = currRec.CalibrationDue
                };

            }
        }
    }
}
