/*
 * Holds the identification, ownership and calibration details of one weld unit as bindable state.
 * Every property except IsRecordFWVersionPresent keeps a private backing field and calls the
 * inherited OnPropertyChanged only when the assigned value differs from the stored one. Clear
 * resets the identity, owner, calibration-date and status fields through those same setters.
 */
using FendaNor.Common;

namespace FendaNor.Model
{
    public class WeldUnitDetails : BaseModel
    {
        private string _FirmwareVersion;
        public string FirmwareVersion
        {
            get
            {
                return _FirmwareVersion;
            }
            set
            {
                // Because of this inequality guard, assigning the same string again raises no
                // notification. Null and "" compare as different, so a field that still holds null
                // does notify when it is set to "".
                if (_FirmwareVersion != value)
                {
                    _FirmwareVersion = value;
                    // The property is passed as a lambda expression, not a string literal, so
                    // renaming the property is checked by the compiler at this call.
                    OnPropertyChanged(() => this.FirmwareVersion);
                }
            }
        }

        private string _ProductCode;
        public string ProductCode
        {
            get
            {
                return _ProductCode;
            }
            set
            {
                if (_ProductCode != value)
                {
                    _ProductCode = value;
                    OnPropertyChanged(() => this.ProductCode);
                }
            }
        }

        private string _SerialNumber;
        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                if (_SerialNumber != value)
                {
                    _SerialNumber = value;
                    OnPropertyChanged(() => this.SerialNumber);
                }
            }
        }

        private string _Owner1;
        public string Owner1
        {
            get
            {
                return _Owner1;
            }
            set
            {
                if (_Owner1 != value)
                {
                    _Owner1 = value;
                    OnPropertyChanged(() => this.Owner1);
                }
            }
        }

        private string _Owner2;
        public string Owner2
        {
            get
            {
                return _Owner2;
            }
            set
            {
                if (_Owner2 != value)
                {
                    _Owner2 = value;
                    OnPropertyChanged(() => this.Owner2);
                }
            }
        }

        private System.DateTime _CaliDue;
        public System.DateTime CaliDue
        {
            get
            {
                return _CaliDue;
            }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. A Utc value and a
                // Local value with equal ticks therefore count as equal, and the assignment raises
                // no notification.
                if (_CaliDue != value)
                {
                    _CaliDue = value;
                    OnPropertyChanged(() => this.CaliDue);
                }
            }
        }

        private System.DateTime _CaliDone;
        public System.DateTime CaliDone
        {
            get
            {
                return _CaliDone;
            }
            set
            {
                if (_CaliDone != value)
                {
                    _CaliDone = value;
                    OnPropertyChanged(() => this.CaliDone);
                }
            }
        }

        private System.DateTime _WeldCaliDue;
        public System.DateTime WeldCaliDue
        {
            get
            {
                return _WeldCaliDue;
            }
            set
            {
                if (_WeldCaliDue != value)
                {
                    _WeldCaliDue = value;
                    OnPropertyChanged(() => this.WeldCaliDue);
                }
            }
        }

        private System.DateTime _WeldCaliDone;
        public System.DateTime WeldCaliDone
        {
            get
            {
                return _WeldCaliDone;
            }
            set
            {
                if (_WeldCaliDone != value)
                {
                    _WeldCaliDone = value;
                    OnPropertyChanged(() => this.WeldCaliDone);
                }
            }
        }

        /// <summary>
        /// This is a stored flag, not one computed from CaliDue or WeldCaliDue. Nothing in this
        /// class derives it, so it changes only when a caller assigns it.
        /// </summary>
        private bool _IsCaliExpired;
        public bool IsCaliExpired
        {
            get
            {
                return _IsCaliExpired;
            }
            set
            {
                if (_IsCaliExpired != value)
                {
                    _IsCaliExpired = value;
                    OnPropertyChanged(() => this.IsCaliExpired);
                }
            }
        }

        /// <summary>
        /// Like IsCaliExpired, this flag is independent of the CaliDue value. A CaliDue reset to
        /// DateTime.MinValue does not set it to true.
        /// </summary>
        private bool _IsCaliDueDataEmpty;
        public bool IsCaliDueDataEmpty
        {
            get
            {
                return _IsCaliDueDataEmpty;
            }
            set
            {
                if (_IsCaliDueDataEmpty != value)
                {
                    _IsCaliDueDataEmpty = value;
                    OnPropertyChanged(() => this.IsCaliDueDataEmpty);
                }
            }
        }

        private bool _IsCaliDoneDataEmpty;
        public bool IsCaliDoneDataEmpty
        {
            get
            {
                return _IsCaliDoneDataEmpty;
            }
            set
            {
                if (_IsCaliDoneDataEmpty != value)
                {
                    _IsCaliDoneDataEmpty = value;
                    OnPropertyChanged(() => this.IsCaliDoneDataEmpty);
                }
            }
        }

        private bool _IsRDFServiceFlagged;
        public bool IsRDFServiceFlagged
        {
            get { return _IsRDFServiceFlagged; }
            set
            {
                if (_IsRDFServiceFlagged != value)
                {
                    _IsRDFServiceFlagged = value;
                    OnPropertyChanged(() => IsRDFServiceFlagged);
                }
            }
        }

        private bool _IsWeldDataCaliUsed;
        public bool IsWeldDataCaliUsed
        {
            get { return _IsWeldDataCaliUsed; }
            set
            {
                if (_IsWeldDataCaliUsed != value)
                {
                    _IsWeldDataCaliUsed = value;
                    OnPropertyChanged(() => IsWeldDataCaliUsed);
                }
            }
        }

        /// <summary>
        /// This plain auto-property bypasses OnPropertyChanged, so writes to it raise no change
        /// notification. Only code in the same assembly can set it.
        /// </summary>
        public bool IsRecordFWVersionPresent { get; internal set; }

        public void Clear()
        {
            FirmwareVersion = "";
            ProductCode = "";
            SerialNumber = "";
            Owner1 = "";
            Owner2 = "";
            // new DateTime() equals DateTime.MinValue, and it serves as the reset value for all
            // four calibration dates.
            CaliDone = new System.DateTime();
            CaliDue = new System.DateTime();
            WeldCaliDone = new System.DateTime();
            WeldCaliDue = new System.DateTime();
            // The three status flags are reset to false, which means a cleared unit reads as not
            // expired and as having calibration data present.
            IsCaliExpired = false;
            IsCaliDueDataEmpty = false;
            IsCaliDoneDataEmpty = false;
            // This is a direct assignment to the auto-property, so no notification follows it,
            // unlike the assignments above.
            IsRecordFWVersionPresent = false;
        }
    }
}
