/*
 * Describes one traceability entry tied to a barcode: a name, position, type and validity, plus
 * two parallel field groups for ASTM-style and ISO-style data and the barcode in text and image
 * form. Each settable property except Reserverd raises a change notification only when the new
 * value differs, so bound views refresh only on real changes. ASTMProductionDateText is computed
 * from ASTMProductionDate and is notified through that property's setter. ToString summarises only
 * the ASTM group as one readable line.
 */
using FendaNor.Common;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Media;

namespace FendaNor.Model
{
    public class TraceabilityDetails : BaseModel
    {
        #region - Private Members -

        /// <summary>
        /// Identity and outcome of the entry; IsValid and TraceError are set independently, and
        /// nothing here links one to the other.
        /// </summary>
        private string _TraceName;
        private int _TracePosition;
        private TraceType _TraceType;
        private bool _IsValid;
        private string _TraceError;

        /// <summary>
        /// ASTM group: plain strings except the production date, which is a DateTime so it can be
        /// formatted and tested for being unset.
        /// </summary>
        private string _ASTMTitle;
        private string _ASTMManufacturer;
        private string _ASTMManufacturerLotCode;
        /// <summary>
        /// Defaults to DateTime.MinValue, which ASTMProductionDateText treats as no date.
        /// </summary>
        private DateTime _ASTMProductionDate;
        private string _ASTMComponentMaterial;
        private string _ASTMComponentType;
        private string _ASTMComponentSize1;
        private string _ASTMComponentSize2;

        /// <summary>
        /// ISO group: text except the two flags below, so numeric-looking values such as diameters
        /// and SDR are stored as written and not parsed.
        /// </summary>
        private string _ISOManufacturer;
        private string _ISOComponent;
        private string _ISODiameter1;
        private string _ISODiameter2;
        private string _ISOProdBatch;
        private string _ISOProdSite;
        private string _ISOSDRValue;
        private string _ISOPECompound;
        private string _ISOMaterialType;
        private string _ISOPEDesignation;
        private string _ISOMFR;
        private string _ISOChecksum;
        /// <summary>
        /// ISOHasChecksum is stored on its own; this class does not derive it from ISOChecksum.
        /// </summary>
        private bool _ISOHasChecksum;
        private bool _ISOIsPipe;

        /// <summary>
        /// The barcode is kept three ways: raw text, a System.Drawing image, and a WPF ImageSource
        /// for binding. Nothing here builds either image from the text, so they can disagree if
        /// only one is updated.
        /// </summary>
        private string _Barcode;
        private Image _BarcodeBmp;
        private ImageSource _TraceBarcodeImage;

        #endregion

        #region - Public Properties -

        public string TraceName
        {
            get { return _TraceName; }
            set { if (_TraceName != value) { _TraceName = value; OnPropertyChanged(() => TraceName); } }
        }

        public int TracePosition
        {
            get { return _TracePosition; }
            set { if (_TracePosition != value) { _TracePosition = value; OnPropertyChanged(() => TracePosition); } }
        }

        public TraceType TraceType
        {
            get { return _TraceType; }
            set { if (_TraceType != value) { _TraceType = value; OnPropertyChanged(() => TraceType); } }
        }

        /// <summary>
        /// IsValid starts false, so a new entry counts as invalid until something sets it.
        /// </summary>
        public bool IsValid
        {
            get { return _IsValid; }
            set { if (_IsValid != value) { _IsValid = value; OnPropertyChanged(() => IsValid); } }
        }

        public string TraceError
        {
            get { return _TraceError; }
            set { if (_TraceError != value) { _TraceError = value; OnPropertyChanged(() => TraceError); } }
        }

        public string ASTMTitle
        {
            get { return _ASTMTitle; }
            set { if (_ASTMTitle != value) { _ASTMTitle = value; OnPropertyChanged(() => ASTMTitle); } }
        }

        public string ASTMManufacturer
        {
            get { return _ASTMManufacturer; }
            set { if (_ASTMManufacturer != value) { _ASTMManufacturer = value; OnPropertyChanged(() => ASTMManufacturer); } }
        }

        public string ASTMManufacturerLotCode
        {
            get { return _ASTMManufacturerLotCode; }
            set { if (_ASTMManufacturerLotCode != value) { _ASTMManufacturerLotCode = value; OnPropertyChanged(() => ASTMManufacturerLotCode); } }
        }

        public DateTime ASTMProductionDate
        {
            get { return _ASTMProductionDate; }
            // The date text has no field of its own, so this setter also raises its notification;
            // without it, bound text would stay stale.
            set { if (_ASTMProductionDate != value) { _ASTMProductionDate = value; OnPropertyChanged(() => ASTMProductionDate); OnPropertyChanged(() => ASTMProductionDateText); } }
        }

        public string ASTMProductionDateText
        {
            // Day and month are padded to two digits and the year to four, joined by literal
            // slashes that do not follow the culture's date separator; an unset date gives an
            // empty string rather than the formatted minimum date.
            get { if (ASTMProductionDate == DateTime.MinValue) { return ""; } else { return string.Format("{0:dd}/{0:MM}/{0:yyyy}", ASTMProductionDate); } }
        }

        public string ASTMComponentMaterial
        {
            get { return _ASTMComponentMaterial; }
            set { if (_ASTMComponentMaterial != value) { _ASTMComponentMaterial = value; OnPropertyChanged(() => ASTMComponentMaterial); } }
        }

        public string ASTMComponentType
        {
            get { return _ASTMComponentType; }
            set { if (_ASTMComponentType != value) { _ASTMComponentType = value; OnPropertyChanged(() => ASTMComponentType); } }
        }

