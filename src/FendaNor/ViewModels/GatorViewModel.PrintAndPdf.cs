/*
 * Produces printed, previewed and PDF output of weld records, and saves annotated weld images. PDF
 * export draws each page into one reused bitmap through the page layout methods and saves it as a
 * temporary PNG. It then stretches each PNG over a whole A4 page of a new PDF. Print preview hooks
 * WinForms PrintDocument page events to the same layout methods. Pagination runs through the
 * shared fields _PrintHasMorePages, _CurrentPage and _CurrentPrintRec. Summary output first loads
 * the filtered record count and rows into printData over the shared printCon/printCom/printReader
 * objects.
 */
using FendaNor.Common;
using static FendaNor.Common.MessageBoxCommon;
using FendaNor.Model;
using FendaNor.Dialogs;
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PdfSharp.Drawing;
using System.Drawing.Printing;
using System.Windows.Media.Media3D;
using Color = System.Drawing.Color;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Windows.Shapes.Rectangle;
using System.Drawing;
using SystemBrushes = System.Drawing.Brushes;
using FillRule = System.Windows.Media.FillRule;
using PathFigure = System.Windows.Media.PathFigure;
using PathGeometry = System.Windows.Media.PathGeometry;

namespace FendaNor.ViewModels
{
    public partial class GatorViewModel : BaseViewModel, IGatorViewModel, IWindow //Viewmodel for SummaryDetails
    {
        /// <summary>
        /// Replaces the bound data model with a fresh instance instead of resetting each property,
        /// so every field returns to the model's defaults at once.
        /// </summary>
        private void _ClearAllFields() 
        {
            GatorData = new GatorDataModel();
        }
        private string _FormatTime(string s)
        //replace '.' with ':' in the timestring 
        {
        	return s.Replace('.', ':');
        }

        /// <summary>
        /// Only an exact empty string is swapped; a null input is returned unchanged as null.
        /// </summary>
        private string _fieldFormat(string s) 
        //replaces blanks fields with '-' symbol ready for printing/preview.
        {
        	if (s == "") 
                {s = "-";}
        	return s;
        }
        
