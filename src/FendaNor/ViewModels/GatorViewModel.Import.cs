/*
 * Imports a weld data file into the SQLite weld database and reports the outcome to the user.
 * LoadGatorIntoDB is the entry point. It asks ValnoRen to identify the file, unwraps a CZIP
 * container into a reader for the type it holds, then sends RDF data through _HandlePlant and
 * _HandleRDF, and GPS data through _HandleGPS. The fields _WeldDb, _AccessCZIP, _AccessRDF and
 * _AccessGPS carry the open database and readers between these methods, so they are opened before
 * the handlers run and closed afterwards. Failures are logged and shown in a dialog through
 * Dispatcher.
 */
using FendaNor.Common;
using static FendaNor.Common.MessageBoxCommon;
using FendaNor.Dialogs;
using FendaNor.Model;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows;

namespace FendaNor.ViewModels
{
    public partial class GatorViewModel : BaseViewModel, IGatorViewModel, IWindow
    {
        #region Gator Functions
        public void LoadGatorIntoDB(string fn)
        {
            // These are cleared first so that the ?.close() calls after processing and in both
            // catch blocks only act on readers opened by this call, not on ones left from an
            // earlier import.
            _AccessCZIP = null;
            _AccessRDF = null;
            _AccessGPS = null;
            _WeldDb = new WeldDb(null);
            _WeldDb.open(_DATABASE_FILEPATH);
            // Is this a CZIP file?
            try
            {
                // Each branch below compares the exact runtime type, so the reader chosen here or
                // by _HandleCZIP runs through at most one of the RDF or GPS branches.
                _inputFile = ValnoRen.FileType(fn);
                String dataFile = fn;
                _sourceFile = fn;
                if (_inputFile.GetType() == typeof(AccessCZIP))
                {
                    _AccessCZIP = _inputFile as AccessCZIP;
                    _AccessCZIP.open(dataFile, _AccessCZIP.GatorCheck(dataFile));
                    // dataFile is switched to the CZIP's DataFile so that the inner reader opens
                    // the unpacked content, while _sourceFile keeps the original path. A null from
                    // _HandleCZIP makes the next GetType call throw, which the general catch
                    // reports as a failed import. A DAT reader matches neither branch and goes
                    // straight to the close calls.
                    _inputFile = _HandleCZIP();
                    dataFile = _AccessCZIP.DataFile;
                }
                // Process the RDF file
                if (_inputFile.GetType() == typeof(AccessRDF))
                {
                    // Only a raw RDF is copied, and the overwrite flag lets a re-import of the
                    // same file name replace the archived copy.
                    if (_AccessCZIP == null)
                    {
                        // If this is a raw RDF then put a reference copy in the records folder.
                        File.Copy(fn, Path.Combine(Globals.DB_RECORD_ARCHIVE_FOLDER, Path.GetFileName(fn)), true);
                    }
                    _AccessRDF = _inputFile as AccessRDF;
                    _AccessRDF.open(dataFile, _sourceFile);
                    _HandlePlant();
                    _HandleRDF();
                    // These fields are read after _HandleRDF has walked every weld, so WeldNumber
                    // is that of the last weld read. The SEQNO of that row in GatorWeld is stored
                    // as SeqNo_Silent.
                    SelectedRecord.SerialNumber = _AccessRDF.PlantGetField("SerialNumber") as string;
                    SelectedRecord.WeldNumber = Convert.ToInt32(_AccessRDF.WeldGetField("WeldNumber"));
                    // Single quotes in the serial number are doubled so that it stays one SQL
                    // string literal, for example A'1 becomes 'A''1'.
                    var silentcmd = (DbDataReader)_WeldDb.Selector("SELECT SEQNO FROM GatorWeld WHERE SerialNumber = '" + (SelectedRecord.SerialNumber ?? "").Replace("'", "''") + "' AND WeldNumber = '" + SelectedRecord.WeldNumber + "'");
                    silentcmd.Read();
                    SelectedRecord.SeqNo_Silent = Convert.ToInt32(silentcmd["SEQNO"]);
                    silentcmd.Close();
                    _AccessRDF.close();
                }
                // Process the GPS file
                if (_inputFile.GetType() == typeof(AccessGPS))
                {
                    _AccessGPS = _inputFile as AccessGPS;
                    _AccessGPS.Open(dataFile);
                    _HandleGPS(Path.GetFileName(_sourceFile));
                }
                // This point is reached only when no exception escaped. The catch blocks close the
                // readers themselves.
                _AccessCZIP?.close();
                _WeldDb.close();
            }
            catch (System.Data.SQLite.SQLiteException)
            {
                // An SQLite error from _HandleRDF has already been logged and shown there before
                // being rethrown, so here the readers are only closed.
                _AccessRDF?.close();
                _AccessCZIP?.close();
            }
            catch (Exception e)
            {
                _AccessRDF?.close();
                _AccessCZIP?.close();
                // {0} takes the file path and {1} the exception message. This path also handles
                // the "No record in file" exception thrown by _HandleRDF.
                var message = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportFail", "Adding record {0} to database failed.\n\nThe CZIP file is invalid or corrupted.\n\nError: {1}");
                var reason = String.Format(message, fn, e.Message);
                Globals.LogError(reason);
                Globals.LogError(e.StackTrace);
                // Dispatcher.Invoke runs the details reset and the modal dialog on the
                // dispatcher's thread and waits for them to finish.
                Dispatcher.Invoke(() =>
                {
                    ResetDetailsView?.Invoke(this, EventArgs.Empty);
                    Globals.MessageBox.ShowDialog(reason, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);
                });
            }
        }

