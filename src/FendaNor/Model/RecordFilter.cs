/*
 * Holds the weld-record filter choices in three stages: bound properties, a staged list and an
 * active list. It turns the active list into parameterized SQLite queries. Setting a filter
 * property raises a change notification and writes or replaces an entry, keyed by property name,
 * in StagedFilters. AddStagedToActiveFilters validates the staged entries, merges them with the
 * active ones into a new sorted ActiveFilters collection, and resets the properties and the staged
 * list. ClearFilters and ClearOneFilter remove active entries. Each replacement or removal of
 * active filters rebuilds the operator, serial and project lists through _PopulateCollections when
 * the weld records database passes its validity check.
 */
using FendaNor.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Windows;

namespace FendaNor.Model
{
    /// <summary>
    /// Class for housing the active filters that can be applied to the data grid view
    /// </summary>
    public class RecordFilter : BaseModel
    {
        /// <summary>
        /// SQL text produced by the last FilterParameterization call; each call overwrites it.
        /// </summary>
        public string ParameterizedCommandText = "";
        public SQLiteCommand ParameterizedCommand;
        /// <summary>
        /// Parameters for ParameterizedCommandText, replaced on every FilterParameterization call,
        /// so a caller must take them before making the next call.
        /// </summary>
        public SQLiteParameter[] ParameterizedValues;

        const string DEF_CW_FILTER_STRING = "SELECT * FROM WelteRix";
        const string DEF_GW_FILTER_STRING = "SELECT * FROM GatorWeld";
        const string DEF_SW_FILTER_STRING = "SELECT * FROM SboxWeld";

        #region Private Vars
        private bool _CompleteJoint;
        private bool _IncompleteJoint;
        private bool _DummyJoint;
        private string _SerialNumber;
        private string _Operator;
        private string _Project;
        private DateTime? _StartDate;
        private DateTime? _EndDate;
        private bool _SolnorixUnits;
        private bool _SBOXUnits;
        private bool _GATORUnits;
        private ObservableCollection<string> _AvailableSerialNumbers;
        private ObservableCollection<string> _AvailableOperators;
        private ObservableCollection<string> _AvailableProjects;
        private ObservableCollection<FilterContainer> _StagedFilters;
        private ObservableCollection<FilterContainer> _ActiveFilters;
        #endregion

        #region Public Properties
        /// <summary>
        /// Each filter property below works the same way: only a real change notifies bindings and
        /// stages the new value under the property's name. Booleans stage "False" when cleared, and
        /// AddStagedToActiveFilters then ignores that entry. Strings and dates set to null are not
        /// staged at all, so an earlier staged value for them stays in StagedFilters.
        /// </summary>
        public bool CompleteJoint { get => _CompleteJoint; set { if (_CompleteJoint != value) {  _CompleteJoint = value;
                        OnPropertyChanged(() => CompleteJoint);
                        _AddPropToStagedFilters(() => CompleteJoint);
                    } } }

        public bool IncompleteJoint { get => _IncompleteJoint; set { if (_IncompleteJoint != value) {  _IncompleteJoint = value; 
                        OnPropertyChanged(() => IncompleteJoint);
                        _AddPropToStagedFilters(() => IncompleteJoint);
                    } } }

        public bool DummyJoint { get => _DummyJoint; set { if (_DummyJoint != value) {  _DummyJoint = value;
                        OnPropertyChanged(() => DummyJoint);
                        _AddPropToStagedFilters(() => DummyJoint);
                    } } }

        public string SerialNumber { get => _SerialNumber; set { if (_SerialNumber != value) {  _SerialNumber = value;
                        OnPropertyChanged(() => SerialNumber);
                        _AddPropToStagedFilters(() => SerialNumber);
                    } } }

        public string Operator { get => _Operator; set { if (_Operator != value) {  _Operator = value;
                        OnPropertyChanged(() => Operator);
                        _AddPropToStagedFilters(() => Operator);
                    } } }

        public string Project { get => _Project; set { if (_Project != value) {  _Project = value;
                        OnPropertyChanged(() => Project);
                        _AddPropToStagedFilters(() => Project);
                    } } }

        /// <summary>
        /// DateTime? is staged with Type DateTime because _AddPropToStagedFilters unwraps nullable
        /// types. AddStagedToActiveFilters relies on that when it looks for staged entries of type
        /// DateTime.
        /// </summary>
        public DateTime? StartDate { get => _StartDate; set { if (_StartDate != value) { _StartDate = value;
                        OnPropertyChanged(() => StartDate);
                        _AddPropToStagedFilters(() => StartDate);
                    } } }

        public DateTime? EndDate { get => _EndDate; set { if (_EndDate != value) {  _EndDate = value;
                        OnPropertyChanged(() => EndDate);
                        _AddPropToStagedFilters(() => EndDate); 
					} } }

        /// <summary>
        /// In this class the Available lists are only ever replaced whole, never edited in place,
        /// so bindings see a new collection each time.
        /// </summary>
        public ObservableCollection<string> AvailableSerialNumbers { get => _AvailableSerialNumbers; set { if (_AvailableSerialNumbers != value) { _AvailableSerialNumbers = value; 
                        OnPropertyChanged(() => AvailableSerialNumbers);
                    } } }

        public ObservableCollection<string> AvailableOperators { get => _AvailableOperators; set { if (_AvailableOperators != value) { _AvailableOperators = value; 
                        OnPropertyChanged(() => AvailableOperators);
                    } } }

        public ObservableCollection<string> AvailableProjects { get => _AvailableProjects; set { if (_AvailableProjects != value) { _AvailableProjects = value;
                        OnPropertyChanged(() => AvailableProjects);
                    } } }
        public ObservableCollection<FilterContainer> StagedFilters { get => _StagedFilters; set { if (_StagedFilters != value) { _StagedFilters = value; 
                        OnPropertyChanged(() => StagedFilters);
                    } } }