        public string ASTMComponentSize1
        {
            get { return _ASTMComponentSize1; }
            set { if (_ASTMComponentSize1 != value) { _ASTMComponentSize1 = value; OnPropertyChanged(() => ASTMComponentSize1); } }
        }

        public string ASTMComponentSize2
        {
            get { return _ASTMComponentSize2; }
            set { if (_ASTMComponentSize2 != value) { _ASTMComponentSize2 = value; OnPropertyChanged(() => ASTMComponentSize2); } }
        }

        public string ISOManufacturer
        {
            get { return _ISOManufacturer; }
            set { if (_ISOManufacturer != value) { _ISOManufacturer = value; OnPropertyChanged(() => ISOManufacturer); } }
        }

        public string ISOComponent
        {
            get { return _ISOComponent; }
            set { if (_ISOComponent != value) { _ISOComponent = value; OnPropertyChanged(() => ISOComponent); } }
        }

        public string ISODiameter1
        {
            get { return _ISODiameter1; }
            set { if (_ISODiameter1 != value) { _ISODiameter1 = value; OnPropertyChanged(() => ISODiameter1); } }
        }

        public string ISODiameter2
        {
            get { return _ISODiameter2; }
            set { if (_ISODiameter2 != value) { _ISODiameter2 = value; OnPropertyChanged(() => ISODiameter2); } }
        }

        public string ISOProdBatch
        {
            get { return _ISOProdBatch; }
            set { if (_ISOProdBatch != value) { _ISOProdBatch = value; OnPropertyChanged(() => ISOProdBatch); } }
        }

        public string ISOProdSite
        {
            get { return _ISOProdSite; }
            set { if (_ISOProdSite != value) { _ISOProdSite = value; OnPropertyChanged(() => ISOProdSite); } }
        }

        public string ISOSDRValue
        {
            get { return _ISOSDRValue; }
            set { if (_ISOSDRValue != value) { _ISOSDRValue = value; OnPropertyChanged(() => ISOSDRValue); } }
        }

        public string ISOPECompound
        {
            get { return _ISOPECompound; }
            set { if (_ISOPECompound != value) { _ISOPECompound = value; OnPropertyChanged(() => ISOPECompound); } }
        }

        public string ISOMaterialType
        {
            get { return _ISOMaterialType; }
            set { if (_ISOMaterialType != value) { _ISOMaterialType = value; OnPropertyChanged(() => ISOMaterialType); } }
        }

        public string ISOPEDesignation
        {
            get { return _ISOPEDesignation; }
            set { if (_ISOPEDesignation != value) { _ISOPEDesignation = value; OnPropertyChanged(() => ISOPEDesignation); } }
        }

        public string ISOMFR
        {
            get { return _ISOMFR; }
            set { if (_ISOMFR != value) { _ISOMFR = value; OnPropertyChanged(() => ISOMFR); } }
        }

        /// <summary>
        /// ISOIsPipe is a stored flag; nothing here derives it from ISOComponent.
        /// </summary>
        public bool ISOIsPipe
        {
            get { return _ISOIsPipe; }
            set { if (_ISOIsPipe != value) { _ISOIsPipe = value; OnPropertyChanged(() => ISOIsPipe); } }
        }

        public bool ISOHasChecksum
        {
            get { return _ISOHasChecksum; }
            set { if (_ISOHasChecksum != value) { _ISOHasChecksum = value; OnPropertyChanged(() => ISOHasChecksum); } }
        }

        public string ISOChecksum
        {
            get { return _ISOChecksum; }
            set { if (_ISOChecksum != value) { _ISOChecksum = value; OnPropertyChanged(() => ISOChecksum); } }
        }

        public string Barcode
        {
            get { return _Barcode; }
            set { if (_Barcode != value) { _Barcode = value; OnPropertyChanged(() => Barcode); } }
        }

        /// <summary>
        /// Image is a reference type, so the setter compares instances: assigning a new bitmap with
        /// identical pixels still raises a notification, and the replaced image is not disposed
        /// here.
        /// </summary>
        public Image BarcodeBmp
        {
            get { return _BarcodeBmp; }
            set { if (_BarcodeBmp != value) { _BarcodeBmp = value; OnPropertyChanged(() => BarcodeBmp); } }
        }

        public ImageSource TraceBarcodeImage
        {
            get { return _TraceBarcodeImage; }
            set { if (_TraceBarcodeImage != value) { _TraceBarcodeImage = value; OnPropertyChanged(() => TraceBarcodeImage); } }
        }

        /// <summary>
        /// Reserverd is an auto-property with no change notification, unlike the others, so bound
        /// views do not see updates to it.
        /// </summary>
        public string Reserverd { get; set; }

        #endregion

        #region -Overrides -

        /// <summary>
        /// Builds one line from the ASTM fields in a fixed order; for example type Coupler,
        /// material PE100, sizes 63 and 90, lot L7 and maker M with an unset date gives "Coupler,
        /// PE100, 63, 90, L7 from M, produced on ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // AppendFormat writes null arguments as empty text, so missing fields leave bare ", "
            // separators rather than throwing.
            sb.AppendFormat("{0}, ", ASTMComponentType);
            sb.AppendFormat("{0}, ", ASTMComponentMaterial);
            sb.AppendFormat("{0}, ", ASTMComponentSize1);
            sb.AppendFormat("{0}, ", ASTMComponentSize2);
            sb.AppendFormat("{0} from ", ASTMManufacturerLotCode);
            sb.AppendFormat("{0}, produced on ", ASTMManufacturer);
            sb.AppendFormat("{0}", ASTMProductionDateText);

            return sb.ToString();
        }

        #endregion
    }
}
