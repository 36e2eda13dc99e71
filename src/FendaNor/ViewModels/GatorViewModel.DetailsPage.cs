/*
 * Lays out one A4 page of a butt fusion joint report on each call, and uses the instance flags
 * _IsPrintingJointPhotos, _IsPrintingJointLocMap and _PrintHasMorePages to choose which page this
 * call draws. When neither the photo flag nor the map flag is set together with
 * _PrintHasMorePages, it draws the details page from fixed coordinates. It then sets those flags
 * from HasWeldImages and HasGPS so that the following calls draw a photo page, a location map
 * page, or both. Maps are captured by briefly resizing and re-zooming the shared GMap control,
 * rendering it into a bitmap, and then restoring it. _PrintHasMorePages is the value this method
 * leaves to say whether another page follows.
 */
using FendaNor.Common;
using FendaNor.Model;
using GMap.NET;
using GMap.NET.WindowsForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Image = System.Drawing.Image;

namespace FendaNor.ViewModels
{
    public partial class GatorViewModel : BaseViewModel, IGatorViewModel, IWindow
    {
        /// <summary>
        /// The branches are tested in a fixed order: photos, then the map, then the details page.
        /// Each of the first two returns early, so one call draws exactly one kind of page. Because
        /// the photo branch comes first, photos are drawn before a separate map page.
        /// </summary>
        private void _PageLayout_Details(Graphics g)
        {
            // GatorData is read once, so every section of the page is drawn from the same object
            // reference.
            GatorDataModel thisGD = GatorData;
            // The counter is incremented on every call, so photo and map pages are counted as well
            // as the details page.
            _CurrentPage++;

            // For now: hardcode this, as we're always on an A4 sheet (hardware coordinates)

            // Handle printing the joint photos on separate pages
            if (_IsPrintingJointPhotos && _PrintHasMorePages)
            {

                // Only the one-to-four photo cases set this to true. When it is true, the map is
                // drawn under the photos on this page instead of on a page of its own.
                bool jointPhotosWithinPage = false;
                int jointPhotosY = 0;
                int jointPhotosX = Globals.A4PORTRAIT_LEFT_MARGIN;
                int jointPhotosWidth = Globals.A4PORTRAIT_PRINT_WIDTH;
                int jointPhotosHeight = Globals.A4PORTRAIT_PRINT_HEIGHT;

                // The photo area starts 50 units below the top margin and spans the full printable
                // A4 width and height.
                jointPhotosY = Globals.A4PORTRAIT_TOP_MARGIN + 50;
                jointPhotosX = Globals.A4PORTRAIT_LEFT_MARGIN;
                jointPhotosWidth = Globals.A4PORTRAIT_PRINT_WIDTH;
                jointPhotosHeight = Globals.A4PORTRAIT_PRINT_HEIGHT;

                HeaderFooter(g, false);

                // The photo count picks a fixed layout: one photo on the top half, two side by
                // side, a two-by-two grid for three or four, and up to four rows for five or more.
                int images = thisGD.WeldImagesList.Count();
                // If we're printing on A4 we could fit all images two-per-page horizontally (at least for default aspect ratios)
                switch (images)
                {
                    // In all of these instances, all images will fit on one page in total and we come to the end
                    case 1:
                        jointPhotosWithinPage = true;
                        // A single photo takes the full width and the top half of the area, which
                        // leaves the lower half for the map.
                        DrawImageOnPaper(g, thisGD.WeldImagesList[0], new Rectangle(jointPhotosX, jointPhotosY, jointPhotosWidth, jointPhotosHeight / 2));
                        break;
                    case 2:
                        jointPhotosWithinPage = true;
                        // Each half is W/2-10 wide and the right photo starts at x+W/2+10, so the
                        // gap between them is 20. For example, with W=700 both photos are 340 wide
                        // and the second starts 360 to the right.
                        DrawImageOnPaper(g, thisGD.WeldImagesList[0], new Rectangle(jointPhotosX, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 2));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[1], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 2));
                        break;
                    case 3:
                        jointPhotosWithinPage = true;
                        // Cells are H/4-10 high and the second row starts at y+H/4+10, so the grid
                        // ends at y+H/2. Three photos leave the bottom-right cell empty.
                        DrawImageOnPaper(g, thisGD.WeldImagesList[0], new Rectangle(jointPhotosX, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[1], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[2], new Rectangle(jointPhotosX, jointPhotosY + jointPhotosHeight / 4 + 10, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        break;
                    case 4:
                        jointPhotosWithinPage = true;
                        DrawImageOnPaper(g, thisGD.WeldImagesList[0], new Rectangle(jointPhotosX, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[1], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[2], new Rectangle(jointPhotosX, jointPhotosY + jointPhotosHeight / 4 + 10, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[3], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY + jointPhotosHeight / 4 + 10, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        break;
                    // With no photos nothing is drawn and jointPhotosWithinPage stays false, so a
                    // GPS map goes to a page of its own.
                    case 0:
                        break;
                    // The area moves up 15 and uses four rows. The third and fourth rows sit at
                    // exactly H/4*2 and H/4*3, without the +10 offset. For example, with H=1000
                    // the rows run from y, y+260, y+500 and y+750, each 240 high. Indices 5 to 7
                    // are drawn only when the count reaches them, and no index above 7 is drawn.
                    default: // Five or more, up to eight on the page
                        jointPhotosWithinPage = false;
                        jointPhotosY = jointPhotosY - 15;
                        DrawImageOnPaper(g, thisGD.WeldImagesList[0], new Rectangle(jointPhotosX, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[1], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[2], new Rectangle(jointPhotosX, jointPhotosY + jointPhotosHeight / 4 + 10, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[3], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY + jointPhotosHeight / 4 + 10, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        DrawImageOnPaper(g, thisGD.WeldImagesList[4], new Rectangle(jointPhotosX, jointPhotosY + jointPhotosHeight / 4 * 2, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        if (images > 5)
                            DrawImageOnPaper(g, thisGD.WeldImagesList[5], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY + jointPhotosHeight / 4 * 2, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        if (images > 6)
                            DrawImageOnPaper(g, thisGD.WeldImagesList[6], new Rectangle(jointPhotosX, jointPhotosY + jointPhotosHeight / 4 * 3, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        if (images > 7)
                            DrawImageOnPaper(g, thisGD.WeldImagesList[7], new Rectangle(jointPhotosX + jointPhotosWidth / 2 + 10, jointPhotosY + jointPhotosHeight / 4 * 3, jointPhotosWidth / 2 - 10, jointPhotosHeight / 4 - 10));
                        break;
                }



                // Handle print location map on its own page too
                // If we still have the map to print, do so on the new page, 8 wide strip
                if (jointPhotosWithinPage && thisGD.HasGPS)
                {
                    // GMAP CONTROL to print image to page (as we can't rely on Prepare GPS having been clicked by the user and having an image)
                    if (this.GMap != null)
                    {
                        // The control's size and zoom are saved here so they can be put back once
                        // the capture is finished.
                        Size oldsize = GMap.Size;
                        double oldzoom = GMap.Zoom;

                        // The control is resized to the full width and H/2-50 high at zoom 15.
                        // DrawToBitmap renders the control at its current size, so the bitmap
                        // below is created to match.
                        GMap.Height = jointPhotosHeight / 2 - 50;
                        GMap.Width = jointPhotosWidth;
                        GMap.Zoom = 15;
                        // The bitmap is disposed in the finally block even if rendering or drawing
                        // throws.
                        Bitmap GATPrintMap = new Bitmap(GMap.Width, GMap.Height);
                        try
                        {
                            // Work out the aspect ration of the photo
                            double aspectRatio = (double)GMap.Height / (double)GMap.Width;

                            GMap.DrawToBitmap(GATPrintMap, new Rectangle(0, 0, GMap.Width, GMap.Height));
                            double mapWidth = jointPhotosWidth;
                            // The target box is the full width and H/2-10 high. With H=1000 the
                            // control is 450 high and the box is 490, so ratio*W gives 450, the
                            // box fits, and the shrink branch is skipped.
                            double mapHeight = jointPhotosHeight / 2.0 - 10;

                            // Ensure we don't reach the bottom
                            double newMapWidth = mapWidth;
                            double newMapHeight = aspectRatio * newMapWidth;

                            // When the scaled height would exceed the box, the height is clamped
                            // to the box and the width is reduced to keep the same ratio.
                            if (newMapHeight > mapHeight)
                            {
                                newMapHeight = mapHeight;
                                newMapWidth = newMapHeight / aspectRatio;
                            }

                            // Centre in the space available
                            int xLoc = (int)Math.Round((jointPhotosWidth - newMapWidth) / 2);
                            // The map is placed at y+H/2+10, which is 10 below the bottom of the
                            // two-by-two grid or of the single row used for one or two photos.
                            g.DrawImage((Image)(GATPrintMap), jointPhotosX + xLoc, jointPhotosY + jointPhotosHeight / 2 + 10, (int)Math.Round(newMapWidth), (int)Math.Round(newMapHeight));
                        }
                        finally
                        {
                            // release the bitmap
                            GATPrintMap.Dispose();
                        }
                        // The control is restored after the capture, so the resize and zoom
                        // changes do not persist.
                        GMap.Size = oldsize;
                        GMap.Zoom = oldzoom;
                    }
                    // The photos and the map both fit on this page, so printing ends and the map
                    // flag is cleared.
                    _PrintHasMorePages = false;
                    _IsPrintingJointLocMap = false;
                }
                else
                {
                    // Keep printing location map as there's too many images to fit in one page anyway
                    _PrintHasMorePages = _IsPrintingJointLocMap = thisGD.HasGPS;
                }

                // The photo flag is cleared in every case, so the next call skips this branch.
                // With zero or five or more photos, the else branch sets both _PrintHasMorePages
                // and _IsPrintingJointLocMap to HasGPS, so the next call draws the map page when
                // GPS data exists.
                _IsPrintingJointPhotos = false;

                // Returning here stops the details page from being drawn over the photo page.
                return;
            }

            #region Handle print location map on its own page too

            // If we still have the map to print, do so on the new page, 8 wide strip
            if (_IsPrintingJointLocMap && _PrintHasMorePages)
            {
                // Config
                int plMapY = 0;
                // This page uses the same top offset and left margin as the photo page.
                int plMapX = 0;
                int plMapWidth = 0;

                plMapY = Globals.A4PORTRAIT_TOP_MARGIN + 50;
                plMapX = Globals.A4PORTRAIT_LEFT_MARGIN;
                plMapWidth = Globals.A4PORTRAIT_PRINT_WIDTH;

                // Header/Footer Bars
                HeaderFooter(g, false);

                // GMAP CONTROL to print image to page (as we can't rely on Prepare GPS having been clicked by the user and having an image)
                if (this.GMap != null)
                {
                    Size oldsize = GMap.Size;
                    double oldzoom = GMap.Zoom;

                    // The control is made square, one full print width on each side.
                    GMap.Height = plMapWidth;
                    GMap.Width = plMapWidth;
                    GMap.Zoom = 15;

                    // The bitmap is sized from the control after the resize, so the capture covers
                    // the whole square.
                    Bitmap gatprintmap = new Bitmap(Convert.ToInt32(GMap.Width), Convert.ToInt32(GMap.Height));
                    try
                    {
                        GMap.DrawToBitmap(gatprintmap, new Rectangle(0, 0, GMap.Width, GMap.Height));
                        // The bitmap is drawn at its own pixel size without scaling, 100 below the
                        // top of the map area.
                        g.DrawImage((Image)(gatprintmap), plMapX, plMapY + 100, gatprintmap.Width, gatprintmap.Height);
                    }
                    finally
                    {
                        // release the bitmap
                        gatprintmap.Dispose();
                    }
                    // The control's original size and zoom are put back.
                    GMap.Size = oldsize;
                    GMap.Zoom = oldzoom;
                }

                // The map page is the last page, so both flags are cleared.
                _IsPrintingJointLocMap = false;
                _PrintHasMorePages = false;

                return;
            }

            #endregion

            // This is cleared first and set back to true at the end only when photos or a GPS map
            // still need pages.
            _PrintHasMorePages = false;

            // Header/Footer Bars
            HeaderFooter(g, false);

            // Align Rules
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;
            Align_Near.Alignment = StringAlignment.Near;

            #region Control Values
            // This is the width of the centred status lines and separators. They are placed at x =
            // 400 - divider/2 = 100, or 110 for the separators.
            int divider = 600;

            // Despite their names, these values are used as the top y of the upper, centre and
            // lower blocks (190, 320, 490). col_3_width also places the separator at 470 and the
            // lower status line.
            int col_1_width = 190;
            int col_2_width = 320;
            int col_3_width = 490;

            // print_width is used as the top y of the drag table (750). param_top is the top y of
            // the parameter table (800).
            int print_width = 750;
            int param_top = 800;

            // These are the heights of the text boxes for each block and table. The same heights
            // are used to clip the multi-line strings.
            int upper_height = 60;
            int centre_height = 150;
            int lower_height = 170;
            int drag_height = 40;
            int param_height = 320;

            // Upper
            int[] upperLeft = { 0, 220, 220, 230, col_1_width, upper_height };
            // Each array holds {label x, label width, value x, value width, top, height}. Labels
            // are right-aligned in the first column and values start at the second x. For example,
            // upperLeft puts labels in 0 to 220 and values in 220 to 450, at y 190 with a height
            // of 60.
            int[] upperRight = { 400, 210, 610, 210, col_1_width, upper_height };
            // Centre
            int[] centreLeft = { 0, 220, 220, 210, col_2_width, centre_height };
            int[] centreRight = { 380, 230, 610, 210, col_2_width, centre_height };
            // Lower
            int[] lowerLeft = { 10, 210, 220, 210, col_3_width, lower_height };
            int[] lowerRight = { 400, 210, 610, 210, col_3_width, lower_height };
            // These eight-entry arrays hold {label x, label width, first value x, width, second
            // value x, width, top, height}. Units are drawn at 450+100+10 = 560 in a box 100 wide.
            int[] dragTable = { 0, 350, 350, 100, 450, 100, print_width, drag_height };
            int[] paramTable = { 0, 350, 350, 100, 450, 100, param_top, param_height };

            #endregion

            #region Title

            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LButtFusionJointDetails", "Butt Fusion Joint Details"), new Font("Lucia Sans", 24, FontStyle.Regular), Brushes.Black, new Rectangle(22, 140, 773, 55), Align_Centre);

            #endregion

            #region Upper Info

            // Label lists and value lists are built row for row. Each entry ends in "\n" and they
            // are joined with "", so the nth label lands on the same line as the nth value. The
            // Service Due row is added to all four lists under the same condition.
            List<string> infoheadings = new List<string>();
            List<string> info = new List<string>();
            infoheadings.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ":\n");
            infoheadings.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LPlantNumber", "Plant Number") + ":\n");
            infoheadings.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LOwner", "Owner") + ":\n");
            if (thisGD.ServiceDueJoint != 0)
            {
                infoheadings.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueJoint", "Service Due Joint") + ":\n");
            }

            g.DrawString(string.Join("", infoheadings.ToArray()), ar_8_bol, Brushes.Black, new Rectangle(upperLeft[0], upperLeft[4], upperLeft[1], upperLeft[5]), Align_Far);
            // The right block's third row is blank, so Service Due Date falls on the fourth line,
            // level with Service Due Joint on the left.
            info.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LOperatingVoltage", "Operating Voltage") + ":\n");
            info.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LSoftwareVersion", "Software Version") + ":\n");
            info.Add("\n");
            if (thisGD.ServiceDueJoint != 0)
            {
                info.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueDate", "Service Due Date") + ":\n");
            }

            g.DrawString(string.Join("", info.ToArray()), ar_8_bol, Brushes.Black, new Rectangle(upperRight[0], upperRight[4], upperRight[1], upperRight[5]), Align_Far);

            List<string> inforegular = new List<string>();
            List<string> inforegular2 = new List<string>();
            inforegular.Add(thisGD.SerialNumber + "\n");
            inforegular.Add(thisGD.PlantNumber + "\n");
            inforegular.Add(thisGD.PropertyOf + "\n");
            if (thisGD.ServiceDueJoint != 0)
            {
                // The last optional value has no trailing newline because it is the final line of
                // the block.
                inforegular.Add(thisGD.ServiceDueJoint.ToString());
            }

            g.DrawString(string.Join("", inforegular.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(upperLeft[2], upperLeft[4], upperLeft[3], upperLeft[5]));
            inforegular2.Add(thisGD.Voltage + "\n");
            inforegular2.Add(thisGD.SoftwareVersion + "\n");
            inforegular2.Add("\n");
            if (thisGD.ServiceDueJoint != 0)
            {
                inforegular2.Add(thisGD.ServiceDueDate);
            }
            g.DrawString(string.Join("", inforegular2.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(upperRight[2], upperRight[4], upperRight[3], upperRight[5]));

            #endregion

            #region Centre Info

            // The status heading is centred across the page, 20 above the status icon line.
            g.DrawString($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LJointStatus", "Joint Status")}: {thisGD.JointStatus}", new Font("Arial", 16, FontStyle.Regular), Brushes.Black, new Rectangle(22, 260, 773, 30), Align_Centre);

            // Final Bead OK always appears, with a tick box or an empty box. The other flags
            // appear only when true. Items are joined with " | " on a single line.
            List<string> _StatusIconsAndLabel = new List<string>();
            if (thisGD.FinalBeadOK)
                _StatusIconsAndLabel.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LFinalBeadOK", "Final Bead OK")} {tickBox}");
            else
                _StatusIconsAndLabel.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LFinalBeadOK", "Final Bead OK")} {emptyBox}");

            if (thisGD.PowerFail)
                _StatusIconsAndLabel.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LPowerFailed", "Power Failed")} {tickBox}");
            if (thisGD.DummyJoint)
                _StatusIconsAndLabel.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LDummyJoint", "Dummy Joint")} {tickBox}");
            if (thisGD.ISOTraceability)
                _StatusIconsAndLabel.Add($"ISO12176 {tickBox}");
            if (thisGD.HasUpdatedGPS)
                _StatusIconsAndLabel.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LGPSDataUpdated", "GPS Data Updated")} {tickBox}");

            // The status line is drawn in a box 600 wide from x=100, at y=290 and 12 high, with
            // its contents centred.
            g.DrawString(string.Join(" | ", _StatusIconsAndLabel.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(400 - divider / 2, 290, divider, 12), Align_Centre);

            // string_left holds the labels and string_right the values for the centre-left block.
            // Because of the "\n" join, each "\n" entry adds two blank lines. For example, "Joint
            // Date/Time:" is followed by two empty lines before "Project:", in both lists alike.
            List<string> string_left = new List<string>();
            List<string> string_right = new List<string>();
            List<string> string_Right_Label = new List<string>();
            List<string> string_Left_Label = new List<string>();
            string_left.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint Number")}:");
            string_right.Add(thisGD.WeldNumber.ToString());
            string_left.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LJointDate", "Joint Date/Time")}:");
            string_right.Add(thisGD.WeldDateTime);

            string_left.Add("\n");
            string_right.Add("\n");

            string_left.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LProject", "Project")}:");
            string_right.Add(thisGD.Project);

            string_left.Add("\n");
            string_right.Add("\n");

            string_left.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LLatitude", "Latitude")}:");
            string_right.Add(thisGD.Latitude);

            string_left.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LLongitude", "Longitude")}:");
            string_right.Add(thisGD.Longitude);

            g.DrawString(string.Join("\n", string_left.ToArray()), ar_8_bol, Brushes.Black, new Rectangle(centreLeft[0], centreLeft[4], centreLeft[1], centreLeft[5]), Align_Far);
            g.DrawString(string.Join("\n", string_right.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(centreLeft[2], centreLeft[4], centreLeft[3], centreLeft[5]));

            // In the code, string_Right_Label holds the labels, drawn right-aligned in the
            // centreRight label column, and string_Left_Label holds the matching values. Both are
            // always appended together.
            string_Right_Label.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "Operator")}:");
            string_Left_Label.Add(thisGD.Operator);
            string_Right_Label.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation", "Location")}:");
            string_Left_Label.Add(thisGD.Location);

            string_Right_Label.Add("\n");
            string_Left_Label.Add("\n");

            string_Right_Label.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo", "Project Joint Number")}:");
            string_Left_Label.Add(thisGD.ProjectJointNumber);

            string_Right_Label.Add("\n");
            string_Left_Label.Add("\n");

            // Each optional field adds its label and its value only when the value is neither null
            // nor empty, so the two columns keep the same line count.
            if (thisGD.Optional1 != null && thisGD.Optional1 != "")
            {
                string_Right_Label.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional1", "Optional 1")}:");
                string_Left_Label.Add(thisGD.Optional1);
            }

            if (thisGD.Optional2 != null && thisGD.Optional2 != "")
            {
                string_Right_Label.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional2", "Optional 2")}:");
                string_Left_Label.Add(thisGD.Optional2);
            }

