/*
 * Holds one weld record as a flat set of change-notifying properties: machine and site details, a
 * target and an achieved value for each weld phase, two pipe descriptions, operator and project
 * text, GPS data, and a list of image strings. Each property keeps a private backing field. Its
 * setter calls OnPropertyChanged only when the new value differs from the stored one, so listeners
 * see one notification per real change. HasWeldImages is computed from WeldImagesList, and
 * MapPosition also raises GMapPositionChanged. No call order is required, and the class does no
 * parsing, validation or unit conversion of what it stores.
 */
using FendaNor.Common;
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Windows;
using System.Collections.ObjectModel;

namespace FendaNor.Model
{
   /// <summary>
   /// OnPropertyChanged is called unqualified and is not declared here, so it comes from BaseModel
   /// or one of its ancestors. Every notifying setter below depends on it. The class adds no
   /// constructor, so a new instance starts with null strings, zero numbers and false flags until a
   /// caller assigns values.
   /// </summary>
   public class GatorDataModel : BaseModel, IDataModel
    {
        //==========
        // Events
        //
        public event EventHandler SelectedRecordChanged;

        public event EventHandler FileNameChanged;

        /// <summary>
        /// Raised only by the MapPosition setter, and only after that setter has already raised the
        /// MapPosition property notification. Handlers receive EventArgs.Empty, so they must read
        /// MapPosition from the sender to learn the new point.
        /// </summary>
        public event EventHandler GMapPositionChanged;


        /// <summary>
        /// Backing field for IsChanged, which is declared near the end of the class. None of the
        /// other setters writes to it, so editing SerialNumber or any other property leaves
        /// IsChanged untouched. It changes only when IsChanged itself is assigned.
        /// </summary>
        private bool _IsChanged;

        private string _SerialNumber;
        /// <summary>
        /// String properties in this class compare with the string != operator, which is an
        /// ordinal, case-sensitive value comparison. For example, changing "ab12" to "AB12" raises
        /// a notification, and so does changing null to "", because null and the empty string are
        /// not equal.
        /// </summary>
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set
            {
                // The equality guard stops a notification when the same value is assigned again.
                // Without it, code that copies one record's values into another would raise a
                // notification for every property, even the ones that did not change.
                if ((_SerialNumber != value))
                {
                    _SerialNumber = value;
                    // The lambda names the property by symbol rather than by a string literal. The
                    // compiler therefore checks that the property exists, and a rename made with
                    // refactoring tools updates this reference along with the property.
                    OnPropertyChanged(() => SerialNumber);
                }
            }
        }

        private string _PlantNumber;
        /// <summary>
        /// Kept as free text, like SerialNumber. Nothing here links the two values or requires
        /// either one to be non-empty.
        /// </summary>
        public string PlantNumber
        {
            get { return _PlantNumber; }
            set
            {
                if ((_PlantNumber != value))
                {
                    _PlantNumber = value;
                    OnPropertyChanged(() => PlantNumber);
                }
            }
        }

        private string _PropertyOf;
        public string PropertyOf
        {
            get { return _PropertyOf; }
            set
            {
                if ((_PropertyOf != value))
                {
                    _PropertyOf = value;
                    OnPropertyChanged(() => PropertyOf);
                }
            }
        }

        private int _Voltage;
        /// <summary>
        /// An int comparison is exact. Assigning 230 twice raises one notification. Fractional
        /// input cannot be stored, and any rounding or truncation happens before the assignment.
        /// </summary>
        public int Voltage
        {
            get { return _Voltage; }
            set
            {
                if ((_Voltage != value))
                {
                    _Voltage = value;
                    OnPropertyChanged(() => Voltage);
                }
            }
        }

        private string _SoftwareVersion;
        /// <summary>
        /// Stored as a plain string, so version text is never compared numerically here. For
        /// example, "1.10" and "1.1" count as different values, and replacing one with the other
        /// raises a notification.
        /// </summary>
        public string SoftwareVersion
        {
            get { return _SoftwareVersion; }
            set
            {
                if ((_SoftwareVersion != value))
                {
                    _SoftwareVersion = value;
                    OnPropertyChanged(() => SoftwareVersion);
                }
            }
        }

        private string _Weather;
        /// <summary>
        /// Weather, Ground, Earth and Wind are free-text strings. This class does not limit them to
        /// a fixed set of values, so whatever text a caller supplies is stored and reported as is.
        /// </summary>
        public string Weather
        {
            get { return _Weather; }
            set
            {
                if ((_Weather != value))
                {
                    _Weather = value;
                    OnPropertyChanged(() => Weather);
                }
            }
        }

        private string _Ground;
        public string Ground
        {
            get { return _Ground; }
            set
            {
                if ((_Ground != value))
                {
                    _Ground = value;
                    OnPropertyChanged(() => Ground);
                }
            }
        }

        private string _Earth;
        public string Earth
        {
            get { return _Earth; }
            set
            {
                if ((_Earth != value))
                {
                    _Earth = value;
                    OnPropertyChanged(() => Earth);
                }
            }
        }

