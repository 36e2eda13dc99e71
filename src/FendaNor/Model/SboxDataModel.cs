/*
 * Holds the values of one weld record as bindable properties: identifiers, target and actual
 * electrical and timing readings, traceability text, sampled curves, service details, validity
 * flags, images, GPS position and a source file path. Every settable property follows one pattern:
 * it writes its private backing field and calls the inherited OnPropertyChanged only when the new
 * value differs from the stored one, so a repeated assignment raises no event. The class computes
 * none of these values itself. Callers fill and read them, and the validity flags are stored as
 * given rather than derived here. Two setters do extra work: replacing the image collection also
 * announces HasWeldImages, and changing the map position also raises GMapPositionChanged.
 */
using FendaNor.Common;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FendaNor.Model;
using System.Security.AccessControl;
using System.Windows;
using System.Drawing.Imaging;
using System.CodeDom;

namespace FendaNor.Model
{
    /// <summary>
    /// Inherits OnPropertyChanged from BaseModel, which every setter calls with a lambda naming the
    /// changed property, and implements IDataModel.
    /// </summary>
    public class SboxDataModel : BaseModel, IDataModel
    {
        /// <summary>
        /// Raised by the MapPosition setter after its PropertyChanged notification, with this model
        /// as sender and EventArgs.Empty. It fires whenever the stored reference changes, including
        /// when it is set to null. With no subscribers, the null-conditional call skips it.
        /// </summary>
        public event EventHandler GMapPositionChanged;

