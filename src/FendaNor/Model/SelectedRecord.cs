/*
 * Keeps the current record selection as static, process-wide state that any code can read without
 * holding an instance. Setting SeqNo raises OnRecordSelected, so handlers see only the other
 * values assigned before it. SeqNo_Silent writes the same field without raising anything.
 */
using FendaNor.Common;
using System;

namespace FendaNor.Model
{
    public class SelectedRecord
    {
        #region -Public Events-

        /// <summary>
        /// Raised with a null sender and empty args, so handlers must read the new selection from
        /// the static properties.
        /// </summary>
        public static event EventHandler<System.EventArgs> OnRecordSelected;
        
        #endregion

        #region - Public Properties -

        private static int _SeqNo;
        public static int SeqNo
        {
            get { return _SeqNo; }
            set
            {
                _SeqNo = value;
                // Fires on every assignment, even when the value is unchanged.
                if (OnRecordSelected != null) { OnRecordSelected(null, EventArgs.Empty); }
            }
        }

        private static DBTable _DBTable;
        public static DBTable DBTable
        {
            get { return _DBTable; }
            set { if (_DBTable != value) { _DBTable = value; } }
        }

        private static string _SerialNumber;
        public static string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }

        private static int _WeldNumber;
        public static int WeldNumber
        {
            get { return _WeldNumber; }
            set { _WeldNumber = value; }
        }

        private static string _SourceFile;
        public static string SourceFile
        {
            get { return _SourceFile; }
            set { _SourceFile = value; }
        }

        public static int SeqNo_Silent
        {
            get { return _SeqNo; }
            set { _SeqNo = value; }
        }


        #endregion
    }
}
