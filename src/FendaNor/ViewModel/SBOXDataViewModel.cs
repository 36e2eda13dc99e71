/*
 * A view model for one welding record's detail view, with a map position and a chart of its
 * recorded signals. FillDetails loads the record named by SelectedRecord into DataModel, then
 * starts a background task running UpdateChart. UpdateChart builds three TimeSeries (supply
 * voltage, output current, output voltage) and fills each through FillDataPoint from the model's
 * lists. It then swaps in a new GraphSeriesCollection, so the chart binding sees one change. If
 * any step fails, the chart is emptied and the x-axis range is collapsed.
 */
using FendaNor.Common;
using FendaNor.Controls;
using Range = FendaNor.Controls.Range;
using FendaNor.Model;
using GMap.NET.WindowsForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Threading;

namespace FendaNor.ViewModel
{
    internal class SBOXDataViewModel : BaseViewModel, IDataViewModel
    {
        public event RecordDataEventHandler RecordDataChanged;

        private string _DATABASE_FILEPATH = null;
        private LanguagesManager _LanguagesManager = null;
        private SelectedRecord _SelectedRecord = null;
        private SboxDataModel _DataModel = null;
        private GMapPoint _MapPosition = null;
        private int _TabControlSelectedIndex = 0;
        private ObservableCollection<TimeSeries> _GraphSeriesCollection = null;
        private Range _XAxisRange = null;

        public string DVMName { get { return "SboxDV"; } }

        public LineGraph WeldGraph { get; set; }
        /// <summary>
        /// Created on first read, so callers never get null even if no manager was injected.
        /// </summary>
        public LanguagesManager LanguagesManager { get { if (_LanguagesManager == null) { _LanguagesManager = new LanguagesManager(); } return _LanguagesManager; } set { if (_LanguagesManager != value) { _LanguagesManager = value; OnPropertyChanged(() => LanguagesManager); } } }
        public SelectedRecord SelectedRecord { get { return _SelectedRecord; } set { if (_SelectedRecord != value) { _SelectedRecord = value; OnPropertyChanged(() => SelectedRecord); } } }
        // Raises RecordDataChanged as GATORDataViewModel does, so the view redraws the map for each record.
        public SboxDataModel DataModel { get { return _DataModel; } set { if (_DataModel != value) { SboxDataModel oldDataModel = _DataModel; _DataModel = value; OnPropertyChanged(() => DataModel); RecordDataChanged?.Invoke(this, new RecordDataEventArgs() { OldValue = oldDataModel, NewValue = _DataModel }); } } }
        public GMapControl GMap { get; set; }
        public GMapPoint MapPosition { get { return _MapPosition; } set { if (_MapPosition != value) { _MapPosition = value; OnPropertyChanged(() => MapPosition); } } }
        public int TabControlSelectedIndex { get { return _TabControlSelectedIndex; } set { if (_TabControlSelectedIndex != value) { _TabControlSelectedIndex = value; OnPropertyChanged(() => TabControlSelectedIndex); } } }
        /// <summary>
        /// Read lazily as an empty collection, but UpdateChart replaces the whole collection rather
        /// than changing its items.
        /// </summary>
        public ObservableCollection<TimeSeries> GraphSeriesCollection { get { if (_GraphSeriesCollection == null) { _GraphSeriesCollection = new ObservableCollection<TimeSeries>(); } return _GraphSeriesCollection; } set { if (_GraphSeriesCollection != value) { _GraphSeriesCollection = value; OnPropertyChanged(() => GraphSeriesCollection); } } }
        public Range XAxisRange { get { return _XAxisRange; } set { if (_XAxisRange != value) { _XAxisRange = value; OnPropertyChanged(() => XAxisRange); } } }

        /// <summary>
        /// Falls back to the English text when the labels provider has no translation for the key.
        /// </summary>
        public string MissingGraphDataText { get { return LanguagesManager.LabelsProvider.GetLabelTranslation("LMissingDataText", "No data to show"); } }

        public SBOXDataViewModel(Dispatcher dispatcher, SBOXDataViewModel sboxDataVM) : base(dispatcher ,sboxDataVM)
        {
            // Starts with an empty model so bindings to DataModel have an object before any record
            // is loaded.
            this.DataModel = new SboxDataModel();
            _DATABASE_FILEPATH = Path.Combine(Globals.SQL_FOLDER, Globals.SQL_DB_NAME);
        }

