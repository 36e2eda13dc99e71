/*
 * Renders weld and calibration output onto GDI+ surfaces and sends it to printers, PNG files or
 * PDF files. ExportPDFDocument draws each page at three times scale into one reused bitmap. It
 * saves each page as a temporary PNG and then stretches each PNG over a full A4 PDF page.
 * PrintImage and SaveImage load a weld image, draw a band of weld details over its lower edge with
 * PrepareImageWithOverlay, and then either preview and print it or save it as PNG. The methods
 * share the Align_Centre and Align_Far StringFormat fields and the paging fields
 * _PrintHasMorePages, _CurrentPage and _CurrentPrintRec.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using Ionic.Zip;
using FendaNor.Common;
using FendaNor.Converters;
using FendaNor.Dialogs;
using FendaNor.Model;
using FendaNor.Properties;
using FendaNor.Views;
using WinFrms = System.Windows.Forms;
using ImgFrmt = System.Drawing.Imaging.ImageFormat;
using System.Drawing;
using System.Drawing.Printing;

using System.Drawing.Drawing2D;
using System.Windows.Controls;
using GMap.NET.WindowsForms;
using System.Windows.Forms.DataVisualization.Charting;
using WindowsFormsIntegration = System.Windows.Forms.Integration;
using WinMessageBox = System.Windows.MessageBox;

using PdfSharpSmoothingMode = PdfSharp.Drawing.XSmoothingMode;
using PdfSharpColor = PdfSharp.Drawing.XColor;
using PdfSharpColors = PdfSharp.Drawing.XColors;
using PdfSharpPen = PdfSharp.Drawing.XPen;
using PdfSharpPoint = PdfSharp.Drawing.XPoint;
using PdfSharpFont = PdfSharp.Drawing.XFont;
using PdfSharpBrush = PdfSharp.Drawing.XBrush;
using PdfSharpGraphics = PdfSharp.Drawing.XGraphics;
using PdfSharpImage = PdfSharp.Drawing.XImage;
using PdfSharpPdfDocument = PdfSharp.Pdf.PdfDocument;
using PdfSharpPdfPage = PdfSharp.Pdf.PdfPage;
using PdfSharpPageSize = PdfSharp.PageSize;
using PdfSharpOrientation = PdfSharp.PageOrientation;
using System.Windows.Media.Animation;

using static System.Drawing.Graphics;
using Brush = System.Drawing.Brush;
using Brushes = System.Drawing.Brushes;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using GS = FendaNor.Properties.Settings;
using Point = System.Drawing.Point;
using Pen = System.Drawing.Pen;
using Pens = System.Drawing.Pens;
using Size = System.Drawing.Size;
using Font = System.Drawing.Font;
using Image = System.Drawing.Image;
using Rectangle = System.Drawing.Rectangle;

namespace FendaNor.ViewModels
{
    #region ApplicationViewModel

    public partial class ApplicationViewModel : BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    {
        #region Printing

        /// <summary>
        /// Lays out a calibration certificate on the given Graphics: translated label texts come in
        /// as strings, and block positions come in as ints used as the x and width arguments of
        /// Rectangle(x, y, width, height). For example lead1 and lead3 set where the lead
        /// resistance heading starts and how wide it is, while its y of 447 is fixed. Callers can
        /// therefore move blocks sideways per language without changing vertical layout. Label
        /// texts get ":" appended but no values are drawn here.
        /// </summary>
        private void CALI___(string calirec, string productcode, string serial, string cali_done, string cali_due,
            string owner1, string owner2, string calibratedby, string firmware, string lead_res, string testload,
            string setpoint, string adc_curr, string dvm_volt, string dvm_curr, string res_cali, string output_cali,
            string supply_cali, string supply_adc, string supply_volt, string supplylowlimit, string supplyhighlimit,
            string timer, string times_1, string times_4, string times_10, string times_40, string signed,
            string companyname, string declaration, string calibdatesnotice, int lead1, int lead3, int testload1,
            int testload3, int set1, int set3, int adc_curr1, int adc_curr3, int dvm_volt1, int dvm_volt3,
            int dvm_curr1, int dvm_curr3, int res_cali1, int res_cali3, int output_cali1, int output_cali3,
            int supply_cali1, int supply_cali3, int supply1, int supply3, int times1, int times3, System.Drawing.Graphics g)
        {
            // The shared page furniture and Cali_Const run first, so everything below draws over
            // what they produce.
            HeaderFooter(g, false);
            Cali_Const(g);

            // Align_Centre and Align_Far are shared fields that other methods also set, so their
            // alignment is reset here before any text uses them.
            Align_Centre.Alignment = System.Drawing.StringAlignment.Center;
            Align_Far.Alignment = System.Drawing.StringAlignment.Far;

            //Heading

            g.DrawString(calirec, new System.Drawing.Font("Lucia Sans", 24, System.Drawing.FontStyle.Regular),
                System.Drawing.Brushes.Black, new System.Drawing.Rectangle(22, 140, 740, 55), Align_Centre);

            // The eight labels are joined with ":\n" into one string, so they stack as lines
            // inside a single 145-tall box. Far alignment presses each label against x 402,
            // leaving the space to the right of that edge free.
            g.DrawString(productcode + ":\n" + serial + ":\n" + owner1 + ":\n" + owner2 + ":\n" + calibratedby + ":\n"
                + firmware + ":\n" + cali_done + ":\n" + cali_due + ":"
                ,
                new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Regular),
                System.Drawing.Brushes.Black,
                new System.Drawing.Rectangle(22, 227, 380, 145),
                Align_Far);

            g.DrawString(calibdatesnotice,
                new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular),
                System.Drawing.Brushes.Gray,
                new System.Drawing.Rectangle(22, 370, 760, 100),
                Align_Centre);

            // Underlined headings: this one and the two set-point and ADC headings are
            // right-aligned, while test load, DVM volt and DVM current use the default left
            // alignment.
            g.DrawString(lead_res,
                new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Underline),
                System.Drawing.Brushes.Black,
                new System.Drawing.Rectangle(lead1, 447, lead3, 30),
                Align_Far);

            g.DrawString(testload,
               new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Underline),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(testload1, 447, testload3, DEFAULT_DELAY_BETWEEN_SHOTS));

            g.DrawString(setpoint,
                new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Underline),
                System.Drawing.Brushes.Black,
                new System.Drawing.Rectangle(set1, 612, set3, DEFAULT_DELAY_BETWEEN_SHOTS),
                Align_Far);
            g.DrawString(adc_curr,
                new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Underline),
                System.Drawing.Brushes.Black,
                new System.Drawing.Rectangle(adc_curr1, 612, adc_curr3, DEFAULT_DELAY_BETWEEN_SHOTS),
                Align_Far);
            g.DrawString(dvm_volt,
                new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Underline),
                System.Drawing.Brushes.Black,
                new System.Drawing.Rectangle(dvm_volt1, 612, dvm_volt3, DEFAULT_DELAY_BETWEEN_SHOTS));
            g.DrawString(dvm_curr,
               new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Underline),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(dvm_curr1, 612, dvm_curr3, DEFAULT_DELAY_BETWEEN_SHOTS));

            // The three section titles sit at y 405, 570 and 735 in 19 pt, centred in the
            // caller-supplied x range, one above each group of headings.
            g.DrawString(res_cali,
               new System.Drawing.Font("Lucia Sans", 19, System.Drawing.FontStyle.Regular),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(res_cali1, 405, res_cali3, 30),
               Align_Centre);
            g.DrawString(output_cali,
               new System.Drawing.Font("Lucia Sans", 19, System.Drawing.FontStyle.Regular),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(output_cali1, 570, output_cali3, 30),
               Align_Centre);
            g.DrawString(supply_cali,
               new System.Drawing.Font("Lucia Sans", 19, System.Drawing.FontStyle.Regular),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(supply_cali1, 735, supply_cali3, 30),
               Align_Centre);
            // Five supply and timer labels stacked in one right-aligned box at y 777, 105 tall,
            // about 21 units per line at 11 pt.
            g.DrawString(supply_adc + ":\n" + supply_volt + ":\n" + supplylowlimit + ":\n" + supplyhighlimit + ":\n" + timer + ":"
                ,
               new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Regular),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(supply1, 777, supply3, 105),
               Align_Far);

            // The trailing "\n" after the last label adds an empty fifth line that the 80-tall box
            // must still allow for.
            g.DrawString(times_1 + ":" + "\n" + times_4 + ":" + "\n" + times_10 + ":" + "\n" + times_40 + ":" + "\n"
                ,
               new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Regular),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(times1, 465, times3, 80),
               Align_Far);

            // Signature and company lines sit 40 units apart at the foot, right-aligned to x 402
            // like the header labels.
            g.DrawString(signed + ":",
               new System.Drawing.Font("Lucia Sans", 14, System.Drawing.FontStyle.Italic),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(22, 920, 380, 30),
               Align_Far);
            g.DrawString(companyname + ":",
               new System.Drawing.Font("Lucia Sans", 14, System.Drawing.FontStyle.Italic),
               System.Drawing.Brushes.Black,
               new System.Drawing.Rectangle(22, 960, 380, 30),
               Align_Far);

            // The declaration is centred in a 760-wide, 250-tall gray box at y 1047; long text
            // wraps inside that box.
            g.DrawString(declaration,
               new System.Drawing.Font("Courier New", 8, System.Drawing.FontStyle.Regular),
               System.Drawing.Brushes.Gray,
               new System.Drawing.Rectangle(22, 1047, 760, 250),
               Align_Centre);
        }

        /// <summary>
        /// Wraps a PrintDocument in a maximized, centred preview window; the caller shows it and
        /// decides whether to print from its result.
        /// </summary>
        private PrintPreviewDialog GetPrintPreviewDialog(PrintDocument pd)
        {
            PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog() { Document = pd };
            printPreviewDialog.WindowState = WinFrms.FormWindowState.Maximized;
            printPreviewDialog.StartPosition = WinFrms.FormStartPosition.CenterScreen;

            return printPreviewDialog;
        }

        private void ExportPDFDocument(PrintType pdfType)
        {
            #region Printing

            // The two sizes are the bitmap size in pixels. The ScaleTransform(3.0f, 3.0f) below
            // divides them into a drawing space of 800 by 1130 units for portrait and 1130 by 800
            // for landscape. This is the same coordinate range the print layouts use, for example
            // the landscape footer line running to x 1125 at y 770.
            int wd = 0; //printable area width
            int hi = 0; //printable area height
            PdfSharpOrientation pdflayout = PdfSharpOrientation.Portrait;

            switch (pdfType)
            {
                // Details and Calibration share a portrait bitmap. Its 2400/3390 ratio, about
                // 0.708, is very close to A4's 1:√2, so stretching it over the page distorts it
                // very little.
                case PrintType.Details: //or Calibration
                case PrintType.Calibration:
                    wd = 2400;
                    hi = 3390;
                    pdflayout = PdfSharpOrientation.Portrait;
                    break;
                case PrintType.SummaryFull: //or Summary Range
                case PrintType.SummaryRange:
                    wd = 3390;
                    hi = 2400;
                    pdflayout = PdfSharpOrientation.Landscape;
                    break;
            }

            string pdfImgFile;
            List<string> pdfImagesList = new List<string>();
            string suggestion = "";

            // One bitmap serves every page: each pass clears it to white, draws, and saves a PNG
            // before the next page overwrites it.
            Bitmap printablebmp = new Bitmap(wd, hi);

            // The loop runs until the Prepare method called for this type clears
            // _PrintHasMorePages. Nothing in this method sets it to false, so page breaking is
            // left entirely to those methods.
            _PrintHasMorePages = true;
            int page = 0;

            // Image prep
            while (_PrintHasMorePages)
            {
                // A new Graphics is created for each page so the 3x scale transform starts fresh.
                // Applying it to one long-lived Graphics would multiply it to 9x on page two.
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(printablebmp))
                {
                    page++;

                    g.FillRectangle(Brushes.White, 0, 0, wd, hi);
                    // The white fill comes first so the previous page's pixels do not show
                    // through.
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic; //To enlarge
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.ScaleTransform(3.0f, 3.0f);

                    switch (pdfType)
                    {
                        case PrintType.Details:
                            suggestion = "_WeldDetails";
                            PreparePDFDetails(g);
                            break;
                        case PrintType.Calibration:
                            suggestion = "_Calibration";
                            PreparePDFCalibration(g);
                            break;
                        case PrintType.SummaryFull: //or Summary Range
                        case PrintType.SummaryRange:
                            suggestion = "_Summary";

                            // Summary pages choose their fonts before drawing: UI languages not
                            // listed in _ShortLangs get the lg_ar_6 pair, and listed ones get the
                            // ar_7 pair.
                            if (!_ShortLangs.Contains(Globals.UI_LANGUAGE))
                            {
                                _Sum_Font_Bold = lg_ar_6_bol;
                                _Sum_Font_Reg = lg_ar_6_reg;
                            }
                            else
                            {
                                _Sum_Font_Bold = ar_7_bol;
                                _Sum_Font_Reg = ar_7_reg;
                            }

                            PreparePDFSummary(g);
                            break;
                    }

                    // Page numbers start at 1, so the files are named tempPDF(1).png,
                    // tempPDF(2).png and so on in the temporary folder, kept in page order in
                    // pdfImagesList.
                    pdfImgFile = Globals.TEMP_FOLDER + "\\" + "tempPDF(" + page + ").png";
                    printablebmp.Save(pdfImgFile, System.Drawing.Imaging.ImageFormat.Png);
                    pdfImagesList.Add(pdfImgFile);
                }
            }

            printablebmp.Dispose();

            // Save PDF file
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog(); // SaveFileDialog class available in WPF
            sfd.Title = "Save as PDF";
            sfd.Filter = "(*.pdf)|*.pdf";

            sfd.InitialDirectory = PreviousSourceDirectory;

            // The suggested name appends the type suffix to the loaded file's base name; for
            // example weld42.dat with Calibration becomes weld42_Calibration.pdf.
            sfd.FileName = Path.GetFileNameWithoutExtension(FileName) + suggestion + ".pdf";

            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == true)
            {
                string saveLocation = sfd.FileName;

                // IsBusy is changed through the Dispatcher so the UI-bound property is updated on
                // the UI thread.
                Dispatcher.Invoke(() => { IsBusy = true; });
                bool pdfSaved = false;
                // pdfSaved becomes true only after doc.Save returns. A failure while adding pages
                // or saving skips it, so the file is opened below only when it was written.
                using (PdfSharpPdfDocument doc = new PdfSharpPdfDocument())
                {
                    try
                    {
                        for (int j = 0; j < pdfImagesList.Count; j++)
                        {
                            // Each PNG becomes one A4 page in the chosen orientation, and the
                            // image is stretched to the page's full width and height in points.
                            // Smoothing and interpolation are switched off so the 3x bitmap is
                            // placed without extra blurring.
                            PdfSharpPdfPage pdfPage = doc.AddPage();
                            pdfPage.Size = PdfSharpPageSize.A4;
                            pdfPage.Orientation = pdflayout;

                            PdfSharpGraphics xgr = PdfSharpGraphics.FromPdfPage(pdfPage);
                            xgr.SmoothingMode = PdfSharpSmoothingMode.None;

                            PdfSharpImage imgPdf = PdfSharpImage.FromFile(pdfImagesList[j]);
                            imgPdf.Interpolate = false;
                            xgr.DrawImage(imgPdf, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);

                            imgPdf.Dispose();
                            xgr.Dispose();
                        }

                        doc.Save(sfd.FileName);
                        pdfSaved = true;
                        doc.Close();
                    }
                    catch (Exception PDFerr)
                    {
                        // Errors are logged and shown on the UI thread, then execution continues
                        // to the temporary file cleanup.
                        Globals.LogError("Summary of welds PDF generation failed. Error: " + PDFerr.Message);

                        Dispatcher.Invoke(() =>
                        {
                            Globals.MessageBox.ShowDialog(
                            "Error: PDF generation failed",
                            LabelsProvider.GetLabelTranslation("TError", "Error"),
                            new[] { MessageButton.Cancel },
                            MessageBoxPageImage.Error);
                        });
                    }
                }

                // Clean up and delete all temporary files
                try
                {
                    // Each temporary PNG is deleted after the PDF attempt, whether it succeeded or
                    // not. One failed deletion stops the loop, and the error is logged.
                    foreach (string tfile in pdfImagesList)
                    {
                        if (File.Exists(tfile))
                        {
                            File.Delete(tfile);
                        }
                    }
                }
                catch (Exception exDel)
                {
                    Globals.LogError("Temporary PDF image deletion failed. Error: " + exDel.Message);
                }

                pdfImagesList.Clear();
                Dispatcher.Invoke(() => { IsBusy = false; });

                // Process.Start on a .pdf path opens it with the program the shell associates with
                // PDF files.
                if (pdfSaved)
                    Process.Start(saveLocation);
            }
            #endregion
        }

        //Procedure used from both expanded and not expanded windows
        private void PrintImage(string imageFile)
        {
            // Resets the shared paging counters that the print handlers use, so a new job does not
            // continue from an earlier job's position.
            _CurrentPrintRec = 0;
            _CurrentPage = 0;
            PrintDocumentEx printImage = new PrintDocumentEx();
            printImage.DocumentName = Path.GetFileName(_FileName);
            // The image path travels to PrepareImageForPrinting in DataContext, where it is cast
            // back to a string.
            printImage.DataContext = imageFile;
            printImage.DefaultPageSettings.Landscape = true;

            printImage.PrintPage += new PrintPageEventHandler((sender1, e1) =>
            {
                PrepareImageForPrinting(sender1, e1);
            });

            if (GetPrintPreviewDialog(printImage).ShowDialog() == WinFrms.DialogResult.OK)
            {
                printImage.Print();
            }
        }

        // Image dimension methods
        static Rectangle GetRectAspectRatioH(Point pt, double aspectWidthOverHeight, double height)
        {
            // aspect = width / height
            int w = (int)Math.Round(aspectWidthOverHeight * height);
            // Builds a rectangle at pt with the given height and a width of aspect times height,
            // both rounded. For example aspect 1.5 and height 400 give 600 by 400.
            return new Rectangle(pt.X, pt.Y, w, (int)Math.Round(height));
        }

        static Rectangle GetRectAspectRatioW(Point pt, double aspectHeightOverWidth, double width)
        {
            // aspect = height / width
            int h = (int)Math.Round(aspectHeightOverWidth * width);
            // Builds a rectangle at pt with the given width and a height of aspect times width.
            // For example aspect 0.75 and width 1100 give 1100 by 825.
            return new Rectangle(pt.X, pt.Y, (int)Math.Round(width), h);
        }

        // Image printing method
        private void PrepareImageForPrinting(object sender, PrintPageEventArgs e)
        {
            // Print handler for one landscape page. It draws the header and footer, fits the image
            // below the header, and draws the detail overlay into the image before placing it.
            HeaderFooter_Landscape(e.Graphics);

            // The file stays open while img lives, so img is disposed at the end of this handler.
            Image img = Image.FromFile((sender as PrintDocumentEx).DataContext as string);

            int eHeight = 207; //height of image part containing weld details

            // Rectangle properties
            double aspectHeightOverWidth = (double)img.Height / (double)img.Width;

            // The first try fits the image to the full page width, starting at y 137 under the
            // header.
            Rectangle imgRect = GetRectAspectRatioW(new Point(0, 137), aspectHeightOverWidth, e.PageBounds.Width);

            // Rectangle properties
            Rectangle dArea = new Rectangle(0, 137, e.PageBounds.Width, e.PageBounds.Height - eHeight);

            // dArea runs from y 137 down to 207 units short of the page height. For a page height
            // of 827 that is 620 tall, ending at y 757.
            int hp, vp;

            // If the full-width height does not fit, the image is refitted to dArea's height. For
            // example a 1600 by 1200 image on a page 1169 wide gives 877 tall at full width, which
            // is more than 620. The refit gives 827 by 620, hp = (1169 - 827) / 2 = 171 and vp = 0
            // + 137 = 137.
            if (imgRect.Height > dArea.Height)
            {
                double aspectWidthOverHeight = (double)img.Width / (double)img.Height;

                imgRect = GetRectAspectRatioH(new Point(0, 137), aspectWidthOverHeight, dArea.Height);

                // Both branches centre the image inside dArea; the 137 offset moves the vertical
                // centre below the header.
                hp = (int)Math.Round((dArea.Width - imgRect.Width) / 2.0);
                vp = (int)Math.Round((dArea.Height - imgRect.Height) / 2.0) + 137;
            }
            else
            {
                hp = (int)Math.Round((dArea.Width - imgRect.Width) / 2.0);
                vp = (int)Math.Round((dArea.Height - imgRect.Height) / 2.0) + 137;
            }

            // The overlay is drawn into the loaded image in its own pixel size before scaling, so
            // the details band scales together with the picture.
            using (Graphics gImg = Graphics.FromImage(img))
            {
                PrepareImageWithOverlay(gImg, img.Width, img.Height);
            }

            e.Graphics.DrawImage(img, new Rectangle(hp, vp, imgRect.Width, imgRect.Height));
            img.Dispose();
        }

        //Procedure common to both expanded and not expanded windows, always from PDF port
        private void SaveImage(string imageFile)
        {
            // Loads the image, asks for a PNG path on the desktop, burns the detail overlay into
            // the in-memory image and writes it to the chosen path. The image is disposed whether
            // the user cancels, the save succeeds, or the save fails and is reported.
            Image img = Image.FromFile(imageFile);
            // The sizes are read before drawing, so the overlay is laid out for the image's own
            // pixel dimensions.
            int saveW = img.Width;
            int saveH = img.Height;

            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Title = "Save weld image";
            sfd.Filter = "(*.png)|*.png";
            sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            sfd.FileName = Path.GetFileNameWithoutExtension(imageFile) + ".png";
            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == true)
            {
                try
                {
                    PrepareImageWithOverlay(Graphics.FromImage(img), saveW, saveH);
                    img.Save(sfd.FileName);
                }
                catch (Exception savErr)
                {
                    Globals.LogError("Image saving failed. Error: " + savErr.Message);

                    Dispatcher.Invoke(() =>
                    {
                        Globals.MessageBox.ShowDialog(
                        "Error: Image generation failed",
                        LabelsProvider.GetLabelTranslation("TError", "Error"),
                        new[] { MessageButton.Cancel },
                        MessageBoxPageImage.Error);
                    });
                }
            }
            img.Dispose();
        }

        /// <summary>
        /// Draws a dark band across the bottom of the image and writes weld details into it in four
        /// equal columns. Labels and values are built with the same line breaks so each label sits
        /// level with its value.
        /// </summary>
        private void PrepareImageWithOverlay(Graphics g, int imgW, int imgH)
        {
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;

            Align_Far.Alignment = StringAlignment.Far;

            // The band is six lines of the overlay font tall, for example 6 × 20 = 120 pixels. It
            // is anchored at imgH - y so it ends at the image's bottom edge.
            int y = imgOvr_reg.Height * 6; //max 6 lines of weld details

            // Columns start at 0, gr, 2·gr and 3·gr. The width imgW - 3·gr gives each box room for
            // the last column plus any remainder from the integer division; for example a width of
            // 1602 gives gr = 400 and boxes 402 wide.
            int gr = imgW / 4; //grid 2 columns of detail text

            int basey = imgH - y;
            Size sz = new Size(imgW - 3 * gr, y); //width of one label area
            Point pt_e = new Point(0, basey); // position of lower left label
            Point pt_c = new Point(gr, basey); // position of lower centre label
            Point pt_cr = new Point(2 * gr, basey); // position of lower centre right label
            Point pt_r = new Point(3 * gr, basey); // position of lower right label

            // An alpha of 192 out of 255 makes the black band about 75% opaque, so the picture
            // stays faintly visible behind the text.
            Brush bkgBrush = new SolidBrush(Color.FromArgb(192, 0, 0, 0));

            g.FillRectangle(bkgBrush, new Rectangle(pt_e, new Size(imgW, y)));

            // Arabic and Persian cultures mirror the layout: labels go in the rightmost column
            // with ":" placed before the text, and values go right-aligned in the column to its
            // left. The extra details use the centre and left columns in the same way.
            if (SelectedLanguage.Culture == "ar-SA" || SelectedLanguage.Culture == "fa-IR")
            {
                // The GPS label is looked up with an empty key, so it falls back to the text
                // "GPS". The coordinates appear on the same line as latitude, longitude.
                g.DrawString((" :" + LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number")
                + "\n :" + LabelsProvider.GetLabelTranslation("LWeldNumber", "Weld Number")
                + "\n :" + LabelsProvider.GetLabelTranslation("LOperator", "Operator")
                + "\n :" + LabelsProvider.GetLabelTranslation("LJobReference", "Job Reference")
                + "\n :" + LabelsProvider.GetLabelTranslation("LLocation", "Location")
                + "\n :" + LabelsProvider.GetLabelTranslation("", "GPS") + ": "), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_r, sz));
                g.DrawString((WeldData.DataFile.WeldUnitDetails.SerialNumber + "\n"
                + WeldData.DataFile.WeldDetails.WeldNumber + "\n"
                + WeldData.DataFile.WeldDetails.Operator + "\n"
                + WeldData.DataFile.WeldDetails.JobRef + "\n"
                + WeldData.DataFile.WeldDetails.Location + "\n"
                + WeldData.DataFile.WeldDetails.Latitude + ", "
                + WeldData.DataFile.WeldDetails.Longitude), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_cr, sz), Align_Far);

                // RDF files add two project rows and a blank line before the fitting rows. This
                // makes six lines in total, the most the band is sized for. Other files show only
                // the three fitting rows, starting on the first line.
                if (this.FileType == FileType.RDF)
                {
                    g.DrawString((" :" + LabelsProvider.GetLabelTranslation("LProject", "Project")
                    + "\n :" + LabelsProvider.GetLabelTranslation("LProjectWeldNo", "Project Weld Number") + "\n"
                    + "\n :" + LabelsProvider.GetLabelTranslation("LFitting", "Fitting")
                    + "\n :" + LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer")
                    + "\n :" + LabelsProvider.GetLabelTranslation("LBarcode", "Barcode")), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_c, sz));
                    g.DrawString((WeldData.DataFile.WeldDetails.Project + "\n"
                    + WeldData.DataFile.WeldDetails.ProjectWeldNo + "\n"
                    + "\n" + WeldData.DataFile.WeldDetails.Fitting + "\n"
                    + WeldData.DataFile.WeldDetails.Manufacturer + "\n"
                    + WeldData.DataFile.WeldDetails.Barcode), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_e, sz), Align_Far);
                }
                else
                {
                    g.DrawString((" :" + LabelsProvider.GetLabelTranslation("LFitting", "Fitting")
                    + "\n :" + LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer")
                    + "\n :" + LabelsProvider.GetLabelTranslation("LBarcode", "Barcode")), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_c, sz));
                    g.DrawString((WeldData.DataFile.WeldDetails.Fitting + "\n"
                    + WeldData.DataFile.WeldDetails.Manufacturer + "\n"
                    + WeldData.DataFile.WeldDetails.Barcode), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_e, sz), Align_Far);
                }
            }
            else
            {
                // Left-to-right layout: labels are right-aligned in the first column so their
                // colons meet the values starting in the second column.
                g.DrawString((LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ": \n"
                + LabelsProvider.GetLabelTranslation("LWeldNumber", "Weld Number") + ": \n"
                + LabelsProvider.GetLabelTranslation("LOperator", "Operator") + ": \n"
                + LabelsProvider.GetLabelTranslation("LJobReference", "Job Reference") + ": \n"
                + LabelsProvider.GetLabelTranslation("LLocation", "Location") + ": \n"
                + LabelsProvider.GetLabelTranslation("", "GPS") + ": "), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_e, sz), Align_Far);
                g.DrawString((WeldData.DataFile.WeldUnitDetails.SerialNumber + "\n"
                + WeldData.DataFile.WeldDetails.WeldNumber + "\n"
                + WeldData.DataFile.WeldDetails.Operator + "\n"
                + WeldData.DataFile.WeldDetails.JobRef + "\n"
                + WeldData.DataFile.WeldDetails.Location + "\n"
                + WeldData.DataFile.WeldDetails.Latitude + ", "
                + WeldData.DataFile.WeldDetails.Longitude), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_c, sz));

                // The second label and value pair mirrors the first, with right-aligned labels in
                // the third column and values in the fourth. The RDF and non-RDF row layout is the
                // same as in the mirrored branch.
                if (this.FileType == FileType.RDF)
                {
                    g.DrawString((LabelsProvider.GetLabelTranslation("LProject", "Project") + ": \n"
                    + LabelsProvider.GetLabelTranslation("LProjectWeldNo", "Project Weld Number") + ": \n"
                    + "\n" + LabelsProvider.GetLabelTranslation("LFitting", "Fitting") + ": \n"
                    + LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ": \n"
                    + LabelsProvider.GetLabelTranslation("LBarcode", "Barcode") + ": "), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_cr, sz), Align_Far);
                    g.DrawString((WeldData.DataFile.WeldDetails.Project + "\n"
                    + WeldData.DataFile.WeldDetails.ProjectWeldNo + "\n"
                    + "\n" + WeldData.DataFile.WeldDetails.Fitting + "\n"
                    + WeldData.DataFile.WeldDetails.Manufacturer + "\n"
                    + WeldData.DataFile.WeldDetails.Barcode), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_r, sz));
                }
                else
                {
                    g.DrawString((LabelsProvider.GetLabelTranslation("LFitting", "Fitting") + ": \n"
                    + LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ": \n"
                    + LabelsProvider.GetLabelTranslation("LBarcode", "Barcode") + ": "), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_cr, sz), Align_Far);
                    g.DrawString((WeldData.DataFile.WeldDetails.Fitting + "\n"
                    + WeldData.DataFile.WeldDetails.Manufacturer + "\n"
                    + WeldData.DataFile.WeldDetails.Barcode), imgOvr_reg, Brushes.LimeGreen, new Rectangle(pt_r, sz));
                }
            }
        }

        /// <summary>
        /// Draws a landscape header and footer for an image page; its signature matches
        /// PrintPageEventHandler. Both alignments are reset first because the StringFormat fields
        /// are shared with the other drawing methods.
        /// </summary>
        private void HeaderFooter_LandscapeForImage(object sender, PrintPageEventArgs e)
        {
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;

            // Logo

            Image logo = Image.FromFile(Globals.UI_LANGUAGE == "en-AU" ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObvaRaLogoAus.jpg") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DRAVIVIO-FE.png"));
            // The logo is drawn 110 units wide with its height scaled by its own aspect, at x 1015
            // at the right end of the header. For example a 400 by 200 logo is drawn 110 by 55.
            double aspectH = (double)logo.Height / (double)logo.Width;

            e.Graphics.DrawImage(logo, new Rectangle(1015, 42, 110, (int)Math.Round(aspectH * 110.0)));

            // Both providers are built from fixed resource files, so header texts come from those
            // resources instead of the current UI language. en-AU picks the first set, and every
            // other language picks the second.
            LabelsProvider lpHF_AU = new LabelsProvider("en-AU.resx");
            LabelsProvider lpHF_UK = new LabelsProvider("en-GB.resx");

            //header
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                e.Graphics.DrawString(lpHF_AU.GetLabelTranslation("LCompany_Title", "Obvara Aust Pty Ltd"),
                    new Font("Lucia Sans", 34, System.Drawing.FontStyle.Regular),
                    Brushes.Black,
                    new Rectangle(22, 15, 980, 65),
                    Align_Far);
                e.Graphics.DrawString(lpHF_AU.GetLabelTranslation("LAddress", "1 Sample Road, Exampleton, AUSTRALIA"),
                    new Font("Lucia Sans", 8, System.Drawing.FontStyle.Regular),
                    Brushes.Black,
                    new Rectangle(DEFAULT_DELAY_BETWEEN_SHOTS, 87, 976, 15),
                    Align_Far);
                e.Graphics.DrawString(lpHF_AU.GetLabelTranslation("LWebsite_Phone_Email", "www.obvara.example | + 00 (0) 0000000000 | sales"),
                    new Font("Lucia Sans", 8, System.Drawing.FontStyle.Regular),
                    Brushes.Black,
                    new Rectangle(DEFAULT_DELAY_BETWEEN_SHOTS, 102, 976, 15),
                    Align_Far);
            }
            else
            {
                e.Graphics.DrawString(lpHF_UK.GetLabelTranslation("LCompany_Title", "Dalrarix Technology Ltd"),
                    new Font("Lucia Sans", 36, System.Drawing.FontStyle.Regular),
                    Brushes.Black,
                    new Rectangle(22, 15, 980, 65),
                    Align_Far);
                e.Graphics.DrawString(lpHF_UK.GetLabelTranslation("LAddress", "Example Court, Sample Street, Exampletown, AB1 2CD, United Kingdom"),
                    new Font("Lucia Sans", 8, FontStyle.Regular),
                    Brushes.Black,
                    new Rectangle(DEFAULT_DELAY_BETWEEN_SHOTS, 87, 976, 15),
                    Align_Far);
                e.Graphics.DrawString(lpHF_UK.GetLabelTranslation("LWebsite_Phone_Email", "www.obvara.example | + 00 (0) 0000000000 | sales@obvara.example/techsupport@obvara.example"),
                    new Font("Lucia Sans", 8, System.Drawing.FontStyle.Regular),
                    Brushes.Black,
                    new Rectangle(DEFAULT_DELAY_BETWEEN_SHOTS, 102, 976, 15),
                    Align_Far);
            }
            // The gray rule at y 125 spans x 22 to 1125 and separates the header from the page
            // body; a matching rule at y 770 opens the footer.
            e.Graphics.DrawLine(new Pen(Color.Gray, 1), new Point(22, 125), new Point(1125, 125));

            //footer
            e.Graphics.DrawLine(new Pen(Color.Gray, 1), new Point(22, 770), new Point(1125, 770));
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                e.Graphics.DrawString(lpHF_UK.GetLabelTranslation("Copyright", "Obvara Aust Pty Ltd, all rights reserved © " + DateTime.Now.Year.ToString()),
                    new Font("Courier New", 8, FontStyle.Regular),
                    Brushes.Gray,
                    new Rectangle(22, 780, 1125, 15));
            }
            else
            {
                e.Graphics.DrawString(CurrentYearCopyright,
                    new Font("Courier New", 8, FontStyle.Regular),
                    Brushes.Gray,
                    new Rectangle(22, 780, 1125, 15));
            }
            // The print time uses the current culture's default date and time format,
            // right-aligned in the 200-wide box that ends at x 1125.
            e.Graphics.DrawString(DateTime.Now.ToString(),
                new Font("Courier New", 8, FontStyle.Regular),
                Brushes.Gray,
                new Rectangle(925, 780, 200, 15),
                Align_Far);
        }

        #endregion Printing
    }

    #endregion ApplicationViewModel
}
