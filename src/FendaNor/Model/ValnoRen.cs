using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace FendaNor.Model
{
    /// <summary>
    /// Helpers for list formatting, date conversion, field lookup and raw stream reads. Bin dates
    /// pack year &lt;&lt; 16 | month &lt;&lt; 8 | day, with the year counted from 2000.
    /// </summary>
    public static class ValnoRen      // Extensions
    {
        // Create a string data collection with supplied data reference
        public static string List2CSV(List<string> l)
        {
            // Items are joined with ", "; an empty list gives "".
            string s = "";
            if (l.Count > 0)
            {
                s += l[0];
                for (int i = 1; i < l.Count; i++)
                {
                    s += ", " + l[i];
                }
            }
            return s;
        }

        // Create a comma-delimited text string of object elements using a custom formatter
        public static string List2CSV(List<object> l)
        {
            string s = "";
            if (l.Count > 0)
            {
                s += ObjectToString(l[0]);
                for (int i = 1; i < l.Count; i++)
                {
                    object item = l[i];
                    s += ", " + ObjectToString(item);
                }
            }
            return s;
        }

        // Custom formatter of objects to strings
        public static string ObjectToString(object item)
        {
            string s;
            // Exact type tests; item must not be null. DateTime and CsDate use '/' as the
            // culture's date separator, and an empty CsDate gives "".
            if (item.GetType() == typeof(float[]))            // array?
                s = Array2CSV(item as float[]);
            else if (item.GetType() == typeof(int[]))            // array?
                s = Array2CSV(item as int[]);
            else if (item.GetType() == typeof(DateTime))// date and time?
                s = Convert.ToDateTime(item).ToString("yyyy/MM/dd HH:mm:ss");
            else if (item.GetType() == typeof(CsDate))     // any other date?
                s = (item as CsDate).ToString("yyyy/MM/dd");
            else                                            // boring object
                s = Convert.ToString(item);
            return s;
        }

        // Create a comma-delimited text string of an integer type array's elements
        public static string Array2CSV(int[] a)
        {
            string s = "";
            if (a.Length > 0)
            {
                s += Convert.ToString(a[0]);
                for (int i = 1; i < a.Length; i++)
                {
                    // Array elements are joined with "," only, with no space.
                    s += "," + Convert.ToString(a[i]);
                }
            }
            return s;
        }

        // Create a comma-delimited text string of a floating real type array's elements
        public static string Array2CSV(float[] a)
        {
            string s = "";
            if (a.Length > 0)
            {
                s += Convert.ToString(a[0], System.Globalization.CultureInfo.InvariantCulture);
                for (int i = 1; i < a.Length; i++)
                {
                    s += "," + Convert.ToString(a[i], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return s;
        }

        // convert our db date (encoded day number) to a formatted date 
        public static string DayNumber2String(int daynum)
        {
            int dbin = Model.ValnoRen.DayNumber2BinDate(daynum);
            return (dbin >> 16).ToString("00") + "-" + (dbin >> 8 & 0xff).ToString("00") + "-" + (dbin & 0xff).ToString("00");
        }

        // convert our db date (encoded day number) to a formatted date using PCycle custom date format
        public static string DayNumber2String(int daynum, string format)
        {
            int dbin = Model.ValnoRen.DayNumber2BinDate(daynum);
            // Day number 0 gives month 0, which DateTime rejects; CsDate.ToString checks for it
            // first.
            DateTime dt = new DateTime((dbin >> 16) + 2000, dbin >> 8 & 0xff, dbin & 0xff, 0, 0, 0);
            return dt.ToString(format, System.Globalization.CultureInfo.InvariantCulture);      // to input format
        }

        // convert a formatted date to our db date (encoded daynumber)
        public static int String2DayNumber(string sdate)
        {
            return String2DayNumber(sdate, "dmy");
        }
        public static int String2DayNumber(string sdate, string format)
        {
            return Model.ValnoRen.BinDate2DayNumber(Model.ValnoRen.String2BinDate(sdate, format));
        }

        // convert our Bin date to our db date (encoded day number) - the bin date is always in dmy order
        public static int BinDate2DayNumber(int date)
        {
            // Example: 0x180315 (15 March, year 24) gives 24*365 + 7 leap days + 59 + 15 = 8841.
            // Zero or negative input gives 0.
            if (date <= 0)
                return 0;           // empty weld date string

            int[] days_per_month = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int yearix;
            byte dayix;
            int monthdays;
            int days = date & 0xff;
            int month = date >> 8 & 0xff;
            int year = date >> 16 & 0xff;
            
            if (date == 0x202020)
                return 0;       // was blank 
            if (month <= 0 || month > 12)
                return 0;       // invalid month
            // 29 February passes only when the year divides by 4; any other day past the month's
            // end gives 0.
            if (days <= 0 || days > days_per_month[month - 1])
                if(month != 2 || days != 29 || year % 4 != 0)
                    return 0;       // invalid day

            if (year >= 8192) year -= 8192;    //  year has base of 2000

            dayix = 0;
            // Counts year 0 as leap, so years 0 to 24 give 7. The next step takes one back for
            // January and February of a leap year, whose 29 February has not yet passed.
            for (yearix = 0; yearix <= year; yearix += 4)   // number of leap years
                dayix++;

            if ((year & 3) == 0 && month < 3) dayix--;      // not this year if month is Jan/Feb

            switch (month)
            {
                case 1: monthdays = 0; break;
                case 2: monthdays = 31; break;
                case 3: monthdays = 31 + 28; break;
                case 4: monthdays = 31 + 28 + 31; break;
                case 5: monthdays = 31 + 28 + 31 + 30; break;
                case 6: monthdays = 31 + 28 + 31 + 30 + 31; break;
                case 7: monthdays = 31 + 28 + 31 + 30 + 31 + 30; break;
                case 8: monthdays = 31 + 28 + 31 + 30 + 31 + 30 + 31; break;
                case 9: monthdays = 31 + 28 + 31 + 30 + 31 + 30 + 31 + 31; break;
                case 10: monthdays = 31 + 28 + 31 + 30 + 31 + 30 + 31 + 31 + 30; break;
                case 11: monthdays = 31 + 28 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + 31; break;
                case 12: monthdays = 31 + 28 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + 31 + 30; break;
                default: monthdays = 0; break;          // problem
            }

            return year * 365 + dayix + monthdays + days;
        }

        // convert a string date to a Bin record date
        public static int String2BinDate(string sdate, string format)
        {
            char[] delim = { '/', '.', '-' };
            string[] e = sdate.Split(delim);

            if (e.Length < 3)
                return 0;   // wasn't correct

            // find order of d/m/y
            int y = 0, m = 0, d = 0;
            // Only the first three characters of format are read; a letter other than y, m or d
            // leaves that index at 0.
            for (int i = 0; i < 3; i++)       // Lo to Hi parts
            {
                switch (format.Substring(i, 1))
                {
                    case "y":
                        y = i;
                        continue;
                    case "m":
                        m = i;
                        continue;
                    case "d":
                        d = i;
                        continue;
                }
            }

            // "15/03/2024" with "dmy" gives 0x180315, with the year reduced mod 100. Non-numeric
            // parts throw FormatException.
            return ((Convert.ToInt32(e[y]) % 100) << 16)  // 0 to 99
                 + (Convert.ToInt32(e[m]) << 8)         // 0 to 99
                 + Convert.ToInt32(e[d]);        // 0 to 99
        }

        // convert a db daynumber to a Bin record date 
        public static int DayNumber2BinDate(int DayNum)
        {
            // Inverse of BinDate2DayNumber: 8841 gives 0x180315. Whole years are removed first; in
            // a leap year a day past 29 February is reduced by one so the common-year month bounds
            // apply.
            if (DayNum == 0)
                return 0;           // empty weld date string
            int days;
            int month = 0;
            int year = 0;
            bool found = false;

            // get year
            while (!found)
            {
                if ((year & 3) == 0)    // 0,4,8 etc: leap?
                {
                    found = DayNum <= 366;
                    if (!found) DayNum -= 366;      // leap year worth of days
                }
                else
                {
                    found = DayNum <= 365;
                    if (!found) DayNum -= 365;      // normal year worth of days
                }

                if (found)
                {
                    if (DayNum <= 31) { month = 1; break; }

                    if ((year & 3) == 0)    // 0,4,8 etc: leap?
                    {
                        if (DayNum <= 60) { month = 2; DayNum -= 31; break; }
                        else
                            DayNum--;
                    }
                    else
                        if (DayNum <= 59) { month = 2; DayNum -= 31; break; }

                    if (DayNum <= 90) { month = 3; DayNum -= 59; break; }
                    if (DayNum <= 120) { month = 4; DayNum -= 90; break; }
                    if (DayNum <= 151) { month = 5; DayNum -= 120; break; }
                    if (DayNum <= 181) { month = 6; DayNum -= 151; break; }
                    if (DayNum <= 212) { month = 7; DayNum -= 181; break; }
                    if (DayNum <= 243) { month = 8; DayNum -= 212; break; }
                    if (DayNum <= 273) { month = 9; DayNum -= 243; break; }
                    if (DayNum <= 304) { month = 10; DayNum -= 273; break; }
                    if (DayNum <= 334) { month = 11; DayNum -= 304; break; }
                    month = 12; DayNum -= 334; break;
                }
                else
                    year++;
            }

            days = DayNum;
            return (year << 16) + (month << 8) + days;

        }

        // fetch a weld data value corresponding to a field, specified by item name.
        public static object GetValue(List<string> record, List<string> names, string fieldname)
        {
            // An unknown name gives index -1, and the list indexer then throws
            // ArgumentOutOfRangeException.
            int ix = names.IndexOf(fieldname);
            return record[ix];
        }
        public static object GetValue(List<object> record, List<string> names, string fieldname)
        {
            int ix = names.IndexOf(fieldname);
            return record[ix];
        }

        // set a weld data item to a new value, specified by item name.
        public static void SetValue(List<string> record, List<string> names, string fieldname, string value)
        {
            int ix = names.IndexOf(fieldname);
            record[ix] = value;
        }
        public static void SetValue(List<object> record, List<string> names, string fieldname, object value)
        {
            int ix = names.IndexOf(fieldname);
            record[ix] = value;
        }

        // return a file name's type
        public static object FileType(string fn)
        {
            // The extension match ignores case. The AccessBIN returned for .BIN, .CVT or .OLD has
            // no file open yet, and after open its FileType reports "BIN" for all three.
            string ex = Path.GetExtension(fn);

            switch (ex.ToUpperInvariant())
            {
                case ".DAT":
                    return new AccessDAT(null, null);
                case ".BIN":
                case ".CVT":
                case ".OLD":
                    return new AccessBIN(null, null);
                case ".RDF":
                    return new AccessRDF(null, null);
                case ".CZIP":
                case ".ZIP":
                    return new AccessCZIP(null, null, null);
                default:
                    return null;
            }
        }

        // read an int on byte aligned boundaries in machine byte order
        public static int ReadInt(FileStream fs, int len)
        {
            byte[] b = new byte[len];
            // Big-endian; a short read throws EndOfStreamException rather than returning a partial
            // value.
            if (fs.Read(b, 0, len) < len)
                throw new EndOfStreamException();
            int val = 0;
            for (int i = 0; i < len; i++)
            {
                val <<= 8;
                val += b[i];
            }
            return val;
        }

        // read a string
        public static string ReadString(FileStream fs, int max)
        {
            byte[] b = new byte[max];
            // Only an empty read throws; after a partial read the unread tail stays zero and ends
            // the string there.
            if (fs.Read(b, 0, max) == 0)
                throw new EndOfStreamException();
            for (int i = 0; i < max; i++)
            {
                if (b[i] == 0 || b[i] == 255)
                {
                    max = i;
                    break;
                }
            }
            return Encoding.ASCII.GetString(b, 0, max);
        }

        // extract version prefix: returns starting at first UC digit from UC/Lc character string
        public static string VersionBase(string version)
        {
            if (version.Length == 0 || version[0] == 'D')   // "De"?
                return version = "";

            int i;

            for (i = 0; i < version.Length; i++)             // skip alpha part
            {
                if (!char.IsLetter(version[i]))
                    break;
            }

            string v = version.Substring(i);
            // After the leading letters are dropped, cuts at the last digit, which goes with
            // everything after it: "v1BERD1.2" gives "1BERD1.".
            for (i = v.Length - 1; i > 0; i--)                 // skip alpha/numeric v part except first
            {
                if (char.IsNumber(v[i]))
                    break;
            }
            return v.Substring(0, i);   // beginning of input: v1BERD from v1BERD1.2 
        }

        // check string contents - digits only
        public static bool IsDigitsOnly(string str)
        {
            // An empty string counts as digits only.
            foreach (char c in str)
            {
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }
    }
}
