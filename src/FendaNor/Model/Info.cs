/*
 * Holds one snapshot of readings and settings as change-notifying properties: four DVM currents
 * and four DVM voltages as doubles; four ADC currents, four Lead and four Ohms values and a raw
 * supply count as longs; and the entered supply value, its two limits and a timer as ints. Every
 * setter writes its backing field and calls OnPropertyChanged from BaseModel only when the new
 * value differs from the stored one. No property reads or derives from another, and the class
 * enforces no ranges.
 */
using FendaNor.Common;

namespace FendaNor.Model
{
    /// <summary>
    /// Members numbered 1 to 4 are separate fields with identical setters, so writing one index
    /// never touches the others.
    /// </summary>
    public class Info:BaseModel
    {
        private double _DVMCurrent1;

        public double DVMCurrent1
        {
            get { return _DVMCurrent1; }
            // The inequality guard suppresses notifications for repeated identical writes; because
            // NaN never equals itself, assigning NaN to a double property raises a notification on
            // every write.
            set { if (_DVMCurrent1 != value) { _DVMCurrent1 = value; OnPropertyChanged(() => DVMCurrent1); } }
        }

        private double _DVMCurrent2;

        public double DVMCurrent2
        {
            get { return _DVMCurrent2; }
            set { if (_DVMCurrent2 != value) { _DVMCurrent2 = value; OnPropertyChanged(() => DVMCurrent2); } }
        }

        private double _DVMCurrent3;

        public double DVMCurrent3
        {
            get { return _DVMCurrent3; }
            set { if (_DVMCurrent3 != value) { _DVMCurrent3 = value; OnPropertyChanged(() => DVMCurrent3); } }
        }

        private double _DVMCurrent4;

        public double DVMCurrent4
        {
            get { return _DVMCurrent4; }
            set { if (_DVMCurrent4 != value) { _DVMCurrent4 = value; OnPropertyChanged(() => DVMCurrent4); } }
        }

        private double _DVMVolt1;

        public double DVMVolt1
        {
            get { return _DVMVolt1; }
            set { if (_DVMVolt1 != value) { _DVMVolt1 = value; OnPropertyChanged(() => DVMVolt1); } }
        }

        private double _DVMVolt2;

        public double DVMVolt2
        {
            get { return _DVMVolt2; }
            set { if (_DVMVolt2 != value) { _DVMVolt2 = value; OnPropertyChanged(() => DVMVolt2); } }
        }

        private double _DVMVolt3;

        public double DVMVolt3
        {
            get { return _DVMVolt3; }
            set { if (_DVMVolt3 != value) { _DVMVolt3 = value; OnPropertyChanged(() => DVMVolt3); } }
        }

        private double _DVMVolt4;

        public double DVMVolt4
        {
            get { return _DVMVolt4; }
            set { if (_DVMVolt4 != value) { _DVMVolt4 = value; OnPropertyChanged(() => DVMVolt4); } }
        }

        /// <summary>
        /// ADC currents are whole-number longs, unlike the double DVM values; this class does no
        /// conversion between the two groups.
        /// </summary>
        private long _ADCCurrent1;

        public long ADCCurrent1
        {
            get { return _ADCCurrent1; }
            set { if (_ADCCurrent1 != value) { _ADCCurrent1 = value; OnPropertyChanged(() => ADCCurrent1); } }
        }

        private long _ADCCurrent2;

        public long ADCCurrent2
        {
            get { return _ADCCurrent2; }
            set { if (_ADCCurrent2 != value) { _ADCCurrent2 = value; OnPropertyChanged(() => ADCCurrent2); } }
        }

        private long _ADCCurrent3;

        public long ADCCurrent3
        {
            get { return _ADCCurrent3; }
            set { if (_ADCCurrent3 != value) { _ADCCurrent3 = value; OnPropertyChanged(() => ADCCurrent3); } }
        }

        private long _ADCCurrent4;

        public long ADCCurrent4
        {
            get { return _ADCCurrent4; }
            set { if (_ADCCurrent4 != value) { _ADCCurrent4 = value; OnPropertyChanged(() => ADCCurrent4); } }
        }

        /// <summary>
        /// SupplyRaw is a long like the ADC values, while the entered value and both limits are
        /// ints; nothing here compares SupplyRaw against the limits.
        /// </summary>
        private long _SupplyRaw;

        public long SupplyRaw
        {
            get { return _SupplyRaw; }
            set { if (_SupplyRaw != value) { _SupplyRaw = value; OnPropertyChanged(() => SupplyRaw); } }
        }

        private int _SupplyEntered;

        public int SupplyEntered
        {
            get { return _SupplyEntered; }
            set { if (_SupplyEntered != value) { _SupplyEntered = value; OnPropertyChanged(() => SupplyEntered); } }
        }

        /// <summary>
        /// No check keeps SupplyLowlimit at or below SupplyHighLimit. Each limit is set and
        /// notified on its own, so while both are being updated a listener can see an inverted
        /// pair.
        /// </summary>
        private int _SupplyLowlimit;

        public int SupplyLowlimit
        {
            get { return _SupplyLowlimit; }
            set { if (_SupplyLowlimit != value) { _SupplyLowlimit = value; OnPropertyChanged(() => SupplyLowlimit); } }
        }

        private int _SupplyHighLimit;

        public int SupplyHighLimit
        {
            get { return _SupplyHighLimit; }
            set { if (_SupplyHighLimit != value) { _SupplyHighLimit = value; OnPropertyChanged(() => SupplyHighLimit); } }
        }

        /// <summary>
        /// Timer does not count by itself; it changes only when a caller assigns it, with the same
        /// notify-on-change rule.
        /// </summary>
        private int _Timer;

        public int Timer
        {
            get { return _Timer; }
            set { if (_Timer != value) { _Timer = value; OnPropertyChanged(() => Timer); } }
        }

        /// <summary>
        /// Lead values are plain longs per index, and Ohms values are not derived from them or from
        /// any other property here.
        /// </summary>
        private long _Lead1;

        public long Lead1
        {
            get { return _Lead1; }
            set { if (_Lead1 != value) { _Lead1 = value; OnPropertyChanged(() => Lead1); } }
        }

        private long _Lead2;

        public long Lead2
        {
            get { return _Lead2; }
            set { if (_Lead2 != value) { _Lead2 = value; OnPropertyChanged(() => Lead2); } }
        }

        private long _Lead3;

        public long Lead3
        {
            get { return _Lead3; }
            set { if (_Lead3 != value) { _Lead3 = value; OnPropertyChanged(() => Lead3); } }
        }

        private long _Lead4;

        public long Lead4
        {
            get { return _Lead4; }
            set { if (_Lead4 != value) { _Lead4 = value; OnPropertyChanged(() => Lead4); } }
        }

        private long _Ohms1;

        public long Ohms1
        {
            get { return _Ohms1; }
            set { if (_Ohms1 != value) { _Ohms1 = value; OnPropertyChanged(() => Ohms1); } }
        }

        private long _Ohms2;

        public long Ohms2
        {
            get { return _Ohms2; }
            set { if (_Ohms2 != value) { _Ohms2 = value; OnPropertyChanged(() => Ohms2); } }
        }

        private long _Ohms3;

        public long Ohms3
        {
            get { return _Ohms3; }
            set { if (_Ohms3 != value) { _Ohms3 = value; OnPropertyChanged(() => Ohms3); } }
        }

        private long _Ohms4;

        public long Ohms4
        {
            get { return _Ohms4; }
            set { if (_Ohms4 != value) { _Ohms4 = value; OnPropertyChanged(() => Ohms4); } }
        }

    }
}
