/*
 * Exports weld records to spreadsheets in two ways: a live Excel instance driven through COM
 * interop, and an NPOI sheet that gets a bold header row. ShowData1 writes the header titles on
 * row 1. It then fills the data rows in one of two ways: by reopening and parsing every DAT record
 * file, or by copying a CVT binary file's per-field lists column by column. It raises IsBusy on
 * the dispatcher at the start and clears it in finally, so bound commands re-query their enabled
 * state around the export. FillHeaderRow builds styled header cells from the same ExcelHeaders
 * list and reports how many it wrote.
 */
using Microsoft.Office.Interop.Excel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Application = Microsoft.Office.Interop.Excel.Application;
using Helpers = FendaNor.Common.Helpers;
using Range = Microsoft.Office.Interop.Excel.Range;
using FendaNor.Common;
using FendaNor.Dialogs;
using FendaNor.Model;
using MessageBox = System.Windows.MessageBox;

namespace FendaNor.ViewModels
{
    public partial class ApplicationViewModel : IApplicationViewModel
    {
        #region Show Data in Excel

        /// <summary>
        /// Opens a new visible Excel workbook and fills one worksheet with the loaded weld data,
        /// choosing the row layout by FileType.
        /// </summary>
        private void ShowData1()
        {
            try
            {
                // BeginInvoke queues the flag change on the UI thread without waiting;
                // InvalidateRequerySuggested makes commands re-evaluate CanExecute so they disable
                // while the export runs.
                Dispatcher.BeginInvoke((Action)(() => { IsBusy = true; CommandManager.InvalidateRequerySuggested(); }));

                // Each call starts its own Excel instance; the workbook is left open for the user
                // rather than saved or closed here.
                Application excelApp = new Application();
                Workbook workbook = excelApp.Workbooks.Add(1);
                Worksheet worksheet = (Worksheet)workbook.Sheets[1];
                // Excel rejects some sheet names, such as ones over 31 characters; that failure
                // surfaces as a COMException, which the first catch only logs.
                worksheet.Name = WeldData.DataFile.WeldUnitDetails.SerialNumber;
                // A1:Z1 covers the 26 columns that the DAT branch fills.
                worksheet.Range["A1", "Z1"].Font.Bold = true;

                // Making Excel visible before filling lets the user watch rows appear as they are
                // written.
                excelApp.Visible = true;

                foreach (ObvaraFile.HeaderDescription hd in WeldData.DataFile.ExcelHeaders)
                {
                    // header is a member counter advanced once per title, so titles land left to
                    // right in ExcelHeaders order.
                    dynamic excel_cell = worksheet.Cells[1, header++];
                    // AutoFit at the end resizes these columns again to fit their content.
                    excel_cell.ColumnWidth = hd.Size;
                    excel_cell.Value = hd.Title;
                }

                // data starts as the loaded model, which the CVT branch reads from; the DAT branch
                // replaces it per record, so WeldData itself is not refilled there.
                var data = WeldData;
                switch (FileType)
                {
                    case FileType.DAT:
                        // Row 1 holds the headers, so DAT records start on row 2, one row per
                        // record.
                        int rownum2 = 2;
                        foreach (var record in WeldData.DataFile.Records)
                        {
                            // Each record's file is reread from disk; a missing or unreadable file
                            // throws into the general catch, which stops the export and leaves the
                            // rows already written.
                            var dat = DATFile.Create(File.ReadAllBytes(record.FileName));
                            data = new WeldDataModel(LabelsProvider);
                            data.DataFile.FileName = record.FileName;
                            ObvaraFile.FillValues(dat, data.DataFile);
                            // The map position comes from the first log entry's coordinates and is
                            // cleared when the coordinates are not valid.
                            if (data.DataFile.AreCoordinatesValid)
                            {
                                data.MapPosition = new GMapPoint(Helpers.ParseCoordinate(dat.Log[0].Latitude), Helpers.ParseCoordinate(dat.Log[0].Longitude));
                            }
                            else
                            {
                                data.MapPosition = null;
                            }

                            WeldDetails dataFile = data.DataFile.WeldDetails;

                            // Column numbers here follow the header order.
                            worksheet.Cells[rownum2, 1] = dataFile.WeldNumber;
                            worksheet.Cells[rownum2, 2] = dataFile.WeldDate.ToString();
                            worksheet.Cells[rownum2, 3] = dataFile.Location;
                            worksheet.Cells[rownum2, 4] = dataFile.Operator;
                            worksheet.Cells[rownum2, 5] = dataFile.JobRef;
                            worksheet.Cells[rownum2, 6] = dataFile.EcuCap;
                            worksheet.Cells[rownum2, 7] = dataFile.DataMode;
                            worksheet.Cells[rownum2, 8] = dataFile.CoolingTime;
                            worksheet.Cells[rownum2, 9] = dataFile.ActualCoolingTime;
                            worksheet.Cells[rownum2, 10] = dataFile.WeldingTime;
                            worksheet.Cells[rownum2, 11] = dataFile.ActualWeldingTime;
                            // Units are appended as text, so the cell holds a string; for example
                            // a resistance of 1.2 becomes "1.2 Ohms".
                            worksheet.Cells[rownum2, 12] = dataFile.Resistance + " Ohms";
                            worksheet.Cells[rownum2, 13] = dataFile.Clamped;
                            worksheet.Cells[rownum2, 14] = dataFile.Voltage + " V";
                            worksheet.Cells[rownum2, 15] = dataFile.Energy + " kJ";
                            worksheet.Cells[rownum2, 16] = dataFile.Status;
                            // Temp is rounded to two decimals; for example 21.456 becomes "21.46
                            // °C".
                            worksheet.Cells[rownum2, 17] = string.Format("{0:0.00}", dataFile.Temp) + " °C";
                            worksheet.Cells[rownum2, 18] = dataFile.Trace1;
                            worksheet.Cells[rownum2, 19] = dataFile.Trace2;
                            worksheet.Cells[rownum2, DEFAULT_DELAY_BETWEEN_SHOTS] = dataFile.Trace3;
                            worksheet.Cells[rownum2, 21] = dataFile.Manufacturer;
                            worksheet.Cells[rownum2, 22] = dataFile.OpBadge;
                            worksheet.Cells[rownum2, 23] = dataFile.Barcode;
                            worksheet.Cells[rownum2, 24] = dataFile.Latitude;
                            worksheet.Cells[rownum2, 25] = dataFile.Longitude;
                            worksheet.Cells[rownum2, 26] = dataFile.Fitting;
                            // Advancing once per record keeps every field of a record on the same
                            // row.
                            rownum2++;
                        }
                        break;

                    case FileType.CVT:
                        // Each column below has its own row counter advanced per written cell, so
                        // the columns fill independently and lists of different lengths give
                        // ragged columns.
                        foreach (long item in data.DataFile.BINFile.WeldNum)
                        {
                            worksheet.Cells[weldnum++, 1] = item;
                        }

                        // Skip(1) drops the first element of this list and of every list after it,
                        // while WeldNum above is written in full.
                        foreach (var item in data.DataFile.BINFile.DateTime.Skip(1))
                        {
                            worksheet.Cells[datetime++, 2] = item.ToString();
                        }

                        foreach (var item in data.DataFile.BINFile.Location.Skip(1))
                        {
                            worksheet.Cells[location++, 3] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.OP.Skip(1))
                        {
                            worksheet.Cells[op++, 4] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.JobRef.Skip(1))
                        {
                            worksheet.Cells[jobref++, 5] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.ECU.Skip(1))
                        {
                            worksheet.Cells[ecu++, 6] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.DataMode.Skip(1))
                        {
                            worksheet.Cells[datamode++, 7] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.CoolingTime.Skip(1))
                        {
                            // Time values get an " S" suffix, turning them into text cells.
                            worksheet.Cells[coolingtime++, 8] = item + " S";
                        }

                        foreach (var item in data.DataFile.BINFile.ActualCoolingTime.Skip(1))
                        {
                            worksheet.Cells[actualcoolingtime++, 9] = item + " S";
                        }

                        foreach (var item in data.DataFile.BINFile.WeldingTime.Skip(1))
                        {
                            worksheet.Cells[weldingtime++, 10] = item + " S";
                        }

                        foreach (var item in data.DataFile.BINFile.ActualWeldingTime.Skip(1))
                        {
                            worksheet.Cells[actualweldingtime++, 11] = item + " S";
                        }

                        foreach (var item in data.DataFile.BINFile.Resistance.Skip(1))
                        {
                            // Same unit suffixes as the DAT branch, so both layouts show matching
                            // text.
                            worksheet.Cells[resistance++, 12] = item + " Ohms";
                        }

                        foreach (var item in data.DataFile.BINFile.ClampedScraped.Skip(1))
                        {
                            worksheet.Cells[clampedscraped++, 13] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Volt.Skip(1))
                        {
                            worksheet.Cells[volt++, 14] = item + " V";
                        }

                        foreach (var item in data.DataFile.BINFile.Energy.Skip(1))
                        {
                            worksheet.Cells[energy++, 15] = item + " kJ";
                        }

                        foreach (var item in data.DataFile.BINFile.Status.Skip(1))
                        {
                            worksheet.Cells[status++, 16] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Temp.Skip(1))
                        {
                            worksheet.Cells[temp++, 17] = item + " °C";
                        }

                        foreach (var item in data.DataFile.BINFile.Trace1.Skip(1))
                        {
                            worksheet.Cells[trace1++, 18] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Trace2.Skip(1))
                        {
                            worksheet.Cells[trace2++, 19] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Trace3.Skip(1))
                        {
                            worksheet.Cells[trace3++, DEFAULT_DELAY_BETWEEN_SHOTS] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Manufacturer.Skip(1))
                        {
                            worksheet.Cells[manufacturer++, 21] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.OpBadge.Skip(1))
                        {
                            worksheet.Cells[opbadge++, 22] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Barcode.Skip(1))
                        {
                            worksheet.Cells[barcode++, 23] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Latitude.Skip(1))
                        {
                            worksheet.Cells[latitude++, 24] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Longitude.Skip(1))
                        {
                            worksheet.Cells[longitude++, 25] = item;
                        }

                        foreach (var item in data.DataFile.BINFile.Fitting.Skip(1))
                        {
                            worksheet.Cells[fitting++, 26] = item;
                        }
                        break;

                    // Any other file type leaves only the header row filled.
                    default:
                        break;
                }

                // Runs only after all rows are written, so widths fit the final content.
                worksheet.Columns.AutoFit();
            }
            catch (COMException e)
            {
                // COM failures are logged without a dialog, and the Excel instance opened above
                // stays open.
                Globals.LogError("ShowData failed. Error: " + e.Message);
            }
            catch (Exception e)
            {
                Globals.LogError("ShowData failed. Error: " + e.Message);
                // Invoke blocks until the dialog closes; the translated "TError" label falls back
                // to "Error" for both message and title.
                Dispatcher.Invoke(() => { Globals.MessageBox.ShowDialog(string.Format("{0}: {1}", LabelsProvider.GetLabelTranslation("TError", "Error"), e.Message), LabelsProvider.GetLabelTranslation("TError", "Error"), MessageButton.Cancel, MessageBoxPageImage.Error); });
            }
            finally
            {
                // Runs on success and on both caught failures, so IsBusy is always cleared and
                // commands re-enabled.
                Dispatcher.BeginInvoke((Action)(() => { IsBusy = false; CommandManager.InvalidateRequerySuggested(); }));
            }
        }

