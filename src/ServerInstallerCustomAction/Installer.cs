/*
 * Runs as an installer custom action that the install framework calls on install and uninstall.
 * Install logs the context parameters, puts a desktop shortcut to the application executable in
 * the target folder, and removes file-type associations. Uninstall removes that shortcut and the
 * same associations. Every step writes timestamped lines to one installer log under the user's
 * roaming application data folder. Exceptions, including those from the base calls, are caught and
 * logged instead of being passed back to the caller.
 */
using FendaNor.Common;
using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;

namespace ServerInstallerCustomAction
{
	[RunInstaller(true)]
	public class Installer : System.Configuration.Install.Installer
	{
		/// <summary>
		/// The logs folder is created here because the first write to a missing log file goes
		/// through File.CreateText, which needs its folder to exist. A failure here is ignored.
		/// </summary>
		public Installer()
		{
			InitializeComponent();

			try
			{
				if (!Directory.Exists(LOGS_FOLDER))
				{ Directory.CreateDirectory(LOGS_FOLDER); }
			}
			catch { }
		}

		#region MAIN INSTALLER Methods

		public override void Install(IDictionary stateSaver)
		{
			try
			{
				base.Install(stateSaver);

				LogInstall("Install Started.");
				LogInstall("=========================");

				// Trailing slashes are trimmed before the path is combined with the executable
				// name. For example, "C:\App\" becomes "C:\App", which then gives "C:\App\" plus
				// the executable name.
				string installDir = Context.Parameters["TargetDir"];
				//trim any slashes off end of string
				if (!String.IsNullOrWhiteSpace(installDir))
				{ installDir = installDir.TrimEnd(new char[] { '/', '\\' }); }

				LogInstall(String.Format("installDir: {0}", installDir));

				foreach (var key in Context.Parameters.Keys)
				{ LogInstall(String.Format("{0}: {1}", key.ToString(), Context.Parameters[key.ToString()].ToString())); }

				LogInstall("=========================");

				// If TargetDir was not passed, installDir is null and Path.Combine throws inside
				// PutShortcutOnDesktop, which logs the error and returns.
				PutShortcutOnDesktop(installDir);
				// Association keys that this method owns are cleared on install as well as on
				// uninstall.
				RemoveAssociations();

				LogInstall("Install Finished.");

			}
			catch (Exception ex)
			{ LogError("Install", String.Format("Install failed. Error: {0}", ex.Message), ex.InnerException); }
		}

		public override void Uninstall(IDictionary savedState)
		{
			try
			{
				base.Uninstall(savedState);

				LogInstall("Uninstall Started.");

				RemoveShortcutFromDesktop();
				RemoveAssociations();

				LogInstall("Uninstall Finished.");

			}
			catch (Exception ex)
			{ LogError("Uninstall", String.Format("Uninstall failed. Error: {0}", ex.Message), ex.InnerException); }
		} 
		#endregion



		public const string COMPANY_NAME = "SolnorixTech";
		public const string APP_EXE_NAME = "FendaNor.exe";
		public const string DESKTOP_SHORTCUT_TITLE = "ValnoRen Weld Analyser";
		public const string DESKTOP_SHORTCUT_DESCRIPTION = "Launch ValnoRen Weld Analyser";