            if (thisGD.Optional3 != null && thisGD.Optional3 != "")
            {
                string_Right_Label.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional3", "Optional 3")}:");
                string_Left_Label.Add(thisGD.Optional3);
            }

            g.DrawString(string.Join("\n", string_Right_Label), ar_8_bol, Brushes.Black, new Rectangle(centreRight[0], centreRight[4], centreRight[1], centreRight[5]), Align_Far);
            g.DrawString(string.Join("\n", string_Left_Label), ar_8_reg, Brushes.Black, new Rectangle(centreRight[2], centreRight[4], centreRight[3], centreRight[5]));

            // A 1-high separator is drawn with a 2-wide pen at x=110 and y=470, 600 wide, just
            // above the lower block that starts at 490.
            g.DrawRectangle(new Pen(Brushes.LightGray, 2), 410 - divider / 2, col_3_width - 20, divider, 1);

            #endregion

            #region Lower Info

            // The lower block has two label/value column pairs. The left pair holds the welding
            // standard and pipe properties, and the right pair holds the chassis type and, under
            // ISO traceability, component and length.
            List<string> _ParameterHeadings = new List<string>();
            List<string> _ParameterHeadings2 = new List<string>();
            List<string> _Values = new List<string>();
            List<string> _Values2 = new List<string>();

