/*
 * Holds one calibration record as a set of bindable values. Text fields cover identity, dates and
 * the output statements, double? fields hold four DVM current and voltage readings, long? fields
 * hold four channels each of ADC current, lead resistance and load ohms counts, and int? fields
 * hold the supply and timer settings. Every property works the same way: the getter returns its
 * backing field, and the setter stores a new value and calls the inherited OnPropertyChanged only
 * when that value differs from the stored one. Properties do not depend on each other, so they can
 * be set in any order. Numeric values stay null until assigned.
 */
using FendaNor.Common;

namespace FendaNor.Model
{
    public class CalibrationDataModel : BaseModel
    {
        /// <summary>
        /// The text fields accept any string, including null or empty, and nothing here parses
        /// CalibrationDone or CalibrationDue as dates or checks that one comes before the other.
        /// </summary>
        private string _UnitType;
        private string _SerialNumber;
        private string _Owner1;
        private string _Owner2;
        private string _CalibrationDone;
        private string _CalibrationDue;
        private string _CalibratedBy;
        private string _SoftwareVersion;
        private string _WeldNumber;
        /// <summary>
        /// No constructor sets these readings, so each one stays null until a value is recorded for
        /// its channel. A null means the reading is absent, not zero.
        /// </summary>
        private double? _DVMCurrent1;
        private double? _DVMCurrent2;
        private double? _DVMCurrent3;
        private double? _DVMCurrent4;
        private double? _DVMVolt1;
        private double? _DVMVolt2;
        private double? _DVMVolt3;
        private double? _DVMVolt4;
        /// <summary>
        /// ADC values are whole-number counts kept apart from the double? DVM readings. The
        /// suffixes 1 to 4 line up channel by channel across the ADCCurrent, LeadResADC and
        /// LoadOhmsADC groups.
        /// </summary>
        private long? _ADCCurrent1;
        private long? _ADCCurrent2;
        private long? _ADCCurrent3;
        private long? _ADCCurrent4;
        private long? _SupplyADC;
        /// <summary>
        /// The supply and Timer values are int?, which is narrower than the long? ADC counts. A
        /// caller holding a long must cast it explicitly before assigning it to one of these
        /// properties.
        /// </summary>
        private int? _SupplyVoltage;
        /// <summary>
        /// The field is spelled _Supplylowlimit, but its property is SupplyLowLimit, and the
        /// notification carries the property name. Bindings must therefore use SupplyLowLimit.
        /// </summary>
        private int? _Supplylowlimit;
        private int? _SupplyHighLimit;
        private int? _Timer;
        private long? _LeadResADC1;
        private long? _LeadResADC2;
        private long? _LeadResADC3;
        private long? _LeadResADC4;
        private long? _LoadOhmsADC1;
        private long? _LoadOhmsADC2;
        private long? _LoadOhmsADC3;
        private long? _LoadOhmsADC4;
        /// <summary>
        /// Both statements are free text. Nothing in this class builds them from the channel
        /// readings, so they change only when a caller assigns them.
        /// </summary>
        private string _OutputCalibrationVoltageStatement;
        private string _OutputCalibrationCurrentStatement;

