/*
 * Imports GPS corrections into the GatorWeld SQLite table, builds the serial-number tree of weld
 * joints, and loads the full details of one selected joint. _HandleGPS walks
 * _AccessGPS.AllGPSInfo. It finds each joint by serial, weld number, source file and weld time,
 * keeps the first-known coordinates in the Original columns, and copies the final-location images
 * into the record image folder. _FillTreeView runs filtered queries from GatorFilter to group
 * joints under their serial numbers, then replaces AvailableGatorCollection. _FillDetails reads
 * the Plant and GatorWeld rows for SelectedRecord into a new GatorDataModel, adds the weld images,
 * and assigns it to GatorData. After an import, _HandleGPS raises ResetDetailsView on the UI
 * thread so an open details view can be reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using FendaNor.Common;
using static FendaNor.Common.MessageBoxCommon;
using FendaNor.Model;
using FendaNor.Dialogs;
using System.Globalization;
using System.Windows;

namespace FendaNor.ViewModels
{
    public partial class GatorViewModel : BaseViewModel, IGatorViewModel, IWindow
    {
        /// <summary>
        /// Applies every record in _AccessGPS.AllGPSInfo to its matching GatorWeld row, using one
        /// connection for the whole loop. Each record ends in exactly one of the two lists below,
        /// and those lists become the summary message shown at the end.
        /// </summary>
        private void _HandleGPS(String updatedGPSFile)
        {
            List<WeldRecord> GPSWriteSucccesses = new List<WeldRecord>();
            List<WeldRecord> GPSWriteFailures = new List<WeldRecord>();

            using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                conn.Open();

                foreach (WeldRecord gpsRecord in _AccessGPS.AllGPSInfo)
                {
                    // Stays null unless the SELECT below finds a row; the update step is only
                    // reached when it has been set.
                    WeldRecord matchingGatorRecord = null;

                    // Does the record already hold its original GPS coordinates?
                    bool record_in_table = false;

                    // Look for the serial number and weld number in the database and display its details
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // A row matches only when all four values agree, so a file with the same
                        // serial and weld number but a different source file or time counts as not
                        // found. SEQNO is fetched so the UPDATE can target that single row.
                        cmd.CommandText = @"SELECT SEQNO,Latitude,Longitude,LatitudeOriginal,LongitudeOriginal FROM GatorWeld "
                         + "WHERE SerialNumber = @serial "
                         + "AND WeldNumber = @weldnum "
                         + "AND SourceFile = @sourcefile "
                         + "AND WeldDateTime = @welddatetime";

                        cmd.Parameters.Add(new SQLiteParameter("@serial", gpsRecord.SerialNumber));
                        cmd.Parameters.Add(new SQLiteParameter("@weldnum", gpsRecord.WeldNumber));
                        // The weld time is compared as text, so the SQL only matches rows whose
                        // stored text has exactly the zero-padded layout written below.
                        cmd.Parameters.Add(new SQLiteParameter("@sourcefile", gpsRecord.SourceFile));

                        // Date is in format: <DD/MM/YY HH:mm:ss>

                        cmd.Parameters.Add(new SQLiteParameter("@welddatetime", gpsRecord.WeldDateTime.ToString("dd/MM/yy HH:mm:ss")));

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // If it does exist in the database, the record already has GPS data, so we want to update the GPS data (Latitude and Longitude - database)
                            if (reader.HasRows)
                            {
                                // If several rows match, only the first one read is used.
                                reader.Read();

                                matchingGatorRecord = new WeldRecord();

                                matchingGatorRecord.SeqNo = Convert.ToInt32(reader["SEQNO"]);
                                // The current coordinates are kept as the candidates for the
                                // Original columns, in case this is the joint's first GPS update.
                                matchingGatorRecord.GPSLocation = new GMapPoint(Convert.ToDouble(reader["Latitude"]), Convert.ToDouble(reader["Longitude"]));

                                // If Latitude and Longitude original values are present (i.e. has it's GPS been updated previously) 
                                if (reader["LatitudeOriginal"].ToString() != "" && reader["LongitudeOriginal"].ToString() != "")
                                {
                                    // Both Original columns must be non-empty. If either one is
                                    // blank, the row is treated as never updated, and both
                                    // Original columns are written from the current values.
                                    record_in_table = true;
                                }
                            }
                            // CASE: Record doesn't exist in ANY table - DO NOTHING.
                            else
                            {
                                // A joint missing from the database is reported as a failure;
                                // continue leaves both using blocks, which disposes the reader and
                                // command first.
                                GPSWriteFailures.Add(gpsRecord);
                                continue;
                            }

                        }
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // CASE: Record in table - UPDATE ONLY UPDATED GPS DATA
                        if (record_in_table)
                        {
                            // On repeat imports only the current coordinates and update file
                            // change, so the Original columns keep the values from before the
                            // first import.
                            cmd.CommandText = @"UPDATE GatorWeld SET Latitude = @updatedlat, Longitude = @updatedlong, GPSUpdateFile = @updatefile WHERE SEQNO = @seqno";

                            cmd.Parameters.Add(new SQLiteParameter("@seqno", matchingGatorRecord.SeqNo)); // Add the seq value to specifcy which seq ID to update values of
                            cmd.Parameters.Add(new SQLiteParameter("@updatedlat", gpsRecord.GPSLocation.Latitude));
                            cmd.Parameters.Add(new SQLiteParameter("@updatedlong", gpsRecord.GPSLocation.Longitude));
                            cmd.Parameters.Add(new SQLiteParameter("@updatefile", updatedGPSFile));
                        }
                        // CASE: Record in database, but original GPS was not recorded - INSERT ORIGINAL GPS, UPDATED GPS DATA
                        else
                        {
                            // The first import copies the current coordinates into the Original
                            // columns before overwriting them, so the pre-update position is not
                            // lost.
                            cmd.CommandText = @"UPDATE GatorWeld SET LatitudeOriginal = @origlat, LongitudeOriginal = @origlong, Latitude = @updatedlat, Longitude = @updatedlong, GPSUpdateFile = @updatefile WHERE SEQNO = @seqno";

                            cmd.Parameters.Add(new SQLiteParameter("@seqno", matchingGatorRecord.SeqNo)); // Add the seq value to specifcy which seq ID to update values of
                            cmd.Parameters.Add(new SQLiteParameter("@origlat", matchingGatorRecord.GPSLocation.Latitude));
                            cmd.Parameters.Add(new SQLiteParameter("@origlong", matchingGatorRecord.GPSLocation.Longitude));
                            cmd.Parameters.Add(new SQLiteParameter("@updatedlat", gpsRecord.GPSLocation.Latitude));
                            cmd.Parameters.Add(new SQLiteParameter("@updatedlong", gpsRecord.GPSLocation.Longitude));
                            cmd.Parameters.Add(new SQLiteParameter("@updatefile", updatedGPSFile));
                        }

                        // An exception from the UPDATE or from any image copy sends the record to
                        // the failure list. If the copy fails, the row has already been updated.
                        try
                        {
                            // CASE SUCCESS - IF AFFECTED ROWS > 0.
                            if (cmd.ExecuteNonQuery() > 0)
                            {
                                // For a source file such as C:\data\ABC123.czip, the prefix is
                                // ABC123_FinalLocation. Matching files are copied into
                                // DB_RECORD_IMAGES_FOLDER\ABC123, the same folder _FillDetails
                                // reads images from.
                                string recordPictureFileSourcePrefix = Path.GetFileNameWithoutExtension(gpsRecord.SourceFile) + "_FinalLocation";
                                string imagesDir = _AccessGPS.FinalLocationImagesDir;

                                foreach (string fileName in Directory.GetFiles(imagesDir, recordPictureFileSourcePrefix + "*"))
                                {
                                    string newFilePath = Path.Combine(Globals.DB_RECORD_IMAGES_FOLDER, Path.GetFileNameWithoutExtension(gpsRecord.SourceFile), Path.GetFileName(fileName));

                                    // Overwrite is on, so importing a later GPS file replaces the
                                    // previously copied image with the same name. If the target
                                    // folder does not exist, File.Copy throws and the record lands
                                    // in the failure list.
                                    File.Copy(fileName, newFilePath, true);
                                }
                            }
                        }
                        // CASE ERROR - EXCEPTION.
                        catch (Exception )
                        {
                            GPSWriteFailures.Add(gpsRecord);
                            continue;
                        }
                        // Any record that gets here without an exception is counted as a success.
                        GPSWriteSucccesses.Add(gpsRecord);
                        continue;

                    }
                }
            }


            // Build two strings referencing which records failed/succeeded to have their GPS coordinates updated.

            string messagestring = "";
            // Each section is added only when its list is non-empty. If both lists are empty, the
            // dialog shows an empty message.
            if (GPSWriteSucccesses.Count > 0)
            {
                messagestring += LanguagesManager.LabelsProvider.GetLabelTranslation("TGPSUpdateSuccess", "Successful record GPS updates:");

                foreach (WeldRecord record in GPSWriteSucccesses)
                {
                    // Each line is serial, weld number and weld time, with the time formatted in
                    // the current culture.
                    messagestring += "\n" + record.SerialNumber + " " + record.WeldNumber + " " + record.WeldDateTime.ToString();
                }
                messagestring += "\n\n";
            }
            if (GPSWriteFailures.Count > 0)
            {
                messagestring += LanguagesManager.LabelsProvider.GetLabelTranslation("TGPSUpdateFailure", "Failed record GPS updates (original record not found):");

                foreach (WeldRecord record in GPSWriteFailures)
                {
                    messagestring += "\n" + record.SerialNumber + " " + record.WeldNumber + " " + record.WeldDateTime.ToString();
                }
                messagestring += "\n";
            }

            // Both steps run through Dispatcher.Invoke, which waits until the delegate has
            // finished, so the reset happens before the summary dialog appears.
            Dispatcher.Invoke(new Action(() =>
            {
                // Uncheck selected checkbox to force reload of the details for the updated GPS record (if the user currently has the record open)
                ResetDetailsView?.Invoke(this, EventArgs.Empty);

                // Confirmation message to the user regarding the result of updated GPS files.
                Globals.MessageBox.ShowDialog(messagestring, LanguagesManager.LabelsProvider.GetLabelTranslation("TInfo", "Information"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Info);
            }));
        }

        /// <summary>
        /// Rebuilds the tree source using one reused command with four filtered queries: serial
        /// count, serial list, joint count, and joint rows. Joint rows are attached to their
        /// serial's collection, and serials with no joints are dropped.
        /// </summary>
        private void _FillTreeView()
        {
            WeldDb db_conn = new WeldDb(null);
            List<WeldRecordCollection> tempList = new List<WeldRecordCollection>();

            try
            {
                db_conn.open(_DATABASE_FILEPATH);
            }
            catch (SQLiteException)
            {
            }

            db_conn.Cmd.CommandText = GatorFilter.FilterParameterization(SelectType.DistinctSerials, true);
            // The command object is shared by all four queries, so its parameters are cleared
            // before each new set from GatorFilter is added.
            db_conn.Cmd.Parameters.Clear();
            db_conn.Cmd.Parameters.AddRange(GatorFilter.ParameterizedValues);

            int num_rows;
            using (SQLiteDataReader r = db_conn.Cmd.ExecuteReader())
            {
                r.Read();
                // The column is read by the exact text of the count expression, so the count query
                // must produce a column with that name.
                num_rows = Convert.ToInt32(r["COUNT(DISTINCT SerialNumber)"]);
            }


            db_conn.Cmd.CommandText = GatorFilter.FilterParameterization(SelectType.DistinctSerials, false);
            db_conn.Cmd.Parameters.Clear();
            db_conn.Cmd.Parameters.AddRange(GatorFilter.ParameterizedValues);


            using (SQLiteDataReader r = db_conn.Cmd.ExecuteReader())
            {
                // Exactly num_rows rows are read. The list query must return at least as many rows
                // as the count query reported, because reading past the end would fail on the
                // column access.
                for (int i = 0; i < num_rows; i++)
                {
                    WeldRecordCollection records = new WeldRecordCollection();
                    r.Read();
                    records.SerialNumber = r["SerialNumber"].ToString();
                    
                    tempList.Add(records);
                }
            }

            db_conn.Cmd.CommandText = GatorFilter.FilterParameterization(SelectType.JointInfo, true);
            db_conn.Cmd.Parameters.Clear();
            db_conn.Cmd.Parameters.AddRange(GatorFilter.ParameterizedValues);

            using (SQLiteDataReader r = db_conn.Cmd.ExecuteReader())
            {
                r.Read();
                Convert.ToInt32(r["COUNT(*)"]);
            }


            db_conn.Cmd.CommandText = GatorFilter.FilterParameterization(SelectType.JointInfo, false);
            db_conn.Cmd.Parameters.Clear();
            db_conn.Cmd.Parameters.AddRange(GatorFilter.ParameterizedValues);

            using (SQLiteDataReader r3 = db_conn.Cmd.ExecuteReader())
            {
                // Each joint row is matched to its collection by a linear scan over the serial
                // list. A row whose serial is not in the list is skipped.
                while (r3.Read())
                {
                    foreach (WeldRecordCollection collection in tempList)
                    {
                        if (collection.SerialNumber == r3["SerialNumber"].ToString())
                        {
                            r3["WeldDateTime"].ToString();
                            // The single-letter pattern accepts both zero-padded and unpadded day,
                            // month, year and time fields, as long as they are separated by '/'
                            // and ':'.
                            DateTime weldDateTime = DateTime.ParseExact((r3["WeldDateTime"].ToString()), "d/M/y H:m:s", CultureInfo.GetCultureInfo("en-GB"));

                            int seqno = Convert.ToInt32(r3["SEQNO"]);
                            int weldNum = Convert.ToInt32(r3["WeldNumber"]);
                            string serialNum = collection.SerialNumber;
                            string sourceFile = r3["SourceFile"].ToString();

                            var GPSLocation = null as GMapPoint;
                            // A joint gets a map point only when both coordinates are non-empty;
                            // otherwise GPSLocation stays null.
                            if ((r3["Latitude"].ToString() != "") && ((r3["Longitude"].ToString() != "")))
                            {
                                string pt1 = r3["Latitude"].ToString();
                                string pt2 = r3["Longitude"].ToString();

                                Convert.ToDouble(r3["Latitude"], CultureInfo.InvariantCulture);
                                Convert.ToDouble(r3["Longitude"], CultureInfo.InvariantCulture);

                                // Invariant culture means the stored text is parsed with '.' as
                                // the decimal point, whatever the user's regional settings.
                                GPSLocation = new GMapPoint(Convert.ToDouble(r3["Latitude"], CultureInfo.InvariantCulture), Convert.ToDouble(r3["Longitude"], CultureInfo.InvariantCulture));
                            }

                            // HasUpdatedGPS is looked up separately for every row through
                            // AccessGPS.UpdatedGPSCheck with the row's SEQNO.
                            WeldRecord record = new WeldRecord
                            {
                                SeqNo = Convert.ToInt32(r3["SEQNO"]),
                                WeldNumber = Convert.ToInt32(r3["WeldNumber"]),
                                WeldDateTime = weldDateTime,
                                SerialNumber = collection.SerialNumber,
                                SourceFile = r3["SourceFile"].ToString(),
                                GPSLocation = GPSLocation,
                                HasUpdatedGPS = AccessGPS.UpdatedGPSCheck(Convert.ToInt32(r3["SEQNO"]))
                            };

                            // DummyJoint takes precedence: a dummy joint gets icon 1 even if
                            // FinalBeadOK is also set. Icon 2 marks a good final bead, and 0
                            // covers everything else.
                            if (Convert.ToBoolean(r3["DummyJoint"]))
                            {
                                record.StatusIcon = 1;
                            }
                            else if (Convert.ToBoolean(r3["FinalBeadOK"]))
                            {
                                record.StatusIcon = 2;
                            }
                            else
                            {
                                record.StatusIcon = 0;
                            }

                            collection.WeldInfo.Add(record);
                        }
                    }
                }
            }


            // Serials whose joints all fell outside the joint filter are removed, so no empty
            // branch reaches the tree.
            tempList = tempList.Except(tempList.Where(coll => coll.WeldInfo.Count == 0)).ToList();

            db_conn.close();

            // A new collection replaces the old one instead of being edited in place.
            AvailableGatorCollection = new ObservableCollection<WeldRecordCollection>(tempList);
        }

        /// <summary>
        /// Builds a new GatorDataModel for SelectedRecord from its Plant row and its GatorWeld row,
        /// then attaches the weld images. SelectedRecord must already hold a serial number and
        /// SEQNO.
        /// </summary>
        private void _FillDetails()
        {
            GatorDataModel db_record = new GatorDataModel();

            WeldDb db_conn = new WeldDb(null);

            db_conn.open(_DATABASE_FILEPATH);

            // Any single quote in the serial number is doubled so it stays inside the SQL string
            // literal.
            SQLiteDataReader recordData = db_conn.Selector("SELECT * FROM Plant WHERE SerialNumber = '" + SelectedRecord.SerialNumber.Replace("'", "''") + "'");

            db_conn.PlantSelectUnitDetails(SelectedRecord.SerialNumber);

            List<object> Info = new List<object>();

            // The Plant fields are taken by position (2, 3, 4 and 6), so a change to the Plant
            // column order changes what lands in these properties.
            Info = db_conn.PlantReadRow();
            db_record.SerialNumber = Info[2].ToString();
            db_record.PlantNumber = Info[3].ToString();
            db_record.PropertyOf = Info[4].ToString();
            
            db_record.Voltage = Convert.ToInt32(Info[6]);

            // The SEQNO is quoted as text in the SQL. recordData is read by column name below,
            // which needs it positioned on this row.
            recordData = db_conn.Selector("SELECT * FROM GatorWeld WHERE SEQNO = '" + SelectedRecord.SeqNo.ToString() + "'");
            List<object> recordInfo = new List<object>(); 

            recordInfo = db_conn.GatorReadRow();

            // SourceFile is refreshed from the database because the image lookup at the end of
            // this method depends on it.
            SelectedRecord.SourceFile = recordData["SourceFile"].ToString();

            db_record.SoftwareVersion = recordData["SoftwareVersion"].ToString();

            var serviceDueDate = null as string;

            // A stored "-" is passed through unchanged; any other value must parse as d/M/yy, or
            // ParseExact throws.
            if (recordData["ServiceDueDate"].ToString() == "-")
            {
                serviceDueDate = "-";
            }
            else if (CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
            {
                // In .NET, ar-SA and fa-IR default to non-Gregorian calendars, so for those two
                // cultures the date is formatted with en-GB's short pattern (dd/MM/yyyy) instead.
                serviceDueDate = DateTime.ParseExact((recordData["ServiceDueDate"].ToString()),
                  "d/M/yy",
                  CultureInfo.InvariantCulture)
                  .ToString("d", CultureInfo.GetCultureInfo("en-GB"));
            }
            else
            {
                serviceDueDate = DateTime.ParseExact((recordData["ServiceDueDate"].ToString()),
                    "d/M/yy",
                    CultureInfo.InvariantCulture)
                  .ToString("d", CultureInfo.CurrentCulture);
            }


            db_record.ServiceDueDate = serviceDueDate;
            db_record.ServiceDueJoint = Convert.ToInt32(recordData["ServiceDueJoint"]);


            db_record.IsServiceFlagged = Convert.ToBoolean(recordData["ServiceFlag"]);
            db_record.PowerFail = Convert.ToBoolean(recordData["PowerFail"]);
            db_record.ISOOperator = Convert.ToBoolean(recordData["ISO12176Operator"]);
            db_record.ISOTraceability = Convert.ToBoolean(recordData["ISO12176Traceability"]);
            db_record.CoilPipe = Convert.ToBoolean(recordData["CoilPipe"]);
            db_record.AmbTempError = Convert.ToBoolean(recordData["AmbTempError"]);
            db_record.IntTempError = Convert.ToBoolean(recordData["IntTempError"]);
            db_record.ExtrapolatedData = Convert.ToBoolean(recordData["ExtrapolatedData"]);
            db_record.DummyJoint = Convert.ToBoolean(recordData["DummyJoint"]);
            db_record.DualPressure = Convert.ToBoolean(recordData["DualPressure"]);
            db_record.FinalBeadOK = Convert.ToBoolean(recordData["FinalBeadOK"]);

            db_record.TargetHeaterTemperature = Convert.ToSingle(recordData["TargetHeaterTemperature"]);
            db_record.TargetBeadPressure = Convert.ToSingle(recordData["TargetBeadPressure"]);
            db_record.TargetBeadDistance = Convert.ToSingle(recordData["TargetBeadDistance"]);
            db_record.TargetBeadPIT = Convert.ToSingle(recordData["TargetBeadPIT"]);
            db_record.TargetBeadTime = Convert.ToSingle(recordData["TargetBeadTime"]);
            db_record.TargetExpansionTime = Convert.ToSingle(recordData["TargetExpansionTime"]);
            db_record.TargetExpansionDistance = Convert.ToSingle(recordData["TargetExpansionDistance"]);
            db_record.TargetSoakTime = Convert.ToSingle(recordData["TargetSoakTime"]);
            db_record.TargetSoakPressure = Convert.ToSingle(recordData["TargetSoakPressure"]);
            db_record.TargetFusionPIT = Convert.ToSingle(recordData["TargetFusionPIT"]);
            db_record.TargetFusionTime = Convert.ToSingle(recordData["TargetFusionTime"]);
            db_record.TargetFusionPressure = Convert.ToSingle(recordData["TargetFusionPressure"]);
            db_record.TargetCoolTime = Convert.ToSingle(recordData["TargetCoolTime"]);
            db_record.TargetCoolPressure = Convert.ToSingle(recordData["TargetCoolPressure"]);
            db_record.TargetSecondaryCoolTime = Convert.ToSingle(recordData["TargetSecondaryCoolTime"]);
            db_record.TargetSecondaryCoolPressure = Convert.ToSingle(recordData["TargetSecondaryCoolPressure"]);
            db_record.TargetDwellTime = Convert.ToSingle(recordData["TargetDwellTime"]);

            db_record.AchievedHeaterTemperature = Convert.ToSingle(recordData["AchievedHeaterTemperature"]);
            db_record.AchievedBeadPressure = Convert.ToSingle(recordData["AchievedBeadPressure"]);
            db_record.AchievedBeadDistance = Convert.ToSingle(recordData["AchievedBeadDistance"]);
            db_record.AchievedBeadPIT = Convert.ToSingle(recordData["AchievedBeadPIT"]);
            db_record.AchievedBeadTime = Convert.ToSingle(recordData["AchievedBeadTime"]);
            db_record.AchievedExpansionTime = Convert.ToSingle(recordData["AchievedExpansionTime"]);
            db_record.AchievedExpansionDistance = Convert.ToSingle(recordData["AchievedExpansionDistance"]);
            db_record.AchievedSoakTime = Convert.ToSingle(recordData["AchievedSoakTime"]);
            db_record.AchievedSoakPressure = Convert.ToSingle(recordData["AchievedSoakPressure"]);
            db_record.AchievedFusionPIT = Convert.ToSingle(recordData["AchievedFusionPIT"]);
            db_record.AchievedFusionTime = Convert.ToSingle(recordData["AchievedFusionTime"]);
            db_record.AchievedFusionPressure = Convert.ToSingle(recordData["AchievedFusionPressure"]);
            db_record.AchievedCoolTime = Convert.ToSingle(recordData["AchievedCoolTime"]);
            db_record.AchievedCoolPressure = Convert.ToSingle(recordData["AchievedCoolPressure"]);
            db_record.AchievedSecondaryCoolTime = Convert.ToSingle(recordData["AchievedSecondaryCoolTime"]);
            db_record.AchievedSecondaryCoolPressure = Convert.ToSingle(recordData["AchievedSecondaryCoolPressure"]);
            db_record.AchievedDwellTime = Convert.ToSingle(recordData["AchievedDwellTime"]);

            db_record.DynamicDrag = Convert.ToSingle(recordData["DynamicDrag"]);
            db_record.PeakDrag = Convert.ToSingle(recordData["PeakDrag"]);

            db_record.AmbientTemp = Convert.ToSingle(recordData["AmbientTemp"]);
            db_record.InternalTemp = Convert.ToSingle(recordData["InternalTemp"]);
            db_record.HeaterTolerance = Convert.ToInt32(recordData["HeaterTolerance"]);

            db_record.Pipe1Material = recordData["Pipe1Material"].ToString();
            db_record.Pipe1Colour = recordData["Pipe1Colour"].ToString();
            db_record.Pipe1Component = _fieldFormat(recordData["Pipe1Component"].ToString());
            db_record.Pipe1Length = Convert.ToSingle(recordData["Pipe1Length"]);
            db_record.Pipe1Diameter = recordData["Pipe1ActualDiameter"].ToString();
            db_record.Pipe1SDR = recordData["Pipe1ActualSDR"].ToString();
            db_record.Pipe1Batch = recordData["Pipe1Batch"].ToString();

            db_record.Pipe2Material = recordData["Pipe2Material"].ToString();
            db_record.Pipe2Colour = recordData["Pipe2Colour"].ToString();
            db_record.Pipe2Component = _fieldFormat(recordData["Pipe2Component"].ToString());
            db_record.Pipe2Length = Convert.ToSingle(recordData["Pipe2Length"]);
            db_record.Pipe2Diameter = recordData["Pipe2ActualDiameter"].ToString();
            db_record.Pipe2SDR = recordData["Pipe2ActualSDR"].ToString();
            db_record.Pipe2Batch = recordData["Pipe2Batch"].ToString();
            
            db_record.ChassisType = _fieldFormat(recordData["ChassisType"].ToString());
            db_record.WeldingStandard = _fieldFormat(recordData["WeldingStandard"].ToString()); // Added new field to the gatorweld table by controller

            db_record.Operator = _fieldFormat(recordData["Operator"].ToString());
            db_record.Location = _fieldFormat(recordData["Location"].ToString());
            db_record.Optional1 = _fieldFormat(recordData["Optional1"].ToString());
            db_record.Optional2 = _fieldFormat(recordData["Optional2"].ToString());
            db_record.Optional3 = _fieldFormat(recordData["Optional3"].ToString());
            db_record.Project = _fieldFormat(recordData["Project"].ToString());
            db_record.ProjectJointNumber = _fieldFormat(recordData["ProjectJointNumber"].ToString());

            db_record.WeldNumber = Convert.ToInt32(recordData["WeldNumber"]);

            db_record.JointStatus = _fieldFormat(recordData["JointStatus"].ToString());
            db_record.JointStatus.ToCharArray();

            var jointDateTime = null as string;

            // The weld time follows the same rules as the service date. The culture-only ToString
            // gives the general pattern of short date plus long time.
            if (recordData["WeldDateTime"].ToString() == "-")
            {
                jointDateTime = "-";
            }
            else if (CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
            {
                jointDateTime = DateTime.ParseExact((recordData["WeldDateTime"].ToString()),
                    "d/M/yy H:m:s",
                    CultureInfo.InvariantCulture)
                    .ToString(CultureInfo.GetCultureInfo("en-GB"));
            }
            else
            {
                jointDateTime = DateTime.ParseExact((recordData["WeldDateTime"].ToString()),
                    "d/M/yy H:m:s",
                    CultureInfo.InvariantCulture)
                    .ToString(CultureInfo.CurrentCulture);
            }

            db_record.WeldDateTime = jointDateTime;

            db_record.Latitude = _fieldFormat(recordData["Latitude"].ToString());
            db_record.Longitude = _fieldFormat(recordData["Longitude"].ToString());
            // GPS counts as present only when both formatted coordinates are neither "-" nor
            // empty.
            db_record.HasGPS = db_record.Latitude != "-" && db_record.Longitude != "-" && db_record.Latitude != "" && db_record.Longitude != "";

            if (db_record.HasGPS)
            {
                // Coordinates are parsed with '.' as the decimal point, matching how _FillTreeView
                // reads them.
                db_record.MapPosition = new GMapPoint(Convert.ToDouble(db_record.Latitude, CultureInfo.InvariantCulture), Convert.ToDouble(db_record.Longitude, CultureInfo.InvariantCulture));
            }
            else
            {
                db_record.MapPosition = null;
            }


            // Check whether the record's GPS coordinates have been updated.
            if(db_record.HasGPS)
            {
                // HasUpdatedGPS is only looked up when coordinates exist; otherwise it keeps the
                // model's default value.
                db_record.HasUpdatedGPS = AccessGPS.UpdatedGPSCheck(SelectedRecord.SeqNo);
            }


            // The reader and connection are closed before the image files are read from disk.
            recordData.Close();

            db_conn.close();


            // WELD IMAGES.
            List<String> tempImages = null;
            
            // Images are only looked for when the source file is a .czip, with the extension
            // compared case-insensitively. They come from the folder named after the source file,
            // which _HandleGPS also copies into.
            if ((Path.GetExtension(SelectedRecord.SourceFile).ToLower() == ".czip"))
            {
                tempImages = new List<string>(Directory.GetFiles(Path.Combine(Globals.DB_RECORD_IMAGES_FOLDER, Path.GetFileNameWithoutExtension(SelectedRecord.SourceFile)), "*.png"));

                // Zero-byte PNG files are dropped so they never reach the image list.
                tempImages.RemoveAll(imageStr => new FileInfo(imageStr).Length == 0);

                // Sorting on the Contains test puts false before true, so other images come first
                // and _FinalLocation images last, each group in name order.
                if (tempImages != null && tempImages.Count > 0)
                {
                    // Each weld file always has 2 images, the final location and or, the potentially updated final location if gps files were written.
                    tempImages = new List<string>(tempImages.OrderBy(o => o.Contains("_FinalLocation")).ThenBy(o => o));

                    // With four or more images, an odd count is padded with a null entry: 5 images
                    // become 6 list entries, while 3 images stay at 3.
                    if (tempImages.Count >= 4)
                    {
                        // Add a null entry to pad out array for UI purposes
                        if (tempImages.Count % 2 != 0)
                        {
                            tempImages.Add(null);
                        }

                        db_record.WeldImagesList = new ObservableCollection<string>(tempImages.ToList());
                    }
                    else
                    {
                        db_record.WeldImagesList = new ObservableCollection<string>(tempImages.ToList());
                    }
                }
            }
            else
            {
                GatorData.WeldImagesList = null;
            }

            // GatorData is replaced in one assignment, once every field of db_record has been
            // filled.
            GatorData = db_record;
        }
    }
}
