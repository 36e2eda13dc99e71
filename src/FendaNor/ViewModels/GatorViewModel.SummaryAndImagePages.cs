/*
 * Prints two kinds of landscape page: a multi-page table summarising the filtered joint records,
 * and a single page showing one image with the current joint's data painted onto it.
 * _PageLayout_Summary draws one table page per call from the header, title, active-filter strip
 * and column grid down to as many rows from printData as fit. It resumes from _CurrentPrintRec and
 * stops early by setting _PrintHasMorePages, so the caller must keep calling it until that flag is
 * false. _PageLayout_Image is a PrintPage handler that loads the image file named by the sender's
 * DataContext, rotates and scales it to fit between header and footer, and calls
 * _ImageOverlayLayout to paint the data band onto the bitmap before drawing it.
 */
using FendaNor.Common;
using FendaNor.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace FendaNor.ViewModels
{
    public partial class GatorViewModel : global::FendaNor.Common.BaseViewModel, global::FendaNor.Common.IGatorViewModel, global::FendaNor.Common.IWindow
    {
        #region Printing

        /// <summary>
        /// Draws one page of the summary table and advances the shared _CurrentPrintRec and
        /// _CurrentPage fields, so a later call continues with the first record that did not fit;
        /// recordCount is the exclusive upper bound on the printData row index.
        /// </summary>
        void _PageLayout_Summary(Graphics g, int recordCount)
        {
            // Layout in page units: startY2 = startY1 + height1 (221 + 36 = 257) and bottomLimit =
            // startY2 + height2 (257 + 485 = 742), so rows stop at the bottom of the column boxes.
            // WS sits at 560, between P (405 + 155) and MAT, so the on-page column order differs
            // from the declaration order; JS ends at 975 + 120 = 1095, the same right edge as the
            // 1060-wide filter strip starting at 35.
            int bottomLimit = 742,
                startX = 35,   //INIT ITEM COORDS

                startY1 = 221,
                height1 = 36,

                startY2 = 257,
                height2 = 485,

                JN_startY = startX,
                JN_width = 45,

                D_startX = 80,
                D_width = 105,

                O_startX = 185,
                O_width = 110,

                L_startX = 295,
                L_width = 110,

                P_startX = 405,
                P_width = 155,

                MAT_startX = 620,
                MAT_width = 85,

                DIA_startX = 705,
                DIA_width = 70,

                SDR_startX = 775,
                SDR_width = 60,

                CLR_startX = 835,
                CLR_width = 60,

                WS_startX = 560,
                WS_width = 60,

                DJ_startX = 895,
                DJ_width = 40,

                FBW_startX = 935,
                FBW_width = 40,

                JS_startX = 975,
                JS_width = 120,

                stringHeight = 0,
                multiplier = 1;

            // The chosen fonts are kept in fields so the row measuring and the row drawing below
            // both use the same pair.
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

            // One line of the regular font, rounded up to a whole unit; e.g. a measured 9.2
            // becomes 10, and each row advances by a multiple of this.
            stringHeight = Convert.ToInt16(Math.Ceiling(Convert.ToDouble(g.MeasureString("W", _Sum_Font_Reg).Height)));
            multiplier = 1;
            // Counted once per call, before the header and footer are drawn.
            _CurrentPage++;

            #region Header&Footer

            HeaderFooter_Landscape(g);

            #endregion Header&Footer

            #region title

            //title
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSummaryOfFilteredJoints", "Summary of Filtered Joints"), new Font("Lucia Sans", 24, FontStyle.Regular), Brushes.Black, new Rectangle(22, 120, 1110, 55), Align_Centre);

            #endregion title

            #region ActiveFilters

            //FILTERS TITLE
            List<string> filters = new List<string>();
            // Filters with an empty DisplayValue are skipped so the joined string gets no extra
            // separators.
            foreach (FilterContainer f in GatorFilter.ActiveFilters.Where(f => f.DisplayValue != ""))
            {
                filters.Add(f.DisplayValue);
            }
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LActiveFilters", "Active Filters"), ar_8_bol, Brushes.Black, new Rectangle(startX, 170, 1060, 15), Align_Centre);
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(startX, 170, 1060, 15));

            //FILTERS
            g.DrawString(String.Join("    ", filters), ar_8_reg, Brushes.Black, new Rectangle(startX, 185, 1060, 15), Align_Centre);
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(startX, 185, 1060, 15));

            #endregion ActiveFilters

            //HEADINGS
            #region HEADINGS

            //H0
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint"), _Sum_Font_Bold, Brushes.Black, new Rectangle(JN_startY, startY1, JN_width, height1));
            // Each column draws a header box from startY1 and a full-height body box from startY2
            // to bottomLimit, so the grid is complete even when only a few rows fit on the page.
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(JN_startY, startY1, JN_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(JN_startY, startY2, JN_width, height2));

            //H1
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJointDate", "Joint Date/Time"), _Sum_Font_Bold, Brushes.Black, new Rectangle(D_startX, startY1, D_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(D_startX, startY1, D_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(D_startX, startY2, D_width, height2));

            //H2
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "Operator"), _Sum_Font_Bold, Brushes.Black, new Rectangle(O_startX, startY1, O_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(O_startX, startY1, O_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(O_startX, startY2, O_width, height2));

            //H3
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation", "Location"), _Sum_Font_Bold, Brushes.Black, new Rectangle(L_startX, startY1, L_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(L_startX, startY1, L_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(L_startX, startY2, L_width, height2));

            //H4
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LProject", "Project") + " - " + LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo", "Project Joint Number"), _Sum_Font_Bold, Brushes.Black, new Rectangle(P_startX, startY1, P_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(P_startX, startY1, P_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(P_startX, startY2, P_width, height2));

            //H5
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial", "Pipe Material"), _Sum_Font_Bold, Brushes.Black, new Rectangle(MAT_startX, startY1, MAT_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(MAT_startX, startY1, MAT_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(MAT_startX, startY2, MAT_width, height2));

            //H6
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "Pipe Diameter"), _Sum_Font_Bold, Brushes.Black, new Rectangle(DIA_startX, startY1, DIA_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(DIA_startX, startY1, DIA_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(DIA_startX, startY2, DIA_width, height2));

            //H7
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "SDR"), _Sum_Font_Bold, Brushes.Black, new Rectangle(SDR_startX, startY1, SDR_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(SDR_startX, startY1, SDR_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(SDR_startX, startY2, SDR_width, height2));

            //H8
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "Pipe Colour"), _Sum_Font_Bold, Brushes.Black, new Rectangle(CLR_startX, startY1, CLR_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(CLR_startX, startY1, CLR_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(CLR_startX, startY2, CLR_width, height2));

            //H9
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStandard", "Welding Standard"), _Sum_Font_Bold, Brushes.Black, new Rectangle(WS_startX, startY1, WS_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(WS_startX, startY1, WS_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(WS_startX, startY2, WS_width, height2));

            //H10
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDummyJoint", "Dummy Joint"), _Sum_Font_Bold, Brushes.Black, new Rectangle(DJ_startX, startY1, DJ_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(DJ_startX, startY1, DJ_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(DJ_startX, startY2, DJ_width, height2));

            //H11
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LFinalBeadOK", "Final Bead OK"), _Sum_Font_Bold, Brushes.Black, new Rectangle(FBW_startX, startY1, FBW_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(FBW_startX, startY1, FBW_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(FBW_startX, startY2, FBW_width, height2));

            //H13
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJointStatus", "Joint Status"), _Sum_Font_Bold, Brushes.Black, new Rectangle(JS_startX, startY1, JS_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(JS_startX, startY1, JS_width, height1));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(JS_startX, startY2, JS_width, height2));

            #endregion HEADINGS

            //RECS

            int i = startY2;
            // Draws rows until the records run out or the next row would pass bottomLimit; if the
            // loop runs zero times, _PrintHasMorePages keeps whatever value it already had.
            while (_CurrentPrintRec < recordCount)
            {

                DataRow row = printData.Rows[_CurrentPrintRec];
                // Reset per row so one tall row does not enlarge the rows after it.
                multiplier = 1;

                // The running multiplier is threaded through six GetRowSpaceMultiplier calls, each
                // given a text, its measured width and its column width, so the row height is
                // decided only by these wrapping columns; date, diameter, SDR, colour and the tick
                // columns are not measured. The project text is measured as "Project - Number" but
                // drawn below as two lines.
                multiplier = GetRowSpaceMultiplier(row["Operator"].ToString(), g.MeasureString(row["Operator"].ToString(), _Sum_Font_Reg).Width, O_width, multiplier);
                multiplier = GetRowSpaceMultiplier(row["Location"].ToString(), g.MeasureString(row["Location"].ToString(), _Sum_Font_Reg).Width, L_width, multiplier);
                multiplier = GetRowSpaceMultiplier(row["Project"].ToString() + " - " + row["ProjectJointNumber"].ToString(), g.MeasureString(row["Project"].ToString() + " - " + row["ProjectJointNumber"].ToString(), _Sum_Font_Reg).Width, P_width, multiplier);
                multiplier = GetRowSpaceMultiplier(row["Pipe1Material"].ToString(), g.MeasureString(row["Pipe1Material"].ToString(), _Sum_Font_Reg).Width, MAT_width, multiplier);
                multiplier = GetRowSpaceMultiplier(row["WeldingStandard"].ToString(), g.MeasureString(row["WeldingStandard"].ToString(), _Sum_Font_Reg).Width, WS_width, multiplier);
                multiplier = GetRowSpaceMultiplier(row["JointStatus"].ToString(), g.MeasureString(row["JointStatus"].ToString(), _Sum_Font_Reg).Width, JS_width, multiplier);

                // Check if there is enough space on page for next row
                if (i + stringHeight * multiplier > bottomLimit)
                {
                    // _CurrentPrintRec is not advanced, so this same row is the first one drawn on
                    // the next page.
                    _PrintHasMorePages = true;
                    return;
                }
                else
                {
                    _PrintHasMorePages = false;
                }

                //ID's
                g.DrawString(row["SerialNumber"].ToString(), new Font("Arial", 5, FontStyle.Regular), Brushes.Black, new Rectangle((JN_startY), i, JN_width, height2));
                g.DrawString("\n" + row["WeldNumber"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle((JN_startY), i, JN_width, height2));
                g.DrawString(row["WeldDateTime"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(D_startX, i, D_width, height2));
                string idData = row["Operator"].ToString();
                g.DrawString(idData, _Sum_Font_Reg, Brushes.Black, new Rectangle(O_startX, i, O_width, height2));
                string locData = row["Location"].ToString();
                g.DrawString(locData, _Sum_Font_Reg, Brushes.Black, new Rectangle(L_startX, i, L_width, height2));
                List<string> projData = new List<string>();
                // Empty project parts are left out so the cell has no blank line.
                if (row["Project"].ToString() != "") projData.Add(row["Project"].ToString());
                if (row["ProjectJointNumber"].ToString() != "") projData.Add(row["ProjectJointNumber"].ToString());
                g.DrawString(String.Join("\n", projData), _Sum_Font_Reg, Brushes.Black, new Rectangle(P_startX, i, P_width, height2));
                string matData = row["Pipe1Material"].ToString();
                g.DrawString(matData, _Sum_Font_Reg, Brushes.Black, new Rectangle(MAT_startX, i, MAT_width, height2));
                g.DrawString(row["Pipe1ActualDiameter"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(DIA_startX, i, DIA_width, height2));
                g.DrawString(row["Pipe1ActualSDR"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(SDR_startX, i, SDR_width, height2));
                string colData = row["Pipe1Colour"].ToString();
                g.DrawString(colData, _Sum_Font_Reg, Brushes.Black, new Rectangle(CLR_startX, i, CLR_width, height2));
                string wsData = row["WeldingStandard"].ToString();
                g.DrawString(wsData, _Sum_Font_Reg, Brushes.Black, new Rectangle(WS_startX, i, WS_width, height2));
                // The tick is shown only when the field's text is exactly "1"; any other value,
                // including an empty one, leaves the cell blank.
                string djData = (row["DummyJoint"].ToString() == "1") ? tickBox : "";
                g.DrawString(djData, _Sum_Font_Reg, Brushes.Black, new Rectangle(DJ_startX, i, DJ_width, height2));
                string fbwData = (row["FinalBeadOK"].ToString() == "1") ? tickBox : "";
                g.DrawString(fbwData, _Sum_Font_Reg, Brushes.Black, new Rectangle(FBW_startX, i, FBW_width, height2));
                string jsData = row["JointStatus"].ToString();
                // This cell is height1 (36) tall rather than height2, and DrawString clips to its
                // layout rectangle, so status text past that height is not drawn.
                g.DrawString(jsData, _Sum_Font_Reg, Brushes.Black, new Rectangle(JS_startX, i, JS_width, height1));

                // Moves down by the row's height in lines, e.g. 10 × 2 = 20 units for a row that
                // wraps to two lines.
                i += stringHeight * multiplier;
                _CurrentPrintRec++;
            }
        }

        /// <summary>
        /// Prints a single page: e.HasMorePages is never set, so it stays false, and the page
        /// number is fixed at 1.
        /// </summary>
        void _PageLayout_Image(object sender, PrintPageEventArgs e)
        {
            _CurrentPage = 1;

            #region Header&Footer

            HeaderFooter_Landscape(e.Graphics);

            #endregion Header&Footer

            // The sender must be a PrintDocumentEx whose DataContext is an image file path;
            // Image.FromFile keeps the file open until the Dispose at the end.
            Image img = Image.FromFile((sender as PrintDocumentEx).DataContext as string);

            //Calculate imagebounds
            int overlayH = 207;
            // The usable area starts at y = 137 below the header and is overlayH (207) shorter
            // than the page, leaving room for header and footer.
            Rectangle imgOnPageBounds = new Rectangle(0, 137, e.PageBounds.Width, e.PageBounds.Height - overlayH);
            // Only portrait images taller than the area are rotated to landscape; RotateFlip swaps
            // Width and Height, which is why the aspect ratio is computed afterwards.
            if (img.Height > img.Width && img.Height > imgOnPageBounds.Height)
            {
                img.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }

            //Center Image
            double aspectRatio = (double)img.Height / img.Width;
            // First fits the image to the full page width using height/width; if that is taller
            // than the area, the fit is redone against the area height using the inverse
            // width/height ratio.
            Rectangle newBounds = GetRectAspectRatioW(new Point(0, 137), aspectRatio, e.PageBounds.Width);
            if (newBounds.Height > imgOnPageBounds.Height)
            {
                double aspectRatio2 = (double)img.Width / img.Height;
                newBounds = GetRectAspectRatioH(new Point(0, 137), aspectRatio2, imgOnPageBounds.Height);
            }

            // Centres within the area; e.g. area 1100 × 643 and bounds 964 × 643 give i_X = 68 and
            // i_Y = 0 + 137.
            int i_X = (int)Math.Round((imgOnPageBounds.Width - newBounds.Width) / 2d);
            int i_Y = (int)Math.Round((imgOnPageBounds.Height - newBounds.Height) / 2d) + 137;

            // The overlay is painted onto the bitmap itself, in image pixels, before scaling, so
            // it shrinks or grows with the image; Graphics.FromImage throws for
            // indexed-pixel-format images.
            _ImageOverlayLayout(Graphics.FromImage(img), img.Width, img.Height);

            // The bitmap is stretched into the computed rectangle, which also applies the scaling.
            e.Graphics.DrawImage(img, new Rectangle(i_X, i_Y, newBounds.Width, newBounds.Height));
            img.Dispose();
        }



        /// <summary>
        /// Darkens the bottom part of the image and writes the current GatorData fields there as
        /// four text blocks, two columns of labels each paired with a column of values.
        /// </summary>
        void _ImageOverlayLayout(Graphics g, int imgW, int imgH)
        {
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            // Align_Far is a shared field, so this Far alignment also holds for any later use of
            // it.
            Align_Far.Alignment = StringAlignment.Far;

            //Draw overlay info.
            int overlayH = imgH / 100 * 18;
            // Sizes the font so about eight lines fill the band: overlayH / 8 is a line height in
            // pixels and * 72 / 96 turns pixels into points at 96 dpi. Example: imgH = 3000 gives
            // overlayH = 30 × 18 = 540, 540 / 8 = 67, 67 × 72 / 96 = 50 pt; images under 100
            // pixels tall give 0 here, and Font rejects a size of 0.
            int overlayFontSize = (overlayH / 8) * 72 / 96;
            Font overlayFont = new Font("Arial", overlayFontSize, FontStyle.Regular);
            // Blocks start at 0, blockW, 1.5 × blockW and 2.5 × blockW and are imgW - 3 × blockW
            // wide; e.g. imgW = 4000 gives x = 0, 1000, 1500, 2500 with width 1000, so the last
            // block ends at 3500.
            int blockW = (imgW / 4);

            int s_Y = imgH - overlayH;
            Size overlaySize = new Size(imgW - (3 * blockW), overlayH);
            Point overlayPoint0 = new Point(0, s_Y);
            Point overlayPoint1 = new Point(blockW, s_Y);
            Point overlayPoint2 = new Point((2 * blockW) - (blockW / 2), s_Y);
            Point overlayPoint3 = new Point((3 * blockW) - (blockW / 2), s_Y);
            // Black at alpha 192 of 255 across the full image width, so the photo stays faintly
            // visible behind the text.
            Brush overlayBrush = new SolidBrush(Color.FromArgb(192, 0, 0, 0));
            g.FillRectangle(overlayBrush, new Rectangle(overlayPoint0, new Size(imgW, overlayH)));
            // For ar-SA and fa-IR the layout is mirrored: labels get a leading " :" and sit in the
            // rightmost block, values are right-aligned next to them, and the second label/value
            // pair moves to the left half.
            if (Globals.UI_LANGUAGE == "ar-SA" || Globals.UI_LANGUAGE == "fa-IR")//AR
            {
                // Labels and values are matched line by line, so both strings must keep the same
                // order and line count; the "\n\n" before Joint Status in each pair keeps them
                // aligned.
                g.DrawString(" :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber", "Weld Number")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "Operator")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LProject", "Project")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo", "Project Weld Number")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation", "Location")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("", "GPS"),
                    overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint3, overlaySize));
                g.DrawString(GatorData.SerialNumber + "\n" + GatorData.WeldNumber +
                    "\n" + GatorData.Operator + "\n" + GatorData.Project + "\n" + GatorData.ProjectJointNumber + "\n" + GatorData.Location + "\n" + GatorData.Latitude + ", " + GatorData.Longitude, overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint2, overlaySize), Align_Far);
                g.DrawString(" :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStandard", "WeldingStandard")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "Diameter")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "SDR")
                    + "\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "Colour")
                    + "\n\n :" + LanguagesManager.LabelsProvider.GetLabelTranslation("LJointStatus", "Joint Status"),
                    overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint1, overlaySize));
                g.DrawString(GatorData.WeldingStandard + "\n" + GatorData.Pipe1Diameter + "\n" + GatorData.Pipe1SDR + "\n" + GatorData.Pipe1Colour + "\n\n" + GatorData.JointStatus, overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint0, overlaySize), Align_Far);
            }
            else
            {
                // Left-to-right layout: right-aligned labels in block 0 beside values in block 1,
                // then right-aligned labels in block 2 beside values in block 3.
                g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber", "Weld Number") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "Operator") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LProject", "Project") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo", "Project Weld Number") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation", "Location") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("", "GPS") + ": ",
                    overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint0, overlaySize), Align_Far);
                g.DrawString(GatorData.SerialNumber + "\n" + GatorData.WeldNumber +
                    "\n" + GatorData.Operator + "\n" + GatorData.Project + "\n" + GatorData.ProjectJointNumber + "\n" + GatorData.Location + "\n" + GatorData.Latitude + ", " + GatorData.Longitude, overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint1, overlaySize));
                g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStandard", "Welding Standard") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "Diameter") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "SDR") + ": "
                    + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "Colour") + ": "
                    + "\n\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LJointStatus", "Joint Status") + ": ",
                    overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint2, overlaySize), Align_Far);
                // The second value block follows the same blank line before JointStatus as its
                // label block, so the status lines up with its label.
                g.DrawString(GatorData.WeldingStandard + "\n" + GatorData.Pipe1Diameter + "\n" + GatorData.Pipe1SDR + "\n" + GatorData.Pipe1Colour + "\n\n" + GatorData.JointStatus, overlayFont, Brushes.LimeGreen, new Rectangle(overlayPoint3, overlaySize));
            }
        }
        #endregion Printing
    }
}
