/*
 * Shows a record's location as a marker on a GMap.NET WinForms map inside this WPF view, with a
 * zoom readout. The view model arrives through DataContextChanged, which stores it and subscribes
 * to its record changes. Loaded then builds the map, hands it and the welding graph control to the
 * view model, and draws the first position. Each record change moves the position-changed
 * subscription to the new record and redraws through InitLocation, which clears the overlays,
 * resets the zoom and adds a marker via ShowPositionOnMap. Zoom changes and the buttons recenter
 * on the coordinates read by GetPositionFromData.
 */
using System.Windows.Controls;
using GMap.NET;
using System.Windows;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using System;
using System.Windows.Forms;
using FendaNor.Common;
using System.Windows.Media.Imaging;
using FendaNor.ViewModel;
using FendaNor.Controls;
using GMap.NET.MapProviders;

namespace FendaNor.View
{
    /// <summary>
    /// Interaction logic for SBOXDataView.xaml
    /// </summary>
    public partial class SBOXDataView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Zoom levels: the map is limited to 1 through 20, and 15 is used at load, on every redraw
        /// and on reset.
        /// </summary>
        public const int GMAP_MAX_ZOOM = 20;
        public const int GMAP_MIN_ZOOM = 1;
        public const int GMAP_DEFAULT_ZOOM = 15;
        /// <summary>
        /// Set only when the new DataContext is an IDataViewModel; the rest of the view casts it to
        /// SBOXDataViewModel.
        /// </summary>
        public IDataViewModel _SboxVM;
        private GMapControl gMap;
        public SBOXDataView()
        {
            InitializeComponent();
            // Subscribed before Loaded so that _SboxVM is already set when Loaded hands it the
            // map.
            DataContextChanged += SboxView_DataContextChanged;
            Loaded += SboxView_Loaded;
        }
        private void SboxView_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribed here rather than in the constructor so InitLocation never runs before
            // gMap exists.
            mapPanel.DataContextChanged += mapPanel_DataContextChanged;

            // config map
            gMap = new GMapControl();
            gMap.BackColor = System.Drawing.Color.Black;
            gMap.Bearing = 0F;
            gMap.BorderStyle = BorderStyle.FixedSingle;
            // Dragging is off, so the DragButton set below has no effect unless this is enabled.
            gMap.CanDragMap = false;
            gMap.GrayScaleMode = false;
            // Keeps tiles for five zoom levels in memory, so nearby levels redraw without fetching
            // again.
            gMap.LevelsKeepInMemmory = 5;
            gMap.MarkersEnabled = true;
            gMap.MaxZoom = GMAP_MAX_ZOOM;
            gMap.MinZoom = GMAP_MIN_ZOOM;
            gMap.Zoom = GMAP_DEFAULT_ZOOM;
            gMap.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            gMap.Name = "Tabbed_Map";
            gMap.NegativeMode = false;
            gMap.PolygonsEnabled = true;
            // No retries, so a tile that fails to load stays blank.
            gMap.RetryLoadTile = 0;
            gMap.RoutesEnabled = true;
            gMap.ShowTileGridLines = false;
            // Only the exact string "zh-CN" selects the China tile server; any other language uses
            // the global one.
            if(Globals.UI_LANGUAGE == "zh-CN")
                gMap.MapProvider = GMapProviders.GoogleChinaMap;
            else
                gMap.MapProvider = GMapProviders.GoogleMap;
            gMap.DragButton = System.Windows.Forms.MouseButtons.Left;
            gMap.Visible = true;
            // The tile mode follows connectivity: offline, tiles can come from the cache, and
            // online they are fetched from the server and kept in the cache for offline use.
            if (!Helpers.IsInternetAvailable())
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            else
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            
            // event
            gMap.MouseUp += gMap_MouseUp;
            gMap.DoubleClick += gMap_DoubleClick;
            gMap.OnMapZoomChanged += gMap_OnMapZoomChanged;
            gMap.OnPositionChanged += gMap_OnPositionChanged;
            // Places the WinForms map control inside the WPF host element.
            GMapHost.Child = gMap;

            // init map location
            _SboxVM.GMap = gMap;
            // Returns (0,0) when the record has no MapPosition, so in that case the first marker
            // is drawn at latitude 0, longitude 0.
            var p = GetPositionFromData();
            ShowPositionOnMap(p);
            gMap.Position = p;

