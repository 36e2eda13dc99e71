/*
 * Hosts a WinForms GMap map inside this WPF view and pins a marker at the position of the current
 * data record. When the data context becomes an IDataViewModel, the view subscribes to its record
 * changes and moves its GMapPositionChanged subscription from the old record to the new one, so a
 * position change redraws the map through InitLocation. The map is created only on Loaded, which
 * also hands it to the view model, so the data context has to be set before loading. Double-click
 * and right-click step the zoom, and a zoom change re-centers on the record when it has a
 * position.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using FendaNor.Common;
using FendaNor.Model;
using FendaNor.ViewModel;
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows;

namespace FendaNor.View
{
    /// <summary>
    /// GATORDataView.xaml 的交互逻辑
    /// </summary>
    public partial class GATORDataView : UserControl
    {
        /// <summary>
        /// Zoom limits given to the map control; the reset button and each redraw return to the
        /// default of 15.
        /// </summary>
        public const int GMAP_MAX_ZOOM = 20;
        public const int GMAP_MIN_ZOOM = 1;
        public const int GMAP_DEFAULT_ZOOM = 15;

        /// <summary>
        /// Assigned in DataContextChanged; the handlers below cast it to GATORDataViewModel, and
        /// InitLocation returns early for any other kind.
        /// </summary>
        public IDataViewModel _GatVM;
        //gMap控件  
        GMapControl gMap;

        // GMap位置刷新计时器
        private DispatcherTimer dtGMapAddress;

        public GATORDataView()
        {
            InitializeComponent();
            // Hooked in the constructor so the view model is known before Loaded runs, since
            // Loaded passes the map to it.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(GatorView_DataContextChanged);
            this.Loaded += new RoutedEventHandler(GatorView_Loaded);
        }

        private void GatorView_Loaded(object sender, RoutedEventArgs e)
        {
            // mapPanel's handler draws on gMap, so it is attached only here, once the map exists.
            this.mapPanel.DataContextChanged += new DependencyPropertyChangedEventHandler(mapPanel_DataContextChanged);

            this.gMap = new GMapControl();
            this.gMap.BackColor = System.Drawing.Color.Black;
            this.gMap.Bearing = 0F;
            this.gMap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gMap.CanDragMap = false;
            this.gMap.GrayScaleMode = false;
            this.gMap.LevelsKeepInMemmory = 5;
            this.gMap.MarkersEnabled = true;
            this.gMap.MaxZoom = GATORDataView.GMAP_MAX_ZOOM;
            this.gMap.MinZoom = GATORDataView.GMAP_MIN_ZOOM;
            this.gMap.Zoom = GATORDataView.GMAP_DEFAULT_ZOOM;
            this.gMap.MouseWheelZoomType = MouseWheelZoomType.MousePositionAndCenter;
            this.gMap.Name = "Tabbed_Map";
            this.gMap.NegativeMode = false;
            this.gMap.PolygonsEnabled = true;
            this.gMap.RetryLoadTile = 0;
            this.gMap.RoutesEnabled = true;
            this.gMap.ShowTileGridLines = false;
            // A "zh-CN" UI uses the Google China provider; every other language value uses the
            // standard Google provider.
            if (FendaNor.Common.Globals.UI_LANGUAGE == "zh-CN")
            {
                this.gMap.MapProvider = GoogleChinaMapProvider.Instance;
            }
            else
            {
                this.gMap.MapProvider = GoogleMapProvider.Instance;
            }
            
            this.gMap.DragButton = System.Windows.Forms.MouseButtons.Left;
            this.gMap.Visible = true;
            if (!Helpers.IsInternetAvailable())
            {
                this.gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            else
            {
                this.gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            gMap.MouseUp += gMap_MouseUp;
            gMap.DoubleClick += gMap_DoubleClick;
            gMap.OnMapZoomChanged += gMap_OnMapZoomChanged;
            gMap.OnPositionChanged += gMap_OnPositionChanged;

            // The map is placed in the WindowsFormsHost and shared with the view model, which
            // keeps the same control for later use.
            GMapHost.Child = gMap;
            _GatVM.GMap = gMap;

            // With no record position, GetPositionFromData yields (0, 0), so the map opens at
            // latitude 0, longitude 0 with a marker there.
            PointLatLng position = GetPositionFromData();
            ShowPositionOnMap(position);
            this.gMap.Position = position;
        }

        private void GatorView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A data context of another type is ignored and leaves _GatVM and its subscription
            // unchanged.
            if (e.NewValue is IDataViewModel)
            {
                this._GatVM = e.NewValue as IDataViewModel;
                this._GatVM.RecordDataChanged += new RecordDataEventHandler(_GatVM_DataChanged);
                
            }
        }        

        /// <summary>
        /// The old record's handler is detached first. Without that, a record that is no longer
        /// shown could still move the map. The map is then redrawn for the new record.
        /// </summary>
        private void _GatVM_DataChanged(object sender, RecordDataEventArgs args)
        {
            if (this._GatVM != null && (this._GatVM as GATORDataViewModel).DataModel != null)
            {
                if (args.OldValue != null)
                {
                    args.OldValue.GMapPositionChanged -= GatorData_GMapPositionChanged;
                }
                if (args.NewValue != null)
                {
                    args.NewValue.GMapPositionChanged += GatorData_GMapPositionChanged;
                }
                // FillDetails raises this on a worker task, and the map and the zoom text belong to
                // the UI thread. A view not loaded (no map yet, or one left from another kind) leaves
                // the drawing to its Loaded.
                this.Dispatcher.Invoke(new Action(() => { if (this.IsLoaded) { InitLocation(); } }));
            }
        }

        private void mapPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A cleared (null) context leaves the map as it is.
            if (e.NewValue != null)
            {
                InitLocation();
            }
        }

        /// <summary>
        /// Raised by the current record, subscribed in _GatVM_DataChanged, whenever its map
        /// position changes.
        /// </summary>
        private void GatorData_GMapPositionChanged(object sender, EventArgs e)
        {
            InitLocation();
        }

        private void InitLocation()
        {
            if (!(_GatVM is GATORDataViewModel))
            {
                return;
            }
            if ((_GatVM as GATORDataViewModel).DataModel == null)
            {
                return;
            }
            if (!Helpers.IsInternetAvailable())
            {
                this.gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            else
            {
                this.gMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            // Removing old overlays first keeps a single marker; each ShowPositionOnMap call adds
            // a new overlay.
            this.gMap.Overlays.Clear();
            this.gMap.Zoom = GATORDataView.GMAP_DEFAULT_ZOOM;
            // Without a position the map stays empty at the default zoom, with the previous marker
            // already removed.
            if ((_GatVM as GATORDataViewModel).DataModel.MapPosition != null)
            {
                PointLatLng position = GetPositionFromData();
                ShowPositionOnMap(position);
            }
        }

        private void ShowPositionOnMap(PointLatLng p)
        {
            try
            {
                // Position is set here and again in finally, so even if loading the marker image
                // throws, the map is centered on p before the exception leaves.
                this.gMap.Position = p;
                GMapOverlay top = new GMapOverlay("OverL");
                
                // The marker image is read from the application's packed resources and converted
                // to a GDI+ Bitmap on every redraw.
                Bitmap gMapMarkerBitmap = Helpers.BitmapImageToBitmap(new BitmapImage(new Uri("pack://application:,,,/Images/Markers/GMapMarker.png")));
                
                top.Markers.Add(new GMarkerGoogle(p, gMapMarkerBitmap));
                this.gMap.Overlays.Add(top);
                this.gMap.Visible = true;

                // The zoom is shown with one decimal, so a zoom of 15 reads "15.0x".
                this.txGMapZoom.Text = this.gMap.Zoom.ToString("0.0") + "x";
            }
            finally 
            {
                this.gMap.Position = p;
            }
        }

        // 双击放大
        void gMap_DoubleClick(object sender, EventArgs e)
        {
            GMapControl map = (GMapControl)sender;

            // Each double-click adds one zoom level, for example 15 to 16, which raises
            // OnMapZoomChanged.
            map.Zoom = map.Zoom + 1;
        }

        // 保险起见，单击右键缩小
        void gMap_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GMapControl map = (GMapControl)sender;

            // Only the right button zooms out; other buttons do nothing here.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                map.Zoom = map.Zoom - 1;
            }
        }

        private void gMap_OnMapZoomChanged()
        {
            // This keeps the label in step with every zoom source: double-click, right-click,
            // mouse wheel and the reset button.
            this.txGMapZoom.Text = this.gMap.Zoom.ToString("0.0") + "x";

            // Wheel zoom is anchored on the mouse position, so re-centering afterwards brings the
            // record's marker back to the middle.
            if ((_GatVM as GATORDataViewModel).DataModel.MapPosition != null)
            {
                this.gMap.Position = GetPositionFromData();
            }
        }

        private void gMap_OnPositionChanged(GMap.NET.PointLatLng point)
        {
        }

        private void btnCenterOnMap_Click(object sender, RoutedEventArgs e)
        {
            if ((_GatVM as GATORDataViewModel).DataModel.MapPosition != null)
            {
                // Centers on the record without touching the zoom level.
                this.gMap.Position = GetPositionFromData();
            }
        }

        private void btnResetGMapView_Click(object sender, RoutedEventArgs e)
        {
            // The zoom is set before the position; if it changes, OnMapZoomChanged also updates
            // the label and re-centers.
            this.gMap.Zoom = GATORDataView.GMAP_DEFAULT_ZOOM;
            if ((_GatVM as GATORDataViewModel).DataModel.MapPosition != null)
            {
                this.gMap.Position = GetPositionFromData();
            }
        }

        private PointLatLng GetPositionFromData()
        {
            // (0, 0) is returned when the record has no map position.
            PointLatLng position = new PointLatLng(0, 0);
            GATORDataViewModel viewModel = _GatVM as GATORDataViewModel;
            if (viewModel.DataModel.MapPosition != null)
            {
                // Latitude and longitude are read from the record's MapPosition at the time of the
                // call, so repeated calls follow the record's current position.
                position = new PointLatLng(viewModel.DataModel.MapPosition.Latitude, viewModel.DataModel.MapPosition.Longitude);
            }
            return position;
        }
    }
}
