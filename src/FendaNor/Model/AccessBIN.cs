using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using static FendaNor.Model.DataSpecifications;

namespace FendaNor.Model
{
    /// <summary>
    /// Decodes a binary log made of fixed 1024-byte records. Each spec row gives a name, type, byte
    /// offset in the record and size. Decoded values live in lists indexed like the spec rows, so a
    /// name lookup maps to a row index.
    /// </summary>
    public class AccessBIN
    {
        // interface
        private string _datafile;       // file from which our records are being extracted
        private string _sourcefile;     // source file name when extracted from zip file
        private string _filename;       // name of containing file (file or zip file)
        private string _filetype;       // A test file type: "BIN", "CVT", "RDF"
        private string _unittype;       // Weld, Pro, Check, etc.
        private string _serialnumber;   // SN
        private string _softwareversion;// SW ver
        private const int BUFSIZE = 1024;
        FileStream _filestream;
        byte[] _bbuf = new byte[BUFSIZE]; // read buffer

        // data definitions
        List<object> _plantdata;                        // extracted header data
        List<object> _caldata;                          // extracted calibration data
        List<object> _welddata;                         // extracted weld data
        object[,] _plantspec;                           // header data specification
        object[,] _calspec;                             // calibration data specification
        object[,] _weldspec;                            // weld data specification

        // constructor
        public AccessBIN(string datafile = null, string sourcefile = null)
        {
            // The plant and calibration sets exist from construction, so their name and type lists
            // work without a file; the weld set is built in open.
            _SetupPlant();              // get plant data s/up
            _SetupCalibration();        // get calibration data s/up

            if (datafile != null)       // open for access?
                open(datafile, sourcefile);
        }

        // destructor
        ~AccessBIN()
        {
            // The finalizer closes the stream if the caller never did; when that runs is up to the
            // garbage collector.
            close();
        }

        // open file for data access; close any previously opened file first
        public void open(string datafile, string sourcefile = null)
        {
            // close clears _sourcefile, so the argument is stored after it. With no sourcefile it
            // stays null and the stream's own name is used for FileName.
            close();                            // close any existing file
            if (sourcefile != null)             // source file: container file when in zip archive
                _sourcefile = sourcefile;       // else our current file
            _datafile = datafile;               // save file name

            _filestream = new FileStream(_datafile, FileMode.Open, FileAccess.Read, FileShare.Read);
            // A file shorter than one record cannot hold the header, so it is rejected with code 8
            // before any parsing.
            if (_filestream.Length < BUFSIZE) // enough data to work with?
                throw new NumberedException(8, "BIN File: record too short");

            _SetupWeld();                   // needs file open

            // Fails with code 101 when the first record lacks the header signature; afterwards the
            // buffer holds the second record.
            _ReadInitialCalibrationRecord();        // allow access to all headers

            // set file attributes
            _filetype = "BIN";
            // Both must be set before weld records are read, since extended fields -1 and -2 copy
            // them; a missing or non-string field leaves null.
            _unittype = PlantGetField("UnitType") as string;
            _serialnumber = PlantGetField("SerialNumber") as string;
        }

        // close a file
        public void close()
        {
            if (_filestream != null)
            {
                _filestream.Close();
                _filestream = null;
            }

            _sourcefile = _datafile = null;
        }

        #region file processing

        // position to first data record
        public void FirstRecord()
        {
            // The first record is the header already read by open, so the buffer then holds it
            // rather than weld data.
            _filestream.Seek(0, SeekOrigin.Begin);
            NextRecord();
        }

        // read a data buffer and position to next buffer; return false if data not there
        public bool NextRecord()
        {
            // The stream advances by the bytes actually read; after a short read at end of file
            // the buffer mixes new and old bytes.
            if (_filestream.Read(_bbuf, 0, BUFSIZE) < BUFSIZE)   // buffer not read?
                return false;

            return true;            // data has been read    
        }

        // position to a previous data record
        public void PreviousRecord()
        {
            // two buffers back unless start of file
            if (_filestream.Position >= BUFSIZE * 2)
                _filestream.Seek(-BUFSIZE * 2, SeekOrigin.Current);
            else
                _filestream.Seek(0, SeekOrigin.Begin);
            // After a read the stream sits one record past the buffer, so going back two and
            // reading one loads the previous record; near the start the first record is loaded.
            NextRecord();           // then one forward
        }

        // position to last record: last buffer is the last data record
        public void LastRecord()
        {
            // Only moves the stream; the buffer keeps its old contents until NextRecord reads the
            // final 1024 bytes.
            _filestream.Seek(-BUFSIZE, SeekOrigin.End);
        }

