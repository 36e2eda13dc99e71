// Stand-in for MahApps.Metro (the library is not served here). Common/MessageBoxCommon.cs keeps
// `using MahApps.Metro.Controls.Dialogs;` but calls nothing from it; a namespace exists in an
// assembly only through a type in it, so it holds one internal marker.
namespace MahApps.Metro.Controls.Dialogs
{
    internal static class NamespaceMarker { }
}
