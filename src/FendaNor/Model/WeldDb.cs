using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.SqlTypes;

namespace FendaNor.Model
{
    internal class WeldDb
    {
        // dictionaries of columns and their types for the master database workings
        private Dictionary<string, string> _dbvercolumns;
        private Dictionary<string, string> _plantcolumns;
        private Dictionary<string, string> _calibrationcolumns;
        internal Dictionary<string, string> _gatorweldcolumns;    // GatorViewModel writes its Excel columns in this order
        private Dictionary<string, string> _csweldcolumns;
        private Dictionary<string, string> _sboxweldcolumns;
        // names and types from schema
        private List<string> _plantnames;
        private List<string> _planttypes;
        private List<string> _calibrationnames;
        private List<string> _calibrationsqltypes;
        private List<string> _gatornames;
        private List<string> _gatortypes;
        private List<string> _csweldnames;
        private List<string> _csweldtypes;
        private List<string> _sboxweldnames;
        private List<string> _sboxweldtypes;
        // the connection, Sqlite command and reader
        private SQLiteConnection _con;
        private SQLiteCommand _cmd;
        private SQLiteDataReader _DR;

        /// <summary>
        /// Primary constructor, checks database file path passed; opens if set
        /// </summary>
        /// <param name="fn">Master database file path</param>
        public WeldDb(string fn = null)
        {
            if (fn != null)
            {
                open(fn);
            }
        }

        /// <summary>
        /// Final constructor, closes DB if it is open
        /// </summary>
        ~WeldDb()
        {
            close();
        }

        #region public properties returning details of database tables
        /// <summary>
        /// return a copy of all column names in the Plant table
        /// </summary>
        public List<string> PlantNames { get { return new List<string>(_plantnames); } }
        /// <summary>
        /// return a copy of all column types in the Plant table
        /// </summary>
        public List<string> PlantTypes { get { return new List<string>(_planttypes); } }
        /// <summary>
        /// return a copy of all calibration names in the Calibration table
        /// </summary>
        public List<string> CalibrationNames { get { return new List<string>(_calibrationnames); } }
        /// <summary>
        /// return a copy of the sql types of the columns in the Calibration table
        /// </summary>
        public List<string> CalibrationSQLTypes { get { return new List<string>(_calibrationsqltypes); } }
        /// <summary>
        /// return a copy of the basic data types of the columns in the Calibration table
        /// </summary>
        public List<string> CalibrationTypes { get { return new List<string>(_calibrationcolumns.Values); } }
        /// <summary>
        /// return a copy of all column names in the GatorWeld table
        /// </summary>
        public List<string> GatorNames { get { return new List<string>(_gatornames); } }
        /// <summary>
        /// return a copy of all column types in the GatorWeld table
        /// </summary>
        public List<string> GatorTypes { get { return new List<string>(_gatortypes); } }
        /// <summary>
        /// return a copy of all welterix names in the welterix table
        /// </summary>
        public List<string> WelteRixNames { get { return new List<string>(_csweldnames); } }
        /// <summary>
        /// return a copy of all welterix types in the welterix table
        /// </summary>
        public List<string> WelteRixTypes { get { return new List<string>(_csweldtypes); } }
        /// <summary>
        /// return a copy of all SboxWeld column names in the SboxWeld table
        /// </summary>
        public List<string> SboxWeldNames { get { return new List<string>(_sboxweldnames); } }
        /// <summary>
        /// return a copy of all SboxWeld column types in the SboxWeld table
        /// </summary>
        public List<string> SboxWeldTypes { get { return new List<string>(_sboxweldtypes); } }
        #endregion public properties returning details of database tables

        /// <summary>
        /// work-around for Gator importer
        /// </summary>
        public SQLiteConnection Con { get { return _con; } }
        /// <summary>
        /// work-around for Gator importer
        /// </summary>
        public SQLiteCommand Cmd { get { return _cmd; } }
        /// <summary>
        /// work around for Gator uploader
        /// </summary>
        public SQLiteDataReader DR { get { return _DR; } }



        // public methods ********************************************************************************************

        #region database connection opener andd closer 

