/*
 * Holds one weld record as bindable properties: identifiers, set and measured times, electrical
 * readings, fitting and operator details, traceability codes, coordinate strings, validity flags
 * and chart series. Each property setter compares the incoming value with the stored one and calls
 * BaseModel's OnPropertyChanged only when they differ, so assigning the same value again raises
 * nothing. Clear writes reset values through those same setters, so listeners hear about each
 * value it actually changes. RefreshTraceabilityDetails passes Trace1 to Trace3 to ASTMDecoder and
 * rebuilds TraceDetailsList and HasTraceDeatils from whatever decodes. Series and SeriesFullScreen
 * are linked, because assigning null to Series also nulls SeriesFullScreen.
 */
using FendaNor.Common;
using FendaNor.Controls;
using Range = FendaNor.Controls.Range;
using System;
using System.Collections.ObjectModel;

namespace FendaNor.Model
{
    public class WeldDetails : BaseModel
    {
        /// <summary>
        /// None is the last member, so default(TraceType) is ISO with value 0, not None; the
        /// Trace1Type to Trace4Type backing members start at None only because of their explicit
        /// initializers.
        /// </summary>
        public enum TraceType { ISO, ASTM, None };

        /// <summary>
        /// Each underscore member here and below is a private auto-property rather than a field;
        /// assigning to it directly skips both the change check and the notification. String
        /// comparison is by value, so an equal string from another source raises nothing, while
        /// going from null to "" counts as a change.
        /// </summary>
        private string _BTIdent { get; set; }
        public string BTIdent
        {
            get
            {
                return _BTIdent;
            }

            set
            {
                if (_BTIdent != value)
                {
                    _BTIdent = value;
                    // Runs only after the store, so a handler that reads BTIdent in response
                    // already sees the new value.
                    OnPropertyChanged(() => BTIdent);
                }
            }
        }

        public enum eTest
        {
            test1,
            test2,
            test3
        }


