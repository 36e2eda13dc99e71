/*
 * Holds traceability details for one component as a change-notifying model, in two groups of
 * fields: ASTM-prefixed ones (title, manufacturer, lot code, production date, material, type and
 * two sizes) and ISO-prefixed ones (manufacturer, component, two diameters, batch, site, SDR
 * value, compound, material type, designation, MFR, a pipe flag and a checksum pair), plus a
 * barcode string and two image forms. Every notifying setter stores a new value and raises
 * OnPropertyChanged from BaseModel only when the value differs, so bound views refresh only on
 * real changes. ASTMProductionDateText is derived from ASTMProductionDate, which is why the date
 * setter notifies both names. ToString builds a one-line summary from the ASTM fields alone.
 * Callers fill the fields; nothing here sets them.
 */
using FendaNor.Common;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Media;

namespace FendaNor.Model
{
    /// <summary>
    /// Each backing field starts at its type default: null for strings and images, false for the
    /// flags, and DateTime.MinValue for the date, which the date text reads as unset.
    /// </summary>
    public class TraceabilityDetails : BaseModel
    {
        private string _ASTMTitle;
        public string ASTMTitle
        {
            get { return _ASTMTitle; }
            set
            {
                // String != compares text, not references, so assigning an equal string fires no
                // notification; the same guard shape repeats in every setter below.
                if (_ASTMTitle != value)
                {
                    _ASTMTitle = value;
                    // The lambda names the property whose change is announced, so a rename keeps
                    // the notification in step with the property.
                    OnPropertyChanged(() => ASTMTitle);
                }
            }
        }
        private string _ASTMManufacturer;
        public string ASTMManufacturer
        {
            get { return _ASTMManufacturer; }
            set
            {
                if (_ASTMManufacturer != value)
                {
                    _ASTMManufacturer = value;
                    OnPropertyChanged(() => ASTMManufacturer);
                }
            }
        }
        private string _ASTMManufacturerLotCode;
        public string ASTMManufacturerLotCode
        {
            get { return _ASTMManufacturerLotCode; }
            set
            {
                if (_ASTMManufacturerLotCode != value)
                {
                    _ASTMManufacturerLotCode = value;
                    OnPropertyChanged(() => ASTMManufacturerLotCode);
                }
            }
        }

        /// <summary>
        /// No public way exists to clear the date except assigning DateTime.MinValue, which the
        /// text property treats as empty.
        /// </summary>
        private DateTime _ASTMProductionDate;
        public DateTime ASTMProductionDate
        {
            get { return _ASTMProductionDate; }
            set
            {
                if (_ASTMProductionDate != value)
                {
                    _ASTMProductionDate = value;
                    OnPropertyChanged(() => ASTMProductionDate);
                    // ASTMProductionDateText has no setter or field of its own, so listeners bound
                    // to it learn of a change only through this second call.
                    OnPropertyChanged(() => ASTMProductionDateText);
                }
            }
        }

        /// <summary>
        /// Read-only and recomputed on every get, so it always mirrors the current
        /// ASTMProductionDate.
        /// </summary>
        public string ASTMProductionDateText
        {
            get
            {
                // DateTime.MinValue is the default of an unassigned DateTime, so an object whose
                // date was never set shows an empty string instead of the minimum date.
                if (ASTMProductionDate == DateTime.MinValue)
                {
                    return "";
                }
                // Three separate format items joined by literal slashes give a zero-padded day,
                // month and four-digit year; the slashes sit outside the format specifiers, so
                // they stay slashes whatever the current culture's date separator is.
                return String.Format("{0:dd}/{0:MM}/{0:yyyy}", ASTMProductionDate);
            }
        }