        /// <summary>
        /// Open a WeldDb master-database file for work as the masteer db
        /// </summary>
        /// <param name="fn">file name/path to open</param>
        public void open(string fn)
        {
            if (_con != null)
            {
                close();
            }
            _con = new SQLiteConnection("Data Source=" + fn + ";Version=3;Password=DB_PASSWORD_PLACEHOLDER;");
            _con.Open();
            _cmd = _con.CreateCommand();
            _createalltables();
            _plantnames = _readnames("Plant");
            _planttypes = _readtypes("Plant");
            _calibrationnames = _readnames("Calibration");
            _calibrationsqltypes = _readtypes("Calibration");
            _gatornames = _readnames("GatorWeld");
            _gatortypes = _readtypes("GatorWeld");
            _csweldnames = _readnames("WelteRix");
            _csweldtypes = _readtypes("WelteRix");
            _sboxweldnames = _readnames("SboxWeld");
            _sboxweldtypes = _readtypes("SboxWeld");
        }

        /// <summary>
        /// close all open connections/readers etc in readiness for closing
        /// </summary>
        public void close()
        {
            _drclose();
            if (_cmd != null)
            {
                _cmd.Dispose();
            }
            _cmd = null;
            if (_con == null) return;
            try
            {
                _con.Close();
            }
            catch (ObjectDisposedException) { }
            _con = null;
            try
            {
                _csweldtypes.Clear();
                _csweldnames.Clear();
                _gatortypes.Clear();
                _gatornames.Clear();
                _calibrationsqltypes.Clear();
                _calibrationnames.Clear();
                _planttypes.Clear();
                _plantnames.Clear();
            }
            catch (NullReferenceException)
            {
                Common.Globals.LogError("Null reference error on WeldDb class close.");
            }
        }

        #endregion database connection opener andd closer 
        #region database selectors and row reader

        /// <summary>
        /// Do a master db plant select for a particular unit based on SerialNumber
        /// </summary>
        /// <param name="SerialNumber">Serial number of attachment to select</param>
        /// <returns>SQL data reader holding one or more Plant records relevant to SerialNumber</returns>
        public SQLiteDataReader PlantSelectUnitDetails(string SerialNumber)
        {
            return Selector("SELECT * FROM Plant WHERE SerialNumber = '"
                               + SerialNumber?.Replace("'", "''") + "' ORDER BY UnitType ASC");
        }

        /// <summary>
        /// Do a master db calibration select for a particular unit based on SerialNumber
        /// </summary>
        /// <param name="SerialNumber">Serial number of attachment to select</param>
        /// <returns>SQL data reader holding one or more calibration records relevant to SerialNumber</returns>
        public SQLiteDataReader CalibrationSelectUnitDetails(string SerialNumber)
        {
            return Selector("SELECT * FROM Calibration WHERE SerialNumber = '"
                               + SerialNumber?.Replace("'", "''") + "' ORDER BY UnitType, CalibrationDone");
        }

        #endregion database selectors and row reader
        #region database add/remove/update/execute

        public bool GatorAddOneColumn(string ColumnName, string ColumnType)
        {
            _cmd.CommandText = "ALTER TABLE GatorWeld ADD " + ColumnName + " " + XlatType(ColumnType);
            _cmd.ExecuteNonQuery();
            _gatornames = _readnames("GatorWeld");
            _gatortypes = _readtypes("GatorWeld");
            return true;
        }

