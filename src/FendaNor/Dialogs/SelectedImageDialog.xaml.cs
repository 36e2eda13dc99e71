using System.Windows;
using System.Windows.Controls;
using FendaNor.Common;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectedImageDialog.xaml: the selected weld image (ShellViewModel.SelectedImage)
    /// with its print, save and close commands. IsVisible comes from UIElement.
    /// </summary>
    public partial class SelectedImageDialog : UserControl, ISelectedImageDialog
    {
        public SelectedImageDialog()
        {
            InitializeComponent();
        }

        public void ShowDialog()
        {
            Visibility = Visibility.Visible;
        }

        public void HideDialog()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
