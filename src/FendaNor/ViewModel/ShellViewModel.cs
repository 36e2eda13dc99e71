using FendaNor.Common;
using FendaNor.Dialogs;
using FendaNor.Model;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using Ionic.Zip;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace FendaNor.ViewModel
{
    internal partial class ShellViewModel : BaseViewModel, IShellViewModel
    {
        #region Fields

        // Static data
        private static dynamic _inputFile;

        private bool _IsGator;
        private string _GatorFilename;

        // App settings model
        private Settings _AppSettings;

        // Owner settings
        private OwnerSettings _UIOwnerSettings;

        // The print settings as set in the UI
        private UserPrintSettings _UIPrintSettings;
        
        // Window details
        private string _WindowTitle;
        private WindowState _WindowState;

        // App specific settings
        private LanguagesManager _LanguagesManager;
        private List<IDataViewModel> _DataViews;

        // Current model or null
        private IDataViewModel _CurrentDataViewModel;

        private bool _RecordLoaded;

        // Status flags
        private bool _IsBusy;
        /// <summary>
        /// These flags are separate so the UI can show which kind of work is in progress,
        /// independent of the general IsBusy flag.
        /// </summary>
        private bool _IsBusyImporting;
        private bool _IsBusyPreparingLibraryImport;
        private bool _IsBusyPreparingDocuments;

        // Track which folders are unavailable on startup
        private bool _IsUIDisabled = false;

        // Current import progress                
        private string _FileImportCurrentSerial;
        private string _FileImportCurrentWeld;
        /// <summary>
        /// Bulk import outcomes are collected per file into these lists.
        /// </summary>
        private List<string> _FileImportBulkSuccesses;
        private List<string> _FileImportBulkFailures;
        private List<string> _FileImportBulkAlreadyPresents;
        private List<string> _FileImportBulkGPSUpdates;

        // Currently queued up record to import if the user exited during edit mode. Record holds the source metadata directory.
        private string _QueuedFileToImport;

        // Dialog open flags
        private bool _IsPrintDialogOpen;
        private bool _IsPrintSettingsDialogOpen;
        private bool _IsImageDialogOpen;
        private bool _IsFilterDialogOpen;
        private bool _IsCalibrationDialogOpen;
        private bool _IsOwnerDetailsDialogOpen;

        // Record listing and state
        private ObservableCollection<WeldRecordCollection> _AvailableRecordCollection;
        /// <summary>
        /// Kept as its own property rather than read from the collection.
        /// </summary>
        private int _AvailableRecordCount;        

        // Graph Image byte array
        private byte[] _GraphImageByteArray;

        // Selected Image (from Comments > Image library)
        private string _SelectedImage;
        private string _SelectedImageLocation_NoOverlay;
        private string _SelectedImageLocation_WithOverlay;
        private bool _SelectedImageOverlayOption;

        // Printing properties
        private ObservableCollection<PrintOption> _PrintOptions;
        private PrintOption _SelectedPrintOption;
        private ObservableCollection<string> _InstalledPrinters;

        // Calibration records
        private CalibrationRecord _SelectedCalibrationRecord;
        /// <summary>
        /// Filled from SelectedCalibrationRecord whenever that selection changes.
        /// </summary>
        private CalibrationDataModel _CalibrationFullData;

        // Data filtering related
        private RecordFilter _RecordFilter;

        // Toggle when a message is shown to the user
        private bool _UserMessageActive;

        // For PDF page captures
        public SelectedImageDialog SelectedImageDialog;

        // Commands
        private DelegateCommand _MainWindowShownCommand;
        private DelegateCommand _ExitCommand;
        private DelegateCommand _ImportRecordCommand;
        private DelegateCommand _BulkImportRecordCommand;
        private DelegateCommand _ChangeDataViewCommand;

        private DelegateCommand _OpenCalibrationDialogCommand;
        private DelegateCommand _CloseCalibrationDialogCommand;

        private DelegateCommand _OpenPrintDialogCommand;
        private DelegateCommand _PrintPreviewCommand;
        private DelegateCommand _ExportPrintPDFCommand;
        private DelegateCommand _PrintCommand;

        private DelegateCommand _CalibrationPrintPreviewCommand;
        private DelegateCommand _CalibrationExportPrintPDFCommand;
        private DelegateCommand _CalibrationPrintCommand;

        private DelegateCommand _OpenPrintSettingsDialogCommand;
        private DelegateCommand _ConfirmPrintSettingsCommand;
        private DelegateCommand _ClosePrintSettingsDialogCommand;

        private DelegateCommand _ExportExcelCommand;

        private DelegateCommand _SelectImageCommand;
        private DelegateCommand _PrintImageCommand;
        private DelegateCommand _SaveImageCommand;
        private DelegateCommand _ExitImageCommand;

        private DelegateCommand _OpenOwnerDetailsCommand;
        private DelegateCommand _SaveOwnerDetailsCommand;
        private DelegateCommand _ClearOwnerDetailsCommand;
        private DelegateCommand _ImportOwnerLogoCommand;

        private DelegateCommand _ShowUserManualCommand;

        // Command support for the filter functions
        private DelegateCommand _Filter_OpenDialogCommand;
        private DelegateCommand _Filter_CloseDialogCommand;
        private DelegateCommand _Filter_AddSelectionCommand;
        private DelegateCommand _Filter_ClearAllCommand;
        private DelegateCommand _Filter_ClearOneCommand;
        private DelegateCommand _Filter_SetAllCommand;

        #endregion Fields

        #region Properties  

        /// <summary>
        /// The current app settings - persisted for next use
        /// </summary>
        public Settings AppSettings
        {
            get
            {
                // The getter never returns null. If null is assigned, the next read quietly
                // creates a new default Settings without raising a change notification.
                if (_AppSettings == null)
                    _AppSettings = new Settings();

                return _AppSettings;
            }
            set
            {
                if (_AppSettings != value)
                {

                    _AppSettings = value;
                    OnPropertyChanged(() => AppSettings);
                    // Keep properties in sync in the Printing class - this updates the Settings property there
                    Printing.AppSettings = AppSettings;
                }
            }
        }

        /// <summary>
        /// The UI owner settings
        /// </summary>
        public OwnerSettings UIOwnerSettings
        {
            get
            {
                // Same lazy default as AppSettings: never null on read, and a replacement made
                // here raises no notification.
                if (_UIOwnerSettings == null)
                    _UIOwnerSettings = new OwnerSettings();

                return _UIOwnerSettings;
            }
            set
            {
                if (_UIOwnerSettings != value)
                {
                    _UIOwnerSettings = value;
                    OnPropertyChanged(() => UIOwnerSettings);
                }
            }
        }

        /// <summary>
        /// The UI print settings
        /// </summary>
        public UserPrintSettings UIPrintSettings
        {
            get
            {
                // Same lazy default: never null on read, and the replacement raises no
                // notification.
                if (_UIPrintSettings == null)
                    _UIPrintSettings = new UserPrintSettings();

                return _UIPrintSettings;
            }
            set
            {
                if (_UIPrintSettings != value)
                {
                    _UIPrintSettings = value;
                    OnPropertyChanged(() => UIPrintSettings);
                }
            }
        }
        
        /// <summary>
        /// Gets the title of the window.
        /// </summary>
        public string WindowTitle
        {
            get { return this._WindowTitle; }
            set
            {
                if (this._WindowTitle != value)
                {
                    this._WindowTitle = value;
                    this.OnPropertyChanged(() => this.WindowTitle);
                }
            }
        }

        /// <summary>
        /// Get the windows style
        /// </summary>
        public WindowStyle WindowStyle
        {
            get { return this._WindowStyle; }
            set
            {
                if (this._WindowStyle != value)
                {
                    this._WindowStyle = value;
                    this.OnPropertyChanged(() => this.WindowStyle);
                }
            }
        }

        /// <summary>
        /// To restore back from maximised state
        /// </summary>
        public WindowState PreviousWindowState { get; set; }

        /// <summary>
        /// Window state (Maximised, etc)
        /// </summary>
        public WindowState WindowState
        {

            get { return this._WindowState; }
            set
            {

                if (this._WindowState != value)
                {

                    // The old state is captured before it is overwritten, so PreviousWindowState
                    // always holds the state just left, for example Maximized after a change to
                    // Normal. Setting the same value again leaves it untouched.
                    PreviousWindowState = _WindowState;
                    this._WindowState = value;
                    this.OnPropertyChanged(() => this.WindowState);

                    // Raised after the property notification, so handlers see the new WindowState
                    // and the matching PreviousWindowState.
                    WindowStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Resize mode setting
        /// </summary>
        public ResizeMode ResizeMode
        {
            get { return this._ResizeMode; }
            set
            {
                if (this._ResizeMode != value)
                {
                    this._ResizeMode = value;
                    this.OnPropertyChanged(() => this.ResizeMode);
                }
            }
        }

        /// <summary>
        /// Aavailable languages manager
        /// </summary>
        public LanguagesManager LanguagesManager
        {
            get
            {
                // Created on first read, so callers never receive null.
                if (_LanguagesManager == null)
                    _LanguagesManager = new LanguagesManager();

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
        /// The List of Data View models that can be changed
        /// </summary>
        public List<IDataViewModel> DataViews
        {
            get { return this._DataViews; }
            set
            {
                if (this._DataViews != value)
                {
                    this._DataViews = value;
                    this.OnPropertyChanged(() => this.DataViews);
                }
            }
        }

        /// <summary>
        /// The current data view (stored as an interface to reduce couplings / extenable for future model types)
        /// </summary>
        public IDataViewModel CurrentDataViewModel
        {
            get { return this._CurrentDataViewModel; }
            set
            {
                if (this._CurrentDataViewModel != value)
                {
                    this._CurrentDataViewModel = value;
                    this.OnPropertyChanged(() => this.CurrentDataViewModel);
                }
            }
        }

        /// <summary>
        /// Record loaded flag
        /// </summary>
        public bool RecordLoaded
        {
            get
            {
                return this._RecordLoaded;
            }
            set
            {
                if (this._RecordLoaded != value)
                {
                    this._RecordLoaded = value;
                    this.OnPropertyChanged(() => this.RecordLoaded);
                }
            }
        }

        /// <summary>
        /// Busy flag
        /// </summary>
        public bool IsBusy
        {
            get { return this._IsBusy; }
            set
            {
                if (this._IsBusy != value)
                {
                    this._IsBusy = value;
                    this.OnPropertyChanged(() => this.IsBusy);
                }
            }
        }

        /// <summary>
        /// Importing busy flag
        /// </summary>
        public bool IsBusyImporting
        {
            get { return this._IsBusyImporting; }
            set
            {
                if (this._IsBusyImporting != value)
                {
                    this._IsBusyImporting = value;
                    this.OnPropertyChanged(() => this.IsBusyImporting);
                }
            }
        }

        /// <summary>
        /// Preparing library busy flag
        /// </summary>
        public bool IsBusyPreparingLibraryImport
        {
            get { return this._IsBusyPreparingLibraryImport; }
            set
            {
                if (this._IsBusyPreparingLibraryImport != value)
                {
                    this._IsBusyPreparingLibraryImport = value;
                    this.OnPropertyChanged(() => this.IsBusyPreparingLibraryImport);
                }
            }
        }

        /// <summary>
        /// Preparing document busy flag
        /// </summary>
        public bool IsBusyPreparingDocuments
        {
            get { return this._IsBusyPreparingDocuments; }
            set
            {
                if (this._IsBusyPreparingDocuments != value)
                {
                    this._IsBusyPreparingDocuments = value;
                    this.OnPropertyChanged(() => this.IsBusyPreparingDocuments);
                }
            }
        }

        /// <summary>
        /// Set if any paths are not available (UI will not let the user do anything in this condition)
        /// </summary>
        public bool IsUIDisabled
        {
            get { return this._IsUIDisabled; }
            set
            {
                if (this._IsUIDisabled != value)
                {
                    this._IsUIDisabled = value;
                    this.OnPropertyChanged(() => this.IsUIDisabled);
                }
            }
        }

        /// <summary>
        /// File Import - Weld Header: Serial
        /// </summary>
        public string FileImportCurrentSerial
        {
            get { return this._FileImportCurrentSerial; }
            set
            {
                if (this._FileImportCurrentSerial != value)
                {
                    this._FileImportCurrentSerial = value;
                    this.OnPropertyChanged(() => this.FileImportCurrentSerial);
                }
            }
        }

        /// <summary>
        /// File Import - Weld Header: Weld ID
        /// </summary>
        public string FileImportCurrentWeld
        {
            get { return this._FileImportCurrentWeld; }
            set
            {
                if (this._FileImportCurrentWeld != value)
                {
                    this._FileImportCurrentWeld = value;
                    this.OnPropertyChanged(() => this.FileImportCurrentWeld);
                }
            }
        }

        /// <summary>
        /// Set if a record needs to be imported (after exit of the UI from a record in edit mode)
        /// </summary>
        public string QueuedFileToImport
        {
            get { return this._QueuedFileToImport; }
            set
            {
                if (this._QueuedFileToImport != value)
                {
                    this._QueuedFileToImport = value;
                    this.OnPropertyChanged(() => this.QueuedFileToImport);
                }
            }
        }

        /// <summary>
        /// Print dialog open flag
        /// </summary>
        public bool IsPrintDialogOpen
        {
            get { return this._IsPrintDialogOpen; }
            set
            {
                if (this._IsPrintDialogOpen != value)
                {
                    this._IsPrintDialogOpen = value;
                    this.OnPropertyChanged(() => this.IsPrintDialogOpen);
                }
            }
        }

        /// <summary>
        /// Print setting dialog open flag
        /// </summary>
        public bool IsPrintSettingsDialogOpen
        {
            get { return this._IsPrintSettingsDialogOpen; }
            set
            {
                if (this._IsPrintSettingsDialogOpen != value)
                {
                    this._IsPrintSettingsDialogOpen = value;
                    this.OnPropertyChanged(() => this.IsPrintSettingsDialogOpen);
                }
            }
        }

        /// <summary>
        /// Image dialog open flag
        /// </summary>
        public bool IsImageDialogOpen
        {
            get { return this._IsImageDialogOpen; }
            set
            {
                if (this._IsImageDialogOpen != value)
                {
                    this._IsImageDialogOpen = value;
                    this.OnPropertyChanged(() => this.IsImageDialogOpen);
                }
            }
        }

        /// <summary>
        /// Filter dialog open flag
        /// </summary>
        public bool IsFilterDialogOpen
        {
            get { return this._IsFilterDialogOpen; }
            set
            {
                if (this._IsFilterDialogOpen != value)
                {
                    this._IsFilterDialogOpen = value;
                    this.OnPropertyChanged(() => this.IsFilterDialogOpen);
                }
            }
        }

        /// <summary>
        /// Calibration dialog open flag
        /// </summary>
        public bool IsCalibrationDialogOpen
        {
            get { return this._IsCalibrationDialogOpen; }
            set
            {
                if (this._IsCalibrationDialogOpen != value)
                {
                    this._IsCalibrationDialogOpen = value;
                    this.OnPropertyChanged(() => this.IsCalibrationDialogOpen);
                }
            }
        }

        /// <summary>
        /// Owner details dialog open flag
        /// </summary>
        public bool IsOwnerDetailsDialogOpen
        {
            get { return this._IsOwnerDetailsDialogOpen; }
            set
            {
                if (this._IsOwnerDetailsDialogOpen != value)
                {
                    this._IsOwnerDetailsDialogOpen = value;
                    this.OnPropertyChanged(() => this.IsOwnerDetailsDialogOpen);
                }
            }
        }

        /// <summary>
        /// Collection of all records stored in the data directory
        /// </summary>
        public ObservableCollection<WeldRecordCollection> AvailableRecordCollection
        {
            get { return this._AvailableRecordCollection; }
            set
            {
                if (this._AvailableRecordCollection != value)
                {
                    this._AvailableRecordCollection = value;
                    this.OnPropertyChanged(() => this.AvailableRecordCollection);
                    // NoFilterResults is derived from the collection, so it is raised here. This
                    // happens only when the whole collection is replaced, not when items are added
                    // to or removed from the existing ObservableCollection.
                    this.OnPropertyChanged(() => this.NoFilterResults);

                    // Listeners are told after the property notifications, so they read the new
                    // collection and the updated NoFilterResults.
                    AvailableRecordsChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The count of all records stored in the data directory
        /// </summary>
        public int AvailableRecordCount
        {
            get { return this._AvailableRecordCount; }
            set
            {
                if (this._AvailableRecordCount != value)
                {
                    this._AvailableRecordCount = value;
                    this.OnPropertyChanged(() => this.AvailableRecordCount);
                }
            }
        }

        /// <summary>
        /// The record filter setting
        /// </summary>
        public RecordFilter RecordFilter
        {
            get
            {
                return _RecordFilter;
            }
            set
            {
                if (_RecordFilter != value)
                {
                    _RecordFilter = value;
                    OnPropertyChanged(() => RecordFilter);
                    // NoFilterResults also depends on the filter, so it is raised when the filter
                    // object is replaced. Changes made to ActiveFilters inside the current filter
                    // do not pass through this setter.
                    OnPropertyChanged(() => NoFilterResults);

                    // Keep properties in sync in the Printing class - this updates the Settings property there
                    Printing.RecordFilter = RecordFilter;
                    // Printing and ExcelExport are updated here so printouts and spreadsheet
                    // exports apply the same filter as the record list. They are only updated when
                    // the filter reference changes.
                    ExcelExport.RecordFilter = RecordFilter;
                }
            }
        }

        /// <summary>
        /// Set to show a message that no records were found using the filters
        /// </summary>
        public bool NoFilterResults
        {
            get
            {
                // True only when the list is empty and at least one filter is active. An empty
                // store with no filters does not count as "no filter results".
                // AvailableRecordCollection and RecordFilter must both be assigned before this is
                // read.
                if (AvailableRecordCollection.Count == 0 && RecordFilter.ActiveFilters.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Has filter results in visible records
        /// </summary>
        public bool HasFilterResults
        {
            get
            {
                // True only when at least one filter is active and at least one record is still
                // listed. This property is never raised by the setters here, so bindings read it
                // only when they re-query.
                if (RecordFilter.ActiveFilters.Count > 0 && !NoFilterResults)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Return the JPG graph image as a byte array to print
        /// </summary>
        public byte[] GraphImageByteArray
        {
            get
            {
                // Only the two named data views produce a graph image. Any other view returns
                // null, so callers must handle a null array. The image is rendered again on every
                // read, and CurrentDataViewModel must be set before this is read.
                if (CurrentDataViewModel.DVMName == "SolnorixDV" || CurrentDataViewModel.DVMName == "SboxDV")
                    return Helpers.GetJpgImage(CurrentDataViewModel.WeldGraph.GraphPanel, 3, 100);
                else
                    return null;
            }
        }

        /// <summary>
        /// The JPG selected image filename
        /// </summary>
        public string SelectedImage
        {
            get
            {
                return _SelectedImage;
            }
            set
            {
                if (_SelectedImage != value)
                {
                    _SelectedImage = value;
                    OnPropertyChanged(() => SelectedImage);
                }
            }
        }

        /// <summary>
        /// The JPG selected image filename - no Overlay
        /// </summary>
        public string SelectedImageLocation_NoOverlay
        {
            get
            {
                return _SelectedImageLocation_NoOverlay;
            }
            set
            {
                if (_SelectedImageLocation_NoOverlay != value)
                {
                    _SelectedImageLocation_NoOverlay = value;
                    OnPropertyChanged(() => SelectedImageLocation_NoOverlay);
                }
            }
        }

        /// <summary>
        /// The JPG selected image filename - With Overlay
        /// </summary>
        public string SelectedImageLocation_WithOverlay
        {
            get
            {
                return _SelectedImageLocation_WithOverlay;
            }
            set
            {
                if (_SelectedImageLocation_WithOverlay != value)
                {
                    _SelectedImageLocation_WithOverlay = value;
                    OnPropertyChanged(() => SelectedImageLocation_WithOverlay);
                }
            }
        }

        /// <summary>
        /// Option to add overlay
        /// </summary>
        public bool SelectedImageOverlayOption
        {
            get
            {
                return _SelectedImageOverlayOption;
            }
            set
            {
                if (_SelectedImageOverlayOption != value)
                {
                    _SelectedImageOverlayOption = value;
                    // The path is switched before the notifications go out, so bindings reading
                    // SelectedImage on SelectedImageOverlayOption's change already see the
                    // matching file. Toggling with the option on picks the overlay path, and off
                    // picks the plain one. If the chosen location has not been set, SelectedImage
                    // becomes null.
                    SelectedImage = (SelectedImageOverlayOption) ? SelectedImageLocation_WithOverlay : SelectedImageLocation_NoOverlay;
                    OnPropertyChanged(() => SelectedImageOverlayOption);
                    OnPropertyChanged(() => SelectedImage);
                }
            }
        }

        /// <summary>
        /// Get the GMap Control
        /// </summary>
        public GMapControl FilterMap { get; set; }

        /// <summary>
        /// Print options
        /// </summary>
        public ObservableCollection<PrintOption> PrintOptions
        {
            get
            {
                // Created empty on first read, so bindings always get a collection to attach to.
                if (_PrintOptions == null)
                    _PrintOptions = new ObservableCollection<PrintOption>();

                return _PrintOptions;
            }
            set
            {
                if (_PrintOptions != value)
                {
                    _PrintOptions = value;
                    OnPropertyChanged(() => PrintOptions);
                }
            }
        }

        /// <summary>
        /// The selected print option
        /// </summary>
        public PrintOption SelectedPrintOption
        {
            get
            {
                return _SelectedPrintOption;
            }
            set
            {
                if (_SelectedPrintOption != value)
                {
                    _SelectedPrintOption = value;
                    OnPropertyChanged(() => SelectedPrintOption);
                }
            }
        }

        /// <summary>
        /// Installed Printers
        /// </summary>
        public ObservableCollection<string> InstalledPrinters
        {
            get
            {
                if (_InstalledPrinters == null)
                    InstalledPrinters = Printing.GetInstalledPrinters();

                return _InstalledPrinters;
            }
            set
            {
                if (_InstalledPrinters != value)
                {
                    _InstalledPrinters = value;
                    OnPropertyChanged(() => InstalledPrinters);
                }
            }
        }

        /// <summary>
        /// The currently selected (or active) calibration record
        /// </summary>
        public CalibrationRecord SelectedCalibrationRecord
        {
            get
            {
                return _SelectedCalibrationRecord;
            }
            set
            {
                if (_SelectedCalibrationRecord != value)
                {
                    _SelectedCalibrationRecord = value;
                    OnPropertyChanged(() => SelectedCalibrationRecord);

                    // The fetch runs only when the reference actually changes, and only after
                    // listeners have been told about the new selection. Re-selecting the same
                    // record does not refetch.
                    FetchFullCalibrationData();
                }
            }
        }

        /// <summary>
        /// The full calibration data of the selected calibration record
        /// </summary>
        public CalibrationDataModel CalibrationFullData
        {
            get
            {
                return _CalibrationFullData;
            }
            set
            {
                if (_CalibrationFullData != value)
                {
                    _CalibrationFullData = value;
                    OnPropertyChanged(() => CalibrationFullData);
                }
            }
        }

        /// <summary>
        /// True if a User Message is displayed over the UI
        /// </summary>
        public bool UserMessageActive
        {
            get
            {
                return _UserMessageActive;
            }
            set
            {
                if (_UserMessageActive != value)
                {
                    _UserMessageActive = value;
                    OnPropertyChanged(() => UserMessageActive);
                }
            }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Request import of a weld data file record
        /// </summary>
        public ICommand ImportRecordCommand
        {
            get
            {
                if (_ImportRecordCommand == null)
                    _ImportRecordCommand = new DelegateCommand((param) => _ImportRecordCommand_Execute(param), (param) => _ImportRecordCommand_CanExecute(param));
                return _ImportRecordCommand;
            }
        }

        /// <summary>
        /// Import Record Command Execute event handler
        /// </summary>
        /// <param name="param"></param>
        private void _ImportRecordCommand_Execute(object param)
        {
            // The details view is reset before the dialog opens, so it is cleared even if the user
            // cancels.
            ShellResetDetailsView();            

            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Weld Data (*.czip,*.dat,*.bin,*.rdf)|*.czip;*.dat;*.bin;*.rdf;|Mobile Weld Data Packages (*.czip,)|*.czip;*|BIN Files (*.bin)|*.bin;|RDF Files (*.rdf)|*.rdf;",
                Title = "Import file...",
                FilterIndex = 0,
                Multiselect = false,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };

            var result = dlg.ShowDialog();
            
            if (result == true)
            {             
                // The import runs on its own thread so the window stays responsive while it works.
                // IsBackground is false, so the process stays alive until the import ends, even
                // after the window closes or Shutdown is called. The thread ignores its start
                // argument and uses the file name captured from the dialog.
                new Thread((_) => 
                {
                    ImportRecordIntoDB(dlg.FileName, false);
                }) { IsBackground = false }.Start(dlg.FileName);                
            }
        }        

        /// <summary>
        /// Import Record Command CanExecute event handler
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool _ImportRecordCommand_CanExecute(object param)
        {            
            // Imports are blocked while any required path is unavailable on startup.
            return !IsUIDisabled;
        }

        /// <summary>
        /// Exit application command
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                if (_ExitCommand == null)
                    _ExitCommand = new DelegateCommand(() => ExitApplication_Execute());
                return _ExitCommand;
            }
        }

        /// <summary>
        /// Shuts the application down
        /// </summary>
        private void ExitApplication_Execute()
        {            
            // Shutdown ends the dispatcher, but a foreground import thread started by the import
            // commands keeps the process running until it finishes.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Request bulk import of a directory of weld data file records
        /// </summary>
        public ICommand BulkImportRecordCommand
        {
            get
            {
                if (_BulkImportRecordCommand == null)
                    _BulkImportRecordCommand = new DelegateCommand((param) => _BulkImportRecordCommand_Execute(param), (param) => _BulkImportRecordCommand_CanExecute(param));
                return _BulkImportRecordCommand;
            }
        }

        /// <summary>
        /// Bulk Import Record Command Execute event handler
        /// </summary>
        /// <param name="param"></param>
        private void _BulkImportRecordCommand_Execute(object param)
        {
            // As with single-file import, the details view is cleared before the folder picker
            // opens, including when the user cancels.
            ShellResetDetailsView();

            using (var dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog())
            {
                dlg.Title = "Import folder...";
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlg.Multiselect = false;
                dlg.IsFolderPicker = true;

                var result = dlg.ShowDialog();
                if (result == CommonFileDialogResult.Ok)
                {
                    // Same foreground-thread pattern as the single-file import. Here the chosen
                    // folder path is passed as the thread start argument, so
                    // BulkImportRecordsIntoDB receives it as an object. The path is read before
                    // the using block disposes the dialog.
                    new Thread(BulkImportRecordsIntoDB) { IsBackground = false }.Start(dlg.FileName);
                }
            }
        }

        /// <summary>
        /// Bulk Import Record Command CanExecute event handler
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool _BulkImportRecordCommand_CanExecute(object param)
        {            
            // Same rule as single-file import: blocked while the UI is disabled.
            return !IsUIDisabled;
        }

        /// <summary>
        /// User request to change tabbed view
        /// </summary>
        public ICommand ChangeDataViewCommand
        {
            get
            {
                if (this._ChangeDataViewCommand == null)
                    this._ChangeDataViewCommand = new DelegateCommand((param) => this._ChangeDataViewCommand_Execute(param));
                return this._ChangeDataViewCommand;
            }
        }

        /// <summary>
        /// ChangeDataView Command Execute
        /// </summary>
        /// <param name="param"></param>
        private void _ChangeDataViewCommand_Execute(object param)
        {
            // A parameter that is not an IDataViewModel reaches ChangeViewModel as null.
            ChangeViewModel(param as IDataViewModel);
            // Changing the data view does not trigger WPF's usual command re-query. This forces
            // every CanExecute, such as the graph- and record-dependent commands, to be evaluated
            // again against the new view.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Request to open the calibration dialog
        /// </summary>
        public ICommand OpenCalibrationDialogCommand
        {
            get
            {
                if (_OpenCalibrationDialogCommand == null)
                    _OpenCalibrationDialogCommand = new DelegateCommand((param) => OpenCalibrationDialog_Execute(param), (param) => OpenCalibrationDialog_CanExecute(param));
                return _OpenCalibrationDialogCommand;
            }
        }

        /// <summary>
        /// Open Calibration Dialog event handler 
        /// </summary>
        /// <param name="param"></param>
        private void OpenCalibrationDialog_Execute(object param)
        {
            // The selection is cleared first because setting SelectedCalibrationRecord calls
            // FetchFullCalibrationData when the value changes. Assigning the empty model
            // afterwards means the dialog always opens blank, whatever the fetch left behind.
            SelectedCalibrationRecord = null;
            CalibrationFullData = new CalibrationDataModel();
            IsCalibrationDialogOpen = true;
        }

        /// <summary>
        /// Open Calibration Dialog CanExecute event handler
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool OpenCalibrationDialog_CanExecute(object param)
        {
            // The calibration dialog needs at least one record visible in the current list, and is
            // also blocked while the UI is disabled.
            return !IsUIDisabled && (!NoFilterResults && AvailableRecordCollection.Count != 0);
        }

        /// <summary>
        /// Request to close the calibration dialog
        /// </summary>
        public ICommand CloseCalibrationDialogCommand
        {
            get
            {
                if (_CloseCalibrationDialogCommand == null)
                    _CloseCalibrationDialogCommand = new DelegateCommand((param) => CloseCalibrationDialogCommand_Execute(param));
                return _CloseCalibrationDialogCommand;
            }
        }

        /// <summary>
        /// Close Calibration Dialog event handler 
        /// </summary>
        /// <param name="param"></param>
        private void CloseCalibrationDialogCommand_Execute(object param)
        {
            // Only the open flag is cleared. The selected record and loaded calibration data stay
            // until the dialog is opened again, which resets them.
            IsCalibrationDialogOpen = false;
        }

        /// <summary>
        /// Request to open the print dialog
        /// </summary>
        public ICommand OpenPrintDialogCommand
        {
            get
            {
                if (_OpenPrintDialogCommand == null)
                    _OpenPrintDialogCommand = new DelegateCommand((param) => OpenPrintDialog_Execute(param), (param) => OpenPrintDialog_CanExecute(param));
                return _OpenPrintDialogCommand;
            }
        }

        #endregion Commands
    }
}
