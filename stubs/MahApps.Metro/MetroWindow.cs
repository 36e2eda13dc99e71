// Stand-in for MahApps.Metro's MetroWindow (the library is not served here): a plain WPF Window.
namespace MahApps.Metro.Controls
{
    public class MetroWindow : System.Windows.Window
    {
    }
}
