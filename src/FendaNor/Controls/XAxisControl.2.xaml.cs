/*
 * Draws a horizontal scale of tick marks and numeric labels for the range Min to Max on two
 * canvases: CanvasTicks holds the lines and TicksText holds the labels. Changing Min, Max, Zoom,
 * TicksDensity or ValueFormat calls Refresh directly, while size changes are coalesced through a
 * 25 ms DispatcherTimer before calling it. Refresh starts a new thread that checks RedrawEnabled
 * and queues the real rebuild onto the UI dispatcher, where both canvases are cleared and every
 * tick and label is created again. Tick height and labelling depend on each tick's index modulo
 * 20, 10 and 5, and a label that falls too close to the previous one is skipped.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace FendaNor.Controls
{
    /// <summary>
    /// Interação lógica para XAxisControl.xaml
    /// </summary>
    public partial class XAxisControl : UserControl
    {
        /// <summary>
        /// Default clamp bounds, copied into MinZoom, MaxZoom, MinDensity and MaxDensity by the
        /// constructor; changing those properties later does not re-clamp the current Zoom or
        /// TicksDensity.
        /// </summary>
        public const double DEF_MIN_ZOOM = 0.01;
        public const double DEF_MAX_ZOOM = 100;
        public const double DEF_MIN_DENSITY = 0.01;
        public const double DEF_MAX_DENSITY = 100;

        /// <summary>
        /// Checked on the background thread in RefreshThread; while it is false, Refresh draws
        /// nothing and the canvases keep their last content.
        /// </summary>
        public bool RedrawEnabled { get; set; } = true;

        DispatcherTimer _dtRefresh;

        public XAxisControl()
        {
            InitializeComponent();
            RedrawEnabled = true;
            MinZoom = DEF_MIN_ZOOM;
            MaxZoom = DEF_MAX_ZOOM;
            MinDensity = DEF_MIN_DENSITY;
            MaxDensity = DEF_MAX_DENSITY;
            // One-shot timer that coalesces bursts of SizeChanged events into a single redraw.
            _dtRefresh = new DispatcherTimer();
            _dtRefresh.Tick += _dtRefresh_Tick;
            _dtRefresh.Interval = new TimeSpan(0, 0, 0, 0, 25);
            this.SizeChanged += XAxisControl_SizeChanged;
        }

        private void _dtRefresh_Tick(object sender, EventArgs e)
        {
            _dtRefresh.Stop();
            Refresh();
        }

        private void XAxisControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only the first size change of a burst starts the timer; changes during the 25 ms
            // wait are absorbed. The redraw uses ActualWidth as it is when the timer fires, and
            // stopping the timer in the tick lets the next change start it again.
            if (!_dtRefresh.IsEnabled)
                _dtRefresh.Start();
        }

        //valor mínimo da linha
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(double), typeof(XAxisControl), new FrameworkPropertyMetadata(0.0d, MinChangedHandler));
        /// <summary>
        /// Min and Max are never compared, so a Max below Min gives a negative range, which makes
        /// the pixel step negative, and RefreshThread then draws nothing.
        /// </summary>
        private static void MinChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as XAxisControl;

            if (ctrl == null)
            {
                return;
            }

            ctrl.Refresh();
        }
        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        //valor máximo
        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(double), typeof(XAxisControl), new FrameworkPropertyMetadata(100.0d, MaxChangedHandler));
        private static void MaxChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as XAxisControl;

            if (ctrl == null)
            {
                return;
            }

            ctrl.Refresh();
        }
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(XAxisControl), new PropertyMetadata(1.0, ZoomPropertyChanged));
        /// <summary>
        /// An out-of-range value is corrected by setting Zoom again, which re-enters this callback
        /// with the clamped value. The nested call and this one both call Refresh, e.g. Zoom 500
        /// becomes 100 with two redraws queued.
        /// </summary>
        private static void ZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as XAxisControl;
            if ((double)e.NewValue < ctrl.MinZoom)
            {
                ctrl.Zoom = ctrl.MinZoom;
            }
            else if ((double)e.NewValue > ctrl.MaxZoom)
            {
                ctrl.Zoom = ctrl.MaxZoom;
            }
            ctrl.Refresh();
        }
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public double MinZoom { get; set; }
        public double MaxZoom { get; set; }

        public static readonly DependencyProperty TicksDensityProperty = DependencyProperty.Register("TicksDensity", typeof(double), typeof(XAxisControl), new PropertyMetadata(1.0, TicksDensityChanged));
        /// <summary>
        /// Clamps to MinDensity..MaxDensity in the same way as ZoomPropertyChanged. TicksDensity
        /// divides the control width, so a value of 2 halves the drawable width and halves the tick
        /// step.
        /// </summary>
        private static void TicksDensityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as XAxisControl;
            if ((double)e.NewValue < ctrl.MinDensity)
            {
                ctrl.TicksDensity = ctrl.MinDensity;
            }
            else if ((double)e.NewValue > ctrl.MaxDensity)
            {
                ctrl.TicksDensity = ctrl.MaxDensity;
            }
            ctrl.Refresh();
        }
        public double TicksDensity
        {
            get { return (double)GetValue(TicksDensityProperty); }
            set { SetValue(TicksDensityProperty, value); }
        }

        public double MinDensity { get; set; }
        public double MaxDensity { get; set; }

        //Cor do eixo x
        public static readonly DependencyProperty TickLineBrushProperty = DependencyProperty.Register("TickLineBrush", typeof(Brush), typeof(XAxisControl), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        /// <summary>
        /// TickLineBrush and TickLineThickness have no change callback, so a new brush or thickness
        /// appears only on the next Refresh triggered by something else.
        /// </summary>
        public Brush TickLineBrush
        {
            get { return (Brush)GetValue(TickLineBrushProperty); }
            set { SetValue(TickLineBrushProperty, value); }
        }

        //Espessura das linhas do eixo x
        public static readonly DependencyProperty TickLineThicknessProperty = DependencyProperty.Register("TickLineThickness", typeof(double), typeof(XAxisControl), new PropertyMetadata(1.0));
        public double TickLineThickness
        {
            get { return (double)GetValue(TickLineThicknessProperty); }
            set { SetValue(TickLineThicknessProperty, value); }
        }

        //Formatação do texto
        public static readonly DependencyProperty ValueFormatProperty = DependencyProperty.Register("ValueFormat", typeof(string), typeof(XAxisControl), new FrameworkPropertyMetadata("{0:0}", ValueFormatChangedHandler));
        private static void ValueFormatChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as XAxisControl;

            if (ctrl == null)
            {
                return;
            }

            ctrl.Refresh();
        }

        /// <summary>
        /// Composite format applied to integer tick values in GetTextBlock; e.g. the default
        /// "{0:0}" turns 40 into "40".
        /// </summary>
        public string ValueFormat
        {
            get { return (string)GetValue(ValueFormatProperty); }
            set { SetValue(ValueFormatProperty, value); }
        }

        //Unidade
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(XAxisControl), new PropertyMetadata(""));
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        /// <summary>
        /// Guards only the queuing of the dispatcher work; the drawing itself runs later on the UI
        /// thread, outside the lock.
        /// </summary>
        readonly object _RefreshLock = new object();
        /// <summary>
        /// Tick heights in pixels: index 0 and every 20th, every 10th, every 5th, and all others.
        /// All of them fit inside the 10-pixel canvas height set in RefreshThread.
        /// </summary>
        private double _20TicksHeight = 8.5;
        private double _10TicksHeight = 7.5d;
        private double _5TicksHeight = 5;
        private double _1TickHeight = 3;

        public void Refresh()
        {
            // Each call creates its own thread, so several calls in quick succession each queue a
            // full rebuild onto the dispatcher.
            ThreadStart start = new ThreadStart(RefreshThread);
            Thread thd = new Thread(start);

            thd.Start();
        }

        private void RefreshThread()
        {
            if (!RedrawEnabled)
                return;

            lock (_RefreshLock)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    CanvasTicks.Children.Clear();
                    TicksText.Children.Clear();

                    CanvasTicks.Height = 10;

                    double left = 0f;
                    Line l = null;

                    TextBlock tbPrevious = new TextBlock();
                    TextBlock tbPreviousLabel = null;

                    // The local ActualWidth is the control width divided by TicksDensity, rounded
                    // to whole pixels; the tick step is that width divided by the zoomed range.
                    // Example: width 500, TicksDensity 1, Min 0, Max 100 and Zoom 1 give a range
                    // of 100 and a step of 5 px, so there are 100 ticks from x 0 to 495.
                    int ActualWidth = (int)Math.Round(this.ActualWidth / TicksDensity, 0);
                    double range = (Max - Min);
                    // Zoom multiplies the number of units drawn: Zoom 2 turns a range of 100 into
                    // 200, halving the step to 2.5 px and labelling values up to Min+199.
                    range = range * Zoom;
                    double line_thickness = ActualWidth / range;
                    // Drawing is skipped when the step is not positive, e.g. at zero width or with
                    // Max below Min; with Max equal to Min the loop has no iterations.
                    if (line_thickness > 0)
                    {
                        //distancia mínima em pixels
                        //entre dois labels

                        int mindist_minutes = 15;


                        // Ceiling keeps a partial unit: a range of 100.5 gives 101 ticks.
                        for (int i = 0; i < Math.Ceiling(range); i++)
                        {
                            try
                            {
                                // The label value is the truncated Min plus the index, so a Min of
                                // 2.7 labels the first tick 2.
                                int second_val = (int)Min + i;

                                // Index 0 and multiples of 20 get the tallest tick, so the later
                                // branches only see indices not divisible by 20.
                                if (i == 0 || i % 20 == 0)
                                {
                                    l = GetTickLine(_20TicksHeight, left);

                                    //draw always when is the first or when its out of the mindist
                                    if (tbPreviousLabel == null || (tbPreviousLabel != null && left > Canvas.GetLeft(tbPreviousLabel) + MeasureSize(tbPreviousLabel).Width + (mindist_minutes)))
                                    {
                                        // A label is drawn only if this tick lies more than
                                        // mindist_minutes pixels past the previous label's right
                                        // edge. Since labels are centred, that edge is the label's
                                        // tick position plus half its width. Example: a 20 px wide
                                        // label at 0 blocks ticks up to 25, so with a 2 px step
                                        // ticks 5 and 10 (x 10 and 20) stay unlabelled and tick 15
                                        // at x 30 gets a label.
                                        tbPrevious = GetTextBlock(second_val, left, 0);
                                        tbPreviousLabel = tbPrevious;
                                        DrawTimeLinePosition(tbPrevious);
                                    }
                                }
                                else if (i > 0 && i % 10 == 0)
                                {
                                    l = GetTickLine(_10TicksHeight, left);
                                    tbPrevious = null;

                                    //draw always when is the first or when its out of the mindist
                                    if (tbPreviousLabel == null || (tbPreviousLabel != null && left > Canvas.GetLeft(tbPreviousLabel) + MeasureSize(tbPreviousLabel).Width + mindist_minutes))
                                    {
                                        tbPrevious = GetTextBlock(second_val, left, 0);
                                        tbPreviousLabel = tbPrevious;
                                        DrawTimeLinePosition(tbPrevious);
                                    }
                                }
                                else if (i > 0 && i % 5 == 0)
                                {
                                    l = GetTickLine(_5TicksHeight, left);
                                    tbPrevious = null;

                                    //draw always when is the first or when its out of the mindist
                                    if (tbPreviousLabel == null || (tbPreviousLabel != null && left > Canvas.GetLeft(tbPreviousLabel) + MeasureSize(tbPreviousLabel).Width + mindist_minutes))
                                    {
                                        tbPrevious = GetTextBlock(second_val, left, 0);
                                        tbPreviousLabel = tbPrevious;
                                        DrawTimeLinePosition(tbPrevious);
                                    }
                                }
                                else
                                {
                                    // Plain unit ticks never carry a label and leave
                                    // tbPreviousLabel unchanged.
                                    l = GetTickLine(_1TickHeight, left);
                                }

                                DrawTick(l);
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                // Placed in finally so that a failing tick still advances the
                                // position, which keeps later ticks aligned with their values.
                                left += line_thickness;
                            }
                        }
                    }
                }));
            }
        }

        private void DrawTick(Line line)
        {
            CanvasTicks.Children.Add(line);
        }

        private void DrawTimeLinePosition(TextBlock tb)
        {
            TicksText.Children.Add(tb);
        }

        /// <summary>
        /// Builds a vertical line from y 0 down to the given height, placed at left on the canvas,
        /// using the current brush and thickness.
        /// </summary>
        private Line GetTickLine(double height, double left)
        {
            Line l = new Line()
            {
                X1 = 0,
                Y1 = 0,
                X2 = 0,
                Y2 = height,
                Height = height,
                Width = double.NaN,
                Stroke = TickLineBrush,
                StrokeThickness = TickLineThickness,
            };

            Canvas.SetLeft(l, left);
            Canvas.SetTop(l, 0);

            return l;
        }

        private TextBlock GetTextBlock(int value, double left, double top)
        {
            string text = "0";

            // Zero is always shown as "0" without applying ValueFormat, so a format that adds
            // decimals or text does not change the origin label.
            if (value != 0)
                text = string.Format(ValueFormat, value);

            TextBlock tb = new TextBlock();
            tb.Text = text;
            tb.Foreground = TickLineBrush;
            tb.FontSize = this.FontSize;
            tb.FontWeight = this.FontWeight;
            tb.TextAlignment = TextAlignment.Center;

            // Shifting left by half the measured width centres the label on its tick; for blank
            // text the shift is just 1 px.
            double size = 1;

            if (!string.IsNullOrWhiteSpace(text))
                size = MeasureSize(tb).Width / 2;
            Canvas.SetLeft(tb, left - size);
            Canvas.SetTop(tb, top);

            return tb;
        }

        private static Size MeasureSize(TextBlock tb)
        {
            // Measures the text through FormattedText with the TextBlock's font settings, which
            // works before the block has been laid out; the brush does not affect the size.
            FormattedText ft = new FormattedText(tb.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, Brushes.Black);
            return new Size(ft.Width, ft.Height);
        }

    }
}
