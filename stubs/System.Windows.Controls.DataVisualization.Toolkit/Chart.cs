// Stand-in for the WPF Toolkit's System.Windows.Controls.DataVisualization.Charting.Chart (the
// library is not served here): a WPF Control that holds its series.
using System.Collections.ObjectModel;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
        public Collection<object> Series { get; } = new Collection<object>();
    }
}
