/*
 * Shows owner details as an in-window panel whose close button tells the shell view model, taken
 * from the DataContext, to close it.
 */
using System.Threading;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using FendaNor.Common;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for OwnerDetails.xaml
    /// </summary>
    public partial class OwnerDetails : UserControl
    {
        private IShellViewModel _ShellVM;

        public OwnerDetails()
        {
            InitializeComponent();

            

            DataContextChanged += OwnerDetailsDialog_DataContextChanged;
            // Bindings in this control format numbers and dates by the current thread's culture
            // rather than by WPF's default language.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
        }



        private void OwnerDetailsDialog_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // A DataContext that does not implement IShellViewModel leaves the previously captured
            // view model in place.
            if (e.NewValue is IShellViewModel)
            {
                _ShellVM = e.NewValue as IShellViewModel;
            }
        }

        private void btnCloseDialog_Click(object sender, RoutedEventArgs e)
        {
            // Relies on an IShellViewModel DataContext having been set first; until then _ShellVM
            // is null.
            _ShellVM.IsOwnerDetailsDialogOpen = false;
        }
    }
}