        /// <summary>
        /// Writes the ExcelHeaders titles as bold 11-point Calibri string cells and returns how
        /// many header cells it created.
        /// </summary>
        private int FillHeaderRow(ISheet sheet)
        {
            
                ObvaraFile.HeaderDescription[] headers = WeldData.DataFile.ExcelHeaders;

                
                // NPOI row indexes start at 0, so index 3 is the fourth row of the sheet.
                int rownum = 3;
                var cellcount = headers.Count();

                //Create row 3 and ad some styling
                var workbook = sheet.Workbook;
                // One font object is created and shared by every header cell.
                var font = workbook.CreateFont();
                font.FontHeightInPoints = 11;
                font.FontName = "Calibri";
                font.Boldweight = (short)FontBoldWeight.Bold;

                IRow row;
                // The row is created before the header check, so an empty header list still leaves
                // an empty row 3.
                row = sheet.CreateRow(rownum);

                // Only a non-empty list writes cells; otherwise the method falls through and
                // returns 0.
                if (headers != null && headers.Count() > 0)
                {
                    //Create cells from the headers
                    var header = 0;
                    foreach (var hd in headers)
                    {
                        // Cells start at column index 0, one per header in list order.
                        ICell cell = row.CreateCell(header++, CellType.String);
                        cell.SetCellValue(hd.Title);

                        // Each cell gets its own new style object carrying the shared bold font.
                        cell.CellStyle = workbook.CreateCellStyle();
                        cell.CellStyle.SetFont(font);
                    }

                    // header has been advanced once per title, so it equals the number of cells;
                    // for example 26 headers fill columns 0 to 25 and return 26.
                    return header;
                }

            return 0;

                
            
        }

        #endregion Show Data in Excel    
    }
}
