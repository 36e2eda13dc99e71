/*
 * Loads one Solnorix weld record and turns its recorded supply voltage, output current and output
 * voltage into three chart series. FillDetails clears RecordLoaded on the dispatcher and parses
 * the record named by SelectedRecord. It then assigns DataModel, which raises RecordDataChanged so
 * the view redraws its map, and starts UpdateChart on a task. UpdateChart spaces samples by an
 * interval derived from the welding time. It sets RecordLoaded back to true on the dispatcher
 * whether or not building the chart succeeded.
 */
using GMap.NET.WindowsForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Threading;
using FendaNor.Common;
using FendaNor.Model;
using FendaNor.Controls;
using Range = FendaNor.Controls.Range;

namespace FendaNor.ViewModel
{
    class SolnorixDataViewModel : BaseViewModel, IDataViewModel
    {
        private string _DATABASE_FILEPATH;
        private LanguagesManager _LanguagesManager;
        private SelectedRecord _SelectedRecord;
        private bool _RecordLoaded;
        private SolnorixDataModel _DataModel;

        public string DVMName
        {
            get { return "SolnorixDV"; }
        }

        public event RecordDataEventHandler RecordDataChanged;
        public GMapControl GMap { get; set; }
        public LineGraph WeldGraph { get; set; }

        private int _TabControlSelectedIndex;
        private ObservableCollection<TimeSeries> _GraphSeriesCollection;
        private Range _XAxisRange;

        #region Properties

        /// <summary>
        /// Created lazily on first read, so UpdateChart and MissingGraphDataText get translations
        /// even when none was assigned.
        /// </summary>
        public LanguagesManager LanguagesManager
        {
            get
            {
                if (_LanguagesManager == null) { _LanguagesManager = new LanguagesManager(); }
                return _LanguagesManager;
            }
            set
            {
                if (_LanguagesManager != value)
                {
                    _LanguagesManager = value;
                    OnPropertyChanged(() => this.LanguagesManager);
                }
            }
        }
        public SelectedRecord SelectedRecord
        {
            get { return _SelectedRecord; }
            set
            {
                if (_SelectedRecord != value)
                {
                    _SelectedRecord = value;
                    OnPropertyChanged(() => this.SelectedRecord);
                }
            }
        }
        public bool RecordLoaded
        {
            get { return _RecordLoaded; }
            set
            {
                if (_RecordLoaded != value)
                {
                    _RecordLoaded = value;
                    OnPropertyChanged(() => this.RecordLoaded);
                }
            }
        }
        public SolnorixDataModel DataModel
        {
            get { return _DataModel; }
            set
            {
                if (_DataModel != value)
                {
                    SolnorixDataModel oldDataModel = _DataModel;
                    _DataModel = value;
                    OnPropertyChanged(() => this.DataModel);
                    // As in GATORDataViewModel: the view moves its map handler to the new model and
                    // redraws the map, since the view model, and so the map's DataContext, stays.
                    RecordDataChanged?.Invoke(this, new RecordDataEventArgs() { OldValue = oldDataModel, NewValue = _DataModel });
                }
            }
        }
        /// <summary>
        /// Reads straight through to DataModel, so it needs a non-null DataModel. It raises no
        /// change notification of its own.
        /// </summary>
        public Boolean HasGPS
        {
            get { return DataModel.HasGPS; }
        }
        public int TabControlSelectedIndex
        {
            get { return _TabControlSelectedIndex; }
            set
            {
                if (_TabControlSelectedIndex != value)
                {
                    _TabControlSelectedIndex = value;
                    OnPropertyChanged(() => this.TabControlSelectedIndex);
                }
            }
        }
        /// <summary>
        /// The getter never returns null, since it creates an empty collection on first read.
        /// UpdateChart replaces the whole collection, so listeners learn of new series through this
        /// setter's PropertyChanged.
        /// </summary>
        public ObservableCollection<TimeSeries> GraphSeriesCollection
        {
            get
            {
                if (_GraphSeriesCollection == null)
                    _GraphSeriesCollection = new ObservableCollection<TimeSeries>();
                return _GraphSeriesCollection;
            }
            set
            {
                if (_GraphSeriesCollection != value)
                {
                    _GraphSeriesCollection = value;
                    OnPropertyChanged(() => this.GraphSeriesCollection);
                }
            }
        }
        public Range XAxisRange
        {
            get { return _XAxisRange; }
            set
            {
                if (_XAxisRange != value)
                {
                    _XAxisRange = value;
                    OnPropertyChanged(() => this.XAxisRange);
                }
            }
        }
        public string MissingGraphDataText
        {
            get
            {
                return LanguagesManager.LabelsProvider.GetLabelTranslation("LMissingDataText", "No data to show");
            }
        }

        #endregion

