/*
 * Embeds a Windows Forms GMap control in a WPF dialog and plots the filtered weld records as
 * markers. The constructor creates the map, and Loaded configures it, hosts it, shares it with the
 * view model through FilterMap, subscribes to AvailableRecordsChanged and draws the first set of
 * markers. For this to work, the DataContext must already be an IShellViewModel when Loaded runs.
 * Each records-changed event clears the overlays and redraws them on the dispatcher. Clicking a
 * marker copies its record's keys into SelectedRecord and closes the dialog; a double-click zooms
 * in and a right mouse-up zooms out.
 */
using FendaNor.Common;
using FendaNor.Model;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using FendaNor.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Forms;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for FiltersDialog.xaml.
    /// </summary>
    public partial class FiltersDialog : System.Windows.Controls.UserControl
    {
        //Zoom limits for GMapControl
        public const int GMAP_MAX_ZOOM = 20;
        /// <summary>
        /// Assigned to MinZoom in Loaded; the no-results view also uses zoom 2.
        /// </summary>
        public const int GMAP_MIN_ZOOM = 2;
        /// <summary>
        /// Used as the starting zoom in Loaded and again on every records refresh.
        /// </summary>
        public const int GMAP_DEFAULT_ZOOM = 15;

        /// <summary>
        /// Set from the DataContext. Loaded and ShowPositionsOnFilteredMap use it without a null
        /// check, and any exception in Loaded falls into its empty catch.
        /// </summary>
        IShellViewModel _ShellVM;
        GMapControl filterMap;

        /// <summary>
        /// FiltersDialog Constructor
        /// </summary>
        public FiltersDialog()
        {
            InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(FiltersDialog_DataContextChanged);
            this.Loaded += new RoutedEventHandler(FiltersDialog_Loaded);
            this.Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);

            // A single instance is created here and reused by every Loaded. Loaded can run again
            // if the control is re-added to the visual tree, which is why each subscription there
            // is removed before it is added.
            this.filterMap = new GMapControl();
        }

        private void FiltersDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IShellViewModel)
            {
                this._ShellVM = e.NewValue as IShellViewModel;
            }
        }

        private void FiltersDialog_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Fill Available Records Info with Records based on Filters
                _ShellVM.AvailableRecordsChanged -= _ShellVM_AvailableRecordsChanged;
                // Removing the handler before adding it keeps exactly one subscription however
                // many times Loaded runs.
                _ShellVM.AvailableRecordsChanged += _ShellVM_AvailableRecordsChanged;

                #region FilteredMap
                //Initial values for UI
                this.filterMap.BackColor = System.Drawing.Color.Black;
                this.filterMap.Bearing = 0;
                this.filterMap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                this.filterMap.CanDragMap = true;
                this.filterMap.GrayScaleMode = false;
                this.filterMap.LevelsKeepInMemmory = 5;
                this.filterMap.MarkersEnabled = true;
                this.filterMap.MaxZoom = GMAP_MAX_ZOOM;
                this.filterMap.MinZoom = GMAP_MIN_ZOOM;
                this.filterMap.Zoom = GMAP_DEFAULT_ZOOM;
                this.filterMap.MouseWheelZoomType = MouseWheelZoomType.MousePositionAndCenter;
                this.filterMap.Name = "Filtered_Map";
                this.filterMap.NegativeMode = false;
                this.filterMap.PolygonsEnabled = true;
                // A value of 0 means a tile that fails to load is not retried.
                this.filterMap.RetryLoadTile = 0;
                this.filterMap.RoutesEnabled = true;
                this.filterMap.ShowTileGridLines = false;
                this.filterMap.ShowCenter = false;

                //Set Map provider based on Culture Info
                if (Globals.UI_LANGUAGE == "zh-CN")
                {
                    this.filterMap.MapProvider = GMapProviders.GoogleChinaMap;
                }
                else
                {
                    this.filterMap.MapProvider = GMapProviders.GoogleMap;
                }

                this.filterMap.DragButton = System.Windows.Forms.MouseButtons.Left;                
                this.filterMap.Visible = true;


                //Check for Internet
                if (!Helpers.IsInternetAvailable())
                {
                    // Offline, tiles come only from the local cache; online, they are fetched and
                    // also cached.
                    this.filterMap.Manager.Mode = AccessMode.CacheOnly;
                }
                else
                {
                    this.filterMap.Manager.Mode = AccessMode.ServerAndCache;
                }

                //Mouse events
                this.filterMap.MouseUp -= new MouseEventHandler(gMap_MouseUp);
                this.filterMap.MouseUp += new MouseEventHandler(gMap_MouseUp);
                this.filterMap.DoubleClick -= new EventHandler(gMap_DoubleClick);
                this.filterMap.DoubleClick += new EventHandler(gMap_DoubleClick);

                this.filterMap.OnMarkerClick -= new MarkerClick(filterMap_OnMarkerClick);
                this.filterMap.OnMarkerClick += new MarkerClick(filterMap_OnMarkerClick);


                this.filterMap.OnMapZoomChanged -= new MapZoomChanged(filterMap_OnMapZoomChanged);
                this.filterMap.OnMapZoomChanged += new MapZoomChanged(filterMap_OnMapZoomChanged);



                // Putting the control into the host displays it inside the WPF dialog; the same
                // instance is then handed to the view model.
                this.FilterMapHost.Child = this.filterMap;
                this._ShellVM.FilterMap = this.filterMap;
                // Draws the results that already exist; later changes arrive through
                // AvailableRecordsChanged.
                ShowPositionsOnFilteredMap();

                #endregion

            }
            catch (Exception)
            {

            }
        }



        #region filteredMap_events

        /// <summary>
        /// GMapControl Double Event - Zoom
        /// </summary>
        private void gMap_DoubleClick(object sender, EventArgs e)
        {
            (sender as GMapControl).Zoom++;
        }

        /// <summary>
        /// GMapControl Mouse Up Event - Zoom out on right click
        /// </summary>
        private void gMap_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GMapControl gMap = (GMapControl)sender;

            // Only the right button zooms out; other buttons only end a drag.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                gMap.Zoom--;
            }
        }

        private void filterMap_OnMapZoomChanged()
        {
        }

        #endregion

        private void btnResetFMapView_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the marker overlay from the current results and refits the view to those
            // markers.
            ShowPositionsOnFilteredMap();
        }

        /// <summary>
        /// AvailableRecords changed Event
        /// </summary>
        private void _ShellVM_AvailableRecordsChanged(object sender, EventArgs e)
        {
            InitLocation_Filters();
        }

        /// <summary>
        /// OnMarkerClick Event overwrite
        /// </summary>
        private void filterMap_OnMarkerClick(GMapMarker marker, EventArgs e)
        {
            // Tag holds the WeldRecord attached in ShowPositionsOnFilteredMap. The cast assumes
            // every clicked marker was created there.
            WeldRecord currRec = (WeldRecord)marker.Tag;
            SelectedRecord.SerialNumber = currRec.SerialNumber; 
            SelectedRecord.DBTable = currRec.DBTable;
            SelectedRecord.SeqNo = currRec.SeqNo;
            // Setting this to false closes the dialog once the selection keys have been copied.
            _ShellVM.IsFilterDialogOpen = false;
        }

        /// <summary>
        /// Initialize Filtered Map
        /// </summary>
        private void InitLocation_Filters()
        {
            // Returns early if no IShellViewModel has been set yet.
            if (_ShellVM == null)
            {
                return;
            }

            //Check for Internet
            if (!Helpers.IsInternetAvailable())
            {
                this.filterMap.Manager.Mode = AccessMode.CacheOnly;
            }
            else
            {
                this.filterMap.Manager.Mode = AccessMode.ServerAndCache;
            }
            // All overlays are removed so markers from the previous result set do not remain.
            this.filterMap.Overlays.Clear();
            // Dispatcher.Invoke runs synchronously on the UI thread, so the event may be raised
            // from another thread. The zoom is reset before the markers are redrawn and refitted.
            this.Dispatcher.Invoke(() => this.filterMap.Zoom = GMAP_DEFAULT_ZOOM); //15
            this.Dispatcher.Invoke(() => ShowPositionsOnFilteredMap());

        }

        /// <summary>
        /// Map all Filtered results on the FilterMap
        /// </summary>
        private void ShowPositionsOnFilteredMap()
        {
            // With no results, the map shows the whole world centred at 0,0 and zoom 2, with no
            // overlay added.
            if (_ShellVM.HasFilterResults)
            {
                try
                {

                    // A new overlay with id "OverL" is built on each call, and that id is passed
                    // to ZoomAndCenterMarkers.
                    GMapOverlay paramOverlay = new GMapOverlay("OverL");


                    foreach (WeldRecordCollection weldRecColl in _ShellVM.AvailableRecordCollection)
                    {                        

                        // Records without a GPSLocation are skipped and get no marker.
                        foreach (WeldRecord wr in weldRecColl.WeldInfo)
                        {
                            //Check if GPS Location exists
                            if (wr.GPSLocation != null)
                            {
                                PointLatLng point = new PointLatLng(wr.GPSLocation.Latitude, wr.GPSLocation.Longitude);


                                // StatusIcon 0, 1 and 2 choose the incomplete, dummy and complete
                                // marker images; any other value adds no marker. Each tooltip
                                // lists the joint number, the short date and time, and the serial
                                // number, with labels translated and English used as the fallback.
                                switch (wr.StatusIcon)
                                {
                                    case 0: //Incomplete joint
                                        GMarkerGoogle imarker = new GMarkerGoogle(point, FendaNor.Properties.Resources.GMapMarker_Incomplete);
                                        paramOverlay.Markers.Add(imarker);
                                        imarker.ToolTip = new GMapToolTip(imarker);
                                        imarker.ToolTipText = LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint Number") + ": " + wr.WeldNumber.ToString()
                                                            + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LJointDate", "Joint Date/Time") + ": " 
                                                            + wr.WeldDateTime.ToShortDateString() + " " + wr.WeldDateTime.ToShortTimeString()
                                                            + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "SerialNumber") 
                                                            + ": " + wr.SerialNumber;
                                        // Stored so filterMap_OnMarkerClick can recover the
                                        // record.
                                        imarker.Tag = wr;
                                        break;
                                    case 1://dummy joint
                                        GMarkerGoogle dmarker = new GMarkerGoogle(point, FendaNor.Properties.Resources.GMapMarker_Dummy);
                                        paramOverlay.Markers.Add(dmarker);
                                        dmarker.ToolTip = new GMapToolTip(dmarker);
                                        dmarker.ToolTipText = LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint Number") + ": " + wr.WeldNumber.ToString()
                                                            + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LJointDate", "Joint Date/Time") + ": "
                                                            + wr.WeldDateTime.ToShortDateString() + " " + wr.WeldDateTime.ToShortTimeString()
                                                            + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "SerialNumber")
                                                            + ": " + wr.SerialNumber;
                                        dmarker.Tag = wr;
                                        break;
                                    case 2: //complete joint
                                        GMarkerGoogle cmarker = new GMarkerGoogle(point, FendaNor.Properties.Resources.GMapMarker_Complete);
                                        paramOverlay.Markers.Add(cmarker);
                                        cmarker.ToolTip = new GMapToolTip(cmarker);
                                        cmarker.ToolTipText = LanguagesManager.LabelsProvider.GetLabelTranslation("LJointNumber", "Joint Number") + ": " + wr.WeldNumber.ToString()
                                                            + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LJointDate", "Joint Date/Time") + ": "
                                                            + wr.WeldDateTime.ToShortDateString() + " " + wr.WeldDateTime.ToShortTimeString()
                                                            + "\n" + LanguagesManager.LabelsProvider.GetLabelTranslation("LSerialNumber", "SerialNumber")
                                                            + ": " + wr.SerialNumber;
                                        cmarker.Tag = wr;
                                        break;
                                    default:
                                        break;
                                }

                            }
                        }

                      
                    }

                    // The overlay is added after all markers are built, so it is displayed in one
                    // step.
                    this.filterMap.Overlays.Add(paramOverlay);
                    this.filterMap.Visible = true;

                    // Fits the view to every marker in this overlay, for example ending at zoom
                    // 15.
                    this.filterMap.ZoomAndCenterMarkers(paramOverlay.Id);
                    // Steps one level wider, so a fit at 15 becomes 14 and markers on the edge
                    // stay inside the view.
                    this.filterMap.Zoom--;

                }
                catch (Exception)
                {
                }

            }
            else
            {
                // Zoom 2 equals GMAP_MIN_ZOOM, the widest view allowed.
                this.filterMap.Position = new PointLatLng(0, 0);
                this.filterMap.Zoom = 2;
            }
        }
    }
}
