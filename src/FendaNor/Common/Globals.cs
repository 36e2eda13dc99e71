/*
 * Holds process-wide settings, folder names, window state and dialog references as static members,
 * and offers logging, message-dialog, path-setup, file-drop and canvas-positioning helpers on top
 * of them. Each log method filters by LogLevel, raises its matching event, then passes the line to
 * AppendToLog, which uses an AutoResetEvent so one writer at a time appends to the log, rolls the
 * file over when it grows too large and deletes old files with the same extension. The message
 * helpers call through the MessageBox and MessageListBox fields, so those must be assigned before
 * any dialog is shown. Titles are translated through LanguagesManager.LabelsProvider when it is
 * set, with English fallbacks otherwise.
 */
using FendaNor.Common.Logging;
using FendaNor.Dialogs;
using static FendaNor.Common.MessageBoxCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.Common
{
    public static class Globals
    {
        public static string DEFAULT_SYSTEM_LOG = "system.log";
        /// <summary>
        /// Size limit in bytes; after each write, a log larger than this is renamed with a
        /// timestamp so the next write starts a new file.
        /// </summary>
        public static int LOG_FILE_MAX_SIZE = 1024000;
        /// <summary>
        /// Files with the log's extension in its folder are deleted once their last access time is
        /// more than this many days old.
        /// </summary>
        public static int LOG_FILE_MAX_AGE_DAYS = 3;
        /// <summary>
        /// Each log method writes only when this value is at or below that method's level in enum
        /// order.
        /// </summary>
        public static LogLevel LogLevel = LogLevel.DEBUG;
        public const LogLevel DEFAULT_LOG_LEVEL = LogLevel.DEBUG;
        /// <summary>
        /// Milliseconds; AppendToLog uses this as the timeout for waiting on the log lock.
        /// </summary>
        public const int DEFAULT_MAX_WAIT = 10000; // 10 Seconds
        public static string APP_SETTINGS = "Settings.xml";
        public static string DEF_SETTINGS_DIRECTORY = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings");
        public static readonly string DEFAULT_UI_LANGUAGE = "en-GB";
        public static string UI_LANGUAGE = "en-GB";
        public static string LANGUAGE_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
        public static string FLAGS_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Flags");
        public static string CALDERTECH_APPDATA_FOLDER = "SolnorixTech";
        public static string LIBRARY_FOLDER = "Library";
        public static string USB_IMPORT_FOLDER = "USB";
        public static string USB_DB_ARCHIVE_FOLDER = "USB DB Archive";
        public static string MOBILE_IMPORT_FOLDER = "Mobile";
        public static string FEL_FILE_IMPORT_FOLDER = "RDF Data Files";
        public static string FEL_DB_ARCHIVE_FOLDER = "RDF DB Archive";
        public static string GPS_IMPORT_FOLDER = "Updated GPS";
        public static string TEMP_FOLDER = "Temp";
        public static string SQL_FOLDER = "SQL";
        public static string DB_RECORD_FILES_FOLDER = "GATOR Record Files";
        public static string DB_RECORD_IMAGES_FOLDER = "DB Record Images";
        public static string DB_RECORD_ARCHIVE_FOLDER = "DB Record Archive";
        public const string FLAG_EXT = ".jpg";

        public static readonly string SQL_DB_NAME = "WeldRecords.sqlite";
        public static readonly int SQL_DB_VER_MAJ = 1;
        public static readonly int SQL_DB_VER_MIN = 1;
        public static string SQL_CONNECTION_STRING = "";
        public const string SQL_ENCRYPT_PASS = "<SQL_ENCRYPT_PASSWORD>";

        public static string USER_MANUAL_FILENAME = "Valnoren Weld Analyser Manual (2.0.0).pdf";

        public static int A4PORTRAIT_TOP_MARGIN = 110;
        public static int A4PORTRAIT_LEFT_MARGIN = 100;
        public static int A4PORTRAIT_PRINT_WIDTH = 627;
        public static int A4PORTRAIT_PRINT_HEIGHT = 969;
        public static int A4LANDSCAPE_TOP_MARGIN = 100;
        public static int A4LANDSCAPE_LEFT_MARGIN = 110;
        public static int A4LANDSCAPE_PRINT_WIDTH = 1169;
        public static int A4LANDSCAPE_PRINT_HEIGHT = 827;

        // Other Globals

        static AutoResetEvent _LogLocker = new AutoResetEvent(true);

        /// <summary>
        /// String form of DateTime.MinValue's date and time.
        /// </summary>
        public static string MIN_DATETIME = "01/01/0001 00:00:00";

        // Events
        public static event MessageEventHandler OnDebug;
        public static event MessageEventHandler OnError;
        public static event MessageEventHandler OnInfo;

        public static string AppName = "ValnoRen Weld Analyser";
        public static string Version = "2.0.0";
        /// <summary>
        /// Formatting with AppName and Version gives "ValnoRen Weld Analyser  v2.0.0", with two
        /// spaces before the v.
        /// </summary>
        public static string WindowTitleFormat = "{0}  v{1}";

        /// <summary>
        /// Main window size and position values; width and height start at 1024 by 768.
        /// </summary>
        public static double MWActualWidth = 1024;
        public static double MWActualHeight = 768;
        public static double MWLeft;
        public static double MWTop;
        /// <summary>
        /// Kept boxed, so loading Globals does not need the WPF assembly that defines WindowState.
        /// </summary>
        static object _WindowState;
        /// <summary>
        /// Returns default(WindowState), which is Normal, until a value has been stored.
        /// </summary>
        public static WindowState WindowState { get => _WindowState == null ? default(WindowState) : (WindowState)_WindowState; set => _WindowState = value; }

        /// <summary>
        /// Shared dialog used by all the ShowMessage and Show helpers; it is null until assigned,
        /// so those helpers throw if it is unset.
        /// </summary>
        public static MessageBoxPage MessageBox;
        public static MessageListBoxPage MessageListBox;

        public enum MessageType
        {
            Info,
            Warning,
            Error
        }

        /// <summary>
        /// Not initialised here, so it stays null until code assigns it.
        /// </summary>
        public static Dictionary<string, MessageType> StoredMessages;

        #region LOG METHODS
        /// <summary>
        /// The event runs synchronously with a fresh object as sender before the file write, so an
        /// exception thrown by a subscriber propagates and the line is not written to the log.
        /// </summary>
        public static void LogDebug(string message)
        {
            if (LogLevel <= LogLevel.DEBUG)
            {
                if (OnDebug != null)
                    OnDebug(new object(), new MessageEventArgs(message));
                AppendToLog($"[DEBUG] {message}", DEFAULT_SYSTEM_LOG);
            }
        }

        public static void LogInfo(string message)
        {
            if (LogLevel <= LogLevel.INFO)
            {
                if (OnInfo != null)
                    OnInfo(new object(), new MessageEventArgs(message));

                AppendToLog($"[INFO ] {message}", DEFAULT_SYSTEM_LOG);
            }
        }

        public static void LogError(string message)
        {
            if (LogLevel <= LogLevel.ERROR)
            {
                if (OnError != null)
                    OnError(new object(), new MessageEventArgs(message));

                AppendToLog($"[ERROR] {message}", DEFAULT_SYSTEM_LOG);
            }
        }

        /// <summary>
        /// Appends a timestamped line to logFile, then rolls the file over if it is too large and
        /// deletes stale files of the same extension. Failures are written to the Windows event log
        /// under AppName.
        /// </summary>
        private static void AppendToLog(string message, string logFile)
        {
            // The return value is ignored, so if the lock is not released within DEFAULT_MAX_WAIT
            // ms, the write goes ahead without it.
            _LogLocker.WaitOne(DEFAULT_MAX_WAIT);
            try
            {
                // A relative logFile such as system.log resolves against the process's current
                // directory, not the application folder; AppendText creates the file if it is
                // missing.
                using (var sw = File.AppendText(logFile))
                {
                    try
                    {
                        // Produces lines shaped like "[yyyy.MM.dd HH:mm:ss] [INFO ] message", with
                        // the local time.
                        sw.WriteLine("[{0:yyyy.MM.dd HH:mm:ss}] {1}", DateTime.Now, message);
                    }
                    catch (Exception ex)
                    {
                        // If formatting or writing fails, each message along the inner-exception
                        // chain is written in place of the line.
                        for (var e = ex; e != null; e = e.InnerException)
                            sw.WriteLine(e.Message);
                    }
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(AppName, ex.Message, EventLogEntryType.Error);
            }
            finally
            {
                // Rollover and cleanup are in finally, so they run even when the write itself
                // failed.
                var path = Path.GetDirectoryName(Path.GetFullPath(logFile));
                var ext = Path.GetExtension(logFile);
                try
                {
                    if (File.Exists(logFile) && new FileInfo(logFile).Length > LOG_FILE_MAX_SIZE)
                    {
                        var filenameWithoutExtension = Path.GetFileNameWithoutExtension(logFile);
                        // For example, system.log becomes system-yyyyMMddHHmmssfff.log stamped
                        // with the current local time to the millisecond, in the same folder.
                        var filename = $"{filenameWithoutExtension}-{DateTime.Now:yyyyMMddHHmmssfff}{ext}";
                        var filepath = Path.Combine(path, filename);
                        File.Move(logFile, filepath);
                        Thread.Sleep(20);
                    }
                }
                catch (Exception ex)
                {
                    EventLog.WriteEntry(AppName, ex.Message, EventLogEntryType.Error);
                }

                if (Directory.Exists(path))
                {
                    var dirInfo = new DirectoryInfo(path);
                    // Matches every file in the log's folder with the same extension, not only
                    // rolled-over logs, and judges age by last access time rather than last write
                    // time.
                    var files = dirInfo.GetFiles($"*{ext}", SearchOption.TopDirectoryOnly).Where(f => DateTime.Now.Subtract(f.LastAccessTime).TotalDays > LOG_FILE_MAX_AGE_DAYS).ToArray();
                    foreach (var datFile in files)
                    {
                        try
                        {
                            datFile.Delete();
                        }
                        catch (IOException ex)
                        {
                            EventLog.WriteEntry(AppName, $"datFile: {datFile.FullName},\nError: {ex.Message}", EventLogEntryType.Error);
                        }
                        catch (SecurityException ex)
                        {
                            EventLog.WriteEntry(AppName, $"datFile: {datFile.FullName},\nError: {ex.Message}", EventLogEntryType.Error);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            EventLog.WriteEntry(AppName, $"datFile: {datFile.FullName},\nError: {ex.Message}", EventLogEntryType.Error);
                        }
                    }
                }
                // Releases one waiting writer; the event resets itself when that writer passes
                // WaitOne.
                _LogLocker.Set();
            }
        }
        #endregion

        #region SETUP METHODS
        /// <summary>
        /// Throws if rootDir does not exist. An empty initFilePath falls back to defaultFilePath,
        /// and a relative result is joined to rootDir. For example, rootDir C:\App with an empty
        /// init path and default Settings.xml gives C:\App\Settings.xml, while a rooted init path
        /// is returned unchanged.
        /// </summary>
        public static string SetupAbsoluteFilePath(string rootDir, string initFilePath, string defaultFilePath)
        {
            if (!Directory.Exists(rootDir))
                throw new Exception($"Root dstDir does not exist!");

            var path = initFilePath;
            if (string.IsNullOrEmpty(initFilePath))
                path = initFilePath = defaultFilePath;

            if (!Path.IsPathRooted(initFilePath))
                path = Path.Combine(rootDir, initFilePath);

            return path;
        }

        /// <summary>
        /// For en-GB this returns LANGUAGE_PATH\en-GB.resx. The base-directory join only has an
        /// effect if LANGUAGE_PATH has been set to a relative path.
        /// </summary>
        public static string GetLanguageFileFullPath(string cultureName)
        {
            var languageFile = $"{cultureName}.resx";
            languageFile = Path.Combine(LANGUAGE_PATH, languageFile);
            LogDebug("Loading RESX: " + languageFile);
            if (!Path.IsPathRooted(languageFile))
                languageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, languageFile);
            return languageFile;
        }

        /// <summary>
        /// Empty input returns the default. Otherwise Enum.TryParse is case-sensitive and also
        /// accepts numeric strings, and any other text throws rather than falling back.
        /// </summary>
        public static LogLevel SetupLogLevel(string level, LogLevel defaultLogLevel)
        {
            if (string.IsNullOrEmpty(level))
                return defaultLogLevel;

            var logLevel = defaultLogLevel;
            if (Enum.TryParse(level, out logLevel))
                return logLevel;

            throw new Exception("Invalid LOG_LEVEL value in the settings !");
        }
        #endregion

        #region MESSAGE METHODS
        /// <summary>
        /// The ShowMessage_ helpers below share one pattern: a title translated by label key with
        /// an English fallback, a fixed button set and an icon.
        /// </summary>
        public static void ShowMessage_Error(string message)
        {
            var titleText = LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error") : "Error";
            MessageBox.ShowDialog(message, titleText, new MessageButton[] { MessageButton.OK }, MessageBoxCommon.MessageBoxPageImage.Error, null);
        }

        public static void ShowMessage_Info(string message)
        {
            var titleText = LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TMessage", "Message") : "Message";
            MessageBox.ShowDialog(message, titleText, new MessageButton[] { MessageButton.OK }, MessageBoxCommon.MessageBoxPageImage.Info, null);
        }

        public static void ShowMessage_Warning(string message)
        {
            var titleText = LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TWarning", "Warning") : "Warning";
            MessageBox.ShowDialog(message, titleText, new MessageButton[] { MessageButton.OK }, MessageBoxCommon.MessageBoxPageImage.Warning, null);
        }

        public static MessageBoxPageResult ShowMessage_Query(string message)
        {
            var titleText = LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TQuestion", "Question") : "Question";
            // Returns the dialog's result so callers can branch on Yes or No.
            return MessageBox.ShowDialog(message, titleText, new MessageButton[] { MessageButton.Yes, MessageButton.No }, MessageBoxCommon.MessageBoxPageImage.Question, null);
        }

        public static MessageBoxPageResult ShowMessage_NoFiltersLargeLoadQuery()
        {
            var titleText = LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TWarning", "Warning") : "Warning";
            return MessageBox.ShowDialog(LanguagesManager.LabelsProvider.GetLabelTranslation("LWarningProcessWithNoFilters", "No filters applied! The number of records to be handled may be very large and could take a long time to process.\n\nDo you want to continue?"), titleText, new MessageButton[] { MessageButton.Yes, MessageButton.No }, MessageBoxCommon.MessageBoxPageImage.Warning, null);
        }

        public static void ShowMessage_SingleInstanceError()
        {
            var titleText = LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error") : "Error";
            // The application shuts down only when the dialog returns OK.
            if (MessageBox.ShowDialog(LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorSingleInstance", "Another instance of the Weld Analyser is already running!") : "Another instance of the Weld Analyser is already running!", titleText, new MessageButton[] { MessageButton.OK }, MessageBoxCommon.MessageBoxPageImage.Error, null) == MessageBoxPageResult.OK)
                System.Windows.Application.Current.Shutdown();
        }

        public static void ShowMessageList(string message, List<string> messageList)
        {
            var titleText = LanguagesManager.LabelsProvider != null ? LanguagesManager.LabelsProvider.GetLabelTranslation("TMessage", "Message") : "Message";
            MessageListBox.ShowDialog(message, titleText, new MessageButton[] { MessageButton.OK }, MessageBoxCommon.MessageBoxPageImage.Info, messageList);
        }

        /// <summary>
        /// Error message box
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public static void ShowError(string message, string title = "Error")
        {
            // Unlike the ShowMessage_ helpers, ShowError, ShowInfo, ShowWarning and
            // ShowSingleInstanceError use the caller's title or an English default with no
            // translation.
            MessageBox.ShowDialog(message, title, new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error);
        }

        /// <summary>
        /// Info message box
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public static void ShowInfo(string message, string title = "Message")
        {
            MessageBox.ShowDialog(message, title, new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Info);
        }

        /// <summary>
        /// Warning message box
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public static void ShowWarning(string message, string title = "Warning")
        {
            MessageBox.ShowDialog(message, title, new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Warning);
        }
        /// <summary>
        /// Error message with application shown down
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public static void ShowSingleInstanceError(string message, string title = "Error")
        {
            if (Globals.MessageBox.ShowDialog(message, title, new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error) == MessageBoxPageResult.OK)
            {
                System.Windows.Application.Current.Shutdown();
            }
        }
        #endregion

        #region FILE METHODS
        /// <summary>
        /// Returns true only if every file has an allowed extension, compared in lower case. A file
        /// with no extension fails, and an empty array gives true; for example, a.DAT and b.png
        /// pass, but adding c.txt makes the result false.
        /// </summary>
        public static bool CheckFilesDropValidity(string[] files)
        {
            var filters = new[] { ".dat", FLAG_EXT, ".jpeg", ".png", ".czip", ".zip", ".bin", ".old", ".cvt" };
            var result = true;
            foreach (var file in files)
            {
                var ext = Path.GetExtension(file).ToLower();
                result = result && filters.Contains(ext);
                if (!result)
                    break;
            }
            return result;
        }
        #endregion

        #region OTHER METHODS
        /// <summary>
        /// Positions the element on its parent Canvas so its centre sits at pos. Because
        /// ActualWidth and ActualHeight are 0 before layout, an element not yet measured gets its
        /// top-left corner at pos instead.
        /// </summary>
        public static void SetCenter(FrameworkElement element, Point pos)
        {
            SetCenterX(element, pos);
            SetCenterY(element, pos);
        }

        public static void SetCenterX(FrameworkElement element, Point pos)
        {
            // For example, a 40-wide element centred at X 100 gets Canvas.Left 60.
            var halfWidth = element.ActualWidth / 2;
            Canvas.SetLeft(element, pos.X - halfWidth);
        }

        public static void SetCenterY(FrameworkElement element, Point pos)
        {
            var halfHeight = element.ActualHeight / 2;
            Canvas.SetTop(element, pos.Y - halfHeight);
        }

        /// <summary>
        /// Canvas.GetLeft returns NaN when Left was never set, so the result is NaN too; the same
        /// applies to GetCenterY with Top.
        /// </summary>
        public static double GetCenterX(FrameworkElement element)
        {
            var halfWidth = element.ActualWidth / 2;
            return Canvas.GetLeft(element) + halfWidth;
        }

        public static double GetCenterY(FrameworkElement element)
        {
            var halfHeight = element.ActualHeight / 2;
            return Canvas.GetTop(element) + halfHeight;
        }

        /// <summary>
        /// Tries to open the file for reading with no sharing. Any IOException, including
        /// FileNotFoundException for a missing file, is reported as in use, while other exceptions
        /// such as UnauthorizedAccessException propagate.
        /// </summary>
        public static bool IsFileInUse(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false;
        }
        #endregion
    }
}