        #region Public Properties
        /// <summary>
        /// Example of the shared setter pattern: with BTIdent holding "A1", assigning "A1" again
        /// does nothing, while assigning "B2" stores it and raises one notification for BTIdent.
        /// Strings compare by value here, so an equal string built elsewhere also counts as
        /// unchanged.
        /// </summary>
        public string BTIdent { get { return _BTIdent; } set { if (_BTIdent != value) { _BTIdent = value; OnPropertyChanged(() => BTIdent); } } }
        public long WeldNumber { get { return _WeldNumber; } set { if (_WeldNumber != value) { _WeldNumber = value; OnPropertyChanged(() => WeldNumber); } } }
        public string WeldDateTime { get { return _WeldDateTime; } set { if (_WeldDateTime != value) { _WeldDateTime = value; OnPropertyChanged(() => WeldDateTime); } } }
        public Int32 TargetCoolingTime { get { return _TargetCoolingTime; } set { if (_TargetCoolingTime != value) { _TargetCoolingTime = value; OnPropertyChanged(() => TargetCoolingTime); } } }
        public Int32 ActualCoolingTime { get { return _ActualCoolingTime; } set { if (_ActualCoolingTime != value) { _ActualCoolingTime = value; OnPropertyChanged(() => ActualCoolingTime); } } }
        public Int32 TargetWeldingTime { get { return _TargetWeldingTime; } set { if (_TargetWeldingTime != value) { _TargetWeldingTime = value; OnPropertyChanged(() => TargetWeldingTime); } } }
        public Int32 ActualWeldingTime { get { return _ActualWeldingTime; } set { if (_ActualWeldingTime != value) { _ActualWeldingTime = value; OnPropertyChanged(() => ActualWeldingTime); } } }
        /// <summary>
        /// The Double properties compare with !=, so NaN always counts as a change: assigning NaN
        /// twice raises two notifications, because NaN never equals itself.
        /// </summary>
        public Double OutputVolts { get { return _OutputVolts; } set { if (_OutputVolts != value) { _OutputVolts = value; OnPropertyChanged(() => OutputVolts); } } }
        public Double OutputAmps { get { return _OutputAmps; } set { if (_OutputAmps != value) { _OutputAmps = value; OnPropertyChanged(() => OutputAmps); } } }
        public Double SupplyVolts { get { return _SupplyVolts; } set { if (_SupplyVolts != value) { _SupplyVolts = value; OnPropertyChanged(() => SupplyVolts); } } }
        public Double TargetVoltage { get { return _TargetVoltage; } set { if (_TargetVoltage != value) { _TargetVoltage = value; OnPropertyChanged(() => TargetVoltage); } } }
        public String TargetVoltageAndFrequency { get { return _TargetVoltageAndFrequency; } set { if (_TargetVoltageAndFrequency != value) { _TargetVoltageAndFrequency = value; OnPropertyChanged(() => TargetVoltageAndFrequency); } } }
        public Double AmbientTemp { get { return _AmbientTemp; } set { if (_AmbientTemp != value) { _AmbientTemp = value; OnPropertyChanged(() => AmbientTemp); } } }
        public Double TargetEnergy { get { return _TargetEnergy; } set { if (_TargetEnergy != value) { _TargetEnergy = value; OnPropertyChanged(() => TargetEnergy); } } }
        public Double ActualEnergy { get { return _ActualEnergy; } set { if (_ActualEnergy != value) { _ActualEnergy = value; OnPropertyChanged(() => ActualEnergy); } } }
        public Double TargetResistance { get { return _TargetResistance; } set { if (_TargetResistance != value) { _TargetResistance = value; OnPropertyChanged(() => TargetResistance); } } }
        public Double ActualResistance { get { return _ActualResistance; } set { if (_ActualResistance != value) { _ActualResistance = value; OnPropertyChanged(() => ActualResistance); } } }
        public String ResistanceTolerance { get { return _ResistanceTolerance; } set { if (_ResistanceTolerance != value) { _ResistanceTolerance = value; OnPropertyChanged(() => ResistanceTolerance); } } }
        public String TemperatureCoefficient { get { return _TemperatureCoefficient; } set { if (_TemperatureCoefficient != value) { _TemperatureCoefficient = value; OnPropertyChanged(() => TemperatureCoefficient); } } }
        public String Fitting { get { return _Fitting; } set { if (_Fitting != value) { _Fitting = value; OnPropertyChanged(() => Fitting); } } }
        public String Status { get { return _Status; } set { if (_Status != value) { _Status = value; OnPropertyChanged(() => Status); } } }
        public String OpBadge { get { return _OpBadge; } set { if (_OpBadge != value) { _OpBadge = value; OnPropertyChanged(() => OpBadge); } } }
        public String DataMode { get { return _DataMode; } set { if (_DataMode != value) { _DataMode = value; OnPropertyChanged(() => DataMode); } } }
        public String Location { get { return _Location; } set { if (_Location != value) { _Location = value; OnPropertyChanged(() => Location); } } }
        public String Manufacturer { get { return _Manufacturer; } set { if (_Manufacturer != value) { _Manufacturer = value; OnPropertyChanged(() => Manufacturer); } } }
        public String Operator { get { return _Operator; } set { if (_Operator != value) { _Operator = value; OnPropertyChanged(() => Operator); } } }
        public String FittingBatch { get { return _FittingBatch; } set { if (_FittingBatch != value) { _FittingBatch = value; OnPropertyChanged(() => FittingBatch); } } }
        public String Component1Batch { get { return _Component1Batch; } set { if (_Component1Batch != value) { _Component1Batch = value; OnPropertyChanged(() => Component1Batch); } } }
        public String Component2Batch { get { return _Component2Batch; } set { if (_Component2Batch != value) { _Component2Batch = value; OnPropertyChanged(() => Component2Batch); } } }
        public String OptionalFittingData { get { return _OptionalFittingData; } set { if (_OptionalFittingData != value) { _OptionalFittingData = value; OnPropertyChanged(() => OptionalFittingData); } } }
        /// <summary>
        /// Coordinates are kept as the strings given. Nothing here parses them, and
        /// AreCoordinatesValid, HasGPS and MapPosition are separate properties that do not change
        /// when these do.
        /// </summary>
        public String Latitude { get { return _Latitude; } set { if (_Latitude != value) { _Latitude = value; OnPropertyChanged(() => Latitude); } } }
        public String Longitude { get { return _Longitude; } set { if (_Longitude != value) { _Longitude = value; OnPropertyChanged(() => Longitude); } } }
        public String Barcode { get { return _Barcode; } set { if (_Barcode != value) { _Barcode = value; OnPropertyChanged(() => Barcode); } } }
        public String Scraped { get { return _Scraped; } set { if (_Scraped != value) { _Scraped = value; OnPropertyChanged(() => Scraped); } } }
        public String Clamped { get { return _Clamped; } set { if (_Clamped != value) { _Clamped = value; OnPropertyChanged(() => Clamped); } } }

        public String Project { get { return _Project; } set { if (_Project != value) { _Project = value; OnPropertyChanged(() => Project); } } }
        public String ProjectJointNumber { get { return _ProjectJointNumber; } set { if (_ProjectJointNumber != value) { _ProjectJointNumber = value; OnPropertyChanged(() => ProjectJointNumber); } } }
        public String Optional1 { get { return _Optional1; } set { if (_Optional1 != value) { _Optional1 = value; OnPropertyChanged(() => Optional1); } } }
        public String Optional2 { get { return _Optional2; } set { if (_Optional2 != value) { _Optional2 = value; OnPropertyChanged(() => Optional2); } } }

