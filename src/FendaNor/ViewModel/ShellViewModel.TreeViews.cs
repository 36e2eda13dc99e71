/*
 * Builds the weld-record tree from the SQLite weld database. First it collects the distinct serial
 * numbers of each unit type the active RecordFilter allows, each serial in its own
 * WeldRecordCollection. Then it reads the detailed weld rows of each type and attaches every row
 * to each collection whose serial matches. Serials left with no rows are dropped, and the list
 * replaces AvailableRecordCollection. FillCalibrationTreeView then opens a second connection and
 * adds calibration rows to each remaining collection, so the serial passes must run before the
 * record passes, and both must run before the calibration fill.
 */
using FendaNor.Common;
using FendaNor.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Forms;
using Drawing = System.Drawing;
using System.Windows.Shell;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Timers;

namespace FendaNor.ViewModel
{
    internal partial class ShellViewModel : BaseViewModel, IShellViewModel
    {
        #region FillWeldRecordTreeView
        /// <summary>
        /// Rebuilds everything on each call. AvailableRecordCount restarts at zero and a fresh list
        /// is filled, so earlier results are replaced, not merged. Calibration data is reloaded at
        /// the end of the same call.
        /// </summary>
        private void _FillWeldRecordTreeView()
        {
            // This one WeldDb and its single Cmd object carry every query in this method, so each
            // query resets the command text and parameters before it executes.
            WeldDb xlsRead = new WeldDb(null);
            AvailableRecordCount = 0;
            // Holds one collection per distinct serial of each enabled unit type, in query order:
            // Solnorix serials first, then SBOX, then Gator. The final tree keeps this order.
            List<WeldRecordCollection> tempWeldRecordCollection = new List<WeldRecordCollection>();
            

            try
            {
                xlsRead.open(_DATABASE_FILEPATH);
            }
            catch(SQLiteException)
            {
            }
            

            // Serial lists for Solnorix and SBOX units are built only when neither the DummyJoint
            // nor the Project filter is active. The record passes below attach rows only to
            // serials already listed, so under either filter those unit types contribute nothing
            // unless a serial equals a GATOR serial.
            if (!RecordFilter.ActiveFilters.Any(f => f.Name == "DummyJoint"))
            {
                if (!RecordFilter.ActiveFilters.Any(f => f.Name == "Project"))
                {
                    //SolnorixUnits
                    if (RecordFilter.ActiveFilters.Contains(RecordFilter.ActiveFilters.SingleOrDefault(cu => cu.Name == "SolnorixUnits")) || RecordFilter.NoUnitTypeFilters)
                    {
                        // The test above is true only when exactly one active filter has the name.
                        // With none, SingleOrDefault gives null and Contains fails unless the list
                        // holds a null entry. With two or more, SingleOrDefault throws
                        // InvalidOperationException, so names must be unique among active filters.
                        // The query text comes from RecordFilter for the WelteRix table, and its
                        // rows must carry the SerialNumber column read below.
                        xlsRead.Cmd.CommandText = RecordFilter.FilterParameterization(DBTable.WelteRix, SelectType.DistinctSerials, false);
                        // Cmd is shared, and AddRange appends to the existing parameter list.
                        // Without Clear, the previous query's parameters would stay on the command
                        // next to the new ones.
                        xlsRead.Cmd.Parameters.Clear();
                        xlsRead.Cmd.Parameters.AddRange(RecordFilter.ParameterizedValues);

                        // The using block closes the reader before the same command is given the
                        // next query.
                        using (SQLiteDataReader DistinctSerialReader = xlsRead.Cmd.ExecuteReader())
                        {
                            while (DistinctSerialReader.Read())
                            {
                                // Each distinct serial starts as an empty collection. Its WeldInfo
                                // is filled only later, by the record pass of a matching serial.
                                WeldRecordCollection tempCollection = new WeldRecordCollection();

                                tempCollection.SerialNumber = DistinctSerialReader["SerialNumber"].ToString();

                                // Serials are not checked for duplicates. For example, if serial A
                                // is returned by both the WelteRix and GatorWeld serial queries,
                                // there are two collections for A. Every row for A is then added
                                // to both, and AvailableRecordCount rises by two per row.
                                tempWeldRecordCollection.Add(tempCollection);
                            }
                        }
                    }

                    //SBOXUnits
                    if (RecordFilter.ActiveFilters.Contains(RecordFilter.ActiveFilters.SingleOrDefault(su => su.Name == "SBOXUnits")) || RecordFilter.NoUnitTypeFilters)
                    {
                        // Same serial pass as above, run against the SboxWeld table.
                        xlsRead.Cmd.CommandText = RecordFilter.FilterParameterization(DBTable.SboxWeld, SelectType.DistinctSerials, false);
                        xlsRead.Cmd.Parameters.Clear();
                        xlsRead.Cmd.Parameters.AddRange(RecordFilter.ParameterizedValues);

                        using (SQLiteDataReader DistinctSerialReader = xlsRead.Cmd.ExecuteReader())
                        {
                            while (DistinctSerialReader.Read())
                            {
                                WeldRecordCollection tempCollection = new WeldRecordCollection();

                                tempCollection.SerialNumber = DistinctSerialReader["SerialNumber"].ToString();

                                tempWeldRecordCollection.Add(tempCollection);
                            }
                        }
                    }
                }
            }

            //GATORUnits are not using project and dummy filters
            if (RecordFilter.ActiveFilters.Contains(RecordFilter.ActiveFilters.SingleOrDefault(gu => gu.Name == "GATORUnits")) || RecordFilter.NoUnitTypeFilters)
            {
                // Gator serials are listed last, after any Solnorix and SBOX serials. Their test
                // is the plain unit-type check, so they appear whenever GATORUnits is active or no
                // unit-type filter is set.
                xlsRead.Cmd.CommandText = RecordFilter.FilterParameterization(DBTable.GatorWeld, SelectType.DistinctSerials, false);
                xlsRead.Cmd.Parameters.Clear();
                xlsRead.Cmd.Parameters.AddRange(RecordFilter.ParameterizedValues);

                using (SQLiteDataReader DistinctSerialReader = xlsRead.Cmd.ExecuteReader())
                {
                    while (DistinctSerialReader.Read())
                    {
                        WeldRecordCollection tempCollection = new WeldRecordCollection();

                        tempCollection.SerialNumber = DistinctSerialReader["SerialNumber"].ToString();

                        tempWeldRecordCollection.Add(tempCollection);
                    }
                }
            }


            if (RecordFilter.ActiveFilters.Contains(RecordFilter.ActiveFilters.SingleOrDefault(gu => gu.Name == "GATORUnits")))
            {
                xlsRead.Cmd.CommandText = RecordFilter.FilterParameterization(DBTable.GatorWeld, SelectType.RecordInfo, true);

                xlsRead.Cmd.Parameters.Clear();
                xlsRead.Cmd.Parameters.AddRange(RecordFilter.ParameterizedValues);

                using (SQLiteDataReader DistinctSerialReader = xlsRead.Cmd.ExecuteReader())
                {
                    DistinctSerialReader.Read();

                    int _tempNumOnesCount = Convert.ToInt32(DistinctSerialReader["COUNT(*)"]);
                }
            }

            //Get GATOR units
            if (RecordFilter.ActiveFilters.Contains(RecordFilter.ActiveFilters.SingleOrDefault(gu => gu.Name == "GATORUnits")) || RecordFilter.NoUnitTypeFilters)
            {
                // Uses the same test as the Gator serial pass, so each Gator serial listed above
                // can receive rows here. The RecordInfo query must return every column read in the
                // loop below.
                xlsRead.Cmd.CommandText = RecordFilter.FilterParameterization(DBTable.GatorWeld, SelectType.RecordInfo, false);
                xlsRead.Cmd.Parameters.Clear();
                xlsRead.Cmd.Parameters.AddRange(RecordFilter.ParameterizedValues);

                using (SQLiteDataReader DistinctSerialReader = xlsRead.Cmd.ExecuteReader())
                {
                    while (DistinctSerialReader.Read())
                    {
                        // Each row is compared with every collection in the list, so the work
                        // grows with rows times serials. A row whose serial has no collection is
                        // passed over without error.
                        foreach (WeldRecordCollection DistinctSerialExisting in tempWeldRecordCollection)
                        {
                            // The column value goes through ToString and is compared with == on
                            // strings, which is ordinal. A serial differing only in case or
                            // spacing therefore does not match.
                            if (DistinctSerialExisting.SerialNumber == DistinctSerialReader["SerialNumber"].ToString())
                            {
                                string _weldDateTimeRaw = DistinctSerialReader["WeldDateTime"].ToString();

                                // The Gator format uses single-letter parts, which accept one or
                                // two digits. For example, 5/3/24 9:7:2 parses as 5 March 2024
                                // 09:07:02. Any other shape makes ParseExact throw
                                // FormatException, which is not caught in this method and ends the
                                // whole fill.
                                DateTime _weldDateTime = DateTime.ParseExact(DistinctSerialReader["WeldDateTime"].ToString(),
                                    "d/M/y H:m:s", CultureInfo.GetCultureInfo("en-GB"));

                                int seqNo = Convert.ToInt32(DistinctSerialReader["SEQNO"]);
                                int _weldNumber = Convert.ToInt32(DistinctSerialReader["WeldNumber"]);
                                string _serialNum = DistinctSerialExisting.SerialNumber;
                                string _sourceFile = DistinctSerialReader["SourceFile"].ToString();

                                // GPSLocation stays null unless both coordinate columns have text.
                                GMapPoint _gpsPoint = null; 

                                Double _lattitude;
                                Double _longitude;

                                if(DistinctSerialReader["Latitude"].ToString() != "" && DistinctSerialReader["Longitude"].ToString() != "")
                                {
                                    string _lattitudeRaw = DistinctSerialReader["Latitude"].ToString();
                                    string _longitudeRaw = DistinctSerialReader["Longitude"].ToString();

                                    // With the invariant culture, the decimal separator is a dot
                                    // whatever the UI culture, so "59.91" gives 59.91. The raw
                                    // column object is converted, not the string read above.
                                    _lattitude = Convert.ToDouble(DistinctSerialReader["Latitude"], CultureInfo.InvariantCulture);
                                    _longitude = Convert.ToDouble(DistinctSerialReader["Longitude"], CultureInfo.InvariantCulture);

                                    // Latitude is passed first, then longitude.
                                    _gpsPoint = new GMapPoint(_lattitude, _longitude);
                                }


                                // Only Gator records look up HasUpdatedGPS, with one AccessGPS
                                // call per row. Solnorix and SBOX records always get false.
                                WeldRecord tempWeldRecord = new WeldRecord
                                {
                                    SeqNo = Convert.ToInt32(DistinctSerialReader["SEQNO"]),
                                    WeldNumber = Convert.ToInt32(DistinctSerialReader["WeldNumber"]),
                                    WeldDateTime = _weldDateTime,
                                    SerialNumber = DistinctSerialExisting.SerialNumber,
                                    SourceFile = DistinctSerialReader["SourceFile"].ToString(),
                                    GPSLocation = _gpsPoint,
                                    HasUpdatedGPS = AccessGPS.UpdatedGPSCheck(Convert.ToInt32(DistinctSerialReader["SEQNO"])),
                                    DBTable = DBTable.GatorWeld
                                };

                                //Set weld status
                                if (Convert.ToBoolean(DistinctSerialReader["DummyJoint"]))
                                {
                                    // DummyJoint is tested before FinalBeadOK, so a dummy joint
                                    // gets 1 even when its final bead is OK. Only when both flags
                                    // are false does the record get 0.
                                    tempWeldRecord.StatusIcon = 1;
                                }
                                else if (Convert.ToBoolean(DistinctSerialReader["FinalBeadOK"]))
                                {
                                    tempWeldRecord.StatusIcon = 2;
                                }
                                else
                                {
                                    tempWeldRecord.StatusIcon = 0;
                                }

                                DistinctSerialExisting.WeldInfo.Add(tempWeldRecord);

                                // The count rises once per attached record, not once per database
                                // row, so duplicate serial collections count a row more than once.
                                AvailableRecordCount += 1;
                            }
                        }
                    }
                }
            }

            //Get Solnorix units
            if (RecordFilter.ActiveFilters.Contains(RecordFilter.ActiveFilters.SingleOrDefault(cu => cu.Name == "SolnorixUnits")) || RecordFilter.NoUnitTypeFilters)
            {
                // Solnorix record pass. It reads the same columns as the Gator pass plus
                // WeldComplete, and it tags each record with the WelteRix table.
                xlsRead.Cmd.CommandText = RecordFilter.FilterParameterization(DBTable.WelteRix, SelectType.RecordInfo, false);
                xlsRead.Cmd.Parameters.Clear();
                xlsRead.Cmd.Parameters.AddRange(RecordFilter.ParameterizedValues);
                
                using (SQLiteDataReader DistinctSerialReader = xlsRead.Cmd.ExecuteReader())
                {
                    while (DistinctSerialReader.Read())
                    {
                        foreach (WeldRecordCollection DistinctSerialExisting in tempWeldRecordCollection)
                        {
                            if (DistinctSerialExisting.SerialNumber == DistinctSerialReader["SerialNumber"].ToString())
                            {
                                string _weldDateTimeRaw = DistinctSerialReader["WeldDateTime"].ToString();

                                // This layout needs exactly two digits in every part. For example,
                                // 05/03/24 09:07:02 parses, but 5/3/24 9:7:2 throws
                                // FormatException, unlike the Gator format above.
                                DateTime _weldDateTime = DateTime.ParseExact(DistinctSerialReader["WeldDateTime"].ToString(),
                                    "dd/MM/yy HH:mm:ss", CultureInfo.GetCultureInfo("en-GB"));

                                int seqNo = Convert.ToInt32(DistinctSerialReader["SEQNO"]);
                                int _weldNumber = Convert.ToInt32(DistinctSerialReader["WeldNumber"]);
                                string _serialNum = DistinctSerialExisting.SerialNumber;
                                string _sourceFile = DistinctSerialReader["SourceFile"].ToString();

                                GMapPoint _gpsPoint = null;

                                double _lattitude;
                                double _longitude;

                                // Solnorix rows also use "-" for a missing coordinate. It is
                                // treated like an empty value and not parsed.
                                if (DistinctSerialReader["Latitude"].ToString() != "" && DistinctSerialReader["Longitude"].ToString() != ""
                                    && DistinctSerialReader["Latitude"].ToString() != "-" && DistinctSerialReader["Longitude"].ToString() != "-")
                                {
                                    string _lattitudeRaw = DistinctSerialReader["Latitude"].ToString();
                                    string _longitudeRaw = DistinctSerialReader["Longitude"].ToString();

                                    _lattitude = Convert.ToDouble(DistinctSerialReader["Latitude"], CultureInfo.InvariantCulture);
                                    _longitude = Convert.ToDouble(DistinctSerialReader["Longitude"], CultureInfo.InvariantCulture);

                                    _gpsPoint = new GMapPoint(_lattitude, _longitude);
                                }


                                // HasUpdatedGPS is fixed to false here, and DBTable records that
                                // the row came from WelteRix.
                                WeldRecord tempWeldRecord = new WeldRecord
                                {
                                    SeqNo = Convert.ToInt32(DistinctSerialReader["SEQNO"]),
                                    WeldNumber = Convert.ToInt32(DistinctSerialReader["WeldNumber"]),
                                    WeldDateTime = _weldDateTime,
                                    SerialNumber = DistinctSerialExisting.SerialNumber,
                                    SourceFile = DistinctSerialReader["SourceFile"].ToString(),
                                    GPSLocation = _gpsPoint,
                                    HasUpdatedGPS = false,
                                    DBTable = DBTable.WelteRix
                                };

                                //Set weld status
                                if (Convert.ToBoolean(Convert.ToInt32(DistinctSerialReader["WeldComplete"])))
                                {
                                    // WeldComplete goes through Convert.ToInt32 first, so it must
                                    // hold a number, and any non-zero value gives status 2.
                                    // Solnorix and SBOX records never get status 1.
                                    tempWeldRecord.StatusIcon = 2;                                
                                }
                                else
                                {
                                    tempWeldRecord.StatusIcon = 0;
                                }

                                DistinctSerialExisting.WeldInfo.Add(tempWeldRecord);

                                AvailableRecordCount += 1;
                            }
                        }
                    }
                }
            }

            //Get SBOX units
            if (RecordFilter.ActiveFilters.Contains(RecordFilter.ActiveFilters.SingleOrDefault(su => su.Name == "SBOXUnits")) || RecordFilter.NoUnitTypeFilters)
            {
                // SBOX record pass. It has the same shape as the Solnorix pass, reads from
                // SboxWeld and tags each record with that table.
                xlsRead.Cmd.CommandText = RecordFilter.FilterParameterization(DBTable.SboxWeld, SelectType.RecordInfo, false);
                xlsRead.Cmd.Parameters.Clear();
                xlsRead.Cmd.Parameters.AddRange(RecordFilter.ParameterizedValues);

                using (SQLiteDataReader DistinctSerialReader = xlsRead.Cmd.ExecuteReader())
                {
                    while (DistinctSerialReader.Read())
                    {
                        foreach (WeldRecordCollection DistinctSerialExisting in tempWeldRecordCollection)
                        {
                            if (DistinctSerialExisting.SerialNumber == DistinctSerialReader["SerialNumber"].ToString())
                            {
                                string _weldDateTimeRaw = DistinctSerialReader["WeldDateTime"].ToString();

                                // Uses the same strict two-digit layout as the Solnorix pass.
                                DateTime _weldDateTime = DateTime.ParseExact(DistinctSerialReader["WeldDateTime"].ToString(),
                                    "dd/MM/yy HH:mm:ss", CultureInfo.GetCultureInfo("en-GB"));

                                int seqNo = Convert.ToInt32(DistinctSerialReader["SEQNO"]);
                                int _weldNumber = Convert.ToInt32(DistinctSerialReader["WeldNumber"]);
                                string _serialNum = DistinctSerialExisting.SerialNumber;
                                string _sourceFile = DistinctSerialReader["SourceFile"].ToString();

                                GMapPoint _gpsPoint = null;

                                double _lattitude;
                                double _longitude;

                                if (DistinctSerialReader["Latitude"].ToString() != "" && DistinctSerialReader["Longitude"].ToString() != "")
                                {
                                    string _lattitudeRaw = DistinctSerialReader["Latitude"].ToString();
                                    string _longitudeRaw = DistinctSerialReader["Longitude"].ToString();

                                    _lattitude = Convert.ToDouble(DistinctSerialReader["Latitude"], CultureInfo.InvariantCulture);
                                    _longitude = Convert.ToDouble(DistinctSerialReader["Longitude"], CultureInfo.InvariantCulture);

                                    _gpsPoint = new GMapPoint(_lattitude, _longitude);
                                }


                                WeldRecord tempWeldRecord = new WeldRecord
                                {
                                    SeqNo = Convert.ToInt32(DistinctSerialReader["SEQNO"]),
                                    WeldNumber = Convert.ToInt32(DistinctSerialReader["WeldNumber"]),
                                    WeldDateTime = _weldDateTime,
                                    SerialNumber = DistinctSerialExisting.SerialNumber,
                                    SourceFile = DistinctSerialReader["SourceFile"].ToString(),
                                    GPSLocation = _gpsPoint,
                                    HasUpdatedGPS = false,
                                    DBTable = DBTable.SboxWeld
                                };

                                //Set weld status
                                if (Convert.ToBoolean(Convert.ToInt32(DistinctSerialReader["WeldComplete"])))
                                {
                                    tempWeldRecord.StatusIcon = 2;
                                }
                                else
                                {
                                    tempWeldRecord.StatusIcon = 0;
                                }

                                DistinctSerialExisting.WeldInfo.Add(tempWeldRecord);

                                AvailableRecordCount += 1;
                            }
                        }
                    }
                }
            }


            //Filter for serials that have no weld records
            tempWeldRecordCollection = tempWeldRecordCollection.Except(tempWeldRecordCollection.Where(coll => coll.WeldInfo.Count == 0)).ToList();

            //Close database
            xlsRead.close();

            // The list now holds only serials with at least one record. A new ObservableCollection
            // replaces the previous one as a whole rather than being edited in place.
            AvailableRecordCollection = new ObservableCollection<WeldRecordCollection>(tempWeldRecordCollection);

            // This must follow the assignment above, because FillCalibrationTreeView walks
            // AvailableRecordCollection. Called earlier, it would fill the previous collections
            // instead.
            FillCalibrationTreeView();
        }