        public bool TableAddColumns(string TableName, List<string> ColumnNames, List<string> ColumnTypes)
        {
            for (int ix = 0; ix < ColumnNames.Count; ix++)
            {
                _cmd.CommandText = "ALTER TABLE " + TableName + " ADD " + ColumnNames[ix] + " " + XlatType(ColumnTypes[ix]);
                _cmd.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Execute a select statement
        /// </summary>
        /// <param name="select">sql select query</param>
        /// <returns>sql data reader holding the response for call to read rows</returns>
        public SQLiteDataReader Selector(string select)
        {
            _drclose();
            _cmd.Reset();
            _cmd.CommandText = select;
            _DR = _cmd.ExecuteReader();
            return _DR;
        }

        /// <summary>
        /// Execute a SQL statement that returns no data (delete, update, etc)
        /// </summary>
        /// <param name="sqlcmd">The sql statement to execute</param>
        /// <returns>Number of records affected</returns>
        public int Execute(string sqlcmd)
        {
            _cmd.Reset();
            _cmd.CommandText = sqlcmd;
            return _cmd.ExecuteNonQuery();
        }

        #endregion database add/remove/update/execute
        #region database row reader 

        public List<object> ReadRow(Dictionary<string, string> columns)
        {
            return _readrecord(columns, "ReadRow");
        }

        public List<object> PlantReadRow()
        {
            return _readrecord(_plantcolumns, "PlantReadRow");
        }

        public List<object> CalibrationReadRow()
        {
            return _readrecord(_calibrationcolumns, "CalibrationReadRow");
        }

        public List<object> GatorReadRow()
        {
            return _readrecord(_gatorweldcolumns, "GatorReadRow");
        }

        public List<object> SboxReadRow()
        {
            return _readrecord(_sboxweldcolumns, "SboxReadRow");
        }

        public List<object> CsReadRow()
        {
            return _readrecord(_csweldcolumns, "CsReadRow");
        }

        #endregion database row reader
        #region database add a row 

        /// <summary>
        /// Add a row to the dabase table
        /// </summary>
        /// <param name="table">Table to add the data to</param>
        /// <param name="columns">a list containing the column names</param>
        /// <param name="data">List containing one strings of data for each column</param>
        /// <param name="types">List of the API 2.0 type (not .NET Framework) for each column in same order as columns</param>
        /// <returns>Rowid of the inserted row, so blob can use it if necessary.</returns>
        public int AddRow(string table, List<string> columns, List<string> data, List<string> types)
        {
            List<object> nd = new List<object>(data);
            return AddRow(table, columns, nd, types);
        }
        /// <summary>
        /// Add a row to the dabase table
        /// </summary>
        /// <param name="table">Table to add the data to</param>
        /// <param name="columns">a list containing the column names</param>
        /// <param name="data">List containing one string/array/etc for each column</param>
        /// <param name="types">List of the API 2.0 type (not .NET Framework) for each column in same order as columns</param>
        /// <returns>Rowid of the inserted row, so blob can use it if necessary.</returns>
        public int AddRow(string table, List<string> columns, List<object> data, List<string> types)
        {
            _drclose();
            List<string> cs = new List<string>(columns);
            List<object> ds = new List<object>(data);
            List<string> ts = new List<string>(types);
            // here we need to drop the SEQNO field and its values if exist - it's for the phone's sqlite upload only
            for (int ix = cs.Count - 1; ix >= 0; ix--)
            {
                if ((cs[ix] == "SEQNO") || (cs[ix] == "") || ds[ix] == null)
                {
                    cs.RemoveAt(ix);
                    ds.RemoveAt(ix);
                    ts.RemoveAt(ix);
                    continue;
                }
                ds[ix] = _encapsulate(ds[ix]);
            }
            _cmd.CommandText = "INSERT INTO " + table + " (" + ValnoRen.List2CSV(cs) + ") VALUES (" + ValnoRen.List2CSV(ds) + ");";
            _cmd.ExecuteNonQuery();
            _cmd.CommandText = "SELECT last_insert_rowid()";
            _DR = _cmd.ExecuteReader();
            _DR.Read();
            int rowid = Convert.ToInt32(_DR[0]);
            _DR.Close();
            return rowid;
        }

        #endregion database add a row
        #region database update  

        public bool UpdateItems(string table, List<string> names, List<object> data, string tail)
        {
            // find correct names set
            Dictionary<string, string> columns;
            switch (table)
            {
                case "Calibration":
                    columns = _calibrationcolumns;
                    break;
                case "Plant":
                    columns = _plantcolumns;
                    break;
                case "WelteRix":
                    columns = _csweldcolumns;
                    break;
                case "GatorWeld":
                    columns = _gatorweldcolumns;
                    break;
                case "SboxWeld":
                    columns = _sboxweldcolumns;
                    break;
                default:  // this shouldn't happen
                    return false;
            }
            List<string> nt = new List<string>();
            foreach (string name in names)
            {
                if (columns.TryGetValue(name, out string tempstr)) // sorry 'bout the out variable, but C# is fussy about them and it allows me to use the proper value if found, drop the ref'd one if not (this was TryGet in C++)
                {
                    nt.Add(tempstr);
                }
                else
                {
                    nt.Add("TEXT");
                }
            }

            return UpdateRow(table, names, data, nt, tail);
        }

        public bool UpdateRow(string table, List<string> names, List<object> data, List<string> types, string tail)
        {
            List<string> cs = new List<string>(names);
            List<object> ds = new List<object>(data);
            List<string> ts = new List<string>(types);
            // here we need to drop the SEQNO field and its values if exist - it means nothing to WelteRix
            for (int ix = cs.Count - 1; ix >= 0; ix--)
            {
                if ((cs[ix].ToUpper() == "SEQNO") || (cs[ix] == ""))
                {
                    cs.RemoveAt(ix);
                    ds.RemoveAt(ix);
                    ts.RemoveAt(ix);
                    continue;
                }
                ds[ix] = _encapsulate(ds[ix]);
            }
            if (cs.Count == 0) return false;
            SQLiteCommand updatesqlcommand = _con.CreateCommand();
            updatesqlcommand.CommandText = "UPDATE " + table + " SET ";
            updatesqlcommand.CommandText += cs[0] + " = " + ds[0]?.ToString();
            for (int x = 1; x < cs.Count; x++)
            {
                updatesqlcommand.CommandText += ", " + cs[x] + " = " + ds[x]?.ToString();
            }
            updatesqlcommand.CommandText += tail + ";";
            updatesqlcommand.ExecuteNonQuery();
            return true;
        }

        #endregion database update 
        #region database find a row

        /// <summary>
        /// get rows from a table
        /// </summary>
        /// <param name="table">table name</param>
        /// <param name="Criteria">fields to search for and their value required</param>
        /// <returns></returns>
        public SQLiteDataReader FindRow(string table, Dictionary<string, object> Criteria)
        {
            _drclose();
            _cmd.CommandText = "SELECT * FROM " + table + " WHERE (";
            bool first = true;
            foreach (KeyValuePair<string, object> cc in Criteria)
            {
                if (!first) _cmd.CommandText += " AND "; else first = false;
                _cmd.CommandText += cc.Key + " = " + _encapsulate(cc.Value);
            }
            _cmd.CommandText += ");";
            _DR = _cmd.ExecuteReader();
            return _DR;
        }

        #endregion database find a row


        // Private methods *******************************************************************************************

        #region row at a time reader

        private List<object> _readrecord(Dictionary<string, string> columns, string sender)
        {
            // read items queried - they will be produced in same order as query, not table
            if (_DR.Read())
            {
                List<object> rt = new List<object>();
                // one of these lines bombs whenever unknown fields are being read.  struck when older database searched
                // or vice versa.  
                int ix;
                foreach (KeyValuePair<string, string> cc in columns)
                {
                    object it = null;
                    try
                    {
                        it = _DR[cc.Key];
                    }
                    catch (Exception e)
                    {
                        switch (e.Message)
                        {
                            case "Index was outside the bounds of the array.":
                                switch (sender)
                                {
                                    case "PlantReadRow":
                                        _cmd.CommandText = "ALTER TABLE Plant ADD " + cc.Key + " " + cc.Value;
                                        break;
                                    case "CalibrationReadRow":  // do nothing extra
                                    case "GatorReadRow":        // do nothing extra
                                    case "SboxReadRow":         // do nothing extra
                                    case "CsReadRow":           // do nothing extra
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    string tstr = it as string;    // safe conversion from string to string; null when the column is missing
                    switch (cc.Value)
                    {
                        case "ARRAY16":
                            List<string> tss = new List<string>(tstr?.Split(',') ?? new string[0]);    // NULL gives an empty array
                            int[] i16 = new int[tss.Count];
                            ix = 0;
                            foreach (string sss in tss)
                            {
                                i16[ix++] = Convert.ToInt32(sss);
                            }
                            rt.Add(i16);
                            break;
                        case "ARRAYREAL":
                            List<string> tsf = new List<string>(tstr?.Split(',') ?? new string[0]);
                            float[] f16 = new float[tsf.Count];
                            ix = 0;
                            foreach (string sss in tsf)
                            {
                                f16[ix++] = Convert.ToSingle(sss, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            rt.Add(f16);
                            break;
                        case "BOOL":
                            rt.Add(!("N|n|F|f|0".Contains(tstr ?? "")));    // NULL reads as false
                            break;
                        case "DATE":
                            rt.Add(tstr);
                            break;
                        case "DATETIME":
                            object dttm;    // don't declare any of these in secondary functions 
                            try
                            {
                                dttm = tstr;
                            }
                            catch (Exception e)
                            {
                                string _ = e.Message;    // stop the compiler messages
                                dttm = "-";
                            }
                            if ((tstr == null) || (tstr == ""))
                            {
                                dttm = "-";
                            }
                            else
                            {
                                dttm = tstr;
                            }
                            rt.Add(dttm);
                            break;
                        case "INTEGER":
                            if ((it == null) || (it == (object)"") || (it.ToString() == null) || (it.ToString() == ""))
                            {
                                rt.Add("0");
                            }
                            else
                            {
                                rt.Add(Convert.ToInt32(it));
                            }
                            break;
                        default:
                            rt.Add(it);
                            break;
                    }
                }
                return rt;
            }
            return null;
        }

        #endregion row at a time for _DR
        #region simple database read data type names from table columns

        private List<string> _readnames(string table)
        {
            _cmd.CommandText = "SELECT * from " + table + " LIMIT 1";
            SQLiteDataReader sqr = _cmd.ExecuteReader();
            List<string> nms = new List<string>();
            for (int ix = 0; ix < sqr.FieldCount; ix++)  // only works with a row - no row no fieldcount!
            {
                if (sqr.GetName(ix) != "")
                {
                    nms.Add(sqr.GetName(ix));
                }
            }
            sqr.Close();
            _cmd.Reset();
            return nms;
        }

        private List<string> _readtypes(string table)
        {
            _cmd.CommandText = "SELECT * from " + table + " LIMIT 1";
            SQLiteDataReader sqr = _cmd.ExecuteReader();
            List<string> nms = new List<string>();
            for (int ix = 0; ix < sqr.FieldCount; ix++)  // only works with a row - no row no fieldcount!
            {
                if (sqr.GetName(ix) != "")
                {
                    nms.Add(sqr.GetDataTypeName(ix));
                }
            }
            sqr.Close();
            _cmd.Reset();
            return nms;
        }
    
        /// <summary>
        /// map the .NET Framework SQL Server types onto API 2.0 Sqlite3 types
        /// </summary>
        /// <param name="type">The .NET Framework type</param>
        /// <returns>The type in a style that will work with ALTER TABLE command</returns>
        private string XlatType(string type)
        {
            if (type.ToUpper().StartsWith("TEXT")) return type;
            if (type.ToUpper().StartsWith("REAL")) return type;
            if (type.ToUpper().StartsWith("INTEGER")) return type;
            if (type.ToUpper().StartsWith("BLOB")) return type;
            if (type.ToUpper().StartsWith("BYTE")) return type;
            if (type.ToUpper().StartsWith("ARRAY16")) return "TEXT";
            if (type.ToUpper().StartsWith("ARRAYREAL")) return "TEXT";
            if (type.ToUpper().StartsWith("TIME")) return "TEXT";
            if (type.ToUpper().StartsWith("DATETIME")) return "TEXT";
            if (type.ToUpper().StartsWith("DATE")) return "TEXT";
            if (type.ToUpper().StartsWith("BOOL")) return "TEXT";
            throw new SqlTypeException("Data type <" + type + "> not recognised");
        }

        #endregion simple database read tde names and data types
        #region database data converters

        /// <summary>
        /// Encapsulate handles quotation mark requirements for string fields.
        /// </summary>
        /// <param name="field">Value to be encapulated, if necessary, for SQL statements</param>
        /// <param name="type">Column type, as used in a database create table statement</param>
        /// <returns>Will return a string with the encapsulated text written in full</returns>
        private string _encapsulate(string field, string type)
        {
            if (XlatType(type) == "TEXT") field = "'" + field?.Replace("'", "''") + "'";
            return field;
        }

        /// <summary>
        /// Encapsulate handles quotation mark requirements for string field
        /// when we don;t know what type it is - so we examine it.
        /// </summary>
        /// <param name="field">Value to be encapsulated, if necessary, for SQL statements</param>
        /// <returns>Will return a string with the encapsulated text written in full</returns>
        private string _encapsulate(object field)
        {
            if (field.GetType() == typeof(int[])) return "'" + ValnoRen.Array2CSV(field as int[]) + "'";
            if (field.GetType() == typeof(float[])) return "'" + ValnoRen.Array2CSV(field as float[]) + "'";
            if (field.GetType() == typeof(bool))
            {
                if (Convert.ToBoolean(field)) return "1";
                return "0";
            }
            if (field.GetType() == typeof(CsDate)) return "'" + (field as CsDate).ToString("yy-MM-dd") + "'";
            if (field.GetType() == typeof(DateTime)) return "'" + Convert.ToDateTime(field).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
            if (field.GetType() == typeof(string)) return "'" + Convert.ToString(field).Replace("'", "''") + "'";
            return Convert.ToString(field, System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion database data converters
        #region data reader close

        // close an open data reader (if any) - for use as a private method whenever a data reader is used to read rows

        private void _drclose()
        {
            if (_DR == null) return;
            if (_DR.IsClosed) return;
            try
            {
                _DR.Close();
            }
            catch (ObjectDisposedException) { }
            _DR = null;
        }

        #endregion data reader close
        #region add columns to existing master db as and when improvements come about

        /// <summary>
        /// alter the table if new columns added - accomodates future versions of the client software.
        /// 
        /// MAKE SURE THAT ANY NEW COLUMN ACCOUNTS FOR NULL OR EMPTY STRING
        /// </summary>
        /// <param name="table">The name of the table being altered</param>
        /// <param name="mastercolumns">dictionary of column names: and types: (TEXT INTEGER, REAL, etc.)</param>
        /// <returns>True is a process fail occurred</returns>
        private bool _alterTable(string table, Dictionary<string, string> mastercolumns)
        {
            bool fail = false;
            int differences = _compareTableStructure(table, mastercolumns, out List<string> cols2add, out List<string> types2add);
            if (differences > 0)
            {
                try
                {
                    fail = !TableAddColumns(table, cols2add, types2add);
                    if (!fail)
                    { Common.Globals.LogInfo("[DATABASE] Table " + table + " has been altered. \nDifferences: " + differences.ToString() + "\nColumns added: " + string.Join(", ", cols2add.ToArray())); }
                }
                catch (SQLiteException ex)
                {
                    fail = true;
                    Common.Globals.LogError("[DATABASE] Table " + table + " alteration failure:\n" + ex.Message);
                }
            }

            return fail;
        }

        /// <summary>
        /// Allows us to adapt to changes in the Database structure - a backward compatible change
        /// </summary>
        /// <param name="tableName">pass the table name to check against</param>
        /// <param name="columnsMaster">the columns to check</param>
        /// <param name="columnNamesToAdd">Output - the list of names to use in ALTER TABLE</param>
        /// <param name="columnTypesToAdd">Output - the list of types to use in ALTER TABLE</param>
        /// <returns></returns>
        private int _compareTableStructure(string tableName, Dictionary<string, string> columnsMaster,
                                           out List<string> columnNamesToAdd, out List<string> columnTypesToAdd)
        {
            List<string> namesInDb = _readnames(tableName);
            columnNamesToAdd = new List<string>();
            columnTypesToAdd = new List<string>();
            foreach (KeyValuePair<string, string> cc in columnsMaster)
            {
                if (!namesInDb.Contains(cc.Key))
                {   // connect names in client that are not in the database
                    columnNamesToAdd.Add(cc.Key);
                    columnTypesToAdd.Add(cc.Value);
                }
            }

            return columnNamesToAdd.Count;
        }

        #endregion add columns to existing master db as and when improvements come about
        #region database table creation

        /// <summary>
        /// Add a table with columns and names outlined in the parameters!
        /// </summary>
        /// <param name="table">Name of the new table, which will be created if does not exist</param>
        /// <param name="columns">Dictionary of column names: and types:  (TEXT, INTEGER, REAL, TIME, TIMESTAMP, DATETIME, DATE)</param>
        private void _createonetable(string table, Dictionary<string, string> columns)
        {
            _cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + table + " (";
            bool first = false;
            foreach (KeyValuePair<string, string> cc in columns)
            {
                if (first)
                {
                    _cmd.CommandText += ", ";
                }
                else
                {
                    first = true;
                }
                _cmd.CommandText += cc.Key;
                _cmd.CommandText += " " + XlatType(cc.Value);
            }
            _cmd.CommandText += ")";
            _cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Create the table for CSWS steps
        /// </summary>
        private void _createalltables()
        {
           // first create the DBVer table
            _dbvercolumns = DataSpecifications.DBColumns_DBVer;
            _createonetable("DBVer", _dbvercolumns);
            // and upgrade it if required
            bool dbUpdate = false;
            int major = 0, minor = 0;
            double dbver = 0d;
            _cmd.CommandText = "SELECT Major, Minor FROM DBVer";
            SQLiteDataReader sqrv = _cmd.ExecuteReader();
            if (sqrv.HasRows)
            {
                sqrv.Read();
                major = Convert.ToInt32(sqrv["Major"]);
                minor = Convert.ToInt32(sqrv["Minor"]);
                dbver = double.Parse(string.Format("{0}.{1}", major, minor), System.Globalization.CultureInfo.InvariantCulture);
                if (Common.Globals.SQL_DB_VER_MAJ > major) dbUpdate = true;
                else if (Common.Globals.SQL_DB_VER_MAJ == major && Common.Globals.SQL_DB_VER_MIN > minor) dbUpdate = true;
                else dbUpdate = false;
                sqrv.Close();
            }
            else
            {
                sqrv.Close();
                AddRow("DBVer", new List<string>() { "Major", "Minor" },
                               new List<string>() { Common.Globals.SQL_DB_VER_MAJ.ToString(),
                                                    Common.Globals.SQL_DB_VER_MIN.ToString() },
                               new List<string>() { "INTEGER", "INTEGER" });
            }

            // if updating from version less than 1.1, we need to remove the table SboxWeld - it's the only major change, rest are backward-compatible: default null
            if (dbUpdate && (dbver < 1.1))
            {
                _cmd.CommandText = "DROP TABLE IF EXISTS SboxWeld";
                _cmd.ExecuteNonQuery();
            }
            _plantcolumns = DataSpecifications.DBColumns_Plant;
            _createonetable("Plant", _plantcolumns);
            _calibrationcolumns = DataSpecifications.DBColumns_Calibration;
            _createonetable("Calibration", _calibrationcolumns);
            _gatorweldcolumns = DataSpecifications.DBColumns_GatorWeld;
            _createonetable("GatorWeld", _gatorweldcolumns);
            _csweldcolumns = DataSpecifications.DBColumns_WelteRix;
            _createonetable("WelteRix", _csweldcolumns);
           _sboxweldcolumns = DataSpecifications.DBColumns_SboxWeld;
            _createonetable("SboxWeld", _sboxweldcolumns);

            if (dbUpdate)
            {
                string tableFail = "";    
                Dictionary<string, string> tableColumnsFail = new Dictionary<string, string>();
                bool fail = _alterTable(tableFail = "DBVer", tableColumnsFail = _dbvercolumns)
                         || _alterTable(tableFail = "Plant", tableColumnsFail = _plantcolumns)
                         || _alterTable(tableFail = "WelteRix", tableColumnsFail = _csweldcolumns)
                         || _alterTable(tableFail = "SboxWeld", tableColumnsFail = _sboxweldcolumns)
                         || _alterTable(tableFail = "GatorWeld", tableColumnsFail = _gatorweldcolumns)
                         || _alterTable(tableFail = "Calibration", tableColumnsFail = _calibrationcolumns);
                if (!fail)
                {
                    UpdateRow("DBVer", new List<string>() { "Major", "Minor" },
                                       new List<object>() { Common.Globals.SQL_DB_VER_MAJ.ToString(),
                                                            Common.Globals.SQL_DB_VER_MIN.ToString() },
                                       new List<string>() { "INTEGER", "INTEGER" },
                                       "");
                }
                else
                {
                    Common.Globals.LogError("[DATABASE] Table structure update failed: " + tableFail
                                            + "\nClient DB fields: " + string.Join(", ", tableColumnsFail.Keys)
                                            + "\nClient DB version: " + major.ToString() + "." + minor.ToString()
                                            + "  |  Master DB version: " + Common.Globals.SQL_DB_VER_MAJ.ToString() + "." + Common.Globals.SQL_DB_VER_MIN.ToString());
                    throw new Exception("Table structure update failed: " + tableFail); 
                }
            }
        }

        #endregion database table creation
        #region database encryptor tester

        /// <summary>
        /// Return true if database is encrypted - prior to activating it.
        /// </summary>
        /// <param name="fp">Database path to test</param>
        /// <returns>True if password needed</returns>
        private static bool dbEncryptTester(string fp)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection("Data Source=" + fp + ";Version=3;"))
                {
                    Conn.Open();
                    using (SQLiteCommand Cmd = new SQLiteCommand("SELECT * FROM sqlite_sequence", Conn))
                    {
                        using (Cmd.ExecuteReader())
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                System.Threading.Thread.Sleep(20);  // if locking file, will question stop a bit to allow file handle close, file read and write.
                return true;
            }
            System.Threading.Thread.Sleep(20);
            return false;
        }
        #endregion database encryptor tester
    }
}
