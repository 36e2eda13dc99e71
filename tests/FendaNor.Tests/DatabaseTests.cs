/*
 * Runs the import and query paths against a fresh SQLite file for every test. The constructor
 * points Globals at a temp folder and opens one WeldDb there; helpers build BIN and DAT byte
 * images and feed them through ValnoRen.FileType and Import, which cleans and converts fields and
 * adds Plant, Calibration and WelteRix rows only where FindRow finds none. Tests then read rows
 * back by SEQNO, through RecordFilter and GatorFilter SQL with bound parameters, or through
 * WeldDb's row readers. Dispose closes the WeldDb and clears SQLite's connection pools before
 * deleting the folder, since a pooled connection keeps the file open.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using FendaNor.Common;
using FendaNor.Model;
using Xunit;

namespace FendaNor.Tests
{
    // The records database (WeldDb, opened with its Password= connection string), the import steps
    // ShellViewModel runs around the readers, the read-back parsers, the filters and the settings file.
    public class DatabaseTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "database-" + Guid.NewGuid().ToString("N"));
        private readonly WeldDb _db;

        public DatabaseTests()
        {
            Directory.CreateDirectory(_dir);
            Globals.SQL_FOLDER = _dir;
            // Select and the filter queries open their own connections from this string, so it
            // must name the same file WeldDb opens below.
            Globals.SQL_CONNECTION_STRING = "Data Source=" + Path.Combine(_dir, Globals.SQL_DB_NAME) + ";Version=3;Password=DB_PASSWORD_PLACEHOLDER;";
            _db = new WeldDb(Path.Combine(_dir, Globals.SQL_DB_NAME));
        }

        public void Dispose()
        {
            // Closing, then clearing the pools, comes before the delete; a connection still open
            // on the database file would make the recursive delete fail on Windows.
            _db.close();
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_dir, true);
        }

        #region file makers and the import steps

        /// <summary>
        /// Writes v big-endian over len bytes: the last byte takes the low 8 bits, so Put(r, 20,
        /// 215, 2) stores 0x00 then 0xD7.
        /// </summary>
        private static void Put(byte[] r, int at, long v, int len) { for (int i = len - 1; i >= 0; i--, v >>= 8) r[at + i] = (byte)v; }
        /// <summary>
        /// The whole field is zeroed first, so a shorter string ends in zeros rather than the 0xFF
        /// fill; callers keep s within max bytes.
        /// </summary>
        private static void Text(byte[] r, int at, string s, int max) { Array.Clear(r, at, max); Encoding.ASCII.GetBytes(s).CopyTo(r, at); }
        /// <summary>
        /// Every byte a maker does not set keeps 0xFF.
        /// </summary>
        private static byte[] Blank(int len) => Enumerable.Repeat((byte)0xFF, len).ToArray();

        // one weld record (FileSpec_WelteRix) made on 15/03/24 at 14:30:05
        private static byte[] Weld(int number, string op)
        {
            byte[] r = Blank(1024);
            Put(r, 0, 0x7F00FFFF, 4);
            Put(r, 4, number, 4);
            // The four raw integers at 12, 16, 20 and 22 read back as FittingResistance 4.7,
            // WeldEnergy 52, AmbientTemperature 21.5 and WeldVoltage 39.5 once Import divides them
            // by 1000, 1000, 10 and 10.
            Put(r, 12, 4700, 4);
            Put(r, 16, 52000, 4);
            Put(r, 20, 215, 2);
            Put(r, 22, 395, 2);
            // Year, month, day, hour, minute, second and a status byte; they read back as
            // WeldDateTime "15/03/24 14:30:05".
            new byte[] { 24, 3, 15, 14, 30, 5, 0 }.CopyTo(r, 28);
            Text(r, 39, op, 17);
            Text(r, 998, "51.5000000", 11);
            Text(r, 1009, "-0.1200000", 11);
            r[1022] = 0x02; r[1023] = 0x05;
            return r;
        }

        private string Bin()
        {
            byte[] header = Blank(1024);
            // Header fields: unit type, serial "WL123456", the calibration date (read back as
            // CalibrationDone "24-01-10"), the owner stored as PropertyOf, firmware "V1.23" and
            // the due date (read back as "25-01-10").
            Text(header, 3, "WELDLOG", 12);
            Text(header, 15, "WL123456", 12);
            new byte[] { 24, 1, 10 }.CopyTo(header, 27);
            Text(header, 30, "ACME", 17);
            Text(header, 173, "V1.23", 9);
            new byte[] { 25, 1, 10 }.CopyTo(header, 182);
            string fn = Path.Combine(_dir, "unit.bin");
            // The header is followed by exactly two weld records, numbers 101 and 102.
            File.WriteAllBytes(fn, header.Concat(Weld(101, "ANNA")).Concat(Weld(102, "BOB")).ToArray());
            return fn;
        }

        private string Dat()
        {
            // A DAT is one weld record in its first 1024 bytes with the unit data after it: serial
            // at 1030, calibration date at 1042.
            byte[] d = Blank(1280);
            Weld(12, "CARL").CopyTo(d, 0);
            Text(d, 1030, "DT765432", 12);
            new byte[] { 24, 2, 20 }.CopyTo(d, 1042);
            string fn = Path.Combine(_dir, "weld.dat");
            File.WriteAllBytes(fn, d);
            return fn;
        }

        // What ShellViewModel._HandlePlant, _HandleCalibration and _HandleBIN/_HandleDAT do with the
        // reader and WeldDb (the view model itself needs WPF): returns the new SEQNOs and whether
        // a weld was already there.
        private (List<int> added, bool existed) Import(dynamic f)
        {
            // The serial is cleaned first and written back, so the Plant row, the calibration key
            // and every weld row use the same form.
            string serial = DataValidation.VALIDATE_SolnorixSerial(f.PlantGetField("SerialNumber").ToString());
            f.PlantSetField("SerialNumber", serial);
            // A unit gets a Plant row only the first time its serial is seen.
            if (!_db.PlantSelectUnitDetails(serial).HasRows)
                _db.AddRow("Plant", (List<string>)f.PlantNames, (List<object>)f.PlantData, (List<string>)f.PlantTypes);

            f.CalibrationSetField("SerialNumber", DataValidation.VALIDATE_SolnorixSerial(f.CalibrationGetField("SerialNumber").ToString()));
            f.CalibrationSetField("SoftwareVersion", DataValidation.VALIDATE_Firmware(f.CalibrationGetField("SoftwareVersion").ToString()));
            // Only full calibrations are stored, keyed by serial and CalibrationDone, so importing
            // the same file twice leaves one calibration row.
            if (Helpers.IsFullCalibration(f.CalibrationGetField("SerialNumber"), f.CalibrationGetField("SoftwareVersion"), f))
            {
                var calWhere = new Dictionary<string, object> { { "SerialNumber", serial }, { "CalibrationDone", f.CalibrationGetField("CalibrationDone").ToString() } };
                if (!_db.FindRow("Calibration", calWhere).HasRows)
                    _db.AddRow("Calibration", (List<string>)f.CalibrationNames, (List<object>)f.CalibrationData, (List<string>)f.CalibrationTypes);
            }

            var added = new List<int>();
            // For a BIN the loop reads and steps through every record; for a DAT the body runs
            // once on the weld that is already available after open.
            bool existed = false, bin = f is AccessBIN;
            do
            {
                if (bin) f.ReadRecord();
                var where = new Dictionary<string, object> { { "SerialNumber", serial }, { "WeldNumber", f.WeldGetField("WeldNumber").ToString() }, { "WeldDateTime", f.WeldGetField("WeldDateTime") } };
                // The key is serial, weld number and date-time; continue in a do-while jumps to
                // the loop condition, so a BIN still moves on to its next record after a
                // duplicate.
                if (_db.FindRow("WelteRix", where).HasRows) { existed = true; continue; }
                f.WeldSetField("SerialNumber", serial);
                // Raw integers are scaled before storing, e.g. 4700 / 1000 = 4.7 and 215 / 10 =
                // 21.5.
                f.WeldSetField("FittingResistance", DataValidation.CONVERT_DoubleDiv1000(Convert.ToInt32(f.WeldGetField("FittingResistance"))));
                f.WeldSetField("WeldEnergy", DataValidation.CONVERT_DoubleDiv1000(Convert.ToInt32(f.WeldGetField("WeldEnergy"))));
                f.WeldSetField("AmbientTemperature", DataValidation.CONVERT_DoubleDiv10(Convert.ToInt32(f.WeldGetField("AmbientTemperature"))));
                f.WeldSetField("WeldVoltage", DataValidation.CONVERT_DoubleDiv10(Convert.ToInt32(f.WeldGetField("WeldVoltage"))));
                foreach (string field in new[] { "Operator", "Location", "JobRef", "Barcode", "Trace1", "Trace2" })
                    f.WeldSetField(field, DataValidation.RemoveInvalidChars(f.WeldGetField(field).ToString()));
                if (f.WeldGetField("Manufacturer").ToString() == "") f.WeldSetField("Manufacturer", "-");
                f.WeldSetField("SABUGVoltages", null);
                f.WeldSetField("IsSABUGWeld", false);
                // Trace3 is held as bytes: it is turned into ASCII, cleaned, stripped of "?" and
                // spaces, and stored as "-" when nothing is left.
                string trace3 = DataValidation.RemoveInvalidChars(Encoding.ASCII.GetString((byte[])f.WeldGetField("Trace3"))).Replace("?", "").Replace(" ", "");
                f.WeldSetField("Trace3", trace3 == "" ? "-" : trace3);
                // The validity flags from both calls are not used here; the cleaned text is stored
                // whatever they say.
                f.WeldSetField("Latitude", DataValidation.VALIDATE_Latitude(f.WeldGetField("Latitude").ToString(), out bool latOk));
                f.WeldSetField("Longitude", DataValidation.VALIDATE_Longitude(f.WeldGetField("Longitude").ToString(), out bool lonOk));
                // A weld without its own calibration date takes the unit's dates, which is why
                // weld 102 reads back with 24-01-10 and 25-01-10.
                if (f.WeldGetField("CalibrationDone").ToString() == "")
                {
                    f.WeldSetField("CalibrationDone", f.CalibrationGetField("CalibrationDone").ToString());
                    f.WeldSetField("CalibrationDue", f.CalibrationGetField("CalibrationDue").ToString());
                }
                // AddRow returns the new row's SEQNO, which the tests use to read that exact row
                // back.
                added.Add(_db.AddRow("WelteRix", (List<string>)f.WeldNames, (List<object>)f.WeldData, (List<string>)f.WeldSqlTypes));
            } while (bin && f.NextRecord());
            f.close();
            return (added, existed);
        }

        private (List<int> added, bool existed) ImportFile(string fn)
        {
            // FileType picks the reader by extension; dynamic lets the same Import code call the
            // BIN and DAT readers' members by name.
            dynamic f = ValnoRen.FileType(fn);
            // The second argument names the file recorded as SourceFile, which is why rows read
            // back with "unit.bin" and "weld.dat".
            f.open(fn, fn);
            return Import(f);
        }

        // a row with every column of the table (as _HandleRDF stores a GATOR/SBOX weld), some set
        private int AddRow(string table, Dictionary<string, string> columns, Dictionary<string, object> set)
        {
            // Filler by SQL type for every column not given in set: "-" for text, two floats for
            // an array, fixed date and date-time strings, and 0 for anything else.
            object Value(string type) => type == "TEXT" ? "-" : type == "ARRAYREAL" ? new float[] { 1, 2 } : type == "DATE" ? "24-03-15" : type == "DATETIME" ? "15/03/24 14:30:05" : (object)0;
            var names = columns.Keys.ToList();
            // Names, values and types are built in the one key order of the column dictionary, so
            // the three lists stay aligned.
            return _db.AddRow(table, names, names.Select(n => set.TryGetValue(n, out object v) ? v : Value(columns[n])).ToList(), columns.Values.ToList());
        }

        #endregion

        [Fact]
        public void BinAndDat_ImportIntoNewDatabase_ReadBack_AndSecondImportFindsThemThere()
        {
            var bin = ImportFile(Bin());
            var dat = ImportFile(Dat());
            Assert.Equal((2, false), (bin.added.Count, bin.existed));
            Assert.Equal((1, false), (dat.added.Count, dat.existed));

            // read back by SEQNO (ParseDatabaseData_* hold WPF image locals, so they cannot be compiled without the Windows Desktop runtime)
            Assert.Equal("WL123456|102|BOB|4.7|52|21.5|39.5|51.5000000|24-01-10|25-01-10|unit.bin", Row("WelteRix", bin.added[1],
                "SerialNumber", "WeldNumber", "Operator", "FittingResistance", "WeldEnergy", "AmbientTemperature", "WeldVoltage", "Latitude", "CalibrationDone", "CalibrationDue", "SourceFile"));
            Assert.Equal("DT765432|12|CARL|weld.dat", Row("WelteRix", dat.added[0], "SerialNumber", "WeldNumber", "Operator", "SourceFile"));
            // The BIN's unit is the first Plant row of the fresh database, read here as SEQNO 1.
            Assert.Equal("WL123456|ACME|V1.23", Row("Plant", 1, "SerialNumber", "PropertyOf", "SoftwareVersion"));

            // the record list (SelectType.RecordInfo, as the record tree is filled)
            var list = new List<string>();
            // An empty filter selects every weld; the rows are sorted before comparing, so the
            // test does not depend on the order SQL returns them.
            using (var rdr = Select(new RecordFilter(), DBTable.WelteRix, SelectType.RecordInfo))
                while (rdr.Read()) list.Add(rdr["SerialNumber"] + "/" + rdr["WeldNumber"]);
            Assert.Equal(new[] { "DT765432/12", "WL123456/101", "WL123456/102" }, list.OrderBy(s => s));

            // Importing both files again adds nothing and reports that a weld was already there.
            foreach (var again in new[] { ImportFile(Bin()), ImportFile(Dat()) })
                Assert.Equal((0, true), (again.added.Count, again.existed));
        }

        [Fact]
        public void Bin_ImportedUnderGerman_StoresTheWeldAsUnderEnglish()
        {
            // the chosen language sets the import thread's culture; the weld is stored as en-GB stores it
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma; the expected values are the same ones the
                // en-GB import stores, and Row formats with InvariantCulture.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var bin = ImportFile(Bin());
                Assert.Equal("WL123456|102|BOB|4.7|52|21.5|39.5|24-01-10|15/03/24 14:30:05", Row("WelteRix", bin.added[1],
                    "SerialNumber", "WeldNumber", "Operator", "FittingResistance", "WeldEnergy", "AmbientTemperature", "WeldVoltage", "CalibrationDone", "WeldDateTime"));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WeldDb_ClosedWhileFindRowSitsOnARow_LetsTheNextWeldDbAddRows()
        {
            // ShellViewModel.ImportRecordIntoDB opens a WeldDb per file: a weld of the first file is
            // already there, so FindRow's reader is left on its row, and that WeldDb is closed.
            ImportFile(Bin());
            // FindRow accepts a partial key; Read leaves its reader on the found row before that
            // WeldDb is closed.
            SQLiteDataReader found = _db.FindRow("WelteRix", new Dictionary<string, object> { { "SerialNumber", "WL123456" }, { "WeldNumber", "101" } });
            Assert.True(found.Read());
            _db.close();

            // The next file's WeldDb can write (the reader left open would hold a read lock).
            var next = new WeldDb(Path.Combine(_dir, Globals.SQL_DB_NAME));
            try
            {
                int seqno = next.AddRow("Plant", new List<string> { "SerialNumber" }, new List<object> { "DT765432" }, new List<string> { "TEXT" });
                // The row is looked up by the SEQNO AddRow returned, showing the write went
                // through.
                SQLiteDataReader added = next.FindRow("Plant", new Dictionary<string, object> { { "SEQNO", seqno } });
                Assert.True(added.Read());
                Assert.Equal("DT765432", added["SerialNumber"]);
            }
            finally
            {
                next.close();
            }
        }

        /// <summary>
        /// Reads the single row with the given SEQNO and joins the named columns; InvariantCulture
        /// makes REAL values print with a dot under any current culture.
        /// </summary>
        private string Row(string table, int seqno, params string[] names)
        {
            SQLiteDataReader rdr = _db.FindRow(table, new Dictionary<string, object> { { "SEQNO", seqno } });
            Assert.True(rdr.Read());
            return string.Join("|", names.Select(n => Convert.ToString(rdr[n], System.Globalization.CultureInfo.InvariantCulture)));
        }

        private static SQLiteDataReader Select(RecordFilter f, DBTable table, SelectType type)
        {
            // CloseConnection closes the connection when the returned reader is disposed, so
            // callers that dispose the reader release the file.
            var con = new SQLiteConnection(Globals.SQL_CONNECTION_STRING).OpenAndReturn();
            var cmd = new SQLiteCommand(f.FilterParameterization(table, type, false), con);
            // The parameter values must be added for the placeholders in the generated SQL to be
            // bound.
            cmd.Parameters.AddRange(f.ParameterizedValues);
            return cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
        }

        [Fact]
        public void RecordFilter_AndGatorFilter_SelectWithParameters()
        {
            ImportFile(Bin());
            // The second operator holds an apostrophe, which has to reach SQL as a bound value
            // rather than as text in the query.
            AddRow("GatorWeld", DataSpecifications.DBColumns_GatorWeld, new Dictionary<string, object> { { "SerialNumber", "GT000123" }, { "WeldNumber", 7 }, { "Operator", "OP 9" } });
            AddRow("GatorWeld", DataSpecifications.DBColumns_GatorWeld, new Dictionary<string, object> { { "SerialNumber", "GT000124" }, { "WeldNumber", 8 }, { "Operator", "OP 'X" } });

            var rf = new RecordFilter();
            // The operator list covers both WelteRix and GatorWeld rows, sorted, with the "-"
            // filler left out.
            Assert.Equal(new[] { "ANNA", "BOB", "OP 'X", "OP 9" }, rf.AvailableOperators.Where(o => o != "-"));
            rf.Operator = "BOB";
            // Staged values only take effect once they are moved to the active filters; an empty
            // error list means they were accepted.
            rf.AddStagedToActiveFilters(out List<string> errors);
            Assert.Empty(errors);
            string sql = rf.FilterParameterization(DBTable.WelteRix, SelectType.RecordInfo, false);
            // The operator appears only as a parameter value, never inside the SQL text.
            Assert.DoesNotContain("BOB", sql);
            Assert.Equal("BOB", rf.ParameterizedValues.Single().Value);
            var welds = new List<string>();
            using (var rdr = Select(rf, DBTable.WelteRix, SelectType.RecordInfo))
                while (rdr.Read()) welds.Add(rdr["WeldNumber"].ToString());
            Assert.Equal(new[] { "102" }, welds);

            rf.ClearFilters();
            // Starting on 1 April 2024 excludes every weld, since all are dated 15 March 2024.
            rf.StartDate = new DateTime(2024, 4, 1);
            rf.AddStagedToActiveFilters(out errors);
            using (var rdr = Select(rf, DBTable.WelteRix, SelectType.RecordInfo))
                Assert.False(rdr.Read());       // every weld is from 15/03/24

            var gf = new GatorFilter();
            gf.Operator = "OP 'X";
            gf.AddStagedToActiveFilters(out errors);
            Assert.Empty(errors);
            var joints = new List<string>();
            using (var con = new SQLiteConnection(Globals.SQL_CONNECTION_STRING).OpenAndReturn())
            using (var cmd = new SQLiteCommand(gf.FilterParameterization(SelectType.JointInfo, false), con))
            {
                Assert.DoesNotContain("OP 'X", cmd.CommandText);
                cmd.Parameters.AddRange(gf.ParameterizedValues);
                using (var rdr = cmd.ExecuteReader())
                    while (rdr.Read()) joints.Add(rdr["SerialNumber"] + "/" + rdr["WeldNumber"]);
            }
            Assert.Equal(new[] { "GT000124/8" }, joints);

            // a one-day range (start = end) selects that day's joints only
            AddRow("GatorWeld", DataSpecifications.DBColumns_GatorWeld, new Dictionary<string, object> { { "SerialNumber", "GT000125" }, { "WeldNumber", 9 }, { "WeldDate", "24-03-16" } });
            gf.ClearFilters();
            // Start and end on the same day: GT000125, dated 24-03-16, is selected, while the
            // other joints carry the filler date 24-03-15.
            gf.StartDate = gf.EndDate = new DateTime(2024, 3, 16);
            gf.AddStagedToActiveFilters(out errors);
            Assert.Empty(errors);
            joints.Clear();
            using (var con = new SQLiteConnection(Globals.SQL_CONNECTION_STRING).OpenAndReturn())
            using (var cmd = new SQLiteCommand(gf.FilterParameterization(SelectType.JointInfo, false), con))
            {
                cmd.Parameters.AddRange(gf.ParameterizedValues);
                using (var rdr = cmd.ExecuteReader())
                    while (rdr.Read()) joints.Add(rdr["SerialNumber"] + "/" + rdr["WeldNumber"]);
            }
            Assert.Equal(new[] { "GT000125/9" }, joints);
        }

        [Fact]
        public void CalibrationRecords_ReadBack_WithDueDates()
        {
            ImportFile(Bin());
            ImportFile(Bin());      // the same calibration is not stored twice
            var rows = new List<string>();
            // CalibrationReadRow advances this reader and returns null past the last row, so rdr
            // is read after each call.
            SQLiteDataReader rdr = _db.CalibrationSelectUnitDetails("WL123456");
            while (_db.CalibrationReadRow() != null)
                rows.Add(rdr["SerialNumber"] + "|" + rdr["CalibrationDone"] + "|" + rdr["CalibrationDue"] + "|" + rdr["SoftwareVersion"]);
            // VALIDATE_Firmware turned "V1.23" into "v1.23" before the row was stored.
            Assert.Equal(new[] { "WL123456|24-01-10|25-01-10|v1.23" }, rows);

            // an older database lacking a column the program expects, or rows stored before a column was added (NULL there)
            _db.Execute("ALTER TABLE Calibration DROP COLUMN Timer");
            _db.CalibrationSelectUnitDetails("WL123456");
            Assert.Equal("0", _db.CalibrationReadRow().Last());
            // NULL in these columns reads back as an empty int array and false.
            _db.Execute("UPDATE WelteRix SET Volts = NULL, WeldComplete = NULL");
            _db.Selector("SELECT * FROM WelteRix");
            var weld = _db.CsReadRow();
            // Positions in the row CsReadRow returns follow the key order of DBColumns_WelteRix.
            var cs = DataSpecifications.DBColumns_WelteRix.Keys.ToList();
            Assert.Equal((0, false), (((int[])weld[cs.IndexOf("Volts")]).Length, weld[cs.IndexOf("WeldComplete")]));
        }

        [Fact]
        public void Settings_SaveLoad_RoundTrip_AndDefaultsWhenFileMissing()
        {
            // The settings path is pointed into the fresh folder, so no file exists yet there.
            Globals.APP_SETTINGS = Path.Combine(_dir, "Settings.xml");
            Assert.False(File.Exists(Globals.APP_SETTINGS));
            Settings s = Settings.GetDefaultSettings();
            // Defaults: the standard UI language, maximized, no owner details and one print copy.
            Assert.Equal((Globals.DEFAULT_UI_LANGUAGE, true, false, 1), (s.UILanguage, s.RunsMaximized, s.OwnerSettings.HasOwnerDetails, s.UserPrintSettings.Copies));

            s.UILanguage = "de-DE";
            s.MRUFiles.Add(Path.Combine(_dir, "unit.bin"));
            s.OwnerSettings.OwnerName = "ACME Pipes";
            s.UserPrintSettings.Copies = 3;
            Settings.SaveSettings(s);
            Settings l = Settings.LoadSettings();
            Assert.Equal(("de-DE", "ACME Pipes", 3), (l.UILanguage, l.OwnerSettings.OwnerName, l.UserPrintSettings.Copies));
            // The MRU list must come back with the same entries in the same order.
            Assert.Equal(s.MRUFiles, l.MRUFiles);
        }
    }
}
