/*
 * Supplies the shell view model's setup and maintenance helpers. SetAppDataDirectories turns the
 * folder and file names held in Globals into absolute paths, mostly under the user's AppData
 * folder, creating each folder and a default settings file as needed, and it builds the SQLite
 * connection string. FetchFullCalibrationData reads that string, so it only works after the
 * directory setup has run. FetchFullCalibrationData copies one Calibration row, chosen by the
 * selected calibration record's SeqNo, into CalibrationFullData. CheckFileAssociations asks the
 * user on the UI thread whether to register the program's file extensions, while the last two
 * helpers reset the selected table's details view and clear every Printed flag.
 */
using FendaNor.Common;
using FendaNor.Model;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace FendaNor.ViewModel
{
    partial class ShellViewModel : BaseViewModel, IShellViewModel
    {
        #region Sql Calibration Record Population
        /// <summary>
        /// Populate SelectedCalibrationData based on the SeqNo of SelectedCalibrationRecord
        /// </summary>
        private void FetchFullCalibrationData()
        {
            // Without a selected record nothing happens and CalibrationFullData keeps its previous
            // value. With a selection, a found row replaces it and no row leaves it unchanged. Any
            // exception from opening, reading or parsing replaces it with an empty model.
            if (SelectedCalibrationRecord != null)
            {
                try
                {
                    // The connection string comes from SetAppDataDirectories. The using blocks
                    // dispose the connection, command and reader even when parsing throws partway
                    // through a row.
                    using (SQLiteConnection connection = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
                    {
                        connection.Open();

                        using (SQLiteCommand command = new SQLiteCommand(connection))
                        {
                            command.CommandText = "SELECT * FROM Calibration WHERE SEQNO = @seqno ";
                            // The SeqNo is bound as a parameter instead of being joined into the
                            // SQL text.
                            command.Parameters.Add(new SQLiteParameter("@seqno", SelectedCalibrationRecord.SeqNo));

                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                if (reader.HasRows)
                                {
                                    // If several rows share the SeqNo, each pass overwrites
                                    // CalibrationFullData, so the last row read wins.
                                    while (reader.Read())
                                    {
                                        // Dates are stored as text with a two-digit year. For
                                        // example, "24-03-15" parses as 15 March 2024 and is
                                        // reformatted with the current UI culture's short date
                                        // pattern, giving "3/15/2024" under en-US. Text in any
                                        // other shape throws a FormatException, which the catch
                                        // below turns into an empty model.
                                        var calibdone = DateTime.ParseExact(reader["CalibrationDone"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).ToString("d", System.Globalization.CultureInfo.CurrentUICulture);
                                        var calibdue = DateTime.ParseExact(reader["CalibrationDue"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).ToString("d", System.Globalization.CultureInfo.CurrentUICulture);
                                        // The voltage statement is the same for every unit; only
                                        // the current statement depends on the unit family.
                                        var voltstatement = "Set to 40V AC RMS"; // Default
                                        var currstatement = "";
                                        // The first three characters of the serial number form the
                                        // prefix. A serial shorter than three characters throws
                                        // here, and the catch then sets the empty model.
                                        var prefixcal = reader["SerialNumber"].ToString().Substring(0, 3);
                                        // The prefix is matched against the values of
                                        // SolnorixUnitCodes to get its unit code key. That key is
                                        // then looked up in SolnorixUnitBaseFamily to get the
                                        // family name tested below.
                                        var unitcodecal = Helpers.SolnorixUnitCodes.Where(uc => uc.Value == prefixcal).FirstOrDefault().Key;
                                        var unitbasecal = Helpers.SolnorixUnitBaseFamily.Where(fam => fam.Key == unitcodecal).FirstOrDefault().Value;

                                        // A family other than these two leaves the current
                                        // statement empty.
                                        if (unitbasecal == "Pegasus") { currstatement = "Set to 40A AC RMS"; }
                                        if (unitbasecal == "Proxima") { currstatement = "Set to 5A / 50A AC RMS"; }

                                        // Numeric columns are parsed from their text form: DVM
                                        // readings become doubles, ADC readings 64-bit integers
                                        // and supply values 32-bit integers. Convert uses the
                                        // current culture, and a null cell gives empty text that
                                        // fails to parse, so a bad value ends in the catch.
                                        CalibrationFullData = new CalibrationDataModel()
                                        {
                                            UnitType = reader["UnitType"].ToString(),
                                            SerialNumber = reader["SerialNumber"].ToString(),
                                            CalibrationDone = calibdone,
                                            CalibrationDue = calibdue,
                                            CalibratedBy = reader["CalibratedBy"].ToString(),
                                            SoftwareVersion = reader["SoftwareVersion"].ToString(),
                                            Owner1 = reader["Owner1"].ToString(),
                                            Owner2 = reader["Owner2"].ToString(),
                                            DVMCurrent1 = Convert.ToDouble(reader["DVMCurrent1"].ToString()),
                                            DVMCurrent2 = Convert.ToDouble(reader["DVMCurrent2"].ToString()),
                                            DVMCurrent3 = Convert.ToDouble(reader["DVMCurrent3"].ToString()),
                                            DVMCurrent4 = Convert.ToDouble(reader["DVMCurrent4"].ToString()),
                                            DVMVolt1 = Convert.ToDouble(reader["DVMVoltage1"].ToString()),
                                            DVMVolt2 = Convert.ToDouble(reader["DVMVoltage2"].ToString()),
                                            DVMVolt3 = Convert.ToDouble(reader["DVMVoltage3"].ToString()),
                                            DVMVolt4 = Convert.ToDouble(reader["DVMVoltage4"].ToString()),
                                            ADCCurrent1 = Convert.ToInt64(reader["ADCCurrent1"].ToString()),
                                            ADCCurrent2 = Convert.ToInt64(reader["ADCCurrent2"].ToString()),
                                            ADCCurrent3 = Convert.ToInt64(reader["ADCCurrent3"].ToString()),
                                            ADCCurrent4 = Convert.ToInt64(reader["ADCCurrent4"].ToString()),
                                            SupplyADC = Convert.ToInt64(reader["SupplyADC"].ToString()),
                                            SupplyVoltage = Convert.ToInt32(reader["SupplyVoltage"].ToString()),
                                            SupplyLowLimit = Convert.ToInt32(reader["SupplyLowlimit"].ToString()),
                                            SupplyHighLimit = Convert.ToInt32(reader["SupplyHighLimit"].ToString()),
                                            LeadResADC1 = Convert.ToInt64(reader["LeadResADC1"].ToString()),
                                            LeadResADC2 = Convert.ToInt64(reader["LeadResADC2"].ToString()),
                                            LeadResADC3 = Convert.ToInt64(reader["LeadResADC3"].ToString()),
                                            LeadResADC4 = Convert.ToInt64(reader["LeadResADC4"].ToString()),
                                            LoadOhmsADC1 = Convert.ToInt64(reader["LoadOhmsADC1"].ToString()),
                                            LoadOhmsADC2 = Convert.ToInt64(reader["LoadOhmsADC2"].ToString()),
                                            LoadOhmsADC3 = Convert.ToInt64(reader["LoadOhmsADC3"].ToString()),
                                            LoadOhmsADC4 = Convert.ToInt64(reader["LoadOhmsADC4"].ToString()),
                                            OutputCalibrationVoltageStatement = voltstatement,
                                            OutputCalibrationCurrentStatement = currstatement
                                        };
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                    // On failure the view gets a model with default values instead of the data of
                    // the previously selected record.
                    CalibrationFullData = new CalibrationDataModel();
                }
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Sets the required directory paths
        /// </summary>
        private void SetAppDataDirectories()
        {
            // Main App Folder check / create
            Globals.CALDERTECH_APPDATA_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Globals.CALDERTECH_APPDATA_FOLDER);
            // Each assignment in this method combines a global's current name with its parent
            // folder. Parents must therefore be resolved before their children; for example,
            // LIBRARY_FOLDER must become absolute before the import folders are combined with it.
            if (!Directory.Exists(Globals.CALDERTECH_APPDATA_FOLDER))
                Directory.CreateDirectory(Globals.CALDERTECH_APPDATA_FOLDER);
            // Logs folder check / create
            var logsFolder = Path.Combine(Globals.CALDERTECH_APPDATA_FOLDER, "Logs");
            // CreateDirectory also creates any missing parent folders; the Exists check skips the
            // call when the folder is already there.
            if (!Directory.Exists(logsFolder))
                Directory.CreateDirectory(logsFolder);
            // Only the file name of the default log is kept, so the log ends up in this Logs
            // folder whatever folder the global held before.
            Globals.DEFAULT_SYSTEM_LOG = Path.Combine(logsFolder, Path.GetFileName(Globals.DEFAULT_SYSTEM_LOG));
            // Language folder create/check from app directory
            Globals.LANGUAGE_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Globals.LANGUAGE_PATH);
            // The language folder is resolved against the application's base directory, not
            // AppData, and is created there when missing.
            if (!Directory.Exists(Globals.LANGUAGE_PATH))
                Directory.CreateDirectory(Globals.LANGUAGE_PATH);
            // Settings folder check / create
            Globals.DEF_SETTINGS_DIRECTORY = Path.Combine(Globals.CALDERTECH_APPDATA_FOLDER, "Settings");
            // The settings folder must be absolute before APP_SETTINGS is combined with it further
            // down.
            if (!Directory.Exists(Globals.DEF_SETTINGS_DIRECTORY))
                Directory.CreateDirectory(Globals.DEF_SETTINGS_DIRECTORY);
            // Library folder check/ create
            Globals.LIBRARY_FOLDER = Path.Combine(Globals.CALDERTECH_APPDATA_FOLDER, Globals.LIBRARY_FOLDER);
            if (!Directory.Exists(Globals.LIBRARY_FOLDER))
                Directory.CreateDirectory(Globals.LIBRARY_FOLDER);
            //USB import folder
            Globals.USB_IMPORT_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.USB_IMPORT_FOLDER);
            // The USB import folder sits under the library folder, and the USB archive folder
            // below nests inside it.
            if (!Directory.Exists(Globals.USB_IMPORT_FOLDER))
                Directory.CreateDirectory(Globals.USB_IMPORT_FOLDER);
            // USB Archived folder
            Globals.USB_DB_ARCHIVE_FOLDER = Path.Combine(Globals.USB_IMPORT_FOLDER, Globals.USB_DB_ARCHIVE_FOLDER);
            if (!Directory.Exists(Globals.USB_DB_ARCHIVE_FOLDER))
                Directory.CreateDirectory(Globals.USB_DB_ARCHIVE_FOLDER);

            //Mobile import folder
            Globals.MOBILE_IMPORT_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.MOBILE_IMPORT_FOLDER);
            if (!Directory.Exists(Globals.MOBILE_IMPORT_FOLDER))
                Directory.CreateDirectory(Globals.MOBILE_IMPORT_FOLDER);
            // DAT_INDEX_FILE belongs to this class, not to Globals. It becomes a file path inside
            // the mobile import folder, and no file is created here.
            DAT_INDEX_FILE = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, DAT_INDEX_FILE);
            
            //FEL import folder
            Globals.FEL_FILE_IMPORT_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.FEL_FILE_IMPORT_FOLDER);
            // The FEL import folder and its archive folder follow the same parent-first order as
            // the USB pair.
            if (!Directory.Exists(Globals.FEL_FILE_IMPORT_FOLDER))
                Directory.CreateDirectory(Globals.FEL_FILE_IMPORT_FOLDER);
            // FEL Archived folder check / default path set
            Globals.FEL_DB_ARCHIVE_FOLDER = Path.Combine(Globals.FEL_FILE_IMPORT_FOLDER, Globals.FEL_DB_ARCHIVE_FOLDER);
            if (!Directory.Exists(Globals.FEL_DB_ARCHIVE_FOLDER))
                Directory.CreateDirectory(Globals.FEL_DB_ARCHIVE_FOLDER);

            // App settings Folder check
            Globals.LogDebug(string.Format("DEF_SETTINGS_DIRECTORY = {0}", Globals.DEF_SETTINGS_DIRECTORY));
            if (!Directory.Exists(Globals.DEF_SETTINGS_DIRECTORY))
                Directory.CreateDirectory(Globals.DEF_SETTINGS_DIRECTORY);
            // GPS import folder
            Globals.GPS_IMPORT_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.GPS_IMPORT_FOLDER);
            if (!Directory.Exists(Globals.GPS_IMPORT_FOLDER))
                Directory.CreateDirectory(Globals.GPS_IMPORT_FOLDER);
            // App settings (file) check
            Globals.APP_SETTINGS = Path.Combine(Globals.DEF_SETTINGS_DIRECTORY, Globals.APP_SETTINGS);
            // A missing settings file is written from Settings.GetDefaultSettings, so later reads
            // of APP_SETTINGS find a file. An existing file is left untouched.
            if (!File.Exists(Globals.APP_SETTINGS))
                XMLHelpers.ExportToXML(Settings.GetDefaultSettings(), Globals.APP_SETTINGS);
            // BD record Files Folder
            Globals.DB_RECORD_FILES_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.DB_RECORD_FILES_FOLDER);
            if (!Directory.Exists(Globals.DB_RECORD_FILES_FOLDER))
                Directory.CreateDirectory(Globals.DB_RECORD_FILES_FOLDER);
            // SQL Folder
            Globals.SQL_FOLDER = Path.Combine(Globals.LIBRARY_FOLDER, Globals.SQL_FOLDER);
            // The connection string built next points at WeldRecords.sqlite inside this folder.
            // The database file itself is neither created nor opened here.
            if (!Directory.Exists(Globals.SQL_FOLDER))
                Directory.CreateDirectory(Globals.SQL_FOLDER);
            // SQL Connection String
            Globals.SQL_CONNECTION_STRING = "Data Source=" + Globals.SQL_FOLDER + "\\WeldRecords.sqlite;Version=3;Password=DB_PASSWORD_PLACEHOLDER;";
            // BD Record Images folder
            Globals.DB_RECORD_IMAGES_FOLDER = Path.Combine(Globals.DB_RECORD_FILES_FOLDER, Globals.DB_RECORD_IMAGES_FOLDER);
            // The images and archive folders nest under DB_RECORD_FILES_FOLDER, which is resolved
            // before them.
            if (!Directory.Exists(Globals.DB_RECORD_IMAGES_FOLDER))
                Directory.CreateDirectory(Globals.DB_RECORD_IMAGES_FOLDER);
            // DB Record Files Archived folder
            Globals.DB_RECORD_ARCHIVE_FOLDER = Path.Combine(Globals.DB_RECORD_FILES_FOLDER, Globals.DB_RECORD_ARCHIVE_FOLDER);
            if (!Directory.Exists(Globals.DB_RECORD_ARCHIVE_FOLDER))
                Directory.CreateDirectory(Globals.DB_RECORD_ARCHIVE_FOLDER);

            // Temp folder check and clean / re-create
            Globals.TEMP_FOLDER = Path.Combine(Globals.CALDERTECH_APPDATA_FOLDER, Globals.TEMP_FOLDER);
            // The temp folder is cleaned through Helpers.TryCleanDirectory and recreated if it no
            // longer exists. An exception is only logged, so the method still returns normally
            // with every other path already set.
            try
            {
                Helpers.TryCleanDirectory(Globals.TEMP_FOLDER, true);
                if (!Directory.Exists(Globals.TEMP_FOLDER))
                    Directory.CreateDirectory(Globals.TEMP_FOLDER);
            }
            catch (Exception ex)
            {
                Globals.LogError(string.Format("Cleaning of the TEMP directory in {0} failed. Error: {1}.", Globals.TEMP_FOLDER, ex.Message));
            }
        }

        /// <summary>
        /// Check if the datFile file formats ('.czip' and '.dat' extensions) are associated to this specific userApp 
        /// and ask the user for the association if not the case.
        /// </summary>
        public void CheckFileAssociations()
        {
            // Any error from the check or the registration is logged and shown to the user instead
            // of propagating to the caller.
            try
            {
                // The running executable's path is registered as the program that opens each
                // extension.
                string userApp = Environment.ProcessPath;
                string icoFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Icons");

                string baseProgID = "Caldertech.FendaNor";
                // The check covers these four extensions, while the registration list below has
                // five, including ".old". An unregistered ".old" on its own therefore does not
                // trigger the prompt.
                string[] typeExtensions = { ".czip", ".dat", ".bin", ".cvt" };
                FmtAssociationScope scope = FmtAssociationScope.CurrentUser;
                var fileAssociations = new List<FileAssociationSetup>()
                {
                    new FileAssociationSetup() { Ext = ".czip", Description = "ValnoRen Package", Icon = Path.Combine(icoFolder, "CZIP.ico") },
                    new FileAssociationSetup() { Ext = ".cvt", Description = "ValnoRen CVT File", Icon = Path.Combine(icoFolder, "CVT.ico") },
                    new FileAssociationSetup() { Ext = ".bin", Description = "ValnoRen Binary File", Icon = Path.Combine(icoFolder, "BIN.ico") },
                    new FileAssociationSetup() { Ext = ".old", Description = "ValnoRen Binary File", Icon = Path.Combine(icoFolder, "OLD.ico") },
                    new FileAssociationSetup() { Ext = ".dat", Description = "ValnoRen Data File", Icon = Path.Combine(icoFolder, "DAT.ico") }
                };
                // This is true when any checked extension is not associated with the base ProgID.
                // The user is then told once and asked once, not once per extension.
                bool existsAssociation = typeExtensions.Any(ext => !FileAssociation.IsAssociated(scope, ext, baseProgID));
                if (existsAssociation)
                {
                    string msg = string.Format(LanguagesManager.LabelsProvider.GetLabelTranslation("TText007", "Some datFile formats are not assigned to the {0}."), Globals.AppName);
                    Globals.LogError(msg);
                    // Dispatcher.Invoke runs the message boxes synchronously on the UI thread, so
                    // this method can run on a background thread and still wait for the user's
                    // answer.
                    Dispatcher.Invoke(() => Globals.ShowMessage_Error(msg));

                    msg = string.Format(LanguagesManager.LabelsProvider.GetLabelTranslation("TText008", "Do you want to associate all the ValnoRen datFile formats to the {0} ?"), Globals.AppName);
                    // The answer starts as None, so any result other than an explicit Yes skips
                    // registration.
                    var question = MessageBoxCommon.MessageBoxPageResult.None;
                    Dispatcher.Invoke(() => { question = Globals.ShowMessage_Query(msg); });

                    if (question == MessageBoxCommon.MessageBoxPageResult.Yes)
                    {
                        foreach (FileAssociationSetup fileAssociation in fileAssociations)
                        {
                            // Each extension gets its own ProgID, made of the base ProgID followed
                            // by the extension, such as the base plus ".dat". When the extension
                            // reports an association with the base ProgID, the per-extension
                            // ProgID is unassociated first. Associate then writes the description,
                            // icon and executable.
                            string ProgID = $"{baseProgID}{fileAssociation.Ext}";
                            if (FileAssociation.IsAssociated(scope, fileAssociation.Ext, baseProgID))
                            {
                                // remove so we can replace
                                FileAssociation.UnAssociate(scope, fileAssociation.Ext, ProgID);
                            }
                            FileAssociation.Associate(scope, fileAssociation.Ext, ProgID, fileAssociation.Description, fileAssociation.Icon, userApp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format(LanguagesManager.LabelsProvider.GetLabelTranslation("TText009", "File Associations check failed. Error: {0}"), ex.Message);
                Globals.LogError(msg);
                Dispatcher.Invoke(() => Globals.ShowMessage_Error(msg));
            }
        }

        /// <summary>
        /// Resets the Main View for Weld Records.
        /// </summary>
        private async void ShellResetDetailsView()
        {
            // SelectedRecord must be set. Each table maps to one data view, found by DVMName, and
            // its reset runs on a thread-pool thread through Task.Run; any other DBTable value
            // does nothing. Because the method is async void, callers return before the reset
            // finishes.
            switch (SelectedRecord.DBTable)
            {
                case DBTable.WelteRix:
                    await Task.Run(() => DataViews.Where(dv => dv.DVMName == "SolnorixDV").FirstOrDefault().ResetDetailsView());
                    break;

                case DBTable.GatorWeld:
                    await Task.Run(() => DataViews.Where(dv => dv.DVMName == "GatorDV").FirstOrDefault().ResetDetailsView());
                    break;

                case DBTable.SboxWeld:
                    await Task.Run(() => DataViews.Where(dv => dv.DVMName == "SboxDV").FirstOrDefault().ResetDetailsView());
                    break;
            }
        }

        /// <summary>
        /// Sets all records' Printed property to false.
        /// </summary>
        private void ResetPrintedFlags()
        {
            // The flag is cleared on every record of every available collection and on each
            // collection itself. For example, two collections of three records each give eight
            // assignments.
            foreach (WeldRecordCollection collection in AvailableRecordCollection)
            {
                foreach (WeldRecord record in collection.WeldInfo)
                {
                    record.Printed = false;
                }
                collection.Printed = false;
            }
        }

        #endregion
    }
}
