/*
 * Models weld data for binding. WeldRecordCollection groups weld and calibration entries under one
 * serial number with a printed flag. WeldRecord describes a single weld with its number, time,
 * sequence, source table and file, status icon, GPS point and flags. Each property setter raises a
 * change notification only when the value differs, comparing reference types by reference.
 */
using FendaNor.Common;
using System;
using System.Collections.ObjectModel;

namespace FendaNor.Model
{
    public class WeldRecordCollection : BaseModel
    {
        #region - Private Members -

        private string _SerialNumber;
        /// <summary>
        /// Both collections are created with the object, so they are empty rather than null until
        /// replaced; ObservableCollection reports added and removed items itself.
        /// </summary>
        private ObservableCollection<WeldRecord> _WeldInfo = new ObservableCollection<WeldRecord>();
        private ObservableCollection<CalibrationRecord> _CalibrationInfo = new ObservableCollection<CalibrationRecord>();
        private bool _Printed;

        #endregion

        #region -Public Properties-

        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { if (_SerialNumber != value) { _SerialNumber = value; OnPropertyChanged(() => SerialNumber); } }
        }

        public ObservableCollection<WeldRecord> WeldInfo
        {
            get { return _WeldInfo; }
            // Fires only when the whole collection is replaced; bound views then pick up the new
            // instance, while item changes come through the collection's own events.
            set { if (_WeldInfo != value) { _WeldInfo = value; OnPropertyChanged(() => WeldInfo); } }
        }

        public ObservableCollection<CalibrationRecord> CalibrationInfo
        {
            get { return _CalibrationInfo; }
            set { if (_CalibrationInfo != value) { _CalibrationInfo = value; OnPropertyChanged(() => CalibrationInfo); } }
        }

        /// <summary>
        /// This Printed flag is separate from each WeldRecord.Printed; nothing in this file sets
        /// one from the other.
        /// </summary>
        public bool Printed
        {
            get { return _Printed; }
            set { if (_Printed != value) { _Printed = value; OnPropertyChanged(() => Printed); } }
        }
        #endregion
    }

    public partial class WeldRecord : BaseModel
    {
        #region -Private Members-

        private int _WeldNumber;
        private DateTime _WeldDateTime;
        /// <summary>
        /// SeqNo, DBTable, SerialNumber, WeldNumber and SourceFile share names and types with the
        /// static values on SelectedRecord; nothing here copies them across.
        /// </summary>
        private int _SeqNo;
        private DBTable _DBTable;
        private int _StatusIcon;
        private string _SerialNumber;
        private string _SourceFile;
        private GMapPoint _GPSLocation;
        private bool _HasUpdatedGPS;
        private bool _Printed;

        #endregion

        #region -Public Properties-

        public int WeldNumber
        {
            get { return _WeldNumber; }
            set { if (_WeldNumber != value) { _WeldNumber = value; OnPropertyChanged(() => WeldNumber); } }
        }

        /// <summary>
        /// DateTime is compared by value, so assigning an equal time raises nothing; it reads
        /// DateTime.MinValue until set.
        /// </summary>
        public DateTime WeldDateTime
        {
            get { return _WeldDateTime; }
            set { if (_WeldDateTime != value) { _WeldDateTime = value; OnPropertyChanged(() => WeldDateTime); } }
        }

        public int SeqNo
        {
            get { return _SeqNo; }
            set { if (_SeqNo != value) { _SeqNo = value; OnPropertyChanged(() => SeqNo); } }
        }

        public DBTable DBTable
        {
            get { return _DBTable; }
            set { if (_DBTable != value) { _DBTable = value; OnPropertyChanged(() => DBTable); } }
        }

        /// <summary>
        /// StatusIcon is a plain int; which numbers are valid is not checked here.
        /// </summary>
        public int StatusIcon
        {
            get { return _StatusIcon; }
            set { if (_StatusIcon != value) { _StatusIcon = value; OnPropertyChanged(() => StatusIcon); } }
        }

        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { if (_SerialNumber != value) { _SerialNumber = value; OnPropertyChanged(() => SerialNumber); } }
        }

        public string SourceFile
        {
            get { return _SourceFile; }
            set { if (_SourceFile != value) { _SourceFile = value; OnPropertyChanged(() => SourceFile); } }
        }

        public GMapPoint GPSLocation
        {
            get { return _GPSLocation; }
            set { if (_GPSLocation != value) { _GPSLocation = value; OnPropertyChanged(() => GPSLocation); } }
        }

        /// <summary>
        /// HasUpdatedGPS is stored on its own; setting GPSLocation does not change it.
        /// </summary>
        public bool HasUpdatedGPS
        {
            get { return _HasUpdatedGPS; }
            set { if (_HasUpdatedGPS != value) { _HasUpdatedGPS = value; OnPropertyChanged(() => HasUpdatedGPS); } }
        }

        public bool Printed
        {
            get { return _Printed; }
            set { if (_Printed != value) { _Printed = value; OnPropertyChanged(() => Printed); } }
        }

        #endregion
    }
}