		/// <summary>
		/// These paths are computed once, when the type is initialized, from the roaming AppData
		/// folder of the account that runs the installer.
		/// </summary>
		public static String APPDATA_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), COMPANY_NAME);
		public static String LOGS_FOLDER = Path.Combine(APPDATA_FOLDER, "Logs");
		public static String SYSTEM_LOG_FILE = Path.Combine(LOGS_FOLDER, "Installer.log");


		#region  INSTALLER Methods

		public static void PutShortcutOnDesktop(string installDir)
		{
			try
			{
				string appExePath = Path.Combine(installDir, APP_EXE_NAME);
				LogInstall(String.Format("Put shortcut on desktop. \"{0}\"=\"{1}\" ", DESKTOP_SHORTCUT_TITLE, appExePath));

				string desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
				// CreateShortcut drops any extension from the title, appends ".lnk", and sets the
				// working directory to the executable's folder. No icon is passed, so the shortcut
				// keeps the target's default icon.
				string newShortcutPath = Helpers.CreateShortcut(DESKTOP_SHORTCUT_TITLE, desktopDirectory, appExePath, cmdLineArgs: null, descritpion: DESKTOP_SHORTCUT_DESCRIPTION);

				LogInstall(String.Format("Putting shortcut completed."));
			}
			catch (Exception ex)
			{ LogError("PutShortcutOnDesktop", String.Format("Put shortcut on desktop failed. Error: {0}", ex.Message), ex.InnerException); }
		}

		public static void RemoveShortcutFromDesktop()
		{
			try
			{
				LogInstall(String.Format("Removing shortcut from desktop. \"{0}\" ", DESKTOP_SHORTCUT_TITLE));

				string desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

				// This must match the name CreateShortcut built: the title plus ".lnk" in the
				// desktop folder.
				string shrtcPath = Path.Combine(desktopDirectory, DESKTOP_SHORTCUT_TITLE + ".lnk");

				if (File.Exists(shrtcPath))
				{
					File.Delete(shrtcPath);
					LogInstall(String.Format("Removing shortcut completed."));
				}
				else
				{ LogInstall(String.Format("Removing shortcut incomplete. The shortcut is missing from desktop")); }
			}
			catch (Exception ex)
			{ LogError("RemoveShortcutFromDesktop", String.Format("Removing shortcut from desktop failed. Error: {0}", ex.Message), ex.InnerException); }
		}

		public static void RemoveAssociations()
		{
			// Passing false means a key that is already missing is not an error. The program key
			// gets the extension appended, as in "Caldertech.FendaNor.bin".
			foreach(string ext in new string[] { ".bin", ".cvt", ".czip", ".dat", ".old" })
			{
				// For ".bin", the machine-wide ".bin" key is deleted only when its default value
				// is the program key ending in ".bin". The per-user ".bin" key gets the same
				// check, and the per-user program key is then deleted without one.
				DeleteAssociationIfOwned(Registry.ClassesRoot, ext, "Caldertech.FendaNor" + ext);
				Registry.ClassesRoot.Close();
				DeleteAssociationIfOwned(Registry.CurrentUser, "Software\\Classes\\" + ext, "Caldertech.FendaNor" + ext);
				Registry.CurrentUser.DeleteSubKeyTree("Software\\Classes\\Caldertech.FendaNor" + ext, false);
				Registry.CurrentUser.Close();
			}
		}

		/// <summary>
		/// Opens the key read-only and compares its default value to progId, ignoring case. The
		/// handle is released by the using block before the tree is deleted. A missing key, or one
		/// that names another program, is left unchanged.
		/// </summary>
		private static void DeleteAssociationIfOwned(RegistryKey root, string subKey, string progId)
		{
			using (RegistryKey key = root.OpenSubKey(subKey))
			{
				if (key == null || !String.Equals(key.GetValue(null) as string, progId, StringComparison.OrdinalIgnoreCase))
				{ return; }
			}
			root.DeleteSubKeyTree(subKey, false);
		}

		#endregion


		#region Log Methods

		/// <summary>
		/// The message is written to the installer log with an error tag, through the same append
		/// path as LogInstall.
		/// </summary>
		private static void LogError(string exceptionSource, string message, Exception innerException)
		{
			string Err = String.Format("Source: {0}\nMessage: {1}\nInnerException: {2}", exceptionSource, message, innerException);
			Helpers.AppendToLog("[ERROR  ] " + message, SYSTEM_LOG_FILE);
		}

		/// <summary>
		/// Each call writes its own timestamp line. After a write, a log larger than
		/// ERROR_LOG_MAX_SIZE (1,000,000 bytes) is deleted, so the next entry starts a new file.
		/// </summary>
		public static void LogInstall(string message)
		{
			Helpers.AppendToLog("[INSTALL] " + message, SYSTEM_LOG_FILE);
		}

		#endregion



		#region Container  (auto generated code)

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container(); 
		} 
		#endregion

		#endregion
	}
}
