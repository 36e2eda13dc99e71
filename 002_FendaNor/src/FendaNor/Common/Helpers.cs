using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace FendaNor.Common
{
	public static class Helpers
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
			dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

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



		/// <summary>
		/// This is static and not const, so callers can change the limit at run time. The value is
		/// 1,000,000 bytes.
		/// </summary>
		public static int ERROR_LOG_MAX_SIZE = 1000000;//1 M

	}
}
