/*
 * Draws the printed pages of a weld record: one details page per record kind, a page of scanned
 * barcodes, and pages of record photos. A details layout takes the current view's DataModel
 * through dynamic binding and builds label and value rows. _DrawDetailsPage then draws the rows,
 * the weld graph and the map. When the record has photos, it arms photo printing through
 * _IsPrintingRecordPhotos, _PageCount and _PrintHasMorePages. On the next calls,
 * _PageLayout_RecordPhotos finds those fields set and draws four photos per page instead of the
 * details. PrepareImageWithOverlay writes a separate JPEG copy of a photo with the record's
 * details printed across its foot.
 */
using FendaNor.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
        #region Details and scanned barcodes layouts

        /// <summary>
        /// Solnorix weld details: unit and weld blocks, the weld graph (GraphImageByteArray) and
        /// the map (GMapImage). The record photos, when there are any, follow on the next pages.
        /// </summary>
        private void _PageLayout_Details_Solnorix(Graphics g)
        {
            // DataModel and its members are resolved at run time, so a member the model lacks
            // fails only when this line runs.
            dynamic data = ((dynamic)_CurrentDataView).DataModel;
            // Photo pages are checked first, because once photo printing is armed every later call
            // must draw photos rather than redraw the details page.
            if (_PageLayout_RecordPhotos(g, data.WeldImagesList)) return;

            // Each row holds a label key, the fallback label text and the value, and a null value
            // prints as "-".
            _DrawDetailsPage(g, data, new List<string[]>
            {
                new string[] { "LWeldNumber", "Weld Number", data.WeldNumber.ToString() },
                new string[] { "LDateTime", "Date/Time", data.WeldDateTime },
                new string[] { "LStatus", "Status", data.Status },
                new string[] { "LWeldingMode", "Welding Mode", data.WeldMode },
                new string[] { "LOperator", "Operator", data.Operator },
                new string[] { "LLocation", "Location", data.Location },
                new string[] { "LJobReference", "Job Reference", data.JobRef },
                new string[] { "LClampedScraped", "Clamped/Scraped", data.Clamped + "/" + data.Scraped },
                new string[] { "LAmbientTemperature", "Ambient Temperature", data.AmbientTemp.ToString() + unitDegC },
                new string[] { "LFitting", "Fitting", data.Fitting },
                new string[] { "LResistance", "Resistance", data.Resistance.ToString() },
                new string[] { "LEnergy", "Energy", data.Energy.ToString() },
                new string[] { "LVoltage", "Voltage", data.Voltage.ToString() },
                new string[] { "LWeldingTime", "Welding Time", data.ActualWeldingTime.ToString() + " / " + data.WeldingTime.ToString() + unitSecs },
                new string[] { "LCoolingTime", "Cooling Time", data.CoolingTime.ToString() + unitSecs },
                new string[] { "LLatitude", "Latitude", data.Latitude },
                new string[] { "LLongitude", "Longitude", data.Longitude },
                new string[] { "LCalibrationDue", "Calibration Due", data.CalibrationDueDate }
            });
        }

        /// <summary>
        /// Gator weld details, laid out as the Solnorix page.
        /// </summary>
        private void _PageLayout_Details_Gator(Graphics g)
        {
            dynamic data = ((dynamic)_CurrentDataView).DataModel;
            if (_PageLayout_RecordPhotos(g, data.WeldImagesList)) return;

            // Here WeldDateTime is passed through ToString(), while the Solnorix and SBOX rows
            // pass it as it is.
            _DrawDetailsPage(g, data, new List<string[]>
            {
                new string[] { "LWeldNumber", "Weld Number", data.WeldNumber.ToString() },
                new string[] { "LDateTime", "Date/Time", data.WeldDateTime.ToString() },
                new string[] { "LStatus", "Status", data.JointStatus },
                new string[] { "LOperator", "Operator", data.Operator },
                new string[] { "LLocation", "Location", data.Location },
                new string[] { "LAmbientTemperature", "Ambient Temperature", data.AmbientTemp.ToString() + unitDegC },
                new string[] { "LDigDepth", "Dig Depth", data.DigDepth.ToString() },
                new string[] { "LAltitude", "Altitude", data.Altitude.ToString() },
                new string[] { "LWeather", "Weather", data.Weather },
                new string[] { "LGround", "Ground", data.Ground },
                new string[] { "LLatitude", "Latitude", data.Latitude },
                new string[] { "LLongitude", "Longitude", data.Longitude },
                new string[] { "LServiceDueDate", "Service Due Date", data.ServiceDueDate }
            });
        }

        /// <summary>
        /// SBOX weld details, laid out as the Solnorix page.
        /// </summary>
        private void _PageLayout_Details_Sbox(Graphics g)
        {
            dynamic data = ((dynamic)_CurrentDataView).DataModel;
            if (_PageLayout_RecordPhotos(g, data.WeldImagesList)) return;

            // The Resistance and Energy rows show the actual value, then the target, as "actual /
            // target".
            _DrawDetailsPage(g, data, new List<string[]>
            {
                new string[] { "LWeldNumber", "Weld Number", data.WeldNumber.ToString() },
                new string[] { "LDateTime", "Date/Time", data.WeldDateTime },
                new string[] { "LStatus", "Status", data.Status },
                new string[] { "LOperator", "Operator", data.Operator },
                new string[] { "LLocation", "Location", data.Location },
                new string[] { "LProject", "Project", data.Project },
                new string[] { "LFitting", "Fitting", data.Fitting },
                new string[] { "LAmbientTemperature", "Ambient Temperature", data.AmbientTemp.ToString() + unitDegC },
                new string[] { "LResistance", "Resistance", data.ActualResistance.ToString() + " / " + data.TargetResistance.ToString() },
                new string[] { "LEnergy", "Energy", data.ActualEnergy.ToString() + " / " + data.TargetEnergy.ToString() },
                new string[] { "LVoltage", "Voltage", data.TargetVoltageAndFrequency },
                new string[] { "LClampedScraped", "Clamped/Scraped", data.Clamped + "/" + data.Scraped },
                new string[] { "LLatitude", "Latitude", data.Latitude },
                new string[] { "LLongitude", "Longitude", data.Longitude },
                new string[] { "LServiceDueDate", "Service Due Date", data.ServiceDueDate }
            });
        }

        /// <summary>
        /// The fitting barcode and every trace barcode of the record, one block each with its
        /// code underneath. One page.
        /// </summary>
        private void _PageLayout_ScannedBarcodes(Graphics g)
        {
            dynamic data = ((dynamic)_CurrentDataView).DataModel;
            // Everything goes on this one page, so more pages are ruled out before drawing.
            _PrintHasMorePages = false;
            HeaderFooter(g);
            Align_Centre.Alignment = StringAlignment.Center;

            // Blocks start at y 137, the same top as the details page.
            int y = 137;
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ": " + data.SerialNumber + "   " +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber", "Weld Number") + ": " + data.WeldNumber.ToString(), ar_cal_bol, Brushes.Black, new Rectangle(22, y, 760, 20), Align_Centre);
            y += _HeaderHeight;

            // The fitting block needs both the flag and the image, and the casts give
            // _DrawBarcodeBlock static arguments, so the returned y is a plain int.
            if (data.IsFittingBarcodeAvailable && data.FittingBarcodeImagePrint != null)
            {
                y = _DrawBarcodeBlock(g, LanguagesManager.LabelsProvider.GetLabelTranslation("LFitting", "Fitting"), (Image)data.FittingBarcodeImagePrint, (string)data.Barcode, y);
            }
            if (data.TraceDetailsList != null)
            {
                // Each element of the dynamic list is converted to TraceabilityDetails, and traces
                // without a barcode image are skipped.
                foreach (TraceabilityDetails trace in data.TraceDetailsList)
                {
                    if (trace.BarcodeBmp == null) continue;
                    y = _DrawBarcodeBlock(g, trace.TraceName, trace.BarcodeBmp, trace.Barcode, y);
                }
            }
        }

        /// <summary>
        /// Draws one titled barcode image with its code under it and returns the next free Y.
        /// </summary>
        private int _DrawBarcodeBlock(Graphics g, string title, Image barcode, string code, int y)
        {
            g.DrawString(title, ar_8_bol, Brushes.Black, new Rectangle(100, y, 600, _SingleLineInfoHeight), Align_Near);
            y += _SingleLineInfoHeight;
            // The image's height-to-width ratio and a width of 400 go to GetRectAspectRatioW, and
            // y moves down by the height of the rectangle it returns.
            Rectangle rect = GetRectAspectRatioW(new Point(200, y), (double)barcode.Height / barcode.Width, 400);
            g.DrawImage(barcode, rect);
            y += rect.Height;
            // The code text spans x 100 to 700 and the image spans x 200 to 600, so both are
            // centred on x 400.
            g.DrawString(code, samples_courier_bol, Brushes.Black, new Rectangle(100, y, 600, _SingleLineInfoHeight), Align_Centre);
            return y + _SingleLineInfoHeight + _UnitInfoBlockSpacing;
        }

        /// <summary>
        /// First page of a details print: the unit block (serial), the weld
        /// rows in label/value columns, then the weld graph and the map. Arms the photo pages
        /// when the record has photos.
        /// </summary>
        private void _DrawDetailsPage(Graphics g, dynamic data, List<string[]> rows)
        {
            // Each call is one page, so the page counter rises here, and more pages are wanted
            // only if photos are armed below.
            _PrintHasMorePages = false;
            _CurrentPage++;
            HeaderFooter(g);
            Align_Far.Alignment = StringAlignment.Far;

            // LAB_X, LAB_W, DAT_X, DAT_W, BLK_Y, BLK_H
            int[] layout = { 22, 220, 247, 520, 137, _SingleLineInfoHeight };

            string unitInfo = LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ": " + data.SerialNumber;
            // The serial line spans both columns: 220 + 520 = 740 pixels from x 22.
            g.DrawString(unitInfo, ar_cal_bol, Brushes.Black, new Rectangle(layout[LAB_X], layout[BLK_Y], layout[LAB_W] + layout[DAT_W], 20), Align_Near);
            layout[BLK_Y] += _UnitInfoBlockSpacing + _WhitespaceHeight;

            foreach (string[] row in rows)
            {
                // Labels are right-aligned in x 22 to 242, and values start at 247, leaving a
                // 5-pixel gap.
                g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation(row[0], row[1]) + ":", ar_8_bol, Brushes.Black, new Rectangle(layout[LAB_X], layout[BLK_Y], layout[LAB_W], layout[BLK_H]), Align_Far);
                g.DrawString(row[2] ?? "-", ar_8_reg, Brushes.Black, new Rectangle(layout[DAT_X], layout[BLK_Y], layout[DAT_W], layout[BLK_H]), Align_Near);
                layout[BLK_Y] += _RecordLineHeight;
            }
            layout[BLK_Y] += _WhitespaceHeight;

            // The graph, then the map, each over the full print width while the page has room.
            if (GraphImageByteArray != null)
            {
                // Image.FromStream needs its stream open while the image is in use, so both are
                // kept in the same using scope.
                using (MemoryStream ms = new MemoryStream(GraphImageByteArray))
                using (Image graph = Image.FromStream(ms))
                {
                    // The graph spans 760 pixels from x 22, with its height taken from the
                    // returned rectangle.
                    Rectangle rect = GetRectAspectRatioW(new Point(layout[LAB_X], layout[BLK_Y]), (double)graph.Height / graph.Width, 760);
                    g.DrawImage(graph, rect);
                    layout[BLK_Y] += rect.Height + _WhitespaceHeight;
                }
            }
            // The map is drawn only when the rows and graph end above y 1000, and it may fill down
            // to y 1060.
            if (GMapImage != null && layout[BLK_Y] < 1000)
            {
                Rectangle rect = new Rectangle(layout[LAB_X], layout[BLK_Y], 760, 1060 - layout[BLK_Y]);
                // The map keeps its aspect ratio inside the box and is centred across it. For
                // example, an 800x600 map at y 500 gets a box 560 high. Its width is 800/600 × 560
                // = 746 after truncation, below 760, so x = 22 + (760 − 746)/2 = 29 and the height
                // stays min(560, 760 × 0.75) = 560.
                g.DrawImage(GMapImage, GetRectAspectRatioH(new Point(rect.X + (rect.Width - (int)Math.Min(rect.Width, (double)GMapImage.Width / GMapImage.Height * rect.Height)) / 2, rect.Y), (double)GMapImage.Width / GMapImage.Height, Math.Min(rect.Height, rect.Width * (double)GMapImage.Height / GMapImage.Width)));
            }

            if (data.WeldImagesList != null && data.WeldImagesList.Count > 0)
            {
                // _PageCount is reset to 0 here, so photo indexing restarts at the first photo.
                _IsPrintingRecordPhotos = true;
                _PageCount = 0;
                _PrintHasMorePages = true;
            }
        }

        /// <summary>
        /// Draws the next page of record photos (four per page) when photo pages are armed, and
        /// returns true; otherwise returns false and the caller draws the details page.
        /// </summary>
        private bool _PageLayout_RecordPhotos(Graphics g, IList<string> images)
        {
            // When photos are not armed, or there is no list, false sends the caller on to the
            // details page.
            if (!_IsPrintingRecordPhotos || images == null) return false;

            _CurrentPage++;
            HeaderFooter(g);
            // Null paths are dropped first, so _PageCount counts only the photos that are drawn.
            List<string> files = images.Where(f => f != null).ToList();
            // Each cell is 370 wide and (923/2) − 10 = 451 high, in a 2x2 grid with 20-pixel gaps.
            int w = 760 / 2 - 10;
            int h = (1060 - 137) / 2 - 10;
            // pos_col is a field, and after the loop it holds the number of photos drawn on this
            // page.
            for (pos_col = 0; pos_col < 4 && _PageCount + pos_col < files.Count; pos_col++)
            {
                // Columns start at x 22 or 412, and rows start at y 137 or 608.
                DrawImageOnPaper(g, files[_PageCount + pos_col], new Rectangle(22 + (pos_col % 2) * (w + 20), 137 + (pos_col / 2) * (h + 20), w, h));
            }
            _PageCount += pos_col;
            pagesleft = files.Count - _PageCount;
            // With 6 photos, the first photo page draws 4 and leaves 2. The next draws 2, leaves 0
            // and clears both flags, so the following call draws a details page again.
            _PrintHasMorePages = _IsPrintingRecordPhotos = pagesleft > 0;
            return true;
        }

        #endregion

        #region Image overlay

        /// <summary>
        /// Writes a copy of a record photo with the record's serial number, weld number, date/time
        /// and position printed across its foot into TEMP_FOLDER, and returns that copy's path.
        /// </summary>
        public string PrepareImageWithOverlay(string imageLocation, IDataViewModel currentDataViewModel)
        {
            dynamic data = ((dynamic)currentDataViewModel).DataModel;
            string overlay = data.SerialNumber + " - " + data.WeldNumber.ToString() + "   " + data.WeldDateTime.ToString();
            // The position is appended only when HasGPS is true, after three spaces, as "latitude,
            // longitude".
            if (data.HasGPS) overlay += "   " + data.Latitude + ", " + data.Longitude;

            // The GUID in "N" form makes every copy's name unique, so earlier copies of the same
            // photo are never overwritten.
            string overlayFile = Path.Combine(Globals.TEMP_FOLDER, Path.GetFileNameWithoutExtension(imageLocation) + "_Overlay_" + Guid.NewGuid().ToString("N") + ".jpg");
            using (Bitmap image = new Bitmap(imageLocation))
            using (Bitmap copy = new Bitmap(image.Width, image.Height))
            {
                using (Graphics g = Graphics.FromImage(copy))
                {
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                    // The text height scales with the photo, with a floor of 8 pixels. For
                    // example, a photo 900 high gets 30-pixel text on a 48-pixel bar.
                    float fontSize = Math.Max(8f, image.Height / 30f);
                    using (Font font = new Font("Arial", fontSize, FontStyle.Bold, GraphicsUnit.Pixel))
                    using (Brush back = new SolidBrush(Color.FromArgb(128, Color.Black)))
                    {
                        float barHeight = fontSize * 1.6f;
                        g.FillRectangle(back, 0, image.Height - barHeight, image.Width, barHeight);
                        // The text is inset half a font size from the left and a quarter from the
                        // bar's top, which for 30-pixel text is 15 and 7.5 pixels.
                        g.DrawString(overlay, font, Brushes.White, new RectangleF(fontSize / 2, image.Height - barHeight + fontSize / 4, image.Width - fontSize, barHeight));
                    }
                }
                // The source file stays open until the using block ends, and the copy is written
                // as JPEG to the new path.
                copy.Save(overlayFile, ImageFormat.Jpeg);
            }
            return overlayFile;
        }

        #endregion
    }
}
