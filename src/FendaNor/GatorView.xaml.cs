/*
 * Hosts a GATOR record viewer window whose data and commands live in an IGatorViewModel, with a
 * WinForms GMap control embedded to show the record's location. The constructors create the view
 * model, and assigning it as DataContext wires its window-state, data-change and language events.
 * The Loaded handler then builds the map control, hands it to the view model and plots an initial
 * point. The window draws its own header: maximize is emulated by sizing a Normal window to the
 * screen's working area, and the last Normal geometry is kept in backup fields. Map moves are
 * throttled by a 50 ms timer that writes the position back into the record and shows the looked-up
 * address.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using FendaNor.ViewModels;
using System.Windows.Threading;
using FendaNor.Common;
using FendaNor.Model;
using GMap.NET;

namespace FendaNor
{
    /// <summary>
    /// GatorView.xaml 的交互逻辑
    /// </summary>
    public partial class GatorView : Window
    {
        /// <summary>
        /// Last WindowState seen by MainWindow_StateChanged, used to detect a return from
        /// Minimized.
        /// </summary>
        System.Windows.WindowState _PreviousState;  
        /// <summary>
        /// Resize mode reapplied by RestoreWindowSize; it keeps this default until BackupWindowSize
        /// has run once.
        /// </summary>
        ResizeMode _BakResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;

        public GatorView(string filename)
        {
            // The view model is created before InitializeComponent, and the DataContextChanged
            // handler is attached before DataContext is set, so that handler runs for this view
            // model and subscribes to its events.
            _GatVM = new GatorViewModel(Application.Current.Dispatcher, null, filename);
            InitializeComponent();
            this.Owner = App.Current.MainWindow;
            this.DataContextChanged += GatorView_DataContextChanged;
            this.DataContext = _GatVM;
            this.Loaded += GatorView_Loaded;
            // Points the shared message box at this window's message page, so messages raised
            // while this window is open appear here.
            Common.Globals.MessageBox = gatMessagePage;
        }

        public GatorView()
        {
            // Same setup as the filename constructor, but the view model is created without a
            // file.
            _GatVM = new GatorViewModel(Application.Current.Dispatcher, null);
            InitializeComponent();
            this.Owner = App.Current.MainWindow;
            this.DataContextChanged += GatorView_DataContextChanged;
            this.DataContext = _GatVM;
            this.Loaded += GatorView_Loaded;
            Common.Globals.MessageBox = gatMessagePage;
        }

        private void GatorView_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts with the geometry and state stored in Globals, the same values
            // WindowSizeToGlobals writes.
            this.Left = Common.Globals.MWLeft;
            this.Top = Common.Globals.MWTop;
            this.Width = Common.Globals.MWActualWidth;
            this.Height = Common.Globals.MWActualHeight;

            this.WindowState = Common.Globals.WindowState;

            _GatVM.ResetDetailsView += _GatVM_ResetDetailsView;
            mapPanel.DataContextChanged += mapPanel_DataContextChanged;

            // The map is a WinForms control, so it is built in code and placed in GMapHost rather
            // than declared in XAML.
            gMap = new GMap.NET.WindowsForms.GMapControl();

            gMap.BackColor = System.Drawing.Color.Black;
            gMap.Bearing = 0F;

            gMap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            gMap.CanDragMap = false;
            gMap.GrayScaleMode = false;
            gMap.LevelsKeepInMemmory = 5;
            gMap.MarkersEnabled = true;
            gMap.MaxZoom = GMAP_MAX_ZOOM;
            gMap.MinZoom = GMAP_MIN_ZOOM;
            gMap.Zoom = GMAP_DEFAULT_ZOOM;
            gMap.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            gMap.Name = "Tabbed_Map";
            gMap.NegativeMode = false;
            gMap.PolygonsEnabled = true;
            gMap.RetryLoadTile = 0;
            gMap.RoutesEnabled = true;
            gMap.ShowTileGridLines = false;
            // Chinese UI uses the China map provider; any other language uses the standard Google
            // provider. ShowPositionOnMap makes the same choice when setting the provider
            // language.
            if (Common.Globals.UI_LANGUAGE == "zh-CN")
            {
                gMap.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleChinaMap;
            }
            else
            {
                gMap.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleMap;
            }

            gMap.DragButton = System.Windows.Forms.MouseButtons.Left;
            gMap.Visible = true;

            if (!Common.Helpers.IsInternetAvailable())
            {
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            else
            {
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }

            gMap.MouseUp += gMap_MouseUp;
            gMap.DoubleClick += gMap_DoubleClick;
            gMap.OnMapZoomChanged += gMap_OnMapZoomChanged;
            gMap.OnPositionChanged += gMap_OnPositionChanged;

            this.GMapHost.Child = gMap;
            // The view model gets the same control instance, so it acts on the map shown here.
            _GatVM.GMap = gMap;

            // Throttles address lookups after map moves; see gMap_OnPositionChanged.
            dtGMapAddrees = new DispatcherTimer();
            dtGMapAddrees.Interval = new TimeSpan(0, 0, 0, 0, 50); // 50 mSeconds
            dtGMapAddrees.Tick += dtGMapAddrees_Tick;

            // Plots a placeholder at 0,0 until InitLocation runs with real record data; the timer
            // tick does not store this point into the record.
            GMap.NET.PointLatLng p = new GMap.NET.PointLatLng(0, 0);
            ShowPositionOnMap(p);
            gMap.Position = p;

            BringSelectedLangIntoView();
        }

        private void GatorView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only IGatorViewModel contexts are wired; any other value leaves _GatVM and the
            // subscriptions as they were.
            if (e.NewValue is Common.IGatorViewModel)
            {
                _GatVM = e.NewValue as Common.IGatorViewModel;
                _GatVM.WindowStateChanged += _GatVM_WindowStateChanged;
                _GatVM.GatorDataChanged += _GatVM_GatorDataChanged;

                Common.LanguagesManager.UILanguageChanged += LanguagesManager_UILanguageChanged;

                _GatVM.PrinterDialog = dlgPrinter;
                dlgPrinter.MinHeight = 250;

                // Only a Normal view-model state allows the resize grip, since emulated maximize
                // fills the working area and must not be resized.
                if (_GatVM != null && _GatVM.WindowState == System.Windows.WindowState.Normal)
                {
                    this.ResizeMode = ResizeMode.CanResizeWithGrip;
                }
                else
                {
                    this.ResizeMode = ResizeMode.NoResize;
                }
            }
        }

        private void LanguagesManager_UILanguageChanged(object sender, EventArgs e)
        {
            BringSelectedLangIntoView();
            _GatVM.AppSettings.UILanguage = Common.LanguagesManager.SelectedLanguage.Culture;
        }

        /// <summary>
        /// Scrolls the language strip so the selected language button is in view.
        /// </summary>
        public void BringSelectedLangIntoView()
        {
            if (_GatVM != null && Common.LanguagesManager.Languages != null)
            {
                // IndexOf gives -1 when the selected language is not in the list, and then nothing
                // scrolls.
                int idx = Common.LanguagesManager.Languages.IndexOf(Common.LanguagesManager.SelectedLanguage);
                if (idx > -1)
                {
                    double offset = 0;
                    Style style = (Style)this.Resources["LanguageSelectButtonStyle"];
                    // Button width and margins come from the LanguageSelectButtonStyle setters;
                    // the style must set both Width and Margin, because the casts unbox the setter
                    // values directly.
                    double width = (double)style.Setters.OfType<Setter>().Where(w => w.Property.Name == "Width").Select(s => s.Value).FirstOrDefault();
                    Thickness margin = (Thickness)style.Setters.OfType<Setter>().Where(w => w.Property.Name == "Margin").Select(s => s.Value).FirstOrDefault();
                    // Each button takes its width plus both side margins, so the offset is that
                    // pitch times the index. With Width 40, Margin 2 on each side and index 3, the
                    // offset is 44 × 3 = 132.
                    offset = (margin.Left + width + margin.Right) * idx;
                    LanguageSelector.ScrollToHorizontalOffset(offset);
                }
            }
        }

        /// <summary>
        /// Moves the position-change subscription from the old data object to the new one, so only
        /// the current record triggers map refreshes.
        /// </summary>
        private void _GatVM_GatorDataChanged(object sender, Common.GatorDataEventArgs args)
        {
            if (_GatVM != null && _GatVM.GatorData != null)
            {
                if (args.OldValue != null)
                {
                    args.OldValue.GMapPositionChanged -= GatorData_GMapPositionChanged;
                }

                if (args.NewValue != null)
                {
                    _GatVM.GatorData.GMapPositionChanged += GatorData_GMapPositionChanged;
                }
            }
        }

        private void _GatVM_ResetDetailsView(object sender, EventArgs e)
        {
            // Switches the tabs back to the details tab.
            this.tabControlWeldDetails.SelectedValue = tabDetails;
        }

        #region Header related members

        /// <summary>
        /// Zoom range is 1 to 20 levels; 15 is used at load, in InitLocation and by the reset
        /// button.
        /// </summary>
        public const int GMAP_MAX_ZOOM = 20;
        public const int GMAP_MIN_ZOOM = 1;
        public const int GMAP_DEFAULT_ZOOM = 15;


        public Common.IGatorViewModel _GatVM;
        private GMap.NET.WindowsForms.GMapControl gMap;
        private GMap.NET.WindowsForms.GMapControl filterMap;
        private DispatcherTimer dtGMapAddrees;


        #endregion Header related members

        #region Window Event management
        private void trvRecords_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only items of exactly WeldRecord type update the shared selected record. Other tree
            // nodes and subclasses are ignored.
            if (e.NewValue != null && e.NewValue.GetType() == typeof(Model.WeldRecord))
            {
                Model.WeldRecord rec = (WeldRecord)e.NewValue;

                // Copies the identifying fields into the shared static SelectedRecord that other
                // code reads; the record object itself is not kept.
                Model.SelectedRecord.SerialNumber = rec.SerialNumber;
                Model.SelectedRecord.WeldNumber = rec.WeldNumber;
                Model.SelectedRecord.SeqNo = rec.SeqNo;
                Model.SelectedRecord.SourceFile = rec.SourceFile;

                this.tabControlWeldDetails.SelectedValue = tabDetails;
            }
        }

        /// <summary>
        /// PreviewKeyDown tunnels, so this runs before child controls see the key.
        /// </summary>
        private void GatorView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The first Escape closes an open image by clearing SelectedImage.
                if (_GatVM != null && _GatVM.GatorData.SelectedImage != null)
                {
                    _GatVM.GatorData.SelectedImage = null;
                }
                else
                {
                    if (gdImagePreview.Visibility == Visibility.Visible)
                    {
                        // With no selected image but the preview still visible, the key is marked
                        // handled so it does not reach child controls.
                        e.Handled = true;
                    }
                }
            }
        }

        private void _GatVM_WindowStateChanged(object sender, EventArgs e)
        {
            SetupWindowSizeAndPosition(this._GatVM.WindowState);
        }
        #endregion Window Event management

        #region Window Helpers

        /// <summary>
        /// The custom header replaces the title bar: a double click toggles the view-model state
        /// and a single press drags the window.
        /// </summary>
        private void gtWindowHeader_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount > 1)
                {
                    switch (this.WindowState)
                    {
                        // A real Maximized window state is left alone; emulated maximize keeps the
                        // actual state Normal, so toggling goes through the inner switch.
                        case System.Windows.WindowState.Maximized:
                            break;
                        case System.Windows.WindowState.Minimized:
                            _GatVM.WindowState = System.Windows.WindowState.Normal;
                            break;
                        case System.Windows.WindowState.Normal:
                            switch (_GatVM.WindowState)
                            {
                                case System.Windows.WindowState.Maximized:
                                    _GatVM.WindowState = System.Windows.WindowState.Normal;
                                    break;
                                case System.Windows.WindowState.Minimized:
                                    _GatVM.WindowState = System.Windows.WindowState.Normal;
                                    break;
                                case System.Windows.WindowState.Normal:
                                    _GatVM.WindowState = System.Windows.WindowState.Maximized;
                                    break;
                            }
                            break;
                    }

                    // A double click returns before DragMove, so the window is not dragged while
                    // its size changes.
                    return;
                }

                // Dragging is only allowed in Normal state, which keeps an emulated-maximized
                // window fixed on the working area.
                if (_GatVM.WindowState == System.Windows.WindowState.Normal)
                {
                    DragMove();
                }
            }
            finally
            {
                // Always marks the press handled, including when DragMove or the state change
                // throws.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Last Normal geometry in whole pixels; null until the first backup, and RestoreWindowSize
        /// then leaves position and size unchanged.
        /// </summary>
        System.Drawing.Rectangle? _BakWindowSize;
        private void BackupWindowSize()
        {
            _BakWindowSize = new System.Drawing.Rectangle((int)this.Left, (int)this.Top, (int)this.ActualWidth, (int)this.ActualHeight);
            _BakResizeMode = ResizeMode;
        }

        private void RestoreWindowSize()
        {
            if (_BakWindowSize != null)
            {
                System.Drawing.Rectangle r = (System.Drawing.Rectangle)_BakWindowSize;
                this.Left = r.Left;
                this.Top = r.Top;
                this.Width = r.Width;
                this.Height = r.Height;
            }

            // Resize mode is restored even when no geometry has been saved.
            ResizeMode = _BakResizeMode;
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // On return from Minimized, the view model goes back to the state it had before
            // minimizing, which re-runs SetupWindowSizeAndPosition through WindowStateChanged.
            if (_PreviousState == WindowState.Minimized)
            {
                _GatVM.WindowState = _GatVM.PreviousWindowState;
            }
            _PreviousState = WindowState;

            if (_GatVM != null && _GatVM.WindowState == System.Windows.WindowState.Normal)
            {
                this.ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
            }
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies a view-model window state to the real window, called from
        /// _GatVM_WindowStateChanged.
        /// </summary>
        private void SetupWindowSizeAndPosition(System.Windows.WindowState windowState)
        {
            switch (windowState)
            {
                case System.Windows.WindowState.Maximized:

                    // Geometry is saved only when leaving Normal, so Maximized to Minimized does
                    // not overwrite the Normal size with full-screen bounds.
                    if (_GatVM.PreviousWindowState == System.Windows.WindowState.Normal)
                    {
                        BackupWindowSize();
                    }

                    // Maximize is emulated: the window stays Normal and is sized to the working
                    // area of the screen it sits on, so the taskbar stays visible.
                    this.WindowState = System.Windows.WindowState.Normal;
                    // Screen lookup uses the window's current rectangle, so on several monitors
                    // the screen holding the window is filled.
                    System.Windows.Forms.Screen primaryScreen = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)this.Left, (int)this.Top, (int)this.ActualWidth, (int)this.ActualHeight));
                    this.Left = primaryScreen.WorkingArea.Left;
                    this.Top = primaryScreen.WorkingArea.Top;
                    this.Width = primaryScreen.WorkingArea.Width;
                    this.Height = primaryScreen.WorkingArea.Height;
                    this.ResizeMode = ResizeMode.NoResize;
                    // Border is dropped while filling the screen and set back to 1 in the Normal
                    // case.
                    bd.BorderThickness = new System.Windows.Thickness(0);
                    break;

                case System.Windows.WindowState.Minimized:
                    if (_GatVM.PreviousWindowState == System.Windows.WindowState.Normal)
                    {
                        BackupWindowSize();
                    }

                    this.WindowState = System.Windows.WindowState.Minimized;
                    break;

                case System.Windows.WindowState.Normal:
                    this.WindowState = System.Windows.WindowState.Normal;

                    RestoreWindowSize();

                    // The grip is restored only if the view model has not changed state again in
                    // the meantime.
                    if (_GatVM.WindowState == System.Windows.WindowState.Normal)
                    {
                        this.ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
                    }

                    bd.BorderThickness = new System.Windows.Thickness(1);
                    break;
            }
        }

        /// <summary>
        /// Saves the current geometry and state to Globals, which the Loaded handler reads to place
        /// the next window.
        /// </summary>
        private void WindowSizeToGlobals()
        {
            Common.Globals.MWLeft = this.Left;
            Common.Globals.MWTop = this.Top;
            Common.Globals.MWActualWidth = this.ActualWidth;
            Common.Globals.MWActualHeight = this.ActualHeight;
            Common.Globals.WindowState = this.WindowState;
        }
        #endregion Window Helpers

        private void mnuPrintImage_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem mnuItem = sender as MenuItem;

                // The file comes from a string DataContext, or from the selected image when the
                // context is the GATOR view model. Any other context passes null to the
                // command.
                string filename = null;

                if (mnuItem.DataContext is string)
                {
                    filename = (string)mnuItem.DataContext;
                }
                else if (mnuItem.DataContext is Common.IGatorViewModel)
                {
                    filename = _GatVM.GatorData.SelectedImage;
                }

                if (_GatVM.PrintImageCommand.CanExecute(null))
                {
                    _GatVM.PrintImageCommand.Execute(filename);
                }
            }
            else if (sender is Button)
            {
                // The button form always acts on the currently selected image.
                string filename = _GatVM.GatorData.SelectedImage;

                if (_GatVM.PrintImageCommand.CanExecute(null))
                {
                    _GatVM.PrintImageCommand.Execute(filename);
                }
            }
        }

        private void mnuSaveImage_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem mnuItem = sender as MenuItem;
                string filename = null;

                // Same file choice as mnuPrintImage_Click: a string DataContext, or the selected
                // image for the view-model context.
                if (mnuItem.DataContext is string)
                {
                    filename = (string)mnuItem.DataContext;
                }
                else if (mnuItem.DataContext is Common.IGatorViewModel)
                {
                    filename = _GatVM.GatorData.SelectedImage;
                }

                if (_GatVM.PrintImageCommand.CanExecute(null))
                {
                    _GatVM.SaveImageCommand.Execute(filename);
                }
            }
            else if (sender is Button)
            {
                // The button form saves the currently selected image.
                string  filename = _GatVM.GatorData.SelectedImage;

                if (_GatVM.SaveImageCommand.CanExecute(null))
                {
                    _GatVM.SaveImageCommand.Execute(filename);
                }
            }
        }

        private void mapPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InitLocation();
        }

        private void GatorData_GMapPositionChanged(object sender, EventArgs e)
        {
            InitLocation();
        }
        #region Map Control Members

        #region Map Methods

        /// <summary>
        /// Rebuilds the map for the current record: clears overlays, resets zoom and plots the
        /// record's point if it has one.
        /// </summary>
        private void InitLocation()
        {
            if (_GatVM == null)
            {
                return;
            }

            if (_GatVM.GatorData == null)
            {
                return;
            }

            // Both branches set ServerAndCache, so tiles come from the server and the local cache
            // whether or not a connection is detected.
            if (!Common.Helpers.IsInternetAvailable())
            {
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            else
            {
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }

            // Clearing overlays removes the previous record's marker before a new one is added.
            gMap.Overlays.Clear();

            gMap.Zoom = GMAP_DEFAULT_ZOOM;

            // With no MapPosition the map is left empty at default zoom, still centered where it
            // was.
            if (_GatVM.GatorData.MapPosition != null)
            {
                // Coordinates are parsed from the record's Latitude and Longitude text, not read
                // from MapPosition's numbers.
                GMap.NET.PointLatLng point = new GMap.NET.PointLatLng(Common.Helpers.ParseCoordinate(_GatVM.GatorData.Latitude), Common.Helpers.ParseCoordinate(_GatVM.GatorData.Longitude));
                ShowPositionOnMap(point);
            }
        }

        /// <summary>
        /// Centers on p, sets the provider language to match the UI, clears the address text, adds
        /// a marker and updates the zoom label.
        /// </summary>
        private void ShowPositionOnMap(GMap.NET.PointLatLng p)
        {
            try
            {
                gMap.Position = p;

                GMap.NET.GDirections dir;

                if (Globals.UI_LANGUAGE == "zh-CN")
                {
                    GMap.NET.MapProviders.GMapProvider.Language = GMap.NET.LanguageType.ChineseSimplified;
                    // Requests directions with p as both start and end.
                    GMap.NET.MapProviders.GoogleChinaMapProvider.Instance.GetDirections(out dir, p, p, true, true, true, false, true);
                }
                else
                {
                    GMap.NET.MapProviders.GMapProvider.Language = GMap.NET.LanguageType.English;
                    GMap.NET.MapProviders.GoogleMapProvider.Instance.GetDirections(out dir, p, p, true, true, true, false, true);
                }

                txDetails.Text = "";

                GMap.NET.WindowsForms.GMapOverlay markersOverlay = new GMap.NET.WindowsForms.GMapOverlay("OverL");
                System.Drawing.Image img;

                // Marker image is read from GMapMarker.png in the application base directory; if
                // it cannot be loaded, the exception propagates after the finally block.
                img = System.Drawing.Image.FromFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GMapMarker.png"));

                markersOverlay.Markers.Add(new GMap.NET.WindowsForms.Markers.GMarkerGoogle(p, (System.Drawing.Bitmap)img));
                gMap.Overlays.Add(markersOverlay);

                gMap.Visible = true;

                // Zoom label uses one decimal, so zoom 15 shows as 15.0x.
                this.txGMapZoom.Text = string.Format("{0:0.0}x", gMap.Zoom);
            }
            finally
            {
                // Re-centers on p even when the directions call or image load throws.
                gMap.Position = p;
            }
        }

        /// <summary>
        /// Double click zooms in one level.
        /// </summary>
        private void gMap_DoubleClick(object sender, EventArgs e)
        {
            ((GMap.NET.WindowsForms.GMapControl)sender).Zoom = ((GMap.NET.WindowsForms.GMapControl)sender).Zoom + 1;
        }
        private void gMap_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GMap.NET.WindowsForms.GMapControl gmap = ((GMap.NET.WindowsForms.GMapControl)sender);

            // Right-button release zooms out one level.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                gmap.Zoom = gmap.Zoom - 1;
            }
        }

        /// <summary>
        /// Keeps the zoom label current and re-centers on the record's point, so zooming with the
        /// wheel or buttons does not move the map off the marker.
        /// </summary>
        private void gMap_OnMapZoomChanged()
        {
            this.txGMapZoom.Text = string.Format("{0:0.0}x", gMap.Zoom);

            if (_GatVM.GatorData.MapPosition != null)
            {
                gMap.Position = new GMap.NET.PointLatLng(Common.Helpers.ParseCoordinate(_GatVM.GatorData.Latitude), Common.Helpers.ParseCoordinate(_GatVM.GatorData.Longitude));
            }
        }

        /// <summary>
        /// The timer only starts if it is not already running, and the tick stops it. A burst of
        /// moves therefore yields one tick 50 ms after its first move, and later moves start a new
        /// cycle.
        /// </summary>
        private void gMap_OnPositionChanged(GMap.NET.PointLatLng point)
        {
            if (!dtGMapAddrees.IsEnabled)
            {
                dtGMapAddrees.Start();
            }
        }

        private void dtGMapAddrees_Tick(object sender, EventArgs e) // 50 mSeconds
        {
            // Stopping first lets the next position change restart the timer.
            dtGMapAddrees.Stop();
            GMap.NET.GDirections dir = new GMap.NET.GDirections();
            GMap.NET.PointLatLng p = gMap.Position;

            // The exact point 0,0 is skipped so the placeholder plotted at load is never written
            // into the record.
            if (gMap.Position.Lat != 0 || gMap.Position.Lng != 0)
            {
                if (_GatVM.GatorData.MapPosition == null)
                {
                    // Creates MapPosition on first move; after that the existing object is updated
                    // in place.
                    _GatVM.GatorData.MapPosition = new Model.GMapPoint(gMap.Position.Lat, gMap.Position.Lng);
                }
                else
                {
                    _GatVM.GatorData.MapPosition.Latitude = gMap.Position.Lat;
                    _GatVM.GatorData.MapPosition.Longitude = gMap.Position.Lng;
                }
            }

            // Same-point request to the Google provider whatever the UI language; only a non-null
            // result updates the address box.
            GMap.NET.MapProviders.GoogleMapProvider.Instance.GetDirections(out dir, p, p, true, true, true, false, true);

            if (dir != null)
            {
                // Text is set through the window's dispatcher with BeginInvoke, so it is queued
                // rather than set inline.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txDetails.Text = dir.StartAddress; 
                }));
            }
        }

        #endregion

        private void tabMap_Selected(object sender, RoutedEventArgs e)
        {
            // Re-plots each time the map tab is selected, so it shows the current record.
            InitLocation();
        }

        private void btnCenterOnMap_Click(object sender, RoutedEventArgs e)
        {
            // Pans to the stored numeric position without changing zoom; nothing happens if the
            // record has no position.
            if (_GatVM.GatorData.MapPosition != null)
            {
                gMap.Position = new GMap.NET.PointLatLng(_GatVM.GatorData.MapPosition.Latitude, _GatVM.GatorData.MapPosition.Longitude);
            }
        }

        private void btnResetGMapView_Click(object sender, RoutedEventArgs e)
        {
            // Zoom is reset first; the zoom-changed handler re-centers on the parsed
            // Latitude/Longitude before MapPosition is applied here.
            gMap.Zoom = GMAP_DEFAULT_ZOOM;

            if (_GatVM.GatorData.MapPosition != null)
            {
                gMap.Position = new GMap.NET.PointLatLng(_GatVM.GatorData.MapPosition.Latitude, _GatVM.GatorData.MapPosition.Longitude);
            }
        }

        #endregion
    }
}