        /// <summary>
        /// Joins the WeldDate and WeldTime columns and parses them with a fixed pattern and
        /// invariant culture. For example, a time stored as "14.22.07" becomes "14:22:07". The
        /// parse throws a FormatException if either column is in any other shape.
        /// </summary>
        private DateTime GetDateTime(SQLiteDataReader dr)
        {
            return DateTime.ParseExact(dr["WeldDate"].ToString() + " " + _FormatTime(dr["WeldTime"].ToString()), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

		private static void DisplayList(List<String> l)
		{
		}
		private static void DisplayList(List<Object> l)
		{
		}

		/// <summary>
		/// The extension is lower-cased before comparing, so "X.RDF" also qualifies; any other
		/// extension returns false without opening the file.
		/// </summary>
		private bool _GatorCheckUSB(string filename)
		{
			if (Path.GetExtension(filename.ToLower()) == ".rdf")
			{
				// The reader is built without its usual arguments just to run GatorCheck, and is
				// closed before the result is returned.
				AccessRDF asRDF = new AccessRDF(null, null);
				bool returnVal = asRDF.GatorCheck(filename);
				asRDF.close();
				return returnVal;
			}
			return false;

		}

		/// <summary>
		/// Same pattern as the USB check but for .czip archives; non-matching extensions return
		/// false without touching the file.
		/// </summary>
		private bool _GatorCheckMobile(string filename)
		{
			if (Path.GetExtension(filename.ToLower()) == ".czip")
			{
				AccessCZIP asCZIP = new AccessCZIP(null, null, null);
				bool returnVal = asCZIP.GatorCheck(filename);
				asCZIP.close();
				return returnVal;
			}
			return false;
		}
        
        /// <summary>
        /// Renders every page of the chosen report to PNG files and asks the user for a
        /// destination. It then builds the PDF from the PNGs, deletes them and opens the result in
        /// the default viewer.
        /// </summary>
        private void _ExportPDFDocument(PrintType pdfType)
        {
            int printW = 0, printH = 0;
            PdfSharp.PageOrientation printOrientation = PdfSharp.PageOrientation.Portrait;
            int tempN = 0;

            // Bitmap size matches the A4 aspect ratio: 2400/3390 ≈ 0.708 against 595/842 ≈ 0.707,
            // so stretching a page image over the PDF page barely distorts it.
            switch (pdfType)
            {
                case PrintType.Details:
                case PrintType.Calibration:
					printW = 2400;
					printH = 3390;
					printOrientation = PdfSharp.PageOrientation.Portrait ;
					break;
                
                case PrintType.SummaryFull:
                case PrintType.SummaryRange:
                    printW = 3390;
					printH = 2400;
					printOrientation = PdfSharp.PageOrientation.Landscape;

                    // The summary needs the total record count (used by the layout for paging) and
                    // the full filtered rows, so the same filter is queried twice.
                    printCon = new SQLiteConnection(Globals.SQL_CONNECTION_STRING);
                    printCon.Open();
                    printCom = new SQLiteCommand(printCon);
                    // With true the filter builds the counting query whose result is read from the
                    // "COUNT(*)" column; the single Read moves to that one row.
                    printCom.CommandText = GatorFilter.FilterParameterization(SelectType.AllJointInfo, true) ;
                    printCom.Parameters.Clear();
                    printCom.Parameters.AddRange(GatorFilter.ParameterizedValues);

                    printReader = printCom.ExecuteReader();
                    printReader.Read();
                    tempN = Convert.ToInt32(printReader["COUNT(*)"]);

                    printReader.Close();
					// Parameters are cleared and re-added because the command text changed and the
					// filter supplies the values for the new query.
					printCom.CommandText = GatorFilter.FilterParameterization(SelectType.AllJointInfo, false);
                    printCom.Parameters.Clear();
                    printCom.Parameters.AddRange(GatorFilter.ParameterizedValues);

                    var dataAdapter = new SQLiteDataAdapter(printCom);

                    printData = new DataTable();

                    dataAdapter.Fill(printData);

                    break;
            }

            string strTempPng;
            List<string> listTempPNG = new List<string>();

            string outputFileName = "";

            // One bitmap is reused for every page; each pass repaints it white before drawing, so
            // nothing from the previous page shows through.
            System.Drawing.Bitmap printbitmap = new System.Drawing.Bitmap(printW, printH);
			printbitmap.SetResolution(96, 96);

			// Paging state is reset so the layout starts at the first page and record; the loop
			// only ends when a layout call sets _PrintHasMorePages to false.
			_PrintHasMorePages = true;
			_CurrentPage = 0;
			_CurrentPrintRec = 0;
            int i = 0;

			while (_PrintHasMorePages)
			{
				using (Graphics graphics = Graphics.FromImage(printbitmap))
				{
					i++;
					// Fill background white
					graphics.FillRectangle(System.Drawing.Brushes.White, 0, 0, printW, printH);

					graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic; 
					graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

					// A 3x scale lets the layout draw in an 800 by 1130 unit space (2400/3,
					// 3390/3) while the bitmap keeps three times the detail.
					graphics.ScaleTransform(3, 3);


					switch (pdfType)
					{
						case PrintType.Details:
							outputFileName = "_WeldDetails";
							_PageLayout_Details(graphics);
							break;

						case PrintType.SummaryFull: 
							outputFileName = "_Summary";
							_PageLayout_Summary(graphics, tempN);
							break;
					}
                    
                    //save png
                    strTempPng = Globals.TEMP_FOLDER + "\\tempPDF(" + i + ").png";
                    // Files are numbered by page from 1 on each export, so a later export reuses
                    // the same names.
                    printbitmap.Save(strTempPng, System.Drawing.Imaging.ImageFormat.Png);  
                    listTempPNG.Add(strTempPng);

				}
			}
            // The page count is fixed by the PNG list, so the bitmap is no longer needed before
            // the dialog opens.
            printbitmap.Dispose();

			Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

			saveFileDialog.Title = "Save as PDF";
			saveFileDialog.Filter = "(*.pdf)|*.pdf";
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (pdfType == PrintType.Details)
            {   //for details print individual jointid filename
                // For example, a source file "joint12.rdf" suggests the name
                // "joint12_WeldDetails.pdf".
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension(SelectedRecord.SourceFile) + outputFileName + ".pdf";
            } else 
            {
                saveFileDialog.FileName = outputFileName + ".pdf";
            }
			saveFileDialog.OverwritePrompt = true;

			bool? userClickedOK = saveFileDialog.ShowDialog();


			if (userClickedOK == true)
			{
                string outputFile = saveFileDialog.FileName ;

                // IsBusy is set through the Dispatcher so the change reaches the UI thread.
                this.Dispatcher.Invoke(() => { IsBusy = true; });

                using (PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument())
                {
                    try
                    {
                        for (int i1 = 0; i1 < listTempPNG.Count; i1++)
					    {
						    PdfSharp.Pdf.PdfPage page = document.AddPage();
							page.Size = PdfSharp.PageSize.A4;
                            page.Orientation = printOrientation ;

						    XSize pageSize = new XSize(page.Width, page.Height);

						    XGraphics gfx = XGraphics.FromPdfPage(page);
						    gfx.SmoothingMode = PdfSharp.Drawing.XSmoothingMode.None;

						    XImage image = XImage.FromFile(listTempPNG[i1]);

						    var empryspace = 250 - (image.PixelWidth * 72 / image.HorizontalResolution);

						    empryspace = empryspace / 2;

						    image.Interpolate = false;
						    // The image fills the page's full width and height, so the page
						    // orientation must match the bitmap's orientation chosen above.
						    gfx.DrawImage(image, 0, 0, page.Width, page.Height);
						    image.Dispose();
						    gfx.Dispose();
					    }

					    document.Save(saveFileDialog.FileName);

					    document.Close();
                        document.Dispose();
                    } catch (Exception e) { 
                        // Some error occurs, likely a user has not closed a generated PDF. 
                        Globals.LogError("PDF generation failed. Error: " + e.Message);
                        this.Dispatcher.Invoke(() => { 
                            Globals.MessageBox.ShowDialog(LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorPDF","Error: PDF generation failed"), 
                            LanguagesManager.LabelsProvider.GetLabelTranslation("TError","Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);
                        });
                    }
                }

                // Temporary PNGs are deleted whether or not the PDF was written; a failed delete
                // is only logged.
                try {
                    // clean up temp images
                    foreach (string s in listTempPNG){
                        if (File.Exists(s)){
                            File.Delete(s);
                        }
                    }
                } catch (Exception e) { 
                    // Some error occurs with deleting temp images. 
                    Globals.LogError("Temporary PDF image deletion failed. Error: " + e.Message);
                }

                listTempPNG.Clear();

                // The saved file is opened through the shell, because UseShellExecute is required
                // to launch a document with its associated application.
                this.Dispatcher.Invoke(() => { IsBusy = false; });

                //open the document
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(outputFile) { UseShellExecute = true });
            }
        }

        private System.Windows.Forms.PrintPreviewDialog _GetPrintPreviewDialog(PrintDocument pd)
        {
            return new System.Windows.Forms.PrintPreviewDialog
			{
				Document = pd,
				WindowState = System.Windows.Forms.FormWindowState.Maximized,
				StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen
            };
        }
        
        /// <summary>
        /// Sets up a preview of the selected record's details in two columns; each page is drawn on
        /// demand by the PrintPage handler.
        /// </summary>
        private void _PrintPreviewDetails () 
        {
			PrintDocument pd = new PrintDocument ();
			var previewDialog = this._GetPrintPreviewDialog(pd);

			_PrintHasMorePages = false;
			_IsPrintingJointPhotos = false;

			_CurrentPage = 0;
			pd.PrintPage += (sender1, e1) => _PrepareDetails_Print(sender1, e1);

			previewDialog.PrintPreviewControl.Columns = 2;

            previewDialog.ShowDialog();
		}

		/// <summary>
		/// The flag is set to true before each layout call, so the layout only has to clear it on
		/// the last page; that value then tells the printer whether to request another page.
		/// </summary>
		private void _PrepareDetails_Print(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			var graphics = e.Graphics;

			_PrintHasMorePages = true;
			_PageLayout_Details(graphics);
			e.HasMorePages = _PrintHasMorePages;
		}


        /// <summary>
        /// Loads the filtered summary data the same way as the PDF export, then previews it in
        /// landscape, one page per column.
        /// </summary>
        private void _PrintPreviewSummary(){
            PrintDocument pd = new PrintDocument();
			var previewDialog = this._GetPrintPreviewDialog(pd);
            
			_PrintHasMorePages = false;
			_IsPrintingJointPhotos = false;

			_CurrentPage = 0;
			_CurrentPrintRec = 0;
            var tempN = 0;
            
			pd.DefaultPageSettings.Landscape = true;  //set to always landscape print for summary

            printCon = new SQLiteConnection(Globals.SQL_CONNECTION_STRING);
            printCon.Open();
            printCom = new SQLiteCommand(printCon);
            printCom.CommandText = GatorFilter.FilterParameterization(SelectType.AllJointInfo, true);
            printCom.Parameters.Clear();
            printCom.Parameters.AddRange(GatorFilter.ParameterizedValues);

            printReader = printCom.ExecuteReader();
            printReader.Read();
            tempN = Convert.ToInt32(printReader["COUNT(*)"]);

            printReader.Close();
			printCom.CommandText = GatorFilter.FilterParameterization(SelectType.AllJointInfo, false) ;
            printCom.Parameters.Clear();
            printCom.Parameters.AddRange(GatorFilter.ParameterizedValues);

            var dataAdapter = new SQLiteDataAdapter(printCom);
            printData = new DataTable();
            dataAdapter.Fill(printData);

			// The record count is captured in the closure so every page event passes the same
			// total to the layout.
			pd.PrintPage += (sender1, e1) => _PrepareSummary_Print(sender1, e1, tempN);

			previewDialog.PrintPreviewControl.Columns = 1;
			previewDialog.ShowDialog();

            printReader.Close();
            printCon.Close();
        }

		private void _PrepareSummary_Print(object sender, System.Drawing.Printing.PrintPageEventArgs e, int recordCount)
		{
			var graphics = e.Graphics;

			_PrintHasMorePages = true;
			_PageLayout_Summary(graphics, recordCount);
			e.HasMorePages = _PrintHasMorePages;

			// Resetting the counters after the last page lets the document be rendered again, e.g.
			// printed from the preview, starting at the first record.
			if (!e.HasMorePages)
			{
				_CurrentPage = 0;
				_CurrentPrintRec = 0;
			}
		}
        
		/// <summary>
		/// The image path travels to the page handler on the document's DataContext rather than
		/// through a field.
		/// </summary>
		public void _PrintPreviewImage (string imageFile) 
		{
			_CurrentPrintRec = 0;
			_CurrentPage = 0;
			PrintDocumentEx pd = new PrintDocumentEx();
			pd.DocumentName = Path.GetFileName(_FileName);
			pd.DataContext = imageFile;
			var previewDialog = this._GetPrintPreviewDialog(pd);

			pd.DefaultPageSettings.Landscape = true;

			pd.PrintPage += (sender1, e1) => _PageLayout_Image (sender1, e1);

			// The document is only printed when the preview dialog returns OK.
			if (previewDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				pd.Print();
		}

		/// <summary>
		/// Loads the image and turns a portrait image to landscape. If the user picks a
		/// destination, it draws the overlay onto the image and saves it there.
		/// </summary>
		private void _SaveImage (string imageFile)
		{
			System.Drawing.Image image = System.Drawing.Image.FromFile (imageFile);
			var width = image.Width;
			var height = image.Height;

			// Rotate270 turns a portrait image on its side, so its Width and Height swap; the
			// overlay call afterwards receives the rotated size.
			if (image.Height > image.Width)
			{
				image.RotateFlip (System.Drawing.RotateFlipType.Rotate270FlipNone);
			}

			Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog ();
			saveFileDialog.Title = "Save weld image";
			saveFileDialog.Filter = "(*.png)|*.png";
			saveFileDialog.InitialDirectory = Environment.GetFolderPath (Environment.SpecialFolder.Desktop);
			saveFileDialog.FileName = Path.GetFileNameWithoutExtension (imageFile) + ".png";
			saveFileDialog.OverwritePrompt = true;

			bool? userClickedOK = saveFileDialog.ShowDialog ();


			if (userClickedOK == true) {
			    try{ 
				    _ImageOverlayLayout (System.Drawing.Graphics.FromImage (image), image.Width, image.Height);
				    image.Save (saveFileDialog.FileName);
                } catch (Exception e) { 
                    Globals.LogError("Image saving failed. Error: " + e.Message);
                    this.Dispatcher.Invoke(() => { Globals.MessageBox.ShowDialog("Error: Image generation failed", 
                        LanguagesManager.LabelsProvider.GetLabelTranslation("TError","Error"), new MessageButton[] { MessageButton.Cancel }, MessageBoxPageImage.Error);}); 
                }
			}

		    // Image.FromFile keeps the source file open until the image is disposed, so it is
		    // disposed whether or not the save ran.
		    image.Dispose ();
		}

    }
}
