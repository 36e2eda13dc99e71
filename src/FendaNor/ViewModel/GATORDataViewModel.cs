/*
 * Holds the GATOR record view state: the selected record, the loaded GatorDataModel, the active
 * tab index and a language manager. FillDetails builds a new model from the selected record's
 * SeqNo and SerialNumber and assigns it through the DataModel setter. The setter detaches this
 * object's handlers from the old model, notifies bindings, then raises RecordDataChanged with the
 * old and new models.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using FendaNor.Common;
using FendaNor.Controls;
using FendaNor.Model;

namespace FendaNor.ViewModel
{
    internal partial class GATORDataViewModel : BaseViewModel, IDataViewModel
    {
        /// <summary>
        /// Raised only by the DataModel setter, after the property-change notification, with
        /// OldValue and NewValue holding the models before and after the swap.
        /// </summary>
        public event RecordDataEventHandler RecordDataChanged;

        public GMap.NET.WindowsForms.GMapControl GMap { get; set; }

        public LineGraph WeldGraph { get; set; }

        private LanguagesManager _LanguagesManager = null;
        /// <summary>
        /// The getter creates a LanguagesManager on first read without raising a property change;
        /// the setter notifies only when the value differs.
        /// </summary>
        public LanguagesManager LanguagesManager
        {
            get
            {
                if (_LanguagesManager == null)
                {
                    _LanguagesManager = new LanguagesManager();
                }

                return _LanguagesManager;
            }
            set
            {
                if (_LanguagesManager != value)
                {
                    _LanguagesManager = value;
                    OnPropertyChanged(() => LanguagesManager);
                }
            }
        }

        public string DVMName { get { return "GatorDV"; } }

        #region Properties
        string _DATABASE_FILEPATH = string.Empty;

        private SelectedRecord _SelectedRecord = null;
        public SelectedRecord SelectedRecord
        {
            get { return _SelectedRecord; }
            set
            {
                if (_SelectedRecord != value)
                {
                    _SelectedRecord = value;
                    OnPropertyChanged(() => SelectedRecord);
                }
            }
        }


        private GatorDataModel _DataModel = null;
        public GatorDataModel DataModel
        {
            get { return _DataModel; }
            set
            {
                if (_DataModel != value)
                {
                    // The old model is captured before the field is overwritten, so its handlers
                    // can still be removed and it can be passed as OldValue.
                    GatorDataModel oldDataModel = _DataModel;
                    if (oldDataModel != null)
                    {
                        oldDataModel.SelectedRecordChanged -= DataModel_SelectedRecordChanged;
                        oldDataModel.FileNameChanged -= DataModel_FileNameChanged;
                    }

                    _DataModel = value;
                    OnPropertyChanged(() => DataModel);

                    RecordDataChanged?.Invoke(this, new RecordDataEventArgs() { OldValue = oldDataModel, NewValue = _DataModel });
                }
            }
        }

        /// <summary>
        /// Reads through to the current model, so this throws if DataModel has been set to null.
        /// </summary>
        public bool HasGPS { get { return DataModel.HasGPS; } }

        int _TabControlSelectedIndex = 0;
        public int TabControlSelectedIndex
        {
            get { return _TabControlSelectedIndex; }
            set
            {
                if (_TabControlSelectedIndex != value)
                {
                    _TabControlSelectedIndex = value;
                    OnPropertyChanged(() => TabControlSelectedIndex);
                }
            }
        }


        #endregion Properties


        #region Constructor
        public GATORDataViewModel(Dispatcher dispatcher, GATORDataViewModel gatorDataVM) : base(dispatcher, gatorDataVM)
        {
            DataModel = new GatorDataModel();
            // The database path joins the configured SQL folder and database name.
            _DATABASE_FILEPATH = Path.Combine(Globals.SQL_FOLDER, Globals.SQL_DB_NAME);
        }
        #endregion Constructor


        #region Methods
        public void FillDetails()
        {
            // SelectedRecord must be set first, because its SeqNo and SerialNumber are read
            // directly. Assigning through the setter detaches the previous model's handlers and
            // raises RecordDataChanged.
            DataModel = DataValidation.ParseDatabaseData_Gator(SelectedRecord.SeqNo, SelectedRecord.SerialNumber);
        }

        /// <summary>
        /// Detached from the old model in the DataModel setter; it takes no action.
        /// </summary>
        private void DataModel_FileNameChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Detached from the old model in the DataModel setter; reloads the details for the new
        /// selection.
        /// </summary>
        private void DataModel_SelectedRecordChanged(object sender, System.EventArgs e)
        {
            FillDetails();
        }

        public void ResetDetailsView()
        {
            // Index 0 selects the first tab; no change notification is raised if it is already
            // selected.
            TabControlSelectedIndex = 0;
        }

        #endregion Methods

    }
}