        #region Constructor
        public SolnorixDataViewModel(Dispatcher dispatcher, SolnorixDataViewModel solnorixDataVM)
            : base(dispatcher, solnorixDataVM)
        {
            // RecordDataChanged has no handlers yet, so here the setter only stores the model and
            // raises PropertyChanged.
            DataModel = new SolnorixDataModel();
            _DATABASE_FILEPATH = System.IO.Path.Combine(Globals.SQL_FOLDER, Globals.SQL_DB_NAME);
        }
        #endregion
        #region Private Method
        private void UpdateChart()
        {
            try
            {
                List<TimeSeries> sourceCollection = new List<TimeSeries>();

                // Supply and output voltage use the left axis and output current the right. Each
                // series carries both welding times from the record.
                TimeSeries supplyVts = new TimeSeries(LanguagesManager.LabelsProvider.GetLabelTranslation("LSupplyVoltage", "Supply voltage"), "V", "{0:0.0}", Colors.Navy, YAxisLocation.Left, "Input", 300, 0)
                { ActualWeldingTime = DataModel.ActualWeldingTime, WeldingTime = DataModel.WeldingTime };
                sourceCollection.Add(supplyVts);

                TimeSeries outputCurr = new TimeSeries(LanguagesManager.LabelsProvider.GetLabelTranslation("LOutputCurrent", "Output current"), "A", "{0:0.0}", Colors.Green, YAxisLocation.Right, "Output", 150, 0)
                { ActualWeldingTime = DataModel.ActualWeldingTime, WeldingTime = DataModel.WeldingTime };
                sourceCollection.Add(outputCurr);

                TimeSeries outputVts = new TimeSeries(LanguagesManager.LabelsProvider.GetLabelTranslation("LOutputVoltage", "Output voltage"), "V", "{0:0.0}", Colors.Crimson, YAxisLocation.Left, "Output", 100, 0)
                { ActualWeldingTime = DataModel.ActualWeldingTime, WeldingTime = DataModel.WeldingTime };
                sourceCollection.Add(outputVts);

                // Splits the set welding time, or the actual time when no set time is given, into
                // 124 steps, with a floor of 0.1 s. Example: WeldingTime 62 gives 0.5 s per
                // sample; WeldingTime 0 with ActualWeldingTime 10 gives about 0.08, which is
                // raised to 0.1.
                double interval = (DataModel.WeldingTime > 0 ? DataModel.WeldingTime : DataModel.ActualWeldingTime) / 124.0;
                if (interval < 0.1)
                    interval = 0.1;
                // FillDataPoint throws when ActualWeldingTime is 0 or less, and the catch then
                // shows an empty chart. GraphSeriesCollection is assigned only after all three
                // fills, so partly filled series never reach it.
                FillDataPoint(DataModel.RecordedSupplyVolts, DataModel.ActualWeldingTime, supplyVts, interval);
                FillDataPoint(DataModel.RecordedOutputCurrent, DataModel.ActualWeldingTime, outputCurr, interval);
                FillDataPoint(DataModel.RecordedOutputVolts, DataModel.ActualWeldingTime, outputVts, interval);

                GraphSeriesCollection = new ObservableCollection<TimeSeries>(sourceCollection);
            }
            catch (Exception ex)
            {
                GraphSeriesCollection = new ObservableCollection<TimeSeries>();
                if (XAxisRange != null)
                {
                    XAxisRange.Max = 0.0;
                    XAxisRange.Min = 0.0;
                }

                Globals.LogError($"Updating Chart failed. Error: {ex.Message}");
            }
            // Runs after both the success and failure paths. It goes through the dispatcher
            // because UpdateChart runs on the task that FillDetails starts.
            Dispatcher.Invoke(new Action(() => { RecordLoaded = true; }));
        }
        /// <summary>
        /// Appends one point per reading, interval apart, and brackets the readings with
        /// zero-valued points at time 0 and one step after the last reading. actualWeldingTime is
        /// only checked, not used in the times.
        /// </summary>
        private static void FillDataPoint(List<double> data, int actualWeldingTime, TimeSeries series, double interval)
        {
            if (actualWeldingTime <= 0)
                throw new Exception("Invalid Actual Welding Time. Value must be > 0");
            if (interval <= 0)
                throw new Exception("Invalid Interval. Value must be > 0");

            series.DataSource.Add(new DataPoint(0, 0, "", 0, 0, "")); //Required for proper smooth filling of the series colour.

            double time = 0;
            double totalTime = 0;
            int lastSample = 0;

            int sample = 1;
            // Example: readings 230, 231 and 229 with interval 0.5 give points at 0, 0.5 and 1.0
            // for samples 1 to 3. The closing zero point then falls at 1.5 as sample 4.
            data.ForEach(reading =>
            {
                // Readings above series.TopLimit are clipped to it, and the tooltip shows the
                // clipped value.
                double yValue = reading > series.TopLimit ? series.TopLimit : reading;
                string tooltip = String.Format("Sample: {0} \nValue: {1:0.00} {2} \nTime: {3:0.00}s", sample, yValue, series.Unit, time);
                series.DataSource.Add(new DataPoint(time, yValue, tooltip, sample, time, series.Unit));
                time += interval;

                sample++;
            });

            totalTime = time;
            lastSample = sample;
            series.DataSource.Add(new DataPoint(totalTime, 0, "", lastSample, totalTime, "")); //Required for proper smooth filling of the series colour.
        }

        #endregion

        #region Public APIs
        /// <summary>
        /// Needs SelectedRecord to be set. DataModel is assigned on the calling thread, and the
        /// view marshals its own map work. The method returns before the chart task sets
        /// RecordLoaded.
        /// </summary>
        public void FillDetails()
        {
            Dispatcher.Invoke(new Action(() => { this.RecordLoaded = false; }));
            DataModel = DataValidation.ParseDatabaseData_Solnorix(SelectedRecord.SeqNo, SelectedRecord.SerialNumber);
            Model.SelectedRecord.SourceFile = DataModel.SourceFile;
            var t = new Task(UpdateChart);
            t.Start();
        }

        /// <summary>
        /// Only the tab index is reset; the loaded record and chart are kept.
        /// </summary>
        public void ResetDetailsView()
        {
            this.TabControlSelectedIndex = 0;
        }
        #endregion

    }
}