            // init weld graph
            _SboxVM.WeldGraph = WeldingGraphControl;
        }

        private void SboxView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IDataViewModel)
            {
                _SboxVM = e.NewValue as IDataViewModel;
                _SboxVM.RecordDataChanged += _SolnorixVM_DataChanged;
            }
        }
        /// <summary>
        /// Moves the position-changed subscription from the old record to the new one, so that only
        /// the current record redraws the map, then redraws it for the new record. This happens only
        /// while a DataModel is present.
        /// </summary>
        private void _SolnorixVM_DataChanged(object sender, RecordDataEventArgs args)
        {
            // The cast yields null for any other IDataViewModel, and reading DataModel then
            // throws, so this handler expects an SBOXDataViewModel.
            if (_SboxVM != null && (_SboxVM as SBOXDataViewModel).DataModel != null)
            {
                if (args.OldValue != null)
                {
                    args.OldValue.GMapPositionChanged -= SboxData_GMapPositionChanged;
                }
                if (args.NewValue != null)
                {
                    args.NewValue.GMapPositionChanged += SboxData_GMapPositionChanged;
                }
                // FillDetails raises this on a worker task, and the map and the zoom text belong to
                // the UI thread. A view not loaded (no map yet, or one left from another kind) leaves
                // the drawing to its Loaded.
                Dispatcher.Invoke(new Action(() => { if (IsLoaded) { InitLocation(); } }));
            }
        }
        private void mapPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                InitLocation();
            }
        }
        /// <summary>
        /// Calls InitLocation directly on the thread that raises the event, without the Dispatcher
        /// step used for record changes.
        /// </summary>
        private void SboxData_GMapPositionChanged(object sender, EventArgs e)
        {
            InitLocation();
        }
        private void InitLocation()
        {
            // Returns without touching the map when there is no SBOX model or no record, so the
            // previous marker stays.
            if (!(_SboxVM is SBOXDataViewModel))
                return;
            if ((_SboxVM as SBOXDataViewModel).DataModel == null)
                return;
            if (!Helpers.IsInternetAvailable())
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            else
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;

            // Clearing first keeps exactly one marker overlay on the map after each redraw.
            gMap.Overlays.Clear();
            gMap.Zoom = GMAP_DEFAULT_ZOOM;
            // Without a MapPosition the map is left empty at the default zoom.
            if ((_SboxVM as SBOXDataViewModel).DataModel.MapPosition != null)
            {
                var point = GetPositionFromData();
                ShowPositionOnMap(point);
            }
        }
        private void ShowPositionOnMap(PointLatLng p)
        {
            try
            {
                // The finally block sets the position again, so the map is centered on p even when
                // loading the marker image throws; the exception still propagates.
                gMap.Position = p;
                GMapOverlay overlayOne = new GMapOverlay("OverL");
               
                System.Drawing.Bitmap markerImage = Helpers.BitmapImageToBitmap(
                    new BitmapImage(new Uri("pack://application:,,,/Images/Markers/GMapMarker.png")));
                overlayOne.Markers.Add(new GMarkerGoogle(p, markerImage));
                gMap.Overlays.Add(overlayOne);
                gMap.Visible = true;
                // Shows the zoom with one decimal place, for example zoom 15 becomes "15.0x".
                txGMapZoom.Text = string.Format("{0:0.0}x", gMap.Zoom);
            }
            finally
            {
                gMap.Position = p;
            }
        }
        #region -- event --
        /// <summary>
        /// Each double-click zooms in one level.
        /// </summary>
        private void gMap_DoubleClick(object sender, EventArgs e)
        {
            ((GMapControl)sender).Zoom++;
        }
        private void gMap_MouseUp(object sender, MouseEventArgs e)
        {
            GMapControl gmap = (GMapControl)sender;

            // Only a right-button release zooms out one level; left and middle releases do nothing
            // here.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                gmap.Zoom--;
            }
        }
        private void gMap_OnMapZoomChanged()
        {
            txGMapZoom.Text = string.Format("{0:0.0}x", gMap.Zoom);
            // Recentering after every zoom change keeps the record's marker in the middle, whether
            // the zoom came from the wheel or from a click.
            if ((_SboxVM as SBOXDataViewModel).DataModel.MapPosition != null)
            {
                gMap.Position = GetPositionFromData();
            }
        }

        private void gMap_OnPositionChanged(PointLatLng point)
        {
           
        }

        /// <summary>
        /// Recenters without changing the zoom, unlike reset.
        /// </summary>
        private void btnCenterOnMap_Click(object sender, RoutedEventArgs e)
        {
            if ((_SboxVM as SBOXDataViewModel).DataModel.MapPosition != null)
            {
                gMap.Position = GetPositionFromData();
            }
        }
        private void btnResetGMapView_Click(object sender, RoutedEventArgs e)
        {
            gMap.Zoom = GMAP_DEFAULT_ZOOM;
            if ((_SboxVM as SBOXDataViewModel).DataModel.MapPosition != null)
            {
                gMap.Position = GetPositionFromData();
            }
        }
        /// <summary>
        /// Expects DataModel to be non-null, because it reads MapPosition without checking for a
        /// record.
        /// </summary>
        private GMap.NET.PointLatLng GetPositionFromData()
        {
            GMap.NET.PointLatLng p = new GMap.NET.PointLatLng(0, 0);
            if ((_SboxVM as SBOXDataViewModel).DataModel.MapPosition != null)
            {
                p = new GMap.NET.PointLatLng(
                (_SboxVM as SBOXDataViewModel).DataModel.MapPosition.Latitude,
                (_SboxVM as SBOXDataViewModel).DataModel.MapPosition.Longitude
                );
            }
            return p;
        }
        #endregion

    }
}
