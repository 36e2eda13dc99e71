/*
 * Holds weld records column by column: each field, such as weld number, time, voltage, welding and
 * cooling times, resistance, energy, traces and calibration dates, gets its own list instead of
 * one object per weld. Every property follows one pattern. Its getter creates an empty list on
 * first read, so callers never get null back. Its setter stores a new list and raises the base
 * class's change notification only when the reference differs. Nothing in the class ties the lists
 * together by index or keeps their lengths equal; that pairing rests with whatever fills and reads
 * them.
 */
using System;
using System.Collections.Generic;
using FendaNor.Common;
using System.Linq.Expressions;

namespace FendaNor.Model
{
    public class BINFile : BaseModel
    {
        #region Field         

        /// <summary>
        /// Backing lists stay null until their property is first read or assigned, so code in this
        /// class that touches a field directly must allow for null, whereas the properties never
        /// return it.
        /// </summary>
        private List<long> _WeldNum;
        private List<DateTime> _Datetime;
        private List<string> _Op;
        private List<double> _Volt;
        private List<string> _Fitting;
        private List<int> _CoolingTime;
        private List<int> _ActualCoolingTime;
        private List<int> _WeldingTime;
        private List<int> _ActualWeldingTime;
        private List<string> _ClampedScraped;
        private List<string> _Status;
        private List<string> _Location;
        private List<string> _JobRef;
        private List<string> _ECU;
        private List<string> _DataMode;
        private List<double> _Resistance;
        private List<double> _Energy;
        private List<double> _Temp;
        private List<string> _Trace1;
        private List<string> _Trace2;
        private List<string> _Trace3;
        private List<string> _Manufacturer;
        private List<string> _OpBadge;
        private List<string> _Barcode;
        private List<string> _Latitude;
        private List<string> _Longitude;

        /// <summary>
        /// These three back the certification properties further down and follow the same lazy,
        /// nullable pattern as the fields above.
        /// </summary>
        private List<string> _FirmwareVersionInRecord;
        private List<DateTime> _WeldCaliDue;
        private List<DateTime> _WeldCaliDone;
        #endregion

        #region Property

        /// <summary>
        /// Weld numbers are kept as long, unlike the int lists used for the times below, so values
        /// beyond int's 2,147,483,647 limit still fit.
        /// </summary>
        public List<long> WeldNum
        {
            // Reading WeldNum twice on a new object gives back the same instance: the first read
            // finds null and stores a new empty list, and the second finds it already set.
            // Creating the list here raises no change notification.
            get
            {
                if (_WeldNum == null)
                {
                    _WeldNum = new List<long>();
                }
                return _WeldNum;
            }
            // List<T> does not override equality, so != compares references. Assigning the list
            // that is already stored does nothing, while assigning a different list with identical
            // items still replaces it and notifies.
            set
            {
                if (_WeldNum != value)
                {
                    _WeldNum = value;
                    // The property is passed as an expression rather than a string, so renaming it
                    // through refactoring updates this call as well.
                    OnPropertyChanged(() => this.WeldNum);
                }
            }
        }

        /// <summary>
        /// The property shares its name with System.DateTime, yet List&lt;DateTime&gt; inside this
        /// class still means System.DateTime, because a type argument is looked up among types only
        /// and a property is not a type.
        /// </summary>
        public List<DateTime> DateTime
        {
            get
            {
                if (_Datetime == null)
                {
                    _Datetime = new List<DateTime>();
                }
                return _Datetime;
            }
            set
            {
                if (_Datetime != value)
                {
                    _Datetime = value;
                    OnPropertyChanged(() => this.DateTime);
                }
            }
        }

        /// <summary>
        /// String here and string elsewhere in the class are the same System.String type, and
        /// Double is the same as double, so the mixed spellings change nothing.
        /// </summary>
        public List<String> OP
        {
            get
            {
                if (_Op == null)
                {
                    _Op = new List<String>();
                }
                return _Op;
            }
            // Assigning null is accepted and notified. The next read of OP then swaps in a fresh
            // empty list without a second notification, so listeners see the property become null
            // while readers get an empty list.
            set
            {
                if (_Op != value)
                {
                    _Op = value;
                    OnPropertyChanged(() => this.OP);
                }
            }
        }

        /// <summary>
        /// Readings are stored as double exactly as given: no rounding, unit conversion or range
        /// check happens at this level.
        /// </summary>
        public List<Double> Volt
        {
            get
            {
                if (_Volt == null)
                {
                    _Volt = new List<Double>();
                }
                return _Volt;
            }
            set
            {
                if (_Volt != value)
                {
                    _Volt = value;
                    OnPropertyChanged(() => this.Volt);
                }
            }
        }

        public List<String> Fitting
        {
            get
            {
                if (_Fitting == null)
                {
                    _Fitting = new List<String>();
                }
                return _Fitting;
            }
            set
            {
                if (_Fitting != value)
                {
                    _Fitting = value;
                    OnPropertyChanged(() => this.Fitting);
                }
            }
        }