        private string _Wind;
        public string Wind
        {
            get { return _Wind; }
            set
            {
                if ((_Wind != value))
                {
                    _Wind = value;
                    OnPropertyChanged(() => Wind);
                }
            }
        }

        private float _DigDepth;
        /// <summary>
        /// Float properties compare with the float != operator. Assigning 1.5f after 1.5f raises
        /// nothing. Assigning 0f after -0f also raises nothing, because the two zeros compare
        /// equal. NaN compares unequal even to itself, so assigning NaN raises a notification on
        /// every assignment, even when the field already holds NaN.
        /// </summary>
        public float DigDepth
        {
            get { return _DigDepth; }
            set
            {
                if ((_DigDepth != value))
                {
                    _DigDepth = value;
                    OnPropertyChanged(() => DigDepth);
                }
            }
        }

        private float _Altitude;
        /// <summary>
        /// Altitude is a float, while Latitude and Longitude further down are strings. None of the
        /// three is derived from the others or from MapPosition, so each one must be assigned on
        /// its own.
        /// </summary>
        public float Altitude
        {
            get { return _Altitude; }
            set
            {
                if ((_Altitude != value))
                {
                    _Altitude = value;
                    OnPropertyChanged(() => Altitude);
                }
            }
        }

        private string _ServiceDueDate;
        /// <summary>
        /// The due date is kept as text and is never parsed here. As a result, this class cannot
        /// sort or compare it as a date, and any string is accepted, including an empty one.
        /// </summary>
        public string ServiceDueDate
        {
            get { return _ServiceDueDate; }
            set
            {
                if ((_ServiceDueDate != value))
                {
                    _ServiceDueDate = value;
                    OnPropertyChanged(() => ServiceDueDate);
                }
            }
        }

        private int _ServiceDueJoint;
        /// <summary>
        /// ServiceDueJoint and WeldNumber are both ints, but IsServiceFlagged is not computed from
        /// them. The flag changes only when a caller assigns it.
        /// </summary>
        public int ServiceDueJoint
        {
            get { return _ServiceDueJoint; }
            set
            {
                if ((_ServiceDueJoint != value))
                {
                    _ServiceDueJoint = value;
                    OnPropertyChanged(() => ServiceDueJoint);
                }
            }
        }

        private bool _IsServiceFlagged;
        /// <summary>
        /// Like every bool in this class, the setter raises a notification only when the value
        /// flips between true and false.
        /// </summary>
        public bool IsServiceFlagged
        {
            get { return _IsServiceFlagged; }
            set
            {
                if ((_IsServiceFlagged != value))
                {
                    _IsServiceFlagged = value;
                    OnPropertyChanged(() => IsServiceFlagged);
                }
            }
        }

        private bool _PowerFail;
        /// <summary>
        /// Stored status flag. It is not derived from Voltage or any other property here.
        /// </summary>
        public bool PowerFail
        {
            get { return _PowerFail; }
            set
            {
                if ((_PowerFail != value))
                {
                    _PowerFail = value;
                    OnPropertyChanged(() => PowerFail);
                }
            }
        }

        private bool _ISOOperator;
        /// <summary>
        /// ISOOperator and ISOTraceability are independent bools. Setting one has no effect on the
        /// other.
        /// </summary>
        public bool ISOOperator
        {
            get { return _ISOOperator; }
            set
            {
                if ((_ISOOperator != value))
                {
                    _ISOOperator = value;
                    OnPropertyChanged(() => ISOOperator);
                }
            }
        }

        private bool _ISOTraceability;
        public bool ISOTraceability
        {
            get { return _ISOTraceability; }
            set
            {
                if ((_ISOTraceability != value))
                {
                    _ISOTraceability = value;
                    OnPropertyChanged(() => ISOTraceability);
                }
            }
        }

        private bool _CoilPipe;
        public bool CoilPipe
        {
            get { return _CoilPipe; }
            set
            {
                if ((_CoilPipe != value))
                {
                    _CoilPipe = value;
                    OnPropertyChanged(() => CoilPipe);
                }
            }
        }

        private bool _AmbTempError;
        /// <summary>
        /// AmbTempError and IntTempError are separate from AmbientTemp and InternalTemp. A caller
        /// must set these flags itself, because nothing here compares the temperatures against a
        /// limit.
        /// </summary>
        public bool AmbTempError
        {
            get { return _AmbTempError; }
            set
            {
                if ((_AmbTempError != value))
                {
                    _AmbTempError = value;
                    OnPropertyChanged(() => AmbTempError);
                }
            }
        }

        private bool _IntTempError;
        public bool IntTempError
        {
            get { return _IntTempError; }
            set
            {
                if ((_IntTempError != value))
                {
                    _IntTempError = value;
                    OnPropertyChanged(() => IntTempError);
                }
            }
        }

        private bool _ExtrapolatedData;
        /// <summary>
        /// Like the other flags in this block, ExtrapolatedData is stored exactly as assigned and
        /// does not affect any other value in the record.
        /// </summary>
        public bool ExtrapolatedData
        {
            get { return _ExtrapolatedData; }
            set
            {
                if ((_ExtrapolatedData != value))
                {
                    _ExtrapolatedData = value;
                    OnPropertyChanged(() => ExtrapolatedData);
                }
            }
        }