        /// <summary>
        /// The sample lists compare by reference, so a notification comes only when a different
        /// list instance is assigned. Adding to or clearing the current list raises nothing, since
        /// List&lt;T&gt; has no change events. Nothing here requires the four lists to have equal
        /// lengths.
        /// </summary>
        public List<Double> RecordedSupplyVolts { get { return _RecordedSupplyVolts; } set { if (_RecordedSupplyVolts != value) { _RecordedSupplyVolts = value; OnPropertyChanged(() => RecordedSupplyVolts); } } }
        public List<Double> RecordedOutputVolts { get { return _RecordedOutputVolts; } set { if (_RecordedOutputVolts != value) { _RecordedOutputVolts = value; OnPropertyChanged(() => RecordedOutputVolts); } } }
        public List<Double> RecordedOutputCurrent { get { return _RecordedOutputCurrent; } set { if (_RecordedOutputCurrent != value) { _RecordedOutputCurrent = value; OnPropertyChanged(() => RecordedOutputCurrent); } } }
        public List<Double> RecordedTime { get { return _RecordedTime; } set { if (_RecordedTime != value) { _RecordedTime = value; OnPropertyChanged(() => RecordedTime); } } }

        public String SerialNumber { get { return _SerialNumber; } set { if (_SerialNumber != value) { _SerialNumber = value; OnPropertyChanged(() => SerialNumber); } } }
        public String Owner1 { get { return _Owner1; } set { if (_Owner1 != value) { _Owner1 = value; OnPropertyChanged(() => Owner1); } } }
        public String Owner2 { get { return _Owner2; } set { if (_Owner2 != value) { _Owner2 = value; OnPropertyChanged(() => Owner2); } } }

        public String FirmwareVersion { get { return _FirmwareVersion; } set { if (_FirmwareVersion != value) { _FirmwareVersion = value; OnPropertyChanged(() => FirmwareVersion); } } }
        public String ServiceDueDate { get { return _ServiceDueDate; } set { if (_ServiceDueDate != value) { _ServiceDueDate = value; OnPropertyChanged(() => ServiceDueDate); } } }
        public Int32 ServiceDueJoint { get { return _ServiceDueJoint; } set { if (_ServiceDueJoint != value) { _ServiceDueJoint = value; OnPropertyChanged(() => ServiceDueJoint); } } }
        public bool IsServiceFlagged { get { return _IsServiceFlagged; } set { if (_IsServiceFlagged != value) { _IsServiceFlagged = value; OnPropertyChanged(() => IsServiceFlagged); } } }

        public bool AreCoordinatesValid { get { return _AreCoordinatesValid; } set { if (_AreCoordinatesValid != value) { _AreCoordinatesValid = value; OnPropertyChanged(() => AreCoordinatesValid); } } }
        public bool IsFittingBarcodeAvailable { get { return _IsFittingBarcodeAvailable; } set { if (_IsFittingBarcodeAvailable != value) { _IsFittingBarcodeAvailable = value; OnPropertyChanged(() => IsFittingBarcodeAvailable); } } }


        /// <summary>
        /// Each of these flags is a plain stored value; no code in this class sets or clears them,
        /// so they stay false until a caller assigns them.
        /// </summary>
        public bool HasTraceDetails { get { return _HasTraceDetails; } set { if (_HasTraceDetails != value) { _HasTraceDetails = value; OnPropertyChanged(() => HasTraceDetails); } } }
        public bool IsISOTrace { get { return _IsISOTrace; } set { if (_IsISOTrace != value) { _IsISOTrace = value; OnPropertyChanged(() => IsISOTrace); } } }
        public bool IsISOLengthValid { get { return _IsISOLengthValid; } set { if (_IsISOLengthValid != value) { _IsISOLengthValid = value; OnPropertyChanged(() => IsISOLengthValid); } } }
        public bool IsASTMLengthValid { get { return _IsASTMLengthValid; } set { if (_IsASTMLengthValid != value) { _IsASTMLengthValid = value; OnPropertyChanged(() => IsASTMLengthValid); } } }

