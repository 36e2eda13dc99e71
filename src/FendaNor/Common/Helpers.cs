using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;

namespace FendaNor.Common
{
	public static partial class Helpers
    {
		#region WriteEventEntry


		/// <summary>
		/// This function adds an event to the event log.
		/// </summary>
		public static void WriteEventEntry(String ServiceName,EventLog EventLog, String Message, EventLogEntryType EventType, int ID, Int16 Category)
		{
			// This overwrites Log and Source on the caller's EventLog instance on every call.
			EventLog.Log = "Application";
			EventLog.Source = ServiceName;
			EventLog.WriteEntry(Message, EventType, ID, Category);
		}
		#endregion

		#region Create Log
		/// <summary>
		/// Create / recreates an error log.
		/// </summary>
		/// <param name="ex">Exception</param>
		public static void CreateLog(Exception ex)
		{
			// BaseDirectory is the folder of the running application, not the current directory.
			String path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Error.log");
			CreateLog(ex, path);
		}
		/// <summary>
		/// Create / recreates an error log in the specified path.
		/// </summary>
		/// <param name="ex">Exception</param>
		/// <param name="path"></param>
		public static void CreateLog(Exception ex, String path)
		{
			List<string> Log = new List<string>();
			// Walks the chain from the outer exception inward and adds two lines for each
			// exception.
			while (ex != null)
			{
				Log.Add(ex.Message);
				Log.Add(ex.StackTrace);
				ex = ex.InnerException;
			}
			CreateLog(Log, path);
		}
		/// <summary>
		/// Create / recreates an error log.
		/// </summary>
		public static void CreateLog(List<string> Log, String path)
		{
			String extension = ".log";
			if (String.IsNullOrEmpty(Path.GetExtension(path)))
			{
				path = Path.GetFileNameWithoutExtension(path) + extension;
			}
			// File.CreateText replaces any existing file. The timestamp is written once, on the
			// same line as the first entry.
			using (StreamWriter writer = File.CreateText(path))
			{
				writer.Write("[{0:yyyy.MM.dd HH:mm:ss}] ", DateTime.Now);
				foreach (String Entry in Log)
				{
					writer.WriteLine(Entry);
				}
				writer.Flush();
				writer.Close();
			}
		}
		#endregion

		#region Append to Log
		/// <summary>
		/// Appends to an existing error log.
		/// </summary>
		/// <param name="ex">Exception</param>
		public static void AppendToLog(Exception ex)
		{
			String path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Error.log");
			AppendToLog(ex, path);
		}
		/// <summary>
		/// Appends to an existing error log in the specified path.
		/// </summary>
		/// <param name="ex">Exception</param>
		/// <param name="path"></param>
		public static void AppendToLog(Exception ex, String path)
		{
			List<string> Log = new List<string>();
			while (ex != null)
			{
				Log.Add(ex.Message);
				Log.Add(ex.StackTrace);
				ex = ex.InnerException;
			}
			AppendToLog(Log, path);
		}
		/// <summary>
		/// Appends to an existing error log.
		/// </summary>
		/// <param name="message">String</param>
		public static void AppendToLog(String message)
		{
			String path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Error.log");
			AppendToLog(message, path);
		}
		/// <summary>
		/// Appends to an existing error log in the specified path.
		/// </summary>
		/// <param name="message">String</param>
		/// <param name="path"></param>
		public static void AppendToLog(String message, String path)
		{
			AppendToLog(new List<string>() { message }, path);
		}
		/// <summary>
		/// Appends to an existing error log in the specified path.
		/// </summary>
		public static void AppendToLog(List<string> Log, String path)
		{
			// A missing file is created through CreateLog, whose timestamp has whole seconds only.
			if (!File.Exists(path)){CreateLog(Log,path);return;}
			String extension = ".log";
			if (String.IsNullOrEmpty(Path.GetExtension(path)))
			{
				path = Path.GetFileNameWithoutExtension(path) + extension;
			}

			try
			{
				using (StreamWriter writer = File.AppendText(path))
				{
					// Only the first entry of each call shares the timestamp line. Later entries
					// each get their own line.
					writer.Write("[{0:yyyy.MM.dd HH:mm:ss.fffff}] ", DateTime.Now);
					foreach (String Entry in Log)
					{
						writer.WriteLine(Entry);
					}
					writer.Flush();
					writer.Close();
				}

				//If file is over the max size remove it.
				if (File.Exists(path) && new FileInfo(path).Length > ERROR_LOG_MAX_SIZE)
				{
					try
					{ File.Delete(path); }
					catch {  }
				}
			}
			catch (IOException ex)
			{
				Console.WriteLine("Helpers.AppendToLog:  Error=({0})", ex.Message);
			}
		}
		#endregion

