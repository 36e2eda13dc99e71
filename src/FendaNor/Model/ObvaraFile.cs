/*
 * Holds the weld records of an opened file, the details of the selected weld and a labels
 * provider, and raises PropertyChanged on each real change. Assigning a different WeldDetails also
 * announces AreCoordinatesValid, which is computed from it, and then raises SelectedRecordChanged
 * so listeners can react to the new selection.
 */
using FendaNor.Common;
using System;
using System.Collections.ObjectModel;

namespace FendaNor.Model
{
    /// <summary>
    /// The opened data file behind WeldDataModel: its weld records and the details of the
    /// selected weld. Setting WeldDetails selects a weld and raises SelectedRecordChanged.
    /// </summary>
    public class ObvaraFile : BaseModel
    {
        private WeldDetails _WeldDetails;
        private ObservableCollection<WeldRecord> _Records;
        private LabelsProvider _LabelsProvider;

        public event EventHandler SelectedRecordChanged;
        public event EventHandler FileNameChanged;

        public WeldDetails WeldDetails
        {
            get { return _WeldDetails; }
            set
            {
                if (_WeldDetails != value)
                {
                    _WeldDetails = value;
                    OnPropertyChanged(() => WeldDetails);
                    // AreCoordinatesValid has no field of its own, so its change has to be
                    // announced here whenever the weld behind it changes. Without this line,
                    // bindings would keep showing the state of the previous weld.
                    OnPropertyChanged(() => AreCoordinatesValid);
                    // This runs after both notifications, so handlers already see the updated
                    // values. Assigning null also raises it.
                    if (SelectedRecordChanged != null)
                    {
                        SelectedRecordChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public ObservableCollection<WeldRecord> Records
        {
            get { return _Records; }
            set
            {
                if (_Records != value)
                {
                    _Records = value;
                    OnPropertyChanged(() => Records);
                }
            }
        }

        public LabelsProvider LabelsProvider
        {
            get { return _LabelsProvider; }
            set
            {
                if (_LabelsProvider != value)
                {
                    _LabelsProvider = value;
                    OnPropertyChanged(() => LabelsProvider);
                }
            }
        }

        // the selected weld carries a usable position
        public bool AreCoordinatesValid
        {
            get { return (_WeldDetails != null) && Helpers.AreCoordinatesValid(_WeldDetails.Latitude, _WeldDetails.Longitude); }
        }
    }
}
