using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FendaNor.Model;

namespace FendaNor.Common
{
    /// <summary>
    /// The members of Helpers that only the program uses (WPF, GDI+, the records database and the
    /// library folders). The part in 002 Helpers.cs is shared with the installer.
    /// </summary>
    public static partial class Helpers
    {
        #region Records database

        /// <summary>
        /// True when the records database file is present in Globals.SQL_FOLDER.
        /// </summary>
        public static bool DoesWeldRecordsDBExist()
        {
            return File.Exists(Path.Combine(Globals.SQL_FOLDER, Globals.SQL_DB_NAME));
        }

        /// <summary>
        /// True when the records database opens through Globals.SQL_CONNECTION_STRING and passes
        /// the SQLite integrity check. A missing file is created empty by the open, so a first
        /// start counts as valid; a damaged file or an unset connection string does not.
        /// </summary>
        public static bool IsWeldRecordsDBValid()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand("PRAGMA integrity_check", conn))
                    {
                        return (cmd.ExecuteScalar()?.ToString() == "ok");
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.LogError(string.Format("Records database check failed. Error: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Fills an empty ServiceDueDate of one weld row from its ServiceDate/ServiceMonth/
        /// ServiceYear columns as "yy-MM-dd" (or "-" when no service date was recorded), the way
        /// the RDF reader sets it on import, so rows stored before that column existed read alike.
        /// </summary>
        public static void CheckFELServiceDate(DBTable table, int seqNo)
        {
            using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = $"SELECT ServiceDueDate, ServiceDate, ServiceMonth, ServiceYear FROM {table} WHERE SEQNO = @seqno";
                    cmd.Parameters.Add(new SQLiteParameter("@seqno", seqNo));
                    string dueDate;
                    using (var rdr = cmd.ExecuteReader())
                    {
                        if (!rdr.Read() || rdr["ServiceDueDate"].ToString() != "") return;
                        string day = rdr["ServiceDate"].ToString();
                        if (day == "" || day == "0")
                            dueDate = "-";
                        else
                            dueDate = Convert.ToInt32(rdr["ServiceYear"]).ToString("D2") + "-" + Convert.ToInt32(rdr["ServiceMonth"]).ToString("D2") + "-" + Convert.ToInt32(day).ToString("D2");
                    }
                    cmd.Reset();
                    cmd.Parameters.Clear();
                    cmd.CommandText = $"UPDATE {table} SET ServiceDueDate = @due WHERE SEQNO = @seqno";
                    cmd.Parameters.Add(new SQLiteParameter("@due", dueDate));
                    cmd.Parameters.Add(new SQLiteParameter("@seqno", seqNo));
                    cmd.ExecuteNonQuery();
                }
            }
        }
        #endregion

        #region Library folders

        /// <summary>
        /// Copies a CZIP's images to the folder the data views read them from:
        /// GPS_IMPORT_FOLDER, DB_RECORD_IMAGES_FOLDER (Gator) or MOBILE_IMPORT_FOLDER, each under
        /// &lt;baseName&gt;.
        /// </summary>
        public static void MoveImages(string baseName, List<string> images, string fileType, bool isGator)
        {
            string root = (fileType == "GPS") ? Globals.GPS_IMPORT_FOLDER : (isGator ? Globals.DB_RECORD_IMAGES_FOLDER : Globals.MOBILE_IMPORT_FOLDER);
            string dir = Path.Combine(root, baseName);
            Directory.CreateDirectory(dir);
            foreach (string image in images)
            {
                TryCopyFile(image, Path.Combine(dir, Path.GetFileName(image)), 3);
            }
        }

        /// <summary>
        /// Keeps a copy of an imported CZIP in the library folder its kind is re-imported from:
        /// GPS_IMPORT_FOLDER, DB_RECORD_ARCHIVE_FOLDER (Gator) or MOBILE_IMPORT_FOLDER.
        /// </summary>
        public static void MoveCZIP(string czipFile, string fileType, bool isGator)
        {
            string root = (fileType == "GPS") ? Globals.GPS_IMPORT_FOLDER : (isGator ? Globals.DB_RECORD_ARCHIVE_FOLDER : Globals.MOBILE_IMPORT_FOLDER);
            string target = Path.Combine(root, Path.GetFileName(czipFile));
            if (!string.Equals(Path.GetFullPath(czipFile), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
                TryCopyFile(czipFile, target, 3);
        }

        /// <summary>
        /// Keeps a copy of an imported USB file (BIN/CVT) in USB_IMPORT_FOLDER, named after the
        /// source with the first and last weld numbers it added, e.g. "unit_12-40.bin".
        /// </summary>
        public static void MoveUSB(string sourceFile, string fileType, bool isGator, string firstWeld, string lastWeld)
        {
            string name = Path.GetFileNameWithoutExtension(sourceFile) + "_" + firstWeld + "-" + lastWeld + Path.GetExtension(sourceFile);
            TryCopyFile(sourceFile, Path.Combine(Globals.USB_IMPORT_FOLDER, name), 3);
        }
        #endregion

        #region Solnorix units

        /// <summary>
        /// Unit code → the three-character serial number prefix of that unit. The maker's table of
        /// codes is not in the repository, so it starts empty (codes then read as not valid).
        /// </summary>
        public static Dictionary<string, string> SolnorixUnitCodes = new Dictionary<string, string>();

        /// <summary>
        /// Unit code → base family ("Pegasus", "Proxima"), which picks the current statement on
        /// the calibration certificate. Not in the repository either; starts empty.
        /// </summary>
        public static Dictionary<string, string> SolnorixUnitBaseFamily = new Dictionary<string, string>();

        /// <summary>
        /// True when serial number and firmware are present and the reader holds the whole
        /// calibration record (every field of DataSpecifications.FileSpec_Calibration), not the
        /// DAT header stub.
        /// </summary>
        public static bool IsFullCalibration(object serialNumber, object softwareVersion, dynamic file)
        {
            string serial = serialNumber?.ToString();
            string version = softwareVersion?.ToString();
            if (string.IsNullOrEmpty(serial) || serial == "-" || string.IsNullOrEmpty(version) || version == "-")
                return false;
            List<string> names = file.CalibrationNames;
            for (int i = 0; i < DataSpecifications.FileSpec_Calibration.GetLength(0); i++)
            {
                if (!names.Contains(DataSpecifications.FileSpec_Calibration[i, 0] as string)) return false;
            }
            return true;
        }

        /// <summary>
        /// "Serial Number: X Weld Number: 12" or, for a range, "... Weld Number: 12 - 40".
        /// </summary>
        public static string SerialAndWeldFormattedString(string serialNumber, string firstWeld, string lastWeld = null)
        {
            string text = LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "Serial Number:") + " " + serialNumber + " "
                        + LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldNumber", "Weld Number:") + " " + firstWeld;
            return (lastWeld == null) ? text : text + " - " + lastWeld;
        }
        #endregion

        #region Images and visuals

        /// <summary>
        /// A GDI+ image as a frozen WPF image source (through a PNG stream).
        /// </summary>
        public static ImageSource GetImageStream(System.Drawing.Image image)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = ms;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        /// <summary>
        /// A WPF bitmap as a GDI+ bitmap (through a PNG stream).
        /// </summary>
        public static System.Drawing.Bitmap BitmapImageToBitmap(BitmapImage bitmapImage)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                encoder.Save(ms);
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ms))
                {
                    return new System.Drawing.Bitmap(bitmap);
                }
            }
        }

        /// <summary>
        /// The first visual child of type T, searched depth first; null when there is none. T is
        /// constrained to class, not DependencyObject, so loading Helpers needs no WPF assembly.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject depObj) where T : class
        {
            if (depObj == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                T result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Renders an element at <paramref name="scale"/> times its size and returns it as JPG
        /// bytes of the given quality (1-100).
        /// </summary>
        public static byte[] GetJpgImage(UIElement source, double scale, int quality)
        {
            double actualHeight = source.RenderSize.Height;
            double actualWidth = source.RenderSize.Width;
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)(actualWidth * scale), (int)(actualHeight * scale), 96, 96, PixelFormats.Pbgra32);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.PushTransform(new ScaleTransform(scale, scale));
                drawingContext.DrawRectangle(new VisualBrush(source), null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
            }
            renderTarget.Render(drawingVisual);
            JpegBitmapEncoder jpgEncoder = new JpegBitmapEncoder();
            jpgEncoder.QualityLevel = quality;
            jpgEncoder.Frames.Add(BitmapFrame.Create(renderTarget));
            using (MemoryStream ms = new MemoryStream())
            {
                jpgEncoder.Save(ms);
                return ms.ToArray();
            }
        }
        #endregion
    }
}
