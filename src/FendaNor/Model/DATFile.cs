/*
 * Parses one fixed-layout binary weld log buffer into a DATFile holding a single weld record, box
 * details, a control ID and an account buffer. Create is the entry point. It reads each field at a
 * fixed byte offset through the big-endian helpers GetUInt32, GetInt16 and GetUInt16 and the text
 * helper GetText, and turns most values into display strings with units. The barcode text goes to
 * the instance method Fitting, which combines TheFittingName and TheFittingSize to build a fitting
 * name and size from the barcode digits. The manufacturer field sets a flag that changes both the
 * fitting name and how the trace area is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FendaNor.Common;
using System.Windows;

namespace FendaNor.Model
{
    /// <summary>
    /// Create builds a populated instance; the public constructor only sets placeholder values.
    /// </summary>
    public class DATFile
    {
        /// <summary>
        /// Create writes only Log[0], since recordNumber stays 1; the constructor allocates exactly
        /// one slot.
        /// </summary>
        public WeldRecord[] Log;

        public BoxRecord Box;

        public String CTL_ID;

        /// <summary>
        /// Create never writes Account, so it stays the 28 zero bytes set by the constructor unless
        /// a caller fills it.
        /// </summary>
        public Byte[] Account;

        /// <summary>
        /// Allocates one empty WeldRecord so Create can assign into Log[0] directly, plus a
        /// BoxRecord for the box fields.
        /// </summary>
        public DATFile()
        {
            this.Log = new WeldRecord[1];
            this.Log[0] = new WeldRecord();
            this.Box = new BoxRecord();
            this.CTL_ID = "";
            this.Account = new Byte[28];
        }

        /// <summary>
        /// Reads 4 bytes at offset and reverses them before BitConverter, which decodes in host
        /// byte order, so on a little-endian host this yields a big-endian value. Example: bytes 00
        /// 00 01 F4 reverse to F4 01 00 00 and give 500. If fewer than 4 bytes remain at offset,
        /// BitConverter throws.
        /// </summary>
        static UInt32 GetUInt32(Byte[] buffer, Int32 offset)
               => BitConverter.ToUInt32(buffer.Skip(offset).Take(4).Reverse().ToArray(), 0);

        /// <summary>
        /// Same reversal as GetUInt32 for a signed 2-byte value, so bytes FF 9C give -100.
        /// </summary>
        static Int16 GetInt16(Byte[] buffer, Int32 offset)
               => BitConverter.ToInt16(buffer.Skip(offset).Take(2).Reverse().ToArray(), 0);

        /// <summary>
        /// Unsigned 2-byte version; bytes FF 9C give 65436 here.
        /// </summary>
        static UInt16 GetUInt16(Byte[] buffer, Int32 offset)
               => BitConverter.ToUInt16(buffer.Skip(offset).Take(2).Reverse().ToArray(), 0);

        /// <summary>
        /// Returns up to length bytes at offset as trimmed ASCII. It returns "-" when nothing is
        /// left after stripping zero bytes at both ends, or when every remaining byte is in
        /// emptyCharacters. Zero bytes inside the text are kept. A null emptyCharacters skips the
        /// second test. A range past the buffer end just yields fewer bytes, down to "-".
        /// </summary>
        static String GetText(Byte[] buffer, Int32 offset, Int32 length, Byte[] emptyCharacters)
        {
            var txt = buffer.Skip(offset).Take(length).ToArray();
            if (!(txt is null))
            {
                // Strips leading 0x00 bytes one at a time, so a field of only zeros ends as an
                // empty array.
                while (txt.Length != 0 && txt.FirstOrDefault() == 0x00)
                {
                    txt = txt.Skip(1).ToArray();
                }
                // Then strips trailing 0x00 bytes, so text padded with zeros on either side
                // decodes without them.
                while (txt.Length != 0 && txt.LastOrDefault() == 0x00)
                {
                    txt = txt.Take(txt.Length - 1).ToArray();
                }
            }
    
            if (txt.Length == 0)
            {
                return "-";
            }

            // Example: five spaces with emptyCharacters {0x00, 0x20} return "-" rather than an
            // empty trimmed string.
            if (emptyCharacters != null && txt.All(a => emptyCharacters.Contains(a)))
            {
                return "-";
            }

            return Encoding.ASCII.GetString(txt.ToArray()).Trim();
        }

        /// <summary>
        /// Parses Buffer into a new DATFile. Direct indexing reaches offset 0x3FF, so Buffer must
        /// hold at least 0x400 bytes or an exception is thrown. Fields from 0x400 on are read
        /// through GetText or Skip/Take and become "-" or 0 when the buffer ends early. The
        /// manufacturer flag must be set before the fitting and trace steps, because both read it.
        /// </summary>
        public static DATFile Create(Byte[] Buffer)
        {
            DATFile dat = new DATFile();

            int offset;

            var labelProvider = new LabelsProvider();

            // Fixed at 1, so every write below targets Log[0].
            int recordNumber = 1;

            bool isSabug = false;

            offset = 0x04;
            // Weld number and record number are big-endian 32-bit values at 0x04 and 0x08; bytes
            // 0x00 to 0x03 are not read.
            dat.Log[recordNumber - 1].WeldNumber = (int)GetUInt32(Buffer, offset);

            offset = 0x08;
            dat.Log[recordNumber - 1].RecordNumber = GetUInt32(Buffer, offset);

            offset = 0x0c;
            // Stored in thousandths: a raw 1500 becomes "1.5 Ohms". Energy at 0x10 uses the same
            // scale.
            dat.Log[recordNumber - 1].fitting_resistance = String.Format("{0} Ohms", GetUInt32(Buffer, offset) / 1000.0);

            offset = 0x10;
            dat.Log[recordNumber - 1].WeldEnergy = String.Format("{0} kJ", GetUInt32(Buffer, offset) / 1000.0);

            offset = 0x14;
            // Signed tenths, so a raw -100 (bytes FF 9C) gives "-10 °C".
            dat.Log[recordNumber - 1].ambient = String.Format("{0} °C", GetInt16(Buffer, offset) / 10.0);


            // Voltage is in tenths with one decimal forced: 2300 gives "230.0 V". The two times
            // that follow are whole seconds, unscaled.
            offset = 0x16; dat.Log[recordNumber-1].WeldingVoltage = String.Format("{0:0.0} V", GetUInt16(Buffer, offset) / 10.0);
            offset = 0x18; dat.Log[recordNumber-1].WeldingTime = String.Format("{0} s", GetUInt16(Buffer, offset));
            offset = 0x1A; dat.Log[recordNumber-1].ActualWeldingTime = String.Format("{0} s", GetUInt16(Buffer, offset));

            // Date and time are single raw bytes stored as they are, with no validation and no
            // century added.
            offset = 0x1C; dat.Log[recordNumber-1].year = Buffer[offset];
            offset = 0x1D; dat.Log[recordNumber-1].month = Buffer[offset];
            offset = 0x1E; dat.Log[recordNumber-1].day = Buffer[offset];
                           
            offset = 0x1F; dat.Log[recordNumber-1].hour = Buffer[offset];
            offset = 0x20; dat.Log[recordNumber-1].minute = Buffer[offset];
            offset = 0x21; dat.Log[recordNumber-1].second = Buffer[offset];
                           
         
            offset = 0x22;
            // Maps the status byte to a label. GetLabelTranslation receives a key and English text
            // for it, while code 0x10 and unlisted values get fixed English strings.
            switch (Buffer[offset])
            {
                case 0x00: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LWeldComplete", "Weld complete"); break;
                case 0x05: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LLowVolt", "Voltage low"); break;
                case 0x06: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LHighVolt", "Voltage high"); break;
                case 0x07: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LExcessOutputVoltage", "Excess output voltage"); break;
                case 0x08: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LFittingDisconnected", "Fitting disconnected"); break;
                case 0x09: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LLowCurr", "Low current"); break;
                case 0x0B: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LStopBtnPress", "Stop button pressed"); break;
                case 0x0C: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LStuckButton", "Stuck button"); break;
                case 0x10: dat.Log[recordNumber-1].status = "Power relay failure"; break;
                case 0x11: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LCurrentSurge", "Current surge"); break;
                case 0x7f: dat.Log[recordNumber-1].status = labelProvider.GetLabelTranslation("LPowerFailed", "Power failure"); break;
                default: dat.Log[recordNumber-1].status = "Undefined error"; break;
            }

            // Only exactly 0x01 counts as Yes; any other value, including 0xFF, gives No.
            offset = 0x23; dat.Log[recordNumber-1].scraped = Buffer[offset] == 0x01 ? "Yes" : "No";
            offset = 0x24; dat.Log[recordNumber-1].clamped = Buffer[offset] == 0x01 ? "Yes" : "No";

            offset = 0x25;
            // Compares the whole byte against single values rather than testing bit flags, so a
            // combined value such as 0x0C falls through to Unknown.
            Decimal b = Convert.ToDecimal(Buffer[offset]);
            if (b == 0x10)
            {
                dat.Log[recordNumber-1].ECU_Capabilities = "Manual";
            }
            else if (b == 0x08)
            {
                dat.Log[recordNumber-1].ECU_Capabilities = "Barcode";
            }
            else if (b == 0x04)
            {
                dat.Log[recordNumber-1].ECU_Capabilities = "Fusamatic";
            }
            else if (b == 0x02)
            {
                dat.Log[recordNumber-1].ECU_Capabilities = "Easi-Grip";
            }
            else
            {
                dat.Log[recordNumber-1].ECU_Capabilities = "Unknown";
            }


            offset = 0x27;
            // Operator, location and job reference are fixed-width, zero-padded text; a field of
            // only zeros becomes "-" before RemoveInvalidChars.
            dat.Log[recordNumber-1].Operator = GetText(Buffer, offset, 16, new Byte[] { 0x00 }).RemoveInvalidChars();

            offset = 0x38;
            dat.Log[recordNumber-1].Location = GetText(Buffer, offset, 17, new Byte[] { 0x00 }).RemoveInvalidChars();

            offset = 0x49;
            dat.Log[recordNumber-1].JobRef = GetText(Buffer, offset, 17, new Byte[] { 0x00 }).RemoveInvalidChars();

            offset = 0x5A;
            // Spaces also count as blank here, so a manufacturer field of spaces gives "-".
            dat.Log[recordNumber - 1].Manufacturer = GetText(Buffer, offset, 5, new Byte[] { 0x00, 0x20 }).RemoveInvalidChars();

            // isSabug is true only on an exact match of the trimmed text. It selects the name in
            // TheFittingName and the trace layout below.
            isSabug = dat.Log[recordNumber - 1].Manufacturer == "SABUG";


            offset = 0x65;
            var barcode = GetText(Buffer, offset, 24, new Byte[] { 0x00 }).RemoveInvalidChars();
            // Covers RemoveInvalidChars returning empty, so Barcode always ends up as text or "-".
            dat.Log[recordNumber - 1].Barcode = string.IsNullOrEmpty(barcode) ? "-" : barcode;
            // Fitting parses barcode characters with int.Parse, and a non-digit at a parsed
            // position throws. This catch records "?" for the fitting instead of failing the whole
            // file.
            try
            {
                if (dat.Log[recordNumber - 1].Barcode == "-")
                {
                    dat.Log[recordNumber - 1].Fitting = "-";
                }
                else
                {
                    dat.Log[recordNumber - 1].Fitting = dat.Fitting(dat.Log[recordNumber - 1].Barcode, isSabug);
                }
            }
            catch (Exception)
            {
                dat.Log[recordNumber-1].Fitting = "?";
            }

            // Base offset of the trace area; both branches below start from here.
            offset = 0x7E;

            // When flagged, the trace area holds five signed 16-bit values in hundredths starting
            // at 0x7E + 0x52 = 0xD0, joined with spaces into Trace[2]. Example: 1234 gives
            // "12.34V". The "#.00" format puts no digit before the point, so 50 gives ".50V".
            if (isSabug)
            {
                offset += 0x52;
                String strTrace = "";

                String[] normTrace = new string[5];
                for (int i = 0; i < 5; i++)
                {
                    normTrace[i] = Math.Round(GetInt16(Buffer, (offset + (2 * i))) / 100.0, 2).ToString("#.00") + "V";
                }

                strTrace = String.Join(" ", normTrace);
                dat.Log[recordNumber - 1].Trace[0] = "-";
                dat.Log[recordNumber - 1].Trace[1] = "-";
                dat.Log[recordNumber - 1].Trace[2] = strTrace;
            }
            else
            {
                // Otherwise there are three 40-byte text entries at 0x7E, 0xA7 and 0xD0, spaced
                // 0x29 bytes apart. An entry whose first byte is 0x00 or a space becomes "-"
                // without the rest being read.
                int index = 0;
                for (; index < 3; index++)
                {
                    if (Buffer[offset] == 0x00 || Buffer[offset] == 0x20)
                    {
                        dat.Log[recordNumber - 1].Trace[index] = "-";
                    }
                    else
                    {
                        dat.Log[recordNumber - 1].Trace[index] = GetText(Buffer, offset, 40, null).RemoveInvalidChars();
                    }
                    offset += 0x29;
                }
            }
            offset = 0xfa;
            // Cooling time is in seconds, and 0xFFFF means not available. Example: 3725 gives "1
            // hrs 2 mins" (3725/3600 = 1, 125/60 = 2, leftover seconds dropped), and 125 gives "2
            // mins 5 s".
            var coolingTime = GetUInt16(Buffer, offset);
            if (coolingTime == 0xffff)
            {
                dat.Log[recordNumber - 1].ActualCoolingTime = "N/A";
            }
            else if (coolingTime >= 3600)
            {
                dat.Log[recordNumber - 1].ActualCoolingTime = String.Format("{0} hrs {1} mins", coolingTime / 3600, (coolingTime % 3600) / 60);
            }
            else if (coolingTime >= 60)
            {
                dat.Log[recordNumber - 1].ActualCoolingTime = String.Format("{0} mins {1} s", coolingTime / 60, coolingTime % 60);
            }
            else
            {
                dat.Log[recordNumber - 1].ActualCoolingTime = String.Format("{0} s", coolingTime);
            }


            offset = 0xfc;
            // Requested time uses the same split but has no 0xFFFF case, so that value prints as
            // "18 hrs 12 mins".
            UInt16 requestedCoolingTime = GetUInt16(Buffer, offset);
            if (requestedCoolingTime >= 3600)
            {
                dat.Log[recordNumber-1].CoolingTime = String.Format("{0} hrs {1} mins", requestedCoolingTime / 3600, (requestedCoolingTime % 3600) / 60);
            }
            else if (requestedCoolingTime >= 60)
            {
                dat.Log[recordNumber-1].CoolingTime = String.Format("{0} mins {1} s", requestedCoolingTime / 60, requestedCoolingTime % 60);
            }
            else
            {
                dat.Log[recordNumber-1].CoolingTime = String.Format("{0} s", requestedCoolingTime);
            }

            offset = 0x3E6;
            // Latitude and longitude are each 11-byte text fields.
            dat.Log[recordNumber - 1].Latitude = GetText(Buffer, offset, 11, new Byte[] { 0x00 }).RemoveInvalidChars();

            offset = 0x3F1;
            dat.Log[recordNumber - 1].Longitude = GetText(Buffer, offset, 11, new Byte[] { 0x00 }).RemoveInvalidChars();

            // Drops a single leading '0' from the longitude, so "012.3456" becomes "12.3456"; a
            // second leading zero would stay.
            if (dat.Log[recordNumber - 1].Longitude.First() == '0')
            {
                dat.Log[recordNumber - 1].Longitude = dat.Log[recordNumber - 1].Longitude.Remove(0, 1);
            }

            Byte a, c;
            // Firmware major and minor bytes sit at 0x3FE and 0x3FF; both 0x00 or both 0xFF mean
            // no version.
            offset = 0x3FE;
            a = Buffer[offset];
            offset += 0x01;
            c = Buffer[offset];
            offset += 0x01;
            if (a.ToString("X2") == "00" && c.ToString("X2") == "00")
            {
                dat.Log[recordNumber-1].Firmware = "-";
            }
            else if (a.ToString("X2") == "FF" && c.ToString("X2") == "FF")
            {
                dat.Log[recordNumber-1].Firmware = "-";
            }
            else
            {
                // Major is shown in hex with leading zeros trimmed, minor as two hex digits: 0x01
                // and 0x05 give "v1.05", and 0x12 and 0x30 give "v12.30".
                dat.Log[recordNumber-1].Firmware = String.Format("v{0}.{1}", a.ToString("X2").TrimStart(new Char[] { '0' }), c.ToString("X2"));
            }

            offset = 0x3FC;
            Byte opbadge = Buffer[offset];
            offset += 0x01;
            // Badge type byte at 0x3FC: 0 and 255 both read as None, and other unlisted values as
            // Unknown.
            switch (opbadge)
            {
                case 0:
                    dat.Log[recordNumber-1].OpBadgeType = "None";
                    break;
                case 1:
                    dat.Log[recordNumber-1].OpBadgeType = "ValnoRen";
                    break;
                case 2:
                    dat.Log[recordNumber-1].OpBadgeType = "ISO";
                    break;
                case 255:
                    dat.Log[recordNumber-1].OpBadgeType = "None";
                    break;
                default:
                    dat.Log[recordNumber-1].OpBadgeType = "Unknown";
                    break;
            }

            offset = 0x400;

            // Treated as blank when all four bytes are 0x00, space or 0xFF; unlike most text
            // fields, it is not passed through RemoveInvalidChars.
            dat.Log[recordNumber - 1].BTIdent = GetText(Buffer, offset, 4, new Byte[] { 0x00, 0x20, 0xff });

            offset = 0x406;

            // The product code is a fixed "01-01-" prefix plus the first 3 bytes at 0x406. The
            // serial number reads 10 bytes from the same offset, so it begins with those same 3
            // bytes.
            dat.Box.ProductCode = String.Format("01-01-{0}", GetText(Buffer, offset, 3, new Byte[] { 0x00 })).RemoveInvalidChars();

            dat.Box.SerialNumber = GetText(Buffer, offset, 10, new Byte[] { 0x00 }).RemoveInvalidChars();

            offset = 0x412;
            // FirstOrDefault yields 0 when the offset lies beyond the buffer, so these calibration
            // reads don't throw on a short buffer.
            Byte calibrationDueYear = Buffer.Skip(offset).Take(1).Reverse().FirstOrDefault();
            dat.Box.CaliYear = calibrationDueYear;

            offset = 0x413;
            Byte calibrationDueMonth = Buffer.Skip(offset).Take(1).Reverse().FirstOrDefault();
            dat.Box.CaliMonth = calibrationDueMonth;

            offset = 0x414;
            Byte calibrationDueDay = Buffer.Skip(offset).Take(1).Reverse().FirstOrDefault();
            dat.Box.CaliDay = calibrationDueDay;


            // Two calibration dates are stored as year, month and day bytes, at 0x412 and at
            // 0x45B. If the first is all 0xFF, the second becomes the done date and CaliDue is not
            // assigned here.
            if (calibrationDueYear == 0xff && calibrationDueMonth == 0xff && calibrationDueDay == 0xff)
            {
                dat.Box.CaliDoneYear = Buffer.Skip(0x45B).Take(1).Reverse().FirstOrDefault();
                dat.Box.CaliDoneMonth = Buffer.Skip(0x45C).Take(1).Reverse().FirstOrDefault();
                dat.Box.CaliDoneDay = Buffer.Skip(0x45D).Take(1).Reverse().FirstOrDefault();

                dat.Box.CaliDone = String.Format("{0}/{1}/{2}", dat.Box.CaliDoneDay, dat.Box.CaliDoneMonth, dat.Box.CaliDoneYear);
            }
            else
            {
                byte tempCalibrationDueYear = Buffer.Skip(0x45B).Take(1).Reverse().FirstOrDefault();
                byte tempCalibrationDueMonth = Buffer.Skip(0x45C).Take(1).Reverse().FirstOrDefault();
                byte tempCalibrationDueDay = Buffer.Skip(0x45D).Take(1).Reverse().FirstOrDefault();

                // The second date counts only when it is neither all 0xFF nor all 0x00. Otherwise
                // the first date becomes the done date, the due fields are set to 1/1/1, and the
                // CaliDue string is not assigned.
                if (tempCalibrationDueYear != 0xff || tempCalibrationDueMonth != 0xff || tempCalibrationDueDay != 0xff) //Not empty
                {
                    if (tempCalibrationDueYear != 0x00 || tempCalibrationDueMonth != 0x00 || tempCalibrationDueDay != 0x00) //Not off
                    {
                        // Orders the two dates by year*365 + month*31 + day: the larger becomes
                        // due and the smaller done. Example: first 15/3/24 gives 8760+93+15 = 8868
                        // and second 15/3/23 gives 8503, so done is "15/3/23" and due is
                        // "15/3/24". Equal values take the else branch.
                        if ((((calibrationDueYear * 365) + (calibrationDueMonth * 31) + (calibrationDueDay)) >
                            (tempCalibrationDueYear * 365) + (tempCalibrationDueMonth * 31) + (tempCalibrationDueDay)))
                        {
                            dat.Box.CaliDoneYear = tempCalibrationDueYear;
                            dat.Box.CaliDoneMonth = tempCalibrationDueMonth;
                            dat.Box.CaliDoneDay = tempCalibrationDueDay;
                            dat.Box.CaliDone = String.Format("{0}/{1}/{2}", dat.Box.CaliDoneDay, dat.Box.CaliDoneMonth, dat.Box.CaliDoneYear);
                            dat.Box.CaliDue = String.Format("{0}/{1}/{2}", dat.Box.CaliDay, dat.Box.CaliMonth, dat.Box.CaliYear);
                        }
                        else
                        {
                            dat.Box.CaliDoneYear = calibrationDueYear;
                            dat.Box.CaliDoneMonth = calibrationDueMonth;
                            dat.Box.CaliDoneDay = calibrationDueDay;
                            dat.Box.CaliYear = tempCalibrationDueYear;
                            dat.Box.CaliMonth = tempCalibrationDueMonth;
                            dat.Box.CaliDay = tempCalibrationDueDay;
                            dat.Box.CaliDone = String.Format("{0}/{1}/{2}", dat.Box.CaliDoneDay, dat.Box.CaliDoneMonth, dat.Box.CaliDoneYear);
                            dat.Box.CaliDue = String.Format("{0}/{1}/{2}", dat.Box.CaliDay, dat.Box.CaliMonth, dat.Box.CaliYear);
                        }
                    }
                    else
                    {
                        dat.Box.CaliDoneYear = calibrationDueYear;
                        dat.Box.CaliDoneMonth = calibrationDueMonth;
                        dat.Box.CaliDoneDay = calibrationDueDay;
                        dat.Box.CaliYear = 0x01;
                        dat.Box.CaliMonth = 0x01;
                        dat.Box.CaliDay = 0x01;
                        dat.Box.CaliDone = String.Format("{0}/{1}/{2}", dat.Box.CaliDoneDay, dat.Box.CaliDoneMonth, dat.Box.CaliDoneYear);
                    }
                }
                else
                {
                    dat.Box.CaliDoneYear = calibrationDueYear;
                    dat.Box.CaliDoneMonth = calibrationDueMonth;
                    dat.Box.CaliDoneDay = calibrationDueDay;
                    dat.Box.CaliYear = 0x01;
                    dat.Box.CaliMonth = 0x01;
                    dat.Box.CaliDay = 0x01;
                    dat.Box.CaliDone = String.Format("{0}/{1}/{2}", dat.Box.CaliDoneDay, dat.Box.CaliDoneMonth, dat.Box.CaliDoneYear);
                }
            }

            offset = 0x415;
            dat.Box.owner1 = GetText(Buffer, offset, 16, new Byte[] { 0x00, 0xff }).RemoveInvalidChars();

            offset = 0x426;
            dat.Box.owner2 = GetText(Buffer, offset, 16, new Byte[] { 0x00 }).RemoveInvalidChars();

            offset = 0x437;
            // With emptyCharacters null, only a field of zero bytes gives "-".
            dat.CTL_ID = GetText(Buffer, offset, 8, null).RemoveInvalidChars();

            return dat;
        }

        /// <summary>
        /// Derives a fitting index from the first two barcode digits, then joins TheFittingName and
        /// TheFittingSize with a comma. A first digit of 9 gives 90 plus the second digit, so
        /// barcode "95..." gives 95, "Coupler". First digits 0, 3 and 6 give 0, 1 and 2, and any
        /// other digit leaves 0. A barcode that doesn't start with a digit returns "-".
        /// </summary>
        private String Fitting(String barcode, bool isSabug)
        {
            String FittingName = String.Empty;
            Regex rgx = new Regex("^[0-9]");

            if (rgx.IsMatch(barcode))
            {
                int FittingIndex = 0;

                int x = -1;
                if (!String.IsNullOrEmpty(barcode) && barcode.Length > 0)
                {
                    x = Math.Abs(int.Parse(barcode.Substring(0, 1)));

                    //Single out the first digit
                    while (x >= 10)
                    {
                        x = x / 10;
                    }
                }

                int y = -1;
                if (!String.IsNullOrEmpty(barcode) && barcode.Length > 0)
                {
                    // A one-character barcode leaves y at -1, so a leading 9 gives index 89, which
                    // TheFittingName maps to an empty name.
                    if (barcode.Length > 1)
                    {
                        y = Math.Abs(int.Parse(barcode.Substring(1, 1)));

                        //Single out the first (and only) digit
                        while (y >= 10)
                        {
                            y = y / 10;
                        }
                    }
                }

                if (x == 9)
                {
                    FittingIndex = 90 + y;
                }
                else if (x == 0)
                {
                    FittingIndex = 0;
                }
                else if (x == 3)
                {
                    FittingIndex = 1;
                }
                else if (x == 6)
                {
                    FittingIndex = 2;
                }

                FittingName = TheFittingName(FittingIndex, isSabug) + ", " + TheFittingSize(FittingIndex, barcode);
            }
            else
            {
                FittingName = "-";
            }

            return FittingName;

        }

        /// <summary>
        /// The flag overrides the index and returns "Ring". Indices without a case return an empty
        /// string.
        /// </summary>
        private String TheFittingName(int FittingType, bool isSabug)
        {
            String FittingName = String.Empty;

            if (isSabug)
            {
                FittingName = "Ring";
                return FittingName;
            }

            switch (FittingType)
            {
                case 0x00: FittingName = "Tapping Saddle"; break;
                case 0x01: FittingName = "Mono Coupler"; break;
                case 0x02: FittingName = "Single Socket"; break;
                case 0x5a: FittingName = "Flip-Flop Box"; break;
                case 0x5b: FittingName = "Raytrans"; break;
                case 0x5c: FittingName = "(TDW) Tapping Tee"; break;
                case 0x5d: FittingName = "Reduction"; break;
                case 0x5e: FittingName = "T/Tee"; break;
                case 0x5f: FittingName = "Coupler"; break;
                case 0x60: FittingName = "Single Socket"; break;
                case 0x61: FittingName = "Tee"; break;
                case 0x62: FittingName = "Elbow"; break;
                case 0x63: FittingName = "Error"; break;
            }

            return FittingName;
        }

        /// <summary>
        /// When the barcode is longer than 10 characters, the digits at positions 8, 9 and 10 form
        /// a three-digit number. Otherwise each digit stays -1 and size comes out as -111.
        /// </summary>
        private String TheFittingSize(int FittingType, string barcode)
        {
            string result = null;

            int a = -1;
            int b = -1;
            int c = -1;

            if (barcode.Length > 10)
            {
                a = Math.Abs(int.Parse(barcode.Substring(8, 1)));
                while (a >= 10)
                {
                    a /= 10;
                }

                b = Math.Abs(int.Parse(barcode.Substring(9, 1)));

                while (b >= 10)
                {
                    b /= 10;
                }

                c = Math.Abs(int.Parse(barcode.Substring(10, 1)));

                while (c >= 10)
                {
                    c /= 10;
                }
            }
            // Has 31 entries, so size % 31 always indexes within it.
            String[] ISO_Sizes = { "20mm", "25mm", "32mm", "40mm", "50mm", "63mm", "75mm", "90mm", "110mm", "125mm",
                                        "140mm", "160mm", "180mm", "200mm", "225mm", "250mm", "315mm", "Error", "Error",
                                        "½\" CTS", "1 CTS", "1 ¼\" CTS", "½\" IPS", "¾\" IPS", "1\" IPS", "1 ¼\" IPS",
                                        "2\" IPS", "3\" IPS", "4\" IPS", "6\" IPS", "8\" IPS" };

            var size = a * 100 + b * 10 + c;

            // Reductions and T/Tees pack two table indices into the number: 40 gives
            // ISO_Sizes[40/31 = 1] and ISO_Sizes[40%31 = 9], "25mm x 125mm".
            if (FittingType == 0x5d || FittingType == 0x5e)
            {
                result = ISO_Sizes[size / 31] + " x " + ISO_Sizes[size % 31];
            }
            else if (size < 800)
            {
                result = size + "mm";
            }
            else
            {
                // From 800 up, a is 8 or 9, and (a - 8) * 10 + b gives whole inches while c picks
                // the fraction and IPS or CTS. Example: digits 8, 2, 3 give 2 and case 3, so 2 ½"
                // IPS; digits 9, 1, 5 give 11 and 11" CTS.
                size = (a - 8) * 10 + b;
                switch (c)
                {
                    case 0: result = size + "\" IPS"; break;
                    case 1: result = size + " ¼\" IPS"; break;
                    case 2: result = size + " ⅜\" IPS"; break;
                    case 3: result = size + " ½\" IPS"; break;
                    case 4: result = size + " ¾\" IPS"; break;
                    case 5: result = size + "\" CTS"; break;
                    case 6: result = size + " ¼\" CTS"; break;
                    case 7: result = size + " ⅜\" CTS"; break;
                    case 8: result = size + " ½\" CTS"; break;
                    case 9: result = size + " ¾\" CTS"; break;
                    default: result = size.ToString(); break;
                }
            }
            return result;
        }

        /// <summary>
        /// Keys are fitting indices matching the cases in TheFittingName's switch, with decimal
        /// values in the trailing comments, plus 0x3d to 0x3f.
        /// </summary>
        public static Dictionary<UInt32, String> FittingTypes = new Dictionary<UInt32, String>
        {
            {0x3d, "Tapping T"}, //61
            {0x3e, "MF Coupler"}, //62
            {0x3f, "Single Socket"}, //63
            {0x5a, "??????"}, //90
            {0x5b, "Raytrans"}, //91
            {0x5c, "TDW Tapping T"}, //92
            {0x5d, "Reduction"}, //93
            {0x5e, "Tapping T"}, //94
            {0x5f, "Coupler"}, //95
            {0x60, "Single Socket"}, //96
            {0x61, "Tee"}, //97
            {0x62, "Elbow"}, // 98
            {0x63, "ERROR"}
        };

        /// <summary>
        /// Keys 0x00 to 0x1e follow the same order as ISO_Sizes in TheFittingSize, written with
        /// ASCII fractions, plus an extra ERR entry at 0x1f.
        /// </summary>
        public static Dictionary<UInt32, String> FittingSizes = new Dictionary<UInt32, String>
        {
            { 0x00, "20mm"},
            { 0x01, "25mm"},
            { 0x02, "32mm"},
            { 0x03, "40mm"},
            { 0x04, "50mm"},
            { 0x05, "63mm"},
            { 0x06, "75mm"},
            { 0x07, "90mm"},
            { 0x08, "110mm"},
            { 0x09, "125mm"},
            { 0x0a, "140mm"},
            { 0x0b, "160mm"},
            { 0x0c, "180mm"},
            { 0x0d, "200mm"},
            { 0x0e, "225mm"},
            { 0x0f, "250mm"},
            { 0x10, "315mm"},
            { 0x11, "ERR"},
            { 0x12, "ERR"},
            { 0x13, "1/2 CTS"},
            { 0x14, "1 CTS"},
            { 0x15, "1 1/4 CTS"},
            { 0x16, "1/2 IPS"},
            { 0x17, "3/4 IPS"},
            { 0x18, "1 IPS"},
            { 0x19, "1 1/4 IPS"},
            { 0x1a, "2 IPS"},
            { 0x1b, "3 IPS"},
            { 0x1c, "4 IPS"},
            { 0x1d, "6 IPS"},
            { 0x1e, "8 IPS"},
            { 0x1f, "ERR"},
        };

        /// <summary>
        /// Keys 0 to 9 follow the order of the c digit switch in TheFittingSize: 0 to 4 are IPS
        /// fractions and 5 to 9 are CTS fractions.
        /// </summary>
        public static Dictionary<UInt32, String> SubunitList = new Dictionary<UInt32, String>
        {
            {0x00, "in IPS"},
            {0x01, "1/4in IPS"},
            {0x02, "3/8in IPS"},
            {0x03, "1/2in IPS"},
            {0x04, "3/4in IPS"},
            {0x05, "in CTS"},
            {0x06, "1/4in CTS"},
            {0x07, "3/8in CTS"},
            {0x08, "1/2 in CTS"},
            {0x09, "3/4in CTS"}
        };
    }
}