        private bool _DummyJoint;
        public bool DummyJoint
        {
            get { return _DummyJoint; }
            set
            {
                if ((_DummyJoint != value))
                {
                    _DummyJoint = value;
                    OnPropertyChanged(() => DummyJoint);
                }
            }
        }

        private bool _DualPressure;
        public bool DualPressure
        {
            get { return _DualPressure; }
            set
            {
                if ((_DualPressure != value))
                {
                    _DualPressure = value;
                    OnPropertyChanged(() => DualPressure);
                }
            }
        }

        private bool _FinalBeadOK;
        /// <summary>
        /// A stored result flag. It is not worked out from the bead targets or achieved values in
        /// this class.
        /// </summary>
        public bool FinalBeadOK
        {
            get { return _FinalBeadOK; }
            set
            {
                if ((_FinalBeadOK != value))
                {
                    _FinalBeadOK = value;
                    OnPropertyChanged(() => FinalBeadOK);
                }
            }
        }

        private float _TargetHeaterTemperature;
        /// <summary>
        /// The Target properties from here down to TargetDwellTime have matching Achieved
        /// properties, declared in the same phase order starting at AchievedHeaterTemperature. This
        /// class never compares a target with its achieved value, so any pass or fail decision must
        /// be stored separately, for example in JointStatus.
        /// </summary>
        public float TargetHeaterTemperature
        {
            get { return _TargetHeaterTemperature; }
            set
            {
                if ((_TargetHeaterTemperature != value))
                {
                    _TargetHeaterTemperature = value;
                    OnPropertyChanged(() => TargetHeaterTemperature);
                }
            }
        }

        private float _TargetBeadPressure;
        public float TargetBeadPressure
        {
            get { return _TargetBeadPressure; }
            set
            {
                if ((_TargetBeadPressure != value))
                {
                    _TargetBeadPressure = value;
                    OnPropertyChanged(() => TargetBeadPressure);
                }
            }
        }

        private float _TargetBeadDistance;
        public float TargetBeadDistance
        {
            get { return _TargetBeadDistance; }
            set
            {
                if ((_TargetBeadDistance != value))
                {
                    _TargetBeadDistance = value;
                    OnPropertyChanged(() => TargetBeadDistance);
                }
            }
        }

        private float _TargetBeadPIT;
        /// <summary>
        /// The name is used as it stands. The value is a float stored without any range check, like
        /// the other targets.
        /// </summary>
        public float TargetBeadPIT
        {
            get { return _TargetBeadPIT; }
            set
            {
                if ((_TargetBeadPIT != value))
                {
                    _TargetBeadPIT = value;
                    OnPropertyChanged(() => TargetBeadPIT);
                }
            }
        }

        private float _TargetBeadTime;
        public float TargetBeadTime
        {
            get { return _TargetBeadTime; }
            set
            {
                if ((_TargetBeadTime != value))
                {
                    _TargetBeadTime = value;
                    OnPropertyChanged(() => TargetBeadTime);
                }
            }
        }

        private float _TargetExpansionTime;
        public float TargetExpansionTime
        {
            get { return _TargetExpansionTime; }
            set
            {
                if ((_TargetExpansionTime != value))
                {
                    _TargetExpansionTime = value;
                    OnPropertyChanged(() => TargetExpansionTime);
                }
            }
        }

        private float _TargetExpansionDistance;
        public float TargetExpansionDistance
        {
            get { return _TargetExpansionDistance; }
            set
            {
                if ((_TargetExpansionDistance != value))
                {
                    _TargetExpansionDistance = value;
                    OnPropertyChanged(() => TargetExpansionDistance);
                }
            }
        }

        private float _TargetSoakTime;
        /// <summary>
        /// Soak, fusion and cool phases each have a time and a pressure target, and each one
        /// notifies on its own. Setting TargetSoakTime, for instance, raises nothing for
        /// TargetSoakPressure.
        /// </summary>
        public float TargetSoakTime
        {
            get { return _TargetSoakTime; }
            set
            {
                if ((_TargetSoakTime != value))
                {
                    _TargetSoakTime = value;
                    OnPropertyChanged(() => TargetSoakTime);
                }
            }
        }

        private float _TargetSoakPressure;
        public float TargetSoakPressure
        {
            get { return _TargetSoakPressure; }
            set
            {
                if ((_TargetSoakPressure != value))
                {
                    _TargetSoakPressure = value;
                    OnPropertyChanged(() => TargetSoakPressure);
                }
            }
        }

        private float _TargetFusionPIT;
        public float TargetFusionPIT
        {
            get { return _TargetFusionPIT; }
            set
            {
                if ((_TargetFusionPIT != value))
                {
                    _TargetFusionPIT = value;
                    OnPropertyChanged(() => TargetFusionPIT);
                }
            }
        }

        private float _TargetFusionTime;
        public float TargetFusionTime
        {
            get { return _TargetFusionTime; }
            set
            {
                if ((_TargetFusionTime != value))
                {
                    _TargetFusionTime = value;
                    OnPropertyChanged(() => TargetFusionTime);
                }
            }
        }

