using FendaNor.Common;
using FendaNor.Model.WeldDetails;
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for OwnerDetails.xaml
    /// </summary>
    public partial class OwnerDetails : UserControl
    {
        /// <summary>
        /// Set only from DataContextChanged. It stays null until an IApplicationViewModel is
        /// assigned as the DataContext.
        /// </summary>
        private IApplicationViewModel _AppVM = null;

        public OwnerDetails()
        {
            this.InitializeComponent();

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OwnerDetailsDialog_DataContextChanged);

            // Uses the current thread culture so bindings format numbers and dates in the user's
            // locale rather than WPF's default en-US.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread
                         .CurrentCulture.Name);
        }

        /// <summary>
        /// Owner Details DataContext changes (need to be reset)
        /// </summary>
        /// <param name="sender">Owner Details dialog</param>
        /// <param name="e">Arguments</param>
        private void OwnerDetailsDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext of any other type leaves the previously stored view model in place.
            if (e.NewValue is IApplicationViewModel)
            {
                this._AppVM = e.NewValue as IApplicationViewModel;
            }
        }

        /// <summary>
        /// Close Owner Details dialog
        /// </summary>
        /// <param name="sender">Close button</param>
        /// <param name="e">Arguments</param>
        private void btnCloseDialog_Click(object sender, RoutedEventArgs e)
        {
            // Requires an IApplicationViewModel to have been set as DataContext. The view model
            // flag controls whether the dialog is open, not this control.
            this._AppVM.IsOwnerDetailsDlgOpen = false;
        }
    }
}
