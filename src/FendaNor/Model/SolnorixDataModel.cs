/*
 * Holds one Solnorix weld for display and printing as a flat set of bindable properties: unit and
 * owner details, the weld result with stored validity flags, fitting and traceability data,
 * recorded curves, calibration text and the map position. Each setter writes its backing field and
 * raises PropertyChanged only when the new value differs. No value is derived from another here;
 * whoever fills the model sets every flag. MapPosition also raises GMapPositionChanged, and
 * TraceDetailsList is the one collection created on demand.
 */
using FendaNor.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FendaNor.Model
{
    /// <summary>
    /// Holds one Solnorix weld record (Plant and WelteRix rows) for the screens, as filled by
    /// DataValidation.ParseDatabaseData_Solnorix. The properties only hold values.
    /// </summary>
    public class SolnorixDataModel : BaseModel, IDataModel
    {
        /// <summary>
        /// Raised only by the MapPosition setter, after its PropertyChanged, so a handler that
        /// reads MapPosition already gets the new point. An assignment that leaves the value
        /// unchanged raises neither.
        /// </summary>
        public event EventHandler GMapPositionChanged;

        #region Public Properties
        /// <summary>
        /// Strings are compared by value with !=, so assigning equal text from a new read raises
        /// nothing. Null and empty count as different, so going from null to "" does notify.
        /// </summary>
        public String SerialNumber { get { return _SerialNumber; } set { if (_SerialNumber != value) { _SerialNumber = value; OnPropertyChanged(() => SerialNumber); } } }
        public String Owner1 { get { return _Owner1; } set { if (_Owner1 != value) { _Owner1 = value; OnPropertyChanged(() => Owner1); } } }
        public String Owner2 { get { return _Owner2; } set { if (_Owner2 != value) { _Owner2 = value; OnPropertyChanged(() => Owner2); } } }
        public String UnitVoltage { get { return _UnitVoltage; } set { if (_UnitVoltage != value) { _UnitVoltage = value; OnPropertyChanged(() => UnitVoltage); } } }
        public String SourceFile { get { return _SourceFile; } set { if (_SourceFile != value) { _SourceFile = value; OnPropertyChanged(() => SourceFile); } } }
        public Int32 WeldNumber { get { return _WeldNumber; } set { if (_WeldNumber != value) { _WeldNumber = value; OnPropertyChanged(() => WeldNumber); } } }
        public String WeldDateTime { get { return _WeldDateTime; } set { if (_WeldDateTime != value) { _WeldDateTime = value; OnPropertyChanged(() => WeldDateTime); } } }
        public String Status { get { return _Status; } set { if (_Status != value) { _Status = value; OnPropertyChanged(() => Status); } } }
        /// <summary>
        /// Validity flags such as IsWeldStatusValid are stored, not computed from Status or any
        /// other value. Whoever fills the model must set each flag together with its value, or the
        /// screen shows a stale state.
        /// </summary>
        public bool IsWeldStatusValid { get { return _IsWeldStatusValid; } set { if (_IsWeldStatusValid != value) { _IsWeldStatusValid = value; OnPropertyChanged(() => IsWeldStatusValid); } } }
        public String WeldMode { get { return _WeldMode; } set { if (_WeldMode != value) { _WeldMode = value; OnPropertyChanged(() => WeldMode); } } }
        public String Operator { get { return _Operator; } set { if (_Operator != value) { _Operator = value; OnPropertyChanged(() => Operator); } } }
        public String OpBadge { get { return _OpBadge; } set { if (_OpBadge != value) { _OpBadge = value; OnPropertyChanged(() => OpBadge); } } }
        public String Location { get { return _Location; } set { if (_Location != value) { _Location = value; OnPropertyChanged(() => Location); } } }
        /// <summary>
        /// Coordinates are kept as text. AreCoordinatesValid and HasGPS are separate stored flags,
        /// so changing Latitude or Longitude leaves them as they were and sends no notice for them.
        /// </summary>
        public String Latitude { get { return _Latitude; } set { if (_Latitude != value) { _Latitude = value; OnPropertyChanged(() => Latitude); } } }
        public String Longitude { get { return _Longitude; } set { if (_Longitude != value) { _Longitude = value; OnPropertyChanged(() => Longitude); } } }
        public bool HasGPS { get { return _HasGPS; } set { if (_HasGPS != value) { _HasGPS = value; OnPropertyChanged(() => HasGPS); } } }
        public bool AreCoordinatesValid { get { return _AreCoordinatesValid; } set { if (_AreCoordinatesValid != value) { _AreCoordinatesValid = value; OnPropertyChanged(() => AreCoordinatesValid); } } }
        public String JobRef { get { return _JobRef; } set { if (_JobRef != value) { _JobRef = value; OnPropertyChanged(() => JobRef); } } }
        public String Clamped { get { return _Clamped; } set { if (_Clamped != value) { _Clamped = value; OnPropertyChanged(() => Clamped); } } }
        public String Scraped { get { return _Scraped; } set { if (_Scraped != value) { _Scraped = value; OnPropertyChanged(() => Scraped); } } }
        /// <summary>
        /// Doubles are compared with !=, and NaN never equals itself. Assigning NaN when the field
        /// already holds NaN passes the check and raises PropertyChanged again, while assigning
        /// 21.5 a second time does not.
        /// </summary>
        public Double AmbientTemp { get { return _AmbientTemp; } set { if (_AmbientTemp != value) { _AmbientTemp = value; OnPropertyChanged(() => AmbientTemp); } } }
        public bool IsTempValid { get { return _IsTempValid; } set { if (_IsTempValid != value) { _IsTempValid = value; OnPropertyChanged(() => IsTempValid); } } }
        public String Manufacturer { get { return _Manufacturer; } set { if (_Manufacturer != value) { _Manufacturer = value; OnPropertyChanged(() => Manufacturer); } } }
        /// <summary>
        /// IsSABUGWeld and SABUGVoltages are stored apart, so setting the flag neither fills nor
        /// clears the voltage text.
        /// </summary>
        public bool IsSABUGWeld { get { return _IsSABUGWeld; } set { if (_IsSABUGWeld != value) { _IsSABUGWeld = value; OnPropertyChanged(() => IsSABUGWeld); } } }
        public String Barcode { get { return _Barcode; } set { if (_Barcode != value) { _Barcode = value; OnPropertyChanged(() => Barcode); } } }
        public bool IsFittingBarcodeAvailable { get { return _IsFittingBarcodeAvailable; } set { if (_IsFittingBarcodeAvailable != value) { _IsFittingBarcodeAvailable = value; OnPropertyChanged(() => IsFittingBarcodeAvailable); } } }
        public String Fitting { get { return _Fitting; } set { if (_Fitting != value) { _Fitting = value; OnPropertyChanged(() => Fitting); } } }
        /// <summary>
        /// TargetResistance is a number while ResistanceTolerance and TemperatureCoefficient are
        /// text, so only the target can be compared or used in a calculation directly.
        /// </summary>
        public Double TargetResistance { get { return _TargetResistance; } set { if (_TargetResistance != value) { _TargetResistance = value; OnPropertyChanged(() => TargetResistance); } } }
        public String ResistanceTolerance { get { return _ResistanceTolerance; } set { if (_ResistanceTolerance != value) { _ResistanceTolerance = value; OnPropertyChanged(() => ResistanceTolerance); } } }
        public String TemperatureCoefficient { get { return _TemperatureCoefficient; } set { if (_TemperatureCoefficient != value) { _TemperatureCoefficient = value; OnPropertyChanged(() => TemperatureCoefficient); } } }
        public String Trace1 { get { return _Trace1; } set { if (_Trace1 != value) { _Trace1 = value; OnPropertyChanged(() => Trace1); } } }
        public String Trace2 { get { return _Trace2; } set { if (_Trace2 != value) { _Trace2 = value; OnPropertyChanged(() => Trace2); } } }
        public String Trace3 { get { return _Trace3; } set { if (_Trace3 != value) { _Trace3 = value; OnPropertyChanged(() => Trace3); } } }
        /// <summary>
        /// Resistance, Energy and Voltage each pair with an Is...Valid flag that is set on its own,
        /// apart from the number beside it.
        /// </summary>
        public Double Resistance { get { return _Resistance; } set { if (_Resistance != value) { _Resistance = value; OnPropertyChanged(() => Resistance); } } }
        public bool IsResistanceValid { get { return _IsResistanceValid; } set { if (_IsResistanceValid != value) { _IsResistanceValid = value; OnPropertyChanged(() => IsResistanceValid); } } }
        public Double Energy { get { return _Energy; } set { if (_Energy != value) { _Energy = value; OnPropertyChanged(() => Energy); } } }
        public bool IsEnergyValid { get { return _IsEnergyValid; } set { if (_IsEnergyValid != value) { _IsEnergyValid = value; OnPropertyChanged(() => IsEnergyValid); } } }
        public String SABUGVoltages { get { return _SABUGVoltages; } set { if (_SABUGVoltages != value) { _SABUGVoltages = value; OnPropertyChanged(() => SABUGVoltages); } } }
        public Double Voltage { get { return _Voltage; } set { if (_Voltage != value) { _Voltage = value; OnPropertyChanged(() => Voltage); } } }
        public bool IsVoltageValid { get { return _IsVoltageValid; } set { if (_IsVoltageValid != value) { _IsVoltageValid = value; OnPropertyChanged(() => IsVoltageValid); } } }
        /// <summary>
        /// The set and actual times are four independent integers; nothing here compares
        /// ActualWeldingTime with WeldingTime or ActualCoolingTime with CoolingTime.
        /// </summary>
        public Int32 WeldingTime { get { return _WeldingTime; } set { if (_WeldingTime != value) { _WeldingTime = value; OnPropertyChanged(() => WeldingTime); } } }
        public Int32 ActualWeldingTime { get { return _ActualWeldingTime; } set { if (_ActualWeldingTime != value) { _ActualWeldingTime = value; OnPropertyChanged(() => ActualWeldingTime); } } }
        public Int32 CoolingTime { get { return _CoolingTime; } set { if (_CoolingTime != value) { _CoolingTime = value; OnPropertyChanged(() => CoolingTime); } } }
        public Int32 ActualCoolingTime { get { return _ActualCoolingTime; } set { if (_ActualCoolingTime != value) { _ActualCoolingTime = value; OnPropertyChanged(() => ActualCoolingTime); } } }
        /// <summary>
        /// A recorded series notifies only when a different List is assigned. Adding to the held
        /// list or changing its items raises nothing, so a new list must be assigned for bindings
        /// to see new data.
        /// </summary>
        public List<Double> RecordedSupplyVolts { get { return _RecordedSupplyVolts; } set { if (_RecordedSupplyVolts != value) { _RecordedSupplyVolts = value; OnPropertyChanged(() => RecordedSupplyVolts); } } }
        public List<Double> RecordedOutputVolts { get { return _RecordedOutputVolts; } set { if (_RecordedOutputVolts != value) { _RecordedOutputVolts = value; OnPropertyChanged(() => RecordedOutputVolts); } } }
        public List<Double> RecordedOutputCurrent { get { return _RecordedOutputCurrent; } set { if (_RecordedOutputCurrent != value) { _RecordedOutputCurrent = value; OnPropertyChanged(() => RecordedOutputCurrent); } } }
        public String FirmwareVersion { get { return _FirmwareVersion; } set { if (_FirmwareVersion != value) { _FirmwareVersion = value; OnPropertyChanged(() => FirmwareVersion); } } }
        /// <summary>
        /// Calibration dates are held as text and IsCalibrationExpired is a stored flag, so
        /// changing CalibrationDueDate neither recomputes expiry nor sends a notice for it.
        /// </summary>
        public String CalibrationDoneDate { get { return _CalibrationDoneDate; } set { if (_CalibrationDoneDate != value) { _CalibrationDoneDate = value; OnPropertyChanged(() => CalibrationDoneDate); } } }
        public String CalibrationDueDate { get { return _CalibrationDueDate; } set { if (_CalibrationDueDate != value) { _CalibrationDueDate = value; OnPropertyChanged(() => CalibrationDueDate); } } }
        public bool IsCalibrationExpired { get { return _IsCalibrationExpired; } set { if (_IsCalibrationExpired != value) { _IsCalibrationExpired = value; OnPropertyChanged(() => IsCalibrationExpired); } } }

        /// <summary>
        /// Two notifications follow in order: PropertyChanged for bindings, then
        /// GMapPositionChanged through a null-conditional call, so a model with no listener raises
        /// no error.
        /// </summary>
        public GMapPoint MapPosition { get { return _MapPosition; } set { if (_MapPosition != value) { _MapPosition = value; OnPropertyChanged(() => MapPosition); GMapPositionChanged?.Invoke(this, EventArgs.Empty); } } }
        /// <summary>
        /// The barcode is held twice, as a WPF ImageSource for the screen and a GDI+ Image for
        /// printing. Setting one leaves the other untouched, so both must be assigned to stay in
        /// step.
        /// </summary>
        public System.Windows.Media.ImageSource FittingBarcodeImageUI { get { return _FittingBarcodeImageUI; } set { if (_FittingBarcodeImageUI != value) { _FittingBarcodeImageUI = value; OnPropertyChanged(() => FittingBarcodeImageUI); } } }
        public System.Drawing.Image FittingBarcodeImagePrint { get { return _FittingBarcodeImagePrint; } set { if (_FittingBarcodeImagePrint != value) { _FittingBarcodeImagePrint = value; OnPropertyChanged(() => FittingBarcodeImagePrint); } } }
        /// <summary>
        /// The getter never returns null. The first read, or the first read after null was
        /// assigned, creates an empty collection without a notice. Assigning null still notifies,
        /// so a binding that reads again gets the new empty collection.
        /// </summary>
        public ObservableCollection<TraceabilityDetails> TraceDetailsList { get { if (_TraceDetailsList == null) { _TraceDetailsList = new ObservableCollection<TraceabilityDetails>(); } return _TraceDetailsList; } set { if (_TraceDetailsList != value) { _TraceDetailsList = value; OnPropertyChanged(() => TraceDetailsList); } } }
        /// <summary>
        /// Unlike TraceDetailsList, this list is not created on demand. It reads as null until a
        /// list is assigned, so callers must check for null.
        /// </summary>
        public ObservableCollection<String> WeldImagesList { get { return _WeldImagesList; } set { if (_WeldImagesList != value) { _WeldImagesList = value; OnPropertyChanged(() => WeldImagesList); } } }

        #endregion


        #region Local Variables

        /// <summary>
        /// Fields start at their type defaults: null, 0 or false. Because setters skip equal
        /// values, assigning those first is silent; for example, WeldNumber = 0 or IsTempValid =
        /// false on a new model raises nothing.
        /// </summary>
        private String _SerialNumber;
        private String _Owner1;
        private String _Owner2;
        private String _UnitVoltage;
        private String _SourceFile;
        private Int32 _WeldNumber;
        private String _WeldDateTime;
        private String _Status;
        private bool _IsWeldStatusValid;
        private String _WeldMode;
        private String _Operator;
        private String _OpBadge;
        private String _Location;
        private String _Latitude;
        private String _Longitude;
        private bool _HasGPS;
        private bool _AreCoordinatesValid;
        private String _JobRef;
        private String _Clamped;
        private String _Scraped;
        private Double _AmbientTemp;
        private bool _IsTempValid;
        private String _Manufacturer;
        private bool _IsSABUGWeld;
        private String _Barcode;
        private bool _IsFittingBarcodeAvailable;
        private String _Fitting;
        private Double _TargetResistance;
        private String _ResistanceTolerance;
        private String _TemperatureCoefficient;
        private String _Trace1;
        private String _Trace2;
        private String _Trace3;
        private Double _Resistance;
        private bool _IsResistanceValid;
        private Double _Energy;
        private bool _IsEnergyValid;
        private String _SABUGVoltages;
        private Double _Voltage;
        private bool _IsVoltageValid;
        private Int32 _WeldingTime;
        private Int32 _ActualWeldingTime;
        private Int32 _CoolingTime;
        private Int32 _ActualCoolingTime;
        /// <summary>
        /// These hold the list instances as passed in, with no copy. A caller that keeps the list
        /// can change the data behind the property without any notice.
        /// </summary>
        private List<Double> _RecordedSupplyVolts;
        private List<Double> _RecordedOutputVolts;
        private List<Double> _RecordedOutputCurrent;
        private String _FirmwareVersion;
        private String _CalibrationDoneDate;
        private String _CalibrationDueDate;
        private bool _IsCalibrationExpired;
        /// <summary>
        /// Null until MapPosition is set; GMapPositionChanged fires only on assignment, never at
        /// construction.
        /// </summary>
        private GMapPoint _MapPosition;
        private System.Windows.Media.ImageSource _FittingBarcodeImageUI;
        private System.Drawing.Image _FittingBarcodeImagePrint;
        /// <summary>
        /// Stays null until TraceDetailsList is first read or assigned.
        /// </summary>
        private ObservableCollection<TraceabilityDetails> _TraceDetailsList;
        private ObservableCollection<String> _WeldImagesList;

        #endregion

    }
}
