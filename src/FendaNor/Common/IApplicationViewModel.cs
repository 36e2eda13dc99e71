/*
 * Declares the contract for the application's main view model: the Init and Close calls, window
 * state, the commands for opening, closing, printing and saving images, the loaded weld data,
 * settings and languages, flags for open dialogs and views, and the chart, graph, map and
 * printer-dialog elements it holds. It declares only members, so when events are raised or
 * properties set is left to each implementer.
 */
using System;
using System.Linq.Expressions;
using FendaNor.Common.Logging;
using FendaNor.Model;

namespace FendaNor.Common
{
    /// <summary>
    /// Interface IApplicationViewModel
    /// </summary>
    public interface IApplicationViewModel
    {
        event EventHandler ClosingApp;
        event EventHandler OnAppendMRUFiles;
        event EventHandler WindowStateChanged;
        /// <summary>
        /// Handlers receive WeldDataEventArgs, which carry both the OldValue and the NewValue weld
        /// data models.
        /// </summary>
        event WeldDataEventHandler WeldDataChanged;
        event EventHandler OnLongOperationCompleted;

        void Close();

        void Init();

        System.Windows.Threading.Dispatcher Dispatcher { get; set; }
        System.Windows.WindowState PreviousWindowState { get; set; }
        System.Windows.WindowState WindowState { get; set; }

        System.Windows.Input.ICommand ExitCommand { get; }
        System.Windows.Input.ICommand OpenFileCommand { get; }
        System.Windows.Input.ICommand CloseFileCommand { get; }
        System.Windows.Input.ICommand PrintCommand { get; }
        System.Windows.Input.ICommand PrintImageCommand { get; }
        System.Windows.Input.ICommand SaveImageCommand { get; }

        WeldDataModel WeldData { get; set; }

        Settings AppSettings { get; set; }
        System.Collections.ObjectModel.ObservableCollection<Language> Languages { get; set; }
        LabelsProvider LabelsProvider { get; set; }
        Language SelectedLanguage { get; set; }

        /// <summary>
        /// Each of these flags has a setter as well as a getter, so callers can both read and
        /// change whether that dialog or view is marked open.
        /// </summary>
        Boolean IsMapOpen { get; set; }
        Boolean IsBarcodeOpen { get; set; }
        Boolean IsTabbedGraphOpen { get; set; }
        Boolean IsPrintDlgOpen { get; set; }
        Boolean IsTraceDlgOpen { get; set; }
        Boolean IsOwnerDetailsDlgOpen { get; set; }

        void OpenFile(string fileName);
        void CheckFileAssociations();
        System.Windows.Controls.DataVisualization.Charting.Chart ChartBar { get; set; }
        System.Windows.Controls.DataVisualization.Charting.Chart ChartPie { get; set; }
        Controls.LineGraph LineGraph { get; set; }
        System.Windows.UIElement DataSurface { get; set; }

        FendaNor.Dialogs.PrinterDialog PrinterDialog { get; set; }
        GMap.NET.WindowsForms.GMapControl GMap { get; set; }
        Boolean IsBusy { get; set; }
        string FileName { get; set; }

        /// <summary>
        /// DraggingFileType is stored as a byte, with None as 0, Unknown as 255 and the known file
        /// kinds from 1 to 7.
        /// </summary>
        DraggingFileType DraggingFileType { get; set; }
    }
}
