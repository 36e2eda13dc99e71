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
    /// Logica di interazione per xAxisControl.xaml
    /// </summary>
    public partial class XAxisControl : UserControl
    {
        #region CONSTANTS

        public const double DEF_MIN_ZOOM = 0.01;
        public const double DEF_MAX_ZOOM = 100;
        public const double DEF_MIN_DENSITY = 0.01;
        public const double DEF_MAX_DENSITY = 100;

        #endregion

        #region FIELDS

        private DispatcherTimer _dtRefresh;

        private double _20TicksHeight = 8.5;
        private double _10TicksHeight = 7.5;
        private double _5TicksHeight = 5.0;
        private double _1TickHeight = 3.0;

        private readonly object _RefreshLock = new object();

        #endregion

        /// <summary>
        /// If false, the redraw of the ticks of the timeline is disabled
        /// </summary>
        public bool RedrawEnabled { get; set; }

        #region PROPERTIES

        //MIN_VALUE
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(double), typeof(XAxisControl),
                new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(MinChangedHandler)));
        private static void MinChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is XAxisControl xAxis)) return;

            xAxis.Refresh();
        }
        /// <summary>
        /// Gets or sets the Min time rappresented in the visual
        /// </summary>
        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        //MAX_VALUE
        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(double), typeof(XAxisControl),
                new FrameworkPropertyMetadata(100.0, new PropertyChangedCallback(MaxChangedHandler)));
        private static void MaxChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is XAxisControl xAxis)) return;

            xAxis.Refresh();
        }
        /// <summary>
        /// Gets or sets the Max time rappresented in the visual
        /// </summary>
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        //ZOOM
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double), typeof(XAxisControl), new PropertyMetadata(1d, new PropertyChangedCallback(ZoomPropertyChanged)));
        private static void ZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var xAxis = d as XAxisControl;

            // The clamp sets Zoom again, which re-enters this handler with the clamped value and
            // refreshes. The outer call then refreshes a second time. MinZoom and MaxZoom are
            // plain properties, so changing them does not re-clamp the current value.
            if ((double)e.NewValue < xAxis.MinZoom)
            {
                xAxis.Zoom = xAxis.MinZoom;
            }
            else if((double)e.NewValue > xAxis.MaxZoom)
            {
                xAxis.Zoom = xAxis.MaxZoom;
            }

            xAxis.Refresh();
        }
        /// <summary>
        /// Gets or sets the number of the sample to show simoultaneously
        /// </summary>
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }
        /// <summary>
        /// Gets or sets the min value of Zoom property
        /// </summary>
        public double MinZoom { get; set; }
        /// <summary>
        /// Gets or sets the max value of Zoom property
        /// </summary>
        public double MaxZoom { get; set; }

        //TICKS_DENSITY
        public static readonly DependencyProperty TicksDensityProperty =
            DependencyProperty.Register("TicksDensity", typeof(double), typeof(XAxisControl), new PropertyMetadata(1.0, new PropertyChangedCallback(TicksDensityChanged)));
        private static void TicksDensityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var xAxis = d as XAxisControl;

            // The clamp re-enters this handler the same way as Zoom does, and changing MinDensity
            // or MaxDensity does not re-clamp the current value.
            if ((double)e.NewValue < xAxis.MinDensity)
            {
                xAxis.TicksDensity = xAxis.MinDensity;
            }
            else if ((double)e.NewValue > xAxis.MaxDensity)
            {
                xAxis.TicksDensity = xAxis.MaxDensity;
            }

            xAxis.Refresh();
        }
        /// <summary>
        /// Gets or sets the number of pixels between each tick on timeline
        /// </summary>
        public double TicksDensity
        {
            get { return (double)GetValue(TicksDensityProperty); }
            set { SetValue(TicksDensityProperty, value); }
        }
        /// <summary>
        /// Gets or sets the min value of TicksDensity property
        /// </summary>
        public double MinDensity { get; set; }
        /// <summary>
        /// Gets or sets the max value of TicksDendity property
        /// </summary>
        public double MaxDensity { get; set; }

        //TICK_LINE_BRUSH
        public static readonly DependencyProperty TickLineBrushProperty =
            DependencyProperty.Register("TickLineBrush", typeof(Brush), typeof(XAxisControl), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        /// <summary>
        /// Gets or sets the color of the timeline
        /// </summary>
        public Brush TickLineBrush
        {
            get { return (Brush)GetValue(TickLineBrushProperty); }
            set { SetValue(TickLineBrushProperty, value); }
        }

        //TICK_LINE_THICKNESS
        public static readonly DependencyProperty TickLineThicknessProperty =
            DependencyProperty.Register("TickLineThickness", typeof(double), typeof(XAxisControl), new PropertyMetadata((double)1));
        /// <summary>
        /// Gets or sets the thickness of the timeline
        /// </summary>
        public Double TickLineThickness
        {
            get { return (Double)GetValue(TickLineThicknessProperty); }
            set { SetValue(TickLineThicknessProperty, value); }
        }

        //VALUE_FORMAT
        public static readonly DependencyProperty ValueFormatProperty =
            DependencyProperty.Register("ValueFormat", typeof(string), typeof(XAxisControl), new PropertyMetadata("{0:0}", new PropertyChangedCallback(ValueFormatChangedHandler)));
        private static void ValueFormatChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is XAxisControl xAxis)) return;

            xAxis.Refresh();
        }
        /// <summary>
        /// Gets or sets the format rappresentation of the time string
        /// </summary>
        public String ValueFormat
        {
            get { return (string)GetValue(ValueFormatProperty); }
            set { SetValue(ValueFormatProperty, value); }
        }

        //UNIT
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(XAxisControl), new PropertyMetadata(""));
        /// <summary>
        /// Gets or sets the unit string to render on control
        /// </summary>
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        #endregion

        #region Constructor

        public XAxisControl()
        {
            InitializeComponent();

            RedrawEnabled = true;

            //Zoom
            MinZoom = DEF_MIN_ZOOM;
            MaxZoom = DEF_MAX_ZOOM;

            //Density
            MinDensity = DEF_MIN_DENSITY;
            MaxDensity = DEF_MAX_DENSITY;

            //When size change our moving, we need to redraw this control
            _dtRefresh = new DispatcherTimer();
            _dtRefresh.Tick += _dtRefresh_Tick; //evento
            // The property defaults do not raise the change callbacks, so the first drawing comes
            // from the first SizeChanged through this timer.
            _dtRefresh.Interval = new TimeSpan(0, 0, 0, 0, 25);

            //Hook up event
            this.SizeChanged += XAxisControl_SizeChanged;
        }

        private void _dtRefresh_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so it fires once per start. Otherwise it would keep
            // redrawing every 25 ms.
            _dtRefresh.Stop(); //NB se lo fermo vuol dire che non si attiva, quando attiviamo Refresh

            Refresh();
        }

        private void XAxisControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Redraw the lines
            if (!_dtRefresh.IsEnabled)
                _dtRefresh.Start();
        }
        #endregion

        /// <summary>
        /// Redraw the lines of the time axes
        /// </summary>
        public void Refresh()
        {
            Thread trRefresh = new Thread(new ThreadStart(RefreshThread));
            trRefresh.Start();
        }

        //Secondo Thread
        private void RefreshThread()
        {
            // While RedrawEnabled is false, a call does nothing and nothing is queued for later,
            // so after re-enabling it Refresh must be called again.
            if (!RedrawEnabled) return;

            lock (_RefreshLock) //Abbiamo messo questo lock affinchè non vengano invocati piu thread contemporaneamente
            {
                // The lock covers only posting the work to the dispatcher. The drawing itself runs
                // later on the UI thread, so queued redraws run one after another, and each clears
                // both canvases first, so the last one posted sets what is shown.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.CanvasTicks.Children.Clear(); //Quando un thread accede a questo controllo, è come se gli ci volesse del tempo, quindi accederanno piu thread e quindi égià stati
                    this.TicksText.Children.Clear();   //inseriti degli oggetti all'interno, e quindi ci risulterà ad esempio sovrascritture..

                    // A Canvas does not size itself to its children, so this fixed height reserves
                    // row 1 for the ticks. The tallest tick is 8.5 px.
                    this.CanvasTicks.Height = 10;

                    double left = 0;

                    Line tl = null; //Posso quindi innescare piu thread, aiuta a minimizzare la cpu utilizzata

                    TextBlock tb = new TextBlock();
                    TextBlock prevTb = null;

                    // This is the pixel width divided by the density, rounded to an int. For
                    // example, an ActualWidth of 400 with TicksDensity 2 gives 200.
                    int width = (int)Math.Round(this.ActualWidth / this.TicksDensity, 0); //ActualWidth, quanto è larga effettivamente la finestra
                    //TicksDensity, ci dice quanti secondi ci sono all'interno di un range
                    //In questo modo otteniamo il numero medio di determinati campioni che stanno all'interno del controllo

                    //Calcoliamo la difference da Max e Min, Esempio: abbiamo 1051 campioni disponibili e il valore di Max sara 1050 e di Min 0, da ciò calcolo la differenza
                    double difference = this.Max - this.Min;
                    difference *= this.Zoom; //viene scalata dal fattore Zoom

                    //Per calcolare la distranza tra le righe che rappresentano ciascun campione, lo calcoliamo semplicemente con divido i pixel totali(Width) per il numero medio
                    //di campioni che riesco a vedere al momento. Questa divisione mi restituirà la distanza in pixel tra un campione e l'altro
                    double interval = width / difference;

                    if (interval > 0)
                    {
                        int mod = 15;

                        // The bound includes the Zoom factor, so Zoom 2 over 0..1050 draws 2100
                        // ticks, numbered from (int)Min onward.
                        for (int i = 0; i < Math.Ceiling(difference); //i = 0, fino a quando i non arriva al numero di campioni totali (1050),
                            i++) //indipendentemente dal valore del fattore di Zoom, questo Ceiling ci fornisce il numero di campioni totali
                        {
                            try
                            {
                                int position = (int)Min + i; //Recuperiamo il numero del primo campione

                                // Ticks that are multiples of 20 are the tallest, then multiples
                                // of 10 and 5. All others get the shortest tick.
                                if (i == 0 || i % 20 == 0)
                                {
                                    tl = GetTickLine(_20TicksHeight, left);
                                    // A label is added only when this tick sits more than mod (15)
                                    // px past the right edge of the last label, so labels never
                                    // overlap. Only every fifth sample can carry one.
                                    if (prevTb == null || (prevTb != null && left > Canvas.GetLeft(prevTb) + MeasureSize(prevTb).Width + mod))
                                    {
                                        tb = GetTextBlock(position, left, 0);
                                        prevTb = tb;
                                        DrawTimeLinePosition(tb);
                                    }
                                }
                                else if (i > 0 && i % 10 == 0)
                                {
                                    tl = GetTickLine(_10TicksHeight, left);
                                    tb = null;
                                    if (prevTb == null || (prevTb != null && left > Canvas.GetLeft(prevTb) + MeasureSize(prevTb).Width + mod))
                                    {
                                        tb = GetTextBlock(position, left, 0);
                                        prevTb = tb;
                                        DrawTimeLinePosition(tb);
                                    }
                                }
                                else if (i > 0 && i % 5 == 0) //altrimenti più i+ =5
                                {
                                    //Disegno la riga
                                    tl = GetTickLine(_5TicksHeight, left);
                                    tb = null;
                                    if (prevTb == null || (prevTb != null && left > Canvas.GetLeft(prevTb) + MeasureSize(prevTb).Width + mod))
                                    {
                                        tb = GetTextBlock(position, left, 0);
                                        prevTb = tb;
                                        DrawTimeLinePosition(tb);
                                    }
                                }
                                else
                                {
                                    tl = GetTickLine(_1TickHeight, left);
                                }

                                DrawTick(tl);
                            }
                            catch (Exception) { }
                            finally
                            {
                                // This advances even when the step fails, so the ticks after it
                                // stay in their place.
                                left += interval;
                            }
                        }
                    }
                }), new object[] { });
            }
        }

        private void DrawTick(Line line)
        {
            this.CanvasTicks.Children.Add(line);
        }

        private void DrawTimeLinePosition(TextBlock tb)
        {
            this.TicksText.Children.Add(tb);
        }

        private Line GetTickLine(double height, double left)
        {
            //Line è una linea senza posizione
            Line tickLine = new Line() { X1 = 0, Y1 = 0, X2 = 0, Y2 = height, Height = height, Width = double.NaN, Stroke = this.TickLineBrush, StrokeThickness = this.TickLineThickness };

            Canvas.SetLeft(tickLine, left); //Serve a dirgli dove va posizionanto
            Canvas.SetTop(tickLine, 0);
            return tickLine;
        }

        //Ti tornerà un blocco di testo, a cui in seguito gli setteremo posizione con Cancas.SetTop e left per inserirlo nel control
        private TextBlock GetTextBlock(int value, double left, double top)
        {
            string tickValue = "0";
            // Zero is always shown as "0", whatever ValueFormat says.
            if (value != 0)
                tickValue = string.Format(this.ValueFormat, value);

            TextBlock textblock = new TextBlock { Text = tickValue, Foreground = this.TickLineBrush, FontSize = this.FontSize, FontWeight = this.FontWeight, TextAlignment = TextAlignment.Center };
            // The label is centred on its tick by shifting it left by half its measured width. A
            // blank text shifts it by 1 px.
            double textHalfWidth = 1;
            if (!string.IsNullOrWhiteSpace(tickValue))
                textHalfWidth = MeasureSize(textblock).Width / 2;

            Canvas.SetLeft(textblock, left - textHalfWidth);
            Canvas.SetTop(textblock, top);

            return textblock;
        }

        private static Size MeasureSize(TextBlock tb)
        {
            // The text is measured with the current UI culture and the same font settings as the
            // TextBlock, so the width matches what is rendered.
            var ft = new FormattedText(tb.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, Brushes.Black);
            return new Size(ft.Width, ft.Height);
        }
    }
}