        public string UnitType
        {
            get { return _UnitType; }
            set
            {
                // String != compares characters, not references, so a different string instance
                // with the same text raises nothing. Null and empty count as different: a change
                // from null to "" raises one notification.
                if (_UnitType != value)
                {
                    _UnitType = value;
                    // The lambda points at the property itself rather than holding a literal name,
                    // so renaming the property keeps this reference in step.
                    OnPropertyChanged(() => UnitType);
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
                    OnPropertyChanged(() => SerialNumber);
                }
            }
        }
        public string Owner1
        {
            get { return _Owner1; }
            set
            {
                if (_Owner1 != value)
                {
                    _Owner1 = value;
                    OnPropertyChanged(() => Owner1);
                }
            }
        }
        public string Owner2
        {
            get { return _Owner2; }
            set
            {
                if (_Owner2 != value)
                {
                    _Owner2 = value;
                    OnPropertyChanged(() => Owner2);
                }
            }
        }
        public string CalibrationDone
        {
            get { return _CalibrationDone; }
            set
            {
                if (_CalibrationDone != value)
                {
                    _CalibrationDone = value;
                    OnPropertyChanged(() => CalibrationDone);
                }
            }
        }
        public string CalibrationDue
        {
            get { return _CalibrationDue; }
            set
            {
                if (_CalibrationDue != value)
                {
                    _CalibrationDue = value;
                    OnPropertyChanged(() => CalibrationDue);
                }
            }
        }
        public string CalibratedBy
        {
            get { return _CalibratedBy; }
            set
            {
                if (_CalibratedBy != value)
                {
                    _CalibratedBy = value;
                    OnPropertyChanged(() => CalibratedBy);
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
                    OnPropertyChanged(() => SoftwareVersion);
                }
            }
        }
        public string WeldNumber
        {
            get { return _WeldNumber; }
            set
            {
                if (_WeldNumber != value)
                {
                    _WeldNumber = value;
                    OnPropertyChanged(() => WeldNumber);
                }
            }
        }
        public double? DVMCurrent1
        {
            get { return _DVMCurrent1; }
            set
            {
                // For double?, != treats two nulls as equal and null versus 0.0 as different. For
                // example, with null stored, setting 0.0 raises a notification, and setting 0.0
                // again raises none.
                if (_DVMCurrent1 != value)
                {
                    // The field is written before the notification, so any handler that reads
                    // DVMCurrent1 during the callback already sees the new value.
                    _DVMCurrent1 = value;
                    OnPropertyChanged(() => DVMCurrent1);
                }
            }
        }
        public double? DVMCurrent2
        {
            get { return _DVMCurrent2; }
            set
            {
                if (_DVMCurrent2 != value)
                {
                    _DVMCurrent2 = value;
                    OnPropertyChanged(() => DVMCurrent2);
                }
            }
        }
        public double? DVMCurrent3
        {
            get { return _DVMCurrent3; }
            set
            {
                if (_DVMCurrent3 != value)
                {
                    _DVMCurrent3 = value;
                    OnPropertyChanged(() => DVMCurrent3);
                }
            }
        }
        public double? DVMCurrent4
        {
            get { return _DVMCurrent4; }
            set
            {
                if (_DVMCurrent4 != value)
                {
                    _DVMCurrent4 = value;
                    OnPropertyChanged(() => DVMCurrent4);
                }
            }
        }
        public double? DVMVolt1
        {
            get { return _DVMVolt1; }
            set
            {
                // NaN compares unequal even to itself, so each time NaN is assigned the check
                // passes again and another notification is raised, even though the stored value
                // looks the same.
                if (_DVMVolt1 != value)
                {
                    _DVMVolt1 = value;
                    OnPropertyChanged(() => DVMVolt1);
                }
            }
        }
        public double? DVMVolt2
        {
            get { return _DVMVolt2; }
            set
            {
                if (_DVMVolt2 != value)
                {
                    _DVMVolt2 = value;
                    OnPropertyChanged(() => DVMVolt2);
                }
            }
        }
        public double? DVMVolt3
        {
            get { return _DVMVolt3; }
            set
            {
                if (_DVMVolt3 != value)
                {
                    _DVMVolt3 = value;
                    OnPropertyChanged(() => DVMVolt3);
                }
            }
        }
        public double? DVMVolt4
        {
            get { return _DVMVolt4; }
            set
            {
                if (_DVMVolt4 != value)
                {
                    _DVMVolt4 = value;
                    OnPropertyChanged(() => DVMVolt4);
                }
            }
        }
        public long? ADCCurrent1
        {
            get { return _ADCCurrent1; }
            set
            {
                // long? values compare exactly. Assigning 1023 twice in a row raises a
                // notification only for the first assignment, and changing 1023 back to null
                // raises one more.
                if (_ADCCurrent1 != value)
                {
                    _ADCCurrent1 = value;
                    OnPropertyChanged(() => ADCCurrent1);
                }
            }
        }
        public long? ADCCurrent2
        {
            get { return _ADCCurrent2; }
            set
            {
                if (_ADCCurrent2 != value)
                {
                    _ADCCurrent2 = value;
                    OnPropertyChanged(() => ADCCurrent2);
                }
            }
        }
        public long? ADCCurrent3
        {
            get { return _ADCCurrent3; }
            set
            {
                if (_ADCCurrent3 != value)
                {
                    _ADCCurrent3 = value;
                    OnPropertyChanged(() => ADCCurrent3);
                }
            }
        }
        public long? ADCCurrent4
        {
            get { return _ADCCurrent4; }
            set
            {
                if (_ADCCurrent4 != value)
                {
                    _ADCCurrent4 = value;
                    OnPropertyChanged(() => ADCCurrent4);
                }
            }
        }
        public long? SupplyADC
        {
            get { return _SupplyADC; }
            set
            {
                // SupplyADC is stored separately from SupplyVoltage. Setting one does not compute
                // or update the other.
                if (_SupplyADC != value)
                {
                    _SupplyADC = value;
                    OnPropertyChanged(() => SupplyADC);
                }
            }
        }
        public int? SupplyVoltage
        {
            get { return _SupplyVoltage; }
            set
            {
                // The setter does not check that SupplyVoltage lies between SupplyLowLimit and
                // SupplyHighLimit, or that the low limit is at or below the high limit.
                // Out-of-range values are stored as given.
                if (_SupplyVoltage != value)
                {
                    _SupplyVoltage = value;
                    OnPropertyChanged(() => SupplyVoltage);
                }
            }
        }
        public int? SupplyLowLimit
        {
            get { return _Supplylowlimit; }
            set
            {
                if (_Supplylowlimit != value)
                {
                    _Supplylowlimit = value;
                    OnPropertyChanged(() => SupplyLowLimit);
                }
            }
        }
        public int? SupplyHighLimit
        {
            get { return _SupplyHighLimit; }
            set
            {
                if (_SupplyHighLimit != value)
                {
                    _SupplyHighLimit = value;
                    OnPropertyChanged(() => SupplyHighLimit);
                }
            }
        }
        public int? Timer
        {
            get { return _Timer; }
            set
            {
                // Timer has no range check, so zero or negative values are stored and announced
                // like any other change.
                if (_Timer != value)
                {
                    _Timer = value;
                    OnPropertyChanged(() => Timer);
                }
            }
        }
        public long? LeadResADC1
        {
            get { return _LeadResADC1; }
            set
            {
                // The lead resistance counts are compared and stored exactly like the other long?
                // channels. A null assigned over a stored count is a change and raises a
                // notification.
                if (_LeadResADC1 != value)
                {
                    _LeadResADC1 = value;
                    OnPropertyChanged(() => LeadResADC1);
                }
            }
        }
        public long? LeadResADC2
        {
            get { return _LeadResADC2; }
            set
            {
                if (_LeadResADC2 != value)
                {
                    _LeadResADC2 = value;
                    OnPropertyChanged(() => LeadResADC2);
                }
            }
        }
        public long? LeadResADC3
        {
            get { return _LeadResADC3; }
            set
            {
                if (_LeadResADC3 != value)
                {
                    _LeadResADC3 = value;
                    OnPropertyChanged(() => LeadResADC3);
                }
            }
        }
        public long? LeadResADC4
        {
            get { return _LeadResADC4; }
            set
            {
                if (_LeadResADC4 != value)
                {
                    _LeadResADC4 = value;
                    OnPropertyChanged(() => LeadResADC4);
                }
            }
        }
        public long? LoadOhmsADC1
        {
            get { return _LoadOhmsADC1; }
            set
            {
                // Each load ohms channel is independent, so setting channel 1 leaves channels 2 to
                // 4 and their lead resistance counts untouched.
                if (_LoadOhmsADC1 != value)
                {
                    _LoadOhmsADC1 = value;
                    OnPropertyChanged(() => LoadOhmsADC1);
                }
            }
        }

