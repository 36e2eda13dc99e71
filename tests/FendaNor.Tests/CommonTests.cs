/*
 * Checks the shared helpers by calling them directly and asserting on the files, return values and
 * static state they leave behind. Each test changes process-wide statics such as the log path, the
 * connection string or the current culture, so the constructor captures the originals and Dispose
 * puts them back before deleting a per-instance temporary folder. The Excel test reaches private
 * members of ExcelExport through reflection: it sets the header style and fills the header lookups
 * before it writes any header row.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FendaNor.Common;
using FendaNor.Model;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace FendaNor.Tests
{
    // Common/: the system log (Globals), XMLHelpers, the Helpers members the import and start-up
    // jobs rest on, and the Excel export through NPOI. The PDF export is not run: it draws through
    // GDI+ and asks for the target with a WPF SaveFileDialog, neither of which runs here.
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder; the "N"
        /// format gives 32 hex digits with no hyphens.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These are read when the instance is built, before any test body changes them, so Dispose
        /// restores the values the process had.
        /// </summary>
        private readonly string _log = Globals.DEFAULT_SYSTEM_LOG, _conn = Globals.SQL_CONNECTION_STRING;
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;

        public CommonTests() => Directory.CreateDirectory(_dir);

        public void Dispose()
        {
            // The statics are restored before the folder is deleted, so nothing is left pointing
            // at a path that no longer exists.
            Globals.DEFAULT_SYSTEM_LOG = _log;
            Globals.SQL_CONNECTION_STRING = _conn;
            CultureInfo.CurrentCulture = _culture;
            Directory.Delete(_dir, true);
        }

        // the connection string as ShellViewModel.SetAppDataDirectories builds it
        private static string Connection(string file) => "Data Source=" + file + ";Version=3;Password=DB_PASSWORD_PLACEHOLDER;";

        [Fact]
        public void Log_WritesDatedLines_AndRenamesTheFilePastTheSizeLimit()
        {
            // Pointing the log into the test folder keeps both the written lines and the renamed
            // file inside the folder Dispose removes.
            Globals.DEFAULT_SYSTEM_LOG = Path.Combine(_dir, "system.log");
            Globals.LogInfo("import started");
            Globals.LogError("import failed");

            string text = File.ReadAllText(Globals.DEFAULT_SYSTEM_LOG);
            // Multiline lets ^ and $ match at each line; the level is padded to five characters
            // inside its brackets, so INFO and ERROR lines line up.
            Assert.Matches(new Regex(@"^\[\d{4}\.\d{2}\.\d{2} \d{2}:\d{2}:\d{2}\] \[INFO \] import started$", RegexOptions.Multiline), text);
            Assert.Matches(new Regex(@"^\[\d{4}\.\d{2}\.\d{2} \d{2}:\d{2}:\d{2}\] \[ERROR\] import failed$", RegexOptions.Multiline), text);

            // Raw text is appended here rather than logged, so the file passes the size limit
            // without a date prefix on every character.
            File.AppendAllText(Globals.DEFAULT_SYSTEM_LOG, new string('x', 1024000));
            Globals.LogInfo("one more");

            // The assertions below show the new entry goes into the old file before that file is
            // renamed, which leaves no system.log behind.
            string rotated = Assert.Single(Directory.GetFiles(_dir, "system-*.log"));
            // The renamed file carries a 17-digit stamp between "system-" and the extension.
            Assert.Matches(@"system-\d{17}\.log$", rotated);
            Assert.Contains("one more", File.ReadAllText(rotated));
            Assert.False(File.Exists(Globals.DEFAULT_SYSTEM_LOG));
        }

        [Fact]
        public void XMLHelpers_RoundTrip_TheSettingsFile()
        {
            string file = Path.Combine(_dir, "Settings.xml");
            // Both values differ from the defaults (GetDefaultSettings gives RunsMaximized true),
            // so a match proves they were read from the file and not defaulted.
            XMLHelpers.ExportToXML(new FendaNor.Model.Settings { UILanguage = "fr-FR", RunsMaximized = false }, file);

            // ImportFromXML returns object, so the result is cast back to the type it was given.
            var back = (FendaNor.Model.Settings)XMLHelpers.ImportFromXML(typeof(FendaNor.Model.Settings), file);
            Assert.Equal("fr-FR", back.UILanguage);
            Assert.False(back.RunsMaximized);
        }

        [Fact]
        public void RecordsDatabase_IsValid_WhenSqliteOpensIt_AndNotWhenDamagedOrUnset()
        {
            string db = Path.Combine(_dir, "WeldRecords.sqlite");
            // Opening with this connection string creates the file; the using block closes the
            // connection so the check below opens the file on its own.
            using (var conn = new SQLiteConnection(Connection(db)))
            {
                conn.Open();
                new SQLiteCommand("CREATE TABLE DBVer (Major INTEGER, Minor INTEGER)", conn).ExecuteNonQuery();
            }
            Globals.SQL_CONNECTION_STRING = Connection(db);
            Assert.True(Helpers.IsWeldRecordsDBValid());

            // Overwriting the file with 4096 copies of one byte leaves something SQLite cannot
            // open; the check must then return false rather than throw.
            File.WriteAllBytes(db, Enumerable.Repeat((byte)0x5A, 4096).ToArray());
            Assert.False(Helpers.IsWeldRecordsDBValid());

            // An empty connection string must also give false.
            Globals.SQL_CONNECTION_STRING = "";
            Assert.False(Helpers.IsWeldRecordsDBValid());
        }

        [Fact]
        public void Coordinates_ParseAsInvariantDecimalDegrees_AndAreCheckedForRange()
        {
            Assert.Equal(51.5083333, Helpers.ParseCoordinate("51.5083333"));
            Assert.Equal(-2.1208333, Helpers.ParseCoordinate("-2.1208333"));
            // A lone "-" parses as 0 rather than throwing.
            Assert.Equal(0, Helpers.ParseCoordinate("-"));

            Assert.True(Helpers.AreCoordinatesValid("51.5083333", "-2.1208333"));
            // Latitude must lie within ±90 and longitude within ±180: 91 and 180.5 each fall
            // outside their bound.
            Assert.False(Helpers.AreCoordinatesValid("91", "0"));
            Assert.False(Helpers.AreCoordinatesValid("0", "180.5"));
            // "-" is refused here even though ParseCoordinate turns it into 0.
            Assert.False(Helpers.AreCoordinatesValid("-", "-"));
        }

        [Fact]
        public void DegreesAndMinutes_BecomeInvariantDecimalDegrees_UnderACommaCulture()
        {
            // the chosen language sets the import thread's culture; BIN and DAT coordinates are cleaned on it
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // fr-FR uses a comma as decimal separator, so any culture-dependent formatting
                // would yield "51,5083333" instead of the invariant text.
                CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
                // Degrees and minutes become decimal degrees: "5130.5000N" is 51 + 30.5/60 =
                // 51.5083333, and "00207.2500W" is 2 + 7.25/60 = 2.1208333, negative because of W.
                Assert.Equal("51.5083333", DataValidation.VALIDATE_Latitude("5130.5000N", out bool latValid));
                Assert.Equal("-2.1208333", DataValidation.VALIDATE_Longitude("00207.2500W", out bool longValid));
                // The overloads that also take a record buffer must give the same text.
                Assert.Equal("51.5083333", DataValidation.VALIDATE_Latitude("5130.5000N", new byte[1024], out latValid));
                Assert.Equal("-2.1208333", DataValidation.VALIDATE_Longitude("00207.2500W", new byte[1024], out longValid));
            }
            finally
            {
                // The try/finally restores the culture even when an assertion throws mid-block.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FileHelpers_ReportFailure_InsteadOfThrowing()
        {
            string target = Path.Combine(_dir, "copy.bin");
            // A missing source gives false instead of an exception, and no partial target file is
            // left.
            Assert.False(Helpers.TryCopyFile(Path.Combine(_dir, "missing.bin"), target, 2));
            Assert.False(File.Exists(target));

            File.WriteAllText(Path.Combine(_dir, "a.txt"), "a");
            Assert.True(Helpers.TryCopyFile(Path.Combine(_dir, "a.txt"), target));
            Assert.True(Helpers.TryDeleteFile(target, 3));
            Assert.False(File.Exists(target));

            string temp = Path.Combine(_dir, "Temp");
            Directory.CreateDirectory(Path.Combine(temp, "unpacked"));
            File.WriteAllText(Path.Combine(temp, "unpacked", "w.dat"), "w");
            // With true, the subfolder and its file are removed too, yet the folder itself must
            // still exist afterwards.
            Assert.True(Helpers.TryCleanDirectory(temp, true));
            Assert.True(Directory.Exists(temp));
            Assert.Empty(Directory.GetFileSystemEntries(temp));
        }

        [Fact]
        public void ExcelExport_WritesTranslatedColumnHeaders_IntoAnXlsx()
        {
            LanguagesManager.LabelsProvider = new LabelsProvider("xx-XX"); // no such file: call-site defaults
            var export = new ExcelExport();
            var wb = new XSSFWorkbook();
            Type t = typeof(ExcelExport);
            BindingFlags priv = BindingFlags.NonPublic | BindingFlags.Instance;
            // NPOI cell styles belong to one workbook, so the private style is created from the
            // same workbook the sheet comes from.
            t.GetField("_headerStyle", priv).SetValue(export, wb.CreateCellStyle());
            t.GetMethod("PopulateColumnHeaderLookups", priv).Invoke(export, null);
            ISheet sheet = wb.CreateSheet("Obvara Records");
            // The last argument is the zero-based row index, which is why the header is read back
            // from row 5.
            t.GetMethod("WriteColumnHeaders", priv).Invoke(export, new object[] { DBTable.WelteRix, sheet, 5 });

            string file = Path.Combine(_dir, "export.xlsx");
            // FileMode.Create truncates any earlier file before NPOI writes the xlsx package.
            using (var fs = new FileStream(file, FileMode.Create, FileAccess.ReadWrite))
                wb.Write(fs);

            using (var fs = File.OpenRead(file))
            {
                // Reopening from disk checks the saved file, not the in-memory workbook; with no
                // labels file the English call-site defaults are expected.
                IRow header = new XSSFWorkbook(fs).GetSheet("Obvara Records").GetRow(5);
                Assert.Equal("Serial Number", header.GetCell(0).StringCellValue);
                Assert.Equal("Weld Number", header.GetCell(1).StringCellValue);
            }
        }
    }
}
