/*
 * Code-behind that only loads the dialog's XAML content, so all its behaviour comes from the
 * markup and its bindings.
 */
using FendaNor.Common;
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for GraphsDialog.xaml
    /// </summary>
    public partial class GraphsDialog : UserControl
    {
        public GraphsDialog()
        {
            this.InitializeComponent();
        }
    }
}
