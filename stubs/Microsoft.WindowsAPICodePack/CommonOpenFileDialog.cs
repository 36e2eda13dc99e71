// Stand-in for Microsoft.WindowsAPICodePack's CommonOpenFileDialog (the library is not served here):
// as a folder picker it hands on to WPF's Microsoft.Win32.OpenFolderDialog, and otherwise to WPF's
// Microsoft.Win32.OpenFileDialog.
using System;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog : IDisposable
    {
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        public bool Multiselect { get; set; }
        public bool IsFolderPicker { get; set; }
        /// <summary>The chosen folder (folder picker) or file.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            bool? chosen;
            if (IsFolderPicker)
            {
                var dlg = new Microsoft.Win32.OpenFolderDialog { Title = Title, InitialDirectory = InitialDirectory, Multiselect = Multiselect };
                chosen = dlg.ShowDialog();
                FileName = dlg.FolderName;
            }
            else
            {
                var dlg = new Microsoft.Win32.OpenFileDialog { Title = Title, InitialDirectory = InitialDirectory, Multiselect = Multiselect };
                chosen = dlg.ShowDialog();
                FileName = dlg.FileName;
            }
            return chosen == true ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        public void Dispose() { }
    }
}
