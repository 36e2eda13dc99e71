using FendaNor.Common;
using FendaNor.Model;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Point = System.Drawing.Point;
namespace FendaNor.ViewModels
{
    public class ApplicationViewModel : FendaNor.Common.BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    {
        /// <summary>
        /// HeaderFooter_Landscape does not use this instance; it builds its own en-AU and en-GB
        /// providers on each call.
        /// </summary>
        public LabelsProvider LabelsProvider { get; set; }

        /// <summary>
        /// HasOwnerDetails gates the customer logo and the two owner text lines, and
        /// OwnerLogoSettingsPath is opened with Image.FromFile, so it must name a readable image
        /// whenever HasOwnerDetails is true.
        /// </summary>
        public FendaNor.Model.Settings AppSettings { get; set; }
        /// <summary>
        /// Selects the table layout in Details_Const: RDF gives 15 rows in three groups of five,
        /// and any other value gives 124 rows in four groups of 31.
        /// </summary>
        public FileType FileType { get; set; }

        /// <summary>
        /// Details_Const reads the Supply, OutputVolt and OutputCurr sequences from DataFile, so
        /// this must be set before the table is drawn.
        /// </summary>
        public WeldDataModel WeldData { get; set; }
        public const int DEFAULT_DELAY_BETWEEN_SHOTS = 20;

        public string CurrentYearCopyright { get; set; }

        /// <summary>
        /// draws the landscape page header and footer
        /// </summary>
        /// <param name="g"> pdf graphics</param>

