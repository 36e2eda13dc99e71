/*
 * Decodes a fixed-layout binary DAT file, which holds a single weld record, into four named field
 * tables: software version, plant, calibration and weld. Each table is an object[,] spec whose
 * rows give name, storage type, byte offset and length, paired with a value list that _makedata()
 * fills with defaults and _ReadData() then decodes from a buffer. open() reads up to 1280 bytes
 * into the main buffer and, for longer files, the next 256 bytes into a calibration buffer.
 * Version, plant and calibration are decoded before the weld table, because weld rows derive
 * values from them. The Get/Set methods and list properties then work by field name on the loaded
 * tables.
 */
using FendaNor.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FendaNor.Model
{
    public class AccessDAT
    {
        private string                              _datafile;
        private string                              _sourcefile;
        private string                              _filetype;
        private string                              _unittype;
        private string                              _serialnumber;
        private string                              _softwareversion;
        /// <summary>
        /// Stays open from open() until close() runs, either directly or from the finalizer.
        /// </summary>
        private FileStream                          _filestream;

        /// <summary>
        /// Holds the weld record and, for files up to this size, everything else; longer files keep
        /// calibration in the 256 bytes that follow.
        /// </summary>
        private const int                           MAINBUFFERSIZE = 1280;
        private const int                           CALIBBUFFERSIZE = 256;
        private byte[]                              _mainbuffer = new byte[MAINBUFFERSIZE];
        private byte[]                              _calibrationbuffer = new byte[CALIBBUFFERSIZE];

        private List<object>                        _softwareversiondata;
        private List<object>                        _plantdata;
        private List<object>                        _caldata;
        private List<object>                        _welddata;

        /// <summary>
        /// A row whose length is 0 or less is not read from the buffer: its offset is a code for a
        /// value that _ReadData derives instead.
        /// </summary>
        private object[,]                           _softwareversionspec;
        private object[,]                           _plantspec;
        private object[,]                           _calspec;
        private object[,]                           _weldspec;

        public string                               FileType                  { get { return _filetype; } }
        public string                               UnitType                  { get { return _unittype; } }
        public string                               SerialNumber              { get { return _serialnumber; } }
        /// <summary>
        /// open() calls close() first, which clears this, so a name set here before open() is lost
        /// unless it is passed as open()'s sourcefile argument. The -3 SourceFile row uses it in
        /// place of the data file name.
        /// </summary>
        public string                               SourceFile                { get { return _sourcefile; } set { _sourcefile = value; } }
        public string                               DataFile                  { get { return _datafile; } }

        /// <summary>
        /// Valid only after open() has loaded the specs; before that _plantspec is null and the
        /// loop throws.
        /// </summary>
        public List<string> PlantNames
        {
            get
            {
                List<string> l = new List<string>();
                for (int i = 0; i < _plantspec.GetLength(0); i++)
                    l.Add(_plantspec[i, 0] as string);
                return l;
            }
        }

        /// <summary>
        /// Types are reported through xlatType(), so a BCD field shows as INTEGER and a VERSION or
        /// ARRAY16 field shows as TEXT.
        /// </summary>
        public List<string> PlantTypes
        {
            get
            {
                List<string> l = new List<string>();
                for (int i = 0; i < _plantspec.GetLength(0); i++)
                    l.Add(xlatType(_plantspec[i, 1] as string));
                return l;
            }
        }

        public List<object> PlantData
        {
            get
            {
                // A new list of the same elements. Replacing an entry leaves the loaded data
                // alone, but editing a contained int[], byte[] or CsDate changes it.
                return new List<object>(_plantdata);
            }
        }

        public List<string> CalibrationNames
        {
            get
            {
                List<string> l = new List<string>();
                for (int i = 0; i < _calspec.GetLength(0); i++)
                    l.Add(_calspec[i, 0] as string);
                return l;
            }
        }

        public List<string> CalibrationTypes
        {
            get
            {
                List<string> l = new List<string>();
                for (int i = 0; i < _calspec.GetLength(0); i++)
                    l.Add(xlatType(_calspec[i, 1] as string));
                return l;
            }
        }

        public List<object> CalibrationData
        {
            get
            {
                return new List<object>(_caldata);
            }
        }

        public List<string> WeldNames
        {
            get
            {
                List<string> l = new List<string>();
                for (int i = 0; i < _weldspec.GetLength(0); i++)
                    l.Add(_weldspec[i, 0] as string);
                return l;
            }
        }

        public List<string> WeldSqlTypes
        {
            get
            {
                List<string> l = new List<string>();
                for (int i = 0; i < _weldspec.GetLength(0); i++)
                    l.Add(xlatType(_weldspec[i, 1] as string));
                return l;
            }
        }

        public List<object> WeldData
        {
            get
            {
                return new List<object>(_welddata);
            }
        }


        //===============================================================================
        public AccessDAT(string datafile = null, string sourcefile = null)
        {
            if (datafile != null)
            {
                open(datafile, sourcefile);
            }
        }



        //===============================================================================
        ~AccessDAT()
        {
            // Runs close(), so a stream left open is released when the instance is collected.
            close();
        }



        //===============================================================================
        public void open(string datafile, string sourcefile = null)
        {
            // Closing first releases any stream from a previous open() and clears _sourcefile
            // before the new name is stored.
            close();
            if (sourcefile != null)
                _sourcefile = sourcefile;

            _filestream = new FileStream(datafile, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Three layouts by length. Under 1115 bytes is rejected. 1115 to 1280 bytes uses the
            // main buffer alone with the stub calibration spec. Anything longer adds the 256-byte
            // calibration block at offset 1280. A file of exactly 1280 bytes takes the shorter
            // path.
            if (_filestream.Length < 1115)
            {
                throw new NumberedException(103, "DAT file: File too short");
            }
            else if (_filestream.Length > MAINBUFFERSIZE)
            {
                for (int i = 1115; i < MAINBUFFERSIZE; i++)
                    _mainbuffer[i] = 0xff;
                _filestream.Read(_mainbuffer, offset: 0, count: MAINBUFFERSIZE);
                _filestream.Seek(MAINBUFFERSIZE, SeekOrigin.Begin);
                _filestream.Read(_calibrationbuffer, offset: 0, count: CALIBBUFFERSIZE);

                _datafile = datafile;
                // The weld table only gets defaults here. It is decoded last, after the
                // calibration handler has set the software version and plant data and the unit
                // type and serial number below are set, because its derived rows copy those
                // values.
                _SetupWeld();
                _HandleFullDATCalibration();

                _filetype = "DAT";

                bool iscomplete;
                _unittype = DataValidation.VALIDATE_SolnorixUnitCode(PlantGetField("UnitType") as string, out iscomplete);
                _serialnumber = DataValidation.VALIDATE_SolnorixSerial(PlantGetField("SerialNumber") as string);

                long recordid;
                // The first four bytes, read big-endian, must be 7F 00 FF FF. The mask turns the
                // int back into an unsigned value, as described at _ReadRecordID.
                recordid = _ReadRecordID(_mainbuffer, offset: 0, len: 4) & 0xffffffff;
                if (recordid != 0x7f00ffff)
                {
                    throw new NumberedException(104, "DAT file: Bad weld record signature: " + recordid.ToString("X8"));
                }
                _ReadData(_mainbuffer, _weldspec, _welddata);
            }
            else
            {
                // Bytes from 1115 on are preset to 0xff, so in a file shorter than 1280 bytes the
                // unread tail stays 0xff: strings stop there and two-byte integers read as 0.
                for (int i = 1115; i < MAINBUFFERSIZE; i++)
                    _mainbuffer[i] = 255;
                _filestream.Read(_mainbuffer, offset: 0, count: MAINBUFFERSIZE);

                _datafile = datafile;
                _SetupWeld();
                _HandleBasicDATCalibration();

                _filetype = "DAT";

                bool iscomplete;
                _unittype = DataValidation.VALIDATE_SolnorixUnitCode(PlantGetField("UnitType") as string, out iscomplete);
                _serialnumber = DataValidation.VALIDATE_SolnorixSerial(PlantGetField("SerialNumber") as string);

                long recordid;
                recordid = _ReadRecordID(_mainbuffer, offset: 0, len: 4) & 0xffffffff;
                if (recordid != 0x7f00ffff)
                {
                    throw new NumberedException(104, "DAT file: Bad weld record signature: " + recordid.ToString("X8"));
                }
                _ReadData(_mainbuffer, _weldspec, _welddata);
            }
        }



        //===============================================================================
        public void close()
        {
            if (_filestream != null)
            {
                _filestream.Close();
                _filestream = null;
            }
            // Only the stream and the names are cleared. The decoded tables and specs stay in
            // memory, so the getters still answer after close().
            _sourcefile = _datafile = null;
        }



        //===============================================================================
        public void NextRecord()        // DAT has only one record - must throw EOF
        {
            throw new EndOfStreamException();
        }



        //===============================================================================
        public string ReadWeldRecord()
        {
            // Returns the constant W; nothing is read.
            return "W";
        }



        //===============================================================================
        public object PlantGetField(string name)
        {
            // Unlike the other getters, an unknown plant name gives null instead of error 207. In
            // that case the UnitType and SerialNumber lookups in open() pass null on to
            // validation.
            int i;

            try
            {
                i = _FindIndex(name, _plantspec);
            }
            catch (NumberedException)
            {
                return null;
            }

            // The row index from the spec serves as the list index, because _makedata built the
            // list from the same spec in the same order.
            return _plantdata[i];
        }


        //===============================================================================
        public void PlantSetField(string name, object item)
        {
            // No type check is made: the given object replaces the decoded one. In every setter an
            // unknown name throws 207.
            _plantdata[_FindIndex(name, _plantspec)] = item;
        }


        //===============================================================================
        public object CalibrationGetField(string name)
        {
            return _caldata[_FindIndex(name, _calspec)];
        }



        //===============================================================================
        public void CalibrationSetField(string name, object item)
        {
            _caldata[_FindIndex(name, _calspec)] = item;
        }



        //===============================================================================
        public object WeldGetField(string name)
        {
            return _welddata[_FindIndex(name, _weldspec)];
        }



        //===============================================================================
        public void WeldSetField(string name, object item)
        {
            _welddata[_FindIndex(name, _weldspec)] = item;
        }



        //===============================================================================
        private int _ReadRecordID(byte[] buffer, int offset, int len)
        {
            // Reads len bytes big-endian into an int. Four bytes with the top bit set wrap
            // negative, so 80 00 00 00 gives -2147483648; callers therefore mask with 0xffffffff
            // in a long to get 0x80000000 back.
            int n = 0;
            for (; len > 0; len--)
            {
                n <<= 8;
                n += buffer[offset++];
            }
            return n;
        }



        //===============================================================================
        private int _ReadInt(byte[] buffer, int offset, int len)
        {
            // Big-endian like _ReadRecordID, but a result of exactly 65535 becomes 0, which treats
            // two FF bytes as unset. FF FF gives 0, a single FF gives 255, and FF FF FF gives
            // 16777215.
            int n = 0;
            for (; len > 0; len--)
            {
                n <<= 8;
                n += buffer[offset++];
            }
            if (n == 65535)
                n = 0;
            return n;
        }



        //===============================================================================
        private double _ReadDouble(byte[] buffer, int offset, int len, int divisor)
        {
            // Same decoding and 65535 rule as _ReadInt, then a division: 04 D2 with divisor 100
            // gives 1234 / 100 = 12.34.
            int n = 0;
            for (; len > 0; len--)
            {
                n <<= 8;
                n += buffer[offset++];
            }
            if (n == 65535)
                n = 0;
            return Convert.ToDouble(n) / divisor;
        }



        //===============================================================================
        private string _ReadString(byte[] buffer, int offset, int max)
        {
            int i;
            // Stops at the first 0x00 or 0xFF byte or after max bytes, so 41 42 00 43 with max 4
            // gives AB.
            for (i = 0; i < max; i++)
            {
                if (buffer[offset + i] == 0 || buffer[offset + i] == 0xff) break;
            }
            return Encoding.ASCII.GetString(buffer, offset, i);
        }



        //===============================================================================
        private string _HandleBasicDATCalibration()
        {
            long recordid;
            // The short layout has no separate calibration block, so the weld signature at the
            // start of the main buffer is checked instead.
            recordid = _ReadRecordID(_mainbuffer, 0, 4) & 0xffffffff;
            if (recordid != 0x7f00ffff)
            {
                throw new NumberedException(105, "DAT file: Bad Record signature: " + recordid.ToString("X8"));
            }

            _SetupSoftwareVersion();
            _ReadData(_mainbuffer, _softwareversionspec, _softwareversiondata);

            // Both are BCD bytes at 1022 and 1023. Bytes 02 and 05 give 2 and 5, so the version is
            // 2.05; 00 00 means no version and leaves it empty.
            int major = (int)_softwareversiondata[_FindIndex("VersionMajor", _softwareversionspec)];
            int minor = (int)_softwareversiondata[_FindIndex("VersionMinor", _softwareversionspec)];
            if (major == 0 && minor == 0)
            {
                _softwareversion = "";
            }
            else
            {
                _softwareversion = major.ToString() + "." + minor.ToString("00");
            }

            _SetupPlant();
            _ReadData(_mainbuffer, _plantspec, _plantdata);

            // The stub calibration spec is read from the main buffer, not from a separate block.
            _SetupBasicCalibration();
            _ReadData(_mainbuffer, _calspec, _caldata);

            return "C";
        }



        //===============================================================================
        private string _HandleFullDATCalibration()
        {
            long recordid;
            // Only the first three bytes of the calibration block are tested: FF FF FF passes, and
            // so does 00 FF FF, which reads as 0xFFFF.
            recordid = _ReadRecordID(_calibrationbuffer, 0, 3) & 0xffffffff;
            if (recordid != 0xffffff && recordid != 0xffff)
            {
                throw new NumberedException(105, "DAT file: Bad Record signature: " + recordid.ToString("X8"));
            }

            _SetupSoftwareVersion();
            // Version and plant still come from the main buffer; only the calibration table below
            // reads the 256-byte block.
            _ReadData(_mainbuffer, _softwareversionspec, _softwareversiondata);

            int major = (int)_softwareversiondata[_FindIndex("VersionMajor", _softwareversionspec)];
            int minor = (int)_softwareversiondata[_FindIndex("VersionMinor", _softwareversionspec)];
            if (major == 0 && minor == 0)
            {
                _softwareversion = "";
            }
            else
            {
                _softwareversion = major.ToString() + "." + minor.ToString("00");
            }

            _SetupPlant();
            _ReadData(_mainbuffer, _plantspec, _plantdata);

            _SetupFullCalibration();
            _ReadData(_calibrationbuffer, _calspec, _caldata);

            return "C";
        }



        //===============================================================================
        private int _FindIndex(string name, object[,] spec)
        {
            // A linear, exact, case-sensitive match on column 0. The first matching row wins, and
            // no match throws 207.
            for (int i = 0; i < spec.GetLength(0); i++)
            {
                if ((spec[i, 0] as string) == name)
                {
                    return i;
                }
            }
            throw new NumberedException(207, "DAT file: Field <" + name + "> not found");
        }



        //===============================================================================
        private void _SetupSoftwareVersion()
        {
            // Two single-byte BCD fields, both below the 1115-byte minimum, so both file layouts
            // hold them.
            _softwareversionspec = new object[,]
            {
                { "VersionMajor",      "BCD",         1022,    1     },
                { "VersionMinor",      "BCD",         1023,    1     }
            };
            _softwareversiondata = _makedata(_softwareversionspec);

            return;
        }



        //===============================================================================
        private void _SetupPlant()
        {
            _plantspec = DataSpecifications.FileSpec_Plant_DAT;
            // A fresh value list on each call, so values from an earlier open() are dropped.
            _plantdata = _makedata(_plantspec);

            return;
        }



        //===============================================================================
        private void _SetupBasicCalibration()
        {
            _calspec = DataSpecifications.FileSpec_Calibration_DATStub;
            _caldata = _makedata(_calspec);

            return;
        }



        //===============================================================================
        private void _SetupFullCalibration()
        {
            _calspec = DataSpecifications.FileSpec_Calibration;
            _caldata = _makedata(_calspec);

            return;
        }



        //===============================================================================
        private void _SetupWeld()
        {
            _weldspec = DataSpecifications.FileSpec_WelteRix;
            _welddata = _makedata(_weldspec);

            return;
        }



        //===============================================================================
        private void _ReadData(byte[] buffer, object[,] spec, List<object> data)
        {
            int n = spec.GetLength(0);

            for (int i = 0; i < n; i++)
            {
                int len = Convert.ToInt32(spec[i, 3]);
                // The offset is converted to a 16-bit value, so offsets and derived-value codes
                // must lie within short's range.
                int offset = Convert.ToInt16(spec[i, 2]);

                if (len > 0)
                {
                    string type = spec[i, 1] as string;
                    switch (type)
                    {
                        case "TEXT":
                            if (len > 0)
                            {
                                string sval = _ReadString(buffer, offset, len);
                                data[i] = sval;
                            }
                            else
                            {
                                data[i] = "";
                            }
                            break;

                        // The value is written into the CsDate preset by _makedata rather than
                        // replacing it. An all-FF three-byte field reads 0xFFFFFF and leaves the
                        // preset, while a two-byte FF FF reads 0 and is stored.
                        case "DATE":
                            if (len > 0)
                            {
                                int dval = _ReadInt(buffer, offset, len);
                                if (dval != 0xffffff)
                                {
                                    (data[i] as CsDate).BinDate = dval;
                                }
                            }
                            break;

                        // A decoded BOOL becomes the string 0 or 1, not the bool false that
                        // _makedata presets.
                        case "BOOL":
                            if (len > 0)
                            {
                                data[i] = (_ReadInt(buffer, offset, len) == 0) ? "0" : "1";
                            }
                            else
                            {
                                data[i] = false;
                            }
                            break;

                        case "INTEGER":
                            if (len > 0)
                            {
                                data[i] = _ReadInt(buffer, offset, len);
                            }
                            else
                            {
                                data[i] = 0;
                            }
                            break;

                        // Always scaled by 100, so a stored 250 gives 2.5.
                        case "REAL":
                            double dbval = _ReadDouble(buffer, offset, len, 100);
                            data[i] = dbval;
                            break;

                        // The element count comes from the preset array (length / 2), and each
                        // element is two big-endian bytes. A length of 6 at offset 40 reads bytes
                        // 40-41, 42-43 and 44-45, with FF FF giving 0.
                        case "ARRAY16":
                            int[] aval = data[i] as int[];
                            for (int j = 0; j < aval.Length; j++)
                            {
                                int ival = _ReadInt(buffer, offset, 2);
                                ival = (ival == 65535) ? 0 : ival;
                                aval[j] = ival;
                                offset += 2;
                            }
                            break;

                        // Each byte adds two decimal digits to the result, so 12 34 gives 1234. A
                        // byte with a nibble above 9 is skipped whole, so 12 FF 34 also gives
                        // 1234.
                        case "BCD":
                            int m = 0;
                            for(int j=0; j < len; j++)
                            {
                                int c = _ReadInt(buffer, offset + j, 1);
                                int h = c >> 4, l = c & 0xf;
                                if (h <= 9 && l <= 9)
                                {
                                    m = (m * 100) + (h * 10) + l;
                                }
                            }
                            data[i] = m;
                            break;

                        case "BYTE":
                            byte[] bval = new byte[len];
                            for (int j = 0; j < len; j++)
                                bval[j] = buffer[offset + j];
                            data[i] = bval;
                            break;

                        // One leading 0xBE or 0xFF byte is skipped before the string: BE 33 2E 31
                        // with length 4 gives 3.1.
                        case "VERSION":
                            if (buffer[offset] == 0xbe || buffer[offset] == 0xff)
                            {
                                offset++;
                                len--;
                            }
                            if (len > 0)
                            {
                                data[i] = _ReadString(buffer, offset, len);
                            }
                            else
                            {
                                data[i] = "";
                            }
                            break;

                        // A type not handled here, DATETIME included, ends the read with -991.
                        default:
                            {
                                string errstr = "DAT file: Internal Program Fault";
                                CSLog.log(errstr + ": " + ((-991).ToString()));
                                throw new NumberedException(-991, errstr);
                            }
                    }
                }
                else
                {
                    // Here the offset column is a code for a derived value. Any exception inside,
                    // including the -990 for an unknown code, is rethrown as -989.
                    try
                    {
                        switch (offset)
                        {
                            case 0:  // not in the file: keeps its preset
                                break;
                            case -1: // UnitType
                                {
                                    // Set in open() between the plant and weld reads, so a row
                                    // read before then gets the value from an earlier open(), or
                                    // null.
                                    data[i] = _unittype;
                                }
                                break;
                            case -2: // SerialNumber
                                {
                                    data[i] = _serialnumber;
                                }
                                break;
                            case -3: // SourceFile
                                {
                                    // The bare file name, without folder, taken from SourceFile
                                    // when set and otherwise from the data file path.
                                    data[i] = Path.GetFileName((_sourcefile != null) ? _sourcefile : _datafile);
                                }
                                break;
                            case -4: // WeldDateTime
                                {
                                    // The year is stored as an offset from 2000: day 7, month 3,
                                    // year 23 at 14:05:09 gives "07/03/23 14:05:09". A bad time or
                                    // DayNumber falls back to 1 January 2000. A month or day that
                                    // DateTime rejects throws and becomes -989. The "/" and ":"
                                    // separators are the same in every culture.
                                    CsDate date = new CsDate(WeldGetField("WeldDate") as CsDate);
                                    int Hour = _ReadInt(buffer, 31, 1);
                                    int Minute = _ReadInt(buffer, 32, 1);
                                    int Second = _ReadInt(buffer, 33, 1);
                                    DateTime weldDate;
                                    if (date.DayNumber > 0 && Hour <= 23 && Minute <= 59 && Second <= 59)
                                    {
                                        weldDate = new DateTime(date.Year + 2000, (int)(date.Month), (int)(date.Day), Hour, Minute, Second);
                                    }
                                    else
                                    {
                                        weldDate = new DateTime(2000, 1, 1);
                                    }
                                    data[i] = weldDate.ToString("dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                }
                                break;
                            case -5: // VersionString
                                {
                                    // These read weld rows already filled in this same pass, so
                                    // they hold decoded values only if those rows come earlier in
                                    // the weld spec; a missing field ends as -989. Major 3 and
                                    // Minor 7 give 3.07. A Major of 0, or either part above 99,
                                    // falls back to the version from bytes 1022-1023.
                                    int Major = Convert.ToInt32(WeldGetField("VersionMajor"));
                                    int Minor = Convert.ToInt32(WeldGetField("VersionMinor"));

                                    if (Major == 0 || Major > 99 || Minor > 99)
                                    {
                                        data[i] = _softwareversion;
                                    }
                                    else
                                    {
                                        data[i] = Major.ToString() + "." + Minor.ToString("00");
                                    }
                                }
                                break;
                            case -6: // WeldRecording
                                {
                                    // Reads the same fixed bytes 31 to 33 as WeldDateTime, each
                                    // shown with at least two digits: 9, 5, 0 give 09:05:00. No
                                    // range check is made here.
                                    string Hour = _ReadInt(buffer, 31, 1).ToString("D2");
                                    string Minute = _ReadInt(buffer, 32, 1).ToString("D2");
                                    string Second = _ReadInt(buffer, 33, 1).ToString("D2");
                                    data[i] = string.Join(":", new string[] { Hour, Minute, Second });
                                }
                                break;
                            case -7: // TACK flag
                                {
                                    // Status must hold a boxed int, or the cast fails and becomes
                                    // -989. A Status of 0 gives 1, and any other value gives 0.
                                    data[i] = (((int)WeldGetField("Status")) == 0 ? "1" : "0");
                                }
                                break;
                            default:
                                {
                                    string errstr = "DAT file: Internal Program Fault";
                                    CSLog.log(errstr + ": " + ((-990).ToString()));
                                    throw new NumberedException(-990, errstr);
                                }
                        }
                    }
                    catch
                    {
                        string errstr = "DAT file: Internal Program Fault";
                        CSLog.log(errstr + ": " + ((-989).ToString()));
                        throw new NumberedException(-989, errstr);
                    }
                }
            }
        }



        //===============================================================================
        private List<object> _makedata(object[,] spec)
        {
            // Builds one default per spec row, in spec order, so _ReadData and the getters can
            // index values by row number.
            int n = spec.GetLength(0);

            List<object> l = new List<object>();

            for (int i = 0; i < n; i++)
            {
                string type = spec[i, 1] as string;

                switch (type)
                {
                    case "BOOL":
                        l.Add(false);
                        break;

                    case "BCD":
                    case "INTEGER":
                        l.Add(0);
                        break;

                    case "REAL":
                        l.Add(0d);
                        break;

                    case "DATE":
                        // This CsDate object is the one a later DATE read fills in.
                        l.Add(new CsDate());
                        break;

                    case "DATETIME":
                        l.Add(new DateTime());
                        break;

                    case "TEXT":
                    case "VERSION":
                        l.Add("");
                        break;

                    case "ARRAY16":
                        // Integer division drops an odd byte, so a length of 7 gives 3 elements.
                        int alen = Convert.ToInt16(spec[i, 3]) / 2;
                        l.Add(new int[alen]);
                        break;

                    case "BYTE":
                        l.Add(new byte[Convert.ToInt32(spec[i, 3])]);
                        break;

                    default:
                        {
                            var errstr = "DAT file: Internal Program Fault";
                            CSLog.log(errstr + ": " + ((-989).ToString()));
                            throw new NumberedException(-988, errstr);
                        }
                }
            }
            return l;
        }



        //===============================================================================
        private string xlatType(string t)
        {
            // Maps a storage type to the type the *Types properties report: BCD as INTEGER,
            // ARRAY16 and VERSION as TEXT, and the rest unchanged. Any other name throws -987.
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
                    {
                        var errstr = "DAT file: Internal Program Fault";
                        CSLog.log(errstr + ": " + ((-987).ToString()));
                        throw new NumberedException(-987, errstr);
                    }
            }
        }
    }
}
