/*
 * Turns the shell's print, PDF, Excel, image, owner-details and user-manual actions into commands.
 * Each command property builds its DelegateCommand on first access and returns the cached instance
 * afterwards. Print, preview and PDF export hand the graph bytes and map image to the static
 * Printing helper just before the job and set both to null once it ends. Whole-collection summary
 * printing, summary export and Excel export run straight away when filters are active. With no
 * filters they first ask the user through the no-filter query. The print options built by
 * OpenPrintDialog_Execute decide which branch the print, preview and export handlers take later.
 */
using FendaNor.Common;
using FendaNor.Model;
using Microsoft.Win32;
using NPOI.OpenXmlFormats.Dml;
using NPOI.SS.Formula.Functions;
using NPOI.SS.Formula.PTG;
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using DataTable = System.Data.DataTable;
using MessageBox = System.Windows.MessageBox;
using DataRow = System.Data.DataRow;
using WinFormPanel = System.Windows.Forms.Panel;
using WinFormButton = System.Windows.Forms.Button;
using WinFormLabel = System.Windows.Forms.Label;
using WinFormElementHost = System.Windows.Forms.Integration.ElementHost;
using WinFormControl = System.Windows.Forms.Control;
using WinFormBorderStyle = System.Windows.Forms.BorderStyle;
using WinFormDockStyle = System.Windows.Forms.DockStyle;
using WinFormCursors = System.Windows.Forms.Cursors;
using WinFormListView = System.Windows.Forms.ListView;
using WinFormColumnHeader = System.Windows.Forms.ColumnHeader;
using WinFormHorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using WinFormView = System.Windows.Forms.View;
using Color = System.Windows.Media.Color;
using System.Security.Policy;
using FendaNor.Converters;
using System.Windows.Input;

namespace FendaNor.ViewModel
{
    /// <summary>
    /// This class contains all shell's properties, commands, methods/functions
    /// </summary>
    /// 
    partial class ShellViewModel
    {
        // open the dialogue with the print options
        private void OpenPrintDialog_Execute(object param)
        {
            //check loaded UI and set the messagebox owner
            dynamic loadedUI = this.CurrentDataViewModel;

            // Resets the details view and empties the option list first, so reopening the dialog
            // never keeps options from the record that was loaded before.
            ShellResetDetailsView();
            PrintOptions.Clear();

            //capture map picture if record is loaded
            if (Model.SelectedRecord.SourceFile != null && !(loadedUI is BlankViewModel))
            {
                // Resizes the map to the full A4 portrait print width and half the print height
                // minus 50, then sets zoom 15, before drawing it into a bitmap of that same size.
                CurrentDataViewModel.GMap.Height = Globals.A4PORTRAIT_PRINT_HEIGHT / 2 - 50;
                CurrentDataViewModel.GMap.Width = Globals.A4PORTRAIT_PRINT_WIDTH;
                CurrentDataViewModel.GMap.Zoom = 15;

                //Capture the image and dispose after capture
                Bitmap bitmapSnapshot = new Bitmap(CurrentDataViewModel.GMap.Width, CurrentDataViewModel.GMap.Height);
                // Draws the map control into a bitmap of exactly its current width and height; the
                // bitmap is disposed right after the draw.
                CurrentDataViewModel.GMap.DrawToBitmap(bitmapSnapshot, new System.Drawing.Rectangle(0, 0, CurrentDataViewModel.GMap.Width, CurrentDataViewModel.GMap.Height));
                bitmapSnapshot.Dispose();

                //add printoptions
                PrintOptions.Add(new PrintOption
                {
                    PrintOptionName = LanguagesManager.LabelsProvider.GetLabelTranslation("LDetailsOfCurrentWeld", "Details of Current Weld"),
                    PrintType = PrintType.Details
                });
            }

            //add print options
            PrintOptions.Add(new PrintOption
            {
                PrintOptionName = LanguagesManager.LabelsProvider.GetLabelTranslation("LSummaryOfAllWelds", "Summary of All Welds"),
                PrintType = PrintType.SummaryFull
            });
            // loadedUI is dynamic, so DataModel.IsFittingBarcodeAvailable is resolved at run time
            // and this check only runs for the two data view model types named here.
            if (loadedUI is SolnorixDataViewModel || loadedUI is SBOXDataViewModel)
            {
                // The barcode option exists only when the loaded data has fitting barcodes, which
                // is why the barcode print and preview branches do not check RecordLoaded
                // themselves.
                if (loadedUI.DataModel.IsFittingBarcodeAvailable)
                {
                    // Options are added in a fixed order: Details (only with a loaded record),
                    // then SummaryFull, then Barcodes. Selecting the first one therefore defaults
                    // to Details when a record is loaded and to SummaryFull otherwise.
                    PrintOptions.Add(new PrintOption
                    {
                        PrintOptionName = LanguagesManager.LabelsProvider.GetLabelTranslation("LScannedBarcodesDatasheet", "Scanned Barcodes Datasheet"),
                        PrintType = PrintType.Barcodes
                    });
                }
            }

            //select first option
            SelectedPrintOption = PrintOptions.FirstOrDefault();

            //open the dialog
            IsPrintDialogOpen = true;
        }

