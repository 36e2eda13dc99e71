/*
 * Holds application-wide constants, mutable settings and helper functions used across the app.
 * LogDebug, LogInfo and LogError filter on LogLevel, raise a matching event, then call
 * AppendToLog. AppendToLog writes a timestamped line, rotates the file once it passes the size
 * limit and purges old files of the same extension, serialised by an auto-reset event. The message
 * box helpers forward to the MessageBox field, which must be assigned before any of them is
 * called. The remaining helpers resolve settings paths, parse a log level, check the extensions of
 * dropped files and position elements on a Canvas by their centre.
 */
using FendaNor.Common.Logging;
using FendaNor.Dialogs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.Common
{
  public static class Globals
  {
    public const int DEFAULT_MAX_WAIT = 10000;
    public const LogLevel DEFAULT_LOG_LEVEL = LogLevel.DEBUG;

    public const string FLAG_EXT = ".jpg";

    public static string DEFAULT_SYSTEM_LOG = "system.log";
    /// <summary>
    /// 1 * 1024 * 1000 = 1,024,000 bytes; AppendToLog rotates the file once its length exceeds
    /// this.
    /// </summary>
    public static int LOG_FILE_MAX_SIZE = 1 * 1024 * 1000;  // 1MB max size
    /// <summary>
    /// Compared with each file's last access time, not its write time.
    /// </summary>
    public static int LOG_FILE_MAX_AGE_DAYS = 3;  // Purge LOG files older than 3 days

    public static LogLevel LogLevel = LogLevel.DEBUG;
    public static string APP_SETTINGS = "Settings.xml";

    public static string UI_LANGUAGE = "en-GB";
    public static string DEFAULT_UI_LANGUAGE = "en-GB";
    public static string LANGUAGE_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
    public static string FLAGS_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Flags");

    public static string DEF_SETTINGS_DIRECTORY = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings");
    public static string OBVARA_APPDATA_FOLDER = @"ObvaRa";
    public static string LIBRARY_FOLDER = @"Library";
    public static string USB_IMPORT_FOLDER = @"USB";
    public static string MOBILE_IMPORT_FOLDER = @"Mobile";
    public static string FEL_FILE_IMPORT_FOLDER = @"RDF Data Files";
    public static string TEMP_FOLDER = @"Temp";

    public static int A4_TOP_MARGIN = 100;
    public static int A4_LEFT_MARGIN = 100;
    public static int A4_PRINT_WIDTH = 627;
    public static int A4_PRINT_HEIGHT = 969;

    public static string AppName = @"ValnoRen Weld Analyser";
    public static string Version = @"1.7.9";

    public static string WindowTitleFormat = @"{0}  v {1}";

    public static IMessageBoxPage MessageBox;

    /// <summary>
    /// Starts signalled, so the first log call enters at once; each AppendToLog call resets it on
    /// entry and sets it again in its finally block.
    /// </summary>
    private static AutoResetEvent _LogLocker = new AutoResetEvent(true);

    public static event MessageEventHandler OnDebug;
    public static event MessageEventHandler OnError;
    public static event MessageEventHandler OnInfo;

    public static void LogDebug(string message)
    {
      // Passes when the configured level is at or below DEBUG in the enum's numeric order;
      // subscribers are notified before the line is written to the file.
      if (LogLevel <= LogLevel.DEBUG)
      {
        if (OnDebug != null)
        {
          OnDebug(new object(), new MessageEventArgs(message));
        }
        AppendToLog(String.Format("[DEBUG] {0}", message), DEFAULT_SYSTEM_LOG);
      }
    }
    public static void LogInfo(string message)
    {
      if (LogLevel <= LogLevel.INFO)
      {
        if (OnInfo != null)
        {
          OnInfo(new object(), new MessageEventArgs(message));
        }
        AppendToLog(String.Format("[INFO ] {0}", message), DEFAULT_SYSTEM_LOG);
      }
    }
    public static void LogError(string message)
    {
      if (LogLevel <= LogLevel.ERROR)
      {
        if (OnError != null)
        {
          OnError(new object(), new MessageEventArgs(message));
        }
        AppendToLog(String.Format("[ERROR] {0}", message), DEFAULT_SYSTEM_LOG);
      }
    }

    private static void AppendToLog(string message, string logFile)
    {
      // Waits at most DEFAULT_MAX_WAIT (10,000 ms); the result is not checked, so after the
      // timeout the write goes ahead without holding the event.
      _LogLocker.WaitOne(Globals.DEFAULT_MAX_WAIT);

      try
      {
        // DEFAULT_SYSTEM_LOG is a bare file name, so it resolves against the process's current
        // directory; each line looks like "[yyyy.MM.dd HH:mm:ss] [INFO ] text".
        using (StreamWriter sw = File.AppendText(logFile))
        {
          try
          {
            sw.WriteLine("[{0:yyyy.MM.dd HH:mm:ss}] {1}", DateTime.Now, message);
          }
          catch (Exception Ex)
          {
            // If the write fails, the message of each exception in the inner-exception chain is
            // written in its place.
            for (Exception ex = Ex; ex != null; ex = ex.InnerException)
            {
              sw.WriteLine(ex.Message);
            }
          }
          sw.Close();
        }
      }
      catch (Exception ex)
      {
        // Failures to open the file go to the Windows event log, with AppName as the source.
        EventLog.WriteEntry(Globals.AppName, ex.Message, EventLogEntryType.Error);
      }
      finally
      {
        string tmpLogDir = Path.GetDirectoryName(Path.GetFullPath(logFile));
        string tmpLogExt = Path.GetExtension(logFile);

        try
        {
          // Example: a system.log larger than 1,024,000 bytes is renamed to
          // system-<yyyyMMddHHmmssfff>.log in the same directory, and the next append creates a
          // fresh system.log.
          if (File.Exists(logFile) && new FileInfo(logFile).Length > LOG_FILE_MAX_SIZE)
          {
            string fileNoExt = Path.GetFileNameWithoutExtension(logFile);
            string newName = String.Format("{0}-{1:yyyyMMddHHmmssfff}{2}", fileNoExt, DateTime.Now, tmpLogExt);
            string newLogFile = Path.Combine(tmpLogDir, newName);
            File.Move(logFile, newLogFile);
            Thread.Sleep(20);   // to help background task
          }
        }
        catch (Exception ex)
        {
          EventLog.WriteEntry(Globals.AppName, ex.Message, EventLogEntryType.Error);
        }

        if (Directory.Exists(tmpLogDir))
        {
          DirectoryInfo di = new DirectoryInfo(tmpLogDir);
          // Runs on every log call and matches every file with the log's extension in that
          // directory, not only rotated ones.
          foreach (FileInfo f in di.GetFiles("*" + tmpLogExt, SearchOption.TopDirectoryOnly).Where(f => DateTime.Now.Subtract(f.LastAccessTime).TotalDays > LOG_FILE_MAX_AGE_DAYS).ToArray())
          {
            try
            {
              f.Delete();
            }
            catch (IOException ex)
            {
              EventLog.WriteEntry(Globals.AppName, string.Format("datFile: {0},\nError: {1}", f.FullName, ex.Message), EventLogEntryType.Error);
            }
            catch (System.Security.SecurityException ex)
            {
              EventLog.WriteEntry(Globals.AppName, string.Format("datFile: {0},\nError: {1}", f.FullName, ex.Message), EventLogEntryType.Error);
            }
            catch (UnauthorizedAccessException ex)
            {
              EventLog.WriteEntry(Globals.AppName, string.Format("datFile: {0},\nError: {1}", f.FullName, ex.Message), EventLogEntryType.Error);
            }
          }
        }
        // Released in finally so the next caller can enter even when writing or rotating failed.
        _LogLocker.Set();
      }
    }
    #region Setting Helper Functions


    /// <summary>
    /// Example: rootDir "Data", an empty initFilePath and the default "Settings.xml" give
    /// "Data\Settings.xml", while a rooted path is returned unchanged. Throws when rootDir does not
    /// exist.
    /// </summary>
    public static string SetupAbsoluteFilePath(string rootDir, string initFilePath, string defaultFilePath)
    {
      if (!Directory.Exists(rootDir))
      {
        throw new Exception("Root dstDir does not exist!");
      }

      string filePath = initFilePath;

      if (string.IsNullOrEmpty(initFilePath))
      {
        initFilePath = defaultFilePath;
        filePath = defaultFilePath;
      }

      if (!Path.IsPathRooted(initFilePath))
      {
        filePath = Path.Combine(rootDir, initFilePath);
      }

      return filePath;
    }

    public static string GetLanguageFileFullPath(string cultureName)
    {
      string languageFileName = String.Format("{0}.resx", cultureName);
      languageFileName = Path.Combine(LANGUAGE_PATH, languageFileName);
      Globals.LogDebug("Loading RESX: " + languageFileName);
      // Only a relative LANGUAGE_PATH reaches this step, since the default value is already built
      // from BaseDirectory; e.g. "en-GB" becomes <BaseDirectory>\Languages\en-GB.resx.
      if (!Path.IsPathRooted(languageFileName))
      {
        languageFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, languageFileName);
      }
      return languageFileName;
    }

    public static LogLevel SetupLogLevel(string level, LogLevel defaultLogLevel)
    {
      if (string.IsNullOrEmpty(level))
      {
        return defaultLogLevel;
      }

      LogLevel tmp = defaultLogLevel;

      // Enum.TryParse without ignoreCase is case-sensitive, so "INFO" parses and "info" throws; a
      // missing setting falls back to defaultLogLevel instead.
      if (!Enum.TryParse(level, out tmp))
      {
        throw new Exception("Invalid LOG_LEVEL value in the settings !");
      }

      return tmp;
    }

    /// <summary>
    /// Error message box
    /// </summary>
    /// <param name="message"></param>
    /// <param name="title"></param>
    public static void ShowError(string message, string title = "Error")
    {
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
    public static void ShowWarning(string message, string title = "Warninng")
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
      // The application shuts down only when the dialog returns OK.
      if (Globals.MessageBox.ShowDialog(message, title, new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Error) == MessageBoxPageResult.OK)
      {
        System.Windows.Application.Current.Shutdown();
      }
    }

    #endregion
    public static bool CheckFilesDropValidity(string[] files)
    {
      // FLAG_EXT supplies ".jpg"; extensions are lower-cased before the check, so ".PNG" matches.
      string[] validExtensions = new string[] { ".dat",FLAG_EXT, ".jpeg", ".png", ".czip", ".zip", ".bin", ".old", ".cvt" };

      bool isDropValid = true;

      // Every file must have a listed extension. The loop stops at the first one that does not, an
      // empty array counts as valid, and a name with no extension fails.
      foreach (string file in files)
      {
        string filExt = Path.GetExtension(file).ToLower();

        isDropValid = isDropValid && validExtensions.Contains(filExt);
        if (!isDropValid)
        {
          break;
        }
      }
      return isDropValid;
    }

    public static void SetCenter(FrameworkElement element, Point pos)
    {
      SetCenterX(element, pos);
      SetCenterY(element, pos);
    }

    public static void SetCenterX(FrameworkElement element, Point pos)
    {
      // ActualWidth is 0 until layout has run. Example: a width of 40 and pos.X of 100 set
      // Canvas.Left to 80.
      double halfW = element.ActualWidth/2;
      Canvas.SetLeft(element, pos.X - halfW);
    }

    public static void SetCenterY(FrameworkElement element, Point pos)
    {
      double halfH = element.ActualHeight / 2;
      Canvas.SetTop(element, pos.Y - halfH);
    }

    public static double GetCenterX(FrameworkElement element)
    {
      double halfW = element.ActualWidth / 2;
      // Canvas.GetLeft returns NaN when Left was never set, which makes the result NaN.
      var x = Canvas.GetLeft(element);
      return x + halfW;
    }

    public static double GetCenterY(FrameworkElement element)
    {
      double halfH = element.ActualHeight / 2;
      var y = Canvas.GetTop(element);
      return y + halfH;
    }
  }

}