        /// <summary>
        /// Planned and actual cooling times sit in two separate int lists; nothing here compares
        /// them or checks that they hold the same number of entries.
        /// </summary>
        public List<int> CoolingTime
        {
            get
            {
                if (_CoolingTime == null)
                {
                    _CoolingTime = new List<int>();
                }
                return _CoolingTime;
            }
            set
            {
                if (_CoolingTime != value)
                {
                    _CoolingTime = value;
                    OnPropertyChanged(() => this.CoolingTime);
                }
            }
        }

        public List<int> ActualCoolingTime
        {
            get
            {
                if (_ActualCoolingTime == null)
                {
                    _ActualCoolingTime = new List<int>();
                }
                return _ActualCoolingTime;
            }
            set
            {
                if (_ActualCoolingTime != value)
                {
                    _ActualCoolingTime = value;
                    OnPropertyChanged(() => this.ActualCoolingTime);
                }
            }
        }

        /// <summary>
        /// WeldingTime and ActualWeldingTime are split the same way as the cooling times, so an
        /// entry at one index lines up with its partner only if both were added in the same order.
        /// </summary>
        public List<int> WeldingTime
        {
            get
            {
                if (_WeldingTime == null)
                {
                    _WeldingTime = new List<int>();
                }
                return _WeldingTime;
            }
            set
            {
                if (_WeldingTime != value)
                {
                    _WeldingTime = value;
                    OnPropertyChanged(() => this.WeldingTime);
                }
            }
        }

        public List<int> ActualWeldingTime
        {
            get
            {
                if (_ActualWeldingTime == null)
                {
                    _ActualWeldingTime = new List<int>();
                }
                return _ActualWeldingTime;
            }
            set
            {
                if (_ActualWeldingTime != value)
                {
                    _ActualWeldingTime = value;
                    OnPropertyChanged(() => this.ActualWeldingTime);
                }
            }
        }

        public List<string> ClampedScraped
        {
            get
            {
                if (_ClampedScraped == null)
                {
                    _ClampedScraped = new List<string>();
                }
                return _ClampedScraped;
            }
            set
            {
                if (_ClampedScraped != value)
                {
                    _ClampedScraped = value;
                    OnPropertyChanged(() => this.ClampedScraped);
                }
            }
        }

