using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace FendaNor.Common.Logging
{

    /// <summary>
    /// Represents a logging component
    /// </summary>
    public class Logger
    {

        #region Constants

        /// <summary>
        /// Represents the default format for printing log entries
        /// </summary>
        public const string DEFAULT_ENTRY_FORMAT = "[{0:yyyy-MM-dd HH:mm:ss.fff}] | {1,-10} | {2,-50} | {3,-20} | {4,-20}";

        /// <summary>
        /// Represents the default format for log file name time sufix
        /// </summary>
        public const string DEFAULT_FILE_TIME_PREFIX_FORMAT = "{0:yyyyMMddHHmm}_";

        #endregion

        #region Fields

        #region LogLevel

        /// <summary>
        /// Represents the log level setting of this <see cref="Logger"/> instance
        /// </summary>
        private LogLevel _LogLevel = LogLevel.DEBUG;

        /// <summary>
        /// Gets/sets the log level
        /// </summary>
        public LogLevel LogLevel
        {
            get
            {
                return this._LogLevel;
            }

            set
            {
                this._LogLevel = value;
            }
        }

        #endregion

        #region OutputFile

        /// <summary>
        /// Represents the output file for logging, which must be an absolute path
        /// </summary>
        private string _outputFile;


        /// <summary>
        /// Gets/sets the output file to save the log in. This must be an absolute path
        /// </summary>
        public string OutputFile
        {
            get
            {
                return this._outputFile;
            }

            set
            {

                if (this._outputFile != value)
                {
                    this._outputFile = value;
                }
            }
        }


        #endregion


        #region Buffer

        /// <summary>
        /// Represents the raw entry buffer of this <see cref="Logger"/> instance
        /// </summary>
        private List<LogEntry> _buffer;


        /// <summary>
        /// Gets/sets the raw entry buffer of this <see cref="Logger"/> instance
        /// </summary>
        public List<LogEntry> Buffer
        {
            get
            {
                return this._buffer;
            }

            internal set
            {
                if(this._buffer != value)
                {
                    this._buffer = value;
                }
            }
        }

        #endregion

        #region EntryFormat

        /// <summary>
        /// Represents the entry print format for the logger
        /// </summary>
        private string _entryFormat = DEFAULT_ENTRY_FORMAT;

        /// <summary>
        /// Gets/sets the entry print format for the logger
        /// </summary>
        public string EntryFormat
        {
            get
            {
                return this._entryFormat;
            }

            set
            {
                this._entryFormat = value;
            }
        }

        #endregion

        #region ApplyTimePrefixToLogFile

        /// <summary>
        /// Represents whether a time prefix is applied to the log file name
        /// </summary>
        private bool _ApplyTimePrefixToLogFile = true;


        /// <summary>
        /// Gets/sets whether a time prefix is applied to the log file name
        /// </summary>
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

        #endregion

        #region TimePrefixFormat

        private string _TimePrefixFormat = DEFAULT_FILE_TIME_PREFIX_FORMAT;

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

        #endregion

        #region LockBufferAppend

        /// <summary>
        /// Timeout in milliseconds for every WaitOne on the two lock events below.
        /// </summary>
        private int LOCK_WAIT_TIMOUT = 3000;

        /// <summary>
        /// Starts signalled so the first WaitOne passes at once. Each waiter then resets it, and
        /// the Set in a finally lets the next one in. It guards the buffer between Log and the save
        /// and flush paths.
        /// </summary>
        private AutoResetEvent _lockBufferAppend = new AutoResetEvent(true);

        #endregion

        #region LockFileSave

        /// <summary>
        /// Guards file writes only. On the SaveToFile and Flush paths it is taken while the buffer
        /// lock is already held, so the order is always buffer first, then file.
        /// </summary>
        private AutoResetEvent _lockFileSave = new AutoResetEvent(true);

        #endregion
        #endregion

        #region (public ctor) Logger()

        /// <summary>
        /// Creates a new <see cref="Logger"/> instance
        /// </summary>
        public Logger()
        {
            // The buffer is created here. The save and flush overloads read its Count with no null
            // check, so it must not be set to null.
            this.Buffer = new List<LogEntry>();
        }

        #endregion
    
        #region Methods


        #region Save objects into a file

        /// <summary>
        /// Saves bufferred log objects into the file specified in OutputFile
        /// </summary>
        /// <returns>
        /// List of Log objects commited into file
        /// </returns>
        public List<LogEntry> SaveToFile()
        {
            return this.SaveToFile(this.OutputFile);
        }


        /// <summary>
        /// Saves bufferred log objects from the specified index into the file specified in OutputFile
        /// </summary>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        /// 
        /// <returns>
        /// List of Log objects commited into file
        /// </returns>
        public List<LogEntry> SaveToFile(int fromIndex)
        {
            // Length covers the rest of the buffer: with 10 entries and fromIndex 4 it is 6. A
            // fromIndex past the end gives a negative length, so nothing is written and null is
            // returned.
            return this.SaveToFile(this.OutputFile, fromIndex, this._buffer.Count() - fromIndex);
        }



        /// <summary>
        /// Saves bufferred log objects from the specified index up to the specified amount into the file specified in OutputFile
        /// </summary>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        /// 
        /// <param name="length">
        /// Number of item to return from the buffer, starting from fromIndex
        /// </param>
        /// 
        /// <returns>
        /// List of Log objects commited into file
        /// </returns>
        public List<LogEntry> SaveToFile(int fromIndex, int length)
        {
            return this.SaveToFile(this.OutputFile, fromIndex, length);
        }



        /// <summary>
        /// Saves bufferred log objects into the specified file
        /// </summary>
        /// 
        /// <param name="toFile">
        /// The absolute path of the file to write the logs into
        /// </param>
        /// 
        /// <returns>
        /// List of Log objects commited into file
        /// </returns>
        public List<LogEntry> SaveToFile(string toFile)
        {
            // Index 0 writes the whole buffer. Unlike Flush, the entries stay buffered afterwards.
            return this.SaveToFile(toFile, 0);
        }


        /// <summary>
        /// Saves bufferred log objects into the specified file, starting from the specified index
        /// </summary>
        /// 
        /// <param name="toFile">
        /// The absolute path of the file to write the logs in
        /// </param>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        /// 
        /// <returns>
        /// List of Log objects commited into file
        /// </returns>
        public List<LogEntry> SaveToFile(string toFile, int fromIndex)
        {
            return this.SaveToFile(toFile, fromIndex, this._buffer.Count() - fromIndex);
        }


        /// <summary>
        /// Saves bufferred log objects into the specified file, starting from the specified index and up to the specified length into the buffer
        /// </summary>
        /// 
        /// <param name="toFile">
        /// The absolute path of the file to write the logs in
        /// </param>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        /// 
        /// <param name="length">
        /// Number of item to return from the buffer, starting from fromIndex
        /// </param>
        /// 
        /// <returns>
        /// List of Log objects commited into file
        /// </returns>
        public List<LogEntry> SaveToFile(string toFile, int fromIndex, int length)
        {
            // Stays null when fromIndex or length is negative, or the lock is not obtained in time.
            List<LogEntry> EntriesAppended = null;

            // The buffer lock is held across the write, so entries added by Log during the
            // save cannot shift the indexes or change the slice.
            if (!this._lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
                return null;

            try
            {
                EntriesAppended = this.internalAppendToLogFile(toFile, fromIndex, length);

            }
            finally
            {
                this._lockBufferAppend.Set();
            }

            return EntriesAppended;
        }


        /// <summary>
        /// Appends bufferred log objects into the specified file, starting from the specified index and up to the specified length into the buffer
        /// </summary>
        /// 
        /// <param name="toFile">
        /// The absolute path of the file to write the logs in
        /// </param>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        /// 
        /// <param name="length">
        /// Number of item to return from the buffer, starting from fromIndex
        /// </param>
        /// 
        /// <returns>
        /// List of Log objects commited into file
        /// </returns>
        private List<LogEntry> internalAppendToLogFile(string toFile, int fromIndex, int length)
        {
            List<LogEntry> EntriesAppended = null;

            // A negative fromIndex or length writes nothing and returns null.
            if (fromIndex >= 0 && length >= 0 && this._buffer != null && this._buffer.Count() >= 0)
            {
                // Skip and Take clamp to the buffer. With 5 entries, fromIndex 3 and length 10
                // take 2 entries, and a fromIndex past the end takes none.
                EntriesAppended = this._buffer.Skip(fromIndex).Take(length).ToList();

                // Each entry prints through its own ToString, so its own Format and UseFormat
                // apply, not the logger's current EntryFormat.
                var logsList = EntriesAppended.Select(s => s.ToString()).ToList();
                // An empty slice still reaches the file step, and if the target file is missing it
                // is created empty.
                this.AppendToLogFile(toFile, logsList);
            }

            return EntriesAppended;
        }


        #endregion

        #region Flush buffered log objects

        /// <summary>
        /// Flushes buffered log objects into the file specified in OutputFile, emptying the buffer
        /// </summary>
        public void Flush()
        {
            // Flush writes the entries and then removes the written ones from the buffer.
            this.Flush(this.OutputFile);
        }


        /// <summary>
        /// Flushes buffered log objects from the specified index into the file specified in OutputFile, emptying the buffer from the specified index
        /// </summary>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        public void Flush(int fromIndex)
        {
            this.Flush(this.OutputFile, fromIndex, this._buffer.Count() - fromIndex);
        }


        /// <summary>
        /// Flushes buffered log objects from the specified index up to the specified amount into the file specified in OutputFile, emptying the buffer from the specified index to the specified length
        /// </summary>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        /// 
        /// <param name="length">
        /// Number of item to return from the buffer, starting from fromIndex
        /// </param>
        public void Flush(int fromIndex, int length)
        {
            this.Flush(this.OutputFile, fromIndex, length);
        }


        /// <summary>
        /// Flushes buffered log objects into the specified file, emptying the buffer
        /// </summary>
        /// 
        /// <param name="toFile">
        /// The absolute path of the file to write the logs into
        /// </param>
        public void Flush(string toFile)
        {
            this.Flush(toFile, 0);
        }


        /// <summary>
        /// Flushes buffered log objects into the specified file, emptying the buffer from the specified index
        /// </summary>
        /// 
        /// <param name="toFile">
        /// The absolute path of the file to write the logs in
        /// </param>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        public void Flush(string toFile, int fromIndex)
        {
            this.Flush(toFile, fromIndex, this._buffer.Count() - fromIndex);
        }


        /// <summary>
        /// Flushes buffered log objects into the specified file, emptying the buffer from the specified index to the specified length
        /// </summary>
        /// 
        /// <param name="toFile">
        /// The absolute path of the file to write the logs in
        /// </param>
        /// 
        /// <param name="fromIndex">
        /// The index to start the buffered items to retrieve
        /// </param>
        /// 
        /// <param name="length">
        /// Number of item to return from the buffer, starting from fromIndex
        /// </param>
        public void Flush(string toFile, int fromIndex, int length)
        {
            // The buffer lock covers both the write and the removal, so the range removed is
            // the same range that was written. If the lock is not obtained in time, nothing is
            // written or removed.
            if (!this._lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
                return;

            try
            {
                // Capture length beofore purging the buffer
                length = this.internalAppendToLogFile(toFile, fromIndex, length).Count;

                // Flush the buffer
                if (this._buffer.Count > 0 && (fromIndex >= 0 && fromIndex < this._buffer.Count))
                {
                    // Length was replaced by the number of entries actually written, so the range
                    // never runs past the end. With 8 entries, Flush(2) writes 6 and removes
                    // indexes 2 to 7. With a negative fromIndex or length nothing is written or
                    // removed. An exception from the write step goes to the catch below before
                    // this runs, so those entries stay buffered.
                    this._buffer.RemoveRange(fromIndex, length);
                }
            }
            catch { }
            finally
            {
                this._lockBufferAppend.Set();
            }
        }



        #endregion

        #region Log

        /// <summary>
        /// Adds a new log entry to the buffer
        /// </summary>
        /// 
        /// <param name="messageParts">
        /// Contains objects whose string representation to be formatted together and printed as the logged message
        /// </param>
        public void Log(params object[] messageParts)
        {
            // With the default EntryFormat, messageParts fill placeholders {0} to {4} in order.
            // Fewer than five parts makes string.Format throw FormatException.
            this.Log(_entryFormat, messageParts);
        }


        /// <summary>
        /// Adds a new log entry to the buffer
        /// </summary>
        /// 
        /// <param name="format">
        /// The formatting string used to print the message
        /// </param>
        /// 
        /// <param name="messageParts">
        /// Contains objects whose string representation to be formatted together and printed as the logged message
        /// </param>
        public void Log(string format, params object[] messageParts)
        {
            // The message is formatted now and stored with UseFormat false, so it prints as is,
            // with no time, level, source or user columns. This overload does not apply the
            // LogLevel filter.
            if (!this._lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
                return;

            try
            {
                this._buffer.Add(new LogEntry() { Level = LogLevel.NONE, UseFormat = false, Message = string.Format(format, messageParts) });
            }
            finally
            {
                this._lockBufferAppend.Set();
            }
        }


        /// <summary>
        /// Adds a new log entry to the buffer
        /// </summary>
        /// 
        /// <param name="level">
        /// Log entry level
        /// </param>
        /// 
        /// <param name="message">
        /// Message to be printed in the log entry
        /// </param>
        /// 
        /// <param name="source">
        /// Source of this log entry
        /// </param>
        /// 
        /// <param name="user">
        /// User of the entry
        /// </param>
        public void Log(LogLevel level, string message, string source, string user)
        {
            // The entry's print format is the current EntryFormat. The level filter runs in the
            // overload called here.
            this.Log(level, this._entryFormat, message, source, user);
        }


        /// <summary>
        /// Adds a new log entry to the buffer
        /// </summary>
        /// 
        /// <param name="level">
        /// Log entry level
        /// </param>
        /// 
        /// <param name="format">
        /// Formatting of the entry
        /// </param>
        /// 
        /// <param name="message">
        /// Message to be printed in the log entry
        /// </param>
        /// 
        /// <param name="source">
        /// Source of this log entry
        /// </param>
        /// 
        /// <param name="user">
        /// User of the entry
        /// </param>
        public void Log(LogLevel level, string format, string message, string source, string user)
        {
            // We only want to log messages which have a log level equal or higher 
            // than the level set in this Logger instance
            if (level >= this._LogLevel || this._LogLevel == LogLevel.UNRESTRICTED)
            {
                if (!this._lockBufferAppend.WaitOne(LOCK_WAIT_TIMOUT))
                    return;

                try
                {
                    // Only null is replaced by the current system user; an empty string is kept.
                    if (user == null)
                        user = Helpers.GetCurrentSystemUser();

                    // The entry keeps the format passed in now, so later changes to EntryFormat do
                    // not alter entries already buffered.
                    this._buffer.Add(new LogEntry()
                    {
                        Level = level,
                        Format = format,
                        Message = message,
                        TimeStamp = DateTime.Now,
                        Source = source,
                        User = user
                    });
                }
                finally
                {
                    this._lockBufferAppend.Set();
                }
            }
        }

        /// <summary>
        /// Overload to add debug entry to the buffer
        /// </summary>
        /// 
        /// <param name="message">
        /// Message to be printed in the log entry
        /// </param>
        /// 
        /// <param name="source">
        /// Source of this log entry
        /// </param>
        /// 
        /// <param name="user">
        /// User of the entry
        /// </param>
        public void Debug(string message, string source, string user)
        {
            // Goes through the level filter, so when LogLevel is set above DEBUG and is not
            // UNRESTRICTED these entries are dropped.
            this.Log(LogLevel.DEBUG, message, source, user);
        }


        /// <summary>
        /// Overload to add info entry to the buffer
        /// </summary>
        /// 
        /// <param name="message">
        /// Message to be printed in the log entry
        /// </param>
        /// 
        /// <param name="source">
        /// Source of this log entry
        /// </param>
        /// 
        /// <param name="user">
        /// User of the entry
        /// </param>

        public void Info(string message, string source, string user)
        {
            this.Log(LogLevel.INFO, message, source, user);
        }


        /// <summary>
        /// Overload to add warning entry to the buffer
        /// </summary>
        /// 
        /// <param name="message">
        /// Message to be printed in the log entry
        /// </param>
        /// 
        /// <param name="source">
        /// Source of this log entry
        /// </param>
        /// 
        /// <param name="user">
        /// User of the entry
        /// </param>
        public void Warning(string message, string source, string user)
        {
            this.Log(LogLevel.WARNING, message, source, user);
        }


        /// <summary>
        /// Overload to add error entry to the buffer
        /// </summary>
        /// 
        /// <param name="message">
        /// Message to be printed in the log entry
        /// </param>
        /// 
        /// <param name="source">
        /// Source of this log entry
        /// </param>
        /// 
        /// <param name="user">
        /// User of the entry
        /// </param>
        public void Error(string message, string source, string user)
        {
            this.Log(LogLevel.ERROR, message, source, user);
        }

        #endregion
        #endregion
        #region Util methods

        #region CreateLogFile

        /// <summary>
        /// Writes entries from the buffer into a file, overwriting it if it already exists
        /// </summary>
        /// 
        /// <param name="path">
        /// The absolute path to the file write to
        /// </param>
        /// 
        /// <param name="Log">
        /// Buffer to log entries from
        /// </param>
        public void CreateLogFile(string path, List<string> Log)
        {
            try
            {
                // Takes only the file lock. Called directly it does not touch the buffer.
                this._lockFileSave.WaitOne(LOCK_WAIT_TIMOUT);

                // CreateText truncates an existing file, so its earlier contents are lost.
                using (StreamWriter sw = File.CreateText(path))
                {
                    foreach (string logEntry in Log)
                    {
                        sw.WriteLine(logEntry);
                    }

                    sw.Flush();
                    sw.Close();
                }
            }
            finally
            {
                this._lockFileSave.Set();
            }
        }


        #endregion

        #region AppendToLogFile


        /// <summary>
        /// Appends entries from the buffer into a file at the designated path. If the file specified doesn't exists, it will be created
        /// </summary>
        /// 
        /// <param name="path">
        /// The absolute path to the file logs will be appened into
        /// </param>
        /// 
        /// <param name="Log">
        /// Buffer to return dump objects from
        /// </param>
        private void AppendToLogFile(string path, List<string> Log)
        {
            // Prepare log file path
            if (ApplyTimeSufixToLogFile)
            {
                // The time text goes between the file name and the extension. With the default
                // format, app.log becomes "app", then the yyyyMMddHHmm stamp and "_", then ".log".
                // A new file therefore starts each minute, and writes within the same minute
                // append to one file.
                var dir = Path.GetDirectoryName(path);
                var name = Path.GetFileNameWithoutExtension(path);
                var ext = Path.GetExtension(path);

                path = Path.Combine(dir, string.Format("{0}{1}{2}", name, string.Format(this.TimeSufixFormat, DateTime.Now), ext));
            }

            // A missing file is created with these lines inside CreateLogFile, which takes the
            // file lock itself. An existing file is appended to.
            if (!File.Exists(path))
            {
                this.CreateLogFile(path, Log);
            }
            else
            {
                try
                {
                    this._lockFileSave.WaitOne(LOCK_WAIT_TIMOUT);

                    try
                    {
                        using (StreamWriter sw = File.AppendText(path))
                        {
                            foreach (string logEntry in Log)
                            {
                                sw.WriteLine(logEntry);
                            }

                            sw.Flush();
                            sw.Close();
                        }
                    }
                    catch (IOException)
                    {
                        // An IOException while appending goes to the caller; the finally below
                        // still releases the file lock.
                        throw;
                    }
                }
                finally
                {
                    this._lockFileSave.Set();
                }
            }
        }



        #endregion

        #endregion
    }

}
