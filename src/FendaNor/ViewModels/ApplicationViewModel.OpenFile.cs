/*
 * Imports a weld data file of one of several formats (RDF, ZIP/CZIP, DAT, CVT, BIN/OLD) into the
 * library folders, loads it into the view model, and reopens library files later on. OpenFile
 * stages the source in the temp folder through an Import* helper, then asks IsFileInLibrary
 * whether the computed library target already holds data with the same serial number. It then
 * either moves the staged files into place or handles the duplicate, loads the library copy, and
 * records it with UpdateMRUFiles. FileName, FileType, WeldData, IsBusy and AppSettings.MRUFiles
 * are shared by all these steps, and the temp folder is cleaned before and after each import.
 * Small static helpers at the end build centred iTextSharp paragraphs and table cells for PDF
 * output.
 */
using FendaNor.Common;
using FendaNor.Controls;
using FendaNor.Dialogs;
using FendaNor.Model;
using Ionic.Zip;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Input;

namespace FendaNor.ViewModels
{
    public partial class ApplicationViewModel : BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    {
        public Chart ChartBar { get; set; }
        public Chart ChartPie { get; set; }

        /// <summary>
        /// Checks the source, copies it into destinationDir and parses the copy, returning the
        /// copied path and handing back the parsed model through weldData. The extension test is
        /// case-insensitive, so "Unit.RDF" passes while "Unit.txt" throws. Both exceptions reach
        /// OpenFile's catch block, where their messages are shown to the user.
        /// </summary>
        private string ImportRDF(string srcFileName, string destinationDir, out WeldDataModel weldData)
        {
            //ensures source file exists 
            if (!File.Exists(srcFileName))
            {
                throw new Exception("The RDF Weld File is not accessible.");
            }

            if (Path.GetExtension(srcFileName).ToLower() != ".rdf")
            {
                throw new Exception("Invalid source datFile extension. Requires .RDF .");
            }

            // The copy, not the source path, is parsed and returned, so OpenFile's FileName points
            // into the temp folder until the library step moves the file.
            string fileName = CopyFileToDestDirectory(srcFileName, destinationDir);

            weldData = LoadRDF(fileName);

            FileType = FileType.RDF;

            return fileName;
        }

        /// <summary>
        /// Return True if file is locked and not available to open/copy/delete
        /// </summary>        
        protected virtual bool IsFileLocked(string srcFileName)
        {
            // Probes the file by opening it for exclusive read with FileShare.None. Any
            // IOException counts as locked. Because FileNotFoundException derives from
            // IOException, a missing file also reports true. Other exceptions, such as
            // UnauthorizedAccessException, are not caught and propagate to the caller.
            FileInfo file = new FileInfo(srcFileName);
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
                // The probe stream is closed on every path so that the check does not itself leave
                // the file locked.
                if (stream != null)
                    stream.Close();
            }
            return false;
        }
        