        private float _TargetFusionPressure;
        public float TargetFusionPressure
        {
            get { return _TargetFusionPressure; }
            set
            {
                if ((_TargetFusionPressure != value))
                {
                    _TargetFusionPressure = value;
                    OnPropertyChanged(() => TargetFusionPressure);
                }
            }
        }

        private float _TargetCoolTime;
        public float TargetCoolTime
        {
            get { return _TargetCoolTime; }
            set
            {
                if ((_TargetCoolTime != value))
                {
                    _TargetCoolTime = value;
                    OnPropertyChanged(() => TargetCoolTime);
                }
            }
        }

        private float _TargetCoolPressure;
        public float TargetCoolPressure
        {
            get { return _TargetCoolPressure; }
            set
            {
                if ((_TargetCoolPressure != value))
                {
                    _TargetCoolPressure = value;
                    OnPropertyChanged(() => TargetCoolPressure);
                }
            }
        }

        private float _TargetSecondaryCoolTime;
        /// <summary>
        /// The secondary cool pair is stored alongside the primary cool pair rather than replacing
        /// it. Both pairs hold their values at the same time, and neither one clears the other.
        /// </summary>
        public float TargetSecondaryCoolTime
        {
            get { return _TargetSecondaryCoolTime; }
            set
            {
                if ((_TargetSecondaryCoolTime != value))
                {
                    _TargetSecondaryCoolTime = value;
                    OnPropertyChanged(() => TargetSecondaryCoolTime);
                }
            }
        }

        private float _TargetSecondaryCoolPressure;
        public float TargetSecondaryCoolPressure
        {
            get { return _TargetSecondaryCoolPressure; }
            set
            {
                if ((_TargetSecondaryCoolPressure != value))
                {
                    _TargetSecondaryCoolPressure = value;
                    OnPropertyChanged(() => TargetSecondaryCoolPressure);
                }
            }
        }

        private float _TargetDwellTime;
        /// <summary>
        /// This is the last Target property, and its counterpart is AchievedDwellTime. A new phase
        /// should get both a Target and an Achieved property, so the two lists stay parallel.
        /// </summary>
        public float TargetDwellTime
        {
            get { return _TargetDwellTime; }
            set
            {
                if ((_TargetDwellTime != value))
                {
                    _TargetDwellTime = value;
                    OnPropertyChanged(() => TargetDwellTime);
                }
            }
        }

        private float _AchievedHeaterTemperature;
        /// <summary>
        /// The first of the measured values, which mirror the Target block above one for one. Each
        /// has its own backing field and its own notification, so updating many fields raises one
        /// notification per changed field.
        /// </summary>
        public float AchievedHeaterTemperature
        {
            get { return _AchievedHeaterTemperature; }
            set
            {
                if ((_AchievedHeaterTemperature != value))
                {
                    _AchievedHeaterTemperature = value;
                    OnPropertyChanged(() => AchievedHeaterTemperature);
                }
            }
        }

        private float _AchievedBeadPressure;
        public float AchievedBeadPressure
        {
            get { return _AchievedBeadPressure; }
            set
            {
                if ((_AchievedBeadPressure != value))
                {
                    _AchievedBeadPressure = value;
                    OnPropertyChanged(() => AchievedBeadPressure);
                }
            }
        }

        private float _AchievedBeadDistance;
        public float AchievedBeadDistance
        {
            get { return _AchievedBeadDistance; }
            set
            {
                if ((_AchievedBeadDistance != value))
                {
                    _AchievedBeadDistance = value;
                    OnPropertyChanged(() => AchievedBeadDistance);
                }
            }
        }

        private float _AchievedBeadPIT;
        public float AchievedBeadPIT
        {
            get { return _AchievedBeadPIT; }
            set
            {
                if ((_AchievedBeadPIT != value))
                {
                    _AchievedBeadPIT = value;
                    OnPropertyChanged(() => AchievedBeadPIT);
                }
            }
        }

        private float _AchievedBeadTime;
        public float AchievedBeadTime
        {
            get { return _AchievedBeadTime; }
            set
            {
                if ((_AchievedBeadTime != value))
                {
                    _AchievedBeadTime = value;
                    OnPropertyChanged(() => AchievedBeadTime);
                }
            }
        }

        private float _AchievedExpansionTime;
        public float AchievedExpansionTime
        {
            get { return _AchievedExpansionTime; }
            set
            {
                if ((_AchievedExpansionTime != value))
                {
                    _AchievedExpansionTime = value;
                    OnPropertyChanged(() => AchievedExpansionTime);
                }
            }
        }

        private float _AchievedExpansionDistance;
        public float AchievedExpansionDistance
        {
            get { return _AchievedExpansionDistance; }
            set
            {
                if ((_AchievedExpansionDistance != value))
                {
                    _AchievedExpansionDistance = value;
                    OnPropertyChanged(() => AchievedExpansionDistance);
                }
            }
        }

