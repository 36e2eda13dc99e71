namespace FendaNor.Model
{
    using FendaNor.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// Each setter passes OnPropertyChanged a lambda that refers to the property, not a literal
    /// name, so the property is named through the compiler.
    /// </summary>
    public class RDFFile : BaseModel
    {
        /// <summary>
        /// Only stored and reported. No member of this class compares it against an expected token.
        /// </summary>
        private string _ValidStartToken;
        private string _MachineType;
        private string _SerialNumber;
        private string _PlantNumber;
        private string _PropertyOf;
        private string _CopyrightNotice;
        /// <summary>
        /// OperatingVoltage and RecordCount are ints, so their setters compare by value.
        /// </summary>
        private int _OperatingVoltage;
        private string _SoftwareVersion;
        /// <summary>
        /// Independent of the lists. InitLists does not reset it, and adding items to any list does
        /// not update it.
        /// </summary>
        private int _RecordCount;
        /// <summary>
        /// All list fields from here on start null, and InitLists replaces every one of them.
        /// Before that, reading a list property returns null, and calling Add on it throws
        /// NullReferenceException.
        /// </summary>
        private List<DateTime> _ServiceDueDate;
        private List<bool> _ServiceFlag;
        private List<bool> _CoolTimeEnabledFlag;
        private List<bool> _ISO12176OperatorFlag;
        private List<bool> _ISOTraceabilityFlag;
        private List<int> _FittingType;
        private List<string> _BarcodeString;
        private List<string> _FittingBatch;
        private List<string> _Component1Batch;
        private List<string> _Component2Batch;
        private List<string> _OptionalFittingData;
        private List<string> _Operator;
        private List<string> _Project;
        private List<string> _ProjectJointNumber;
        private List<string> _Location;
        private List<int> _JointNumber;
        /// <summary>
        /// One DateTime per item. The type keeps the date and the time together; no code here
        /// splits or formats them.
        /// </summary>
        private List<DateTime> _RTCDateTime;
        private List<string> _Optional1;
        private List<string> _Optional2;
        private List<float> _TargetRCoil;
        private List<float> _ToleranceRCoil;
        private List<float> _ActualRCoil;
        private List<float> _TargetEnergy;
        private List<float> _TargetFusionTime;
        private List<float> _TargetVoltage;
        private List<float> _AchievedFusionTime;
        private List<float> _AchievedEnergy;
        private List<float> _TargetCoolTime;
        private List<float> _AchievedCoolTime;
        private List<int> _JointStatus;
        private List<int> _ValidSampleCount;
        private List<float> _AmbientTemp;
        private List<float> _InternalTemp;
        private List<float> _Frequency;
        /// <summary>
        /// The five graph fields are lists of lists. InitLists creates only the empty outer list,
        /// so each inner list has to be created by whoever adds to the outer one.
        /// </summary>
        private List<List<float>> _GraphTimesList;
        private List<List<float>> _GraphInVoltList;
        private List<List<float>> _GraphOutVoltsList;
        private List<List<float>> _GraphOutAmpsList;
        private List<List<float>> _GraphEnergyList;

        /// <summary>
        /// String setters use the string != operator, which compares characters ordinally, not
        /// references. Assigning an equal string held in a different instance therefore raises no
        /// notification.
        /// </summary>
        public string MachineType
        {
            get { return _MachineType; }
            set
            {
                if (_MachineType != value)
                {
                    _MachineType = value;
                    OnPropertyChanged(() => this.MachineType);
                }
            }
        }
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set
            {
                if (_SerialNumber != value)
                {
                    _SerialNumber = value;
                    OnPropertyChanged(() => this.SerialNumber);
                }
            }
        }
        public string PlantNumber
        {
            get { return _PlantNumber; }
            set
            {
                if (_PlantNumber != value)
                {
                    _PlantNumber = value;
                    OnPropertyChanged(() => this.PlantNumber);
                }
            }
        }
        public string PropertyOf
        {
            get { return _PropertyOf; }
            set
            {
                if (_PropertyOf != value)
                {
                    _PropertyOf = value;
                    OnPropertyChanged(() => this.PropertyOf);
                }
            }
        }
        /// <summary>
        /// Example: with OperatingVoltage already holding a number, assigning that same number does
        /// nothing. Assigning any other number stores it and notifies once.
        /// </summary>
        public int OperatingVoltage
        {
            get { return _OperatingVoltage; }
            set
            {
                if (_OperatingVoltage != value)
                {
                    _OperatingVoltage = value;
                    OnPropertyChanged(() => this.OperatingVoltage);
                }
            }
        }
        public string SoftwareVersion
        {
            get { return _SoftwareVersion; }
            set
            {
                if (_SoftwareVersion != value)
                {
                    _SoftwareVersion = value;
                    OnPropertyChanged(() => this.SoftwareVersion);
                }
            }
        }
        public string CopyrightNotice
        {
            get { return _CopyrightNotice; }
            set
            {
                if (_CopyrightNotice != value)
                {
                    _CopyrightNotice = value;
                    OnPropertyChanged(() => this.CopyrightNotice);
                }
            }
        }
        /// <summary>
        /// Example: with RecordCount at 3, assigning 3 is ignored, while assigning 4 stores it and
        /// raises one notification.
        /// </summary>
        public int RecordCount
        {
            get { return _RecordCount; }
            set
            {
                if (_RecordCount != value)
                {
                    _RecordCount = value;
                    OnPropertyChanged(() => this.RecordCount);
                }
            }
        }
        /// <summary>
        /// List setters compare references, not contents. Assigning a different list with identical
        /// items still notifies. Add, Remove or Clear on the current list never goes through the
        /// setter, so bound views are not told about item changes by this class.
        /// </summary>
        public List<DateTime> ServiceDueDate
        {
            get { return _ServiceDueDate; }
            set
            {
                if (_ServiceDueDate != value)
                {
                    _ServiceDueDate = value;
                    OnPropertyChanged(() => this.ServiceDueDate);
                }
            }
        }
        public List<bool> ServiceFlag
        {
            get { return _ServiceFlag; }
            set
            {
                if (_ServiceFlag != value)
                {
                    _ServiceFlag = value;
                    OnPropertyChanged(() => this.ServiceFlag);
                }
            }
        }
        public List<bool> CoolTimeEnabledFlag
        {
            get { return _CoolTimeEnabledFlag; }
            set
            {
                if (_CoolTimeEnabledFlag != value)
                {
                    _CoolTimeEnabledFlag = value;
                    OnPropertyChanged(() => this.CoolTimeEnabledFlag);
                }
            }
        }
        /// <summary>
        /// A bool per item, stored as given. Nothing here derives it from the other flag lists.
        /// </summary>
        public List<bool> ISO12176OperatorFlag
        {
            get { return _ISO12176OperatorFlag; }
            set
            {
                if (_ISO12176OperatorFlag != value)
                {
                    _ISO12176OperatorFlag = value;
                    OnPropertyChanged(() => this.ISO12176OperatorFlag);
                }
            }
        }
        public List<bool> ISOTraceabilityFlag
        {
            get { return _ISOTraceabilityFlag; }
            set
            {
                if (_ISOTraceabilityFlag != value)
                {
                    _ISOTraceabilityFlag = value;
                    OnPropertyChanged(() => this.ISOTraceabilityFlag);
                }
            }
        }
        /// <summary>
        /// Raw integers. No code in this class maps them to names or checks their range.
        /// </summary>
        public List<int> FittingType
        {
            get { return _FittingType; }
            set
            {
                if (_FittingType != value)
                {
                    _FittingType = value;
                    OnPropertyChanged(() => this.FittingType);
                }
            }
        }
        /// <summary>
        /// Kept as plain strings, with no parsing in this class. Any meaning inside the barcode has
        /// to be read out by other code.
        /// </summary>
        public List<string> BarcodeString
        {
            get { return _BarcodeString; }
            set
            {
                if (_BarcodeString != value)
                {
                    _BarcodeString = value;
                    OnPropertyChanged(() => this.BarcodeString);
                }
            }
        }
        public List<string> FittingBatch
        {
            get { return _FittingBatch; }
            set
            {
                if (_FittingBatch != value)
                {
                    _FittingBatch = value;
                    OnPropertyChanged(() => this.FittingBatch);
                }
            }
        }
        public List<string> Component1Batch
        {
            get { return _Component1Batch; }
            set
            {
                if (_Component1Batch != value)
                {
                    _Component1Batch = value;
                    OnPropertyChanged(() => this.Component1Batch);
                }
            }
        }
        public List<string> Component2Batch
        {
            get { return _Component2Batch; }
            set
            {
                if (_Component2Batch != value)
                {
                    _Component2Batch = value;
                    OnPropertyChanged(() => this.Component2Batch);
                }
            }
        }
        public List<string> OptionalFittingData
        {
            get { return _OptionalFittingData; }
            set
            {
                if (_OptionalFittingData != value)
                {
                    _OptionalFittingData = value;
                    OnPropertyChanged(() => this.OptionalFittingData);
                }
            }
        }
        public List<string> Operator
        {
            get { return _Operator; }
            set
            {
                if (_Operator != value)
                {
                    _Operator = value;
                    OnPropertyChanged(() => this.Operator);
                }
            }
        }
        public List<string> Project
        {
            get { return _Project; }
            set
            {
                if (_Project != value)
                {
                    _Project = value;
                    OnPropertyChanged(() => this.Project);
                }
            }
        }
        /// <summary>
        /// Stored as strings, unlike JointNumber, which is a List of int. The two are separate
        /// lists, and no code here converts one into the other.
        /// </summary>
        public List<string> ProjectJointNumber
        {
            get { return _ProjectJointNumber; }
            set
            {
                if (_ProjectJointNumber != value)
                {
                    _ProjectJointNumber = value;
                    OnPropertyChanged(() => this.ProjectJointNumber);
                }
            }
        }
        /// <summary>
        /// Integer counterpart to ProjectJointNumber. Being ints, these values cannot hold letters
        /// or leading zeros.
        /// </summary>
        public List<int> JointNumber
        {
            get { return _JointNumber; }
            set
            {
                if (_JointNumber != value)
                {
                    _JointNumber = value;
                    OnPropertyChanged(() => this.JointNumber);
                }
            }
        }
       
        /// <summary>
        /// A single string like the header values, even though it is declared among the lists.
        /// InitLists leaves it unchanged.
        /// </summary>
        public string ValidStartToken
        {
            get { return _ValidStartToken; }
            set
            {
                if (_ValidStartToken != value)
                {
                    _ValidStartToken = value;
                    OnPropertyChanged(() => this.ValidStartToken);
                }
            }
        }
        
        /// <summary>
        /// One timestamp per item. InitLists clears it together with the other lists but does not
        /// touch the ServiceDueDate values already read.
        /// </summary>
        public List<DateTime> RTCDateTime
        {
            get { return _RTCDateTime; }
            set
            {
                if (_RTCDateTime != value)
                {
                    _RTCDateTime = value;
                    OnPropertyChanged(() => this.RTCDateTime);
                }
            }
        }
        public List<string> Optional1
        {
            get { return _Optional1; }
            set
            {
                if (_Optional1 != value)
                {
                    _Optional1 = value;
                    OnPropertyChanged(() => this.Optional1);
                }
            }
        }
        public List<string> Optional2
        {
            get { return _Optional2; }
            set
            {
                if (_Optional2 != value)
                {
                    _Optional2 = value;
                    OnPropertyChanged(() => this.Optional2);
                }
            }
        }
        
        /// <summary>
        /// TargetRCoil, ToleranceRCoil and ActualRCoil are three separate float lists. No code here
        /// computes a tolerance window from them or compares actual against target.
        /// </summary>
        public List<float> TargetRCoil
        {
            get { return _TargetRCoil; }
            set
            {
                if (_TargetRCoil != value)
                {
                    _TargetRCoil = value;
                    OnPropertyChanged(() => this.TargetRCoil);
                }
            }
        }
        public List<float> ToleranceRCoil
        {
            get { return _ToleranceRCoil; }
            set
            {
                if (_ToleranceRCoil != value)
                {
                    _ToleranceRCoil = value;
                    OnPropertyChanged(() => this.ToleranceRCoil);
                }
            }
        }
        public List<float> ActualRCoil
        {
            get { return _ActualRCoil; }
            set
            {
                if (_ActualRCoil != value)
                {
                    _ActualRCoil = value;
                    OnPropertyChanged(() => this.ActualRCoil);
                }
            }
        }
        public List<float> TargetEnergy
        {
            get { return _TargetEnergy; }
            set
            {
                if (_TargetEnergy != value)
                {
                    _TargetEnergy = value;
                    OnPropertyChanged(() => this.TargetEnergy);
                }
            }
        }
        public List<float> TargetFusionTime
        {
            get { return _TargetFusionTime; }
            set
            {
                if (_TargetFusionTime != value)
                {
                    _TargetFusionTime = value;
                    OnPropertyChanged(() => this.TargetFusionTime);
                }
            }
        }
        public List<float> TargetVoltage
        {
            get { return _TargetVoltage; }
            set
            {
                if (_TargetVoltage != value)
                {
                    _TargetVoltage = value;
                    OnPropertyChanged(() => this.TargetVoltage);
                }
            }
        }
        /// <summary>
        /// The achieved lists sit beside the target lists, but this class never compares them.
        /// Checking achieved against target values is up to the callers.
        /// </summary>
        public List<float> AchievedFusionTime
        {
            get { return _AchievedFusionTime; }
            set
            {
                if (_AchievedFusionTime != value)
                {
                    _AchievedFusionTime = value;
                    OnPropertyChanged(() => this.AchievedFusionTime);
                }
            }
        }
        public List<float> AchievedEnergy
        {
            get { return _AchievedEnergy; }
            set
            {
                if (_AchievedEnergy != value)
                {
                    _AchievedEnergy = value;
                    OnPropertyChanged(() => this.AchievedEnergy);
                }
            }
        }
        public List<float> TargetCoolTime
        {
            get { return _TargetCoolTime; }
            set
            {
                if (_TargetCoolTime != value)
                {
                    _TargetCoolTime = value;
                    OnPropertyChanged(() => this.TargetCoolTime);
                }
            }
        }
        public List<float> AchievedCoolTime
        {
            get { return _AchievedCoolTime; }
            set
            {
                if (_AchievedCoolTime != value)
                {
                    _AchievedCoolTime = value;
                    OnPropertyChanged(() => this.AchievedCoolTime);
                }
            }
        }
        /// <summary>
        /// Integer codes, stored without interpretation. Nothing here turns them into a pass or
        /// fail result.
        /// </summary>
        public List<int> JointStatus
        {
            get { return _JointStatus; }
            set
            {
                if (_JointStatus != value)
                {
                    _JointStatus = value;
                    OnPropertyChanged(() => this.JointStatus);
                }
            }
        }
        /// <summary>
        /// Kept apart from the graph lists. No code ties a count here to the length of any inner
        /// graph list.
        /// </summary>
        public List<int> ValidSampleCount
        {
            get { return _ValidSampleCount; }
            set
            {
                if (_ValidSampleCount != value)
                {
                    _ValidSampleCount = value;
                    OnPropertyChanged(() => this.ValidSampleCount);
                }
            }
        }
        /// <summary>
        /// AmbientTemp, InternalTemp and Frequency are float lists filled only from outside this
        /// class.
        /// </summary>
        public List<float> AmbientTemp
        {
            get { return _AmbientTemp; }
            set
            {
                if (_AmbientTemp != value)
                {
                    _AmbientTemp = value;
                    OnPropertyChanged(() => this.AmbientTemp);
                }
            }
        }
        public List<float> InternalTemp
        {
            get { return _InternalTemp; }
            set
            {
                if (_InternalTemp != value)
                {
                    _InternalTemp = value;
                    OnPropertyChanged(() => this.InternalTemp);
                }
            }
        }
        public List<float> Frequency
        {
            get { return _Frequency; }
            set
            {
                if (_Frequency != value)
                {
                    _Frequency = value;
                    OnPropertyChanged(() => this.Frequency);
                }
            }
        }
        /// <summary>
        /// Outer list of inner float lists. Nothing here checks that the times, voltages, amps and
        /// energy inner lists for the same position have equal lengths.
        /// </summary>
        public List<List<float>> GraphTimesList
        {
            get { return _GraphTimesList; }
            set
            {
                if (_GraphTimesList != value)
                {
                    _GraphTimesList = value;
                    OnPropertyChanged(() => this.GraphTimesList);
                }
            }
        }
        public List<List<float>> GraphInVoltList
        {
            get { return _GraphInVoltList; }
            set
            {
                if (_GraphInVoltList != value)
                {
                    _GraphInVoltList = value;
                    OnPropertyChanged(() => this.GraphInVoltList);
                }
            }
        }
        public List<List<float>> GraphOutVoltsList
        {
            get { return _GraphOutVoltsList; }
            set
            {
                if (_GraphOutVoltsList != value)
                {
                    _GraphOutVoltsList = value;
                    OnPropertyChanged(() => this.GraphOutVoltsList);
                }
            }
        }
        public List<List<float>> GraphOutAmpsList
        {
            get { return _GraphOutAmpsList; }
            set
            {
                if (_GraphOutAmpsList != value)
                {
                    _GraphOutAmpsList = value;
                    OnPropertyChanged(() => this.GraphOutAmpsList);
                }
            }
        }
        public List<List<float>> GraphEnergyList
        {
            get { return _GraphEnergyList; }
            set
            {
                if (_GraphEnergyList != value)
                {
                    _GraphEnergyList = value;
                    OnPropertyChanged(() => this.GraphEnergyList);
                }
            }
        }

        /// <summary>
        /// Declared last but initialised with the other string lists in InitLists. Where a property
        /// sits in the file has no effect on behaviour.
        /// </summary>
        public List<string> Location
        {
            get { return _Location; }
            set
            {
                if (_Location != value)
                {
                    _Location = value;
                    OnPropertyChanged(() => this.Location);
                }
            }
        }

        /// <summary>
        /// Assigns a fresh empty list to every list property through its setter, so each assignment
        /// raises its own notification: 39 on every call. A new list is never the same reference as
        /// the old one, even when the old one was already empty. Header values such as
        /// SerialNumber, ValidStartToken and RecordCount keep whatever they held.
        /// </summary>
        public void InitLists()
        {
            // Calling InitLists again drops the previous lists from this object. Code still
            // holding an old list keeps its items, but later changes to that list no longer reach
            // this model.
            ServiceDueDate = new List<DateTime>();
            ServiceFlag = new List<bool>();
            ISO12176OperatorFlag = new List<bool>();
            CoolTimeEnabledFlag = new List<bool>();
            ISOTraceabilityFlag = new List<bool>();
            FittingType = new List<int>();
            BarcodeString = new List<string>();
            FittingBatch = new List<string>();
            Component1Batch = new List<string>();
            Component2Batch = new List<string>();
            OptionalFittingData = new List<string>();
            Operator = new List<string>();
            Project = new List<string>();
            ProjectJointNumber = new List<string>();
            Location = new List<string>();


            // The remaining lists get the same treatment. Their order here has no effect, since
            // each assignment is independent.
            Optional1 = new List<string>();
            Optional2 = new List<string>();
            JointNumber = new List<int>();
            RTCDateTime = new List<DateTime>();
            TargetRCoil = new List<float>();
            ToleranceRCoil = new List<float>();
            ActualRCoil = new List<float>();
            TargetEnergy = new List<float>();
            TargetFusionTime = new List<float>();
            TargetVoltage = new List<float>();
            AchievedFusionTime = new List<float>();
            AchievedEnergy = new List<float>();
            TargetCoolTime = new List<float>();
            AchievedCoolTime = new List<float>();
            JointStatus = new List<int>();
            ValidSampleCount = new List<int>();
            // Only the outer graph lists are created here. Every inner list starts missing until
            // something adds one.
            GraphTimesList = new List<List<float>>();
            GraphInVoltList = new List<List<float>>();
            GraphOutVoltsList = new List<List<float>>();
            GraphOutAmpsList = new List<List<float>>();
            GraphEnergyList = new List<List<float>>();
            AmbientTemp = new List<float>();
            InternalTemp = new List<float>();
            Frequency = new List<float>();
        }
    } // End of RDFFile class
} // End of namespace FendaNor.Model
