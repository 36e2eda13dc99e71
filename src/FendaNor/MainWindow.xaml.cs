/*
 * Main application window that connects the XAML view to an IApplicationViewModel supplied as its
 * DataContext, hands controls such as charts, the line graph, the print dialog and a GMap.NET map
 * to that model, and reacts to its events. When the DataContext arrives, the window subscribes to
 * model events. Load then builds the map control and timers. Window maximize and minimize requests
 * go through the model, and the window emulates maximize by keeping its real state Normal and
 * stretching over the screen work area. Other handlers cover file drag-and-drop, the Escape key
 * closing overlays in a fixed priority order, and the recent-files menu.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FendaNor.Common;

using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.MapProviders;

using System.Drawing;
using System.Windows.Threading;
using FendaNor.Model;
using System.Windows.Controls.DataVisualization.Charting;

namespace FendaNor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Zoom bounds passed to the map control. The default is reapplied on load, in InitLocation
        /// and by the reset-view button.
        /// </summary>
        public const int GMAP_MAX_ZOOM = 20;
        public const int GMAP_MIN_ZOOM = 1;
        public const int GMAP_DEFAULT_ZOOM = 15;

        /// <summary>
        /// Set only in MainWindow_DataContextChanged when the new DataContext implements
        /// IApplicationViewModel. Several handlers dereference it without a null check, so they
        /// depend on that having happened first.
        /// </summary>
        private IApplicationViewModel _AppVM = null;
        /// <summary>
        /// Wires column-header clicks of lvData to the model's sort command; it gets its columns in
        /// Loaded and its command in DataContextChanged.
        /// </summary>
        private GridSortHelper gdSortHelper = new GridSortHelper();
        private GMapControl gMap;         
        /// <summary>
        /// One-shot 50 ms timer that throttles address lookups while the map position changes.
        /// </summary>
        private DispatcherTimer dtGMapAddrees;

        /// <summary>
        /// Window geometry saved before an emulated maximize or a minimize. It stays null until the
        /// first backup, and until then RestoreWindowSize only restores the resize mode.
        /// </summary>
        private Rectangle? _BakWindowSize = null;
        private System.Windows.ResizeMode _BakResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
        /// <summary>
        /// Shared one-shot timer that resets the line graph zoom one second after a selection
        /// change or a long operation.
        /// </summary>
        private DispatcherTimer dtResetZoom = new DispatcherTimer();

        public MainWindow()
        {
            // Any failure during XAML initialisation or handler wiring is logged rather than
            // rethrown, so the window object is still created.
            try
            {
                InitializeComponent();

                this.DataContextChanged += new DependencyPropertyChangedEventHandler(MainWindow_DataContextChanged);
                this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
                this.Loaded += new RoutedEventHandler(MainWindow_Loaded);

                this.PreviewKeyDown += MainWindow_PreviewKeyDown;
                this.StateChanged += MainWindow_StateChanged;
            }
            catch (Exception ex)
            {
                // Walks the InnerException chain so that the message of each wrapped exception is
                // logged, not just the outermost one.
                Exception currEx = ex;
                while (currEx != null)
                {
                    Globals.LogError(currEx.Message);
                    currEx = currEx.InnerException;
                }
            }
        }

        /// <summary>
        /// Runs after DataContextChanged has set _AppVM. It initialises the model, configures
        /// sorting, creates the WinForms map control and hosts it, then registers the handlers that
        /// depend on those controls.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_AppVM != null)
            {
                _AppVM.Init();
            }

            // Column index 2 is the column sorted by default; the columns come from the list
            // view's GridView, so lvData.View must be a GridView.
            gdSortHelper.InitialSelectedColumn = 2;
            gdSortHelper.GridViewColumns = (lvData.View as GridView).Columns;

            // A new DataContext on the map panel re-centers the map on the current weld location.
            mapPanel.DataContextChanged += mapPanel_DataContextChanged;

            gMap = new GMapControl();
            gMap.BackColor = System.Drawing.Color.Black;
            gMap.Bearing = 0;
            gMap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // The user cannot pan the map; the map is moved by code to the stored weld position,
            // and zoom changes re-center it there.
            gMap.CanDragMap = false;
            gMap.GrayScaleMode = false;
            gMap.LevelsKeepInMemmory = 5;
            gMap.MarkersEnabled = true;
            gMap.MaxZoom = GMAP_MAX_ZOOM;
            gMap.MinZoom = GMAP_MIN_ZOOM;
            gMap.Zoom = GMAP_DEFAULT_ZOOM;
            gMap.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            gMap.Name = "Actual_Map";
            gMap.NegativeMode = false;
            gMap.PolygonsEnabled = true;
            // A failed tile load is not retried.
            gMap.RetryLoadTile = 0;
            gMap.RoutesEnabled = true;
            gMap.ShowTileGridLines = false;
            gMap.MapProvider = GMapProviders.GoogleMap;
            gMap.DragButton = System.Windows.Forms.MouseButtons.Left;
            gMap.Visible = true;
            // The cache access mode is chosen from the internet check at load; InitLocation
            // repeats the same choice each time the location is refreshed.
            if (!Helpers.IsInternetAvailable())
            {
                gMap.Manager.Mode = AccessMode.ServerAndCache;
            }
            else
            {
                gMap.Manager.Mode = AccessMode.ServerOnly;
            }
            gMap.MouseUp += new System.Windows.Forms.MouseEventHandler(gMap_MouseUp);
            gMap.DoubleClick += new System.EventHandler(gMap_DoubleClick);
            gMap.OnMapZoomChanged += new MapZoomChanged(gMap_OnMapZoomChanged);
            gMap.OnPositionChanged += new PositionChanged(gMap_OnPositionChanged);

            // GMapHost embeds the WinForms map in the WPF tree; the model receives the same
            // instance so it can work with the map too.
            GMapHost.Child = gMap;
            _AppVM.GMap = gMap;

            // The timer is created but not started; gMap_OnPositionChanged starts it.
            dtGMapAddrees = new DispatcherTimer();
            dtGMapAddrees.Interval = new TimeSpan(0, 0, 0, 0, 50);
            dtGMapAddrees.Tick += new EventHandler(dtGMapAddrees_Tick);

            // Starts at latitude and longitude 0,0. dtGMapAddrees_Tick treats that point as "no
            // position" and does not write it back into the weld data.
            PointLatLng p = new PointLatLng(0, 0);
            this.ShowPositionOnMap(p);
            gMap.Position = p;

            this.WeldingGraphControl.OnFullScreen += WeldingGraphControl_OnFullScreen;

            lvData.Loaded += lvData_Loaded;

            // Makes the in-window message page the global message box, which the Escape handler
            // and the drop handler use.
            Globals.MessageBox = MessagePage;
        }

        /// <summary>
        /// Subscribes the window to the model's events and passes it the visual controls it drives.
        /// The sort helper is configured only if the same object also implements IGridSorter.
        /// </summary>
        private void MainWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IApplicationViewModel)
            {
                _AppVM = e.NewValue as IApplicationViewModel;
                _AppVM.ClosingApp += MainWindow_ClosingApp;
                _AppVM.OnAppendMRUFiles += _appVM_OnAppendMRUFiles;
                _AppVM.WindowStateChanged += _AppVM_WindowStateChanged;
                _AppVM.WeldDataChanged += _AppVM_WeldDataChanged;
                _AppVM.OnLongOperationCompleted += _AppVM_OnLongOperationCompleted;

                _AppVM.ChartBar = this.chartBar;
                _AppVM.ChartPie = this.chartPie;

                // One-shot 2 second timer; dt_Tick stops it and scrolls the language selector,
                // which gives the selector time to create its buttons before the scroll offset is
                // applied.
                DispatcherTimer dt = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 2) };
                dt.Tick += new EventHandler(dt_Tick);
                dt.Start();

                _AppVM.LineGraph = WeldingGraphControl;
                _AppVM.DataSurface = gdDataSurface;
                _AppVM.PrinterDialog = this.dlgPrinter;
                dlgPrinter.MinHeight = 250;
                // GMapHost.Child is still null if this runs before Loaded; Loaded then assigns the
                // map to the model directly.
                _AppVM.GMap = GMapHost.Child as GMapControl;
            }

            if (e.NewValue is IGridSorter)
            {
                gdSortHelper.Resources = this.Resources;
                gdSortHelper.SortCommand = (e.NewValue as IGridSorter).SortCommand;
            }

            // Only a model in Normal state lets the user resize the window with the grip; with no
            // model, or in Maximized or Minimized state, resizing is disabled.
            if (_AppVM != null && _AppVM.WindowState == System.Windows.WindowState.Normal)
            {
                this.ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
            }
            else
            {
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
            }
        }

        /// <summary>
        /// Moves the position and selection subscriptions from the old weld data to the new one, so
        /// events from a replaced instance no longer reach this window.
        /// </summary>
        private void _AppVM_WeldDataChanged(object sender, WeldDataEventArgs args)
        {
            if (_AppVM != null && _AppVM.WeldData != null)
            {
                if (args.OldValue != null)
                {
                    args.OldValue.GMapPositionChanged -= WeldData_GMapPositionChanged;
                    args.OldValue.SelectedRecordChanged -= WeldData_SelectedRecordChanged;
                }

                if (args.NewValue != null)
                {
                    _AppVM.WeldData.GMapPositionChanged += WeldData_GMapPositionChanged;
                    _AppVM.WeldData.SelectedRecordChanged += WeldData_SelectedRecordChanged;
                }
            }
        }

        /// <summary>
        /// One-shot: it stops the timer and detaches itself, so the next FireResetZoomDelayed call
        /// starts from a timer with no handler attached.
        /// </summary>
        private void dtResetZoom_Tick(object sender, EventArgs e)
        {
            DispatcherTimer t = sender as DispatcherTimer;
            t.Stop();
            t.Tick -= dtResetZoom_Tick;

            this.WeldingGraphControl.ZoomReset(false);
        }

        private void _AppVM_OnLongOperationCompleted(object sender, EventArgs e)
        {
            this.FireResetZoomDelayed();
        }

        /// <summary>
        /// Restarts the shared timer with a 1000 ms interval; the graph zoom reset happens when it
        /// ticks.
        /// </summary>
        private void FireResetZoomDelayed()
        {
            dtResetZoom.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            dtResetZoom.Tick += dtResetZoom_Tick;
            dtResetZoom.Start();
        }

        /// <summary>
        /// Looks up the ScrollViewer inside the list view's template; it only exists once the list
        /// view is loaded, which is why this runs on the Loaded event.
        /// </summary>
        private void lvData_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer sv = Helpers.GetChildOfType<ScrollViewer>(lvData);
            if (sv != null)
            {
                sv.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }

        }

        /// <summary>
        /// A new record triggers a delayed graph refresh followed one second later by a zoom reset.
        /// </summary>
        private void WeldData_SelectedRecordChanged(object sender, EventArgs e)
        {
            this.WeldingGraphControl.RefreshDelayed(true);
            this.FireResetZoomDelayed();
        }

        private void WeldData_GMapPositionChanged(object sender, EventArgs e)
        {
            this.InitLocation();
        }

        private void _AppVM_WindowStateChanged(object sender, EventArgs e)
        {
            this.SetupWindowSizeAndPosition(_AppVM.WindowState);
        }

        void dt_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dt = sender as DispatcherTimer;
            dt.Stop();

            this.BringSelectedLangIntoView();
        }

        /// <summary>
        /// Scrolls the horizontal language selector so that the selected language's button is at
        /// the left edge. The offset is the button's index times the button width plus its left and
        /// right margins, all read from the LanguageSelectButtonStyle resource.
        /// </summary>
        public void BringSelectedLangIntoView()
        {
            if (_AppVM != null && _AppVM.Languages != null)
            {
                int selectedIndex = _AppVM.Languages.IndexOf(_AppVM.SelectedLanguage);

                if (selectedIndex > -1)
                {
                    double offset = 0;

                    Style st = (Style)this.Resources["LanguageSelectButtonStyle"];

                    // The style must declare Width and Margin setters; their values are unboxed
                    // directly to double and Thickness.
                    double width = (double)st.Setters.OfType<Setter>().Where(w => w.Property.Name == "Width").Select(s => s.Value).FirstOrDefault();
                    Thickness margin = (Thickness)st.Setters.OfType<Setter>().Where(w => w.Property.Name == "Margin").Select(s => s.Value).FirstOrDefault();

                    // Example: width 40, margins 2 and 2, selected index 3 gives (2 + 40 + 2) * 3
                    // = 132 device-independent pixels.
                    offset = (margin.Left + width + margin.Right) * selectedIndex;

                    LanguageSelector.ScrollToHorizontalOffset(offset);
                }
            }
        }

        /// <summary>
        /// Rebuilds the recent-files entries at the end of the File menu. The work is queued on the
        /// window's dispatcher so that the menu is changed on the UI thread.
        /// </summary>
        void _appVM_OnAppendMRUFiles(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Everything after the Exit item belongs to the previous recent-files list.
                // Example: with items Open, Save, Exit, separator, a, b, Exit has index 2 and
                // indexes 5, 4 and 3 are removed from the end backwards.
                int index = mnuFile.Items.IndexOf(mnuExit);
                for (int i = mnuFile.Items.Count - 1; i > index; i--)
                {
                    mnuFile.Items.RemoveAt(i);
                }

                // The separator is added only when at least one recent file is stored, and blank
                // entries are skipped.
                if (_AppVM.AppSettings != null && _AppVM.AppSettings.MRUFiles != null && _AppVM.AppSettings.MRUFiles.Count > 0)
                {
                    mnuFile.Items.Add(new Separator());

                    foreach (string mruFileName in _AppVM.AppSettings.MRUFiles)
                    {
                        if (!string.IsNullOrWhiteSpace(mruFileName))
                        {
                            MenuItem mi = new MenuItem();
                            // The menu shows only the file name; the tooltip and the command
                            // parameter carry the full path passed to OpenFileCommand.
                            mi.Header = System.IO.Path.GetFileName(mruFileName);
                            mi.ToolTip = mruFileName;
                            mi.Command = _AppVM.OpenFileCommand;
                            mi.CommandParameter = mruFileName;
                            mnuFile.Items.Add(mi);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// The model asks the window to close; this raises Closing, which in turn calls
        /// _AppVM.Close.
        /// </summary>
        void MainWindow_ClosingApp(object sender, EventArgs e)
        {
            this.Close();
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_AppVM != null)
            {
                _AppVM.Close();
            }
        }

        /// <summary>
        /// Handles the custom title bar. A double-click toggles the model's window state between
        /// Normal and Maximized or brings it back from Minimized; a single click drags the window.
        /// </summary>
        private void gdWindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount > 1)
                {
                    switch (this.WindowState)
                    {
                        case System.Windows.WindowState.Minimized:
                            this._AppVM.WindowState = System.Windows.WindowState.Normal;
                            break;
                        case System.Windows.WindowState.Normal:
                            // Emulated maximize keeps the real WindowState Normal, so the model's
                            // state decides whether a double-click restores or maximizes.
                            switch (this._AppVM.WindowState)
                            {
                                case System.Windows.WindowState.Maximized:
                                    this._AppVM.WindowState = System.Windows.WindowState.Normal;
                                    break;
                                case System.Windows.WindowState.Minimized:
                                    this._AppVM.WindowState = System.Windows.WindowState.Normal;
                                    break;
                                case System.Windows.WindowState.Normal:
                                    this._AppVM.WindowState = System.Windows.WindowState.Maximized;
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    // Dragging is allowed only in the model's Normal state, so a window stretched
                    // over the work area cannot be moved.
                    if (this._AppVM.WindowState == System.Windows.WindowState.Normal)
                    {
                        this.DragMove();
                    }
                }
            }
            finally
            {
                // The event is always marked handled, even if the model is null and an exception
                // is thrown.
                e.Handled = true;
            }
        }

        private void GridViewColumnHeaderHandler(object sender, RoutedEventArgs e)
        {
            gdSortHelper.GridHeaderClickHandler(sender, e);
        }

        /// <summary>
        /// Escape closes one overlay per key press, in this order: a visible message box (which
        /// gets the key), barcode, map, weld image preview, trace dialog, full-screen graph, tabbed
        /// graph, then print dialog. Each branch returns, so only the topmost open element closes.
        /// </summary>
        void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (this._AppVM != null)
                {
                    if (Globals.MessageBox != null && Globals.MessageBox.IsVisible)
                    {
                        Globals.MessageBox.ProcessKeyEvent(e);
                        return;
                    }
                    if (this._AppVM.IsBarcodeOpen)
                    {
                        this._AppVM.IsBarcodeOpen = false;
                        return;

                    }

                    if (this._AppVM.IsMapOpen)
                    {
                        this._AppVM.IsMapOpen = false;
                        return;

                    }

                    if (this._AppVM.WeldData != null && this._AppVM.WeldData.SelectedWeldImage != null)
                    {
                        this._AppVM.WeldData.SelectedWeldImage = null;
                        return;
                    }

                    if (this._AppVM.IsTraceDlgOpen)
                    {
                        this._AppVM.IsTraceDlgOpen = false;
                        return;
                    }

                    if (this.gdFullScreenLineGraph.Visibility == System.Windows.Visibility.Visible)
                    {
                        this.gdFullScreenLineGraph.Visibility = System.Windows.Visibility.Collapsed;
                        return;
                    }

                    if (this._AppVM.IsTabbedGraphOpen)
                    {
                        this._AppVM.IsTabbedGraphOpen = false;
                        return;

                    }
                    if (this._AppVM.IsPrintDlgOpen)
                    {
                        this._AppVM.IsPrintDlgOpen = false;
                        return;

                    }
                }
            }
        }

        /// <summary>
        /// Completes a file drop. Invalid selections show a translated error dialog; otherwise the
        /// first dropped file is opened.
        /// </summary>
        private void DropSurface_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Only the first file of a multi-file selection is opened after validation.
                if (e.Data.GetDataPresent("FileName"))
                {
                    var fileNameShell = e.Data.GetData("FileDrop") as string[];

                    if (!Globals.CheckFilesDropValidity(fileNameShell))
                    {
                        string msg = _AppVM.LabelsProvider.GetLabelTranslation("TText022", "The selection contains a file or datRelatedFiles that are not datRelatedFiles or their file format is not supported. Please review your selection !");
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Globals.MessageBox.ShowDialog(msg,
                                                   _AppVM.LabelsProvider.GetLabelTranslation("TError", "Error"),
                                                   new Dialogs.MessageButton[] { Dialogs.MessageButton.Cancel },
                                                   Dialogs.MessageBoxPageImage.Error);
                        }));
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                        this.Cursor = Cursors.Arrow;
                        _AppVM.DraggingFileType = DraggingFileType.None;

                        return;
                    }
                    else
                    {
                        string selectedFileName = fileNameShell.FirstOrDefault();
                        this.SetDraggingFileType(selectedFileName);
                        // Opening is queued with BeginInvoke so the drop event returns to the
                        // shell before the potentially long file load starts.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _AppVM.OpenFile(selectedFileName);
                        }));
                    }
                    this.Cursor = Cursors.Arrow;
                }
            }
            finally
            {
                // The finally block always hides the drop overlay and clears the dragging type,
                // whether the drop was accepted, rejected or threw.
                DropSurface.Visibility = System.Windows.Visibility.Hidden;
                _AppVM.DraggingFileType = DraggingFileType.None;
            }
        }

        /// <summary>
        /// On drag enter, non-file data hides the overlay. Files that fail validation still show
        /// the overlay, with type Unknown and no drop effect, so the user sees why they cannot
        /// drop. Valid files set the type from the first file's extension.
        /// </summary>
        private void DropSurface_DragEnter(object sender, DragEventArgs e)
        {
            bool isFile = e.Data.GetDataPresent("FileName");
            if (!isFile)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                this.Cursor = Cursors.Arrow;
                DropSurface.Visibility = System.Windows.Visibility.Hidden;
                _AppVM.DraggingFileType = DraggingFileType.None;
            }
            else
            {
                string[] filesShell = e.Data.GetData("FileDrop") as string[];
                // The null and empty checks come before CheckFilesDropValidity, so it is only
                // called with a non-empty array.
                if (filesShell == null || (filesShell != null && filesShell.Count() == 0 || (filesShell != null && !Globals.CheckFilesDropValidity(filesShell))))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    this.Cursor = Cursors.Arrow;
                    DropSurface.Visibility = System.Windows.Visibility.Visible;
                    _AppVM.DraggingFileType = DraggingFileType.Unknown;
                }
                else
                {
                    this.SetDraggingFileType(filesShell.FirstOrDefault());

                    DropSurface.Visibility = System.Windows.Visibility.Visible;
                    // The system cursor is hidden and visualDropElement is centered on the pointer
                    // to act as the drag cursor; DragOver keeps it following the mouse.
                    this.Cursor = Cursors.None;
                    System.Windows.Point p = e.GetPosition(DropSurface);
                    Globals.SetCenter(visualDropElement, p);
                }
            }

        }

        /// <summary>
        /// Leaving the window without dropping restores the cursor and clears the overlay and the
        /// dragging type.
        /// </summary>
        private void DropSurface_DragLeave(object sender, DragEventArgs e)
        {
            DropSurface.Visibility = System.Windows.Visibility.Hidden;
            this.Cursor = Cursors.Arrow;
            _AppVM.DraggingFileType = DraggingFileType.None;
        }

        /// <summary>
        /// Repositions the drag visual on every move and refuses the drop for non-file or invalid
        /// data, using the same checks as DragEnter.
        /// </summary>
        private void DropSurface_DragOver(object sender, DragEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(DropSurface);
            Globals.SetCenter(visualDropElement, p);
            this.Cursor = Cursors.None;
            string[] filesShell = e.Data.GetData("FileDrop") as string[];
            if (!e.Data.GetDataPresent("FileName") || filesShell == null || filesShell.Length == 0 || !Globals.CheckFilesDropValidity(filesShell))
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Maps a file extension to the DraggingFileType shown on the overlay. Empty or whitespace
        /// names and unlisted extensions give Unknown.
        /// </summary>
        private void SetDraggingFileType(string fileName)
        {
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                // The comparison ignores case: "Weld.BIN" gives ".bin" and so BIN, and "Weld.old"
                // also maps to BIN.
                string ext = System.IO.Path.GetExtension(fileName).ToLower();
                switch (ext)
                {
                    case ".bin":
                    case ".old":
                        _AppVM.DraggingFileType = Model.DraggingFileType.BIN;
                        break;
                    case ".cvt":
                        _AppVM.DraggingFileType = Model.DraggingFileType.CVT;
                        break;
                    case ".zip":
                        _AppVM.DraggingFileType = Model.DraggingFileType.ZIP;
                        break;
                    case ".czip":
                        _AppVM.DraggingFileType = Model.DraggingFileType.CZIP;
                        break;
                    case ".dat":
                        _AppVM.DraggingFileType = Model.DraggingFileType.DAT;
                        break;
                    case ".jpg":
                    case ".jpeg":
                        _AppVM.DraggingFileType = Model.DraggingFileType.JPG;
                        break;
                    case ".png":
                        _AppVM.DraggingFileType = Model.DraggingFileType.PNG;
                        break;
                    default:
                        _AppVM.DraggingFileType = Model.DraggingFileType.Unknown;
                        break;
                }
            }
            else
            {
                _AppVM.DraggingFileType = Model.DraggingFileType.Unknown;
            }
        }

        /// <summary>
        /// Captures the current position, size and resize mode so that RestoreWindowSize can return
        /// to them after an emulated maximize or a minimize.
        /// </summary>
        private void BackupWindowSize()
        {
            // Coordinates are truncated to integers, so fractional device-independent pixels are
            // lost on restore.
            _BakWindowSize = new Rectangle((int)Left, (int)Top, (int)ActualWidth, (int)ActualHeight);
            _BakResizeMode = ResizeMode;
        }

        private void RestoreWindowSize()
        {
            if (_BakWindowSize.HasValue)
            {
                Rectangle r = _BakWindowSize.Value;
                Left = r.Left;
                Top = r.Top;
                Width = r.Width;
                Height = r.Height;
            }
            ResizeMode = _BakResizeMode;
        }

        /// <summary>
        /// The real window state seen by the previous StateChanged, used to detect a restore from
        /// the taskbar.
        /// </summary>
        WindowState _PreviousState = WindowState.Normal;
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // When the window comes back from Minimized, the model returns to the state it had
            // before minimizing, for example emulated Maximized.
            if (_PreviousState == WindowState.Minimized)
            {
                _AppVM.WindowState = _AppVM.PreviousWindowState;
            }

            _PreviousState = WindowState;

            if (_AppVM != null)
            {
                if (_AppVM.WindowState == WindowState.Normal)
                {
                    ResizeMode = ResizeMode.CanResizeWithGrip;
                }
            }
        }

        /// <summary>
        /// Applies the model's requested state. Maximize is emulated: the real state stays Normal,
        /// and the window is moved and sized to the work area of the screen it is on, with resizing
        /// and the border turned off.
        /// </summary>
        private void SetupWindowSizeAndPosition(WindowState windowState)
        {
            switch (windowState)
            {
                case WindowState.Maximized:
                    // A backup is taken only when leaving Normal, so going from Maximized to
                    // Minimized keeps the normal geometry and does not overwrite it with the
                    // full-screen one.
                    if (_AppVM.PreviousWindowState == WindowState.Normal)
                    {
                        this.BackupWindowSize();
                    }
                    // Screen.FromRectangle picks the monitor that contains the largest part of the
                    // window. The work area excludes the taskbar.
                    this.WindowState = WindowState.Normal;
                    System.Windows.Forms.Screen sc = System.Windows.Forms.Screen.FromRectangle(
                        new Rectangle((int)Left, (int)Top, (int)ActualWidth, (int)ActualHeight));
                    Left = sc.WorkingArea.Left;
                    Top = sc.WorkingArea.Top;
                    Width = sc.WorkingArea.Width;
                    Height = sc.WorkingArea.Height;
                    ResizeMode = System.Windows.ResizeMode.NoResize;

                    bd.BorderThickness = new Thickness(0);
                    break;
                case WindowState.Minimized:
                    if (_AppVM.PreviousWindowState == WindowState.Normal)
                    {
                        this.BackupWindowSize();
                    }
                    this.WindowState = WindowState.Minimized;
                    break;
                // Normal restores the saved geometry and resize mode, then enables the resize grip
                // again and restores the 1 pixel border removed on maximize.
                case WindowState.Normal:
                    this.WindowState = WindowState.Normal;
                    this.RestoreWindowSize();
                    if (_AppVM.WindowState == WindowState.Normal)
                    {
                        ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
                    }
                    bd.BorderThickness = new Thickness(1);
                    break;
            }
        }

        /// <summary>
        /// Re-centers the map when the map panel gets a new DataContext.
        /// </summary>
        private void mapPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.InitLocation();

        }

        /// <summary>
        /// Resets the map to the current weld's location. It returns early without a model or weld
        /// data, clears all overlays, resets the zoom, and places a marker only when the weld data
        /// has a map position.
        /// </summary>
        private void InitLocation()
        {
            if (this._AppVM == null) return;
            if (this._AppVM.WeldData == null) return;

            if (!Helpers.IsInternetAvailable())
            {
                gMap.Manager.Mode = AccessMode.ServerAndCache;
            }
            else
            {
                gMap.Manager.Mode = AccessMode.ServerOnly;
            }

            gMap.Overlays.Clear();
            gMap.Zoom = GMAP_DEFAULT_ZOOM;

            if (this._AppVM.WeldData.MapPosition != null)
            {
                // The marker position is parsed from the weld details' latitude and longitude
                // text, not taken from MapPosition, which here serves only as the presence check.
                PointLatLng p = new PointLatLng(Helpers.ParseCoordinate(this._AppVM.WeldData.DataFile.WeldDetails.Latitude), Helpers.ParseCoordinate(this._AppVM.WeldData.DataFile.WeldDetails.Longitude));
                this.ShowPositionOnMap(p);
            }
        }

        /// <summary>
        /// Centers the map on the point and looks up its address by requesting directions from the
        /// point to itself. The start address is shown in txDetails. When the lookup returns a
        /// result, a marker overlay is added, using GMapMarker.png from the application folder.
        /// </summary>
        private void ShowPositionOnMap(PointLatLng p)
        {
            try
            {
                this.gMap.Position = p;

                GDirections dir;
                GoogleMapProvider.Instance.GetDirections(out dir, p, p, true, true, true, false, true);
                // Cleared first, so an unresolved address leaves an empty text rather than the
                // previous location's.
                txDetails.Text = "";
                if (dir != null)
                {
                    txDetails.Text = dir.StartAddress;
                    GMapOverlay m = new GMapOverlay("OverL");
                    System.Drawing.Image im = System.Drawing.Image.FromFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"GMapMarker.png"));
                    m.Markers.Add(new GMarkerGoogle(p, (Bitmap)im));
                    gMap.Overlays.Add(m);
                    gMap.Visible = true;
                }
                // Displays the zoom with one decimal, for example 15 becomes "15.0x".
                txGMapZoom.Text = string.Format("{0:0.0}x", gMap.Zoom);
            }
            finally
            {
                // The position is set again in finally, so the map ends centered on the point even
                // if the lookup or the image loading throws.
                this.gMap.Position = p;
            }
        }

        /// <summary>
        /// Double-click zooms in by one level and right mouse release zooms out by one level,
        /// within the MinZoom and MaxZoom set at load.
        /// </summary>
        void gMap_DoubleClick(object sender, EventArgs e)
        {
            gMap.Zoom += 1;
        }

        private void gMap_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                gMap.Zoom -= 1;
            }
        }

        /// <summary>
        /// Each zoom change updates the zoom label and re-centers on the stored weld position, so
        /// zooming keeps the weld point in the middle.
        /// </summary>
        void gMap_OnMapZoomChanged()
        {
            txGMapZoom.Text = string.Format("{0:0.0}x", gMap.Zoom);
            if (_AppVM.WeldData.MapPosition != null)
            {
                gMap.Position = new PointLatLng(_AppVM.WeldData.MapPosition.Latitude, _AppVM.WeldData.MapPosition.Longitude);
            }
        }

        /// <summary>
        /// Throttle: the first position change starts the 50 ms timer and later changes while it
        /// runs are ignored, so the tick reads the position as it stands after the burst.
        /// </summary>
        void gMap_OnPositionChanged(PointLatLng point)
        {
            if (!dtGMapAddrees.IsEnabled)
            {
                dtGMapAddrees.Start();
            }
        }

        /// <summary>
        /// Stops the one-shot timer and writes the map position back into the weld data, then
        /// resolves the address for display.
        /// </summary>
        void dtGMapAddrees_Tick(object sender, EventArgs e)
        {
            dtGMapAddrees.Stop();

            GDirections dir;
            PointLatLng p = gMap.Position;
            // The point 0,0 is treated as unset and never stored. Any other point either creates
            // MapPosition or updates it in place.
            if (gMap.Position.Lat != 0 || gMap.Position.Lng != 0)
            {
                if (_AppVM.WeldData.MapPosition == null)
                {
                    _AppVM.WeldData.MapPosition = new Model.GMapPoint(gMap.Position.Lat, gMap.Position.Lng);
                }
                else
                {
                    _AppVM.WeldData.MapPosition.Latitude = gMap.Position.Lat;
                    _AppVM.WeldData.MapPosition.Longitude = gMap.Position.Lng;
                }
            }

            GoogleMapProvider.Instance.GetDirections(out dir, p, p, true, true, true, false, true);

            if (dir != null)
            {
                // The address text is set through the dispatcher so it is applied on the UI
                // thread.
                this.Dispatcher.BeginInvoke(new Action(() => { txDetails.Text = dir.StartAddress; }));
            }
        }

        private void btnCloseMap_Click(object sender, RoutedEventArgs e)
        {
            if (_AppVM != null)
            {
                _AppVM.IsMapOpen = false;
            }
        }

        /// <summary>
        /// Rebuilds the marker and recenters, the same as when the weld data position changes.
        /// </summary>
        private void btnMap_Click(object sender, RoutedEventArgs e)
        {
            this.InitLocation();
        }

        /// <summary>
        /// Recenters without changing the zoom; the reset button below also restores the default
        /// zoom.
        /// </summary>
        private void btnCenterOnMap_Click(object sender, RoutedEventArgs e)
        {
            if (_AppVM.WeldData.MapPosition != null)
            {
                gMap.Position = new PointLatLng(_AppVM.WeldData.MapPosition.Latitude, _AppVM.WeldData.MapPosition.Longitude);
            }
        }

        private void btnResetGMapView_Click(object sender, RoutedEventArgs e)
        {
            gMap.Zoom = GMAP_DEFAULT_ZOOM;
            if (_AppVM.WeldData.MapPosition != null)
            {
                gMap.Position = new PointLatLng(_AppVM.WeldData.MapPosition.Latitude, _AppVM.WeldData.MapPosition.Longitude);
            }
        }

        private void btnCloseTabbedGraph_Click(object sender, RoutedEventArgs e)
        {
            if (_AppVM != null)
            {
                _AppVM.IsTabbedGraphOpen = false;
            }
        }

        private void btnCloseBarcode_Click(object sender, RoutedEventArgs e)
        {
            if (_AppVM != null)
            {
                _AppVM.IsBarcodeOpen = false;
            }
        }

        /// <summary>
        /// Shows the full-screen graph panel and gives it its own ObservableCollection filled with
        /// the current series, so the full-screen graph has a separate list.
        /// </summary>
        private void WeldingGraphControl_OnFullScreen(object sender, EventArgs e)
        {
            this.gdFullScreenLineGraph.Visibility = System.Windows.Visibility.Visible;
            _AppVM.WeldData.DataFile.WeldDetails.SeriesFullScreen = new System.Collections.ObjectModel.ObservableCollection<FendaNor.Controls.LineSerie>(_AppVM.WeldData.DataFile.WeldDetails.Series);
        }

        /// <summary>
        /// Returning from full screen refreshes the embedded graph, which then redraws with its
        /// current size.
        /// </summary>
        private void btnNormalScreen_Click(object sender, RoutedEventArgs e)
        {
            this.gdFullScreenLineGraph.Visibility = System.Windows.Visibility.Collapsed;
            this.WeldingGraphControl.RefreshDelayed(true);
        }

        /// <summary>
        /// Prints an image. For a menu item, a string DataContext is the image to print and a model
        /// DataContext means the selected weld image; a button always prints the selected weld
        /// image. The command is checked with CanExecute(null) before it runs with the chosen
        /// image.
        /// </summary>
        private void mnuPrintImage_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem mi = sender as MenuItem;
                string imageArg = null;

                if (mi.DataContext is string)
                {
                    imageArg = (string)mi.DataContext;
                }
                else
                {
                    if (mi.DataContext is IApplicationViewModel)
                    {
                        imageArg = _AppVM.WeldData.SelectedWeldImage;
                    }
                }

                if (_AppVM.PrintImageCommand.CanExecute(null))
                {
                    _AppVM.PrintImageCommand.Execute(imageArg);
                }

            }
            else if (sender is Button)
            {
                string imageArg = _AppVM.WeldData.SelectedWeldImage;
                if (_AppVM.PrintImageCommand.CanExecute(null))
                {
                    _AppVM.PrintImageCommand.Execute(imageArg);
                }
            }
        }

        /// <summary>
        /// Saves an image, choosing the image argument by the same rules as mnuPrintImage_Click but
        /// through SaveImageCommand.
        /// </summary>
        private void mnuSaveImage_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem mi = sender as MenuItem;
                string imageArg = null;

                if (mi.DataContext is string)
                {
                    imageArg = (string)mi.DataContext;
                }
                else
                {
                    if (mi.DataContext is IApplicationViewModel)
                    {
                        imageArg = _AppVM.WeldData.SelectedWeldImage;
                    }
                }

                if (_AppVM.SaveImageCommand.CanExecute(null))
                {
                    _AppVM.SaveImageCommand.Execute(imageArg);
                }
            }
            else if (sender is Button)
            {
                string imageArg = _AppVM.WeldData.SelectedWeldImage;
                if (_AppVM.SaveImageCommand.CanExecute(null))
                {
                    _AppVM.SaveImageCommand.Execute(imageArg);
                }
            }
        }

        /// <summary>
        /// Win32 window message identifiers with their numeric codes as defined by the Windows API.
        /// </summary>
        public enum Msgs
        {
            WM_MOVE = 0x0003,
            WM_SIZE = 0x0005,
            WM_ACTIVATE = 0x0006,
            WM_SETFOCUS = 0x0007,
            WM_KILLFOCUS = 0x0008,
            WM_ENABLE = 0x000A,
            WM_SETREDRAW = 0x000B,
            WM_SETTEXT = 0x000C,
            WM_GETTEXT = 0x000D,
            WM_GETTEXTLENGTH = 0x000E,
            WM_PAINT = 0x000F,
            WM_CLOSE = 0x0010,

            WM_QUERYENDSESSION = 0x0011,
            WM_QUERYOPEN = 0x0013,
            WM_ENDSESSION = 0x0016,
            WM_QUIT = 0x0012,
            WM_ERASEBKGND = 0x0014,
            WM_SYSCOLORCHANGE = 0x0015,
            WM_SHOWWINDOW = 0x0018,
            WM_WININICHANGE = 0x001A,

            WM_ACTIVATEAPP = 0x001C,
            WM_SETCURSOR = 0x0020,
            WM_GETMINMAXINFO = 0x0024,
            WM_WINDOWPOSCHANGING = 0x0046,
            WM_WINDOWPOSCHANGED = 0x0047,

            WM_CONTEXTMENU = 0x007B,
            WM_STYLECHANGING = 0x007C,
            WM_STYLECHANGED = 0x007D,
            WM_DISPLAYCHANGE = 0x007E,
            WM_GETICON = 0x007F,
            WM_SETICON = 0x0080,
            WM_NCCALCSIZE = 0x0083,
            WM_NCHITTEST = 0x0084,
            WM_NCPAINT = 0x0085,
            WM_NCACTIVATE = 0x0086,

            WM_NCMOUSEMOVE = 0x00A0,
            WM_NCLBUTTONDOWN = 0x00A1,
            WM_NCLBUTTONUP = 0x00A2,
            WM_NCLBUTTONDBLCLK = 0x00A3,
            WM_NCRBUTTONDOWN = 0x00A4,
            WM_NCRBUTTONUP = 0x00A5,
            WM_NCRBUTTONDBLCLK = 0x00A6,
            WM_NCMBUTTONDOWN = 0x00A7,
            WM_NCMBUTTONUP = 0x00A8,
            WM_NCMBUTTONDBLCLK = 0x00A9,

            WM_KEYDOWN = 0x0100,
            WM_KEYUP = 0x0101,
            WM_CHAR = 0x0102,
            WM_DEADCHAR = 0x0103,
            WM_SYSKEYDOWN = 0x0104,
            WM_SYSKEYUP = 0x0105,
            WM_SYSCHAR = 0x0106,
            WM_SYSDEADCHAR = 0x0107,

            WM_MOUSEMOVE = 0x0200,
            WM_LBUTTONDOWN = 0x0201,
            WM_LBUTTONUP = 0x0202,
            WM_LBUTTONDBLCLK = 0x0203,
            WM_RBUTTONDOWN = 0x0204,
            WM_RBUTTONUP = 0x0205,
            WM_RBUTTONDBLCLK = 0x0206,
            WM_MBUTTONDOWN = 0x0207,
            WM_MBUTTONUP = 0x0208,
            WM_MBUTTONDBLCLK = 0x0209,

            WM_SIZING = 0x0214,
            WM_CAPTURECHANGED = 0x0215,
            WM_MOVING = 0x0216,
            WM_ENTERSIZEMOVE = 0x0231,
            WM_EXITSIZEMOVE = 0x0232,
            WM_IME_SETCONTEXT = 0x0281,
            WM_IME_NOTIFY = 0x0282,

            WM_NCMOUSEHOVER = 0x02A0,
            WM_MOUSEHOVER = 0x02A1,
            WM_NCMOUSELEAVE = 0x02A2,
            WM_MOUSELEAVE = 0x02A3
        }
    }
}
