/*
 * Imports weld record files into the library database, either one file or every matching file in a
 * folder. ImportRecordIntoDB opens the database and asks Model.ValnoRen.FileType for a reader that
 * fits the file. It then runs a chain of type checks, in which a CZIP reader can replace
 * _inputFile with the reader for its contents so that a later check handles it. The database, the
 * _Access* readers, _inputFile and the bulk result lists are shared fields, so imports must not
 * overlap. BulkImportRecordsIntoDB resets the lists, imports each file in bulk mode and then shows
 * one summary per non-empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using FendaNor.Common;
using Microsoft.WindowsAPICodePack.Dialogs;
using MessageBox = System.Windows.MessageBox;

namespace FendaNor.ViewModel
{
    partial class ShellViewModel
    {
        /// <summary>
        /// When isBulk is true, the busy flag and any error dialog are left to the caller, and a
        /// failed file is recorded in _FileImportBulkFailures instead of being shown.
        /// </summary>
        public void ImportRecordIntoDB(object param, bool isBulk)
        {
            this.ShellResetDetailsView();
            if (!isBulk)
            {
                this.Dispatcher.Invoke(() => IsBusyImporting = true);
            }
            // The cast happens before the try block, so a param that is not a string throws to the
            // caller before the database is opened.
            string inputfile = (string)param;
            // Readers are cleared so that the close calls below only touch readers opened for this
            // file.
            _AccessCZIP = null;
            _AccessDAT = null;
            _AccessRDF = null;
            _AccessBIN = null;
            _AccessGPS = null;
            string datafile;
            var weldfile = inputfile; 
            datafile = inputfile;
            _WeldDB = new Model.WeldDb();
            _WeldDB.open(_DATABASE_FILEPATH);
            _inputFile = Model.ValnoRen.FileType(inputfile);

            try
            {
                // These are separate ifs, not else-ifs, so that after the CZIP branch swaps
                // _inputFile, the RDF, DAT, BIN or GPS check below runs on the reader it returned.
                // An exact type comparison is used, so a subclass would match none of the
                // branches.
                if(_inputFile.GetType() == typeof(Model.AccessCZIP))
                {
                    _AccessCZIP = (Model.AccessCZIP)_inputFile;
                    _IsGator = _AccessCZIP.GatorCheck(datafile);

                    // Both branches open and unpack the archive the same way; the only difference
                    // is that the Gator case also remembers the original path in _GatorFilename.
                    if (_IsGator)
                    {
                        _GatorFilename = weldfile;
                        _AccessCZIP.open(datafile, _IsGator);
                        _inputFile = _HandleCZIP();
                        // From here on, datafile points at the file taken from the archive, while
                        // inputfile still names the archive and is passed as the second open
                        // argument.
                        datafile = _AccessCZIP.DataFile;
                    }
                    else
                    {
                        _AccessCZIP.open(datafile, _IsGator);
                        _inputFile = _HandleCZIP();
                        datafile = _AccessCZIP.DataFile;
                    }
                }

                if(_inputFile.GetType() == typeof(Model.AccessRDF))
                {
                    _AccessRDF = (Model.AccessRDF)_inputFile;
                    // Only an RDF imported directly, not one unpacked from a CZIP, is copied into
                    // the import folder, overwriting any file with the same name.
                    if (_AccessCZIP == null) 
                    {
                        File.Copy(inputfile, Path.Combine(Globals.FEL_FILE_IMPORT_FOLDER, Path.GetFileName(inputfile)), true);
                    }
                    _AccessRDF.open(datafile, inputfile);
                    _HandlePlant();
                    _HandleRDF(isBulk);
                }

                if (_inputFile.GetType() == typeof(Model.AccessDAT))
                {
                    _AccessDAT = (Model.AccessDAT)_inputFile;
                    _AccessDAT.open(datafile, inputfile);
                    _HandlePlant();
                    // DAT and BIN records get calibration handling after the plant step, while RDF
                    // skips it and GPS gets neither.
                    _HandleCalibration();
                    _HandleDAT(isBulk);
                }

                if (_inputFile.GetType() == typeof(Model.AccessBIN))
                {
                    _AccessBIN = (Model.AccessBIN)_inputFile;
                    _AccessBIN.open(datafile, inputfile);
                    _HandlePlant();
                    _HandleCalibration();
                    _HandleBIN(isBulk);
                }

                if (_inputFile.GetType() == typeof(Model.AccessGPS))
                {
                    _AccessGPS = (Model.AccessGPS)_inputFile;
                    _AccessGPS.Open(datafile);
                    // The GPS handler receives only the file name of the original path, not the
                    // full path.
                    _HandleGPS(Path.GetFileName(weldfile), isBulk);
                }
            }
            catch (Exception e)
            {
                // The full exception goes to the log, but the user message below carries only
                // e.Message, with {0} set to the file and {1} set to the message.
                if (_AccessBIN != null) _AccessBIN.close();
                if (_AccessDAT != null) _AccessDAT.close();
                if (_AccessRDF != null) _AccessRDF.close();
                if (_AccessCZIP != null) _AccessCZIP.close();
                string file = weldfile;
                Globals.LogError($"Adding record {file} to database failed. Error: " + e.ToString());
                string error = Common.LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportFail", "Adding record {0} to database failed.\nThe CZIP file is invalid or corrupted.\nError: {1}");
                string usererrormsg = String.Format(error, file, e.Message);
                if (!isBulk)
                {
                    Dispatcher.Invoke(() =>
                    {
                        Globals.ShowMessage_Error(usererrormsg);
                        this.ShellResetDetailsView();
                    });
                }
                else
                {
                    _FileImportBulkFailures.Add(file);
                }
            }
            // This runs after both success and the catch block, so readers are closed before the
            // database connection.
            if (_AccessBIN != null) _AccessBIN.close();
            if (_AccessDAT != null) _AccessDAT.close();
            if (_AccessRDF != null) _AccessRDF.close();
            if (_AccessCZIP != null) _AccessCZIP.close();
            // The library connection opened above for this file is closed with any reader left on
            // it, on success and failure alike, so the next file's connection can write.
            _WeldDB.close();
            // The tree view is refilled after every file, including each file of a bulk import.
            this._FillWeldRecordTreeView();
            if (!isBulk)
            {
                Dispatcher.Invoke(() => IsBusyImporting = false);
            }
        }


        private void BulkImportRecordsIntoDB(object param)
        {
            this.ShellResetDetailsView();
            _FileImportBulkSuccesses = new List<String>();
            _FileImportBulkFailures = new List<String>();
            _FileImportBulkAlreadyPresents = new List<String>();
            _FileImportBulkGPSUpdates = new List<String>();
            Dispatcher.Invoke(() => IsBusyImporting = true);
            string folderPath = (string)param;
            // Only top-level files with these extensions are taken, and matching ignores case, so
            // "A.CZIP" is imported but "a.dat" is skipped.
            var WeldExtensions = new[] { ".czip", ".bin", ".cvt", ".rdf" };

            var possibleFiles = Directory.GetFiles(folderPath).Where(file => WeldExtensions.Any(file.ToLower().EndsWith)).ToList();

            // Files whose names start with "UpdatedGPS" (case-sensitive) are moved to the end, so
            // a folder holding UpdatedGPS_1.czip and w1.bin imports w1.bin first.
            var filesToAddAtEnd = possibleFiles.Where(file => Path.GetFileName(file).StartsWith("UpdatedGPS")).ToList();
            possibleFiles.RemoveAll(file => Path.GetFileName(file).StartsWith("UpdatedGPS"));

            foreach (var item in possibleFiles)
            {
                ImportRecordIntoDB(item, true);
                //Added sleep in hope that the first few bulk import attempt the hard drive will not sleep as this may cause inconsistent/random imports or failure to import
                System.Threading.Thread.Sleep(100);                
            }            
            foreach (var item in filesToAddAtEnd)
            {
                ImportRecordIntoDB(item, true);
                System.Threading.Thread.Sleep(100);
            }

            Dispatcher.Invoke(() => IsBusyImporting = false);

            // Each summary appears only if its list got entries during this run; the lists were
            // recreated at the start, so earlier runs do not leak in.
            if (_FileImportBulkSuccesses.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    Globals.ShowMessageList(Common.LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportSuccess", "Record successfully imported!"), _FileImportBulkSuccesses);
                });
            }
            if (_FileImportBulkFailures.Count > 0)
            {
                string error = Common.LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportFail", "Adding record {0} to database failed.\nThe CZIP file is invalid or corrupted.\nError: {1}");
                // Empty arguments let the failure template serve as a heading, with the file names
                // supplied by the list.
                string usererrormsg = String.Format(error, "", "");
                Dispatcher.Invoke(() =>
                {
                    Globals.ShowMessageList(usererrormsg, _FileImportBulkFailures);
                });
            }
            if (_FileImportBulkGPSUpdates.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    string GPSFilePath = Common.LanguagesManager.LabelsProvider.GetLabelTranslation(
                        "LGPSDataUpdated", 
                        "GPS Data Updated"
                    );
                    Globals.ShowMessageList(GPSFilePath, _FileImportBulkGPSUpdates);
                });
            }                
        }

        #region EXISTING LIB IMPORT RELATED
        /// <summary>
        /// Performs the same as the other ExistingLibraryImport(),
        /// but offloads it to a task/thread
        /// </summary>
        public async Task<string> ExistingLibraryImportAsync()
        {
            // ExistingLibraryImport runs on a thread-pool task, and any exception it throws
            // surfaces at this await; the returned string is fixed.
            await Task.Run(() => ExistingLibraryImport());
            return "ExistingLibraryImportAsync finished";
        }
        #endregion
    }
}