        private void HeaderFooter_Landscape(System.Drawing.Graphics g)
        {
            // Details_Const sets the same two shared formats, so their alignment is correct
            // whichever method runs first.
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;

            // Both resource sets load on every call; the title always comes from the en-GB set,
            // while the address and contact lines come from the en-AU set only when the UI
            // language is en-AU.
            LabelsProvider labelAU_EN = new LabelsProvider("en-AU.resx");
            LabelsProvider labelGB_EN = new LabelsProvider("en-GB.resx");

            // The logo is read from the application's base directory; Image.FromFile throws if the
            // file is missing, which stops the whole header from drawing.
            Image png_logo_AU_GB = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModernDalrarixGroupLogoSquare300DPI.png"));
            int newWidth = 0;
            int newHeight = 0;

            var ratioXX = (double)(145) / ((double)png_logo_AU_GB.Width);
            // The logo is scaled to a fixed 92-pixel height, with its width following the aspect
            // ratio, and is then centred in a 145 by 92 box starting at x = 970. For example, a
            // 600 by 600 image gives a ratio of 0.1533, a size of 92 by 92, mx = Math.Round(72.5 -
            // 46) = 26 (banker's rounding of 26.5) and my = 0, so it is drawn at (996, 15).
            var ratio = (double)(92) / ((double)png_logo_AU_GB.Height);

            newWidth = (int)System.Math.Round(ratio * png_logo_AU_GB.Width);
            newHeight = (int)System.Math.Round(ratio * png_logo_AU_GB.Height);

            // newWidth / 2 is integer division, so an odd width loses half a pixel before
            // rounding; a width of 91 gives 72.5 - 45 = 27.5, which rounds to 28.
            int mx = (int)System.Math.Round(145.0 / 2.0 - newWidth / 2);
            int my = (int)System.Math.Round(92.0 / 2.0 - newHeight / 2);

            g.DrawImage(png_logo_AU_GB, new Rectangle(970 + mx, 15 + my, newWidth, newHeight));

            // Disposing right after drawing releases the file that Image.FromFile keeps open for
            // the image's lifetime.
            png_logo_AU_GB.Dispose();

            if (AppSettings.HasOwnerDetails)
            {
                Image customerLogo = Image.FromFile(AppSettings.OwnerLogoSettingsPath);
                int newCustomerLogoWidth = 0;
                int newCustomerLogoHeight = 0;

                var ratioCustomerLogoX = (double)(145) / ((double)customerLogo.Width); // customer logo max width
                var ratioCustomerLogoY = (double)(92) / ((double)customerLogo.Height); // customer logo max height

                // The smaller ratio wins, so the customer logo fits inside 145 by 92 on both axes.
                // For example, a 400 by 100 image gives ratios 0.3625 and 0.92 and becomes 145 by
                // 36; cmx = Math.Round(72.5 - 72) = 0 and cmy = Math.Round(46 - 18) = 28, so it is
                // drawn at (20, 43).
                if (ratioCustomerLogoX < ratioCustomerLogoY)
                {
                    newCustomerLogoWidth = (int)Math.Round(ratioCustomerLogoX * customerLogo.Width);
                    newCustomerLogoHeight = (int)Math.Round(ratioCustomerLogoX * customerLogo.Height);
                }
                else
                {
                    newCustomerLogoWidth = (int)Math.Round(ratioCustomerLogoY * customerLogo.Width);
                    newCustomerLogoHeight = (int)Math.Round(ratioCustomerLogoY * customerLogo.Height);
                }

                int cmx = (int)System.Math.Round(145.0 / 2.0 - newCustomerLogoWidth / 2);
                int cmy = (int)System.Math.Round(92.0 / 2.0 - newCustomerLogoHeight / 2);

                // The customer box sits at the left edge, x = 20, opposite the product logo box on
                // the right.
                g.DrawImage(customerLogo, new Rectangle(20 + cmx, 15 + cmy, newCustomerLogoWidth, newCustomerLogoHeight));


                customerLogo.Dispose(); // release resource
            }

            //header
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                g.DrawString(labelGB_EN.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(0, 10, 1150, 65), Align_Centre);


                // The address and contact lines sit at y = 55 and y = 70, each in a 15-pixel-tall
                // band centred across the 1150-pixel width.
                g.DrawString(labelAU_EN.GetLabelTranslation("LAddress", "Unit 1/1 Sample Street, Exampletown, WA 0000, Australia"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 55, 1150, 15), Align_Centre);
                g.DrawString(labelAU_EN.GetLabelTranslation("LWebsite_Phone_Email", "www.weldtools.example | +61(0)0 0000 0000 | sales@weldtools.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 70, 1150, 15), Align_Centre);
            }
            else
            {
                // In this branch the title and contact lines use the same heights as in the en-AU
                // branch. This leaves room above the owner lines at y = 90 and y = 102.
                g.DrawString(labelGB_EN.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(0, 10, 1150, 65), Align_Centre);

                g.DrawString(labelGB_EN.GetLabelTranslation("LAddress", "1 Sample Court, Exampletown, Sampleshire, AB1 2CD, United Kingdom"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 55, 1150, 15), Align_Centre);
                g.DrawString(labelGB_EN.GetLabelTranslation("LWebsite_Phone_Email", "www.weldtools.example | +44(0)0000 000 000 | sales@weldtools.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 70, 1150, 15), Align_Centre);
            }

            // When HasOwnerDetails is false, the band between the contact line and the rule at y =
            // 115 stays empty.
            if (AppSettings.HasOwnerDetails)
            {
                g.DrawString(AppSettings.OwnerName, new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 90, 1150, 15), Align_Centre);
                g.DrawString(AppSettings.OwnerAddress + " | " + AppSettings.OwnerContact, new Font("Lucia Sans", 6, FontStyle.Regular), Brushes.Black, new Rectangle(0, 102, 1150, 15), Align_Centre);
            }

            // The rules at y = 115 and y = 760 span x = 22 to 1110 and frame the page body between
            // header and footer.
            g.DrawLine(new Pen(Color.Gray, 1), new Point(22, 115), new Point(1110, 115));
            g.DrawLine(new Pen(Color.Gray, 1), new Point(22, 760), new Point(1110, 760));


            //footer
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                g.DrawString(labelGB_EN.GetLabelTranslation("Copyright", "Obvara Aust Pty Ltd, all rights reserved © " + DateTime.Now.Year), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(22, 770, 1125, 15));
            }
            else
            {
                g.DrawString(CurrentYearCopyright, new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(22, 770, 1125, 15));
            }
            // The timestamp uses the current culture's default DateTime format and is
            // right-aligned in a box ending at x = 1110, level with the end of the rules.
            g.DrawString(DateTime.Now.ToString(), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(910, 770, 200, 15), Align_Far);
        }
        /// <summary>
        /// Shared StringFormat instances whose Alignment both drawing methods reset before use.
        /// </summary>
        private readonly StringFormat Align_Centre = new StringFormat();
        private readonly StringFormat Align_Far = new StringFormat();
        /// <summary>
        /// Row cursor shared by every table loop in Details_Const; each block resets it to 760 and
        /// increments it before drawing, so the first row lands at y = 770.
        /// </summary>
        private int pos_col;
        /// <summary>
        /// Loop counter kept as a field; after Details_Const it holds the last row number plus one,
        /// which is 16 for RDF and 125 otherwise.
        /// </summary>
        private int i;
        /// <summary>
        /// Each group has a shaded row-number strip followed by supply, voltage and current
        /// columns, with rows 10 pixels apart in 5-point Courier New.
        /// </summary>
        private void Details_Const(System.Drawing.Graphics g)
        {

            // Readings are matched by position: row n of every column shows element n - 1 of its
            // sequence, so the three sequences must share the same order.
            ObvaraFile datContent = WeldData.DataFile;
            int fontSize = 5;
            int spacing = 10;
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;

            // The RDF groups start at x = 150, 340 and 530. Skip and Take split the readings into
            // indexes 0-4, 5-9 and 10-14; a shorter sequence leaves rows blank, and anything past
            // index 14 is not drawn.
            if (FileType == FileType.RDF)
            {
                int x0 = 150;
                int x1 = 340;
                int x2 = 530;
                int _x0 = 30;
                int x0supply = 54 + _x0;
                int x0volt = 108 + _x0;

                // The shaded strips run from y = 768 to 820, covering the five 8-pixel rows drawn
                // at y = 770 to 810.
                g.FillRectangle(Brushes.PaleGoldenrod, new Rectangle(x0, 768, 30, 52));
                g.FillRectangle(Brushes.PaleGoldenrod, new Rectangle(x1, 768, 30, 52));
                g.FillRectangle(Brushes.PaleGoldenrod, new Rectangle(x2, 768, 30, 52));

                //draw_serialNo
                pos_col = 760;
                for (i = 1; i < 6; i++)
                {
                    // pos_col += spacing runs before the rectangle is built, so the rows fall at
                    // 770, 780, 790, 800 and 810.
                    g.DrawString(i + "\n", new Font("Courier New", fontSize, FontStyle.Bold), Brushes.Black, new Rectangle(x0, pos_col += spacing, 30, 8));
                }
                pos_col = 760;
                for (i = 6; i < 11; i++)
                {
                    g.DrawString(i + "\n", new Font("Courier New", fontSize, FontStyle.Bold), Brushes.Black, new Rectangle(x1, pos_col += spacing, 30, 8));
                }
                pos_col = 760;
                for (i = 11; i < 16; i++)
                {
                    g.DrawString(i + "\n", new Font("Courier New", fontSize, FontStyle.Bold), Brushes.Black, new Rectangle(x2, pos_col += spacing, 30, 8));
                }
                //draw_Supply
                pos_col = 760;
                foreach (double dsval in datContent.Supply.Skip(0).Take(5).ToList())
                {
                    // The custom format 000V pads to three integer digits, rounds away the
                    // decimals and appends a literal V: 230.4 gives 230V and 5 gives 005V.
                    g.DrawString(string.Format("{0:000V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x0 + _x0, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                foreach (double dsval in datContent.Supply.Skip(5).Take(5).ToList())
                {
                    g.DrawString(string.Format("{0:000V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x1 + _x0, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                foreach (double dsval in datContent.Supply.Skip(10).Take(5).ToList())
                {
                    g.DrawString(string.Format("{0:000V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x2 + _x0, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                //draw_Volt
                foreach (double dvval in datContent.OutputVolt.Skip(0).Take(5).ToList())
                {
                    // The 00.0V format keeps two integer digits and one decimal: 24.56 gives 24.6V
                    // and 5 gives 05.0V. This column sits 84 pixels right of the group start,
                    // after the supply column at +30.
                    g.DrawString(string.Format("{0:00.0V}", dvval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x0 + x0supply, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                foreach (double dvval in datContent.OutputVolt.Skip(5).Take(5).ToList())
                {
                    g.DrawString(string.Format("{0:00.0V}", dvval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x1 + x0supply, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                foreach (double dvval in datContent.OutputVolt.Skip(10).Take(5).ToList())
                {
                    g.DrawString(string.Format("{0:00.0V}", dvval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x2 + x0supply, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                //draw_Current
                foreach (double dcval in datContent.OutputCurr.Skip(0).Take(5).ToList())
                {
                    // The current column sits at +138, and the 00.0A format works like the voltage
                    // format but with an A suffix.
                    g.DrawString(string.Format("{0:00.0A}", dcval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x0 + x0volt, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                foreach (double dcval in datContent.OutputCurr.Skip(5).Take(5).ToList())
                {
                    g.DrawString(string.Format("{0:00.0A}", dcval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x1 + x0volt, pos_col += spacing, 45, 8));
                }
                pos_col = 760;
                foreach (double dcval in datContent.OutputCurr.Skip(10).Take(5).ToList())
                {
                    g.DrawString(string.Format("{0:00.0A}", dcval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(x2 + x0volt, pos_col += spacing, 45, 8));
                }
            }
            else
            {

                #region sl_file_type


                //draw_Supply
                pos_col = 760;
                // After 31 readings pos_col is 1080. The foreach runs only once, and with an
                // empty list it draws nothing.
                if (pos_col < 800)
                {
                    // The first group takes readings 0 to 30, with supply at x = 52, voltage at x
                    // = 106 and current at x = 162. The later groups repeat this at offsets of
                    // 190, 380 and 570 with Skip(31), Skip(62) and Skip(93), so at most 124
                    // readings appear.
                    foreach (double dsval in datContent.Supply.Take(31).ToList())
                    {
                        // The layout rectangle is 390 pixels tall, but each single line is drawn
                        // at its top, so rows still land 10 pixels apart from y = 770 to 1070.
                        g.DrawString(string.Format("{0:000V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(22 + 30, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }

                //draw_Volt
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputVolt.Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(22 + 30 + 54, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }
                //draw_Current
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputCurr.Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0A}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(22 + 30 + 110, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }

                //draw_Supply
                pos_col = 760;
                if (pos_col < 800)
                {
                    // Readings 31 to 61 fill the second group, so row label 32 sits beside index
                    // 31.
                    foreach (double dsval in datContent.Supply.Skip(31).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:000V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(190 + 22 + 30, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }

                //draw_Volt
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputVolt.Skip(31).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(190 + 22 + 30 + 54, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }
                //draw_Current
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputCurr.Skip(31).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0A}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(190 + 22 + 30 + 110, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }
                //draw_Supply
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.Supply.Skip(62).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:000V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(380 + 22 + 30, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }

                //draw_Volt
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputVolt.Skip(62).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(380 + 22 + 30 + 54, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }
                //draw_Current
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputCurr.Skip(62).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0A}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(380 + 22 + 30 + 110, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }
                //draw_Supply
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.Supply.Skip(93).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:000V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(570 + 22 + 30, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }

                //draw_Volt
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputVolt.Skip(93).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0V}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(570 + 22 + 30 + 54, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }
                //draw_Current
                pos_col = 760;
                if (pos_col < 800)
                {
                    foreach (double dsval in datContent.OutputCurr.Skip(93).Take(31).ToList())
                    {
                        g.DrawString(string.Format("{0:00.0A}", dsval) + "\n", new Font("Courier New", fontSize, FontStyle.Regular), Brushes.Black, new Rectangle(570 + 22 + 30 + 110, pos_col += spacing, 45, 390));
                    }
                    pos_col += spacing;
                }
                #endregion

                #region el_file_type

                // The strips run from y = 771 to 1078 and back the 31 row-number cells of each
                // group.
                g.FillRectangle(Brushes.PaleGoldenrod, new Rectangle(0 + 22, 771, 30, 307));
                g.FillRectangle(Brushes.PaleGoldenrod, new Rectangle(190 + 22, 771, 30, 307));
                g.FillRectangle(Brushes.PaleGoldenrod, new Rectangle(380 + 22, 771, 30, 307));
                g.FillRectangle(Brushes.PaleGoldenrod, new Rectangle(570 + 22, 771, 30, 307));

                //draw_serialNo 01--31, 32--62, 63--93 & 94--124
                pos_col = 760;
                // The condition holds only once: a single pass draws 31 rows and adds 320 to
                // pos_col, leaving it at 1080, so the loop exits after one pass.
                while (pos_col < 800)
                {
                    for (i = 1; i < 32; i++)
                    {
                        // The first group's numbers start at x = 24, two pixels inside its strip,
                        // while the other groups start flush with their strip edges.
                        g.DrawString(i + "\n", new Font("Courier New", fontSize, FontStyle.Bold), Brushes.Black, new Rectangle(2 + 22, pos_col += spacing, 30, 390));
                    }
                    pos_col += spacing;
                }
                pos_col = 760;
                while (pos_col < 800)
                {
                    for (i = 32; i < 63; i++)
                    {
                        g.DrawString(i + "\n", new Font("Courier New", fontSize, FontStyle.Bold), Brushes.Black, new Rectangle(190 + 22, pos_col += spacing, 30, 390));
                    }
                    pos_col += spacing;
                }
                pos_col = 760;
                while (pos_col < 800)
                {
                    for (i = 63; i < 94; i++)
                    {
                        g.DrawString(i + "\n", new Font("Courier New", fontSize, FontStyle.Bold), Brushes.Black, new Rectangle(380 + 22, pos_col += spacing, 30, 390));
                    }
                    pos_col += spacing;
                }
                pos_col = 760;
                while (pos_col < 800)
                {
                    for (i = 94; i < 125; i++)
                    {
                        // The labels run to 124, matching the 124 readings the four Skip and Take
                        // groups can show.
                        g.DrawString(i + "\n", new Font("Courier New", fontSize, FontStyle.Bold), Brushes.Black, new Rectangle(570 + 22, pos_col += spacing, 30, 390));
                    }
                    pos_col += spacing;
                }

                #endregion
            }
        }
    }
}