        public ObservableCollection<FilterContainer> ActiveFilters { get => _ActiveFilters; 
            // Replacing the collection, unlike adding to or removing from it, reruns
            // _PopulateCollections. The new value is stored first because those queries read
            // ActiveFilters.
            set { if (_ActiveFilters != value) { _ActiveFilters = value;
                        OnPropertyChanged(() => ActiveFilters);

                        if (FendaNor.Common.Helpers.IsWeldRecordsDBValid()) 
                            { _PopulateCollections(); }
                    } } }

        /// <summary>
        /// Unit-type flags add no WHERE clause in FilterParameterization. Once active, they only
        /// decide which tables _PopulateCollections queries, and they feed NoUnitTypeFilters.
        /// </summary>
        public bool SolnorixUnits { get => _SolnorixUnits; 
            set { if (_SolnorixUnits != value) { _SolnorixUnits = value;
                    OnPropertyChanged(() => SolnorixUnits);
                    _AddPropToStagedFilters(() => SolnorixUnits);
                    } } }

        public bool SBOXUnits { get => _SBOXUnits; 
            set { if (_SBOXUnits != value) { _SBOXUnits = value;
                    OnPropertyChanged(() => SBOXUnits);
                    _AddPropToStagedFilters(() => SBOXUnits);
                    } } }

        public bool GATORUnits { get => _GATORUnits; 
            set { if (_GATORUnits != value) { _GATORUnits = value;
                    OnPropertyChanged(() => GATORUnits);
                    _AddPropToStagedFilters(() => GATORUnits);
                    } } }

        /// <summary>
        /// True when none of the three unit-type filters is active. When Where finds no match,
        /// SingleOrDefault gives null and Contains(null) is false. Two active entries with the same
        /// unit name would make SingleOrDefault throw.
        /// </summary>
        public bool NoUnitTypeFilters { get { if (!ActiveFilters.Contains(ActiveFilters.Where(cu => cu.Name == "SolnorixUnits").SingleOrDefault()))
                        { if (!ActiveFilters.Contains(ActiveFilters.Where(su => su.Name == "SBOXUnits").SingleOrDefault()))
                                { if (!ActiveFilters.Contains(ActiveFilters.Where(gu => gu.Name == "GATORUnits").SingleOrDefault())) { return true; } }
                        } return false; } }
        #endregion

        /// <summary>
        /// ActiveFilters is assigned last and through its setter, so construction already fills the
        /// value lists when the database check passes.
        /// </summary>
        public RecordFilter() 
		{
            AvailableOperators = new ObservableCollection<string>();
            AvailableSerialNumbers = new ObservableCollection<string>();
            StagedFilters = new ObservableCollection<FilterContainer>();
            ActiveFilters = new ObservableCollection<FilterContainer>();
        }