        private float _AchievedSoakTime;
        public float AchievedSoakTime
        {
            get { return _AchievedSoakTime; }
            set
            {
                if ((_AchievedSoakTime != value))
                {
                    _AchievedSoakTime = value;
                    OnPropertyChanged(() => AchievedSoakTime);
                }
            }
        }

        private float _AchievedSoakPressure;
        public float AchievedSoakPressure
        {
            get { return _AchievedSoakPressure; }
            set
            {
                if ((_AchievedSoakPressure != value))
                {
                    _AchievedSoakPressure = value;
                    OnPropertyChanged(() => AchievedSoakPressure);
                }
            }
        }

        private float _AchievedFusionPIT;
        /// <summary>
        /// This is the measured value paired with TargetFusionPIT. As with the targets, the name is
        /// used as it stands.
        /// </summary>
        public float AchievedFusionPIT
        {
            get { return _AchievedFusionPIT; }
            set
            {
                if ((_AchievedFusionPIT != value))
                {
                    _AchievedFusionPIT = value;
                    OnPropertyChanged(() => AchievedFusionPIT);
                }
            }
        }

        private float _AchievedFusionTime;
        public float AchievedFusionTime
        {
            get { return _AchievedFusionTime; }
            set
            {
                if ((_AchievedFusionTime != value))
                {
                    _AchievedFusionTime = value;
                    OnPropertyChanged(() => AchievedFusionTime);
                }
            }
        }

        private float _AchievedFusionPressure;
        public float AchievedFusionPressure
        {
            get { return _AchievedFusionPressure; }
            set
            {
                if ((_AchievedFusionPressure != value))
                {
                    _AchievedFusionPressure = value;
                    OnPropertyChanged(() => AchievedFusionPressure);
                }
            }
        }

        private float _AchievedCoolTime;
        public float AchievedCoolTime
        {
            get { return _AchievedCoolTime; }
            set
            {
                if ((_AchievedCoolTime != value))
                {
                    _AchievedCoolTime = value;
                    OnPropertyChanged(() => AchievedCoolTime);
                }
            }
        }

        private float _AchievedCoolPressure;
        public float AchievedCoolPressure
        {
            get { return _AchievedCoolPressure; }
            set
            {
                if ((_AchievedCoolPressure != value))
                {
                    _AchievedCoolPressure = value;
                    OnPropertyChanged(() => AchievedCoolPressure);
                }
            }
        }

        private float _AchievedSecondaryCoolTime;
        /// <summary>
        /// Mirrors TargetSecondaryCoolTime. It can stay at 0 if it is never assigned, and this
        /// class does not tell that apart from a real reading of zero.
        /// </summary>
        public float AchievedSecondaryCoolTime
        {
            get { return _AchievedSecondaryCoolTime; }
            set
            {
                if ((_AchievedSecondaryCoolTime != value))
                {
                    _AchievedSecondaryCoolTime = value;
                    OnPropertyChanged(() => AchievedSecondaryCoolTime);
                }
            }
        }

        private float _AchievedSecondaryCoolPressure;
        public float AchievedSecondaryCoolPressure
        {
            get { return _AchievedSecondaryCoolPressure; }
            set
            {
                if ((_AchievedSecondaryCoolPressure != value))
                {
                    _AchievedSecondaryCoolPressure = value;
                    OnPropertyChanged(() => AchievedSecondaryCoolPressure);
                }
            }
        }

        private float _AchievedDwellTime;
        public float AchievedDwellTime
        {
            get { return _AchievedDwellTime; }
            set
            {
                if ((_AchievedDwellTime != value))
                {
                    _AchievedDwellTime = value;
                    OnPropertyChanged(() => AchievedDwellTime);
                }
            }
        }

        private float _DynamicDrag;
        /// <summary>
        /// DynamicDrag and PeakDrag are independent floats. PeakDrag is not kept as a running
        /// maximum of DynamicDrag, so assigning a larger DynamicDrag leaves PeakDrag unchanged.
        /// </summary>
        public float DynamicDrag
        {
            get { return _DynamicDrag; }
            set
            {
                if ((_DynamicDrag != value))
                {
                    _DynamicDrag = value;
                    OnPropertyChanged(() => DynamicDrag);
                }
            }
        }

        private float _PeakDrag;
        public float PeakDrag
        {
            get { return _PeakDrag; }
            set
            {
                if ((_PeakDrag != value))
                {
                    _PeakDrag = value;
                    OnPropertyChanged(() => PeakDrag);
                }
            }
        }

        private float _AmbientTemp;
        /// <summary>
        /// AmbientTemp and InternalTemp are stored readings. Changing either one raises only its
        /// own notification, never one for the matching error flag.
        /// </summary>
        public float AmbientTemp
        {
            get { return _AmbientTemp; }
            set
            {
                if ((_AmbientTemp != value))
                {
                    _AmbientTemp = value;
                    OnPropertyChanged(() => AmbientTemp);
                }
            }
        }

        private float _InternalTemp;
        public float InternalTemp
        {
            get { return _InternalTemp; }
            set
            {
                if ((_InternalTemp != value))
                {
                    _InternalTemp = value;
                    OnPropertyChanged(() => InternalTemp);
                }
            }
        }