        private string _ASTMComponentMaterial;
        public string ASTMComponentMaterial
        {
            get { return _ASTMComponentMaterial; }
            set
            {
                if (_ASTMComponentMaterial != value)
                {
                    _ASTMComponentMaterial = value;
                    OnPropertyChanged(() => ASTMComponentMaterial);
                }
            }
        }
        private string _ASTMComponentType;
        public string ASTMComponentType
        {
            get { return _ASTMComponentType; }
            set
            {
                if (_ASTMComponentType != value)
                {
                    _ASTMComponentType = value;
                    OnPropertyChanged(() => ASTMComponentType);
                }
            }
        }
        private string _ASTMComponentSize1;
        public string ASTMComponentSize1
        {
            get { return _ASTMComponentSize1; }
            set
            {
                if (_ASTMComponentSize1 != value)
                {
                    _ASTMComponentSize1 = value;
                    OnPropertyChanged(() => ASTMComponentSize1);
                }
            }
        }
        private string _ASTMComponentSize2;
        public string ASTMComponentSize2
        {
            get { return _ASTMComponentSize2; }
            set
            {
                if (_ASTMComponentSize2 != value)
                {
                    _ASTMComponentSize2 = value;
                    OnPropertyChanged(() => ASTMComponentSize2);
                }
            }
        }

        /// <summary>
        /// The ISO-prefixed fields follow; ToString does not read any of them, so they reach views
        /// only through binding or direct reads.
        /// </summary>
        private string _ISOManufacturer;
        public string ISOManufacturer
        {
            get { return _ISOManufacturer; }
            set
            {
                if (_ISOManufacturer != value)
                {
                    _ISOManufacturer = value;
                    OnPropertyChanged(() => ISOManufacturer);
                }
            }
        }
        private string _ISOComponent;
        public string ISOComponent
        {
            get { return _ISOComponent; }
            set
            {
                if (_ISOComponent != value)
                {
                    _ISOComponent = value;
                    OnPropertyChanged(() => ISOComponent);
                }
            }
        }
        private string _ISODiameter1;
        public string ISODiameter1
        {
            get { return _ISODiameter1; }
            set
            {
                if (_ISODiameter1 != value)
                {
                    _ISODiameter1 = value;
                    OnPropertyChanged(() => ISODiameter1);
                }
            }
        }
        private string _ISODiameter2;
        public string ISODiameter2
        {
            get { return _ISODiameter2; }
            set
            {
                if (_ISODiameter2 != value)
                {
                    _ISODiameter2 = value;
                    OnPropertyChanged(() => ISODiameter2);
                }
            }
        }
        private string _ISOProdBatch;
        public string ISOProdBatch
        {
            get { return _ISOProdBatch; }
            set
            {
                if (_ISOProdBatch != value)
                {
                    _ISOProdBatch = value;
                    OnPropertyChanged(() => ISOProdBatch);
                }
            }
        }
        private string _ISOProdSite;
        public string ISOProdSite
        {
            get { return _ISOProdSite; }
            set
            {
                if (_ISOProdSite != value)
                {
                    _ISOProdSite = value;
                    OnPropertyChanged(() => ISOProdSite);
                }
            }
        }
        private string _ISOSDRValue;
        public string ISOSDRValue
        {
            get { return _ISOSDRValue; }
            set
            {
                if (_ISOSDRValue != value)
                {
                    _ISOSDRValue = value;
                    OnPropertyChanged(() => ISOSDRValue);
                }
            }
        }
        private string _ISOPECompound;
        public string ISOPECompound
        {
            get { return _ISOPECompound; }
            set
            {
                if (_ISOPECompound != value)
                {
                    _ISOPECompound = value;
                    OnPropertyChanged(() => ISOPECompound);
                }
            }
        }
        private string _ISOMaterialType;
        public string ISOMaterialType
        {
            get { return _ISOMaterialType; }
            set
            {
                if (_ISOMaterialType != value)
                {
                    _ISOMaterialType = value;
                    OnPropertyChanged(() => ISOMaterialType);
                }
            }
        }
        private string _ISOPEDesignation;
        public string ISOPEDesignation
        {
            get { return _ISOPEDesignation; }
            set
            {
                if (_ISOPEDesignation != value)
                {
                    _ISOPEDesignation = value;
                    OnPropertyChanged(() => ISOPEDesignation);
                }
            }
        }
        private string _ISOMFR;
        public string ISOMFR
        {
            get { return _ISOMFR; }
            set
            {
                if (_ISOMFR != value)
                {
                    _ISOMFR = value;
                    OnPropertyChanged(() => ISOMFR);
                }
            }
        }
        /// <summary>
        /// A plain flag whose setter notifies only on an actual true/false change.
        /// </summary>
        private bool _ISOIsPipe;
        public bool ISOIsPipe
        {
            get { return _ISOIsPipe; }
            set
            {
                if (_ISOIsPipe != value)
                {
                    _ISOIsPipe = value;
                    OnPropertyChanged(() => ISOIsPipe);
                }
            }
        }
        /// <summary>
        /// ISOHasChecksum and ISOChecksum are set independently; neither setter updates or checks
        /// the other.
        /// </summary>
        private bool _ISOHasChecksum;
        public bool ISOHasChecksum
        {
            get { return _ISOHasChecksum; }
            set
            {
                if (_ISOHasChecksum != value)
                {
                    _ISOHasChecksum = value;
                    OnPropertyChanged(() => ISOHasChecksum);
                }
            }
        }
        private string _ISOChecksum;
        public string ISOChecksum
        {
            get { return _ISOChecksum; }
            set
            {
                if (_ISOChecksum != value)
                {
                    _ISOChecksum = value;
                    OnPropertyChanged(() => ISOChecksum);
                }
            }
        }