        #region Public Methods
        /// <summary>
        /// Builds the SQL for one table and one kind of select from ActiveFilters, stores it with
        /// its values in the two public fields, and returns the text. selectType picks the SELECT
        /// and the ORDER BY, and getCount swaps the row select for a COUNT. Each active filter then
        /// adds at most one placeholder-backed condition or IN entry, and all conditions are joined
        /// with AND. Filter values go only into parameters; the SQL text holds only column and
        /// table names.
        /// </summary>
        public string FilterParameterization(DBTable dbTable, SelectType selectType, bool getCount)
        {
            List<string> lstWhereClause = new List<string>();
            List<SQLiteParameter> lstParameters = new List<SQLiteParameter>();

            // The enum name doubles as the table name, e.g. DBTable.SboxWeld gives "SboxWeld".
            string strTable = dbTable.ToString("G");
            // Placeholder names per column, collected in the loop and turned into IN or NOT IN
            // lists after it.
            List<string> lstOperatorVals = new List<string>();
            List<string> lstSerialNoVals = new List<string>();
            List<string> lstProjectVals = new List<string>();

            int iCounter = 0;
            string strCmdText = "";
            string strOrderBy = "";

            // Column list used by RecordInfo row selects; only the status columns differ between
            // the three tables.
            string strAllVals = "";
            switch (dbTable)
            {
                case DBTable.GatorWeld:
                    strAllVals = "SELECT DISTINCT SEQNO,WeldNumber,WeldDateTime,Latitude,Longitude,DummyJoint,FinalBeadOK,SerialNumber,SourceFile FROM " + strTable + " ";
                    break;

                case DBTable.WelteRix:
                    strAllVals = "SELECT DISTINCT SEQNO,WeldNumber,WeldDateTime,Latitude,Longitude,IsSABUGWeld,WeldComplete,SerialNumber,SourceFile FROM " + strTable + " ";
                    break;

                case DBTable.SboxWeld:
                    strAllVals = "SELECT DISTINCT SEQNO,WeldNumber,WeldDateTime,Latitude,Longitude,WeldComplete,SerialNumber,SourceFile FROM " + strTable + " ";
                    break;
            }

            // Both dates are read up front because the range needs both ends, whichever date entry
            // the loop meets first. The values are strings staged from the DateTime properties and
            // parsed back with DateTime.Parse under the current culture.
            bool bHasStart = ActiveFilters.Any(f => f.Name == "StartDate"); DateTime dtStart = new DateTime();
            if (bHasStart) { dtStart = DateTime.Parse(ActiveFilters.Where(f => f.Name == "StartDate").Where(f => f.Name == "StartDate").FirstOrDefault().Value); }
            bool bHasEnd = ActiveFilters.Any(f => f.Name == "EndDate"); DateTime dtEnd = new DateTime();
            if (bHasEnd) { dtEnd = DateTime.Parse(ActiveFilters.Where(f => f.Name == "EndDate").FirstOrDefault().Value); }
            // Set once the date condition is written, so the second date entry in the loop adds
            // nothing more.
            bool bDateDone = false;

            // Each Distinct and Available*Population pair shares one SELECT. They differ only in
            // how the operator, serial and project filters are applied after the loop.
            switch (selectType)
            {
                case SelectType.DistinctSerials:
                case SelectType.AvailableSerialPopulation:
                    if (getCount)
                        strCmdText = "SELECT COUNT(DISTINCT SerialNumber) FROM " + strTable + " ";
                    else
                        strCmdText = "SELECT DISTINCT SerialNumber FROM " + strTable + " ";
                    strOrderBy = " ORDER BY SerialNumber ASC";
                    break;

                case SelectType.DistinctOperators:
                case SelectType.AvailableOperatorPopulation:
                    if (getCount)
                        strCmdText = "SELECT COUNT(DISTINCT Operator) FROM " + strTable + " ";
                    else
                        strCmdText = "SELECT DISTINCT Operator FROM " + strTable + " ";
                    strOrderBy = " ORDER BY Operator ASC";
                    break;

                case SelectType.DistinctProjects:
                case SelectType.AvailableProjectPopulation:
                    // Only GatorWeld gets a project select in this case.
                    if (dbTable == DBTable.GatorWeld)
                    {
                        if (getCount)
                            strCmdText = "SELECT COUNT(DISTINCT Project) FROM " + strTable + " ";
                        else
                            strCmdText = "SELECT DISTINCT Project FROM " + strTable + " ";
                        strOrderBy = " ORDER BY Project ASC";
                    }
                    break;

                case SelectType.RecordInfo:
                    if (getCount)
                        strCmdText = "SELECT COUNT(*) FROM " + strTable + " ";
                    else
                        strCmdText = strAllVals;
                    strOrderBy = " ORDER BY WeldNumber ASC";
                    break;

                case SelectType.AllRecordInfo:
                    if (getCount)
                        strCmdText = "SELECT COUNT(*) FROM " + strTable + " ";
                    else
                        strCmdText = "SELECT DISTINCT * FROM " + strTable + " ";
                    strOrderBy = " ORDER BY WeldDate, WeldTime ASC";
                    break;

                // Summary selects name their table directly and ignore dbTable, but the WHERE
                // clause built below still follows dbTable's column rules, e.g. FinalBeadOK when
                // dbTable is GatorWeld.
                case SelectType.RecordSummarySolnorix:
                    if (getCount)
                        strCmdText = "SELECT COUNT(*) FROM WelteRix ";
                    else
                        strCmdText = "SELECT DISTINCT * FROM WelteRix ";
                    strOrderBy = " ORDER BY WeldDate, WeldTime ASC";
                    break;

                case SelectType.RecordSummarySbox:
                    if (getCount)
                        strCmdText = "SELECT COUNT(*) FROM SboxWeld ";
                    else
                        strCmdText = "SELECT DISTINCT * FROM SboxWeld ";
                    strOrderBy = " ORDER BY WeldDate, WeldTime ASC";
                    break;

                case SelectType.RecordSummaryGator:
                    if (getCount)
                        strCmdText = "SELECT COUNT(*) FROM GatorWeld ";
                    else
                        strCmdText = "SELECT DISTINCT * FROM GatorWeld ";
                    strOrderBy = " ORDER BY WeldDate, WeldTime ASC";
                    break;
            }

            // Placeholders are numbered @value0, @value1 and so on, one per parameter, in the
            // order of ActiveFilters, so names are unique within one query. Example: RecordInfo on
            // WelteRix with a range of 1 to 10 March 2023 and operator OP1 gives "... WHERE WeldDate
            // BETWEEN @value0 AND @value1 AND Operator IN(@value2) ORDER BY WeldNumber ASC" with
            // values "23-03-01", "23-03-10" and "OP1".
            foreach (FilterContainer filter in ActiveFilters)
            {
                string strParm;
                string strStartParm;
                string strEndParm;

                SQLiteParameter sqlParm;
                switch (filter.Name)
                {
                    // Both date entries land here; the first one met writes the whole date
                    // condition.
                    case "StartDate": case "EndDate":
                        if (!bDateDone) { 
                            if (bHasStart && bHasEnd)
                            {
                                // A start after the end matches neither branch, so no date
                                // condition is added and no placeholder is used.
                                if (dtStart < dtEnd)
                                {
                                    // Start before end gives an inclusive BETWEEN on two yy-MM-dd
                                    // texts, e.g. 5 to 20 June 2022 becomes 22-06-05 and 22-06-20.
                                    strStartParm = "@value" + iCounter;
                                    strEndParm = "@value" + (iCounter + 1);

                                    //I don't like this hard coding any further than this but...
                                    SQLiteParameter sqlStartParameter = new SQLiteParameter(strStartParm) { Value = dtStart.ToString("yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) };
                                    SQLiteParameter sqlEndParameter = new SQLiteParameter(strEndParm) { Value = dtEnd.ToString("yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) };
                                    lstParameters.Add(sqlStartParameter);
                                    lstParameters.Add(sqlEndParameter);

                                    lstWhereClause.Add("WeldDate BETWEEN " + strStartParm + " AND " + strEndParm);

                                    // Two placeholders were used, so the counter moves by two.
                                    bDateDone = true; iCounter += 2;
                                }
                                else if (dtStart == dtEnd)
                                {
                                    // Equal dates collapse to a single equality on that day.
                                    strParm = "@value" + iCounter;
                                    SQLiteParameter sqlParameter = new SQLiteParameter(strParm) { Value = dtStart.ToString("yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) };
                                    lstParameters.Add(sqlParameter);

                                    lstWhereClause.Add("WeldDate" + " = " + strParm);
                                    bDateDone = true; iCounter++;
                                }
                            }
                            else if (bHasStart && !bHasEnd)
                            {
                                // A start date alone matches only that one day, not that day
                                // onward. An end date alone reaches no branch and adds nothing.
                                strParm = "@value" + iCounter;

                                SQLiteParameter sqlParameter = new SQLiteParameter(strParm) { Value = dtStart.ToString("yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) };
                                lstParameters.Add(sqlParameter);

                                lstWhereClause.Add("WeldDate" + " = " + strParm);
                                bDateDone = true; iCounter++;
                            }
                        }
                        break;

                    // Complete and incomplete use the same status column with "1" or "0":
                    // FinalBeadOK on GatorWeld and WeldComplete on the other tables.
                    case "CompleteJoint":
                        strParm = "@value" + (iCounter++);
                        sqlParm = new SQLiteParameter(strParm) { Value = "1" };
                        lstParameters.Add(sqlParm);

                        if (dbTable == DBTable.GatorWeld)
                        {
                            lstWhereClause.Add("FinalBeadOK" + " = " + strParm);
                        }
                        else
                        {
                            lstWhereClause.Add("WeldComplete" + " = " + strParm);
                        }
                        break;

                    case "IncompleteJoint":
                        strParm = "@value" + (iCounter++);
                        sqlParm = new SQLiteParameter(strParm) { Value = "0" };
                        lstParameters.Add(sqlParm);

                        if (dbTable == DBTable.GatorWeld)
                        {
                            lstWhereClause.Add("FinalBeadOK" + " = " + strParm);
                        }
                        else
                        {
                            lstWhereClause.Add("WeldComplete" + " = " + strParm);
                        }
                        break;

                    // Dummy joints are filtered only on GatorWeld; for other tables the entry is
                    // skipped without using a placeholder number.
                    case "DummyJoint":
                        if (dbTable == DBTable.GatorWeld)
                        {
                            strParm = "@value" + (iCounter++);
                            SQLiteParameter sqlParameter = new SQLiteParameter(strParm) { Value = "1" };
                            lstParameters.Add(sqlParameter);

                            lstWhereClause.Add("DummyJoint" + " = " + strParm);
                        }
                        break;

                    // Operator placeholders are gathered here and written after the loop as one IN
                    // or NOT IN, so several active operators match any of them, e.g. two give
                    // Operator IN(@value0,@value1). DistinctOperators leaves them out so the full
                    // operator list comes back.
                    case "Operator":
                        if (selectType != SelectType.DistinctOperators)
                        {
                            strParm = "@value" + (iCounter++);
                            SQLiteParameter sqlParameter = new SQLiteParameter(strParm) { Value = filter.Value };
                            lstParameters.Add(sqlParameter);

                            lstOperatorVals.Add(strParm);
                        }
                        break;

                    // Same scheme as operators, skipped for DistinctSerials.
                    case "SerialNumber":
                        if (selectType != SelectType.DistinctSerials)
                        {
                            strParm = "@value" + (iCounter++);
                            SQLiteParameter sqlParameter = new SQLiteParameter(strParm) { Value = filter.Value };
                            lstParameters.Add(sqlParameter);

                            lstSerialNoVals.Add(strParm);
                        }
                        break;

                    // Project filters apply only to GatorWeld and are skipped for
                    // DistinctProjects.
                    case "Project":
                        if (dbTable == DBTable.GatorWeld && selectType != SelectType.DistinctProjects)
                        {
                            strParm = "@value" + (iCounter++);
                            SQLiteParameter sqlParameter = new SQLiteParameter(strParm) { Value = filter.Value };
                            lstParameters.Add(sqlParameter);

                            lstProjectVals.Add(strParm);
                        }
                        break;
                }
            }

            //Get a list of all the distinct operators or serial numbers for the determination of available filter population pools
            if (selectType != SelectType.DistinctOperators && selectType != SelectType.AvailableOperatorPopulation && lstOperatorVals.Count > 0)
            { lstWhereClause.Add("Operator" + " IN(" + String.Join(",", lstOperatorVals) + ")"); }

            // Available*Population selects never get the IN clause for their own column. They get
            // the NOT IN below instead, so values already chosen drop out of the offered list.
            if (selectType != SelectType.DistinctSerials && selectType != SelectType.AvailableSerialPopulation && lstSerialNoVals.Count > 0)
            { lstWhereClause.Add("SerialNumber" + " IN(" + String.Join(",", lstSerialNoVals) + ")"); }

            //Get a list of all the distinct projects for the Gator database
            if (selectType != SelectType.DistinctProjects && selectType != SelectType.AvailableProjectPopulation && 
                dbTable == DBTable.GatorWeld && lstProjectVals.Count > 0)
            { lstWhereClause.Add("Project" + " IN(" + String.Join(",", lstProjectVals) + ")"); }

            //Inverse filtering to determine which values are left out of the filtered population
            if (selectType == SelectType.AvailableOperatorPopulation && lstOperatorVals.Count > 0)
            { lstWhereClause.Add("Operator" + " NOT IN(" + String.Join(",", lstOperatorVals) + ")"); }

            if (selectType == SelectType.AvailableSerialPopulation && lstSerialNoVals.Count > 0)
            { lstWhereClause.Add("SerialNumber" + " NOT IN(" + String.Join(",", lstSerialNoVals) + ")"); }

            // Example: AvailableProjectPopulation on GatorWeld with only operator O1 and project
            // P1 active gives SELECT DISTINCT Project FROM GatorWeld WHERE Operator IN(@value0)
            // AND Project NOT IN(@value1) ORDER BY Project ASC.
            if (selectType == SelectType.AvailableProjectPopulation && dbTable == DBTable.GatorWeld && lstProjectVals.Count > 0)
            { lstWhereClause.Add("Project" + " NOT IN(" + String.Join(",", lstProjectVals) + ")"); }


            // Conditions keep the order they were added in: date, status and dummy checks in
            // ActiveFilters order, then the IN lists, then the NOT IN lists.
            if (lstWhereClause.Count > 0)
            { ParameterizedCommandText = strCmdText + "WHERE " + string.Join(" AND ", lstWhereClause) + strOrderBy; }
            else
            { ParameterizedCommandText = strCmdText + strOrderBy; }

            // New parameter objects are made on every call, so each command gets its own set.
            ParameterizedValues = lstParameters.ToArray();

            return ParameterizedCommandText;

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Checks the staged entries against each other and against the active set, builds the
        /// merged list in tempColl, and commits it only when filterErrorList stays empty. Errors
        /// come from the date rules alone: a new date while a date filter is active, an end date
        /// without a start, or an end before the start. On success, the sorted list becomes
        /// ActiveFilters and the staged properties are reset. On failure, ActiveFilters and the
        /// staged entries stay as they were.
        /// </summary>
        public void AddStagedToActiveFilters(out List<string> filterErrorList)
        {
            bool bHasStart = false;
            bool bHasEnd = false;
            bool bIsDummy = false;
            DateTime dtEarlier = new DateTime();
            DateTime dtLater = new DateTime();

            int iStartIndex = 0, iEndIndex = 0;
            bool bCompleteDone = false, bIncompleteDone = false, 
                bSolnorixDone = false, bSBOXDone = false, bGATORDone = false;
            ObservableCollection<FilterContainer> tempColl = new ObservableCollection<FilterContainer>();
            filterErrorList = new List<string>();

            //******Notes*******
            ////Validation to check if filter is trying to be added that is already there- prevents duplicate filter types
            ////Validation that end date isn't prior to the start date
            ////Validation that the start date has been chosen, otherwise- the end date is meaningless- prevents loose end date filters

            bool bOldHasStart = ActiveFilters.Any(f => f.Name == "StartDate");
            // Active dates are checked because a second date filter is refused rather than
            // replacing the first.
            bool bOldHasEnd = ActiveFilters.Any(f => f.Name == "EndDate");

            // The assignment inside the condition records whether a staged start exists; its index
            // and parsed value are kept for building the active entries.
            if (bHasStart = StagedFilters.Any(f => f.Name == "StartDate")) { iStartIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "StartDate").FirstOrDefault());
                dtEarlier = DateTime.Parse(StagedFilters[iStartIndex].Value); }
            if (bHasEnd = StagedFilters.Any(f => f.Name == "EndDate")) { iEndIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "EndDate").FirstOrDefault());
                dtLater = DateTime.Parse(StagedFilters[iEndIndex].Value); }

            // Boolean and unit filters that are already active are skipped below, so this method
            // never adds a second copy of them.
            bCompleteDone = ActiveFilters.Any(f => f.Name == "CompleteJoint");
            bIncompleteDone = ActiveFilters.Any(f => f.Name == "IncompleteJoint");
            bIsDummy = ActiveFilters.Any(f => f.Name == "DummyJoint");
            bSolnorixDone = ActiveFilters.Any(f => f.Name == "SolnorixUnits");
            bSBOXDone = ActiveFilters.Any(f => f.Name == "SBOXUnits");
            bGATORDone = ActiveFilters.Any(f => f.Name == "GATORUnits");

            // Working copy seeded with the current active filters; new entries are appended to it.
            tempColl = new ObservableCollection<FilterContainer>(ActiveFilters);

            // Any staged entry typed DateTime is refused while a start or end date is active, even
            // one equal to the active date; the active date has to be removed first.
            if ((bOldHasStart && StagedFilters.Any(f => f.Type == typeof(DateTime))) || (bOldHasEnd && StagedFilters.Any(f => f.Type == typeof(DateTime))))
            { filterErrorList.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorDateFilterActive", "Date(s) filter already active!")); }
            else if (!bHasStart && bHasEnd)
            { filterErrorList.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorEndDateHasNoStart", "End date filter has no accompanying start date!")); }
            else if (bHasStart && bHasEnd)
            {
                // Equal dates are accepted and give a one-day label such as 05/06/2022 -
                // 05/06/2022, which FilterParameterization turns into a single equality.
                if (dtEarlier > dtLater)
                {
                    filterErrorList.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorEndDateBeforeStart", "End date is before start date!"));
                }
                else if (dtEarlier <= dtLater)
                {
                    // The start entry carries the label for the whole range. The end entry gets an
                    // empty label, and ClearOneFilter removes it together with the start.
                    tempColl.Add(new FilterContainer(StagedFilters[iStartIndex].Name, StagedFilters[iStartIndex].Type, 
                        StagedFilters[iStartIndex].Value, dtEarlier.ToString("dd/MM/yyyy") + " - " + dtLater.ToString("dd/MM/yyyy")));
                    tempColl.Add(new FilterContainer(StagedFilters[iEndIndex].Name, StagedFilters[iEndIndex].Type,
                        StagedFilters[iEndIndex].Value, ""));
                }

            }
            else if (bHasStart && !bHasEnd)
            { tempColl.Add(new FilterContainer(StagedFilters[iStartIndex].Name, StagedFilters[iStartIndex].Type,
                StagedFilters[iStartIndex].Value, dtEarlier.ToString("dd/MM/yyyy"))); }

            // Staged booleans hold the text of a bool, so "False" from a box ticked then cleared
            // adds nothing.
            if (!bCompleteDone)
            {
                if (StagedFilters.Any(f => f.Name == "CompleteJoint"))
                {
                    int iCompleteIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "CompleteJoint").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[iCompleteIndex].Value))
                        { tempColl.Add(new FilterContainer(StagedFilters[iCompleteIndex].Name, StagedFilters[iCompleteIndex].Type, 
                            StagedFilters[iCompleteIndex].Value, LanguagesManager.LabelsProvider.GetLabelTranslation("LJointComplete", "Complete Joint") + " ☑")); }
                }
            }

            if (!bIncompleteDone)
            {
                if (StagedFilters.Any(f => f.Name == "IncompleteJoint"))
                {
                    int iIncompleteIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "IncompleteJoint").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[iIncompleteIndex].Value))
                        { tempColl.Add(new FilterContainer(StagedFilters[iIncompleteIndex].Name, StagedFilters[iIncompleteIndex].Type, 
                            StagedFilters[iIncompleteIndex].Value, LanguagesManager.LabelsProvider.GetLabelTranslation("LIncompleteJoint", "Incomplete Joint") + " ☑")); }
                }
            }

            if (!bIsDummy)
            {
                if (StagedFilters.Any(f => f.Name == "DummyJoint"))
                {
                    int iDummyIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "DummyJoint").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[iDummyIndex].Value))
                        { tempColl.Add(new FilterContainer(StagedFilters[iDummyIndex].Name, StagedFilters[iDummyIndex].Type, 
                            StagedFilters[iDummyIndex].Value, LanguagesManager.LabelsProvider.GetLabelTranslation("LDummyJoint", "Dummy Joint") + " ☑")); }
                }
            }