        /// <summary>
        /// For each collection in AvailableRecordCollection, queries the Calibration table by
        /// serial and appends every row whose dates parse, oldest CalibrationDone first.
        /// CalibrationInfo is not cleared beforehand, so a second call on the same collections adds
        /// the rows again.
        /// </summary>
        public void FillCalibrationTreeView()
        {
            // Opens its own connection from Globals.SQL_CONNECTION_STRING, apart from the WeldDb
            // used above. The using block closes it even if a query throws.
            using (var connection = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                connection.Open();

                foreach (WeldRecordCollection wrc in AvailableRecordCollection)
                {
                    // A new command per serial means @serial is added to an empty parameter list
                    // each time.
                    using (var cSqlReader = new SQLiteCommand(connection))
                    {
                        // When CalibrationDone holds the yy-MM-dd text parsed below, ascending
                        // text order is date order within one century. For example, 23-12-01 sorts
                        // before 24-01-15.
                        cSqlReader.CommandText = @"SELECT SEQNO,SerialNumber,CalibrationDone,CalibrationDue,SoftwareVersion " +
                                            "FROM Calibration WHERE SerialNumber = @serial ORDER BY CalibrationDone ASC";

                        // The serial is bound as a parameter, so its text is never spliced into
                        // the SQL.
                        cSqlReader.Parameters.Add(new SQLiteParameter("@serial", wrc.SerialNumber));

                        using (var calibRecordReader = cSqlReader.ExecuteReader())
                        {
                            if (calibRecordReader.HasRows)
                            {
                                while (calibRecordReader.Read())
                                {
                                    var startDate = calibRecordReader["CalibrationDue"].ToString();
                                    var startAtDate = calibRecordReader["CalibrationDone"].ToString();

                                    try
                                    {
                                        // Both dates are read as two-digit year, month and day
                                        // joined by dashes, so 24-03-05 becomes 5 March 2024. The
                                        // date is then written in the current UI culture's short
                                        // date pattern, for example 05/03/2024 under en-GB.
                                        // CalibrationRecord therefore keeps display text, not a
                                        // DateTime.
                                        string tempCalibrationDone = DateTime.ParseExact(calibRecordReader["CalibrationDone"].ToString(),
                                        "yy-MM-dd", CultureInfo.InvariantCulture).ToString("d", CultureInfo.CurrentUICulture);

                                        string tempCalibrationDue = DateTime.ParseExact(calibRecordReader["CalibrationDue"].ToString(),
                                        "yy-MM-dd", CultureInfo.InvariantCulture).ToString("d", CultureInfo.CurrentUICulture);

                                        // Dispatcher.Invoke runs the add synchronously on the
                                        // dispatcher's thread, so the reader still sits on the
                                        // current row when the lambda reads SEQNO, SerialNumber
                                        // and SoftwareVersion. An asynchronous call could read
                                        // after the loop had moved the reader on.
                                        Dispatcher.Invoke(() =>
                                        {
                                            wrc.CalibrationInfo.Add(new CalibrationRecord
                                            {
                                                SeqNo = Convert.ToInt64(calibRecordReader["SEQNO"].ToString()),
                                                SerialNumber = calibRecordReader["SerialNumber"].ToString(),
                                                CalibrationDone = tempCalibrationDone,
                                                CalibrationDue = tempCalibrationDue,
                                                SoftwareVersion = calibRecordReader["SoftwareVersion"].ToString()
                                            });
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        // A row whose dates fail to parse is logged with its SEQNO
                                        // and skipped. The while loop then continues, so one bad
                                        // row does not stop the other calibrations of that serial
                                        // or of later serials.
                                        Globals.LogError(string.Format(@"Failure to add Calibration SEQNO {0}" +
                                            " to CalibrationInfo: {1}",
                                            calibRecordReader["SEQNO"].ToString(), ex.Message));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
