/*
 * Produces export output for the shell view model. It renders the current data view's map control
 * into a bitmap sized for an A4 printout, and runs PDF and Excel exports on a worker thread. Each
 * export method sets IsBusyPreparingDocuments through the dispatcher before the work starts and
 * clears it in a finally block, so the flag goes back to false even when the export throws. The
 * static fields are shared by every instance of the class.
 */
namespace FendaNor.ViewModel
{
    #region Using

    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using FendaNor.Common;
    using FendaNor.Model;

    #endregion

    internal partial class ShellViewModel : BaseViewModel, IShellViewModel
    {
        /// <summary>
        /// These are public and not readonly, so any code can reassign them, and the change applies
        /// to all instances.
        /// </summary>
        public static string DAT_INDEX_FILE = "DATLookup.xml";
        public static string RDF_INDEX_FILE = "RDFLookup.xml";

        /// <summary>
        /// Used when working with a Database
        /// </summary>
        private static WeldDb _WeldDB = null;

        /// <summary>
        /// These shared access objects all start as null.
        /// </summary>
        private static AccessCZIP _AccessCZIP = null;
        private static AccessBIN _AccessBIN = null;
        private static AccessDAT _AccessDAT = null;
        private static AccessRDF _AccessRDF = null;
        private static AccessGPS _AccessGPS = null;

        /// <summary>
        ///  Bitmap getter for the GMap image that forms part of @ LIMIT [M]REC
        /// </summary>
        /// <returns>ready to use Bitmap</returns>
        public Bitmap GetGMapImage()
        {
            //metric dimensions are 210mm wide x 297mm long

            Bitmap gMapBitmap = null;

            //temporary backup for display and back again after making gMapBitmap
            var selectedImage = ((dynamic)CurrentDataViewModel).DataModel; //multi-image selection has a few nulls in here somewhere - encountered once
            // The map's size and zoom are saved here so they can be restored after the control is
            // resized for capture. Without this, the on-screen map would keep the print
            // dimensions.
            var size = ((Control)CurrentDataViewModel.GMap).Size;
            var zoom = CurrentDataViewModel.GMap.Zoom;


            //resize to suit print orientation
            if (selectedImage.WeldImagesList == null || selectedImage.WeldImagesList.Count > 4)
            {
                ((Control)CurrentDataViewModel.GMap).Height = Globals.A4PORTRAIT_PRINT_WIDTH;
            }
            else
            {
                ((Control)CurrentDataViewModel.GMap).Height = (Globals.A4PORTRAIT_PRINT_HEIGHT / 2) - 50;
            }
            ((Control)CurrentDataViewModel.GMap).Width = Globals.A4LANDSCAPE_PRINT_WIDTH;
            // By this point the height is set from the image count. When the list is null or holds
            // more than four images, the height is the A4 portrait print width. Otherwise it is
            // half the A4 portrait print height less 50. The width is always the A4 landscape
            // print width.
            CurrentDataViewModel.GMap.Zoom = 15; //extra for detail


            // A failure while creating or drawing the bitmap is caught and logged, so the restore
            // steps below still run.
            try
            {
                gMapBitmap = new Bitmap(System.Convert.ToInt32(((Control)CurrentDataViewModel.GMap).Width), System.Convert.ToInt32(((Control)CurrentDataViewModel.GMap).Height));
                ((Control)CurrentDataViewModel.GMap).DrawToBitmap(gMapBitmap, new Rectangle(0, 0, ((Control)CurrentDataViewModel.GMap).Width, ((Control)CurrentDataViewModel.GMap).Height));
            }
            catch
            {
                // The log message identifies the selected record by its serial and weld numbers.
                Globals.LogError(string.Format("[{0} - {1}] Unable to generate map bitmap for Details printout", SelectedRecord.SerialNumber, SelectedRecord.WeldNumber));
            }


            //reset display
            ((Control)CurrentDataViewModel.GMap).Size = size;
            CurrentDataViewModel.GMap.Zoom = zoom;

            // This is null when the capture failed, so callers must allow for a missing image.
            return gMapBitmap;
        }

        /// <summary>
        /// Background Worker to handle preparing Prints
        /// </summary>
        /// <param name="pdfType">Type of PDF to prepare</param>
        /// <param name="weldRecordCollection">The records to use</param>
        /// <returns>Async reference</returns>
        public async Task<string> ExportPDFDocumentAsync(PrintType pdfType, IDataViewModel currentDataViewModel, ObservableCollection<WeldRecordCollection> weldRecordCollection)
        {
            // Dispatcher.Invoke is synchronous, so the busy flag is already set on the dispatcher
            // thread before the worker starts.
            Dispatcher.Invoke((System.Action)(() =>
            {
                IsBusyPreparingDocuments = true;
            }));

            try
            {
                // ConfigureAwait(true) resumes on the captured synchronization context, if there
                // is one. The finally block and the return then run back in the caller's context.
                await Task.Run(() =>
                {
                    Printing.ExportPDFDocument(pdfType, currentDataViewModel, weldRecordCollection);
                }).ConfigureAwait(true);
            }
            finally
            {
                // Clearing the flag here means an exception from the export still reaches the
                // awaiting caller, and the busy state is not left on.
                Dispatcher.Invoke((System.Action)(() =>
                {
                    IsBusyPreparingDocuments = false;
                }));
            }

            // The same fixed text is returned whether or not anything was written.
            return "ExportPDFDocument finished";
        }

        /// <summary>
        /// The calibration overload follows the same busy-flag and worker pattern as the
        /// record-based overload above.
        /// </summary>
        public async Task<string> ExportPDFDocumentAsync(PrintType pdfType, CalibrationDataModel calibrationData)
        {
            Dispatcher.Invoke((System.Action)(() =>
            {
                IsBusyPreparingDocuments = true;
            }));

            try
            {
                await Task.Run(() =>
                {
                    Printing.ExportPDFDocument(pdfType, calibrationData);
                }).ConfigureAwait(true);
            }
            finally
            {
                Dispatcher.Invoke((System.Action)(() =>
                {
                    IsBusyPreparingDocuments = false;
                }));
            }

            return "ExportPDFDocument finished";
        }

        #region EXCEL EXPORT

        /// <summary>
        /// Background Worker for building the Excel Export
        /// </summary>
        /// <returns>Async reference</returns>
        public async Task<string> ExportExcelAsync()
        {
            Dispatcher.Invoke((System.Action)(() =>
            {
                IsBusyPreparingDocuments = true;
            }));

            try
            {
                await Task.Run(() =>
                {
                    // ToList runs inside the worker, so AvailableRecordCollection is enumerated
                    // off the dispatcher thread when the task executes.
                    ExcelExport.GenerateExcelExport(AvailableRecordCollection.ToList());
                }).ConfigureAwait(true);
            }
            finally
            {
                Dispatcher.Invoke((System.Action)(() =>
                {
                    IsBusyPreparingDocuments = false;
                }));
            }

            // A fixed completion message is returned once the flag has been cleared.
            return "ExportExcel finished";
        }

        #endregion EXCEL EXPORT
    }
}
