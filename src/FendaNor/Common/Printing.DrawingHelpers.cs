/*
 * Provides drawing helpers for printing: fitting and centring images inside a target rectangle,
 * building rectangles from an aspect ratio, estimating how many text lines a table cell needs, and
 * listing the machine's printers. It also declares the fonts, string formats, unit suffixes,
 * tick-box glyphs and summary-tracking fields held by the class.
 */
using FendaNor.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
        /// <summary>
        /// Draws nothing when the path is null or the file does not exist; otherwise scales the
        /// image to fit the rectangle and centres it along the axis with spare room.
        /// </summary>
        private void DrawImageOnPaper(Graphics g, string file, Rectangle rect)
        {
            // Draw image on paper preserving its aspect ratio
            if (file == null || !System.IO.File.Exists(file))
                return;
            double rectW = rect.Width;
            double rectH = rect.Height;
            Image image = Image.FromFile(file);
            double imgW = image.Width;
            double imgH = image.Height;
            double ratio = imgW / imgH;
            double widthScaled = rect.Width;
            // Starts by filling the full width; if the resulting height overflows, it fits to the
            // height instead. Example: a 400x300 image in a 200x100 rectangle gives height 150 >
            // 100, so the height becomes 100, the width becomes 133.3, and the x offset is
            // round(33.3) = 33.
            double heightScaled = widthScaled / ratio;
            if (heightScaled > rect.Height)
            {
                heightScaled = rect.Height;
                widthScaled = ratio * heightScaled;
            }
            int xOffset = (int)Math.Round((rectW - widthScaled) / 2);
            int yOffset = (int)Math.Round((rectH - heightScaled) / 2);
            rect = new Rectangle(rect.X + xOffset, rect.Y + yOffset, (int)Math.Round(widthScaled), (int)Math.Round(heightScaled));
            g.DrawImage(image, rect);
            // Image.FromFile keeps the file locked until the image is disposed, so disposal
            // releases it once drawing is done.
            image.Dispose();
        }

        /// <summary>
        /// Uses the smaller of the two scale rates so the logo fits both limits; this can enlarge
        /// as well as shrink the image.
        /// </summary>
        private void DrawLogo(Graphics g, Bitmap image, double maxWidth, double maxHeight, int marginX, int marginY)
        {
            int logoWidth;
            int logoHeight;
            double xRate = maxWidth / image.Width;
            double yRate = maxHeight / image.Height;
            if (xRate < yRate)
            {
                logoWidth = (int)Math.Round(xRate * image.Width);
                logoHeight = (int)Math.Round(xRate * image.Height);
            }
            else
            {
                logoWidth = (int)Math.Round(yRate * image.Width);
                logoHeight = (int)Math.Round(yRate * image.Height);
            }
            // logoWidth / 2 is integer division, so odd sizes are truncated. Example: maxWidth
            // 100, maxHeight 50 and a 200x50 image choose xRate 0.5, giving a 100x25 logo and
            // yOffset round(25 - 12) = 13.
            int xOffset = (int)Math.Round(maxWidth / 2 - logoWidth / 2);
            int yOffset = (int)Math.Round(maxHeight / 2 - logoHeight / 2);
            g.DrawImage(image, new Rectangle(marginX + xOffset, marginY + yOffset, logoWidth, logoHeight));
        }

        /// <summary>
        /// Width comes from the height times the width-over-height ratio, and the rectangle is
        /// anchored at pt.
        /// </summary>
        private static Rectangle GetRectAspectRatioH(Point pt, double aspectWidthOverHeight, double height)
        {
            int width = (int)Math.Round(aspectWidthOverHeight * height);
            return new Rectangle(pt.X, pt.Y, width, (int)Math.Round(height));
        }

        /// <summary>
        /// Here the ratio is height over width, so the height is derived from the given width.
        /// </summary>
        private static Rectangle GetRectAspectRatioW(Point pt, double aspectHeightOverWidth, double width)
        {
            int height = (int)Math.Round(aspectHeightOverWidth * width);
            return new Rectangle(pt.X, pt.Y, (int)Math.Round(width), height);
        }

        /// <summary>
        /// Returns the larger of the existing multiplier and the number of lines this string needs,
        /// so a row keeps the height of its tallest cell.
        /// </summary>
        private int GetRowSpaceMultiplier(string stringToExamine, float stringSizeToExamine, int columnWidth, int currentRowSpaceMultiplier)
        {
            int y = 0;
            if (stringSizeToExamine > columnWidth)
            {
                // Ceiling division after rounding the measured size. Example: size 250 in a
                // 100-wide column gives (250 + 99) / 100 = 3 lines.
                y = (Convert.ToInt32(stringSizeToExamine) + columnWidth - 1) / columnWidth;
            }
            // Any space-separated word of ten or more characters adds one extra line.
            if (stringToExamine.Split(' ').Any((string w) => w.Length >= 10))
            {
                y += 1;
            }
            return y > currentRowSpaceMultiplier ? y : currentRowSpaceMultiplier;
        }

        public static ObservableCollection<string> GetInstalledPrinters()
        {
            ObservableCollection<string> printers = new ObservableCollection<string>();
            // InstalledPrinters yields printer names as strings.
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                printers.Add(printer);
            }
            return printers;
        }

        public static string GetCurrentPrinter()
        {
            // A new PrinterSettings holds the system default printer.
            PrinterSettings settings = new PrinterSettings();
            return settings.PrinterName;
        }

        private readonly StringFormat Align_Centre = new StringFormat();
        private readonly StringFormat Align_Far = new StringFormat();
        private readonly StringFormat Align_Near = new StringFormat();

        private readonly Font ar_7_reg = new Font("Arial", 7f, FontStyle.Regular);
        private readonly Font ar_7_bol = new Font("Arial", 7f, FontStyle.Bold);
        private readonly Font ar_8_reg = new Font("Arial", 8f, FontStyle.Regular);
        private readonly Font ar_8_bol = new Font("Arial", 8f, FontStyle.Bold);
        private readonly Font lg_ar_6_reg = new Font("Arial", 6f, FontStyle.Regular);
        private readonly Font lg_ar_6_bol = new Font("Arial", 6f, FontStyle.Bold);
        private readonly Font lg_ar_8_reg = new Font("Arial", 8f, FontStyle.Regular);
        private readonly Font lg_ar_8_bol = new Font("Arial", 8f, FontStyle.Bold);
        private readonly Font ar_cal_reg = new Font("Arial", 11f, FontStyle.Regular);
        private readonly Font ar_cal_bol = new Font("Arial", 11f, FontStyle.Bold);
        private readonly Font samples_courier_reg = new Font("Courier New", 5f, FontStyle.Regular);
        private readonly Font samples_courier_bol = new Font("Courier New", 5f, FontStyle.Bold);

        private string[] _ShortLangs = new string[]
        {
            "ar-SA",
            "en-AU",
            "en-GB",
            "fa-IR",
            "se-NO",
            "sk-SK",
            "sv-SE",
            "zh-CN"
        };

        private int _SummaryMaxY = 742;

        private string _SummaryCurrentSerial = "";

        private List<WeldRecord> _SummaryCurrentSerialRecords = new List<WeldRecord>();

        private readonly string unitBar = " bar";

        private readonly string unitSecs = " s";

        private readonly string unitDegC = " °C";

        private readonly string unitMicM = " μm";

        /// <summary>
        /// Glyphs drawn for checked and unchecked boxes.
        /// </summary>
        private string tickBox = "☑";

        private string emptyBox = "☐";
    }
}
