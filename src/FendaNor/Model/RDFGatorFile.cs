/*
 * Holds one parsed file as a model whose properties each raise a change notification through
 * BaseModel, but only when their value really changes. The properties fall into machine, target,
 * achieved, extra measurement, pipe and job groups. Each is stored in a private backing field that
 * keeps its default (null, 0 or false) until it is assigned. GatorRDFCheck looks at four fixed
 * byte positions of an array to recognise the format. ReadGatorFields buffers every row of a CSV
 * file, fills the machine identification properties by header name and stores the declared record
 * count in RecordCount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FendaNor.Common;
using CsvHelper;

namespace FendaNor.Model {
    /// <summary>
    /// BaseModel supplies OnPropertyChanged. Every setter below has one shape: compare with the
    /// backing field, store the value, then notify. Assigning an equal value therefore does nothing
    /// and raises no event.
    /// </summary>
    public class RDFGatorFile : BaseModel {
        #region MachineFields

        /// <summary>
        /// Backing field for SerialNumber. ReadGatorFields fills it from the cell in zero-based row
        /// 4 that sits under the "SerialNumber" header of row 2.
        /// </summary>
        private string _SerialNumber;
        public string SerialNumber {
            get => _SerialNumber;
            set {
                // String != compares contents, not references, so assigning an equal string raises
                // nothing. Null and the empty string count as different, so switching between them
                // raises a notification.
                if (_SerialNumber != value) {
                    _SerialNumber = value;
                    // The lambda names the property for BaseModel instead of a literal string. The
                    // compiler checks that name, and renaming the property carries through to the
                    // notification.
                    OnPropertyChanged( () => SerialNumber );
                }
            }
        }

        /// <summary>
        /// Filled by ReadGatorFields from the same row-4 data line as SerialNumber, found through
        /// the "PlantNumber" header.
        /// </summary>
        private string _PlantNumber;
        public string PlantNumber {
            get => _PlantNumber;
            set {
                if (_PlantNumber != value) {
                    _PlantNumber = value;
                    OnPropertyChanged( () => PlantNumber );
                }
            }
        }

        /// <summary>
        /// Stored exactly as the CSV cell text, with no trimming, so a trailing space makes it a
        /// different value from the same text without one.
        /// </summary>
        private string _PropertyOf;
        public string PropertyOf {
            get => _PropertyOf;
            set {
                if (_PropertyOf != value) {
                    _PropertyOf = value;
                    OnPropertyChanged( () => PropertyOf );
                }
            }
        }

        /// <summary>
        /// The field is an int, but ReadGatorFields converts its text with Convert.ToInt16. A
        /// source value above 32767 or below -32768 therefore throws OverflowException there,
        /// before this setter runs.
        /// </summary>
        private int _Voltage;
        public int Voltage {
            get => _Voltage;
            set {
                if (_Voltage != value) {
                    _Voltage = value;
                    OnPropertyChanged( () => Voltage );
                }
            }
        }

        /// <summary>
        /// Kept as text exactly as read, so this class does no version parsing or ordering.
        /// </summary>
        private string _SoftwareVersion;
        public string SoftwareVersion {
            get => _SoftwareVersion;
            set {
                if (_SoftwareVersion != value) {
                    _SoftwareVersion = value;
                    OnPropertyChanged( () => SoftwareVersion );
                }
            }
        }

        /// <summary>
        /// Weather, Ground, Earth and Wind are free-text strings. The guard is case-sensitive, so
        /// changing "Dry" to "dry" counts as a change and notifies.
        /// </summary>
        private string _Weather;
        public string Weather {
            get => _Weather;
            set {
                if (_Weather != value) {
                    _Weather = value;
                    OnPropertyChanged( () => Weather );
                }
            }
        }

        private string _Ground;
        public string Ground {
            get => _Ground;
            set {
                if (_Ground != value) {
                    _Ground = value;
                    OnPropertyChanged( () => Ground );
                }
            }
        }

        private string _Earth;
        public string Earth {
            get => _Earth;
            set {
                if (_Earth != value) {
                    _Earth = value;
                    OnPropertyChanged( () => Earth );
                }
            }
        }

        private string _Wind;
        public string Wind {
            get => _Wind;
            set {
                if (_Wind != value) {
                    _Wind = value;
                    OnPropertyChanged( () => Wind );
                }
            }
        }

        /// <summary>
        /// Float setters compare with !=, and NaN never equals itself. Assigning NaN therefore
        /// raises the notification on every assignment, even when the field already holds NaN.
        /// </summary>
        private float _DigDepth;
        public float DigDepth {
            get => _DigDepth;
            set {
                if (_DigDepth != value) {
                    _DigDepth = value;
                    OnPropertyChanged( () => DigDepth );
                }
            }
        }

        /// <summary>
        /// A value of 0f is both the default and a legal assignment, so reading 0 does not show
        /// whether the setter ever ran.
        /// </summary>
        private float _Altitude;
        public float Altitude {
            get => _Altitude;
            set {
                if (_Altitude != value) {
                    _Altitude = value;
                    OnPropertyChanged( () => Altitude );
                }
            }
        }

        /// <summary>
        /// First of the flag properties. A bool has only two values, so each setter here notifies
        /// only when its flag actually flips.
        /// </summary>
        private bool _ServiceFlag;
        public bool ServiceFlag {
            get => _ServiceFlag;
            set {
                if (_ServiceFlag != value) {
                    _ServiceFlag = value;
                    OnPropertyChanged( () => ServiceFlag );
                }
            }
        }

        /// <summary>
        /// Like every flag in this group it starts false, so a false reading cannot tell "not set"
        /// apart from "explicitly off".
        /// </summary>
        private bool _PowerFail;
        public bool PowerFail {
            get => _PowerFail;
            set {
                if (_PowerFail != value) {
                    _PowerFail = value;
                    OnPropertyChanged( () => PowerFail );
                }
            }
        }

        private bool _ISOOperator;
        public bool ISOOperator {
            get => _ISOOperator;
            set {
                if (_ISOOperator != value) {
                    _ISOOperator = value;
                    OnPropertyChanged( () => ISOOperator );
                }
            }
        }

        private bool _ISOTraceability;
        public bool ISOTraceability {
            get => _ISOTraceability;
            set {
                if (_ISOTraceability != value) {
                    _ISOTraceability = value;
                    OnPropertyChanged( () => ISOTraceability );
                }
            }
        }

        private bool _CoilPipe;
        public bool CoilPipe {
            get => _CoilPipe;
            set {
                if (_CoilPipe != value) {
                    _CoilPipe = value;
                    OnPropertyChanged( () => CoilPipe );
                }
            }
        }

        private bool _AmbTempError;
        public bool AmbTempError {
            get => _AmbTempError;
            set {
                if (_AmbTempError != value) {
                    _AmbTempError = value;
                    OnPropertyChanged( () => AmbTempError );
                }
            }
        }

        private bool _IntTempError;
        public bool IntTempError {
            get => _IntTempError;
            set {
                if (_IntTempError != value) {
                    _IntTempError = value;
                    OnPropertyChanged( () => IntTempError );
                }
            }
        }

        private bool _ExtrapolatedData;
        public bool ExtrapolatedData {
            get => _ExtrapolatedData;
            set {
                if (_ExtrapolatedData != value) {
                    _ExtrapolatedData = value;
                    OnPropertyChanged( () => ExtrapolatedData );
                }
            }
        }

        private bool _DummyJoint;
        public bool DummyJoint {
            get => _DummyJoint;
            set {
                if (_DummyJoint != value) {
                    _DummyJoint = value;
                    OnPropertyChanged( () => DummyJoint );
                }
            }
        }

        private bool _DualPressure;
        public bool DualPressure {
            get => _DualPressure;
            set {
                if (_DualPressure != value) {
                    _DualPressure = value;
                    OnPropertyChanged( () => DualPressure );
                }
            }
        }

        /// <summary>
        /// Last of the machine flags, and it follows the same guarded pattern with no link to the
        /// achieved values.
        /// </summary>
        private bool _FinalBeadOK;
        public bool FinalBeadOK {
            get => _FinalBeadOK;
            set {
                if (_FinalBeadOK != value) {
                    _FinalBeadOK = value;
                    OnPropertyChanged( () => FinalBeadOK );
                }
            }
        }
        #endregion

        #region Targetted Parameters
        // Targetted Parameters
        private float _TargetHeaterTemperature;
        /// <summary>
        /// Target values start at 0f and change only through these setters. The guard compares
        /// exact float values with no tolerance, so 210.0f followed by 210.5f notifies while a
        /// second 210.5f is silent.
        /// </summary>
        public float TargetHeaterTemperature {
            get => _TargetHeaterTemperature;
            set {
                if (_TargetHeaterTemperature != value) {
                    _TargetHeaterTemperature = value;
                    OnPropertyChanged( () => TargetHeaterTemperature );
                }
            }
        }

        private float _TargetBeadPressure;
        public float TargetBeadPressure {
            get => _TargetBeadPressure;
            set {
                if (_TargetBeadPressure != value) {
                    _TargetBeadPressure = value;
                    OnPropertyChanged( () => TargetBeadPressure );
                }
            }
        }

        private float _TargetBeadDistance;
        public float TargetBeadDistance {
            get => _TargetBeadDistance;
            set {
                if (_TargetBeadDistance != value) {
                    _TargetBeadDistance = value;
                    OnPropertyChanged( () => TargetBeadDistance );
                }
            }
        }

        /// <summary>
        /// The PIT targets are plain floats like the rest. The setter applies no unit or range, so
        /// negative or very large values are stored unchanged.
        /// </summary>
        private float _TargetBeadPIT;
        public float TargetBeadPIT {
            get => _TargetBeadPIT;
            set {
                if (_TargetBeadPIT != value) {
                    _TargetBeadPIT = value;
                    OnPropertyChanged( () => TargetBeadPIT );
                }
            }
        }

        private float _TargetBeadTime;
        public float TargetBeadTime {
            get => _TargetBeadTime;
            set {
                if (_TargetBeadTime != value) {
                    _TargetBeadTime = value;
                    OnPropertyChanged( () => TargetBeadTime );
                }
            }
        }

        private float _TargetExpansionTime;
        public float TargetExpansionTime {
            get => _TargetExpansionTime;
            set {
                if (_TargetExpansionTime != value) {
                    _TargetExpansionTime = value;
                    OnPropertyChanged( () => TargetExpansionTime );
                }
            }
        }

        private float _TargetExpansionDistance;
        public float TargetExpansionDistance {
            get => _TargetExpansionDistance;
            set {
                if (_TargetExpansionDistance != value) {
                    _TargetExpansionDistance = value;
                    OnPropertyChanged( () => TargetExpansionDistance );
                }
            }
        }

        private float _TargetSoakTime;
        public float TargetSoakTime {
            get => _TargetSoakTime;
            set {
                if (_TargetSoakTime != value) {
                    _TargetSoakTime = value;
                    OnPropertyChanged( () => TargetSoakTime );
                }
            }
        }

        private float _TargetSoakPressure;
        public float TargetSoakPressure {
            get => _TargetSoakPressure;
            set {
                if (_TargetSoakPressure != value) {
                    _TargetSoakPressure = value;
                    OnPropertyChanged( () => TargetSoakPressure );
                }
            }
        }

        private float _TargetFusionPIT;
        public float TargetFusionPIT {
            get => _TargetFusionPIT;
            set {
                if (_TargetFusionPIT != value) {
                    _TargetFusionPIT = value;
                    OnPropertyChanged( () => TargetFusionPIT );
                }
            }
        }

        private float _TargetFusionTime;
        public float TargetFusionTime {
            get => _TargetFusionTime;
            set {
                if (_TargetFusionTime != value) {
                    _TargetFusionTime = value;
                    OnPropertyChanged( () => TargetFusionTime );
                }
            }
        }

        private float _TargetFusionPressure;
        public float TargetFusionPressure {
            get => _TargetFusionPressure;
            set {
                if (_TargetFusionPressure != value) {
                    _TargetFusionPressure = value;
                    OnPropertyChanged( () => TargetFusionPressure );
                }
            }
        }

        private float _TargetCoolTime;
        public float TargetCoolTime {
            get => _TargetCoolTime;
            set {
                if (_TargetCoolTime != value) {
                    _TargetCoolTime = value;
                    OnPropertyChanged( () => TargetCoolTime );
                }
            }
        }

        private float _TargetCoolPressure;
        public float TargetCoolPressure {
            get => _TargetCoolPressure;
            set {
                if (_TargetCoolPressure != value) {
                    _TargetCoolPressure = value;
                    OnPropertyChanged( () => TargetCoolPressure );
                }
            }
        }

        /// <summary>
        /// Secondary cooling targets sit beside the primary ones as separate fields. Setting one
        /// never changes the other.
        /// </summary>
        private float _TargetSecondaryCoolTime;
        public float TargetSecondaryCoolTime {
            get => _TargetSecondaryCoolTime;
            set {
                if (_TargetSecondaryCoolTime != value) {
                    _TargetSecondaryCoolTime = value;
                    OnPropertyChanged( () => TargetSecondaryCoolTime );
                }
            }
        }

        private float _TargetSecondaryCoolPressure;
        public float TargetSecondaryCoolPressure {
            get => _TargetSecondaryCoolPressure;
            set {
                if (_TargetSecondaryCoolPressure != value) {
                    _TargetSecondaryCoolPressure = value;
                    OnPropertyChanged( () => TargetSecondaryCoolPressure );
                }
            }
        }

        private float _TargetDwellTime;
        public float TargetDwellTime {
            get => _TargetDwellTime;
            set {
                if (_TargetDwellTime != value) {
                    _TargetDwellTime = value;
                    OnPropertyChanged( () => TargetDwellTime );
                }
            }
        }
        #endregion

        #region Achieved Parameters
        // Achieved Parameters
        private float _AchievedHeaterTemperature;
        /// <summary>
        /// The achieved properties mirror the Target names one for one, each a float with the same
        /// guarded setter.
        /// </summary>
        public float AchievedHeaterTemperature {
            get => _AchievedHeaterTemperature;
            set {
                if (_AchievedHeaterTemperature != value) {
                    _AchievedHeaterTemperature = value;
                    OnPropertyChanged( () => AchievedHeaterTemperature );
                }
            }
        }
        private float _AchievedBeadPressure;
        public float AchievedBeadPressure {
            get => _AchievedBeadPressure;
            set {
                if (_AchievedBeadPressure != value) {
                    _AchievedBeadPressure = value;
                    OnPropertyChanged( () => AchievedBeadPressure );
                }
            }
        }
        private float _AchievedBeadDistance;
        public float AchievedBeadDistance {
            get => _AchievedBeadDistance;
            set {
                if (_AchievedBeadDistance != value) {
                    _AchievedBeadDistance = value;
                    OnPropertyChanged( () => AchievedBeadDistance );
                }
            }
        }
        private float _AchievedBeadPIT;
        public float AchievedBeadPIT {
            get => _AchievedBeadPIT;
            set {
                if (_AchievedBeadPIT != value) {
                    _AchievedBeadPIT = value;
                    OnPropertyChanged( () => AchievedBeadPIT );
                }
            }
        }
        /// <summary>
        /// Like every achieved float, it holds 0f until assigned and accepts any value, including
        /// negative numbers.
        /// </summary>
        private float _AchievedBeadTime;
        public float AchievedBeadTime {
            get => _AchievedBeadTime;
            set {
                if (_AchievedBeadTime != value) {
                    _AchievedBeadTime = value;
                    OnPropertyChanged( () => AchievedBeadTime );
                }
            }
        }
        private float _AchievedExpansionTime;
        public float AchievedExpansionTime {
            get => _AchievedExpansionTime;
            set {
                if (_AchievedExpansionTime != value) {
                    _AchievedExpansionTime = value;
                    OnPropertyChanged( () => AchievedExpansionTime );
                }
            }
        }
        private float _AchievedExpansionDistance;
        public float AchievedExpansionDistance {
            get => _AchievedExpansionDistance;
            set {
                if (_AchievedExpansionDistance != value) {
                    _AchievedExpansionDistance = value;
                    OnPropertyChanged( () => AchievedExpansionDistance );
                }
            }
        }
        private float _AchievedSoakTime;
        public float AchievedSoakTime {
            get => _AchievedSoakTime;
            set {
                if (_AchievedSoakTime != value) {
                    _AchievedSoakTime = value;
                    OnPropertyChanged( () => AchievedSoakTime );
                }
            }
        }
        private float _AchievedSoakPressure;
        public float AchievedSoakPressure {
            get => _AchievedSoakPressure;
            set {
                if (_AchievedSoakPressure != value) {
                    _AchievedSoakPressure = value;
                    OnPropertyChanged( () => AchievedSoakPressure );
                }
            }
        }
        private float _AchievedFusionPIT;
        public float AchievedFusionPIT {
            get => _AchievedFusionPIT;
            set {
                if (_AchievedFusionPIT != value) {
                    _AchievedFusionPIT = value;
                    OnPropertyChanged( () => AchievedFusionPIT );
                }
            }
        }
        private float _AchievedFusionTime;
        public float AchievedFusionTime {
            get => _AchievedFusionTime;
            set {
                if (_AchievedFusionTime != value) {
                    _AchievedFusionTime = value;
                    OnPropertyChanged( () => AchievedFusionTime );
                }
            }
        }
        private float _AchievedFusionPressure;
        public float AchievedFusionPressure {
            get => _AchievedFusionPressure;
            set {
                if (_AchievedFusionPressure != value) {
                    _AchievedFusionPressure = value;
                    OnPropertyChanged( () => AchievedFusionPressure );
                }
            }
        }
        private float _AchievedCoolTime;
        public float AchievedCoolTime {
            get => _AchievedCoolTime;
            set {
                if (_AchievedCoolTime != value) {
                    _AchievedCoolTime = value;
                    OnPropertyChanged( () => AchievedCoolTime );
                }
            }
        }
        private float _AchievedCoolPressure;
        public float AchievedCoolPressure {
            get => _AchievedCoolPressure;
            set {
                if (_AchievedCoolPressure != value) {
                    _AchievedCoolPressure = value;
                    OnPropertyChanged( () => AchievedCoolPressure );
                }
            }
        }
        private float _AchievedSecondaryCoolTime;
        public float AchievedSecondaryCoolTime {
            get => _AchievedSecondaryCoolTime;
            set {
                if (_AchievedSecondaryCoolTime != value) {
                    _AchievedSecondaryCoolTime = value;
                    OnPropertyChanged( () => AchievedSecondaryCoolTime );
                }
            }
        }
        private float _AchievedSecondaryCoolPressure;
        public float AchievedSecondaryCoolPressure {
            get => _AchievedSecondaryCoolPressure;
            set {
                if (_AchievedSecondaryCoolPressure != value) {
                    _AchievedSecondaryCoolPressure = value;
                    OnPropertyChanged( () => AchievedSecondaryCoolPressure );
                }
            }
        }
        private float _AchievedDwellTime;
        public float AchievedDwellTime {
            get => _AchievedDwellTime;
            set {
                if (_AchievedDwellTime != value) {
                    _AchievedDwellTime = value;
                    OnPropertyChanged( () => AchievedDwellTime );
                }
            }
        }
        #endregion

        #region MoreStuff
        /// <summary>
        /// Drag and temperature readings held as floats under the same notify-on-change pattern.
        /// </summary>
        private float _DynamicDrag;
        public float DynamicDrag {
            get => _DynamicDrag;
            set {
                if (_DynamicDrag != value) {
                    _DynamicDrag = value;
                    OnPropertyChanged( () => DynamicDrag );
                }
            }
        }

        private float _PeakDrag;
        public float PeakDrag {
            get => _PeakDrag;
            set {
                if (_PeakDrag != value) {
                    _PeakDrag = value;
                    OnPropertyChanged( () => PeakDrag );
                }
            }
        }

        private float _AmbientTemp;
        public float AmbientTemp {
            get => _AmbientTemp;
            set {
                if (_AmbientTemp != value) {
                    _AmbientTemp = value;
                    OnPropertyChanged( () => AmbientTemp );
                }
            }
        }

        private float _InternalTemp;
        public float InternalTemp {
            get => _InternalTemp;
            set {
                if (_InternalTemp != value) {
                    _InternalTemp = value;
                    OnPropertyChanged( () => InternalTemp );
                }
            }
        }

        /// <summary>
        /// HeaterTolerance is an int, unlike the float temperatures beside it, so any fractional
        /// tolerance must be rounded by whoever assigns it.
        /// </summary>
        private int _HeaterTolerance;
        public int HeaterTolerance {
            get => _HeaterTolerance;
            set {
                if (_HeaterTolerance != value) {
                    _HeaterTolerance = value;
                    OnPropertyChanged( () => HeaterTolerance );
                }
            }
        }
        #endregion

        #region Pipe Fields
        // Pipe fields
        private string _Pipe1Material;
        /// <summary>
        /// Pipe descriptions are stored as text, including Diameter and SDR. Values such as "110"
        /// and "110.0" are therefore different strings, and changing one to the other notifies.
        /// </summary>
        public string Pipe1Material {
            get => _Pipe1Material;
            set {
                if (_Pipe1Material != value) {
                    _Pipe1Material = value;
                    OnPropertyChanged( () => Pipe1Material );
                }
            }
        }
        private string _Pipe1Colour;
        public string Pipe1Colour {
            get => _Pipe1Colour;
            set {
                if (_Pipe1Colour != value) {
                    _Pipe1Colour = value;
                    OnPropertyChanged( () => Pipe1Colour );
                }
            }
        }
        private string _Pipe1Component;
        public string Pipe1Component {
            get => _Pipe1Component;
            set {
                if (_Pipe1Component != value) {
                    _Pipe1Component = value;
                    OnPropertyChanged( () => Pipe1Component );
                }
            }
        }
        /// <summary>
        /// Length is the only numeric pipe property, a float, so text such as "12.5" must be
        /// converted before it is assigned.
        /// </summary>
        private float _Pipe1Length;
        public float Pipe1Length {
            get => _Pipe1Length;
            set {
                if (_Pipe1Length != value) {
                    _Pipe1Length = value;
                    OnPropertyChanged( () => Pipe1Length );
                }
            }
        }
        private string _Pipe1Diameter;
        public string Pipe1Diameter {
            get => _Pipe1Diameter;
            set {
                if (_Pipe1Diameter != value) {
                    _Pipe1Diameter = value;
                    OnPropertyChanged( () => Pipe1Diameter );
                }
            }
        }
        private string _Pipe1SDR;
        public string Pipe1SDR {
            get => _Pipe1SDR;
            set {
                if (_Pipe1SDR != value) {
                    _Pipe1SDR = value;
                    OnPropertyChanged( () => Pipe1SDR );
                }
            }
        }
        private string _Pipe1Batch;
        public string Pipe1Batch {
            get => _Pipe1Batch;
            set {
                if (_Pipe1Batch != value) {
                    _Pipe1Batch = value;
                    OnPropertyChanged( () => Pipe1Batch );
                }
            }
        }
        /// <summary>
        /// The Pipe2 properties mirror Pipe1 field for field, with the same types.
        /// </summary>
        private string _Pipe2Material;
        public string Pipe2Material {
            get => _Pipe2Material;
            set {
                if (_Pipe2Material != value) {
                    _Pipe2Material = value;
                    OnPropertyChanged( () => Pipe2Material );
                }
            }
        }
        private string _Pipe2Colour;
        public string Pipe2Colour {
            get => _Pipe2Colour;
            set {
                if (_Pipe2Colour != value) {
                    _Pipe2Colour = value;
                    OnPropertyChanged( () => Pipe2Colour );
                }
            }
        }
        private string _Pipe2Component;
        public string Pipe2Component {
            get => _Pipe2Component;
            set {
                if (_Pipe2Component != value) {
                    _Pipe2Component = value;
                    OnPropertyChanged( () => Pipe2Component );
                }
            }
        }

        private float _Pipe2Length;
        public float Pipe2Length {
            get => _Pipe2Length;
            set {
                if (_Pipe2Length != value) {
                    _Pipe2Length = value;
                    OnPropertyChanged( () => Pipe2Length );
                }
            }
        }
        private string _Pipe2Diameter;
        public string Pipe2Diameter {
            get => _Pipe2Diameter;
            set {
                if (_Pipe2Diameter != value) {
                    _Pipe2Diameter = value;
                    OnPropertyChanged( () => Pipe2Diameter );
                }
            }
        }

        private string _Pipe2SDR;
        public string Pipe2SDR {
            get => _Pipe2SDR;
            set {
                if (_Pipe2SDR != value) {
                    _Pipe2SDR = value;
                    OnPropertyChanged( () => Pipe2SDR );
                }
            }
        }
        private string _Pipe2Batch;
        public string Pipe2Batch {
            get => _Pipe2Batch;
            set {
                if (_Pipe2Batch != value) {
                    _Pipe2Batch = value;
                    OnPropertyChanged( () => Pipe2Batch );
                }
            }
        }

        /// <summary>
        /// ChassisType and WeldingStandard hold free text, and no validation or fixed list is
        /// applied when they are assigned.
        /// </summary>
        private string _ChassisType;
        public string ChassisType {
            get => _ChassisType;
            set {
                if (_ChassisType != value) {
                    _ChassisType = value;
                    OnPropertyChanged( () => ChassisType );
                }
            }
        }

        private string _WeldingStandard;
        public string WeldingStandard {
            get => _WeldingStandard;
            set {
                if (_WeldingStandard != value) {
                    _WeldingStandard = value;
                    OnPropertyChanged( () => WeldingStandard );
                }
            }
        }
        #endregion

        #region Job fields

        /// <summary>
        /// All job fields are text except JointNumber, which is an int, and DateTime.
        /// </summary>
        private string _Operator;
        public string Operator {
            get => _Operator;
            set {
                if (_Operator != value) {
                    _Operator = value;
                    OnPropertyChanged( () => Operator );
                }
            }
        }

        private string _Location;
        public string Location {
            get => _Location;
            set {
                if (_Location != value) {
                    _Location = value;
                    OnPropertyChanged( () => Location );
                }
            }
        }

        /// <summary>
        /// Optional1 to Optional3 are three independent strings with identical behaviour.
        /// </summary>
        private string _Optional1;
        public string Optional1 {
            get => _Optional1;
            set {
                if (_Optional1 != value) {
                    _Optional1 = value;
                    OnPropertyChanged( () => Optional1 );
                }
            }
        }

        private string _Optional2;
        public string Optional2 {
            get => _Optional2;
            set {
                if (_Optional2 != value) {
                    _Optional2 = value;
                    OnPropertyChanged( () => Optional2 );
                }
            }
        }

        private string _Optional3;
        public string Optional3 {
            get => _Optional3;
            set {
                if (_Optional3 != value) {
                    _Optional3 = value;
                    OnPropertyChanged( () => Optional3 );
                }
            }
        }

        private string _Project;
        public string Project {
            get => _Project;
            set {
                if (_Project != value) {
                    _Project = value;
                    OnPropertyChanged( () => Project );
                }
            }
        }

        private string _ProjectJointNumber;
        public string ProjectJointNumber {
            get => _ProjectJointNumber;
            set {
                if (_ProjectJointNumber != value) {
                    _ProjectJointNumber = value;
                    OnPropertyChanged( () => ProjectJointNumber );
                }
            }
        }

        /// <summary>
        /// JointNumber is numeric while ProjectJointNumber beside it is text. The two can hold
        /// unrelated values, and nothing here keeps them in step.
        /// </summary>
        private int _JointNumber;
        public int JointNumber {
            get => _JointNumber;
            set {
                if (_JointNumber != value) {
                    _JointNumber = value;
                    OnPropertyChanged( () => JointNumber );
                }
            }
        }

        private string _JointStatus;
        public string JointStatus {
            get => _JointStatus;
            set {
                if (_JointStatus != value) {
                    _JointStatus = value;
                    OnPropertyChanged( () => JointStatus );
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only and ignores Kind. Replacing a local time with a UTC time
        /// of the same ticks therefore raises no notification.
        /// </summary>
        private DateTime _DateTime;
        public DateTime DateTime {
            get => _DateTime;
            set {
                if (_DateTime != value) {
                    _DateTime = value;
                    OnPropertyChanged( () => DateTime );
                }
            }
        }

        #endregion

        /// <summary>
        /// Number of records declared by the file, set by ReadGatorFields from the first cell of
        /// row 7. It is a plain field with no notification, so a view bound to the model never sees
        /// it change.
        /// </summary>
        private int RecordCount;

        public event EventHandler SelectedRecordChanged;

        public event EventHandler FileNameChanged;

        /// <summary>
        /// Tests a byte array for the format marker by comparing the bytes at offsets 8 to 11 with
        /// fixed values, and all four must match. The array must hold at least 12 bytes or indexing
        /// throws IndexOutOfRangeException; a null array throws NullReferenceException. Nothing is
        /// stored, so the call has no side effects on the model.
        /// </summary>
        public bool GatorRDFCheck( byte[] decryptedRDF ) {
            // Stays false unless every compared byte matches. A single mismatch leaves the result
            // false.
            bool gatorRDF = false;
            //check bytes 8 - 11 for the header
            if (decryptedRDF [ 8 ] == 71 && decryptedRDF [ 9 ] == 84 && decryptedRDF [ 10 ] == 82 && decryptedRDF [ 11 ] == 50) {
                gatorRDF = true;
            }

            return gatorRDF;
        }

        /// <summary>
        /// Reads a CSV file at tempPath whose layout is fixed by row position: row 2 holds field
        /// headers, row 4 their values, and row 7 column 0 the record count. Headers are found by
        /// name, so columns may be in any order within row 2, but the rows must sit at these
        /// indexes. Properties are assigned one after another, so if a later lookup throws, the
        /// earlier ones keep their new values and have already notified.
        /// </summary>
        public void ReadGatorFields( string tempPath ) {
            // Every parsed row is buffered here before any field is read, so the whole file is
            // held in memory at once.
            List<string[]> inputCSVData = new List<string[]>();
            // The reader is disposed once all rows are buffered, so the lookups below work only on
            // the list and never touch the file.
            using (var stream = new StreamReader( tempPath )) {
                // CsvParser handles quoting and delimiters. Each Read call returns the next row's
                // cells as a string array, or null once the input is exhausted.
                var parser = new CsvParser( stream );
                string[] cc;
                // The do-while adds the row before testing it, so the final null returned at end
                // of input is appended too. A file with N rows yields N+1 entries, the last one
                // null; for example, 8 rows give Count 9 with entry 8 null.
                do {
                    cc = parser.Read();
                    inputCSVData.Add( cc );
                }
                while (cc != null);
            }
            // read first field headers
            string[] fieldHeaderList = inputCSVData [ 2 ];
            // read the first field details we need to check
            SerialNumber = inputCSVData [ 4 ] [ IndexOfString( fieldHeaderList, "SerialNumber" ) ];
            // Each value is read from row 4 using the column index found in row 2. If the header
            // is absent, IndexOfString returns -1 and the array access throws
            // IndexOutOfRangeException. With fewer than four rows, inputCSVData[4] throws
            // ArgumentOutOfRangeException; with exactly four, entry 4 is the appended null and the
            // access throws NullReferenceException.
            PlantNumber = inputCSVData [ 4 ] [ IndexOfString( fieldHeaderList, "PlantNumber" ) ];
            // Copied as text with no conversion, so any cell content is accepted.
            PropertyOf = inputCSVData [ 4 ] [ IndexOfString( fieldHeaderList, "PropertyOf" ) ];
            // Convert.ToInt16 accepts an optional sign and digits. For example, "230" gives 230,
            // while an empty cell or "230.5" throws FormatException. The short result widens into
            // the int property without loss.
            Voltage = Convert.ToInt16( inputCSVData [ 4 ] [ IndexOfString( fieldHeaderList, "Voltage" ) ] );
            // Stored as the raw cell text, which completes the machine identification fields taken
            // from row 4.
            SoftwareVersion = inputCSVData [ 4 ] [ IndexOfString( fieldHeaderList, "SoftwareVersion" ) ];

            // The record count comes from the first cell of row 7. "3" gives RecordCount 3, a
            // value over 32767 throws OverflowException, and non-numeric text throws
            // FormatException. If row 7 is the appended null or missing, the row access throws
            // before any conversion.
            RecordCount = Convert.ToInt16( inputCSVData [ 7 ] [ 0 ] );

            string[] recordHeaderList = inputCSVData [ 5 ];

            for (int count = 8; count < RecordCount + 8; count++) {
            }
        }


        /// <summary>
        /// Linear search that returns the index of the first element equal to value, or -1 if none
        /// matches. Equality is ordinal and case-sensitive. For example,
        /// {"Date","SerialNumber","SerialNumber"} with "SerialNumber" gives 1, and with
        /// "serialnumber" gives -1.
        /// </summary>
        private int IndexOfString( string[] arr, string value ) {
            // A null array throws NullReferenceException on Length. Null elements are compared
            // without error and simply never match a non-null value.
            for (int i = 0; i < arr.Length; i++) {
                if (arr [ i ] == value) {
                    return i;
                }
            }
            // The callers above use the result directly as an array index, so a missing header
            // surfaces as IndexOutOfRangeException rather than picking some other column.
            return -1;
        }

        /// <summary>
        /// Maps text to a flag where only "0" and the empty string give false. Anything else gives
        /// true, including "1", "false", " 0" with a leading space, and null, because null equals
        /// neither compared string.
        /// </summary>
        private bool boolifyThatString( string input ) {
            if (input != "0" && input != String.Empty) {
                return true;
            }
            else {
                return false;
            }
        }
    }
}
