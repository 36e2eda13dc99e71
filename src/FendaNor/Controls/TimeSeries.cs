/*
 * Holds the display settings and data points of one plotted series as a bindable model. Each
 * property setter stores a new value only when it differs from the current one, then raises a
 * change notification through the base class's OnPropertyChanged, so bound views update only on
 * real changes. Becoming selected also raises SelectionChanged. The point collection is created on
 * first read. The three constructors fill different subsets of the settings and leave the rest at
 * their field defaults.
 */
using FendaNor.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;

namespace FendaNor.Controls
{
    public class TimeSeries : BaseModel
    {
        /// <summary>
        /// Starts true, so a new series counts as selected without ever raising SelectionChanged.
        /// </summary>
        private bool _IsSelected = true;
        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // SelectionChanged fires only on a false-to-true change, and before the
                    // property notification; deselecting raises only PropertyChanged.
                    if (_IsSelected)
                    {
                        SelectionChanged?.Invoke(this, EventArgs.Empty);
                    }
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }
        public event EventHandler SelectionChanged;

        private bool _IsVisible = true;
        public bool IsVisible
        {
            get => _IsVisible;
            set
            {
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    OnPropertyChanged(() => IsVisible);
                }
            }
        }

        private string _Title;
        public string Title
        {
            get => _Title;
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged(() => Title);
                }
            }
        }

        private string _Description;
        public string Description
        {
            get => _Description;
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    OnPropertyChanged(() => Description);
                }
            }
        }

        private Color _Color;
        public Color Color
        {
            get => _Color;
            set
            {
                if (_Color != value)
                {
                    _Color = value;
                    OnPropertyChanged(() => Color);
                }
            }
        }

        private string _Unit;
        public string Unit
        {
            get => _Unit;
            set
            {
                if (_Unit != value)
                {
                    _Unit = value;
                    OnPropertyChanged(() => Unit);
                }
            }
        }

        private string _ValueFormat;
        public string ValueFormat
        {
            get => _ValueFormat;
            set
            {
                if (_ValueFormat != value)
                {
                    _ValueFormat = value;
                    OnPropertyChanged(() => ValueFormat);
                }
            }
        }

        private ObservableCollection<DataPoint> _DataSource;
        public ObservableCollection<DataPoint> DataSource
        {
            get
            {
                // Lazy creation means reads never return null. If null was assigned through the
                // setter, the next read silently builds a new empty collection without raising
                // PropertyChanged, and later reads return that same instance.
                if (_DataSource == null)
                {
                    _DataSource = new ObservableCollection<DataPoint>();
                }

                return _DataSource;
            }
            set
            {
                // This is a reference comparison: a different collection holding the same points
                // still notifies. Points added to the current collection never pass through here;
                // bound views see them through the collection's own change events.
                if (value != _DataSource)
                {
                    _DataSource = value;
                    OnPropertyChanged(() => DataSource);
                }
            }
        }

        /// <summary>
        /// Nothing ties TopLimit to BottomLimit, so either may be set in any order. Both stay 0
        /// unless the eight-argument constructor or a caller sets them.
        /// </summary>
        private Double _TopLimit;
        public Double TopLimit
        {
            get => _TopLimit;
            set
            {
                if (_TopLimit != value)
                {
                    _TopLimit = value;
                    OnPropertyChanged(() => TopLimit);
                }
            }
        }

        private Double _BottomLimit;
        public Double BottomLimit
        {
            get => _BottomLimit;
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
        /// 1.0 is the starting value for every constructor, including the eight-argument one, which
        /// never assigns ZoomY or TickDensity.
        /// </summary>
        private Double _ZoomY = 1.0;
        public Double ZoomY
        {
            get => _ZoomY;
            set
            {
                if (_ZoomY != value)
                {
                    _ZoomY = value;
                    OnPropertyChanged(() => ZoomY);
                }
            }
        }


        private Double _TickDensity = 1.0;
        public Double TickDensity
        {
            get => _TickDensity;
            set
            {
                if (_TickDensity != value)
                {
                    _TickDensity = value;
                    OnPropertyChanged(() => TickDensity);
                }
            }
        }

        /// <summary>
        /// Without a constructor argument this is the enum's zero value; the four-argument
        /// constructor defaults it to Left.
        /// </summary>
        private YAxisLocation _Location;
        public YAxisLocation Location
        {
            get => _Location;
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
        /// These are plain fields, unlike the properties above, so assigning them raises no change
        /// notification.
        /// </summary>
        public int ActualWeldingTime;
        public int WeldingTime;

        public TimeSeries()
        {
            // Unit and ValueFormat are the only settings this constructor fills; Title,
            // Description and Color stay at their defaults and DataSource is created on first
            // read.
            Unit = "";
            // A composite format with one placeholder that renders one decimal, e.g. 3.14159 gives
            // "3.1", with the decimal separator following the current culture.
            ValueFormat = "{0:0.0}";
        }

        public TimeSeries(string title, string description, Color color, YAxisLocation location = YAxisLocation.Left)
        {
            Title = title;
            Description = description;
            Color = color;
            // This raises a DataSource notification, because the backing field is still null when
            // the new collection is compared with it.
            DataSource = new ObservableCollection<DataPoint>();
            Location = location;
            Unit = "";
            ValueFormat = "{0:0.0}";
            // These equal the field defaults, so the setters see no change and raise nothing.
            ZoomY = 1.0;
            TickDensity = 1.0;
        }

        /// <summary>
        /// unit and valueFormat are stored exactly as given. Passing null leaves them null, whereas
        /// the other constructors set an empty unit and the one-decimal format.
        /// </summary>
        public TimeSeries(string title, string unit, string valueFormat, Color color, YAxisLocation location, string description, Double topLimit, Double bottomLimit)
        {
            Title = title;
            Unit = unit;
            ValueFormat = valueFormat;
            Color = color;
            Location = location;
            Description = description;
            TopLimit = topLimit;
            BottomLimit = bottomLimit;
        }
    }
}
