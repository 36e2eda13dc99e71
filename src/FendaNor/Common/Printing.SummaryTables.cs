/*
 * Draws one page's share of a weld-record summary table with GDI+, in one of two column layouts,
 * each starting at _SummaryCurrentY and keeping below _SummaryMaxY. Both layouts walk
 * _SummaryCurrentSerialRecords in order, open a SQLite connection for each record, select its row
 * by SEQNO from the table named by its DBTable, and draw the fields into fixed columns. Records
 * that get drawn are flagged Printed and then removed from the list, so whatever is left is the
 * remainder for a later call. _MultiPageSerial is set to true when a layout finds the page too
 * short. TableLayout_Summary_Sbox sizes its body and row limit before drawing.
 * TableLayout_Summary_Gator measures text to size each row and draws the body borders only once
 * all rows are placed.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using FendaNor.Model;

namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
        /// <summary>
        /// Draws the fixed-height layout: a header row of translated labels, gray borders for each
        /// column spanning the whole body, then one line of text per record. Body height and the
        /// row cap are worked out before anything is drawn, which is what lets the column borders
        /// go down ahead of the rows. On return, _SummaryCurrentY sits one line below the last
        /// record visited, and records past the cap are still in the list.
        /// </summary>
        private void TableLayout_Summary_Sbox(Graphics g)
        {
            // Kept so the borders can be placed after _SummaryCurrentY moves.
            int _TableTopY = _SummaryCurrentY;

            // _RectHeight is the header row height; _LineHeight is the height given to each record
            // row.
            int _RectHeight = _HeaderHeight;
            // 400 is only a starting value and is replaced by the record-based height two
            // statements later.
            int _TableBodyHeight = 400;
            int _LineHeight = _RecordLineHeight;
            // Row cap used when the whole list fits in height. The check below replaces it only
            // when the page is too short, so a list that fits still prints at most 37 records in
            // one call.
            int _MaxRowsPerPage = 37;

            // One line per record. For example, 12 records at a line height of 14 give 168.
            _TableBodyHeight = _SummaryCurrentSerialRecords.Count * _LineHeight;

            // The added _LineHeight keeps one spare line below the table. Example: Y 200, header
            // 30, 12 records at 14 (168) plus a spare 14 gives 412, so a max Y of 750 passes and
            // the body keeps its 168.
            if ((_SummaryCurrentY + _RectHeight + _TableBodyHeight + _LineHeight) > _SummaryMaxY)
            {
                // When the table is too tall, the body is stretched to end exactly at
                // _SummaryMaxY. Example: Y 200, header 30 and max Y 750 give a body of 750 - 230 =
                // 520.
                _TableBodyHeight = _SummaryMaxY - (_SummaryCurrentY + _RectHeight);
                // The cap becomes the whole number of lines that fit in the body: 520 / 14 = 37.1
                // floors to 37 rows.
                _MaxRowsPerPage = Convert.ToInt32(Math.Floor((double)_TableBodyHeight / _LineHeight));
                _MultiPageSerial = true; /* There are more records than can fit on this page, move to next page */
            }

            // Columns abut: each X is the previous column's X plus its width (35 + 34 = 69, 69 +
            // 110 = 179, and so on), ending with Status at 935 + 160 = 1095. Declaration order is
            // not page order: Welding Time (663) and Actual Welding Time (713) sit between
            // Manufacturer and Cooling Time (763). Changing one width means shifting every X to
            // its right.
            int weldNo_X = 35;
            int weldNo_RectWidth = 34;
            int datetime_X = 69;
            int datetime_RectWidth = 110;
            int operator_X = 179;
            int operator_RectWidth = 110;
            int jobRef_X = 289;
            int jobRef_RectWidth = 110;
            int volt_X = 399;
            int volt_RectWidth = 40;
            int fit_X = 439;
            int fit_RectWidth = 154;
            int mfg_X = 593;
            int mfg_RectWidth = 70;
            int coolingTime_X = 763;
            int coolingTime_RectWidth = 60;
            int achievedCooling_X = 823;
            int achievedCooling_RectWidth = 60;
            int weldTime_X = 663;
            int weldTime_RectWidth = 50;
            int achievedTime_X = 713;
            int achievedTime_RectWidth = 50;
            int clamped_X = 883;
            int clamped_RectWidth = 52;
            int status_X = 935;
            int status_RectWidth = 160;

            // Each label is looked up by key with an English fallback and drawn into its header
            // cell, so a long translation wraps or is clipped within _RectHeight.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LWeld", "Weld"), _Sum_Font_Bold, Brushes.Black, new Rectangle(weldNo_X, _TableTopY, weldNo_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDateTime", "Date/Time"), _Sum_Font_Bold, Brushes.Black, new Rectangle(datetime_X, _TableTopY, datetime_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "Operator"), _Sum_Font_Bold, Brushes.Black, new Rectangle(operator_X, _TableTopY, operator_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJobReference", "Job Reference"), _Sum_Font_Bold, Brushes.Black, new Rectangle(jobRef_X, _TableTopY, jobRef_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LVoltage", "Voltage"), _Sum_Font_Bold, Brushes.Black, new Rectangle(volt_X, _TableTopY, volt_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LFitting", "Fitting"), _Sum_Font_Bold, Brushes.Black, new Rectangle(fit_X, _TableTopY, fit_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer"), _Sum_Font_Bold, Brushes.Black, new Rectangle(mfg_X, _TableTopY, mfg_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolingTime", "Cooling Time"), _Sum_Font_Bold, Brushes.Black, new Rectangle(coolingTime_X, _TableTopY, coolingTime_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LActualCoolingTime", "Actual Cooling Time"), _Sum_Font_Bold, Brushes.Black, new Rectangle(achievedCooling_X, _TableTopY, achievedCooling_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldingTime", "Welding Time"), _Sum_Font_Bold, Brushes.Black, new Rectangle(weldTime_X, _TableTopY, weldTime_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LActualWeldingTime", "Actual Welding Time"), _Sum_Font_Bold, Brushes.Black, new Rectangle(achievedTime_X, _TableTopY, achievedTime_RectWidth, _RectHeight));
            // Clamped and Scraped share one 52-wide cell, joined with a slash to match the two
            // tick marks drawn in each row.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LClamped", "Clamped") + "/" + LanguagesManager.LabelsProvider.GetLabelTranslation("LScraped", "Scraped"), _Sum_Font_Bold, Brushes.Black, new Rectangle(clamped_X, _TableTopY, clamped_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LStatus", "Status"), _Sum_Font_Bold, Brushes.Black, new Rectangle(status_X, _TableTopY, status_RectWidth, _RectHeight));

            /* Print regular borders around header text */
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldNo_X, _TableTopY, weldNo_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(datetime_X, _TableTopY, datetime_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(operator_X, _TableTopY, operator_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(jobRef_X, _TableTopY, jobRef_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(volt_X, _TableTopY, volt_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(fit_X, _TableTopY, fit_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(mfg_X, _TableTopY, mfg_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(coolingTime_X, _TableTopY, coolingTime_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(achievedCooling_X, _TableTopY, achievedCooling_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldTime_X, _TableTopY, weldTime_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(achievedTime_X, _TableTopY, achievedTime_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(clamped_X, _TableTopY, clamped_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(status_X, _TableTopY, status_RectWidth, _RectHeight));

            /* Print all rows of data */

            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldNo_X, _TableTopY + _RectHeight, weldNo_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(datetime_X, _TableTopY + _RectHeight, datetime_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(operator_X, _TableTopY + _RectHeight, operator_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(jobRef_X, _TableTopY + _RectHeight, jobRef_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(volt_X, _TableTopY + _RectHeight, volt_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(fit_X, _TableTopY + _RectHeight, fit_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(mfg_X, _TableTopY + _RectHeight, mfg_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(coolingTime_X, _TableTopY + _RectHeight, coolingTime_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(achievedCooling_X, _TableTopY + _RectHeight, achievedCooling_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldTime_X, _TableTopY + _RectHeight, weldTime_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(achievedTime_X, _TableTopY + _RectHeight, achievedTime_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(clamped_X, _TableTopY + _RectHeight, clamped_RectWidth, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(status_X, _TableTopY + _RectHeight, status_RectWidth, _TableBodyHeight));

            // Rows start right under the header. From here on, _SummaryCurrentY is the Y of the
            // next row.
            _SummaryCurrentY = _TableTopY + _RectHeight;
            // i counts every record visited, including those skipped by the cap.
            int i = 0;
            foreach (WeldRecord wr in _SummaryCurrentSerialRecords)
            {
                // i is compared before it is incremented, so the first record tests 1 <= cap and,
                // with a cap of 37, the 38th record fails. Skipped records keep Printed false and
                // so survive the RemoveAll after the loop.
                if (i++ + 1 <= _MaxRowsPerPage)
                {
                    // The table name comes from the record's DBTable and is joined into the SQL
                    // text, because a table name cannot be a parameter; only SEQNO is bound.
                    string table = wr.DBTable.ToString();
                    // A connection is opened and disposed for every record, so a full page of 37
                    // rows runs 37 separate connections and queries.
                    using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
                    {
                        conn.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            cmd.CommandText = "SELECT * FROM " + table + " WHERE SEQNO=@seqno";
                            cmd.Parameters.Add(new SQLiteParameter("@seqno", wr.SeqNo));
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                // Each matching row is drawn at the current Y, which moves only
                                // after the reader is finished. A second matching row therefore
                                // lands on the same line. If nothing matches, the line stays blank
                                // but Y still advances.
                                while (reader.Read())
                                {
                                    // Cells are given _TableBodyHeight as their height, not
                                    // _LineHeight, so text that wraps flows into the lines below
                                    // rather than being clipped to one line.
                                    g.DrawString(reader["WeldNumber"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(weldNo_X, _SummaryCurrentY, weldNo_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["WeldDateTime"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(datetime_X, _SummaryCurrentY, datetime_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["Operator"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(operator_X, _SummaryCurrentY, operator_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["JobNo"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(jobRef_X, _SummaryCurrentY, jobRef_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["TargetVoltage"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(volt_X, _SummaryCurrentY, volt_RectWidth, _TableBodyHeight));
                                    // FittingType is read as text and parsed with Convert.ToInt32.
                                    // An empty or non-numeric value throws FormatException, which
                                    // leaves the method before this record is flagged Printed. The
                                    // parsed number is turned into display text by
                                    // VALIDATE_RDF_FittingType.
                                    string fitting = DataValidation.VALIDATE_RDF_FittingType(Convert.ToInt32(reader["FittingType"].ToString()));
                                    g.DrawString(fitting, _Sum_Font_Reg, Brushes.Black, new Rectangle(fit_X, _SummaryCurrentY, fit_RectWidth, _TableBodyHeight));
                                    // The manufacturer text is derived from the stored
                                    // BarcodeString rather than read from a column of its own.
                                    string mfg = DataValidation.VALIDATE_RDF_Manufacturer(reader["BarcodeString"].ToString());
                                    g.DrawString(mfg, _Sum_Font_Reg, Brushes.Black, new Rectangle(mfg_X, _SummaryCurrentY, mfg_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["TargetCoolTime"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(coolingTime_X, _SummaryCurrentY, coolingTime_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["AchievedCoolTime"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(achievedCooling_X, _SummaryCurrentY, achievedCooling_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["TargetFusionTime"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(weldTime_X, _SummaryCurrentY, weldTime_RectWidth, _TableBodyHeight));
                                    g.DrawString(reader["AchievedFusionTime"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(achievedTime_X, _SummaryCurrentY, achievedTime_RectWidth, _TableBodyHeight));
                                    // The Clamped/Scraped cell always shows two tick marks; no
                                    // field of the row is read for it.
                                    g.DrawString(tickBox + " / " + tickBox, _Sum_Font_Reg, Brushes.Black, new Rectangle(clamped_X, _SummaryCurrentY, clamped_RectWidth, _TableBodyHeight));
                                    // JointStatus is parsed the same way as FittingType and mapped
                                    // to text, whereas the Gator layout prints the stored value as
                                    // it is.
                                    string status = DataValidation.VALIDATE_RDF_Status(Convert.ToInt32(reader["JointStatus"].ToString()));
                                    g.DrawString(status, _Sum_Font_Reg, Brushes.Black, new Rectangle(status_X, _SummaryCurrentY, status_RectWidth, _TableBodyHeight));
                                }

                            }
                        }
                    }

                    // Y moves one line for each record that passed the cap, whether or not the
                    // query found a row.
                    _SummaryCurrentY += _LineHeight;

                    // Only records that got past the cap and through the query and parsing are
                    // flagged. An exception leaves the current record unflagged, and the RemoveAll
                    // keys on this flag.
                    wr.Printed = true;
                }
            }

            /* Remove printed ones from the list */
            _SummaryCurrentSerialRecords.RemoveAll((wr) => wr.Printed);
        }


        /// <summary>
        /// Draws the variable-height layout: a header of translated labels, then one row per record
        /// whose height depends on how much its text needs to wrap, then column borders sized to
        /// the rows actually drawn. It stops taking records once fewer than three lines remain
        /// above _SummaryMaxY. It sets _MultiPageSerial only after the list has been trimmed, if
        /// records still remain.
        /// </summary>
        private void TableLayout_Summary_Gator(Graphics g)
        {
            int _TableTopY = _SummaryCurrentY;

            int _RectHeight = _HeaderHeight;
            // Sums the height of every row drawn, because row heights vary and the body borders
            // can only be sized after the loop. It stays 0 if no record fits.
            int _ColumnHeight = 0;
            int _LineHeight = _RecordLineHeight;
            // Starts at two lines. It is only reassigned inside the reader loop, so a record whose
            // query returns no row still advances Y by the previous record's height.
            int _RowHeight = _RecordLineHeight * 2;

            // Row height in lines. It is reset to 2 for each row read and then possibly changed by
            // the width checks.
            int numLines = 2;   /* Set default spacing multiplier for each row */


            // Columns abut as in the Sbox layout and end at the same 1095. Welding Standard is
            // declared late but sits at 560, between Project (405 + 155) and Pipe Material (620).
            int weldNo_X = 35;
            int weldNo_RectWidth = 45;
            int jointDate_X = 80;
            int jointDate_RectWidth = 105;
            int operator_X = 185;
            int operator_RectWidth = 110;
            int location_X = 295;
            int location_RectWidth = 110;
            int project_X = 405;
            int project_RectWidth = 155;
            int material_X = 620;
            int material_RectWidth = 85;
            int diameter_X = 705;
            int diameter_RectWidth = 70;
            int sdr_X = 775;
            int sdr_RectWidth = 60;
            int colour_X = 835;
            int colour_RectWidth = 60;
            int standard_X = 560;
            int standard_RectWidth = 60;
            int dummy_X = 895;
            int dummy_RectWidth = 40;
            int beadOk_X = 935;
            int beadOk_RectWidth = 40;
            int status_X = 975;
            int status_RectWidth = 120;

            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint"), _Sum_Font_Bold, Brushes.Black, new Rectangle(weldNo_X, _TableTopY, weldNo_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJointDate", "Joint Date/Time"), _Sum_Font_Bold, Brushes.Black, new Rectangle(jointDate_X, _TableTopY, jointDate_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "Operator"), _Sum_Font_Bold, Brushes.Black, new Rectangle(operator_X, _TableTopY, operator_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation", "Location"), _Sum_Font_Bold, Brushes.Black, new Rectangle(location_X, _TableTopY, location_RectWidth, _RectHeight));
            // The Project header joins two labels with a dash, matching the cell below that stacks
            // the project and its joint number on separate lines.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LProject", "Project") + " - " + LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo", "Project Joint Number"), _Sum_Font_Bold, Brushes.Black, new Rectangle(project_X, _TableTopY, project_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial", "Pipe Material"), _Sum_Font_Bold, Brushes.Black, new Rectangle(material_X, _TableTopY, material_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter", "Pipe Diameter"), _Sum_Font_Bold, Brushes.Black, new Rectangle(diameter_X, _TableTopY, diameter_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR", "SDR"), _Sum_Font_Bold, Brushes.Black, new Rectangle(sdr_X, _TableTopY, sdr_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LColour", "Pipe Colour"), _Sum_Font_Bold, Brushes.Black, new Rectangle(colour_X, _TableTopY, colour_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStandard", "Welding Standard"), _Sum_Font_Bold, Brushes.Black, new Rectangle(standard_X, _TableTopY, standard_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDummyJoint", "Dummy Joint"), _Sum_Font_Bold, Brushes.Black, new Rectangle(dummy_X, _TableTopY, dummy_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LFinalBeadOK", "Final Bead OK"), _Sum_Font_Bold, Brushes.Black, new Rectangle(beadOk_X, _TableTopY, beadOk_RectWidth, _RectHeight));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJointStatus", "Joint Status"), _Sum_Font_Bold, Brushes.Black, new Rectangle(status_X, _TableTopY, status_RectWidth, _RectHeight));

            /* Print regular borders around header text */
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldNo_X, _TableTopY, weldNo_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(jointDate_X, _TableTopY, jointDate_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(operator_X, _TableTopY, operator_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(location_X, _TableTopY, location_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(project_X, _TableTopY, project_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(material_X, _TableTopY, material_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(diameter_X, _TableTopY, diameter_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(sdr_X, _TableTopY, sdr_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(colour_X, _TableTopY, colour_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(standard_X, _TableTopY, standard_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(dummy_X, _TableTopY, dummy_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(beadOk_X, _TableTopY, beadOk_RectWidth, _RectHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(status_X, _TableTopY, status_RectWidth, _RectHeight));

            // Rows start directly under the header; _TableTopY keeps the top for the borders drawn
            // after the loop.
            _SummaryCurrentY = _TableTopY + _RectHeight;
            foreach (WeldRecord wr in _SummaryCurrentSerialRecords)
            {
                /* Always allow at least three lines per record as we can't break this down across pages 
                 * as it is from multiple tables in the database, so force a page break if needed
                 */
                if (_SummaryCurrentY + _LineHeight * 3 <= _SummaryMaxY)
                {

                    // As in the Sbox layout, the table name is joined into the SQL and only SEQNO
                    // is bound; a new connection is opened for each record.
                    string table = wr.DBTable.ToString();

                    using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
                    {
                        conn.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            cmd.CommandText = "SELECT * FROM " + table + " WHERE SEQNO=@seqno";
                            cmd.Parameters.Add(new SQLiteParameter("@seqno", wr.SeqNo));

                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {

                                while (reader.Read())
                                {
                                    // Reset for every row so a tall previous row does not carry
                                    // its height over.
                                    numLines = 2;

                                    /* Calculate required height of this row */
                                    numLines = GetRowSpaceMultiplier(reader["Operator"].ToString(), g.MeasureString(reader["Operator"].ToString(), _Sum_Font_Reg).Width, operator_RectWidth, numLines);
                                    // Each call gets a column's text, its measured width in the
                                    // regular font, the column width, and the value returned by
                                    // the call before it. The final numLines therefore reflects
                                    // Operator, Location, Pipe Material, Welding Standard and
                                    // Joint Status. Other columns are not measured and are clipped
                                    // to whatever height these five produce.
                                    numLines = GetRowSpaceMultiplier(reader["Location"].ToString(), g.MeasureString(reader["Location"].ToString(), _Sum_Font_Reg).Width, location_RectWidth, numLines);
                                    numLines = GetRowSpaceMultiplier(reader["Pipe1Material"].ToString(), g.MeasureString(reader["Pipe1Material"].ToString(), _Sum_Font_Reg).Width, material_RectWidth, numLines);
                                    numLines = GetRowSpaceMultiplier(reader["WeldingStandard"].ToString(), g.MeasureString(reader["WeldingStandard"].ToString(), _Sum_Font_Reg).Width, standard_RectWidth, numLines);
                                    numLines = GetRowSpaceMultiplier(reader["JointStatus"].ToString(), g.MeasureString(reader["JointStatus"].ToString(), _Sum_Font_Reg).Width, status_RectWidth, numLines);

                                    // Example: a line height of 14 with numLines 3 gives a 42-high
                                    // row, and every cell of the row uses that height.
                                    _RowHeight = _LineHeight * numLines;

                                    /* Row text data output */

                                    g.DrawString(reader["WeldNumber"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(weldNo_X, _SummaryCurrentY, weldNo_RectWidth, _RowHeight));
                                    g.DrawString(reader["WeldDateTime"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(jointDate_X, _SummaryCurrentY, jointDate_RectWidth, _RowHeight));
                                    string op = reader["Operator"].ToString();
                                    g.DrawString(op, _Sum_Font_Reg, Brushes.Black, new Rectangle(operator_X, _SummaryCurrentY, operator_RectWidth, _RowHeight));
                                    g.DrawString(reader["Location"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(location_X, _SummaryCurrentY, location_RectWidth, _RowHeight));
                                    // Project and project joint number share one cell. Empty
                                    // values are dropped and the rest are joined with a newline,
                                    // so "A1" and "7" print on two lines, a lone "A1" prints on
                                    // one, and two empty values print nothing.
                                    List<string> proj = new List<string>();
                                    if (reader["Project"].ToString() != "") { proj.Add(reader["Project"].ToString()); }
                                    if (reader["ProjectJointNumber"].ToString() != "") { proj.Add(reader["ProjectJointNumber"].ToString()); }
                                    g.DrawString(string.Join("\n", proj), _Sum_Font_Reg, Brushes.Black, new Rectangle(project_X, _SummaryCurrentY, project_RectWidth, _RowHeight));
                                    g.DrawString(reader["Pipe1Material"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(material_X, _SummaryCurrentY, material_RectWidth, _RowHeight));
                                    g.DrawString(reader["Pipe1ActualDiameter"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(diameter_X, _SummaryCurrentY, diameter_RectWidth, _RowHeight));
                                    g.DrawString(reader["Pipe1ActualSDR"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(sdr_X, _SummaryCurrentY, sdr_RectWidth, _RowHeight));
                                    g.DrawString(reader["Pipe1Colour"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(colour_X, _SummaryCurrentY, colour_RectWidth, _RowHeight));
                                    g.DrawString(reader["WeldingStandard"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(standard_X, _SummaryCurrentY, standard_RectWidth, _RowHeight));
                                    // Dummy Joint and Final Bead OK show a tick only when the
                                    // stored text is exactly "1"; any other value, including
                                    // empty, leaves the cell blank.
                                    string dummy = "";
                                    if (reader["DummyJoint"].ToString() == "1") { dummy = tickBox; }
                                    g.DrawString(dummy, _Sum_Font_Reg, Brushes.Black, new Rectangle(dummy_X, _SummaryCurrentY, dummy_RectWidth, _RowHeight));
                                    string bead = "";
                                    if (reader["FinalBeadOK"].ToString() == "1") { bead = tickBox; }
                                    g.DrawString(bead, _Sum_Font_Reg, Brushes.Black, new Rectangle(beadOk_X, _SummaryCurrentY, beadOk_RectWidth, _RowHeight));
                                    // The stored JointStatus text is printed directly, with no
                                    // mapping.
                                    g.DrawString(reader["JointStatus"].ToString(), _Sum_Font_Reg, Brushes.Black, new Rectangle(status_X, _SummaryCurrentY, status_RectWidth, _RowHeight));



                                }
                            }
                        }
                    }

                    /* Current Y Position + Multiple line (height?) for next row */
                    _SummaryCurrentY += _RowHeight;
                    // Grows for each record that passed the page check. A record whose query found
                    // no row still adds a height, namely the previous row's height or the initial
                    // two lines.
                    _ColumnHeight += _RowHeight;

                    // Flagged after the query, so an exception while reading leaves this record in
                    // the list.
                    wr.Printed = true;
                }
            }

            /* For gator, print regular borders around column values */
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(weldNo_X, _TableTopY + _HeaderHeight, weldNo_RectWidth, _ColumnHeight));
            // Body borders start at _TableTopY + _HeaderHeight, the same Y where the rows began
            // because _RectHeight equals _HeaderHeight. They run _ColumnHeight down and end at the
            // bottom of the last drawn row; with no rows drawn they have zero height.
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(jointDate_X, _TableTopY + _HeaderHeight, jointDate_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(operator_X, _TableTopY + _HeaderHeight, operator_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(location_X, _TableTopY + _HeaderHeight, location_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(project_X, _TableTopY + _HeaderHeight, project_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(material_X, _TableTopY + _HeaderHeight, material_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(diameter_X, _TableTopY + _HeaderHeight, diameter_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(sdr_X, _TableTopY + _HeaderHeight, sdr_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(colour_X, _TableTopY + _HeaderHeight, colour_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(standard_X, _TableTopY + _HeaderHeight, standard_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(dummy_X, _TableTopY + _HeaderHeight, dummy_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(beadOk_X, _TableTopY + _HeaderHeight, beadOk_RectWidth, _ColumnHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(status_X, _TableTopY + _HeaderHeight, status_RectWidth, _ColumnHeight));


            /* Remove printed ones from the list */
            _SummaryCurrentSerialRecords.RemoveAll((wr) => wr.Printed);

            // Decided after trimming: any record left over, from the three-line check or
            // otherwise, marks the summary as continuing. The flag is only ever set to true here,
            // never cleared.
            if (_SummaryCurrentSerialRecords.Count > 0)
            {
                _MultiPageSerial = true; /* There are more records than can fit on this page, move to next page */
            }
        }
    }
}
