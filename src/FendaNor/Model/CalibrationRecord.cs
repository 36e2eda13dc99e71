/*
 * Holds one calibration entry: a sequence number, the unit's serial number, the done and due dates
 * as text, and the software version. Each setter writes its field and raises PropertyChanged only
 * when the new value differs, so bound views refresh only on real changes.
 */
using FendaNor.Common;

namespace FendaNor.Model
{
    /// <summary>
    /// One Calibration table row under a serial number in the calibration tree (WeldRecordCollection.CalibrationInfo).
    /// </summary>
    public class CalibrationRecord : BaseModel
    {
        #region -Private Members-

        private long _SeqNo;
        private string _SerialNumber;
        private string _CalibrationDone;
        private string _CalibrationDue;
        private string _SoftwareVersion;

        #endregion

        #region -Public Properties-

        public long SeqNo
        {
            get { return _SeqNo; }
            set { if (_SeqNo != value) { _SeqNo = value; OnPropertyChanged(() => SeqNo); } }
        }

        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { if (_SerialNumber != value) { _SerialNumber = value; OnPropertyChanged(() => SerialNumber); } }
        }

        /// <summary>
        /// The dates are plain strings, so no parsing or format check happens here, and the change
        /// test is ordinal string equality: "01-02-24" and "1-2-24" count as different.
        /// </summary>
        public string CalibrationDone
        {
            get { return _CalibrationDone; }
            set { if (_CalibrationDone != value) { _CalibrationDone = value; OnPropertyChanged(() => CalibrationDone); } }
        }

        public string CalibrationDue
        {
            get { return _CalibrationDue; }
            set { if (_CalibrationDue != value) { _CalibrationDue = value; OnPropertyChanged(() => CalibrationDue); } }
        }

        public string SoftwareVersion
        {
            get { return _SoftwareVersion; }
            set { if (_SoftwareVersion != value) { _SoftwareVersion = value; OnPropertyChanged(() => SoftwareVersion); } }
        }

        #endregion
    }
}
