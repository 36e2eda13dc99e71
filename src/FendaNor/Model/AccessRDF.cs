/*
 * Reads RDF weld files. The header gives the file type and the plant fields, and a list of weld
 * rows follows, each mapped onto a fixed column specification with SQL names and types. open
 * parses the header, converts plant values by their RDF type codes, renames known weld columns
 * through the alias tables and builds the per-record buffer through _SetupWeld and _makedata.
 * ReadNextWeld is then called once per weld and refills that same buffer in place. IsGator and
 * GatorCheck read only as far as the file type line.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;

namespace FendaNor.Model
{
	internal class AccessRDF : Xfile
	{
        /// <summary>
        /// Maps weld column names as they appear in SBOX files to the names the weld specification
        /// looks up.
        /// </summary>
        private static Dictionary<string, string> _sboxaliases = new Dictionary<string, string> { { "AchievedEnery", "AchievedEnergy" } };

        /// <summary>
        /// Renames columns for every other accepted file type (GTR2, GATOR, ABF2); only the first
        /// matching column name in a file is renamed.
        /// </summary>
        private static Dictionary<string, string> _gatoraliases = new Dictionary<string, string>
        {
            { "TargetSecondaryCoolPressue", "TargetSecondaryCoolPressure" },
            { "AchievedSecondaryCoolPressue", "AchievedSecondaryCoolPressure" },
            { "DwellTime", "AchievedDwellTime" },
            { "AmbientTemperature", "AmbientTemp" },
            { "Pipe1Diameter", "Pipe1ActualDiameter" },
            { "Pipe1SDR", "Pipe1ActualSDR" },
            { "Pipe2Diameter", "Pipe2ActualDiameter" },
            { "Pipe2SDR", "Pipe2ActualSDR" },
            { "Batch1", "Pipe1Batch" },
            { "Batch2", "Pipe2Batch" },
            { "OperatorCode", "Operator" },
            { "JobNo", "Project" }
        };

        private string _sourcefile;         //Sourcefile held within Access object.                          1 - RDF filename (optional)
        private string _filetype;           //a - SBOX/GATOR/GTR2                                               2
        private string _unittype;           //b - TrendFusion/Gator/TrueFusion                                  3
        private string _serialnumber;       //c									                            4
        private string _softwarever;        //d									                            5
        private List<string> _plantnames;   //e - raw from RDF                                                  6
        private List<string> _planttypesrdf;//f - raw from RDF                                                  7
        private List<object> _plantdata;    //g - converted from RDF into required format                       8
        private List<string> _weldnamesrdf;	//h - raw from RDF                                                  9
        private List<string> _weldtypesrdf;	//i - raw from RDF                                                  10
        private List<object> _welddata;     //j - converted from RDF into required format                       11
		/// <summary>
		/// Spec table read by _makedata and ReadNextWeld. Column 0 is the SQL name, 1 the SQL type
		/// and 2 the RDF column name. Column 3 is either non-negative, meaning the value is read
		/// from the file (and, for array types, giving the element count), or a negative code
		/// selecting a derived value. Column 4 is N for a column the file may omit.
		/// </summary>
		private object[,] _weldspec;        //k - weld specification. OBJECT so can interrogate values rather than strings
        private List<string> _weldnamessql; //l - SQL names in SQL format                                       12
        private List<string> _weldtypessql; //m - SQL formatted typenames (index matched to _weldnamessql       13
        private int _count;                 //n - # of welds                                                    14

		#region Properties
        public int Count
        {
            get { return _count; }
        } 
        
        public string SourceFile
		{	get { return _sourcefile; }
			set { _sourcefile = value; } 
		}
        
		public string FileType
        {	get { return _filetype; }
		}

		public string UnitType
        {	get { return _unittype; }
        }

        public string SerialNumber
		{	get { return _serialnumber; }
        }

        public string SoftwareVersion
		{	get { return _softwarever; }
        }

		public List<string> PlantNames
        {	get { return new List<string>(_plantnames); }   //Use copies to prevent unintended modification
        }

		public List<object> PlantData
		{	get  { return new List<object>(_plantdata); }
		}

		/// <summary>
		/// Unlike the plant lists, the weld lists are returned live rather than copied; WeldData is
		/// the buffer that ReadNextWeld overwrites on each call, so a caller keeping it sees the
		/// next record's values.
		/// </summary>
		public List<string> WeldNames
        {	get { return _weldnamessql; }
        }

		public List<object> WeldData
		{	get { return _welddata; }
		}
		public List<string> WeldSqlTypes
		{	get { return new List<string>(_weldtypessql); }
        }

		public List<string> WeldRdfTypes
		{	get { return _weldtypesrdf; }
        }

        /// <summary>
        /// Built fresh on each call by translating every RDF plant type code into a SQL type name,
        /// including the two S entries that open appends.
        /// </summary>
        public List<string> PlantTypes
        {
            get
            {
                var result = new List<string>();
                for (int i = 0; i < _planttypesrdf.Count; i++) {
                    result.Add(xlatrdfType(_planttypesrdf[i]));
                }
                return result;
            }
        }

		#endregion Properties

        //Constructor and destructor
        public AccessRDF(string datafile = null, string sourcefile = null) : base(null)
        {
            if (datafile != null) {
                open(datafile, sourcefile);
            }
        }

        /// <summary>
        /// The finalizer releases the underlying file through close.
        /// </summary>
        ~AccessRDF()
        {
            close();
        }

        //Read methods
        public void open(string datafile, string sourcefile = null)
        {	
			// Closing first lets one instance be reopened on another file; fields other than the
			// count keep their old values until they are replaced below.
			close();
            if (sourcefile != null) {
                _sourcefile = sourcefile; 
            } else {
                _sourcefile = datafile;
            }
            // From here each ReadLine takes the next header line in turn: START, file type, plant
            // names, plant types, plant values, weld names, weld types, then the weld count; the
            // weld rows that follow are read by ReadNextWeld.
            base.open(datafile);
            //Read RDF Header data into lists, and sanitize
            //Loop for following "START" line tolerates blank lines
            string line;
            do {
                line = ReadLine();
            } while (line == "");
            if (line.ToUpper() != "START") {
                throw new NumberedException(7, "RDF File: Missing \"Start\" line");
            }
            _filetype = ReadLine().ToUpper();
            if (_filetype == "GTR2" || 
				_filetype == "GATOR" ||
				_filetype == "SBOX" ||
				_filetype == "ABF2" ) {
				_plantnames = new List<string>(ReadLine().Split(new char[] { ',' }));
				_planttypesrdf = new List<string>(ReadLine().Split(new char[] { ',' }));
				if (_planttypesrdf.Count != _plantnames.Count) {
					throw new NumberedException(6, "RDF File: Different number of plant names/types");
				}
                // UnitType and SourceFile are not in the file; they are added as text fields here,
                // and their values are appended to the data row below, so names, types and values
                // stay index-aligned.
                _plantnames.Add("UnitType");
                _planttypesrdf.Add("S");
                _plantnames.Add("SourceFile");
                _planttypesrdf.Add("S");
				int datacount = _planttypesrdf.Count;
                // Set up containers for data and sanitize
                //Plant Data stored as list of values of relevant item type, so can be populated directly into data set.
				_plantdata = new List<object>(ReadLine().Split(new char[] { ',' }));
                _plantdata.Add(_filetype);
                _plantdata.Add(Path.GetFileName(_sourcefile));
                while(_plantdata.Count > datacount) _plantdata.RemoveAt(datacount - 2);   // extra row items sit before the two added above
                if (_plantdata.Count < datacount) {
					throw new NumberedException(106, "RDF file: Insufficient data items in row");
				}
				// Converts each value from text to its RDF type in place; a malformed value makes
				// sanitize throw.
				for (int i = _planttypesrdf.Count-1; i >= 0; i--) {
					_plantdata[i] = sanitize(_plantdata[i], _planttypesrdf[i]);
				}
                _unittype = _filetype;
                // The as string cast gives null when the field is absent or was converted to a
                // non-string type.
                _serialnumber = PlantGetField("SerialNumber") as string;
                _softwarever = PlantGetField("SoftwareVersion") as string;
                //Weld data section
				_weldnamesrdf = new List<string>(ReadLine().Split(new char[] { ',' }));
				_weldtypesrdf = new List<string>(ReadLine().Split(new char[] { ',' }));
				int columncount = _weldtypesrdf.Count;
				if (columncount != _weldnamesrdf.Count) {
					throw new NumberedException(5, "RDF File: Different number of weld names/types");
				}
                foreach (var pair in (_filetype == "SBOX" ? _sboxaliases : _gatoraliases)) {
                    if (_weldnamesrdf.Contains(pair.Key)) {
                        var i = _weldnamesrdf.IndexOf(pair.Key);
                        _weldnamesrdf[i] = pair.Value;
                    }
                }
				// The weld count line must be a plain integer; otherwise int.Parse throws before
				// the weld buffer is built.
				_count = int.Parse(ReadLine());
				_SetupWeld();
			} else {
				throw new NumberedException(4, "RDF File: Unrecognised file type");
			}
		}

		public void close() {
			base.close();
			_count = 0;
		}

		/// <summary>
		/// Returns null for an unknown name rather than throwing, unlike WeldGetField.
		/// </summary>
		public object PlantGetField(string name)
		{ int i = _plantnames.IndexOf(name);
		  if (i < 0) { return null; }
		  return _plantdata[i]; 
		}

		//Return next weld record
		public List<object> ReadNextWeld()
		{	int i, j;
			// Each call takes exactly one line; a line holding only ! marks the end of the weld
			// rows and throws 1.
			List<object> ws = new List<object>(ReadLine().Split(new char[] { ',' }));
			if (ws.Count == 0 || (ws.Count == 1 && ws[0] as string == "!")) {
				throw new NumberedException(1, "RDF File: Read past weld data");
			}
			//To cater for different length weld and weld data records, Pad out weld data as needed
			i = ws.Count();
			// Short rows are padded with type defaults so every RDF column index is valid. For
			// example, ten weld names and an eight-value row gain entries at indexes 8 and 9: "0"
			// for B or I, "0.0" for F and empty text otherwise.
			if (_weldnamesrdf.Count() > ws.Count()) {
				for (j = i; j < _weldnamesrdf.Count; j++) {
					switch (_weldtypesrdf[j].ToString()) {
						case "B":
						case "I": ws.Add("0"); break;
						case "F": ws.Add("0.0"); break;
						default : ws.Add(""); break;
					}
				}   
			}
			//
			for (i=0; i < _weldspec.GetLength(0); i++) {
				int specIndex = Convert.ToInt32(_weldspec[i, 3]);
				if(specIndex >= 0) {    //Get from .RDF file
					int fileIndex = _weldnamesrdf.IndexOf(_weldspec[i, 2] as string);
					// An optional column (flag N) missing from the file leaves that slot
					// unchanged, holding the _makedata default or the value from the previous
					// record.
					if (fileIndex < 0) { 
						if (_weldspec[i, 4].ToString() != "N") {
							throw new NumberedException(3, "RDF File: Column name <" + _weldspec[i, 2] + "> not found"); 
						}
					} else {
						// Scalar columns are converted by the file's own RDF type code for that
						// column, not by the spec type; spec types not listed here leave the slot
						// untouched.
						switch (_weldspec[i,1] as string) {
							case "DATE": 
								_welddata[i] = sanitize(ws[fileIndex],_weldtypesrdf[fileIndex]); 
								break;
							case "TEXT":
							case "INTEGER":
							case "BOOL":
							case "REAL":
								_welddata[i] = sanitize(ws[fileIndex],_weldtypesrdf[fileIndex]); 
								break;
							case "TIME":
                                _welddata[i] = sanitize(ws[fileIndex],_weldtypesrdf[fileIndex]);
                                break;
							case "ARRAYREAL":
								// Reads specIndex consecutive file columns, starting at the named
								// one, into the float array already in the buffer. For example, a
								// length of 4 at column 10 reads columns 10 to 13; the same array
								// object is reused for every record.
								for (j=0; j < specIndex; j++) {
									(_welddata[i] as float[])[j] = Convert.ToSingle(ws[fileIndex++], CultureInfo.InvariantCulture);
								}
								break;
						} // End switch - read from file
					}
                } else {		//Not in .RDF file
                    switch (specIndex) {
						case -1:    //File type
							_welddata[i] = _filetype;
							break;
						case -2:    //Serial Number
							_welddata[i] = _serialnumber;
							break;
						case -3:    //Source File
							// Extracts the filename from the data file set by open(), so no longer relies on 
							//database seqno to keep track of the filename. This is more robust, as all the 
							//information required is now encapsulated within the data file.
							_welddata[i] = Path.GetFileName((_sourcefile != null) ? _sourcefile : FileName);
							break;
						case -4:    //Weld Timestamp, saved as 'yyMMdd' and 'HH.mm.ss.fff'
							// A WeldDate text of 21-07-03 with a WeldTime of 14.05.30 gives
							// 03/07/21 14:05:30. The dot replacement runs over the whole string,
							// so milliseconds become a fourth colon-separated part.
							DateTime d = new DateTime();
							d = DateTime.ParseExact(WeldGetField("WeldDate").ToString(), "yy-MM-dd", CultureInfo.InvariantCulture);
							string wdate = (d.ToString("dd/MM/yy", CultureInfo.InvariantCulture) + " " + WeldGetField("WeldTime").ToString()).Replace(".", ":");
							_welddata[i] = wdate;
							break;
						case -5:		// ServiceDate
							string fireddate = "-";
							// For GTR2 and SBOX, the day, month and year fields are zero-padded
							// and joined year first, e.g. 5, 3 and 21 give 21-03-05. An empty or
							// zero day gives -, as do all other file types.
							if (_filetype == "GTR2" || _filetype == "SBOX") {
								if (WeldGetField("ServiceDate").ToString() == "" || 
									WeldGetField("ServiceDate").ToString() == null || 
									WeldGetField("ServiceDate").ToString() == "0") {
									fireddate = "-";
								} else {
									var day = Convert.ToInt32(WeldGetField("ServiceDate").ToString()).ToString("D2");
									var month = Convert.ToInt32(WeldGetField("ServiceMonth").ToString()).ToString("D2");
									var year = Convert.ToInt32(WeldGetField("ServiceYear").ToString()).ToString("D2");
									fireddate = year + "-" + month + "-" + day;
								}
							} else {
								//Gator doesn't use old date format: will be -
							}
							_welddata[i] = fireddate;
							break;
						case -6:		// SoftwareVersion
							// A per-weld software version takes priority; otherwise the plant
							// header value is used.
							if (WeldGetField("SoftwareVersion") != null && WeldGetField("SoftwareVersion").ToString() != "") {
								_welddata[i] = WeldGetField("SoftwareVersion").ToString();
							} else {
								_welddata[i] = _softwarever;
							}
							break;
						case -7:		// Final Bead
							switch (_filetype) {
								case "SBOX":
									// For SBOX, a JointStatus of 0 becomes the text 1 and any
									// other value becomes 0. Gator types convert FinalBeadOK, with
									// nonzero meaning true.
									_welddata[i] = WeldGetField("JointStatus").ToString() == "0" ? "1" : "0";
									break;
								case "GTR2": 
								case "GATOR":
								case "ABF2": 
									_welddata[i] = Convert.ToBoolean(WeldGetField("FinalBeadOK"));   // sanitize gives a B field as an int or long, never a bool
									break;
								default: //do nothing
									break;
							}
							break;
						default:		//Unrecognised internal name. Fault.
							var msg = "RDF file: Internal Program Fault";
							CSLog.log($"{msg}: {-995}");
							throw new NumberedException(-995, msg);
					} //End Switch (_weldspec)
				} 
			}
			// Returns the shared buffer itself, not a copy.
			return _welddata;
		}

		/// <summary>
		/// An unknown name gives IndexOf -1; the resulting out-of-range access is caught and raised
		/// as 202.
		/// </summary>
		public object WeldGetField(string name)
		{	try { return _welddata[_weldnamessql.IndexOf(name)]; }
			catch { throw new NumberedException(202, "RDF file: Field <" + name + "> not found"); }
		}

		/// <summary>
		/// There is no lookup check here: an unknown name indexes -1, and the list throws
		/// ArgumentOutOfRangeException directly.
		/// </summary>
		public void WeldSetField(string name, object item)
		{
			_welddata[_weldnamessql.IndexOf(name)] = item;
		}

		//Conversions

		private string xlatrdfType(string t) {
			// Pipes are removed first, an empty code maps to empty text rather than an error, and
			// codes are compared case-insensitively.
			t = t.Replace("|", "");
			if (t == "") { return ""; }
			switch  (t.ToUpper()) {
				case "S":	return "TEXT";
				case "D":	return "DATE";
				case "T":	return "TIME";
				case "F":	return "REAL";
				case "B":	return "BOOL";
				case "I":	return "INTEGER";
				default: throw new NumberedException(2, "RDF File: Unrecognised data type");
			}
		}

		/// <summary>
		/// ARRAY16 becomes TEXT; BOOL, INTEGER, TEXT and DATE are returned as given after pipe
		/// removal, keeping their original case; anything else is logged and raised as -994.
		/// </summary>
		private string xlatType(string t) {
			t = t.Replace("|", "");
			if (t == "") { return ""; }
			switch (t.ToUpper()) {
				case "ARRAY16" :
					return "TEXT";
				case "BOOL" :
				case "INTEGER" : 
				case "TEXT" :
				case "DATE" :
					return t;
				default :
					var msg = "RDF file: Internal Program Fault";
					CSLog.log($"{msg}: {-994}");
					throw new NumberedException(-994, msg);
			}
		}

		/// <summary>
		/// Turns one raw RDF value into its typed form by a single-letter type code. Pipes are
		/// removed first because the checks below are substring tests on strings like S|s; with an
		/// empty code already returned as empty text, each test then matches only that letter in
		/// either case. Unknown codes return the text unchanged.
		/// </summary>
		private object sanitize(object infield, string type)
		{	string instring; 
			instring = Convert.ToString(infield);
			type = type.Replace("|", "");
			if (type == "") { return ""; }
			if ("S|s".Contains(type)) {			//Strip quotes
				// A leading quote requires a trailing one, else 203 is thrown; e.g. "abc" becomes
				// abc, and unquoted text passes through.
				if (instring.StartsWith("\"")) {
					if (!instring.EndsWith("\"")) {
						throw new NumberedException(203, "RDF File: Malformed string, <" + infield + ">");
					}
					instring = instring.Substring(1, instring.Length - 2);
				}
			} else if ("T|t".Contains(type)) {	//Strip quotes, convert dots to colons (time)
				if (instring.StartsWith("\"")) {
					if (!instring.EndsWith("\"")) {
						throw new NumberedException(203, "RDF File: Malformed string, <" + infield + ">");
					}
					instring = instring.Substring(1, instring.Length - 2);
				}
				// Times use dots in the file, e.g. 14.05.30 becomes 14:05:30.
				instring = instring.Replace('.',':');
			} else if ("F|f".Contains(type)) {	//Float
				return Convert.ToSingle(instring, CultureInfo.InvariantCulture);
			} else if ("B|b".Contains(type)) {	//Boolean
				// Booleans come back as an int 0 or 1, or as a long from Convert.ToInt64 when the
				// text is digits only; any other text throws 204.
				if (instring.Length == 0) { return 0; }
				if (ValnoRen.IsDigitsOnly(instring)) { return Convert.ToInt64(instring); }
				if ("N|n|F|f".Contains(instring) || instring == "") { return 0; }
				if ("Y|y|T|t".Contains(instring)) { return 1; }
				throw new NumberedException(204, "RDF File: Expected Boolean value, found <" + infield + ">"); 
			} else if ("I|i".Contains(type)) {	//Strip quotes, Convert to Int32
				// Quotes are optional here: a leading quote is dropped, and a trailing one is
				// dropped only if a leading one was.
				if (instring.StartsWith("\"")) {
					instring = instring.Substring(1);
					if (instring.EndsWith("\"")) {
						instring = instring.Substring(0, instring.Length - 1);
					}
				}
				return Convert.ToInt32(instring, CultureInfo.InvariantCulture);
			} else if ("D|d".Contains(type)) {
				return new CsDate(instring);
			}
			return instring;
		}

		//Set up for weld records

		private void _SetupWeld()
		{	_welddata = new List<object>();
			_weldtypessql =  new List<string>();
			_weldnamessql = new List<string>();
            // Picks the column spec by file type, with GTR2, GATOR and ABF2 sharing the Gator
            // table; the name, type and value lists are rebuilt so they stay index-aligned with
            // the spec rows.
            if (_filetype == "SBOX") {
                _weldspec = DataSpecifications.FileSpec_SboxWeld;
			    _welddata = _makedata(_weldspec);
			} else if (_filetype == "GTR2" || _filetype == "GATOR" || _filetype == "ABF2") {
                _weldspec = DataSpecifications.FileSpec_GatorWeld;
                _welddata = _makedata(_weldspec);
			} else {
				var msg = "RDF file: Internal Program Fault";
				CSLog.log($"{msg}: {-993}");
				throw new NumberedException(-993, msg);
			}
		}

		/// <summary>
		/// Builds one default value per spec row and records its SQL name and type. Rows are read
		/// from _weldspec, which _SetupWeld assigns just before the call. Array types get a
		/// zero-filled array sized by column 3, which ReadNextWeld later fills in place.
		/// </summary>
		private List<object> _makedata(object[,] spec)
		{
			List<object> outlist = new List<object>();
			int rows = spec.GetLength(0);
			for (int i=0; i < rows; i++) {
				string iname = _weldspec[i,0] as string;
				_weldnamessql.Add(iname);
				string itype = _weldspec[i,1] as string;
				_weldtypessql.Add(itype);
				switch (itype) {
					case "BOOL" : 			outlist.Add(0); break;
					case "INTEGER" : 		outlist.Add(0); break;
					case "DATE" : 			outlist.Add(""); break;
					case "DATETIME" : 		outlist.Add(""); break;
					case "REAL" : 			outlist.Add(0.0f); break;
					case "TEXT" : 			outlist.Add(""); break;
					case "TIME" : 			outlist.Add(""); break;
					case "ARRAYREAL" :
                        int len1 = Convert.ToInt16(_weldspec[i,3]);
						outlist.Add(new float[len1]);
						break;
					case "ARRAY16" : 
						outlist.Add(new int[Convert.ToInt32(_weldspec[i,3])]);
						break;
					default:
						var msg = "RDF file: Internal Program Fault";
						CSLog.log($"{msg}: {-992}");
						throw new NumberedException(-992, msg);
				}
			}
			return outlist;
		}

		//Other stuff

		//Check for Gator RDF file
		public bool IsGator(string fn)
		{
			// Reads only as far as the file type line and, as a side effect, overwrites _filetype.
			base.open(fn);
			string line;
			//Loop for following "START" line tolerates blank lines
			do {
				line = ReadLine(); 
			} while (line == "");
			if (line.ToUpper() != "START") {
				throw new NumberedException(7, "RDF File: Missing \"Start\" line");
			}
			_filetype = ReadLine().ToUpper();
			// GTR2, GATOR and ABF2 (all read with the Gator spec) give true and SBOX gives false.
			switch (_filetype) {
				case "GTR2":
				case "GATOR":
				case "ABF2":
					base.close();
					return true;
				case "SBOX":
					base.close();
					return false;
				default :
					base.close();
					throw new NumberedException(-4, "File Format: unrecognised file type");

			}
		}

        /// <summary>
        /// Returns false when the copy is absent after File.Copy; otherwise it returns IsGator's
        /// result for the temporary copy.
        /// </summary>
        public bool GatorCheck(string fn)
        {
            if (!Directory.Exists(FendaNor.Common.Globals.TEMP_FOLDER)) {
                Directory.CreateDirectory(FendaNor.Common.Globals.TEMP_FOLDER);
            }
            string fn2 = Path.Combine(FendaNor.Common.Globals.TEMP_FOLDER, Path.GetFileName(fn));
			File.Copy(fn, fn2, true);		//Prevent reading/writing from the same locked RDF file
			if (File.Exists(fn2) == true) {
				bool result = IsGator(fn2);
				// Waits 100 ms before deleting the copy; if the delete fails with an IOException,
				// the copy stays in TEMP_FOLDER until the next check of the same file name
				// overwrites it.
				System.Threading.Thread.Sleep(100);
				try {
					File.Delete(fn2);
				} catch (IOException) {
            //Ignore - sporadic error, possible 'feature' of MS file system operations
				}
				return result;
			}
			return false;

        }

    } //End class AccessRDF

} //End namespace
