/*
 * Sets up the main application view model: construction, settings loading, grid sorting and the
 * fonts used for PDF and print output. The constructor turns the relative folder and file names
 * held in Globals into absolute paths under the user's Application Data folder or the install
 * folder, and rewrites those Globals values in place. It creates any missing folders, writes a
 * default settings file if none exists, loads the UI languages and empties the temp folder. Init
 * must run after the constructor, because it reads the resolved settings path and the mobile
 * import folder. Init loads or restores the settings and then builds the DAT index lookup by
 * scanning that folder.
 */
namespace FendaNor.ViewModels
{
    using Common;
    using Contracts;
    using Dialogs;
    using Microsoft.Win32;
    using Model;
    using Services;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Views;
    using PdfSharp.Pdf;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System.Windows.Media;
    using System.Windows.Ink;
    using System.Windows.Controls;

    public partial class ApplicationViewModel : BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    {
        #region Attributes

        private string _FlowDirection = "LeftToRight";
        private WindowStyle _WindowStyle = WindowStyle.ThreeDBorderWindow;
        private ResizeMode _ResizeMode = ResizeMode.CanResizeWithGrip;

        private string _PreviousSourceDirectory = "";

        private string _FileName = "";

        #endregion

        /// <summary>
        /// Sorts the weld records by one column. The param must be a Dictionary of column name to
        /// direction, and only its first entry is used. The sorted result is a new
        /// ObservableCollection that replaces DataFile.Records, so the old instance is not
        /// reordered in place. For example, {"Voltage": Descending} puts the record with the
        /// highest Voltage first. A param of any other type throws InvalidCastException here,
        /// before the try block.
        /// </summary>
        public void SortCommand_Execute(object param)
        {
            // An empty dictionary gives a default pair with a null Key. No branch below matches
            // it, so the records are assigned back unchanged.
            KeyValuePair<string, ListSortDirectionEx> _Sorting = ((Dictionary<string, ListSortDirectionEx>)param).FirstOrDefault();

            ListSortDirectionEx _Direction = _Sorting.Value;

            // This starts as the current collection, so an unknown key or a direction other than
            // Ascending or Descending leaves the records as they were.
            ObservableCollection<WeldRecord> _Collection = WeldData.DataFile.Records;

            try
            {
                if (_Sorting.Key == "Weld")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            // OrderBy is a stable sort, so records with equal Weld values keep
                            // their current relative order. This holds for every branch below.
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.Weld).ToList());
                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.Weld).ToList());
                            break;
                    }
                }
                else if (_Sorting.Key == "Record")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.Record).ToList());
                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.Record).ToList());
                            break;
                    }
                }
                else if (_Sorting.Key == "DateTime")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.DateTime).ToList());
                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.DateTime).ToList());
                            break;
                    }
                }
                else if (_Sorting.Key == "Operator")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.Operator).ToList());
                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.Operator).ToList());
                            break;
                    }
                }
                else if (_Sorting.Key == "Voltage")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.Voltage).ToList());
                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.Voltage).ToList());
                            break;
                    }
                }
                else if (_Sorting.Key == "Duration")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.Duration).ToList());
                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.Duration).ToList());
                            break;
                    }
                }
                else if (_Sorting.Key == "Status")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.Status).ToList());
                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.Status).ToList());
                            break;
                    }
                }
                else if (_Sorting.Key == "Fitting")
                {
                    switch (_Direction)
                    {
                        case ListSortDirectionEx.Ascending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderBy(o => o.Fitting).ToList());

                            break;

                        case ListSortDirectionEx.Descending:
                            _Collection = new ObservableCollection<WeldRecord>(_Collection.OrderByDescending(o => o.Fitting).ToList());
                            break;
                    }
                }
            }
            finally
            {
                // This assignment runs whether or not a sort succeeded. If a key selector or
                // comparison throws, _Collection still holds the original collection, and that is
                // what gets written back before the exception propagates.
                WeldData.DataFile.Records = _Collection;
            }
        }

        /// <summary>
        /// Sorting is enabled only when there is at least one record. A null WeldData or a null
        /// Records collection disables it.
        /// </summary>
        public bool SortCommand_CanExecute(object param)
        {
            return WeldData != null
                && WeldData.DataFile.Records != null
                && WeldData.DataFile.Records.Count() > 0;
        }

        #region Database Columns On/Off

        int weldnum = 2;
        int datetime = 2;
        int location = 2;
        int op = 2;
        int jobref = 2;
        int ecu = 2;
        int datamode = 2;
        int coolingtime = 2;
        int actualcoolingtime = 2;
        int weldingtime = 2;
        int actualweldingtime = 2;
        int resistance = 2;
        int clampedscraped = 2;
        int volt = 2;
        int energy = 2;
        int status = 2;
        int temp = 2;
        int trace1 = 2;
        int trace2 = 2;
        int trace3 = 2;
        int manufacturer = 2;
        int opbadge = 2;
        int barcode = 2;
        int latitude = 2;
        int longitude = 2;
        int fitting = 2;
        int header = 1;
        #endregion


        #region PDF Formatting

        /// <summary>
        /// These iTextSharp fonts are built once per view model and shared by the PDF-writing code.
        /// </summary>
        Font sub = new Font(FontFactory.GetFont("Lucia Sans", 12, Font.BOLD, BaseColor.BLACK));
        Font lucia_23 = new Font(FontFactory.GetFont("Lucia Sans", 23, BaseColor.BLACK));

        #endregion




        #region Print Formats

        /// <summary>
        /// Readonly fixes which StringFormat instances these fields point to, but their alignment
        /// properties can still be changed after creation.
        /// </summary>
        readonly System.Drawing.StringFormat Align_Centre = new System.Drawing.StringFormat();
        readonly System.Drawing.StringFormat Align_Far = new System.Drawing.StringFormat();

        readonly System.Drawing.Font ar_7_reg = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Regular);
        readonly System.Drawing.Font ar_7_bol = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Despite the 9 in the name, this pair is 8 pt Arial, the same size as the lg_ar_8 pair
        /// below.
        /// </summary>
        readonly System.Drawing.Font ar_9_reg = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);
        readonly System.Drawing.Font ar_9_bol = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Bold);
        readonly System.Drawing.Font imgOvr_reg = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
        readonly System.Drawing.Font imgOvr_bol = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);

        readonly System.Drawing.Font lg_ar_6_reg = new System.Drawing.Font("Arial", 6, System.Drawing.FontStyle.Regular);
        readonly System.Drawing.Font lg_ar_6_bol = new System.Drawing.Font("Arial", 6, System.Drawing.FontStyle.Bold);
        readonly System.Drawing.Font lg_ar_8_reg = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);
        readonly System.Drawing.Font lg_ar_8_bol = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Bold);


        #endregion

        #region constructor

        /// <summary>
        /// Field initializers run before the constructor body. This font file is therefore loaded
        /// from the Fonts folder under the install directory before any folder setup below. It is
        /// embedded into PDFs (third argument true) using the CP1252 encoding.
        /// </summary>
        iTextSharp.text.pdf.BaseFont lucia_font = iTextSharp.text.pdf.BaseFont.CreateFont(
            System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fonts", "l_10646.ttf"),
            iTextSharp.text.pdf.BaseFont.CP1252, true);

        iTextSharp.text.pdf.BaseFont credits_font = iTextSharp.text.pdf.BaseFont.CreateFont(BaseFont.COURIER, iTextSharp.text.pdf.BaseFont.CP1252, true);

        Font ar_reg_6 = new Font(FontFactory.GetFont("Arial", 6, BaseColor.BLACK));
        Font ar_bol_6 = new Font(FontFactory.GetFont("Arial", 6, Font.BOLD, BaseColor.BLACK));
        Font cour_new_8 = new Font(FontFactory.GetFont(FontFactory.COURIER, 7, BaseColor.GRAY));

        string[] _ShortLangs = { "ar-SA", "en-AU", "en-GB", "fa-IR", "se-NO", "sk-SK", "sv-SE", "zh-CN" };





        /// <summary>
        /// Each path in Globals is combined onto its current value and stored back. The constructor
        /// therefore expects those values to still hold their unqualified names when it starts. A
        /// second construction would combine them again.
        /// </summary>
        public ApplicationViewModel(
            Dispatcher dispatcher,
            ApplicationViewModel appVM)
            : base(dispatcher, appVM)
        {
            // The title is set before any paths are resolved. If FileName is blank at this point,
            // the title holds only the app name and version.
            this.SetWindowTitle();

            //  Append to "Application Data" folder directory...
            Globals.OBVARA_APPDATA_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Globals.OBVARA_APPDATA_FOLDER);
            // Everything else per user, such as logs, settings, the library and temp files, is
            // placed under this Application Data folder.
            if (!Directory.Exists(Globals.OBVARA_APPDATA_FOLDER)) { Directory.CreateDirectory(Globals.OBVARA_APPDATA_FOLDER); }

            string _LogDirectory = Path.Combine(Globals.OBVARA_APPDATA_FOLDER, "Logs");
            if (!Directory.Exists(_LogDirectory)) { Directory.CreateDirectory(_LogDirectory); }

            // Only the file-name part of the configured log path is kept. Whatever directory it
            // had is replaced by the Logs folder created just above.
            Globals.DEFAULT_SYSTEM_LOG = Path.Combine(_LogDirectory, Path.GetFileName(Globals.DEFAULT_SYSTEM_LOG));

            // Unlike the other folders, language files live beside the executable, not under
            // Application Data.
            Globals.LANGUAGE_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Globals.LANGUAGE_PATH);

            //  If the language directory does not exist, create it
            if (!Directory.Exists(Globals.LANGUAGE_PATH)) { Directory.CreateDirectory(Globals.LANGUAGE_PATH); }

            Globals.DEF_SETTINGS_DIRECTORY = Path.Combine(Globals.OBVARA_APPDATA_FOLDER, "Settings");
            if (!Directory.Exists(Globals.DEF_SETTINGS_DIRECTORY)) { Directory.CreateDirectory(Globals.DEF_SETTINGS_DIRECTORY); }

            // The USB, mobile and FEL import folders are all nested inside this library folder, so
            // it must be resolved before them.
            Globals.LIBRARY_FOLDER = Path.Combine(Globals.OBVARA_APPDATA_FOLDER, Globals.LIBRARY_FOLDER);
            if (!Directory.Exists(Globals.LIBRARY_FOLDER)) { Directory.CreateDirectory(Globals.LIBRARY_FOLDER); }

            Globals.USB_IMPORT_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.USB_IMPORT_FOLDER);
            if (!Directory.Exists(Globals.USB_IMPORT_FOLDER)) { Directory.CreateDirectory(Globals.USB_IMPORT_FOLDER); }
            Globals.MOBILE_IMPORT_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.MOBILE_IMPORT_FOLDER);
            if (!Directory.Exists(Globals.MOBILE_IMPORT_FOLDER)) { Directory.CreateDirectory(Globals.MOBILE_IMPORT_FOLDER); }

            // The DAT index file sits inside the mobile import folder, so this path is only valid
            // after that folder has been resolved.
            DAT_INDEX_FILE = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, DAT_INDEX_FILE);

            Globals.FEL_FILE_IMPORT_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.FEL_FILE_IMPORT_FOLDER);
            if (!Directory.Exists(Globals.FEL_FILE_IMPORT_FOLDER)) { Directory.CreateDirectory(Globals.FEL_FILE_IMPORT_FOLDER); }

            Globals.LogDebug(string.Format("DEF_SETTINGS_DIRECTORY = {0}", Globals.DEF_SETTINGS_DIRECTORY));
            if (!Directory.Exists(Globals.DEF_SETTINGS_DIRECTORY)) { Directory.CreateDirectory(Globals.DEF_SETTINGS_DIRECTORY); }

            // The settings file name is resolved against the settings directory created above.
            Globals.APP_SETTINGS = Path.Combine(Globals.DEF_SETTINGS_DIRECTORY, Globals.APP_SETTINGS);

            // Writing defaults when the file is missing gives the language lookup below a file to
            // import. It also means Init, which runs afterwards, normally takes its load branch.
            if (!File.Exists(Globals.APP_SETTINGS))
            {
                XMLHelpers.ExportToXML(GetDefaultSettings(), Globals.APP_SETTINGS);
            }

            Globals.LogDebug(string.Format("LANGUAGE_PATH = {0}", Globals.LANGUAGE_PATH));
            if (!Directory.Exists(Globals.LANGUAGE_PATH)) { Directory.CreateDirectory(Globals.LANGUAGE_PATH); }

            // Any failure in language setup is logged and reported in a message box shown through
            // the UI dispatcher. Construction then continues, with SelectedLanguage left as it
            // was.
            try
            {
                this.LabelsProvider = new LabelsProvider();

                this.TryLoadUILanguages();

                Settings _TempSettings = new Settings();
                _TempSettings = (Settings)XMLHelpers.ImportFromXML(typeof(Settings), Globals.APP_SETTINGS);

                // The language is taken from the settings file read just above, not from the
                // AppSettings property, which Init loads later.
                this.SelectedLanguage = this.GetSettingsLanguage(_TempSettings);
            }
            catch (Exception ex)
            {
                Globals.LogError(string.Format("Labels Provider initialization failed. Error: {0}", ex.Message));

                base.Dispatcher.Invoke(() =>
                {
                    Globals.MessageBox.Show(string.Format("Language initialization failed.\n\nError: {0}", ex.Message), "Error", MessageButton.OK, MessageBoxPageImage.Error);
                });
            }

            // The temp folder is resolved under Application Data and emptied on every start.
            Globals.TEMP_FOLDER = Path.Combine(Globals.OBVARA_APPDATA_FOLDER, Globals.TEMP_FOLDER);

            try
            {
                Helpers.TryCleanDirectory(Globals.TEMP_FOLDER, true);

                // The folder is recreated in case cleaning removed it. Any failure in this step is
                // only logged and does not stop construction.
                if (!Directory.Exists(Globals.TEMP_FOLDER)) { System.IO.Directory.CreateDirectory(Globals.TEMP_FOLDER); }
            }
            catch (Exception ex)
            {
                Globals.LogError(string.Format("Cleaning of the TEMP directory in {0} failed. Error: {1}.", Globals.TEMP_FOLDER, ex.Message));
            }

        }

        #endregion

        /// <summary>
        /// Builds the window title from Globals.WindowTitleFormat with the app name and version.
        /// When a file is open, only its name is appended. For example, a FileName of
        /// C:\data\site1.fel yields "&lt;title&gt; - [site1.fel]".
        /// </summary>
        private void SetWindowTitle()
        {
            this.WindowTitle = string.Format(Globals.WindowTitleFormat, Globals.AppName, Globals.Version);

            if (!string.IsNullOrWhiteSpace(this.FileName))
            {
                this.WindowTitle = string.Format("{0} - [{1}]", this.WindowTitle, Path.GetFileName(this.FileName));
            }
        }

        /// <summary>
        /// Loads the settings file, or creates it with defaults if it is missing, and then builds
        /// the index lookups. Both failure branches log the error and show a dialog with translated
        /// text, so LabelsProvider must already exist; the constructor creates it. Neither failure
        /// stops Init. A failed save keeps the defaults in memory, and a failed load falls back to
        /// defaults.
        /// </summary>
        public void Init()
        {
            //  If file does not exist, use default settings and serialize them to file
            if (!File.Exists(Globals.APP_SETTINGS))
            {
                this.AppSettings = GetDefaultSettings();

                try
                {
                    this.SaveSettings();
                }
                catch (Exception ex)
                {
                    Globals.LogError(string.Format("Saving App settings failed. {0}", ex.Message));

                    base.Dispatcher.Invoke(() =>
                        {
                            Globals.MessageBox.ShowDialog(this.LabelsProvider.GetLabelTranslation("TText005", "Saving settings failed.\nPlease check the error log."), this.LabelsProvider.GetLabelTranslation("TError", "Error"), MessageButton.Cancel, MessageBoxPageImage.Error);
                        });
                }
            }
            else
            {
                try
                {
                    //  Load settings and notify listeners of the MRU files
                    this.LoadSettings();

                    // Listeners are told about the MRU list only after a successful load. They are
                    // not notified in the default-settings branch.
                    if (OnAppendMRUFiles != null)
                    {
                        OnAppendMRUFiles(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    Globals.LogError(string.Format("Loading App settings failed. {0}", ex.Message));

                    base.Dispatcher.Invoke(() =>
                    {
                        Globals.MessageBox.ShowDialog(this.LabelsProvider.GetLabelTranslation("TText006", "Saving settings failed.\nPlease check the error log."), this.LabelsProvider.GetLabelTranslation("TError", "Error"), MessageButton.Cancel, MessageBoxPageImage.Error);
                    });

                    // Defaults replace whatever LoadSettings may have partly set before it failed.
                    this.AppSettings = GetDefaultSettings();
                }
            }

            // The lookups are built on both branches and outside any try block. A failure while
            // scanning the import folder therefore propagates out of Init.
            DATIndexLookup = CreateDATIndexLookupFile();

            RDFIndexLookup = CreateRDFIndexLookupFile();
        }

        #region Lookup Files

        /// <summary>
        /// Groups every .dat file under the mobile import folder, including subfolders, by the box
        /// serial number read from its contents. For example, a.dat and b.dat from box 123 and
        /// c.dat from box 456 give two records: 123 with [a.dat, b.dat] and 456 with [c.dat]. Each
        /// file is read fully into memory and parsed. Nothing here catches exceptions, so one
        /// unreadable file ends the whole scan.
        /// </summary>
        private static List<DATIndexRecord> CreateDATIndexLookupFile()
        {
            List<DATIndexRecord> _DATIndexLookup = new List<DATIndexRecord>();

            foreach (string _File in Directory.GetFiles(Globals.MOBILE_IMPORT_FOLDER, "*.dat", SearchOption.AllDirectories))
            {
                byte[] _Buffer = File.ReadAllBytes(_File);
                DATFile _DAT = DATFile.Create(_Buffer);
                // Existing groups are searched one by one, so each file costs a pass over the
                // groups found so far.
                DATIndexRecord _Existing = _DATIndexLookup.Where(w => w.BoxSerialNumber == _DAT.Box.SerialNumber).FirstOrDefault();

                if (_Existing == null)
                {
                    _Existing = new DATIndexRecord();
                    _Existing.BoxSerialNumber = _DAT.Box.SerialNumber;
                    _Existing.DATFiles = new List<string>();
                    _Existing.DATFiles.Add(_File);

                    _DATIndexLookup.Add(_Existing);
                }
                else
                {
                    _Existing.DATFiles.Add(_File);
                    // Duplicates are removed after each add, so a path is never listed twice for
                    // the same box.
                    _Existing.DATFiles = _Existing.DATFiles.Distinct().ToList();
                }
            }

            return _DATIndexLookup;
        }

        /// <summary>
        /// Reads a previously saved index back from XML. It depends on the constructor having
        /// already made DAT_INDEX_FILE an absolute path inside the mobile import folder.
        /// </summary>
        private static List<DATIndexRecord> LoadDATIndexLookupFile()
        {
            return (List<DATIndexRecord>)XMLHelpers.ImportFromXML(typeof(List<DATIndexRecord>), DAT_INDEX_FILE);
        }

        #endregion
    }
}
