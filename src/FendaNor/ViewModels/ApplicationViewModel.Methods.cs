/*
 * Builds a printable "Scanned Barcodes Datasheet" page and offers a few helpers for copying files,
 * taking snapshots and raising events. DrawBarcodeBreakdown paints onto a System.Drawing Graphics
 * supplied by the caller. It reads from WeldData.DataFile: owner and weld details go in a fixed
 * header, the main barcode goes below it, and up to four trace barcodes follow, each with ISO or
 * ASTM details. The trace rows are packed downward, so a trace whose type is None leaves no gap.
 * The other methods stand alone: copying into a repository folder with an overwrite prompt,
 * rendering a WPF element to JPEG bytes, turning bytes into a GDI+ Image, and raising
 * OnLongOperationCompleted.
 */
using FendaNor.Common;
using FendaNor.Dialogs;
using FendaNor.Model;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brushes = System.Drawing.Brushes;
using Pen = System.Drawing.Pen;

namespace FendaNor.ViewModels
{
    public partial class ApplicationViewModel : BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    { 
        /// <summary>
        /// Bare file names of the XML lookup files, not full paths. They are public static and not
        /// readonly, so any code can reassign them at run time.
        /// </summary>
        public static string DAT_INDEX_FILE = "DATLookup.xml";
        public static string RDF_INDEX_FILE = "RDFLookup.xml";

        #region Report Creation Methods

