/*
 * Imports weld records from BIN, DAT and RDF readers into the WelteRix, GatorWeld or SboxWeld
 * SQLite tables, and applies corrected positions from GPS files to existing GatorWeld rows. Each
 * handler takes its data from a reader field that must already be loaded (_AccessBIN, _AccessDAT,
 * _AccessRDF, _AccessGPS). It looks up each weld by serial, weld number and weld date/time, and
 * inserts only welds it does not find. When one weld is added, it becomes SelectedRecord. In
 * normal mode results go to the user through dialogs run on the Dispatcher; in bulk mode they are
 * appended to the _FileImportBulk* lists for the caller to report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Data.SQLite;
using FendaNor.Common;
using FendaNor.Model;
using FendaNor.View;
using System.Windows.Forms.Integration;
using System.Windows.Documents;

namespace FendaNor.ViewModel
{
    partial class ShellViewModel : Common.BaseViewModel, Common.IShellViewModel
    {
        // Handle data read from a Binary .bin Datalogger/WeldLogTraq file
        #region BIN
        private void _HandleBIN(bool isBulk)
        {
            // Holds the weld numbers of rows actually inserted, in read order. Its count picks the
            // outcome branch after the loop, and its first and last entries form the weld range
            // that is reported.
            List<string> addedrecordnos = new List<string>();
            string serialnumber = "";
            string weldnumber = "";
            string sourcefile = "";
            // Set when at least one record in the file matched a stored row. It separates "all
            // already imported" from a file that yielded nothing.
            bool recordexists = false;
            // Holds the SEQNO of the last record handled, whether it was inserted or matched. It
            // is used only when exactly one record was added.
            int newseqno = 0;

            try
            {
                // The do-while handles the first record before NextRecord is checked, so the body
                // always runs at least once. This expects _AccessBIN to be positioned at the
                // file's first record.
                do
                {
                    // read a weld record... 
                    _AccessBIN.ReadRecord();
                    // The serial is validated before the lookup. _CleanWeldFields stores the
                    // validated form, so later imports of the same weld compare like with like.
                    FileImportCurrentSerial = serialnumber = DataValidation.VALIDATE_SolnorixSerial(_AccessBIN.WeldGetField("SerialNumber").ToString());
                    FileImportCurrentWeld = weldnumber = _AccessBIN.WeldGetField("WeldNumber").ToString();
                    // If the weld is already stored, this is overwritten with the SourceFile of
                    // the stored row.
                    sourcefile = _AccessBIN.WeldGetField("SourceFile").ToString();

                    // A weld counts as a duplicate when serial, weld number and weld date/time all
                    // match an existing WelteRix row.
                    Dictionary<string, object> whereclause = new Dictionary<string, object>()
                    {
                        {"SerialNumber", serialnumber },
                        {"WeldNumber", weldnumber },
                        {"WeldDateTime", _AccessBIN.WeldGetField("WeldDateTime") }
                    };

                    // find out if the weld already exists
                    SQLiteDataReader alreadyexists = _WeldDB.FindRow("WelteRix", whereclause);
                    // The lookup runs before cleaning, on the raw WeldNumber and WeldDateTime
                    // values. Only records that are not found get cleaned and inserted.
                    if (!alreadyexists.HasRows)
                    {
                        // Rewrites the reader's current record in place, so the WeldData passed to
                        // AddRow next holds the converted values.
                        _CleanWeldFields(_AccessBIN);
                        
                        // Insert to sqllite table	
                        Console.WriteLine("Adding to WelteRix...");
                        // According to the log line that follows, the returned value is the SEQNO
                        // of the new row.
                        int record = _WeldDB.AddRow("WelteRix", _AccessBIN.WeldNames, _AccessBIN.WeldData, _AccessBIN.WeldSqlTypes);
                        // The weld number is read again after cleaning. _CleanWeldFields does not
                        // touch WeldNumber, so this equals weldnumber.
                        addedrecordnos.Add(_AccessBIN.WeldGetField("WeldNumber").ToString());
                        Console.WriteLine(string.Format("Record added. SEQNO {0}, Serial No {1}, Weld No {2}", record, serialnumber, weldnumber));
                        newseqno = record;
                    }
                    else
                    {
                        // Moves to the first matching row; if several rows match, only that first
                        // one is read.
                        alreadyexists.Read();
                        sourcefile = alreadyexists["SourceFile"].ToString();
                        newseqno = Convert.ToInt32(alreadyexists["SEQNO"].ToString());
                        // Closed here so its read lock does not keep the next file from writing.
                        alreadyexists.Close();
                        // A matched weld is neither inserted nor added to addedrecordnos.
                        recordexists = true;
                    }

                } while(_AccessBIN.NextRecord());

                // Exactly one new row. The values used below are those left by the last pass of
                // the loop.
                if (addedrecordnos.Count == 1)
                {
                    // just one record added, select it.
                    SelectedRecord.SerialNumber = FileImportCurrentSerial;
                    // Convert.ToInt32 throws FormatException for a non-numeric weld number. The
                    // catch below then reports the whole file as failed.
                    SelectedRecord.WeldNumber = Convert.ToInt32(FileImportCurrentWeld);
                    SelectedRecord.DBTable = DBTable.WelteRix;
                    SelectedRecord.SourceFile = sourcefile;
                    SelectedRecord.SeqNo = newseqno;
                    if (isBulk)
                    {
                        // In bulk mode the new weld is recorded as a formatted serial/weld string,
                        // and no dialog is shown.
                        _FileImportBulkSuccesses.Add(Helpers.SerialAndWeldFormattedString(serialnumber, addedrecordnos.First().ToString()));
                    }
                }
                else if (addedrecordnos.Count > 1)
                {
                    // multiple new records added
                    string usersuccessmsg = (LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportSuccess", "Record successfully imported!")) + "\n" + Helpers.SerialAndWeldFormattedString(serialnumber, addedrecordnos.First().ToString(), addedrecordnos.Last().ToString());
                    // Example: welds 12, 13 and 14 added in that order give the range 12 to 14
                    // from First and Last. The list is in read order, not sorted.
                    // Dispatcher.Invoke runs the dialog and the view reset on the dispatcher's
                    // thread and waits for them.
                    if (!isBulk)
                    {
                        // tell the user
                        Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Info(usersuccessmsg); ShellResetDetailsView(); }));
                    }
                    else
                    {
                        _FileImportBulkSuccesses.Add(Helpers.SerialAndWeldFormattedString(serialnumber, addedrecordnos.First().ToString(), addedrecordnos.Last().ToString()));
                    }
                }
                else if (addedrecordnos.Count == 0 & recordexists)
                {
                    // try and show the record already present...
                    if (!isBulk)
                    {
                        // Nothing was added, so there is nothing to select. In bulk mode this case
                        // adds nothing to either bulk list.
                        Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Info(LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordsAlreadyImported", "All records already imported")); ShellResetDetailsView(); }));
                    }
                }
                else
                {
                    // somethings gone very wrong if all these fail
                    throw new Exception("No record in file");
                }

                // move the USB file to archive (if desired); a file whose welds were all already
                // there is archived too, with an empty weld range in its name
                Helpers.MoveUSB(_AccessBIN.SourceFile, "BIN", false, addedrecordnos.FirstOrDefault(), addedrecordnos.LastOrDefault());
            }
            catch (Exception ex)
            {
                // Every failure in the try block ends here, including the "No record in file"
                // exception thrown above.
                string filename = _AccessBIN.SourceFile.ToString();
                // The log gets the full exception text, including the stack trace; the user
                // message below uses only ex.Message.
                Globals.LogError(string.Format("Adding record {0} to database failed. Error: " + ex.ToString(), filename));
                // Looks up the translated template, using the English text when no translation
                // exists. {0} is the file name and {1} is the error message.
                string tmpmsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportFail", "Adding record {0} to database failed.\nThe CZIP file is invalid or corrupted.\nError: {1}");
                string usererrormsg = string.Format(tmpmsg, filename, ex.Message);
                // In normal mode the error is shown and SelectedRecord is cleared back to its
                // empty values. In bulk mode only the file name is kept for the caller.
                if (!isBulk)
                {
                    // tell the user directly in non-bulk mode
                    Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Error(usererrormsg); ShellResetDetailsView(); }));
                    // reset selected analysis
                    SelectedRecord.SerialNumber = "";
                    SelectedRecord.WeldNumber = 0;
                    SelectedRecord.DBTable = DBTable.None;
                    SelectedRecord.SourceFile = "";
                    SelectedRecord.SeqNo = 0;
                }
                else
                {
                    // add to list of failures to get processed by calling function
                    _FileImportBulkFailures.Add(filename);
                }
            }
        }

        /// <summary>
        /// Cleans and converts the fields of the weld record just read, before it is inserted.
        /// A DAT record has the BIN layout, so both readers go through these rules.
        /// </summary>
        private void _CleanWeldFields(dynamic weld)
        {
            // The parameter is dynamic, so each WeldGetField, WeldSetField and CalibrationGetField
            // call is bound at run time. Any reader object with those members works; a reader
            // lacking one throws on the first call that needs it.
            weld.WeldSetField("UnitType", DataValidation.VALIDATE_SolnorixUnitCode(weld.WeldGetField("UnitType").ToString(), out bool m));
            weld.WeldSetField("SerialNumber", DataValidation.VALIDATE_SolnorixSerial(weld.WeldGetField("SerialNumber").ToString()));
            // The stored raw value is converted to Int32 before it is scaled. A value that cannot
            // convert throws, and the calling handler's catch reports the file as failed.
            weld.WeldSetField("FittingResistance", DataValidation.CONVERT_DoubleDiv1000((Convert.ToInt32(weld.WeldGetField("FittingResistance")))));			
            weld.WeldSetField("WeldEnergy", DataValidation.CONVERT_DoubleDiv1000((Convert.ToInt32(weld.WeldGetField("WeldEnergy")))));						
            // Temperature and voltage go through the Div10 converter, unlike the Div1000 converter
            // used for resistance and energy.
            weld.WeldSetField("AmbientTemperature", DataValidation.CONVERT_DoubleDiv10((Convert.ToInt32(weld.WeldGetField("AmbientTemperature")))));		
            weld.WeldSetField("WeldVoltage", DataValidation.CONVERT_DoubleDiv10((Convert.ToInt32(weld.WeldGetField("WeldVoltage")))));			
            // Free-text fields are passed through RemoveInvalidChars before they are stored.
            weld.WeldSetField("Operator", DataValidation.RemoveInvalidChars(weld.WeldGetField("Operator").ToString()));							
            weld.WeldSetField("Location", DataValidation.RemoveInvalidChars(weld.WeldGetField("Location").ToString()));							
            weld.WeldSetField("JobRef", DataValidation.RemoveInvalidChars(weld.WeldGetField("JobRef").ToString()));							
            weld.WeldSetField("Barcode", DataValidation.RemoveInvalidChars(weld.WeldGetField("Barcode").ToString()));	
            // set null manufacturer to a dash
            if (weld.WeldGetField("Manufacturer").ToString() == "")
            {
                // An empty manufacturer becomes "-" before the SABUG test below, so such a record
                // takes the non-SABUG branch.
                weld.WeldSetField("Manufacturer", "-");					
            }
            weld.WeldSetField("Trace1", DataValidation.RemoveInvalidChars(weld.WeldGetField("Trace1").ToString()));							
            weld.WeldSetField("Trace2", DataValidation.RemoveInvalidChars(weld.WeldGetField("Trace2").ToString()));
            // This is an exact, case-sensitive comparison with "SABUG".
            if (weld.WeldGetField("Manufacturer").ToString() == "SABUG" )
            {
                // Trace3 must hold a byte array here, or the cast throws InvalidCastException.
                string sabugvolts = DataValidation.VALIDATE_SABUGVoltages((byte[]) weld.WeldGetField("Trace3"),out bool issabug);
                // When the validator reports the record as not SABUG, none of the three fields are
                // written. Trace3 then keeps its raw bytes and the SABUG fields keep whatever the
                // reader held.
                if (issabug)
                {
                    weld.WeldSetField("SABUGVoltages", sabugvolts);
                    // Stores true as the Int16 value 1, while the other branch writes the bool
                    // false.
                    weld.WeldSetField("IsSABUGWeld", Convert.ToInt16(issabug));
                    weld.WeldSetField("Trace3", "-");
                }
            }
            else
            {
                weld.WeldSetField("SABUGVoltages", null);
                weld.WeldSetField("IsSABUGWeld", false);
                // The .NET ASCII decoder turns bytes above 127 into '?'. For example, bytes 0x41
                // 0xC3 decode to "A?", which the next step reduces to "A".
                string traceincode = DataValidation.RemoveInvalidChars(System.Text.Encoding.ASCII.GetString((byte[])weld.WeldGetField("Trace3")));
                if (traceincode.Contains("?"))
                {
                    traceincode = traceincode.Replace("?", "");
                }
                // Removes every space, not only leading or trailing ones: "AB 12" becomes "AB12".
                if (traceincode.Contains(" "))
                {
                    traceincode = traceincode.Replace(" ", "");
                }
                // A trace code left empty after stripping is stored as "-", the same placeholder
                // used for an empty manufacturer.
                if (traceincode == "")
                {
                    traceincode = "-";
                }
                weld.WeldSetField("Trace3", traceincode);
            }
            // Latitude and longitude are validated from their string form, and the returned value
            // replaces the field.
            weld.WeldSetField("Latitude", DataValidation.VALIDATE_Latitude(weld.WeldGetField("Latitude").ToString(), out bool latisvalid));
            weld.WeldSetField("Longitude", DataValidation.VALIDATE_Longitude(weld.WeldGetField("Longitude").ToString(), out bool longisvalid));
            weld.WeldGetField("CalibrationDone").ToString();
            // When the weld record has no CalibrationDone, both calibration dates are taken from
            // the reader's calibration data. Otherwise CalibrationDue is left as it was read.
            if (weld.WeldGetField("CalibrationDone").ToString() == "")
            {
                string caldone = weld.CalibrationGetField("CalibrationDone").ToString();
                string caldue = weld.CalibrationGetField("CalibrationDue").ToString();

                weld.WeldSetField("CalibrationDone", caldone);
                weld.WeldSetField("CalibrationDue", caldue);
            }
        }
        #endregion

        // Handle data read from a .dat file (one WelteRix weld record, same layout as a BIN record)
        #region DAT
        private void _HandleDAT(bool isBulk)
        {
            string serialnumber = "";
            string weldnumber = "";
            int newseqno = 0;

            try
            {
                // A DAT reader holds a single weld, so there is no ReadRecord or loop. _AccessDAT
                // must already be loaded when this is called.
                FileImportCurrentSerial = serialnumber = DataValidation.VALIDATE_SolnorixSerial(_AccessDAT.WeldGetField("SerialNumber").ToString());
                FileImportCurrentWeld = weldnumber = _AccessDAT.WeldGetField("WeldNumber").ToString();
                string sourcefile = _AccessDAT.WeldGetField("SourceFile").ToString();

                // Same duplicate rule as BIN: serial, weld number and weld date/time.
                Dictionary<string, object> whereclause = new Dictionary<string, object>()
                {
                    {"SerialNumber", serialnumber },
                    {"WeldNumber", weldnumber },
                    {"WeldDateTime", _AccessDAT.WeldGetField("WeldDateTime") }
                };

                // The lookup uses the same three-field match as the BIN path, against WelteRix.
                SQLiteDataReader alreadyexists = _WeldDB.FindRow("WelteRix", whereclause);
                if (!alreadyexists.HasRows)
                {
                    // The DAT reader goes through the same dynamic cleaning as BIN records, so the
                    // same field rules apply.
                    _CleanWeldFields(_AccessDAT);

                    Console.WriteLine("Adding to WelteRix...");
                    // AddRow's return value becomes the SEQNO used to select the new record.
                    newseqno = _WeldDB.AddRow("WelteRix", _AccessDAT.WeldNames, _AccessDAT.WeldData, _AccessDAT.WeldSqlTypes);

                    // A DAT file holds one weld: select it, as BIN does for a single new record.
                    SelectedRecord.SerialNumber = serialnumber;
                    // The weld number string read before cleaning is converted here. A non-numeric
                    // value throws and sends the file to the catch.
                    SelectedRecord.WeldNumber = Convert.ToInt32(weldnumber);
                    SelectedRecord.DBTable = DBTable.WelteRix;
                    SelectedRecord.SourceFile = sourcefile;
                    SelectedRecord.SeqNo = newseqno;
                    if (isBulk)
                    {
                        _FileImportBulkSuccesses.Add(Helpers.SerialAndWeldFormattedString(serialnumber, weldnumber));
                    }
                }
                else
                {
                    // Closed here so its read lock does not keep the next file from writing.
                    alreadyexists.Close();
                    // In bulk mode an already stored DAT weld adds nothing to either bulk list.
                    if (!isBulk)
                    {
                        Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Info(LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordsAlreadyImported", "All records already imported")); ShellResetDetailsView(); }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Same error handling as BIN, except that SelectedRecord is left as it was.
                string filename = _AccessDAT.SourceFile.ToString();
                Globals.LogError(string.Format("Adding record {0} to database failed. Error: " + ex.ToString(), filename));
                string tmpmsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportFail", "Adding record {0} to database failed.\nThe CZIP file is invalid or corrupted.\nError: {1}");
                string usererrormsg = string.Format(tmpmsg, filename, ex.Message);
                if (!isBulk)
                {
                    Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Error(usererrormsg); ShellResetDetailsView(); }));
                }
                else
                {
                    _FileImportBulkFailures.Add(filename);
                }
            }
        }
        #endregion

        // Handle data read from a .rdf file (GATOR or SBOX welds, from a CZIP package or on its own)
        #region RDF
        private void _HandleRDF(bool isBulk)
        {
            List<string> addedrecordnos = new List<string>();
            // One serial, taken from the reader itself rather than from each weld, is used for
            // every weld in the file. It is not passed through VALIDATE_SolnorixSerial.
            string serialnumber = _AccessRDF.SerialNumber;
            int newseqno = 0;
            bool recordexists = false;
            // A FileType of exactly "SBOX" selects SboxWeld; any other value selects GatorWeld.
            string sqltable = (_AccessRDF.FileType == "SBOX") ? "SboxWeld" : "GatorWeld";
            // The name and type lists are copied, so appending the position columns does not
            // change the reader's own lists.
            var weldnames = new List<string>(_AccessRDF.WeldNames);
            var weldtypes = new List<string>(_AccessRDF.WeldSqlTypes);
            // A CZIP package carries the position of its welds.
            if (_AccessCZIP != null)
            {
                // The columns are appended only when a CZIP reader is present, and the rows get
                // matching values at the end. Names, types and values therefore stay aligned by
                // position: 20 reader columns become 22 names, 22 types and 22 values.
                weldnames.Add("Latitude");
                weldnames.Add("Longitude");
                weldtypes.Add("TEXT");
                weldtypes.Add("TEXT");
            }

            try
            {
                // The loop runs Count times. With a Count of zero nothing is read, and the result
                // is handled by the throw further down.
                for (int index = 0; index < _AccessRDF.Count; ++index)
                {
                    // ReadNextWeld advances the reader, so the WeldGetField calls below refer to
                    // this weld. The row is copied to a new list so that appending the position
                    // does not touch the reader's data.
                    var row = new List<object>(_AccessRDF.ReadNextWeld());
                    if (_AccessCZIP != null)
                    {
                        // Every weld in the package gets the same package-level latitude and
                        // longitude.
                        row.Add(_AccessCZIP.Latitude);
                        row.Add(_AccessCZIP.Longitude);
                    }
                    FileImportCurrentSerial = serialnumber;
                    FileImportCurrentWeld = _AccessRDF.WeldGetField("WeldNumber").ToString();

                    // Unlike BIN, the weld number here is the raw field object rather than a
                    // string.
                    Dictionary<string, object> whereclause = new Dictionary<string, object>()
                    {
                        {"SerialNumber", serialnumber },
                        {"WeldNumber", _AccessRDF.WeldGetField("WeldNumber") },
                        {"WeldDateTime", _AccessRDF.WeldGetField("WeldDateTime") }
                    };
                    SQLiteDataReader alreadyexists = _WeldDB.FindRow(sqltable, whereclause);
                    if (!alreadyexists.HasRows)
                    {
                        Console.WriteLine("Adding to " + sqltable + "...");
                        // RDF rows are inserted as read, without _CleanWeldFields.
                        newseqno = _WeldDB.AddRow(sqltable, weldnames, row, weldtypes);
                        addedrecordnos.Add(FileImportCurrentWeld);
                    }
                    else
                    {
                        // Matched welds only set the flag; their SEQNO is not kept.
                        recordexists = true;
                        // Closed here so its read lock does not keep the next file from writing.
                        alreadyexists.Close();
                    }
                }

                if (addedrecordnos.Count == 1)
                {
                    // just one record added, select it.
                    SelectedRecord.SerialNumber = serialnumber;
                    // With one addition, both the weld number and the SEQNO come from that single
                    // insert.
                    SelectedRecord.WeldNumber = Convert.ToInt32(addedrecordnos.First());
                    // The table chosen at the start is mapped back to its DBTable value for the
                    // selection.
                    SelectedRecord.DBTable = (sqltable == "SboxWeld") ? DBTable.SboxWeld : DBTable.GatorWeld;
                    SelectedRecord.SourceFile = _AccessRDF.SourceFile;
                    SelectedRecord.SeqNo = newseqno;
                    if (isBulk)
                    {
                        _FileImportBulkSuccesses.Add(Helpers.SerialAndWeldFormattedString(serialnumber, addedrecordnos.First()));
                    }
                }
                else if (addedrecordnos.Count > 1)
                {
                    // Builds the same first-to-last weld range message as the BIN path.
                    string usersuccessmsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportSuccess", "Record successfully imported!") + "\n" + Helpers.SerialAndWeldFormattedString(serialnumber, addedrecordnos.First(), addedrecordnos.Last());
                    if (!isBulk)
                    {
                        Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Info(usersuccessmsg); ShellResetDetailsView(); }));
                    }
                    else
                    {
                        _FileImportBulkSuccesses.Add(Helpers.SerialAndWeldFormattedString(serialnumber, addedrecordnos.First(), addedrecordnos.Last()));
                    }
                }
                else if (recordexists)
                {
                    // Nothing new was added. In bulk mode this case records nothing.
                    if (!isBulk)
                    {
                        Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Info(LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordsAlreadyImported", "All records already imported")); ShellResetDetailsView(); }));
                    }
                }
                else
                {
                    // Reached when the loop ran zero times, because then neither the list nor the
                    // flag changed. The catch reports the file as failed.
                    throw new Exception("No record in file");
                }
            }
            catch (Exception ex)
            {
                // The error path is the same as the DAT path and leaves SelectedRecord unchanged.
                string filename = _AccessRDF.SourceFile.ToString();
                Globals.LogError(string.Format("Adding record {0} to database failed. Error: " + ex.ToString(), filename));
                string tmpmsg = LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordImportFail", "Adding record {0} to database failed.\nThe CZIP file is invalid or corrupted.\nError: {1}");
                string usererrormsg = string.Format(tmpmsg, filename, ex.Message);
                if (!isBulk)
                {
                    Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Error(usererrormsg); ShellResetDetailsView(); }));
                }
                else
                {
                    _FileImportBulkFailures.Add(filename);
                }
            }
        }
        #endregion

        // Handle data read from a .gps file
        #region GPS
        private void _HandleGPS(string updatedGPSFile, bool isBulk)
        {
            // Both lists feed the summary message built after the connection closes.
            List<WeldRecord> successfulupdates = new List<WeldRecord>();
            List<WeldRecord> failedupdates = new List<WeldRecord>();

            // Opens its own connection from the global connection string, separate from _WeldDB.
            // The using block closes it after every record has been handled.
            using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                conn.Open();
                // Each entry names an existing weld (serial, weld number, source file, date/time)
                // and carries its corrected position in GPSLocation.
                foreach (WeldRecord weldrecord in _AccessGPS.AllGPSInfo)
                {
                    WeldRecord originalweldrecordrip = new WeldRecord();
                    bool originalweldgpsexists = false;
                    using (SQLiteCommand cmdselect = new SQLiteCommand(conn))
                    {
                        // lookup weld record in database
                        cmdselect.CommandText = "SELECT SEQNO,Latitude,Longitude,LatitudeOriginal,LongitudeOriginal FROM GatorWeld WHERE SerialNumber = @serial AND WeldNumber = @weldnum AND SourceFile = @sourcefile AND WeldDateTime = @welddatetime";
                        // A match needs all four values to be equal, and only GatorWeld is
                        // searched.
                        cmdselect.Parameters.Add(new SQLiteParameter("@serial", weldrecord.SerialNumber));
                        cmdselect.Parameters.Add(new SQLiteParameter("@weldnum", weldrecord.WeldNumber));
                        cmdselect.Parameters.Add(new SQLiteParameter("@sourcefile", weldrecord.SourceFile));
                        // The date/time is formatted with invariant culture as day/month/two-digit
                        // year and 24-hour time. The comparison against stored values is a plain
                        // text match in that format.
                        cmdselect.Parameters.Add(new SQLiteParameter("@welddatetime", weldrecord.WeldDateTime.ToString("dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));

                        using (SQLiteDataReader readeroriginalrecord = cmdselect.ExecuteReader())
                        {
                            if (readeroriginalrecord.HasRows)
                            {
                                readeroriginalrecord.Read();
                                originalweldrecordrip.SeqNo = Convert.ToInt32(readeroriginalrecord["SEQNO"]);
                                originalweldrecordrip.GPSLocation = new GMapPoint(Convert.ToDouble(readeroriginalrecord["Latitude"], System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(readeroriginalrecord["Longitude"], System.Globalization.CultureInfo.InvariantCulture));
                                // Saved original coordinates count as present only when both
                                // columns are non-empty.
                                if ((readeroriginalrecord["LatitudeOriginal"].ToString() != "") && (readeroriginalrecord["LongitudeOriginal"].ToString() != ""))
                                {
                                    originalweldgpsexists = true;
                                }
                            }
                            else
                            {
                                // No stored weld matched. The continue disposes the reader and
                                // command and moves on to the next entry.
                                failedupdates.Add(weldrecord);
                                continue;
                            }
                        }
                    }
                    

                    using (SQLiteCommand cmdinsert = new SQLiteCommand(conn))
                    {

                        // keep the original gps values if we are redoing updates
                        if (originalweldgpsexists)
                        {
                            // Originals are already saved, so only the current position and the
                            // update file name change. Example: a first GPS file moves a weld from
                            // A to B and stores A as the original. A later file with C sets the
                            // current position to C while the original stays A.
                            cmdinsert.CommandText = "UPDATE GatorWeld SET Latitude = @updatedlat, Longitude = @updatedlong, GPSUpdateFile = @updatefile WHERE SEQNO = @seqno";
                            cmdinsert.Parameters.Add(new SQLiteParameter("@seqno", originalweldrecordrip.SeqNo));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@updatedlat", weldrecord.GPSLocation.Latitude));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@updatedlong", weldrecord.GPSLocation.Longitude));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@updatefile", updatedGPSFile));
                        }
                        else
                        {
                            // First update for this weld: the stored position is copied into the
                            // *Original columns before it is overwritten.
                            cmdinsert.CommandText = "UPDATE GatorWeld SET LatitudeOriginal = @origlat, LongitudeOriginal = @origlong, Latitude = @updatedlat, Longitude = @updatedlong, GPSUpdateFile = @updatefile WHERE SEQNO = @seqno";
                            cmdinsert.Parameters.Add(new SQLiteParameter("@seqno", originalweldrecordrip.SeqNo));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@origlat", originalweldrecordrip.GPSLocation.Latitude));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@origlong", originalweldrecordrip.GPSLocation.Longitude));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@updatedlat", weldrecord.GPSLocation.Latitude));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@updatedlong", weldrecord.GPSLocation.Longitude));
                            cmdinsert.Parameters.Add(new SQLiteParameter("@updatefile", updatedGPSFile));
                        }

                        try
                        {
                            // Images are copied only when a row actually changed. Files named
                            // after the weld's source file plus "_FinalLocation" are copied into
                            // that record's folder, overwriting existing copies.
                            if (cmdinsert.ExecuteNonQuery() > 0)
                            {
                                // update GPS images...
                                foreach (string file in Directory.GetFiles(_AccessGPS.FinalLocationImagesDir, Path.GetFileNameWithoutExtension(weldrecord.SourceFile) + "_FinalLocation*"))
                                {
                                    string tempdest = Path.Combine(Globals.DB_RECORD_IMAGES_FOLDER, Path.GetFileNameWithoutExtension(weldrecord.SourceFile), Path.GetFileName(file));
                                    // File.Copy throws DirectoryNotFoundException if the record's
                                    // image folder does not exist. The catch below then lists the
                                    // weld as failed.
                                    File.Copy(file, tempdest, true);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // The UPDATE has already run by the time a copy fails, so the new
                            // coordinates stay in the table even though the weld is listed as
                            // failed.
                            failedupdates.Add(weldrecord);
                            continue;
                        }
                        // Reached whenever no exception was raised, including when ExecuteNonQuery
                        // changed no rows.
                        successfulupdates.Add(weldrecord);
                    }
                }
            }

            // show results to the user
            string messagestring = "";
            // The message lists successes first and failures second. Each line shows serial, weld
            // number and WeldDateTime in its default string form.
            if (successfulupdates.Count > 0)
            {
                messagestring += LanguagesManager.LabelsProvider.GetLabelTranslation("TGPSUpdateSuccess", "Successful record GPS updates:");
                foreach (WeldRecord weldrecord in successfulupdates)
                {
                    messagestring += "\n" + weldrecord.SerialNumber + " " + weldrecord.WeldNumber + " " + weldrecord.WeldDateTime;
                }
                messagestring += "\n\n";
            }
            if (failedupdates.Count > 0)
            {
                messagestring += LanguagesManager.LabelsProvider.GetLabelTranslation("TGPSUpdateFailure", "Failed record GPS updates (original record not found):");
                foreach (WeldRecord weldrecord in failedupdates)
                {
                    messagestring += "\n" + weldrecord.SerialNumber + " " + weldrecord.WeldNumber + " " + weldrecord.WeldDateTime;
                }
                messagestring += "\n";
            }
            // In normal mode the summary is shown at once, and the early return keeps it out of
            // the bulk list.
            if (!isBulk)
            {
                // tell the user directly in non-bulk mode
                Dispatcher.Invoke((System.Action)(() => { Globals.ShowMessage_Info(messagestring); ShellResetDetailsView(); }));
                // Only bulk mode reaches the line below, which hands the summary to the caller.
                return;
            }
            // add to list of successes to get processed by calling function in bulk mode
            _FileImportBulkGPSUpdates.Add(messagestring);
        }
        #endregion
    }
}
