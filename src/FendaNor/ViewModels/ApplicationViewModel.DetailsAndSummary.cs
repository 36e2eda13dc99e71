/*
 * Draws the printed weld report onto a GDI+ Graphics surface. DETAILS___ draws one page per call
 * and keeps its place between calls through the shared _IsPrintingWeldDetailsPhotosPage and
 * _PrintHasMorePages flags. A normal call lays out the unit, weld and fitting fields, a status
 * line and the line graph, then may arm the flags so the next call draws the weld photos and map
 * instead. Which fields and captions appear depends on FileType (RDF or CVT) and on flags of
 * WeldData.DataFile, from which every field value is read. Summary_Const adds the serial number
 * and owner cells after HeaderFooter_Landscape.
 */
using FendaNor.Common;
using FendaNor.Model;
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace FendaNor.ViewModels
{
    public partial class ApplicationViewModel : BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    {
        /// <summary>
        /// details is the title at the top, and the other strings are captions written before ":"
        /// next to values read from WeldData.DataFile; BTIdent too is a caption, with the value
        /// taken from f.WeldDetails.BTIdent. Some captions are used only by one file type: jobref
        /// only for CVT, while project, projectweld, optional1, optional2 and fittingbatch are used
        /// only for RDF.
        /// </summary>
        private void DETAILS___(string details, string serial, string weld_num, string datetime, string location, string op, string jobref,
string manufacturer, string op_badge, string fitting, string status, string ecu, string volt, string resistance,
string weldtime, string act_weldtime, string cooltime, string act_cooltime, string energy, string temp, string datamode,
  string scraped, string clamped, string barcode, string trace1, string trace2, string trace3,
  string latlong, string BTIdent, string project, string projectweld, string fittingbatch, string optional1, string optional2, Graphics g)
        {
            // _CurrentPage is bumped on entry and again just before the photos branch returns, so
            // a photos page adds two.
            _CurrentPage++;

            // Photos branch, taken only when an earlier call armed both flags. Both are cleared
            // first, so the following call draws a details page again and no further page is
            // requested unless something sets _PrintHasMorePages again.
            if (_IsPrintingWeldDetailsPhotosPage && _PrintHasMorePages)
            {
                _IsPrintingWeldDetailsPhotosPage = false;
                _PrintHasMorePages = false;

                // This section is printing the images insted of weld details

                // Get the TOP MARGIN and LEFT MARGIN positions when NOT printing PDF else USE A4 PAPER DEFAULT
                int TopMargin = 0;
                int LeftMargin = 0;
                int PrintWidth = 0;
                int PrintHeight = 0;

                // PDF output uses fixed A4 values from Globals. Printer output uses the margins
                // and printable size held in the _PrintEvent_ fields, which must be filled before
                // this call.
                if (_IsPDFGeneration == false)
                {
                    TopMargin = _PrintEvent_TopMargin;
                    LeftMargin = _PrintEvent_LeftMargin;
                    PrintWidth = _PrintEvent_PrintWidth;
                    PrintHeight = _PrintEvent_PrintHeight;
                }
                else
                {
                    TopMargin = Globals.A4_TOP_MARGIN;
                    LeftMargin = Globals.A4_LEFT_MARGIN;
                    PrintWidth = Globals.A4_PRINT_WIDTH;
                    PrintHeight = Globals.A4_PRINT_HEIGHT;
                }

                // Check here imaging
                if (WeldData != null && WeldData.HasWeldImages == true)
                {
                    // Make conditional based on number of images
                    switch ((from w in (WeldData.WeldImagesList) where w != null select w).ToList().Count)
                    {
                        // The switch counts only non-null entries of WeldImagesList but draws them
                        // by position from index 0. At most four are drawn, so five or more fall
                        // to default and only the first four appear.
                        case 0:
                            // None!
                            break;
                        case 1:
                            // A single image takes the full width and the top half of the
                            // printable area.
                            DrawImageOnPaper(g, WeldData.WeldImagesList[0], new Rectangle((int)(LeftMargin), (int)TopMargin, (int)(PrintWidth), (int)(PrintHeight / 2)));
                            break;
                        // Two images sit side by side in the top half, each PrintWidth/2 - 10 wide
                        // with a 20-unit gap; for PrintWidth 800 and PrintHeight 1000 that gives
                        // two 390x500 boxes at LeftMargin and LeftMargin+410.
                        case 2:
                            // --------------------  JPEG
                            DrawImageOnPaper(g, WeldData.WeldImagesList[0], new Rectangle((int)(LeftMargin), (int)TopMargin, (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 2)));
                            DrawImageOnPaper(g, WeldData.WeldImagesList[1], new Rectangle((int)(LeftMargin + (PrintWidth / 2) + 10), (int)TopMargin, (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 2)));
                            break;
                        // Three or more images use a 2x2 grid of quarter-height cells inside the
                        // top half; with PrintHeight 1000 each cell is 240 high and the second row
                        // starts at TopMargin+260.
                        case 3:
                            // --------------------  JPEG
                            DrawImageOnPaper(g, WeldData.WeldImagesList[0], new Rectangle((int)(LeftMargin), (int)TopMargin, (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 4 - 10)));
                            DrawImageOnPaper(g, WeldData.WeldImagesList[1], new Rectangle((int)(LeftMargin + (PrintWidth / 2) + 10), (int)TopMargin, (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 4 - 10)));
                            DrawImageOnPaper(g, WeldData.WeldImagesList[2], new Rectangle((int)(LeftMargin), (int)(TopMargin + (PrintHeight / 4) + 10), (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 4 - 10)));
                            break;
                        default:
                            // --------------------  JPEG
                            DrawImageOnPaper(g, WeldData.WeldImagesList[0], new Rectangle((int)(LeftMargin), (int)TopMargin, (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 4 - 10)));
                            DrawImageOnPaper(g, WeldData.WeldImagesList[1], new Rectangle((int)(LeftMargin + (PrintWidth / 2) + 10), (int)TopMargin, (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 4 - 10)));
                            DrawImageOnPaper(g, WeldData.WeldImagesList[2], new Rectangle((int)(LeftMargin), (int)(TopMargin + (PrintHeight / 4) + 10), (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 4 - 10)));
                            // The fourth cell fills the lower right; with PrintHeight 1000 it ends
                            // at TopMargin+500, the same bottom edge as the one- and two-image
                            // layouts.
                            DrawImageOnPaper(g, WeldData.WeldImagesList[3], new Rectangle((int)(LeftMargin + (PrintWidth / 2) + 10), (int)(TopMargin + (PrintHeight / 4)) + 10, (int)(PrintWidth / 2 - 10), (int)(PrintHeight / 4 - 10)));
                            break;
                    }
                }

                // The map, when present, goes in the lower half of the printable area, below the
                // photo block.
                if (GMap != null)
                {
                    // For RDF files whose coordinates are not valid, the shared GMap field itself
                    // is cleared, so the map stays off this page and any later page drawn while
                    // GMap is null.
                    if (FileType == FileType.RDF && WeldData.DataFile.WeldDetails.AreCoordinatesValid == false)
                    {
                        // Do not print GEO positions
                        GMap = null;
                    }

                    if (GMap != null)
                    {
                        // GMap is rendered at its on-screen size into a temporary bitmap, which
                        // finally disposes even if drawing throws.
                        System.Drawing.Bitmap newBMP = new System.Drawing.Bitmap(GMap.Width, GMap.Height);
                        try
                        {

                            double gmapFraction = (double)GMap.Height / (double)GMap.Width;
                            GMap.DrawToBitmap(newBMP, new Rectangle(0, 0, GMap.Width, GMap.Height));

                            double width = PrintWidth;
                            // The map is scaled to the full print width unless that makes it
                            // taller than half the page less 10. In that case the height is capped
                            // and the width follows the aspect ratio: an 800x600 map with
                            // PrintWidth 800 and PrintHeight 1000 gives fraction 0.75 and height
                            // 600 > 490, so it is drawn at 653x490.
                            double availableHeight = (PrintHeight / 2.0) - 10;
                            double newWidth = width;
                            double newHeight = gmapFraction * newWidth;
                            if (newHeight > availableHeight)
                            {
                                newHeight = availableHeight;
                                newWidth = newHeight / gmapFraction;
                            }
                            // setX centres the scaled map horizontally; in the example above (800
                            // - 653.33) / 2 rounds to 73.
                            int setX = (int)Math.Round(((double)PrintWidth - newWidth) / 2.0);
                            // The top edge is TopMargin + PrintHeight/2 + 10, with PrintHeight/2
                            // taken in integer division.
                            g.DrawImage(newBMP, (int)(LeftMargin + setX), (int)(TopMargin + (PrintHeight / 2) + 10), (int)Math.Round(newWidth), (int)Math.Round(newHeight));

                        }
                        finally
                        {
                            // Release memory after bitmap is no longer required
                            newBMP.Dispose();
                        }
                    }
                }
                _CurrentPage++;

                // Returning here skips the details layout and the flag logic at the end, so both
                // flags stay false.
                return;
            }

            // Everything below draws the details page, so WeldData.DataFile must be set.
            ObvaraFile f = WeldData.DataFile;

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            // HeaderFooter and Details_Const draw first, so the fields below are painted over what
            // they draw.
            HeaderFooter(g, false);
            Details_Const(g);

            // Align_Centre and Align_Far are shared formats, so these alignments stay set for
            // every later use of them.
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;

            int col1 = 190, col2 = 300, col3 = 440, height = 55, height1 = 130, height2 = 40;

            // Each array holds {label x, label width, value x, value width, top y, height}.
            // Captions go right-aligned in Rectangle(a[0], a[4], a[1], a[5]) and values go
            // left-aligned in Rectangle(a[2], a[4], a[3], a[5]). The _1 arrays are the unit block
            // at y 190, _a the weld block at y 300 and _2 the fitting and trace block at y 440.
            int[] left_lbl_1 = { 0, 220, 220, 230, col1, height };
            int[] right_lbl_1 = { 400, 210, 610, 210, col1, height };

            int[] left_lbl_a = { 0, 220, 220, 210, col2, height1 };
            int[] right_lbl_a = { 380, 230, 610, 210, col2, height1 };

            int[] left_lbl_2 = { 10, 210, 220, 210, col3, height2 };
            int[] right_lbl_2 = { 400, 210, 610, 210, col3, height2 };

            // The title is centred in a 773-wide band at y 140.
            g.DrawString(details, new Font("Lucia Sans", 24, FontStyle.Regular),
             Brushes.Black, new Rectangle(22, 140, 773, (int)55), Align_Centre);

            // TOP LABELS - 2 columns //

            g.DrawString(LabelsProvider.GetLabelTranslation("LOwnerDetails1", "Owner Details 1") + ":\n" +
                LabelsProvider.GetLabelTranslation("LOwnerDetails2", "Owner Details 2") + ":\n" +
                LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ":",
                ar_9_bol, Brushes.Black, new Rectangle(left_lbl_1[0], left_lbl_1[4], left_lbl_1[1], left_lbl_1[5]), Align_Far);

            // The right caption column has four lines, with the BTIdent parameter as the second
            // caption.
            g.DrawString(LabelsProvider.GetLabelTranslation("LFirmwareVersion", "Firmware Version") + ":\n" +
                 BTIdent + ":\n" + LabelsProvider.GetLabelTranslation("LCalibrationDone", "Calibration Done") + ":\n" +
                 LabelsProvider.GetLabelTranslation("LCalibrationDue", "Calibration Due") + ":",
                ar_9_bol, Brushes.Black, new Rectangle(right_lbl_1[0], right_lbl_1[4], right_lbl_1[1], right_lbl_1[5]), Align_Far);

            g.DrawString(f.WeldUnitDetails.Owner1 + "\n" + f.WeldUnitDetails.Owner2 + "\n" +
                f.WeldUnitDetails.SerialNumber,
          ar_9_reg, Brushes.Black, new Rectangle(left_lbl_1[2], left_lbl_1[4], left_lbl_1[3], left_lbl_1[5]));


            // RDF files print the firmware and BTIdent values with "-" in place of both
            // calibration dates.
            if (FileType == FileType.RDF)
            {
                // RDF FILE
                g.DrawString(f.WeldUnitDetails.FirmwareVersion + "\n" +
                f.WeldDetails.BTIdent + "\n-\n-",
                    ar_9_reg, Brushes.Black, new Rectangle(right_lbl_1[2], right_lbl_1[4], right_lbl_1[3], right_lbl_1[5]));
            }
            else
            {
                // CVT FILE
                if (f.WeldUnitDetails.IsWeldDataCaliUsed)
                {
                    // CVT files choose the WeldCali or the Cali date pair by IsWeldDataCaliUsed.
                    // Both pairs are formatted as day, short month name and four-digit year.
                    g.DrawString(f.WeldUnitDetails.FirmwareVersion + "\n" +
                        f.WeldDetails.BTIdent + "\n" + f.WeldUnitDetails.WeldCaliDone.ToString("dd MMM yyyy") + "\n" +
                        f.WeldUnitDetails.WeldCaliDue.ToString("dd MMM yyyy"),
                      ar_9_reg, Brushes.Black, new Rectangle(right_lbl_1[2], right_lbl_1[4], right_lbl_1[3], right_lbl_1[5]));
                }
                else
                {
                    g.DrawString(f.WeldUnitDetails.FirmwareVersion + "\n" +
                        f.WeldDetails.BTIdent + "\n" + f.WeldUnitDetails.CaliDone.ToString("dd MMM yyyy") + "\n" +
                        f.WeldUnitDetails.CaliDue.ToString("dd MMM yyyy"),
                      ar_9_reg, Brushes.Black, new Rectangle(right_lbl_1[2], right_lbl_1[4], right_lbl_1[3], right_lbl_1[5]));
                }
            }

            // status is the caption and f.WeldDetails.Status the value, centred in 16-point Arial
            // at y 265.
            g.DrawString(status + ": " + f.WeldDetails.Status,
                new Font("Arial", 16, FontStyle.Regular),
                Brushes.Black, new Rectangle(22, 265, 773, (int)30), Align_Centre);

            // BOTTOM HIGHER LABELS - 2 columns //

            if (FileType == FileType.RDF)
            {
                // RDF FILE
                g.DrawString(weld_num + ":\n" + op + ":\n" + datetime + ":\n" + project + ":\n" + projectweld + ":\n" + op_badge + ":\n" +
             location + ":\n" + latlong + ":\n" + optional1 + ":\n" + optional2 + ":",
                    ar_9_bol, Brushes.Black, new Rectangle(left_lbl_a[0], left_lbl_a[4], left_lbl_a[1], left_lbl_a[5] + 10), Align_Far);

                // RDF FILE
                g.DrawString(weldtime + ":\n" + act_weldtime + ":\n" + cooltime + ":\n" + act_cooltime + ":\n" + datamode + ":\n" + volt + ":\n" + resistance + ":\n" +
                energy + ":\n" + temp + ":\n" + scraped + ":\n" + clamped + ":",
                    ar_9_bol, Brushes.Black, new Rectangle(right_lbl_a[0], right_lbl_a[4], right_lbl_a[1], right_lbl_a[5] + 10), Align_Far);

                // BOTTOM HIGHER VALUES - 2 columns //

                // RDF FILE
                g.DrawString(f.WeldDetails.WeldNumber + "\n" + f.WeldDetails.Operator + "\n" + (f.WeldDetails.WeldDate.ToString("dd MMM yyyy HH:mm:ss")) + "\n" +
                    f.WeldDetails.Project + "\n" +
                        f.WeldDetails.ProjectWeldNo + "\n" + f.WeldDetails.OpBadge + "\n" + f.WeldDetails.Location + "\n" +
                        f.WeldDetails.Latitude + ", " + f.WeldDetails.Longitude + "\n" + f.WeldDetails.Optional1 + "\n" + f.WeldDetails.Optional2,
                      ar_9_reg, Brushes.Black, new Rectangle(left_lbl_a[2], left_lbl_a[4], left_lbl_a[3], left_lbl_a[5] + 10));

                // RDF FILE
                g.DrawString(f.WeldDetails.WeldingTime + " \n" + f.WeldDetails.ActualWeldingTime + " \n" +
                            f.WeldDetails.CoolingTime + " \n" + f.WeldDetails.ActualCoolingTime + " \n" + f.WeldDetails.DataMode + "\n" +
                            f.WeldDetails.Voltage + " V\n" + f.WeldDetails.Resistance + " Ohms\n" +
                            Math.Round(f.WeldDetails.Energy, 2) + " kJ\n" + f.WeldDetails.Temp + " °C\n" + f.WeldDetails.Scraped + "\n" + f.WeldDetails.Clamped,
                      ar_9_reg, Brushes.Black, new Rectangle(right_lbl_a[2], right_lbl_a[4], right_lbl_a[3], right_lbl_a[5] + 10));

                // BOTTOM LOWER LABELS - 2 columns //

                // Is ISO present?
                if (f.WeldDetails.TraceDetailsList[1].ISOIsPipe || f.WeldDetails.TraceDetailsList[2].ISOIsPipe)
                {
                    // ISO Present 
                    g.DrawString(barcode + ":\n" + manufacturer + ":\n" + fitting + ":\n" + fittingbatch + ":",
                        ar_7_bol, Brushes.Black, new Rectangle(left_lbl_2[0], left_lbl_2[4] + 10, left_lbl_2[1], left_lbl_2[5] + 10), Align_Far);

                    // When trace entry 1 or 2 has ISOIsPipe set, the lower block uses the 7-point
                    // fonts. The right column is also moved left by DEFAULT_DELAY_BETWEEN_SHOTS,
                    // and its value box is widened by the same amount so the right edge stays at
                    // 820. TraceDetailsList needs at least three entries for that test.
                    g.DrawString(trace1 + ":\n" + trace2 + ":\n" + trace3 + ":",
                         ar_7_bol, Brushes.Black, new Rectangle(right_lbl_2[0] - DEFAULT_DELAY_BETWEEN_SHOTS, right_lbl_2[4] + 10, right_lbl_2[1], right_lbl_2[5] + 10), Align_Far);

                    // BOTTOM LOWER VALUES - 2 columns //

                    g.DrawString(f.WeldDetails.Barcode + "\n" + f.WeldDetails.Manufacturer + "\n" + f.WeldDetails.Fitting + "\n" + f.WeldDetails.FittingBatch,
                      ar_7_reg, Brushes.Black, new Rectangle(left_lbl_2[2], left_lbl_2[4] + 10, left_lbl_2[3], left_lbl_2[5] + 10));

                    // RDF files show Trace2, Trace3 and Trace4 against the trace1 to trace3
                    // captions, while CVT files show Trace1 to Trace3.
                    g.DrawString(f.WeldDetails.Trace2 + "\n" + f.WeldDetails.Trace3 + "\n" + f.WeldDetails.Trace4,
                      ar_7_reg, Brushes.Black, new Rectangle(right_lbl_2[2] - DEFAULT_DELAY_BETWEEN_SHOTS, right_lbl_2[4] + 10, right_lbl_2[3] + DEFAULT_DELAY_BETWEEN_SHOTS, right_lbl_2[5] + 10));
                }
                else
                {
                    // No ISO
                    g.DrawString(barcode + ":\n" + manufacturer + ":\n" + fitting + ":\n" + fittingbatch + ":",
                ar_9_bol, Brushes.Black, new Rectangle(left_lbl_2[0], left_lbl_2[4] + 10, left_lbl_2[1], left_lbl_2[5] + 10), Align_Far);

                    // Without ISO, the same rows use the 9-point fonts at unshifted positions. The
                    // RDF rows sit 10 lower and the RDF weld boxes are 10 taller than the CVT
                    // ones, to fit the longer RDF lists.
                    g.DrawString(trace1 + ":\n" + trace2 + ":\n" + trace3 + ":",
                         ar_9_bol, Brushes.Black, new Rectangle(right_lbl_2[0], right_lbl_2[4] + 10, right_lbl_2[1], right_lbl_2[5] + 10), Align_Far);

                    // BOTTOM LOWER VALUES - 2 columns //

                    g.DrawString(f.WeldDetails.Barcode + "\n" + f.WeldDetails.Manufacturer + "\n" + f.WeldDetails.Fitting + "\n" + f.WeldDetails.FittingBatch,
                      ar_9_reg, Brushes.Black, new Rectangle(left_lbl_2[2], left_lbl_2[4] + 10, left_lbl_2[3], left_lbl_2[5] + 10));

                    g.DrawString(f.WeldDetails.Trace2 + "\n" + f.WeldDetails.Trace3 + "\n" + f.WeldDetails.Trace4,
                      ar_9_reg, Brushes.Black, new Rectangle(right_lbl_2[2], right_lbl_2[4] + 10, right_lbl_2[3], right_lbl_2[5] + 10));
                }

            }
            else
            {
                // CVT FILE
                g.DrawString(weld_num + ":\n" + op + ":\n" + datetime + ":\n" + jobref + ":\n" + op_badge + ":\n" +
                  location + ":\n" + latlong + ":\n" + scraped + ":\n" + clamped + ":",
                      ar_9_bol, Brushes.Black, new Rectangle(left_lbl_a[0], left_lbl_a[4], left_lbl_a[1], left_lbl_a[5]), Align_Far);

                // CVT FILE
                g.DrawString(weldtime + ":\n" + act_weldtime + ":\n" + cooltime + ":\n" + act_cooltime + ":\n" + datamode + ":\n" + volt + ":\n" + resistance + ":\n" + energy + ":\n" + temp + ":",
                      ar_9_bol, Brushes.Black, new Rectangle(right_lbl_a[0], right_lbl_a[4], right_lbl_a[1], right_lbl_a[5]), Align_Far);

                // BOTTOM HIGHER VALUES - 2 columns //

                // CVT FILE
                g.DrawString(f.WeldDetails.WeldNumber + "\n" + f.WeldDetails.Operator + "\n" + (f.WeldDetails.WeldDate.ToString("dd MMM yyyy HH:mm:ss")) + "\n" + f.WeldDetails.JobRef + "\n" +
                         f.WeldDetails.OpBadge + "\n" + f.WeldDetails.Location + "\n" +
                         f.WeldDetails.Latitude + ", " + f.WeldDetails.Longitude + "\n" + f.WeldDetails.Scraped + "\n" + f.WeldDetails.Clamped,
                      ar_9_reg, Brushes.Black, new Rectangle(left_lbl_a[2], left_lbl_a[4], left_lbl_a[3], left_lbl_a[5]));

                // CVT FILE
                if (f.WeldDetails.IsSABUGWeld)
                {
                    // For SABUG welds the voltage line shows SABUGVoltages with no " V" unit.
                    g.DrawString(f.WeldDetails.WeldingTime + " \n" + f.WeldDetails.ActualWeldingTime + " \n" +
                           f.WeldDetails.CoolingTime + " \n" + f.WeldDetails.ActualCoolingTime + " \n" + f.WeldDetails.DataMode + "\n" + f.WeldDetails.SABUGVoltages + " \n" + f.WeldDetails.Resistance + " Ohms\n" +
                            Math.Round(f.WeldDetails.Energy, 2) + " kJ\n" + f.WeldDetails.Temp + " °C",
                        ar_9_reg, Brushes.Black, new Rectangle(right_lbl_a[2], right_lbl_a[4], right_lbl_a[3], right_lbl_a[5]));
                }
                else
                {
                    // Energy is rounded to two decimals before " kJ" is appended, so 3.14159
                    // prints as 3.14.
                    g.DrawString(f.WeldDetails.WeldingTime + " \n" + f.WeldDetails.ActualWeldingTime + " \n" +
                            f.WeldDetails.CoolingTime + " \n" + f.WeldDetails.ActualCoolingTime + " \n" + f.WeldDetails.DataMode + "\n" + f.WeldDetails.Voltage + " V\n" + f.WeldDetails.Resistance + " Ohms\n" +
                            Math.Round(f.WeldDetails.Energy, 2) + " kJ\n" + f.WeldDetails.Temp + " °C",
                        ar_9_reg, Brushes.Black, new Rectangle(right_lbl_a[2], right_lbl_a[4], right_lbl_a[3], right_lbl_a[5]));
                }

                // BOTTOM LOWER LABELS - 2 columns //

                // CVT FILE
                g.DrawString(barcode + ":\n" + manufacturer + ":\n" + fitting + ":",
                    ar_9_bol, Brushes.Black, new Rectangle(left_lbl_2[0], left_lbl_2[4], left_lbl_2[1], left_lbl_2[5]), Align_Far);

                // CVT fitting rows show barcode, manufacturer and fitting only, with no fitting
                // batch line and no +10 offset. The trace column, both captions and values, is
                // drawn only for non-SABUG welds.
                if (!f.WeldDetails.IsSABUGWeld)
                {
                    g.DrawString(trace1 + ":\n" + trace2 + ":\n" + trace3 + ":",
                                ar_9_bol, Brushes.Black, new Rectangle(right_lbl_2[0], right_lbl_2[4], right_lbl_2[1], right_lbl_2[5]), Align_Far);
                }

                // BOTTOM LOWER VALUES - 2 columns //

                // CVT FILE
                g.DrawString(f.WeldDetails.Barcode + "\n" + f.WeldDetails.Manufacturer + "\n" + f.WeldDetails.Fitting,
                    ar_9_reg, Brushes.Black, new Rectangle(left_lbl_2[2], left_lbl_2[4], left_lbl_2[3], left_lbl_2[5]));

                // CVT FILE
                if (!f.WeldDetails.IsSABUGWeld)
                {
                    g.DrawString(f.WeldDetails.Trace1 + "\n" + f.WeldDetails.Trace2 + "\n" + f.WeldDetails.Trace3,
                      ar_9_reg, Brushes.Black, new Rectangle(right_lbl_2[2], right_lbl_2[4], right_lbl_2[3], right_lbl_2[5]));
                }
            }

            // GRAPH - VOLT ////////////////////////////////////////////////////////////////////////////////////////////////////////////
            if (LineGraph != null)
            {
                // The line graph panel is captured as JPEG bytes and turned back into an Image so
                // it can be drawn onto the page.
                byte[] bytearray = GetJpgImage(LineGraph.GraphPanel, 3, 100);

                var image = byteArrayToDrawingImage(bytearray);
                // The graph is stretched into a fixed 775x230 box at y 520, whatever the panel's
                // aspect ratio.
                g.DrawImage(image, new Rectangle(22, 520, 775, 230));
            }

            // This is plain string equality on the directory path, so the paths must match
            // character for character. The result decides whether an RDF file gets a photos page.
            bool IsFELImport = (Globals.FEL_FILE_IMPORT_FOLDER == Path.GetDirectoryName(f.FileName));

            // A photos page is armed only from a details call. CVT files and RDF files from
            // outside the import folder set both flags here.
            if (!_IsPrintingWeldDetailsPhotosPage)
            {
                // Show the photos for CVT files by default (always on) OR RDF files but NOT when loading data from phone app
                if ((FileType == FileType.CVT || (FileType == FileType.RDF && IsFELImport == false)))
                {
                    _PrintHasMorePages = true;
                    _IsPrintingWeldDetailsPhotosPage = true;
                }
            }

            // CVT files and imported RDF files end with _PrintHasMorePages false. For CVT the
            // photos flag stays set, but the photos branch runs only if _PrintHasMorePages is set
            // true elsewhere. Only a non-imported RDF file leaves both flags true, which sends the
            // next call into the photos branch.
            if (FileType == FileType.CVT || (FileType == FileType.RDF && IsFELImport == true))
            {
                // Only broadcast event when last page printed, as CVT photo
                // print will get new event when it is printed
                _PrintHasMorePages = false;
            }
        }

        /// <summary>
        /// Draws three boxed cells holding the unit's serial number, Owner1 and Owner2 at x 305,
        /// 495 and 685, each 160 wide, after HeaderFooter_Landscape. WeldData.DataFile must be set.
        /// </summary>
        private void Summary_Const(Graphics g)
        {
            ObvaraFile f = WeldData.DataFile;

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            HeaderFooter_Landscape(g);

            // Each column gets an empty 15-high outline at y 170, and its value sits in a second
            // outline directly below at y 185.
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(305, 170, 160, 15));
            // The three leading spaces keep the text off the left border of its box.
            g.DrawString("   " + f.WeldUnitDetails.SerialNumber,
           ar_9_reg, Brushes.Black, new Rectangle(305, 185, 160, 15));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(305, 185, 160, 15));

            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(495, 170, 160, 15));
            g.DrawString("   " + f.WeldUnitDetails.Owner1,
            ar_9_reg, Brushes.Black, new Rectangle(495, 185, 160, 15));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(495, 185, 160, 15));

            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(685, 170, 160, 15));
            g.DrawString("   " + f.WeldUnitDetails.Owner2,
           ar_9_reg, Brushes.Black, new Rectangle(685, 185, 160, 15));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(685, 185, 160, 15));
        }
    }
}
