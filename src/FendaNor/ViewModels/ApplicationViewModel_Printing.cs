/*
 * Draws two printed report layouts onto a System.Drawing Graphics surface as partial members of
 * ApplicationViewModel. SUMMARY_RECT_BODY_POS renders one page of a weld summary table per call.
 * It chooses records from WeldData.DataFile (all of them, or those inside the selected print date
 * range), rebuilds per-column lists for the current FileType, and draws up to 37 rows before
 * returning. Paging state lives in the shared fields _CurrentPrintRec, _CurrentPage, pageCount,
 * pagesleft and _PrintHasMorePages, so each call continues where the previous page stopped.
 * Cali_Const draws the calibration readings and unit details of the loaded file at fixed
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using FendaNor.Model;
using CsvHelper;
using System.Windows;
using FendaNor.ViewModels.REPORT;
using System.Drawing;
using System.Drawing.Printing;

namespace FendaNor.ViewModels
{
    public partial class ApplicationViewModel
    {
        /// <summary>
        /// Draws one page of the summary table. Each X/width pair, including fitting_a/fitting_c
        /// and manufacturer_a/manufacturer_c, gives the left edge and width of one of the 13
        /// columns. The method advances _CurrentPrintRec and _CurrentPage and never resets them, so
        /// it is called once per page while _PrintHasMorePages stays true. The record lists are
        /// rebuilt from scratch on every call, so rows are indexed by their absolute position
        /// across all pages, not by their position on this page.
        /// </summary>
        private void SUMMARY_RECT_BODY_POS(
            int weldX, int weldWidth,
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
            Graphics g)
        {
            var file = WeldData.DataFile;

            // Both range bounds are inclusive, and they apply only when PrintRangeNotFullSummary
            // is set.
            var from = WeldData.PrintRangeStartSelected_DateTime;
            var to = WeldData.PrintRangeEndSelected_DateTime;

            List<WeldRecord> weldRecords = new List<WeldRecord>();
            
            // binFile, rdfFile and datfile hold the per-type column data; only the one that
            // matches FileType is filled below. rdfFile.InitLists runs before the filtered RDF
            // branch calls Add on its lists.
            BINFile binFile = new BINFile();
            RDFFile rdfFile = new RDFFile();
            rdfFile.InitLists();

            List<WeldDetails> datfile = new List<WeldDetails>();

            // Moves to the first record of this page. When the row loop breaks at a page boundary,
            // it leaves _CurrentPrintRec on the last row it drew, so this increment is what steps
            // past that row. After page 1 ends on record 37, the next call starts at 38. If the
            // field is 0 before the first page, that page begins at record 1.
            _CurrentPrintRec++;

            // Column frames start at y=257, the first row position, and are 485 high. 37 rows at
            // 13 units each take 481 units, so a full page fits inside the frames, with the last
            // row at 257 + 36 * 13 = 725.
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(weldX, 257, weldWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(dateTimeX, 257, dateTimeWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(operatorX, 257, operatorWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(jobRefX, 257, jobRefWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(voltageX, 257, voltageWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(fitting_a, 257, fitting_c, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(manufacturer_a, 257, manufacturer_c, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(tarCoolX, 257, tarCoolWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(actCoolX, 257, actCoolWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(tarWeldTimeX, 257, tarWeldTimeWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(actWeldTimeX, 257, actWeldTimeWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(clampScrX, 257, clampScrWidth, 485));
            g.DrawRectangle(new Pen(System.Drawing.Brushes.Gray, 1f), new System.Drawing.Rectangle(weldStatusX, 257, weldStatusWidth, 485));


            int recordCount = 0;

            // A filtered summary keeps only records whose DateTime falls inside the selected
            // range. Otherwise every record in the file is printed.
            if (WeldData.PrintRangeNotFullSummary)
            {
                foreach (var item in file.Records)
                {
                    if (item.DateTime >= from && item.DateTime <= to)
                        weldRecords.Add(item);
                }
                recordCount = weldRecords.Count();
            }
            else
            {
                recordCount = file.Records.Count;
                // ToList makes a separate list, so the Sort below does not reorder file.Records
                // itself.
                weldRecords = file.Records.ToList();
            }

            // Sorts oldest first. The CVT, filtered-RDF and DAT branches walk weldRecords in this
            // order, so their rows print chronologically.
            weldRecords.Sort((WeldRecord a, WeldRecord b) => DateTime.Compare(a.DateTime, b.DateTime));


            // Integer ceiling division at 37 rows per page. 80 records give (80 + 36) / 37 = 3
            // pages, 74 give 2, and 0 records give 0 pages.
            pageCount = (recordCount + 37 - 1) / 37;

            int rowY = 257;
            _CurrentPage++;

            // pagesleft is set only on the first page, to the number of pages that follow it.
            if(_CurrentPage == 1)
            {
                pagesleft = pageCount - 1;
            }

            // Footer reads "current | total", centred across a 1125-wide band at y=780. With no
            // records the first page prints "1 | 0".
            g.DrawString(_CurrentPage.ToString() + " | " + pageCount.ToString(), new Font("Courier New", 8, System.Drawing.FontStyle.Bold), 
                System.Drawing.Brushes.Gray, new System.Drawing.Rectangle(22, 780, 1125, 15),Align_Centre);

            // TotalRecords counts every record in the file, not just the filtered ones, because
            // the matching loops below scan the whole file for each selected record.
            int TotalRecords = file.Records.Count();
            int RecordsToBePrinted = 0;


            if (FileType == FileType.CVT)
            {
                // Each selected record is matched to file.BINFile entries by exact DateTime, and
                // all 13 columns of a match are appended, so the binFile lists stay equal in
                // length and order. Records that share a timestamp each match every entry with
                // that timestamp, so such entries are appended once per matching record. The loop
                // reads BINFile lists up to index TotalRecords - 1, so they need at least as many
                // entries as file.Records.
                foreach (var item in weldRecords)
                {
                    for (int i = 0; i < TotalRecords; i++)
                    {
                        if (item.DateTime == file.BINFile.DateTime[i])
                        {
                            binFile.WeldNum.Add(file.BINFile.WeldNum[i]);
                            binFile.DateTime.Add(file.BINFile.DateTime[i]);
                            binFile.OP.Add(file.BINFile.OP[i]);
                            binFile.JobRef.Add(file.BINFile.JobRef[i]);
                            binFile.Volt.Add(file.BINFile.Volt[i]);
                            binFile.Fitting.Add(file.BINFile.Fitting[i]);
                            binFile.Manufacturer.Add(file.BINFile.Manufacturer[i]);
                            binFile.CoolingTime.Add(file.BINFile.CoolingTime[i]);
                            binFile.ActualCoolingTime.Add(file.BINFile.ActualCoolingTime[i]);
                            binFile.WeldingTime.Add(file.BINFile.WeldingTime[i]);
                            binFile.ActualWeldingTime.Add(file.BINFile.ActualWeldingTime[i]);
                            binFile.ClampedScraped.Add(file.BINFile.ClampedScraped[i]);
                            binFile.Status.Add(file.BINFile.Status[i]);
                            RecordsToBePrinted++;
                        }
                    }
                }
            }
            else if (FileType == FileType.RDF)
            {
                // A full summary uses file.RDFFile as it stands, replacing the freshly initialised
                // rdfFile. Its rows then follow the file's own order, not the sorted weldRecords.
                if (!WeldData.PrintRangeNotFullSummary)
                {
                    rdfFile = file.RDFFile;
                }
                else if (WeldData.PrintRangeNotFullSummary)
                {
                    // Filtered matching compares against file.Records[i] and then takes entry i
                    // from each file.RDFFile list. This relies on file.Records and the RDFFile
                    // lists sharing index positions.
                    foreach (var item in weldRecords)
                    {
                        for (int i = 0; i < TotalRecords; i++)
                        {
                            var findItem = file.Records[i];
                            if (item.DateTime == findItem.DateTime)
                            {
                                rdfFile.JointNumber.Add(file.RDFFile.JointNumber[i]);
                                rdfFile.RTCDateTime.Add(file.RDFFile.RTCDateTime[i]);
                                rdfFile.Operator.Add(file.RDFFile.Operator[i]);
                                rdfFile.Location.Add(file.RDFFile.Location[i]);
                                rdfFile.Project.Add(file.RDFFile.Project[i]);
                                rdfFile.ProjectJointNumber.Add(file.RDFFile.ProjectJointNumber[i]);
                                // TargetVoltage is appended per record like the other lists. It is
                                // read later by row index.
                                rdfFile.TargetVoltage.Add(file.RDFFile.TargetVoltage[i]);
                                rdfFile.BarcodeString.Add(file.RDFFile.BarcodeString[i]);
                                rdfFile.TargetCoolTime.Add(file.RDFFile.TargetCoolTime[i]);
                                rdfFile.AchievedCoolTime.Add(file.RDFFile.AchievedCoolTime[i]);
                                rdfFile.TargetFusionTime.Add(file.RDFFile.TargetFusionTime[i]);
                                rdfFile.AchievedFusionTime.Add(file.RDFFile.AchievedFusionTime[i]);
                                rdfFile.JointStatus.Add(file.RDFFile.JointStatus[i]);
                                RecordsToBePrinted++;
                            }
                        }
                    }
                }
                
            }
            else
            {
                // For each selected record, this reads and parses every record's file from disk
                // and keeps the WeldDetails whose WeldDate equals the record's DateTime. With n
                // records in the file and k selected, that is k * n file reads, repeated on every
                // page. Nothing here catches errors, so a missing or unreadable file throws out of
                // this method.
                foreach (WeldRecord item in weldRecords)
                {
                    for (int i = 0; i < TotalRecords; i++)
                    {
                        WeldRecord item2 = file.Records[i];
                        DATFile dataFile = DATFile.Create(File.ReadAllBytes(item2.FileName));
                        WeldDataModel weldData = new WeldDataModel(LabelsProvider);
                        weldData.DataFile.FileName = item2.FileName;
                        ObvaraFile.FillValues(dataFile, weldData.DataFile);
                        WeldDetails weldDetails = weldData.DataFile.WeldDetails;
                        if (item.DateTime == weldDetails.WeldDate)
                        {
                            datfile.Add(weldDetails);
                            RecordsToBePrinted++;
                        }
                    }
                }
            }

            

            // CurrentRecordNumber is the zero-based index into the per-type lists.
            // CurrentRecordPrinted counts only the rows drawn on this page, since it restarts at 0
            // on each call.
            int CurrentRecordNumber = 0;
            int CurrentRecordPrinted = 0;

            // Draws rows from _CurrentPrintRec up to recordCount and stops early after 37 rows.
            // The list index is absolute: record 38 reads index 37. This works because each call
            // rebuilt the complete lists above.
            while (_CurrentPrintRec <= recordCount)
            {
                CurrentRecordNumber = _CurrentPrintRec - 1;
                CurrentRecordPrinted++;

                if (FileType == FileType.CVT)
                {
                    bool isSabug;

                    // This is an exact, case-sensitive comparison of the manufacturer text. For
                    // SABUG welds the voltage cell shows "Multiple" instead of a single value.
                    if (binFile.Manufacturer[CurrentRecordNumber] == "SABUG")
                    {
                        isSabug = true;
                    }
                    else
                    {
                        isSabug = false;
                    }

                    g.DrawString(binFile.WeldNum[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(weldX, rowY, weldWidth, 485));

                    g.DrawString(binFile.DateTime[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(dateTimeX, rowY, dateTimeWidth, 485));

                    g.DrawString(binFile.OP[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(operatorX, rowY, operatorWidth, 485));

                    g.DrawString(binFile.JobRef[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(jobRefX, rowY, jobRefWidth, 485));

                    if (isSabug)
                    {
                        g.DrawString("Multiple" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(voltageX, rowY, voltageWidth, 485));
                    }
                    else
                    {
                        g.DrawString(binFile.Volt[CurrentRecordNumber] + "V" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(voltageX, rowY, voltageWidth, 485));
                    }

                    g.DrawString(binFile.Fitting[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(fitting_a, rowY, fitting_c, 485));
                   
                    g.DrawString(binFile.Manufacturer[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(manufacturer_a, rowY, manufacturer_c, 485));

                    g.DrawString(binFile.CoolingTime[CurrentRecordNumber] +  " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(tarCoolX, rowY, tarCoolWidth, 485));

                    g.DrawString(binFile.ActualCoolingTime[CurrentRecordNumber] + " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(actCoolX, rowY, actCoolWidth, 485));

                    g.DrawString(binFile.WeldingTime[CurrentRecordNumber] + " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(tarWeldTimeX, rowY, tarWeldTimeWidth, 485));

                    g.DrawString(binFile.ActualWeldingTime[CurrentRecordNumber] + " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(actWeldTimeX, rowY, actWeldTimeWidth, 485));

                    g.DrawString(binFile.ClampedScraped[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(clampScrX, rowY, clampScrWidth, 485));

                    g.DrawString(binFile.Status[CurrentRecordNumber], _Sum_Font_Reg, Brushes.Black, new Rectangle(weldStatusX, rowY, weldStatusWidth, 485));
                }
                else if (FileType == FileType.RDF)
                {
                    g.DrawString(rdfFile.JointNumber[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(weldX, rowY, weldWidth, 485));

                    g.DrawString(rdfFile.RTCDateTime[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(dateTimeX, rowY, dateTimeWidth, 485));

                    g.DrawString(rdfFile.Operator[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(operatorX, rowY, operatorWidth, 485));

                    // The job reference cell joins project and project joint number: project P1
                    // with joint 12 prints as "P1 - 12".
                    g.DrawString(rdfFile.Project[CurrentRecordNumber] + " - " + rdfFile.ProjectJointNumber[CurrentRecordNumber] + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(jobRefX, rowY, jobRefWidth, 485));

                    g.DrawString(rdfFile.TargetVoltage[CurrentRecordNumber].ToString() +"V" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(voltageX, rowY, voltageWidth, 485));

                    // RDF rows take both fitting and manufacturer from the barcode string, through
                    // the file's helper methods.
                    g.DrawString(file.Fitting(rdfFile.BarcodeString[CurrentRecordNumber]) + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(fitting_a, rowY, fitting_c, 485));

                    g.DrawString(file.GetManufacturerFromBarcode(rdfFile.BarcodeString[CurrentRecordNumber]), _Sum_Font_Reg, Brushes.Black, new Rectangle(manufacturer_a, rowY, manufacturer_c,485));

                    g.DrawString(rdfFile.TargetCoolTime[CurrentRecordNumber] + " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(tarCoolX, rowY, tarCoolWidth, 485));

                    g.DrawString(rdfFile.AchievedCoolTime[CurrentRecordNumber] + " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(actCoolX, rowY, actCoolWidth, 485));

                    g.DrawString(rdfFile.TargetFusionTime[CurrentRecordNumber] + " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(tarWeldTimeX, rowY, tarWeldTimeWidth, 485));

                    g.DrawString(rdfFile.AchievedFusionTime[CurrentRecordNumber] + " s" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(actWeldTimeX, rowY, actWeldTimeWidth, 485));

                    // Every RDF row prints the fixed text Yes/Yes in the clamped/scraped column;
                    // it is not read from the record.
                    g.DrawString("Yes/Yes" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(clampScrX, rowY, clampScrWidth, 485));

                    // The raw joint status goes through ObvaraFile.VALIDATE_RDF_Status, and the
                    // text it returns is what gets printed.
                    g.DrawString(ObvaraFile.VALIDATE_RDF_Status(rdfFile.JointStatus[CurrentRecordNumber]), _Sum_Font_Reg, Brushes.Black, new Rectangle(weldStatusX, rowY, weldStatusWidth, 485));
                }
                else
                {
                    g.DrawString(datfile[CurrentRecordNumber].WeldNumber + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(weldX, rowY, weldWidth, 485));

                    g.DrawString(string.Format("{0}", datfile[CurrentRecordNumber].WeldDate) + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(dateTimeX, rowY, dateTimeWidth, 485));

                    g.DrawString(datfile[CurrentRecordNumber].Operator + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(operatorX, rowY, operatorWidth, 485));

                    g.DrawString(datfile[CurrentRecordNumber].JobRef + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(jobRefX, rowY, jobRefWidth, 485));

                 // DAT rows take the SABUG decision from the IsSABUGWeld flag rather than from the
                 // manufacturer name.
                 if(datfile[CurrentRecordNumber].IsSABUGWeld)
                    {
                        g.DrawString("Multiple" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(voltageX, rowY, voltageWidth, 485));
                    }
                else
                    {
                        g.DrawString(datfile[CurrentRecordNumber].Voltage + " V" + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(voltageX, rowY, voltageWidth, 485));
                    }
                    g.DrawString(datfile[CurrentRecordNumber].Fitting + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(fitting_a, rowY, fitting_c, 485));

                    g.DrawString(datfile[CurrentRecordNumber].Manufacturer + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(manufacturer_a, rowY, manufacturer_c, 485));

                    // Unlike the CVT and RDF branches, the DAT branch prints times without an " s"
                    // suffix.
                    g.DrawString(datfile[CurrentRecordNumber].CoolingTime + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(tarCoolX, rowY, tarCoolWidth, 485));

                    g.DrawString(datfile[CurrentRecordNumber].ActualCoolingTime + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(actCoolX, rowY, actCoolWidth, 485));

                    g.DrawString(datfile[CurrentRecordNumber].WeldingTime + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(tarWeldTimeX, rowY, tarWeldTimeWidth, 485));

                    g.DrawString(datfile[CurrentRecordNumber].ActualWeldingTime + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(actWeldTimeX, rowY, actWeldTimeWidth, 485));

                    // Clamped and Scraped are joined with a slash, the same form as the Yes/Yes
                    // text printed for RDF rows.
                    g.DrawString(datfile[CurrentRecordNumber].Clamped + "/" + datfile[CurrentRecordNumber].Scraped + "\n", _Sum_Font_Reg, Brushes.Black, new Rectangle(clampScrX, rowY, clampScrWidth, 485));

                    g.DrawString(datfile[CurrentRecordNumber].Status, _Sum_Font_Reg, Brushes.Black, new Rectangle(weldStatusX, rowY, weldStatusWidth, 485));
                }

                rowY = rowY + 13;
                // In a full summary, _CurrentPrintRec is the absolute record number, so pages end
                // after records 37, 74, 111 and so on. The break comes before the increment, which
                // leaves _CurrentPrintRec on the last printed record for the increment at the
                // start of the next call.
                if (_CurrentPrintRec % 37 == 0 && !WeldData.PrintRangeNotFullSummary)
                {
                    rowY = 257;
                    break;
                }
                // CurrentRecordPrinted counts rows on this page, so this check ends the page after
                // 37 rows whatever record it started at. It is the only page break a filtered
                // summary has.
                if(CurrentRecordPrinted % 37 == 0)
                {
                    rowY = 257;
                    break;
                }
                _CurrentPrintRec++;
            }
            // More pages follow while the page just drawn comes before the last one. With 80
            // records, pages 1 and 2 set this true and page 3 sets it false. With no records
            // pageCount is 0, so the first call already sets it false.
            _PrintHasMorePages = _CurrentPage < pageCount;
        }

        /// <summary>
        /// Draws the calibration and unit details of WeldData.DataFile in fixed rectangles and
        /// leaves the paging fields untouched. It also sets the shared Align_Centre and Align_Far
        /// formats, which the summary footer uses as well.
        /// </summary>
        private void Cali_Const(Graphics g)
        {
            var file = WeldData.DataFile;

            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;

            // Each of the four resistance readings is labelled with its reference value.
            // "{0:0000}" pads a numeric value to four digits, so 42 prints as 0042.
            g.DrawString("3.9 Ohms: " + string.Format("{0:0000}", file.Info.Ohms1) + "\n" +
                "16 Ohms: " + string.Format("{0:0000}", file.Info.Ohms2) + "\n" +
                "39 Ohms: " + string.Format("{0:0000}", file.Info.Ohms3) + "\n" +
                "160 Ohms: " + string.Format("{0:0000}", file.Info.Ohms4), new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(419, 465, 180, 90));

            // Unit details print one per line in this fixed order, from product code down to
            // calibration due date. The tester comes from WeldDetails, not WeldUnitDetails. Both
            // dates use the current culture's long date format.
            g.DrawString(file.WeldUnitDetails.ProductCode + "\n" +
                file.WeldUnitDetails.SerialNumber + "\n" +
                file.WeldUnitDetails.Owner1 + "\n" +
                file.WeldUnitDetails.Owner2 + "\n" +
                file.WeldDetails.Tester + "\n" +
                file.WeldUnitDetails.FirmwareVersion + "\n" +
                file.WeldUnitDetails.CaliDone.ToLongDateString() + "\n" +
                file.WeldUnitDetails.CaliDue.ToLongDateString() + "\n", new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(400, 227, 380, 145));
            // Align_Far right-aligns the lead readings so their digits line up in the 50-wide box.
            g.DrawString(string.Format("{0:0000}", file.Info.Lead1) + "\n" +
                string.Format("{0:0000}", file.Info.Lead2) + "\n" +
                string.Format("{0:0000}", file.Info.Lead3) + "\n" +
                string.Format("{0:0000}", file.Info.Lead4), new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(332, 465, 50, 80), Align_Far);
            // These four figures are fixed text, not read from the file. They are right-aligned in
            // their own box at the same height (y=630) as the ADC currents.
            g.DrawString("2000\n2000\n4000\n4000", new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(213, 630, 54, 80), Align_Far);
            g.DrawString(string.Format("{0:0000}", file.Info.ADCCurrent1) + "\n" +
                string.Format("{0:0000}", file.Info.ADCCurrent2) + "\n" +
                string.Format("{0:0000}", file.Info.ADCCurrent3) + "\n" +
                string.Format("{0:0000}", file.Info.ADCCurrent4), new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(304, 630, 78, 80), Align_Far);
            // "{0:00.0}" gives at least two integer digits and one decimal, so a numeric 5.2
            // prints as 05.2 V and 12.34 as 12.3 V.
            g.DrawString(string.Format("{0:00.0}", file.Info.DVMVolt1) + " V\n" +
                string.Format("{0:00.0}", file.Info.DVMVolt2) + " V\n" +
                string.Format("{0:00.0}", file.Info.DVMVolt3) + " V\n" +
                string.Format("{0:00.0}", file.Info.DVMVolt4) + " V", new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(419, 630, 81, 80));
            g.DrawString(string.Format("{0:00.0}", file.Info.DVMCurrent1) + " A\n" +
                string.Format("{0:00.0}", file.Info.DVMCurrent2) + " A\n" +
                string.Format("{0:00.0}", file.Info.DVMCurrent3) + " A\n" +
                string.Format("{0:00.0}", file.Info.DVMCurrent4) + " A", new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(537, 630, 81, 80));
            // The entered supply and both limits pad to three digits (24 prints as 024 V), while
            // the raw supply and the timer pad to four.
            g.DrawString(string.Format("{0:0000}", file.Info.SupplyRaw) + "\n" +
                string.Format("{0:000}", file.Info.SupplyEntered) + " V\n" +
                string.Format("{0:000}", file.Info.SupplyLowlimit) + " V\n" +
                string.Format("{0:000}", file.Info.SupplyHighLimit) + " V\n" +
                string.Format("{0:0000}", file.Info.Timer) + " ms\n", new Font("Arial", 11, System.Drawing.FontStyle.Regular), Brushes.Black, new System.Drawing.Rectangle(400, 777, 380, 105));
            // Two gray dotted rules are drawn below the supply block, 40 units apart.
            g.DrawString(".........................................................................", new Font("Arial", 15, System.Drawing.FontStyle.Regular), Brushes.Gray, new System.Drawing.Rectangle(400, 920, 380, 30));
            g.DrawString(".........................................................................", new Font("Arial", 15, System.Drawing.FontStyle.Regular), Brushes.Gray, new System.Drawing.Rectangle(400, 960, 380, 30));
        }
    }
}