        /// <summary>
        /// Open the .BIN and .RDF files 
        /// </summary>
        public void OpenFile(string srcFileName)
        {
            // Record number reported by compareTempAndLibRDFFiles when an RDF already exists in
            // the library; it is used after the reload to select that record. It stays 0 for every
            // other path, and then the selection changes only if a record numbered 0 exists.
            int firstMergedRDF = 0;
            try {
                // Dispatcher.Invoke runs synchronously on the UI thread, so IsBusy is already true
                // before any file work starts; the outer finally resets it on every exit,
                // including the early returns below.
                Dispatcher.Invoke(() =>
                {
                    IsBusy = true;
                });

                // An empty or null name is logged and reported, and nothing else is touched.
                if (string.IsNullOrEmpty(srcFileName))
                {
                    string text = LabelsProvider.GetLabelTranslation("TText014", "The File name: {0} is missing !");
                    string msg = string.Format(text, srcFileName);
                    Globals.LogError(msg);
                    Dispatcher.Invoke(() =>
                    {
                        Globals.MessageBox.ShowDialog(msg, LabelsProvider.GetLabelTranslation("TError","Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);
                        // This return only leaves the lambda; the return after the Invoke call is
                        // the one that ends OpenFile.
                        return;
                    });
                    return;
                }

                // A path that no longer exists is reported and then dropped from the recent-files
                // list, so a stale menu entry disappears after one failed attempt.
                if (!File.Exists(srcFileName))
                {
                    string text = LabelsProvider.GetLabelTranslation("TText015", "The File: {0} does not exist !");
                    string msg = string.Format(text, srcFileName);
                    Globals.LogError(msg);
                    Dispatcher.Invoke(() =>
                    {
                        Globals.MessageBox.ShowDialog(msg, LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);
                        return;
                    });

                    //remove from MRUFiles
                    RemoveFromMRU(srcFileName);
                    
                    return;                    
                }

                // Everything from closing the current file through loading the new one is covered
                // by this try, so any exception is logged and shown by the catch block below
                // rather than escaping OpenFile.
                try
                {
                    //Close any opened file
                    if (IsFileOpened)
                    {
                        // The current file is closed before staging begins, so the previous file's
                        // model and state do not mix with the new import.
                        Close();
                    }
                    
                    // destinationDir is only a default; each case of the switch below replaces it
                    // with the folder for that file type.
                    string destinationDir = Globals.LIBRARY_FOLDER;
                    string tempDir = Globals.TEMP_FOLDER;

                    try
                    {
                        string extension = Path.GetExtension(srcFileName).ToLower();
                        WeldDataModel tempWeldData = null;
                        string targetFile = "";
                        //Clean temporary folder
                        Helpers.TryCleanDirectory(tempDir, true);
                        // Each case stages the source into tempDir, sets FileName to the staged
                        // path and FileType, and computes targetFile, the library path. For
                        // example, an RDF whose unit serial is 12345 targets
                        // FEL_FILE_IMPORT_FOLDER\12345.RDF. For "Job7.czip", targetFile is
                        // MOBILE_IMPORT_FOLDER\Job7\<staged file name>, and destinationDir becomes
                        // MOBILE_IMPORT_FOLDER\Job7.
                        switch (extension.ToLower())
                        {
                            case ".rdf":
                                destinationDir = Globals.FEL_FILE_IMPORT_FOLDER;
                                FileName = ImportRDF(srcFileName, tempDir, out tempWeldData);

                                FileType = FileType.RDF;
                                string correctFEL = string.Format("{0}.RDF", tempWeldData.DataFile.WeldUnitDetails.SerialNumber);
                                targetFile = Path.Combine(destinationDir, correctFEL);
                                WeldData = tempWeldData;
                                break;
                            case ".zip":
                            case ".czip":
                                destinationDir = Globals.MOBILE_IMPORT_FOLDER;
                                FileName = ImportCZIP(srcFileName, tempDir);
                                // The _IsCZIPOfRDFType flag is read right after ImportCZIP and
                                // decides whether the archive is treated as RDF or DAT, here and
                                // again in the load step.
                                FileType = _IsCZIPOfRDFType ? FileType.RDF : FileType.DAT;
                                targetFile = Path.Combine(destinationDir, Path.GetFileNameWithoutExtension(srcFileName), Path.GetFileName(FileName));
                                destinationDir = Path.GetDirectoryName(targetFile);
                                break;
                            case ".dat":
                                destinationDir = Globals.MOBILE_IMPORT_FOLDER;
                                FileName = ImportDAT(srcFileName, tempDir);
                                FileType = FileType.DAT;
                                targetFile = Path.Combine(destinationDir, Path.GetFileNameWithoutExtension(srcFileName), Path.GetFileName(FileName));
                                destinationDir = Path.GetDirectoryName(targetFile);
                                break;
                            case ".cvt":
                                destinationDir = Globals.USB_IMPORT_FOLDER;
                                FileName = ImportCVT(srcFileName, tempDir, out tempWeldData);
                                FileType = FileType.CVT;
                                string correctUSB = string.Format("{0}.CVT", tempWeldData.DataFile.WeldUnitDetails.SerialNumber);
                                targetFile = Path.Combine(destinationDir, correctUSB);
                                WeldData = tempWeldData;
                                break;
                            // BIN and OLD sources are filed in the USB folder under the same
                            // <serial>.CVT name as a CVT source, and they get FileType.CVT.
                            case ".bin":
                            case ".old":
                                destinationDir = Globals.USB_IMPORT_FOLDER;
                                FileName = ImportBIN(srcFileName, tempDir, out tempWeldData);
                                FileType = FileType.CVT;
                                // correctUSB is the variable declared in the ".cvt" section; all
                                // switch sections share one scope, so it is only reassigned here.
                                correctUSB = string.Format("{0}.CVT", tempWeldData.DataFile.WeldUnitDetails.SerialNumber);
                                targetFile = Path.Combine(destinationDir, correctUSB);
                                WeldData = tempWeldData;
                                break;
                            // Any other extension throws, and the catch block reports it as an
                            // invalid or corrupted file.
                            default:
                                throw new Exception(string.Format("Unexpected file format: {0}", extension));
                        }
                        
                        if (string.IsNullOrWhiteSpace(targetFile))
                        {
                            throw new Exception("Target File name is not selected !");
                        }

                        //1. Check if the file exists in the repository
                        WeldDataModel libraryWeldData;
                        // IsFileInLibrary returns false when the target does not exist or the
                        // serials differ; in that case the staged files are moved in as a new
                        // entry. A true result means a matching entry exists, and the else branch
                        // below decides how to handle the duplicate.
                        if (!IsFileInLibrary(FileName, targetFile, WeldData, out libraryWeldData))
                        {
                            //1.2 move File form temp to destination
                            switch (extension.ToLower())
                            {
                                // Every staged file except one named "tempRDF" is renamed to
                                // <serial>.RDF in the target folder. An existing file of that name
                                // is deleted first because File.Move will not overwrite its
                                // destination.
                                case ".rdf":
                                    string sourceDir = Path.GetDirectoryName(targetFile);
                                    Directory.CreateDirectory(sourceDir);                                    
                                    string[] files = Directory.GetFiles(tempDir);
                                    foreach (var af in files)
                                    {
                                        if (Path.GetFileName(af) != "tempRDF")
                                        {
                                            var newName = string.Format("{0}.RDF", Path.Combine(sourceDir, tempWeldData.DataFile.WeldUnitDetails.SerialNumber));
                                            if (File.Exists(newName))
                                            {
                                                Helpers.TryDeleteFile(newName);
                                            }
                                            File.Move(af, newName);
                                        }
                                    }
                                    extension = Path.GetExtension(srcFileName).ToLower();
                                    break;
                                // The archive itself is moved to the root of the mobile folder,
                                // and its extracted files are copied from tempDir\<archive name>
                                // into a same-named subfolder. For example, C:\in\Job7.czip ends
                                // up as MOBILE_IMPORT_FOLDER\Job7.czip with its contents in
                                // MOBILE_IMPORT_FOLDER\Job7.
                                case ".zip":
                                case ".czip":
                                    string f = Path.GetFileName(srcFileName);
                                    string des = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, f);
                                    Helpers.TryDeleteFile(des);
                                    File.Move(Path.Combine(tempDir, f), Path.Combine(Globals.MOBILE_IMPORT_FOLDER, f));
                                    
                                    string directoryName = Path.GetFileNameWithoutExtension(srcFileName);
                                    string sd = Path.Combine(tempDir, directoryName);
                                    destinationDir = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, directoryName);
                                    Directory.CreateDirectory(destinationDir);
                                    files = Directory.GetFiles(sd);
                                    foreach (var af in files)
                                    {
                                        Helpers.TryCopyFile(af, Path.Combine(destinationDir, Path.GetFileName(af)));
                                        Helpers.TryDeleteFile(af);
                                    }
                                    break;
                                case ".dat":
                                case ".jpg":
                                case ".jpeg":
                                case ".png":
                                    // The files staged in tempDir\<name> are copied into
                                    // MOBILE_IMPORT_FOLDER\<name> and then deleted from temp, in
                                    // the same way as archive contents.
                                    f = Path.GetFileName(srcFileName);
                                    directoryName = Path.GetFileNameWithoutExtension(srcFileName);
                                    sd = Path.Combine(tempDir, directoryName);
                                    destinationDir = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, directoryName);
                                    Directory.CreateDirectory(destinationDir);
                                    files = Directory.GetFiles(sd);
                                    foreach (var af in files)
                                    {
                                        Helpers.TryCopyFile(af, Path.Combine(destinationDir, Path.GetFileName(af)));
                                        Helpers.TryDeleteFile(af);
                                    }
                                    break;                                             
                                // Every staged file is moved into the target's folder under its
                                // own name, replacing any file of that name. srcFileName and
                                // extension are then redirected to targetFile, so a new "unit.bin"
                                // is loaded below through the ".cvt" branch from <serial>.CVT in
                                // the library.
                                case ".cvt":
                                case ".bin":
                                case ".old":
                                    string destDif = Path.GetDirectoryName(targetFile);
                                    Directory.CreateDirectory(destDif);
                                    files = Directory.GetFiles(tempDir);
                                    foreach (var af in files)
                                    {
                                        string t = Path.Combine(destDif, Path.GetFileName(af));
                                        if (File.Exists(t))
                                        {
                                            Helpers.TryDeleteFile(t);
                                        }
                                        File.Move(af, t);
                                    }
                                    srcFileName = targetFile;
                                    extension = Path.GetExtension(srcFileName).ToLower();
                                    break;
                            }
                        }
                        else//the file(source and target) has the same serial number; 
                        {
                            // Reaching this branch means the library already holds an entry with
                            // the same serial number, or with the same name for images.
                            string sourceFileNameOnly = Path.GetFileNameWithoutExtension(FileName);
                            switch (extension.ToLower())
                            {
                                case ".zip":
                                case ".czip":
                                case ".dat":
                                case ".jpg":
                                case ".jpeg":
                                case ".png":                                    
                                    // For duplicates of mobile data, staged archives are copied to
                                    // the mobile folder root, and the staged related files are
                                    // copied over the existing library folder. The files are
                                    // copied rather than moved; the finally block clears the temp
                                    // copies afterwards.
                                    string des = destinationDir;
                                    List<string> srcFiles = Directory.GetFiles(tempDir, "*.zip", SearchOption.TopDirectoryOnly).ToList();
                                    srcFiles.AddRange(Directory.GetFiles(tempDir, "*.czip", SearchOption.TopDirectoryOnly).ToList());
                                    
                                    foreach (var p in srcFiles)
                                    {
                                        string temp = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, Path.GetFileName(p));
                                        Helpers.TryCopyFile(p, temp);
                                    }

                                    string[] datRelatedFiles = Directory.GetFiles(Path.Combine(tempDir, Path.GetFileNameWithoutExtension(sourceFileNameOnly)));
                                    foreach (var p in datRelatedFiles)
                                    {
                                        Helpers.TryCopyFile(p, Path.Combine(des, Path.GetFileName(p)));
                                    }
                                    break;
                                case ".cvt":
                                    destinationDir = Path.Combine(destinationDir, sourceFileNameOnly);

                                    // Only a Yes answer overwrites the library file. Any other
                                    // result, including None, keeps the existing file and stores
                                    // the import under a numbered name.
                                    if (AskOverwriteDecision() == MessageBoxPageResult.Yes)
                                    {
                                        Helpers.TryCopyFile(srcFileName, targetFile);
                                    }
                                    else
                                    {  //ADD new one while preserving the original one
                                       //Get all duplicate files and if there is any then add Serial Number + N to the last opened but not the one user selected
                                       //1. Get all serial numbers which has duplicates

                                        var tempsFileNameOnly = Directory.GetFiles(Globals.USB_IMPORT_FOLDER)
                                                .Select(s => { return Path.GetFileNameWithoutExtension(s); })
                                                .Where(s => s == sourceFileNameOnly || s.StartsWith(sourceFileNameOnly + "+", StringComparison.Ordinal))
                                                .Select(s => s.Split(new string[] { "+" }, StringSplitOptions.None))
                                                .ToArray();
                                        // The next free suffix is one more than the highest
                                        // numeric part after "+" among files named <serial> or
                                        // <serial>+N. For example, with 1234.CVT, 1234+1.CVT and
                                        // 1234+3.CVT present, addNumber becomes 4 and the copy is
                                        // named 1234+4.CVT. Suffixes that are not numbers are
                                        // ignored, and the lowest result is 1.
                                        int addNumber = 1;
                                        int prevNumber = 0;
                                        foreach (var parts in tempsFileNameOnly)
                                        {
                                            if (parts.Length >= 2 && int.TryParse(parts[1], out prevNumber) && prevNumber + 1 > addNumber)
                                                addNumber = prevNumber + 1;
                                        }

                                        // Both .bin and .cvt become ".CVT". The later switch
                                        // lower-cases extension, so the load step still takes the
                                        // ".cvt" branch, and it then loads this new numbered
                                        // targetFile.
                                        if (extension == ".bin" || extension == ".cvt") extension = ".CVT";
                                        targetFile = string.Format("{0}+{1}{2}", sourceFileNameOnly, addNumber, extension.ToUpper());
                                        targetFile = Path.Combine(Globals.USB_IMPORT_FOLDER, targetFile);

                                        Helpers.TryCopyFile(srcFileName, targetFile); //same serial number but different datRelatedFiles
                                    }
                                    break;
                                case ".bin":
                                case ".old":
                                    // For a duplicate BIN or OLD, the load step below reads the
                                    // staged temp copy; this happens before the finally block
                                    // clears the temp folder.
                                    srcFileName = FileName;
                                    break;
                                case ".rdf":
                                    // Compares the imported model with the library model and
                                    // reports the first merged record number, which the load step
                                    // uses to choose the selected record.
                                    compareTempAndLibRDFFiles(WeldData, libraryWeldData, out firstMergedRDF);
                                    break;
                                default: break;
                            }
                        }
                        
                        // The final load reads from the library location, or from temp for
                        // duplicate BIN files, and runs before the finally block empties tempDir.
                        switch (extension.ToLower())
                        {
                            case ".zip":
                            case ".czip":
                                // After the archive folder is loaded, FileName becomes the first
                                // top-level .rdf or .dat file in it. If there is none, FileName is
                                // null, and UpdateMRUFiles then leaves the list unchanged.
                                LoadCZIPContent(destinationDir);
                                if (_IsCZIPOfRDFType)
                                {
                                    FileName = Directory.GetFiles(destinationDir, "*.rdf", SearchOption.TopDirectoryOnly).FirstOrDefault();
                                } else
                                {
                                    FileName = Directory.GetFiles(destinationDir, "*.dat", SearchOption.TopDirectoryOnly).FirstOrDefault();
                                }
                                break;
                            case ".dat":
                                // Every top-level file in the DAT folder is passed along with the
                                // first .dat file found, so images and other related files load
                                // with it.
                                string[] datRelatedFiles = Directory.GetFiles(destinationDir, "*.*", SearchOption.TopDirectoryOnly);
                                FileName = datRelatedFiles.Where(w => Path.GetExtension(w.ToLower()) == ".dat").FirstOrDefault();
                                LoadAndShowDAT(datRelatedFiles, FileName);
                                break;
                            case ".cvt":
                                FileName = targetFile;
                                WeldData = LoadCVT(FileName);
                                break;
                            case ".bin":
                            case ".old":
                                // The initial value of fileName1 is overwritten through the out
                                // parameter; LoadBIN decides which name becomes FileName.
                                string fileName1 = targetFile;
                                WeldData = LoadBIN(srcFileName,destinationDir, out fileName1);
                                FileName = fileName1;
                                break;
                            case ".rdf":
                                FileName = targetFile;
                                WeldData = LoadRDF(FileName);
                                // Selects the record whose number matches the one reported by the
                                // merge. When no record matches, for example when the RDF was new
                                // and the number is still 0, the selection made by LoadRDF stays.
                                WeldRecord tempRecord = WeldData.DataFile.Records.Where(w => w.Record == firstMergedRDF).FirstOrDefault();
                                if (tempRecord != null)
                                {
                                    WeldData.DataFile.SelectedRecord = tempRecord;
                                }
                                break;
                        }
                                                
                        // The recent-files list is updated only after a successful load, because
                        // any exception jumps to the catch block and skips this call.
                        UpdateMRUFiles();
                    }
                    finally
                    {
                        // The temp folder is emptied on success and on failure alike.
                        Helpers.TryCleanDirectory(tempDir, true);
                    }
                }
                catch (Exception ex)
                {
                    // On failure the user sees two dialogs: the raw stack trace first, then the
                    // translated error message.
                    MessageBox.Show(ex.StackTrace);
                    string text = LabelsProvider.GetLabelTranslation("TText016", "Loading File: {0} failed.\n\nThe datFile is invalid or corrupted.\n\nError: {1}");
                    // {0} is srcFileName, which the CVT and BIN paths may already have replaced
                    // with the library target path, so the message can name the library file
                    // rather than the original source.
                    string msg = string.Format(text, srcFileName, ex.Message);
                    Globals.LogError(msg);
                    Globals.LogError(ex.StackTrace);
                    Dispatcher.Invoke(() =>
                    {
                        Globals.MessageBox.ShowDialog(msg, LabelsProvider.GetLabelTranslation("TError","Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);
                        return;
                    });          
                    return;                    
                }
            }
            finally
            {
                // This runs on every exit, including the early returns and the error path. It
                // clears IsBusy, asks WPF to re-evaluate command CanExecute states, refreshes and
                // resets the line chart, and signals that the long operation has ended.
                Dispatcher.Invoke(() =>
                {
                    IsBusy = false;
                    CommandManager.InvalidateRequerySuggested();
                    //Event needed to refresh a chart                
                    LineGraph.RefreshDelayed(true);
                    LineGraph.ZoomReset(true);
                    RaiseLongOperationCompleted();  
                });
            }
        }