            _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStandard", "Welding Standard")}:");
            _Values.Add(thisGD.WeldingStandard);
            _ParameterHeadings2.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LChassisType", "Chassis Type")}:");
            _Values2.Add(thisGD.ChassisType);

            _ParameterHeadings.Add("\n");
            _Values.Add("\n");
            _ParameterHeadings2.Add("\n");
            _Values2.Add("\n");

            _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial", "Material")}:");
            _Values.Add(thisGD.Pipe1Material);
            _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "Diameter")}:");
            _Values.Add(thisGD.Pipe1Diameter);
            _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "SDR")}:");
            _Values.Add(thisGD.Pipe1SDR);
            _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "Colour")}:");
            _Values.Add(thisGD.Pipe1Colour);

            if (thisGD.ISOTraceability)
            {
                _ParameterHeadings2.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LComponent", "Component")}:");
                _Values2.Add(thisGD.Pipe1Component);
                _ParameterHeadings2.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LLength", "Length")}:");
                _Values2.Add(thisGD.Pipe1Length.ToString());
                _ParameterHeadings.Add("\n");
                _Values.Add("\n");

                _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial", "Material")}:");
                _Values.Add(thisGD.Pipe2Material);
                _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "Diameter")}:");
                _Values.Add(thisGD.Pipe2Diameter);
                _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "SDR")}:");
                _Values.Add(thisGD.Pipe2SDR);
                _ParameterHeadings.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "Colour")}:");
                _Values.Add(thisGD.Pipe2Colour);

                // Joined with "\n", this single entry adds four empty lines (5 to 8). That is what
                // lines Component 2 up with Material 2.
                _ParameterHeadings2.Add("\n\n\n");
                _Values2.Add("\n\n\n");

                _ParameterHeadings2.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LComponent", "Component")}:");
                _Values2.Add(thisGD.Pipe2Component);
                _ParameterHeadings2.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LLength", "Length")}:");
                _Values2.Add(thisGD.Pipe2Length.ToString());

                // The pipe captions sit at x=370, 30 left of the right label column, at y 530 and
                // 610, near the start of each pipe's rows.
                g.DrawString("-- " + LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1", "Pipe 1") + " --", new Font("Arial", 10, FontStyle.Regular), Brushes.Black, new Rectangle(lowerRight[0] - 30, lowerRight[4] + 40, 200, 20));
                g.DrawString("-- " + LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2", "Pipe 2") + " --", new Font("Arial", 10, FontStyle.Regular), Brushes.Black, new Rectangle(lowerRight[0] - 30, (lowerRight[4] + 120), 200, 20));
            }

            g.DrawString(string.Join("\n", _ParameterHeadings.ToArray()), ar_8_bol, Brushes.Black, new Rectangle(lowerLeft[0], lowerLeft[4], lowerLeft[1], lowerLeft[5]), Align_Far);
            g.DrawString(string.Join("\n", _ParameterHeadings2.ToArray()), ar_8_bol, Brushes.Black, new Rectangle(lowerRight[0], lowerRight[4], lowerRight[1], lowerRight[5]), Align_Far);
            g.DrawString(string.Join("\n", _Values.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(lowerLeft[2], lowerLeft[4], lowerLeft[3], lowerLeft[5]));
            g.DrawString(string.Join("\n", _Values2.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(lowerRight[2], lowerRight[4], lowerRight[3], lowerRight[5]));

            #endregion

            #region Lower InfoEx

            // extraData records whether any of the three status flags produced an item for the
            // status line.
            List<string> statuses = new List<string>();
            bool extraData = false;
            int nextLine = 0;
            if (thisGD.ExtrapolatedData)
            {
                statuses.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LExtrapolatedData", "Extrapolated Data") + " " + tickBox);
                extraData = true;
            }
            if (thisGD.CoilPipe)
            {
                statuses.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LCoilPipe", "Coil Pipe") + " " + tickBox);
                extraData = true;
            }
            if (thisGD.DualPressure)
            {
                statuses.Add(LanguagesManager.LabelsProvider.GetLabelTranslation("LDualPressure", "Dual Pressure") + " " + tickBox);
                extraData = true;
            }

            // nextLine moves everything below the lower block upward: 70 when there are no pipe 2
            // rows, and 20 more when there is no status item. For example, with neither present,
            // nextLine is 90 and the drag row moves from 750 to 660.
            if (!thisGD.ISOTraceability)
                nextLine += 70;
            if (!extraData)
                nextLine += 20;

            // The status line is at 490+170+30-nextLine, which is 690-nextLine, and the separator
            // is 20 below it.
            g.DrawString(string.Join(" | ", statuses.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(400 - divider / 2, (col_3_width + lowerLeft[5] + 30) - nextLine, divider, 12), Align_Centre);

            g.DrawRectangle(new Pen(Brushes.LightGray, 2), 410 - divider / 2, (col_3_width + lowerLeft[5] + 50) - nextLine, divider, 1);

            // Column headings are drawn 20 above each table's top, aligned over the value columns
            // they name.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LPeak", "Peak"), ar_8_bol, Brushes.Black, new Rectangle(dragTable[2], dragTable[6] - 20 - nextLine, dragTable[3], 20), Align_Far);
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDynamic", "Dynamic"), ar_8_bol, Brushes.Black, new Rectangle(dragTable[4], dragTable[6] - 20 - nextLine, dragTable[5], 20), Align_Far);

            g.DrawString($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LDrag", "Drag")}:", ar_8_bol, Brushes.Black, new Rectangle(dragTable[0], dragTable[6] - nextLine, dragTable[1], dragTable[7]), Align_Far);
            // Values are right-aligned in their columns. The unit text follows at x=560,
            // left-aligned.
            g.DrawString(thisGD.PeakDrag.ToString(), ar_8_reg, Brushes.Black, new Rectangle(dragTable[2], dragTable[6] - nextLine, dragTable[3], dragTable[7]), Align_Far);
            g.DrawString(thisGD.DynamicDrag.ToString(), ar_8_reg, Brushes.Black, new Rectangle(dragTable[4], dragTable[6] - nextLine, dragTable[5], dragTable[7]), Align_Far);
            g.DrawString(unitBar, ar_8_reg, Brushes.Black, new Rectangle(dragTable[4] + dragTable[5] + 10, dragTable[6] - nextLine, dragTable[5], dragTable[7]), Align_Near);

            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget", "Target"), ar_8_bol, Brushes.Black, new Rectangle(paramTable[2], paramTable[6] - 20 - nextLine, paramTable[3], 20), Align_Far);
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved", "Achieved"), ar_8_bol, Brushes.Black, new Rectangle(paramTable[4], paramTable[6] - 20 - nextLine, paramTable[5], 20), Align_Far);

            // The four lists hold one entry per table row: heading, target, achieved and unit.
            // Every optional row appends to all four, so the lines stay level.
            List<string> _ParameterHeading = new List<string>();
            List<string> _ParameterValue = new List<string>();
            List<string> _AchievedValue = new List<string>();
            List<string> _ParameterUnit = new List<string>();

            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LHeaterTemperature", "Heater Temperature")}:");
            _ParameterValue.Add(thisGD.TargetHeaterTemperature.ToString("0.0"));
            _AchievedValue.Add(thisGD.AchievedHeaterTemperature.ToString("0.0"));
            _ParameterUnit.Add(unitDegC);
            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LDwellTime", "Dwell Time")}:");
            _ParameterValue.Add(thisGD.TargetDwellTime.ToString("0.0"));
            _AchievedValue.Add(thisGD.AchievedDwellTime.ToString("0.0"));
            _ParameterUnit.Add(unitSecs);
            // A PIT row appears only when its target is nonzero. The achieved value is not
            // checked.
            if (thisGD.TargetBeadPIT != 0)
            {
                _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPIT", "Bead PIT")}:");
                _ParameterValue.Add(thisGD.TargetBeadPIT.ToString("0.0"));
                _AchievedValue.Add(thisGD.AchievedBeadPIT.ToString("0.0"));
                _ParameterUnit.Add(unitSecs);
            }
            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPressure", "Bead Pressure")}:");
            // The target is shown with the drag prefixed, while the achieved value is shown alone.
            // For example, PeakDrag 1.5 and a target of 3 give "[ 1.5 +] 3.0".
            _ParameterValue.Add($"[ " + thisGD.PeakDrag.ToString("0.0") + $" +] {thisGD.TargetBeadPressure.ToString("0.0")}");
            _AchievedValue.Add(thisGD.AchievedBeadPressure.ToString("0.0"));
            _ParameterUnit.Add(unitBar);
            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadDistance", "Bead Distance")}:");
            _ParameterValue.Add(thisGD.TargetBeadDistance.ToString("0.0"));
            _AchievedValue.Add(thisGD.AchievedBeadDistance.ToString("0.0"));
            _ParameterUnit.Add(unitMicM);
            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakPressure", "Soak Pressure")}:");
            _ParameterValue.Add(thisGD.TargetSoakPressure.ToString("0.0"));
            _AchievedValue.Add(thisGD.AchievedSoakPressure.ToString("0.0"));
            _ParameterUnit.Add(unitBar);
            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakTime", "Soak Time")}:");
            _ParameterValue.Add(thisGD.TargetSoakTime.ToString("0.0"));
            _AchievedValue.Add(thisGD.AchievedSoakTime.ToString("0.0"));
            _ParameterUnit.Add(unitSecs);
            if (thisGD.TargetFusionPIT != 0)
            {
                _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPIT", "Fusion PIT")}:");
                _ParameterValue.Add(thisGD.TargetFusionPIT.ToString("0.0"));
                _AchievedValue.Add(thisGD.AchievedFusionPIT.ToString("0.0"));
                _ParameterUnit.Add(unitSecs);
            }
            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPressure", "Fusion Pressure")}:");
            _ParameterValue.Add($"[ " + thisGD.DynamicDrag.ToString("0.0") + $" +] {thisGD.TargetFusionPressure.ToString("0.0")}");
            _AchievedValue.Add(thisGD.AchievedFusionPressure.ToString("0.0"));
            _ParameterUnit.Add(unitBar);
            _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionTime", "Fusion Time")}:");
            _ParameterValue.Add(thisGD.TargetFusionTime.ToString("0.0"));
            _AchievedValue.Add(thisGD.AchievedFusionTime.ToString("0.0"));
            _ParameterUnit.Add(unitSecs);
            // A nonzero target cool time adds both the cool pressure row and the cool time row.
            // The secondary pair below is gated the same way.
            if (thisGD.TargetCoolTime != 0)
            {
                _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolPressure", "Cool Pressure")}:");
                _ParameterValue.Add(thisGD.TargetCoolPressure.ToString("0.0"));
                _AchievedValue.Add(thisGD.AchievedCoolPressure.ToString("0.0"));
                _ParameterUnit.Add(unitBar);
                _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolTime", "Cool Time")}:");
                _ParameterValue.Add(thisGD.TargetCoolTime.ToString("0.0"));
                _AchievedValue.Add(thisGD.AchievedCoolTime.ToString("0.0"));
                _ParameterUnit.Add(unitSecs);
            }
            if (thisGD.TargetSecondaryCoolTime != 0)
            {
                _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LSecCoolPressure", "Secondary Cool Pressure")}:");
                _ParameterValue.Add(thisGD.TargetSecondaryCoolPressure.ToString("0.0"));
                _AchievedValue.Add(thisGD.AchievedSecondaryCoolPressure.ToString("0.0"));
                _ParameterUnit.Add(unitBar);
                _ParameterHeading.Add($"{LanguagesManager.LabelsProvider.GetLabelTranslation("LSecCoolTime", "Secondary Cool Time")}:");
                _ParameterValue.Add(thisGD.TargetSecondaryCoolTime.ToString("0.0"));
                _AchievedValue.Add(thisGD.AchievedSecondaryCoolTime.ToString("0.0"));
                _ParameterUnit.Add(unitSecs);
            }

            // The table's top is 800-nextLine and its height is 320. Rows that do not fit are
            // clipped by the box.
            g.DrawString(string.Join("\n", _ParameterHeading.ToArray()), ar_8_bol, Brushes.Black, new Rectangle(paramTable[0], paramTable[6] - nextLine, paramTable[1], paramTable[7]), Align_Far);
            g.DrawString(string.Join("\n", _ParameterValue.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(paramTable[2], paramTable[6] - nextLine, paramTable[3], paramTable[7]), Align_Far);
            g.DrawString(string.Join("\n", _AchievedValue.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(paramTable[4], paramTable[6] - nextLine, paramTable[5], paramTable[7]), Align_Far);
            g.DrawString(string.Join("\n", _ParameterUnit.ToArray()), ar_8_reg, Brushes.Black, new Rectangle(paramTable[4] + paramTable[5] + 10, paramTable[6] - nextLine, paramTable[5], paramTable[7]), Align_Near);

            #endregion

            // Ensure we will do the images/map if necessary
            if (thisGD.HasWeldImages || thisGD.HasGPS)
            {
                // The next call draws photos first when there are any. The map then follows either
                // on the photo page or on a page of its own.
                _PrintHasMorePages = true;
                _IsPrintingJointPhotos = thisGD.HasWeldImages;
                _IsPrintingJointLocMap = thisGD.HasGPS;
            }
        }
    }
}