        public bool IsResistanceValid { get { return _IsResistanceValid; } set { if (_IsResistanceValid != value) { _IsResistanceValid = value; OnPropertyChanged(() => IsResistanceValid); } } }
        public bool IsEnergyValid { get { return _IsEnergyValid; } set { if (_IsEnergyValid != value) { _IsEnergyValid = value; OnPropertyChanged(() => IsEnergyValid); } } }
        public bool IsVoltageValid { get { return _IsVoltageValid; } set { if (_IsVoltageValid != value) { _IsVoltageValid = value; OnPropertyChanged(() => IsVoltageValid); } } }
        public bool IsFrequencyValid { get { return _IsFrequencyValid; } set { if (_IsFrequencyValid != value) { _IsFrequencyValid = value; OnPropertyChanged(() => IsFrequencyValid); } } }
        public bool IsTempValid { get { return _IsTempValid; } set { if (_IsTempValid != value) { _IsTempValid = value; OnPropertyChanged(() => IsTempValid); } } }
        /// <summary>
        /// No other setter touches IsChanged, so assigning any other property leaves it as it was;
        /// a caller must set it explicitly.
        /// </summary>
        public bool IsChanged { get { return _IsChanged; } set { if (_IsChanged != value) { _IsChanged = value; OnPropertyChanged(() => IsChanged); } } }

        /// <summary>
        /// The only member marked DataMember. Its setter announces both WeldImagesList and
        /// HasWeldImages, because HasWeldImages is computed from this collection. Only replacing
        /// the whole collection does that: adding or removing items raises the collection's own
        /// CollectionChanged event but no HasWeldImages notification.
        /// </summary>
        [DataMember]
        public ObservableCollection<String> WeldImagesList { get { return _WeldImagesList; } set { if (_WeldImagesList != value) { _WeldImagesList = value; OnPropertyChanged(() => WeldImagesList); OnPropertyChanged(() => HasWeldImages); } } }
        /// <summary>
        /// Computed on every read, with no backing field or setter.
        /// </summary>
        public bool HasWeldImages
        {
            get
            {
                // A null collection and an empty one both give false. For example, a collection
                // holding two file paths gives true.
                if (WeldImagesList == null) { return false; }
                else if (WeldImagesList.Count > 0) { return true; }
                else { return false; }
            }
        }

        /// <summary>
        /// Stored independently; nothing checks that the value is one of the entries in
        /// WeldImagesList.
        /// </summary>
        public String SelectedImage { get { return _SelectedImage; } set { if (_SelectedImage != value) { _SelectedImage = value; OnPropertyChanged(() => SelectedImage); } } }


        public bool HasGPS { get { return _HasGPS; } set { if (_HasGPS != value) { _HasGPS = value; OnPropertyChanged(() => HasGPS); } } }
        public bool HasUpdatedGPS { get { return _HasUpdatedGPS; } set { if (_HasUpdatedGPS != value) { _HasUpdatedGPS = value; OnPropertyChanged(() => HasUpdatedGPS); } } }
        /// <summary>
        /// PropertyChanged is raised before GMapPositionChanged, so an event handler already reads
        /// the new MapPosition. GMapPoint is compared with !=, which is reference comparison unless
        /// that type defines its own operator.
        /// </summary>
        public GMapPoint MapPosition { get { return _MapPosition; } set { if (_MapPosition != value) { _MapPosition = value; OnPropertyChanged(() => MapPosition); GMapPositionChanged?.Invoke(this, EventArgs.Empty); } } }
        /// <summary>
        /// The barcode is held in two independent forms, a WPF ImageSource and a System.Drawing
        /// Image. Setting one does not set or clear the other, and neither setter updates
        /// IsFittingBarcodeAvailable.
        /// </summary>
        public System.Windows.Media.ImageSource FittingBarcodeImageUI { get { return _FittingBarcodeImageUI; } set { if (_FittingBarcodeImageUI != value) { _FittingBarcodeImageUI = value; OnPropertyChanged(() => FittingBarcodeImageUI); } } }
        public System.Drawing.Image FittingBarcodeImagePrint { get { return _FittingBarcodeImagePrint; } set { if (_FittingBarcodeImagePrint != value) { _FittingBarcodeImagePrint = value; OnPropertyChanged(() => FittingBarcodeImagePrint); } } }