        /// <summary>
        /// Shows the Yes/No overwrite question on the UI thread. Because Dispatcher.Invoke is
        /// synchronous, result holds the user's choice when the method returns.
        /// </summary>
        private MessageBoxPageResult AskOverwriteDecision()
        {
            MessageBoxPageResult result = MessageBoxPageResult.None;
            Dispatcher.Invoke(() =>
            {
                result = Globals.MessageBox.ShowDialog(LabelsProvider.GetLabelTranslation("TText020", "The datFile already exists in the repository. Do you want to overwrite it ?"), LabelsProvider.GetLabelTranslation("TQuestion", "Question"), new MessageButton[] { MessageButton.Yes, MessageButton.No }, MessageBoxPageImage.Question);
            });
            return result;
        }

        /// <summary>
        /// Returns false only when targetFile does not exist or the compared serial numbers differ.
        /// For extensions not listed in the switch, the result stays true. libraryWeldData is
        /// filled only for a matching RDF. The switch uses the extension of sourceFile, which is
        /// the staged FileName, so it can differ from the extension OpenFile switched on.
        /// </summary>
        private bool IsFileInLibrary(string sourceFile, string targetFile, WeldDataModel newWeldDataIn, out WeldDataModel libraryWeldData)
        {
            libraryWeldData = null;
            //check if the file exists
            if (!File.Exists(targetFile))
            {
                return false;
            }

            string tempext = Path.GetExtension(sourceFile).ToLower();
            bool isSameSerial = true;
            switch (tempext.ToLower())
            {
                case ".zip":
                case ".czip":
                case ".dat":
                    // Related files are found by name prefix in the same folder. For example,
                    // "W01.dat" gathers "W01*.*", which includes W01.dat and W01-1.jpg. Both the
                    // staged set and the library set are loaded, and their serials are compared.
                    string[] datRelatedFiles = Directory.GetFiles(Path.GetDirectoryName(sourceFile), Path.GetFileNameWithoutExtension(sourceFile) + "*.*", SearchOption.TopDirectoryOnly);
                    string datFile = datRelatedFiles.Where(w => Path.GetExtension(w.ToLower()) == ".dat").FirstOrDefault();                    
                    var weldDataSource = LoadDAT(datRelatedFiles, datFile);

                    datRelatedFiles = Directory.GetFiles(Path.GetDirectoryName(targetFile), Path.GetFileNameWithoutExtension(targetFile) + "*.*", SearchOption.TopDirectoryOnly);
                    datFile = datRelatedFiles.Where(w => Path.GetExtension(w.ToLower()) == ".dat").FirstOrDefault();                    
                    var weldDataLibrary = LoadDAT(datRelatedFiles, datFile);

                    isSameSerial = weldDataSource.DataFile.WeldUnitDetails.SerialNumber == weldDataLibrary.DataFile.WeldUnitDetails.SerialNumber;
                    break;
                case ".jpg":
                case ".jpeg":
                case ".png":
                    // For images, the base names left after GetImageFileNameWithoutSuffix are
                    // compared; no file content is read.
                    string sourceFileOnly = Path.GetFileNameWithoutExtension(GetImageFileNameWithoutSuffix(sourceFile,'-'));
                    string targeFileOnly = Path.GetFileNameWithoutExtension(GetImageFileNameWithoutSuffix(targetFile, '-'));
                    isSameSerial = sourceFileOnly == targeFileOnly;
                    break;
                case ".cvt":
                    var weldDataSourceCVT = LoadCVT(sourceFile);
                    var weldDataLibraryCVT = LoadCVT(targetFile);
                    isSameSerial = weldDataSourceCVT.DataFile.WeldUnitDetails.SerialNumber == weldDataLibraryCVT.DataFile.WeldUnitDetails.SerialNumber;
                    break;
                //load libary CVT
                case ".bin":
                case ".old":
                    // BIN and OLD entries are read through LoadCVT on both sides, just like CVT
                    // entries.
                    var tempWeldData1 = LoadCVT(sourceFile);
                    var libWeldData1 = LoadCVT(targetFile);
                    isSameSerial = tempWeldData1.DataFile.WeldUnitDetails.SerialNumber == libWeldData1.DataFile.WeldUnitDetails.SerialNumber;
                    break;
                case ".rdf":
                    var newWeldData = newWeldDataIn;
                    // The imported side reuses the model OpenFile already parsed; only the library
                    // copy is loaded here, through LoadLibraryRDF.
                    var libWeldData = LoadLibraryRDF(targetFile);
                    isSameSerial = newWeldData.DataFile.WeldUnitDetails.SerialNumber == libWeldData.DataFile.WeldUnitDetails.SerialNumber;
                    if (isSameSerial)
                    {
                        libraryWeldData = libWeldData;
                    }
                    break;
            }

            return isSameSerial;
        }
        