        void _SetWindowTitle()
        {
            // For example, a SourceFile of C:\data\ABC123.rdf appends " - [ABC123]" to the
            // formatted name and version. An empty or blank SourceFile leaves only the name and
            // version.
            if (!String.IsNullOrWhiteSpace(SelectedRecord.SourceFile))
                WindowTitle = String.Format(Globals.WindowTitleFormat, Globals.AppName, Globals.Version) + " - [" + Path.GetFileNameWithoutExtension(SelectedRecord.SourceFile) + "]";
            else
                WindowTitle = String.Format(Globals.WindowTitleFormat, Globals.AppName, Globals.Version);
        }

        private dynamic _HandleCZIP()
        {
            // Maps the CZIP's inner file type to an unopened reader of the matching type, which
            // LoadGatorIntoDB then opens on the unpacked data file. Any other type gives null.
            switch (_AccessCZIP.FileType)
            {
                case "RDF":
                    return new AccessRDF(null, null);
                case "DAT":
                    return new AccessDAT(null, null);
                case "GPS":
                    return new AccessGPS();
                default:
                    return null;
            }
        }

        private void _HandleRDF()
        {
            try
            {
                //
                // Select or add weld record ... always.
                //
                var hashFindParams = new Dictionary<string, object>();
                var rowAdditionList = new List<string>();
                string serialNumber = "";
                string Latitude = "0";
                string Longitude = "0";
                // pick up the field names for the weld and plant table
                var weldNames = new List<string>(_AccessRDF.WeldNames);
                var weldTypes = new List<string>(_AccessRDF.WeldSqlTypes);
                var plantNames = _AccessRDF.PlantNames;
                // SBOX records go to SboxWeld, and all other RDF types go to GatorWeld.
                var sqlTable = (_AccessRDF.FileType == "SBOX") ? "SboxWeld" : "GatorWeld";
                // check that the database Plant table holds every field of the record
                bool misMatch = false;
                // Except yields each Plant field of the record that the database's Plant table
                // lacks. Any such column ends the whole process with exit code 1 after a key
                // press, before any weld row is written.
                foreach (string column in plantNames.Except(_WeldDb.PlantNames))
                {
                    var sqlType = _AccessRDF.PlantTypes[plantNames.IndexOf(column)];
                    Console.WriteLine("Table \"Plant\": Need to Add Column \"" + column + "\" (" + sqlType + ")");
                    misMatch = true;
                }
                if (misMatch)
                {
                    Console.WriteLine("Cannot continue");
                    Console.ReadKey(true);
                    Environment.Exit(1);
                }
                // Are we adding the CZIP File data to the database?
                if (_AccessCZIP != null)
                {
                    // Add Latitude and Longitude fields
                    weldNames.Add("Latitude");
                    weldNames.Add("Longitude");
                    weldTypes.Add("TEXT");
                    weldTypes.Add("TEXT");
                    // The CZIP coordinates replace the "0" defaults. Without a CZIP those defaults
                    // are never stored, because no coordinate columns are added.
                    Latitude = _AccessCZIP.Latitude;
                    Longitude = _AccessCZIP.Longitude;
                }
                // Add the welds of this plant record to the database
                serialNumber = _AccessRDF.SerialNumber;
                // Count welds are read in sequence. Each ReadNextWeld advances the reader, and
                // WeldGetField then reads from the weld just read.
                for (int index = 0; index < _AccessRDF.Count; ++index)
                {
                    var row = new List<object>(_AccessRDF.ReadNextWeld());
                    // Are we adding the CZIP File data to the database?
                    if (_AccessCZIP != null)
                    {
                        // The values are appended after the weld values in the same order as the
                        // names and types added above, so names, types and values stay aligned by
                        // index.
                        row.Add(Latitude);
                        row.Add(Longitude);
                    }
                    // A weld counts as already present when SerialNumber, WeldNumber and
                    // WeldDateTime all match, so re-importing the same file adds no duplicate
                    // rows.
                    hashFindParams.Clear();
                    hashFindParams.Add("SerialNumber", _AccessRDF.SerialNumber);
                    hashFindParams.Add("WeldNumber", _AccessRDF.WeldGetField("WeldNumber"));
                    hashFindParams.Add("WeldDateTime", _AccessRDF.WeldGetField("WeldDateTime"));
                    // Every weld number read is recorded, whether it was added or already present,
                    // so the message below spans all welds in the file.
                    rowAdditionList.Add(_AccessRDF.WeldGetField("WeldNumber").ToString());
                    // See if this weld record is already in the database
                    if (!((DbDataReader)_WeldDb.FindRow(sqlTable, hashFindParams)).HasRows)
                    {
                        // Add a weld for this plant.
                        Console.Write("Adding " + sqlTable + " Record: ");
                        Console.WriteLine(_WeldDb.AddRow(sqlTable, weldNames, row, weldTypes));
                    }
                    else
                    {
                        // This weld is already in the database so skip it.
                        Console.WriteLine(sqlTable + " Weld Record found");
                    }
                }
                // For example, welds 12, 13 and 14 give "Joint Number 12 - 14", and a single weld
                // 12 gives "Joint Number 12". A file with no welds throws, which LoadGatorIntoDB's
                // general catch reports as a failed import.
                if (rowAdditionList.Count == 1)
                {
                    var usersuccessmsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportSuccess", "Record successfully imported!") + "\n" + serialNumber + " -> " + LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint Number") + " " + rowAdditionList.First().ToString();
                    ResetDetailsView?.Invoke(this, EventArgs.Empty);
                    Dispatcher.Invoke(() =>
                    {
                        Globals.MessageBox.ShowDialog(usersuccessmsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TMessage", "Message"), new MessageButton[]{MessageButton.OK}, MessageBoxPageImage.Info);
                    });
                }
                else if (rowAdditionList.Count > 1)
                {
                    var usersuccessmsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportSuccess", "Record successfully imported!") + "\n" + serialNumber + " -> " + LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint Number") + " " + rowAdditionList.First().ToString() + " - " + rowAdditionList.Last().ToString();
                    Dispatcher.Invoke(() =>
                    {
                        ResetDetailsView?.Invoke(this, EventArgs.Empty);
                        Globals.MessageBox.ShowDialog(usersuccessmsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TMessage", "Message"), new MessageButton[]{MessageButton.OK}, MessageBoxPageImage.Info);
                    });
                }
                else
                {
                    throw new Exception("No record in file");
                }
            }
            catch (System.Data.SQLite.SQLiteException sx)
            {
                // The reader is closed, the full exception text is logged, and the user sees a
                // dialog. The exception is then rethrown so that LoadGatorIntoDB's SQLite catch
                // closes the readers without showing a second dialog.
                _AccessRDF.close();
                var reason = _AccessRDF.SourceFile.ToString();
                Globals.LogError(string.Format("Adding record {0} to database failed. Error: " + sx.ToString(), reason));
                var message = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportFail", "Adding record {0} to database failed.\nThe CZIP file is invalid or corrupted.\nError: {1}");
                var usererrormsg = String.Format(message, reason, sx.Message);
                Dispatcher.Invoke(() =>
                {
                    ResetDetailsView?.Invoke(this, EventArgs.Empty);
                    Globals.MessageBox.ShowDialog(usererrormsg, LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[]{MessageButton.OK}, MessageBoxPageImage.Error);
                });
                throw;
            }
        }
        #endregion
    }
}