            // The guard works on the staged entry itself. When no operator is staged,
            // FirstOrDefault gives null and the inner Contains is false.
            if (!tempColl.Contains(StagedFilters.Where(f => f.Name == "Operator").FirstOrDefault()))
            {
                if (StagedFilters.Contains(StagedFilters.Where(f => f.Name == "Operator").FirstOrDefault()))
                {
                    int iOpsIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "Operator").FirstOrDefault());
                    // An empty operator keeps its empty value for matching but gets a placeholder
                    // label.
                    if (StagedFilters[iOpsIndex].Value == "") 
                    { tempColl.Add(new FilterContainer(StagedFilters[iOpsIndex].Name, StagedFilters[iOpsIndex].Type, StagedFilters[iOpsIndex].Value, ("[Blank Operator]"))); }
                    else
                    { tempColl.Add(new FilterContainer(StagedFilters[iOpsIndex].Name, StagedFilters[iOpsIndex].Type, StagedFilters[iOpsIndex].Value, (StagedFilters[iOpsIndex].Value))); }
                }
            }

            // Serial numbers use their value as the label, with no placeholder for an empty one.
            if (!tempColl.Contains(StagedFilters.Where(f => f.Name == "SerialNumber").FirstOrDefault()))
            {
                if (StagedFilters.Contains(StagedFilters.Where(f => f.Name == "SerialNumber").FirstOrDefault()))
                { int iSerIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "SerialNumber").FirstOrDefault());
                    tempColl.Add(new FilterContainer(StagedFilters[iSerIndex].Name, StagedFilters[iSerIndex].Type, StagedFilters[iSerIndex].Value, (StagedFilters[iSerIndex].Value))); }
            }

            if (!tempColl.Contains(StagedFilters.Where(f => f.Name == "Project").FirstOrDefault()))
            {
                if (StagedFilters.Contains(StagedFilters.Where(f => f.Name == "Project").FirstOrDefault()))
                {
                    int iProjIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "Project").FirstOrDefault());
                    // An empty project gets a placeholder label, the same way an empty operator
                    // does.
                    if (StagedFilters[iProjIndex].Value == "")
                    { tempColl.Add(new FilterContainer(StagedFilters[iProjIndex].Name, StagedFilters[iProjIndex].Type, StagedFilters[iProjIndex].Value, ("[Blank Project]"))); }
                    else
                    { tempColl.Add(new FilterContainer(StagedFilters[iProjIndex].Name, StagedFilters[iProjIndex].Type, StagedFilters[iProjIndex].Value, (StagedFilters[iProjIndex].Value))); }
                }
            }

            // Unit labels are fixed text and are not looked up through LanguagesManager like the
            // joint labels.
            if (!bSolnorixDone)
            {
                if (StagedFilters.Any(f => f.Name == "SolnorixUnits"))
                {
                    int iSolnorixIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "SolnorixUnits").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[iSolnorixIndex].Value))
                    { tempColl.Add(new FilterContainer(StagedFilters[iSolnorixIndex].Name, StagedFilters[iSolnorixIndex].Type, StagedFilters[iSolnorixIndex].Value, 
                            "Obvara Units ☑")); }
                }
            }

            if (!bSBOXDone)
            {
                if (StagedFilters.Any(f => f.Name == "SBOXUnits"))
                {
                    int iSBOXIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "SBOXUnits").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[iSBOXIndex].Value))
                    { tempColl.Add(new FilterContainer(StagedFilters[iSBOXIndex].Name, StagedFilters[iSBOXIndex].Type, StagedFilters[iSBOXIndex].Value, 
                            "SBOX Units ☑")); }
                }
            }

            if (!bGATORDone)
            {
                if (StagedFilters.Any(f => f.Name == "GATORUnits"))
                {
                    int iGATORIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "GATORUnits").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[iGATORIndex].Value))
                    { tempColl.Add(new FilterContainer(StagedFilters[iGATORIndex].Name, StagedFilters[iGATORIndex].Type, StagedFilters[iGATORIndex].Value, 
                            "GATOR Units ☑")); }
                }
            }

            if (filterErrorList.Count == 0)
            {
                // Sorting by the type's full name puts booleans first, then dates, then strings
                // (System.Boolean, System.DateTime, System.String), then by name and label, so
                // EndDate sorts ahead of StartDate. FilterParameterization numbers its
                // placeholders in this order.
                List<FilterContainer> sortedList = tempColl.OrderBy(t => t.Type.ToString()).ThenBy(n => n.Name).ThenBy(v => v.DisplayValue).ToList();
                // Assigning a new collection runs the ActiveFilters setter and so refreshes the
                // value lists.
                ActiveFilters = new ObservableCollection<FilterContainer>(sortedList);
                // Reset only after the commit, so a failed attempt leaves the choices staged for
                // correction.
                _ClearSelectedStagedFilters();
            }
        }
        /// <summary>
        /// Empties the active set through its setter, which refreshes the value lists with no
        /// filters, then resets the staged properties.
        /// </summary>
        public void ClearFilters()
        {
            ActiveFilters = new ObservableCollection<FilterContainer>(); _ClearSelectedStagedFilters();
        }

        /// <summary>
        /// Removing from ActiveFilters in place bypasses its setter, so the value lists are
        /// refreshed explicitly below. Filters other than the start date are found by Name and
        /// DisplayValue.
        /// </summary>
        public void ClearOneFilter(FilterContainer filter)
        {
            //Date filter pairs are removed together when the start date is removed
            if (filter.Name == "StartDate") 
            { ActiveFilters.Remove(ActiveFilters.Where(sd => sd.Name == "StartDate").SingleOrDefault());
                // Contains on SingleOrDefault is false when no end date exists, so a start-only
                // filter removes just itself. More than one StartDate or EndDate entry would make
                // SingleOrDefault throw.
                if (ActiveFilters.Contains(ActiveFilters.Where(ed => ed.Name == "EndDate").SingleOrDefault())) 
                { ActiveFilters.Remove(ActiveFilters.Where(ed => ed.Name == "EndDate").SingleOrDefault()); }
            } else { ActiveFilters.Remove(ActiveFilters.Where(f => f.Name == filter.Name && f.DisplayValue == filter.DisplayValue).FirstOrDefault());  }

            if (FendaNor.Common.Helpers.IsWeldRecordsDBValid()) { _PopulateCollections(); }
        }
         /// <summary>
         /// Rebuilds the operator, serial and project lists. Each query leaves out values already
         /// active, so only values still available to add are offered. A table is queried when no
         /// unit-type filter for another table is active, or when its own is. Example: none active
         /// queries all three tables; GATORUnits alone queries only GatorWeld; SolnorixUnits with
         /// SBOXUnits queries WelteRix and SboxWeld.
         /// </summary>
         private void _PopulateCollections()
        {
            List<string> lstOperators = new List<string>();
            List<string> lstSerialNumbers = new List<string>();
            List<string> lstProjects = new List<string>();

            // One connection serves every query. Each reader and command is disposed before the
            // next opens. The blocks run in a fixed order, WelteRix, GatorWeld, SboxWeld, and that
            // order also sets the order of serial numbers in the final list.
            using (SQLiteConnection sqlConn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                // We will use a "using" block so that any unmanaged resources opened up inside of it 
                //  will automatically close, no need to explicitly close anything
                sqlConn.Open();

                //Query the Obvara weld table unless only GATOR or SBOX unit filters are active
                if ((!ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "GATORUnits").SingleOrDefault())
                        && !ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "SBOXUnits").SingleOrDefault())) 
						|| ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "SolnorixUnits").SingleOrDefault()))
                {
                    using (SQLiteCommand cmdOper = new SQLiteCommand(sqlConn))
                    {
                        // Operators from WelteRix that match every active filter, with the active
                        // operators themselves excluded by NOT IN.
                        cmdOper.CommandText = FilterParameterization(DBTable.WelteRix, SelectType.AvailableOperatorPopulation, false);
                        // AddRange must directly follow the call above, because the next
                        // FilterParameterization replaces ParameterizedValues.
                        cmdOper.Parameters.AddRange(ParameterizedValues);
                        using (SQLiteDataReader sqlReadOp = cmdOper.ExecuteReader())
                        {
                            while (sqlReadOp.Read())
                            {
                                // DBNull and empty text both read as an empty string. Only one
                                // blank entry is kept across all tables, while other operators can
                                // repeat when they appear in more than one table.
                                if (sqlReadOp["Operator"].ToString() == "")
                                {
                                    if (!lstOperators.Contains(("")))
                                    { lstOperators.Add(sqlReadOp["Operator"].ToString()); }
                                }
                                else { lstOperators.Add(sqlReadOp["Operator"].ToString()); }
                            }
                        }
                    }

                    using (SQLiteCommand cmdSerial = new SQLiteCommand(sqlConn))
                    {
                        cmdSerial.CommandText = FilterParameterization(DBTable.WelteRix, SelectType.AvailableSerialPopulation, false);
                        cmdSerial.Parameters.AddRange(ParameterizedValues);
                        using (SQLiteDataReader sqlReadSer = cmdSerial.ExecuteReader())
                        {
                            while (sqlReadSer.Read())
                            {
                                // Serials are neither deduplicated nor sorted afterwards; each
                                // table's block arrives in ascending order from its ORDER BY.
                                lstSerialNumbers.Add(sqlReadSer["SerialNumber"].ToString());
                            }
                        }
                    }
                }

                //Query the GATOR weld table unless only Obvara or SBOX unit filters are active
                if ((!ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "SolnorixUnits").SingleOrDefault())
                        && !ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "SBOXUnits").SingleOrDefault())) 
						|| ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "GATORUnits").SingleOrDefault()))
                {
                    using (SQLiteCommand cmdOper = new SQLiteCommand(sqlConn))
                    {
                        // Same pattern for GatorWeld, with the Gator-only status, dummy and
                        // project conditions applied.
                        cmdOper.CommandText = FilterParameterization(DBTable.GatorWeld, SelectType.AvailableOperatorPopulation, false);
                        cmdOper.Parameters.AddRange(ParameterizedValues);
                        using (SQLiteDataReader sqlReadOp = cmdOper.ExecuteReader())
                        {
                            while (sqlReadOp.Read())
                            {
                                if (sqlReadOp["Operator"].ToString() == "")
                                {
                                    if (!lstOperators.Contains(("")))
                                    { lstOperators.Add(sqlReadOp["Operator"].ToString()); }
                                }
                                else { lstOperators.Add(sqlReadOp["Operator"].ToString()); }
                            }
                        }
                    }

                    using (SQLiteCommand cmdSerial = new SQLiteCommand(sqlConn))
                    {
                        cmdSerial.CommandText = FilterParameterization(DBTable.GatorWeld, SelectType.AvailableSerialPopulation, false);
                        cmdSerial.Parameters.AddRange(ParameterizedValues);
                        using (SQLiteDataReader sqlReadSer = cmdSerial.ExecuteReader())
                        {
                            while (sqlReadSer.Read())
                            {
                                lstSerialNumbers.Add(sqlReadSer["SerialNumber"].ToString());
                            }
                        }
                    }

                    // GatorWeld is the only table queried for projects.
                    using (SQLiteCommand cmdProj = new SQLiteCommand(sqlConn))
                    {
                        cmdProj.CommandText = FilterParameterization(DBTable.GatorWeld, SelectType.AvailableProjectPopulation, false);
                        cmdProj.Parameters.AddRange(ParameterizedValues);
                        using (SQLiteDataReader sqlReadPrj = cmdProj.ExecuteReader())
                        {
                            while (sqlReadPrj.Read())
                            {
                                if (sqlReadPrj["Project"].ToString() == "")
                                {
                                    if (!lstProjects.Contains(("")))
                                    { lstProjects.Add(sqlReadPrj["Project"].ToString()); }
                                }
                                else { lstProjects.Add(sqlReadPrj["Project"].ToString()); }
                            }
                        }
                    }
                }

                //Query the SBOX weld table unless only Obvara or GATOR unit filters are active
                if ((!ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "SolnorixUnits").SingleOrDefault())
                        && !ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "GATORUnits").SingleOrDefault())) 
						|| ActiveFilters.Contains(ActiveFilters.Where(filter => filter.Name == "SBOXUnits").SingleOrDefault()))
                {
                    using (SQLiteCommand cmdOper = new SQLiteCommand(sqlConn))
                    {
                        // SboxWeld adds operators and serials only.
                        cmdOper.CommandText = FilterParameterization(DBTable.SboxWeld, SelectType.AvailableOperatorPopulation, false);
                        cmdOper.Parameters.AddRange(ParameterizedValues);
                        using (SQLiteDataReader sqlReadOp = cmdOper.ExecuteReader())
                        {
                            while (sqlReadOp.Read())
                            {
                                if (sqlReadOp["Operator"].ToString() == "")
                                {
                                    if (!lstOperators.Contains(("")))
                                    { lstOperators.Add(sqlReadOp["Operator"].ToString()); }
                                }
                                else { lstOperators.Add(sqlReadOp["Operator"].ToString()); }
                            }
                        }
                    }

                    using (SQLiteCommand cmdSerial = new SQLiteCommand(sqlConn))
                    {
                        cmdSerial.CommandText = FilterParameterization(DBTable.SboxWeld, SelectType.AvailableSerialPopulation, false);
                        cmdSerial.Parameters.AddRange(ParameterizedValues);
                        using (SQLiteDataReader sqlReadSer = cmdSerial.ExecuteReader())
                        {
                            while (sqlReadSer.Read())
                            {
                                lstSerialNumbers.Add(sqlReadSer["SerialNumber"].ToString());
                            }
                        }
                    }
                }

                // Operators and projects are sorted after merging, so values from different tables
                // interleave, and a blank entry sorts first.
                lstOperators.Sort();
                lstProjects.Sort();

                // The new collections go through the setters, so bindings are notified once per
                // list.
                AvailableOperators = new ObservableCollection<string>(lstOperators);
                AvailableSerialNumbers = new ObservableCollection<string>(lstSerialNumbers);
                AvailableProjects = new ObservableCollection<string>(lstProjects);
            }
        }

        /// <summary>
        /// Stages the current value of the property named by the expression. The property's type is
        /// read by reflection with any Nullable wrapper removed. An entry with the same name is
        /// replaced at its position, so this method keeps at most one staged entry per property. A
        /// null value leaves the list untouched.
        /// </summary>
        private void _AddPropToStagedFilters<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            string propName = ExtractPropertyName<T>(propertyExpression);
			Type type = System.Nullable.GetUnderlyingType(this.GetType().GetProperty(propName).PropertyType)
            ?? this.GetType().GetProperty(propName).PropertyType;
            var propValue = this.GetType().GetProperty(propName).GetValue(this);

            if (propValue != null)
            {
                if (StagedFilters.Any(f => f.Name == propName))
                {
                    int iStageFiltIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == propName).FirstOrDefault());
                    // The value is kept as ToString text, e.g. true becomes "True", which
                    // AddStagedToActiveFilters later reads back with Convert.ToBoolean or
                    // DateTime.Parse.
                    StagedFilters[iStageFiltIndex] = new FilterContainer(propName, type, propValue.ToString(), "");
                }
                else
                {
                    StagedFilters.Add(new FilterContainer(propName, type, propValue.ToString(), ""));
                }
            }
        }

        /// <summary>
        /// Each setter that sees a change stages again: the booleans stage "False" and the null
        /// assignments stage nothing. Replacing StagedFilters last drops those entries, so that
        /// line must stay after the resets.
        /// </summary>
        private void _ClearSelectedStagedFilters()
        {
            CompleteJoint = false; IncompleteJoint = false; DummyJoint = false;
            SerialNumber = null; Operator = null; Project = null;
            StartDate = null; EndDate = null;
            SolnorixUnits = false; SBOXUnits = false; GATORUnits = false;
            StagedFilters = new ObservableCollection<FilterContainer>();
        }
        #endregion
    }

}
