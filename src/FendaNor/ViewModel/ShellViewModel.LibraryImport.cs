/*
 * Moves pending import files out of several import folders into a temporary folder and
 * bulk-imports them into the database. ExistingLibraryImport first reads the .czip source names
 * already stored in three tables, collects files by extension from the import folders, and drops
 * those already stored. It moves the rest into the temp folder, imports that folder, deletes it,
 * and then imports any queued file. _HandleCZIP picks an accessor object from
 * _AccessCZIP.FileType.
 */
using CsvHelper;
using FendaNor.Common;
using FendaNor.Model;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FendaNor.ViewModel
{
    internal partial class ShellViewModel : BaseViewModel, IShellViewModel
    {
        public void ExistingLibraryImport()
        {
            // The busy flag is set through the Dispatcher so the property changes on the UI
            // thread.
            Dispatcher.Invoke(() => IsBusyPreparingLibraryImport = true);
            List<string> comparisonCZIPs = new List<string>();
            string tempLoc;
            List<string> filesToMove;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // UNION merges the names from all three tables and drops duplicates. The
                        // LIKE pattern keeps only values ending in .czip, matched
                        // case-insensitively for ASCII.
                        cmd.CommandText = $"SELECT SourceFile FROM WelteRix WHERE SourceFile LIKE @czip UNION " +
                                          $"SELECT SourceFile FROM GatorWeld WHERE SourceFile LIKE @czip UNION " +
                                          $"SELECT SourceFile FROM SboxWeld WHERE SourceFile LIKE @czip ";
                        cmd.Parameters.Add(new SQLiteParameter("@czip", ("%.czip")));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                comparisonCZIPs.Add(reader["SourceFile"].ToString());
                            }
                        }
                    }
                }
            }
            catch (SQLiteException sqlEx)
            {
                // Only the error is logged. The comparison list stays empty or partial, so fewer
                // files, or none, are filtered out below.
                Globals.LogError(sqlEx.Message);
            }

            tempLoc = Directory.CreateDirectory(Path.Combine(Globals.TEMP_FOLDER, "LibraryImport")).FullName;
            filesToMove = new List<string>();

            // Paths are lowercased before the extension test, so a file such as A.CZIP is also
            // collected.
            filesToMove.AddRange(Directory.GetFiles(Globals.MOBILE_IMPORT_FOLDER).Where(file => file.ToLower().EndsWith(".czip")).ToList());
            filesToMove.AddRange(Directory.GetFiles(Globals.USB_IMPORT_FOLDER).Where(file => file.ToLower().EndsWith(".bin")).ToList());
            filesToMove.AddRange(Directory.GetFiles(Globals.USB_IMPORT_FOLDER).Where(file => file.ToLower().EndsWith(".cvt")).ToList());
            filesToMove.AddRange(Directory.GetFiles(Globals.FEL_FILE_IMPORT_FOLDER).Where(file => file.ToLower().EndsWith(".rdf")).ToList());
            filesToMove.AddRange(Directory.GetFiles(Globals.GPS_IMPORT_FOLDER).Where(file => file.ToLower().EndsWith(".czip")).ToList());

            // Only the file name is compared, exactly and case-sensitively, with stored SourceFile
            // values. If "run1.czip" is stored, a run1.czip file in either folder is skipped and
            // stays in place.
            filesToMove.RemoveAll(f => comparisonCZIPs.Contains(Path.GetFileName(f)));

            foreach (string file in filesToMove)
            {
                // The read-only flag is cleared so the File.Delete after the copy does not fail.
                // Normal also replaces any other attributes the file had.
                if (File.GetAttributes(file).HasFlag(FileAttributes.ReadOnly))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }

                Console.WriteLine(file);
                // A name the temp folder already holds, such as the same name from two import
                // folders, is not copied: that file stays in its import folder, not imported here.
                string dest = Path.Combine(tempLoc, Path.GetFileName(file));
                if (File.Exists(dest))
                {
                    continue;
                }
                File.Copy(file, dest);
                Thread.Sleep(100);
                File.Delete(file);
            }

            // The busy flag is cleared before the bulk import, so it only covers the gathering and
            // moving of files.
            Dispatcher.Invoke(() => IsBusyPreparingLibraryImport = false);

            BulkImportRecordsIntoDB(tempLoc);

            // The recursive delete removes the temp folder together with anything still in it
            // after the import.
            Directory.Delete(tempLoc, true);

            AppSettings.LibraryImported = true;

            // A queued file is imported only when the path is neither null nor empty.
            if (QueuedFileToImport != "" && QueuedFileToImport != null)
            {
                ImportRecordIntoDB(QueuedFileToImport, false);
            }
        }

        /// <summary>
        /// Returns a new accessor for RDF, DAT or GPS. Any other FileType, including null, reaches
        /// default and returns null, so callers must handle a null result.
        /// </summary>
        object _HandleCZIP()
        {
            switch (_AccessCZIP.FileType)
            {
                case "RDF":
                    return new AccessRDF(null, null);
                case "DAT":
                    return new AccessDAT(null, null);
                case "GPS":
                    return new AccessGPS();
                default:
                    return null;
            }
        }
    }
}