        /// <summary>
        /// SelectedRecord must be set first; a null record throws here, outside UpdateChart's
        /// catch.
        /// </summary>
        public void FillDetails()
        {
            DataModel = DataValidation.ParseDatabaseData_Sbox(SelectedRecord.SeqNo, SelectedRecord.SerialNumber);
            // The chart is built on a separate task, so FillDetails returns once DataModel has
            // been replaced and its change events have fired.
            Task updateChartTask = new Task(new Action(UpdateChart));
            updateChartTask.Start();
        }

        private void UpdateChart()
        {
            try
            {
                TimeSeries supplyVoltage = new TimeSeries(LanguagesManager.LabelsProvider.GetLabelTranslation("LSupplyVoltage", "Supply voltage"), "V", "{0:0.0}", Colors.Navy, YAxisLocation.Left, "Input", 300, 0)
                {
                    ActualWeldingTime = this.DataModel.ActualWeldingTime,
                    WeldingTime = this.DataModel.TargetWeldingTime
                };

                TimeSeries outputCurrent = new TimeSeries(LanguagesManager.LabelsProvider.GetLabelTranslation("LOutputCurrent", "Output current"), "A", "{0:0.0}", Colors.Green, YAxisLocation.Right, "Output", 150, 0)
                {
                    ActualWeldingTime = this.DataModel.ActualWeldingTime,
                    WeldingTime = this.DataModel.TargetWeldingTime
                };

                TimeSeries outputVoltage = new TimeSeries(LanguagesManager.LabelsProvider.GetLabelTranslation("LOutputVoltage", "Output voltage"), "V", "{0:0.0}", Colors.Crimson, YAxisLocation.Left, "Output", 100, 0)
                {
                    ActualWeldingTime = this.DataModel.ActualWeldingTime,
                    WeldingTime = this.DataModel.TargetWeldingTime
                };

                // Series go into a plain list and are published only at the end, so a failure
                // partway leaves the old collection in place until the catch empties it.
                List<TimeSeries> temporarySeriesCollection = new List<TimeSeries>();
                temporarySeriesCollection.Add(supplyVoltage);
                temporarySeriesCollection.Add(outputCurrent);
                temporarySeriesCollection.Add(outputVoltage);

                FillDataPoint(DataModel.RecordedSupplyVolts, DataModel.RecordedTime, supplyVoltage);
                FillDataPoint(DataModel.RecordedOutputCurrent, DataModel.RecordedTime, outputCurrent);
                FillDataPoint(DataModel.RecordedOutputVolts, DataModel.RecordedTime, outputVoltage);

                this.GraphSeriesCollection = new ObservableCollection<TimeSeries>(temporarySeriesCollection);
            }
            catch (Exception err)
            {
                // Any exception, such as a time list shorter than the data or an empty time list,
                // ends here with an empty chart and a logged message.
                this.GraphSeriesCollection = new ObservableCollection<TimeSeries>();
                if (XAxisRange != null) { XAxisRange.Max = 0; XAxisRange.Min = 0; }
                Globals.LogError("Updating Chart failed. Error: " + err.Message);
            }
        }

        /// <summary>
        /// Pairs data[i] with times[i] by index, so times must hold at least as many entries as
        /// data. The series is framed by zero-valued points at each end, so the line starts and
        /// ends at zero.
        /// </summary>
        private static void FillDataPoint(List<double> data, List<double> times, TimeSeries series)
        {
            // Leading anchor point at time 0 with value 0 and sample 0.
            series.DataSource.Add(new DataPoint(0, 0, "", 0, 0, ""));

            double finalTime = 0.0;
            int sample = 1;
            int finalSample = 0;

            foreach (double value in data)
            {
                // Values above the series' TopLimit are clipped to it, both in the plotted point
                // and its tooltip. For example, with TopLimit 300 and data [5, 400] at times [0.5,
                // 1.0], the points are (0,0), (0.5,5), (1.0,300), and then (1.1,0).
                double currentValue = value > series.TopLimit ? series.TopLimit : value;
                string pointInfo = string.Format("Sample: {0} \nValue: {1:0.00} {2} \nTime: {3:0.00}s", sample, currentValue, series.Unit, times[sample-1]);
                series.DataSource.Add(new DataPoint(times[sample - 1], currentValue, pointInfo, sample, times[sample - 1], series.Unit));
                sample++;
            }

            // Uses the last entry of times, not the time of the last data value, and throws if
            // times is empty.
            finalTime = times.Last() + 0.1;
            // After the loop, sample is one past the last data index, so the trailing point gets
            // the next sample number.
            finalSample = sample;

            series.DataSource.Add(new DataPoint(finalTime, 0, "", finalSample, finalTime, ""));
        }

        public void ResetDetailsView()
        {
            // Returns the tab control to its first tab.
            this.TabControlSelectedIndex = 0;
        }
    }
}
