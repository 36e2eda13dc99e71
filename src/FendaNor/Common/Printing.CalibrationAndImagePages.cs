/*
 * Draws two kinds of printed page onto a GDI+ Graphics and exports a weld image to disk. The
 * calibration page is a fixed single page that places translated labels right-aligned beside
 * left-aligned values read from _CalibrationDataModel, in blocks laid out from small coordinate
 * arrays. The image page fits a copy of _CurrentImage into the landscape print area, keeping its
 * aspect ratio and centring it below the header. SaveImage reads an image file, turns portrait
 * images to landscape and writes the result as a JPEG wherever the user picks in a save dialog.
 */
using FendaNor.Model;
using Microsoft.Win32;
using NPOI.XWPF.UserModel;
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Zen.Barcode;

namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
        #region Printing Events
        /// <summary>
        /// Routine to do page layout of print
        /// </summary>
        /// <param name="g"></param>
        private void PageLayout_Calibration(Graphics g)
        {
            // The calibration record always fits on one page, so the print loop is told there are
            // no more pages.
            _PrintHasMorePages = false;
            // Bicubic interpolation and half-pixel offset give smoother text and lines when the
            // page is scaled to the printer's resolution.
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;

            // These shared StringFormat objects are set up here because every DrawString below
            // passes one of them to choose the text alignment.
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;
            Align_Near.Alignment = StringAlignment.Near;
            // HeaderFooter is called before the page content so that the body is drawn on top of
            // the header and footer.
            HeaderFooter(g, false);

            // Three of these values do double duty: TestRange_Y and PrintDate_Y are block tops and
            // also give the section title positions, and EquipmentDetails_Width is used as the top
            // of the resistance tables.
            int EquipmentNames_Width = 227, EquipmentDetails_Width = 447, TestRange_Y = 612, PrintDate_Y = 719;
            int EquipmentHeight_Height = 145, EquipmentValues_Height = 90, TestRange_Height = 32, Printdate_Height = 105, UnderlineOffset = 42;

            // Each layout array holds six values read through the LAB_X, LAB_W, DAT_X, DAT_W,
            // BLK_Y and BLK_H indexes, so one array places both the label column and the value
            // column of a block.
            int[] equipmentLayout = new int[6] { 0, 400, 400, 400, EquipmentNames_Width, EquipmentHeight_Height };
            // The lead resistance and test load blocks share a top and a height, so their two
            // tables sit side by side.
            int[] leadResistanceLayout = new int[6] { 125, 200, 325, 100, EquipmentDetails_Width, EquipmentValues_Height };
            int[] testLoadLayout = new int[6] { 425, 100, 525, 200, EquipmentDetails_Width, EquipmentValues_Height };
            int[] outputLayout = new int[6] { 0, 400, 400, 400, TestRange_Y, TestRange_Height };
            int[] supplyLayout = new int[6] { 0, 400, 400, 400, PrintDate_Y, Printdate_Height };

            //Top
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LCaliRec", "CalibrationRecord"), new Font("Lucia Sans", 24, FontStyle.Regular), Brushes.Black, new Rectangle(22, 140, 773, 55), Align_Centre);
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LProductCode", "Product Code") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LOwnerDetails1", "Owner Details 1") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LOwnerDetails2", "Owner Details 2") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LCalibratedBy", "Calibrated By") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LFirmwareVersion", "Firmware Version") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LCalibrationDone", "Calibration Done") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LCalibrationDue", "Calibration Due") + ": \n", ar_cal_reg, Brushes.Black, new Rectangle(equipmentLayout[LAB_X], equipmentLayout[BLK_Y], equipmentLayout[LAB_W], equipmentLayout[BLK_H]), Align_Far);
            // Values are joined as they are, so a null property adds an empty line and keeps the
            // rows aligned.
            g.DrawString(
                _CalibrationDataModel.UnitType + "\n" +
                _CalibrationDataModel.SerialNumber + "\n" +
                _CalibrationDataModel.Owner1 + "\n" +
                _CalibrationDataModel.Owner2 + "\n" +
                _CalibrationDataModel.CalibratedBy + "\n" +
                _CalibrationDataModel.SoftwareVersion + "\n" +
                _CalibrationDataModel.CalibrationDone + "\n" +
                _CalibrationDataModel.CalibrationDue + "\n", ar_cal_reg, Brushes.Black, new Rectangle(equipmentLayout[DAT_X], equipmentLayout[BLK_Y], equipmentLayout[DAT_W], equipmentLayout[BLK_H]), Align_Near);

            //Title for Resistance Calibration
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LResistanceCalibration", "Resistance Calibration"), new Font("Lucia Sans", 19, FontStyle.Regular), Brushes.Black, new Rectangle(200, EquipmentDetails_Width - UnderlineOffset, 400, 30), Align_Centre);

            //Underline for ranges
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LLeadResistance", "Lead Resistance"), new Font("Arial", 11, FontStyle.Underline), Brushes.Black, new Rectangle(leadResistanceLayout[LAB_X] + 65, leadResistanceLayout[BLK_Y], leadResistanceLayout[LAB_W] + leadResistanceLayout[DAT_W] - 100, leadResistanceLayout[BLK_H]), Align_Centre);
            // The underlined heading is drawn at the top of the same block as the table. The table
            // text at 83 begins with a blank line so that its first row sits below this heading.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LTestLoad", "Test Load"), new Font("Arial", 11, FontStyle.Underline), Brushes.Black, new Rectangle(testLoadLayout[LAB_X], testLoadLayout[BLK_Y], testLoadLayout[LAB_W] + testLoadLayout[DAT_W] - 145, testLoadLayout[BLK_H]), Align_Centre);

            //Lead Resistance column text and values
            g.DrawString("\n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LTimes1Range", "Ohms x 1 range") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LTimes4Range", "Ohms x 4 range") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LTimes10Range", "Ohms x 10 range") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LTimes40Range", "Ohms x 40 range") + ": \n", ar_cal_reg, Brushes.Black, new Rectangle(leadResistanceLayout[LAB_X], leadResistanceLayout[BLK_Y], leadResistanceLayout[LAB_W], leadResistanceLayout[BLK_H]), Align_Far);
            // The leading newline leaves the first row free for the underlined heading. The four
            // ADC values match, in order, the x1, x4, x10 and x40 range labels drawn to the left.
            g.DrawString("\n" +
                _CalibrationDataModel.LeadResADC1.ToString() + "\n" +
                _CalibrationDataModel.LeadResADC2.ToString() + "\n" +
                _CalibrationDataModel.LeadResADC3.ToString() + "\n" +
                _CalibrationDataModel.LeadResADC4.ToString() + "\n", ar_cal_reg, Brushes.Black, new Rectangle(leadResistanceLayout[DAT_X], leadResistanceLayout[BLK_Y], leadResistanceLayout[DAT_W], leadResistanceLayout[BLK_H]), Align_Near);

            //Test Load column text and values
            g.DrawString("\n3.9 Ohms: \n16 Ohms: \n39 Ohms: \n160 Ohms: \n", ar_cal_reg, Brushes.Black, new Rectangle(testLoadLayout[LAB_X], testLoadLayout[BLK_Y], testLoadLayout[LAB_W], testLoadLayout[BLK_H]), Align_Far);
            // These four values match, in order, the fixed 3.9, 16, 39 and 160 ohm labels drawn
            // just before.
            g.DrawString("\n" +
                _CalibrationDataModel.LoadOhmsADC1.ToString() + "\n" +
                _CalibrationDataModel.LoadOhmsADC2.ToString() + "\n" +
                _CalibrationDataModel.LoadOhmsADC3.ToString() + "\n" +
                _CalibrationDataModel.LoadOhmsADC4.ToString() +
                "\n", ar_cal_reg, Brushes.Black, new Rectangle(testLoadLayout[DAT_X], testLoadLayout[BLK_Y], testLoadLayout[DAT_W], testLoadLayout[BLK_H]), Align_Near);

            // Output Calibration Title
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LOutputCalibration", "Output Calibration"), new Font("Lucia Sans", 19, FontStyle.Regular), Brushes.Black, new Rectangle(200, TestRange_Y - UnderlineOffset, 400, 30), Align_Centre);

            // Output Voltage & Current column
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LOutputVoltage", "Output Voltage") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LOutputCurrent", "Output Current") + ": \n", ar_cal_reg, Brushes.Black, new Rectangle(outputLayout[LAB_X], outputLayout[BLK_Y], outputLayout[LAB_W], outputLayout[BLK_H]), Align_Far);
            // Both output statements are printed as text already built by the model, with no unit
            // added here.
            g.DrawString(_CalibrationDataModel.OutputCalibrationVoltageStatement + "\n" + _CalibrationDataModel.OutputCalibrationCurrentStatement + "\n", ar_cal_reg, Brushes.Black, new Rectangle(outputLayout[DAT_X], outputLayout[BLK_Y], outputLayout[DAT_W], outputLayout[BLK_H]), Align_Near);

            // Supply Calibration Title
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSupplyCalibration", "Supply Calibration"), new Font("Lucia Sans", 19, FontStyle.Regular), Brushes.Black, new Rectangle(200, PrintDate_Y - UnderlineOffset, 400, 30), Align_Centre);

            // Supply ADC, Voltage, Low/High Limit 
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSupplyADC", "Supply ADC") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LSupplyVoltage", "Supply Voltage") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LSupplyLowLimit", "Supply Low Limit") + ": \n" +
                LanguagesManager.LabelsProvider.GetLabelTranslation("LSupplyHighLimit", "Supply High Limit") + ": \n", ar_cal_reg, Brushes.Black, new Rectangle(supplyLayout[LAB_X], supplyLayout[BLK_Y], supplyLayout[LAB_W], supplyLayout[BLK_H]), Align_Far);
            // The supply voltage and both limits get a " V" suffix, but the ADC reading does not.
            g.DrawString(_CalibrationDataModel.SupplyADC.ToString() + "\n" + _CalibrationDataModel.SupplyVoltage.ToString() + " V" + "\n" + _CalibrationDataModel.SupplyLowLimit.ToString() + " V" + "\n" + _CalibrationDataModel.SupplyHighLimit.ToString() + " V" + "\n", ar_cal_reg, Brushes.Black, new Rectangle(supplyLayout[DAT_X], supplyLayout[BLK_Y], supplyLayout[DAT_W], supplyLayout[BLK_H]), Align_Near);

            // The signature and company lines use fixed positions lower on the page, not the
            // layout arrays. Each label is right-aligned to x 250, where the dotted line at 109
            // starts.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSigned", "Signed") + ":", new Font("Lucia Sans", 14, FontStyle.Italic), Brushes.Black, new Rectangle(0, 920, 250, 30), Align_Far);
            g.DrawString(".........................................................................", new Font("Arial", 15, FontStyle.Regular), Brushes.Gray, new Rectangle(250, 920, 380, 30), Align_Near);
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LCaliCompanyTitle", "Company Title") + ":", new Font("Lucia Sans", 14, FontStyle.Italic), Brushes.Black, new Rectangle(0, 960, 250, 30), Align_Far);
            g.DrawString(".........................................................................", new Font("Arial", 15, FontStyle.Regular), Brushes.Gray, new Rectangle(250, 960, 380, 30), Align_Near);

            // The declaration is allowed a 250-high box so that a long translation can wrap over
            // several lines in the small font.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDeclaration", "The above equipment must be calibrated by a competent person using test equipment subject to regular calibration by an independent test house, using traceable standards in accordance with the company's BS EN ISO 9001:2008 quality system."), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(22, 1047, 760, 250), Align_Centre);
        }

        /// <summary>
        /// Prints the current image on a landscape page, scaled as large as it will fit without
        /// distortion and centred in the space below the header.
        /// </summary>
        private void _PageLayout_Image(Graphics g)
        {
            HeaderFooter_Landscape(g);

            // Works on a copy of _CurrentImage, so the rotation below does not change the image
            // the caller holds.
            Bitmap theImage = new Bitmap(_CurrentImage);

            // The header takes the top 137 units, and the 207 taken from the printable height
            // leaves room for the header and the footer.
            int titleHeight = 207;

            // Make a reactangle that is the maximum printable size
            Rectangle maxImageSize = new Rectangle(0,
                                                   137,
                                                   Globals.A4LANDSCAPE_PRINT_WIDTH,
                                                   Globals.A4LANDSCAPE_PRINT_HEIGHT - titleHeight);

            // if the current image is in portrait, then rotate it so it will print Landscape 
            if (theImage.Height > theImage.Width && theImage.Height > maxImageSize.Height)
            {
                // The image is turned only when it is portrait and also taller than the space
                // available. A small portrait image is printed upright.
                theImage.RotateFlip(RotateFlipType.Rotate270FlipNone);       // for Portrait
            }

            // Fit the image to available area by aspect ratio, need to know which dimension is bigger, so find the ratio
            double ratio = (double)theImage.Height / theImage.Width;

            // Work out a rec based on the width
            Rectangle imageSize = GetRectAspectRatioW(new Point(0, 137), ratio, Globals.A4LANDSCAPE_PRINT_WIDTH);

            // is this recs height too big, if so its the height the is bigger, so get a rec based on height
            if (imageSize.Height > maxImageSize.Height)
            {
                // The width-based fit was too tall, so the fit is made to the available height
                // instead, using the inverse ratio.
                double ratio1 = (double)theImage.Width / theImage.Height;
                imageSize = GetRectAspectRatioH(new Point(0, 137), ratio1, maxImageSize.Height); // get a sized rec
            }

            // okay we now have rec that we can centre image within the allowed print area
            int left = (int)Math.Round((maxImageSize.Width - imageSize.Width) / 2.0); // center it horizontally
            // Centres the image in the area left free. For example, an area 1000 wide with an
            // image 800 wide gives left = 100, and the same halving of the spare height is then
            // pushed down by 137 to clear the header.
            int top = (int)Math.Round((maxImageSize.Height - imageSize.Height) / 2.0) + 137; // center it vertically, the + 137 is to take into account the header

            g.DrawImage(theImage, new Rectangle(left, top, imageSize.Width, imageSize.Height));
            // The copy is disposed once drawn; the original _CurrentImage is left as it is.
            theImage.Dispose();
        }

        /// <summary>
        /// Exports an image file as a JPEG at a path the user chooses. Unlike the print path, any
        /// portrait image is rotated, whatever its size.
        /// </summary>
        public void SaveImage(string imageFile)
        {
            // GDI+ keeps the source file open while this Bitmap exists, which is why it is
            // disposed at the end of the method.
            Bitmap theImage = new Bitmap(imageFile);

            if (theImage.Height > theImage.Width)
            {
                theImage.RotateFlip(RotateFlipType.Rotate270FlipNone);       // for Portrait
            }

            var saveDialog = new SaveFileDialog();
            saveDialog.Title = "Save weld image";

            // Only a .jpg filter is offered, which matches the JPEG encoder used when saving.
            saveDialog.Filter = "(*.jpg)|*.jpg";
            saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The suggested name keeps the source file's base name and swaps its extension to
            // .jpg, so a source .png is offered as the same name ending in .jpg.
            saveDialog.FileName = Path.GetFileNameWithoutExtension(imageFile) + ".jpg";
            saveDialog.OverwritePrompt = true;
            // This Microsoft.Win32 dialog returns a nullable bool, so the comparison with true
            // treats a cancelled or closed dialog as no save.
            if (saveDialog.ShowDialog() == true)
            {
                // The image is written as a JPEG only when the user confirms the dialog.
                theImage.Save(saveDialog.FileName, ImageFormat.Jpeg);
            }

            // Disposed whether or not the user saved, which releases the source file.
            theImage.Dispose();
        }
        #endregion
    }
}
