/*
 * Shows one Solnorix record on a GMap.NET WinForms map inside the WPF view, and hands that map and
 * the welding graph control to the view model. The DataContext handler captures the view model and
 * listens for record changes. Loaded then builds the map, picks the provider by UI language and
 * draws the record's marker. After that, a record change, a new DataContext on mapPanel or the
 * record's GMapPositionChanged event all go through InitLocation, which clears the overlays,
 * resets zoom and redraws the marker. The zoom handler and the two buttons pull the centre back to
 * the record's position.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using FendaNor.Common;
using FendaNor.ViewModel;

namespace FendaNor.View
{
    /// <summary>
    /// Interaction logic for SolnorixDataView.xaml
    /// </summary>
    public partial class SolnorixDataView : UserControl
    {
        /// <summary>
        /// Zoom bounds for the map, plus the level that InitLocation and the reset button return
        /// to.
        /// </summary>
        public const int GMAP_MAX_ZOOM = 20;
        public const int GMAP_MIN_ZOOM = 1;
        public const int GMAP_DEFAULT_ZOOM = 15;

        /// <summary>
        /// Assigned only in the DataContext handler. The zoom and button handlers cast it to
        /// SolnorixDataViewModel and read DataModel, so they need that type with a record loaded.
        /// </summary>
        public IDataViewModel _SolnorixVM;
        private GMapControl gMap;

        #region Constructor
        public SolnorixDataView()
        {
            InitializeComponent();

            // Subscribed in the constructor so that _SolnorixVM is captured before Loaded, which
            // uses it without a null check.
            this.DataContextChanged += SolnorixView_DataContextChanged;
            this.Loaded += SolnorixView_Loaded;
        }
        #endregion

        #region Event Handlers
        private void SolnorixView_Loaded(object sender, RoutedEventArgs e)
        {
            // Hooked at Loaded, just before gMap is created, because the handler calls
            // InitLocation, which uses gMap.
            mapPanel.DataContextChanged += mapPanel_DataContextChanged;

            #region GMap setup
            // With CanDragMap false the mouse does not pan the map. Zoom changes come from the
            // wheel, from double-click and from right-click.
            gMap = new GMap.NET.WindowsForms.GMapControl()
            {
                BackColor = System.Drawing.Color.Black,
                Bearing = 0F,
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
                CanDragMap = false,
                GrayScaleMode = false,
                LevelsKeepInMemmory = 5,
                MarkersEnabled = true,
                MaxZoom = GMAP_MAX_ZOOM,
                MinZoom = GMAP_MIN_ZOOM,
                Zoom = GMAP_DEFAULT_ZOOM,
                MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter,
                Name = "Tabbed_Map",
                NegativeMode = false,
                PolygonsEnabled = true,
                RetryLoadTile = 0,
                RoutesEnabled = true,
                ShowTileGridLines = false,
                DragButton = System.Windows.Forms.MouseButtons.Left,
                Visible = true
            };
            // The China provider is chosen only when the language string is exactly zh-CN. Every
            // other value gets GoogleMap.
            if (Globals.UI_LANGUAGE == "zh-CN")
            {
                gMap.MapProvider = GoogleChinaMap.Instance;
            }
            else
            {
                gMap.MapProvider = GoogleMap.Instance;
            }

            // When no connection is detected, tiles may come from the cache. When online,
            // tiles are read from the server and kept in the cache for offline use.
            if (!Helpers.IsInternetAvailable())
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

            GMapHost.Child = gMap;

            _SolnorixVM.GMap = gMap;
            // Requires the DataContext to be a SolnorixDataViewModel with a non-null DataModel,
            // because GetPositionFromData casts it without checking.
            var mapLatLng = GetPositionFromData();
            // Unlike InitLocation, this path neither clears overlays nor checks MapPosition, so a
            // record with no position gets its marker at (0,0).
            ShowPositionOnMap(mapLatLng);

            gMap.Position = mapLatLng;
            _SolnorixVM.WeldGraph = WeldingGraphControl;
            #endregion GMap setup
        }

        private void SolnorixView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext, including null, leaves the previous view model and its
            // subscription in place.
            if (e.NewValue is IDataViewModel)
            {
                _SolnorixVM = (IDataViewModel)e.NewValue;
                _SolnorixVM.RecordDataChanged += _SolnorixVM_DataChanged;
            }
        }

        /// <summary>
        /// Moves the GMapPositionChanged subscription from the old record data to the new, so only
        /// the current record re-runs InitLocation, and redraws the map for the new record.
        /// </summary>
        private void _SolnorixVM_DataChanged(object sender, RecordDataEventArgs args)
        {
            {
                // When this runs, DataModel already holds args.NewValue, because the setter
                // assigns the field before raising the event. A null new record therefore skips
                // both the re-subscription and the redraw.
                if (_SolnorixVM != null &&
                        ((SolnorixDataViewModel)_SolnorixVM).DataModel != null)
                {
                    if (args.OldValue != null)
                    {
                        args.OldValue.GMapPositionChanged -= SolnorixData_GMapPositionChanged;
                    }
                    if (args.NewValue != null)
                    {
                        args.NewValue.GMapPositionChanged += SolnorixData_GMapPositionChanged;
                    }
                    // FillDetails raises this on a worker task, and the map and the zoom text
                    // belong to the UI thread. A view not loaded (no map yet, or one left from
                    // another kind) leaves the drawing to its Loaded.
                    Dispatcher.Invoke(new Action(() => { if (IsLoaded) { InitLocation(); } }));
                }
            }
        }

        /// <summary>
        /// This handler runs when the map panel's inherited DataContext changes. A null context is
        /// ignored.
        /// </summary>
        void mapPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                InitLocation();
            }
        }

        private void SolnorixData_GMapPositionChanged(object sender, EventArgs e)
        {
            InitLocation();
        }

        private void InitLocation()
        {
            // These early returns make InitLocation the one map path that tolerates another view
            // model kind or an empty record.
            if (!(_SolnorixVM is SolnorixDataViewModel))
            { return; }
            if (((SolnorixDataViewModel)_SolnorixVM).DataModel == null)
            { return; }

            if (!Helpers.IsInternetAvailable())
            {
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            else
            {
                gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }

            // Clearing removes the previous record's marker, so a record without MapPosition ends
            // with an empty map at the default zoom.
            gMap.Overlays.Clear();
            gMap.Zoom = GMAP_DEFAULT_ZOOM;

            if (((SolnorixDataViewModel)_SolnorixVM).DataModel.MapPosition != null)
            {
                PointLatLng mapLatLng = GetPositionFromData();
                ShowPositionOnMap(mapLatLng);
            }
        }

        private void ShowPositionOnMap(PointLatLng p)
        {
            try
            {
                // Each call adds a fresh overlay. Code that redraws must clear the old overlays
                // first, as InitLocation does.
                const string overLayName = "OverL";
                gMap.Position = p;

                GMapOverlay markerOverlay = new GMapOverlay(overLayName);

                // GMarkerGoogle takes a System.Drawing.Bitmap, so the packed WPF image is
                // converted first.
                System.Drawing.Bitmap sKBMarkerReducedSize = Helpers.BitmapImageToBitmap(new BitmapImage(new Uri("pack://application:,,,/Images/Markers/GMapMarker.png")));
                markerOverlay.Markers.Add(new GMarkerGoogle(p, sKBMarkerReducedSize));

                gMap.Overlays.Add(markerOverlay);

                gMap.Visible = true;

                // Zoom is shown with one decimal, so the default zoom reads 15.0x.
                txGMapZoom.Text = String.Format("{0:0.0}x", gMap.Zoom);
            }
            finally
            {
                // Repeating this in finally keeps the map centred on p even if loading the marker
                // throws. The exception still reaches the caller.
                gMap.Position = p;
            }
        }

        private void gMap_DoubleClick(object sender, EventArgs e)
        {
            ((GMapControl)sender).Zoom = ((GMapControl)sender).Zoom + 1;
        }

        private void gMap_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GMapControl map = (GMapControl)sender;
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                map.Zoom = map.Zoom - 1;
            }
        }

        /// <summary>
        /// Runs on each zoom change. While the record has a position, it snaps the centre back to
        /// it, so zooming at the mouse position does not leave the marker off-centre.
        /// </summary>
        void gMap_OnMapZoomChanged()
        {
            txGMapZoom.Text = String.Format("{0:0.0}x", gMap.Zoom);
            if (((SolnorixDataViewModel)_SolnorixVM).DataModel.MapPosition != null)//Realign to item marked
            {
                gMap.Position = GetPositionFromData();
            }
        }

        void gMap_OnPositionChanged(PointLatLng point)
        {
        }

        /// <summary>
        /// Re-centres without changing zoom, and does nothing when the record has no position.
        /// </summary>
        private void btnCenterOnMap_Click(object sender, RoutedEventArgs e)
        {
            if (((SolnorixDataViewModel)_SolnorixVM).DataModel.MapPosition != null)//ReCenter to item marked
            {
                gMap.Position = GetPositionFromData();
            }
        }

        private void btnResetGMapView_Click(object sender, RoutedEventArgs e)
        {
            // The zoom reset can also re-centre through gMap_OnMapZoomChanged. The assignment
            // below centres whether or not that event fires.
            gMap.Zoom = GMAP_DEFAULT_ZOOM;
            if (((SolnorixDataViewModel)_SolnorixVM).DataModel.MapPosition != null)//ReCenter to item marked
            {
                gMap.Position = GetPositionFromData();
            }
        }
        #endregion

        #region Private Methods
        private PointLatLng GetPositionFromData()
        {
            // Falls back to (0,0) when there is no MapPosition. Each handler checks MapPosition
            // before calling here, so only the Loaded path draws at that fallback.
            var latLng = new PointLatLng(0, 0);
            if (((SolnorixDataViewModel)_SolnorixVM).DataModel.MapPosition != null)
            {
                latLng = new PointLatLng(((SolnorixDataViewModel)_SolnorixVM).DataModel.MapPosition.Latitude, ((SolnorixDataViewModel)_SolnorixVM).DataModel.MapPosition.Longitude);
            }
            return latLng;
        }
        #endregion
    }
}
