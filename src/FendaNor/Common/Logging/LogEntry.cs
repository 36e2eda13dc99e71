using System;

namespace FendaNor.Common.Logging
{

    /// <summary>
    /// Represents a log entry to be appended to the log file
    /// </summary>
    public class LogEntry
    {
        #region Constants

        /// <summary>
        /// The default format for printing this log entry
        /// </summary>
        public const string DEFAULT_FORMAT = "[{0:yyyy-MM-dd HH:mm:ss.fff}] | {1} | {2} | {3} | {4} ";

        #endregion

        #region Fields


        #region Format

        /// <summary>
        /// Represents the format in which this <see cref="LogEntry"/> is printed
        /// </summary>
        private string _Format = "[{0:yyyy-MM-dd HH:mm:ss.fff}] | {1} | {2} | {3} | {4} ";

        /// <summary>
        /// Gets/sets the format in which this <see cref="LogEntry"/> is printed
        /// </summary>
        public string Format
        {
            get
            {
                return this._Format;
            }

            set
            {
                this._Format = value;
            }
        }

        #endregion

        #region TimeStamp

        /// <summary>
        /// The time stamp of creation of this log entry
        /// </summary>
        public DateTime TimeStamp { get; set; }

        #endregion

        #region LogLevel

        /// <summary>
        /// The logging level of this entry
        /// </summary>
        public LogLevel Level { get; set; }


        #endregion

        #region Message

        /// <summary>
        /// The message in this log entry
        /// </summary>
        public string Message { get; set; }


        #endregion

        #region Source


        /// <summary>
        /// The source of this log entry
        /// </summary>
        public string Source { get; set; }


        #endregion

        #region User

        /// <summary>
        /// The user who has generated this log entry
        /// </summary>
        public string User { get; set; }

        #endregion

        #region UseFormat


        /// <summary>
        /// Gets whether this <see cref="LogEntry"/> uses the specified format in its 
        /// <see cref="LogEntry.Format"/> property to serialize itself. If set to false, only the 
        /// Message property is printed
        /// </summary>
        public bool UseFormat { get; set; }
        

        #endregion

        #endregion

        #region (public ctor) LogEntry()

        /// <summary>
        /// Creates a new LogEntry instance
        /// </summary>
        public LogEntry()
        {
            // Defaults keep an entry printable: Source and User are empty rather than null,
            // UseFormat is on, and TimeStamp is the creation time. Logger.Log sets its own
            // DateTime.Now over it.
            this.TimeStamp = DateTime.Now;
            this.Level = LogLevel.UNRESTRICTED;
            this.Source = "";
            this.User = "";
            this.UseFormat = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prints this <see cref="LogEntry"/> instance using an 
        /// internally stored format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The argument order is fixed for any Format: {0} TimeStamp, {1} level name, {2}
            // Message, {3} Source, {4} User. With UseFormat false only Message is returned, and
            // that may be null.
            return this.UseFormat ? String.Format(this.Format, this.TimeStamp, this.Level.ToString(), this.Message, this.Source, this.User) : this.Message;
        }


        /// <summary>
        /// Returns the string representation of this LogEntry instance using the 
        /// specified format
        /// </summary>
        /// 
        /// <param name="customFormat">
        /// Allows optional use of a custom format to print this LogEntry instance
        /// </param>
        /// 
        /// <returns></returns>
        public string ToString(string customFormat)
        {
            // Uses the same argument order and ignores UseFormat. A customFormat with a
            // placeholder above {4} throws FormatException.
            return String.Format(customFormat, this.TimeStamp, this.Level.ToString(), this.Message, this.Source, this.User);
        }




        #endregion
    }


}
