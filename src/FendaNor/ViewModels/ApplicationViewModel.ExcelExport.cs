/*
 * Exports the weld records of the open file to a new .xls workbook, and provides the command
 * handlers for maps, help, owner details, preview closing and barcode output. ShowData asks for a
 * target path and builds one sheet with NPOI. It fills the header row, two unit rows and one data
 * row per weld, either re-reading each DAT record file or walking the parallel lists of a CVT
 * binary. It then saves the workbook and opens it. Cells are made by CreateCellValue and written
 * by FillCellValue, which picks an overload from the value's runtime type. IsBusy is raised at the
 * start of an export and cleared in finally, and ShowData_CanExecute reads it so an export cannot
 * start while one is running.
 */
using FendaNor.Common;
using FendaNor.Dialogs;
using FendaNor.Model;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Brushes = System.Windows.Media.Brushes;
using Cursors = System.Windows.Input.Cursors;
using Label = System.Windows.Controls.Label;
using Point = System.Windows.Point;

namespace FendaNor.ViewModels
{
    public partial class ApplicationViewModel : BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    {
        #region File operations

        /// <summary>
        /// Builds and saves the spreadsheet for the current WeldData. Unit rows sit at indices 0
        /// and 1, and weld rows start at index 1 + extraRow. Every failure is logged, but only
        /// exceptions other than COMException are also shown to the user.
        /// </summary>
        private void ShowData()
        {
            // With 3 extra rows, the first weld row lands at zero-based index 4, which is the
            // fifth row of the sheet.
            int extraRow = 3; //add 3 rows for weld details
            try
            {
                // Queued on the dispatcher so that the UI-bound IsBusy change and the command
                // re-query run on the dispatcher thread.
                this.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                this.IsBusy = true;
                                CommandManager.InvalidateRequerySuggested();
                            }));


                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Title = "Export as XLS",
                    Filter = @"(*.xls)|*.xls",
                    InitialDirectory = Globals.LIBRARY_FOLDER,
                    FileName = string.Format("{0}.xls", WeldData.DataFile.WeldUnitDetails.SerialNumber),
                    OverwritePrompt = true
                };

                // Cancelling returns from inside the try, so the finally block still queues IsBusy
                // = false.
                if (saveFileDialog.ShowDialog() == false)
                    return;

                string fileName = saveFileDialog.FileName;

                HSSFWorkbook workbook = null;
                ISheet sheet = null;
                IRow headerRow = null;
                int colNo = 0;
                int colMax = 0;

                // Any existing file at the chosen path is removed before the new workbook is
                // written there.
                if (File.Exists(fileName))
                {
                    Helpers.TryDeleteFile(fileName, 3);
                }

                workbook = new HSSFWorkbook();
                sheet = workbook.CreateSheet("Weld Data");

                //populate header row
                colMax = this.FillHeaderRow(sheet);

                // Each of the two styles is created without a font here. CreateCellValue attaches
                // the matching font every time it hands a style to a cell, so all bold cells share
                // one style object and all normal cells share another.
                IFont cellFontBold = workbook.CreateFont();
                cellFontBold.FontHeightInPoints = 11;
                cellFontBold.FontName = "Calibri";
                cellFontBold.Boldweight = (short)FontBoldWeight.Bold;
                ICellStyle cellStyleBold = workbook.CreateCellStyle();

                IFont cellFontNormal = workbook.CreateFont();
                cellFontNormal.FontHeightInPoints = 11;
                cellFontNormal.FontName = "Calibri";
                cellFontNormal.Boldweight = (short)FontBoldWeight.Normal;
                ICellStyle cellStyleNormal = workbook.CreateCellStyle();


                // The local starts as the view model's data. The CVT branch reads from it, while
                // the DAT branch replaces it with a fresh model for each record.
                WeldDataModel weldData = this.WeldData;

                // Only DAT and CVT add weld rows. Any other FileType leaves the sheet with just
                // what FillHeaderRow wrote.
                switch (this.FileType)
                {
                    case FileType.DAT:

                        colNo = 0;
                        // Advances by one per record, so the second record goes to row 5, the
                        // third to row 6, and so on.
                        int excelRowIndex = 1 + extraRow;

                        foreach (WeldRecord weldRecord in this.WeldData.DataFile.Records)
                        {
                            // A record without its own file name falls back to the CVTFile path.
                            // The record object itself is changed, so the fallback persists after
                            // the export.
                            if (string.IsNullOrWhiteSpace(weldRecord.FileName))
                            {
                                weldRecord.FileName = this.WeldData.DataFile.CVTFile;
                            }

                            // Each record's file is read in full and parsed into a new model with
                            // its own DataFile, so a record whose file is missing or unreadable
                            // aborts the whole export through the general catch.
                            DATFile dataFile = DATFile.Create(File.ReadAllBytes(weldRecord.FileName));
                            weldData = new WeldDataModel(LabelsProvider);
                            weldData.DataFile.FileName = weldRecord.FileName;
                            ObvaraFile.FillValues(dataFile, weldData.DataFile);

                            // Position comes from the first log entry only, so a valid-coordinates
                            // flag relies on Log having at least one entry.
                            if (weldData.DataFile.AreCoordinatesValid)
                            {
                                weldData.MapPosition = new GMapPoint(Helpers.ParseCoordinate(dataFile.Log[0].Latitude),
                                            Helpers.ParseCoordinate(dataFile.Log[0].Longitude));

                            }
                            else
                            {
                                weldData.MapPosition = null;
                            }

                            WeldDetails weldDetails = weldData.DataFile.WeldDetails;
                            WeldUnitDetails weldUnitDetails = weldData.DataFile.WeldUnitDetails;
                            string owner;
                            // An Owner2 of "-" means only Owner1 is shown. Otherwise both are
                            // joined with a space, so "A" and "B" give "A B".
                            if (weldUnitDetails.Owner2 == "-")
                            {
                                owner = weldUnitDetails.Owner1;
                            }
                            else
                            {
                                owner = weldUnitDetails.Owner1 + " " + weldUnitDetails.Owner2;
                            }

                            // Create the first row with Weld Unit data
                            if (excelRowIndex == 1 + extraRow)
                                sheet.AddMergedRegion(CellRangeAddress.ValueOf("A2:D2"));

                            // Rows 0 and 1 are rebuilt on every pass with the current record's
                            // unit details. The A2:D2 merge above is added only on the first pass,
                            // while excelRowIndex still equals 4.
                            headerRow = sheet.CreateRow(0);
                            FillCellValue(CreateCellValue(workbook, 0, headerRow, cellStyleBold, cellFontBold, NPOI.SS.UserModel.CellType.String), LabelsProvider.GetLabelTranslation("LOwner", "Owner"));
                            FillCellValue(CreateCellValue(workbook, 5, headerRow, cellStyleBold, cellFontBold, NPOI.SS.UserModel.CellType.String), LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial number"));
                            FillCellValue(CreateCellValue(workbook, 7, headerRow, cellStyleBold, cellFontBold, NPOI.SS.UserModel.CellType.String), LabelsProvider.GetLabelTranslation("LBluetoothIdent", "Bluetooth module"));

                            headerRow = sheet.CreateRow(1);
                            FillCellValue(CreateCellValue(workbook, 0, headerRow, cellStyleNormal, cellFontNormal, NPOI.SS.UserModel.CellType.String), owner);
                            FillCellValue(CreateCellValue(workbook, 5, headerRow, cellStyleNormal, cellFontNormal, NPOI.SS.UserModel.CellType.String), weldUnitDetails.SerialNumber);
                            FillCellValue(CreateCellValue(workbook, 7, headerRow, cellStyleNormal, cellFontNormal, NPOI.SS.UserModel.CellType.String), weldDetails.BTIdent);

                            // The 28 values must stay in the same order as ExcelHeaders, because
                            // each column's cell type is looked up by position. Dates here are
                            // written month-first with slashes.
                            object[] items = new object[] {
                        weldDetails.WeldNumber,
                        string.Format("{0:MM/dd/yyyy HH:mm:ss}", weldDetails.WeldDate),
                        weldDetails.Location,
                        weldDetails.Operator,
                        weldDetails.JobRef,
                        weldDetails.DataMode,
                        weldDetails.CoolingTime,
                        weldDetails.ActualCoolingTime,
                        weldDetails.WeldingTime,
                        weldDetails.ActualWeldingTime,
                        weldDetails.Resistance + " Ohms",
                        weldDetails.Clamped + "/" + weldDetails.Scraped,
                        weldDetails.Voltage + " V",
                        weldDetails.Energy + " kJ",
                        weldDetails.Status,
                        string.Format("{0:0.00}",weldDetails.Temp) + " °C",
                        weldDetails.Trace1,
                        weldDetails.Trace2,
                        weldDetails.Trace3,
                        weldDetails.Manufacturer,
                        weldDetails.OpBadge,
                        weldDetails.Barcode,
                        weldDetails.Latitude,
                        weldDetails.Longitude,
                        weldDetails.Fitting,
                        weldUnitDetails.FirmwareVersion,
                        string.Format("{0:MM/dd/yyyy}", weldUnitDetails.CaliDone),
                        string.Format("{0:MM/dd/yyyy}", weldUnitDetails.CaliDue)
                    };

                            headerRow = sheet.CreateRow(excelRowIndex);
                            colNo = 0;
                            foreach (var item in items)
                            {
                                // ExcelHeaders must have at least 28 entries. Indexing past its
                                // end throws and is reported through the general catch.
                                FillCellValue(CreateCellValue(workbook, colNo, headerRow, cellStyleNormal, cellFontNormal, WeldData.DataFile.ExcelHeaders[colNo].ColumnType), item);
                                colNo++;
                            }

                            excelRowIndex++;
                        }
                        break;
                    case FileType.CVT:

                        // Every BIN field is turned into a list, and the dates are formatted
                        // day-first with dots. These lists are read in parallel by index i below.
                        List<string> dateTime = weldData.DataFile.BINFile.DateTime.Select(s => string.Format("{0:dd.MM.yyyy HH:mm:ss}", s)).ToList();
                        List<string> location = weldData.DataFile.BINFile.Location.ToList();
                        List<string> operation = weldData.DataFile.BINFile.OP.ToList();
                        List<string> jobRef = weldData.DataFile.BINFile.JobRef.ToList();
                        List<string> dataMode = weldData.DataFile.BINFile.DataMode.ToList();
                        List<int> coolingTime = weldData.DataFile.BINFile.CoolingTime.ToList();
                        List<int> actualCoolingTime = weldData.DataFile.BINFile.ActualCoolingTime.ToList();
                        List<int> weldingTime = weldData.DataFile.BINFile.WeldingTime.ToList();
                        List<int> actualWeldingTime = weldData.DataFile.BINFile.ActualWeldingTime.ToList();
                        List<double> resistance = weldData.DataFile.BINFile.Resistance.ToList();
                        List<string> clampedScraped = weldData.DataFile.BINFile.ClampedScraped.ToList();
                        List<double> voltage = weldData.DataFile.BINFile.Volt.ToList();
                        List<double> energy = weldData.DataFile.BINFile.Energy.ToList();
                        List<string> status = weldData.DataFile.BINFile.Status.ToList();
                        List<double> temperature = weldData.DataFile.BINFile.Temp.ToList();
                        List<string> trace1 = weldData.DataFile.BINFile.Trace1.ToList();
                        List<string> trace2 = weldData.DataFile.BINFile.Trace2.ToList();
                        List<string> trace3 = weldData.DataFile.BINFile.Trace3.ToList();
                        List<string> manufacturer = weldData.DataFile.BINFile.Manufacturer.ToList();
                        List<string> opBadge = weldData.DataFile.BINFile.OpBadge.ToList();
                        List<string> barcode = weldData.DataFile.BINFile.Barcode.ToList();
                        List<string> latitude = weldData.DataFile.BINFile.Latitude.ToList();
                        List<string> longitude = weldData.DataFile.BINFile.Longitude.ToList();
                        List<string> fitting = weldData.DataFile.BINFile.Fitting.ToList();
                        List<string> firmwareVersion = weldData.DataFile.BINFile.FirmwareVersionInRecord.ToList();
                        List<string> weldCaliDone = weldData.DataFile.BINFile.WeldCaliDone.Select(s => string.Format("{0:dd.MM.yyyy}", s)).ToList();
                        List<string> weldCaliDue = weldData.DataFile.BINFile.WeldCaliDue.Select(s => string.Format("{0:dd.MM.yyyy}", s)).ToList();

                        string unitOwner;
                        // Same owner rule as the DAT branch, but it is applied once, to the unit
                        // of the loaded file.
                        if (this.WeldData.DataFile.WeldUnitDetails.Owner2 == "-")
                        {
                            unitOwner = this.WeldData.DataFile.WeldUnitDetails.Owner1;
                        }
                        else
                        {
                            unitOwner = this.WeldData.DataFile.WeldUnitDetails.Owner1 + " " + this.WeldData.DataFile.WeldUnitDetails.Owner2;
                        }
                        string bluetoothIdent = this.WeldData.DataFile.WeldDetails.BTIdent;
                        string serialNumber = this.WeldData.DataFile.WeldUnitDetails.SerialNumber;

                        // Create the first row with Weld Unit data
                        sheet.AddMergedRegion(CellRangeAddress.ValueOf("A2:D2"));

                        headerRow = sheet.CreateRow(0);
                        FillCellValue(CreateCellValue(workbook, 0, headerRow, cellStyleBold, cellFontBold, NPOI.SS.UserModel.CellType.String), LabelsProvider.GetLabelTranslation("LOwner", "Owner"));
                        FillCellValue(CreateCellValue(workbook, 5, headerRow, cellStyleBold, cellFontBold, NPOI.SS.UserModel.CellType.String), LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial number"));
                        FillCellValue(CreateCellValue(workbook, 7, headerRow, cellStyleBold, cellFontBold, NPOI.SS.UserModel.CellType.String), LabelsProvider.GetLabelTranslation("LBluetoothIdent", "Bluetooth module"));

                        headerRow = sheet.CreateRow(1);
                        FillCellValue(CreateCellValue(workbook, 0, headerRow, cellStyleNormal, cellFontNormal, NPOI.SS.UserModel.CellType.String), unitOwner);
                        FillCellValue(CreateCellValue(workbook, 5, headerRow, cellStyleNormal, cellFontNormal, NPOI.SS.UserModel.CellType.String), serialNumber);
                        FillCellValue(CreateCellValue(workbook, 7, headerRow, cellStyleNormal, cellFontNormal, NPOI.SS.UserModel.CellType.String), bluetoothIdent);

                        // WeldNum's count drives the loop, so each parallel list must hold at
                        // least that many entries or indexing throws. For example, i = 0 writes
                        // row 0 + 1 + 3 = 4.
                        int count = this.WeldData.DataFile.BINFile.WeldNum.Count;
                        for (int i = 0; i < count; i++)
                        {
                            headerRow = sheet.CreateRow(i + 1 + extraRow);
                            // Numeric fields are concatenated with their unit text, so they reach
                            // FillCellValue as strings, as in "12 s" or "3.5 V".
                            object[] items = new object[] {
                        weldData.DataFile.BINFile.WeldNum[i],
                        dateTime[i],
                        location[i],
                        operation[i],
                        jobRef[i],
                        dataMode[i],
                        coolingTime[i] + " s",
                        actualCoolingTime[i] + " s",
                        weldingTime[i] + " s",
                        actualWeldingTime[i] + " s",
                        resistance[i] + " Ohms",
                        clampedScraped[i],
                        voltage[i] + " V",
                        energy[i] + " kJ",
                        status[i],
                        temperature[i] + " °C",
                        trace1[i],
                        trace2[i],
                        trace3[i],
                        manufacturer[i],
                        opBadge[i],
                        barcode[i],
                        latitude[i],
                        longitude[i],
                        fitting[i],
                        firmwareVersion[i],
                        weldCaliDone[i],
                        weldCaliDue[i]
                    };

                            colNo = 0;
                            foreach (object value in items)
                            {
                                FillCellValue(CreateCellValue(workbook, colNo, headerRow, cellStyleNormal, cellFontNormal, WeldData.DataFile.ExcelHeaders[colNo].ColumnType), value);
                                colNo++;
                            }
                        }

                        break;
                }


                // Sizing runs after all rows exist so that the widths account for every written
                // value.
                for (int i = 0; i < colMax; i++)
                {
                    sheet.AutoSizeColumn(i);
                }

                if (workbook != null)
                {
                    // FileMode.Create creates the file or truncates it, and the using block closes
                    // the stream before the file is opened.
                    using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        workbook.Write(fileStream);
                    }

                    if (File.Exists(fileName))
                    {
                        // The saved path is passed to Process.Start so the exported workbook opens
                        // straight after export.
                        Process.Start(fileName);
                    }
                }
            }
            catch (COMException ex)
            {
                Globals.LogError("ShowData failed. Error: " + ex.Message);
            }
            catch (Exception ex)
            {
                Globals.LogError("ShowData failed. Error: " + ex.Message);
                // Invoke blocks until the error dialog has been shown on the dispatcher thread.
                Dispatcher.Invoke(new Action(() =>
                            {
                                Globals.MessageBox.ShowDialog(string.Format("{0}: {1}", LabelsProvider.GetLabelTranslation("TError", "Error"), ex.Message), LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);
                            }));
            }
            finally
            {
                // Runs on success, on cancel and on failure, so the busy state and command
                // availability are always restored.
                Dispatcher.BeginInvoke((Action)(() =>
                            {
                                this.IsBusy = false;

                                CommandManager.InvalidateRequerySuggested();
                            }));
            }
        }

        /// <summary>
        /// Creates the cell at column col with the requested type and assigns the shared style.
        /// Calling SetFont on that style affects every cell that uses it, which is why each style
        /// is always paired with one fixed font.
        /// </summary>
        private static ICell CreateCellValue(HSSFWorkbook wb, int col, IRow row, ICellStyle style, IFont font, CellType cellType)
        {
            // The lambda is built and invoked at once, so the result is the same as running its
            // body inline.
            ICell cell = new Func<ICell>(() =>
            {
                ICell c = row.CreateCell(col, cellType);
                c.CellStyle = style;
                c.CellStyle.SetFont(font);
                return c;
            })();

            return cell;
        }

        /// <summary>
        /// Routes a boxed value to the typed overload. Null goes to the string overload, and byte,
        /// short, int, long and double are widened to double. Anything else, such as a float or
        /// decimal, throws NotSupportedException, which ShowData reports as an export error.
        /// </summary>
        private static void FillCellValue(ICell cell, object value)
        {
            if (value == null)
            {
                // The cast selects the string overload, so null is written as a string value.
                FillCellValue(cell, (string)null);
            }
            else if (value is string)
            {
                FillCellValue(cell, value as string);
            }
            else if (value is double || value is Byte ||
              value is short || value is int || value is long)
            {
                FillCellValue(cell, Convert.ToDouble(value));
            }
            else if (value is bool)
            {
                FillCellValue(cell, (bool)value);
            }
            else if (value is DateTime)
            {
                FillCellValue(cell, (DateTime)value);
            }
            else
            {
                throw new NotSupportedException("The Data Type is not supported. (" + value.GetType().ToString() + ")");
            }
        }

        private static void FillCellValue(ICell cell, string value)
        {
            cell.SetCellValue(value);
        }
        private static void FillCellValue(ICell cell, double value)
        {
            cell.SetCellValue(value);
        }
        private static void FillCellValue(ICell cell, bool value)
        {
            cell.SetCellValue(value);
        }
        private static void FillCellValue(ICell cell, DateTime value)
        {
            cell.SetCellValue(value);
        }

        /// <summary>
        /// Export is possible only with a file open and no export in progress, because ShowData
        /// sets IsBusy while it runs.
        /// </summary>
        private bool ShowData_CanExecute(object param)
        {
            return (this.IsFileOpened && !this.IsBusy);
        }


        #endregion

        #region Various commands

        /// <summary>
        /// Setting the flag is the only action; the map view is expected to react to IsMapOpen.
        /// </summary>
        private void ShowMaps_Execute(object param)
        {
            this.IsMapOpen = true;
        }

        /// <summary>
        /// The map is offered only when the open file has valid coordinates.
        /// </summary>
        private bool ShowMaps_CanExecute(object param)
        {
            return (this.IsFileOpened && this.AreCoordinatesValid);
        }

        private void ShowUserManual_Execute(object param)
        {
            // Shows a translated notice instead of opening a manual, falling back to the English
            // text when no translation exists.
            Globals.ShowInfo(this.LabelsProvider.GetLabelTranslation("LUserManualNotAvailable", "The User Manual is not available for download yet !"), "Message");
        }

        private bool ShowUserManual_CanExecute(object param)
        {
            return true;
        }

        private void ShowAbout_Execute(object param)
        {
            // Hands a fixed web address to Process.Start.
            Process.Start("http://www.weldvendor.example");
        }

        private bool ShowAbout_CanExecute(object param)
        {
            return true;
        }

        private void ShowTraceDetails_Execute(object param)
        {
            this.IsTraceDlgOpen = true;
        }

        private bool ShowTraceDetails_CanExecute(object param)
        {
            return true;
        }

        #endregion

        #region Owner Details commands

        /// <summary>
        /// Copies every owner field from the editable OwnerSettings into AppSettings, copies the
        /// logo file, then writes the settings XML. A failed logo copy is reported, but the
        /// settings are still saved and the dialog still closes.
        /// </summary>
        private void SaveOwnerDetailsCommand_Execute(object param)
        {
            // HasOwnerDetails is set by SaveOwnerDetailsCommand_CanExecute, so the value copied
            // here reflects the last time the command's availability was evaluated.
            this.AppSettings.HasOwnerDetails = this.OwnerSettings.HasOwnerDetails;
            this.AppSettings.OwnerName = this.OwnerSettings.OwnerName;
            this.AppSettings.OwnerAddress = this.OwnerSettings.OwnerAddress;
            this.AppSettings.OwnerContact = this.OwnerSettings.OwnerContact;
            this.AppSettings.OwnerLogoOriginalPath = this.OwnerSettings.OwnerLogoOriginalPath;
            this.AppSettings.OwnerLogoSettingsPath = this.OwnerSettings.OwnerLogoSettingsPath;

            // A copy is attempted only when details are complete and
            // ImportOwnerLogoCommand_Execute has chosen a destination path.
            if (this.AppSettings.HasOwnerDetails && this.AppSettings.OwnerLogoSettingsPath != null)
            {
                try
                {
                    // Overwrite is enabled, so importing a logo with the same file name replaces
                    // the earlier copy.
                    File.Copy(this.OwnerSettings.OwnerLogoOriginalPath, this.OwnerSettings.OwnerLogoSettingsPath, true);
                }
                catch (Exception ex)
                {
                    Globals.LogError(string.Format("Could not copy owner logo. {0}", ex.Message));

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        Globals.MessageBox.ShowDialog(this.LabelsProvider.GetLabelTranslation("TErrorLogoCopy", "Could not copy owner logo."), this.LabelsProvider.GetLabelTranslation("TError", "Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);
                    }));
                }
            }

            XMLHelpers.ExportToXML(this.AppSettings, Globals.APP_SETTINGS);
            
            this.Dispatcher.Invoke(new Action(() =>
                              {
                                  Globals.MessageBox.ShowDialog(this.LabelsProvider.GetLabelTranslation("TDetailsSaved", "Details saved!"), "", new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Info);
                              }));

            this.IsOwnerDetailsDlgOpen = false;
        }

        /// <summary>
        /// Besides answering availability, this sets OwnerSettings.HasOwnerDetails as a side
        /// effect: true only when name, address, contact and the original logo path are all
        /// non-null.
        /// </summary>
        private bool SaveOwnerDetailsCommand_CanExecute(object param)
        {
            if (this.OwnerSettings.OwnerName == null || this.OwnerSettings.OwnerAddress == null || this.OwnerSettings.OwnerContact == null || this.OwnerSettings.OwnerLogoOriginalPath == null)
            {
                this.OwnerSettings.HasOwnerDetails = false;
                return false;
            }

            this.OwnerSettings.HasOwnerDetails = true;
            return true;
        }


        /// <summary>
        /// Replaces the editable settings with a fresh OwnerSettings and copies its values into
        /// AppSettings before saving. Whatever defaults the new object carries become the persisted
        /// owner details.
        /// </summary>
        private void ClearOwnerDetailsCommand_Execute(object param)
        {
            this.OwnerSettings = new OwnerSettings();
            this.OwnerSettings.HasOwnerDetails = false;

            this.AppSettings.HasOwnerDetails = this.OwnerSettings.HasOwnerDetails;
            this.AppSettings.OwnerName = this.OwnerSettings.OwnerName;
            this.AppSettings.OwnerAddress = this.OwnerSettings.OwnerAddress;
            this.AppSettings.OwnerContact = this.OwnerSettings.OwnerContact;
            this.AppSettings.OwnerLogoOriginalPath = this.OwnerSettings.OwnerLogoOriginalPath;
            this.AppSettings.OwnerLogoSettingsPath = this.OwnerSettings.OwnerLogoSettingsPath;

            XMLHelpers.ExportToXML(this.AppSettings, Globals.APP_SETTINGS);

            this.Dispatcher.Invoke(new Action(() =>
                       {
                           Globals.MessageBox.ShowDialog(this.LabelsProvider.GetLabelTranslation("TDetailsCleared", "Details cleared!"), "", new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Info);
                       }));

            this.IsOwnerDetailsDlgOpen = false;
        }

        private bool ClearOwnerDetailsCommand_CanExecute(object param)
        {
            return true;
        }

        /// <summary>
        /// Only records paths; the file copy happens later in SaveOwnerDetailsCommand_Execute.
        /// </summary>
        private void ImportOwnerLogoCommand_Execute(object param)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Images (*.jpg,*.jpeg,*.png)|*.jpg;*.jpeg;*.png;|Jpeg Files (*.jpg;*.jpeg)|*.jpg;*.jpg|Png Files (*.png)|*.png";
            dlg.Title = LabelsProvider.GetLabelTranslation("LImportImage", "Import an image for owner representation");
            dlg.FilterIndex = 0;
            dlg.Multiselect = false;
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            bool? res = dlg.ShowDialog();

            if (res == true)
            {
                string fileName = Path.GetFileName(dlg.FileName);

                this.OwnerSettings.OwnerLogoOriginalPath = dlg.FileName;
                // The copy keeps the original file name and goes to the folder that holds the
                // settings file. For example, picking logo.png from the desktop targets logo.png
                // next to APP_SETTINGS.
                this.OwnerSettings.OwnerLogoSettingsPath = Path.Combine(Path.GetDirectoryName(Globals.APP_SETTINGS), fileName);
            }
            
        }

        private bool ImportOwnerLogoCommand_CanExecute(object param)
        {
            return true;
        }

        #endregion

        #region Preview command
        /// <summary>
        /// Clearing SelectedWeldImage is what closes the preview. Nothing happens when no data is
        /// loaded.
        /// </summary>
        private void ClosePreview_Execute(object param)
        {
            if (this.WeldData != null)
            {
                this.WeldData.SelectedWeldImage = null;
            }
        }

        private bool ClosePreview_CanExecute(object param)
        {
            return true;
        }
        #endregion

        #region Barcode commands
        /// <summary>
        /// Saving is delegated to SaveBarcodeBreakdownImage, and BarcodeSave_CanExecute always
        /// allows it.
        /// </summary>
        private void BarcodeSaveImage_Execute(object param)
        {
            this.SaveBarcodeBreakdownImage();
        }

        /// <summary>
        /// Delegates to SaveBarcodeBreakdownPDF, which shares the same always-true availability
        /// check.
        /// </summary>
        private void BarcodeSavePDF_Execute(object param)
        {
            this.SaveBarcodeBreakdownPDF();
        }

        private bool BarcodeSave_CanExecute(object param)
        {
            return true;
        }

        private void BarcodePrintPreview_Execute(object param)
        {
            // A new PrintDocument is made per command, so no handler from an earlier preview stays
            // attached.
            PrintDocument pd = new PrintDocument();
            System.Windows.Forms.PrintPreviewDialog printPreviewDialog = this.GetPrintPreviewDialog(pd);

            // The handler must be attached before the dialog opens, because the preview raises
            // PrintPage to render the pages.
            pd.PrintPage += new PrintPageEventHandler((sender1, e1) =>
            {
                this.PrintBarcodeBreakdown(sender1, e1);
            });

            printPreviewDialog.ShowDialog();
        }

        private bool BarcodePrintPreview_CanExecute(object param)
        {
            return true;
        }

        /// <summary>
        /// Shows the same preview first and prints only when the dialog returns OK. Printing raises
        /// PrintPage again, so PrintBarcodeBreakdown draws the page a second time for the printer.
        /// </summary>
        private void BarcodePrint_Execute(object param)
        {
            PrintDocument pd = new PrintDocument();
            System.Windows.Forms.PrintPreviewDialog printPreviewDialog = this.GetPrintPreviewDialog(pd);

            pd.PrintPage += new PrintPageEventHandler((sender1, e1) =>
            {
                this.PrintBarcodeBreakdown(sender1, e1);
            });

            var res = printPreviewDialog.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                pd.Print();
            }
        }

        private bool BarcodePrint_CanExecute(object param)
        {
            return true;
        }

        #endregion

    }
}