        private int _HeaterTolerance;
        /// <summary>
        /// HeaterTolerance is an int, while the heater temperatures are floats. The class stores
        /// the tolerance without applying it. For example, with a target of 220, a tolerance of 10
        /// and an achieved value of 235, nothing here flags the difference.
        /// </summary>
        public int HeaterTolerance
        {
            get { return _HeaterTolerance; }
            set
            {
                if ((_HeaterTolerance != value))
                {
                    _HeaterTolerance = value;
                    OnPropertyChanged(() => HeaterTolerance);
                }
            }
        }

        private string _Pipe1Material;
        /// <summary>
        /// Pipe 1 has seven properties, Material through Batch, and Pipe 2 repeats the same seven
        /// in the same order. Changing one pipe never copies a value to the other, so describing
        /// identical pipes needs both sets assigned.
        /// </summary>
        public string Pipe1Material
        {
            get { return _Pipe1Material; }
            set
            {
                if ((_Pipe1Material != value))
                {
                    _Pipe1Material = value;
                    OnPropertyChanged(() => Pipe1Material);
                }
            }
        }

        private string _Pipe1Colour;
        public string Pipe1Colour
        {
            get { return _Pipe1Colour; }
            set
            {
                if ((_Pipe1Colour != value))
                {
                    _Pipe1Colour = value;
                    OnPropertyChanged(() => Pipe1Colour);
                }
            }
        }

        private string _Pipe1Component;
        public string Pipe1Component
        {
            get { return _Pipe1Component; }
            set
            {
                if ((_Pipe1Component != value))
                {
                    _Pipe1Component = value;
                    OnPropertyChanged(() => Pipe1Component);
                }
            }
        }

        private float _Pipe1Length;
        /// <summary>
        /// Length is a float, but diameter and SDR are strings. Arithmetic is therefore only
        /// possible on the length unless a caller parses the other two.
        /// </summary>
        public float Pipe1Length
        {
            get { return _Pipe1Length; }
            set
            {
                if ((_Pipe1Length != value))
                {
                    _Pipe1Length = value;
                    OnPropertyChanged(() => Pipe1Length);
                }
            }
        }

        private string _Pipe1Diameter;
        /// <summary>
        /// Kept as text, so "110" and "110.0" are different values, and replacing one with the
        /// other raises a notification.
        /// </summary>
        public string Pipe1Diameter
        {
            get { return _Pipe1Diameter; }
            set
            {
                if ((_Pipe1Diameter != value))
                {
                    _Pipe1Diameter = value;
                    OnPropertyChanged(() => Pipe1Diameter);
                }
            }
        }

        private string _Pipe1SDR;
        public string Pipe1SDR
        {
            get { return _Pipe1SDR; }
            set
            {
                if ((_Pipe1SDR != value))
                {
                    _Pipe1SDR = value;
                    OnPropertyChanged(() => Pipe1SDR);
                }
            }
        }

        private string _Pipe1Batch;
        public string Pipe1Batch
        {
            get { return _Pipe1Batch; }
            set
            {
                if ((_Pipe1Batch != value))
                {
                    _Pipe1Batch = value;
                    OnPropertyChanged(() => Pipe1Batch);
                }
            }
        }

        private string _Pipe2Material;
        /// <summary>
        /// The Pipe 2 block mirrors Pipe 1, and its equality and notification rules are the same.
        /// </summary>
        public string Pipe2Material
        {
            get { return _Pipe2Material; }
            set
            {
                if ((_Pipe2Material != value))
                {
                    _Pipe2Material = value;
                    OnPropertyChanged(() => Pipe2Material);
                }
            }
        }

        private string _Pipe2Colour;
        public string Pipe2Colour
        {
            get { return _Pipe2Colour; }
            set
            {
                if ((_Pipe2Colour != value))
                {
                    _Pipe2Colour = value;
                    OnPropertyChanged(() => Pipe2Colour);
                }
            }
        }

        private string _Pipe2Component;
        public string Pipe2Component
        {
            get { return _Pipe2Component; }
            set
            {
                if ((_Pipe2Component != value))
                {
                    _Pipe2Component = value;
                    OnPropertyChanged(() => Pipe2Component);
                }
            }
        }

        private float _Pipe2Length;
        /// <summary>
        /// Pipe2Length follows the same float comparison as Pipe1Length, so 0f and -0f count as the
        /// same value here too.
        /// </summary>
        public float Pipe2Length
        {
            get { return _Pipe2Length; }
            set
            {
                if ((_Pipe2Length != value))
                {
                    _Pipe2Length = value;
                    OnPropertyChanged(() => Pipe2Length);
                }
            }
        }

        private string _Pipe2Diameter;
        public string Pipe2Diameter
        {
            get { return _Pipe2Diameter; }
            set
            {
                if ((_Pipe2Diameter != value))
                {
                    _Pipe2Diameter = value;
                    OnPropertyChanged(() => Pipe2Diameter);
                }
            }
        }