		#region Create Shortcut
		public static String CreateShortcut(string shortcutName, string shortcutFolder, string tragetFilePath, string IconLocation = null, string cmdLineArgs = null, string descritpion = null)
		{
			if (String.IsNullOrWhiteSpace(shortcutName))
			{ throw new ArgumentNullException("Invalid shortcut name."); }

			if (String.IsNullOrWhiteSpace(shortcutFolder))
			{ throw new ArgumentNullException("Invalid shortcut folder."); }

			if (String.IsNullOrWhiteSpace(tragetFilePath))
			{ throw new ArgumentNullException("Invalid traget file path."); }

			// Text after the last dot is dropped, so "Report.v2" becomes "Report". A name without
			// a dot is kept whole.
			shortcutName = Path.GetFileNameWithoutExtension(shortcutName);

			if (!Directory.Exists(shortcutFolder))
			{
				Directory.CreateDirectory(shortcutFolder);
			}

			string shortcutLocation = Path.Combine(shortcutFolder, shortcutName + ".lnk");


			//Windows Script Host Shell Object
			dynamic shell = Microsoft.VisualBasic.Interaction.CreateObject("WScript.Shell");

			// Nothing is written to disk until Save. Save overwrites a shortcut already at this
			// path.
			dynamic shortcut = shell.CreateShortcut(shortcutLocation);

			shortcut.TargetPath = tragetFilePath;
			// The program starts in its own folder, so its relative paths resolve against the
			// install folder.
			shortcut.WorkingDirectory = Path.GetDirectoryName(tragetFilePath);
			if (!String.IsNullOrWhiteSpace(IconLocation)){ shortcut.IconLocation = IconLocation; }
			if (!String.IsNullOrWhiteSpace(cmdLineArgs)){ shortcut.Arguments = cmdLineArgs; }
			if (!String.IsNullOrWhiteSpace(descritpion)){ shortcut.Description = descritpion; }
			shortcut.Save();

			return shortcutLocation;
		}
		#endregion



		#region Files

		/// <summary>
		/// Deletes a file, trying up to <paramref name="retries"/> times 100 ms apart. A missing
		/// file counts as deleted. Returns false when every attempt failed.
		/// </summary>
		public static bool TryDeleteFile(string path, int retries = 1)
		{
			for (int attempt = 1; attempt <= retries; attempt++)
			{
				try
				{
					if (File.Exists(path))
					{
						File.SetAttributes(path, FileAttributes.Normal);
						File.Delete(path);
					}
					return true;
				}
				catch (Exception)
				{
					if (attempt < retries) Thread.Sleep(100);
				}
			}
			return false;
		}

		/// <summary>
		/// Copies a file over any existing target, trying up to <paramref name="retries"/> times
		/// 100 ms apart. Returns false when every attempt failed, e.g. a missing source.
		/// </summary>
		public static bool TryCopyFile(string sourceFile, string destinationFile, int retries = 1)
		{
			for (int attempt = 1; attempt <= retries; attempt++)
			{
				try
				{
					File.Copy(sourceFile, destinationFile, true);
					return true;
				}
				catch (Exception)
				{
					if (attempt < retries) Thread.Sleep(100);
				}
			}
			return false;
		}

		/// <summary>
		/// Deletes the files in a folder, and its sub folders too when <paramref name="recursive"/>
		/// is set. The folder itself stays. Returns false when anything could not be deleted.
		/// </summary>
		public static bool TryCleanDirectory(string directory, bool recursive)
		{
			if (!Directory.Exists(directory)) return true;
			bool result = true;
			foreach (string file in Directory.GetFiles(directory))
			{
				result &= TryDeleteFile(file);
			}
			if (recursive)
			{
				foreach (string dir in Directory.GetDirectories(directory))
				{
					try { Directory.Delete(dir, true); }
					catch (Exception) { result = false; }
				}
			}
			return result;
		}
		#endregion

		#region Text and coordinates

		/// <summary>
		/// Index of <paramref name="value"/> in <paramref name="array"/>, -1 when absent.
		/// </summary>
		public static int IndexOfString(string[] array, string value)
		{
			return Array.IndexOf(array, value);
		}

		/// <summary>
		/// Reads a stored coordinate in decimal degrees ("51.5083333", invariant culture). Text
		/// that is no number, such as "-" for no position, gives 0.
		/// </summary>
		public static double ParseCoordinate(string coordinate)
		{
			double value;
			return double.TryParse(coordinate, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		/// <summary>
		/// True when both texts are decimal degrees within range: latitude -90..90, longitude
		/// -180..180.
		/// </summary>
		public static bool AreCoordinatesValid(string latitude, string longitude)
		{
			double lat, lon;
			if (!double.TryParse(latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out lat)) return false;
			if (!double.TryParse(longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out lon)) return false;
			return lat >= -90 && lat <= 90 && lon >= -180 && lon <= 180;
		}
		#endregion

		#region System

		/// <summary>
		/// The signed-in user as DOMAIN\user.
		/// </summary>
		public static string GetCurrentSystemUser()
		{
			return Environment.UserDomainName + "\\" + Environment.UserName;
		}

		/// <summary>
		/// True when a network connection is up. The map views use it before loading map tiles.
		/// </summary>
		public static bool IsInternetAvailable()
		{
			return NetworkInterface.GetIsNetworkAvailable();
		}
		#endregion

		/// <summary>
		/// This is static and not const, so callers can change the limit at run time. The value is
		/// 1,000,000 bytes.
		/// </summary>
		public static int ERROR_LOG_MAX_SIZE = 1000000;//1 M

	}
}
