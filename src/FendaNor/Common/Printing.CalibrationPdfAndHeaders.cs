/*
 * Renders printable reports to bitmaps, turns them into a PDF, and draws the shared page header
 * and footer. ExportPDFDocument sizes a bitmap for the report type. It then repeatedly clears it,
 * runs a layout routine at triple scale and saves each pass as a temporary PNG. After the user
 * picks a file, it stretches each PNG onto an A4 PdfSharp page and opens the result. The layout
 * routines share state with the rest of the partial class: _PrintHasMorePages ends the page loop,
 * _CurrentPage feeds the footer, and _CurrentDataView supplies the model whose runtime type picks
 * a details or barcode layout. HeaderFooter and HeaderFooter_Landscape fill the portrait and
 * landscape page frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using FendaNor.Model;
using Microsoft.Win32;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace FendaNor.Common
{
    public partial class Printing
    {
        /// <summary>
        /// Stores the model in the shared _CalibrationDataModel field before the page loop starts.
        /// Only SummaryFull is landscape; every other type, including any not listed, gets the
        /// portrait 2400 by 3390 bitmap.
        /// </summary>
        public void ExportPDFDocument(PrintType pdfType, CalibrationDataModel calibrationData)
        {
            _CalibrationDataModel = calibrationData;
            int pdfWidth; int pdfHeight;
            PageOrientation orientation = PageOrientation.Portrait;
            string fileName;
            switch (pdfType)
            {
                case PrintType.SummaryFull:
                    // With the 3x scale applied below, 3390 by 2400 pixels gives a drawing space
                    // of 1130 by 800 units, the space HeaderFooter_Landscape uses (rule at y 760,
                    // footer at 770). The ratio 3390/2400 ≈ 1.41 is close to A4's side ratio, so
                    // stretching onto an A4 page later barely distorts it.
                    pdfWidth = 3390;
                    pdfHeight = 2400;
                    orientation = PageOrientation.Landscape;
                    break;
                case PrintType.Details:
                case PrintType.Calibration:
                case PrintType.Barcodes:
                default:
                    // Portrait: 2400/3 = 800 units wide and 3390/3 = 1130 high, which holds
                    // HeaderFooter's column from x 22 to 795 and its footer at y 1110.
                    pdfWidth = 2400;
                    pdfHeight = 3390;
                    break;
            }
            List<string> tempPDF_ImagePages = new List<string>();
            string documentTitle = "";

            // One bitmap is reused for every page; each pass repaints it white before drawing, so
            // nothing from the previous page carries over.
            using (Bitmap bitmap = new Bitmap(pdfWidth, pdfHeight))
            {
                bitmap.SetResolution(96, 96);
                // Must start true so the loop runs at least once.
                _PrintHasMorePages = true;
                int tempPages = 0;
                // The loop ends when a layout call sets _PrintHasMorePages to false, or at once for
                // a type other than Calibration. Every pass through the loop saves one more PNG.
                while (_PrintHasMorePages)
                {
                    // A new Graphics per page matters because ScaleTransform multiplies into the
                    // current transform; reusing one Graphics would make the scale 3, 9, 27 on
                    // later pages.
                    using (Graphics TgetGraphics = Graphics.FromImage(bitmap))
                    {
                        tempPages = tempPages + 1;
                        // The white fill runs before the scale is applied, so its pixel
                        // coordinates cover exactly the whole bitmap.
                        TgetGraphics.FillRectangle(Brushes.White, 0, 0, pdfWidth, pdfHeight);
                        TgetGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        TgetGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        // Layout code then draws in units three times larger than a pixel, so at
                        // the 96 DPI set above the content is rendered at an effective 288 DPI.
                        TgetGraphics.ScaleTransform(3f, 3f);

                        // Only Calibration pages can loop: PageLayout_Calibration decides whether
                        // more pages follow by setting _PrintHasMorePages. For any other type
                        // nothing is drawn here and the flag is cleared, so the loop makes exactly
                        // one pass.
                        if (pdfType == PrintType.Calibration)
                        {
                            documentTitle = calibrationData.SerialNumber + "_Calibration";
                            PageLayout_Calibration(TgetGraphics);
                        }
                        else
                            _PrintHasMorePages = false;
                        // Names run tempPDF(1).png, tempPDF(2).png and so on, and the list keeps
                        // them in page order; the same names recur on each export, and Bitmap.Save
                        // replaces an existing file.
                        fileName = Globals.TEMP_FOLDER + "\\tempPDF(" + tempPages.ToString() + ").png";
                        bitmap.Save(fileName, ImageFormat.Png);

                        tempPDF_ImagePages.Add(fileName);
                    }
                }
                bitmap.Dispose();
            }

            // The suggested name carries the serial number plus _Calibration only when the
            // Calibration branch ran; OverwritePrompt asks before replacing an existing PDF.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = "Save as PDF",
                Filter = "(*.pdf)|*.pdf",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                FileName = documentTitle + ".pdf",
                OverwritePrompt = true
            };

            bool? result = saveFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true continues, so a cancel
            // builds no PDF.
            if (result.HasValue && result.Value == true)
            {
                string file = saveFileDialog.FileName;
                using (PdfDocument document = new PdfDocument())
                {
                    try
                    {
                        // Adds one A4 page per PNG in list order, each with the orientation chosen
                        // in the switch.
                        for (int i = 0; i < tempPDF_ImagePages.Count; i++)
                        {
                            PdfPage page = document.AddPage();
                            page.Size = PageSize.A4;
                            page.Orientation = orientation;
                            XSize size = new XSize(page.Width, page.Height);
                            XGraphics xgraphics = XGraphics.FromPdfPage(page);
                            xgraphics.SmoothingMode = XSmoothingMode.None;
                            XImage xImage = XImage.FromFile(tempPDF_ImagePages[i]);
                            double xPos = (250d - (xImage.PixelWidth * 72) / xImage.HorizontalResolution) / 2;
                            xImage.Interpolate = false;
                            // The PNG is drawn at the page's full width and height, so it is
                            // scaled to fill the page whatever its pixel size; Interpolate off
                            // tells PDF viewers not to smooth it.
                            xgraphics.DrawImage(xImage, 0, 0, page.Width, page.Height);
                            xImage.Dispose();
                            xgraphics.Dispose();
                        }
                        // Exceptions from loading an image or saving are logged and swallowed, so
                        // the method still goes on to delete the temporary images.
                        document.Save(saveFileDialog.FileName);
                        document.Close();
                        document.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Globals.LogError("PDF generation failed. Error: " + ex.Message);
                    }
                }

                try
                {
                    // Deletes the temporary PNGs after the PDF attempt; a failed delete is logged
                    // rather than thrown.
                    foreach (string file2 in tempPDF_ImagePages)
                        if (File.Exists(file2)) File.Delete(file2);
                }
                catch (Exception ex)
                {
                    Globals.LogError("Temporary PDF image deletion failed. Error: " + ex.Message);
                }
                tempPDF_ImagePages.Clear();
                // Shell execute opens the chosen path with whatever program is associated with
                // .pdf.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Reads DataModel through dynamic, so _CurrentDataView only needs a DataModel property at
        /// runtime, and a missing one throws when reached. The switch dispatches on the model's
        /// runtime type; a model matching no case draws nothing.
        /// </summary>
        public void PrepareDetails_PDF(Graphics g)
        {
            object dataModel = ((dynamic)_CurrentDataView).DataModel;
            switch (dataModel)
            {
                case SolnorixDataModel data: _PageLayout_Details_Solnorix(g); break;
                case GatorDataModel data: _PageLayout_Details_Gator(g); break;
                case SboxDataModel data: _PageLayout_Details_Sbox(g); break;
            }
        }

        public void PrepareSummary_PDF(Graphics g)
        {
            PageLayout_Summary(g);
        }

        /// <summary>
        /// Clears _PrintHasMorePages before the layout runs, so unless the layout sets it again the
        /// export stops after this page. Only Solnorix and Sbox models have a barcode layout here,
        /// and both share the same one.
        /// </summary>
        private void PrepareBarcodes_PDF(Graphics g)
        {
            _PrintHasMorePages = false;
            object dataModel = ((dynamic)_CurrentDataView).DataModel;
            switch (dataModel)
            {
                case SolnorixDataModel data: _PageLayout_ScannedBarcodes(g); break;
                case SboxDataModel data: _PageLayout_ScannedBarcodes(g); break;
            }
        }

        internal void HeaderFooter(Graphics g, bool showAppTitle = false)
        {
            // Align_Centre and Align_Far are shared StringFormat fields, so their alignment is set
            // again on each call before use.
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;

            // App Logo
            var biLogo = new BitmapImage(new Uri($"pack://application:,,,/Images/ModernDalrarixGroupLogoSquare300DPI.png"));
            Bitmap bitmapLogo = Helpers.BitmapImageToBitmap(biLogo);

            LabelsProvider lblEN_AU = new LabelsProvider("en-AU");
            LabelsProvider lblEN_GB = new LabelsProvider("en-GB");

            int logoX = 0;
            int logoY = 0;

            var imageLogoWidth = 145d;
            var imageLogoHeight = 100d;
            var scaleX = imageLogoWidth / bitmapLogo.Width;
            var scaleLogo = imageLogoHeight / bitmapLogo.Height;

            var newWidth = (int)Math.Round(scaleLogo * bitmapLogo.Width);
            var newHeight = (int)Math.Round(scaleLogo * bitmapLogo.Height);

            logoX = (int)Math.Round(72.5 - (newWidth / 2));
            logoY = (int)Math.Round(50.0 - (newHeight / 2));

            // The company logo goes in a 145 by 100 box at x 655, inside the right end of the 22
            // to 795 column; the owner logo below mirrors it at x 20 on the left.
            DrawLogo(g, bitmapLogo, imageLogoWidth, imageLogoHeight, 655, _SingleLineInfoHeight);
            bitmapLogo.Dispose();

            // The owner logo is drawn only when owner details are enabled and a path is set; the
            // Bitmap constructor throws if that file can't be loaded.
            if (AppSettings.OwnerSettings.HasOwnerDetails && AppSettings.OwnerSettings.OwnerLogoSettingsPath != "")
            {
                Bitmap bitmapOwnerLogo = new Bitmap(AppSettings.OwnerSettings.OwnerLogoSettingsPath);
                DrawLogo(g, bitmapOwnerLogo, imageLogoWidth, imageLogoHeight, 20, _SingleLineInfoHeight);
                bitmapOwnerLogo.Dispose();
            }

            int xOffset = 22;
            // en-AU uses the en-AU label provider, and every other language uses en-GB. Each
            // lookup passes a label key and a literal default text.
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                g.DrawString(lblEN_AU.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, _SingleLineInfoHeight, 773, 65), Align_Centre);
                g.DrawString(lblEN_AU.GetLabelTranslation("LAddress", "Unit 1/10 Sample Road, Exampleton, WA 6000, Australia"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, 70, 773, _SingleLineInfoHeight), Align_Centre);
                g.DrawString(lblEN_AU.GetLabelTranslation("LWebsite_Phone_Email", "www.weldtools.example | +61(0)8 5550 0100 | sales@weldtools.example"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, 85, 773, _SingleLineInfoHeight), Align_Centre);
            }
            else
            {
                g.DrawString(lblEN_GB.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, _SingleLineInfoHeight, 773, 65), Align_Centre);
                g.DrawString(lblEN_GB.GetLabelTranslation("LAddress", "Sample Court, Exampleford, Demoshire, AB1 2CD, United Kingdom"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, 70, 773, _SingleLineInfoHeight), Align_Centre);
                g.DrawString(lblEN_GB.GetLabelTranslation("LWebsite_Phone_Email", "www.weldtools.example | +44(0)1632 960 000 | sales@weldtools.example"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, 85, 773, _SingleLineInfoHeight), Align_Centre);
            }

            // Owner name and address lines at y 105 and 120 sit between the company contact line
            // at 85 and the rule at 135.
            if (AppSettings.OwnerSettings.HasOwnerDetails && AppSettings.OwnerSettings.OwnerName != "")
            {
                g.DrawString(AppSettings.OwnerSettings.OwnerName, new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, 105, 773, _SingleLineInfoHeight), Align_Centre);
                g.DrawString(AppSettings.OwnerSettings.OwnerAddress + " | " + AppSettings.OwnerSettings.OwnerContact, new Font("Lucia Sans", 6f, FontStyle.Regular), Brushes.Black, new Rectangle(xOffset, 120, 773, _SingleLineInfoHeight), Align_Centre);
            }

            g.DrawLine(new Pen(Color.Gray, 1), new Point(22, 135), new Point(22 + 773, 135));
            if (showAppTitle)
            {
                g.DrawString(lblEN_GB.GetLabelTranslation("LCS15WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 28f, FontStyle.Regular), Brushes.Navy, new Rectangle(22 + xOffset, 140, 760, 57), Align_Centre);
            }

            g.DrawLine(new Pen(Color.Gray, 1), new Point(22, 1100), new Point(22 + 773, 1100));
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                g.DrawString(lblEN_GB.GetLabelTranslation("Copyright", "Obvara Aust Pty Ltd, all rights reserved © " + DateTime.Now.Year.ToString()), new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(22 + xOffset, 1110, 760, _SingleLineInfoHeight));
            }
            else
            {
                g.DrawString(CurrentYearCopyright, new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(22 + xOffset, 1110, 760, _SingleLineInfoHeight));
            }
            g.DrawString(_CurrentPage.ToString(), new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(22 + xOffset, 1110, 760, _SingleLineInfoHeight), Align_Centre);
            g.DrawString(DateTime.Now.ToString(), new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(630, 1110, 760, _SingleLineInfoHeight));
        }

        /// <summary>
        /// Landscape counterpart for the 1130 by 800 space. Text is centred across x 0 to 1150, the
        /// rules at y 115 and 760 run from x 22 to 1110, and the footer sits at y 770. It has no
        /// title option.
        /// </summary>
        private void HeaderFooter_Landscape(Graphics g)
        {
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;

            LabelsProvider lblEN_AU = new LabelsProvider("en-AU");
            LabelsProvider lblEN_GB = new LabelsProvider("en-GB");

            // App Logo
            var biLogo = new BitmapImage(new Uri($"pack://application:,,,/Images/ModernDalrarixGroupLogoSquare300DPI.png"));
            Bitmap bitmapLogo = Helpers.BitmapImageToBitmap(biLogo);

            var logoWidth = 145;
            var logoHeight = 92;
            var scaleX = logoWidth / bitmapLogo.Width;
            double scaleLogo = _MaxUnitHeaderRecordHeight / bitmapLogo.Height;
            var newWidth = (int)Math.Round(scaleLogo * bitmapLogo.Width);
            var newHeight = (int)Math.Round(scaleLogo * bitmapLogo.Height);
            // The company logo goes at x 970 on the right and the owner logo at x 20 on the left,
            // both in a 145 by 92 box.
            DrawLogo(g, bitmapLogo, logoWidth, logoHeight, 970, _SingleLineInfoHeight);
            bitmapLogo.Dispose();

            if (AppSettings.OwnerSettings.HasOwnerDetails && AppSettings.OwnerSettings.OwnerLogoSettingsPath != "")
            {
                Bitmap bitmapOwnerLogo = new Bitmap(AppSettings.OwnerSettings.OwnerLogoSettingsPath);
                DrawLogo(g, bitmapOwnerLogo, logoWidth, logoHeight, 20, _SingleLineInfoHeight);
                bitmapOwnerLogo.Dispose();
            }

            // Same language split as the portrait header, with every line moved up to fit above
            // the rule at y 115.
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                g.DrawString(lblEN_GB.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 10, 1150, 65), Align_Centre);
                g.DrawString(lblEN_AU.GetLabelTranslation("LAddress", "Unit 1/10 Sample Road, Exampleton, WA 6000, Australia"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 55, 1150, _SingleLineInfoHeight), Align_Centre);
                g.DrawString(lblEN_AU.GetLabelTranslation("LWebsite_Phone_Email", "www.weldtools.example | +61(0)8 5550 0100 | sales@weldtools.example"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 70, 1150, _SingleLineInfoHeight), Align_Centre);
            }
            else
            {
                g.DrawString(lblEN_GB.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 10, 1150, 65), Align_Centre);
                g.DrawString(lblEN_GB.GetLabelTranslation("LAddress", "Sample Court, Exampleford, Demoshire, AB1 2CD, United Kingdom"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 55, 1150, _SingleLineInfoHeight), Align_Centre);
                g.DrawString(lblEN_GB.GetLabelTranslation("LWebsite_Phone_Email", "www.weldtools.example | +44(0)1632 960 000 | sales@weldtools.example"), new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 70, 1150, _SingleLineInfoHeight), Align_Centre);
            }

            if (AppSettings.OwnerSettings.HasOwnerDetails && AppSettings.OwnerSettings.OwnerName != "")
            {
                g.DrawString(AppSettings.OwnerSettings.OwnerName, new Font("Lucia Sans", 8f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 90, 1150, _SingleLineInfoHeight), Align_Centre);
                g.DrawString(AppSettings.OwnerSettings.OwnerAddress + " | " + AppSettings.OwnerSettings.OwnerContact, new Font("Lucia Sans", 6f, FontStyle.Regular), Brushes.Black, new Rectangle(0, 102, 1150, _SingleLineInfoHeight), Align_Centre);
            }

            g.DrawLine(new Pen(Color.Gray, 1), new Point(22, 115), new Point(22 + 1088, 115));
            g.DrawLine(new Pen(Color.Gray, 1), new Point(22, 760), new Point(22 + 1088, 760));

            if (Globals.UI_LANGUAGE == "en-AU")
            {
                g.DrawString(lblEN_GB.GetLabelTranslation("Copyright", "Obvara Aust Pty Ltd, all rights reserved © " + DateTime.Now.Year.ToString()), new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(22, 770, 1125, _SingleLineInfoHeight));
            }
            else
            {
                g.DrawString(CurrentYearCopyright, new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(22, 770, 1125, _SingleLineInfoHeight));
            }
            g.DrawString(_CurrentPage.ToString(), new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(22, 770, 1088, _SingleLineInfoHeight), Align_Centre);
            // The timestamp is right-aligned in a box ending at x 1110, matching the right end of
            // the rules.
            g.DrawString(DateTime.Now.ToString(), new Font("Courier New", 8f, FontStyle.Regular), Brushes.Gray, new Rectangle(910, 770, 200, _SingleLineInfoHeight), Align_Far);
        }
    }
}