        private string _Pipe2SDR;
        public string Pipe2SDR
        {
            get { return _Pipe2SDR; }
            set
            {
                if ((_Pipe2SDR != value))
                {
                    _Pipe2SDR = value;
                    OnPropertyChanged(() => Pipe2SDR);
                }
            }
        }

        private string _Pipe2Batch;
        public string Pipe2Batch
        {
            get { return _Pipe2Batch; }
            set
            {
                if ((_Pipe2Batch != value))
                {
                    _Pipe2Batch = value;
                    OnPropertyChanged(() => Pipe2Batch);
                }
            }
        }

        private string _ChassisType;
        /// <summary>
        /// ChassisType and WeldingStandard are free text. Choosing a standard does not fill in or
        /// check any of the Target values.
        /// </summary>
        public string ChassisType
        {
            get { return _ChassisType; }
            set
            {
                if ((_ChassisType != value))
                {
                    _ChassisType = value;
                    OnPropertyChanged(() => ChassisType);
                }
            }
        }

        private string _WeldingStandard;
        public string WeldingStandard
        {
            get { return _WeldingStandard; }
            set
            {
                if ((_WeldingStandard != value))
                {
                    _WeldingStandard = value;
                    OnPropertyChanged(() => WeldingStandard);
                }
            }
        }

