/*
 * Holds the settings and data points of one plotted line series: title, description, color, unit,
 * value format, limits, vertical zoom, tick density and which Y axis side it belongs to. Each
 * property setter compares the new value with the stored one, and only on a change stores it and
 * calls the base class's OnPropertyChanged, so a notification fires only for a real change. The
 * data points live in an ObservableCollection that the getter creates on first read if none was
 * set. Selecting the series also raises SelectionChanged. The two welding-time counters are plain
 * fields with no change notification.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace FendaNor.Controls
{
    public class LineSerie : FendaNor.Common.BaseModel
    {
        /// <summary>
        /// Leaves Title, Description, Color and Location at their type defaults; DataSource is
        /// still usable because its getter creates an empty collection on first read.
        /// </summary>
        public LineSerie()
        {
            Unit = "";
            // Composite format with one decimal place, e.g. 3.14 formats as "3.1", with the
            // decimal separator taken from the formatting culture.
            ValueFormat = "{0:0.0}";
        }

        /// <summary>
        /// Location is YAxisLocation.Left when omitted; ZoomY and TickDensity are set to 1 here
        /// although their fields already start at 1.
        /// </summary>
        public LineSerie(string title, string description, Color color, YAxisLocation location = YAxisLocation.Left)
        {
            Title = title;
            Description = description;
            Color = color;
            DataSource = new ObservableCollection<DataPoint>();
            Location = location;
            Unit = "";
            ValueFormat = "{0:0.0}";
            ZoomY = 1;
            TickDensity = 1;
        }

        /// <summary>
        /// Series start selected, so the first possible change is to false, which raises no
        /// SelectionChanged.
        /// </summary>
        bool _IsSelected = true;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // SelectionChanged fires only on a change to true, and it runs before
                    // OnPropertyChanged is called for IsSelected.
                    if (_IsSelected && SelectionChanged != null)
                    {
                        SelectionChanged.Invoke(this, System.EventArgs.Empty);
                    }
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }

        bool _IsVisible = true;
        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    OnPropertyChanged(() => IsVisible);
                }
            }
        }

        string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged(() => Title);
                }
            }
        }

        string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    OnPropertyChanged(() => Description);
                }
            }
        }

        Color _Color;
        public Color Color
        {
            get { return _Color; }
            set
            {
                if (_Color != value)
                {
                    _Color = value;
                    OnPropertyChanged(() => Color);
                }
            }
        }

        string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit != value)
                {
                    _Unit = value;
                    OnPropertyChanged(() => Unit);
                }
            }
        }

        string _ValueFormat;
        public string ValueFormat
        {
            get { return _ValueFormat; }
            set
            {
                if (_ValueFormat != value)
                {
                    _ValueFormat = value;
                    OnPropertyChanged(() => ValueFormat);
                }
            }
        }

        ObservableCollection<DataPoint> _DataSource;
        public ObservableCollection<DataPoint> DataSource
        {
            get
            {
                // Lazy creation also covers a null assigned through the setter: the next read gets
                // a fresh empty collection, and no change notification is raised for it.
                if (_DataSource == null)
                {
                    _DataSource = new ObservableCollection<DataPoint>();
                }

                return _DataSource;
            }
            set
            {
                // Compared by reference, so assigning the same collection instance again raises
                // nothing even if its contents were altered; item changes are reported by the
                // collection's own CollectionChanged event.
                if (value != _DataSource)
                {
                    _DataSource = value;
                    OnPropertyChanged(() => DataSource);
                }
            }
        }

        double _TopLimit;
        public double TopLimit
        {
            get { return _TopLimit; }
            set
            {
                if (_TopLimit != value)
                {
                    _TopLimit = value;
                    OnPropertyChanged(() => TopLimit);
                }
            }
        }

        double _BottomLimit;
        public double BottomLimit
        {
            get { return _BottomLimit; }
            set
            {
                if (_BottomLimit != value)
                {
                    _BottomLimit = value;
                    OnPropertyChanged(() => BottomLimit);
                }
            }
        }

        /// <summary>
        /// Vertical zoom factor with no range enforced here, unlike XAxisControl, which clamps its
        /// Zoom.
        /// </summary>
        double _ZoomY = 1;
        public double ZoomY
        {
            get { return _ZoomY; }
            set
            {
                if (_ZoomY != value)
                {
                    _ZoomY = value;
                    OnPropertyChanged(() => ZoomY);
                }
            }
        }

        double _TickDensity = 1;
        public double TickDensity
        {
            get { return _TickDensity; }
            set
            {
                if (_TickDensity != value)
                {
                    _TickDensity = value;
                    OnPropertyChanged(() => TickDensity);
                }
            }
        }

        YAxisLocation _Location;
        public YAxisLocation Location
        {
            get { return _Location; }
            set
            {
                if (_Location != value)
                {
                    _Location = value;
                    OnPropertyChanged(() => Location);
                }
            }
        }

        /// <summary>
        /// Plain public fields: writing them raises no property change, so anything showing them
        /// must read them again.
        /// </summary>
        public int ActualWeldingTime = 0;
        public int WeldingTime = 0;

        /// <summary>
        /// Raised with empty event args from the IsSelected setter when the series becomes
        /// selected.
        /// </summary>
        public event System.EventHandler SelectionChanged;
    }
}
