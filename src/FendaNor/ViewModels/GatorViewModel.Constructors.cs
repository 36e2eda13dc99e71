/*
 * Backs a viewer window for weld records kept in a SQLite database. It builds the window's
 * constructors, its filter and preview commands, its shutdown and settings handling, and a table
 * that maps database column names to translated export headings. Both constructors check the
 * database first, then create the data model, collection and filter, and load window settings. The
 * second constructor also imports a named file before it fills the tree view. Each filter command
 * changes GatorFilter, calls _FillTreeView and clears RecordLoaded so the visible tree matches the
 * filters. Close removes the record-selection handler that a constructor added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using FendaNor.Common;
using static FendaNor.Common.MessageBoxCommon;
using FendaNor.Dialogs;
using FendaNor.Model;

using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

using NPOI.SS.UserModel;

using WindowStyle = System.Windows.WindowStyle;
using FontStyle = System.Drawing.FontStyle;

namespace FendaNor.ViewModels
{
    public partial class GatorViewModel : BaseViewModel, IGatorViewModel, IWindow
    {
        /// <summary>
        /// Starts as a single-border window; this default holds for every instance until something
        /// assigns a new style.
        /// </summary>
        private WindowStyle _WindowStyle = WindowStyle.SingleBorderWindow;

        /// <summary>
        /// Starts empty; the second constructor sets it through FileName to the file it imports,
        /// and Close sets it back to empty.
        /// </summary>
        private string _FileName = "";


        #region Excel Export
        /// <summary>
        /// Worked out once per instance from Globals.SQL_FOLDER when the object is built, so a
        /// later change to that folder value does not move this path.
        /// </summary>
        private string _DATABASE_FILEPATH = Path.Combine(Globals.SQL_FOLDER, "WeldRecords.sqlite");

        /// <summary>
        /// The three StringFormat objects are created once per instance and kept for its whole
        /// life, rather than being made again at each use.
        /// </summary>
        readonly StringFormat Align_Centre = new StringFormat();
        readonly StringFormat Align_Far = new StringFormat();
        readonly StringFormat Align_Near = new StringFormat();

        /// <summary>
        /// Each font here is created once per instance and kept for its whole life; the names give
        /// the face, point size and weight, so ar_7_bol is Arial 7 pt bold.
        /// </summary>
        readonly Font ar_7_reg = new Font("Arial", 7, FontStyle.Regular);
        readonly Font ar_7_bol = new Font("Arial", 7, FontStyle.Bold);
        readonly Font ar_8_reg = new Font("Arial", 8, FontStyle.Regular);
        readonly Font ar_8_bol = new Font("Arial", 8, FontStyle.Bold);

        /// <summary>
        /// These fonts use the same face and weights as the group above but carry the lg_ prefix,
        /// so those members can be sized apart from the ar_ set.
        /// </summary>
        readonly Font lg_ar_6_reg = new Font("Arial", 6, FontStyle.Regular);
        readonly Font lg_ar_6_bol = new Font("Arial", 6, FontStyle.Bold);

        /// <summary>
        /// These match ar_8_reg and ar_8_bol in face, size and weight but are separate objects, so
        /// they can be changed without affecting the ar_ set.
        /// </summary>
        readonly Font lg_ar_8_reg = new Font("Arial", 8, FontStyle.Regular);
        readonly Font lg_ar_8_bol = new Font("Arial", 8, FontStyle.Bold);
        /// <summary>
        /// A fixed list of eight culture codes, each written as language-region.
        /// </summary>
        private string[] _ShortLangs = { "ar-SA", "en-AU", "en-GB", "fa-IR", "se-NO", "sk-SK", "sv-SE", "zh-CN" };

        /// <summary>
        /// Each unit string starts with a space so it can be added straight after a number, for
        /// example "12.5" + unitBar gives "12.5 bar" and "210" + unitDegC gives "210 °C".
        /// </summary>
        readonly string unitBar = " bar";
        readonly string unitSecs = " s";
        readonly string unitDegC = " °C";
        readonly string unitMicM = " μm";

        /// <summary>
        /// The checked and unchecked box characters; a true or false value can be shown as a single
        /// character by picking one of these two.
        /// </summary>
        string tickBox = "☑";
        string emptyBox = "☐";

        /// <summary>
        /// Maps each column name to its heading. The labels are looked up when the instance is
        /// built, so they use the language active at that moment, and a later language change does
        /// not reach an existing instance. Composite headings join two labels with one space:
        /// "LTarget" and "LHeaterTemperature" give a heading such as "Target Heater Temperature".
        /// If the first label comes back empty, the result starts with a stray space. Keys paired
        /// with "" get no heading from this table. Every key must be unique, because a collection
        /// initializer calls Add, and a repeated key throws ArgumentException while the object is
        /// being built.
        /// </summary>
        Dictionary<string, string> GATORColumnTranslationLookup = new Dictionary<string, string>()
        {
            {"SEQNO", "" },
            {"UnitType","" },
            #region 
            {"SerialNumber", LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "") },
            {"Weather", "" },
            {"Ground", "" },
            {"Earth", "" },
            {"Wind", "" },
            {"DigDepth", "" },
            {"Altitude", "" },
            {"ServiceDate", "" },
            {"ServiceMonth", "" },
            {"ServiceYear", "" },
            {"ServiceDueDate", LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueDate", "") },
            {"ServiceDueJoint", LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueJoint", "") },
            {"ServiceFlag", LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceRequired", "") },
            {"PowerFail", "" },
            {"ISO12176Operator", "" },
            {"ISO12176Traceability", "" },
            {"CoilPipe", LanguagesManager.LabelsProvider.GetLabelTranslation("LCoilPipe", "") },
            {"AmbTempError", "" },
            {"IntTempError", "" },
            {"ExtrapolatedData", LanguagesManager.LabelsProvider.GetLabelTranslation("LExtrapolatedData", "") },
            {"DummyJoint", LanguagesManager.LabelsProvider.GetLabelTranslation("LDummyJoint", "") },
            {"DualPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LDualPressure", "") },
            {"FinalBeadOK", LanguagesManager.LabelsProvider.GetLabelTranslation("LFinalBeadOK", "") },
            #endregion

            #region Target Data
            {"TargetHeaterTemperature", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget","") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LHeaterTemperature", "")  },
            {"TargetBeadPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPressure", "") },
            {"TargetBeadDistance", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadDistance", "") },
            {"TargetBeadPIT", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPIT", "") },
            {"TargetBeadTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadTime", "") },
            {"TargetExpansionTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionTime", "") },
            {"TargetExpansionDistance", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionDistance", "") },
            {"TargetSoakTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakTime", "") },
            {"TargetSoakPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakPressure", "") },
            {"TargetFusionPIT", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPIT", "") },
            {"TargetFusionTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionTime", "") },
            {"TargetFusionPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPressure", "") },
            {"TargetCoolTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolTime", "") },
            {"TargetCoolPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolPressure", "") },
            {"TargetSecondaryCoolTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecondaryCoolTime", "") },
            {"TargetSecondaryCoolPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecondaryCoolPressure", "") },
            {"TargetDwellTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDwellTime", "") },
            #endregion

            #region Achieved Data
            {"AchievedHeaterTemperature", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved","") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LHeaterTemperature", "") },
            {"AchievedBeadPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPressure", "") },
            {"AchievedBeadDistance", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadDistance", "") },
            {"AchievedBeadPIT", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPIT", "") },
            {"AchievedBeadTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadTime", "") },
            {"AchievedExpansionTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionTime", "") },
            {"AchievedExpansionDistance", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionDistance", "") },
            {"AchievedSoakTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakTime", "") },
            {"AchievedSoakPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakPressure", "") },
            {"AchievedFusionPIT", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPIT", "") },
            {"AchievedFusionTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionTime", "") },
            {"AchievedFusionPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPressure", "") },
            {"AchievedCoolTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolTime", "") },
            {"AchievedCoolPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolPressure", "") },
            {"AchievedSecondaryCoolTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecondaryCoolTime", "") },
            {"AchievedSecondaryCoolPressure", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecondaryCoolPressure", "") },
            {"AchievedDwellTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDwellTime", "") },
            {"DynamicDrag", LanguagesManager.LabelsProvider.GetLabelTranslation("LDynamic", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDrag", "") },
            {"PeakDrag", LanguagesManager.LabelsProvider.GetLabelTranslation("LPeak", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDrag", "") },

            #endregion

            #region Environment Data
            {"AmbientTemp", "" },
            {"InternalTemp", "" },
            #endregion

            #region Other Data
            {"HeaterTolerance", LanguagesManager.LabelsProvider.GetLabelTranslation("LHeaterTolerance", "") },

            {"Pipe1Material", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial", "") },
            {"Pipe1Colour", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "") },
            {"Pipe1Component", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LComponent", "") },
            {"Pipe1Length", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LLength", "") },
            {"Pipe1ActualDiameter", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "") },
            {"Pipe1ActualSDR", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "") },

            {"Pipe2Material", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial", "") },
            {"Pipe2Colour", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "") },
            {"Pipe2Component", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LComponent", "") },
            {"Pipe2Length", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LLength", "") },
            {"Pipe2ActualDiameter", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "") },
            {"Pipe2ActualSDR", LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2", "") + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "") },
            {"Pipe1Batch", "" },
            {"Pipe2Batch", "" },
            {"ChassisType", LanguagesManager.LabelsProvider.GetLabelTranslation("LChassisType", "") },
            {"WeldingStandard", LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldingStandard", "") },
            {"Operator", LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "") },
            {"Location", LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation", "") },
            {"Optional1", LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional1", "") },
            {"Optional2", LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional2", "") },
            {"Optional3", LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional3", "") },
            {"Project", LanguagesManager.LabelsProvider.GetLabelTranslation("LProject", "") },
            {"ProjectJointNumber", LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo", "") },
            {"WeldNumber", LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber", "") },
            {"JointStatus", LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStatus", "") },
            {"WeldDateTime", LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldDateTime", "") },
            {"WeldTime", "" },
            {"WeldDate", "" },
            {"Latitude", LanguagesManager.LabelsProvider.GetLabelTranslation("LLatitude", "") },
            {"Longitude", LanguagesManager.LabelsProvider.GetLabelTranslation("LLongitude", "") },
            {"LatitudeOriginal", "" },
            {"LongitudeOriginal", "" },
            {"SoftwareVersion", LanguagesManager.LabelsProvider.GetLabelTranslation("LSoftwareVersion", "") },
            {"SourceFile", "" },
            {"GPSUpdateFile", "" },
            #endregion
        };

        #endregion

        #region Command
        /// <summary>
        /// Clearing SelectedImage is the only thing this command does; anything bound to the
        /// selected image sees null after it runs.
        /// </summary>
        private void ClosePreview_Execute(object param)
        {
            GatorData.SelectedImage = null;
        }
        /// <summary>
        /// Always returns true, so this command and the others below that also return true are
        /// never disabled by WPF's CanExecute check.
        /// </summary>
        private bool ClosePreview_CanExecute(object param)
        {
            return true;
        }

        // Called when the filter button is clicked
        private void OpenFilters_Execute(object param)
        {
            //// Clear the detail view
            ResetDetailsView?.Invoke(this, EventArgs.Empty);
            // The details-view reset is raised before the dialog opens, so handlers clear the
            // details first. The null-conditional call skips the reset when no handler is
            // attached.
            IsFilterDlgOpen = true;
        }
        private bool OpenFilters_CanExecute(object param)
        {
            return true;
        }
        private void CloseFilters_Execute(object param)
        {
            // CloseFilters and ConfirmFilters do the same thing here: each only sets
            // IsFilterDlgOpen to false. Neither one applies or discards any staged filter.
            IsFilterDlgOpen = false;
        }
        private bool CloseFilters_CanExecute(object param)
        {
            return true;
        }
        private void AddFilterSelection_Execute(object param)
        {
            // Store if any staged selections don't contain any valid types
            List<string> filterErrorList;
            // AddStagedToActiveFilters moves the staged filters into the active set. Through
            // filterErrorList it returns messages for any staged selections that produced no
            // usable filter.
            GatorFilter.AddStagedToActiveFilters(out filterErrorList);
            // If the staged filters didn't create any viable filters
            if (filterErrorList.Count > 0)
            {
                // Post a warning saying that no records could be found
                Dispatcher.Invoke(() =>
                {
                    // UserMessageActive is set to true just before ShowWarning and back to false
                    // just after, so other code can tell that a message is on screen. Only the
                    // first error message is shown, even when the list holds more than one.
                    UserMessageActive = true;
                    Globals.ShowWarning(filterErrorList.FirstOrDefault(), LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"));
                    UserMessageActive = false;
                });
                // The early return skips _FillTreeView and leaves RecordLoaded unchanged, so the
                // tree keeps showing its previous contents after a rejected filter.
                return;
            }

            //// Reset the tree view and set it to the new view
            _FillTreeView();
            //// Set the records loaded to false
            RecordLoaded = false;

        }
        /// <summary>
        /// The command is enabled only while at least one filter is staged; with an empty staged
        /// list, WPF disables any control bound to it.
        /// </summary>
        private bool AddFilterSelection_CanExecute(object param)
        {
            return GatorFilter.StagedFilters.Count > 0;
        }
        private void ClearFilters_Execute(object param)
        {
            // Reset the active and staged filters and all of the combo boxes
            GatorFilter.ClearFilters();
            // Reset the tree view and set it to the new view
            _FillTreeView();
            // Set the records loaded to false
            RecordLoaded = false;

        }

        /// <summary>
        /// Clearing is always allowed, even when no filter is active; in that case it still refills
        /// the tree and resets RecordLoaded.
        /// </summary>
        private bool ClearFilters_CanExecute(object param)
        {
            return true;
        }
        /// <summary>
        /// The command parameter must be a FilterContainer, because the direct cast throws
        /// InvalidCastException for any other type. Like the other filter commands, it then refills
        /// the tree and clears RecordLoaded.
        /// </summary>
        private void ClearOneFilter_Execute(object param)
        {
            // Clear the relevant filter
            GatorFilter.ClearOneFilter((FilterContainer)param);
            // Reset the tree view and set it to the new view
            _FillTreeView();
            // Set the records loaded to false
            RecordLoaded = false;
        }

        private bool ClearOneFilter_CanExecute(object param)
        {
            return true;
        }
        private void ConfirmFilters_Execute(object param)
        {
            IsFilterDlgOpen = false;
        }
        private bool ConfirmFilters_CanExecute(object param)
        {
            return true;
        }
        private void OpenFilteredMap_Execute(object param)
        {
            //// Clear the detail view
            ResetDetailsView?.Invoke(this, EventArgs.Empty);
            // The details view is reset before the map opens, the same order OpenFilters uses for
            // its dialog.
            IsFilterMapOpen = true;
        }
        private bool OpenFilteredMap_CanExecute(object param)
        {
            // The map is available only when at least one filter is active and NoResultsFilter is
            // false. For example, two active filters with NoResultsFilter true still leave the
            // command disabled.
            return GatorFilter.ActiveFilters.Count > 0 && !NoResultsFilter;
        }
        private void CloseFilteredMap_Execute(object param)
        {
            IsFilterMapOpen = false;
        }
        private bool CloseFilteredMap_CanExecute(object param)
        {
            return true;
        }
        #endregion
        /// <summary>
        /// Both constructors pass the dispatcher and the existing view model to the base class
        /// before any of the work below runs.
        /// </summary>
        public GatorViewModel(Dispatcher dispatcher, GatorViewModel gatVM) : base(dispatcher, gatVM)
        {
            try
            {
                // When the database check fails, GatorData, AvailableGatorCollection and
                // GatorFilter are not assigned here, settings are not loaded and the tree is not
                // filled; only an error dialog is shown.
                if (Helpers.IsWeldRecordsDBValid())
                {
                    // The data model, collection and filter are created before LoadSettings,
                    // _SetWindowTitle and _FillTreeView run on this instance.
                    GatorData = new GatorDataModel();
                    AvailableGatorCollection = new ObservableCollection<WeldRecordCollection>();
                    GatorFilter = new GatorFilter();
                    // Load the settings
                    LoadSettings();
                    _SetWindowTitle();
                    _FillTreeView();
                }
                else
                {
                    // The database-read message is looked up through the translation provider, and
                    // the English text is given as the second argument. The log entry stays fixed
                    // and untranslated.
                    string usererrormsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorDatabaseRead", "Database read error. Please contact Dalrarix Technology");
                    Globals.LogError(" DB Read error");
                    // Dispatcher.Invoke runs the dialog on the dispatcher's thread and waits for
                    // it to finish, so the constructor does not return until that delegate
                    // completes.
                    Dispatcher.Invoke(() =>
                    {

                        Globals.MessageBox.ShowDialog(usererrormsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error);
                    });

                }
            }
            catch (Exception e)
            {
                // Any exception raised inside the try is caught here and logged with its full
                // text; the constructor still finishes, so the object is built even though its
                // setup did not complete.
                Globals.LogError("Generic Gator error: " + e.ToString());
                // Unlike the database-read message above, this text is not passed through the
                // translation provider, so it is shown in English whatever language is active.
                string usererrormsg = "GATOR Viewer error. Please contact Dalrarix Technology.";
                Dispatcher.Invoke(() =>
                {

                    Globals.MessageBox.ShowDialog(usererrormsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error);
                });

            }

            // This line sits outside the try, so the record-selection handler is attached whether
            // the database check passed, failed or threw an exception.
            SelectedRecord.OnRecordSelected += GatorSelectedRecord_OnRecordSelected;
        }

        /// <summary>
        /// The second constructor imports gatorfilename into the database during construction,
        /// after the same database check and setup as the first constructor.
        /// </summary>
        public GatorViewModel(Dispatcher dispatcher, GatorViewModel gatVM, string gatorfilename) : base(dispatcher, gatVM)
        {
            //This loads Gator records into the database
            try
            {

                if (Helpers.IsWeldRecordsDBValid())
                {
                    GatorData = new GatorDataModel();
                    AvailableGatorCollection = new ObservableCollection<WeldRecordCollection>();
                    GatorFilter = new GatorFilter();
                    // Load the settings
                    LoadSettings();

                    // FileName is set before LoadGatorIntoDB is called, and the same value is
                    // passed to it as its argument.
                    FileName = gatorfilename;
                    LoadGatorIntoDB(FileName);
                    // fileError is read right after the import. Only when it is false does this
                    // constructor fill the tree and attach the record-selection handler, so after
                    // a failed import no handler is attached.
                    if (!fileError)
                    {
                        // Fill the tree view with the default selections
                        _FillTreeView();
                        SelectedRecord.OnRecordSelected += GatorSelectedRecord_OnRecordSelected;
                    }

                    // The window title is set whether or not the import reported an error.
                    _SetWindowTitle();
                    // fileError is reset to false after it has been checked, so the next import
                    // starts without an error left over from this one.
                    fileError = false;
                }
                else
                {
                    string usererrormsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorDatabaseRead", "Database read error. Please contact Dalrarix Technology");
                    Globals.LogError(" DB Read error");
                    Dispatcher.Invoke(() =>
                    {

                        Globals.MessageBox.ShowDialog(usererrormsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error);
                    });
                }
            }
            catch (Exception e)
            {
                // As in the first constructor, the exception is logged and an English-only dialog
                // is shown. Here the record-selection handler is attached only on the successful
                // path inside the try.
                Globals.LogError("Generic Gator error: " + e.ToString());
                string usererrormsg = "GATOR Viewer error. Please contact Dalrarix Technology.";
                Dispatcher.Invoke(() =>
                {

                    Globals.MessageBox.ShowDialog(usererrormsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error);
                });
            }
            

        }
        /// <summary>
        /// Close clears FileName, detaches the record-selection handler and asks WPF to check the
        /// commands' CanExecute again.
        /// </summary>
        public void Close()
        {
            // Set saved path to URI to ensure any subsequent files with the same name in a different folder get saved to the correct location
            FileName = "";
            // This removes the handler that a constructor added, so the record-selection source no
            // longer calls back into this view model after Close.
            SelectedRecord.OnRecordSelected -= GatorSelectedRecord_OnRecordSelected;
            // InvalidateRequerySuggested makes WPF call CanExecute again on the commands, so bound
            // controls update their enabled state straight away.
            CommandManager.InvalidateRequerySuggested();

        }
        #region Settings Methods
        /// <summary>
        /// SaveSettings stores only whether the window is maximized and then writes all of
        /// AppSettings to the XML file at Globals.APP_SETTINGS.
        /// </summary>
        public void SaveSettings()
        {
            // Only the maximized state is kept, so a window that is minimized or normal is saved
            // as false and opens as Normal at the next LoadSettings.
            AppSettings.RunsMaximized = WindowState == WindowState.Maximized;
            XMLHelpers.ExportToXML(AppSettings, Globals.APP_SETTINGS);
        }
        /// <summary>
        /// LoadSettings replaces AppSettings with the object read from the XML file, then sets
        /// WindowState from its RunsMaximized flag.
        /// </summary>
        public void LoadSettings()
        {
            // The imported object is cast directly to Settings, so a result of any other type
            // throws InvalidCastException here.
            AppSettings = (Settings)XMLHelpers.ImportFromXML(typeof(Settings), Globals.APP_SETTINGS);
            // The flag is turned into a window state: true gives Maximized and false gives Normal.
            // SaveSettings writes the same flag back, so the two methods reverse each other.
            WindowState = AppSettings.RunsMaximized ? WindowState.Maximized : WindowState.Normal;
        }

        #endregion
    }
}
