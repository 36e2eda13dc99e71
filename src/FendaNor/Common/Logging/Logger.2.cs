using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Diagnostics;

using Microsoft.Win32;
using System.Windows.Media.TextFormatting;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;
using FendaNor.Model;

namespace FendaNor.Common.Logging
{
    ///<summary>
    /// Log levels
    ///</summary>
    public enum LogLevel
    {
        /// <summary>
        /// The filter in Log keeps an entry when its level is at or above the threshold, so this
        /// numeric order decides what passes. UNRESTRICTED, the highest value, passes any
        /// threshold.
        /// </summary>
        NONE = 0,
        DEBUG = 1,
        INFO = 2,
        WARNING = 3,
        ERROR = 4,
        UNRESTRICTED = 5

    }

    ///<summary>
    /// Main class of logging subsystem
    ///</summary>
    public class Logger
    {
        /// <summary>
        /// The default structure of a Log line.
        /// </summary>
        /// <example>
        /// [2016-01-07 07:10:48.311] | DEBUG      | CLASSNAME                                          | FNC_NAME             | USER                |  The quick brown fox jumps over the lazy dog  
        /// </example>
        public const string DEFAULT_ENTRY_FORMAT = "[{0:yyyy-MM-dd HH:mm:ss.fff}] | {1,-10} | {2,-50} | {3,-20} | {4,-20}";

        /// <summary>
        /// The default time of creation format.
        /// </summary>
        public const string DEFAULT_FILE_TIME_PREFIX_FORMAT = "{0:yyyyMMddHHmm}_";

        /// <summary>
        /// contains current suppression level
        /// </summary>
        private LogLevel _LogLevel = LogLevel.DEBUG;

        /// <summary>
        /// Contains filename of target log file
        /// </summary>
        private string _outputFile;

        /// <summary>
        /// Contains current log buffer
        /// </summary>
        private List<LogEntry> _buffer;

        /// <summary>
        /// Contains format of written entries.
        /// </summary>
        private string _entryFormat = DEFAULT_ENTRY_FORMAT;

        /// <summary>
        /// Lock waiting timeout
        /// </summary>
        private int LOCK_WAIT_TIMOUT = 3000;

        /// <summary>
        /// Used as a lock. It starts signalled, so the first WaitOne passes at once. WaitOne gives
        /// up after LOCK_WAIT_TIMOUT ms, and the caller then does nothing. Set in each finally
        /// re-signals it. It is not reentrant, so code that already holds it must not wait on it
        /// again.
        /// </summary>
        private System.Threading.AutoResetEvent _lockBufferAppend = new System.Threading.AutoResetEvent(true);

        /// <summary>
        /// Separate from the buffer event so file writes are serialized on their own. SaveToFile
        /// and Flush hold the buffer event while they wait on this one, so the order is always
        /// buffer first, then file.
        /// </summary>
        private System.Threading.AutoResetEvent _lockFileSave = new System.Threading.AutoResetEvent(true);

        /// <summary>
        /// Flag for inclusion of timestamp info in file name
        /// </summary>
        private bool _ApplyTimePrefixToLogFile = true;

        /// <summary>
        /// Contains format of time of creation prefix.
        /// </summary>
        private string _TimePrefixFormat = DEFAULT_FILE_TIME_PREFIX_FORMAT;

        /// <summary>
        /// gets, sets suppression log level
        /// </summary>
        /// <value>
        /// The log level of suppression.
        /// </value>
        public LogLevel LogLevel
        {
            get
            {
                return _LogLevel;
            }

            set
            {
                _LogLevel = value;
            }
        }

        /// <summary>
        /// Gets current log target file
        /// </summary>
        /// <value>
        /// The output file.
        /// </value>

        public string OutputFile
        {
            get
            {
                return _outputFile;
            }

            set
            {
                if (_outputFile != value)
                {
                    _outputFile = value;
                }
            }
        }