        /// <summary>
        /// Reopens a file that already sits in a library folder, without staging or duplicate
        /// checks. The current file is closed on the UI thread first. WeldData is reset to an empty
        /// model, so branches that load nothing still leave a non-null model for the map step
        /// below.
        /// </summary>
        private void OpenFileFromLibrary(string fileName)
        {

            try
            {
                Dispatcher.Invoke(() =>
                {
                    IsBusy = true;
                    //Close any opened file
                    if (IsFileOpened)
                    {
                        Close();
                    }
                });

                string directory = Path.GetDirectoryName(fileName);
                string ext = Path.GetExtension(fileName).ToLower();
                WeldData = new WeldDataModel(LabelsProvider);
                switch (ext.ToLower())
                {
                    case ".zip":
                    case ".czip":
                        // An archive in the mobile folder root keeps its contents in a subfolder
                        // of the same name; for example, MOBILE_IMPORT_FOLDER\Job7.zip is loaded
                        // from MOBILE_IMPORT_FOLDER\Job7.
                        if (directory == Globals.MOBILE_IMPORT_FOLDER)
                        {
                            //special case when loadng ZIP files which have no directory as destination and we need to extrcat zip to its content
                            string temp = Path.GetFileNameWithoutExtension(fileName);
                            directory = Path.Combine(directory, temp);
                        }
                        LoadCZIPContent(directory);
                        break;
                    case ".dat":
                        string datFilePath = "";
                        if (new string[] { ".jpg", ".jpeg", ".png" }.Any(a => a== ext.ToLower()))
                        {
                            datFilePath = Path.GetFileNameWithoutExtension(fileName).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries)[0]+".dat";
                        } else
                        {
                            // The .dat file is looked up next to the given file under the same
                            // base name; for example, ...\Job7\W01.dat resolves to itself.
                            datFilePath = Path.GetFileNameWithoutExtension(fileName) + ".dat";
                        }                        
                        var targetFileName = Path.Combine(Path.GetDirectoryName(fileName), datFilePath);
                        if (File.Exists(targetFileName))
                        {
                            // The DAT file and every file starting with its base name in the
                            // folder are loaded together.
                            string[] datRelatedFiles = Directory.GetFiles(directory, Path.GetFileNameWithoutExtension(targetFileName)+"*.*", SearchOption.TopDirectoryOnly);
                            LoadAndShowDAT(datRelatedFiles, targetFileName);
                            WeldData.DataFile.FileName = targetFileName;
                        } else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                Globals.MessageBox.ShowDialog(LabelsProvider.GetLabelTranslation("TText001", "There are no DAT Weld datRelatedFiles to show !"), LabelsProvider.GetLabelTranslation("TWarning", "Warning"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Warning);
                                return;
                            });
                            
                        }                        
                        // FileType is set to DAT even when the warning was shown and nothing was
                        // loaded.
                        FileType = FileType.DAT;
                        break;
                    case ".cvt":
                        if (File.Exists(fileName))
                        {
                            FileName = fileName;
                            WeldData = LoadCVT(fileName);
                        } else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                Globals.MessageBox.ShowDialog(LabelsProvider.GetLabelTranslation("TText002", "There are no CVT Weld datRelatedFiles to show !"), LabelsProvider.GetLabelTranslation("TWarning", "Warning"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Warning);
                                return;
                            });
                        }
                        
                        FileType = FileType.CVT;                        
                        break;
                    case ".bin":
                    case ".old":
                        FileName = fileName;
                        string fileName1 = fileName;
                        // The file is loaded through LoadBIN with the USB folder. The name it
                        // returns is not used, so FileName stays the path that was passed in.
                        WeldData = LoadBIN(fileName, Globals.USB_IMPORT_FOLDER, out fileName1);
                        FileType = FileType.CVT;
                        break;
                    case ".rdf":
                        if (File.Exists(fileName))
                        {
                            // An RDF in the FEL folder is loaded directly. directory then becomes
                            // FEL_FILE_IMPORT_FOLDER\<name>, whose parent is the FEL folder, so
                            // the mobile check below fails. An RDF inside a mobile subfolder, such
                            // as MOBILE_IMPORT_FOLDER\Job7\x.rdf, skips this block and is loaded
                            // through LoadCZIPContent instead.
                            if (directory == Globals.FEL_FILE_IMPORT_FOLDER)
                            {
                                FileType = FileType.RDF;
                                FileName = fileName;
                                WeldData = LoadRDF(fileName);
                                
                                string temp = Path.GetFileNameWithoutExtension(fileName);
                                directory = Path.Combine(directory, temp);
                            }

                            if (Directory.GetParent(directory).FullName == Globals.MOBILE_IMPORT_FOLDER)
                            {
                                FileType = FileType.RDF;
                                FileName = fileName;
                                LoadCZIPContent(directory);                                
                            }
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                Globals.MessageBox.ShowDialog(LabelsProvider.GetLabelTranslation("TText002", "There are no RDF Files to show!"), LabelsProvider.GetLabelTranslation("TWarning", "Warning"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Warning);
                                return;
                            });
                        }
                        break;
                }

                // WeldData is captured in a local so the UI-thread lambda works with the same
                // model. The map position is set only when the coordinates are valid, and cleared
                // otherwise.
                var w = WeldData; 
                if (w != null)
                {
                    Dispatcher.Invoke(() =>
                    {
                        //ADD Safety check for coordinates
                        if (w.DataFile.AreCoordinatesValid)
                        {
                            w.MapPosition = new GMapPoint(Helpers.ParseCoordinate(w.DataFile.WeldDetails.Latitude), Helpers.ParseCoordinate(w.DataFile.WeldDetails.Longitude));
                        }
                        else
                        {
                            w.MapPosition = null;
                        }
                    });
                }

                // The recent-files list is updated on every non-throwing path, including those
                // that only showed a warning.
                UpdateMRUFiles();
            }
            finally
            {
                Dispatcher.Invoke(() =>
                {
                    IsBusy = false;
                    CommandManager.InvalidateRequerySuggested();                    
                });
            }
        }

        private void UpdateMRUFiles()
        {
            // A non-blank FileName that is not already first is inserted at the front, and the
            // list is cut to MAX_MRU entries. For example, with a limit of 5 and a full list,
            // opening "f" keeps "f" plus the first four older entries. Otherwise, when FileName is
            // blank or already first, every occurrence of FileName is removed and one copy is put
            // back on top.
            if (AppSettings.MRUFiles.FirstOrDefault() != FileName && !string.IsNullOrWhiteSpace(FileName))
            {
                AppSettings.MRUFiles.Insert(0, FileName);
                AppSettings.MRUFiles = AppSettings.MRUFiles.Take(AppSettings.MAX_MRU).ToList();
            } else
            {
                if (AppSettings.MRUFiles.Any(a=> a == FileName))
                {
                    AppSettings.MRUFiles.RemoveAll(a => a == FileName);
                    AppSettings.MRUFiles.Insert(0, FileName);
                    AppSettings.MRUFiles = AppSettings.MRUFiles.Take(AppSettings.MAX_MRU).ToList();
                }
            }

            // Listeners are notified after every call, whether or not the list changed.
            if (OnAppendMRUFiles != null)
                OnAppendMRUFiles(this, EventArgs.Empty);
        }

        /// <summary>
        /// List.Remove drops only the first occurrence of fileName. The list is then trimmed to
        /// MAX_MRU, and listeners are told to rebuild.
        /// </summary>
        private void RemoveFromMRU(string fileName)
        {
            AppSettings.MRUFiles.Remove(fileName);
            AppSettings.MRUFiles = AppSettings.MRUFiles.Take(AppSettings.MAX_MRU).ToList();

            if (OnAppendMRUFiles != null)
                OnAppendMRUFiles(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// These helpers build centred paragraphs and cells with fixed spacing in iText points
        /// (1/72 inch). This variant puts 10 points before the text and 23 points after it.
        /// </summary>
        static Paragraph Draw_Paragraph2(string value, Font font)
        {
            return new Paragraph(value, font)
            {
                Alignment = Element.ALIGN_CENTER,
                SpacingBefore = 10f,
                SpacingAfter = 23f
            };
        }

        /// <summary>
        /// Table cell whose phrase is aligned to the right edge, for example for numeric columns.
        /// </summary>
        static PdfPCell Draw_Cell_Right(string value, Font font)
        {
            return new PdfPCell(new Phrase(value, font))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT
            };
        }

        static PdfPCell Draw_Cell_Left(string value, Font font)
        {
            // The cell keeps PdfPCell's default horizontal alignment, which is left.
            return new PdfPCell(new Phrase(value, font));
        }

        /// <summary>
        /// Subheading style with 7 points of space after it and none added before.
        /// </summary>
        static Paragraph Draw_Subheading(string value, Font font)
        {
            return new Paragraph(value, font)
            {
                Alignment = Element.ALIGN_CENTER,
                SpacingAfter = 7f
            };
        }

        static Paragraph Draw_Paragraph(string value, Font font)
        {
            // Body paragraph with 15 points after it and no extra space before.
            return new Paragraph(value, font)
            {
                Alignment = Element.ALIGN_CENTER,
                SpacingAfter = 15f
            };
        }

        static Paragraph Draw_Heading(string value, Font font)
        {
            // Heading with 72 points, one inch, of space before it and 15 points after it, which
            // pushes it down from the top of the page.
            return new Paragraph(value, font)
            {
                Alignment = Element.ALIGN_CENTER,
                SpacingBefore = 72f,
                SpacingAfter = 15f
            };
        }
    }
}