        /// <summary>
        /// Setting Barcode does not touch BarcodeBmp or TraceBarcodeImage; any image must be
        /// assigned separately.
        /// </summary>
        private string _Barcode;
        public string Barcode
        {
            get { return _Barcode; }
            set
            {
                if (_Barcode != value)
                {
                    _Barcode = value;
                    OnPropertyChanged(() => Barcode);
                }
            }
        }

        /// <summary>
        /// System.Drawing.Image is a reference type, so the guard compares references: assigning a
        /// different object with identical pixels still raises a notification.
        /// </summary>
        private Image _BarcodeBmp;
        public Image BarcodeBmp
        {
            get { return _BarcodeBmp; }
            set
            {
                if (_BarcodeBmp != value)
                {
                    _BarcodeBmp = value;
                    OnPropertyChanged(() => BarcodeBmp);
                }
            }
        }

        /// <summary>
        /// The WPF ImageSource form sits beside the System.Drawing form; each is stored and
        /// notified on its own, with the same reference comparison.
        /// </summary>
        private ImageSource _TraceBarcodeImage;
        public ImageSource TraceBarcodeImage
        {
            get { return _TraceBarcodeImage; }
            set
            {
                if (_TraceBarcodeImage != value)
                {
                    _TraceBarcodeImage = value;
                    OnPropertyChanged(() => TraceBarcodeImage);
                }
            }
        }





        /// <summary>
        /// Unlike the other members, this auto-property raises no change notification, so bound
        /// views will not see updates to it.
        /// </summary>
        public string Reserverd { get; set; }

        /// <summary>
        /// Joins the ASTM fields in a fixed order: type, material, size 1, size 2, lot code,
        /// manufacturer, then date text. For example, type "T", material "M", sizes "S1" and "S2",
        /// lot "L" and manufacturer "X" with an unset date give "T, M, S1, S2, L from X, produced
        /// on " with the trailing text left empty; a null field leaves an empty slot between its
        /// commas. ASTMTitle is not included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder reval = new StringBuilder();
            reval.AppendFormat("{0}, ", ASTMComponentType);//5	type
            reval.AppendFormat("{0}, ", ASTMComponentMaterial);//6	material grade
            reval.AppendFormat("{0}, ", ASTMComponentSize1);//7	size dn
            reval.AppendFormat("{0}, ", ASTMComponentSize2);//7	size od
            // The lot code precedes the manufacturer, joined by " from " rather than a comma.
            reval.AppendFormat("{0} from ", ASTMManufacturerLotCode);//8	lot code
            reval.AppendFormat("{0}, produced on ", ASTMManufacturer);//9	manuafcturer
            // Uses the derived text, so an unset date appends nothing after "produced on ".
            reval.AppendFormat("{0}", ASTMProductionDateText);//10	manufacture date
            return reval.ToString();
        }
    }
}
