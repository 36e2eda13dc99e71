/*
 * Plots a collection of time series as dots joined by lines, giving each series its own Y axis and
 * scrollable canvas while all series share one X axis. Replacing Series queues a redraw on a 250
 * ms dispatcher timer. RedrawScreen then rebuilds the grid columns, the axes and the canvases, and
 * records each series's parts in _SerieLookup. The mouse handlers and the zoom methods look those
 * parts up there, so they draw nothing until the first RedrawScreen has filled it. Moving the
 * mouse hit-tests the canvases, moves a crosshair onto a nearby point and fills CurrentTimeSlice
 * and Statistics. A left-button drag, the zoom buttons, Ctrl+wheel and right-click change the Y
 * zoom of the selected series, or of every series when none is selected.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using FendaNor.Common;
using System.Windows.Threading;

namespace FendaNor.Controls
{
    /// <summary>
    /// Interaction logic for LineGraph.xaml
    /// </summary>
    public partial class LineGraph : UserControl
    {
        #region Events
        /// <summary>
        /// Raised by the full-screen button just before a delayed redraw is queued; the control
        /// itself changes no window state.
        /// </summary>
        public event EventHandler OnFullScreen;
        /// <summary>
        /// Raised at the end of ZoomInAllSelected, whether or not any axis actually changed its
        /// zoom.
        /// </summary>
        public event EventHandler OnZoomIn;
        /// <summary>
        /// Raised at the end of ZoomOutAllSelected, even when every axis was already at its
        /// MinZoom.
        /// </summary>
        public event EventHandler OnZoomOut;
        /// <summary>
        /// Raised at the end of ZoomReset, including the SizeChanged path and the case where
        /// _SerieLookup is still empty.
        /// </summary>
        public event EventHandler OnZoomReset;
        #endregion

        #region Dependency Properties
        /// <summary>
        /// The change callback fires only when a different collection instance is assigned. Adding
        /// items to the same ObservableCollection does not reach SeriesChangedHandler and so
        /// triggers no redraw.
        /// </summary>
        public static readonly DependencyProperty SeriesProperty =
                DependencyProperty.Register("Series",
                                             typeof(ObservableCollection<TimeSeries>),
                                             typeof(LineGraph),
                                             new FrameworkPropertyMetadata(SeriesChangedHandler));


        /// <summary>
        /// Clears the text outputs, refreshes the button states and queues a full redraw. The
        /// redraw runs later on the timer, so several replacements in quick succession end in a
        /// single RedrawScreen.
        /// </summary>
        private static void SeriesChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as LineGraph;

            if (control == null)
                return;

            // This is true for a null or a non-empty collection. Assigning an empty collection
            // keeps the previous time-slice and statistics text.
            if (control.Series == null || (control.Series != null && control.Series.Count > 0))
            {
                control.CurrentTimeSlice = "";
                control.Statistics = "";
            }

            control.UpdateButtonState();

            // Passes reset = true through the refresh queue; the actual rebuild happens in
            // RefreshProc on the next tick.
            control.RefreshDelayed(true);
            control.ShowStatistics(null);
            // Public flag that is set on every Series replacement; nothing in this control resets
            // it.
            control.IsDataSeriesChanged = true;
        }

        public ObservableCollection<TimeSeries> Series
        {
            get { return (ObservableCollection<TimeSeries>)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }


        /// <summary>
        /// Used by GetLine as the Width of every Line element; the default is 200.
        /// </summary>
        public static readonly DependencyProperty SurfaceWidthProperty =
            DependencyProperty.Register("SurfaceWidth",
                                         typeof(double),
                                         typeof(LineGraph),
                                         new FrameworkPropertyMetadata(200D));

        public double SurfaceWidth
        {
            get { return (double)GetValue(SurfaceWidthProperty); }
            set { SetValue(SurfaceWidthProperty, value); }
        }
      

        /// <summary>
        /// GetLine multiplies this by 80 to get each Line's Height, so the default 200 gives 16000.
        /// </summary>
        public static readonly DependencyProperty SurfaceHeightProperty =
            DependencyProperty.Register("SurfaceHeight",
                                         typeof(double),
                                         typeof(LineGraph),
                                         new FrameworkPropertyMetadata(200D));

        public double SurfaceHeight
        {
            get { return (double)GetValue(SurfaceHeightProperty); }
            set { SetValue(SurfaceHeightProperty, value); }
        }


        public static readonly DependencyProperty CrossColorProperty =
           DependencyProperty.Register("CrossColor",
                                        typeof(Color),
                                        typeof(LineGraph),
                                        new FrameworkPropertyMetadata(Colors.Black));

        public Color CrossColor
        {
            get { return (Color)GetValue(CrossColorProperty); }
            set { SetValue(CrossColorProperty, value); }
        }


        public static readonly DependencyProperty CurrentPointProperty =
            DependencyProperty.Register("CurrentPoint",
                                         typeof(Point),
                                         typeof(LineGraph),
                                         new FrameworkPropertyMetadata(new Point(0D, 0D)));

        /// <summary>
        /// The setter also rewrites CurrentPointText. Only assignments through this CLR wrapper do
        /// that; a binding or a direct SetValue on CurrentPointProperty leaves the text stale.
        /// </summary>
        public Point CurrentPoint
        {
            get { return (Point)GetValue(CurrentPointProperty); }
            set
            {
                SetValue(CurrentPointProperty, value);

                // The units are fixed labels and do not follow XAxisUnit. For example, the point
                // (12.5, 3) gives "(12.5 s, 3 V)".
                CurrentPointText = string.Format("({0} s, {1} V)", value.X, value.Y);

            }
        }

        public static readonly DependencyProperty CurrentPointTextProperty =
            DependencyProperty.Register("CurrentPointText",
                                         typeof(string),
                                         typeof(LineGraph),
                                         new FrameworkPropertyMetadata(""));

        public string CurrentPointText
        {
            get { return (string)GetValue(CurrentPointTextProperty); }
            set { SetValue(CurrentPointTextProperty, value); }
        }

        /// <summary>
        /// Read only by the Duration line of Statistics; the Time line of CurrentTimeSlice uses
        /// xAxis.Unit instead.
        /// </summary>
        public static readonly DependencyProperty XAxisUnitProperty =
            DependencyProperty.Register("XAxisUnit",
                typeof(string),
                typeof(LineGraph),
                new FrameworkPropertyMetadata("")
                    );

        public string XAxisUnit
        {
            get { return (string)GetValue(XAxisUnitProperty); }
            set { SetValue(XAxisUnitProperty, value); }
        }

        /// <summary>
        /// Holds the Min, Max, Avg and Duration lines for the selected series, or for the first
        /// series, as built by ShowStatistics.
        /// </summary>
        public static readonly DependencyProperty StatisticsProperty =
            DependencyProperty.Register("Statistics",
                typeof(string),
                typeof(LineGraph),
                new FrameworkPropertyMetadata("")
                    );

        public string Statistics
        {
            get { return (string)GetValue(StatisticsProperty); }
            set { SetValue(StatisticsProperty, value); }
        }

        /// <summary>
        /// Holds one Time line followed by one value line per series that has a point at the
        /// hovered timestamp.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeSliceProperty =
            DependencyProperty.Register("CurrentTimeSlice",
                typeof(string),
                typeof(LineGraph),
                new FrameworkPropertyMetadata("")
            );

        public string CurrentTimeSlice
        {
            get { return (string)GetValue(CurrentTimeSliceProperty); }
            set { SetValue(CurrentTimeSliceProperty, value); }
        }

        public static readonly DependencyProperty CanFullScreenProperty =
            DependencyProperty.Register("CanFullScreen",
                typeof(bool),
                typeof(LineGraph),
                new FrameworkPropertyMetadata(true)
                    );

        public bool CanFullScreen
        {
            get { return (bool)GetValue(CanFullScreenProperty); }
            set { SetValue(CanFullScreenProperty, value); }
        }

        public static readonly DependencyProperty CanZoomInProperty =
            DependencyProperty.Register("CanZoomIn",
                typeof(bool),
                typeof(LineGraph),
                new FrameworkPropertyMetadata(true)
                    );

        public bool CanZoomIn
        {
            get { return (bool)GetValue(CanZoomInProperty); }
            set { SetValue(CanZoomInProperty, value); }
        }

        public static readonly DependencyProperty CanZoomOutProperty =
            DependencyProperty.Register("CanZoomOut",
                typeof(bool),
                typeof(LineGraph),
                new FrameworkPropertyMetadata(true)
            );

        public bool CanZoomOut
        {
            get { return (bool)GetValue(CanZoomOutProperty); }
            set { SetValue(CanZoomOutProperty, value); }
        }

        /// <summary>
        /// RedrawScreen overwrites this on every rebuild, using the smallest X over all points, or
        /// 0 when Series is null.
        /// </summary>
        public static readonly DependencyProperty MinXProperty =
            DependencyProperty.Register("MinX",
                typeof(double),
                typeof(LineGraph),
                new FrameworkPropertyMetadata(0d)
                    );

        public double MinX
        {
            get { return (double)GetValue(MinXProperty); }
            set { SetValue(MinXProperty, value); }
        }

        /// <summary>
        /// RedrawScreen sets this to the first series's ActualWeldingTime, or to 10 when Series is
        /// null. The zoom methods divide the X axis width by MaxX − MinX.
        /// </summary>
        public static readonly DependencyProperty MaxXProperty =
           DependencyProperty.Register("MaxX",
               typeof(double),
               typeof(LineGraph),
               new FrameworkPropertyMetadata(100d)
                   );

        public double MaxX
        {
            get { return (double)GetValue(MaxXProperty); }
            set { SetValue(MaxXProperty, value); }
        }

        public static readonly DependencyProperty MissingDataTextProperty =
            DependencyProperty.Register("MissingDataText",
            typeof(string),
            typeof(LineGraph),
            new FrameworkPropertyMetadata("No data to show")
                );

        public string MissingDataText
        {
            get { return (string)GetValue(MissingDataTextProperty); }
            set { SetValue(MissingDataTextProperty, value); }
        }

        /// <summary>
        /// translation function for missing labels.
        /// The function receives the label as input and must return a corresponding translation based on the configured supported language 
        /// </summary>
        public static readonly DependencyProperty TranslatorProperty =
        DependencyProperty.Register("Translator",
        typeof(LabelsProvider),
        typeof(LineGraph),
        new FrameworkPropertyMetadata(new LabelsProvider(),
                                      TranslatorChangedHandler)
            );

        /// <summary>
        /// Runs only when a different LabelsProvider instance is assigned; the default instance
        /// lives in the metadata and is shared by every LineGraph that never sets one.
        /// </summary>
        private static void TranslatorChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as LineGraph;

            if (control == null)
                return;

            control.ShowStatistics(null);
        }

        public LabelsProvider Translator
        {
            get { return (LabelsProvider)GetValue(TranslatorProperty); }
            set { SetValue(TranslatorProperty, value); }
        }
        #endregion

        /// <summary>
        /// Drives the refresh queue. Each tick stops it, and it is restarted only while requests
        /// remain.
        /// </summary>
        private DispatcherTimer _dtRefreshDelayed;
        /// <summary>
        /// Nothing in this class changes it from 1, so RescalePointByZoomFactor returns positions
        /// unchanged.
        /// </summary>
        private double _Zoom = 1D;

        /// <summary>
        /// True between a left-button press and its release on a series canvas; MouseMove resizes
        /// the zoom rectangle only while it is set.
        /// </summary>
        private bool _IsMouseDown;
        /// <summary>
        /// The anchor corner of the zoom rectangle, taken at button-down in PlotPanel coordinates.
        /// </summary>
        private Point _StartPos;

        private Style _PointStyle;
        private Style _PlotCanvasStyle;

        /// <summary>
        /// One entry per drawn series, rebuilt from scratch by each RedrawScreen. Entries are found
        /// by comparing Serie with ==, so the lookup needs the same TimeSeries objects that are in
        /// Series.
        /// </summary>
        private List<PlotSerie> _SerieLookup = new List<PlotSerie>();

        /// <summary>
        /// Kept in step with resetQueue: index i of both lists belongs to the same RefreshDelayed
        /// call. Both lists are only touched inside RefreshQueueLock.
        /// </summary>
        private List<NoParamDelegate> refreshQueue = new List<NoParamDelegate>();
        private List<bool> resetQueue = new List<bool>();
        private readonly object RefreshQueueLock = new object();
        private delegate void NoParamDelegate();

        public bool IsDataSeriesChanged;

        /// <summary>
        /// Filled by MyHitTestResult during VisualTreeHelper.HitTest and cleared before each series
        /// is tested.
        /// </summary>
        List<DependencyObject> hitResultsList = new List<DependencyObject>();

        public LineGraph()
        {
            // Must run first: the named elements and the Resources read below exist only after the
            // XAML is loaded.
            InitializeComponent();

            // Both styles are looked up once here and then applied to every ellipse and canvas
            // created later.
            _PointStyle = (Style)this.Resources["PointStyle"];
            _PlotCanvasStyle = (Style)this.Resources["PlotCanvasStyle"];

            _dtRefreshDelayed = new DispatcherTimer();
            // A 250 ms delay, so bursts of RefreshDelayed calls end in one redraw.
            _dtRefreshDelayed.Interval = new TimeSpan(0, 0, 0, 0, 250);
            _dtRefreshDelayed.Tick += new EventHandler(_dtRefresh_Tick);

            this.SizeChanged += new SizeChangedEventHandler(LineGraph_SizeChanged);
            PlotPanel.MouseLeave += new MouseEventHandler(PlotPanel_MouseLeave);
            this.Loaded += new RoutedEventHandler(LineGraph_Loaded);
        }

        /// <summary>
        /// Waits for Loaded because ActualWidth and ActualHeight are 0 before layout, which would
        /// put the crosshair at the origin.
        /// </summary>
        private void LineGraph_Loaded(object sender, RoutedEventArgs e)
        {
            CenterCrossToViewport();
            UpdateButtonState();
        }

        /// <summary>
        /// Redraws the selected series at the new width but passes true, so their Y zoom and tick
        /// density are kept.
        /// </summary>
        private void LineGraph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ZoomReset(true);
        }

        /// <summary>
        /// Queues one redraw request and (re)starts the timer. The reset value is stored with the
        /// request.
        /// </summary>
        public void RefreshDelayed(bool reset)
        {
            lock (RefreshQueueLock)
            {
                refreshQueue.Add(RefreshProc);
                resetQueue.Add(reset);
                _dtRefreshDelayed.Start();
            }
        }
        /// <summary>
        /// Runs only the newest queued request and drops the older ones. For example, with three
        /// queued calls lastIndex is 2; Skip(2) leaves only the last, removing it empties the list,
        /// and RedrawScreen runs once.
        /// </summary>
        private void _dtRefresh_Tick(object sender, EventArgs e)
        {
            // Stopped before the redraw so the timer cannot fire again while a slow rebuild is
            // running.
            _dtRefreshDelayed.Stop();
            lock (RefreshQueueLock)
            {
                // The queue is never empty here, because the timer is started only after an Add or
                // while Any() is true; an empty queue would make the index −1 and throw.
                var lastIndex = refreshQueue.Count - 1;
                var proc = refreshQueue[lastIndex];
                var reset = resetQueue[lastIndex];
                
                if (proc != null)
                {
                    refreshQueue = refreshQueue.Skip(lastIndex).ToList();
                    refreshQueue.Remove(proc);

                    resetQueue = resetQueue.Skip(lastIndex).ToList();
                    // Mirrors the two refreshQueue lines so both lists stay the same length.
                    resetQueue.RemoveAt(0);

                    // Runs while the lock is held. C# locks are re-entrant on the same thread, so
                    // a RefreshDelayed call made during the redraw can still enqueue, and is
                    // picked up below.
                    proc();

                    // Requests added during proc() get their own tick.
                    if (refreshQueue.Any())
                    {
                        _dtRefreshDelayed.Start();
                        return;
                    }

                    _dtRefreshDelayed.Stop();
                }
            }
        }
        private void RefreshProc()
        {
            RedrawScreen();
        }

        /// <summary>
        /// When the pointer leaves, the crosshair returns to the middle of the plot area.
        /// </summary>
        private void PlotPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            CenterCrossToViewport();
        }

        /// <summary>
        /// Attached to every series canvas by CreatePlotPanel. The position is measured against
        /// PlotPanel so that all canvases share one coordinate space.
        /// </summary>
        private void PlotPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _IsMouseDown = true;
            // _Zoom is 1, so this equals the raw press position; UpdateZoomSelectorArea measures
            // the rectangle from this anchor.
            _StartPos = RescalePointByZoomFactor(e.GetPosition(PlotPanel));
            Canvas.SetTop(horCross, _StartPos.Y);
            Canvas.SetLeft(vertCross, _StartPos.X);

            CurrentPoint = _StartPos;

            zoomSelector.Visibility = Visibility.Visible;
            // Mouse input goes to zoomSelector until the button-up handler releases it.
            zoomSelector.CaptureMouse();

            Canvas.SetLeft(zoomSelector, _StartPos.X);
            Canvas.SetTop(zoomSelector, _StartPos.Y);

        }

        /// <summary>
        /// Snaps the crosshair to a data point, updates CurrentPoint, resizes the zoom rectangle
        /// while dragging and refreshes the statistics text for the snapped timestamp.
        /// </summary>
        private void PlotPanel_MouseMove(object sender, MouseEventArgs e)
        {

            // Must run first: it lifts the canvas under the pointer above the others and returns
            // the ellipse under the pointer, if any.
            IInputElement hit = ReorderPlotPanelsForTooltip();

            Point pos = e.GetPosition(PlotPanel);

            double? pointInTime = null;

            // This throwaway ellipse is used only to read the Width given by the point style.
            Ellipse point = GetPoint(new DataPoint(), Colors.Transparent);

            // Requiring a positive axis range avoids dividing by zero when computing scale.
            if (Series != null && xAxis.Max - xAxis.Min > 0)
            {
                // Pixels per X unit. For example, width 600 and range 0 to 30 give 20, so pos.X
                // 100 with a point width of 6 gives ptX = 106 / 20 = 5.3.
                double scale = xAxis.ActualWidth / (xAxis.Max - xAxis.Min);
                double ptX = xAxis.Min + (pos.X + point.Width) / scale;

                // Only visible series compete for the snap.
                var dp = Series.Where(w => w.IsVisible).ToList();
                Dictionary<DataPoint, TimeSeries> dps = new Dictionary<DataPoint, TimeSeries>();

                foreach (TimeSeries ls in dp)
                {
                    if (ls.DataSource != null)
                    {

                        // Takes the last point at or before ptX; a series with no point that early
                        // adds nothing.
                        DataPoint closestPoint = ls.DataSource.Where(d => d.X <= ptX).OrderByDescending(o => o.X).ToList().FirstOrDefault();

                        if (closestPoint != null)
                        {
                            // Keyed by the DataPoint instance, so if two series share one point
                            // object, the later series wins.
                            dps[closestPoint] = ls;
                        }
                    }
                }

                // Candidates are ordered by the absolute difference between the point's Y value
                // and the pointer's Y coordinate; the smallest wins. An empty dictionary yields a
                // default pair with a null Key.
                var sorted_mouseDistance = dps.OrderBy(o => Math.Abs(o.Key.Y - pos.Y)).ToList();
                KeyValuePair<DataPoint, TimeSeries> closestPoint2 = sorted_mouseDistance.FirstOrDefault();
                bool handledByPoint = false;

                DataPoint selectedDataPoint = closestPoint2.Key;
                // An ellipse under the pointer overrides the distance choice. Its DataContext is
                // the scaled copy made in DrawLineGraphs, so its X is already in pixels.
                if (hit != null)
                {
                    selectedDataPoint = ((hit as FrameworkElement).DataContext as DataPoint);
                    Canvas.SetLeft(vertCross, selectedDataPoint.X);
                    handledByPoint = true;
                }

                if (selectedDataPoint != null)
                {
                    pointInTime = selectedDataPoint.Timestamp;

                    if (!handledByPoint)
                    {
                        // In the distance case the point is still in data units and is converted
                        // with the same scale as above.
                        Canvas.SetLeft(vertCross, ((selectedDataPoint.X - xAxis.Min) * scale));
                    }

                    Canvas.SetTop(horCross, pos.Y);

                    // Finds the canvas of the series chosen by the distance ordering, to align the
                    // horizontal line with its drawn ellipse.
                    PlotSerie s = _SerieLookup.Where(w => w.Serie == closestPoint2.Value).FirstOrDefault();
                    if (s != null)
                    {
                        Canvas container = s.GetPanel();
                        if (container != null)
                        {
                            var ellipses = container.Children.OfType<Ellipse>().ToList();
                            var p = (ellipses.Select(el => el.DataContext as DataPoint).ToList());
                            // The canvas holds scaled copies, not the original DataPoint objects,
                            // so the match is made on Sample, Unit and Timestamp.
                            Ellipse selectedEllipse = ellipses.Where(w => (w.DataContext as DataPoint).Sample == selectedDataPoint.Sample
                                && (w.DataContext as DataPoint).Unit == selectedDataPoint.Unit
                                && (w.DataContext as DataPoint).Timestamp == selectedDataPoint.Timestamp).FirstOrDefault();

                            if (selectedEllipse != null)
                            {
                                // Centres the horizontal line on the ellipse. For example, an
                                // ellipse top of 40, height 6 and line height 2 give 40 + 3 − 1 =
                                // 42.
                                double top = (double)Canvas.GetTop(selectedEllipse) + selectedEllipse.Height / 2 - horCross.Height / 2;
                                // Positions past the plot area's height are skipped, leaving the
                                // line at the pointer's Y.
                                if (top < PlotArea.ActualHeight)
                                {
                                    Canvas.SetTop(horCross, top);
                                }
                            }

                        }
                    }

                }
            }


            // Set after the snapping, so ReorderPlotPanelsForTooltip on the next move sees this
            // position.
            CurrentPoint = pos;

            if (_IsMouseDown)
            {
                Point currentPoint = RescalePointByZoomFactor(e.GetPosition(PlotPanel));
                Rect rectSelection = new Rect(_StartPos, currentPoint);

                UpdateZoomSelectorArea(currentPoint);
            }
            else
            {
                // When not dragging, PlotPanel is pushed behind the series canvases so they
                // receive the mouse.
                Panel.SetZIndex(PlotPanel, -1);
            }

            // Passes null when nothing was snapped; ShowStatistics then leaves both texts as they
            // are.
            ShowStatistics(pointInTime);
        }

        /// <summary>
        /// For each series canvas, hit-tests at the position last stored in CurrentPoint, shifted
        /// by that canvas's scroll position. It outlines an ellipse found there in lime and raises
        /// the first canvas with an ellipse under the point above the rest.
        /// </summary>
        private IInputElement ReorderPlotPanelsForTooltip()
        {
            IInputElement hit = null;

            foreach (PlotSerie ps in _SerieLookup)
            {
                Canvas c = (Canvas)ps.ScrollPanel.Content;
                hitResultsList.Clear();
                // Adds the distance between the scroll offset and the bottom of the scroll range.
                // For example, ScrollableHeight 300 and VerticalOffset 100 add 200 to Y.
                double offset = ps.ScrollPanel.ScrollableHeight - ps.ScrollPanel.VerticalOffset;
                double scroll = CurrentPoint.Y + offset;
                Point hitTestPoint = new Point(CurrentPoint.X, scroll);

                // Collects every visual under the point at all z levels, through MyHitTestResult.
                VisualTreeHelper.HitTest(c, null, new HitTestResultCallback(MyHitTestResult), new PointHitTestParameters(hitTestPoint));
                // InputHitTest returns only the topmost input element. When a later series also
                // hits an ellipse, that one replaces hit.
                IInputElement p = (ps.ScrollPanel.Content as Canvas).InputHitTest(hitTestPoint);
                if (p != null && (p as System.Windows.Shapes.Ellipse) != null)
                {
                    hit = (p as System.Windows.Shapes.Ellipse);
                    (p as System.Windows.Shapes.Ellipse).Stroke = new SolidColorBrush(System.Windows.Media.Colors.Lime);
                }

                if (hitResultsList.Count > 0)
                {
                    // With three series the viewers get z-indexes 1, 2 and 3, the hit viewer then
                    // gets 5 and PlotPanel 0; the break leaves the remaining series untested.
                    var temp = hitResultsList.OfType<Ellipse>().ToList();
                    if(temp.Any())
                    {
                        Ellipse t = (System.Windows.Shapes.Ellipse)temp.FirstOrDefault();
                        var hitChart = GetAncestor<ScrollViewer>(t);

                        var scrolls = _SerieLookup.Select(s => s.ScrollPanel).ToList();
                        int a = 1;
                        foreach (ScrollViewer sv in scrolls)
                        {
                            Panel.SetZIndex(sv, a);
                            a++;
                        }
                        Panel.SetZIndex(hitChart, a + 1);
                        Panel.SetZIndex(PlotPanel, 0);
                        break;
                    }
                }
            }

            return hit;
        }

        /// <summary>
        /// Builds CurrentTimeSlice from every series with a point whose Timestamp equals
        /// pointInTime exactly. It then builds Statistics over all points of the selected series,
        /// or of the first series. A null pointInTime or a null Series changes neither text.
        /// </summary>
        public void ShowStatistics(double? pointInTime)
        {
            if (Series != null && pointInTime != null)
            {
                // The second argument is the fallback text passed to the translator along with the
                // label key.
                string sTime = Translator.GetLabelTranslation("LTime", "Time");

                CurrentTimeSlice = "";
                StringBuilder sb = new StringBuilder();
                int rowCount = 0;
                foreach (TimeSeries s in Series)
                {
                    if (s.DataSource != null)
                    {
                        // Compares doubles for exact equality, so only points that carry the very
                        // same timestamp value are listed.
                        var result = s.DataSource.Where(w => w.Timestamp == (double)pointInTime).OrderBy(o => o.X).ToList();
                        DataPoint closestPoint = (result).FirstOrDefault();

                        if (closestPoint != null)
                        {
                            // Only the first matching series writes the Time header line, and it
                            // uses that series's point timestamp.
                            if (rowCount == 0)
                            {
                                rowCount++;
                                // Uses xAxis.Unit for the time; the Duration line below uses
                                // XAxisUnit.
                                sb.AppendFormat("  " + sTime + ": {0:0.00}{1}" + Environment.NewLine, closestPoint.Timestamp, xAxis.Unit);
                            }

                            sb.AppendFormat("  {0}: {1:0.00}{2}" + Environment.NewLine, s.Description, closestPoint.Y, s.Unit);
                        }
                    }
                }
                CurrentTimeSlice = sb.ToString();

                // A selected series takes precedence; with none selected, the first series in the
                // collection is used.
                TimeSeries sSelected = Series.Where(w => w.IsSelected).FirstOrDefault();
                if (sSelected == null)
                    sSelected = Series.FirstOrDefault();

                sb = new StringBuilder();

                //Translation
                string sMin = Translator.GetLabelTranslation("LMin", "Min");
                string sMax = Translator.GetLabelTranslation("LMax", "Max");
                string sAvg = Translator.GetLabelTranslation("LAvg", "Avg");
                string sDuration = Translator.GetLabelTranslation("LDuration", "Duration");

                if (sSelected != null && sSelected.DataSource != null)
                {
                    TimeSeries s = sSelected;
                    Statistics = "";
                    sb = new StringBuilder();
                    // Min, Max and Average throw InvalidOperationException on an empty DataSource.
                    // For Y values 2, 4 and 9 they give Min 2, Max 9 and Avg 5.
                    double minY = s.DataSource.Min(a => a.Y);
                    sb.AppendLine(string.Format("  " + sMin + ": {0} {1}", minY, s.Unit));

                    double maxY = s.DataSource.Max(a => a.Y);
                    sb.AppendLine(string.Format("  " + sMax + ": {0} {1}", maxY, s.Unit));

                    double avgY = Math.Round(s.DataSource.Average(a => a.Y), 2);

                    sb.AppendLine(string.Format("  " + sAvg + ": {0} {1}", avgY, s.Unit));

                    // avgX holds the largest X minus the smallest X; for X from 0 to 12 the line
                    // reads "Duration: 12.00".
                    double avgX = s.DataSource.Select(a => a.X).Max() - s.DataSource.Select(a => a.X).Min();
                    sb.AppendLine(string.Format("  " + sDuration + ": {0:0.00} {1}", Math.Round(avgX, 2), XAxisUnit));
                    Statistics = sb.ToString();
                }
            }
        }
        /// <summary>
        /// Variant of ShowStatistics that takes a pointer position. It converts X to data units
        /// and, per series, lists the first point at or after that X, with one decimal. A null
        /// position clears CurrentTimeSlice.
        /// </summary>
        public void ShowStatisticsv1(Point? position)
        {
            if (Series != null)
            {
                string sTime = Translator.GetLabelTranslation("LTime", "Time");

                if (position != null)
                {
                    Point p = (Point)position;
                    // Pixels per X unit, as in PlotPanel_MouseMove but without the point-width
                    // offset.
                    double scale = xAxis.ActualWidth / (xAxis.Max - xAxis.Min);
                    double ptX = xAxis.Min + p.X / scale;

                    StringBuilder sb = new StringBuilder();
                    int rowCount = 0;
                    foreach (TimeSeries s in Series)
                    {
                        if (s.DataSource != null)
                        {
                            // Looks forward in X (ptX <= X), where PlotPanel_MouseMove looks
                            // backward.
                            var result = s.DataSource.Where(w => ptX <= w.X).OrderBy(o => o.X);
                            DataPoint closestPoint = (result).ToList().FirstOrDefault();

                            if (closestPoint != null)
                            {
                                if (rowCount == 0)
                                {
                                    rowCount++;
                                    sb.AppendFormat("  " + sTime + ": {0:0.0}{1}" + Environment.NewLine, closestPoint.Timestamp, xAxis.Unit);
                                }

                                sb.AppendFormat("  {0}: {1:0.0}{2}" + Environment.NewLine, s.Description, closestPoint.Y, s.Unit);
                            }
                        }
                    }
                    CurrentTimeSlice = sb.ToString();
                }
                else
                {
                    CurrentTimeSlice = "";
                }

                // The Statistics block is the same as in ShowStatistics and is computed even when
                // position is null.
                TimeSeries sSelected = Series.Where(w => w.IsSelected).FirstOrDefault();
                if (sSelected == null)
                    sSelected = Series.FirstOrDefault();

                StringBuilder sbStats = new StringBuilder();

                //Translation
                string sMin = Translator.GetLabelTranslation("LMin", "Min");
                string sMax = Translator.GetLabelTranslation("LMax", "Max");
                string sAvg = Translator.GetLabelTranslation("LAvg", "Avg");
                string sDuration = Translator.GetLabelTranslation("LDuration", "Duration");

                if (sSelected != null && sSelected.DataSource != null)
                {
                    TimeSeries s = sSelected;
                    Statistics = "";
                    sbStats = new StringBuilder();

                    double minY = s.DataSource.Min(m => m.Y);
                    sbStats.AppendLine(string.Format("  " + sMin + ": {0} {1}", minY, s.Unit));

                    double maxY = s.DataSource.Max(m => m.Y);
                    sbStats.AppendLine(string.Format("  " + sMax + ": {0} {1}", maxY, s.Unit));

                    double avgY = Math.Round((double)s.DataSource.Average(m => m.Y), 2);
                    sbStats.AppendLine(string.Format("  " + sAvg + ": {0} {1}", avgY, s.Unit));

                    double avgX = s.DataSource.Select(a => a.X).Max() - s.DataSource.Select(a => a.X).Min();
                    sbStats.AppendLine(string.Format("  " + sDuration + ": {0:0.00} {1}", Math.Round(avgX, 2), XAxisUnit));
                    Statistics = sbStats.ToString();
                }
            }
        }

        /// <summary>
        /// Ends a drag. If the rectangle has any height, each selected series's Y axis is zoomed by
        /// the axis height divided by the rectangle's height.
        /// </summary>
        private void PlotPanel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _IsMouseDown = false;
            // CurrentPoint gets the raw position; the rectangle uses the rescaled one, which is
            // equal while _Zoom is 1.
            Point currentPointWithoutZoom = e.GetPosition(PlotPanel);
            Point currentPoint = RescalePointByZoomFactor(e.GetPosition(PlotPanel));
            Rect rectSelection = new Rect(_StartPos, currentPoint);

            CurrentPoint = currentPointWithoutZoom;

            UpdateZoomSelectorArea(currentPoint);

            zoomSelector.Visibility = Visibility.Hidden;
            zoomSelector.ReleaseMouseCapture();

            // A click without vertical movement returns here, after only moving the crosshair and
            // hiding the selector; the width is not checked.
            if (rectSelection.Height == 0)
                return;

            var zoomFactorY = 1D;
            var zoomFactorX = 1D;
            List<TimeSeries> selectedSeries = GetAllSelectedSeries();

            if (selectedSeries != null)
            {
                foreach (TimeSeries serie in selectedSeries)
                {

                    PlotSerie ls = _SerieLookup.Where(w => w.Serie == serie).FirstOrDefault();
                    if (ls != null)
                    {
                        YAxisControl axis = ls.YAxis;
                        if (axis != null)
                        {
                            bool redrawPlotArea = false;
                            try
                            {
                                ScrollViewer panelLeft = ls.ScrollPanel;
                                axis.RedrawEnabled = false;
                                // At zoom 1 the view is centred after zooming. When already
                                // zoomed, the current relative scroll position is kept, so an
                                // offset of 150 out of 300 gives 0.5.
                                double offsetPercent = 0.5;
                                if (axis.Zoom > 1)
                                {
                                    offsetPercent = panelLeft.VerticalOffset / panelLeft.ScrollableHeight;
                                }

                                // For example, an axis height of 400 and a selection height of 100
                                // give a factor of 4.
                                double zoomFactor = axis.ActualHeight / rectSelection.Height;

                                // The MinZoom..MaxZoom check applies to this factor, not to the
                                // resulting product.
                                if (axis.MinZoom <= zoomFactor && zoomFactor <= axis.MaxZoom)
                                {
                                    var oldZoom = axis.Zoom;
                                    axis.Zoom *= zoomFactor;
                                    // Scales the extent by the zoom ratio. For example, extent 800
                                    // at zoom 2 going to zoom 4 with viewport 400 gives 1600 − 400
                                    // = 1200, and offsetPercent 0.5 scrolls to 600.
                                    var newScrollableHeight = (panelLeft.ExtentHeight / oldZoom * axis.Zoom) - panelLeft.ViewportHeight;
                                    redrawPlotArea = true;
                                    // Density is the inverse of zoom, so zoom 4 gives 0.25;
                                    // DrawLineGraphs divides Y by it and so stretches the plot by
                                    // the zoom.
                                    axis.TicksDensity = 1 / axis.Zoom;
                                    axis.VerticalOffest = (offsetPercent * newScrollableHeight);
                                    // Stored on the series, but RedrawScreen sets every ZoomY back
                                    // to 1.
                                    serie.ZoomY = axis.Zoom;
                                    serie.TickDensity = axis.TicksDensity;
                                }
                            }
                            finally
                            {
                                // The redraw runs only when the zoom changed.
                                if (redrawPlotArea)
                                {
                                    // zoomFactorY is 1 here, so this is the plain X span. Width
                                    // 600 over 30 units gives 20 pixels per unit.
                                    var totalWidthInSeconds = (this.MaxX - this.MinX) * zoomFactorY;
                                    zoomFactorX = xAxis.ActualWidth / (totalWidthInSeconds);

                                    // Only this series's canvas is emptied before DrawLineGraphs
                                    // redraws the selected series.
                                    ClearPlotArea(ls.ScrollPanel);
                                    DrawLineGraphs(zoomFactorX, zoomFactorY, _SerieLookup);
                                    axis.RedrawEnabled = true;
                                    axis.Refresh();
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Zooms only while a Ctrl key is held. A positive delta zooms in; a zero or negative delta
        /// zooms out. Without Ctrl the event is left alone.
        /// </summary>
        private void PlotArea_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (Math.Sign(e.Delta) == 1)
                {
                    ZoomInAllSelected();
                }
                else
                {
                    ZoomOutAllSelected();
                }
            }
        }

        /// <summary>
        /// Each right-button release takes one zoom-out step on the selected series.
        /// </summary>
        private void PlotArea_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ZoomOutAllSelected();
        }

        /// <summary>
        /// Toggles the clicked legend entry. When anything is selected only the selected series
        /// stay visible. When the last selection is removed all series become visible again. The
        /// sender's DataContext must be a TimeSeries.
        /// </summary>
        private void SerieSelectorMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TimeSeries ls = (sender as Border).DataContext as TimeSeries;
            ls.IsSelected = !ls.IsSelected;

            // The two queries below set IsVisible as a side effect of their select clauses; ToList
            // forces them to run.
            if (Series.All((s) => { return (!s.IsSelected); }))
            {
                (from s in Series
                 select s.IsVisible = true).ToList();
                return;
            }
            (from s in Series
             select s.IsVisible = s.IsSelected).ToList();
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            if (OnFullScreen != null)
            {
                OnFullScreen(this, EventArgs.Empty);
            }

            // Queues a rebuild after the handlers have run.
            RefreshDelayed(true);

        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            ZoomInAllSelected();
        }

        /// <summary>
        /// Raises the Y zoom of each selected series by 0.5 while it is below MaxZoom, keeps the
        /// relative scroll position and redraws. For example, zoom 1 becomes 1.5 with tick density
        /// 1/1.5 ≈ 0.67.
        /// </summary>
        private void ZoomInAllSelected()
        {
            // Stays 1. It serves only as the multiplier of the X span and as the densityX passed
            // to DrawLineGraphs.
            var zoomFactorY = 1D;
            var zoomFactorX = 1D;
            List<TimeSeries> selectedSeries = GetAllSelectedSeries();

            if (selectedSeries != null)
            {
                foreach (TimeSeries serie in selectedSeries)
                {
                    PlotSerie ls = _SerieLookup.Where(w => w.Serie == serie).FirstOrDefault();
                    if (ls != null)
                    {
                        YAxisControl axis = ls.YAxis;
                        if (axis != null)
                        {
                            bool redrawPlotArea = false;
                            try
                            {
                                ScrollViewer panelLeft = ls.ScrollPanel;

                                double offsetPercent = 0.5;
                                // Zoom 1 centres the view, as in the drag zoom.
                                if (axis.Zoom > 1)
                                {
                                    offsetPercent = panelLeft.VerticalOffset / panelLeft.ScrollableHeight;
                                }

                                axis.RedrawEnabled = false;
                                // The check happens before the step, so the result can pass
                                // MaxZoom by less than 0.5.
                                if (axis.Zoom < axis.MaxZoom)
                                {
                                    var oldZoom = axis.Zoom;
                                    axis.Zoom += 0.5;
                                    // Same extent-ratio formula as in
                                    // PlotPanel_PreviewMouseLeftButtonUp.
                                    var newScrollableHeight = (panelLeft.ExtentHeight / oldZoom * axis.Zoom) - panelLeft.ViewportHeight;
                                    redrawPlotArea = true;
                                    axis.TicksDensity = 1 / axis.Zoom;
                                    axis.VerticalOffest = (offsetPercent * newScrollableHeight);
                                    serie.ZoomY = axis.Zoom;
                                    serie.TickDensity = axis.TicksDensity;
                                }
                            }
                            finally
                            {
                                if (redrawPlotArea)
                                {
                                    var totalWidthInSeconds = (this.MaxX - this.MinX) * zoomFactorY;
                                    zoomFactorX = xAxis.ActualWidth / (totalWidthInSeconds);

                                    ClearPlotArea(ls.ScrollPanel);
                                    DrawLineGraphs(zoomFactorX, zoomFactorY, _SerieLookup);
                                    axis.RedrawEnabled = true;
                                    axis.Refresh();
                                }
                            }
                        }
                    }
                }
            }
            if (OnZoomIn != null)
            {
                OnZoomIn(this, EventArgs.Empty);
            }
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            ZoomOutAllSelected();
        }

        /// <summary>
        /// Lowers the Y zoom of each selected series by 0.5 while it is above MinZoom, which
        /// CreateYAxis sets to 1. For example, zoom 2 becomes 1.5.
        /// </summary>
        private void ZoomOutAllSelected()
        {
            List<TimeSeries> selectedSeries = GetAllSelectedSeries();

            if (selectedSeries != null)
            {
                foreach (TimeSeries serie in selectedSeries)
                {
                    // Declared per series here; both stay 1, so the width math matches the zoom-in
                    // path.
                    var zoomFactorY = 1D;
                    var zoomFactorX = 1D;
                    PlotSerie ls = _SerieLookup.Where(w => w.Serie == serie).FirstOrDefault();
                    if (ls != null)
                    {
                        YAxisControl axis = ls.YAxis;
                        if (axis != null)
                        {
                            bool redrawPlotArea = false;
                            try
                            {
                                ScrollViewer panelLeft = ls.ScrollPanel;
                                double offsetPercent = 0.5;
                                if (axis.Zoom > 1)
                                {
                                    offsetPercent = panelLeft.VerticalOffset / panelLeft.ScrollableHeight;
                                }

                                axis.RedrawEnabled = false;
                                // Starting from whole or half steps, this never goes below 1.
                                if (axis.Zoom > axis.MinZoom)
                                {
                                    var oldZoom = axis.Zoom;
                                    axis.Zoom -= 0.5;
                                    var newScrollableHeight = (panelLeft.ExtentHeight / oldZoom * axis.Zoom) - panelLeft.ViewportHeight;
                                    redrawPlotArea = true;
                                    axis.TicksDensity = 1 / axis.Zoom;
                                    axis.RedrawEnabled = false;
                                    axis.VerticalOffest = (offsetPercent * newScrollableHeight);
                                    serie.ZoomY = axis.Zoom;
                                    serie.TickDensity = axis.TicksDensity;
                                }
                            }
                            finally
                            {
                                if (redrawPlotArea)
                                {
                                    // zoomFactorX is still 1 at this point, so this is the plain X
                                    // span.
                                    var totalWidthInSeconds = (this.MaxX - this.MinX) * zoomFactorX;
                                    zoomFactorX = xAxis.ActualWidth / (totalWidthInSeconds);

                                    ClearPlotArea(ls.ScrollPanel);
                                    DrawLineGraphs(zoomFactorX, zoomFactorY, _SerieLookup);
                                    axis.RedrawEnabled = true;
                                    axis.Refresh();
                                }
                            }
                        }
                    }
                }
            }
            if (OnZoomOut != null)
            {
                OnZoomOut(this, EventArgs.Empty);
            }
        }

        private void btnZoomReset_Click(object sender, RoutedEventArgs e)
        {
            ZoomReset(false);
        }

        /// <summary>
        /// Redraws every selected series at the current width. With false, as from the reset
        /// button, zoom and tick density return to 1; with true, as on resize, they are kept.
        /// </summary>
        public void ZoomReset(bool keepZoomAndTicks)
        {
            double zoomFactorX = 1D;
            // Before the first RedrawScreen, _SerieLookup is empty, so nothing is drawn and only
            // OnZoomReset fires.
            List<TimeSeries> selectedSeries = GetAllSelectedSeries();

            if (selectedSeries != null)
            {
                foreach (TimeSeries serie in selectedSeries)
                {
                    PlotSerie ls = _SerieLookup.Where(w => w.Serie == serie).FirstOrDefault();
                    if (ls != null)
                    {
                        YAxisControl axis = ls.YAxis;
                        if (axis != null)
                        {
                            try
                            {
                                axis.RedrawEnabled = false;
                                if (!keepZoomAndTicks)
                                {
                                    axis.Zoom = 1D;
                                    axis.TicksDensity = 1D;
                                }
                                // Scrolls each axis to its PlotHeight.
                                axis.VerticalOffest = axis.PlotHeight;
                            }
                            finally
                            {
                                var totalWidthInSeconds = (this.MaxX - this.MinX) * zoomFactorX;
                                var newZoomFactorX = xAxis.ActualWidth / (totalWidthInSeconds);

                                ClearPlotArea(ls.ScrollPanel);
                                // densityX is 1 here, so points are placed at X × pixels-per-unit.
                                DrawLineGraphs(newZoomFactorX, zoomFactorX, _SerieLookup);
                                axis.RedrawEnabled = true;
                                axis.Refresh();
                            }
                        }
                    }
                }
            }
            if (OnZoomReset != null)
            {
                OnZoomReset(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tears down and rebuilds the Y axes, unit labels, grid columns and series canvases from
        /// Series, then draws every selected series. Any exception inside the rebuild is caught and
        /// discarded.
        /// </summary>
        public void RedrawScreen()
        {
            try
            {
                CenterCrossToViewport();
                UpdateButtonState();

                // Row 0 holds the Y-axis unit labels created by CreateAxisAndPanel.
                foreach (FrameworkElement fe in GraphPanel.Children.Cast<FrameworkElement>().Where(w => Grid.GetRow(w) == 0).ToList())
                {
                    GraphPanel.Children.Remove(fe);
                }

                foreach (YAxisControl ya in GraphPanel.Children.OfType<YAxisControl>().ToList())
                {
                    GraphPanel.Children.Remove(ya);
                }

                // Columns are recreated below, one Auto column per Y axis around a Star column for
                // the plot.
                GraphPanel.ColumnDefinitions.Clear();
                RemoveAllPlotAreas();

                int xPos = 0;

                double zoomX = 1;
                double densityX = 1;
                xAxis.Zoom = zoomX;
                // All ZoomY values return to 1 here, so zoom set earlier by the zoom methods does
                // not survive a rebuild.
                if (Series != null)
                {
                    (from s in Series
                     select s.ZoomY = 1).ToList();

                    // A series with a null DataSource makes SelectMany throw; the catch below
                    // absorbs it and nothing is drawn.
                    var dataPoints = Series.SelectMany(s => s.DataSource).ToList();
                    this.MinX = dataPoints.Count > 0 ? dataPoints.Min(m => m.X) : 0;
                    this.MaxX = dataPoints.Count > 0 ? dataPoints.Max(m => m.X) : 0;

                    if(Series.Count > 0 )
                    {
                        var shortestTimeSerie = Series.FirstOrDefault();
                        if(shortestTimeSerie != null)
                        {
                            // Whenever Series is non-empty, MaxX becomes the first series's
                            // ActualWeldingTime instead of the largest X.
                            this.MaxX = shortestTimeSerie.ActualWeldingTime;
                        }
                    }
                }
                else
                {
                    this.MinX = 0;
                    this.MaxX = 10;
                }

                var totalWidthInSeconds = (this.MaxX - this.MinX) * densityX;
                // Pixels per X unit; 600 pixels over 0 to 30 gives 20. If MaxX equals MinX, the
                // double division yields infinity instead of throwing.
                zoomX = xAxis.ActualWidth / (totalWidthInSeconds);

                if (Series == null)
                {
                    xAxisUnit.HorizontalAlignment = HorizontalAlignment.Right;
                }
                else
                {
                    xAxisUnit.HorizontalAlignment = HorizontalAlignment.Left;
                }

                xAxis.TicksDensity = (int)densityX;

                // With no series, the axes are cleared and the X range is set to 0 to 10;
                // returning here also skips the finally's z-index change.
                if (Series == null)
                    return;

                if (Series != null)
                {
                    foreach (TimeSeries ls in Series.Where(w => w.Location == YAxisLocation.Left).ToList())
                    {
                        // One Auto-width column per left-side axis, in Series order.
                        GraphPanel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                        xPos += 1;
                    }

                    // The Star column that holds the plot area and the X axis sits right after the
                    // left axes.
                    GraphPanel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                    Grid.SetRow(PlotArea, 1);
                    Grid.SetColumn(PlotArea, xPos);

                    Grid.SetRow(xAxis, 2);
                    Grid.SetColumn(xAxis, xPos);
                    Panel.SetZIndex(xAxis, 100);
                    xAxis.TicksDensity = 1;

                    xPos += 1;

                    Grid.SetRow(xAxisUnit, 2);
                    Grid.SetColumn(xAxisUnit, xPos);
                    // The second z-index call leaves xAxis at 101.
                    Panel.SetZIndex(xAxis, 101);
                    xPos += 1;

                    foreach (TimeSeries ls in Series.Where(w => w.Location == YAxisLocation.Right).ToList())
                    {
                        GraphPanel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                        xPos += 1;
                    }
                }

                //Series processing
                _SerieLookup = new List<PlotSerie>();
                // Restarts at column 0 so the axes land in the columns defined above.
                xPos = 0;
                if (Series != null)
                {
                    foreach (TimeSeries ls in Series.Where(w => w.Location == YAxisLocation.Left).ToList())
                    {
                        // ls.ZoomY is 1 here because of the reset at the top.
                        CreateAxisAndPanel(xPos, ls.ZoomY, ls.TickDensity, _SerieLookup, ls);
                        xPos += 1;
                    }
                }

                // Steps past the plot column so the right-side axes start after it.
                xPos += 1; //Skip the plotarea and the x axis

                if (Series != null)
                {
                    foreach (TimeSeries ls in Series.Where(w => w.Location == YAxisLocation.Right).ToList())
                    {
                        CreateAxisAndPanel(xPos, ls.ZoomY, ls.TickDensity, _SerieLookup, ls);
                        xPos += 1;
                    }
                }

                // Must come after _SerieLookup is filled, because DrawLineGraphs finds each canvas
                // through it.
                DrawLineGraphs(zoomX, densityX, _SerieLookup);

            }
            catch (Exception) { }
            finally
            {
                if (Series != null)
                {
                    // Puts PlotPanel above every series canvas until the next mouse move lowers
                    // it.
                    Panel.SetZIndex(PlotPanel, Series.Count + 1);
                }
            }
        }
        /// <summary>
        /// Creates the Y axis, the scroll viewer and canvas, and the unit label for one series, and
        /// registers them in SerieLookup; DrawLineGraphs fills the canvas later.
        /// </summary>
        private void CreateAxisAndPanel(int col, double zoomY, double densityY, List<PlotSerie> SerieLookup, TimeSeries serie)
        {
            YAxisControl toAddAxis = CreateYAxis(zoomY, densityY, serie, col);

            GraphPanel.Children.Add(toAddAxis);

            PlotSerie ps = new PlotSerie();
            ps.ScrollPanel = CreatePlotPanel(toAddAxis);
            ps.Serie = serie;
            ps.YAxis = toAddAxis;

            SerieLookup.Add(ps);

            // A two-way binding between the axis's VerticalOffset and the viewer's attached offset
            // keeps axis and canvas scrolling together.
            Binding b = new Binding();
            b.Source = toAddAxis;
            b.Path = new PropertyPath("VerticalOffset");
            b.Mode = BindingMode.TwoWay;

            ps.ScrollPanel.SetBinding(Util.ScrollViewerBinding.VerticalOffsetProperty, b);
            PlotArea.Children.Add(ps.ScrollPanel);

            TextBlock yAxisUnit = GetYAxisUnitTextBlock(serie);
            GraphPanel.Children.Add(yAxisUnit);
            // Row 0 above the axis, in the same column, holds the unit text.
            Grid.SetRow(yAxisUnit, 0);
            Grid.SetColumn(yAxisUnit, col);
        }

        /// <summary>
        /// Builds an axis in the series colour with MinZoom 1 and the given zoom and density,
        /// placed in grid row 1 at column col.
        /// </summary>
        private static YAxisControl CreateYAxis(double zoomY, double densityY, TimeSeries serie, int col)
        {
            YAxisControl toReturn = new YAxisControl
            {
                Width = 50D,
                Margin = new Thickness(0, 0, 10, 0),
                TickLineBrush = new SolidColorBrush(serie.Color),
                TickLineThickness = 1,
                TicksDensity = densityY,
                Zoom = zoomY,
                MinZoom = 1,
                AxisLocation = serie.Location
            };

            // Min and Max throw InvalidOperationException when DataSource is empty.
            toReturn.Min = serie.DataSource.Min(m => m.Y);
            // Y values of 65535 or more count as 0, and 2.5 is added. For Ys 3, 12 and 65535 this
            // gives Max 14.5.
            toReturn.Max = serie.DataSource.Max(m => m.Y >= 65535 ? 0 : m.Y) + 2.5;
            toReturn.ValueFormat = serie.ValueFormat;
            toReturn.VerticalOffest = 100;
            Grid.SetRow(toReturn, 1);
            Grid.SetColumn(toReturn, col);

            return toReturn;
        }

        /// <summary>
        /// Converts each point of each selected series to canvas pixels and adds a line from the
        /// previous point plus a dot. The caller must clear the canvases first.
        /// </summary>
        private void DrawLineGraphs(double zoomX, double densityX, List<PlotSerie> SerieLookup)
        {
            if (Series == null)
                return;

            List<TimeSeries> selectedSeries = GetAllSelectedSeries();

            if (selectedSeries != null)
            {
                foreach (TimeSeries serie in selectedSeries)
                {
                    PlotSerie ls = SerieLookup.Where(w => w.Serie == serie).FirstOrDefault();
                    if (ls != null)
                    {
                        var plotCanvas = ls.GetPanel();
                        plotCanvas.Style = _PlotCanvasStyle;
                        plotCanvas.DataContext = serie;

                        YAxisControl axis = ls.YAxis;
                        // Pixels per Y unit. The range adds another 2.5 on top of the margin
                        // already in axis.Max; height 400 with Min 0 and Max 17.5 gives 400 / 20 =
                        // 20.
                        double scaleFactorY = PlotArea.ActualHeight / (axis.Max + 2.5 - axis.Min);
                        double densityY = axis.TicksDensity;

                        // The first segment of each series starts from this point at the canvas
                        // origin.
                        DataPoint lastPoint = new DataPoint(0, 0, "", -1, -1, "");

                        foreach (var data in serie.DataSource)
                        {
                            // X is X × zoomX / densityX. Y is (Y − Min) × scale / densityY; with
                            // the numbers above and zoom 2 (density 0.5), Y = 10 lands at 10 × 20
                            // / 0.5 = 400.
                            DataPoint scaledDataPoint = new DataPoint((data.X * zoomX / densityX), (data.Y - axis.Min) * scaleFactorY / densityY, data.Description, data.Sample, data.Timestamp, data.Unit);
                            scaledDataPoint.Color = new SolidColorBrush(serie.Color);

                            // The line is added before the dot, so the dot is drawn on top of it.
                            plotCanvas.Children.Add(GetLine(lastPoint, scaledDataPoint, serie.Color, scaleFactorY));
                            plotCanvas.Children.Add((UIElement)GetPoint(scaledDataPoint, serie.Color));

                            lastPoint = scaledDataPoint;
                        }
                    }
                }
            }
        }

        private void RemoveAllPlotAreas()
        {
            // ToList copies the children, so removing them inside the loop does not change the
            // collection being enumerated.
            foreach (ScrollViewer sv in (from s in PlotArea.Children.OfType<ScrollViewer>()
                                         select s).ToList())
            {
                PlotArea.Children.Remove(sv);
            }
        }

        /// <summary>
        /// Empties the canvas of a viewer only if it is still a child of PlotArea; viewers already
        /// removed by RemoveAllPlotAreas are ignored.
        /// </summary>
        private void ClearPlotArea(ScrollViewer scrollPanel)
        {

            ScrollViewer toClear = (from s in PlotArea.Children.OfType<ScrollViewer>().ToList()
                                    where s == scrollPanel
                                    select s).FirstOrDefault();

            if (toClear != null)
            {
                ((Canvas)toClear.Content).Children.Clear();
            }
        }

        /// <summary>
        /// Builds a hidden-scrollbar viewer around a canvas. The canvas width follows PlotArea and
        /// its height follows the axis's PlotHeight, so a taller zoomed axis makes the canvas
        /// scrollable.
        /// </summary>
        private ScrollViewer CreatePlotPanel(YAxisControl yAxis)
        {

            ScrollViewer toReturn = new ScrollViewer()
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden
            };

            Grid.SetRow(toReturn, 1);
            Grid.SetColumn(toReturn, 1);

            // The transparent background lets the whole canvas receive mouse input; a null
            // background would not be hit-tested.
            var canvas = new Canvas()
            {
                Background = new SolidColorBrush(Colors.Transparent),
                IsHitTestVisible = true,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = new ScaleTransform(1, -1)
            };

            // Every series canvas shares the same three mouse handlers.
            canvas.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(PlotPanel_PreviewMouseLeftButtonDown);
            canvas.MouseMove += new MouseEventHandler(PlotPanel_MouseMove);
            canvas.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(PlotPanel_PreviewMouseLeftButtonUp);

            toReturn.Content = canvas;

            Binding widthBinding = new Binding()
            {
                Path = new PropertyPath("ActualWidth"),
                ElementName = "PlotArea",
            };

            Binding heightBinding = new Binding()
            {
                Path = new PropertyPath("PlotHeight"),
                Source = yAxis,
            };

            canvas.SetBinding(Canvas.WidthProperty, widthBinding);
            canvas.SetBinding(Canvas.HeightProperty, heightBinding);

            return toReturn;
        }

        /// <summary>
        /// Ties one drawn series to its scroll viewer and Y axis; GetPanel assumes the viewer's
        /// content is a Canvas.
        /// </summary>
        private class PlotSerie
        {
            public ScrollViewer ScrollPanel;
            public YAxisControl YAxis;
            public TimeSeries Serie;
            public Canvas GetPanel()
            {
                return (Canvas)ScrollPanel.Content;
            }
        }

        private TextBlock GetYAxisUnitTextBlock(TimeSeries serie)
        {
            return new TextBlock()
            {
                Text = serie.Unit,
                Foreground = new SolidColorBrush(serie.Color),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Bottom
            };
        }

        /// <summary>
        /// Makes a dot in the point style, centred on point's coordinates. For example, width 6 at
        /// (100, 50) gives Left 97 and Top 47.
        /// </summary>
        private Ellipse GetPoint(DataPoint point, Color color)
        {
            Ellipse ellipse = new Ellipse()
            {
                Style = _PointStyle,
                DataContext = point,
                Fill = new SolidColorBrush(color)
            };

            double ew = ellipse.Width;
            // Both offsets use the styled Width.
            double eh = ellipse.Width;

            // Without a Width from the style, Width is NaN, so the offset becomes 0.
            if (double.IsInfinity(ew) || double.IsNaN(ew))
                ew = 0;

            if (double.IsInfinity(eh) || double.IsNaN(eh))
                eh = 0;

            Canvas.SetLeft(ellipse, point.X - (ew / 2));
            Canvas.SetTop(ellipse, point.Y - (eh / 2));

            return ellipse;
        }


        /// <summary>
        /// Builds a line at the canvas origin whose end points are absolute canvas coordinates. NaN
        /// or infinite coordinates become 0, and a failure while setting it up hides the line.
        /// </summary>
        private Line GetLine(DataPoint p1, DataPoint p2, Color color, double zoomFactor)
        {
           Line line = new Line();

            try
            {
                line.Stroke = new SolidColorBrush(color);
                line.Fill = line.Stroke;
                line.Width = this.SurfaceWidth;
                line.Height = this.SurfaceHeight * 40 * 2;

                if (double.IsInfinity(p1.X) || double.IsNaN(p1.X))
                    p1.X = 0;

                if (double.IsInfinity(p1.Y) || double.IsNaN(p1.Y))
                    p1.Y = 0;

                if (double.IsInfinity(p2.X) || double.IsNaN(p2.X))
                    p2.X = 0;

                if (double.IsInfinity(p2.Y) || double.IsNaN(p2.Y))
                    p2.Y = 0;

                line.X1 = p1.X;
                line.Y1 = p1.Y;
                line.X2 = p2.X;
                line.Y2 = p2.Y;
            }
            catch
            {
                line.Visibility = System.Windows.Visibility.Hidden;
            }

            // Lines ignore hit tests, so hovering finds only the dots.
            line.IsHitTestVisible = false;
            Canvas.SetLeft(line, 0);
            Canvas.SetTop(line, 0);

            return line;
        }

        /// <summary>
        /// Moves both crosshair lines to the middle of the plot area and updates CurrentPoint; a
        /// NaN or infinite size counts as 0.
        /// </summary>
        private void CenterCrossToViewport()
        {
            double width = PlotArea.ActualWidth;
            double height = PlotArea.ActualHeight;

            if (double.IsInfinity(width) || double.IsNaN(width))
                width = 0;

            if (double.IsInfinity(height) || double.IsNaN(height))
                height = 0;

            CurrentPoint = new Point(Math.Round(height / 2, 2), Math.Round(width / 2, 2));
            Canvas.SetTop(horCross, height / 2);
            Canvas.SetLeft(vertCross, width / 2);
        }

        /// <summary>
        /// Divides by _Zoom and throws on 0; with _Zoom at 1 the point comes back unchanged.
        /// </summary>
        private Point RescalePointByZoomFactor(Point pos)
        {
            if (_Zoom == 0)
                throw new Exception("Invalid Zoom factor.");

            return new Point(pos.X / _Zoom, pos.Y / _Zoom);
        }

        /// <summary>
        /// Resizes the zoom rectangle from _StartPos to endPoint, ignoring end points outside the
        /// plot area. Dragging left or up moves its corner: from (100, 50) to (60, 80) gives Left
        /// 60, Width 40 and Height 30.
        /// </summary>
        private void UpdateZoomSelectorArea(Point endPoint)
        {
            double width = PlotArea.ActualWidth;
            double height = PlotArea.ActualHeight;

            if (double.IsInfinity(width) || double.IsNaN(width))
                width = 0;

            if (double.IsInfinity(height) || double.IsNaN(height))
                height = 0;

            if (endPoint.X < 0 || endPoint.Y < 0)
                return;

            if ((endPoint.X > width) || (endPoint.Y > height))
                return;

            if ((endPoint.X - _StartPos.X) > 0)
            {
                zoomSelector.Width = Math.Abs(_StartPos.X - endPoint.X);
            }
            else
            {
                Canvas.SetLeft(zoomSelector, endPoint.X);
                zoomSelector.Width = Math.Abs(_StartPos.X - endPoint.X);
            }

            if ((endPoint.Y - _StartPos.Y) > 0)
            {
                zoomSelector.Height = Math.Abs(_StartPos.Y - endPoint.Y);
            }
            else
            {
                Canvas.SetTop(zoomSelector, endPoint.Y);
                zoomSelector.Height = Math.Abs(_StartPos.Y - endPoint.Y);
            }
        }

        /// <summary>
        /// All four buttons are enabled only while Series holds at least one item.
        /// </summary>
        private void UpdateButtonState()
        {
            bool state = (Series != null && Series.Count > 0);
            btnFullScreen.IsEnabled = state;
            btnZoomIn.IsEnabled = state;
            btnZoomOut.IsEnabled = state;
            btnZoomReset.IsEnabled = state;
        }

        /// <summary>
        /// Returns null for a null Series, the selected series when any are selected, and otherwise
        /// every series.
        /// </summary>
        private List<TimeSeries> GetAllSelectedSeries()
        {
            if (Series == null)
                return null;

            List<TimeSeries> selectedSeries = Series.Where(a => a.IsSelected).ToList();
            if (!Series.Any(s => s.IsSelected))
            {
                selectedSeries = Series.ToList();
            }
            return selectedSeries;
        }



        private HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            // Add the hit test result to the list that will be processed after the enumeration.
            hitResultsList.Add(result.VisualHit);

            // Set the behavior to return visuals at all z-order levels.
            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        /// Returns the most frequent Y value. OrderByDescending is stable, so ties go to the value
        /// seen first: for 2, 5, 5, 2, 7 the result is 2. An empty list gives 0.
        /// </summary>
        private double Mode(List<DataPoint> points)
        {
            return points
                .Select(s => s.Y)
                .GroupBy(n => n)
                .OrderByDescending(g => g.Count())
                .Select(g => g.Key)
                .FirstOrDefault();
        }

        /// <summary>
        /// Walks up the visual parents until one is a T; returns null when the root is reached
        /// without a match.
        /// </summary>
        private static T GetAncestor<T>(DependencyObject reference) where T : DependencyObject
        {
            var parent = System.Windows.Media.VisualTreeHelper.GetParent(reference);
            while (!(parent is T))
            {
                if (parent == null)
                    break;
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            if (parent != null)
                return (T)parent;
            return null;
        }

        /// <summary>
        /// Stretches the ContentPresenter that hosts the header border. This throws if sender is
        /// not a Border templated by a ContentPresenter.
        /// </summary>
        private void OnStretchedHeaderTemplateLoaded(object sender, RoutedEventArgs e)
        {
            (((sender as Border).TemplatedParent as System.Windows.Controls.ContentPresenter)).HorizontalAlignment = HorizontalAlignment.Stretch;
        }

        private void btnScroll_Click(object sender, RoutedEventArgs e)
        {
            // Nudges the scroll viewer inside every Y axis down by 10.
            var yAxes = GraphPanel.Children.OfType<YAxisControl>().ToList();

            foreach (YAxisControl axis in yAxes)
            {
                axis.svAxis.ScrollToVerticalOffset(axis.svAxis.VerticalOffset + 10);
            }
        }
    }

}
