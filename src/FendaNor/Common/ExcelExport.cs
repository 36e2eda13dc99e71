/*
 * Builds an Excel workbook from weld records and lets the user save and open it.
 * GenerateExcelExport runs the whole export: it rebuilds the three header lookups and creates the
 * styles. It then adds a sheet for each record family (WelteRix, SboxWeld, GatorWeld) that has at
 * least one record, and fills it with a title, timestamp and filter block, a header row and one
 * row per record. Each lookup pairs a property name with a header label, and the header writer and
 * the row writer walk the same dictionary, so their cells line up by column. Last it asks for a
 * path, writes the file and opens it.
 */
using FendaNor.Model;
using Microsoft.Win32;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace FendaNor.Common
{
    /// <summary>
    /// Derives from BaseModel only to raise change notifications for the LanguagesManager property;
    /// the export itself is a single call to GenerateExcelExport.
    /// </summary>
    public class ExcelExport : BaseModel
    {
        /// <summary>
        /// Must be set before GenerateExcelExport runs. WriteWorksheetInfo reads
        /// RecordFilter.ActiveFilters for every sheet it creates, so a null here throws as soon as
        /// the first sheet is written.
        /// </summary>
        public RecordFilter RecordFilter;
        private List<WeldRecordCollection> _WeldRecordCollection;

        /// <summary>
        /// Set by GenerateExcelExport from the workbook being built. NPOI cell styles belong to the
        /// workbook that created them, so both styles are recreated for each export rather than
        /// kept between calls.
        /// </summary>
        private ICellStyle _headerStyle;
        private ICellStyle _dataStyle;
        /// <summary>
        /// Used twice: as the merged title cell on every sheet and as the start of the default file
        /// name offered in the save dialog.
        /// </summary>
        private string _workbookTitle;
        /// <summary>
        /// Captured once per export so the file name stamp and the date row on every sheet show the
        /// same moment, even if writing the sheets takes several seconds.
        /// </summary>
        private DateTime _currentDateTime;

        /// <summary>
        /// Row indices are zero-based, so index 1 is Excel row 2. The merged ranges written in
        /// WriteWorksheetInfo are hard-coded strings (A1:E1, A2:E2, A4:C4, D4:Z4) that match these
        /// indices. If an index changes, the matching range text must change with it.
        /// </summary>
        private readonly int dateRowIndex       = 1;
        /// <summary>
        /// Index 3 is Excel row 4. Index 2 is never written and stays as a blank spacer between the
        /// date and the filter line.
        /// </summary>
        private readonly int filterRowIndex     = 3;
        private readonly int titleRowIndex      = 0;
        /// <summary>
        /// Index 4 is never written, so a blank row separates the filter line from the column
        /// headers at Excel row 6.
        /// </summary>
        private readonly int headerRowIndex     = 5;
        /// <summary>
        /// Must stay greater than headerRowIndex. The first record of each family lands at index 6
        /// (Excel row 7), and each later record of the same family goes one row lower.
        /// </summary>
        private readonly int recordStartRowIndex= 6;

        private readonly string unitBar = " bar";
        private readonly string unitSecs = " s";
        private readonly string unitDegC = " °C";
        private readonly string unitMicM = " μm";
        private readonly string tickBox = "☑";
        private readonly string emptyBox = "☐";

        private LanguagesManager _LanguagesManager;
        /// <summary>
        /// Lazily creates a LanguagesManager on first read, so the header lookups and the filter
        /// label can always translate even if no manager was assigned. The setter only raises a
        /// change notification when a different instance is assigned.
        /// </summary>
        public LanguagesManager LanguagesManager
        {
            get
            {
                if (_LanguagesManager == null)
                {
                    _LanguagesManager = new LanguagesManager();
                }
                return _LanguagesManager;
            }
            set
            {
                if (_LanguagesManager != value)
                {
                    _LanguagesManager = value;
                    // The lambda lets BaseModel take the property name from the expression rather
                    // than from a string literal.
                    OnPropertyChanged(() => LanguagesManager);
                }
            }
        }

        /// <summary>
        /// Entry point and the only method that sets the shared fields the helpers read, in this
        /// order: record list, title and timestamp, header lookups, then styles. After that it
        /// creates sheets, writes rows, sizes columns and saves. Cancelling the save dialog
        /// discards the whole workbook without writing anything.
        /// </summary>
        public void GenerateExcelExport(List<WeldRecordCollection> availableRecordCollection)
        {
            _WeldRecordCollection = availableRecordCollection;

            // GENERATE DEFAULT FILENAME
            _workbookTitle = "ValnoRen Weld Analyser Record Export";
            // Local time is used for both the file name and the date row.
            _currentDateTime = DateTime.Now;
            // The format gives ten digits: two each for year, month, day, 24-hour hour and minute.
            // Two exports in the same minute therefore get the same default file name, and the
            // overwrite prompt catches that case.
            string dateTimeStamp = _currentDateTime.ToString("yyMMddHHmm");

            // COLUMN HEADER LOOKUPS
            PopulateColumnHeaderLookups();

            // WORKBOOK INIT
            var wb = new XSSFWorkbook();
            // Sets the author field in the file's document properties to the application's name.
            wb.GetProperties().CoreProperties.Creator = Globals.AppName;

            // A sheet variable stays null when no record of that family exists. The write loop
            // checks for null before writing a row, and the autosize step checks the matching
            // record counter.
            ISheet worksheet_obvara = null;
            ISheet worksheet_sbox = null;
            ISheet worksheet_gator = null;

            // SHEET STYLES
            _headerStyle = wb.CreateCellStyle();
            // Both styles must exist before WriteWorksheetInfo, WriteColumnHeaders and
            // WriteRecordRow run, because each one assigns them to the cells it creates.
            _dataStyle = wb.CreateCellStyle();

            IFont BoldArialFont = wb.CreateFont();
            // Bold 11-point font for titles and headers. Wrapping and top alignment let a long
            // translated header take several lines; the header row's height is doubled in
            // WriteColumnHeaders to leave room for a second line.
            BoldArialFont.FontHeightInPoints = 11;
            BoldArialFont.FontName = "Calibri";
            BoldArialFont.IsBold = true;
            _headerStyle.SetFont(BoldArialFont);
            _headerStyle.VerticalAlignment = VerticalAlignment.Top;
            _headerStyle.WrapText = true;

            IFont NormalArialFont = wb.CreateFont();
            // Same size and face as the header font but not bold. It is used for the date, the
            // filter values and every data cell.
            NormalArialFont.FontHeightInPoints = 11;
            NormalArialFont.FontName = "Calibri";
            NormalArialFont.IsBold = false;
            _dataStyle.SetFont(NormalArialFont);

            // create obvara worksheet
            if (availableRecordCollection.Any(rc => rc.WeldInfo.Any(r => r.DBTable == DBTable.WelteRix)))
            {
                // A sheet is created only when some collection holds a record of this family, and
                // sheets are always added in the fixed order Obvara, SBOX, GATOR, whatever order
                // the records come in. A null WeldInfo in any collection throws here.
                worksheet_obvara = wb.CreateSheet("Obvara Records");
                // Each sheet gets its own copy of the title, date and filter block, so the
                // families can be read independently.
                WriteWorksheetInfo(worksheet_obvara);
                WriteColumnHeaders(DBTable.WelteRix, worksheet_obvara, headerRowIndex);
            }
            // create sbox worksheet
            if (availableRecordCollection.Any(rc => rc.WeldInfo.Any(r => r.DBTable == DBTable.SboxWeld)))
            {
                worksheet_sbox = wb.CreateSheet("SBOX Records");
                WriteWorksheetInfo(worksheet_sbox);
                WriteColumnHeaders(DBTable.SboxWeld, worksheet_sbox, headerRowIndex);
            }
            // create gator worksheet
            if (availableRecordCollection.Any(rc => rc.WeldInfo.Any(r => r.DBTable == DBTable.GatorWeld)))
            {
                worksheet_gator = wb.CreateSheet("GATOR Records");
                WriteWorksheetInfo(worksheet_gator);
                WriteColumnHeaders(DBTable.GatorWeld, worksheet_gator, headerRowIndex);
            }

            // WRITE DATA ROWS & DETERMINE WORKSHEET REQUIREMENTS
            int recordCountObvara = 0;
            // Each counter is a row offset for its own sheet, so records of different families
            // interleaved in the input still fill their sheets with no gaps. For example, records
            // SBOX, Obvara, SBOX go to SBOX rows 6 and 7 and Obvara row 6.
            int recordCountSbox = 0;
            int recordCountGator = 0;
            foreach (var rc in availableRecordCollection)
            {
                foreach (var record in rc.WeldInfo)
                {
                    // Records whose DBTable is not one of the three cases match no branch and are
                    // not written anywhere.
                    switch (record.DBTable)
                    {
                        case DBTable.WelteRix:
                            if (worksheet_obvara != null)
                            {
                                // The post-increment passes the old count and then raises it. The
                                // first Obvara record goes to row 6 + 0 = 6 and the second to 6 +
                                // 1 = 7, and the counter ends equal to the number of rows written.
                                WriteRecordRow(record, worksheet_obvara, recordStartRowIndex + (recordCountObvara++));
                            }
                            break;
                        case DBTable.SboxWeld:
                            if (worksheet_sbox != null)
                            {
                                WriteRecordRow(record, worksheet_sbox, recordStartRowIndex + (recordCountSbox++));
                            }
                            break;
                        case DBTable.GatorWeld:
                            if (worksheet_gator != null)
                            {
                                WriteRecordRow(record, worksheet_gator, recordStartRowIndex + (recordCountGator++));
                            }
                            break;
                    }
                }
            }

            // AUTO SIZE DATA COLUMNS
            if (recordCountObvara > 0)
            {
                // Autosizing runs once after all rows are written, so the widths take every data
                // cell into account. The loop covers exactly as many columns as the lookup holds,
                // which is the number of header and data cells written per row.
                for (int i = 0; i < SolnorixColumnLookup.Count; i++) { worksheet_obvara.AutoSizeColumn(i); }
            }
            if (recordCountSbox > 0)
            {
                for (int i = 0; i < SBOXColumnLookup.Count; i++) { worksheet_sbox.AutoSizeColumn(i); }
            }
            if (recordCountGator > 0)
            {
                for (int i = 0; i < GATORColumnLookup.Count; i++) { worksheet_gator.AutoSizeColumn(i); }
            }

            // WRITE WORKBOOK TO PATH
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = "Export as XLSX";
            dialog.Filter = "(*.xlsx)|*.xlsx";
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dialog.FileName = _workbookTitle + " - " + dateTimeStamp + ".xlsx";
            // Asks before replacing an existing file; the FileStream below then truncates that
            // file with FileMode.Create.
            dialog.OverwritePrompt = true;
            var result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool. Only an explicit false ends the export here, and
            // then nothing reaches disk.
            if (result == false)
            { // if cancelled by user
                return;
            }

            string outputFilePath = dialog.FileName;

            // FileMode.Create makes the file or empties an existing one. The using block closes
            // the stream before the file is handed to the shell below, so the workbook is fully
            // flushed when it opens.
            using (var fs = new FileStream(outputFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                wb.Write(fs);
            }

            // Opens the saved file with whatever program the system associates with .xlsx.
            // UseShellExecute is needed so a document path, not only an executable, can be
            // started.
            if (System.IO.File.Exists(outputFilePath))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(outputFilePath) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Writes the block above the headers: title (index 0, merged A1:E1), date (index 1, merged
        /// A2:E2) and, when filters are active, a filter line at index 3. It reads _workbookTitle,
        /// _currentDateTime, both styles and RecordFilter, so it only works after
        /// GenerateExcelExport has set them.
        /// </summary>
        private void WriteWorksheetInfo(ISheet worksheet)
        {
            IRow infoRow = worksheet.CreateRow(titleRowIndex);
            // Only the top-left cell of a merged region is shown, so the text goes into column 0
            // and spreads across A to E.
            var titleRange = worksheet.AddMergedRegion(CellRangeAddress.ValueOf("A1:E1"));
            ICell titleRow1Cell = infoRow.CreateCell(0, CellType.String);
            titleRow1Cell.SetCellValue(_workbookTitle);
            titleRow1Cell.CellStyle = _headerStyle;

            IRow titleRow2 = worksheet.CreateRow(dateRowIndex);
            var dateRange = worksheet.AddMergedRegion(CellRangeAddress.ValueOf("A2:E2"));
            ICell titleRow2Cell = titleRow2.CreateCell(0, CellType.String);
            // This uses DateTime's default ToString, so the date row follows the current culture's
            // format, unlike the fixed digit stamp in the file name.
            titleRow2Cell.SetCellValue(_currentDateTime.ToString());
            titleRow2Cell.CellStyle = _dataStyle;

            // When there are no active filters, rows 2 to 4 stay empty and the sheet shows only
            // the title and date above the headers.
            if (RecordFilter.ActiveFilters.Count > 0)
            { // include active filters info
                IRow infoRow2 = worksheet.CreateRow(filterRowIndex);
                // The label takes A4 to C4 and the values are written at column 3 (D4), merged
                // through Z4, so a long filter list stays on one line.
                var filterRange = worksheet.AddMergedRegion(CellRangeAddress.ValueOf("A4:C4"));
                ICell infoRow2LabelCell = infoRow2.CreateCell(0, CellType.String);
                infoRow2LabelCell.SetCellValue(LanguagesManager.LabelsProvider.GetLabelTranslation("LActiveFilters", "Active Filters"));
                infoRow2LabelCell.CellStyle = _headerStyle;

                var dataRange = worksheet.AddMergedRegion(CellRangeAddress.ValueOf("D4:Z4"));

                List<string> activeFilterInfo = new List<string>();
                // Filters whose DisplayValue is exactly empty are left out. If every active filter
                // is empty, the label is still written but the value cell holds an empty string.
                foreach (FilterContainer filter in RecordFilter.ActiveFilters.Where(f => f.DisplayValue != ""))
                {
                    activeFilterInfo.Add(filter.DisplayValue);
                }

                ICell infoRow2ValueCell = infoRow2.CreateCell(3, CellType.String);
                // The values are joined with a comma and two spaces; for example, two filters
                // showing "A" and "B" give "A,  B".
                infoRow2ValueCell.SetCellValue(string.Join(",  ", activeFilterInfo));
                infoRow2ValueCell.CellStyle = _dataStyle;
            }                
        }

        /// <summary>
        /// Writes one header row from the lookup that matches the table, putting each label in the
        /// next column from 0. Columns follow the dictionary's enumeration order, the same order
        /// WriteRecordRow uses, so each header sits over its data.
        /// </summary>
        private void WriteColumnHeaders(DBTable dbtable, ISheet worksheet, int rownum)
        {
            Dictionary<string, string> columnLookup = new Dictionary<string, string>();

            IRow headerRow = worksheet.CreateRow(rownum);
            // Adding the height to itself doubles the new row's default height, which leaves room
            // for wrapped two-line header text.
            headerRow.Height += headerRow.Height; // header height

            int columnCount = 0;
            // A table value outside the three cases leaves the empty dictionary in place, so the
            // header row is created with no cells.
            switch (dbtable)
            {
                case DBTable.WelteRix:
                    columnLookup = SolnorixColumnLookup;
                    break;
                case DBTable.SboxWeld:
                    columnLookup = SBOXColumnLookup;
                    break;
                case DBTable.GatorWeld:
                    columnLookup = GATORColumnLookup;
                    break;
            }

            foreach (KeyValuePair<string, string> kv in columnLookup)
            {
                ICell cell = headerRow.CreateCell(columnCount);
                cell.SetCellValue(kv.Value);
                cell.CellStyle = _headerStyle;
                columnCount++;
            }
        }

        /// <summary>
        /// Writes one record as a row. It loads the record's parsed data by SeqNo and SerialNumber
        /// through DataValidation and then reads, by reflection, the property named by each lookup
        /// key. The result is dynamic because each family's parser returns its own type, and the
        /// only shared contract is the property names in the lookup.
        /// </summary>
        private void WriteRecordRow(WeldRecord weldrecord, ISheet worksheet, int rownum)
        {
            dynamic data = null;
            Dictionary<string, string> columnLookup = new Dictionary<string, string>();

            IRow dataRow = worksheet.CreateRow(rownum);
            int columnCount = 0;
            switch (weldrecord.DBTable)
            {
                case DBTable.WelteRix:
                    columnLookup = SolnorixColumnLookup;
                    // The parser is chosen by the record's own DBTable, and the caller picks the
                    // sheet by the same value, so a row always gets the column set of the sheet it
                    // is written to.
                    data = DataValidation.ParseDatabaseData_Solnorix(weldrecord.SeqNo, weldrecord.SerialNumber);
                    break;
                case DBTable.SboxWeld:
                    columnLookup = SBOXColumnLookup;
                    data = DataValidation.ParseDatabaseData_Sbox(weldrecord.SeqNo, weldrecord.SerialNumber);
                    break;
                case DBTable.GatorWeld:
                    columnLookup = GATORColumnLookup;
                    data = DataValidation.ParseDatabaseData_Gator(weldrecord.SeqNo, weldrecord.SerialNumber);
                    break;
            }

            // If the parser returns null, the row is created but left empty. It still uses up its
            // row index, so a blank line appears in the sheet.
            if (data != null)
            {
                foreach (KeyValuePair<string, string> kv in columnLookup)
                {
                    // Two outcomes are kept apart. A property that exists but holds null becomes
                    // "-", while a failed lookup leaves the cell as an empty string.
                    string cellValue = "";
                    try
                    {
                        // If no public property matches the key, GetProperty returns null and the
                        // GetValue call throws. The catch turns that into a log entry and an empty
                        // cell. The value is written as text through ToString, so numbers and
                        // dates follow the current culture and Excel stores them as strings.
                        var propVal = data.GetType().GetProperty(kv.Key).GetValue(data);
                        cellValue = propVal != null ? propVal.ToString() : "-";
                    }
                    catch (Exception)
                    {
                        // The log line holds the whole key/label pair plus the record's table,
                        // sequence number, serial number, weld number and weld time, which is
                        // enough to find the record behind the failing column.
                        Globals.LogError($"ExcelExport error: Error retrieving cell value. Property: {kv} | " +
                            $"WeldRecord: <{weldrecord.DBTable}-{weldrecord.SeqNo}> " +
                            $"{weldrecord.SerialNumber} - {weldrecord.WeldNumber} - {weldrecord.WeldDateTime:dd/MM/yy HH:mm:ss}");
                    }
                    // The cell is written even after a failure, so later values keep their column
                    // positions under the right headers.
                    ICell cell = dataRow.CreateCell(columnCount);
                    cell.SetCellValue(cellValue);
                    cell.CellStyle = _dataStyle;
                    columnCount++;
                }
            }
        }

        /// <summary>
        /// Returns the header label for a property name in the given table's lookup, or the name
        /// itself when none applies. A missing key gives a default pair whose Value is null, so
        /// IsNullOrEmpty keeps the input. For example, "Status" on WelteRix returns the translated
        /// status label, while an unknown "Foo" returns "Foo". It needs the lookups already built.
        /// </summary>
        private string GetColumnHeaderTranslation(DBTable dbtable, string columnname)
        {
            string filteredString = "";
            switch (dbtable)
            {
                case DBTable.WelteRix:
                    filteredString = SolnorixColumnLookup.Where(kv => kv.Key == columnname).FirstOrDefault().Value;
                    break;
                case DBTable.SboxWeld:
                    filteredString = SBOXColumnLookup.Where(kv => kv.Key == columnname).FirstOrDefault().Value;
                    break;
                case DBTable.GatorWeld:
                    filteredString = GATORColumnLookup.Where(kv => kv.Key == columnname).FirstOrDefault().Value;
                    break;
            }

            // An empty translated label is also ignored, so the caller never gets back an empty
            // header.
            if (!string.IsNullOrEmpty(filteredString))
            {
                columnname = filteredString;
            }

            return columnname;
        }

        /// <summary>
        /// Each lookup maps a property name on the parsed record data to its header text. Its
        /// insertion order is the column order on the sheet. A duplicate key in an initializer
        /// throws when the dictionary is built, so every property can appear only once per family.
        /// </summary>
        Dictionary<string, string> SolnorixColumnLookup;
        Dictionary<string, string> SBOXColumnLookup;
        Dictionary<string, string> GATORColumnLookup;

        /// <summary>
        /// Rebuilds all three lookups on every export, so the headers follow whatever language
        /// LanguagesManager gives at that moment. Each label is fetched with a label key and an
        /// English fallback text. Reading LanguagesManager here creates a manager if none has been
        /// set.
        /// </summary>
        private void PopulateColumnHeaderLookups()
        {
            // Obvara columns. The record property WeldMode is shown under the LDataMode label, the
            // same label SBOX uses for its own DataMode property.
            SolnorixColumnLookup = new Dictionary<string, string>
            {
                { "SerialNumber",       LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber",         "Serial Number") },
                { "WeldNumber",         LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber",           "Weld Number") },
                { "WeldDateTime",       LanguagesManager.LabelsProvider.GetLabelTranslation("LDateTime",             "Date/Time") },
                { "Status",             LanguagesManager.LabelsProvider.GetLabelTranslation("LStatus",               "Status") },
                { "Resistance",         LanguagesManager.LabelsProvider.GetLabelTranslation("LResistance",           "Resistance") },
                { "Energy",             LanguagesManager.LabelsProvider.GetLabelTranslation("LEnergy",               "Energy") },
                { "AmbientTemp",        LanguagesManager.LabelsProvider.GetLabelTranslation("LTemperature",          "Temperature") },
                { "Voltage",            LanguagesManager.LabelsProvider.GetLabelTranslation("LVoltage",              "Voltage") },
                { "WeldingTime",        LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldingTime",          "Welding Time") },
                { "ActualWeldingTime",  LanguagesManager.LabelsProvider.GetLabelTranslation("LActualWeldingTime",    "Actual Welding Time") },
                { "CoolingTime",        LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolingTime",          "Cooling Time") },
                { "ActualCoolingTime",  LanguagesManager.LabelsProvider.GetLabelTranslation("LActualCoolingTime",    "Actual Cooling Time") },
                { "Scraped",            LanguagesManager.LabelsProvider.GetLabelTranslation("LScraped",              "Scraped") },
                { "Clamped",            LanguagesManager.LabelsProvider.GetLabelTranslation("LClamped",              "Clamped") },
                { "WeldMode",           LanguagesManager.LabelsProvider.GetLabelTranslation("LDataMode",             "Welding Mode") },
                { "Operator",           LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator",             "Operator") },
                { "Location",           LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation",             "Location") },
                { "JobRef",             LanguagesManager.LabelsProvider.GetLabelTranslation("LJobReference",         "Job Reference") },
                { "Manufacturer",       LanguagesManager.LabelsProvider.GetLabelTranslation("LManufacturer",         "Manufacturer") },
                { "Barcode",            LanguagesManager.LabelsProvider.GetLabelTranslation("LBarcode",              "Barcode") },
                { "Fitting",            LanguagesManager.LabelsProvider.GetLabelTranslation("LFitting",              "Fitting") },
                { "Trace1",             LanguagesManager.LabelsProvider.GetLabelTranslation("LTraceability1",        "Traceability 1") },
                { "Trace2",             LanguagesManager.LabelsProvider.GetLabelTranslation("LTraceability2",        "Traceability 2") },
                { "Trace3",             LanguagesManager.LabelsProvider.GetLabelTranslation("LTraceability3",        "Traceability 3") },
                { "Latitude",           LanguagesManager.LabelsProvider.GetLabelTranslation("LLatitude",             "Latitude") },
                { "Longitude",          LanguagesManager.LabelsProvider.GetLabelTranslation("LLongitude",            "Longitude") },
                { "OpBadge",            LanguagesManager.LabelsProvider.GetLabelTranslation("LOperatorBadge",        "Operator Badge") },
                { "Owner1",             LanguagesManager.LabelsProvider.GetLabelTranslation("LOwnerDetails1",        "Owner Details 1") },
                { "Owner2",             LanguagesManager.LabelsProvider.GetLabelTranslation("LOwnerDetails2",        "Owner Details 2") },
                { "CalibrationDoneDate",LanguagesManager.LabelsProvider.GetLabelTranslation("LCalibrationDone",      "Calibration Done") },
                { "CalibrationDueDate", LanguagesManager.LabelsProvider.GetLabelTranslation("LCalibrationDue",       "Calibration Due") },
                { "FirmwareVersion",    LanguagesManager.LabelsProvider.GetLabelTranslation("LFirmwareVersion",      "Firmware Version") },
            };

            // SBOX keys differ from Obvara keys for similar columns, for example
            // TargetVoltageAndFrequency under the voltage header. They follow that family's record
            // properties.
            SBOXColumnLookup = new Dictionary<string, string>
            {
                { "SerialNumber",           LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber",     "Serial Number") },
                { "WeldNumber",             LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber",       "Weld Number") },
                { "WeldDateTime",           LanguagesManager.LabelsProvider.GetLabelTranslation("LDateTime",         "Date/Time") },
                { "Status",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LStatus",           "Status") },
                { "Project",                LanguagesManager.LabelsProvider.GetLabelTranslation("LProject",          "Project") },
                { "ProjectJointNumber",     LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo",    "Project Weld Number") },
                { "Operator",               LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator",         "Operator") },
                { "Location",               LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation",         "Location") },
                { "TargetVoltageAndFrequency",   LanguagesManager.LabelsProvider.GetLabelTranslation("LVoltage",     "Voltage") },
                { "ActualResistance",       LanguagesManager.LabelsProvider.GetLabelTranslation("LResistance",       "Resistance") },
                { "ActualEnergy",           LanguagesManager.LabelsProvider.GetLabelTranslation("LEnergy",           "Energy") },
                { "TargetWeldingTime",      LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldingTime",      "Welding Time") },
                { "ActualWeldingTime",      LanguagesManager.LabelsProvider.GetLabelTranslation("LActualWeldingTime","Actual Welding Time") },
                { "TargetCoolingTime",      LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolingTime",      "Cooling Time") },
                { "ActualCoolingTime",      LanguagesManager.LabelsProvider.GetLabelTranslation("LActualCoolingTime","Actual Cooling Time") },
                { "AmbientTemp",            LanguagesManager.LabelsProvider.GetLabelTranslation("LTemperature",      "Temperature") },
                { "Scraped",                LanguagesManager.LabelsProvider.GetLabelTranslation("LScraped",          "Scraped") },
                { "Clamped",                LanguagesManager.LabelsProvider.GetLabelTranslation("LClamped",          "Clamped") },
                { "DataMode",               LanguagesManager.LabelsProvider.GetLabelTranslation("LDataMode",         "Welding Mode") },
                { "Manufacturer",           LanguagesManager.LabelsProvider.GetLabelTranslation("LManufacturer",     "Manufacturer") },
                { "Barcode",                LanguagesManager.LabelsProvider.GetLabelTranslation("LBarcode",          "Barcode") },
                { "Fitting",                LanguagesManager.LabelsProvider.GetLabelTranslation("LFitting",          "Fitting") },
                { "FittingBatch",           LanguagesManager.LabelsProvider.GetLabelTranslation("LFittingBatch",     "Fitting Batch") },
                { "Component1Batch",        LanguagesManager.LabelsProvider.GetLabelTranslation("LTraceability1",    "Traceability 1") },
                { "Component2Batch",        LanguagesManager.LabelsProvider.GetLabelTranslation("LTraceability2",    "Traceability 2") },
                { "OptionalFittingData",    LanguagesManager.LabelsProvider.GetLabelTranslation("LTraceability3",    "Traceability 3") },
                { "Latitude",               LanguagesManager.LabelsProvider.GetLabelTranslation("LLatitude",         "Latitude") },
                { "Longitude",              LanguagesManager.LabelsProvider.GetLabelTranslation("LLongitude",        "Longitude") },
                { "OpBadge",                LanguagesManager.LabelsProvider.GetLabelTranslation("LOperatorBadge",    "Operator Badge") },
                { "Owner1",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LOwnerDetails1",    "Owner Details 1") },
                { "Owner2",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LOwnerDetails2",    "Owner Details 2") },
                { "ServiceDueDate",         LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueDate",   "Service Due Date") },
                { "ServiceDueJoint",        LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueJoint",  "Service Due Joint") },
                { "IsServiceFlagged",       LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceRequired",  "Service Required") },
                { "FirmwareVersion",        LanguagesManager.LabelsProvider.GetLabelTranslation("LFirmwareVersion",  "Firmware Version") },
            };

            // GATOR columns. JointStatus takes the place of Status, with a Weld Status label. Most
            // paired entries build their header by joining two translations with a space, so
            // "Target" and "Heater Temperature" give "Target Heater Temperature" in English. The
            // ISOTraceability header is a fixed literal that is not translated.
            GATORColumnLookup = new Dictionary<string, string>
            {
                { "SerialNumber",           LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber",     "Serial Number") },
                { "WeldNumber",             LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber",       "Weld Number") },
                { "WeldDateTime",           LanguagesManager.LabelsProvider.GetLabelTranslation("LDateTime",         "Date/Time") },
                { "JointStatus",            LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStatus",       "Weld Status") },
                { "Project",                LanguagesManager.LabelsProvider.GetLabelTranslation("LProject",          "Project") },
                { "ProjectJointNumber",     LanguagesManager.LabelsProvider.GetLabelTranslation("LProjectWeldNo",    "Project Weld Number") },
                { "WeldingStandard",        LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldStandard",     "Welding Standard") },
                { "Operator",               LanguagesManager.LabelsProvider.GetLabelTranslation("LOperator",         "Operator") },
                { "Location",               LanguagesManager.LabelsProvider.GetLabelTranslation("LLocation",         "Location") },
                { "Latitude",               LanguagesManager.LabelsProvider.GetLabelTranslation("LLatitude",         "Latitude") },
                { "Longitude",              LanguagesManager.LabelsProvider.GetLabelTranslation("LLongitude",        "Longitude") },
                { "Optional1",              LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional1",        "Optional 1") },
                { "Optional2",              LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional2",        "Optional 2") },
                { "Optional3",              LanguagesManager.LabelsProvider.GetLabelTranslation("LOptional3",        "Optional 3") },
                { "ChassisType",            LanguagesManager.LabelsProvider.GetLabelTranslation("LChassisType",      "Chassis Type") },
                { "PropertyOf",             LanguagesManager.LabelsProvider.GetLabelTranslation("LOwner",            "Owner") },
                { "ServiceDueDate",         LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueDate",   "Service Due Date") },
                { "ServiceDueJoint",        LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceDueJoint",  "Service Due Joint") },
                { "IsServiceFlagged",       LanguagesManager.LabelsProvider.GetLabelTranslation("LServiceRequired",  "Service Required") },
                { "PowerFail",              LanguagesManager.LabelsProvider.GetLabelTranslation("LPowerFailed",      "Power Failed") },
                { "ISOTraceability",        "ISO12176" },
                { "CoilPipe",               LanguagesManager.LabelsProvider.GetLabelTranslation("LCoilPipe",         "Coil Pipe") },
                { "DummyJoint",             LanguagesManager.LabelsProvider.GetLabelTranslation("LDummyJoint",       "Dummy Joint") },
                { "DualPressure",           LanguagesManager.LabelsProvider.GetLabelTranslation("LDualPressure",     "Dual Pressure") },
                { "FinalBeadOK",            LanguagesManager.LabelsProvider.GetLabelTranslation("LFinalBeadOK",      "Final Bead OK") },

                { "TargetHeaterTemperature",            LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LHeaterTemperature",     "Heater Temperature") },
                { "AchievedHeaterTemperature",          LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LHeaterTemperature",   "Heater Temperature") },
                { "TargetBeadPressure",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPressure",          "Bead Pressure") },
                { "AchievedBeadPressure",               LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPressure",        "Bead Pressure") },
                { "TargetBeadDistance",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadDistance",          "Bead Distance") },
                { "AchievedBeadDistance",               LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadDistance",        "Bead Distance") },
                { "TargetBeadPIT",                      LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPIT",               "Bead PIT") },
                { "AchievedBeadPIT",                    LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadPIT",             "Bead PIT") },
                { "TargetBeadTime",                     LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadTime",              "Bead Time") },
                { "AchievedBeadTime",                   LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LBeadTime",            "Bead Time") },
                { "TargetExpansionTime",                LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionTime",         "Expansion Time") },
                { "AchievedExpansionTime",              LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionTime",       "Expansion Time") },
                { "TargetExpansionDistance",            LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionDistance",     "Expansion Distance") },
                { "AchievedExpansionDistance",          LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LExpansionDistance",   "Expansion Distance") },
                { "TargetSoakTime",                     LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakTime",              "Soak Time") },
                { "AchievedSoakTime",                   LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakTime",            "Soak Time") },
                { "TargetSoakPressure",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakPressure",          "Soak Pressure" ) },
                { "AchievedSoakPressure",               LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSoakPressure",        "Soak Pressure" ) },
                { "TargetFusionPIT",                    LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPIT",             "Fusion PIT") },
                { "AchievedFusionPIT",                  LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPIT",           "Fusion PIT") },
                { "TargetFusionTime",                   LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionTime",            "Fusion Time") },
                { "AchievedFusionTime",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionTime",          "Fusion Time") },
                { "TargetFusionPressure",               LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPressure",        "Fusion Pressure") },
                { "AchievedFusionPressure",             LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LFusionPressure",      "Fusion Pressure") },
                { "TargetCoolTime",                     LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolTime",              "Cool Time") },
                { "AchievedCoolTime",                   LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolTime",            "Cool Time") },
                { "TargetCoolPressure",                 LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolPressure",          "Cool Pressure") },
                { "AchievedCoolPressure",               LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCoolPressure",        "Cool Pressure") },
                { "TargetSecondaryCoolTime",            LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecCoolTime",           "Secondary Cool Time") },
                { "AchievedSecondaryCoolTime",          LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecCoolTime",         "Secondary Cool Time") },
                { "TargetSecondaryCoolPressure",        LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecCoolPressure",       "Secondary Cool Pressure") },
                { "AchievedSecondaryCoolPressure",      LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSecCoolPressure",     "Secondary Cool Pressure") },
                { "TargetDwellTime",                    LanguagesManager.LabelsProvider.GetLabelTranslation("LTarget",     "Target" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDwellTime",             "Dwell Time") },
                { "AchievedDwellTime",                  LanguagesManager.LabelsProvider.GetLabelTranslation("LAchieved",   "Achieved" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDwellTime",           "Dwell Time") },
                { "DynamicDrag",                        LanguagesManager.LabelsProvider.GetLabelTranslation("LDynamic",    "Dynamic" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDrag",                "Drag") },
                { "PeakDrag",                           LanguagesManager.LabelsProvider.GetLabelTranslation("LPeak",       "Peak" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDrag",                   "Drag") },
                { "HeaterTolerance",                    LanguagesManager.LabelsProvider.GetLabelTranslation("LHeaterTolerance","Heater Tolerance") },
                { "Pipe1Material",                      LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1",          "Pipe 1" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial",     "Component Material") },
                { "Pipe1Colour",                        LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1",          "Pipe 1" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LColour",           "Colour") },
                { "Pipe1Component",                     LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1",          "Pipe 1" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LComponent",        "Component") },
                { "Pipe1Length",                        LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1",          "Pipe 1" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LLength",           "Length") },
                { "Pipe1Diameter",                      LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1",          "Pipe 1" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter",         "Diameter") },
                { "Pipe1SDR",                           LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe1",          "Pipe 1" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR",             "SDR") },
                { "Pipe2Material",                      LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2",          "Pipe 2" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LCompMaterial",     "Component Material") },
                { "Pipe2Colour",                        LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2",          "Pipe 2" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LColour",           "Colour") },
                { "Pipe2Component",                     LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2",          "Pipe 2" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LComponent",        "Component") },
                { "Pipe2Length",                        LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2",          "Pipe 2" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LLength",           "Length") },
                { "Pipe2Diameter",                      LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2",          "Pipe 2" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LDiameter",         "Diameter") },
                { "Pipe2SDR",                           LanguagesManager.LabelsProvider.GetLabelTranslation("LPipe2",          "Pipe 2" ) + " " + LanguagesManager.LabelsProvider.GetLabelTranslation("LSDR",             "SDR") },
                { "SoftwareVersion",                    LanguagesManager.LabelsProvider.GetLabelTranslation("LSoftwareVersion","Software version") },
            };
        }
    }
}
