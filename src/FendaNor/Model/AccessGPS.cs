/*
 * Loads a CSV of weld GPS fixes into WeldRecord objects and reports whether a database record
 * holds original coordinates. Open reads every row, takes the first as the header and looks each
 * column up by its header text. UpdatedGPSCheck is static and opens its own SQLite connection on
 * each call.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;

using FendaNor.Common;

namespace FendaNor.Model
{
	//CSV Reader/Writer
	public class AccessGPS
	{
        public void Open(string filename)
        {
            var records = new List<string[]>();
            string[] header;
            using (var sr = new StreamReader(filename)) {
                using (var parser = new CsvParser(sr)) {
                    while (true) {
                        var row = parser.Read();
                        if (row == null) break;
                        records.Add(row);
                    }
                }
            }
            // Joins the GPS import folder with the name of the folder holding the CSV, e.g. a file
            // in ...\Site7\gps.csv gives GPS_IMPORT_FOLDER\Site7.
            FinalLocationImagesDir = Path.Combine(Globals.GPS_IMPORT_FOLDER, Directory.GetParent(filename).Name);
            header = records[0];
            foreach (var row in records) {
                // This is a reference comparison, so only the first row object, the header, is
                // skipped. Every other row becomes one WeldRecord appended to AllGPSInfo, which is
                // never cleared, so repeated calls add to earlier results.
                if (row != header) {
                    WeldRecord gpscoord = new WeldRecord();
                    gpscoord.SourceFile = row[Helpers.IndexOfString(header, "SourceFile")];
                    if (!gpscoord.SourceFile.EndsWith(".czip")) {
                        gpscoord.SourceFile += ".czip";
                    }
                    gpscoord.SerialNumber = row[Helpers.IndexOfString(header, "SerialNumber")];
                    gpscoord.WeldNumber = Convert.ToInt16(row[Helpers.IndexOfString(header, "WeldNumber")]);
                    gpscoord.GPSLocation = new GMapPoint(0, 0);
                    gpscoord.GPSLocation.Latitude = Convert.ToDouble(row[Helpers.IndexOfString(header, "Latitude")], CultureInfo.InvariantCulture);
                    gpscoord.GPSLocation.Longitude = Convert.ToDouble(row[Helpers.IndexOfString(header, "Longitude")], CultureInfo.InvariantCulture);
                    // Times use dots, so an RTCDate of 03/07/21 with an RTCTime of 14.05.30 gives
                    // 03/07/21 14:05:30, which matches the ParseExact pattern below.
                    var wdt = row[Helpers.IndexOfString(header, "RTCDate")] + " " + row[Helpers.IndexOfString(header, "RTCTime")].Replace('.', ':');
                    // A date or time that does not fit the pattern is ignored, and WeldDateTime
                    // keeps whatever value the new WeldRecord started with.
                    try {
                        gpscoord.WeldDateTime = DateTime.ParseExact(wdt, "dd/MM/yy HH:mm:ss", CultureInfo.InvariantCulture);
                    } catch (Exception) {
                    }
                    AllGPSInfo.Add(gpscoord);
                }
            }
        }

        public static bool UpdatedGPSCheck(int recordSeqNo)
        {
            using (var m_dbConnection = new SQLiteConnection(Globals.SQL_CONNECTION_STRING)) { 
                m_dbConnection.Open();
                using (var command = new SQLiteCommand(m_dbConnection)) { 
                    command.CommandText = "SELECT LatitudeOriginal, LongitudeOriginal FROM GatorWeld WHERE SEQNO = @seqno";
                    command.Parameters.Add(new SQLiteParameter("@seqno", recordSeqNo));
                    using (SQLiteDataReader reader = command.ExecuteReader()) {
                        reader.Read();
                        // Both original coordinates must be non-empty text to return true; a
                        // database NULL gives an empty string through ToString, so it counts as
                        // missing.
                        if (reader["LatitudeOriginal"].ToString() != "" && reader["LongitudeOriginal"].ToString() != "") {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //Data
        public List<WeldRecord> AllGPSInfo = new List<WeldRecord>();
        public string FinalLocationImagesDir = "";
    }






}   //End namespace
