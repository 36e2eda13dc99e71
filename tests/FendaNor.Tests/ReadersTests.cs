/*
 * Builds weld files byte by byte in a per-test temp folder and reads them back through the reader
 * ValnoRen.FileType picks for each extension. The BIN, DAT, RDF and CZIP tests open a file, step
 * through its records with that reader's own calls and compare fields joined by Fields; the CZIP
 * tests first point Globals' temp and import folders inside the test folder, since unpacking and
 * the archive copy are written there. The last tests feed fixed trace codes to the ISO and ASTM
 * decoders and check both the decoded fields and the refusal of bad codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using FendaNor.Common;
using FendaNor.Model;
using Xunit;

namespace FendaNor.Tests
{
    // The weld file readers (through ValnoRen.FileType, as ShellViewModel.ImportRecordIntoDB joins
    // them) and the ISO / ASTM trace code decoders.
    public class ReadersTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "readers-" + Guid.NewGuid().ToString("N"));

        public ReadersTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        // the CZIP unpack folder and library folders, kept inside the test folder
        private void UseTestFolders()
        {
            Globals.TEMP_FOLDER = Path.Combine(_dir, "Temp");
            Globals.MOBILE_IMPORT_FOLDER = Path.Combine(_dir, "Mobile");
            Globals.GPS_IMPORT_FOLDER = Path.Combine(_dir, "GPS");
            // The import folders are created up front; the CZIP test asserts the archive is copied
            // into the mobile one.
            Directory.CreateDirectory(Globals.MOBILE_IMPORT_FOLDER);
            Directory.CreateDirectory(Globals.GPS_IMPORT_FOLDER);
        }

        #region file makers

        // big-endian number or ASCII text into a record
        private static void Put(byte[] r, int at, long v, int len) { for (int i = len - 1; i >= 0; i--, v >>= 8) r[at + i] = (byte)v; }
        private static void Text(byte[] r, int at, string s, int max) { Array.Clear(r, at, max); Encoding.ASCII.GetBytes(s).CopyTo(r, at); }
        /// <summary>
        /// Every byte a maker does not set keeps 0xFF.
        /// </summary>
        private static byte[] Blank(int len) => Enumerable.Repeat((byte)0xFF, len).ToArray();

        // one 1024-byte weld record (FileSpec_WelteRix): 15/03/24 14:30:05, firmware 2.05
        private static byte[] Weld(int number, int status, string lat, string lon)
        {
            byte[] r = Blank(1024);
            Put(r, 0, 0x7F00FFFF, 4);
            Put(r, 4, number, 4);
            Put(r, 12, 4700, 4);
            // The byte after the time is the status: status 0 reads back as WeldComplete 1 and
            // status 3 as 0 in the BIN test.
            new byte[] { 24, 3, 15, 14, 30, 5, (byte)status }.CopyTo(r, 28);
            Text(r, 39, "OPER1", 17);
            Text(r, 998, lat, 11);
            Text(r, 1009, lon, 11);
            // These two bytes read back as SoftwareVersion "2.05".
            r[1022] = 0x02; r[1023] = 0x05;
            return r;
        }

        private string Write(string name, params byte[][] parts)
        {
            string fn = Path.Combine(_dir, name);
            // The parts are joined in the given order, so a header comes first, then welds, then
            // any closing record.
            File.WriteAllBytes(fn, parts.SelectMany(p => p).ToArray());
            return fn;
        }

        // a DAT file: the weld record and the unit data after it (basic calibration, 1280 bytes)
        private static byte[] Dat()
        {
            byte[] d = Blank(1280);
            Weld(12, 0, "53.4808000", "-2.2426000").CopyTo(d, 0);
            // Unit data after the record: serial at 1030, calibration date at 1042 (read as
            // "24-01-10") and owner at 1045 (read as PropertyOf "ACME").
            Text(d, 1030, "DT765432", 12);
            Text(d, 1045, "ACME", 17);
            new byte[] { 24, 1, 10 }.CopyTo(d, 1042);
            return d;
        }

        // a zip of the given name -> text/bytes entries
        private string Zip(string name, Dictionary<string, object> entries)
        {
            // Entries are written to a source folder named after the archive, so two archives made
            // in one test never share files.
            string src = Path.Combine(_dir, "zipsrc-" + name);
            Directory.CreateDirectory(src);
            foreach (var e in entries)
                File.WriteAllBytes(Path.Combine(src, e.Key), e.Value as byte[] ?? Encoding.ASCII.GetBytes((string)e.Value));
            string fn = Path.Combine(_dir, name);
            ZipFile.CreateFromDirectory(src, fn);
            return fn;
        }

        // named fields of a reader joined as text, e.g. "WL123456|101"
        private static string Fields(Func<string, object> get, params string[] names) => string.Join("|", names.Select(n => Convert.ToString(get(n))));

        /// <summary>
        /// One header line and one row: the date is day/month/year and the time uses dots, read
        /// back as 15 March 2024 14:30:05, and SourceFile comes back with ".czip" added.
        /// </summary>
        private const string GpsCsv = "SourceFile,SerialNumber,WeldNumber,Latitude,Longitude,RTCDate,RTCTime\r\nGT000123_7,GT000123,7,51.5012,-0.1419,15/03/24,14.30.05\r\n";

        #endregion

        [Fact]
        public void BinFile_HeaderAndTwoWelds_ReadField_ByField_AndEndsOnTrailingBlankRecord()
        {
            byte[] header = Blank(1024);
            Text(header, 3, "WELDLOG", 12);
            Text(header, 15, "WL123456", 12);
            new byte[] { 24, 1, 10 }.CopyTo(header, 27);
            // Firmware is given here without a leading V and reads back unchanged.
            Text(header, 173, "1.23", 9);
            byte[] blank = Blank(1024);
            // A zero first byte sets this record apart from the welds, whose first byte comes from
            // 0x7F00FFFF.
            blank[0] = 0;
            string fn = Write("unit.bin", header, Weld(101, 0, "51.5000000", "-0.1200000"), Weld(102, 3, "52.0000000", "1.0000000"), blank);

            var bin = Assert.IsType<AccessBIN>(ValnoRen.FileType(fn));
            bin.open(fn, fn);
            // FileType is the reader's own tag for the format, not the extension of the file name.
            Assert.Equal("BIN|WELDLOG|WL123456|1.23", string.Join("|", bin.FileType, bin.UnitType, bin.SerialNumber, bin.PlantGetField("SoftwareVersion")));
            Assert.Equal("24-01-10", bin.CalibrationGetField("CalibrationDone").ToString());

            var welds = new List<string>();
            do
            {
                // ReadRecord returns "W" for a weld record; any other record is skipped by this
                // loop.
                if (bin.ReadRecord() == "W")
                    welds.Add(Fields(bin.WeldGetField, "SerialNumber", "WeldNumber", "WeldDateTime", "Status", "WeldComplete", "Latitude", "Longitude", "SoftwareVersion", "Operator", "FittingResistance"));
            } while (bin.NextRecord());     // the blank last record must end the loop
            bin.close();

            Assert.Equal(new[] {
                "WL123456|101|15/03/24 14:30:05|0|1|51.5000000|-0.1200000|2.05|OPER1|4700",
                "WL123456|102|15/03/24 14:30:05|3|0|52.0000000|1.0000000|2.05|OPER1|4700" }, welds);

            // .old, registered as a ValnoRen Binary File, is read as BIN
            string old = Write("unit.old", File.ReadAllBytes(fn));
            // The renamed copy holds the same bytes, so its first record is weld 101.
            var oldbin = Assert.IsType<AccessBIN>(ValnoRen.FileType(old));
            oldbin.open(old, old);
            Assert.Equal("W", oldbin.ReadRecord());
            Assert.Equal("BIN|WL123456|101", string.Join("|", oldbin.FileType, oldbin.SerialNumber, oldbin.WeldGetField("WeldNumber")));
            oldbin.close();
        }

        [Fact]
        public void DatFile_ReadField_ByField()
        {
            string fn = Write("weld.dat", Dat());
            var dat = Assert.IsType<AccessDAT>(ValnoRen.FileType(fn));
            dat.open(fn, fn);

            // A DAT holds one weld, read with ReadWeldRecord rather than ReadRecord.
            Assert.Equal("W", dat.ReadWeldRecord());
            Assert.Equal("DAT|DT765432|ACME", string.Join("|", dat.FileType, dat.SerialNumber, dat.PlantGetField("PropertyOf")));
            Assert.Equal("DT765432|12|15/03/24 14:30:05|0|1|53.4808000|-2.2426000|2.05|weld.dat",
                Fields(dat.WeldGetField, "SerialNumber", "WeldNumber", "WeldDateTime", "Status", "WeldComplete", "Latitude", "Longitude", "SoftwareVersion", "SourceFile"));
            Assert.Equal("24-01-10", dat.CalibrationGetField("CalibrationDone").ToString());
            // Unlike BIN, stepping past a DAT's single record throws EndOfStreamException instead
            // of returning false.
            Assert.Throws<EndOfStreamException>(() => dat.NextRecord());
            dat.close();
        }

        [Fact]
        public void RdfFile_Scrambled_SboxWelds_ReadField_ByField()
        {
            // Weld columns and type codes from the SBOX spec, every array as 11 columns.
            var spec = DataSpecifications.FileSpec_SboxWeld;
            var cols = new List<(string name, string type)>();
            for (int i = 0; i < spec.GetLength(0); i++)
            {
                // Each spec row gives the type in column 1, the name in column 2 and the count in
                // column 3; rows with a negative count are left out.
                int count = Convert.ToInt32(spec[i, 3]);
                string col = (string)spec[i, 2], type = (string)spec[i, 1];
                if (count < 0) continue;
                if (type == "ARRAYREAL")
                    cols.AddRange(Enumerable.Range(0, count).Select(n => (col.TrimEnd('0') + n, "F")));
                else
                    cols.Add((col, new Dictionary<string, string> { { "TEXT", "S" }, { "INTEGER", "I" }, { "REAL", "F" }, { "BOOL", "B" }, { "DATE", "D" }, { "TIME", "T" } }[type]));
            }
            // One data row: the joint number, status and a quoted operator are set, dates and
            // times take fixed values, other text is "x" and numbers are 0.
            string Row(int joint, int status) => string.Join(",", cols.Select(c =>
                c.name == "JointNumber" ? joint.ToString() : c.name == "JointStatus" ? status.ToString() : c.name == "Operator" ? "\"OP 7\"" :
                c.type == "D" ? "15/03/24" : c.type == "T" ? "14.30.05" : c.type == "S" ? "\"x\"" : "0"));

            // Line order: a leading blank line, START, the unit type, plant names, their type
            // letters and values, then weld names, weld type letters, the weld count, two weld
            // rows and "!".
            string text = string.Join("\r\n", new[] {
                "", "START", "SBOX",
                "SerialNumber,PlantNumber,PropertyOf,Owner2,Voltage,SoftwareVersion", "S,S,S,S,I,S",
                "\"SB001234\",\"P1\",\"ACME\",\"-\",230,\"V2.10\",",          // a trailing comma: one item too many
                string.Join(",", cols.Select(c => c.name)), string.Join(",", cols.Select(c => c.type)),
                "2", Row(41, 0), Row(42, 5), "!" }) + "\r\n";
            // the format's scrambling: every byte XOR 8, then the shipped tables map it back
            string fn = Write("sbox.rdf", Encoding.ASCII.GetBytes(text).Select(b => (byte)(b ^ 8)).ToArray());

            var rdf = Assert.IsType<AccessRDF>(ValnoRen.FileType(fn));
            rdf.open(fn, fn);
            // Count comes from the "2" line ahead of the weld rows.
            Assert.Equal("SBOX|SB001234|V2.10|2", string.Join("|", rdf.FileType, rdf.SerialNumber, rdf.SoftwareVersion, rdf.Count));
            Assert.Equal("ACME|SBOX|sbox.rdf|230", Fields(rdf.PlantGetField, "PropertyOf", "UnitType", "SourceFile", "Voltage"));
            // An unknown plant field gives null rather than an exception.
            Assert.Null(rdf.PlantGetField("NoSuchField"));

            foreach (string expected in new[] { "SB001234|41|15/03/24 14:30:05|0|1|OP 7|V2.10|sbox.rdf", "SB001234|42|15/03/24 14:30:05|5|0|OP 7|V2.10|sbox.rdf" })
            {
                // Each ReadNextWeld moves to the next weld row; after the second, one more call
                // throws NumberedException with code 1.
                rdf.ReadNextWeld();
                Assert.Equal(expected, Fields(rdf.WeldGetField, "SerialNumber", "WeldNumber", "WeldDateTime", "JointStatus", "WeldComplete", "Operator", "SoftwareVersion", "SourceFile"));
            }
            Assert.Equal(1, Assert.Throws<NumberedException>(() => rdf.ReadNextWeld()).Code);
            rdf.close();
            // GatorCheck's type test: ABF2 welds go to GatorWeld as GTR2 and GATOR ones do, SBOX ones do not
            string abf2 = Write("abf2.rdf", Encoding.ASCII.GetBytes("START\r\nABF2\r\n").Select(b => (byte)(b ^ 8)).ToArray());
            // A file holding only START and its type line is enough for IsGator to decide.
            Assert.Equal((false, true), (new AccessRDF().IsGator(fn), new AccessRDF().IsGator(abf2)));
        }

        [Fact]
        public void CzipFile_DatAndUpdatedGps_UnpacksToDatReader()
        {
            UseTestFolders();
            string fn = Zip("weld12.czip", new Dictionary<string, object> {
                { "weld12.dat", Dat() },
                { "UpdatedGPS_1.cmeta", GpsCsv } });

            var czip = Assert.IsType<AccessCZIP>(ValnoRen.FileType(fn));
            ((Action)(() => new AccessCZIP(fn)))();     // an earlier instance of the same name, dropped unclosed
            // The first argument is the archive; open returns the kind of file unpacked from it,
            // here "DAT".
            Assert.Equal("DAT", czip.open(fn, false));
            GC.Collect();
            GC.WaitForPendingFinalizers();              // its finalizer must leave this unpack folder alone
            // the updated-GPS list is not read as the archive's metadata
            Assert.Null(czip.MetaData);
            Assert.Null(czip.Latitude);
            // The archive itself is copied into the mobile import folder.
            Assert.True(File.Exists(Path.Combine(Globals.MOBILE_IMPORT_FOLDER, "weld12.czip")));

            // The DAT reader is built on the unpacked DataFile but given the archive path, so
            // SourceFile reads "weld12.czip".
            var dat = new AccessDAT(czip.DataFile, fn);
            Assert.Equal("DT765432|12|15/03/24 14:30:05|0|53.4808000|weld12.czip", Fields(dat.WeldGetField, "SerialNumber", "WeldNumber", "WeldDateTime", "Status", "Latitude", "SourceFile"));
            dat.close();
            czip.close();
        }

        [Fact]
        public void GpsCsv_InCzip_ReadField_ByField()
        {
            UseTestFolders();
            string fn = Zip("gpsupdate.czip", new Dictionary<string, object> { { "UpdatedGPS_20240315.cmeta", GpsCsv } });
            var czip = (AccessCZIP)ValnoRen.FileType(fn);
            // An archive holding only an updated GPS list opens as "GPS".
            Assert.Equal("GPS", czip.open(fn, true));

            var gps = new AccessGPS();
            // Open reads the list before czip.close; AllGPSInfo is then read after the archive
            // reader is closed.
            gps.Open(czip.DataFile);
            czip.close();

            var w = Assert.Single(gps.AllGPSInfo);
            Assert.Equal(("GT000123_7.czip", "GT000123", 7), (w.SourceFile, w.SerialNumber, w.WeldNumber));
            Assert.Equal((51.5012, -0.1419), (w.GPSLocation.Latitude, w.GPSLocation.Longitude));
            Assert.Equal(new DateTime(2024, 3, 15, 14, 30, 5), w.WeldDateTime);
        }

        [Fact]
        public void ShortFileAndUnknownExtension_AreRefused()
        {
            // An unknown extension yields null, so no reader is made.
            Assert.Null(ValnoRen.FileType(Write("weld.txt", Dat())));
            string shortdat = Write("short.dat", new byte[1000]);
            // A 1000-byte DAT, shorter than the 1280 bytes built by Dat, fails on open with code
            // 103.
            Assert.Equal(103, Assert.Throws<NumberedException>(() => ((AccessDAT)ValnoRen.FileType(shortdat)).open(shortdat)).Code);
            string shortbin = Write("short.bin", new byte[1000]);
            // A 1000-byte BIN, shorter than one 1024-byte header, fails with code 8.
            Assert.Equal(8, Assert.Throws<NumberedException>(() => ((AccessBIN)ValnoRen.FileType(shortbin)).open(shortbin)).Code);
        }

        [Fact]
        public void IsoCodes_26And40Digits_DecodeToFields()
        {
            // fitting, first encoding, with check digit 9
            var f = ISOTraceDecoder.ISODecode("01320310212345607703120319");
            Assert.Equal((false, "AB", "Coupler", "25mm", "90mm", "123456", "07", "11", "C12", "Virgin material", "PE 100", "MFR ≤ 5", "9"),
                (f.ISOIsPipe, f.ISOManufacturer, f.ISOComponent, f.ISODiameter1, f.ISODiameter2, f.ISOProdBatch, f.ISOProdSite,
                 f.ISOSDRValue, f.ISOPECompound, f.ISOMaterialType, f.ISOPEDesignation, f.ISOMFR, f.ISOChecksum));

            // pipe, second encoding (component 51), metric diameter flagged in the material digit
            var p = ISOTraceDecoder.ISODecode("0102511106543211271003332098765432101234");
            Assert.Equal((true, "AB", "Pipe, straight", "110mm", "654321", "11", "1003", "Virgin material", "PE 100", "5 < MFR ≤ 7"),
                (p.ISOIsPipe, p.ISOManufacturer, p.ISOComponent, p.ISODiameter1, p.ISOProdBatch, p.ISOSDRValue, p.ISOPECompound,
                 p.ISOMaterialType, p.ISOPEDesignation, p.ISOMFR));

            // letter keys 17 and 18 in the manufacturer (1718 with the checksum flag) and the compound (1812)
            var q = ISOTraceDecoder.ISODecode("17480310212345607718120313");
            Assert.Equal(("QR", "R12"), (q.ISOManufacturer, q.ISOPECompound));
        }

        [Fact]
        public void AstmCode_16Chars_DecodesToFields()
        {
            // lot "00AB" = 631, date "3uJ" = 15023 (day 150 of 2023), size "1xy" = 7562 -> sizes 20 and 1
            var a = ASTMDecoder.ASTMDecode("7300AB3uJC231xy0");
            Assert.Equal(("Plasson", "0000631", new DateTime(2023, 5, 30), "PE3408", "Coupling -> Electrofusion", "0"),
                (a.ASTMManufacturer, a.ASTMManufacturerLotCode, a.ASTMProductionDate, a.ASTMComponentMaterial, a.ASTMComponentType, a.Reserverd));
            Assert.Equal("3/4\" IPS, SDR 11, Wall Thickness 0.095\" (2.41) mm ", a.ASTMComponentSize1);
            Assert.Equal("1/4\" CTS, SDR —, Wall Thickness 0.062\" (1.58) mm ", a.ASTMComponentSize2);
        }

        [Fact]
        public void InvalidTraceCodes_AreRefused()
        {
            // ISODecode throws on a bad code, while IsISOValid and IsASTMCode report one by
            // returning false.
            Assert.Throws<ArgumentException>(() => ISOTraceDecoder.ISODecode("01320310212345607703120318"));  // check digit
            Assert.False(ISOTraceDecoder.IsISOValid("0132031021234560770312031"));                       // 25 digits
            Assert.False(ASTMDecoder.IsASTMCode("ZZ00AB3uJC231xy0"));                                  // unknown maker
        }
    }
}
