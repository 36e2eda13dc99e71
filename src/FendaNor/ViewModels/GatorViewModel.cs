/*
 * Backs the main window: it exposes bindable window, data-model, filter and print-dialog state
 * that raises change notifications, along with commands that are built on first use and the
 * handlers behind them. The import handlers let the user pick a file, check it, and load it
 * through LoadGatorIntoDB, then clear and refill the tree view and details. The print and export
 * handlers act on SelectedPrintOption, whose list OpenPrintDialog_Execute rebuilds on each open:
 * index 0 is the current joint and index 1 is the filtered summary. RecordLoaded, NoResultsFilter
 * and HasFilterResults decide whether printing and exporting are enabled.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GMap.NET.WindowsForms;

using FendaNor.Common;
using static FendaNor.Common.MessageBoxCommon;
using FendaNor.Dialogs;
using FendaNor.Model;
using static FendaNor.Common.Globals;
using Image = System.Drawing.Image;
using Size = System.Windows.Size;

namespace FendaNor.ViewModels
{
    /// <summary>
    /// Main windows ViewModel - connects App Model with the View elements
    /// </summary>
    public partial class GatorViewModel
        : BaseViewModel, IGatorViewModel, IWindow
    {
        #region Events

        /// <summary>
        /// This event is fired when window is closing
        /// </summary>
        public event EventHandler ClosingGator;
        /// <summary>
        /// This event is fired when window state is changed
        /// </summary>
        public event EventHandler WindowStateChanged;
        /// <summary>
        /// This event is fired when Joint Details needs refreshing
        /// </summary>
        public event EventHandler ResetDetailsView;
        /// <summary>
        /// Occurs when GatorData property is changed
        /// </summary>  
        public event GatorDataEventHandler GatorDataChanged;
        /// <summary>
        /// Occurs when AvailableGatorCollection property is changed
        /// </summary>  
        public event AvailableRecordsEventHandler AvailableRecordsChanged;

        #endregion

        #region Attributes

        private LanguagesManager _LanguagesManager;
        private Settings _AppSettings;
        private string _WindowTitle;
        private WindowState _WindowState;
        private ResizeMode _ResizeMode;
        private bool _IsBusy;
        private bool _UserMessageActive;
        /// <summary>
        /// Reset to false at the end of each import handler. When it is set during LoadGatorIntoDB,
        /// the fields and tree are not refreshed, and the flag does not carry over into the next
        /// import.
        /// </summary>
        private bool fileError;
        /// <summary>
        /// These access objects and the input-file fields are static, so every GatorViewModel
        /// instance shares one copy of each.
        /// </summary>
        private static AccessRDF _AccessRDF;
        private static AccessCZIP _AccessCZIP;
        private static AccessGPS _AccessGPS;
        private static WeldDb _WeldDb;
        private static dynamic _inputFile;
        private static string _sourceFile;
        private bool _IsFilterDlgOpen;
        /// <summary>
        /// Static and created when the type loads, so GatorFilter returns a filter even before
        /// anything assigns one, and all instances share it until the setter replaces it.
        /// </summary>
        private static GatorFilter _GatorFilter = new GatorFilter();
        private bool _NoResultsFilter;
        private GatorDataModel _GatorData;
        private ObservableCollection<WeldRecordCollection> _AvailableGatorCollection;
        private bool _RecordLoaded;
        private bool _IsFilterMapOpen;
        private bool _IsPrintDlgOpen;
        private ObservableCollection<string> _PrintOptions;
        private int _SelectedPrintOption;
        private bool _IsPDFGeneration;
        private bool _PrintHasMorePages;
        private bool _IsPrintingJointPhotos;
        private bool _IsPrintingJointLocMap;
        private System.Data.SQLite.SQLiteConnection printCon;
        private System.Data.SQLite.SQLiteCommand printCom;
        private System.Data.SQLite.SQLiteDataReader printReader;
        private System.Data.DataTable printData;
        private Font _Sum_Font_Bold;
        private Font _Sum_Font_Reg;
        private int _CurrentPage;
        private int _PageCount;
        private int pagesleft, pos_col, i;
        private int _CurrentPrintRec;
        private int weld_count_offset;
        /// <summary>
        /// Named slot indices 0 to 7. DS1_X and DS1_W reuse the values of DAT_X and DAT_W, and
        /// DS2_X and DS2_W reuse those of BLK_Y and BLK_H, so each of these pairs reaches the same
        /// slot under two names.
        /// </summary>
        private const int LAB_X = 0;
        private const int LAB_W = 1;
        private const int DAT_X = 2;
        private const int DAT_W = 3;
        private const int BLK_Y = 4;
        private const int BLK_H = 5;
        private const int DS1_X = 2;
        private const int DS1_W = 3;
        private const int DS2_X = 4;
        private const int DS2_W = 5;
        private const int TABLK_Y = 6;
        private const int TABLK_H = 7;
        private string _CurrentYearCopyright;

        #region Private command Attributes

        private DelegateCommand _MaximizeCommand;
        private DelegateCommand _MinimizeCommand;
        private DelegateCommand _ImportUSBSourceCommand;
        private DelegateCommand _ImportMobileSourceCommand;
        private DelegateCommand _ExportExcelCommand;
        private DelegateCommand _OpenPrintDialogCommand;
        private DelegateCommand _PrintPreviewCommand;
        private DelegateCommand _ExportPrintPDFCommand;
        private DelegateCommand _SelectImageCommand;
        private DelegateCommand _PrintImageCommand;
        private DelegateCommand _SaveImageCommand;
        private DelegateCommand _ClosePreviewCommand;
        private DelegateCommand _Filter_OpenDialogCommand;
        private DelegateCommand _Filter_CloseDialogCommand;
        private DelegateCommand _Filter_AddSelectionCommand;
        private DelegateCommand _Filter_ClearAllCommand;
        private DelegateCommand _Filter_ClearOneCommand;
        private DelegateCommand _Filter_SetAllCommand;
        private DelegateCommand _Filter_OpenMapCommand;
        private DelegateCommand _Filter_CloseMapCommand;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets the Languages used for translations
        /// </summary>
        public LanguagesManager LanguagesManager
        {
            get
            {
                // Built on first read, so bindings never see null. A later set replaces the
                // instance and notifies only when the reference differs.
                if (_LanguagesManager == null)
                {
                    _LanguagesManager = new LanguagesManager();
                }

                return _LanguagesManager;
            }

            set
            {
                if (_LanguagesManager != value)
                {
                    _LanguagesManager = value;

                    OnPropertyChanged(() => LanguagesManager);
                }
            }
        }

        /// <summary>
        /// Gets / Sets the application user settings information
        /// </summary>
        public Settings AppSettings
        {
            get
            {
                // Created on first read in the same way as LanguagesManager, so callers can read
                // settings before any have been assigned.
                if (_AppSettings == null)
                {
                    _AppSettings = new Settings();
                }

                return _AppSettings;
            }
            set
            {
                if (_AppSettings != value)
                {
                    _AppSettings = value;

                    OnPropertyChanged(() => AppSettings);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Windows Title
        /// </summary>
        public string WindowTitle
        {
            get { return _WindowTitle; }
            set
            {
                if (_WindowTitle != value)
                {
                    _WindowTitle = value;

                    OnPropertyChanged(() => WindowTitle);
                }
            }
        }

        public WindowStyle WindowStyle
        {
            get { return _WindowStyle; }
            set
            {
                if (_WindowStyle != value)
                {
                    _WindowStyle = value;

                    OnPropertyChanged(() => WindowStyle);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Windows State
        /// </summary>
        public WindowState PreviousWindowState { get; set; }

        public WindowState WindowState
        {
            get { return _WindowState; }
            set
            {
                // Saves the outgoing state before overwriting it. Going from Normal to Maximized,
                // for example, leaves PreviousWindowState at Normal, so listeners can tell where
                // the window came from.
                if (_WindowState != value)
                {
                    PreviousWindowState = _WindowState;
                    _WindowState = value;

                    OnPropertyChanged(() => WindowState);

                    // Raised after the property notification, so a WindowStateChanged handler that
                    // reads WindowState sees the new value.
                    if (WindowStateChanged != null)
                    {
                        WindowStateChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Windows ResizeMode
        /// </summary>
        public ResizeMode ResizeMode
        {
            get { return _ResizeMode; }
            set
            {
                if (_ResizeMode != value)
                {
                    _ResizeMode = value;

                    OnPropertyChanged(() => ResizeMode);
                }
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;

                    OnPropertyChanged(() => IsBusy);
                }
            }
        }

        public bool UserMessageActive
        {
            get { return _UserMessageActive; }
            set
            {
                if (_UserMessageActive != value)
                {
                    _UserMessageActive = value;

                    OnPropertyChanged(() => UserMessageActive);
                }
            }
        }

        public bool RecordLoaded
        {
            get { return _RecordLoaded; }
            set
            {
                if (_RecordLoaded != value)
                {
                    _RecordLoaded = value;

                    OnPropertyChanged(() => RecordLoaded);
                }
            }
        }

        public string FileName
        {
            get
            {
                // Turns a missing name into an empty string, so readers and bindings never get
                // null. The setter still stores whatever it is given, null included.
                if (_FileName == null)
                {
                    _FileName = "";
                }
                return _FileName;
            }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged(() => FileName);
                }
            }
        }

        public GatorDataModel GatorData
        {
            get { return _GatorData; }
            set
            {
                if (_GatorData != value)
                {
                    // Keeps the outgoing model so the event can report it as OldValue and its
                    // handlers can be detached, which stops a replaced model from refreshing
                    // details here.
                    GatorDataModel temp = _GatorData;

                    if (temp != null)
                    {
                        temp.SelectedRecordChanged -= GatorViewModel_GatorDataChanged;
                        temp.FileNameChanged -= GatorData_FileNameChanged;
                    }

                    _GatorData = value;

                    OnPropertyChanged(() => GatorData);

                    if (GatorDataChanged != null)
                    {
                        GatorDataChanged(this, new GatorDataEventArgs { OldValue = temp, NewValue = _GatorData });
                    }
                }
            }
        }

        /// <summary>
        /// A collection of available records within the database
        /// </summary>
        public ObservableCollection<WeldRecordCollection> AvailableGatorCollection
        {
            get
            {
                if (_AvailableGatorCollection == null)
                {
                    _AvailableGatorCollection = new ObservableCollection<WeldRecordCollection>();
                }
                return _AvailableGatorCollection;
            }

            set
            {
                if (_AvailableGatorCollection != value)
                {
                    // NoResultsFilter depends on this collection's Count, so its notification is
                    // raised together with the collection's own.
                    GatorDataModel temp = _GatorData;
                    _AvailableGatorCollection = value;
                    OnPropertyChanged(() => AvailableGatorCollection);
                    OnPropertyChanged(() => NoResultsFilter);

                    if (AvailableRecordsChanged != null)
                    {
                        AvailableRecordsChanged(this, new AvailableRecordsEventArgs { OldValue = temp, NewValue = _GatorData });
                    }
                }
            }
        }

        private void GatorData_FileNameChanged(object sender, EventArgs e)
        {
        }

        public void GatorViewModel_GatorDataChanged(object sender, EventArgs e)
        {
            // Any selected-record change on the model that this handler is attached to refills the
            // details synchronously on the calling thread.
            _FillDetails();
        }

        /// <summary>
        /// Bring information back from the record selection to the process
        /// </summary>
        private void GatorSelectedRecord_OnRecordSelected(object sender, EventArgs e)
        {
            // Invoke returns as soon as the lambda reaches its first await, and the rest continues
            // on the dispatcher. RecordLoaded stays false for the whole load, which disables the
            // print and export checks that depend on it.
            Dispatcher.Invoke(async () =>
            {
                RecordLoaded = false;

                // The two background steps run one after the other: the title is set only after
                // the details have been filled, and RecordLoaded becomes true only after both
                // finish.
                await Task.Run(() =>
                {
                    _FillDetails();
                });

                await Task.Run(() =>
                {
                    _SetWindowTitle();
                });

                RecordLoaded = true;
            });
        }

        /// <summary>
        /// Gets the CurrentYearCopyright associated with this view used for data binding
        /// </summary>
        public string CurrentYearCopyright
        {
            get
            {
                // Rebuilt on every read from the current clock year, with no change notification.
                // Before the cutoff year the fixed range in the else branch is returned instead.
                if (DateTime.Now.Year >= 2017)
                {
                    _CurrentYearCopyright = "© 2014-" + DateTime.Now.Year.ToString() + " Dalrarix Technology Ltd.";
                }
                else
                {
                    _CurrentYearCopyright = "© 2014-2018 Dalrarix Technology Ltd.";
                }
                return _CurrentYearCopyright;
            }
        }
        /// <summary>
        /// Gets/Sets the PrinterDialog associated with this view used for data binding
        /// </summary>
        public PrinterDialog PrinterDialog { get; set; }

        /// <summary>
        /// Gets/Sets PrintOptions
        /// </summary>
        public ObservableCollection<string> PrintOptions
        {
            get { if (_PrintOptions == null) { _PrintOptions = new ObservableCollection<string>(); } return _PrintOptions; }
            set { if (_PrintOptions != value) { _PrintOptions = value; OnPropertyChanged(() => PrintOptions); } }
        }

        /// <summary>
        /// Gets/Sets the SelectedPrintOption selected in GUI
        /// </summary>
        public int SelectedPrintOption
        {
            get
            {
                return _SelectedPrintOption;
            }
            set
            {
                // Hides the dialog's range boxes before the new option is stored. PrinterDialog
                // must be assigned before this value changes, or the call throws a
                // NullReferenceException.
                if (_SelectedPrintOption != value)
                {
                    PrinterDialog.HideRangeBoxes();
                    _SelectedPrintOption = value;
                    OnPropertyChanged(() => SelectedPrintOption);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the PrintDialog open/closed flag
        /// </summary>
        public bool IsPrintDlgOpen
        {
            get
            {
                return _IsPrintDlgOpen;
            }
            set
            {
                if (_IsPrintDlgOpen != value)
                {
                    _IsPrintDlgOpen = value;
                    OnPropertyChanged(() => IsPrintDlgOpen);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Map associated with this view
        /// </summary>
        public GMapControl GMap
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the filter map associated with this view
        /// </summary>
        public GMapControl FilterMap
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the Filter dialog open/closed flag
        /// </summary>
        public bool IsFilterDlgOpen
        {
            get
            {
                return _IsFilterDlgOpen;
            }
            set
            {
                if (_IsFilterDlgOpen != value)
                {
                    _IsFilterDlgOpen = value;
                    OnPropertyChanged(() => IsFilterDlgOpen);
                }
            }
        }

        public GatorFilter GatorFilter
        {
            get { return _GatorFilter; }
            set
            {
                if (_GatorFilter != value)
                {
                    _GatorFilter = value;

                    OnPropertyChanged(() => GatorFilter);
                    OnPropertyChanged(() => NoResultsFilter);
                }
            }
        }

        /// <summary>
        /// Gets the calculated NoResultsFilter bool
        /// </summary>
        public bool NoResultsFilter
        {
            get
            {
                // True only when at least one filter is active and it matched nothing. With no
                // active filters it is false even when the collection is empty.
                if (AvailableGatorCollection.Count == 0 && GatorFilter.ActiveFilters.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the calculated HasFilterResults bool
        /// </summary>
        public bool HasFilterResults
        {
            get
            {
                // True when at least one filter is active and the collection has at least one
                // record. For example, 2 active filters and 5 records give true, 2 filters and 0
                // records give false, and 0 filters always give false.
                if (GatorFilter.ActiveFilters.Count > 0 && !NoResultsFilter)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Filter Map open/closed flag
        /// </summary>
        public bool IsFilterMapOpen
        {
            get
            {
                return _IsFilterMapOpen;
            }
            set
            {
                if (_IsFilterMapOpen != value)
                {
                    _IsFilterMapOpen = value;
                    OnPropertyChanged(() => IsFilterMapOpen);
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Every command property works the same way: its DelegateCommand is created on the first
        /// get and cached in its field, so bindings always receive the same instance.
        /// </summary>
        public ICommand MaximizeCommand
        {
            get
            {
                if (_MaximizeCommand == null)
                {
                    // Built without a can-execute delegate, unlike the import, export, print,
                    // image and filter commands below.
                    _MaximizeCommand = new DelegateCommand(Maximize_Execute);
                }
                return _MaximizeCommand;
            }
        }

        public ICommand MinimizeCommand
        {
            get
            {
                if (_MinimizeCommand == null)
                {
                    _MinimizeCommand = new DelegateCommand(Minimize_Execute);
                }
                return _MinimizeCommand;
            }
        }

        public ICommand ImportUSBSourceCommand
        {
            get
            {
                if (_ImportUSBSourceCommand == null)
                {
                    _ImportUSBSourceCommand = new DelegateCommand(ImportUSBSource_Execute, ImportUSBSource_CanExecute);
                }
                return _ImportUSBSourceCommand;
            }
        }

        public ICommand ImportMobileSourceCommand
        {
            get
            {
                if (_ImportMobileSourceCommand == null)
                {
                    _ImportMobileSourceCommand = new DelegateCommand(ImportMobileSource_Execute, ImportMobileSource_CanExecute);
                }
                return _ImportMobileSourceCommand;
            }
        }

        public ICommand ExportExcelCommand
        {
            get
            {
                if (_ExportExcelCommand == null)
                {
                    _ExportExcelCommand = new DelegateCommand(ExportExcel_Execute, ExportExcel_CanExecute);
                }
                return _ExportExcelCommand;
            }
        }

        public ICommand OpenPrintDialogCommand
        {
            get
            {
                if (_OpenPrintDialogCommand == null)
                {
                    _OpenPrintDialogCommand = new DelegateCommand(OpenPrintDialog_Execute, OpenPrintDialog_CanExecute);
                }
                return _OpenPrintDialogCommand;
            }
        }

        public ICommand PrintPreviewCommand
        {
            get
            {
                if (_PrintPreviewCommand == null)
                {
                    _PrintPreviewCommand = new DelegateCommand(PrintPreview_Execute, PrintPreview_CanExecute);
                }
                return _PrintPreviewCommand;
            }
        }

        public ICommand ExportPrintPDFCommand
        {
            get
            {
                if (_ExportPrintPDFCommand == null)
                {
                    _ExportPrintPDFCommand = new DelegateCommand(ExportPDF_Execute, ExportPDF_CanExecute);
                }
                return _ExportPrintPDFCommand;
            }
        }

        public ICommand SelectImageCommand
        {
            get
            {
                if (_SelectImageCommand == null)
                {
                    _SelectImageCommand = new DelegateCommand(SelectImage_Execute, SelectImage_CanExecute);
                }
                return _SelectImageCommand;
            }
        }

        public ICommand PrintImageCommand
        {
            get
            {
                if (_PrintImageCommand == null)
                {
                    _PrintImageCommand = new DelegateCommand(PrintImage_Execute, PrintImage_CanExecute);
                }
                return _PrintImageCommand;
            }
        }

        public ICommand SaveImageCommand
        {
            get
            {
                if (_SaveImageCommand == null)
                {
                    _SaveImageCommand = new DelegateCommand(SaveImage_Execute, SaveImage_CanExecute);
                }
                return _SaveImageCommand;
            }
        }

        public ICommand ClosePreviewCommand
        {
            get
            {
                if (_ClosePreviewCommand == null)
                {
                    _ClosePreviewCommand = new DelegateCommand(ClosePreview_Execute, ClosePreview_CanExecute);
                }
                return _ClosePreviewCommand;
            }
        }

        public ICommand Filter_OpenDialogCommand
        {
            get
            {
                if (_Filter_OpenDialogCommand == null)
                {
                    _Filter_OpenDialogCommand = new DelegateCommand(OpenFilters_Execute, OpenFilters_CanExecute);
                }
                return _Filter_OpenDialogCommand;
            }
        }

        public ICommand Filter_CloseDialogCommand
        {
            get
            {
                if (_Filter_CloseDialogCommand == null)
                {
                    _Filter_CloseDialogCommand = new DelegateCommand(CloseFilters_Execute, CloseFilters_CanExecute);
                }
                return _Filter_CloseDialogCommand;
            }
        }

        public ICommand Filter_AddSelectionCommand
        {
            get
            {
                if (_Filter_AddSelectionCommand == null)
                {
                    _Filter_AddSelectionCommand = new DelegateCommand(AddFilterSelection_Execute, AddFilterSelection_CanExecute);
                }
                return _Filter_AddSelectionCommand;
            }
        }

        public ICommand Filter_ClearAllCommand
        {
            get
            {
                if (_Filter_ClearAllCommand == null)
                {
                    _Filter_ClearAllCommand = new DelegateCommand(ClearFilters_Execute, ClearFilters_CanExecute);
                }
                return _Filter_ClearAllCommand;
            }
        }

        public ICommand Filter_ClearOneCommand
        {
            get
            {
                if (_Filter_ClearOneCommand == null)
                {
                    _Filter_ClearOneCommand = new DelegateCommand(ClearOneFilter_Execute, ClearOneFilter_CanExecute);
                }
                return _Filter_ClearOneCommand;
            }
        }

        public ICommand Filter_SetAllCommand
        {
            get
            {
                if (_Filter_SetAllCommand == null)
                {
                    _Filter_SetAllCommand = new DelegateCommand(ConfirmFilters_Execute, ConfirmFilters_CanExecute);
                }
                return _Filter_SetAllCommand;
            }
        }

        public ICommand Filter_OpenMapCommand
        {
            get
            {
                if (_Filter_OpenMapCommand == null)
                {
                    _Filter_OpenMapCommand = new DelegateCommand(OpenFilteredMap_Execute, OpenFilteredMap_CanExecute);
                }
                return _Filter_OpenMapCommand;
            }
        }

        public ICommand Filter_CloseMapCommand
        {
            get
            {
                if (_Filter_CloseMapCommand == null)
                {
                    _Filter_CloseMapCommand = new DelegateCommand(CloseFilteredMap_Execute, CloseFilteredMap_CanExecute);
                }
                return _Filter_CloseMapCommand;
            }
        }

        #endregion

        #region Commands Functions

        /// <summary>
        /// Maximize the window
        /// </summary>
        private void Maximize_Execute()
        {
            // Acts as a toggle: Maximized and Minimized both go to Normal, and Normal goes to
            // Maximized. Each change goes through the WindowState setter, so PreviousWindowState
            // and WindowStateChanged are updated.
            switch (WindowState)
            {
                case WindowState.Maximized:
                    {
                        WindowState = WindowState.Normal;
                        break;
                    }
                case WindowState.Minimized:
                    {
                        WindowState = WindowState.Normal;
                        break;
                    }
                case WindowState.Normal:
                    {
                        WindowState = WindowState.Maximized;
                        break;
                    }
            }
        }

        /// <summary>
        /// Minimize the window
        /// </summary>
        private void Minimize_Execute()
        {
        }

        /// <summary>
        /// Imports File from USB Source
        /// </summary>
        private void ImportUSBSource_Execute(object param)
        {
            var openFileBrowser = new Microsoft.Win32.OpenFileDialog();
            // The filter and the _GatorCheckUSB test both restrict import to RDF files. The check
            // runs only after the user confirms, because && short-circuits.
            openFileBrowser.Filter = "RDF Files (*.rdf)|*.rdf;"; // Only display RDF files in dialog to user
            openFileBrowser.Title = "Import a file from a USB Source";
            openFileBrowser.Multiselect = false;
            openFileBrowser.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); // Opens initial directory at desktop location

            //Get response from user
            bool? result = openFileBrowser.ShowDialog();

            // If a response was received and the file is valid continue with execution
            if (result.HasValue && result == true && _GatorCheckUSB(openFileBrowser.FileName)) 
            {
                try
                {
                    // The refresh order matters: old fields are cleared before the tree view and
                    // the details are rebuilt from the newly loaded data.
                    LoadGatorIntoDB(openFileBrowser.FileName);
                    if (!fileError)
                    {
                        _ClearAllFields();
                        _FillTreeView();
                        _FillDetails();
                    }

                }
                catch (System.Data.SQLite.SQLiteException ex) // database error
                {
                    // Only SQLite exceptions are caught here; any other exception from the load or
                    // refresh propagates to the caller. The full exception goes to the log, while
                    // the user sees a fixed message box.
                    Globals.LogError("DB operation error: " + ex.ToString());
                    string usererrormsg = "Database operation error. Please contact Dalrarix Technology";
                    Dispatcher.Invoke(() =>
                    {
                        Globals.MessageBox.ShowDialog(usererrormsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error);
                    });
                }
            }
            fileError = false;
        }

        /// <summary>
        /// Test if the ImportUSBSource can be executed  
        /// </summary>
        private bool ImportUSBSource_CanExecute(object param)
        {
            return true;
        }

        /// <summary>
        /// Imports File from Mobile Source
        /// </summary>
        private void ImportMobileSource_Execute(object param)
        { 
            var openFileBrowser = new Microsoft.Win32.OpenFileDialog();
            openFileBrowser.Filter = "CZIP Files (*.czip)|*.czip;"; // Only display czip files in dialog to user
            openFileBrowser.Title = "Import a file from a Mobile Source";
            openFileBrowser.Multiselect = false;
            openFileBrowser.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); // Opens initial directory at desktop location

            //Get response from user
            bool? result = openFileBrowser.ShowDialog();

            // If a response was received and the file is valid continue with execution
            if (result.HasValue && result.Value && _GatorCheckMobile(openFileBrowser.FileName)) 
            {
                try
                {
                    LoadGatorIntoDB(openFileBrowser.FileName);
                    if (!fileError)
                    {
                        _ClearAllFields();
                        _FillTreeView();
                        // Details are filled only when the selected record has a serial number, so
                        // the details view is not populated from an empty selection.
                        if (SelectedRecord.SerialNumber != null)
                        {
                            _FillDetails();
                        }
                    }
                }
                catch (System.Data.SQLite.SQLiteException ex) // database error
                {
                    Globals.LogError("DB operation error: " + ex.ToString());
                    string usererrormsg = "Database operation error. Please contact Dalrarix Technology";
                    Dispatcher.Invoke(() =>
                    {
                        // Before the error box is shown, listeners are told to reset the details
                        // view, so any half-loaded details are cleared.
                        ResetDetailsView?.Invoke(this, EventArgs.Empty);
                        Globals.MessageBox.ShowDialog(usererrormsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error);
                    });
                }
            }
            fileError = false;
        }

        /// <summary>
        /// Test if the ImportMobileSource can be executed  
        /// </summary>
        private bool ImportMobileSource_CanExecute(object param)
        {
            return true;
        }
        
        /// <summary>
        /// Export the data displayed to Excel
        /// </summary>
        private void ExportExcel_Execute(object param)
        {
            // A background thread does not keep the process alive, so closing the application does
            // not wait for an Excel export in progress.
            var t = new Thread(ExportGATORToExcel) { IsBackground = true };
            t.Start();
        }

        /// <summary>
        /// Test if the ExportToExcel can be executed  
        /// </summary>
        private bool ExportExcel_CanExecute(object param)
        {
            return true;
        }

        /// <summary>
        /// Print or Export to PDF the currently displayed - loads print dialog
        /// </summary>
        private  void OpenPrintDialog_Execute(object param)
        {
            ResetDetailsView?.Invoke(this, EventArgs.Empty);

            // The options are rebuilt on each open so the summary entry appears only while a
            // filter has results. Index 0 is always the current-joint details and index 1 is the
            // summary, matching the switch cases in PrintPreview_Execute and ExportPDF_Execute.
            PrintOptions.Clear();

            PrintOptions.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LDetailsOfCurrentJoint", "Details of Current Joint"));
            if (HasFilterResults)
            {
                PrintOptions.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LSummaryOfFilteredJoints", "Summary of Filtered Joints"));
            }
            // Resets the choice to the first entry. Because the setter acts only on a change,
            // HideRangeBoxes is called only when the previous choice was not 0.
            SelectedPrintOption = 0;

            IsPrintDlgOpen = true;

            // A 100 ms one-shot timer moves focus onto the options list after the dialog has
            // appeared, rather than while it is still opening.
            var t = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 100) };
            t.Tick += DelayedSetFocusHandler;
            t.Start();
        }

        /// <summary>
        /// Test if the Print can be executed  
        /// </summary>
        private bool OpenPrintDialog_CanExecute(object param)
        {
            // Enabled with a loaded record, or with at least one active filter that matched
            // records (the same condition as HasFilterResults).
            return (RecordLoaded || (GatorFilter.ActiveFilters.Count > 0 && !NoResultsFilter));
        }

        private void DelayedSetFocusHandler(object sender, EventArgs e)
        {
            // The sender is null when this is called directly from ExportPDF_Execute; in that case
            // no timer is stopped and only the focus is set.
            DispatcherTimer t = sender as DispatcherTimer;

            if (t != null)
            {
                t.Tick -= DelayedSetFocusHandler;
                t.Stop();
            }

            // Delay the focus on the list - otherwise it is slow to get focus on the dialog the first time
            PrinterDialog.lbOptions.Focus();
            Keyboard.Focus(PrinterDialog.lbOptions);
        }

        /// <summary>
        /// Print Preview the currently displayed details to screen
        /// </summary>
        private  void PrintPreview_Execute(object param)
        {
            ResetDetailsView?.Invoke(this, EventArgs.Empty);

            // Marks this run as a preview rather than a PDF export before any print path starts;
            // ExportPDF_Execute sets it to true.
            _IsPDFGeneration = false;

            switch (SelectedPrintOption)
            {
                case 0:
                    // The details option needs a loaded record. Without one, a warning is shown
                    // and the dialog stays open.
                    if (RecordLoaded)
                    {
                        _PrintPreviewDetails();
                        IsPrintDlgOpen = false;
                        // Asks WPF to re-query every command's CanExecute, so buttons bound to the
                        // print commands update right after the dialog closes.
                        CommandManager.InvalidateRequerySuggested();
                    }
                    else
                    {
                        Dispatcher.Invoke(() =>
                        {
                            ShowWarning(LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordSelect", "Please select a record"),
                                LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"));
                        });
                    }
                    break;
                case 1:
                    // Unlike the PDF export below, this case does not check HasFilterResults
                    // before running the summary.
                    _PrintPreviewSummary();
                    IsPrintDlgOpen = false;
                    CommandManager.InvalidateRequerySuggested();
                    break;
            }
        }

        /// <summary>
        /// Test if the Print Preview can be executed  
        /// </summary>
        private bool PrintPreview_CanExecute(object param)
        {
            return (RecordLoaded || HasFilterResults);
        }

        /// <summary>
        /// Export the currently displayed details to PDF
        /// </summary>
        private void ExportPDF_Execute(object param)
        {
            _IsPDFGeneration = true;

            try
            {
                switch (SelectedPrintOption)
                {
                    case 0:
                        if (RecordLoaded)
                        {
                            _ExportPDFDocument(PrintType.Details);
                            IsPrintDlgOpen = false;
                            CommandManager.InvalidateRequerySuggested();
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ShowWarning(LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordSelect", "Please select a record"),
                                    LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"));
                            });
                        }
                        break;
                    case 1:
                        // When no filter has results, nothing is exported and the dialog stays
                        // open; the finally block still re-queries the commands and restores focus
                        // to the options list.
                        if (HasFilterResults)
                        {
                            _ExportPDFDocument(PrintType.SummaryFull);
                            IsPrintDlgOpen = false;
                            CommandManager.InvalidateRequerySuggested();
                        }
                        break;
                }
            }
            finally
            {
                CommandManager.InvalidateRequerySuggested();
                DelayedSetFocusHandler(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Test if the Export PDF can be executed  
        /// </summary>
        private bool ExportPDF_CanExecute(object param)
        {
            return (RecordLoaded || HasFilterResults);
        }

        /// <summary>
        /// Select a picture from a Joint Detail
        /// </summary>       
        private void SelectImage_Execute(object param)
        {
            // The command parameter is expected to be the clicked control, whose DataContext holds
            // the image path string. Any other parameter or DataContext returns without changing
            // the selection.
            Control thisControl = param as Control;

            if (thisControl == null)
            {
                return;
            }

            string imageStr = thisControl.DataContext as string;

            if (imageStr == null)
            {
                return;
            }

            GatorData.SelectedImage = imageStr;
        }

        /// <summary>
        /// Test if the SelectImage_Execute can be executed  
        /// </summary>
        private bool SelectImage_CanExecute(object param)
        {
            return true;
        }

        /// <summary>
        /// Print the image
        /// </summary>
        private void PrintImage_Execute(object param)
        {
            try
            {
                // A parameter that is not a string arrives as null and is passed on unchanged to
                // _PrintPreviewImage. The finally block re-queries the commands even if printing
                // throws.
                string imagePath = param as string;

                _PrintPreviewImage(imagePath);
            }
            finally
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Test if the PrintImage_Execute can be executed  
        /// </summary>
        private bool PrintImage_CanExecute(object param)
        {
            return true;
        }

        /// <summary>
        /// Save the image 
        /// </summary>
        private void SaveImage_Execute(object param)
        {
            try
            {
                // Same pattern as PrintImage_Execute: the path, possibly null, goes straight to
                // _SaveImage, and the commands are re-queried whether or not the save succeeds.
                string imagePath = param as string;

                _SaveImage(imagePath);
            }
            finally
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Test if the SaveImage_Execute can be executed  
        /// </summary>
        private bool SaveImage_CanExecute(object param)
        {
            return true;
        }

        #endregion
    }
}