        public long? LoadOhmsADC2
        {
            get { return _LoadOhmsADC2; }
            set
            {
                if (_LoadOhmsADC2 != value)
                {
                    _LoadOhmsADC2 = value;
                    OnPropertyChanged(() => LoadOhmsADC2);
                }
            }
        }
        public long? LoadOhmsADC3
        {
            get { return _LoadOhmsADC3; }
            set
            {
                if (_LoadOhmsADC3 != value)
                {
                    _LoadOhmsADC3 = value;
                    OnPropertyChanged(() => LoadOhmsADC3);
                }
            }
        }
        public long? LoadOhmsADC4
        {
            get { return _LoadOhmsADC4; }
            set
            {
                if (_LoadOhmsADC4 != value)
                {
                    _LoadOhmsADC4 = value;
                    OnPropertyChanged(() => LoadOhmsADC4);
                }
            }
        }
        public string OutputCalibrationVoltageStatement
        {
            get { return _OutputCalibrationVoltageStatement; }
            set
            {
                // Assigning the same statement text again raises nothing, while replacing it with
                // null raises a change. A view bound to this property can therefore clear its text
                // by setting null.
                if (_OutputCalibrationVoltageStatement != value)
                {
                    _OutputCalibrationVoltageStatement = value;
                    OnPropertyChanged(() => OutputCalibrationVoltageStatement);
                }
            }
        }
        public string OutputCalibrationCurrentStatement
        {
            get { return _OutputCalibrationCurrentStatement; }
            set
            {
                if (_OutputCalibrationCurrentStatement != value)
                {
                    // This is the last property, and it follows the same compare, store, then
                    // notify order as every other setter. A new property added to this class
                    // should keep that order so handlers read the updated value.
                    _OutputCalibrationCurrentStatement = value;
                    OnPropertyChanged(() => OutputCalibrationCurrentStatement);
                }
            }
        }
    }
}