        /// <summary>
        /// A long is held with no range check here; Clear puts it back to 0, so 0 serves as the
        /// value after a reset.
        /// </summary>
        private long _WeldNumber { get; set; }
        public long WeldNumber
        {
            get
            {
                return _WeldNumber;
            }

            set
            {
                if(_WeldNumber != value)
                {
                    _WeldNumber = value;
                    OnPropertyChanged(() => WeldNumber);
                }                
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only, so two values that differ only in Kind count as
        /// equal and raise no notification. Clear sets this to new DateTime(), which is
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _WeldDate { get; set; }
        public DateTime WeldDate
        {
            get
            {
                return _WeldDate;
            }

            set
            {
                if( _WeldDate != value)
                {
                    _WeldDate = value;
                    OnPropertyChanged(() => WeldDate);
                }                
            }
        }

        private long _RecNumber { get; set; }
        public long RecNumber
        {
            get
            {
                return _RecNumber;
            }

            set
            {
                if(_RecNumber != value)
                {
                    _RecNumber = value;
                    OnPropertyChanged(() => RecNumber);
                }                
            }
        }

        /// <summary>
        /// The set and measured times are kept as text; nothing here parses or compares them, so
        /// any format the caller supplies is stored as given.
        /// </summary>
        private string _CoolingTime { get; set; }
        public string CoolingTime
        {
            get
            {
                return _CoolingTime;
            }

            set
            {
                if (_CoolingTime != value)
                {
                    _CoolingTime = value;
                    OnPropertyChanged(() => CoolingTime);
                }                
            }
        }

        private string _ActualCoolingTime { get; set; }
        public string ActualCoolingTime
        {
            get
            {
                return _ActualCoolingTime;
            }

            set
            {
                if(_ActualCoolingTime != value)
                {
                    _ActualCoolingTime = value;
                    OnPropertyChanged(() => ActualCoolingTime);
                }                
            }
        }

        private string _WeldingTime { get; set; }
        public string WeldingTime
        {
            get
            {
                return _WeldingTime;
            }

            set
            {
                if(_WeldingTime != value)
                {
                    _WeldingTime = value;
                    OnPropertyChanged(() => WeldingTime);
                }
                
            }
        }

        private string _ActualWeldingTime { get; set; }
        public string ActualWeldingTime
        {
            get
            {
                return _ActualWeldingTime;
            }

            set
            {
                if( _ActualWeldingTime != value)
                {
                    _ActualWeldingTime = value;
                    OnPropertyChanged(() => ActualWeldingTime);
                }
            }
        }

        /// <summary>
        /// A plain public field, unlike the properties around it: assigning it raises no
        /// notification, so a binding to it won't refresh when it changes.
        /// </summary>
        public int WeldingTimeValue = 0;

        public int ActualWeldingTimeValue = 0;

        /// <summary>
        /// Double inequality follows IEEE rules: NaN never equals itself, so assigning NaN while
        /// already NaN raises the notification each time, while 0.0 and -0.0 compare equal, so
        /// switching between them is silent.
        /// </summary>
        private double _Volts { get; set; }
        public double Volts
        {
            get
            {
                return _Volts;
            }

            set
            {
                if( _Volts != value)
                {
                    _Volts = value;
                    OnPropertyChanged(() => Volts);
                }
            }
        }

        private double _Amps { get; set; }
        public double Amps
        {
            get
            {
                return _Amps;
            }

            set
            {
                if( _Amps != value)
                {
                    _Amps = value;
                    OnPropertyChanged(() => Amps);
                }
                
            }
        }

        private double _Supply { get; set; }
        public double Supply
        {
            get
            {
                return _Supply;
            }

            set
            {
                if( _Supply != value)
                {
                    _Supply = value;
                    OnPropertyChanged(() => Supply);
                }
                
            }
        }

        /// <summary>
        /// Kept apart from Volts and Supply; no code here derives one from another, so each must be
        /// set on its own.
        /// </summary>
        private double _Voltage { get; set; }
        public double Voltage
        {
            get
            {
                return _Voltage;
            }
            set
            {
                if(_Voltage != value)
                {
                    _Voltage = value;
                    OnPropertyChanged(() => Voltage);
                }                
            }
        }

        /// <summary>
        /// Voltage and frequency are held together as one string; IsVoltageValid and
        /// IsFrequencyValid are separate flags that nothing here derives from this text.
        /// </summary>
        private string _VoltageAndFrequency { get; set; }
        public string VoltageAndFrequency
        {
            get
            {
                return _VoltageAndFrequency;
            }
            set
            {
                if (_VoltageAndFrequency != value)
                {
                    _VoltageAndFrequency = value;
                    OnPropertyChanged(() => VoltageAndFrequency);
                }
            }
        }

        private double _Temp { get; set; }
        public double Temp
        {
            get
            {
                return _Temp;
            }

            set
            {
                if( _Temp != value)
                {
                    _Temp = value;
                    OnPropertyChanged(() => Temp);
                }                
            }
        }

        private double _Energy { get; set; }
        public double Energy
        {
            get
            {
                return _Energy;
            }

            set
            {
                if( _Energy != value)
                {
                    _Energy = value;
                    OnPropertyChanged(() => Energy);
                }
            }
        }

        private double _Resistance { get; set; }
        public double Resistance
        {
            get
            {
                return _Resistance;
            }

            set
            {
                if( _Resistance != value)
                {
                    _Resistance = value;
                    OnPropertyChanged(() => Resistance);
                }
            }
        }

        private string _Fitting { get; set; }
        public string Fitting
        {
            get
            {
                return _Fitting;
            }

            set
            {
                if( _Fitting != value)
                {
                    _Fitting = value;
                    OnPropertyChanged(() => Fitting);
                }
            }
        }

        private string _EcuCap { get; set; }
        public string EcuCap
        {
            get
            {
                return _EcuCap;
            }

            set
            {
                if( _EcuCap != value)
                {
                    _EcuCap = value;
                    OnPropertyChanged(() => EcuCap);
                }
            }
        }

        private string _Status { get; set; }
        public string Status
        {
            get
            {
                return _Status;
            }

            set
            {
                if( _Status != value)
                {
                    _Status = value;
                    OnPropertyChanged(() => Status);
                }
            }
        }

        private string _OpBadge { get; set; }
        public string OpBadge
        {
            get
            {
                return _OpBadge;
            }

            set
            {
                if( _OpBadge != value)
                {
                    _OpBadge = value;
                    OnPropertyChanged(() => OpBadge);
                }
            }
        }

        private string _DataMode { get; set; }
        public string DataMode
        {
            get
            {
                return _DataMode;
            }

            set
            {
                if (_DataMode != value)
                {
                    _DataMode = value;
                    OnPropertyChanged(() => DataMode);
                }
            }
        }

        private string _Location { get; set; }
        public string Location
        {
            get
            {
                return _Location;
            }

            set
            {
                if(_Location != value)
                {
                    _Location = value;
                    OnPropertyChanged(() => Location);
                }
            }
        }

        private string _Manufacturer { get; set; }
        public string Manufacturer
        {
            get
            {
                return _Manufacturer;
            }

            set
            {
                if( _Manufacturer != value)
                {
                    _Manufacturer = value;
                    OnPropertyChanged(() => Manufacturer);
                }
            }
        }

        private string _Operator { get; set; }
        public string Operator
        {
            get
            {
                return _Operator;
            }

            set
            {
                if( _Operator != value)
                {
                    _Operator = value;
                    OnPropertyChanged(() => Operator);
                }
            }
        }

        /// <summary>
        /// The four trace codes are raw strings; only Trace1 to Trace3 feed
        /// RefreshTraceabilityDetails, so a value in Trace4 never reaches TraceDetailsList through
        /// that method.
        /// </summary>
        private string _Trace1 { get; set; }
        public string Trace1
        {
            get
            {
                return _Trace1;
            }
            set
            {
                if(_Trace1 != value)
                {
                    _Trace1 = value;
                    OnPropertyChanged(() => Trace1);
                }
            }
        }

        private string _Trace2 { get; set; }
        public string Trace2
        {
            get
            {
                return _Trace2;
            }

            set
            {
                if( _Trace2 != value)
                {
                    _Trace2 = value;
                    OnPropertyChanged(() => Trace2);
                }
            }
        }

        private string _Trace3 { get; set; }
        public string Trace3
        {
            get
            {
                return _Trace3;
            }

            set
            {
                if( _Trace3 != value)
                {
                    _Trace3 = value;
                    OnPropertyChanged(() => Trace3);
                }
            }
        }

        private string _Trace4 { get; set; }
        public string Trace4
        {
            get
            {
                return _Trace4;
            }

            set
            {
                if (_Trace4 != value)
                {
                    _Trace4 = value;
                    OnPropertyChanged(() => Trace4);
                }
            }
        }

        private string _JobRef { get; set; }
        public string JobRef
        {
            get
            {
                return _JobRef;
            }

            set
            {
                if( _JobRef != value)
                {
                    _JobRef = value;
                    OnPropertyChanged(() => JobRef);
                }
            }
        }

        private string _Tester { get; set; }
        public string Tester
        {
            get
            {
                return _Tester;
            }
            set
            {
                if( _Tester != value)
                {
                    _Tester = value;
                    OnPropertyChanged(() => Tester);
                }
            }
        }

        /// <summary>
        /// Coordinates are stored as text; AreCoordinatesValid is a separate flag that nothing here
        /// computes from Latitude or Longitude.
        /// </summary>
        private string _Latitude { get; set; }
        public string Latitude
        {
            get
            {
                return _Latitude;
            }

            set
            {
                if( _Latitude != value)
                {
                    _Latitude = value;
                    OnPropertyChanged(() => Latitude);
                }
            }
        }

        private string _Longitude { get; set; }
        public string Longitude
        {
            get
            {
                return _Longitude;
            }

            set
            {
                if( _Longitude != value)
                {
                    _Longitude = value;
                    OnPropertyChanged(() => Longitude);
                }
            }
        }

        private string _Barcode { get; set; }
        public string Barcode
        {
            get
            {
                return _Barcode;
            }

            set
            {
                if( _Barcode != value)
                {
                    _Barcode = value;
                    OnPropertyChanged(() => Barcode);
                }
            }
        }

        private string _Scraped { get; set; }
        public string Scraped
        {
            get
            {
                return _Scraped;
            }

            set
            {
                if( _Scraped != value)
                {
                    _Scraped = value;
                    OnPropertyChanged(() => Scraped);
                }
            }
        }

        private string _Clamped { get; set; }
        public string Clamped
        {
            get
            {
                return _Clamped;
            }

            set
            {
                if( _Clamped != value)
                {
                    _Clamped = value;
                    OnPropertyChanged(() => Clamped);
                }
            }
        }

        /// <summary>
        /// A double target paired with a string tolerance; nothing here checks Resistance against
        /// them, and IsResistanceValid is set by callers.
        /// </summary>
        private double _TargetResistance { get; set; }
        public double TargetResistance
        {
            get
            {
                return _TargetResistance;
            }

            set
            {
                if( _TargetResistance != value)
                {
                    _TargetResistance = value;
                    OnPropertyChanged(() => TargetResistance);
                }
            }
        }

        private string _ResistanceTolerance { get; set; }
        public string ResistanceTolerance
        {
            get
            {
                return _ResistanceTolerance;
            }

            set
            {
                if( _ResistanceTolerance != value)
                {
                    _ResistanceTolerance = value;
                    OnPropertyChanged(() => ResistanceTolerance);
                }
            }
        }

        private string _TemperatureCoefficient { get; set; }
        public string TemperatureCoefficient
        {
            get
            {
                return _TemperatureCoefficient;
            }

            set
            {
                if(_TemperatureCoefficient != value)
                {
                    _TemperatureCoefficient = value;
                    OnPropertyChanged(() => TemperatureCoefficient);
                }
            }
        }

        private string _Project { get; set; }
        public string Project
        {
            get
            {
                return _Project;
            }

            set
            {
                if( _Project != value)
                {
                    _Project = value;
                    OnPropertyChanged(() => Project);
                }
            }
        }

        private string _ProjectWeldNo { get; set; }
        public string ProjectWeldNo
        {
            get
            {
                return _ProjectWeldNo;
            }

            set
            {
                if( _ProjectWeldNo != value)
                {
                    _ProjectWeldNo = value;
                    OnPropertyChanged(() => ProjectWeldNo);
                }
            }
        }

        private string _FittingBatch { get; set; }
        public string FittingBatch
        {
            get
            {
                return _FittingBatch;
            }

            set
            {
                if( _FittingBatch != value)
                {
                    _FittingBatch = value;
                    OnPropertyChanged(() => FittingBatch);
                }
            }
        }

        private string _Optional1 { get; set; }
        public string Optional1
        {
            get
            {
                return _Optional1;
            }

            set
            {
                if( _Optional1 != value)
                {
                    _Optional1 = value;
                    OnPropertyChanged(() => Optional1);
                }
            }
        }

        private string _Optional2 { get; set; }
        public string Optional2
        {
            get
            {
                return _Optional2;
            }

            set
            {
                if( _Optional2 != value)
                {
                    _Optional2 = value;
                    OnPropertyChanged(() => Optional2);
                }
            }
        }

        private string _SABUGVoltages { get; set; }
        public string SABUGVoltages
        {
            get
            {
                return _SABUGVoltages;
            }
            set
            {
                if(_SABUGVoltages != value)
                {
                    _SABUGVoltages = value;
                    OnPropertyChanged(() => SABUGVoltages);
                }
            }
        }

        private bool _AreCoordinatesValid { get; set; }
        public bool AreCoordinatesValid
        {
            get
            {
                return _AreCoordinatesValid;
            }

            set
            {
                if( _AreCoordinatesValid != value)
                {
                    _AreCoordinatesValid = value;
                    OnPropertyChanged(() => AreCoordinatesValid);
                }
            }
        }

        /// <summary>
        /// The per-trace validity flags are set from outside; assigning Trace1 does not update
        /// IsTrace1Valid.
        /// </summary>
        private bool _IsTrace1Valid { get; set; }
        public bool IsTrace1Valid
        {
            get
            {
                return _IsTrace1Valid;
            }

            set
            {
                if( _IsTrace1Valid != value)
                {
                    _IsTrace1Valid = value;
                    OnPropertyChanged(() => IsTrace1Valid);
                }
            }
        }

        private bool _IsTrace2Valid { get; set; }
        public bool IsTrace2Valid
        {
            get
            {
                return _IsTrace2Valid;
            }

            set
            {
                if( _IsTrace2Valid != value)
                {
                    _IsTrace2Valid = value;
                    OnPropertyChanged(() => IsTrace2Valid);
                }
            }
        }

        private bool _IsTrace3Valid { get; set; }
        public bool IsTrace3Valid
        {
            get
            {
                return _IsTrace3Valid;
            }

            set
            {
                if( _IsTrace3Valid != value)
                {
                    _IsTrace3Valid = value;
                    OnPropertyChanged(() => IsTrace3Valid);
                }
            }
        }

        private bool _IsTrace4Valid { get; set; }
        public bool IsTrace4Valid
        {
            get
            {
                return _IsTrace4Valid;
            }

            set
            {
                if (_IsTrace4Valid != value)
                {
                    _IsTrace4Valid = value;
                    OnPropertyChanged(() => IsTrace4Valid);
                }
            }
        }

        /// <summary>
        /// Written by RefreshTraceabilityDetails, which sets it false at the start of each pass and
        /// true once any code decodes, so it always reflects the latest refresh of the first three
        /// codes.
        /// </summary>
        private bool _HasTraceDeatils { get; set; }
        public bool HasTraceDeatils
        {
            get
            {
                return _HasTraceDeatils;
            }
            set
            {
                if( _HasTraceDeatils != value)
                {
                    _HasTraceDeatils = value;
                    OnPropertyChanged(() => HasTraceDeatils);
                }
            }
        }

        /// <summary>
        /// Starts at None rather than ISO (the enum's zero value), so a record whose trace type was
        /// never set does not read as ISO.
        /// </summary>
        private TraceType _Trace1Type { get; set; } = TraceType.None;
        public TraceType Trace1Type { get { return _Trace1Type; }
            set
            {
                if(_Trace1Type != value)
                {
                    _Trace1Type = value;
                    OnPropertyChanged(() => Trace1Type);
                }
                
            }
        }

        private TraceType _Trace2Type { get; set; } = TraceType.None;
        public TraceType Trace2Type
        {
            get { return _Trace2Type; }
            set
            {
                if (_Trace2Type != value)
                {
                    _Trace2Type = value;
                    OnPropertyChanged(() => Trace2Type);
                }

            }
        }

        private TraceType _Trace3Type { get; set; } = TraceType.None;
        public TraceType Trace3Type
        {
            get { return _Trace3Type; }
            set
            {
                if (_Trace3Type != value)
                {
                    _Trace3Type = value;
                    OnPropertyChanged(() => Trace3Type);
                }

            }
        }

        private TraceType _Trace4Type { get; set; } = TraceType.None;
        public TraceType Trace4Type
        {
            get { return _Trace4Type; }
            set
            {
                if (_Trace4Type != value)
                {
                    _Trace4Type = value;
                    OnPropertyChanged(() => Trace4Type);
                }

            }
        }

        private bool _IsISOTrace { get; set; }
        public bool IsISOTrace
        {
            get
            {
                return _IsISOTrace;
            }
            set
            {
                if( _IsISOTrace != value)
                {
                    _IsISOTrace = value;
                    OnPropertyChanged(() => IsISOTrace);
                }
            }
        }

        /// <summary>
        /// The ISO and ASTM length flags are independent booleans; nothing here ties them to
        /// IsISOTrace or to the trace strings.
        /// </summary>
        private bool _IsISOLengthValid { get; set; }
        public bool IsISOLengthValid
        {
            get
            {
                return _IsISOLengthValid;
            }

            set
            {
                if( _IsISOLengthValid != value)
                {
                    _IsISOLengthValid = value;
                    OnPropertyChanged(() => IsISOLengthValid);
                }
            }
        }

        private bool _IsASTMLengthValid { get; set; }
        public bool IsASTMLengthValid
        {
            get
            {
                return _IsASTMLengthValid;
            }

            set
            {
                if( _IsASTMLengthValid != value)
                {
                    _IsASTMLengthValid = value;
                    OnPropertyChanged(() => IsASTMLengthValid);
                }
            }
        }

        /// <summary>
        /// Created on first read and never replaced, since there is no setter, so every caller and
        /// binding shares one instance; Clear and RefreshTraceabilityDetails change it in place,
        /// and ObservableCollection reports those changes as collection events.
        /// </summary>
        private ObservableCollection<TraceabilityDetails> _TraceDetailsList { get; set; }
        public ObservableCollection<TraceabilityDetails> TraceDetailsList
        {
            get
            {
                // Reading the property is enough to create the list, so callers never see null
                // here.
                if (_TraceDetailsList == null)
                {
                    _TraceDetailsList = new ObservableCollection<TraceabilityDetails>();
                }

                return _TraceDetailsList;
            }
        }

        /// <summary>
        /// Starts as four null slots; the getter's null check only acts if the field becomes null,
        /// and it is assigned nowhere else, so callers that fill it write through the returned
        /// reference into one shared array.
        /// </summary>
        private TraceabilityDetails[] _TraceDetailsArray = new TraceabilityDetails[4];
        public TraceabilityDetails[] TraceDetailsArray
        {
            get
            {
                if (_TraceDetailsArray == null)
                {
                    _TraceDetailsArray = new TraceabilityDetails[4];
                }

                return _TraceDetailsArray;
            }
        }

        private bool _IsResistanceValid { get; set; }
        public bool  IsResistanceValid
        {
            get
            {
                return _IsResistanceValid;
            }

            set
            {
                if( _IsResistanceValid != value)
                {
                    _IsResistanceValid = value;
                    OnPropertyChanged(() => IsResistanceValid);
                }
            }
        }

        private bool _IsEnergyValid { get; set; }
        public bool IsEnergyValid
        {
            get
            {
                return _IsEnergyValid;
            }

            set
            {
                if( _IsEnergyValid != value)
                {
                    _IsEnergyValid = value;
                    OnPropertyChanged(() => IsEnergyValid);
                }
            }
        }

        private bool _IsVoltageValid { get; set; }
        public bool IsVoltageValid
        {
            get
            {
                return _IsVoltageValid;
            }
            set
            {
                if( _IsVoltageValid != value)
                {
                    _IsVoltageValid = value;
                    OnPropertyChanged(() => IsVoltageValid);
                }
            }
        }

        private bool _IsFrequencyValid { get; set; }
        public bool IsFrequencyValid
        {
            get
            {
                return _IsFrequencyValid;
            }
            set
            {
                if (_IsFrequencyValid != value)
                {
                    _IsFrequencyValid = value;
                    OnPropertyChanged(() => IsFrequencyValid);
                }        
            }
        }

        private bool _IsTempValid { get; set; }
        public bool IsTempValid
        {
            get
            {
                return _IsTempValid;
            }

            set
            {
                if( _IsTempValid != value)
                {
                    _IsTempValid = value;
                    OnPropertyChanged(() => IsTempValid);
                }
            }
        }

        /// <summary>
        /// A plain flag stored beside SABUGVoltages; setting one does not change the other.
        /// </summary>
        private bool _IsSABUGWeld { get; set; }
        public bool IsSABUGWeld
        {
            get
            {
                return _IsSABUGWeld;
            }
            set
            {
                if( _IsSABUGWeld != value)
                {
                    _IsSABUGWeld = value;
                    OnPropertyChanged(() => IsSABUGWeld);
                }
            }
        }

        /// <summary>
        /// Created on first read when null, so the getter never returns null, even right after null
        /// is assigned through the setter.
        /// </summary>
        private ObservableCollection<LineSerie> _Series { get; set; }
        public ObservableCollection<LineSerie> Series
        {
            get
            {
                if (_Series == null)
                {
                    _Series = new ObservableCollection<LineSerie>();
                }

                return _Series;
            }

            set
            {
                if (_Series != value)
                {
                    _Series = value;
                    // Nulling Series also drops the full-screen copy, so the two can't go out of
                    // step; SeriesFullScreen raises its own notification before the one for
                    // Series.
                    if (_Series == null)
                    {
                        SeriesFullScreen = null;
                    }
                    // After a null assignment, the next read of Series quietly makes a new empty
                    // collection, and that creation raises no notification of its own.
                    OnPropertyChanged(() => Series);
                }
            }
        }

        /// <summary>
        /// A plain backing field with no lazy creation, so unlike Series this getter can return
        /// null; callers must check before enumerating.
        /// </summary>
        private ObservableCollection<LineSerie> _SeriesFullScreen;
        public ObservableCollection<LineSerie> SeriesFullScreen
        {
            get
            {
                return _SeriesFullScreen;
            }
            set
            {
                if (_SeriesFullScreen != value)
                {
                    _SeriesFullScreen = value;
                    OnPropertyChanged(() => SeriesFullScreen);
                }
            }
        }

        private Range _XAxisRange { get; set; }
        public Range XAxisRange
        {
            get
            {
                return _XAxisRange;
            }
            set
            {
                // The change check uses whatever equality Range defines; with reference equality,
                // a new Range holding the same bounds still counts as a change and raises the
                // notification.
                if( _XAxisRange != value)
                {
                    _XAxisRange = value;
                    OnPropertyChanged(() => XAxisRange);
                }
            }
        }               

        /// <summary>
        /// Resets the record through the public setters rather than the backing members, so each
        /// value that actually changes raises its notification and bound views update one property
        /// at a time.
        /// </summary>
        public void Clear()
        {
            WeldNumber = 0;
            // new DateTime() is DateTime.MinValue, the same as default(DateTime); a date that was
            // already MinValue raises nothing.
            WeldDate = new DateTime();
            RecNumber = 0;
            // Strings are reset to "" rather than null, so a field that was null becomes "" and
            // raises a notification, and after Clear these getters return "", not null.
            CoolingTime = "";
            ActualCoolingTime = "";
            WeldingTime = "";
            ActualWeldingTime = "";
            // Numeric readings go back to 0 through their setters; a reading that is already 0
            // stays silent.
            Volts = 0;
            Amps = 0;
            Supply = 0;
            Voltage = 0;
            VoltageAndFrequency = "";
            Temp = 0;
            Energy = 0;
            Resistance = 0;
            Fitting = "";
            EcuCap = "";
            Status = "";
            OpBadge = "";
            DataMode = "";
            Location = "";
            Manufacturer = "";
            Operator = "";
            Trace1 = "";
            Trace2 = "";
            Trace3 = "";
            JobRef = "";
            Tester = "";
            Latitude = "";
            Longitude = "";
            Barcode = "";
            Scraped = "";
            Clamped = "";
            BTIdent = "";

            // Flags are driven to false; only those that were true raise a notification.
            AreCoordinatesValid = false;
            IsTrace1Valid = false;
            IsTrace2Valid = false;
            IsTrace3Valid = false;
            IsISOTrace = false;
            IsResistanceValid = false;
            IsEnergyValid = false;
            IsTempValid = false;
            IsVoltageValid = false;
            IsFrequencyValid = false;
            IsSABUGWeld = false;

            // Goes through the getter, so the list is created first if it did not yet exist; on an
            // ObservableCollection, Clear raises a single Reset collection event rather than one
            // removal per item.
            TraceDetailsList.Clear();
        }

        /// <summary>
        /// Rebuilds TraceDetailsList from Trace1 to Trace3. Each code that ASTMDecoder recognises
        /// is decoded, given a title matching its slot and added; codes it does not recognise are
        /// skipped. For example, with Trace1 not an ASTM code and Trace2 decodable, the list ends
        /// with one entry titled "Traceability Code 2" and HasTraceDeatils is true.
        /// </summary>
        private void RefreshTraceabilityDetails()
        {
            // Empties the shared list in place, so bindings keep the same instance; the count
            // check only avoids a Reset event when there is nothing to remove.
            if (TraceDetailsList.Count != 0)
            {
                TraceDetailsList.Clear();
            }
            
            // TraceList and TitleList are parallel arrays indexed by i, so each decoded entry gets
            // the title of the slot it came from; the values are copied into the array at this
            // point, so later changes to Trace1 to Trace3 don't affect this pass.
            string[] TraceList = { Trace1, Trace2, Trace3 };
            string[] TitleList = { "Traceability Code 1", "Traceability Code 2", "Traceability Code 3" };

            // Starts false for each pass, so if no code decodes this time the flag drops even when
            // an earlier pass had set it; when it was true and a code decodes again, it raises two
            // notifications, first false and then true.
            HasTraceDeatils = false;

            int i = 0;
            foreach(string TraceItem in TraceList)
            {
                // The try sits inside the loop, so an exception from one code is logged and the
                // loop moves on to the next slot instead of abandoning the rest.
                try
                {
                    // A null or empty trace string reaches the decoder unchanged; whatever it does
                    // with such input, any exception it throws is caught below.
                    if (ASTMDecoder.IsASTMCode(TraceItem))
                    {
                        // If the decoder returns null, setting ASTMTitle throws a
                        // NullReferenceException, which the catch logs, and nothing is added for
                        // that slot.
                        var traceInfo = ASTMDecoder.ASTMDecode(TraceItem);
                        traceInfo.ASTMTitle = TitleList[i];
                        TraceDetailsList.Add(traceInfo);
                        // Set after the Add, so the flag only becomes true once an entry is
                        // actually in the list.
                        HasTraceDeatils = true;
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, without the failing code or its slot
                    // number, and the list keeps whatever entries were added before the failure.
                    Globals.LogError($"Failed to decode the traceability ASTM barcode. Error: {ex.Message}");
                }

                // Incremented outside the try, so i still moves on when a slot throws or is
                // skipped, and the titles of later slots stay matched to their positions.
                i++;
            }
        }



    }
}
