/*
 * Draws the summary page of a weld report onto a GDI+ Graphics surface. SUMMARY___ first calls
 * Summary_Const, SUMMARY_WUD and SUMMARY_RECT_BODY_POS. It then writes a centered title and one
 * row of weld values, each into a cell built from a matching X/width pair at a shared Y and
 * height. Last, it outlines every cell in gray. The same pairs go to SUMMARY_RECT_BODY_POS and to
 * the text and border rectangles, so a column moves only if all of them change together.
 * DrawImageOnPaper scales an image file to fit a rectangle without distortion and centers it
 * there.
 */
#region Directives
using System;
using System.Drawing;
using System.IO;
#endregion

namespace FendaNor.ViewModels
{
public partial class ApplicationViewModel
{
    /// <summary>
    /// Each string value lands in the cell formed by its paired position arguments, at bodyColumnY
    /// with height bodyColumnHeight. For the fitting and manufacturer columns, the _a argument acts
    /// as the X position and the _c argument as the width, just as the ...X/...Width pairs do for
    /// the others.
    /// </summary>
    private void SUMMARY___(string summary, string productcode, string serial, string cali_done, string cali_due, string owner1, string owner2, string firmware, string weld, string datetime, string op, string reference, string volt, string fitting, string manufacturer, string cooltime, string act_cooltime, string weldtime, string act_weldtime, string clamped, string scraped, string status, string project, string projectweld,int weldX, int weldWidth,
        int dateTimeX, int dateTimeWidth,
        int operatorX, int operatorWidth,
        int jobRefX, int jobRefWidth,
        int voltageX, int voltageWidth,
                        int fitting_a, int fitting_c,
        int manufacturer_a, int manufacturer_c,
        int tarCoolX, int tarCoolWidth,
        int actCoolX, int actCoolWidth,
        int tarWeldTimeX, int tarWeldTimeWidth,
        int actWeldTimeX, int actWeldTimeWidth,
        int clampScrX, int clampScrWidth,
        int weldStatusX, int weldStatusWidth,
        int bodyColumnY, int bodyColumnHeight, Graphics g)
    {
        // These helpers draw before the row text, so anything they paint lies underneath it. The
        // gray borders are drawn after the text, so they sit on top.
        Summary_Const(g);
        SUMMARY_WUD(serial, owner1, owner2, cali_done, cali_due, g);
        SUMMARY_RECT_BODY_POS(weldX, weldWidth,
            dateTimeX, dateTimeWidth,
            operatorX, operatorWidth,
            jobRefX, jobRefWidth,
            voltageX, voltageWidth,
            fitting_a, fitting_c,manufacturer_a, manufacturer_c,
            tarCoolX, tarCoolWidth,
            actCoolX, actCoolWidth,
            tarWeldTimeX, tarWeldTimeWidth,
            actWeldTimeX, actWeldTimeWidth,
            clampScrX, clampScrWidth,
            weldStatusX, weldStatusWidth, g);
        // The title uses a fixed 1110x55 box at (22,120) with Align_Centre, so it stays centered
        // regardless of the column layout passed in.
        g.DrawString(summary, new Font("Lucia Sans", 24, FontStyle.Regular),
            Brushes.Black, new Rectangle(22, 120, 1110, 55), Align_Centre);
        // The two branches differ in only two cells. For RDF, the job reference column shows
        // project and projectweld joined by " - " (for example "P12" and "7" give "P12 - 7")
        // instead of reference. RDF also breaks clamped/scraped onto two lines with "\n", which
        // needs bodyColumnHeight tall enough for a second line.
        if (FileType == FileType.RDF)
        {
            g.DrawString(weld, _Sum_Font_Bold, Brushes.Black, new Rectangle(weldX, bodyColumnY, weldWidth, bodyColumnHeight));
            g.DrawString(datetime, _Sum_Font_Bold, Brushes.Black, new Rectangle(dateTimeX, bodyColumnY, dateTimeWidth, bodyColumnHeight));
            g.DrawString(op, _Sum_Font_Bold, Brushes.Black, new Rectangle(operatorX, bodyColumnY, operatorWidth, bodyColumnHeight));
            g.DrawString(project+" - "+projectweld, _Sum_Font_Bold, Brushes.Black, new Rectangle(jobRefX, bodyColumnY, jobRefWidth, bodyColumnHeight));
            
            g.DrawString(volt, _Sum_Font_Bold, Brushes.Black, new Rectangle(voltageX, bodyColumnY, voltageWidth, bodyColumnHeight));
            g.DrawString(fitting, _Sum_Font_Bold, Brushes.Black, new Rectangle(fitting_a, bodyColumnY, fitting_c, bodyColumnHeight));
            g.DrawString(manufacturer, _Sum_Font_Bold, Brushes.Black, new Rectangle(manufacturer_a, bodyColumnY, manufacturer_c, bodyColumnHeight));
            g.DrawString(cooltime, _Sum_Font_Bold, Brushes.Black, new Rectangle(tarCoolX, bodyColumnY, tarCoolWidth, bodyColumnHeight));
            g.DrawString(act_cooltime, _Sum_Font_Bold, Brushes.Black, new Rectangle(actCoolX, bodyColumnY, actCoolWidth, bodyColumnHeight));
            g.DrawString(weldtime, _Sum_Font_Bold, Brushes.Black, new Rectangle(tarWeldTimeX, bodyColumnY, tarWeldTimeWidth, bodyColumnHeight));
            g.DrawString(act_weldtime, _Sum_Font_Bold, Brushes.Black, new Rectangle(actWeldTimeX, bodyColumnY, actWeldTimeWidth, bodyColumnHeight));
            g.DrawString(clamped + "/\n" + scraped, _Sum_Font_Bold, Brushes.Black, new Rectangle(clampScrX, bodyColumnY, clampScrWidth, bodyColumnHeight));
            g.DrawString(status, _Sum_Font_Bold, Brushes.Black, new Rectangle(weldStatusX, bodyColumnY, weldStatusWidth, bodyColumnHeight));
        }
        else
        {
            g.DrawString(weld, _Sum_Font_Bold, Brushes.Black, new Rectangle(weldX, bodyColumnY, weldWidth, bodyColumnHeight));
            g.DrawString(datetime, _Sum_Font_Bold, Brushes.Black, new Rectangle(dateTimeX, bodyColumnY, dateTimeWidth, bodyColumnHeight));
            g.DrawString(op, _Sum_Font_Bold, Brushes.Black, new Rectangle(operatorX, bodyColumnY, operatorWidth, bodyColumnHeight));
            g.DrawString(reference, _Sum_Font_Bold, Brushes.Black, new Rectangle(jobRefX, bodyColumnY, jobRefWidth, bodyColumnHeight));
            g.DrawString(volt, _Sum_Font_Bold, Brushes.Black, new Rectangle(voltageX, bodyColumnY, voltageWidth, bodyColumnHeight));
            g.DrawString(fitting, _Sum_Font_Bold, Brushes.Black, new Rectangle(fitting_a, bodyColumnY, fitting_c, bodyColumnHeight));
            g.DrawString(manufacturer, _Sum_Font_Bold, Brushes.Black, new Rectangle(manufacturer_a, bodyColumnY, manufacturer_c, bodyColumnHeight));
            g.DrawString(cooltime, _Sum_Font_Bold, Brushes.Black, new Rectangle(tarCoolX, bodyColumnY, tarCoolWidth, bodyColumnHeight));
            g.DrawString(act_cooltime, _Sum_Font_Bold, Brushes.Black, new Rectangle(actCoolX, bodyColumnY, actCoolWidth, bodyColumnHeight));
            g.DrawString(weldtime, _Sum_Font_Bold, Brushes.Black, new Rectangle(tarWeldTimeX, bodyColumnY, tarWeldTimeWidth, bodyColumnHeight));
            g.DrawString(act_weldtime, _Sum_Font_Bold, Brushes.Black, new Rectangle(actWeldTimeX, bodyColumnY, actWeldTimeWidth, bodyColumnHeight));
            g.DrawString(clamped + "/" + scraped, _Sum_Font_Bold, Brushes.Black, new Rectangle(clampScrX, bodyColumnY, clampScrWidth, bodyColumnHeight));
            g.DrawString(status, _Sum_Font_Bold, Brushes.Black, new Rectangle(weldStatusX, bodyColumnY, weldStatusWidth, bodyColumnHeight));
        }
        // The borders reuse exactly the rectangles given to the text, so each value is framed by
        // its own cell.
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldX, bodyColumnY, weldWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(dateTimeX, bodyColumnY, dateTimeWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(operatorX, bodyColumnY, operatorWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(jobRefX, bodyColumnY, jobRefWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(voltageX, bodyColumnY, voltageWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(fitting_a, bodyColumnY, fitting_c, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(manufacturer_a, bodyColumnY, manufacturer_c, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(tarCoolX, bodyColumnY, tarCoolWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(actCoolX, bodyColumnY, actCoolWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(tarWeldTimeX, bodyColumnY, tarWeldTimeWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(actWeldTimeX, bodyColumnY, actWeldTimeWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(clampScrX, bodyColumnY, clampScrWidth, bodyColumnHeight));
        g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldStatusX, bodyColumnY, weldStatusWidth, bodyColumnHeight));
    }

    /// <summary>
    /// Does nothing when file is null or does not exist, leaving the area blank.
    /// </summary>
    private void DrawImageOnPaper(Graphics g, string file, System.Drawing.Rectangle rect)
    {
        if (file != null && File.Exists(file))
        {
            double oW = rect.Width;
            double oH = rect.Height;

            // The using block disposes the image after drawing, so the loaded bitmap and its file
            // are released rather than held until garbage collection.
            using (var img = Image.FromFile(file))
            {
            double imgW = img.Width;
            double imgH = img.Height;
            double img_Ra = (double)imgW / (double)imgH;

            // The image is first fitted to the full width, and its height follows from the aspect
            // ratio. If that height overflows, the height is clamped and the width recomputed, so
            // the image always fits inside rect. Example: a 200x100 rect with a 100x100 image
            // gives ratio 1 and finalH 200. That exceeds 100, so the result is 100x100.
            double finalW = rect.Width;
            double finalH = (double)finalW / img_Ra;
            if (finalH > rect.Height)
            {
                finalH = rect.Height;
                finalW = img_Ra * finalH;
            }
            // Half the leftover space goes on each side to center the image. In the example, pad_X
            // = (200-100)/2 = 50 and pad_Y = 0. For a 400x100 image in the same rect, the result
            // is 200x50 with pad_Y 25. Rounding can shift the result by one pixel.
            int pad_X = (int)Math.Round((double)(oW - finalW) / 2);
            int pad_Y = (int)Math.Round((double)(oH - finalH) / 2);

            rect = new Rectangle(rect.X + pad_X, rect.Y + pad_Y, (int)Math.Round(finalW), (int)Math.Round(finalH));
            g.DrawImage(img, rect);
            }
        }
    }

    /// <summary>
    /// Writes serial, owner1 and owner2, each followed by a colon, in ar_9_bol. They sit in 160x15
    /// boxes along y=170, starting at x 305, 495 and 685, so the boxes are 190 apart with 30 pixels
    /// between them.
    /// </summary>
    private void SUMMARY_WUD(string serial, string owner1, string owner2, string cali_done, string cali_due, Graphics g)
    {
        g.DrawString(serial + ":", ar_9_bol, Brushes.Black, new Rectangle(305, 170, 160, 15));
        g.DrawString(owner1 + ":", ar_9_bol, Brushes.Black, new Rectangle(495, 170, 160, 15));
        g.DrawString(owner2 + ":", ar_9_bol, Brushes.Black, new Rectangle(685, 170, 160, 15));
    }
}
}