        private string _Operator;
        /// <summary>
        /// Operator is stored as given. It is independent of the ISOOperator flag.
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set
            {
                if ((_Operator != value))
                {
                    _Operator = value;
                    OnPropertyChanged(() => Operator);
                }
            }
        }

        private string _Location;
        public string Location
        {
            get { return _Location; }
            set
            {
                if ((_Location != value))
                {
                    _Location = value;
                    OnPropertyChanged(() => Location);
                }
            }
        }

        private string _Optional1;
        /// <summary>
        /// Optional1 to Optional3 are general-purpose string slots with the same equality and
        /// notification behavior as every other string here.
        /// </summary>
        public string Optional1
        {
            get { return _Optional1; }
            set
            {
                if ((_Optional1 != value))
                {
                    _Optional1 = value;
                    OnPropertyChanged(() => Optional1);
                }
            }
        }

        private string _Optional2;
        public string Optional2
        {
            get { return _Optional2; }
            set
            {
                if ((_Optional2 != value))
                {
                    _Optional2 = value;
                    OnPropertyChanged(() => Optional2);
                }
            }
        }

        private string _Optional3;
        public string Optional3
        {
            get { return _Optional3; }
            set
            {
                if ((_Optional3 != value))
                {
                    _Optional3 = value;
                    OnPropertyChanged(() => Optional3);
                }
            }
        }

        private string _Project;
        /// <summary>
        /// Project and ProjectJointNumber are strings, while WeldNumber is an int. A joint number
        /// such as "007" keeps its leading zeros, but a WeldNumber of 7 cannot.
        /// </summary>
        public string Project
        {
            get { return _Project; }
            set
            {
                if ((_Project != value))
                {
                    _Project = value;
                    OnPropertyChanged(() => Project);
                }
            }
        }

        private string _ProjectJointNumber;
        public string ProjectJointNumber
        {
            get { return _ProjectJointNumber; }
            set
            {
                if ((_ProjectJointNumber != value))
                {
                    _ProjectJointNumber = value;
                    OnPropertyChanged(() => ProjectJointNumber);
                }
            }
        }

        private int _WeldNumber;
        /// <summary>
        /// Compared as an int, so assigning 7 and then 7 again raises one notification.
        /// </summary>
        public int WeldNumber
        {
            get { return _WeldNumber; }
            set
            {
                if ((_WeldNumber != value))
                {
                    _WeldNumber = value;
                    OnPropertyChanged(() => WeldNumber);
                }
            }
        }

        private string _JointStatus;
        /// <summary>
        /// Status is free text. No property here sets it automatically from the results.
        /// </summary>
        public string JointStatus
        {
            get { return _JointStatus; }
            set
            {
                if ((_JointStatus != value))
                {
                    _JointStatus = value;
                    OnPropertyChanged(() => JointStatus);
                }
            }
        }

        private string _WeldDateTime;
        /// <summary>
        /// The weld time is a string and is never parsed. Its format is whatever the caller
        /// supplies, and two differently formatted strings for the same moment count as a change.
        /// </summary>
        public string WeldDateTime
        {
            get { return _WeldDateTime; }
            set
            {
                if ((_WeldDateTime != value))
                {
                    _WeldDateTime = value;
                    OnPropertyChanged(() => WeldDateTime);
                }
            }
        }

        private string _Latitude;
        /// <summary>
        /// Latitude and Longitude are strings that are never parsed. Assigning them does not update
        /// MapPosition, AreCoordinatesValid, HasGPS or HasUpdatedGPS, so each of those must be set
        /// separately.
        /// </summary>
        public string Latitude
        {
            get { return _Latitude; }
            set
            {
                if ((_Latitude != value))
                {
                    _Latitude = value;
                    OnPropertyChanged(() => Latitude);
                }
            }
        }

        private string _Longitude;
        public string Longitude
        {
            get { return _Longitude; }
            set
            {
                if ((_Longitude != value))
                {
                    _Longitude = value;
                    OnPropertyChanged(() => Longitude);
                }
            }
        }


        /// <summary>
        /// Starts as null and is filled in on first read by the getter below.
        /// </summary>
        private ObservableCollection<string> _WeldImagesList = null;
        /// <summary>
        /// This is the only member in the class that carries the DataMember attribute.
        /// </summary>
        [DataMember]
        public ObservableCollection<string> WeldImagesList
        {
            // The first read creates an empty collection and keeps it, so the getter never returns
            // null. That creation raises no property notification, because it replaces a value no
            // listener could have observed.
            get
            {
                if (_WeldImagesList == null)
                    _WeldImagesList = new ObservableCollection<string>();

                return _WeldImagesList;
            }
            // The comparison is by reference. Assigning a new collection with the same strings
            // still counts as a change, while assigning the current instance again does nothing.
            // Assigning null is accepted, and the next read replaces it with a new empty
            // collection. Listeners still holding the old instance keep it.
            set
            {
                if (_WeldImagesList != value)
                {
                    _WeldImagesList = value;
                    OnPropertyChanged(() => WeldImagesList);
                    // HasWeldImages has no backing field and depends on the list, so its
                    // notification must be raised here. Otherwise, bound listeners would keep the
                    // old answer after the list is replaced.
                    OnPropertyChanged(() => HasWeldImages);
                }
            }
        }

        /// <summary>
        /// Reads through the WeldImagesList getter, which creates an empty list when needed, and
        /// returns true only when at least one entry exists. Calling Add or Remove on the existing
        /// collection raises that collection's CollectionChanged event but no HasWeldImages
        /// notification. Only replacing the whole collection updates listeners of this property.
        /// </summary>
        public bool HasWeldImages
        {
            get
            {
                if (WeldImagesList == null)
                    return false;

                if (WeldImagesList.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        private string _SelectedImage;
        /// <summary>
        /// Not checked against WeldImagesList. It can hold a string that is not in the list, and it
        /// is not cleared when the list is replaced or emptied.
        /// </summary>
        public string SelectedImage
        {
            get
            {
                return _SelectedImage;
            }
            set
            {
                if (_SelectedImage != value)
                {
                    _SelectedImage = value;
                    this.OnPropertyChanged(() => SelectedImage);
                }
            }
        }


        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if ((_IsChanged != value))
                {
                    _IsChanged = value;
                    OnPropertyChanged(() => IsChanged);
                }
            }
        }

        private bool _HasGPS;
        /// <summary>
        /// HasGPS and HasUpdatedGPS are independent flags. Neither one is derived from Latitude,
        /// Longitude or MapPosition.
        /// </summary>
        public bool HasGPS
        {
            get { return _HasGPS; }
            set
            {
                if ((_HasGPS != value))
                {
                    _HasGPS = value;
                    OnPropertyChanged(() => HasGPS);
                }
            }
        }

        private bool _HasUpdatedGPS;
        public bool HasUpdatedGPS
        {
            get { return _HasUpdatedGPS; }
            set
            {
                if ((_HasUpdatedGPS != value))
                {
                    _HasUpdatedGPS = value;
                    OnPropertyChanged(() => HasUpdatedGPS);
                }
            }
        }

        private GMapPoint _MapPosition;
        /// <summary>
        /// This is the only setter that raises a named event in addition to the property
        /// notification.
        /// </summary>
        public GMapPoint MapPosition
        {
            get { return _MapPosition; }
            set
            {
                // The comparison uses whatever != operator GMapPoint defines. Whether a new
                // instance holding the same point counts as a change therefore depends on that
                // type.
                if (_MapPosition != value)
                {
                    _MapPosition = value;
                    OnPropertyChanged(() => MapPosition);

                    // This runs after OnPropertyChanged, so handlers of GMapPositionChanged
                    // already see the new MapPosition value when they read it.
                    if (GMapPositionChanged != null)
                    {
                        GMapPositionChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        private bool _AreCoordinatesValid;
        /// <summary>
        /// Stored as assigned rather than computed from Latitude and Longitude, so it can disagree
        /// with them until a caller updates it.
        /// </summary>
        public bool AreCoordinatesValid
        {
            get { return _AreCoordinatesValid; }
            set
            {
                if (_AreCoordinatesValid != value)
                {
                    _AreCoordinatesValid = value;
                    OnPropertyChanged(() => AreCoordinatesValid);
                }
            }

        }

        /// <summary>
        /// The getter always returns false, and the empty setter discards any value without raising
        /// a notification, so bindings to it never change.
        /// </summary>
        public bool IsFittingBarcodeAvailable { get { return false; } set { } }

        private string _SourceFile;
        /// <summary>
        /// Stored as a plain string. No file is opened, checked or read when it is assigned.
        /// </summary>
        public string SourceFile
        {
            get { return _SourceFile; }
            set
            {
                if ((_SourceFile != value))
                {
                    _SourceFile = value;
                    OnPropertyChanged(() => SourceFile);
                }
            }
        }

    }
}
