/*
 * Keeps one shared, static append-mode log writer: open points it at a file, close releases it,
 * and log adds a timestamped line only while a file is open.
 */
using System;
using System.IO;

namespace FendaNor.Model
{
    public class CSLog
    {
        private static StreamWriter _fslog;

        // constructor
        private CSLog()
        {
            _fslog = null;
        }
        private CSLog(string dir, string SourceName)
        {
            open(dir, SourceName);
        }

        // open file for logging
        public static void open(string dir, string SourceName)
        {
            // Closing first lets a second open switch files without leaving the earlier writer
            // open.
            close();
            // The directory and name are joined and ".log" appended, so "logs" and "run" give the
            // file run.log inside logs.
            string fn = Path.Combine(dir, SourceName) + ".log";
            if (!File.Exists(fn))
                File.Create(fn).Close();
            _fslog = File.AppendText(fn);
        }

        // close logfile
        public static void close()
        {
            if (_fslog != null)
            {
                _fslog.Close();
                _fslog = null;
            }
        }

        // log text to file
        public static void log(string text)
        {
            // Anything logged before open or after close is dropped without error.
            if (_fslog != null)
                _fslog.WriteLine(DateTime.Now.ToString() + ": " + text);
        }
    }
}
