/*
 * Declares what a Gator view model exposes: three events, the current and previous window state,
 * print and save image commands, app settings, the GATOR data, a printer dialog and a map control.
 */
using System;
using FendaNor.Model;

namespace FendaNor.Common
{
    /// <summary>
    /// Interface IGatorViewModel: what GatorView binds to in its view model.
    /// </summary>
    public interface IGatorViewModel
    {
        event EventHandler WindowStateChanged;
        event EventHandler ResetDetailsView;
        /// <summary>
        /// Handlers get both the old and the new GatorDataModel through GatorDataEventArgs, not
        /// just a notice that the data changed.
        /// </summary>
        event GatorDataEventHandler GatorDataChanged;

        System.Windows.WindowState PreviousWindowState { get; set; }
        System.Windows.WindowState WindowState { get; set; }

        System.Windows.Input.ICommand PrintImageCommand { get; }
        System.Windows.Input.ICommand SaveImageCommand { get; }

        Settings AppSettings { get; set; }
        GatorDataModel GatorData { get; set; }

        FendaNor.Dialogs.PrinterDialog PrinterDialog { get; set; }
        GMap.NET.WindowsForms.GMapControl GMap { get; set; }
    }
}
