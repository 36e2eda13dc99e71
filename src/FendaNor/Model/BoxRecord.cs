/*
 * Plain record with public fields and no logic, holding one box's identity, calibration dates, raw
 * calibration readings, supply limits and firmware identifier for other code to fill and read.
 */
using System;

using System.IO.Ports;

namespace FendaNor.Model
{
    public class BoxRecord
    {
        public byte dummy0, dummy1, dummy2;
        public string ProductCode;
        public string SerialNumber;
        ///Calibration year,month and day are in BCD
        public byte CaliYear, CaliMonth, CaliDay;
        /// <summary>
        /// Calibration Date in BCD
        /// </summary>
        public string CaliDue;
        /// <summary>
        /// Allocated at 17 bytes when the object is created. Code copying into it must stay within
        /// that length, though the public field can be replaced by an array of any length.
        /// </summary>
        public byte[] TestedBy = new byte[17];
        public string owner1;
        public string owner2;
        public int weld;
        public int Raw160Ohms;
        public int Raw039Ohms;
        public int Raw016Ohms;
        public int Raw004Ohms;
        public int Times01Lead;
        public int Times04Lead;
        public int Times10Lead;
        public int Times40Lead;
        public int ADC5Amp40Volt;
        public int ADC50Amp40Volt;
        public Int16 Volts5Amp40Volt;
        public Int16 Volts50Amp40Volt;
        public Int16 Amps5Amp40Volt;
        public Int16 Amps50Amp40Volt;
        public int ADC5Amp80Volt;
        public int ADC50Amp80Volt;
        public Int16 Amps5Amp80Volt;
        public Int16 Amps50Amp80Volt;
        public Int16 Volts5Amp80Volt;
        public Int16 Volts50Amp80Volt;
        public int RawSupply;
        public Int16 supply_entered;
        public Int16 SupplyLow;
        public Int16 SupplyHigh;
        /// <summary>
        /// Firmware identifier buffer, fixed at 9 bytes on creation and kept as raw bytes rather
        /// than as a string.
        /// </summary>
        public byte[] BoxFWVerID = new byte[9];
        public Int16 timer;
        public byte dummy3, dummy4, dummy5, dummy6;

        //Certification feature
        public byte FirstWeldFlag;
        public byte FirstWeldDay;
        public byte FirstWeldMonth;
        public byte FirstWeldYear;

        /// <summary>
        /// Calibration done year,month and day are in BCD
        /// </summary>
        public byte CaliDoneYear { get; internal set; }
        /// <summary>
        /// The done-date parts have internal setters, unlike the public date fields above, so only
        /// code in this assembly can set them; in BCD a byte 0x25 stands for 25.
        /// </summary>
        public byte CaliDoneMonth { get; internal set; }
        public byte CaliDoneDay { get; internal set; }

        /// <summary>
        /// Calibration Done date in BCD
        /// </summary>
        public string CaliDone { get; internal set; }
        public byte CalibrationPeriod;
    }
}
