/*
 * Draws each page of a print job into one reused bitmap, saves every page as a numbered PNG in the
 * temp folder, then asks where to save and builds the PDF. The PDF has one A4 page per PNG, in the
 * order the pages were drawn. The page-drawing methods share state with this one through the class
 * fields set at its start, above all _PrintHasMorePages, which controls the loop. After a
 * successful save dialog the temp images are deleted and the PDF is opened with the shell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Globalization;
using FendaNor.Model;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp;

namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
        #region Building PDF
        /// <summary>
        /// Runs in two phases: render every page to disk first, then convert. So a failure in
        /// drawing, such as an unparsable WeldDateTime, throws before the save dialog appears.
        /// </summary>
        public void ExportPDFDocument(PrintType pdfType, IDataViewModel currentDataViewModel, ObservableCollection<WeldRecordCollection> weldRecordCollection)
        {
            _CurrentDataView = currentDataViewModel;
            // Barcode jobs start the page counter at 1, the others at 0, as the print entry points do.
            _CurrentPage = pdfType == PrintType.Barcodes ? 1 : 0;
            // Builds a new list of the same collection references, so changes to the caller's
            // collection after this point are not seen while pages are drawn.
            _WeldRecordCollection = new ObservableCollection<WeldRecordCollection>(weldRecordCollection).ToList();

            // With the 3x scale applied below, drawing code works in an 800 by 1130 unit space
            // (2400/3, 3390/3), close to A4's side ratio.
            int pdfWidth = 2400;
            int pdfHeight = 3390;

            PageOrientation pdfOrientation = PageOrientation.Portrait;            

            // Only SummaryFull swaps width and height and turns the PDF pages to landscape; every
            // other type keeps portrait.
            switch (pdfType)
            {
                case PrintType.SummaryFull:
                    pdfWidth = 3390;
                    pdfHeight = 2400;
                    pdfOrientation = PageOrientation.Landscape;
                    break;
            }

            string tempPath;
            List<string> tempPaths = new List<string>();
            string filename = "";
            // The model's WeldDateTime is written in en-GB for ar-SA and fa-IR, else in the current culture.
            CultureInfo weldDateCulture = CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR" ? CultureInfo.GetCultureInfo("en-GB") : CultureInfo.CurrentCulture;

            // 300 DPI resolution
            Bitmap bitmap = new Bitmap(pdfWidth, pdfHeight);
            // This sets only the bitmap's DPI metadata; detail comes from the pixel size and the
            // 3x scale.
            bitmap.SetResolution(96, 96);

            _PrintHasMorePages = true;

            int pageIndex = 0;
            // The loop ends when a Prepare method clears _PrintHasMorePages, or at once for a type
            // this export does not draw.
            while (_PrintHasMorePages)
            {
                // A fresh Graphics is made each page, because its scale transform would otherwise
                // stack on the previous page's transform.
                Graphics drawingCavas = Graphics.FromImage(bitmap);
                try
                {
                    pageIndex++;

                    // The bitmap is reused, so it is painted white first to erase the previous
                    // page.
                    drawingCavas.FillRectangle(Brushes.White, 0, 0, pdfWidth, pdfHeight);

                    drawingCavas.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    drawingCavas.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    drawingCavas.ScaleTransform(3f, 3f);

                    switch (pdfType)
                    {                       

                        // The name uses two-digit year, month, day, hours, minutes and seconds,
                        // formatted invariantly. The dynamic access fails at run time if DataModel
                        // lacks these members.
                        case PrintType.Details:
                            // get start date time to use for file name
                            filename = ((dynamic)_CurrentDataView).DataModel.SerialNumber + "-" + ((dynamic)_CurrentDataView).DataModel.WeldNumber + "-" + DateTime.Parse(((dynamic)_CurrentDataView).DataModel.WeldDateTime, weldDateCulture).ToString("yyMMddHHmmss", CultureInfo.InvariantCulture) + "_WeldDetails";                                                       
                            PrepareDetails_PDF(drawingCavas);
                            break;

                        case PrintType.SummaryFull:
                            filename = DateTime.Now.ToString("yyyy-MM-dd") + "_Summary";
                            // Languages in _ShortLangs get the 7-size summary fonts; all others
                            // get the 6-size ones.
                            if (_ShortLangs.Contains(Globals.UI_LANGUAGE))
                            {
                                _Sum_Font_Bold = ar_7_bol;
                                _Sum_Font_Reg = ar_7_reg;
                            }
                            else
                            {
                                _Sum_Font_Bold = lg_ar_6_bol;
                                _Sum_Font_Reg = lg_ar_6_reg;
                            }    
                            PrepareSummary_PDF(drawingCavas);
                            break;                        

                        case PrintType.Barcodes:
                            filename = ((dynamic)_CurrentDataView).DataModel.SerialNumber + ((dynamic)_CurrentDataView).DataModel.WeldNumber + DateTime.Parse(((dynamic)_CurrentDataView).DataModel.WeldDateTime, weldDateCulture).ToString("yyMMddHHmmss", CultureInfo.InvariantCulture) + "_Barcodes";
                            PrepareBarcodes_PDF(drawingCavas);
                            break;

                        // The loop stops here, but the white page is still saved as a PNG and
                        // becomes a page of the PDF.
                        default:
                            _PrintHasMorePages = false;
                            break;
                    }

                    // Names run tempPDF(1).png, tempPDF(2).png and so on. Each export reuses the
                    // same names, so earlier files are overwritten.
                    tempPath = Globals.TEMP_FOLDER + "\\tempPDF(" + pageIndex.ToString() + ").png";
                    bitmap.Save(tempPath, ImageFormat.Png);
                    tempPaths.Add(tempPath);
                }
                finally
                {
                    drawingCavas?.Dispose();
                }
            }
            bitmap.Dispose();

            var pdfSaveDialog = new SaveFileDialog();
            pdfSaveDialog.Title = "Save as PDF";
            pdfSaveDialog.Filter = "(*.pdf)|*.pdf";

            pdfSaveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            pdfSaveDialog.FileName = filename + ".pdf";
            pdfSaveDialog.OverwritePrompt = true;

            bool? isPdfSaved = pdfSaveDialog.ShowDialog();
            // ShowDialog returns null or false on cancel; only an explicit true continues.
            if (isPdfSaved != null && (bool)isPdfSaved)
            {
                string pdfPath = pdfSaveDialog.FileName;

                using (PdfDocument document = new PdfDocument())
                {
                    try
                    {
                        for (int i = 0; i < tempPaths.Count; i++)
                        {
                            // Each PNG is stretched to the full page size, so the bitmap's pixel
                            // size only sets the detail, not the layout.
                            var page = document.AddPage();
                            page.Size = PageSize.A4;
                            page.Orientation = pdfOrientation;

                            XGraphics pdfGraphics = XGraphics.FromPdfPage(page);
                            pdfGraphics.SmoothingMode = XSmoothingMode.None;

                            XImage pdfImage = XImage.FromFile(tempPaths[i]);
                            // Interpolation is turned off so viewers show the high-resolution
                            // pixels without smoothing.
                            pdfImage.Interpolate = false;

                            pdfGraphics.DrawImage(pdfImage, 0, 0, page.Width, page.Height);
                            pdfImage.Dispose();
                            pdfGraphics.Dispose();
                        }

                        // Any exception while adding pages or saving is logged, not rethrown, and
                        // the code below still runs.
                        document.Save(pdfSaveDialog.FileName);
                        document.Close();
                        document.Dispose();
                    }
                    catch (Exception exception)
                    {
                        Globals.LogError("PDF generation failed. Error: " + exception.Message);
                    }
                }
                try
                {
                    // Deletion errors are logged; a failure stops the loop, so the remaining files
                    // stay on disk.
                    foreach (var path in tempPaths)
                    {
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Globals.LogError("Temporary PDF image deletion failed. Error: " + exception.Message);
                }

                tempPaths.Clear();

                // UseShellExecute opens the saved file with whatever program the system associates
                // with .pdf.
                Process.Start(new ProcessStartInfo(pdfPath) { UseShellExecute = true });
            }            
        }
        #endregion        
    }
}