        // read a data record: peek at first(s) byte values to find record type
        public string ReadRecord()
        {
            // Big-endian value of the leading four bytes; 0xFFFFFF and 0xFFFF are records starting
            // 00 FF FF FF and 00 00 FF FF, which are skipped.
            long record_id = _ReadRecordID(0, 4);                       // first four bytes
            while (record_id == 0xFFFFFF || record_id == 0xFFFF)        // looks blank?
            {
                if (!NextRecord())
                    return "";                                          // file ends in blank records
                record_id = _ReadRecordID(0, 4);                       // first four bytes
            }

            if (record_id == 0x7F00FFFF)            // standard weld data?
                return ReadWeldRecord();

            // With a top byte of 0x80 or more the int is negative. Widening to long sign-extends
            // it and the 32-bit mask restores the unsigned value, so any record starting FF FF FF
            // matches whatever its fourth byte.
            record_id &= 0xFFFFFF00;                    // calibration record?
            if (record_id == 0xFFFFFF00)
                return ReadCalibrationRecord();

            return "";                                  // none of the above
        }

        // read a calibration record
        public string ReadCalibrationRecord()
        {
            long record_id = _ReadRecordID(0, 3);   // first three bytes
            record_id &= 0xFFFFFFFF;                // must be exact 3-byte match
            // Accepts records starting FF FF FF or 00 FF FF; anything else returns "" and leaves
            // the header and calibration values unchanged.
            if (record_id != 0xFF_FFFF && record_id != 0xFFFF)
                return "";                          // signature not here - not expected record type

            // The software version is taken from the freshly read header, because extended field
            // -5 falls back to it for weld records.
            _ReadData(_plantspec, _plantdata);
            _softwareversion = PlantGetField("SoftwareVersion") as string;
            _ReadData(_calspec, _caldata);

            return "C";
        }

        // read a standard weld record
        public string ReadWeldRecord()
        {
            _ReadData(_weldspec, _welddata);
            return "W";
        }

        #endregion

        #region data access

        // access specific values in a record
        public object CalibrationGetField(string name)               // access a field - by name
        {
            // Unknown names throw NumberedException 205 here and in the other get and set methods,
            // except PlantGetField.
            int index = _FindIndex(name, _calspec);
            return _caldata[index];
        }
        public void CalibrationSetField(string name, object item)    // access a field - by name
        {
            int index = _FindIndex(name, _calspec);
            _caldata[index] = item;
        }

        // plant record items
        public object PlantGetField(string name)                // access a field - by name
        {
            int index;
            try
            {
                index = _FindIndex(name, _plantspec);
            }
            catch (NumberedException)
            {
                // Returns null instead, so open and ReadCalibrationRecord can ask for header
                // fields the spec may lack.
                return null;        // not found
            }
            return _plantdata[index];
        }
        public void PlantSetField(string name, object item)    // access a field - by name
        {
            int index = _FindIndex(name, _plantspec);
            _plantdata[index] = item;
        }

        // weld record items
        public object WeldGetField(string name)                // access a field - by name
        {
            int index = _FindIndex(name, _weldspec);
            return _welddata[index];
        }
        public void WeldSetField(string name, object item)    // access a field - by name
        {
            int index = _FindIndex(name, _weldspec);
            _welddata[index] = item;
        }

        #endregion

        #region data handling

        // read internal bit fields
        private int _ReadRecordID(int offset, int len)
        {
            // Big-endian: bytes 12 34 56 give 0x123456. A four-byte read whose first byte is 0x80
            // or more gives a negative int.
            int val = 0;
            while (len-- > 0)
            {
                val <<= 8;
                val += _bbuf[offset++];
            }

            return val;
        }
        private int _ReadInt(int offset, int len)
        {
            int val = 0;
            while (len-- > 0)
            {
                val <<= 8;
                val += _bbuf[offset++];
            }

            // Only exactly 0xFFFF becomes 0. One byte of 0xFF stays 255 and three of them stay
            // 0xFFFFFF, which the DATE case tests for itself.
            return val = (val == 0xFFFF ? 0 : val);     // convert unassigned header values to zero
        }

        private string _ReadString(int offset, int max)
        {
            int i;
            for (i = 0; i < max; i++)
            {
                // Stops at the first 0 or 0xFF byte or after max bytes, so an all-0xFF field reads
                // as ""; bytes above 0x7F decode as '?'.
                if (_bbuf[offset + i] == 0 || _bbuf[offset + i] == 255)
                    break;
            }
            return Encoding.ASCII.GetString(_bbuf, offset, i);
        }

