/*
 * Code-behind for a barcode dialog that only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for BarcodeDialog.xaml
    /// </summary>
    public partial class BarcodeDialog : UserControl
    {
        public BarcodeDialog()
        {
            InitializeComponent();       
        }
    }
}
