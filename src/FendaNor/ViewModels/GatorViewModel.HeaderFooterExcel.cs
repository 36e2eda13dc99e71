namespace FendaNor.ViewModels {
    using FendaNor.Common;
    using static FendaNor.Common.MessageBoxCommon;
    using FendaNor.Dialogs;
    using FendaNor.Model;
    using Microsoft.Win32;
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    


    /// <summary>
    /// The view model to manage <see cref="GatorView"/>.
    /// </summary>
    public partial class GatorViewModel : BaseViewModel, IGatorViewModel, IWindow {

        /// <summary>
        /// Prepares the page format for PDF
        /// </summary>
        /// <param name="g">The Graphics Object that is used in PDF creation.</param>
        /// <param name="showAppTitle">Determines if the Title of the report is to be included (highly recommended)</param>
        internal void HeaderFooter(Graphics g, bool showAppTitle = false) {
            // Align_Centre and Align_Far are shared StringFormat members, so their alignment must
            // be set before any DrawString below that passes them.
            this.Align_Centre.Alignment = StringAlignment.Center;
            this.Align_Far.Alignment = StringAlignment.Far;
            // The logo is read from the executable's folder on every call; Image.FromFile throws
            // if the file is missing, and that exception reaches the caller.
            Image photo = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModernDalrarixGroupLogoSquare300DPI.png"));
            // Both providers are built on every call; Globals.UI_LANGUAGE below decides which one
            // supplies the address and contact lines.
            LabelsProvider provAU = new LabelsProvider("en-AU");  // Force Company Name/Address to English (Australia)
            LabelsProvider provGB = new LabelsProvider("en-GB");  // Force Company Name/Address to English (UK)
            // Insert the application logo into the PDF pages
            int formattedWidth = 0;
            int formattedHeight = 0;
            // These two constants bound the logo boxes, and they are used directly as Graphics
            // coordinates, like the pixel positions around them.
            const int maxContainerWidth = 145; // mm
            const int maxContainerHeight = 100; // mm

            // Only the height bound is applied to this logo, so its height always rounds to 100
            // and its width follows the image's proportions: a 300x300 image gives a factor of 1/3
            // and a 100x100 result, while a 600x300 image gives 200x100, wider than the 145 box.
            double aspectHeightOverWidth = (double)maxContainerHeight / photo.Height; // aspect ratio

            formattedWidth = (int)Math.Round(aspectHeightOverWidth * photo.Width);
            formattedHeight = (int)Math.Round(aspectHeightOverWidth * photo.Height);

            // This centres the logo in a 145-wide box, with 72.5 as half the box width. Integer
            // division halves the width first, then Math.Round rounds half to even: a width of 100
            // gives 72.5 - 50 = 22.5, which rounds to 22. A width over 145 gives a negative
            // offset.
            int horizontalSpacer = (int)Math.Round((72.5 - (formattedWidth / 2)));
            // Because formattedHeight always rounds to 100 here, this offset works out to 0.
            int verticalSpacer = (int)Math.Round((50.0 - (formattedHeight / 2)));

            // The application logo box starts at x=655, y=15, at the right of the header; the
            // owner logo below uses a box of the same size at x=20.
            g.DrawImage(photo, new Rectangle(655 + horizontalSpacer, 15 + verticalSpacer, formattedWidth, formattedHeight));
            // Disposing releases the image and the lock that Image.FromFile holds on the file.
            photo.Dispose();


            // Insert Company Logo into the PDF pages
            if (AppSettings.OwnerSettings.HasOwnerDetails) {
                // HasOwnerDetails gates both this logo and the two owner text lines drawn further
                // down.
                Image ownerLogo = Image.FromFile(AppSettings.OwnerSettings.OwnerLogoSettingsPath);
                int formattedOwnerWidth = 0;
                int formattedOwnerHeight = 0;
                // One factor fits the width and one fits the height; the smaller factor is chosen
                // below so that the logo fits inside both 145 and 100.
                double apectWidthOverHeightOwner = (double)maxContainerWidth / ownerLogo.Width;
                double apectHeightOverWidthOwner = (double)maxContainerHeight / ownerLogo.Height;

                // Example: a 600x200 logo gives factors of 0.2417 and 0.5, so the width factor
                // wins and the logo becomes 145x48. The offsets are then round(72.5 - 72) = 0 and
                // 50 - 24 = 26, so it is drawn at (20, 41, 145, 48).
                if (apectWidthOverHeightOwner < apectHeightOverWidthOwner) {
                    formattedOwnerWidth = (int)Math.Round(apectWidthOverHeightOwner * ownerLogo.Width);
                    formattedOwnerHeight = (int)Math.Round(apectWidthOverHeightOwner * ownerLogo.Height);
                }
                else {
                    formattedOwnerWidth = (int)Math.Round(apectHeightOverWidthOwner * ownerLogo.Width);
                    formattedOwnerHeight = (int)Math.Round(apectHeightOverWidthOwner * ownerLogo.Height);
                }
                int horizontalSpacerCompany = (int)Math.Round((72.5 - (formattedOwnerWidth / 2)));
                int verticalSpacerCompany = (int)Math.Round((50.0 - (formattedOwnerHeight / 2)));

                // there is a logo file already available in AppSettings...Draw the logo!
                g.DrawImage(ownerLogo, new Rectangle(20 + horizontalSpacerCompany, 15 + verticalSpacerCompany, formattedOwnerWidth, formattedOwnerHeight));
                // Disposed right after drawing, as with the application logo.
                ownerLogo.Dispose();
            }

            // Header, Footer Margins are both 22 pixels. The following widths work out to 8.5x11 (Letter) output
            const int leftMargin = 22;
            // This is an exact string comparison, so every language other than "en-AU" takes the
            // British branch.
            if (Globals.UI_LANGUAGE == "en-AU") {
                // are we using Australian English...use Australian Translations provided!
                g.DrawString(provAU.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 15, 773, 65), this.Align_Centre);
                // The three vendor rows sit at y=15 (30 pt, 65 high), y=70 and y=85. Each is 773
                // wide from x=22, so the centred text spans the same 22 to 795 range as the rule
                // lines.
                g.DrawString(provAU.GetLabelTranslation("LAddress", "1 Example Street, Sampletown, 6000, Australia"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 70, 773, 15), this.Align_Centre);
                g.DrawString(provAU.GetLabelTranslation("LWebsite_Phone_Email", "www.vendor.example | +61(0)0 0000 0000 | sales@vendor.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 85, 773, 15), this.Align_Centre);
            }
            else {
                // are we using British English...use Great Britain English Translations provided!
                g.DrawString(provGB.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 15, 773, 65), this.Align_Centre);
                // Same positions as the Australian branch; only the provider and the fallback text
                // differ.
                g.DrawString(provGB.GetLabelTranslation("LAddress", "2 Example Lane, Sampleford, AB1 2CD, United Kingdom"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 70, 773, 15), this.Align_Centre);
                g.DrawString(provGB.GetLabelTranslation("LWebsite_Phone_Email", "www.vendor.example | +44(0)0000 000 000 | sales@vendor.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 85, 773, 15), this.Align_Centre);
            }

            // add owner details on the pdf
            if (AppSettings.OwnerSettings.HasOwnerDetails) {
                // The owner rows use fixed slots at y=105 and y=120, so when there are no owner
                // details the gap stays empty and the rule at 135 does not move.
                g.DrawString(AppSettings.OwnerSettings.OwnerName, new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 105, 773, 15), this.Align_Centre);
                g.DrawString(AppSettings.OwnerSettings.OwnerAddress + " | " + AppSettings.OwnerSettings.OwnerContact, new Font("Lucia Sans", 6, FontStyle.Regular), Brushes.Black, new Rectangle(leftMargin, 120, 773, 15), this.Align_Centre);
            }

            // Header rule at y=135; everything above it belongs to the header block.
            g.DrawLine(new Pen(Color.Gray, 1), new Point(leftMargin, 135), new Point(795, 135));
            // Application title - only drawn when requested
            if (showAppTitle) {
                // The optional title band fills y=140 to 197, indented by twice the margin, and
                // takes its text from the British provider whatever the UI language.
                g.DrawString(provGB.GetLabelTranslation("LCS15WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 28, FontStyle.Regular), Brushes.Navy, new Rectangle(leftMargin + leftMargin, 140, 760, 57), this.Align_Centre);
            }
            // Footer rule at y=1100; the footer text sits just below it at y=1110.
            g.DrawLine(new Pen(Color.Gray, 1), new Point(leftMargin, 1100), new Point(795, 1100));
            if (Globals.UI_LANGUAGE == "en-AU") {
                g.DrawString(provGB.GetLabelTranslation("Copyright", "Obvara Aust Pty Ltd, all rights reserved © " + DateTime.Now.Year.ToString()), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(leftMargin + leftMargin, 1110, 760, 15));
            }
            else {
                g.DrawString(CurrentYearCopyright, new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(leftMargin + leftMargin, 1110, 760, 15));
            }
            g.DrawString(_CurrentPage.ToString(), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle((leftMargin + leftMargin), 1110, 760, 15), this.Align_Centre);
            // The timestamp uses the current culture's default DateTime format and starts
            // left-aligned at x=630.
            g.DrawString(DateTime.Now.ToString(), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(630, 1110, 760, 15));
        }

        /// <summary>
        /// Prepares the page format for PDF -- for Landscape page (used in the summary)
        /// </summary>
        /// <param name="g">The Graphics Object that is used in PDF creation.</param>
        private void HeaderFooter_Landscape(Graphics g) {
            // Both alignments are set up front; the landscape footer uses Align_Far for its
            // timestamp.
            this.Align_Centre.Alignment = StringAlignment.Center;
            this.Align_Far.Alignment = StringAlignment.Far;
            // Covert Default (English:Australian) to British English
            LabelsProvider provAU = new LabelsProvider("en-AU");  // Force Company Name/Address to English (Australia)
            // As in the portrait method, the UI language decides which provider is read for each
            // line.
            LabelsProvider provGB = new LabelsProvider("en-GB");  // Force Company Name/Address to English (UK)
            // Insert the application logo into the PDF pages
            Image photo = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModernDalrarixGroupLogoSquare300DPI.png"));
            int formattedWidth = 0;
            int formattedHeight = 0;
            const int maxContainerWidth = 145;
            // The landscape header is shorter, so the logo box is 145x92 and 46 is the half-height
            // used for vertical centring.
            const int maxContainerHeight = 92;

            // The height is scaled to 92: a 300x300 image becomes 92x92, with a horizontal offset
            // of round(72.5 - 46) = round(26.5) = 26 (half to even) and a vertical offset of 0.
            double aspectHeightOverWidth = (double)maxContainerHeight / photo.Height; // aspect ratio

            formattedWidth = (int)Math.Round(aspectHeightOverWidth * photo.Width);
            formattedHeight = (int)Math.Round(aspectHeightOverWidth * photo.Height);

            int horizontalSpacer = (int)Math.Round((72.5 - (formattedWidth / 2)));
            int verticalSpacer = (int)Math.Round((46.0 - (formattedHeight / 2)));


            // Landscape pages are wider, so the application logo box moves to x=970.
            g.DrawImage(photo, new Rectangle(970 + horizontalSpacer, 15 + verticalSpacer, formattedWidth, formattedHeight));
            photo.Dispose();


            // Insert Company Logo into the PDF pages
            if (AppSettings.OwnerSettings.HasOwnerDetails) {
                Image ownerLogo = Image.FromFile(AppSettings.OwnerSettings.OwnerLogoSettingsPath);
                int formattedOwnerWidth = 0;
                int formattedOwnerHeight = 0;
                // The smaller of the two factors is used below, as in the portrait method, but
                // against the 92 height bound.
                double apectWidthOverHeightOwner = (double)maxContainerWidth / ownerLogo.Width;
                double apectHeightOverWidthOwner = (double)maxContainerHeight / ownerLogo.Height;

                if (apectWidthOverHeightOwner < apectHeightOverWidthOwner) {
                    formattedOwnerWidth = (int)Math.Round(apectWidthOverHeightOwner * ownerLogo.Width);
                    formattedOwnerHeight = (int)Math.Round(apectWidthOverHeightOwner * ownerLogo.Height);
                }
                else {
                    formattedOwnerWidth = (int)Math.Round(apectHeightOverWidthOwner * ownerLogo.Width);
                    formattedOwnerHeight = (int)Math.Round(apectHeightOverWidthOwner * ownerLogo.Height);
                }
                int horizontalSpacerCompany = (int)Math.Round((72.5 - (formattedOwnerWidth / 2)));
                // Centres the owner logo vertically on 46, half of the 92-high box.
                int verticalSpacerCompany = (int)Math.Round((46.0 - (formattedOwnerHeight / 2)));


                // there is a logo file already available in AppSettings...Draw the logo!
                g.DrawImage(ownerLogo, new Rectangle(20 + horizontalSpacerCompany, 15 + verticalSpacerCompany, formattedOwnerWidth, formattedOwnerHeight));
                // Released immediately after drawing.
                ownerLogo.Dispose();
            }
            // Header, Footer Margins are both 22 pixels. The following widths work out to 8.5x11 (Letter) output
            if (Globals.UI_LANGUAGE == "en-AU") {
                // are we using Australian English...use Australian Translations provided!
                g.DrawString(provGB.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(0, 10, 1150, 65), this.Align_Centre);
                // These rows are centred over the full 1150-wide page from x=0 rather than from
                // leftMargin, at y=10, 55 and 70. The 30 pt title row above reads the British
                // provider even in this Australian branch.
                g.DrawString(provAU.GetLabelTranslation("LAddress", "1 Example Street, Sampletown, 6000, Australia"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 55, 1150, 15), this.Align_Centre);
                g.DrawString(provAU.GetLabelTranslation("LWebsite_Phone_Email", "www.vendor.example | +61(0)0 0000 0000 | sales@vendor.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 70, 1150, 15), this.Align_Centre);
            }
            else {
                // are we using British English...use Great Britain English Translations provided!
                g.DrawString(provGB.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(0, 10, 1150, 65), this.Align_Centre);
                // Same layout as the Australian branch, all taken from the British provider.
                g.DrawString(provGB.GetLabelTranslation("LAddress", "2 Example Lane, Sampleford, AB1 2CD, United Kingdom"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 55, 1150, 15), this.Align_Centre);
                g.DrawString(provGB.GetLabelTranslation("LWebsite_Phone_Email", "www.vendor.example | +44(0)0000 000 000 | sales@vendor.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 70, 1150, 15), this.Align_Centre);
            }

            // add owner details on the pdf
            if (AppSettings.OwnerSettings.HasOwnerDetails) {
                // The owner rows sit at y=90 and y=102, above the header rule at 115.
                g.DrawString(AppSettings.OwnerSettings.OwnerName, new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(0, 90, 1150, 15), this.Align_Centre);
                g.DrawString(AppSettings.OwnerSettings.OwnerAddress + " | " + AppSettings.OwnerSettings.OwnerContact, new Font("Lucia Sans", 6, FontStyle.Regular), Brushes.Black, new Rectangle(0, 102, 1150, 15), this.Align_Centre);
            }
            // Declared here because only the rules and footer in this method use it; the header
            // text starts at x=0.
            const int leftMargin = 22;
            // The header rule at y=115 and the footer rule at y=760 both run from 22 to 1110.
            g.DrawLine(new Pen(Color.Gray, 1), new Point(leftMargin, 115), new Point(1110, 115));
            g.DrawLine(new Pen(Color.Gray, 1), new Point(leftMargin, 760), new Point(1110, 760));
            if (Globals.UI_LANGUAGE == "en-AU") {
                g.DrawString(provGB.GetLabelTranslation("Copyright", "Obvara Aust Pty Ltd, all rights reserved © " + DateTime.Now.Year.ToString()), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(leftMargin, 770, 1125, 15));
            }
            else {
                g.DrawString(CurrentYearCopyright, new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(leftMargin, 770, 1125, 15));
            }
            // The page number is centred across 22 to 1110, the same span as the rule lines.
            g.DrawString(_CurrentPage.ToString(), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(leftMargin, 770, 1088, 15), this.Align_Centre);
            // The timestamp is right-aligned with Align_Far inside a box from 910 to 1110, so it
            // ends where the rule lines end.
            g.DrawString(DateTime.Now.ToString(), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(910, 770, 200, 15), this.Align_Far);
        }

        /// <summary>
        /// Draws an image on a Paper and maintains the aspect ratio of the image
        /// </summary>
        /// <param name="g">The graphics object that is in use to draw onto the page</param>
        /// <param name="file">The file to be placed on the paper</param>
        /// <param name="rect">The Available placeholder on a Page to place the image</param>
        private void DrawImageOnPaper(Graphics g, string file, Rectangle rect) {
            // A null path or a missing file draws nothing and raises no error.
            if (file != null && File.Exists(file)) {


                double containerWidth = rect.Width;
                double containerHeight = rect.Height;

                // The image keeps its file open until Dispose is called at the end of this block.
                Image photo = Image.FromFile(file);
                double photoWidth = photo.Width;
                double photoHeight = photo.Height;

                // Determine the aspect-ratio of the image.
                double ratio = photoWidth / photoHeight;

                // The image is first fitted to the box width, with the height taken from the
                // width/height ratio.
                double formattedWidth = rect.Width;
                double formattedHeight = formattedWidth / ratio;


                int horizontalSpacer = 0;
                int verticalSpacer = 0;

                // If that is too tall, the image is fitted to the height instead. Example: a
                // 400x300 image in a 200x100 box has ratio 1.333, so the height first becomes 150,
                // which is too tall. It is then fitted as 133.33x100 and offset by round(66.67/2)
                // = 33, giving (x+33, y, 133, 100).
                if (formattedHeight > rect.Height) {
                    // the image is too high... re-scale to maxHeight
                    formattedHeight = rect.Height;
                    formattedWidth = ratio * formattedHeight;
                }

                horizontalSpacer = (int)Math.Round((containerWidth - formattedWidth) / 2);
                verticalSpacer = (int)Math.Round((containerHeight - formattedHeight) / 2);


                // Rectangle is a struct, so reassigning the parameter changes only this local
                // copy, not the caller's rectangle.
                rect = new Rectangle(rect.X + horizontalSpacer, rect.Y + verticalSpacer, (int)Math.Round(formattedWidth), (int)Math.Round(formattedHeight));

                g.DrawImage(photo, rect);
                photo.Dispose();
            }
        }

        /// <summary>
        /// Gets the rectangle shape with a given height and width-over-height aspect ratio -- For Image Reporting
        /// </summary>
        /// <param name="pt">The top-left corner</param>
        /// <param name="aspectWidthOverHeight">The aspect ratio (width over height)</param>
        /// <param name="height">The height</param>
        /// <returns>Rectangle shape</returns>
        private static Rectangle GetRectAspectRatioH(Point pt, double aspectWidthOverHeight, double height) {
            // Width comes from the height and the width/height ratio: a ratio of 1.5 at height 100
            // gives 150x100 at pt.
            int autoCreatedW = (int)Math.Round(aspectWidthOverHeight * height);
            return new Rectangle(pt.X, pt.Y, autoCreatedW, (int)Math.Round(height));
        }

        /// <summary>
        /// Gets the rectangle shape with a given width and height-over-width aspect ratio
        /// </summary>
        /// <param name="pt">The top-left corner</param>
        /// <param name="aspectHeightOverWidth">The aspect ratio (height over width)</param>
        /// <param name="width">The width</param>
        /// <returns>Rectangle shape</returns>
        private static Rectangle GetRectAspectRatioW(Point pt, double aspectHeightOverWidth, double width) {
            // Height comes from the width and the height/width ratio: a ratio of 0.75 at width 200
            // gives 200x150 at pt.
            int autoCreatedH = (int)Math.Round(aspectHeightOverWidth * width);
            return new Rectangle(pt.X, pt.Y, (int)Math.Round(width), autoCreatedH);
        }

        /// <summary>
        /// Examine String (stringToExamine) and find needed PDF Row Multiplier
        /// </summary>
        /// <param name="stringToExamine">The string that is being printed</param>
        /// <param name="stringSizeToExamine">The actual char sCheACE of the string</param>
        /// <param name="columnWidth">The width of the column</param>
        /// <param name="currentRowSpaceMultiplier">The current Row-SpaceMultiplier value (for comparison purposes -- may become greater)</param>
        /// <returns>The Row Multiplier Value.</returns>
        private int GetRowSpaceMultiplier(string stringToExamine, float stringSizeToExamine, int columnWidth, int currentRowSpaceMultiplier) {
            // Starts at 0, so a string that fits and has no long word leaves the caller's current
            // value unchanged.
            int imageCountCalculation = 0;
            if (stringSizeToExamine > columnWidth) {
                // This is ceiling division on the measured width, giving the number of lines the
                // text wraps to. A size of 250 in a 100-wide column gives (250 + 99) / 100 = 3.
                // Convert.ToInt32 rounds the float to the nearest whole number first.
                imageCountCalculation = (Convert.ToInt32(stringSizeToExamine) + columnWidth - 1) / columnWidth;
            }
            char[] delimiterChars = { ' ' };
            // Words are split on single spaces only, so tabs or line breaks do not separate words
            // here.
            string[] checkSplitWords = stringToExamine.Split(delimiterChars);
            //  check if we have long words to split across cell boundaries
            if (checkSplitWords.Any(w => w.Length >= 9))
                imageCountCalculation++;

            // Returns the larger of the new estimate and currentRowSpaceMultiplier, so the caller
            // can pass every cell of a row through in turn and end up with that row's maximum. For
            // example, a single 11-letter word of size 80 in a 100-wide column yields 1.
            if (imageCountCalculation <= currentRowSpaceMultiplier)
                return currentRowSpaceMultiplier;
            else
                return imageCountCalculation;
        }

        /// <summary>
        /// Exports the GATOR to Excel.
        /// </summary>
        private void ExportGATORToExcel() {
            // Stays None unless set below; with active filters it becomes Yes and the warning is
            // never shown.
            MessageBoxPageResult noFilterWarning = MessageBoxPageResult.None;
            if (this.GatorFilter.ActiveFilters.Count > 0) noFilterWarning = MessageBoxPageResult.Yes;
            else {
                // Dispatcher.Invoke is synchronous, so noFilterWarning is set before the switch
                // reads it; the details view is reset before the prompt appears.
                this.Dispatcher.Invoke(() => {
                    this.ResetDetailsView?.Invoke(this, EventArgs.Empty);
                    noFilterWarning = Globals.MessageBox.ShowDialog("No filters applied! The number of records to be exported may be very large and could take a while to generate.\n\nContinue?",
                        LanguagesManager.LabelsProvider.GetLabelTranslation("TWarning", "Warning"),
                        new MessageButton[] { MessageButton.Yes, MessageButton.No },
                        MessageBoxPageImage.Warning);
                });
            }

            // Only Yes goes on to export; No, and any other result, return without touching the
            // busy flag.
            switch (noFilterWarning) {
                case MessageBoxPageResult.Yes:

                    // The header row goes at sheet index 5 and the data starts at index 6. Indexes
                    // 0, 1 and 3 hold the title, the date and the filters, while 2 and 4 stay
                    // empty.
                    int rowOffset = 5;
                    var exportStart = DateTime.Now;
                    // The title, with the export date in yyyy-MM-dd form, also becomes the
                    // suggested file name.
                    var title = $"GATOR Records Export - {exportStart:yyyy-MM-dd}";

                    try {
                        // If we are creating the database, set the cursor to wait from the initial call.
                        this.Dispatcher.BeginInvoke((Action)(() => {
                            this.IsBusy = true;
                            CommandManager.InvalidateRequerySuggested();
                        }));

                        var fileSaveDialog = new SaveFileDialog {
                            Title = "Export as XLS",
                            Filter = "(*.xls)|*.xls",
                            InitialDirectory = Globals.LIBRARY_FOLDER
                        };
                        fileSaveDialog.FileName = string.Format("{0}.xls", title);
                        fileSaveDialog.OverwritePrompt = true;

                        var fileSaveResult = fileSaveDialog.ShowDialog();
                        // A false result (cancel) skips the export, but the finally block still
                        // clears the busy flag.
                        if (!fileSaveResult.HasValue || fileSaveResult.Value) {
                            var path = fileSaveDialog.FileName;
                            HSSFWorkbook workbook = null;
                            ISheet sheet = null;
                            IRow row = null;

                            int col = 0;
                            int colCount = 0;

                            // Handles the case of an existing file
                            if (File.Exists(path)) {
                                // An existing file is removed with Helpers.TryDeleteFile before
                                // writing; the FileMode.Create below also truncates any file still
                                // present.
                                Helpers.TryDeleteFile(path, 3);
                            }

                            // HSSFWorkbook writes the legacy binary .xls format, which matches the
                            // dialog's filter.
                            workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
                            sheet = workbook.CreateSheet("Weld Data");

                            // One bold style is used for the title, the header row and the filter
                            // label, and one normal style for all other cells.
                            var fontBold = workbook.CreateFont();
                            fontBold.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;

                            var styleBold = workbook.CreateCellStyle();
                            styleBold.SetFont(fontBold);

                            var fontNormal = workbook.CreateFont();
                            fontNormal.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Normal;

                            var styleNormal = workbook.CreateCellStyle();
                            styleNormal.SetFont(fontNormal);


                            // The header is built first so that its column count is known for the
                            // auto-size loop at the end.
                            colCount = this.FillHeaderRow(sheet, styleBold, rowOffset);

                            var titleRow = sheet.CreateRow(0);
                            // The title and date cells each span columns A to C through merged
                            // regions.
                            sheet.AddMergedRegion(CellRangeAddress.ValueOf("A1:C1"));
                            var titleCell = titleRow.CreateCell(0, NPOI.SS.UserModel.CellType.String);
                            titleCell.SetCellValue("GATOR Record Export");
                            titleCell.CellStyle = styleBold;

                            var dateRow = sheet.CreateRow(1);
                            sheet.AddMergedRegion(CellRangeAddress.ValueOf("A2:C2"));
                            var dateCell = dateRow.CreateCell(0, NPOI.SS.UserModel.CellType.String);
                            // The export time is written as text in the current culture's default
                            // format, not as an Excel date.
                            dateCell.SetCellValue(exportStart.ToString());
                            dateCell.CellStyle = styleNormal;

                            // The filter row is written only when filters are active; the label
                            // sits in A4:C4 and the joined values in D4:Z4.
                            if (this.GatorFilter.ActiveFilters.Count > 0) {
                                var filtersSelectedRow = sheet.CreateRow(3);
                                sheet.AddMergedRegion(CellRangeAddress.ValueOf("A4:C4"));
                                var filtersSelectedTitleCell = filtersSelectedRow.CreateCell(0, NPOI.SS.UserModel.CellType.String);
                                filtersSelectedTitleCell.SetCellValue(LanguagesManager.LabelsProvider.GetLabelTranslation("LActiveFilters", "Active Filters") + ":");
                                filtersSelectedTitleCell.CellStyle = styleBold;

                                sheet.AddMergedRegion(CellRangeAddress.ValueOf("D4:Z4")); // a lot of filters may be selected, let's make lots of columns
                                List<string> activeFilters = new List<string>();
                                // Filters with an empty DisplayValue are left out, and the rest
                                // are joined with a comma and two spaces.
                                foreach (var x in this.GatorFilter.ActiveFilters.Where(f => f.DisplayValue != "")) {
                                    activeFilters.Add(x.DisplayValue);
                                }

                                var filtersSelectedCell = filtersSelectedRow.CreateCell(3, NPOI.SS.UserModel.CellType.String);
                                filtersSelectedCell.SetCellValue(string.Join(",  ", activeFilters));
                                filtersSelectedCell.CellStyle = styleNormal;
                            }

                            var reports = new DataTable();
                            using (SQLiteConnection weldsConnection = new SQLiteConnection(Globals.SQL_CONNECTION_STRING)) {
                                weldsConnection.Open();
                                using (SQLiteCommand cmd = new SQLiteCommand(weldsConnection)) {
                                    // The SQL text and its parameters both come from GatorFilter;
                                    // the list is cleared before AddRange so no stale parameters
                                    // remain.
                                    cmd.CommandText = this.GatorFilter.FilterParameterization(SelectType.AllJointInfo, false);
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddRange(this.GatorFilter.ParameterizedValues);
                                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
                                    reports = new DataTable();
                                    // Fill loads every matching row into memory before any sheet
                                    // row is written.
                                    adapter.Fill(reports);
                                }
                            }

                            col = 0;
                            // The first data row follows directly after the header row at
                            // rowOffset.
                            int rowIndex = 1 + rowOffset;
                            foreach (DataRow report in reports.Rows) {
                                // add data rows
                                var values = new List<object>();
                                // Values are read in _gatorweldcolumns order, the same order
                                // FillHeaderRow used, so each value lines up under its header.
                                // Each one is converted with ToString, so DBNull becomes an empty
                                // string and every cell is written as text.
                                foreach (var kvp in _WeldDb._gatorweldcolumns) {
                                    values.Add(report[kvp.Key].ToString());
                                }

                                row = sheet.CreateRow(rowIndex);
                                col = 0;
                                foreach (object item in values) {
                                    // Each cell takes the shared normal style; its font is
                                    // reapplied on every call.
                                    var cell = CreateCellValue(workbook, col, row, styleNormal, fontNormal, NPOI.SS.UserModel.CellType.String);
                                    FillCellValue(cell, item);
                                    col++;
                                }

                                rowIndex++;
                            }

                            // Only the header's columns are auto-sized. This measures every row,
                            // so it grows with the size of the export.
                            for (int autoSizeIndex = 0; autoSizeIndex < colCount; autoSizeIndex++) {
                                sheet.AutoSizeColumn(autoSizeIndex);
                            }

                            if (workbook != null) {
                                // FileMode.Create creates or truncates the file, and the using
                                // block closes it before the shell opens it.
                                using (FileStream file = new FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite)) {
                                    workbook.Write(file);
                                }

                                if (File.Exists(path)) {
                                    // UseShellExecute opens the file with whatever application is
                                    // associated with .xls.
                                    Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
                                }
                            }
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException comex) {
                        // A COMException is only logged, and the user sees no message.
                        Globals.LogError($"ShowData failed. Error: {comex.Message}");
                    }
                    catch (Exception ex) {
                        // Any other exception is logged and then shown in an error dialog on the
                        // UI thread.
                        Globals.LogError($"ShowData failed. Error: {ex.Message}");
                        this.Dispatcher.Invoke(() => {
                            // Display any notification of failure
                            Globals.MessageBox.ShowDialog(
                                $"{LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error")}: {ex.Message}",
                                LanguagesManager.LabelsProvider.GetLabelTranslation("TError", "Error"),
                                new MessageButton[] { MessageButton.Cancel },
                                MessageBoxPageImage.Error);
                        });
                    }
                    finally {
                        // Runs on success, failure and cancel alike, so the busy flag is always
                        // queued to clear once the export path has been entered.
                        this.Dispatcher.BeginInvoke((Action)(() => {
                            this.IsBusy = false;
                            CommandManager.InvalidateRequerySuggested();
                        }));
                    }

                    break;
                default:
                    // do nothing - leave it be (user doesn't wish to export large dataset)
                    return;
            }
        }

        /// <summary>
        /// Writes one translated, styled header cell per _WeldDb._gatorweldcolumns key at row
        /// rowOffset, creating _WeldDb first if it is null. The postfix return colCount++ returns
        /// the value before the increment, which is the number of header cells.
        /// </summary>
        private int FillHeaderRow(NPOI.SS.UserModel.ISheet sheet, NPOI.SS.UserModel.ICellStyle style, int rowOffset) {
            var row = sheet.CreateRow(rowOffset);
            var colCount = 0;
            if (_WeldDb == null) {
                _WeldDb = new WeldDb(null);
            }

            foreach (var columnHeader in _WeldDb._gatorweldcolumns) {
                var cell = row.CreateCell(colCount++, NPOI.SS.UserModel.CellType.String);
                cell.SetCellValue(GetGATORColumnTranslation(columnHeader.Key));
                cell.CellStyle = style;
            }

            return colCount++;
        }

        /// <summary>
        /// Creates a typed cell at col and assigns the style. Setting the font changes the style
        /// object itself, so the change reaches every cell that shares that style.
        /// </summary>
        private static NPOI.SS.UserModel.ICell CreateCellValue(
                                    NPOI.HSSF.UserModel.HSSFWorkbook wb,
                                    int col,
                                    NPOI.SS.UserModel.IRow row,
                                    NPOI.SS.UserModel.ICellStyle style,
                                    NPOI.SS.UserModel.IFont font,
                                    NPOI.SS.UserModel.CellType cellType) {
            var cell = row.CreateCell(col, cellType);
            cell.CellStyle = style;
            cell.CellStyle.SetFont(font);
            return cell;
        }

        /// <summary>
        /// Chooses an overload by runtime type. Null goes through the string overload, and the
        /// integer types and double become double, the only numeric type Excel cells hold. float,
        /// decimal and any other type throw NotSupportedException.
        /// </summary>
        private static void FillCellValue(NPOI.SS.UserModel.ICell cell, object value) {
            if (value == null) {
                // Casting null to string makes the compiler pick the string overload instead of
                // calling this method again.
                FillCellValue(cell, (string)null);
            }
            else {
                if (value is string) {
                    FillCellValue(cell, value as string);
                }
                else if (value is double || value is byte || value is short || value is int || value is long) {
                    FillCellValue(cell, Convert.ToDouble(value));
                }
                else if (value is bool) {
                    FillCellValue(cell, (bool)value);
                }
                else if (value is DateTime) {
                    FillCellValue(cell, (DateTime)value);
                }
                else {
                    throw new NotSupportedException("The Data Type is not supported. (" + value.GetType().ToString() + ")");
                }
            }
        }

        private static void FillCellValue(NPOI.SS.UserModel.ICell cell, string value) {
            cell.SetCellValue(value);
        }

        private static void FillCellValue(NPOI.SS.UserModel.ICell cell, double value) {
            cell.SetCellValue(value);
        }

        private static void FillCellValue(NPOI.SS.UserModel.ICell cell, bool value) {
            cell.SetCellValue(value);
        }

        /// <summary>
        /// The DateTime is stored as Excel's numeric date value; how it looks depends on the cell's
        /// number format.
        /// </summary>
        private static void FillCellValue(NPOI.SS.UserModel.ICell cell, DateTime value) {
            cell.SetCellValue(value);
        }

        /// <summary>
        /// Scans GATORColumnTranslationLookup for the column key. Only a non-empty translated value
        /// replaces it; otherwise the raw key becomes the header text.
        /// </summary>
        private string GetGATORColumnTranslation(string ColumnName) {
            var translatedColumEntry = this.GATORColumnTranslationLookup.Where(kv => kv.Key == ColumnName).FirstOrDefault();

            if (!string.IsNullOrEmpty(translatedColumEntry.Value)) {
                ColumnName = translatedColumEntry.Value;
            }
            return ColumnName;
        }
    }
}
