/*
 * Draws one landscape page of the weld summary report. It draws the header and footer, a title,
 * and a strip listing the active filters, then one block per serial number, each with a serial
 * header and a weld table drawn by a table-type-specific layout method. The page method is called
 * once per printed page and shares its progress through fields: _SummaryCurrentY is the vertical
 * cursor, _SummaryCurrentSerial and _SummaryCurrentSerialRecords carry a serial whose table
 * overflowed, and _MultiPageSerial says one is pending. Rows already drawn are marked Printed and
 * removed, serials whose records are all printed leave _WeldRecordCollection, and
 * _PrintHasMorePages tells the print loop whether to call again.
 */
using FendaNor.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;

namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
        /// <summary>
        /// Fills as much of one page as fits and leaves the remainder in the shared fields for the
        /// next call. When _MultiPageSerial is set, the next call resumes the split serial through
        /// the else-if branch instead of walking all serials from the start.
        /// </summary>
        private void PageLayout_Summary(Graphics g)
        {
            // If new language selected reselected reports (On reports language selection)
            if (!_ShortLangs.Contains(Globals.UI_LANGUAGE))
            {
                // The summary fonts chosen here are read by the table layouts through
                // _Sum_Font_Bold and _Sum_Font_Reg. They must be set before any table is drawn, so
                // this runs first on every page, which lets a language change between pages take
                // effect.
                this._Sum_Font_Bold = lg_ar_6_bol;
                this._Sum_Font_Reg = lg_ar_6_reg;
            }
            else
            {
                this._Sum_Font_Bold = ar_7_bol;
                this._Sum_Font_Reg = ar_7_reg;
            }

            // ALL NON SPACE/LANG SPECIFIC VARS
            int nX = 35;
            #region HEADER/FOOTER AND SUMMARY INFO

            // Counted once per call, before the header and footer are drawn, so each page drawn by
            // this method adds exactly one to the page count.
            _CurrentPage++;
            HeaderFooter_Landscape(g);

            Font fnt = new Font("Lucia Sans", 24, FontStyle.Regular);
            // The title is centred in a 1110-wide box starting at x 22, just above the filter
            // strip, which begins at y 170.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSummaryOfAllWelds", "Summary of All Welds"), fnt, Brushes.Black, new Rectangle(22, 120, 1110, 55), Align_Centre);
            #region FILTERS
            // Only filters with a non-empty DisplayValue are listed. They are joined with four
            // spaces into a single centred line, so when none qualify the values row is still
            // outlined but left blank.
            List<string> strl = new List<string>();
            foreach (var filter in RecordFilter.ActiveFilters.Where(f => f.DisplayValue != ""))
                strl.Add(filter.DisplayValue);

            // Two stacked rows of _SingleLineInfoHeight each, 1060 wide from x 35: the label at y
            // 170 and the filter values directly below. The cursor is then placed 20 below these
            // rows.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LActiveFilters", "Active Filters"), ar_8_bol, Brushes.Black, new Rectangle(nX, 170, 1060, _SingleLineInfoHeight), Align_Centre);
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(nX, 170, 1060, _SingleLineInfoHeight));
            g.DrawString(string.Join("    ", strl), ar_8_reg, Brushes.Black, new Rectangle(nX, 170 + _SingleLineInfoHeight, 1060, _SingleLineInfoHeight), Align_Centre);
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(nX, 170 + _SingleLineInfoHeight, 1060, _SingleLineInfoHeight));

            #endregion
            // INITIAL POSITION BELOW PAGE TITLE
            _SummaryCurrentY = 170 + _SingleLineInfoHeight + _SingleLineInfoHeight + 20; // title height, filter info, margin

            #endregion
            // PAGE LOOP *_*_*_*_*_*_*_*_*
            #region ALL SERIALS LOOP
            while ((_SummaryCurrentY + _MaxUnitHeaderRecordHeight) < _SummaryMaxY && _WeldRecordCollection.Count > 0)
            {
                #region MULTIPAGE SERIAL FIRST
                // No serial is carried over, so every remaining collection is tried in order. Each
                // serial whose header and minimum table height still fit above _SummaryMaxY is
                // printed, and the rest wait for a later page.
                if (!_MultiPageSerial)
                {
                    #region MULTISERIAL PAGE HANDLING
                    // The loop visits every remaining collection. What stops further serials once
                    // the page is full is the fit check below, made against the cursor after each
                    // table has moved it.
                    foreach (WeldRecordCollection wrc in _WeldRecordCollection)
                    {
                        // _MaxUnitHeaderRecordHeight is the room a serial block needs to be
                        // started at all; a serial that does not fit is skipped here and stays in
                        // the collection.
                        if ((_SummaryCurrentY + _MaxUnitHeaderRecordHeight) < _SummaryMaxY)
                        {
                            #region PRINT SERIAL
                            // Serial and rows are kept in fields because the table layout reads
                            // them. If the table overflows, the next page uses the same fields to
                            // continue this serial.
                            _SummaryCurrentSerial = wrc.SerialNumber;
                            // ToList gives a separate list, so rows can be removed from it without
                            // touching wrc.WeldInfo. The record objects themselves are shared,
                            // though: the layout assigns Printed on a foreach variable, which
                            // compiles only for a reference type. That is why the All(wr =>
                            // wr.Printed) check below sees the flags set while drawing.
                            _SummaryCurrentSerialRecordCount = wrc.WeldInfo.Count();
                            // This is a copy and not a reference
                            _SummaryCurrentSerialRecords = wrc.WeldInfo.ToList();
                            #region SERIAL NUMBER HEADER
                            // SERIAL BOX OUTLINE
                            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(nX, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                            // SERIAL BOLD LABEL
                            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ":", ar_8_bol, Brushes.Black,
                                new Rectangle(nX, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                            // SERIAL VALUE
                            g.DrawString("   " + wrc.SerialNumber, ar_8_reg, Brushes.Black, new Rectangle(nX + 160, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                            // VALUE BOX OUTLINE
                            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(nX + 160, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                            // INTENDED TABLE OFFSET UNIT BELOW
                            _SummaryCurrentY += _SingleLineInfoHeight + 2;
                            #endregion
                            // TABLE LAYOUT
                            switch (wrc.WeldInfo.FirstOrDefault().DBTable)
                            {
                                // The table type is taken from the first record of the serial, so
                                // all of a serial's records are drawn with one layout. Solnorix is
                                // the layout for WelteRix records.
                                case DBTable.WelteRix:
                                    TableLayout_Summary_Solnorix(g);
                                    break;
                                case DBTable.SboxWeld:
                                    TableLayout_Summary_Sbox(g);
                                    break;
                                case DBTable.GatorWeld:
                                    TableLayout_Summary_Gator(g);
                                    break;
                                // For any other table value no table is drawn, so the records'
                                // Printed flags stay as they were.
                                default:
                                    break;
                            }

                            // Leaves a gap of one info line plus 2 below the table before the next
                            // serial header.
                            _SummaryCurrentY += _SingleLineInfoHeight + 2; // base offset

                            // MARK AS PRINTED
                            if (wrc.WeldInfo.All(wr => wr.Printed))
                                wrc.Printed = true;
                            else
                                wrc.Printed = false;
                            #endregion
                        }
                    }
                    #endregion
                }// SERIAL WITH MULTIPLE PAGES
                else if (_SummaryCurrentSerialRecords.Count > 0)
                {
                    // Only for simple way of page loop checks, seems there is a need with other page report types
                    _MultiPageSerial = false;
                    #region PRINT SERIAL

                    #region SERIAL NUMBER HEADER
                    // SERIAL BOX OUTLINE
                    g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(nX, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                    // SERIAL BOLD LABEL
                    g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number") + ":", ar_8_bol, Brushes.Black,
                        new Rectangle(nX, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                    // SERIAL VALUE
                    g.DrawString("   " + _SummaryCurrentSerial, ar_8_reg, Brushes.Black, new Rectangle(nX + 160, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                    // VALUE BOX OUTLINE
                    g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(nX + 160, _SummaryCurrentY, 160, _SingleLineInfoHeight));
                    // INTENDED TABLE OFFSET UNIT BELOW
                    _SummaryCurrentY += _SingleLineInfoHeight + 2;
                    #endregion
                    // TABLE LAYOUT
                    switch (_WeldRecordCollection.Where(wrc => wrc.SerialNumber == _SummaryCurrentSerial).FirstOrDefault().WeldInfo.FirstOrDefault().DBTable)
                    {
                        // Only the serial number and its leftover rows were carried over, so the
                        // table type is looked up again by serial in _WeldRecordCollection. The
                        // layout then draws from _SummaryCurrentSerialRecords, which now holds
                        // only the rows not yet drawn. Because _MultiPageSerial was cleared above,
                        // it is set again only if those rows still overflow this page.
                        case DBTable.WelteRix:
                            TableLayout_Summary_Solnorix(g);
                            break;
                        case DBTable.SboxWeld:
                            TableLayout_Summary_Sbox(g);
                            break;
                        case DBTable.GatorWeld:
                            TableLayout_Summary_Gator(g);
                            break;
                        default:
                            break;
                    }

                    // Same gap below the table as in the first-pass branch, so a continued serial
                    // leaves the cursor where a fresh serial would.
                    _SummaryCurrentY += _SingleLineInfoHeight + 2; // base offset

                    // MARK AS PRINTED
                    if (_WeldRecordCollection.Where(wrc => wrc.SerialNumber == _SummaryCurrentSerial).FirstOrDefault().WeldInfo.All(wr => wr.Printed))
                    {
                        // The serial leaves the collection only when every one of its records is
                        // flagged. A table split again keeps Printed false and stays for another
                        // page, with its serial header repeated.
                        _WeldRecordCollection.Where(wrc => wrc.SerialNumber == _SummaryCurrentSerial).FirstOrDefault().Printed = true;
                    }
                    else
                    {
                        // Setting false here is what keeps a partly printed serial in the
                        // collection past the RemoveAll below.
                        _WeldRecordCollection.Where(wrc => wrc.SerialNumber == _SummaryCurrentSerial).FirstOrDefault().Printed = false;
                    }
                    #endregion
                }
                else
                {
                    // Only for simple way of page loop checks, seems there is a need with other page report types
                    _MultiPageSerial = false;
                }
                #region NEW PAGE
                // Drops serials whose records were all drawn; the while condition then ends the
                // page when the collection is empty or no block fits. After the loop, another page
                // is requested while a serial is still split or any serial is left.
                _WeldRecordCollection.RemoveAll(wrc => wrc.Printed);
                #endregion
                #endregion
            }
            // LOOP CONDITION
            this._PrintHasMorePages = _MultiPageSerial || _WeldRecordCollection.Count > 0 ? true : false;

            // END PAGE LOOP *_*_*_*_*_*_*_*_*
            #endregion
        }
        #region TABLE LAYOUTS FOR SUMMARY UNIT ELEMENT

        #region SOLNORIX
        /// <summary>
        /// Draws the column headers, column boxes and as many rows of the current serial as fit
        /// below _SummaryCurrentY. Each row's values are read from SQLite by its SEQNO. It marks
        /// each drawn record Printed, removes those records from _SummaryCurrentSerialRecords, and
        /// sets _MultiPageSerial when rows had to be left for the next page.
        /// </summary>
        private void TableLayout_Summary_Solnorix(Graphics g)
        {
            // HEADER SIZING
            #region HEADER SIZING

            int _RecordHeaderY = _SummaryCurrentY;
            // Header row height and row height come from shared sizing fields, so every table row
            // occupies _RecordLineHeight.
            int _RecordHeaderH = _HeaderHeight;
            int _TableBodyHeight = 400;
            int _RowHeight = _RecordLineHeight;

            // STANDARD SIZING
            int _SummaryRecordC = 37;

            // The table fits only if the header, all rows and one spare row stay within
            // _SummaryMaxY. Otherwise the body is cut to the space left and the row count is
            // floored. For example, with cursor 300, header 30, rows 15, limit 780 and 40 records:
            // 300+30+600+15 = 945 > 780, so the body becomes 780-330 = 450 and 450/15 = 30 rows
            // are drawn.
            _TableBodyHeight = _SummaryCurrentSerialRecords.Count * _RowHeight;
            if (((_SummaryCurrentY + _RecordHeaderH + _TableBodyHeight) + _RowHeight) > _SummaryMaxY)
            {
                _TableBodyHeight = _SummaryMaxY - (_SummaryCurrentY + _RecordHeaderH);
                // The division is done in double and floored so that a partial row at the bottom
                // is never started.
                _SummaryRecordC = Convert.ToInt32(Math.Floor(((double)_TableBodyHeight / _RowHeight)));
                // Tells the page method that this serial continues on the next page.
                _MultiPageSerial = true;
            }
            #endregion

            // COLUMNS
            // WELD ID
            #region WELD
            int x1 = 35, w1 = 34;
            #endregion
            // DATETIME
            #region DATE/TIME
            int x2 = x1 + w1, w2 = 110;
            #endregion
            // OPERATOR
            #region OPERATOR
            int x3 = x2 + w2, w3 = 110;
            #endregion
            // JOB REF
            #region JOB REF
            int x4 = x3 + w3, w4 = 110;
            #endregion
            // VOLTAGE
            #region VOLTAGE
            int x5 = x4 + w4, w5 = 40;
            #endregion
            // FITTING?
            #region FITTING
            int x6 = x5 + w5, w6 = 154;
            #endregion
            // Manufacturer
            #region MANUFACTURER
            int x7 = x6 + w6, w7 = 70;
            #endregion
            // RequestedTime
            #region REQUESTED_TIME
            int x8 = x7 + w7, w8 = 50;
            #endregion
            // ActualTime
            #region ACTUAL_TIME
            int x9 = x8 + w8, w9 = 50;
            #endregion
            // CoolingTime
            #region COOLING_TIME
            int x10 = x9 + w9, w10 = 60;
            #endregion
            // TimeCooled
            #region TIME_COOLED
            int x11 = x10 + w10, w11 = 60;
            #endregion
            // Clamped
            #region CLAMPED
            int x12 = x11 + w11, w12 = 52;
            #endregion
            // Status
            #region STATUS
            int x13 = x12 + w12, w13 = 160;
            #endregion

            // ALL HEADER LABELS
            #region HEADER ROW

            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LWeld", "Weld"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x1, _RecordHeaderY, w1, _RecordHeaderH));
            // Each column's x is the previous x plus its width. The thirteen widths
            // 34+110+110+110+40+154+70+50+50+60+60+52+160 sum to 1060, so the table spans x 35 to
            // 1095, the same span as the filter strip. Because each label is positioned by its own
            // x, the order of these calls does not matter.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LDateTime", "Date/Time"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x2, _RecordHeaderY, w2, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator", "Operator"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x3, _RecordHeaderY, w3, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LJobReference", "Job Reference"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x4, _RecordHeaderY, w4, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LVoltage", "Voltage"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x5, _RecordHeaderY, w5, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LFitting", "Fitting"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x6, _RecordHeaderY, w6, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LManufacturer", "Manufacturer"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x7, _RecordHeaderY, w7, _RecordHeaderH));
            // The cooling-time headings sit at columns 10 and 11 and the welding-time headings at
            // columns 8 and 9, matching where the row values are drawn.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolingTime", "Cooling Time"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x10, _RecordHeaderY, w10, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LActualCoolingTime", "Actual Cooling Time"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x11, _RecordHeaderY, w11, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldingTime", "Welding Time"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x8, _RecordHeaderY, w8, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LActualWeldingTime", "Actual Welding Time"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x9, _RecordHeaderY, w9, _RecordHeaderH));
            // One column shows two flags, with both labels joined by a slash to match the "clamped
            // / scraped" row values.
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LClamped", "Clamped") + "/" + LanguagesManager.LabelsProvider.GetLabelTranslation("LScraped", "Scraped"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x12, _RecordHeaderY, w12, _RecordHeaderH));
            g.DrawString(LanguagesManager.LabelsProvider.GetLabelTranslation("LStatus", "Status"), this._Sum_Font_Bold, Brushes.Black, new Rectangle(x13, _RecordHeaderY, w13, _RecordHeaderH));
            #endregion

            // POSITION HEADER
            #region HEADER BOXES

            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x1, _RecordHeaderY, w1, _RecordHeaderH));
            // Header cells are outlined after their text; a box is a one-pixel outline and does
            // not cover the label.
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x2, _RecordHeaderY, w2, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x3, _RecordHeaderY, w3, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x4, _RecordHeaderY, w4, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x5, _RecordHeaderY, w5, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x6, _RecordHeaderY, w6, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x7, _RecordHeaderY, w7, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x8, _RecordHeaderY, w8, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x9, _RecordHeaderY, w9, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x10, _RecordHeaderY, w10, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x11, _RecordHeaderY, w11, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x12, _RecordHeaderY, w12, _RecordHeaderH));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x13, _RecordHeaderY, w13, _RecordHeaderH));

            // POSITION TABLE
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x1, _RecordHeaderY + _RecordHeaderH, w1, _TableBodyHeight));
            // Each column body is outlined once for the full table height rather than row by row,
            // so rows have no horizontal separators.
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x2, _RecordHeaderY + _RecordHeaderH, w2, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x3, _RecordHeaderY + _RecordHeaderH, w3, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x4, _RecordHeaderY + _RecordHeaderH, w4, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x5, _RecordHeaderY + _RecordHeaderH, w5, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x6, _RecordHeaderY + _RecordHeaderH, w6, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x7, _RecordHeaderY + _RecordHeaderH, w7, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x8, _RecordHeaderY + _RecordHeaderH, w8, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x9, _RecordHeaderY + _RecordHeaderH, w9, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x10, _RecordHeaderY + _RecordHeaderH, w10, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x11, _RecordHeaderY + _RecordHeaderH, w11, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x12, _RecordHeaderY + _RecordHeaderH, w12, _TableBodyHeight));
            g.DrawRectangle(new Pen(Brushes.Gray, 1), new Rectangle(x13, _RecordHeaderY + _RecordHeaderH, w13, _TableBodyHeight));
            #endregion

            // TABLE LAYOUT CONTENTS
            #region TABLE LAYOUT RECORD DB QUERY

            _SummaryCurrentY = _RecordHeaderY + _RecordHeaderH;

            // The post-increment plus one gives the 1-based position of the current record. With a
            // limit of 30, records 1 to 30 are drawn; later ones are passed over without drawing
            // or flagging, so they remain for the next page.
            int _LoopCount = 0;
            foreach (var record in _SummaryCurrentSerialRecords)
            {
                // When the table fits, the limit stays 37, so at most 37 rows are drawn in that
                // case.
                if ((_LoopCount++ + 1) <= _SummaryRecordC)
                {
                    // The record's DBTable enum name is used as the SQL table name, and the SEQNO
                    // is passed as a bound parameter.
                    string tableName = record.DBTable.ToString();

                    // A connection is opened and disposed for each drawn record, so nothing stays
                    // open between rows or pages.
                    using (var m_dbConnection = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
                    {
                        m_dbConnection.Open();

                        using (var m_com = new SQLiteCommand(m_dbConnection))
                        {
                            // Every column is selected; the cells below read the ones they need by
                            // name.
                            m_com.CommandText = @"SELECT * FROM " + tableName + " WHERE SEQNO=@seqno";
                            m_com.Parameters.Add(new SQLiteParameter("@seqno", record.SeqNo));
                            using (var rdr = m_com.ExecuteReader())
                            {
                                // All rows returned for this SEQNO are drawn at the same Y. If
                                // none come back, the row is left blank but the cursor still
                                // advances and the record is still flagged printed.
                                while (rdr.Read())
                                {
                                    // DATA CHECKS AND INFORMATION DISCOVERY
                                    string man = rdr["Manufacturer"].ToString();
                                    // Only the exact manufacturer text "SABUG" sets multiple. That
                                    // flag replaces the voltage with "Multiple" and is passed on
                                    // when the fitting text is derived from the barcode.
                                    bool multiple = man == "SABUG" ? true : false;

                                    // WELD NUMBER
                                    g.DrawString(rdr["WeldNumber"].ToString(), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x1, _SummaryCurrentY, w1, _TableBodyHeight));
                                    // DATE/TIME FORMAT
                                    g.DrawString(rdr["WeldDateTime"].ToString(), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x2, _SummaryCurrentY, w2, _TableBodyHeight));
                                    // OPERATOR
                                    string op = rdr["Operator"].ToString();
                                    // Each cell rectangle starts at the row's Y and keeps the
                                    // column's x and width, so text is clipped sideways to its
                                    // column.
                                    g.DrawString(op, this._Sum_Font_Reg, Brushes.Black, new Rectangle(x3, _SummaryCurrentY, w3, _TableBodyHeight));
                                    // JOB REF
                                    g.DrawString(rdr["JobRef"].ToString(), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x4, _SummaryCurrentY, w4, _TableBodyHeight));
                                    // VOLTAGE
                                    string _volt = multiple ? "Multiple" : rdr["WeldVoltage"].ToString();
                                    // In the multiple case the stored WeldVoltage is not read at
                                    // all.
                                    g.DrawString(_volt, this._Sum_Font_Reg, Brushes.Black, new Rectangle(x5, _SummaryCurrentY, w5, _TableBodyHeight));
                                    // FITTING
                                    string fitting = DataValidation.GetFitting(rdr["Barcode"].ToString(), multiple);
                                    // The fitting shown is not a stored column but what
                                    // DataValidation.GetFitting derives from the raw barcode text.
                                    g.DrawString(fitting, this._Sum_Font_Reg, Brushes.Black, new Rectangle(x6, _SummaryCurrentY, w6, _TableBodyHeight));

                                    // Manufacturer
                                    g.DrawString(man, this._Sum_Font_Reg, Brushes.Black, new Rectangle(x7, _SummaryCurrentY, w7, _TableBodyHeight));

                                    // CoolingTime
                                    g.DrawString(rdr["CoolingTime"].ToString(), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x10, _SummaryCurrentY, w10, _TableBodyHeight));

                                    // TimeCooled
                                    g.DrawString(rdr["TimeCooled"].ToString(), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x11, _SummaryCurrentY, w11, _TableBodyHeight));

                                    // RequestedTime
                                    g.DrawString(rdr["RequestedTime"].ToString(), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x8, _SummaryCurrentY, w8, _TableBodyHeight));

                                    // ActualTime
                                    g.DrawString(rdr["ActualTime"].ToString(), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x9, _SummaryCurrentY, w9, _TableBodyHeight));

                                    // Clamped
                                    string _clm = rdr["Clamped"].ToString() == "1" ? tickBox : emptyBox;
                                    // Only the stored text "1" counts as set; any other value,
                                    // including an empty field, shows the empty box.
                                    string _scp = rdr["Scraped"].ToString() == "1" ? tickBox : emptyBox;
                                    // Both marks share one 52-wide column, separated by " / ".
                                    g.DrawString(_clm + " / " + _scp, this._Sum_Font_Reg, Brushes.Black, new Rectangle(x12, _SummaryCurrentY, w12, _TableBodyHeight));

                                    // STATUS
                                    bool error;
                                    // The status cell shows the text returned by
                                    // DataValidation.VALIDATE_Status for the raw stored status.
                                    g.DrawString(DataValidation.VALIDATE_Status(rdr["Status"].ToString(), out error), this._Sum_Font_Reg, Brushes.Black, new Rectangle(x13, _SummaryCurrentY, w13, _TableBodyHeight));
                                }
                            }
                        }
                    }

                    // MOVE NEXT UNIT UP SERIAL PRINT LIST
                    _SummaryCurrentY += _RowHeight;
                    // Flags the shared record object, which both lets the page method's All(wr =>
                    // wr.Printed) check see it and lets the RemoveAll after the loop drop it. The
                    // working list then holds only the rows not yet drawn.
                    record.Printed = true;
                }
            }
            // ONCE WR UNIT UP ON TABLE LIST IT BELONGS ON PAGE, REMOVE TO NEXT PAGE
            _SummaryCurrentSerialRecords.RemoveAll(wr => wr.Printed);
            #endregion
        }
        #endregion

        #endregion
    }
}
