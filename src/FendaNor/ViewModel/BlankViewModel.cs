/*
 * An IDataViewModel that shows nothing: its name is empty, FillDetails and ResetDetailsView do
 * nothing, and the map, position, tab and graph properties just store what is assigned to them.
 */
using GMap.NET.WindowsForms;
using System.Windows.Threading;
using FendaNor.Common;
using FendaNor.Model;
using FendaNor.Controls;


namespace FendaNor.ViewModel
{
    class BlankViewModel : BaseViewModel, IDataViewModel
    {
        public string DVMName
        {
            get { return ""; }
        }

        public event RecordDataEventHandler RecordDataChanged;

        public GMapControl GMap { get; set; }
        public GMapPoint MapPosition { get; set; }
        public int TabControlSelectedIndex { get; set; }
        public LineGraph WeldGraph { get; set; }

        public BlankViewModel(Dispatcher dispatcher, BlankViewModel blankVM)
            : base(dispatcher, blankVM)
        {
        }

        public void FillDetails()
        {
        }

        public void ResetDetailsView()
        {
        }
    }
}
