/*
 * Holds the data for one weld record as a partial class built on BaseModel. Most values are public
 * fields, which raise no change notice when assigned. The ID, Weld, Record, DateTime, Operator,
 * Voltage, Duration, Status and Fitting properties each keep a private backing field. They call
 * OnPropertyChanged only when the new value differs from the stored one. Three fixed 124-element
 * arrays hold per-sample volts, amps and supply readings.
 */
using FendaNor.Common;
using System;

namespace FendaNor.Model
{
    public partial class WeldRecord : BaseModel
    {       
        /// <summary>
        /// Public fields like this one notify nothing when written, so a bound view sees a change
        /// only through the properties further down.
        /// </summary>
        public uint blob;
        public uint RecordNumber;
        public string fitting_resistance;
        public string WeldEnergy;
        public string ambient;
        public string WeldingVoltage;
        public string WeldingTime;
        public string ActualWeldingTime;
        /*
         * WeldDateTime as yy/mm/dd hh:mm:ss
         * yy is year
         * mm is month
         * dd is day
         * hh is hours (24 hr)
         * mm = minutes
         * ss = seconds
         */
        public byte year;
        /// <summary>
        /// Nothing in this class combines these date bytes into the DateTime property, so the two
        /// can disagree unless the caller sets both.
        /// </summary>
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;
        public string status;
        public string scraped;
        public string clamped;
        public string ECU_Capabilities;
        public byte WeldingMode;// 0=constant voltage, 1=constant energy, 2=constant current
        public byte LoggingMode;// 0=full, 1=header only
        public string Location;
        public string JobRef;
        public string Manufacturer;
        public string Barcode;
        /// <summary>
        /// Trace starts with three empty strings, so indexes 0 to 2 can be read without a null
        /// check; any other index throws.
        /// </summary>
        public string[] Trace = new string[3] { "", "", "" };
        public string ActualCoolingTime;
        public string CoolingTime;
        public string Latitude;
        public string Longitude;
        public string OpBadgeType;
        public string Firmware;
        public string BTIdent;

        /// <summary>
        /// Each array is allocated at 124 entries per record and all three share that length, so
        /// one index can walk them together; each entry ranges from 0 to 65535.
        /// </summary>
        public ushort[] volts = new ushort[124];
        public ushort[] amps = new ushort[124];
        public ushort[] supply = new ushort[124];

        string _ID;
        public string ID
        {
            get { return _ID; }
            set
            {
                // Assigning the value already stored raises no notification; for strings !=
                // compares content, so setting "A" over "A" stays silent.
                if (_ID != value)
                {
                    _ID = value;
                    OnPropertyChanged(() => ID);
                }
            }
        }
        /// <summary>
        /// Weld and Record are long properties kept apart from the uint RecordNumber field; nothing
        /// here keeps them in step.
        /// </summary>
        long _Weld;
        public long Weld
        {
            get { return _Weld; }
            set
            {
                if (_Weld != value)
                {
                    _Weld = value;
                    OnPropertyChanged(() => Weld);
                }
            }
        }
        long _Record;
        public long Record
        {
            get { return _Record; }
            set
            {
                if (_Record != value)
                {
                    _Record = value;
                    OnPropertyChanged(() => Record);
                }
            }
        }

        DateTime _DateTime;
        public DateTime DateTime
        {
            get { return _DateTime; }
            set
            {
                // DateTime is a struct, so != compares the stored instant, and it reads as
                // DateTime.MinValue until first set.
                if (_DateTime != value)
                {
                    _DateTime = value;
                    OnPropertyChanged(() => DateTime);
                }
            }
        }
        string _Operator;
        public string Operator
        {
            get { return _Operator; }
            set
            {
                if (_Operator != value)
                {
                    _Operator = value;
                    OnPropertyChanged(() => Operator);
                }
            }
        }
        string _Voltage;
        public string Voltage
        {
            get { return _Voltage; }
            set
            {
                if (_Voltage != value)
                {
                    _Voltage = value;
                    OnPropertyChanged(() => Voltage);
                }
            }
        }
        string _Duration;
        public string Duration
        {
            get { return _Duration; }
            set
            {
                if (_Duration != value)
                {
                    _Duration = value;
                    OnPropertyChanged(() => Duration);
                }
            }
        }
        string _Status;
        public string Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged(() => Status);
                }
            }
        }
        string _Fitting;
        public string Fitting
        {
            get { return _Fitting; }
            set
            {
                if (_Fitting != value)
                {
                    _Fitting = value;
                    OnPropertyChanged(() => Fitting);
                }
            }
        }
        /// <summary>
        /// FileName is a plain field, so unlike the properties above, changing it raises no
        /// notification.
        /// </summary>
        public string FileName;
    }
}
