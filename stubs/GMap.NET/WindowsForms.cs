// Stand-in for GMap.NET.WindowsForms (the library is not served here). No tiles can be had, so the
// control is a plain WinForms control that keeps its overlays and markers and draws each marker at
// the point its latitude/longitude takes on a Web Mercator map around the current centre and zoom;
// DrawToBitmap therefore gives a real picture of the markers. Dragging, the mouse wheel and marker
// clicks move, zoom and report as the callers expect.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    public delegate void MarkerClick(GMapMarker item, EventArgs e);

    public class GMapOverlay
    {
        public GMapOverlay(string id)
        {
            Id = id;
            Markers.CollectionChanged += (s, e) => Control?.Invalidate();
        }

        public string Id { get; set; }
        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
        public GMapControl Control { get; internal set; }
    }

    public abstract class GMapMarker
    {
        protected GMapMarker(PointLatLng pos) { Position = pos; }

        public PointLatLng Position { get; set; }
        public object Tag { get; set; }
        public GMapToolTip ToolTip { get; set; }
        public string ToolTipText { get; set; }
        /// <summary>Where the marker was last drawn, in control pixels.</summary>
        public Rectangle LocalArea { get; internal set; }

        public abstract Size Size { get; }
        /// <summary>Offset of the image from the marker's point (the point is the image's tip).</summary>
        public virtual Point Offset { get { return new Point(-Size.Width / 2, -Size.Height); } }

        public abstract void OnRender(Graphics g);
    }

    public class GMapToolTip
    {
        public GMapToolTip(GMapMarker marker) { Marker = marker; }

        public GMapMarker Marker { get; }

        /// <summary>Draws the marker's ToolTipText in a box beside the marker.</summary>
        public virtual void OnRender(Graphics g)
        {
            if (String.IsNullOrEmpty(Marker.ToolTipText)) { return; }
            using (var font = new Font(FontFamily.GenericSansSerif, 8f))
            {
                SizeF size = g.MeasureString(Marker.ToolTipText, font);
                var box = new RectangleF(Marker.LocalArea.Right + 4, Marker.LocalArea.Top, size.Width + 6, size.Height + 4);
                g.FillRectangle(Brushes.WhiteSmoke, box);
                g.DrawRectangle(Pens.DimGray, box.X, box.Y, box.Width, box.Height);
                g.DrawString(Marker.ToolTipText, font, Brushes.Black, box.X + 3, box.Y + 2);
            }
        }
    }

    public class GMapControl : UserControl
    {
        private const double MAX_LAT = 85.05112878;
        private double _Zoom;
        private PointLatLng _Position;
        private Point? _DragStart;
        private GMapMarker _Hovered;

        public GMapControl()
        {
            DoubleBuffered = true;
            Overlays.CollectionChanged += (s, e) =>
            {
                foreach (var o in Overlays) { o.Control = this; }
                Invalidate();
            };
        }

        public event MapZoomChanged OnMapZoomChanged;
        public event PositionChanged OnPositionChanged;
        public event MarkerClick OnMarkerClick;

        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();
        public GMaps Manager { get; } = new GMaps();
        /// <summary>
        /// Never asked for anything in this stub, whereas the library loads and draws this
        /// provider's tiles under the markers.
        /// </summary>
        public GMapProvider MapProvider { get; set; }
        /// <summary>
        /// Stored but never read when drawing in this stub; the library rotates the map by this
        /// bearing.
        /// </summary>
        public float Bearing { get; set; }
        public bool CanDragMap { get; set; } = true;
        public MouseButtons DragButton { get; set; } = MouseButtons.Right;
        /// <summary>
        /// GrayScaleMode and NegativeMode are only stored here; the library uses them to render its
        /// tiles in grey or inverted colours, and this control draws no tiles.
        /// </summary>
        public bool GrayScaleMode { get; set; }
        public bool NegativeMode { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public bool MarkersEnabled { get; set; } = true;
        public bool PolygonsEnabled { get; set; } = true;
        public bool RoutesEnabled { get; set; } = true;
        public int RetryLoadTile { get; set; }
        public bool ShowTileGridLines { get; set; }
        public bool ShowCenter { get; set; } = true;
        public MouseWheelZoomType MouseWheelZoomType { get; set; } = MouseWheelZoomType.MousePositionAndCenter;
        public int MinZoom { get; set; } = 2;
        public int MaxZoom { get; set; } = 17;

        public double Zoom
        {
            get { return _Zoom; }
            set
            {
                double zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (zoom == _Zoom) { return; }
                _Zoom = zoom;
                Invalidate();
                OnMapZoomChanged?.Invoke();
            }
        }

        public PointLatLng Position
        {
            get { return _Position; }
            set
            {
                _Position = new PointLatLng(Math.Max(-MAX_LAT, Math.Min(MAX_LAT, value.Lat)), value.Lng);
                Invalidate();
                OnPositionChanged?.Invoke(_Position);
            }
        }

        /// <summary>
        /// Centres the map on the markers of the overlay with this id and takes the largest zoom at
        /// which all of them fit. False when that overlay has no markers.
        /// </summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            var markers = Overlays.Where(o => overlayId == null || o.Id == overlayId).SelectMany(o => o.Markers).ToList();
            if (markers.Count == 0) { return false; }

            double north = markers.Max(m => m.Position.Lat), south = markers.Min(m => m.Position.Lat);
            double east = markers.Max(m => m.Position.Lng), west = markers.Min(m => m.Position.Lng);
            int zoom = MaxZoom;
            for (; zoom > MinZoom; zoom--)
            {
                PointF nw = ToWorldPixel(new PointLatLng(north, west), zoom), se = ToWorldPixel(new PointLatLng(south, east), zoom);
                if (se.X - nw.X <= Width && se.Y - nw.Y <= Height) { break; }
            }
            Zoom = zoom;
            Position = new PointLatLng((north + south) / 2, (east + west) / 2);
            return true;
        }

        /// <summary>Pixel of a point on the whole Web Mercator world map at a zoom (256 px tiles).</summary>
        private static PointF ToWorldPixel(PointLatLng p, double zoom)
        {
            double size = 256 * Math.Pow(2, zoom);
            double lat = Math.Max(-MAX_LAT, Math.Min(MAX_LAT, p.Lat)) * Math.PI / 180;
            double x = (p.Lng + 180) / 360 * size;
            double y = (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * size;
            return new PointF((float)x, (float)y);
        }

        private PointLatLng FromLocalToLatLng(int x, int y)
        {
            double size = 256 * Math.Pow(2, Zoom);
            PointF centre = ToWorldPixel(Position, Zoom);
            double wx = centre.X + x - Width / 2.0, wy = centre.Y + y - Height / 2.0;
            double lng = wx / size * 360 - 180;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * wy / size))) * 180 / Math.PI;
            return new PointLatLng(lat, lng);
        }

        private Point FromLatLngToLocal(PointLatLng p)
        {
            PointF world = ToWorldPixel(p, Zoom), centre = ToWorldPixel(Position, Zoom);
            return new Point((int)Math.Round(world.X - centre.X + Width / 2.0), (int)Math.Round(world.Y - centre.Y + Height / 2.0));
        }

        /// <summary>
        /// Paints only the markers, the hovered marker's tooltip and the centre cross, over a blank
        /// background; the library also paints tiles, routes and polygons, so PolygonsEnabled and
        /// RoutesEnabled change nothing here.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (MarkersEnabled)
            {
                foreach (var marker in Overlays.SelectMany(o => o.Markers))
                {
                    Point local = FromLatLngToLocal(marker.Position);
                    marker.LocalArea = new Rectangle(local.X + marker.Offset.X, local.Y + marker.Offset.Y, marker.Size.Width, marker.Size.Height);
                    marker.OnRender(e.Graphics);
                }
                if (_Hovered != null && _Hovered.ToolTip != null) { _Hovered.ToolTip.OnRender(e.Graphics); }
            }
            if (ShowCenter)
            {
                int cx = Width / 2, cy = Height / 2;
                e.Graphics.DrawLine(Pens.Red, cx - 5, cy, cx + 5, cy);
                e.Graphics.DrawLine(Pens.Red, cx, cy - 5, cx, cy + 5);
            }
        }

        private GMapMarker MarkerAt(Point p)
        {
            return Overlays.SelectMany(o => o.Markers).LastOrDefault(m => m.LocalArea.Contains(p));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanDragMap && e.Button == DragButton) { _DragStart = e.Location; }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_DragStart.HasValue)
            {
                Point start = _DragStart.Value;
                _DragStart = e.Location;
                Position = FromLocalToLatLng(Width / 2 - (e.X - start.X), Height / 2 - (e.Y - start.Y));
            }
            GMapMarker hovered = MarkersEnabled ? MarkerAt(e.Location) : null;
            if (hovered != _Hovered) { _Hovered = hovered; Invalidate(); }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _DragStart = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            GMapMarker marker = MarkersEnabled ? MarkerAt(e.Location) : null;
            if (marker != null) { OnMarkerClick?.Invoke(marker, e); }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Both mouse-position modes re-centre on the pointer in this stub, whereas in the
            // library MousePositionWithoutCenter zooms about the pointer but leaves the view
            // uncentred.
            if (MouseWheelZoomType != MouseWheelZoomType.ViewCenter) { Position = FromLocalToLatLng(e.X, e.Y); }
            Zoom += e.Delta > 0 ? 1 : -1;
        }
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>A marker drawn as the given image with its bottom centre on the point.</summary>
    public class GMarkerGoogle : GMapMarker
    {
        private readonly Bitmap _Bitmap;

        public GMarkerGoogle(PointLatLng p, Bitmap bitmap) : base(p) { _Bitmap = bitmap; }

        public override Size Size { get { return _Bitmap != null ? _Bitmap.Size : new Size(16, 16); } }

        public override void OnRender(Graphics g)
        {
            if (_Bitmap != null) { g.DrawImage(_Bitmap, LocalArea); }
            else { g.FillEllipse(Brushes.Red, LocalArea); }
        }
    }
}
