// Stand-in for System.Windows.Forms.DataVisualization.Charting.Chart (not in .NET, not served here).
namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : System.Windows.Forms.Control
    {
    }
}
