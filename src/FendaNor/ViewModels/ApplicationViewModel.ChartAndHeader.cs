/*
 * Builds the chart data, saves the chart as a picture, re-titles the curve series and draws page
 * furniture for the main view model. SaveChartImage renders the bar or pie chart into a bitmap and
 * writes it as a PNG file through a save dialog, remembering the chosen folder in
 * PreviousSourceDirectory. SetupChartData groups the loaded WeldData.DataFile by the selected
 * filter into ChartCategories, which the charts display. RefreshTermsUI re-applies translated
 * labels after a language change, and HeaderFooter paints a report header and footer onto a
 * System.Drawing Graphics page, using the shared Align_Centre format.
 */
using FendaNor.Common;
using FendaNor.Dialogs;
using FendaNor.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;
using Pen = System.Drawing.Pen;
using Brushes = System.Drawing.Brushes;
using FontStyle = System.Drawing.FontStyle;

namespace FendaNor.ViewModels
{
    public partial class ApplicationViewModel: BaseViewModel, IApplicationViewModel, IWindow, IGridSorter
    {
        /// <summary>
        /// Exports whichever chart tab is selected as a PNG named after the weld unit's serial
        /// number; cancelling the dialog writes nothing and shows no message.
        /// </summary>
        private void SaveChartImage()
        {
            // Index 0 is the bar chart tab; any other index picks the pie chart.
            var chart = SelectedChartIndex == 0 ? ChartBar : ChartPie;

            // With no first series there is nothing to render, so the user is told and the method
            // stops before any bitmap or dialog is created.
            if (chart.Series[0] == null)
            {
                // Dispatcher.Invoke runs the message box on the UI thread that owns the window.
                Dispatcher.Invoke(()=> Globals.MessageBox.ShowDialog(LabelsProvider.GetLabelTranslation("TText019", "No data to export !"), LabelsProvider.GetLabelTranslation("TMessage", "Message"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Info));

                return;
            }

            // save as image
            Rect bounds = VisualTreeHelper.GetDescendantBounds(chart);
            // At 96 DPI one device-independent unit maps to one pixel, so a chart 600 by 400 units
            // becomes a 600 by 400 pixel bitmap; the casts drop any fraction.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);

            // needng a drawing visual to render any WPF control in a thread
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                // Painting the chart through a VisualBrush into a rectangle at the origin places
                // it at the top-left of the bitmap, whatever offset it has inside its parent.
                VisualBrush vb = new VisualBrush(chart);
                // The white rectangle is drawn first so transparent parts of the chart come out
                // white in the PNG instead of transparent.
                ctx.DrawRectangle(System.Windows.Media.Brushes.White, null, new Rect(new System.Windows.Point(), bounds.Size));
                ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), bounds.Size));
            }
            // The bitmap holds the image from here on, so the chart can change after this without
            // affecting what is saved.
            rtb.Render(dv);

            // Spaces are removed from the serial number to form the suggested file name, so "AB
            // 12" becomes "AB12".
            var FileName = WeldData.DataFile.WeldUnitDetails.SerialNumber.Replace(" ", "");

            //Save to file
            var dlg = new SaveFileDialog();
            dlg.Filter = "PNG Files (*.png) | *.png";
            dlg.FilterIndex = 1;
            dlg.InitialDirectory = PreviousSourceDirectory;
            // Any text after the last dot is treated as an extension and replaced, so a serial
            // "AB12.3" is suggested as "AB12.png".
            dlg.FileName = Path.GetFileNameWithoutExtension(FileName) + ".png";

            // ShowDialog returns null or false when the user cancels, and only true leads to a
            // write.
            bool? dialogOk = dlg.ShowDialog();
            if (dialogOk == true)
            {
                // The chosen folder is kept so the next save dialog opens in the same place.
                PreviousSourceDirectory = Path.GetDirectoryName(dlg.FileName);

                // write to file
                using (FileStream stream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    // FileMode.Create overwrites an existing file of the same name, and the
                    // encoder writes the single rendered frame into it.
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    encoder.Save(stream);
                }
                // The confirmation is shown only after the stream has been closed by the using
                // block.
                Dispatcher.Invoke(() => Globals.MessageBox.ShowDialog(LabelsProvider.GetLabelTranslation("TText018", "The chart is saved !"), LabelsProvider.GetLabelTranslation("TMessage", "Message"), new MessageButton[] { MessageButton.OK }, MessageBoxPageImage.Info));
            }
        }

        /// <summary>
        /// Rebuilds ChartCategories from the loaded data for the filter chosen by the user; titles
        /// use "T" plus the key as the label name and fall back to the raw key when no translation
        /// exists.
        /// </summary>
        private void SetupChartData()
        {
            // A provider for the current UI language translates every category title built below.
            var lp = new LabelsProvider(Globals.UI_LANGUAGE);
            switch (SelectedChartFilter)
            {
                // All and the default branch leave ChartCategories as it was.
                case Filter.All:
                    break;
                case Filter.Status:
                    // Each distinct status becomes one slice; for example statuses OK, OK and
                    // PowerFailed give two categories with counts 2 and 1.
                    var resultsPerStatus = WeldData.DataFile.Records.GroupBy(r => r.Status, r=> r.Status).Select(g => new DataCategory
                    {
                        Title = lp.GetLabelTranslation("T" + g.Key, g.Key),
                        Type = Filter.Status,
                        Value = g.Count(),
                    });
                    // Assigning a new collection, not editing the old one, replaces the chart's
                    // whole data set at once.
                    ChartCategories = new ObservableCollection<DataCategory>(resultsPerStatus.ToList());
                    break;
                case Filter.Operator:
                    // Same grouping as for status, counting records per operator.
                    var resultsPerOperator = WeldData.DataFile.Records.GroupBy(r => r.Operator, r => r.Operator).Select(g => new DataCategory
                    {
                        Title = lp.GetLabelTranslation("T" + g.Key, g.Key),
                        Type = Filter.Operator,
                        Value = g.Count(),
                    });
                    ChartCategories = new ObservableCollection<DataCategory>(resultsPerOperator.ToList());
                    break;
                case Filter.Location:
                    // Location, upload date and completion use counts already stored in
                    // dictionaries on the data file, so each key's value is used directly instead
                    // of being counted here.
                    var resultsPerLocation = WeldData.DataFile.DictLocation.Select(g => new DataCategory
                    {
                        Title = lp.GetLabelTranslation("T" + g.Key, g.Key),
                        Type = Filter.Operator,
                        Value = g.Value,
                    });
                    ChartCategories = new ObservableCollection<DataCategory>(resultsPerLocation.ToList());
                    break;
                case Filter.DateUploaded:
                    var resultsPerDateUploaded = WeldData.DataFile.DictDateUploaded.Select(g => new DataCategory
                    {
                        Title = lp.GetLabelTranslation("T" + g.Key, g.Key),
                        Type = Filter.Operator,
                        Value = g.Value,
                    });
                    ChartCategories = new ObservableCollection<DataCategory>(resultsPerDateUploaded.ToList());
                    break;
                case Filter.IsComplete:
                    var resultsPerIsComplete = WeldData.DataFile.DictComplete.Select(g => new DataCategory
                    {
                        Title = lp.GetLabelTranslation("T" + g.Key, g.Key),
                        Type = Filter.Operator,
                        Value = g.Value,
                    });
                    ChartCategories = new ObservableCollection<DataCategory>(resultsPerIsComplete.ToList());
                    break;
                case Filter.Error:
                    var resultsPerError = WeldData.DataFile.Records.GroupBy(r => r.Status, r => r.Status).Select(g => new DataCategory
                    {
                        Title = lp.GetLabelTranslation("T" + g.Key, g.Key),
                        Type = Filter.Status,
                        Value = g.Count(),
                    });

                    // ToDictionary throws if two statuses translate to the same title, so each
                    // translated status title must be unique. The keys stored here are translated
                    // titles, and the loop below compares them with the translated enum descriptions.
                    WeldData.DataFile.DictStatus = resultsPerError.ToDictionary(s => s.Title, s => s.Value);

                    // Only statuses that map to one of the error members in the switch below end
                    // up in this list.
                    var errorResults = new List<DataCategory>();

                    var defaultLP = new LabelsProvider(Globals.DEFAULT_UI_LANGUAGE);
                    // All members of ErrorStatus are listed once so each stored title can be
                    // matched back to its member.
                    var status = ((ErrorStatus[])Enum.GetValues(typeof(ErrorStatus))).ToList();
                    string correctDescription = "";

                    foreach (var keyvalue in WeldData.DataFile.DictStatus)
                    {
                        // A member matches when the translation of "T" plus its description equals
                        // the stored title; with no match FirstOrDefault yields the enum's default
                        // value, and a status reaches the chart only if it is one of the cases
                        // below.
                        var selectedStatus = status.Where(w => lp.GetLabelTranslation("T" + w.GetEnumDescription(), w.GetEnumDescription()) == keyvalue.Key).FirstOrDefault();
                        switch (selectedStatus) 
                        {
                            case ErrorStatus.PowerFailed:
                                correctDescription = selectedStatus.GetEnumDescription();
                                // The chart title is looked up by "T" plus the member name, with
                                // the member's description as the fallback text, and the count
                                // comes from the matched dictionary entry.
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.FittingDisconnected:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.LowCurrent:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.LowVoltage:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.HighVoltage:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.StopButtonPressed:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.StuckButton:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.StartRelay:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                            case ErrorStatus.CurrentSurge:
                                correctDescription = selectedStatus.GetEnumDescription();
                                errorResults.Add(new DataCategory
                                    {
                                        Title = lp.GetLabelTranslation("T" + selectedStatus.ToString(), correctDescription),
                                        Type = Filter.Operator,
                                        Value = keyvalue.Value,
                                    });
                                break;
                        }
                        
                    } 

                    // Only error statuses are shown for this filter, in the order they appear in
                    // DictStatus.
                    ChartCategories = new ObservableCollection<DataCategory>(errorResults.ToList());
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Re-raises the missing-data text and re-translates the curve series titles so they follow
        /// the current UI language.
        /// </summary>
        private void RefreshTermsUI()
        {
            OnPropertyChanged(()=> MissingDataText);
            
            // curves
            if (WeldData != null && WeldData.DataFile != null &&
                WeldData.DataFile.WeldDetails != null && WeldData.DataFile.WeldDetails.Series != null)
            {
                // Series must hold at least three entries, in the order supply voltage, output
                // current and output voltage, since each index gets a fixed title.
                WeldData.DataFile.WeldDetails.Series[0].Title = LabelsProvider.GetLabelTranslation("LSupplyVoltage", "Supply voltage");
                WeldData.DataFile.WeldDetails.Series[1].Title = LabelsProvider.GetLabelTranslation("LOutputCurrent", "Output current");
                WeldData.DataFile.WeldDetails.Series[2].Title = LabelsProvider.GetLabelTranslation("LOutputVoltage", "Output voltage");
            }
        }
        /// <summary>
        /// Draws a fixed report header and footer on a page about 817 units wide, with content
        /// between x = 22 and x = 795; showAppTitle adds a large title line under the header.
        /// </summary>
        internal void HeaderFooter(Graphics g, bool showAppTitle = false)
        {
            // Both shared alignment fields are set on every call, before any text drawn with them.
            Align_Centre.Alignment = StringAlignment.Center;
            Align_Far.Alignment = StringAlignment.Far;
            var australianLanguage = new LabelsProvider("en-AU.resx");
            var defaultlanguage = new LabelsProvider("en-GB.resx");
            // The logo file is read from the application's own folder, so it must ship next to the
            // executable.
            var logoImagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModernDalrarixGroupLogoSquare300DPI.png");

            var img = Image.FromFile(logoImagePath);
            var width = 0;
            var height = 0;
            var imageSidePadding = 145.0;
            var imageTopBottomPadding = 100.0;
            var widthScaleFactor = imageSidePadding / img.Width;
            var heightScaleFactor = imageTopBottomPadding / img.Height;
            // The logo is scaled to 100 units high whatever its width: a 600 by 400 image gives a
            // scale of 0.25, so 150 by 100.
            width = (int)Math.Round(heightScaleFactor * img.Width);
            height = (int)Math.Round(heightScaleFactor * img.Height);
            // width / 2 is integer division; for width 150 this gives round(72.5 - 75) = -2 and
            // top = 0, so the logo is drawn at x = 653, y = 15.
            var left = (int)Math.Round(72.5 - width / 2);
            var top = (int)Math.Round(50.0 - height / 2);
            g.DrawImage(img, new Rectangle(655 + left, 15 + top, width, height));

            // Image.FromFile keeps the file open until the image is disposed, so it is released as
            // soon as it is drawn.
            img.Dispose();

            // The owner's logo and details are drawn only when the settings say owner details
            // exist.
            if (AppSettings.HasOwnerDetails)
            {
                var imgSite = Image.FromFile(AppSettings.OwnerLogoSettingsPath);

                var w = 0;
                var h = 0;

                var imgSideSitePadding = 145.0;
                var imgTopBottomSitePadding = 100.0;
                var widthScaleSiteFactor = imgSideSitePadding / imgSite.Width;
                var heightScaleSiteFactor = imgTopBottomSitePadding / imgSite.Height;
                // The smaller factor is used so the owner's logo fits inside 145 by 100 with its
                // shape kept: a 290 by 100 image gives factors 0.5 and 1.0, so it is drawn 145 by
                // 50.
                if (widthScaleSiteFactor < heightScaleSiteFactor)
                {
                    w = (int)Math.Round(widthScaleSiteFactor * imgSite.Width);
                    h = (int)Math.Round(widthScaleSiteFactor * imgSite.Height);
                }
                else
                {
                    w = (int)Math.Round(heightScaleSiteFactor * imgSite.Width);
                    h = (int)Math.Round(heightScaleSiteFactor * imgSite.Height);
                }
                // For that 145 by 50 image, l = round(72.5 - 72) = 0 and t = 25, which centres it
                // vertically in the 100 unit band.
                var l = (int)Math.Round(72.5 - w / 2);
                var t = (int)Math.Round(50.0 - h / 2);
                g.DrawImage(imgSite, new Rectangle(DEFAULT_DELAY_BETWEEN_SHOTS + l, 15 + t, w, h));

                imgSite.Dispose();
            }

            var padding = 22;

            // The Australian locale gets its own title and contact lines from the en-AU resources;
            // every other language uses the en-GB resources.
            if (Globals.UI_LANGUAGE == "en-AU")
            {
                // The title fills the band from y = 15 to 80, and the two contact lines sit below
                // it at y = 70 and 85.
                g.DrawString(australianLanguage.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 15, 773, 65),
                    Align_Centre);

                g.DrawString(australianLanguage.GetLabelTranslation("LAddress", "1 Example Street, Sampletown, WA 0000, Australia"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 70, 773, 15),
                    Align_Centre);
                g.DrawString(australianLanguage.GetLabelTranslation("LWebsite_Phone_Email", "www.weldmaker.example | +61(0)0 0000 0000 | sales@weldmaker-au.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 85, 773, 15),
                    Align_Centre);
            }
            else
            {
                g.DrawString(defaultlanguage.GetLabelTranslation("LCS14WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 30, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 15, 773, 65),
                    Align_Centre);

                g.DrawString(defaultlanguage.GetLabelTranslation("LAddress", "Example Court, Sampleton, AB1 2CD, United Kingdom"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 70, 773, 15),
                    Align_Centre);
                g.DrawString(defaultlanguage.GetLabelTranslation("LWebsite_Phone_Email", "www.weldmaker.example | +44(0)0000 000 000 | sales@weldmaker.example"), new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 85, 773, 15),
                    Align_Centre);
            }
            if (AppSettings.HasOwnerDetails)
            {

                // Owner name and owner address with contact go on two further lines at y = 105 and
                // 120, between the contact lines and the separator.
                g.DrawString(AppSettings.OwnerName, new Font("Lucia Sans", 8, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 105, 773, 15),
                    Align_Centre);
                g.DrawString(AppSettings.OwnerAddress + " | " + AppSettings.OwnerContact, new Font("Lucia Sans", 6, FontStyle.Regular), Brushes.Black, new Rectangle(padding, 120, 773, 15),
                   Align_Centre);
            }

            // This grey rule at y = 135 closes the header; the optional title starts just below
            // it.
            g.DrawLine(new Pen(Color.Gray, 1f), new Point(22, 135), new Point(795, 135));

            if (showAppTitle)
                g.DrawString(defaultlanguage.GetLabelTranslation("LCS15WA", "ValnoRen Weld Analyser"), new Font("Lucia Sans", 28, FontStyle.Regular), Brushes.Navy, new Rectangle(22 + padding, 140, 760, 57),
                Align_Centre);
            if (Globals.UI_LANGUAGE == "en-AU")
                g.DrawString(defaultlanguage.GetLabelTranslation("Copyright","Obvara Aust Pty Ltd, all rights reserved © "+DateTime.Now.Year.ToString()), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(22 + padding, 1110, 760, 15));
            else
                g.DrawString(CurrentYearCopyright, new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(22 + padding, 1110, 760, 15));
            // The timestamp uses the current culture's default date and time format.
            g.DrawString(DateTime.Now.ToString(), new Font("Courier New", 8, FontStyle.Regular), Brushes.Gray, new Rectangle(630, 1110, 760, 15));

            g.DrawLine(new Pen(Color.Gray, 1f), new Point(22, 1100), new Point(795, 1100));
        }
    }
}