        /// <summary>
        /// gets, sets current log buffer
        /// </summary>
        /// <value>
        /// The buffer.
        /// </value>
        public List<LogEntry> Buffer
        {
            get
            {
                return _buffer;
            }

            internal set
            {
                if (_buffer != value)
                {
                    _buffer = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the format of log line.
        /// </summary>
        /// <value>
        /// The format of log line.
        /// </value>
        public string EntryFormat
        {
            get
            {
                return _entryFormat;
            }

            set
            {
                _entryFormat = value;
            }
        }

        /// <summary>
        /// gets, sets flag for inclusion of timestamp info in file name
        /// </summary>
        /// <value>
        /// True if the time of creation is added to the file name; otherwise false.
        /// </value>
        public bool ApplyTimeSufixToLogFile
        {
            get
            {
                return _ApplyTimePrefixToLogFile;
            }

            set
            {
                _ApplyTimePrefixToLogFile = value;
            }
        }

        /// <summary>
        ///  Gets or sets the format of time of creation in the file name
        /// </summary>
        /// <value>
        /// The format of the prefix "{0:yyyyMMddHHmm}_"
        /// </value>
        public string TimeSufixFormat
        {
            get
            {
                return _TimePrefixFormat;
            }

            set
            {
                _TimePrefixFormat = value;
            }
        }


        /// <summary>
        /// Default class constructor
        /// </summary>
        public Logger()
        {
            Buffer = new List<LogEntry>();
        }

        /// <summary>
        /// Saves log
        /// </summary>
        /// <returns>log lines saved in current call</returns>
        public List<LogEntry> SaveToFile()
        {
            // Writes the whole buffer and leaves every entry in it.
            return SaveToFile(OutputFile, 0, _buffer.Count());
        }

        /// <summary>
        /// Saves the specified from index.
        /// </summary>
        /// <param name="fromIndex">From index.</param>
        /// <returns></returns>
        public List<LogEntry> SaveToFile(int fromIndex)
        {
            return SaveToFile(OutputFile, fromIndex, (this._buffer.Count()) - fromIndex);
        }

        /// <summary>
        /// Saves the specified from index.
        /// </summary>
        /// <param name="fromIndex">From index.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        public List<LogEntry> SaveToFile(int fromIndex, int length)
        {
            return SaveToFile(OutputFile, fromIndex, length);
        }

        /// <summary>
        /// Saves the specified to file.
        /// </summary>
        /// <param name="toFile">To file.</param>
        /// <returns></returns>
        public List<LogEntry> SaveToFile(string toFile)
        {
            return SaveToFile(toFile, 0);
        }

        /// <summary>
        /// Saves the specified log entries to the file path.
        /// </summary>
        /// <param name="toFile">To file.</param>
        /// <param name="fromIndex">From index.</param>
        /// <returns></returns>
        public List<LogEntry> SaveToFile(string toFile, int fromIndex)
        {
            // The length runs to the end of the buffer. A fromIndex past the end gives a negative
            // length, and then nothing is written and the result is null.
            return SaveToFile(toFile, fromIndex, (this._buffer.Count() - fromIndex));
        }
        
        /// <summary>
        /// save log entries to the file
        /// </summary>
        /// <param name="toFile">target file</param>
        /// <returns>log lines saved in current call</returns>
        public List<LogEntry> SaveToFile(string toFile, int fromIndex, int length)
        {
            List<LogEntry> _currentLine = null;
            // internalAppendToLogFile does not take this event itself and relies on the caller
            // holding it.
            if (!_lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
            {
                return null;
            }
            try
            {
                _currentLine = internalAppendToLogFile(toFile, fromIndex, length);
            }
            finally
            {
                _lockBufferAppend.Set();
            }

            return _currentLine;
        }
        
        /// <summary>
        /// append log entry into current log file and return processed entries.
        /// </summary>
        /// <returns>The log entries.</returns>
        /// <param name="toFile">To file.</param>
        private List<LogEntry> internalAppendToLogFile(string toFile, int fromIndex, int length)
        {
            List<LogEntry> _result = null;

            // A negative index or length, or a null buffer, writes nothing and returns null rather
            // than an empty list.
            if ((fromIndex >= 0) && (length >= 0) && (_buffer != null) && (_buffer.Count() >= 0))
            {
                // Skip and Take stop at the end of the buffer. With 5 entries, fromIndex 3 and
                // length 10 yield 2 entries. A fromIndex at or past the end yields an empty list,
                // which still creates an empty file when none exists.
                _result = _buffer.Skip(fromIndex).Take(length).ToList();

                // Each line comes from LogEntry.ToString, so UseFormat on each entry decides
                // between the formatted line and the raw message.
                List<string> _currentLine = (from s in _result
                                             select s.ToString()).ToList();

                AppendToLogFile(toFile, _currentLine);
            }

            return _result;
        }

        /// <summary>
        /// Remove saved entry after saving to default log file
        /// from the buffer
        /// </summary>
        public void Flush()
        {
            Flush(this.OutputFile);
        }

        /// <summary>
        /// Removes all saved entry after saving to default log file
        /// from the buffer from specified index.
        /// </summary>
        /// <param name="fromIndex">From index.</param>
        public void Flush(int fromIndex)
        {
            Flush(this.OutputFile, fromIndex, _buffer.Count() - fromIndex);
        }

        /// <summary>
        /// Removes the specified log entries from the buffet after saving.
        /// </summary>
        /// <param name="fromIndex">From index.</param>
        /// <param name="length">The length.</param>
        public void Flush(int fromIndex, int length)
        {
            Flush(this.OutputFile, fromIndex, length);
        }

        /// <summary>
        /// Remove saved entry after saving to a file in argument
        /// from the buffer
        /// </summary>
        public void Flush(string toFile)
        {
            Flush(toFile, 0);
        }

        /// <summary>
        /// Removes all saved entry after saving to specified file
        /// from the buffer from specified index.
        /// </summary>
        /// <param name="toFile">To file.</param>
        /// <param name="fromIndex">From index.</param>
        public void Flush(string toFile, int fromIndex)
        {
            Flush(toFile, fromIndex, (this._buffer.Count() - fromIndex));
        }

        /// <summary>
        /// Removes the specified log entries following save from the buffet after saving.
        /// </summary>
        /// <param name="fromIndex">From index.</param>
        /// <param name="length">The length.</param>
        public void Flush(string toFile, int fromIndex, int length)
        {
            if (!_lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
            {
                return;
            }
            try
            {
                // length is replaced by the number of entries actually written, so RemoveRange
                // never reaches past the end of the buffer. In the example above, 2 entries are
                // removed, not 10. A null result makes Count() throw, the catch below absorbs it,
                // and nothing is removed.
                length = internalAppendToLogFile(toFile, fromIndex, length).Count();

                // RemoveRange throws for an index outside the list. fromIndex equal to Count
                // writes nothing and skips removal.
                if ((_buffer.Count > 0) && (fromIndex >= 0 && fromIndex < _buffer.Count))
                {
                    _buffer.RemoveRange(fromIndex, length);
                }
            }
            catch
            {

            }
            finally
            {
                _lockBufferAppend.Set();
            }
        }

        /// <summary>
        /// Add log text to the log buffer.
        /// </summary>
        /// <param name="messageParts">Message text</param>
        public void Log(params object[] messageParts)
        {
            // messageParts fill the placeholders of _entryFormat. DEFAULT_ENTRY_FORMAT uses {0} to
            // {4}, so fewer than five parts throw FormatException. Example: (DateTime.Now, "INFO",
            // "Main", "Load", "user").
            Log(_entryFormat, messageParts);
        }

        /// <summary>
        /// Adds the specified log text to the log buffer with specific format.
        /// </summary>
        /// <param name="format">Message format respecting format args order.</param>
        /// <param name="messageParts">The message parts for format placeholders.</param>
        public void Log(string format, params object[] messageParts)
        {
            // The text is formatted here, once. UseFormat false makes ToString return it
            // unchanged. This overload does not check LogLevel.
            if (!_lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
            {
                return;
            }
            try
            {
                this._buffer.Add(new LogEntry { Level = LogLevel.NONE, UseFormat = false, Message = string.Format(format, messageParts) });
            }
            finally
            {
                _lockBufferAppend.Set();
            }
        }

        /// <summary>
        /// add log entry to the log buffer
        /// </summary>
        /// <param name="level">Level of entry</param>
        /// <param name="message">message to be logged</param>
        /// <param name="source">Application logging engine touched</param>
        /// <param name="user">Owner of current application process. If left null the system user name would be applied.</param>
        public void Log(LogLevel level, string message, string source, string user)
        {
            // The entry keeps _entryFormat. In ToString the timestamp fills {0}, the level {1},
            // the message {2}, the source {3} and the user {4}. With DEFAULT_ENTRY_FORMAT the
            // level is padded to 10 characters, the message to 50, and the source and user to 20
            // each.
            Log(level, _entryFormat, message, source, user);
        }

        /// <summary>
        /// add log entry to the log buffer
        /// </summary>
        /// <param name="level">Level of entry</param>
        /// <param name="format">format of log file line</param>
        /// <param name="message">message to be logged</param>
        /// <param name="source">Application logging engine touched</param>
        /// <param name="user">Owner of current application process. If left null the system user name would be applied.</param>
        public void Log(LogLevel level, string format, string message, string source, string user)
        {
            // The NONE test has no extra effect, because every level is at least NONE (0). A
            // threshold of UNRESTRICTED lets through only entries of that level.
            if ((level >= _LogLevel) || (_LogLevel == LogLevel.NONE))
            {
                if (!_lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
                {
                    return;
                }
                try
                {
                    if (user == null)
                    {
                        // Only null is replaced. An empty user string is kept as given.
                        user = Helpers.GetCurrentSystemUser();
                    }

                    // TimeStamp is the moment of queuing. The time prefix of the file name is
                    // taken later, at the moment of writing.
                    this._buffer.Add(new LogEntry { Level = level, Format = format, Message = message, TimeStamp = DateTime.Now, Source = source, User = user });
                }
                finally
                {
                    _lockBufferAppend.Set();
                }
            }
        }

        /// <summary>
        /// adds message with "DEBUG" level
        /// </summary>
        /// <param name="message">message to be sent to log</param>
        /// <param name="source">Application logging engine touched</param>
        /// <param name="user">Owner of current application process. If left null the system user name would be applied.</param>
        public void Debug(string message, string source, string user)
        {
            this.Log(LogLevel.DEBUG, message, source, user);
        }

        /// <summary>
        /// adds message with "INFO" level
        /// </summary>
        /// <param name="message">message to be sent to log</param>
        /// <param name="source">Application logging engine touched</param>
        /// <param name="user">Owner of current application process. If left null the system user name would be applied.</param>
        public void Info(string message, string source, string user)
        {
            this.Log(LogLevel.INFO, message, source, user);
        }

        /// <summary>
        /// adds message with "WARNING" level
        /// </summary>
        /// <param name="message">message to be sent to log</param>
        /// <param name="source">Application logging engine touched</param>
        /// <param name="user">Owner of current application process. If left null the system user name would be applied.</param>
        public void Warning(string message, string source, string user)
        {
            this.Log(LogLevel.WARNING, message, source, user);
        }

        /// <summary>
        /// adds message with "ERROR" level
        /// </summary>
        /// <param name="message">message to be sent to log</param>
        /// <param name="source">Application logging engine touched</param>
        /// <param name="user">Owner of current application process. If left null the system user name would be applied.</param>
        public void Error(string message, string source, string user)
        {
            this.Log(LogLevel.ERROR, message, source, user);
        }

        /// <summary>
        /// Creates the log file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="Log">The log.</param>
        public void CreateLogFile(string path, List<string> Log)
        {

            try
            {
                _lockFileSave.WaitOne(LOCK_WAIT_TIMOUT);

                // File.CreateText replaces any existing file at path.
                using (System.IO.StreamWriter file = System.IO.File.CreateText(path))
                {
                    foreach (string s in Log)
                    {
                        file.WriteLine(s);
                    }

                    file.Flush();
                    file.Close();
                }
            }
            finally
            {
                _lockFileSave.Set();
            }
        }

        /// <summary>
        /// Appends to log file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="Log">The log.</param>
        private void AppendToLogFile(string path, List<string> Log)
        {
            // Despite the property name, the time text goes between the file name and the
            // extension. With the default format, "app.log" becomes "app" + yyyyMMddHHmm +
            // "_.log", for example "app201601070710_.log". Saves in the same minute share one
            // file, and a new minute starts a new one.
            if (this.ApplyTimeSufixToLogFile)
            {
                // A null path throws here, because GetDirectoryName gives null and Path.Combine
                // rejects it. OutputFile must be set before the first save.
                string _dir = System.IO.Path.GetDirectoryName(path);
                string _file = System.IO.Path.GetFileNameWithoutExtension(path);
                string _ext = System.IO.Path.GetExtension(path);

                path = System.IO.Path.Combine(_dir, _file + string.Format(this.TimeSufixFormat, DateTime.Now) + _ext);
            }

                // The existence check runs before _lockFileSave is taken. CreateLogFile waits on
                // that event itself, so the early return keeps this method from waiting on it
                // twice.
                if (!System.IO.File.Exists(path))
            {
                this.CreateLogFile(path, Log);

                return;
            }
                
            try
            {
                _lockFileSave.WaitOne(LOCK_WAIT_TIMOUT);

                try
                {
                    using (System.IO.StreamWriter file = System.IO.File.AppendText(path))
                    {
                        foreach (string s in Log)
                        {
                            file.WriteLine(s);
                        }

                        file.Flush();
                        file.Close();
                    }
                }
                catch (System.IO.IOException)
                {
                    // An IOException while appending goes to the caller, like other exceptions,
                    // after finally re-signals the event.
                    throw;
                }
            }
            finally
            {
                _lockFileSave.Set();
            }
        }
    }
    #region LogEntry
    /// <summary>
    /// Structure holding data for a single log entry. 
    /// The structures is inteded to be used with class Logger where the fileds can be
    /// accessed directly.
    /// </summary>
    public class LogEntry
    {
        /// <summary>
        /// Hold default entry format used in the _toString override
        /// </summary>
        public const string DEFAULT_FORMAT = "[{0:yyyy-MM-dd HH:mm:ss.fff}] | {1} | {2} | {3} | {4} ";

        /// <summary>
        /// Gets or sets the format of the log entry.
        /// </summary>
        public string Format
        {
            get 
            { 
                return _Format; 
            }

            set 
            {
                _Format = value;
            }
        }
        
        /// <summary>
        /// Holds a time when the entry was created
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Level of the log entry
        /// </summary>
        public LogLevel Level { get; set; }

        /// <summary>
        /// Actual message to be written into log file
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Name of scource code unit - class, function, etc
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Owner of process
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use format].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use format]; otherwise, <c>false</c>.
        /// </value>
        public bool UseFormat { get; set; }

        /// <summary>
        /// Holds the formatting string used para the creation of log entry
        /// "[{0:yyyy-MM-dd HH:mm:ss.fff}] | {1} | {2} | {3} | {4} "
        /// </summary>
        private string _Format = DEFAULT_FORMAT;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEntry"/> class.
        /// </summary>
        public LogEntry()
        {
            // These defaults apply to entries built directly. Log(string, params) changes Level to
            // NONE and UseFormat to false.
            this.TimeStamp = DateTime.Now;
            this.Level = LogLevel.UNRESTRICTED;
            this.Source = "";
            this.User = "";
            this.UseFormat = true;
        }

        /// <summary>
        /// Converts data stored in current instance into formatted log entry line.
        /// </summary>
        /// <returns>
        /// Formatted string with log line.
        /// </returns>
        public override string ToString()
        {
            if (this.UseFormat)
            {
                // A Format may use only indices {0} to {4}, in the order timestamp, level name,
                // message, source, user. A higher index throws FormatException.
                return string.Format(this.Format, this.TimeStamp, this.Level.ToString(), this.Message, this.Source, this.User);
            }
            else
            {
                // The message is returned as stored and may be null.
                return this.Message;
            }
        }

        /// <summary>
        /// Converts data stored in current instance into formatted log entry line using custom format.
        /// </summary>
        /// <param name="customFormat">custom format of log line.</param>
        /// <returns>
        /// Formatted string with log line.
        /// </returns>
        public string ToString(string customFormat)
        {
            // Same argument order as ToString().
            return string.Format(customFormat, this.TimeStamp, this.Level.ToString(), this.Message, this.Source, this.User);
        }
    }
    #endregion LogEntry
}