        /// <summary>
        /// Status values are free text with no fixed set enforced here, so any comparison against
        /// expected values has to happen in the calling code.
        /// </summary>
        public List<string> Status
        {
            get
            {
                if (_Status == null)
                {
                    _Status = new List<string>();
                }
                return _Status;
            }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged(() => this.Status);
                }
            }
        }

        /// <summary>
        /// Location is held separately from Latitude and Longitude further down; nothing here
        /// derives one from the others.
        /// </summary>
        public List<string> Location
        {
            get
            {
                if (_Location == null)
                {
                    _Location = new List<string>();
                }
                return _Location;
            }
            set
            {
                if (_Location != value)
                {
                    _Location = value;
                    OnPropertyChanged(() => this.Location);
                }
            }
        }

        public List<string> JobRef
        {
            get
            {
                if (_JobRef == null)
                {
                    _JobRef = new List<string>();
                }
                return _JobRef;
            }
            set
            {
                if (_JobRef != value)
                {
                    _JobRef = value;
                    OnPropertyChanged(() => this.JobRef);
                }
            }
        }


        /// <summary>
        /// ECU, DataMode and the three Trace lists below hold plain strings, with no length or
        /// format check at this level.
        /// </summary>
        public List<String> ECU
        {
            get
            {
                if (_ECU == null)
                {
                    _ECU = new List<String>();
                }
                return _ECU;
            }
            set
            {
                if (_ECU != value)
                {
                    _ECU = value;
                    OnPropertyChanged(() => this.ECU);
                }
            }
        }

        public List<string> DataMode
        {
            get
            {
                if (_DataMode == null)
                {
                    _DataMode = new List<string>();
                }
                return _DataMode;
            }
            set
            {
                if (_DataMode != value)
                {
                    _DataMode = value;
                    OnPropertyChanged(() => this.DataMode);
                }
            }
        }

        /// <summary>
        /// Resistance, Energy and Temp are double lists like Volt. An empty list and a list of
        /// zeros are different states, since the getter never pre-fills values.
        /// </summary>
        public List<double> Resistance
        {
            get
            {
                if (_Resistance == null)
                {
                    _Resistance = new List<double>();
                }
                return _Resistance;
            }
            set
            {
                if (_Resistance != value)
                {
                    _Resistance = value;
                    OnPropertyChanged(() => this.Resistance);
                }
            }
        }

        public List<Double> Energy
        {
            get
            {
                if (_Energy == null)
                {
                    _Energy = new List<Double>();
                }
                return _Energy;
            }
            set
            {
                if (_Energy != value)
                {
                    _Energy = value;
                    OnPropertyChanged(() => this.Energy);
                }
            }
        }


        public List<Double> Temp
        {
            get
            {
                if (_Temp == null)
                {
                    _Temp = new List<Double>();
                }
                return _Temp;
            }
            set
            {
                if (_Temp != value)
                {
                    _Temp = value;
                    OnPropertyChanged(() => this.Temp);
                }
            }
        }

        public List<string> Trace1
        {
            get
            {
                if (_Trace1 == null)
                {
                    _Trace1 = new List<string>();
                }
                return _Trace1;
            }
            set
            {
                if (_Trace1 != value)
                {
                    _Trace1 = value;
                    OnPropertyChanged(() => this.Trace1);
                }
            }
        }

        public List<string> Trace2
        {
            get
            {
                if (_Trace2 == null)
                {
                    _Trace2 = new List<string>();
                }
                return _Trace2;
            }
            set
            {
                if (_Trace2 != value)
                {
                    _Trace2 = value;
                    OnPropertyChanged(() => this.Trace2);
                }
            }
        }

        public List<string> Trace3
        {
            get
            {
                if (_Trace3 == null)
                {
                    _Trace3 = new List<string>();
                }
                return _Trace3;
            }
            set
            {
                if (_Trace3 != value)
                {
                    _Trace3 = value;
                    OnPropertyChanged(() => this.Trace3);
                }
            }
        }

        public List<string> Manufacturer
        {
            get
            {
                if (_Manufacturer == null)
                {
                    _Manufacturer = new List<string>();
                }
                return _Manufacturer;
            }
            set
            {
                if (_Manufacturer != value)
                {
                    _Manufacturer = value;
                    OnPropertyChanged(() => this.Manufacturer);
                }
            }
        }



        public List<string> OpBadge
        {
            get
            {
                if (_OpBadge == null)
                {
                    _OpBadge = new List<string>();
                }
                return _OpBadge;
            }
            set
            {
                if (_OpBadge != value)
                {
                    _OpBadge = value;
                    OnPropertyChanged(() => this.OpBadge);
                }
            }
        }

        /// <summary>
        /// Barcode text is stored as given, including empty strings, and List&lt;string&gt; accepts
        /// null entries as well.
        /// </summary>
        public List<string> Barcode
        {
            get
            {
                if (_Barcode == null)
                {
                    _Barcode = new List<string>();
                }
                return _Barcode;
            }
            set
            {
                if (_Barcode != value)
                {
                    _Barcode = value;
                    OnPropertyChanged(() => this.Barcode);
                }
            }
        }

        /// <summary>
        /// Coordinates are kept as strings rather than numbers, so storing them involves no
        /// parsing, range check or culture-specific decimal handling; code that needs numeric
        /// positions must parse them itself.
        /// </summary>
        public List<string> Latitude
        {
            get
            {
                if (_Latitude == null)
                {
                    _Latitude = new List<string>();
                }
                return _Latitude;
            }
            set
            {
                if (_Latitude != value)
                {
                    _Latitude = value;
                    OnPropertyChanged(() => this.Latitude);
                }
            }
        }

        public List<string> Longitude
        {
            get
            {
                if (_Longitude == null)
                {
                    _Longitude = new List<string>();
                }
                return _Longitude;
            }
            set
            {
                if (_Longitude != value)
                {
                    _Longitude = value;
                    OnPropertyChanged(() => this.Longitude);
                }
            }
        }
        #region Certification feature> Firmware version added on 01/10/2018
        /// <summary>
        /// Stores the firmware version available in weld record inside bin file
        /// </summary>
        public List<string> FirmwareVersionInRecord
        {
            // As with the other getters, the first read creates the list, so a record set with no
            // firmware data still yields an empty list here rather than null.
            get
            {
                if (_FirmwareVersionInRecord == null)
                {
                    _FirmwareVersionInRecord = new List<string>();
                }
                return _FirmwareVersionInRecord;
            }
            set
            {
                if (_FirmwareVersionInRecord != value)
                {
                    _FirmwareVersionInRecord = value;
                    OnPropertyChanged(() => this.FirmwareVersionInRecord);
                }
            }
        }

        /// <summary>
        /// Calibration due and done dates are held here as DateTime lists, whereas BoxRecord keeps
        /// its calibration dates as BCD bytes and strings; this class does no conversion between
        /// the two.
        /// </summary>
        public List<DateTime> WeldCaliDue
        {
            get
            {
                if (_WeldCaliDue == null)
                {
                    _WeldCaliDue = new List<DateTime>();
                }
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

        /// <summary>
        /// A DateTime element cannot be null, so any missing date has to be stored as some actual
        /// DateTime value; this class adds no marker for one.
        /// </summary>
        public List<DateTime> WeldCaliDone
        {
            get
            {
                if (_WeldCaliDone == null)
                {
                    _WeldCaliDone = new List<DateTime>();
                }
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

        #endregion Certification feature> Firmware version added on 01/10/2018
        #endregion
    }
}
