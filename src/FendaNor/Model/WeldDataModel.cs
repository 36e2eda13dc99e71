/*
 * Keeps the screen state for one opened data file and relays that file's events outward. DataFile
 * owns the wiring: whichever ObvaraFile it holds has its SelectedRecordChanged and FileNameChanged
 * routed to private handlers that re-raise them as this model's own events. On a record change the
 * handler first recomputes MapPosition from the record's coordinates, which raises
 * GMapPositionChanged, and only then raises SelectedRecordChanged, so listeners to the latter
 * already see the new position. The sort and image-selection commands are built on first read and
 * act on DataFile and SelectedWeldImage.
 */
using FendaNor.Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Interop;
using System.Security.Policy;

namespace FendaNor.Model
{
    /// <summary>
    /// Plain latitude/longitude pair with no equality override, so two points holding the same
    /// numbers still compare unequal by reference.
    /// </summary>
    public class GMapPoint 
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public GMapPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    /// <summary>
    /// Screen state for the opened data file: the selected record's map position, images, barcode
    /// and print-range choices. It passes on events from the current ObvaraFile.
    /// </summary>
    public class WeldDataModel : BaseModel, IGridSorter
    {
        private bool _IsChanged = false;
        private ObvaraFile _DataFile;
        private ObservableCollection<string> _WeldImagesList;
        private string _SelectedWeldImage;
        private System.Windows.Media.ImageSource _BarcodePicture;
        private string _Barcode;

        private long _PrintRangeStartSelected;
        private long _PrintRangeEndSelected;
        private DateTime _PrintRangeStartSelected_DateTime;
        private DateTime _PrintRangeEndSelected_DateTime;
        private bool _PrintRangeNotFullSummary;

        /// <summary>
        /// XmlIgnore keeps this drawing image out of XmlSerializer output. It is a public field, so
        /// writing it raises no change notice.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Drawing.Image BarcodeBmp;
        private GMapPoint _MapPosition;

        public event EventHandler GMapPositionChanged;
        public event EventHandler SelectedRecordChanged;
        public event EventHandler FileNameChanged;

        [DataMember]
        public bool IsChanged
        {
            get
            {
                return _IsChanged;
            }
            set
            {
                if (_IsChanged != value)
                {
                    _IsChanged = value;
                    OnPropertyChanged(() => IsChanged);
                }
            }
        }

