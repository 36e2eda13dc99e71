/*
 * Holds weld-record filter choices and turns them into parameterized SQLite queries over the
 * GatorWeld table. Setting a filter property stages an entry with a name, a type and a value.
 * AddStagedToActiveFilters checks the staged entries, merges them into the applied set, sorts that
 * set and resets the inputs. Replacing or editing the applied set reruns three queries that refill
 * the lists of operators, serial numbers and projects still open for choice, when the records
 * database exists. FilterParameterization writes its SQL text and parameters into public fields,
 * so each caller must use them before the next call overwrites them.
 */
using FendaNor.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;

namespace FendaNor.Model
{
    public class GatorFilter : BaseModel
    {
        #region Constants

        private const string DEF_GW_FILTER_STRING = "SELECT * FROM GatorWeld";

        #endregion Constants

        #region Variable Declarations

        //Declare Private Variables:
        public string ParameterizedCommandText = "";
        /// <summary>
        /// Backing fields for the staged inputs. The bools are staged whenever they change, while
        /// the strings and dates are staged only when they are not null.
        /// </summary>
        private bool _CompleteJoint;
        private bool _IncompleteJoint;
        private bool _DummyJoint;
        private string _SerialNumber;
        private string _Operator;
        private string _Project;
        /// <summary>
        /// Nullable, so null means no date is chosen, and a null value is never staged.
        /// </summary>
        private DateTime? _StartDate;
        private DateTime? _EndDate;
        private ObservableCollection<string> _AvailableSerialNumbers;
        private ObservableCollection<string> _AvailableOperators;
        private ObservableCollection<string> _AvailableProjects;
        /// <summary>
        /// Holds at most one entry per property name, because staging replaces an existing entry of
        /// the same name instead of adding a second one.
        /// </summary>
        private ObservableCollection<FilterContainer> _StagedFilters;
        /// <summary>
        /// The applied filters. This set may hold several Operator, SerialNumber or Project
        /// entries, and FilterParameterization turns each such group into one IN list.
        /// </summary>
        private ObservableCollection<FilterContainer> _ActiveFilters;
        //Declare Public Variables:
        public SQLiteCommand ParameterizedCommand;
        public SQLiteParameter[] ParameterizedValues;

        #endregion Variable Declarations

        #region Properties (CSharp Getters/Setters)

        public bool CompleteJoint
        {
            get
            {
                return _CompleteJoint;
            }
            set
            {
                // The guard skips the notification and the restaging when the value is unchanged,
                // so assigning the same value twice leaves StagedFilters as it is.
                if (_CompleteJoint != value)
                {
                    _CompleteJoint = value;
                    OnPropertyChanged(() => CompleteJoint);
                    // Staging reads the value back through reflection, so it must run after the
                    // field is set. Otherwise it would stage the old value.
                    _AddPropToStagedFilters(() => CompleteJoint);
                }
            }
        }

        public bool IncompleteJoint
        {
            get
            {
                return _IncompleteJoint;
            }
            set
            {
                if (_IncompleteJoint != value)
                {
                    _IncompleteJoint = value;
                    OnPropertyChanged(() => IncompleteJoint);
                    _AddPropToStagedFilters(() => IncompleteJoint);
                }
            }
        }

        public bool DummyJoint
        {
            get
            {
                return _DummyJoint;
            }
            set
            {
                if (_DummyJoint != value)
                {
                    _DummyJoint = value;
                    OnPropertyChanged(() => DummyJoint);
                    _AddPropToStagedFilters(() => DummyJoint);
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                // The string comparison is by value. An empty string differs from null and is
                // staged, so an empty selection becomes a filter on a blank value.
                if (_SerialNumber != value)
                {
                    _SerialNumber = value;
                    OnPropertyChanged(() => SerialNumber);
                    _AddPropToStagedFilters(() => SerialNumber);
                }
            }
        }

        public string Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                if (_Operator != value)
                {
                    _Operator = value;
                    OnPropertyChanged(() => Operator);
                    _AddPropToStagedFilters(() => Operator);
                }
            }
        }

        public string Project
        {
            get
            {
                return _Project;
            }
            set
            {
                if (_Project != value)
                {
                    _Project = value;
                    OnPropertyChanged(() => Project);
                    _AddPropToStagedFilters(() => Project);
                }
            }
        }