        /// <summary>
        /// Draws the whole datasheet onto g in fixed page coordinates, working top to bottom: the
        /// title, the owner and weld header, the main barcode with electrical details, then one row
        /// for each trace whose type is not None. The labels come from LabelsProvider, with the
        /// English text as fallback. The values are concatenated straight from the data file's
        /// properties, so a null property prints as an empty line and keeps the lines of each
        /// column aligned with its labels.
        /// </summary>
        private void DrawBarcodeBreakdown(System.Drawing.Graphics g)
        {
            // Centres each barcode's text horizontally under its image, which is drawn with the
            // same x and width.
            StringFormat stringFormat = new StringFormat() { Alignment = StringAlignment.Center };
            var file = WeldData.DataFile;

            // Default top y of each row. The rows from r3Top down are 150 apart, which matches
            // b3Height, so the trace rows can be moved in whole steps of one row height.
            int r1Top = 190;
            int r2Top = 350;
            int r3Top = 500;
            int r4Top = 650;
            int r5Top = 800;
            int r6Top = 950;
            int rowHt = 100;
            int b3Height = 150; // row height
            // Every barcode image is drawn at 185 by 70 from x = 50, which is left of the label
            // columns that begin at x = 260.
            int barcodeW = 185;
            int barcodeH = 70;
            int barcodeLft = 50;
            // Length of the grey separator lines, which are centred on x = 410 (410 - 600/2 = 110,
            // so each line runs from 110 to 710).
            int lblWdth = 600;

            // Each row array holds label x, label width, value x, value width, top y and height.
            // For row1 the labels fill 10..220 and are right-aligned, and the values start at 220,
            // so each label's colon sits directly against its value. Index 4 is the one entry that
            // changes later, when trace rows are packed.
            int[] row1 = { 10, 210, 220, 210, r1Top, rowHt };
            int[] row1R = { 400, 210, 610, 210, r1Top, rowHt };
            // Rows 2 to 6 share one shape: labels 260..390 and values 390..690. The right-hand
            // arrays put their labels at 530 or 550 and their values at 680, each 110 wide.
            int[] row2 = { 260, 130, 390, 300, r2Top, b3Height };
            // Row 2's right labels are 20 units wider (530..680) than those of the trace rows
            // (550..680), to give room for longer electrical captions such as "Temperature
            // Coefficient".
            int[] row2R = { 530, 150, 680, 110, r2Top, b3Height };   // R = Right
            int[] row3 = { 260, 130, 390, 300, r3Top, b3Height };
            int[] row3R = { 550, 130, 680, 110, r3Top, b3Height };   // R = Right
            int[] row4 = { 260, 130, 390, 300, r4Top, b3Height };
            int[] row4R = { 550, 130, 680, 110, r4Top, b3Height };   // R = Right
            int[] row5 = { 260, 130, 390, 300, r5Top, b3Height };
            int[] row5R = { 550, 130, 680, 110, r5Top, b3Height };   // R = Right
            int[] row6 = { 260, 130, 390, 300, r6Top, b3Height };
            int[] row6R = { 550, 130, 680, 110, r6Top, b3Height };   // R = Right

            // Barcode arrays hold x, y, width and height. Their y, index 1, starts at each row's
            // default top and is overwritten for the trace rows.
            int[] barcode1 = { barcodeLft, r2Top, barcodeW, barcodeH };
            int[] barcode2 = { barcodeLft, r3Top, barcodeW, barcodeH };
            int[] barcode3 = { barcodeLft, r4Top, barcodeW, barcodeH };
            int[] barcode4 = { barcodeLft, r5Top, barcodeW, barcodeH };
            int[] barcode5 = { barcodeLft, r6Top, barcodeW, barcodeH };

            // Title
            g.DrawString("Scanned Barcodes Datasheet", new Font("Lucia Sans", 24, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(225 - 203, 140, 775 - 2, 55), Align_Centre);


            // Row 1
            g.DrawString
                (LabelsProvider.GetLabelTranslation("LOwnerDetails1", "Owner Details 1") + ":\n" +
                LabelsProvider.GetLabelTranslation("LOwnerDetails2", "Owner Details 2") + ":\n" +
                LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ":\n\n" +
                LabelsProvider.GetLabelTranslation("LStatus", "Status") + ":",
                ar_9_bol, Brushes.Black,
                new System.Drawing.Rectangle(row1[0], row1[4], row1[1], row1[5]), Align_Far);

            // Right half of the header. Its five label lines pair one-to-one with the five value
            // lines drawn below at row1R[2].
            g.DrawString
                (LabelsProvider.GetLabelTranslation("LWeldNumber", "Weld Number") + ":\n" +
                LabelsProvider.GetLabelTranslation("LOperator", "Operator") + ":\n" +
                LabelsProvider.GetLabelTranslation("LDateTime", "Date/Time") + ":\n" +
                LabelsProvider.GetLabelTranslation("LJobReference", "Job Reference") + ":\n" +
                LabelsProvider.GetLabelTranslation("LLocation", "Location") + ":",
                ar_9_bol, Brushes.Black,
                new System.Drawing.Rectangle(row1R[0], row1R[4], row1R[1], row1R[5]), Align_Far);

            // Left header values. The doubled "\n" before Status matches the blank line in the
            // label block above, so Status lines up with its caption.
            g.DrawString(
                file.WeldUnitDetails.Owner1 + "\n" +
                file.WeldUnitDetails.Owner2 + "\n" +
                file.WeldUnitDetails.SerialNumber + "\n\n" +
                file.WeldDetails.Status,
                ar_9_reg, Brushes.Black,
                new System.Drawing.Rectangle(row1[2], row1[4], row1[3], row1[5]));

            g.DrawString(
                file.WeldDetails.WeldNumber + "\n" +
                file.WeldDetails.Operator + "\n" +
                file.WeldDetails.WeldDate + "\n" +
                file.WeldDetails.JobRef + "\n" +
                file.WeldDetails.Location,
                ar_9_reg, Brushes.Black,
                new System.Drawing.Rectangle(row1R[2], row1R[4], row1R[3], row1R[5]));

            // A 1-unit-high rectangle drawn with a 2-wide pen, which shows as a thin horizontal
            // rule 30 units above row 2 (y = 320).
            g.DrawRectangle(new Pen(Brushes.LightGray, 2), 410 - lblWdth / 2, r2Top - 30, lblWdth, 1);

            // The main barcode bitmap is scaled into the 185x70 box at y = 350. Its text goes 5
            // units below it (y = 425) in a box 15 high, which fits one line.
            g.DrawImage(this.WeldData.BarcodeBmp, new System.Drawing.Rectangle(barcode1[0], barcode1[1], barcode1[2], barcode1[3]));
            g.DrawString(file.WeldDetails.Barcode, new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular), Brushes.Black, new Rectangle(barcode1[0], barcode1[1] + barcode1[3] + 5, barcode1[2], 15), stringFormat);

            // Row 2
            g.DrawString
                (LabelsProvider.GetLabelTranslation("LFitting", "Fitting") + ":\n" +
                LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                LabelsProvider.GetLabelTranslation("LWeldingTime", "Welding Time") + ":\n" +
                LabelsProvider.GetLabelTranslation("LCoolingTime", "Cooling Time") + ":",
                ar_9_bol, Brushes.Black,
                new System.Drawing.Rectangle(row2[0], row2[4], row2[1], row2[5]), Align_Far);

            // Electrical labels of row 2, right column. The matching values below append " V" and
            // " Ω" units to the first three lines.
            g.DrawString
                (LabelsProvider.GetLabelTranslation("LVoltage", "Voltage") + ":\n" +
                LabelsProvider.GetLabelTranslation("LResistance", "Resistance") + ":\n" +
                LabelsProvider.GetLabelTranslation("LTargetResistance", "Target Resistance") + ":\n" +
                LabelsProvider.GetLabelTranslation("LResistanceTolerance", "Resistance Tolerance") + ":\n" +
                LabelsProvider.GetLabelTranslation("LTempCoefficient", "Temperature Coefficient") + ":",
                ar_9_bol, Brushes.Black,
                new System.Drawing.Rectangle(row2R[0], row2R[4], row2R[1], row2R[5]), Align_Far);

            g.DrawString(
                file.WeldDetails.Fitting + "\n" +
                file.WeldDetails.Manufacturer + "\n" +
                file.WeldDetails.WeldingTime + "\n" +
                file.WeldDetails.CoolingTime,
                ar_9_reg, Brushes.Black,
                new System.Drawing.Rectangle(row2[2], row2[4], row2[3], row2[5]));

            g.DrawString(
                file.WeldDetails.Voltage + " V\n" +
                file.WeldDetails.Resistance + " Ω\n" +
                file.WeldDetails.TargetResistance + " Ω\n" +
                file.WeldDetails.ResistanceTolerance + "\n" +
                file.WeldDetails.TemperatureCoefficient,
                ar_9_reg, Brushes.Black,
                new System.Drawing.Rectangle(row2R[2], row2R[4], row2R[3], row2R[5]));

            // Second rule at y = 470. It uses r3Top before any trace packing; since the first
            // trace row adds 0 to r3Top, that value stays 500.
            g.DrawRectangle(new Pen(Brushes.LightGray, 2), 410 - lblWdth / 2, r3Top - 30, lblWdth, 1);

            #region Row 3 and above

            // Second-line captions under each trace barcode. They stay empty unless the file type
            // is RDF, so for other files the text under the barcode is the barcode string followed
            // by an empty line.
            string fittingBatch = "";
            string componentBatch = "";
            string componentBatch2 = "";
            string fittingFixtureID = "";

            // RDF-specific additional legends for Traces
            if (this.FileType == FileType.RDF)
            {
                fittingBatch = "Fitting Batch";
                componentBatch = "Component Batch 1";
                componentBatch2 = "Component Batch 2";
                fittingFixtureID = "Optional Fitting Data";
            }
            // Counts the trace rows drawn so far. Each row that is present takes the next slot at
            // r3Top + 150 * yCnt, so a missing trace leaves no blank band.
            int yCnt = 0;
            if (this.WeldData.DataFile.WeldDetails.Trace1Type != WeldDetails.TraceType.None)
            {
                // yCnt is 0 here, so r3Top += 0 leaves it at 500, and the row's top, its
                // right-hand top and its barcode y all become 500. yCnt then becomes 1 for the
                // next trace row.
                row3[4] = row3R[4] = barcode2[1] = r3Top += (b3Height * yCnt++);
                // Row 3
                g.DrawImage(file.WeldDetails.TraceDetailsList[0].BarcodeBmp, new System.Drawing.Rectangle(barcode2[0], barcode2[1], barcode2[2], barcode2[3]));
                // Unlike the main barcode, the text box starts right at the image's bottom edge
                // and is 40 high, so it can hold the barcode string plus the RDF caption line.
                g.DrawString(file.WeldDetails.TraceDetailsList[0].Barcode + "\n" + fittingBatch, new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular), Brushes.Black, new Rectangle(barcode2[0], barcode2[1] + barcode2[3], barcode2[2], 40), stringFormat);

                // ISO traces use both columns: five component lines on the left and six material
                // lines on the right. If the type is neither ISO nor ASTM, only the barcode image
                // and its text are drawn.
                if (file.WeldDetails.Trace1Type == WeldDetails.TraceType.ISO)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter1", "Diameter 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter2", "Diameter 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSDR", "SDR") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row3[0], row3[4], row3[1], row3[5]), Align_Far);

                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LPECompound", "PE Compound") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LPEDesignation", "PE Designation") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMFR", "MFR") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdBatch", "Production Batch") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdSite", "Production Site") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMatType", "Material Type") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row3R[0], row3R[4], row3R[1], row3R[5]), Align_Far);

                    // The five ISO values line up with the five left labels above. The next block
                    // pairs six values with the six right labels.
                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[0].ISOComponent + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISOManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISODiameter1 + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISODiameter2 + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISOSDRValue,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row3[2], row3[4], row3[3], row3[5]));
                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[0].ISOPECompound + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISOPEDesignation + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISOMFR + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISOProdBatch + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISOProdSite + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ISOMaterialType,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row3R[2], row3R[4], row3R[3], row3R[5]));
                }
                // ASTM traces use only the left column, with seven lines. At 9-point text these
                // fit in the 150-high box, and row3R is left unused.
                if (file.WeldDetails.Trace1Type == WeldDetails.TraceType.ASTM)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize1", "Size 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize2", "Size 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LCompMaterial", "Component Material") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LLotCode", "Lot Code") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdDate", "Production Date") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row3[0], row3[4], row3[1], row3[5]), Align_Far);

                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[0].ASTMComponentType + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ASTMManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ASTMComponentSize1 + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ASTMComponentSize2 + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ASTMComponentMaterial + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ASTMManufacturerLotCode + "\n" +
                        file.WeldDetails.TraceDetailsList[0].ASTMProductionDateText,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row3[2], row3[4], row3[3], row3[5]));
                }
            }
            // Same pattern for the second trace, but it is placed at r3Top + 150 * yCnt instead of
            // at its default 650. Example: if trace 1 is None, yCnt is still 0, so this row takes
            // y = 500 and fills trace 1's slot. If trace 1 is present, yCnt is 1 and the row goes
            // at 650.
            if (this.WeldData.DataFile.WeldDetails.Trace2Type != WeldDetails.TraceType.None)
            {
                // Assigning r4Top here only keeps the variable in step with the row's position.
                // The drawing itself reads row4, row4R and barcode3.
                row4[4] = row4R[4] = barcode3[1] = r4Top = r3Top + (b3Height * yCnt++);
                // Row 4
                g.DrawImage(file.WeldDetails.TraceDetailsList[1].BarcodeBmp, new System.Drawing.Rectangle(barcode3[0], barcode3[1], barcode3[2], barcode3[3]));
                // Uses the second-line caption for trace 2 (RDF only) under its barcode.
                g.DrawString(file.WeldDetails.TraceDetailsList[1].Barcode + "\n" + componentBatch, new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular), Brushes.Black, new Rectangle(barcode3[0], barcode3[1] + barcode3[3], barcode3[2], 40), stringFormat);

                if (file.WeldDetails.Trace2Type == WeldDetails.TraceType.ISO)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter1", "Diameter 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter2", "Diameter 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSDR", "SDR") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row4[0], row4[4], row4[1], row4[5]), Align_Far);

                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LPECompound", "PE Compound") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LPEDesignation", "PE Designation") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMFR", "MFR") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdBatch", "Production Batch") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdSite", "Production Site") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMatType", "Material Type") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row4R[0], row4R[4], row4R[1], row4R[5]), Align_Far);

                    // ISO values for trace 2, read from TraceDetailsList[1], in the same order as
                    // the labels drawn just above.
                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[1].ISOComponent + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISOManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISODiameter1 + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISODiameter2 + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISOSDRValue,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row4[2], row4[4], row4[3], row4[5]));

                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[1].ISOPECompound + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISOPEDesignation + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISOMFR + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISOProdBatch + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISOProdSite + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ISOMaterialType,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row4R[2], row4R[4], row4R[3], row4R[5]));

                }
                // The ASTM layout for trace 2 matches trace 1's: seven lines in the left column
                // only.
                if (file.WeldDetails.Trace2Type == WeldDetails.TraceType.ASTM)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize1", "Size 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize2", "Size 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LCompMaterial", "Component Material") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LLotCode", "Lot Code") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdDate", "Production Date") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row4[0], row4[4], row4[1], row4[5]), Align_Far);

                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[1].ASTMComponentType + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ASTMManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ASTMComponentSize1 + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ASTMComponentSize2 + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ASTMComponentMaterial + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ASTMManufacturerLotCode + "\n" +
                        file.WeldDetails.TraceDetailsList[1].ASTMProductionDateText,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row4[2], row4[4], row4[3], row4[5]));
                }
            }
            // Third trace. With all three traces present, yCnt is 2 here and the row lands at 500
            // + 300 = 800. With only this trace present, it moves up to 500.
            if (this.WeldData.DataFile.WeldDetails.Trace3Type != WeldDetails.TraceType.None)
            {
                // Packs the third trace row into the next free slot and advances yCnt.
                row5[4] = row5R[4] = barcode4[1] = r5Top = r3Top + (b3Height * yCnt++);
                // Row 5
                g.DrawImage(file.WeldDetails.TraceDetailsList[2].BarcodeBmp, new System.Drawing.Rectangle(barcode4[0], barcode4[1], barcode4[2], barcode4[3]));
                // The RDF caption for this position is the second component-batch legend.
                g.DrawString(file.WeldDetails.TraceDetailsList[2].Barcode + "\n" + componentBatch2, new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular), Brushes.Black, new Rectangle(barcode4[0], barcode4[1] + barcode4[3], barcode4[2], 40), stringFormat);

                if (file.WeldDetails.Trace3Type == WeldDetails.TraceType.ISO)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter1", "Diameter 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter2", "Diameter 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSDR", "SDR") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row5[0], row5[4], row5[1], row5[5]), Align_Far);

                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LPECompound", "PE Compound") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LPEDesignation", "PE Designation") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMFR", "MFR") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdBatch", "Production Batch") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdSite", "Production Site") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMatType", "Material Type") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row5R[0], row5R[4], row5R[1], row5R[5]), Align_Far);

                    // Trace 3's ISO component values go in the left column and its material values
                    // in the right, from TraceDetailsList[2].
                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[2].ISOComponent + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISOManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISODiameter1 + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISODiameter2 + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISOSDRValue,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row5[2], row5[4], row5[3], row5[5]));

                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[2].ISOPECompound + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISOPEDesignation + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISOMFR + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISOProdBatch + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISOProdSite + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ISOMaterialType,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row5R[2], row5R[4], row5R[3], row5R[5]));

                }
                // ASTM details for trace 3: left column only.
                if (file.WeldDetails.Trace3Type == WeldDetails.TraceType.ASTM)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize1", "Size 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize2", "Size 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LCompMaterial", "Component Material") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LLotCode", "Lot Code") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdDate", "Production Date") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row5[0], row5[4], row5[1], row5[5]), Align_Far);

                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[2].ASTMComponentType + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ASTMManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ASTMComponentSize1 + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ASTMComponentSize2 + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ASTMComponentMaterial + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ASTMManufacturerLotCode + "\n" +
                        file.WeldDetails.TraceDetailsList[2].ASTMProductionDateText,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row5[2], row5[4], row5[3], row5[5]));
                }
            }
            // Fourth trace. With all four present it lands at 500 + 450 = 950, its default. With
            // fewer present it moves up by 150 for each trace that is missing.
            if (this.WeldData.DataFile.WeldDetails.Trace4Type != WeldDetails.TraceType.None)
            {
                // Packs the fourth trace row and advances yCnt. The counter is not read after this
                // row.
                row6[4] = row6R[4] = barcode5[1] = r6Top = r3Top + (b3Height * yCnt++);
                // Row 6
                g.DrawImage(file.WeldDetails.TraceDetailsList[3].BarcodeBmp, new System.Drawing.Rectangle(barcode5[0], barcode5[1], barcode5[2], barcode5[3]));
                // Under RDF, the caption under this barcode is the optional fitting data legend.
                g.DrawString(file.WeldDetails.TraceDetailsList[3].Barcode + "\n" + fittingFixtureID, new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular), Brushes.Black, new Rectangle(barcode5[0], barcode5[1] + barcode5[3], barcode5[2], 40), stringFormat);

                if (file.WeldDetails.Trace4Type == WeldDetails.TraceType.ISO)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter1", "Diameter 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LDiameter2", "Diameter 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSDR", "SDR") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row6[0], row6[4], row6[1], row6[5]), Align_Far);

                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LPECompound", "PE Compound") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LPEDesignation", "PE Designation") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMFR", "MFR") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdBatch", "Production Batch") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdSite", "Production Site") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LMatType", "Material Type") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row6R[0], row6R[4], row6R[1], row6R[5]), Align_Far);

                    // ISO values for trace 4, read from TraceDetailsList[3].
                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[3].ISOComponent + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISOManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISODiameter1 + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISODiameter2 + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISOSDRValue,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row6[2], row6[4], row6[3], row6[5]));

                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[3].ISOPECompound + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISOPEDesignation + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISOMFR + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISOProdBatch + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISOProdSite + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ISOMaterialType,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row6R[2], row6R[4], row6R[3], row6R[5]));

                }
                // ASTM details for trace 4: seven lines in the left column at row6's packed
                // position.
                if (file.WeldDetails.Trace4Type == WeldDetails.TraceType.ASTM)
                {
                    g.DrawString
                        (LabelsProvider.GetLabelTranslation("LComponent", "Component") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize1", "Size 1") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LSize2", "Size 2") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LCompMaterial", "Component Material") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LLotCode", "Lot Code") + ":\n" +
                        LabelsProvider.GetLabelTranslation("LProdDate", "Production Date") + ":",
                        ar_9_bol, Brushes.Black,
                        new System.Drawing.Rectangle(row6[0], row6[4], row6[1], row6[5]), Align_Far);

                    // Values match the seven ASTM labels line for line. The production date is
                    // taken from its text property, not formatted here.
                    g.DrawString(
                        file.WeldDetails.TraceDetailsList[3].ASTMComponentType + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ASTMManufacturer + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ASTMComponentSize1 + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ASTMComponentSize2 + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ASTMComponentMaterial + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ASTMManufacturerLotCode + "\n" +
                        file.WeldDetails.TraceDetailsList[3].ASTMProductionDateText,
                        ar_9_reg, Brushes.Black,
                        new System.Drawing.Rectangle(row6[2], row6[4], row6[3], row6[5]));
                }
            }
            #endregion
        }

        #endregion Report Creation Methods
        /// <summary>
        /// Copy file to DestDir, and check for existence
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="destinationRootDir"></param>
        /// <param name="relSubDir"></param>
        /// <returns></returns>
        private string CopyFileToDestDirectory(string fileName, string destinationRootDir, string relSubDir)
        {
            // Only the file name is kept, so the copy sits directly in the root or in the root
            // plus relSubDir, whatever folder the source was in. Example: "C:\tmp\a.dat" with root
            // "D:\repo" and relSubDir "Site1" gives "D:\repo\Site1\a.dat". With a blank relSubDir
            // it gives "D:\repo\a.dat".
            string justFileName = System.IO.Path.GetFileName(fileName);
            string destFileName = System.IO.Path.Combine(destinationRootDir, justFileName);
            // A null, empty or whitespace-only sub-directory means the root itself is the target.
            // Otherwise the folder is created when it does not exist yet.
            if (!(string.IsNullOrWhiteSpace(relSubDir)))
            {
                var destDir = System.IO.Path.Combine(destinationRootDir, relSubDir);
                if (!(System.IO.Directory.Exists(destDir)))
                {
                    System.IO.Directory.CreateDirectory(destDir);
                }
                destFileName = System.IO.Path.Combine(destDir, justFileName); ;
            }
            // An existing target is never replaced silently: the user must confirm the overwrite
            // first.
            if (System.IO.File.Exists(destFileName))
            {
                // The dialog runs through Dispatcher.Invoke, which runs the delegate synchronously
                // on the UI thread. This method can therefore run off that thread, and res is
                // already set when Invoke returns.
                var res = 0;
                Dispatcher.Invoke(() =>
                {
                    res = (int)Globals.MessageBox.ShowDialog(LabelsProvider.GetLabelTranslation("TText020", "The datFile already exists in the repository. Do you want to overwrite it ?"),
                        LabelsProvider.GetLabelTranslation("TQuestion", "Question"), new MessageButton[] { MessageButton.Yes, MessageButton.No }, MessageBoxPageImage.Question);
                });
                // Any answer other than Yes, including the dialog being closed, throws with a
                // translated message. The caller gets an exception, not a null path, and nothing
                // is copied.
                if (res != (int)MessageBoxPageResult.Yes)
                {
                    throw new System.Exception(LabelsProvider.GetLabelTranslation("TText021", "Overwriting the datFile is not allowed !"));
                }
                else
                {
                    // The old file is deleted before the copy, so the copy does not run into an
                    // existing target. The 3 is passed on to the helper unchanged.
                    Helpers.TryDeleteFile(destFileName, 3);
                }
            }
            // copy from temp extract to repository
            Helpers.TryCopyFile(fileName, destFileName, 3);
            // Returns the full path the file was copied to, which includes relSubDir when one was
            // given.
            return destFileName;
        }

        /// <summary>
        /// Renders a WPF element as it currently appears into a JPEG, enlarged by scale, and
        /// returns the encoded bytes. The element needs a non-zero RenderSize, so it must already
        /// have been laid out.
        /// </summary>
        public byte[] GetJpgImage(UIElement source, double scale, int quality)
        {
            double actualHeight = source.RenderSize.Height;
            double actualWidth = source.RenderSize.Width;

            double renderHeight = actualHeight * scale;
            double renderWidth = actualWidth * scale;

            // Pixel size is the layout size times scale, truncated by the int casts. Example:
            // 300.6 x 200 at scale 2 gives 601 x 400 pixels. At 96 DPI one device-independent unit
            // maps to one pixel.
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)renderWidth, (int)renderHeight, 96, 96, PixelFormats.Pbgra32);
            // The VisualBrush paints the source's live visual, so the snapshot shows the element
            // as rendered, not a copy of its data.
            VisualBrush sourceBrush = new VisualBrush(source);

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            using (drawingContext)
            {
                // The scale transform is pushed first, so both rectangles can be given in unscaled
                // layout units and still fill the enlarged bitmap.
                drawingContext.PushTransform(new ScaleTransform(scale, scale));
                // A white fill is drawn under the element so that its transparent areas come out
                // white in the JPEG, which has no alpha channel.
                drawingContext.DrawRectangle(new SolidColorBrush(Colors.White), null, new Rect(new System.Windows.Point(0, 0), new System.Windows.Point(actualWidth, actualHeight)));
                drawingContext.DrawRectangle(sourceBrush, null, new Rect(new System.Windows.Point(0, 0), new System.Windows.Point(actualWidth, actualHeight)));
            }
            // Only once the drawing context is closed (at the end of the using block) is the
            // visual's content committed and ready to be rendered into the bitmap.
            renderTarget.Render(drawingVisual);

            var jpgBitmapEncoder = new JpegBitmapEncoder();
            // QualityLevel accepts 1 to 100, so a quality outside that range makes this assignment
            // throw.
            jpgBitmapEncoder.QualityLevel = quality;
            jpgBitmapEncoder.Frames.Add(BitmapFrame.Create(renderTarget));

            byte[] result;

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                jpgBitmapEncoder.Save(stream);
                // ToArray copies the encoded bytes out before the stream is disposed, so the
                // returned array stays valid after the using block.
                result = stream.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Decodes image bytes in any format GDI+ can read into a System.Drawing Image, for example
        /// JPEG bytes from GetJpgImage.
        /// </summary>
        public System.Drawing.Image byteArrayToDrawingImage(byte[] bytes)
        {
            // The stream is not disposed here, because an Image created with FromStream can go on
            // reading from its stream for as long as the Image is in use.
            var ms = new System.IO.MemoryStream(bytes);
            return System.Drawing.Image.FromStream(ms);
        }

        /// <summary>
        /// Fires OnLongOperationCompleted with empty event arguments. When nothing has subscribed,
        /// the null check makes this a no-op.
        /// </summary>
        private void RaiseLongOperationCompleted()
        {
            if (OnLongOperationCompleted != null)
                OnLongOperationCompleted(this, new EventArgs());
        }
    }
}