        /// <summary>
        /// A read while the field is null creates and stores an empty collection, so the getter
        /// never returns null; that creation raises no notification. Assigning null is allowed, and
        /// the next read replaces it with a new empty collection.
        /// </summary>
        public ObservableCollection<TraceabilityDetails> TraceDetailsList { get { if (_TraceDetailsList == null) { _TraceDetailsList = new ObservableCollection<TraceabilityDetails>(); } return _TraceDetailsList; } set { if (_TraceDetailsList != value) { _TraceDetailsList = value; OnPropertyChanged(() => TraceDetailsList); } } }
        /// <summary>
        /// Read-only, and always four slots long in this class: the field starts as a four-slot
        /// array, and the getter builds a new one of four null slots if the field is ever null. The
        /// slots stay null until a caller fills them through the returned array, and nothing links
        /// them to TraceDetailsList.
        /// </summary>
        public TraceabilityDetails[] TraceDetailsArray { get { if (_TraceDetailsArray == null) { _TraceDetailsArray = new TraceabilityDetails[4]; } return _TraceDetailsArray; } }

        public String SourceFile { get { return _SourceFile; } set { if (_SourceFile != value) { _SourceFile = value; OnPropertyChanged(() => SourceFile); } } }



        #endregion


        #region Local Variables


        /// <summary>
        /// Backing fields for the properties above. Each is written only by its own property's
        /// accessors or its initializer, so a change made through a property always passes its
        /// equality check first.
        /// </summary>
        private String _BTIdent;
        private long _WeldNumber;
        private String _WeldDateTime;
        private Int32 _TargetCoolingTime;
        private Int32 _ActualCoolingTime;
        private Int32 _TargetWeldingTime;
        private Int32 _ActualWeldingTime;
        private Double _OutputVolts;
        private Double _OutputAmps;
        private Double _SupplyVolts;
        private Double _TargetVoltage;
        private String _TargetVoltageAndFrequency;
        private Double _AmbientTemp;
        private Double _TargetEnergy;
        private Double _ActualEnergy;
        private Double _TargetResistance;
        private Double _ActualResistance;
        private String _ResistanceTolerance;
        private String _TemperatureCoefficient;
        private String _Fitting;
        private String _Status;
        private String _OpBadge;
        private String _DataMode;
        private String _Location;
        private String _Manufacturer;
        private String _Operator;
        private String _FittingBatch;
        private String _Component1Batch;
        private String _Component2Batch;
        private String _OptionalFittingData;
        private String _Latitude;
        private String _Longitude;
        private String _Barcode;
        private String _Scraped;
        private String _Clamped;
        /// <summary>
        /// The sample lists start as null, so code reading RecordedSupplyVolts and the other three
        /// must handle null until a list is assigned.
        /// </summary>
        private List<Double> _RecordedSupplyVolts;
        private List<Double> _RecordedOutputVolts;
        private List<Double> _RecordedOutputCurrent;
        private List<Double> _RecordedTime;

        private String _Project;
        private String _ProjectJointNumber;
        private String _Optional1;
        private String _Optional2;

        private String _SerialNumber;
        private String _Owner1;
        private String _Owner2;
        private String _FirmwareVersion;
        private String _ServiceDueDate;
        private Int32 _ServiceDueJoint;
        private bool _IsServiceFlagged;
        private bool _AreCoordinatesValid;
        private bool _IsFittingBarcodeAvailable;

        private bool _HasTraceDetails;
        private bool _IsISOTrace;
        private bool _IsISOLengthValid;
        private bool _IsASTMLengthValid;
        private bool _IsResistanceValid;
        private bool _IsEnergyValid;
        private bool _IsTempValid;
        private bool _IsVoltageValid;
        private bool _IsFrequencyValid;


        private bool _IsChanged;

        private String _SelectedImage;
        /// <summary>
        /// Starts null, which HasWeldImages reports as false.
        /// </summary>
        private ObservableCollection<String> _WeldImagesList;

        private bool _HasGPS;
        private bool _HasUpdatedGPS;
        /// <summary>
        /// Starts null, so the first non-null assignment to MapPosition always counts as a change
        /// and raises GMapPositionChanged.
        /// </summary>
        private GMapPoint _MapPosition;
        private System.Windows.Media.ImageSource _FittingBarcodeImageUI;
        private System.Drawing.Image _FittingBarcodeImagePrint;


        /// <summary>
        /// Left null until the first read of TraceDetailsList creates the collection.
        /// </summary>
        private ObservableCollection<TraceabilityDetails> _TraceDetailsList;
        /// <summary>
        /// Created with four slots at construction, so TraceDetailsArray normally returns this same
        /// instance without allocating.
        /// </summary>
        private TraceabilityDetails[] _TraceDetailsArray = new TraceabilityDetails[4];

        private String _SourceFile;


        #endregion

    }
}
