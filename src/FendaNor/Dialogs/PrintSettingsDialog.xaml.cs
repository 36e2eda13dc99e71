using System.Windows.Controls;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for PrintSettingsDialog.xaml: edits ShellViewModel.UIPrintSettings; its
    /// confirm and close buttons run the shell's print settings commands.
    /// </summary>
    public partial class PrintSettingsDialog : UserControl
    {
        public PrintSettingsDialog()
        {
            InitializeComponent();
        }
    }
}