        /// <summary>
        /// The getter creates a ObvaraFile on first read and hooks its events, so reading
        /// DataFile is never null. A setter that assigns null makes the next read build a fresh
        /// file.
        /// </summary>
        [DataMember]
        public ObvaraFile DataFile
        {
            get
            {
                if (_DataFile == null)
                {
                    _DataFile = new ObvaraFile();
                    _DataFile.SelectedRecordChanged += _DataFile_SelectedRecordChanged;
                    _DataFile.FileNameChanged += _DataFile_FileNameChanged;
                }
                return _DataFile;
            }
            set
            {
                // The old file is unhooked before being replaced, so its later events no longer
                // reach this model. The DataFile notice is raised before the new file is hooked.
                if (_DataFile != value)
                {
                    if (_DataFile != null)
                    {
                        _DataFile.SelectedRecordChanged -= _DataFile_SelectedRecordChanged;
                        _DataFile.FileNameChanged -= _DataFile_FileNameChanged;
                    }
                    _DataFile = value;
                    OnPropertyChanged(() => DataFile);
                    if (_DataFile != null)
                    {
                        _DataFile.SelectedRecordChanged += _DataFile_SelectedRecordChanged;
                        _DataFile.FileNameChanged += _DataFile_FileNameChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the file's sender through unchanged, so FileNameChanged subscribers receive the
        /// ObvaraFile as sender, unlike SelectedRecordChanged, which is raised with this model as
        /// sender.
        /// </summary>
        private void _DataFile_FileNameChanged(object sender, EventArgs e)
        {
            if (FileNameChanged != null)
            {
                FileNameChanged(sender, EventArgs.Empty);
            }
        }

        private void _DataFile_SelectedRecordChanged(object sender, EventArgs e)
        {
            // Because MapPosition compares by reference, each valid record builds a new GMapPoint
            // and always raises GMapPositionChanged, even when the coordinates match the previous
            // record. Two invalid records in a row leave it null and raise nothing the second
            // time.
            if (!DataFile.AreCoordinatesValid)
                MapPosition = null;
            else
            {
                double tmplat = Helpers.ParseCoordinate(DataFile.WeldDetails.Latitude);
                double tmplon = Helpers.ParseCoordinate(DataFile.WeldDetails.Longitude);
                MapPosition = new GMapPoint(Helpers.ParseCoordinate(DataFile.WeldDetails.Latitude), Helpers.ParseCoordinate(DataFile.WeldDetails.Longitude));
            }

            if (SelectedRecordChanged != null)
            {
                SelectedRecordChanged(this, EventArgs.Empty);
            }
        }

        [DataMember]
        public ObservableCollection<string> WeldImagesList {
            get
            {
                if (_WeldImagesList == null)
                {
                    _WeldImagesList = new ObservableCollection<string>();
                }
                return _WeldImagesList;
            }
            set
            {
                // Replacing the collection also announces HasWeldImages, since that value is read
                // from the collection's count. Adding to or removing from the existing collection
                // raises neither notice here.
                if (_WeldImagesList != value)
                {
                    _WeldImagesList = value;
                    OnPropertyChanged(() => WeldImagesList);
                    OnPropertyChanged(() => HasWeldImages);
                }
            }
        }



        [XmlIgnore]
        public bool HasWeldImages { get { return WeldImagesList.Count > 0; } }
        /// <summary>
        /// Set by SelectImage_Execute from the clicked control's DataContext; nothing here checks
        /// that the value is in WeldImagesList.
        /// </summary>
        public string SelectedWeldImage
        {
            get { return _SelectedWeldImage; }
            set
            {
                if (_SelectedWeldImage != value)
                {
                    _SelectedWeldImage = value;
                    OnPropertyChanged(() => SelectedWeldImage);
                }
            }
        }

        [XmlIgnore]
        public System.Windows.Media.ImageSource BarcodePicture
        {
            get { return _BarcodePicture; }
            set
            {
                if (_BarcodePicture != value)
                {
                    _BarcodePicture = value;
                    OnPropertyChanged(() => BarcodePicture);
                }
            }
        }

        [XmlIgnore]
        public string Barcode
        {
            get { return _Barcode; }
            set
            {
                if (_Barcode != value)
                {
                    _Barcode = value;
                    OnPropertyChanged(() => Barcode);
                }
            }
        }

        //Print by range - UI variables
        public bool PrintRangeNotFullSummary
        {
            get { return _PrintRangeNotFullSummary; }
            set
            {
                if (_PrintRangeNotFullSummary != value)
                {
                    _PrintRangeNotFullSummary = value;
                    OnPropertyChanged(() => PrintRangeNotFullSummary);
                }
            }
        }

        //Print by range - UI variables
        public long PrintRangeStartSelected
        {
            get { return _PrintRangeStartSelected; }
            set
            {
                if (_PrintRangeStartSelected != value)
                {
                    _PrintRangeStartSelected = value;
                    OnPropertyChanged(() => PrintRangeStartSelected);
                }
            }
        }

        //Print by range - UI variables
        public long PrintRangeEndSelected
        {
            get { return _PrintRangeEndSelected; }
            set
            {
                if (_PrintRangeEndSelected != value)
                {
                    _PrintRangeEndSelected = value;
                    OnPropertyChanged(() => PrintRangeEndSelected);
                }
            }
        }

        //Print by range - UI variables
        public DateTime PrintRangeStartSelected_DateTime
        {
            get { return _PrintRangeStartSelected_DateTime; }
            set 
            { 
                // DateTime != compares ticks and ignores Kind, so a value with the same ticks but
                // a different Kind counts as unchanged and is not stored.
                if (_PrintRangeStartSelected_DateTime != value)
                {
                    _PrintRangeStartSelected_DateTime = value;
                    OnPropertyChanged(() => PrintRangeStartSelected_DateTime);
                }
            }
        }

        //Print by range - UI variables
        public DateTime PrintRangeEndSelected_DateTime
        {
            get { return _PrintRangeEndSelected_DateTime; }
            set 
            { 
                if (_PrintRangeEndSelected_DateTime != value)
                {
                    _PrintRangeEndSelected_DateTime = value;
                    OnPropertyChanged(() => PrintRangeEndSelected_DateTime);
                }
            }
        }

        public GMapPoint MapPosition
        {
            get
            {
                return _MapPosition;
            }
            set
            {
                // Notices fire in this order: OnPropertyChanged for MapPosition, then
                // GMapPositionChanged. Assigning null over null, or the same object, raises
                // neither.
                if (_MapPosition != value)
                {
                    _MapPosition = value;
                    OnPropertyChanged(() => MapPosition);
                    if (GMapPositionChanged != null)
                    {
                        GMapPositionChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        

        /// <summary>
        /// Holds the last sort request. It starts as CustomID ascending and is overwritten by every
        /// SortCommand_Execute that gets past the null-records check, even when that call then
        /// throws.
        /// </summary>
        private Dictionary<string, ListSortDirectionEx> _CurrentSortParameters = new Dictionary<string, ListSortDirectionEx>() { { "CustomID", ListSortDirectionEx.Ascending } };

        #region "Commands"

        private DelegateCommand _SortCommand;
        public ICommand SortCommand
        {
            get
            {
                if (_SortCommand == null)
                {
                    _SortCommand = new DelegateCommand(SortCommand_Execute, SortCommand_CanExecute);
                }
                return _SortCommand;
            }
            // The empty setter discards any assignment, so the command is always the one built
            // lazily by the getter.
            set { }
        }

        private DelegateCommand _SelectImageCommand;
        public ICommand SelectImageCommand
        {
            get
            {
                if (_SelectImageCommand == null)
                {
                    _SelectImageCommand = new DelegateCommand(SelectImage_Execute, SelectImage_CanExecute);
                }
                return _SelectImageCommand;
            }
        }
        #endregion

        public void SortCommand_Execute(object param)
        {
            // With no records loaded, the call returns before reading param, so the stored sort
            // stays unchanged.
            if (DataFile.Records == null)
            {
                return;
            }

            //Sort Setter
            Dictionary<string, ListSortDirectionEx> sortParams = (Dictionary<string, ListSortDirectionEx>)param;
            _CurrentSortParameters = sortParams;
            // Only the first entry counts. An empty dictionary yields a default pair whose Key is
            // null; a null string matches no case, so the switch falls to the default and throws
            // NotSupportedException. A null param passes the cast but throws here from
            // FirstOrDefault.
            var sortParam = sortParams.FirstOrDefault();
            string columnName = sortParam.Key;

            // The seven listed column names return at once without touching the records. Any other
            // name throws, for example "CustomID" from the initial sort state.
            switch (columnName)
            {
                case "Weld":
                    return;
                case "Record":
                    return;
                case "DateTime":
                    return;
                case "Operator":
                    return;
                case "Voltage":
                    return;
                case "Duration":
                    return;
                case "Status":
                    return;
                default:
                    throw new NotSupportedException("Not supported sorting column !");
            }
        }

        public bool SortCommand_CanExecute(object param)
        {
            // Reading DataFile can create an empty file, so the null test never fails. Count()
            // walks Records, and the command is enabled only with at least one record.
            return (DataFile != null) && (DataFile.Records != null) && (DataFile.Records.Count() > 0);
        }

        private void SelectImage_Execute(object param)
        {
            // Expects the clicked control, whose DataContext is the image string. Any other
            // parameter, or a non-string DataContext, is ignored without changing the selection.
            Control ctrl = param as Control;
            if (ctrl == null)
            {
                return;
            }
            string selectedItem = ctrl.DataContext as string;
            if (selectedItem == null)
            {
                return;
            }
            SelectedWeldImage = selectedItem;
        }
        private bool SelectImage_CanExecute(object param)
        {
            return true;
        }

        public WeldDataModel(LabelsProvider lp)
        {
            // Reading DataFile here creates the first ObvaraFile and hooks its events before the
            // LabelsProvider is assigned. A file later set through the DataFile setter, or rebuilt
            // after null, does not receive lp from this constructor.
            DataFile.LabelsProvider = lp;
        }
    }
}
