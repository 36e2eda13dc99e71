/*
 * Draws a vertical value axis with tick marks and labels inside a scrollable grid, and redraws it
 * when the range, zoom, density, format, brush or side changes. Property change callbacks, a 25 ms
 * resize debounce timer and two property setters all call Refresh. Refresh starts a thread that
 * posts the drawing work back to the dispatcher, so every element change runs on the UI thread.
 * The drawing step sizes the container from ActualHeight and Zoom, arranges the two grid columns
 * for the chosen side, then walks upward one integer unit at a time from Min, placing ticks of
 * four lengths and labels that avoid overlapping. A one-shot timer scrolls to the bottom soon
 * after construction, and mouse drags on the scroll bar rectangle scroll the axis by the pointer's
 * movement.
 */
using FendaNor.Common;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace FendaNor.Controls
{
    public partial class YAxisControl : UserControl
    {
        /// <summary>
        /// Bounds that the Zoom change callback clamps to; the constructor copies them into MinZoom
        /// and MaxZoom.
        /// </summary>
        public const double DEF_MIN_ZOOM = 0.01;
        public const double DEF_MAX_ZOOM = 40;

        /// <summary>
        /// Bounds that the TicksDensity change callback clamps to; the constructor copies them into
        /// MinDensity and MaxDensity.
        /// </summary>
        public const double DEF_MIN_DENSITY = 0.01;
        public const double DEF_MAX_DENSITY = 5;

        /// <summary>
        /// Units added to Max when computing the drawn range, so the axis runs 2.5 units past Max
        /// before the top edge.
        /// </summary>
        public const double TOP_MARGIN = 2.5;
        public const double MAX_VALUE_LIMIT = 65535;
        public const double MAX_VALUE_REPLACEMENT = 0;

        /// <summary>
        /// Debounces resizes: SizeChanged starts it, and its tick stops it and redraws once.
        /// </summary>
        private DispatcherTimer _dtRefresh;

        /// <summary>
        /// When false, RefreshThread returns before queueing any drawing, and changes made in the
        /// meantime are not drawn until a later Refresh.
        /// </summary>
        public bool RedrawEnabled { get; set; }

        public YAxisControl()
        {
            this.InitializeComponent();

            this.RedrawEnabled = true;

            this.MinZoom = YAxisControl.DEF_MIN_ZOOM;
            this.MaxZoom = YAxisControl.DEF_MAX_ZOOM;

            this.MinDensity = YAxisControl.DEF_MIN_DENSITY;
            this.MaxDensity = YAxisControl.DEF_MAX_DENSITY;

            // Its tick handler stops it first, so each start yields exactly one refresh, 25 ms
            // later.
            _dtRefresh = new DispatcherTimer();
            _dtRefresh.Tick += _dtRefresh_Tick;
            _dtRefresh.Interval = new TimeSpan(0, 0, 0, 0, 25);
            this.SizeChanged += YAxisControl_SizeChanged;

            // One-shot timer: 1.5 s after construction it scrolls the axis to the bottom, where
            // the lowest values are drawn.
            DispatcherTimer dt = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 1, 500) };
            dt.Tick += dt_Tick;
            dt.Start();
        }

        /// <summary>
        /// Stops its own timer on the first tick, so the scroll happens only once.
        /// </summary>
        private void dt_Tick(object sender, EventArgs e)
        {
            (sender as DispatcherTimer).Stop();

            // Asking for the full extent height scrolls as far down as the viewer allows, which
            // brings Min into view at the bottom.
            this.svAxis.ScrollToVerticalOffset(this.svAxis.ExtentHeight);
        }

        /// <summary>
        /// Tick lengths in pixels, for the first unit and every 20th, for every 10th, for every 5th
        /// and for all others.
        /// </summary>
        private double _20TicksWidth = 8.5;
        private double _10TicksWidth = 7.5;
        private double _5TicksWidth = 5;
        private double _1TickWidth = 3;

        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register(
                "Min",
                typeof(double),
                typeof(YAxisControl),
                new FrameworkPropertyMetadata(
                    0.0, new PropertyChangedCallback(MinChangedHandler)));

        private static void MinChangedHandler(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            // Any change of Min redraws; nothing ties it to Max, and when Max + TOP_MARGIN is at
            // or below Min the drawing step adds no ticks.
            YAxisControl source = d as YAxisControl;
            if (source == null) return;
            source.Refresh();
        }
        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register(
                "Max",
                typeof(double),
                typeof(YAxisControl),
                new FrameworkPropertyMetadata(
                    0.0, new PropertyChangedCallback(MaxChangedHandler)));

        private static void MaxChangedHandler(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            YAxisControl source = d as YAxisControl;
            if (source == null) return;
            source.Refresh();
        }
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public static readonly DependencyProperty ZoomProperty
            = DependencyProperty.Register(
                "Zoom",
                typeof(double),
                typeof(YAxisControl),
                new PropertyMetadata(1.0, ZoomPropertyChanged));

        /// <summary>
        /// Out-of-range values are clamped by setting Zoom again, which re-enters this callback
        /// with the clamped value. Both calls queue a Refresh, and each drawing reads Zoom when it
        /// runs, so it uses the clamped value.
        /// </summary>
        private static void ZoomPropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            YAxisControl source = d as YAxisControl;
            double value = (double)e.NewValue;
            if (value < source.MinZoom)
            {
                source.Zoom = source.MinZoom;
            }
            else if (value > source.MaxZoom)
            {
                source.Zoom = source.MaxZoom;
            }

            source.Refresh();
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// Plain properties: changing them does not re-clamp the current Zoom, which is only
        /// checked on its next change.
        /// </summary>
        public double MinZoom { get; set; }
        public double MaxZoom { get; set; }

        public static readonly DependencyProperty TicksDensityProperty
            = DependencyProperty.Register(
                "TicksDensity",
                typeof(double),
                typeof(YAxisControl),
                new PropertyMetadata(1.0, TicksDensityChanged));

        /// <summary>
        /// Clamps TicksDensity the same way ZoomPropertyChanged clamps Zoom. With the 0.01 minimum,
        /// the drawing step never divides by zero density.
        /// </summary>
        private static void TicksDensityChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            YAxisControl source = d as YAxisControl;
            double value = (double)e.NewValue;
            if (value < source.MinDensity)
            {
                source.TicksDensity = source.MinDensity;
            }
            else if (value > source.MaxDensity)
            {
                source.TicksDensity = source.MaxDensity;
            }

            source.Refresh();
        }

        public double TicksDensity
        {
            get { return (double)GetValue(TicksDensityProperty); }
            set { SetValue(TicksDensityProperty, value); }
        }

        /// <summary>
        /// Like MinZoom and MaxZoom, these only take effect on the next TicksDensity change.
        /// </summary>
        public double MinDensity { get; set; }
        public double MaxDensity { get; set; }

        public static readonly DependencyProperty TickLineBrushProperty
            = DependencyProperty.Register(
                "TickLineBrush",
                typeof(Brush),
                typeof(YAxisControl),
                new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        /// <summary>
        /// No change callback is registered, so only assignments through this wrapper redraw;
        /// bindings, styles or SetValue calls change the brush without a refresh.
        /// </summary>
        public Brush TickLineBrush
        {
            get { return (Brush)GetValue(TickLineBrushProperty); }
            set { SetValue(TickLineBrushProperty, value); this.Refresh(); }
        }

        public static readonly DependencyProperty TickLineThicknessProperty
            = DependencyProperty.Register(
                "TickLineThickness",
                typeof(double),
                typeof(YAxisControl),
                new PropertyMetadata(1.0));
        /// <summary>
        /// Like TickLineBrush, it redraws only when set through this wrapper.
        /// </summary>
        public double TickLineThickness
        {
            get { return (double)GetValue(TickLineThicknessProperty); }
            set { SetValue(TickLineThicknessProperty, value); this.Refresh(); }
        }

        /// <summary>
        /// Passed to string.Format with the integer tick value as {0}, so with the default a tick
        /// at 20 reads "20.00".
        /// </summary>
        public static readonly DependencyProperty ValueFormatProperty
            = DependencyProperty.Register(
                "ValueFormat",
                typeof(string),
                typeof(YAxisControl),
                new PropertyMetadata("{0:0.00}", ValueFormatChanged));

        private static void ValueFormatChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            YAxisControl source = d as YAxisControl;
            source.Refresh();
        }

        public string ValueFormat
        {
            get { return (string)GetValue(ValueFormatProperty); }
            set { SetValue(ValueFormatProperty, value); }
        }

        public static readonly DependencyProperty UnitProperty
            = DependencyProperty.Register(
                "Unit",
                typeof(string),
                typeof(YAxisControl),
                new PropertyMetadata(""));

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }


        /// <summary>
        /// Chooses which grid column holds the labels and which way ticks extend; the drawing step
        /// and GetTickLine rely on it.
        /// </summary>
        public static readonly DependencyProperty AxisLocationProperty
            = DependencyProperty.Register(
                "AxisLocation",
                typeof(YAxisLocation),
                typeof(YAxisControl),
                new PropertyMetadata(YAxisLocation.Left, AxisLocationChanged));

        private static void AxisLocationChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            YAxisControl source = d as YAxisControl;
            source.Refresh();
        }

        public YAxisLocation AxisLocation
        {
            get { return (YAxisLocation)GetValue(AxisLocationProperty); }
            set { SetValue(AxisLocationProperty, value); }
        }

        public static readonly DependencyProperty VerticalOffsetProperty
            = DependencyProperty.Register(
                "VerticalOffset",
                typeof(double),
                typeof(YAxisControl),
                new FrameworkPropertyMetadata(
                    0.0));

        /// <summary>
        /// Wraps VerticalOffsetProperty. It is bound two-way to svAxis' vertical offset in
        /// YAxisControl.xaml, and LineGraph binds its plot panel to it, so axis and curve scroll
        /// together.
        /// </summary>
        public double VerticalOffest
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        public static readonly DependencyProperty PlotHeightProperty
            = DependencyProperty.Register(
                "PlotHeight",
                typeof(double),
                typeof(YAxisControl),
                new FrameworkPropertyMetadata(
                    100.0));

        public double PlotHeight
        {
            get { return (double)GetValue(PlotHeightProperty); }
            set { SetValue(PlotHeightProperty, value); }
        }

        /// <summary>
        /// Stops first so the debounce timer fires once per burst of resizes.
        /// </summary>
        void _dtRefresh_Tick(object sender, EventArgs e)
        {
            _dtRefresh.Stop();

            Refresh();
        }

        /// <summary>
        /// Serializes only the queueing step of concurrent RefreshThread calls; the drawing itself
        /// runs later on the dispatcher.
        /// </summary>
        private Object _RefreshLock = new Object();

        /// <summary>
        /// Starts the timer only when it is idle, so resizes arriving within 25 ms of the first one
        /// share a single redraw.
        /// </summary>
        void YAxisControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_dtRefresh.IsEnabled == false)
            {
                _dtRefresh.Start();
            }
        }

        /// <summary>
        /// Each call runs on a new thread and, unless RedrawEnabled is false, queues one complete
        /// redraw. Several quick calls therefore each rebuild all ticks.
        /// </summary>
        public void Refresh()
        {
            Thread thread = new Thread(RefreshThread);
            thread.Start();
        }

        private void RefreshThread()
        {
            if (this.RedrawEnabled == false) return;

            lock (_RefreshLock)
            {

                // BeginInvoke returns at once, so the lambda reads Min, Max, Zoom and the other
                // properties when it runs on the UI thread, not when Refresh was called.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Zoom stretches the container beyond the visible height, which makes
                        // svAxis scrollable; at Zoom 2 a 300 px control gets a 600 px container.
                        this.gdContainer.Height = this.ActualHeight * Zoom;
                        switch (this.AxisLocation)
                        {
                            // Left: labels go in the star column and ticks plus axis line in the
                            // auto column to their right. Right mirrors this layout.
                            case YAxisLocation.Left:
                                this.gdContainer.ColumnDefinitions.Clear();
                                this.gdContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Star) });
                                this.gdContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Auto) });
                                Grid.SetColumn(this.TicksText, 0);
                                Grid.SetColumn(this.CanvasTicks, 1);
                                Grid.SetColumn(this.AxisLine, 1);
                                break;
                            case YAxisLocation.Right:
                                this.gdContainer.ColumnDefinitions.Clear();
                                this.gdContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Auto) });
                                this.gdContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Star) });
                                Grid.SetColumn(this.AxisLine, 0);
                                Grid.SetColumn(this.CanvasTicks, 0);
                                Grid.SetColumn(this.TicksText, 1);
                                break;
                        }
                        // Clears earlier ticks and labels, since every pass rebuilds them all.
                        this.CanvasTicks.Children.Clear();
                        this.TicksText.Children.Clear();

                        Line line = null;

                        // Horizontal label offset inside the TicksText canvas, larger on the right
                        // side so labels clear the ticks.
                        double left = 5;
                        if (this.AxisLocation == YAxisLocation.Right)
                        {
                            left = 15;
                        }

                        double usableHeight = this.gdContainer.Height;

                        TextBlock tb = new TextBlock();
                        // Last label placed on the heavy ticks; later labels are checked against
                        // its top to avoid overlap.
                        TextBlock preTicksText = null;

                        // Zoom appears in both usableHeight and totalRange, so apart from rounding
                        // pixelsPerUnit equals ActualHeight / (TicksDensity × displayRange): a 200
                        // px control at Zoom 2 and density 1 over 100 units gives round(400/1)/200
                        // = 2 px.
                        int totalTicksCount = (int)Math.Round(usableHeight / this.TicksDensity, 0);

                        double displayRange = Max + YAxisControl.TOP_MARGIN - Min;
                        double totalRange = displayRange * Zoom;

                        // The pixel distance between consecutive unit values. Example: height 400,
                        // density 1, zoom 1, Min 0, Max 97.5 gives 400 ticks over a 100-unit
                        // range, so 4 px per unit.
                        double pixelsPerUnit = totalTicksCount / totalRange;

                        // Zero ticks (a height under half the density) or a negative range gives a
                        // non-positive or NaN result, and nothing is drawn.
                        if (pixelsPerUnit > 0)
                        {
                            double fontSize = this.FontSize;

                            // Drawing starts at the container's bottom edge; y shrinks as values
                            // rise.
                            double top = usableHeight;
                            // One iteration per whole unit of the range: Min 0 and Max 97.5 give
                            // Ceiling(100) = 100 ticks, for the values 0 to 99.
                            for (int i = 0; i < Math.Ceiling(displayRange); i++)
                            {
                                try
                                {

                                    // Min is truncated, so for Min 2.7 the bottom tick is labelled
                                    // 2.
                                    int value = (int)Min + i;

                                    // The first tick and every 20th get the longest line. The
                                    // bottom label is built but not drawn, yet it still becomes
                                    // preTicksText, so labels near the bottom edge are suppressed.
                                    if (i == 0 || i % 20 == 0)
                                    {
                                        line = GetTickLine(_20TicksWidth, top);

                                        tb = null;
                                        // A label is placed only if this tick lies more than
                                        // pixelsPerUnit above the previous label's top. With font
                                        // size 12 and 4 px per unit, a label at the tick at y 400
                                        // has top 392, so the next label needs top < 388; the
                                        // 5-unit tick at 380 gets one.
                                        if (preTicksText == null || (preTicksText != null && top + pixelsPerUnit < Canvas.GetTop(preTicksText)))
                                        {
                                            tb = GetTextBlock(value, left, top);
                                            if (i > 0)
                                            {
                                                DrawTickText(tb);
                                            }
                                            preTicksText = tb;

                                        }
                                    }
                                    else if (i > 0 && i % 10 == 0)
                                    {
                                        // Every 10th unit: medium line, with the same overlap
                                        // check as above.
                                        line = GetTickLine(_10TicksWidth, top);

                                        tb = null;
                                        if (preTicksText == null || (preTicksText != null && top + pixelsPerUnit < Canvas.GetTop(preTicksText)))
                                        {
                                            tb = GetTextBlock(value, left, top);

                                            DrawTickText(tb);
                                            preTicksText = tb;

                                        }
                                    }
                                    else if (i > 0 && i % 5 == 0)
                                    {
                                        // Every 5th unit: shorter line, with the same overlap
                                        // check.
                                        line = GetTickLine(_5TicksWidth, top);
                                        tb = null;
                                        if (preTicksText == null || (preTicksText != null && top + pixelsPerUnit < Canvas.GetTop(preTicksText)))
                                        {
                                            tb = GetTextBlock(value, left, top);

                                            DrawTickText(tb);
                                            preTicksText = tb;

                                        }
                                    }
                                    else
                                    {
                                        // Plain units get the shortest line, and a label only when
                                        // units are spaced wider than the font size. These labels
                                        // skip the overlap check and do not update preTicksText.
                                        line = GetTickLine(_1TickWidth, top);
                                        if (fontSize < pixelsPerUnit)
                                        {
                                            tb = GetTextBlock(value, left, top);
                                            if (i > 0)
                                            {
                                                DrawTickText(tb);
                                            }
                                        }
                                    }
                                    DrawTick(line);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }
                                finally
                                {
                                    // Runs on every path, including the continue, so each
                                    // iteration advances exactly one unit.
                                    top = top - pixelsPerUnit;
                                }
                            }
                        }

                    }));
            }
        }

        public void DrawTick(Line line)
        {
            this.CanvasTicks.Children.Add(line);
        }

        public void DrawTickText(TextBlock tb)
        {
            this.TicksText.Children.Add(tb);
        }

        /// <summary>
        /// Builds a horizontal line of the given length at y = top. On the Left side it starts at
        /// -width, so it extends left of the canvas origin; on the Right side it starts at the
        /// origin and extends right.
        /// </summary>
        public Line GetTickLine(double width, double top)
        {
            double left = 0;
            switch (this.AxisLocation)
            {
                case YAxisLocation.Left:
                    left = -width;
                    break;
            }

            Line line = new Line()
            {
                X1 = 0,
                Y1 = 0,
                X2 = width,
                Y2 = 0,
                Height = Double.NaN,
                Width = width,
                Stroke = this.TickLineBrush,
                StrokeThickness = this.TickLineThickness
            };

            Canvas.SetLeft(line, left);
            Canvas.SetTop(line, top);

            return line;
        }

        /// <summary>
        /// Formats value with ValueFormat and positions the label at the given left and top, using
        /// the tick brush and the control's font.
        /// </summary>
        public TextBlock GetTextBlock(double value, double left, double top)
        {
            string text = string.Format(this.ValueFormat, value);

            TextBlock tBlock = new TextBlock();
            tBlock.Text = text;
            tBlock.Foreground = this.TickLineBrush;
            tBlock.FontSize = this.FontSize;
            tBlock.FontWeight = this.FontWeight;
            tBlock.TextAlignment = TextAlignment.Left;
            if (this.AxisLocation == YAxisLocation.Left)
            {
                tBlock.TextAlignment = TextAlignment.Right;
            }

            Canvas.SetLeft(tBlock, left);
            // Moves the label up by half the font size plus 2 px, so its text sits roughly centred
            // on the tick line.
            Canvas.SetTop(tBlock, top - ((this.FontSize / 2) + 2));

            return tBlock;
        }

        /// <summary>
        /// Drag state: whether the button is held, the press point on rcScrollBar, and svAxis's
        /// offset at that moment.
        /// </summary>
        Boolean _IsMouseDown = false;
        Point _StartPos;
        double _StartOffset;

        /// <summary>
        /// Capturing the mouse keeps move and up events arriving while the pointer leaves the
        /// rectangle during a drag.
        /// </summary>
        private void scrollBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _IsMouseDown = true;
            _StartPos = e.GetPosition(rcScrollBar);
            _StartOffset = svAxis.ContentVerticalOffset;

            rcScrollBar.CaptureMouse();
        }

        private void scrollBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_IsMouseDown == true)
            {
                Point pt = e.GetPosition(rcScrollBar);
                double displacementY = pt.Y - _StartPos.Y;

                // Moving the pointer down lowers the offset: from offset 300, a 40 px downward
                // drag scrolls to 260.
                double newOffset = _StartOffset - displacementY;

                // Only offsets up to the extent height are applied.
                if (newOffset <= svAxis.ExtentHeight)
                {
                    svAxis.ScrollToVerticalOffset(newOffset);
                }
            }
        }

        /// <summary>
        /// Releases capture and ends the drag; later moves are ignored until the next press.
        /// </summary>
        private void scrollBar_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            rcScrollBar.ReleaseMouseCapture();
            _IsMouseDown = false;
        }

    }
}