        private double _ReadDouble(int offset, int len, int divisor)
        {
            int val = 0;

            while (len-- > 0)
            {
                val <<= 8;
                val += _bbuf[offset++];
            }
            val = (val == 0xFFFF ? 0 : val);     // convert unassigned header values to zero
            // Bytes 04 D2 with divisor 100 give 1234 / 100 = 12.34; bytes FF FF give 0.0.
            return Convert.ToDouble(val) / divisor;
        }

        // read initial record: short version
        private bool _ReadInitialCalibrationRecord()
        {
            // The first read loads record 0 for the header check; the second leaves record 1 in
            // the buffer and the stream at byte 2048.
            NextRecord();

            // read header record
            if (ReadCalibrationRecord() != "C")
                throw new NumberedException(101, "BIN File: Bad file signature");

            NextRecord();
            return true;
        }

        // find index into a data specification array for an indicated field
        private int _FindIndex(string name, object[,] spec)
        {
            for (int i = 0; i < spec.GetLength(0); i++)
            {
                if (spec[i, 0] as string == name)
                    return i;
            }

            throw new NumberedException(205, "BIN File: Field <" + name + "> not found");
        }

        // extract a data specification array into a list
        private void _SetupPlant()
        {
            _plantspec = FileSpec_Plant_BIN;
            _plantdata = _makedata(_plantspec);
        }
        private void _SetupCalibration()
        {
            _calspec = FileSpec_Calibration;
            _caldata = _makedata(_calspec);
        }
        private void _SetupWeld()
        {
            _weldspec = FileSpec_WelteRix;
            _welddata = _makedata(_weldspec);
        }