        // check open print dialog execute
        private bool OpenPrintDialog_CanExecute(object param)
        {
            // The dialog cannot open while the UI is disabled or while the record collection is
            // empty; with one or more records and an enabled UI it can.
            if (IsUIDisabled || (AvailableRecordCollection.Count == 0))
                return false;
            else
                return true;
        }

        #region Print Preview
        /// <summary>
        /// Provides print preview
        /// </summary>     
        public ICommand PrintPreviewCommand
        {
            // Lazy getter: the command is created on first read and the same instance is returned
            // every later time; this one is built with no CanExecute delegate.
            get
            {
                if (_PrintPreviewCommand == null)
                {
                    _PrintPreviewCommand = new DelegateCommand(
                        new Action<object>(_PrintPreviewCommand_Execute));
                }
                return _PrintPreviewCommand;
            }
        }

        /// <summary>
        /// Routes the preview to the Printing helper according to SelectedPrintOption.PrintType,
        /// after checking that the configured printer name is among the installed printers.
        /// </summary>
        private void _PrintPreviewCommand_Execute(object param)
        {
            // Both resets run before the printer check, so they happen even when the preview is
            // refused for an invalid printer.
            ShellResetDetailsView();
            ResetPrintedFlags();

            //checks if selected printer is correct, else shows error message box and quits
            if (InstalledPrinters.Contains(AppSettings.UserPrintSettings.PrinterName) == false)
            {
                Globals.ShowMessage_Error("Please set a valid printer");
            }
            else
            {
                // SelectedPrintOption is read without a null check, so this relies on the print
                // dialog having filled PrintOptions and chosen a first option.
                switch (SelectedPrintOption.PrintType)
                {
                    //print details view
                    case PrintType.Details:
                        {
                            //If Solnorix record is not loaded throw a error message
                            if (RecordLoaded == true)
                            {
                                // The graph bytes and map image are handed to the static Printing
                                // helper only for the details layout; the lines at the end of the
                                // method set them to null again on every path.
                                Printing.GraphImageByteArray = this.GraphImageByteArray;
                                Printing.GMapImage = GetGMapImage();
                                Printing.PrintPreviewDetails(this.CurrentDataViewModel, AppSettings.UserPrintSettings);
                            }
                            else
                            {
                                // The warning is shown through the Dispatcher so the message box
                                // runs on the UI thread.
                                Dispatcher.Invoke(() =>
                                {
                                    Globals.ShowMessage_Warning(LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordSelect", "Please select a record"));
                                });
                            }
                            break;
                        }
                    // Summary flow example: with two active filters, the summary previews at once
                    // and noFilterWarning stays None, so the inner switch does nothing. With zero
                    // filters the user is asked first, and the preview runs only on Yes.
                    case PrintType.SummaryFull:
                        //print full summary
                        var noFilterWarning = MessageBoxCommon.MessageBoxPageResult.None;
                        // Active filters count as consent to print the whole available collection,
                        // so no query is shown.
                        if (RecordFilter.ActiveFilters.Count > 0)
                        {
                            Printing.PrintPreviewSummary(this.AvailableRecordCollection, AppSettings.UserPrintSettings);
                        }
                        else
                        {
                            // Dispatcher.Invoke is synchronous, so noFilterWarning already holds
                            // the user's answer when the switch below reads it.
                            Dispatcher.Invoke(() =>
                            {
                                ShellResetDetailsView();
                                noFilterWarning = Globals.ShowMessage_NoFiltersLargeLoadQuery();
                            });
                        }
                        // Only Yes triggers the summary; No and any other result, including None
                        // from the filtered path, fall through without printing.
                        switch (noFilterWarning)
                        {
                            case MessageBoxCommon.MessageBoxPageResult.Yes:
                                Printing.PrintPreviewSummary(this.AvailableRecordCollection, AppSettings.UserPrintSettings);
                                break;
                            case MessageBoxCommon.MessageBoxPageResult.No:
                                break;
                        };

                        break;
                    case PrintType.Barcodes:
                        //print barcodes
                        Printing.PrintPreviewBarcodes(this.CurrentDataViewModel, AppSettings.UserPrintSettings);
                        // Barcode preview does not check RecordLoaded. The option is only offered
                        // when loaded Solnorix or SBOX data has fitting barcodes.
                        break;
                    default: break;
                }
            }
            // Runs after every branch, including the invalid-printer and no-record paths, so stale
            // images never leak into a later print of another type.
            Printing.GraphImageByteArray = null;
            Printing.GMapImage = null;
        }

        private bool _PrintPreviewCommand_CanExecute(object param)
        {
            return true;
        }
        #endregion

        // Export print as PDF
        #region Image Export to PDF

        public ICommand ExportPrintPDFCommand
        {
            get
            {
                if (_ExportPrintPDFCommand == null)
                {
                    _ExportPrintPDFCommand = new DelegateCommand(
                        new Action<object>(ExportPDF_Execute));
                }
                return _ExportPrintPDFCommand;
            }
        }

        /// <summary>
        /// async void command handler: each await hands control back to the UI until
        /// ExportPDFDocumentAsync finishes, and its returned value is only written to the console.
        /// </summary>
        private async void ExportPDF_Execute(object param)
        {
            ShellResetDetailsView();
            ResetPrintedFlags();

            // There is no printer check here, because export writes a PDF rather than sending a
            // job to a printer.
            switch (SelectedPrintOption.PrintType)
            {
                //export details view with graph and map
                case PrintType.Details:
                    // Unlike the print and preview handlers, Details export does not check
                    // RecordLoaded before building the images and exporting.
                    Printing.GraphImageByteArray = this.GraphImageByteArray;
                    Printing.GMapImage = GetGMapImage();
                    //print pdf file
                    Console.WriteLine(await ExportPDFDocumentAsync(this.SelectedPrintOption.PrintType, this.CurrentDataViewModel, this.AvailableRecordCollection));
                    break;
                //export full summary
                case PrintType.SummaryFull:
                    var noFilterWarning = MessageBoxCommon.MessageBoxPageResult.None;
                    // Same rule as printing: with active filters, export the summary directly;
                    // otherwise ask first and export only on Yes.
                    if (RecordFilter.ActiveFilters.Count > 0)
                    {
                        Console.WriteLine(await ExportPDFDocumentAsync(this.SelectedPrintOption.PrintType, this.CurrentDataViewModel, this.AvailableRecordCollection));
                    }
                    else
                    {
                        // Runs the query on the UI thread and waits for it, so the awaited export
                        // below sees the final answer.
                        Dispatcher.Invoke(() =>
                        {
                            ShellResetDetailsView();
                            noFilterWarning = Globals.ShowMessage_NoFiltersLargeLoadQuery();
                        });
                    }
                    // None (filtered path) and No both skip the export here; only Yes exports.
                    switch (noFilterWarning)
                    {
                        case MessageBoxCommon.MessageBoxPageResult.Yes:
                            Console.WriteLine(await ExportPDFDocumentAsync(this.SelectedPrintOption.PrintType, this.CurrentDataViewModel, this.AvailableRecordCollection));
                            break;
                        case MessageBoxCommon.MessageBoxPageResult.No:
                            break;
                    };
                    break;
                // Barcodes and any other print type export directly, with no extra checks and no
                // images assigned to Printing.
                default:
                    Console.WriteLine(await ExportPDFDocumentAsync(this.SelectedPrintOption.PrintType, this.CurrentDataViewModel, this.AvailableRecordCollection));
                    break;
            }
            // These resets come after the awaits, so the images stay set for the whole
            // asynchronous export and are cleared only once it has finished.
            Printing.GraphImageByteArray = null;
            Printing.GMapImage = null;
        }

        /// <summary>
        /// Export is allowed when a single record is loaded or when a filter produced results,
        /// since either gives the exporter something to write.
        /// </summary>
        private bool ExportPDF_CanExecute(object param)
        {
            if (this.RecordLoaded == true || this.HasFilterResults)
                return true;
            else
                return false;
        }
        #endregion

        #region Print
        /// <summary>
        /// Starts printing process according to selected option in print options
        /// </summary>
        public ICommand PrintCommand
        {
            get
            {
                if (_PrintCommand == null)
                {
                    _PrintCommand = new DelegateCommand(
                        new Action<object>(_PrintCommand_Execute),
                        new Func<object, bool>(_PrintCommand_CanExecute));
                }
                return _PrintCommand;
            }
        }

        /// <summary>
        /// Mirrors the preview handler but sends the job to the printer through PrintDetails,
        /// PrintSummary and PrintBarcodes.
        /// </summary>
        private void _PrintCommand_Execute(object param)
        {
            // The details view is reset before printing; the no-filter branch resets it once more
            // right before showing its query.
            ShellResetDetailsView();
            ResetPrintedFlags();

            //checks if selected printer is correct, else shows error message box and quits
            if (InstalledPrinters.Contains(AppSettings.UserPrintSettings.PrinterName) == false)
            {
                // An invalid printer name stops everything except the image cleanup at the end of
                // the method.
                Globals.ShowMessage_Error("Please set a valid printer");
            }
            else
            {
                // The branch follows the option chosen in the print dialog; types with no case
                // here, such as Calibration, fall into default and print nothing.
                switch (SelectedPrintOption.PrintType)
                {
                    //print details view
                    case PrintType.Details:
                        //If record is not loaded throw a error message
                        if (RecordLoaded == true)
                        {
                            // The graph and map images must be assigned before PrintDetails runs,
                            // because Printing reads them from its own static state rather than
                            // from parameters.
                            Printing.GraphImageByteArray = this.GraphImageByteArray;
                            Printing.GMapImage = GetGMapImage();
                            Printing.PrintDetails(this.CurrentDataViewModel, AppSettings.UserPrintSettings);
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                Globals.ShowMessage_Warning(LanguagesManager.LabelsProvider.GetLabelTranslation("TRecordSelect", "Please select a record"));
                            });
                        }
                        break;
                    //print full summary
                    case PrintType.SummaryFull:
                        var noFilterWarning = MessageBoxCommon.MessageBoxPageResult.None;
                        // Zero active filters means the whole collection would be printed, so that
                        // case goes through the confirmation query.
                        if (RecordFilter.ActiveFilters.Count > 0)
                        {
                            Printing.PrintSummary(this.AvailableRecordCollection, AppSettings.UserPrintSettings);
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ShellResetDetailsView();
                                noFilterWarning = Globals.ShowMessage_NoFiltersLargeLoadQuery();
                            });
                        }
                        // Printing runs only on Yes; the filtered path already printed above and
                        // leaves the result as None, so it is not printed twice.
                        switch (noFilterWarning)
                        {
                            case MessageBoxCommon.MessageBoxPageResult.Yes:
                                Printing.PrintSummary(this.AvailableRecordCollection, AppSettings.UserPrintSettings);
                                break;
                            case MessageBoxCommon.MessageBoxPageResult.No:
                                break;
                        };
                        break;
                    //print barcodes
                    case PrintType.Barcodes:
                        // Barcodes print from the current data view model, the same source the
                        // dialog used to decide that the option was available.
                        Printing.PrintBarcodes(this.CurrentDataViewModel, AppSettings.UserPrintSettings);
                        break;
                    default: break;
                }
            }
            // Always cleared, whatever branch ran, so the next print starts without images from
            // this one.
            Printing.GraphImageByteArray = null;
            Printing.GMapImage = null;
        }

        private bool _PrintCommand_CanExecute(object param)
        {
            return true;
        }
        #endregion


        //print calibration data record
        #region Calibration Print Preview
        /// <summary>
        /// Provides print preview
        /// </summary>     
        public ICommand CalibrationPrintPreviewCommand
        {
            get
            {
                if (_CalibrationPrintPreviewCommand == null)
                {
                    _CalibrationPrintPreviewCommand = new DelegateCommand(
                        new Action<object>(_CalibrationPrintPreviewCommand_Execute),
                        new Func<object, bool>(_CalibrationPrintPreviewCommand_CanExecute));
                }
                return _CalibrationPrintPreviewCommand;
            }
        }

        /// <summary>
        /// Previews the full calibration data held by the view model; unlike the weld handlers
        /// there is no printer check and no option switch.
        /// </summary>
        private void _CalibrationPrintPreviewCommand_Execute(object param)
        {
            Printing.PrintPreviewCalibration(CalibrationFullData, AppSettings.UserPrintSettings);
        }

        /// <summary>
        /// Enabled only while a calibration record is selected; the handlers themselves then use
        /// CalibrationFullData.
        /// </summary>
        private bool _CalibrationPrintPreviewCommand_CanExecute(object param)
        {
            if (SelectedCalibrationRecord != null)
                return true;
            else
                return false;
        }
        #endregion

        #region Calibration Export to PDF

        public ICommand CalibrationExportPrintPDFCommand
        {
            get
            {
                if (_CalibrationExportPrintPDFCommand == null)
                {
                    _CalibrationExportPrintPDFCommand = new DelegateCommand(
                        new Action<object>(CalibrationExportPDF_Execute),
                        new Func<object, bool>(CalibrationExportPDF_CanExecute));
                }
                return _CalibrationExportPrintPDFCommand;
            }
        }

        /// <summary>
        /// Exports the calibration data as a PDF through the two-argument ExportPDFDocumentAsync
        /// overload, then writes the awaited result to the console.
        /// </summary>
        private async void CalibrationExportPDF_Execute(object param)
        {
            ShellResetDetailsView();
            //print pdf file
            Console.WriteLine(await ExportPDFDocumentAsync(PrintType.Calibration, CalibrationFullData));
        }

        /// <summary>
        /// Export is enabled only with a selected calibration record, the same rule as the preview
        /// and print commands.
        /// </summary>
        private bool CalibrationExportPDF_CanExecute(object param)
        {
            if (SelectedCalibrationRecord != null)
                return true;
            else
                return false;
        }
        #endregion

        #region Calibration Print
        /// <summary>
        /// Starts printing process according to selected option in print options
        /// </summary>
        public ICommand CalibrationPrintCommand
        {
            get
            {
                if (_CalibrationPrintCommand == null)
                {
                    _CalibrationPrintCommand = new DelegateCommand(
                        new Action<object>(_CalibrationPrintCommand_Execute),
                        new Func<object, bool>(_CalibrationPrintCommand_CanExecute));
                }
                return _CalibrationPrintCommand;
            }
        }

        /// <summary>
        /// Sends the calibration data straight to printing with the user print settings; it does
        /// not reset the details view first.
        /// </summary>
        private void _CalibrationPrintCommand_Execute(object param)
        {
            Printing.PrintCalibration(CalibrationFullData, AppSettings.UserPrintSettings);
        }

        /// <summary>
        /// Same rule as the other calibration commands: no selected calibration record, no
        /// printing.
        /// </summary>
        private bool _CalibrationPrintCommand_CanExecute(object param)
        {
            if (SelectedCalibrationRecord != null)
                return true;
            else
                return false;
        }

        #endregion

        #region Caption: Open/Close Print Settings Dialog 

        /// <summary>
        /// Opens the print settings dialog(printer + grind show options)
        /// </summary>
        public ICommand OpenPrintSettingsDialogCommand
        {
            get
            {
                if (_OpenPrintSettingsDialogCommand == null)
                {
                    _OpenPrintSettingsDialogCommand = new DelegateCommand(
                        new Action<object>(OpenPrintSettingsDialogCommand_Execute));
                }
                return _OpenPrintSettingsDialogCommand;
            }
        }


        /// <summary>
        /// The dialog edits UIPrintSettings, which starts from the current user print settings each
        /// time it opens.
        /// </summary>
        private void OpenPrintSettingsDialogCommand_Execute(object param)
        {
            UIPrintSettings = AppSettings.UserPrintSettings;
            IsPrintSettingsDialogOpen = true;
        }



        /// <summary>
        /// Confirms the selected print settings
        /// </summary>
        public ICommand ConfirmPrintSettingsCommand
        {
            get
            {
                if (_ConfirmPrintSettingsCommand == null)
                {
                    _ConfirmPrintSettingsCommand = new DelegateCommand(
                        new Action<object>(ConfirmPrintSettingsCommand_Execute));
                }
                return _ConfirmPrintSettingsCommand;
            }
        }
        /// <summary>
        /// Closes the dialog first, then stores the edited UI settings as the user print settings.
        /// </summary>
        private void ConfirmPrintSettingsCommand_Execute(object param)
        {
            IsPrintSettingsDialogOpen = false;
            // If no user print settings exist yet, a new instance is created here before the
            // assignment below replaces it.
            if (AppSettings.UserPrintSettings == null)
            {
                AppSettings.UserPrintSettings = new UserPrintSettings();
            }
            // From here on, print, preview and export read the printer name and options from these
            // settings.
            AppSettings.UserPrintSettings = UIPrintSettings;
        }



        /// <summary>
        /// Closes print settings dialog
        /// </summary>
        public ICommand ClosePrintSettingsDialogCommand
        {
            get
            {
                if (_ClosePrintSettingsDialogCommand == null)
                {
                    _ClosePrintSettingsDialogCommand = new DelegateCommand(
                        new Action<object>(ClosePrintSettingsDialogCommand_Execute));
                }
                return _ClosePrintSettingsDialogCommand;
            }
        }

        /// <summary>
        /// Only hides the dialog; unlike Confirm, it does not assign UIPrintSettings back to
        /// AppSettings.
        /// </summary>
        private void ClosePrintSettingsDialogCommand_Execute(object param)
        {
            IsPrintSettingsDialogOpen = false;
        }
        #endregion


        //Export all records to excel
        #region Export DataTable Records to Excel
        /// <summary>
        /// Exports all loaded grid data to Excel file
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_ExportExcelCommand == null)
                {
                    _ExportExcelCommand = new DelegateCommand(
                        new Action<object>(ExportExcel_Execute),
                        new Func<object, bool>(ExportExcel_CanExecute));
                }
                return _ExportExcelCommand;
            }
        }

        /// <summary>
        /// async void handler: exports the loaded grid data to Excel and writes the awaited result
        /// to the console, using the same filter confirmation as summary printing.
        /// </summary>
        private async void ExportExcel_Execute(object param)
        {
            // Stays None when filters are active, so the switch below does not export a second
            // time.
            var noFilterWarning = MessageBoxCommon.MessageBoxPageResult.None;
            if (RecordFilter.ActiveFilters.Count > 0)
            {
                //Execute the excel export 
                Console.WriteLine(await ExportExcelAsync());
            }
            else
            {
                // The query runs synchronously on the UI thread, so noFilterWarning is set before
                // the switch reads it.
                Dispatcher.Invoke(() =>
                {
                    ShellResetDetailsView();
                    noFilterWarning = Globals.ShowMessage_NoFiltersLargeLoadQuery();
                });
            }
            // Only Yes starts the unfiltered export; No and None do nothing.
            switch (noFilterWarning)
            {
                case MessageBoxCommon.MessageBoxPageResult.Yes:
                    //Execute the excel export 
                    Console.WriteLine(await ExportExcelAsync());
                    break;
                case MessageBoxCommon.MessageBoxPageResult.No:
                    break;
            };
        }


        /// <summary>
        /// Same rule as opening the print dialog: disabled while the UI is disabled or when there
        /// are no records to export.
        /// </summary>
        private bool ExportExcel_CanExecute(object param)
        {
            if (IsUIDisabled || (AvailableRecordCollection.Count == 0))
                return false;
            else
                return true;
        }
        #endregion

        #region Open Image
        /// <summary>
        /// Opens an image in a popup dialog
        /// </summary>
        public ICommand SelectImageCommand
        {
            get
            {
                if (_SelectImageCommand == null)
                {
                    _SelectImageCommand = new DelegateCommand(
                        new Action<object>(_SelectImageCommand_Execute),
                        new Func<object, bool>(_SelectImageCommand_CanExecute));
                }
                return _SelectImageCommand;
            }
        }

        /// <summary>
        /// Expects the clicked WPF Control as parameter, with the image file path as its
        /// DataContext; any other parameter or a non-string DataContext leaves the dialog closed.
        /// </summary>
        private void _SelectImageCommand_Execute(object param)
        {
            //check if parameter indeed a Control (to avoid possible runtime error)
            if (!(param is System.Windows.Controls.Control))
                return;

            //get tag with image path
            var selectedControl = param as System.Windows.Controls.Control;
            // 'as string' yields null for a DataContext of any other type, and the check below
            // stops the command in that case.
            var imageLocation = selectedControl.DataContext as string;

            if (imageLocation == null)
            {
                return;
            }

            //show the image in a popup dialog
            SelectedImageOverlayOption = false;
            // Keeps both the plain path and an overlay version, so the dialog can switch between
            // them without rebuilding the overlay.
            SelectedImageLocation_NoOverlay = imageLocation;
            // The overlay image is prepared once, from the current data view model, each time an
            // image is opened.
            SelectedImageLocation_WithOverlay = Printing.PrepareImageWithOverlay(imageLocation, this.CurrentDataViewModel);
            SelectedImage = SelectedImageLocation_NoOverlay;
            IsImageDialogOpen = true;

        }

        private bool _SelectImageCommand_CanExecute(object param)
        {
            return true;
        }
        #endregion

        #region Print Image
        /// <summary>
        /// Provides print for status report images
        /// </summary>     
        public ICommand PrintImageCommand
        {
            get
            {
                if (_PrintImageCommand == null)
                {
                    _PrintImageCommand = new DelegateCommand(
                        new Action<object>(_PrintImageCommand_Execute));
                }
                return _PrintImageCommand;
            }
        }

        /// <summary>
        /// Prints whatever SelectedImage currently holds, which may be the plain or the overlay
        /// version.
        /// </summary>
        private void _PrintImageCommand_Execute(object param)
        {
            // Uses UIPrintSettings, the dialog-edited copy, rather than
            // AppSettings.UserPrintSettings.
            Printing.PrintImage(SelectedImage, UIPrintSettings);
        }
        #endregion

        #region Save Image
        /// <summary>
        /// Saves the status report image
        /// </summary>     
        public ICommand SaveImageCommand
        {
            get
            {
                if (_SaveImageCommand == null)
                {
                    _SaveImageCommand = new DelegateCommand(
                        new Action<object>(_SaveImageCommand_Execute));
                }
                return _SaveImageCommand;
            }
        }

        /// <summary>
        /// Sets IsBusy before saving and clears it after; because every Exception is caught, the
        /// clearing step runs on both the success and the failure path.
        /// </summary>
        private void _SaveImageCommand_Execute(object param)
        {
            //set busy
            Dispatcher.Invoke(() =>
            {
                IsBusy = true;
            });

            // A failed save is logged with the exception message, and the user sees a generic
            // error on the UI thread.
            try
            {
                //save image
                Printing.SaveImage(SelectedImage);
            }
            catch (Exception ex)
            {
                //show error
                Globals.LogError($"Image saving failed. Error: {ex.Message}");
                Dispatcher.Invoke(() =>
                {
                    Globals.ShowMessage_Error("Error: Image generation failed");
                });
            }
            //clear busy
            Dispatcher.Invoke(() =>
            {
                IsBusy = false;
            });
        }
        #endregion

        #region Exit Image
        /// <summary>
        /// Closes the status report image dialog
        /// </summary>     
        public ICommand ExitImageCommand
        {
            get
            {
                if (_ExitImageCommand == null)
                {
                    _ExitImageCommand = new DelegateCommand(
                        new Action<object>(_ExitImageCommand_Execute));
                }
                return _ExitImageCommand;
            }
        }

        /// <summary>
        /// Clearing SelectedImage together with closing the dialog means the next open starts from
        /// a newly chosen path.
        /// </summary>
        private void _ExitImageCommand_Execute(object param)
        {
            SelectedImage = null;
            IsImageDialogOpen = false;
        }
        #endregion


        #region Owner Details
        /// <summary>
        /// Opens the owner details dialog
        /// </summary>
        public ICommand OpenOwnerDetailsDialogCommand
        {
            get
            {
                if (_OpenOwnerDetailsCommand == null)
                {
                    _OpenOwnerDetailsCommand = new DelegateCommand(
                        new Action<object>(OpenOwnerDetailsCommand_Execute));
                }
                return _OpenOwnerDetailsCommand;
            }
        }


        /// <summary>
        /// The dialog edits UIOwnerSettings, which starts from the owner settings currently stored
        /// in AppSettings.
        /// </summary>
        private void OpenOwnerDetailsCommand_Execute(object param)
        {
            UIOwnerSettings = AppSettings.OwnerSettings;
            IsOwnerDetailsDialogOpen = true;
        }



        /// <summary>
        /// Saves the owner details to settings xml
        /// </summary>
        public ICommand SaveOwnerDetailsCommand
        {
            get
            {
                if (_SaveOwnerDetailsCommand == null)
                {
                    _SaveOwnerDetailsCommand = new DelegateCommand(
                        new Action<object>(SaveOwnerDetailsCommand_Execute),
                        new Func<object, bool>(SaveOwnerDetailsCommand_CanExecute));
                }
                return _SaveOwnerDetailsCommand;
            }
        }
        /// <summary>
        /// Assigns each owner field from the UI settings to AppSettings, copies the logo file if
        /// needed, writes the settings XML, confirms to the user and closes the dialog.
        /// </summary>
        private void SaveOwnerDetailsCommand_Execute(object param)
        {
            //clone owner details from UI to settings
            this.AppSettings.OwnerSettings.HasOwnerDetails = this.UIOwnerSettings.HasOwnerDetails;
            // Name, address, contact and both logo paths are assigned one by one; HasOwnerDetails
            // comes from the UI settings, where the CanExecute check set it.
            this.AppSettings.OwnerSettings.OwnerName = this.UIOwnerSettings.OwnerName;
            this.AppSettings.OwnerSettings.OwnerAddress = this.UIOwnerSettings.OwnerAddress;
            this.AppSettings.OwnerSettings.OwnerContact = this.UIOwnerSettings.OwnerContact;
            this.AppSettings.OwnerSettings.OwnerLogoOriginalPath = this.UIOwnerSettings.OwnerLogoOriginalPath;
            this.AppSettings.OwnerSettings.OwnerLogoSettingsPath = this.UIOwnerSettings.OwnerLogoSettingsPath;

            //if has owner details copy the logo to settings folder
            if (this.AppSettings.OwnerSettings.HasOwnerDetails && this.AppSettings.OwnerSettings.OwnerLogoSettingsPath != null)
            {
                // The copy runs only when owner details are flagged and a target logo path exists.
                try
                {
                    // Copies from the picked file to the settings folder and overwrites an earlier
                    // logo of the same name. A failure is logged and shown, and the method still
                    // saves the XML and reports success below.
                    File.Copy(this.UIOwnerSettings.OwnerLogoOriginalPath, this.UIOwnerSettings.OwnerLogoSettingsPath, overwrite: true);
                }
                catch (Exception ex)
                {
                    Globals.LogError($"Could not copy owner logo. {ex.Message}");
                    Dispatcher.Invoke(() =>
                    {
                        Globals.ShowMessage_Error(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorLogoCopy", "Could not copy owner logo."));
                    });
                }
            }

            //export settings to xml
            XMLHelpers.ExportToXML(this.AppSettings, Globals.APP_SETTINGS);
            // The settings are written to the XML file before this confirmation is shown.
            Dispatcher.Invoke(() =>
            {
                Globals.ShowMessage_Info(LanguagesManager.LabelsProvider.GetLabelTranslation("TDetailsSaved", "Details saved!"));
            });
            this.IsOwnerDetailsDialogOpen = false;

        }
        /// <summary>
        /// Besides answering, this check writes HasOwnerDetails on UIOwnerSettings: false when any
        /// of name, address, contact or original logo path is null, true when all four are set.
        /// </summary>
        private bool SaveOwnerDetailsCommand_CanExecute(object param)
        {
            //to save at least name, address, contact details must be available
            if (UIOwnerSettings.OwnerName == null || UIOwnerSettings.OwnerAddress == null || UIOwnerSettings.OwnerContact == null || UIOwnerSettings.OwnerLogoOriginalPath == null)
            {
                // Each time the command manager queries this method, the flag is updated along
                // with it, so Save later copies a flag that matches the current fields.
                UIOwnerSettings.HasOwnerDetails = false;
                return false;
            }
            else
            {
                UIOwnerSettings.HasOwnerDetails = true;
                return true;
            }
        }
        #endregion

        #region Import Owner Logo
        /// <summary>
        /// Allows user to import a logo
        /// </summary>
        public ICommand ImportOwnerLogoCommand
        {
            get
            {
                if (_ImportOwnerLogoCommand == null)
                {
                    _ImportOwnerLogoCommand = new DelegateCommand(
                        new Action<object>(ImportOwnerLogoCommand_Execute));
                }
                return _ImportOwnerLogoCommand;
            }
        }
        /// <summary>
        /// Lets the user pick one jpg or png image and records two paths: where the file was picked
        /// from and where it will be copied on Save.
        /// </summary>
        private void ImportOwnerLogoCommand_Execute(object param)
        {
            //opens the file dialog
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            // Each filter is a display name followed by its semicolon-separated patterns; the
            // first entry combines both image types.
            ofd.Filter = "Images (*.jpg,*.jpeg,*.png)|*.jpg;*.jpeg;*.png;|Jpeg Files (*.jpg;*.jpeg)|*.jpg;*.jpg|Png Files (*.png)|*.png";
            ofd.Title = LanguagesManager.LabelsProvider.GetLabelTranslation("LImportImage", "Import an image for owner representation");
            ofd.FilterIndex = 0;
            ofd.Multiselect = false;
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // The WPF OpenFileDialog returns a nullable bool, so only an explicit true counts as a
            // chosen file; cancel leaves the UI settings untouched.
            var result = ofd.ShowDialog();

            //if ok, show the logo
            if (result == true)
            {
                // Only the file name is kept for the target, so picking 'logo.png' from any folder
                // gives a settings path of 'logo.png' inside the folder of the settings XML.
                string filename = Path.GetFileName(ofd.FileName);
                UIOwnerSettings.OwnerLogoOriginalPath = ofd.FileName;
                // No file is copied here; SaveOwnerDetailsCommand_Execute performs the copy later,
                // using both paths.
                UIOwnerSettings.OwnerLogoSettingsPath = Path.Combine(Path.GetDirectoryName(Globals.APP_SETTINGS), filename);
            };

        }

        /// <summary>
        /// Clears owner details 
        /// </summary>
        public ICommand ClearOwnerDetailsCommand
        {
            get
            {
                if (_ClearOwnerDetailsCommand == null)
                {
                    _ClearOwnerDetailsCommand = new DelegateCommand(
                        new Action<object>(ClearOwnerDetailsCommand_Execute));
                }
                return _ClearOwnerDetailsCommand;
            }
        }


        /// <summary>
        /// Replaces the UI owner settings with a new instance, assigns its fields to the stored
        /// owner settings, writes the XML and closes the dialog.
        /// </summary>
        private void ClearOwnerDetailsCommand_Execute(object param)
        {
            //create a empty owner settings
            UIOwnerSettings = new OwnerSettings();
            // Sets the flag to false explicitly, so the stored settings record that no owner
            // details exist.
            UIOwnerSettings.HasOwnerDetails = false;
            //clone owner details from UI to settings
            this.AppSettings.OwnerSettings.HasOwnerDetails = this.UIOwnerSettings.HasOwnerDetails;
            // Each field takes whatever a new OwnerSettings holds, so earlier name, address,
            // contact and logo paths are replaced in the stored settings.
            this.AppSettings.OwnerSettings.OwnerName = this.UIOwnerSettings.OwnerName;
            this.AppSettings.OwnerSettings.OwnerAddress = this.UIOwnerSettings.OwnerAddress;
            this.AppSettings.OwnerSettings.OwnerContact = this.UIOwnerSettings.OwnerContact;
            this.AppSettings.OwnerSettings.OwnerLogoOriginalPath = this.UIOwnerSettings.OwnerLogoOriginalPath;
            this.AppSettings.OwnerSettings.OwnerLogoSettingsPath = this.UIOwnerSettings.OwnerLogoSettingsPath;

            //export settings to xml
            XMLHelpers.ExportToXML(this.AppSettings, Globals.APP_SETTINGS);
            // The cleared state is already written to the XML file before this confirmation
            // appears.
            Dispatcher.Invoke(() =>
            {
                Globals.ShowMessage_Info(LanguagesManager.LabelsProvider.GetLabelTranslation("TDetailsCleared", "Details cleared!"));
            });

            //close dialog
            this.IsOwnerDetailsDialogOpen = false;

        }

        #endregion

        #region Show User Manual

        /// <summary>
        /// Opens the program user manual
        /// </summary>
        public ICommand ShowUserManualCommand
        {
            get
            {
                if (_ShowUserManualCommand == null)
                {
                    _ShowUserManualCommand = new DelegateCommand(
                        new Action<object>(ShowUserManual_Execute));
                }
                return _ShowUserManualCommand;
            }
        }
        /// <summary>
        /// Writes the embedded manual bytes to a file in the temp folder, opens it with the shell's
        /// default handler and deletes it once that process exits.
        /// </summary>
        private void ShowUserManual_Execute(object param)
        {
            try
            {
                //load file name
                string fullPath = System.IO.Path.Combine(Globals.TEMP_FOLDER, Globals.USER_MANUAL_FILENAME);
                //if already exists, delete the file
                if (System.IO.File.Exists(fullPath))
                {
                    // A copy that is still open in a viewer usually cannot be deleted; the
                    // resulting IOException or UnauthorizedAccessException is caught below and
                    // reported as the manual already being open.
                    File.Delete(fullPath);
                }

                //create the file in temporary path
                FileInfo openPDFFile = new FileInfo(fullPath);
                // The resource is written fresh on every call, so the opened file always matches
                // the manual embedded in the program.
                File.WriteAllBytes(openPDFFile.FullName, FendaNor.Properties.Resources.FendaNor_Manual200);

                //start the process
                Process p = System.Diagnostics.Process.Start(new ProcessStartInfo(openPDFFile.FullName) { UseShellExecute = true });

                //do not do this continuously , try while exiting! otherwise not accessible
                if (p != null)
                {
                    // EnableRaisingEvents must be true for the Exited event to fire; p can be null
                    // when the shell hands the file to an already running application.
                    p.EnableRaisingEvents = true;
                    //delete the file afterwards
                    EventHandler handler = (sender, e) =>
                    {
                        //small delay before deleting
                        System.Threading.Thread.Sleep(100);
                        // Runs when the viewer process exits; the 100 ms sleep leaves a short
                        // moment for the file to be released before it is deleted.
                        File.Delete(openPDFFile.FullName);
                    };

                    // When no process handle is returned, no handler is attached, and the temp
                    // file stays until the next call deletes it.
                    p.Exited += handler;
                }
            }
            catch (System.IO.IOException ex)
            {
                // Both catch blocks give the same warning and log the exception message; other
                // exception types are not caught here.
                Globals.ShowMessage_Warning("Manual already open!");
                Globals.LogError("Manual open/delete error: " + ex.Message);
            }
            catch (System.UnauthorizedAccessException ex)
            {
                Globals.ShowMessage_Warning("Manual already open!");
                Globals.LogError("Manual open/delete error: " + ex.Message);
            }
        }
        #endregion
    }
}
