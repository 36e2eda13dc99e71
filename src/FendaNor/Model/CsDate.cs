using System;

namespace FendaNor.Model
{
    // This extended data type allows a date in dm and bin format to be handled as one of an enumerable daynum (day number).
    // The supplied operations permit incrementing/decrementing a day number held in a daynum by a fixed amount,
    // comparing it with another day number and retrieving/updating day, month, year values by operating purely on the
    // day number held. Implicit conversions are employed for assignatio, comparison and formatted output -
    // with an auto-conversion constructor for a neat initialise and assign capability.
    public class CsDate
    {
        /// <summary>
        /// Day count where 1 is the first day of year 0 (formatted as 2000) and 0 means no date,
        /// which prints as "". Every year divisible by 4 counts as leap.
        /// </summary>
        int _daynum;

        #region constructors

        public CsDate()
        {
            _daynum = 0;
        }
        public CsDate(string sdate)
        {
            // Parsed in day-month-year order; fewer than three parts gives no date.
            _daynum = ValnoRen.String2DayNumber(sdate);
        }
        public CsDate(string sdate, string format)
        {
            _daynum = ValnoRen.String2DayNumber(sdate, format);
        }
        public CsDate(int date)
        {
            _daynum = ValnoRen.BinDate2DayNumber(date);
        }
        public CsDate(CsDate d)
        {
            _daynum = d._daynum;
        }

        #endregion

        #region properties

        public int DayNumber
        {
            get { return _daynum; }
            set { _daynum = value; }
        }

        public int BinDate
        {
            get { return ValnoRen.DayNumber2BinDate(_daynum); }
            // Invalid bin dates, such as month 13, give day number 0 rather than an error.
            set { _daynum = ValnoRen.BinDate2DayNumber(value); }
        }

        public string String
        {
            get { return ToString(); }
            set { _daynum = ValnoRen.String2DayNumber(value); }
        }

        public byte Year
        {
            get { return (byte)(ValnoRen.DayNumber2BinDate(_daynum) >> 16); }
            set
            {
                int dbin = ValnoRen.DayNumber2BinDate(_daynum);
                dbin &= 0xffff;
                dbin |= value << 16;
                // attempt correct Feb 29th for non leap years
                if ((dbin & 0xff) == 29 && ( dbin & 0xff00) == 0x0200 && value % 4 != 0)
                    dbin = (dbin & 0xff_ff00) + 28;     // correct day number

                _daynum = ValnoRen.BinDate2DayNumber(dbin);
            }
        }

        public byte Month
        {
            get { return (byte)(ValnoRen.DayNumber2BinDate(_daynum) >> 8 & 0xff); }
            set
            {
                int maxdays;
                int dbin = ValnoRen.DayNumber2BinDate(_daynum);
                int year = dbin >> 16 & 0xff;
                int day = dbin & 0xff;
                int[] days_per_month = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

                // Out-of-range months roll the year: 14 on year 24 gives February of year 25, and
                // 0 gives December of the year before. The day is clipped, so 31 January set to
                // month 2 in year 25 gives 28 February.
                while (value > 12)    // too big?
                {
                    value -= 12;
                    year++;
                }

                while (value < 1)     // too small?
                {
                    value += 12;
                    year--;
                }

                if (year % 4 == 0) days_per_month[1] = 29;
                maxdays = days_per_month[value - 1];

                dbin = (year << 16) + (value << 8) + (day <= maxdays ? day : maxdays);  // don't allow overflow to next month
                _daynum = ValnoRen.BinDate2DayNumber((dbin & 0x7fff_00ff) | value << 8);
            }
        }

        public byte Day
        {
            get { return (byte)(ValnoRen.DayNumber2BinDate(_daynum) & 0xff); }
            set
            {
                int dbin = ValnoRen.DayNumber2BinDate(_daynum);
                // Only the day byte changes; a day past the month's end gives day number 0.
                _daynum = ValnoRen.BinDate2DayNumber((dbin & 0x7fff_ff00) + (value & 0xff));
            }
        }
        #endregion

        #region methods
        public int ToInt32(CsDate d) { return d._daynum; }
        public override string ToString()       // to string
        {
            return _daynum > 0 ? ValnoRen.DayNumber2String(_daynum) : "";
        }
        public string ToString(string format)       // to string in specified format
        {
            return _daynum > 0 ? ValnoRen.DayNumber2String(_daynum, format) : "";
        }
        public bool Equals(CsDate d) { return _daynum == d._daynum; }
        public bool Equals(int d) { return _daynum == d; }
        /// <summary>
        /// Equals(object) and GetHashCode compare by reference, while == and Equals(CsDate) compare
        /// day numbers.
        /// </summary>
        public override bool Equals(object d)
        {
            return base.Equals(d);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region operators

        // operators

        // increment
        public static CsDate operator ++(CsDate d)
        {
            // ++, --, and + or - with an int change the operand in place and return it, so e = d +
            // 1 also moves d.
            d._daynum++;
            return d;
        }

        // decrement
        public static CsDate operator --(CsDate d)
        {
            d._daynum--;
            return d;
        }

        // apply a date shift before then after
        public static CsDate operator +(CsDate d, int t)
        {
            d._daynum += t;
            return d;
        }
        public static CsDate operator -(CsDate d, int t)
        {
            d._daynum -= t;
            return d;
        }
        public static int operator +(int t, CsDate d)
        {
            return d._daynum + t;
        }
        public static int operator -(int t, CsDate d)
        {
            return t - d._daynum;
        }

        // compute date shift as int
        public static int operator -(CsDate d1, CsDate d2) { return d1._daynum - d2._daynum;   }
  
        // comparison with CsDate
        public static bool operator > (CsDate d1, CsDate d2) { return d1._daynum >  d2._daynum; }
        public static bool operator < (CsDate d1, CsDate d2) { return d1._daynum <  d2._daynum; }
        public static bool operator >=(CsDate d1, CsDate d2) { return d1._daynum >= d2._daynum; }
        public static bool operator <=(CsDate d1, CsDate d2) { return d1._daynum <= d2._daynum; }
        public static bool operator ==(CsDate d1, CsDate d2) { if (ReferenceEquals(d1, d2)) return true; if (ReferenceEquals(d1, null) || ReferenceEquals(d2, null)) return false; return d1._daynum == d2._daynum;}
        public static bool operator !=(CsDate d1, CsDate d2) { return !(d1 == d2);}

        // comparison with int
        public static bool operator > (CsDate d1, int d2) { return d1._daynum >  d2; }
        public static bool operator < (CsDate d1, int d2) { return d1._daynum <  d2; }
        public static bool operator >=(CsDate d1, int d2) { return d1._daynum >= d2; }
        public static bool operator <=(CsDate d1, int d2) { return d1._daynum <= d2; }
        public static bool operator ==(CsDate d1, int d2) { return d1._daynum == d2;}
        public static bool operator !=(CsDate d1, int d2) { return !(d1._daynum == d2);}

        // comparison with int and CsDate
        public static bool operator > (int d2, CsDate d1) { return d2 > d1._daynum; }
        public static bool operator < (int d2, CsDate d1) { return d2 < d1._daynum; }
        public static bool operator >=(int d2, CsDate d1) { return d2 >= d1._daynum; }
        public static bool operator <=(int d2, CsDate d1) { return d2 <= d1._daynum; }
        public static bool operator ==(int d2, CsDate d1) { return d2 == d1._daynum;}
        public static bool operator !=(int d2, CsDate d1) { return !(d2 == d1._daynum);}

        #endregion
    }
}