        /// <summary>
        /// data must come from _makedata with the same spec, so indexes match and ARRAY16 slots
        /// already hold the int[] to fill.
        /// </summary>
        private void _ReadData(object[,] spec, List<object> data)
        {
            for (int sx = 0, count = spec.GetLength(0); sx < count; sx++)
            {
                int siz = Convert.ToInt32(spec[sx, 3]);             // size
                int offset = Convert.ToInt16(spec[sx, 2]);          // at this offset
                // Rows with size zero or less are filled from state rather than the buffer; their
                // offset column is a selector code.
                if (siz > 0)    // not system extended spec
                {
                    switch (spec[sx, 1] as string)
                    {
                        case "TEXT":
                            if (siz > 0)
                                data[sx] = _ReadString(offset, siz);
                            else
                                data[sx] = "";
                            break;
                        case "DATE":
                            if (siz > 0)
                            {
                                int date = _ReadInt(offset, siz);
                                try
                                {
                                    // A blank date stores "" in the slot, so the next real date
                                    // needs a fresh CsDate.
                                    if (date != 0xFFFFFF && date != 0x202020) // blank entries
                                    {
                                        if (!(data[sx] is CsDate))
                                            data[sx] = new CsDate();        // replaced by a blank entry before
                                        (data[sx] as CsDate).BinDate = date;
                                    }
                                    else
                                        data[sx] = "";
                                }
                                catch (Exception)
                                {
                                    data[sx] = "";  // where version 1.1../WelteRixInterface+Horizon didn't see the blank code and created an exception by writing 20/20/2020
                                }
                            }
                            break;
                        case "BOOL":
                            if (siz > 0)
                                data[sx] = _ReadInt(offset, siz) == 0 ? "0":"1";        // always yes or no
                            else
                                data[sx] = false;       // should be implied
                            break;
                        case "INTEGER":
                            if (siz > 0)
                                data[sx] = _ReadInt(offset, siz);    // can be signed
                            else
                                data[sx] = 0;           // default
                            break;
                        case "REAL":
                            data[sx] = _ReadDouble(offset, siz, 100);   // will always fit in a double
                            break;
                        case "ARRAY16":
                            // Fills the existing int[] of size/2 elements in place; earlier copies
                            // from WeldData share it and see the new values.
                            int[] ary = data[sx] as int[];
                            for (int j = 0; j < ary.Length; j++)
                            {
                                int val = _ReadInt(offset, 2);          // 16-bit array
                                val = val == 0xffff ? 0 : val;          // unassigned value?
                                ary[j] = val;
                                offset += 2;
                            }
                            break;
                        // Two decimal digits per byte, high nibble first: bytes 12 34 give 1234. A
                        // nibble above 9 resets the sum to 0 and decoding carries on, so 12 FF 34
                        // gives 34.
                        case "BCD":                             // in machine byte order
                            int dval = 0;
                            for (int j = 0; j < siz; j++)
                            {
                                int val = _ReadInt(offset + j, 1);      // 1 bytes at a time
                                int vl = val >> 4;
                                int vr = val & 0xF;
                                if (vl > 9 || vr > 9)
                                    dval = 0;
                                else
                                    dval = dval * 100 + vl * 10 + vr;
                            }
                            data[sx] = dval;
                            break;
                        case "BYTE":                            // must be byte aligned
                            byte[] bary = new byte[siz];
                            for (int j = 0; j < siz; j++)
                            {
                                bary[j] = _bbuf[offset + j];
                            }
                            data[sx] = bary;
                            break;
                        case "VERSION":                         // string preceded by a flag byte
                            // A leading 0xBE flag byte is skipped and not counted as text.
                            if (_bbuf[offset] == 0xbe)
                            {
                                offset++;                       // hide version flag
                                siz--;
                            }
                            if (siz > 0)
                                data[sx] = _ReadString(offset, siz);
                            else
                                data[sx] = "";
                            break;

                        default:
                            string str = "BIN File: Internal Program Fault";
                            CSLog.log(str + ": " + (-996).ToString());
                            throw new NumberedException(-996, str);
                    }
                }
                else                // system extended store
                {
                    // Selectors -1 to -7 derive the value from file state or from weld fields
                    // decoded earlier; 0 leaves the slot as it is.
                    switch (offset)
                    {
                        case 0:     // not waiting
                            break;
                        case -1:    // unit type
                            data[sx] = _unittype;
                            break;
                        case -2:    // serial number
                            data[sx] = _serialnumber;
                            break;
                        case -3:    // file name - source
                            // Also sets FileName; _sourcefile names the archive when the data came
                            // from one.
                            data[sx] = _filename = Path.GetFileName(_sourcefile ??
                                                                _filestream.Name);
                            break;
                        case -4:    // date/time to str in tran language
                            // Needs WeldDate on an earlier spec row, because rows are decoded in
                            // order; a blank date gives a zero CsDate and so 01/01/00 00:00:00.
                            // Date 0x180315 with time bytes 0E 1E 05 gives 15/03/24 14:30:05, with
                            // '/' and ':' in every culture.
                            CsDate d = new CsDate(WeldGetField("WeldDate") as CsDate ?? new CsDate());
                            int hour = _ReadInt(31, 1);
                            int min = _ReadInt(32, 1);
                            int sec = _ReadInt(33, 1);
                            DateTime dt;
                            if (d.DayNumber > 0 && hour < 24 && min < 60 && sec < 60)
                                dt = new DateTime(d.Year + 2000, d.Month, d.Day, hour, min, sec);
                            else
                                dt = new DateTime(2000, 1, 1);
                            data[sx] = dt.ToString("dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case -5:    // version number from file
                            // Needs VersionMajor and VersionMinor on earlier rows. Major 3 and
                            // minor 7 give "3.07"; major 0, or either part above 99, falls back to
                            // the header version.
                            int major = Convert.ToInt32(WeldGetField("VersionMajor"));
                            int minor = Convert.ToInt32(WeldGetField("VersionMinor"));
                            if(major == 0 || major > 99 || minor > 99)
                                data[sx] = _softwareversion;
                            else
                                data[sx] = major.ToString() + "." + minor.ToString("00");
                            break;
                        case -6:    // time(only) to str in tran language
                            string h = _ReadInt(31, 1).ToString("D2");
                            string m = _ReadInt(32, 1).ToString("D2");
                            string s = _ReadInt(33, 1).ToString("D2");
                            data[sx] = string.Join(":",new string[]{h, m, s});
                            break;
                        case -7:    // weld state
                            // Inverts the machine code: status 0 (OK) gives "1", anything else
                            // "0". The cast needs Status to hold an int.
                            data[sx] = ((int)WeldGetField("Status")) == 0 ? "1" : "0";     // BIN file field values: 0 = OK
                            break;
                        default:
                            string text = "BIN File: Internal Program Fault";
                            CSLog.log(text + ": " + (-997).ToString());
                            throw new NumberedException(-997, text);
                    }
                }
            }
        }

        // make a generic data storage set
        private List<object> _makedata(object[,] spec)
        {
            List<object> data = new List<object>();

            for (int sx = 0, count = spec.GetLength(0); sx < count; sx++)
            {
                switch (spec[sx, 1] as string)
                {
                    case "BOOL":
                        data.Add(false);
                        break;
                    case "BCD":
                    case "INTEGER":
                        data.Add(0);
                        break;
                    case "REAL":
                        data.Add(0.0);
                        break;
                    case "DATE":
                        data.Add(new CsDate());
                        break;
                    case "DATETIME":
                        data.Add(new DateTime());
                        break;
                    case "TEXT":
                    case "VERSION":
                        data.Add("");
                        break;
                    case "ARRAY16":
                        // 20 bytes give 10 elements; an odd byte count drops the last byte.
                        int siz = Convert.ToInt16(spec[sx, 3]) / 2; // convert byte count to 16-bit int count
                        data.Add(new int[siz]);
                        break;
                    case "BYTE":
                        int len = Convert.ToInt32(spec[sx, 3]);
                        data.Add(new byte[len]);
                        break;
                    default:
                        string str = "BIN File: Internal Program Fault";
                        CSLog.log(str + ": " + (-998).ToString());
                        throw new NumberedException(-998, str);
                }
            }

            return data;
        }

        // convert a spec's bin type into its DB equivalent
        private string xlatType(string t)
        {
            // Maps spec types to the column types given by the *Types lists: BCD becomes INTEGER,
            // arrays and versions become TEXT.
            switch (t)
            {
                case "BCD":
                    return "INTEGER";
                case "ARRAY16":
                case "VERSION":
                    return "TEXT";
                case "BOOL":
                case "INTEGER":
                case "REAL":
                case "TEXT":
                case "DATE":
                case "DATETIME":
                case "BYTE":
                    return t;
                default:
                    string str = "BIN File: Internal Program Fault";
                    CSLog.log(str + ": " + (-999).ToString());
                    throw new NumberedException(-999, str);
            }
        }

        #endregion

        // data source file type
        public string FileType { get { return _filetype; } }

        // unit type - Pro, Weld, Check, etc
        public string UnitType { get { return _unittype; } }
        
        // serial number
        public string SerialNumber { get { return _serialnumber; } }

        // source file name - original source of data such as zip archive
        public string SourceFile { get { return _sourcefile; } set { _sourcefile = value; } }

        // access our files
        public string DataFile { get { return _datafile; } }       // from where we extracted our data
        public string FileName { get { return _filename; } }       // source file or archive extracted from

        // access header data: names
        public List<string> PlantNames
        {
            get
            {
                List<string> names = new List<string>();
                // The names, types and data lists share the spec's row order, so the same index
                // links them.
                for (int i = 0; i < _plantspec.GetLength(0); i++)
                {
                    names.Add(_plantspec[i, 0] as string);
                }
                return names;
            }
        }
        // access header data: sql types
        public List<string> PlantTypes
        {
            get
            {
                List<string> types = new List<string>();
                for (int i = 0; i < _plantspec.GetLength(0); i++)
                {
                    types.Add(xlatType(_plantspec[i, 1] as string));
                }
                return types;
            }
        }
        // access header data: the header
        public List<object> PlantData { get { return new List<object>(_plantdata); } }

        // access calibration data: names
        public List<string> CalibrationNames
        {
            get
            {
                List<string> names = new List<string>();
                for (int i = 0; i < _calspec.GetLength(0); i++)
                {
                    names.Add(_calspec[i, 0] as string);
                }
                return names;
            }
        }
        // access calibration data: sql types
        public List<string> CalibrationTypes
        {
            get
            {
                List<string> types = new List<string>();
                for (int i = 0; i < _calspec.GetLength(0); i++)
                {
                    types.Add(xlatType(_calspec[i, 1] as string));
                }
                return types;
            }
        }
        // access calibration data: the data
        public List<object> CalibrationData { get { return new List<object>(_caldata); } }

        // access weld data: names
        public List<string> WeldNames
        {
            get
            {
                List<string> names = new List<string>();
                for (int i = 0; i < _weldspec.GetLength(0); i++)
                {
                    names.Add(_weldspec[i, 0] as string);
                }
                return names;
            }
        }
        // access weld data: sql types
        public List<string> WeldSqlTypes
        {
            get
            {
                List<string> types = new List<string>();
                for (int i = 0; i < _weldspec.GetLength(0); i++)
                {
                    types.Add(xlatType(_weldspec[i, 1] as string));
                }
                return types;
            }
        }
        // access weld data: a weld's contents
        public List<object> WeldData { get { return new List<object>(_welddata); } }
    }
}
