using System.Windows.Controls;

namespace FendaNor.Controls
{
    /// <summary>
    /// Which side a Y axis sits on; Left is 0, so it is the default.
    /// </summary>
    public enum YAxisLocation
    {
        Left,
        Right
    }
}