        public DateTime? StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                // Setting null clears the field but leaves any entry staged earlier, because the
                // staging step ignores null values.
                if (_StartDate != value)
                {
                    _StartDate = value;
                    OnPropertyChanged(() => StartDate);
                    _AddPropToStagedFilters(() => StartDate);
                }
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged(() => EndDate);
                    _AddPropToStagedFilters(() => EndDate);
                }
            }
        }

        public ObservableCollection<string> AvailableSerialNumbers
        {
            get
            {
                return _AvailableSerialNumbers;
            }
            set
            {
                // These lists are choices offered to the user, not filters, so a change here
                // raises a notification but stages nothing.
                if (_AvailableSerialNumbers != value)
                {
                    _AvailableSerialNumbers = value;
                    OnPropertyChanged(() => AvailableSerialNumbers);
                }
            }
        }

        public ObservableCollection<string> AvailableOperators
        {
            get
            {
                return _AvailableOperators;
            }
            set
            {
                if (_AvailableOperators != value)
                {
                    _AvailableOperators = value;
                    OnPropertyChanged(() => AvailableOperators);
                }
            }
        }

        public ObservableCollection<string> AvailableProjects
        {
            get
            {
                return _AvailableProjects;
            }
            set
            {
                if (_AvailableProjects != value)
                {
                    _AvailableProjects = value;
                    OnPropertyChanged(() => AvailableProjects);
                }
            }
        }


        public ObservableCollection<FilterContainer> StagedFilters
        {
            get
            {
                return _StagedFilters;
            }
            set
            {
                // Assigning a new collection drops every staged entry at once.
                // _ClearSelectedStagedFilters relies on this.
                if (_StagedFilters != value)
                {
                    _StagedFilters = value;
                    OnPropertyChanged(() => StagedFilters);
                }
            }
        }

        public ObservableCollection<FilterContainer> ActiveFilters
        {
            get
            {
                return _ActiveFilters;
            }
            set
            {
                if (_ActiveFilters != value)
                {
                    _ActiveFilters = value;
                    OnPropertyChanged(() => ActiveFilters);
                    // The comparison is by reference. Any new collection triggers a repopulation,
                    // but Add or Remove on the existing collection does not, which is why
                    // ClearOneFilter repopulates on its own.
                    if (Helpers.DoesWeldRecordsDBExist())
                    {//Ensure database file present.
                        _PopulateCollections();
                    }
                }
            }
        }

        #endregion Properties (CSharp Getters/Setters)

        #region Constructors

        /// <summary>
        /// ActiveFilters is assigned last, and its setter may run the population queries at once.
        /// When the database file exists, the available lists are filled from the table with no
        /// filters applied.
        /// </summary>
        public GatorFilter()
        {//Constructor:
            AvailableOperators = new ObservableCollection<string>();
            AvailableSerialNumbers = new ObservableCollection<string>();
            StagedFilters = new ObservableCollection<FilterContainer>();
            ActiveFilters = new ObservableCollection<FilterContainer>();
        }

        #endregion Constructors

        #region Public Functions and Methods

        public string FilterParameterization(SelectType selectType, bool getCount)
        {
            //This overload for handling SelectType enumeration.
            List<string> _whereClauses = new List<string>();
            List<SQLiteParameter> _parameters = new List<SQLiteParameter>();
            List<string> _parameterStrings = new List<string>();//this potentially contains strings that can be embedded into SQL statement.
            List<string> _operatorNames = new List<string>();
            List<string> _serialNumbers = new List<string>();
            List<string> _projectNames = new List<string>();
            // Every parameter name is "@value" plus this counter, so each use must advance it to
            // keep the names unique within one statement.
            int _parameterCounter = 0;
            string selectTop = "";
            string selectSQL = "";
            string orderByEnd = "";

            bool hasStartDate;
            bool hasEndDate;
            DateTime stDate = DateTime.MinValue;
            DateTime edDate = DateTime.MinValue;

            // Both dates are read before the loop, because the range case needs the two values
            // whichever date entry the loop reaches first. Value holds the text written at staging
            // and is parsed back with the current culture.
            hasStartDate = ActiveFilters.Any(f => f.Name == "StartDate");
            if (hasStartDate)
            {//Not a given, only present if a start date filter set.
                stDate = DateTime.Parse(ActiveFilters.Where(f => f.Name == "StartDate").FirstOrDefault().Value);
            }
            hasEndDate = ActiveFilters.Any(f => f.Name == "EndDate");
            if (hasEndDate)
            {//Not a given, only present if an end date filter set.
                edDate = DateTime.Parse(ActiveFilters.Where(f => f.Name == "EndDate").FirstOrDefault().Value);
            }
            // Both date entries fall into the same case. This flag lets the first one handle the
            // pair and makes the second do nothing.
            bool dateFilteringDone = false;
            switch (selectType)
            {
                case SelectType.DistinctSerials:
                case SelectType.AvailableSerialPopulation:
                    // The Distinct and AvailablePopulation kinds share their SELECT text and
                    // differ only in how the matching name filters are applied further down.
                    selectTop = getCount ? "SELECT COUNT(DISTINCT SerialNumber) FROM GatorWeld " : "SELECT DISTINCT SerialNumber FROM GatorWeld ";
                    orderByEnd = " ORDER BY SerialNumber ASC";
                    break;
                case SelectType.DistinctOperators:
                case SelectType.AvailableOperatorPopulation:
                    selectTop = getCount ? "SELECT COUNT(DISTINCT Operator) FROM GatorWeld " : "SELECT DISTINCT Operator FROM GatorWeld ";
                    orderByEnd = " ORDER BY Operator ASC";
                    break;
                case SelectType.DistinctProjects:
                case SelectType.AvailableProjectPopulation:
                    selectTop = getCount ? "SELECT COUNT(DISTINCT Project) FROM GatorWeld " : "SELECT DISTINCT Project FROM GatorWeld ";
                    orderByEnd = " ORDER BY Project ASC";
                    break;
                case SelectType.JointInfo:
                    // JointInfo returns a fixed column list ordered by weld number, while
                    // AllJointInfo returns every column ordered by date and then time. With
                    // getCount both count all matching rows.
                    selectTop = getCount ? "SELECT COUNT(*) FROM GatorWeld " : "SELECT DISTINCT SEQNO,WeldNumber,WeldDateTime,Latitude,Longitude,DummyJoint,FinalBeadOK,SerialNumber,SourceFile FROM GatorWeld ";
                    orderByEnd = " ORDER BY WeldNumber ASC";
                    break;
                case SelectType.AllJointInfo:
                    selectTop = getCount ? "SELECT COUNT(*) FROM GatorWeld " : "SELECT DISTINCT * FROM GatorWeld ";
                    orderByEnd = " ORDER BY WeldDate, WeldTime ASC";
                    break;
                default:
                    {
                        break;
                    }
            }

            // The order of ActiveFilters decides the parameter numbering. For example, with
            // CompleteJoint, then Operator X, then Operator Y, the loop gives @value0 = "1",
            // @value1 = X and @value2 = Y.
            foreach (FilterContainer filt in ActiveFilters)
            {
                switch (filt.Name)
                {
                    case "StartDate":
                    case "EndDate":
                        {
                            if (dateFilteringDone)
                            {
                                break;
                            }

                            // A range needs both dates with start not after end. The two
                            // parameters take consecutive numbers, so the counter moves on by two.
                            if (hasStartDate && hasEndDate && stDate <= edDate)
                            {
                                // The range takes two consecutive numbers, for example @value2 and
                                // @value3 when the counter is 2. That is why the counter advances
                                // by two below.
                                string stDateParam = "@value" + _parameterCounter.ToString();
                                string edDateParam = "@value" + (_parameterCounter + 1).ToString();
                                SQLiteParameter sqlLiteStDateParam = new SQLiteParameter(stDateParam)
                                {
                                    Value = stDate.ToString("yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)
                                };
                                _parameters.Add(sqlLiteStDateParam);

                                SQLiteParameter sqlLiteEdDateParam = new SQLiteParameter(edDateParam)
                                {
                                    Value = edDate.ToString("yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)
                                };
                                _parameters.Add(sqlLiteEdDateParam);
                                _whereClauses.Add("WeldDate BETWEEN " + stDateParam + " AND " + edDateParam);
                                dateFilteringDone = true;//Flag to ignore present filters.
                                _parameterCounter += 2;//Increment by 2, we are using 2 parameters.
                                break;
                            }
                            // A start date alone filters on that single day by equality. Both date
                            // cases send the date as yy-MM-dd text formatted with the invariant
                            // culture.
                            if (hasStartDate && !hasEndDate)
                            {
                                string stDateParam = "@value" + _parameterCounter.ToString();
                                SQLiteParameter sqlLiteStDateParam = new SQLiteParameter(stDateParam)
                                {
                                    Value = stDate.ToString("yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)
                                };
                                _parameters.Add(sqlLiteStDateParam);
                                _whereClauses.Add("WeldDate = " + stDateParam);
                                dateFilteringDone = true;//Flag to ignore present filters.
                                _parameterCounter++;//Increment by only 1 parameter.
                                break;
                            }
                            else
                            {
                                // This is reached for an end date without a start, or for both
                                // dates with the start after the end. No date condition is added
                                // in either case.
                                break;
                            }
                        }
                    case "CompleteJoint":
                        {
                            // The post-increment uses the current count in the name and then moves
                            // the counter on for the next parameter.
                            string value = "@value" + (_parameterCounter++).ToString();
                            SQLiteParameter sqlLiteValue = new SQLiteParameter(value)
                            {
                                Value = "1"
                            };
                            _parameters.Add(sqlLiteValue);
                            _whereClauses.Add("FinalBeadOK = " + value);
                            break;
                        }
                    case "IncompleteJoint":
                        {
                            string value = "@value" + (_parameterCounter++).ToString();
                            // If CompleteJoint and IncompleteJoint are both active, two conditions
                            // on FinalBeadOK ask for 1 and for 0 at once, so the query matches no
                            // rows.
                            SQLiteParameter sqlLiteValue = new SQLiteParameter(value)
                            {
                                Value = "0" //"FinalBeadOK" is considered where incomplete weld.
                            };
                            _parameters.Add(sqlLiteValue);
                            _whereClauses.Add("FinalBeadOK = " + value);
                            break;
                        }
                    case "DummyJoint":
                        {
                            string value = "@value" + (_parameterCounter++).ToString();
                            SQLiteParameter sqlLiteValue = new SQLiteParameter(value)
                            {
                                Value = "1"
                            };
                            _parameters.Add(sqlLiteValue);
                            _whereClauses.Add("DummyJoint = " + value);
                            break;
                        }
                    case "Operator":
                        {
                            // Chosen operators do not narrow the distinct operator list. For
                            // AvailableOperatorPopulation they are still collected, so they can be
                            // excluded with NOT IN below.
                            if (selectType == SelectType.DistinctOperators)
                            {
                                break;
                            }
                            string value = "@value" + (_parameterCounter++).ToString();
                            SQLiteParameter sqlLiteValue = new SQLiteParameter(value)
                            {
                                Value = filt.Value
                            };
                            _parameters.Add(sqlLiteValue);
                            // Only the parameter name is kept here. Several operator entries can
                            // be active, and they are joined into one IN list after the loop.
                            _operatorNames.Add(value);
                            break;
                        }
                    case "SerialNumber":
                        {
                            if (selectType == SelectType.DistinctSerials)
                            {
                                break;
                            }
                            string value = "@value" + (_parameterCounter++).ToString();
                            SQLiteParameter sqlLiteValue = new SQLiteParameter(value)
                            {
                                Value = filt.Value
                            };
                            _parameters.Add(sqlLiteValue);
                            _serialNumbers.Add(value);
                            break;
                        }
                    case "Project":
                        {//Note this does not filter on selectType DistinctProjects
                            if (selectType != SelectType.DistinctProjects)
                            {
                                string value = "@value" + (_parameterCounter++).ToString();
                                SQLiteParameter sqlLiteValue = new SQLiteParameter(value)
                                {
                                    Value = filt.Value
                                };
                                _parameters.Add(sqlLiteValue);
                                _projectNames.Add(value);
                            }
                            break;
                        }
                }
            }

            // Values of one kind form a single IN list, so any of them matches, while different
            // kinds are joined with AND. For example, Operator IN(@value1,@value2) AND
            // SerialNumber IN(@value3).
            if (selectType != SelectType.DistinctOperators && selectType != SelectType.AvailableOperatorPopulation && _operatorNames.Count > 0)
            {
                _whereClauses.Add("Operator IN(" + string.Join(",", _operatorNames) + ")");
            }
            if (selectType != SelectType.DistinctSerials && selectType != SelectType.AvailableSerialPopulation && _serialNumbers.Count > 0)
            {
                _whereClauses.Add("SerialNumber IN(" + string.Join(",", _serialNumbers) + ")");
            }
            if (selectType != SelectType.DistinctProjects && selectType != SelectType.AvailableProjectPopulation && _projectNames.Count > 0)
            {
                _whereClauses.Add("Project IN(" + string.Join(",", _projectNames) + ")");
            }

            //Now counter filter active filter values from available ones.
            if (selectType == SelectType.AvailableOperatorPopulation && _operatorNames.Count > 0)
            {
                // For the available-population queries, values already applied are excluded so the
                // list offers only new choices. The other kinds' IN filters still narrow it,
                // because each IN block above skips only its own population kind.
                _whereClauses.Add("Operator NOT IN(" + string.Join(",", _operatorNames) + ")");
            }
            if (selectType == SelectType.AvailableSerialPopulation && _serialNumbers.Count > 0)
            {
                _whereClauses.Add("SerialNumber NOT IN(" + string.Join(",", _serialNumbers) + ")");
            }
            if (selectType == SelectType.AvailableProjectPopulation && _projectNames.Count > 0)
            {
                _whereClauses.Add("Project NOT IN(" + string.Join(",", _projectNames) + ")");
            }

            // With no conditions the text is just the SELECT and the ORDER BY. The SELECT strings
            // end in a space, which keeps "GatorWeld WHERE" separated.
            if (_whereClauses.Count > 0)
            {
                // Tracing the example above with JointInfo gives the fixed column list, then
                // "WHERE FinalBeadOK = @value0 AND Operator IN(@value1,@value2)", then " ORDER BY
                // WeldNumber ASC".
                ParameterizedCommandText = selectTop + "WHERE " + string.Join(" AND ", _whereClauses) + orderByEnd;
            }
            else
            {
                ParameterizedCommandText = selectTop + orderByEnd;
            }

            // These parameters go with the text just built. A later call replaces both, so the
            // caller must attach them before building again.
            ParameterizedValues = _parameters.ToArray();
            return ParameterizedCommandText;
        }

        /// <summary>
        /// Checks the staged entries against the applied ones and merges them into a sorted copy.
        /// Only when no error was found does the copy replace ActiveFilters and the inputs get
        /// reset. Translated messages for any problems are returned through filterErrorList.
        /// </summary>
        public void AddStagedToActiveFilters(out List<string> filterErrorList)
        {//Here is where we add what has been staged to the Active Filters.
           
            bool hasStartDateActive = false;
            bool hasEndDateActive = false;
            bool hasStartDateStaged = false;
            bool hasEndDateStaged = false;
            DateTime stFilterDate = DateTime.MinValue;
            DateTime edFilterDate = DateTime.MinValue;
            int stDateIndex = 0;
            int edDateIndex = 0;
            bool hasCompleteJointActive = false;
            bool hasIncompleteJointActive = false;
            bool hasDummyJointActive = false;
            // The list is always created, so callers can test Count, and an empty list means the
            // merge was committed.
            filterErrorList = new List<string>();

            ObservableCollection<FilterContainer> tmpFilters = new ObservableCollection<FilterContainer>();

            hasStartDateActive = ActiveFilters.Any(f => f.Name == "StartDate");
            hasEndDateActive = ActiveFilters.Any(f => f.Name == "EndDate");
            // The assignment inside the condition stores the flag and tests it in one step. The
            // index is used below to copy the staged entry.
            if (hasStartDateStaged = StagedFilters.Any(f => f.Name == "StartDate"))
            {
                stDateIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "StartDate").FirstOrDefault());
                stFilterDate = DateTime.Parse(StagedFilters[stDateIndex].Value);
            }
            if (hasEndDateStaged = StagedFilters.Any(f => f.Name == "EndDate"))
            {
                edDateIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "EndDate").FirstOrDefault());
                edFilterDate = DateTime.Parse(StagedFilters[edDateIndex].Value);
            }
            hasCompleteJointActive = ActiveFilters.Any(f => f.Name == "CompleteJoint");
            hasIncompleteJointActive = ActiveFilters.Any(f => f.Name == "IncompleteJoint");
            hasDummyJointActive = ActiveFilters.Any(f => f.Name == "DummyJoint");

            // The merge works on a copy, so a failed check leaves ActiveFilters untouched.
            tmpFilters = new ObservableCollection<FilterContainer>(ActiveFilters);

            //Date Filter error checking.
            if ((hasStartDateActive && StagedFilters.Any(f => f.Type == typeof(DateTime))) || (hasEndDateActive && StagedFilters.Any(f => f.Type == typeof(DateTime))))
            {
                // Any staged date is refused while a date filter is applied. Staged date entries
                // carry the DateTime type, because staging unwraps the nullable type.
                filterErrorList.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorDateFilterActive", "Date(s) filter already active!"));
            }
            else if (!hasStartDateStaged && hasEndDateStaged)
            {
                // An end date alone is refused, even though FilterParameterization would simply
                // ignore it.
                filterErrorList.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorEndDateHasNoStart", "End date filter has no accompanying start date!"));
            }
            else if (hasStartDateStaged && hasEndDateStaged)
            {
                if (stFilterDate > edFilterDate)
                {
                    // A reversed range is refused, and nothing from the date pair is added.
                    filterErrorList.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorEndDateBeforeStart", "End date is before start date!"));
                }
                else
                {
                    // The start entry's display text describes the whole range, and the end entry
                    // gets empty display text.
                    tmpFilters.Add(new FilterContainer(StagedFilters[stDateIndex].Name, StagedFilters[stDateIndex].Type, StagedFilters[stDateIndex].Value, stFilterDate.ToString("dd/MM/yyyy") + " - " + edFilterDate.ToString("dd/MM/yyyy")));
                    tmpFilters.Add(new FilterContainer(StagedFilters[edDateIndex].Name, StagedFilters[edDateIndex].Type, StagedFilters[edDateIndex].Value, ""));
                }
            }
            else if (hasStartDateStaged && !hasEndDateStaged)
            {//Here we have no end date selected, the start date alone is used.
                tmpFilters.Add(new FilterContainer(StagedFilters[stDateIndex].Name, StagedFilters[stDateIndex].Type, StagedFilters[stDateIndex].Value, stFilterDate.ToString("dd/MM/yyyy")));
            }
            //Bool Filter error checking.
            if (!hasCompleteJointActive)
            {
                // A flag is added only when it is not already applied and its staged value is
                // true. A flag that was ticked and then unticked is staged as "False" and skipped
                // here.
                if (StagedFilters.Any(f => f.Name == "CompleteJoint"))
                {
                    int compJointIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "CompleteJoint").FirstOrDefault());
                    // The staged value is the text from bool.ToString, which Convert.ToBoolean
                    // parses back.
                    if (Convert.ToBoolean(StagedFilters[compJointIndex].Value))
                    {
                        tmpFilters.Add(new FilterContainer(StagedFilters[compJointIndex].Name, StagedFilters[compJointIndex].Type, StagedFilters[compJointIndex].Value,LanguagesManager.LabelsProvider.GetLabelTranslation("LJointComplete", "Complete Joint") + " ☑" ));
                    }
                }
            }
            if (!hasIncompleteJointActive)
            {
                if (StagedFilters.Any(f => f.Name == "IncompleteJoint"))
                {
                    int inCompJointIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "IncompleteJoint").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[inCompJointIndex].Value))
                    {
                        tmpFilters.Add(new FilterContainer(StagedFilters[inCompJointIndex].Name, StagedFilters[inCompJointIndex].Type, StagedFilters[inCompJointIndex].Value, LanguagesManager.LabelsProvider.GetLabelTranslation("LIncompleteJoint", "Incomplete Joint") + " ☑"));
                    }
                }
            }
            if (!hasDummyJointActive)
            {
                if (StagedFilters.Any(f => f.Name == "DummyJoint"))
                {
                    int dummyJointIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "DummyJoint").FirstOrDefault());
                    if (Convert.ToBoolean(StagedFilters[dummyJointIndex].Value))
                    {
                        tmpFilters.Add(new FilterContainer(StagedFilters[dummyJointIndex].Name, StagedFilters[dummyJointIndex].Type, StagedFilters[dummyJointIndex].Value, LanguagesManager.LabelsProvider.GetLabelTranslation("LDummyJoint", "Dummy Joint") + " ☑"));
                    }
                }
            }
            //Operator, Serial Number & Project
            if (!tmpFilters.Contains(StagedFilters.Where(f => f.Name == "Operator").FirstOrDefault()))
            {
                // When nothing of this name is staged, FirstOrDefault gives null and the inner
                // check fails, so nothing is added.
                if (StagedFilters.Contains(StagedFilters.Where(f => f.Name == "Operator").FirstOrDefault()))
                {
                    int operatorIndex  = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "Operator").FirstOrDefault());
                    // A blank operator keeps its empty value for the query but gets a readable
                    // display text.
                    if (StagedFilters[operatorIndex].Value == "")
                    {
                        tmpFilters.Add(new FilterContainer(StagedFilters[operatorIndex].Name, StagedFilters[operatorIndex].Type, StagedFilters[operatorIndex].Value, "[Blank Operator]"));
                    }
                    else
                    {
                        tmpFilters.Add(new FilterContainer(StagedFilters[operatorIndex].Name, StagedFilters[operatorIndex].Type, StagedFilters[operatorIndex].Value, StagedFilters[operatorIndex].Value));
                    }

                }
            }
            // Serial numbers have no blank display text, so an empty serial shows as empty text.
            if (!tmpFilters.Contains(StagedFilters.Where(f => f.Name == "SerialNumber").FirstOrDefault()))
            {
                if (StagedFilters.Contains(StagedFilters.Where(f => f.Name == "SerialNumber").FirstOrDefault()))
                {
                    int serialIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "SerialNumber").FirstOrDefault());
                    tmpFilters.Add(new FilterContainer(StagedFilters[serialIndex].Name, StagedFilters[serialIndex].Type, StagedFilters[serialIndex].Value, StagedFilters[serialIndex].Value));
                }
            }
            if (!tmpFilters.Contains(StagedFilters.Where(f => f.Name == "Project").FirstOrDefault()))
            {
                if (StagedFilters.Contains(StagedFilters.Where(f => f.Name == "Project").FirstOrDefault()))
                {
                    int projectIndex = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == "Project").FirstOrDefault());
                    if (StagedFilters[projectIndex].Value == "")
                    {
                        tmpFilters.Add(new FilterContainer(StagedFilters[projectIndex].Name, StagedFilters[projectIndex].Type, StagedFilters[projectIndex].Value, "[Blank Project]"));
                    }
                    else
                    {
                        tmpFilters.Add(new FilterContainer(StagedFilters[projectIndex].Name, StagedFilters[projectIndex].Type, StagedFilters[projectIndex].Value, StagedFilters[projectIndex].Value));
                    }
                }
            }


            // When there are errors, the merged copy is discarded and the staged inputs are kept,
            // so the user can correct them.
            if (filterErrorList.Count == 0)
            {//Clear error(s) so igonre sorting and overwriting of ActiveFilters.
                // The type's name text orders bool entries, then dates, then strings. Among the
                // dates, EndDate sorts before StartDate. FilterParameterization reads both dates
                // before its loop, so that order does not change the SQL.
                List<FilterContainer> tmpFiltersSorted = tmpFilters.OrderBy(t => t.Type.ToString()).ThenBy(n => n.Name).ThenBy(v => v.DisplayValue).ToList();
                // The assignment runs the ActiveFilters setter, which refreshes the available
                // lists against the new filters.
                ActiveFilters = new ObservableCollection<FilterContainer>(tmpFiltersSorted);
                // The reset must come after the copy, because the entries above were built from
                // StagedFilters.
                _ClearSelectedStagedFilters();
            }
        }

        /// <summary>
        /// The new empty collection runs the setter, so the available lists are refilled with no
        /// filters, and then the staged inputs are reset.
        /// </summary>
        public void ClearFilters()
        {
            ActiveFilters = new ObservableCollection<FilterContainer>();
            _ClearSelectedStagedFilters();
        }

        public void ClearOneFilter(FilterContainer filter)
        {
            // Removing the start removes the end as well. A lone end date would be ignored, but a
            // lone start would act as an equality filter. Removing only the end goes through the
            // general branch and leaves the start as an equality filter.
            if (filter.Name == "StartDate")
            {//These two need to go together 
                //Start date just selects the range option above but should be removed, otherwise it will read as Equal To Date.
                ActiveFilters.Remove(ActiveFilters.Where(sd => sd.Name == "StartDate").SingleOrDefault());
                // SingleOrDefault expects one entry at most. The date check in
                // AddStagedToActiveFilters refuses a second date pair while one is applied.
                if (ActiveFilters.Contains(ActiveFilters.Where(ed => ed.Name == "EndDate").SingleOrDefault()))
                {
                    ActiveFilters.Remove(ActiveFilters.Where(ed => ed.Name == "EndDate").SingleOrDefault());
                }
            }
            else
            {//Everything else is independent we should, just need to access by the displayed contents.
                // The entry is found by its name and display text. The first match is removed.
                ActiveFilters.Remove(ActiveFilters.Where(f => f.Name == filter.Name && f.DisplayValue == filter.DisplayValue).FirstOrDefault());
            }
            // Remove edits the collection in place and does not run the ActiveFilters setter, so
            // the available lists are refreshed here.
            if (Helpers.DoesWeldRecordsDBExist())
            {//Ensure database file present.
                _PopulateCollections();
            }
        }
        #endregion Public Functions and Methods

        #region Private Functions and Methods

        /// <summary>
        /// Runs three queries on one open connection, one for each of operators, serial numbers and
        /// projects. Each query uses the active filters but leaves out values already chosen of its
        /// own kind. The results are published only after all three are read.
        /// </summary>
        private void _PopulateCollections()
        {
            List<string> _operatorsPopulation = new List<string>();
            List<string> _serialNumbersPopulation = new List<string>();
            List<string> _projectsPopulation = new List<string>();

            using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = FilterParameterization(SelectType.AvailableOperatorPopulation, false);
                    // FilterParameterization has just replaced ParameterizedValues, so the
                    // parameters must be attached here before the next build overwrites them.
                    cmd.Parameters.AddRange(ParameterizedValues);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The population query selects only this column, and the rows arrive
                            // in ascending order from its ORDER BY.
                            _operatorsPopulation.Add(reader["Operator"].ToString());
                        }
                    }
                }
                using (SQLiteCommand cmd2 = new SQLiteCommand(conn))
                {
                    cmd2.CommandText = FilterParameterization(SelectType.AvailableSerialPopulation, false);
                    cmd2.Parameters.AddRange(ParameterizedValues);
                    using (var reader = cmd2.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            _serialNumbersPopulation.Add(reader["SerialNumber"].ToString());
                        }
                    }
                }
                using (SQLiteCommand cmd3 = new SQLiteCommand(conn))
                {
                    cmd3.CommandText = FilterParameterization(SelectType.AvailableProjectPopulation, false);
                    cmd3.Parameters.AddRange(ParameterizedValues);
                    using (var reader = cmd3.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            _projectsPopulation.Add(reader["Project"].ToString());
                        }
                    }
                }

                // Each list is replaced with a new collection rather than edited, so its setter
                // raises a change notification.
                AvailableOperators = new ObservableCollection<string>(_operatorsPopulation);
                AvailableSerialNumbers = new ObservableCollection<string>(_serialNumbersPopulation);
                AvailableProjects = new ObservableCollection<string>(_projectsPopulation);
            }
        }

        /// <summary>
        /// Stages the current value of the named property. The lambda yields the name, and
        /// reflection supplies the declared type and the value. Called from each filter property
        /// setter after its field is set.
        /// </summary>
        private void _AddPropToStagedFilters<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {//This function made generic by too much refactoring, leave as is.
            string propName = this.ExtractPropertyName(propertyExpression);
            // The nullable type is unwrapped so that date entries carry DateTime. The date check
            // in AddStagedToActiveFilters compares against typeof(DateTime).
            Type propType = Nullable.GetUnderlyingType(GetType().GetProperty(propName).PropertyType) ?? GetType().GetProperty(propName).PropertyType;
            object propValue = GetType().GetProperty(propName).GetValue(this);
            // Null values are not staged, so clearing a string or date input does not remove an
            // entry staged earlier.
            if (propValue != null)
            {
                if (StagedFilters.Any(f => f.Name == propName))
                {//We have already staged this filter then update.
                    int ind = StagedFilters.IndexOf(StagedFilters.Where(f => f.Name == propName).FirstOrDefault());
                    // The entry is replaced at the same index, which keeps one entry per name and
                    // keeps its position.
                    StagedFilters[ind] = new FilterContainer(propName, propType, propValue.ToString(), "");
                }
                else
                {//Add additional onto the collection
                    StagedFilters.Add(new FilterContainer(propName, propType, propValue.ToString(), ""));
                }
            }
        }

        /// <summary>
        /// Resets every filter input and then discards the staged entries. The resets go through
        /// the setters, so their order against the final assignment matters.
        /// </summary>
        private void _ClearSelectedStagedFilters()
        {
            //Unset all checkbox types:
            CompleteJoint = false;
            // A flag that was true is restaged here as "False" by its setter. That entry is thrown
            // away by the assignment at the end.
            IncompleteJoint = false;
            DummyJoint = false;
            // Null is not staged, so these resets only clear the fields and raise notifications.
            SerialNumber = null;
            Operator = null;
            Project = null;
            StartDate = null;
            EndDate = null;
            // This must come last. Placed earlier, the flag resets above would leave "False"
            // entries in the new collection.
            StagedFilters = new ObservableCollection<FilterContainer>();//Finally clear after use above.
        }
        #endregion Private Functions and Methods
    }
}
