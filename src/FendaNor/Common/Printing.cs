/*
 * Builds System.Drawing print jobs for record details, weld-record summaries, scanned barcodes,
 * calibration data and a single image, and either sends them to the printer or shows them in a
 * maximised preview dialog. Each public entry point stores its input in an instance field and
 * resets the paging state. It then copies the user's printer settings onto a new PrintDocument and
 * subscribes a PrintPage handler. That handler runs once per page: it presets _PrintHasMorePages,
 * calls a page layout method that reads the stored input, and hands the flag back as HasMorePages,
 * so the layout decides whether another page follows. Because input and page state live in fields
 * shared by every job, one instance should run one job at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FendaNor.Model;
using System.Drawing.Printing;
using System.Drawing;

namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
        /// <summary>
        /// private members
        /// </summary>
        #region - PRIVATE MEMBERS

        LanguagesManager _LanguagesManager;
        public RecordFilter RecordFilter;
        private bool _IsPrintDlgOpen;
        private ObservableCollection<string> _PrintOptions;
        private int _SelectedPrintOption;
        private bool _IsPDFGeneration;
        private bool _PrintHasMorePages;
        /// <summary>
        /// Every entry point except PrintImage resets this to false before a job starts.
        /// </summary>
        private bool _IsPrintingRecordPhotos;
        private bool _IsPrintingJointLocMap;
        /// <summary>
        /// Held as object and read through dynamic, so the stored view model must expose a
        /// DataModel property when a page prints; if it lacks one, the runtime binder throws
        /// instead of the compiler catching it.
        /// </summary>
        private object _CurrentDataView;
        private List<WeldRecordCollection> _WeldRecordCollection;
        private CalibrationDataModel _CalibrationDataModel;
        private string _CurrentImage;
        #endregion

        /// <summary>
        /// Public members
        /// </summary>
        #region - PUBLIC MEMBERS
        public LanguagesManager LanguagesManager { get => _LanguagesManager != null ? _LanguagesManager : (_LanguagesManager = new LanguagesManager());
            // The getter creates a LanguagesManager on first read; the setter raises the change
            // notification only when a different instance is assigned, so reassigning the same
            // object is silent.
            set { if (_LanguagesManager != value) {_LanguagesManager = value; OnPropertyChanged(() => LanguagesManager); } } }
        public Settings AppSettings;
        public byte[] GraphImageByteArray;
        public System.Drawing.Bitmap GMapImage;

        /// <summary>
        /// Several of these names share values (DAT_X and DS1_X are both 2, BLK_Y and DS2_X are
        /// both 4), so no name can be renumbered without checking every place that uses it.
        /// </summary>
        const int LAB_X = 0;
        const int LAB_W = 1;
        const int DAT_X = 2;
        const int DAT_W = 3;
        const int BLK_Y = 4;
        const int BLK_H = 5;
        const int DS1_X = 2;
        const int DS1_W = 3;
        const int DS2_X = 4;
        const int DS2_W = 5;
        const int TABLK_Y = 6;
        const int TABLK_H = 7;

        const int _WhitespaceHeight = 17;
        const int _SingleLineInfoHeight = 15;
        const int _UnitInfoBlockSpacing = 17;
        const int _HeaderHeight = 36;
        const int _RecordLineHeight = 13;
        const int _MaxUnitHeaderRecordHeight = 92;

        Font _Sum_Font_Bold;
        Font _Sum_Font_Reg;
        /// <summary>
        /// Reset per job: to 0 for details, summary and image jobs, and to 1 for barcode and
        /// calibration jobs.
        /// </summary>
        int _CurrentPage = 0;
        int _PageCount;
        int pagesleft = 0;
        int pos_col;
        int i;
        /// <summary>
        /// Only PrintImage resets this counter.
        /// </summary>
        int _CurrentPrintRec = 0;
        int weld_count_offset;
        int _SummaryCurrentY;
        List<WeldRecordCollection> _SummarySerialList;
        int _SummaryCurrentSerialRecordCount;
        int _SummaryCurrentRecordSeqNo;
        bool _MultiPageSerial;
        string _CurrentYearCopyright;
        #endregion

        #region - GET/SET
        public string CurrentYearCopyright { get {
                // The range ends at the current clock year once that year reaches the threshold;
                // an earlier clock falls back to a fixed range. The field is rebuilt on every
                // read, so it never goes stale.
                if (DateTime.Now.Year >= 2017)
                {
                    _CurrentYearCopyright = "© 2014-" + DateTime.Now.Year.ToString() + " Dalrarix Technology Ltd.";
                }
                else
                {
                    _CurrentYearCopyright = "© 2014-2018 Dalrarix Technology Ltd.";
                } return _CurrentYearCopyright;
            } }
        #endregion

        #region - PRINT PREVIEW PANEL
        /// <summary>
        /// Binds the dialog to the document and opens it maximised and centred; callers set the
        /// column count and then call ShowDialog, which renders the preview by firing the
        /// document's PrintPage handler.
        /// </summary>
        private WAPrintPreviewDialog GetPrintPreviewDialog(PrintDocument pd)
        {
            WAPrintPreviewDialog PrevDlg = new WAPrintPreviewDialog
            {
                Document = pd,
            };
            PrevDlg.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            PrevDlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            return PrevDlg;
        }
        #endregion

        #region PRINT or PRINT PREVIEW RECORD DETAILS

        /// <param name="currentDataViewModel"></param>
        /// <param name="userPrintSettings"></param>
        public void PrintPreviewDetails(IDataViewModel currentDataViewModel, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();
            WAPrintPreviewDialog PrevDlg = GetPrintPreviewDialog(pd);
            // PrepareDetails_Print reads this dynamically on every page.
            _CurrentDataView = currentDataViewModel;
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            // Page state lives in fields, so without this reset a second job on the same instance
            // would start where the previous one stopped.
            _CurrentPage = 0;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            // Set on the default page settings, so it applies to every page of the job.
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            // PrinterSettings.Copies is a short, so the count is narrowed here.
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            // Each job gets a fresh PrintDocument, so this handler is subscribed once per document
            // and never stacks up across jobs.
            pd.PrintPage += (sender1, e1) => PrepareDetails_Print(sender1, e1);

            // The preview shows two pages side by side.
            PrevDlg.PrintPreviewControl.Columns = 2;
            // ShowDialog blocks until the user closes the preview.
            PrevDlg.ShowDialog();
        }

        /// <param name="currentDataViewModel"></param>
        /// <param name="userPrintSettings"></param>
        public void PrintDetails(IDataViewModel currentDataViewModel, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();
            _CurrentDataView = currentDataViewModel;
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            _CurrentPage = 0;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            pd.PrintPage += (sender1, e1) => PrepareDetails_Print(sender1, e1);

            // Print fires PrintPage repeatedly, once per page, until the handler reports
            // HasMorePages as false.
            pd.Print();
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrepareDetails_Print(object sender, PrintPageEventArgs e)
        {
            Graphics gfx = e.Graphics;
            // Preset to true, so a layout method must set it to false on the last page; a layout
            // that leaves it true asks for another page.
            _PrintHasMorePages = true;

            // dynamic object
            switch ((object)((dynamic)_CurrentDataView).DataModel)
            {
                case SolnorixDataModel solnorix:
                    // Solnorix
                    _PageLayout_Details_Solnorix(gfx);
                    break;
                case GatorDataModel gator:
                    // Gator
                    _PageLayout_Details_Gator(gfx);
                    break;
                case SboxDataModel sbox:
                    _PageLayout_Details_Sbox(gfx);
                    break;
            }

            // Whatever the layout left in the shared flag decides whether PrintPage fires again.
            e.HasMorePages = _PrintHasMorePages;
        }
        #endregion

        #region PRINT PREVIEW or PRINT SUMMARY
        public void PrintPreviewSummary(ObservableCollection<WeldRecordCollection> weldRecordCollection, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();
            WAPrintPreviewDialog PrevDlg = GetPrintPreviewDialog(pd);
            // The incoming collection is copied into a new list, so adding or removing items in
            // the caller's collection during printing does not change what is paged; the record
            // objects themselves stay shared.
            _WeldRecordCollection = new ObservableCollection<WeldRecordCollection>((IEnumerable<WeldRecordCollection>)weldRecordCollection).ToList();
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            _CurrentPage = 0;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            // Summary pages are always landscape, whatever the printer's default orientation.
            pd.DefaultPageSettings.Landscape = true;

            pd.PrintPage += (sender1, e1) => PrepareSummary_Print(sender1, e1);

            // Landscape summary pages preview one per row.
            PrevDlg.PrintPreviewControl.Columns = 1;
            PrevDlg.ShowDialog();
        }

        public void PrintSummary(ObservableCollection<WeldRecordCollection> weldRecordCollection, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();
            _WeldRecordCollection = new ObservableCollection<WeldRecordCollection>((IEnumerable<WeldRecordCollection>)weldRecordCollection).ToList();
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            _CurrentPage = 0;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            pd.DefaultPageSettings.Landscape = true;

            pd.PrintPage += (sender1, e1) => PrepareSummary_Print(sender1, e1);

            pd.Print();
        }

        private void PrepareSummary_Print(object sender, PrintPageEventArgs e)
        {
            Graphics gfx = e.Graphics;
            // As with details, the summary layout must clear this flag on its last page.
            _PrintHasMorePages = true;

            PageLayout_Summary(gfx);

            e.HasMorePages = _PrintHasMorePages;

        }
        #endregion

        #region PRINT PREVIEW or PRINT SCANNED BARCODES
        public void PrintPreviewBarcodes(IDataViewModel currentDataViewModel, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();
            WAPrintPreviewDialog PrevDlg = GetPrintPreviewDialog(pd);
            _CurrentDataView = currentDataViewModel; ;
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            // Barcode jobs start the page counter at 1, unlike details and summary jobs, which
            // start at 0.
            _CurrentPage = 1;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            pd.PrintPage += (sender1, e1) => PrepareBarcodes_Print(sender1, e1);

            PrevDlg.PrintPreviewControl.Columns = 2;
            PrevDlg.ShowDialog();
        }

        public void PrintBarcodes(IDataViewModel currentDataViewModel, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();

            _CurrentDataView = currentDataViewModel; ;
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            _CurrentPage = 1;

            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            pd.PrintPage += (sender1, e1) => PrepareBarcodes_Print(sender1, e1);

            pd.Print();
        }

        private void PrepareBarcodes_Print(object sender, PrintPageEventArgs e)
        {
            Graphics gfx = e.Graphics;
            // Preset to false, so a barcode job is a single page unless the layout sets the flag.
            _PrintHasMorePages = false;

            // dynamic object
            switch ((object)((dynamic)_CurrentDataView).DataModel)
            {
                // Only Solnorix and Sbox models have a barcode layout; any other model gets a blank
                // page.
                case SolnorixDataModel _:
                case SboxDataModel _:
                    // The layout reads the model through _CurrentDataView, which was set by the
                    // entry point.
                    _PageLayout_ScannedBarcodes(gfx);
                    break;
            }
            e.HasMorePages = _PrintHasMorePages;
        }
        #endregion

        #region FUNC : PrintPreviewCalibration
        public void PrintPreviewCalibration(CalibrationDataModel calibrationData, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();
            WAPrintPreviewDialog PrevDlg = GetPrintPreviewDialog(pd);
            _CalibrationDataModel = calibrationData;
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            // Calibration jobs also start the page counter at 1.
            _CurrentPage = 1;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            pd.PrintPage += (sender1, e1) => PrepareCalibration_Print(sender1, e1);

            PrevDlg.PrintPreviewControl.Columns = 2;
            PrevDlg.ShowDialog();
        }

        /// <param name="calibrationData"></param>
        /// <param name="userPrintSettings"></param>
        public void PrintCalibration(CalibrationDataModel calibrationData, UserPrintSettings userPrintSettings)
        {
            PrintDocument pd = new PrintDocument();
            _CalibrationDataModel = calibrationData;
            _PrintHasMorePages = false;
            _IsPrintingRecordPhotos = false;
            _CurrentPage = 1;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;
            pd.PrinterSettings.Copies = (short)userPrintSettings.Copies;
            pd.PrinterSettings.Collate = userPrintSettings.Collate;

            pd.PrintPage += (sender1, e1) => PrepareCalibration_Print(sender1, e1);

            pd.Print();
        }

        private void PrepareCalibration_Print(object sender, PrintPageEventArgs e)
        {
            Graphics gfx = e.Graphics;
            // Calibration jobs are a single page unless the layout sets the flag.
            _PrintHasMorePages = false;

            // The layout reads _CalibrationDataModel, stored by PrintCalibration or
            // PrintPreviewCalibration.
            PageLayout_Calibration(gfx);

            e.HasMorePages = _PrintHasMorePages;
        }
        #endregion

        #region PRINT IMAGE

        public void PrintImage(string imageFile, UserPrintSettings userPrintSettings)
        {
            // _PageLayout_Image reads the path from this field when the page prints.
            _CurrentImage = imageFile;
            _CurrentPrintRec = 0;
            _CurrentPage = 0;

            PrintDocument pd = new PrintDocument();

            // Image jobs are always landscape.
            pd.DefaultPageSettings.Landscape = true;

            // Load from userPrintSettings
            pd.PrinterSettings.PrinterName = userPrintSettings.PrinterName;
            // Only the printer name and colour are copied; copies and collation stay at the
            // PrintDocument defaults, and no preview path exists for images.
            pd.DefaultPageSettings.Color = userPrintSettings.Colour;

            pd.PrintPage += (sender1, e1) => PrepareImage_Print(sender1, e1);

            pd.Print();
        }

        private void PrepareImage_Print(object sender, PrintPageEventArgs e)
        {
            Graphics gfx = e.Graphics;
            // Preset to false, so an image job is a single page unless the layout sets the flag.
            _PrintHasMorePages = false;

            _PageLayout_Image(gfx);

            e.HasMorePages = _PrintHasMorePages;
        }

        #endregion
    }
}
