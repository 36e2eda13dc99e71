/*
 * Declares the shared enums, the delegate for available-record changes with its argument type, and
 * three interfaces: one for a data model's map position and fitting barcode flag, one for a data
 * view model's tabs, weld graph, map, record events and details view, and one for a message box
 * page.
 */
using System;
using FendaNor.Controls;
using FendaNor.Model;
using GMap.NET.WindowsForms;
using static FendaNor.Common.MessageBoxCommon;

namespace FendaNor.Common
{
    public enum DBTable { None, WelteRix, GatorWeld, SboxWeld }
    public enum FileType { DAT, CVT, BIN, RDF, GAT, GPS }
    /// <summary>
    /// Handlers get the Gator record from before the change in OldValue and the one after it in
    /// NewValue.
    /// </summary>
    public delegate void AvailableRecordsEventHandler(object sender, AvailableRecordsEventArgs args);

    /// <summary>
    /// The Gator record shown before and after the available records changed.
    /// </summary>
    public class AvailableRecordsEventArgs : EventArgs
    {
        public GatorDataModel OldValue { get; set; }
        public GatorDataModel NewValue { get; set; }
    }

    public interface IDataModel
    {
        event EventHandler GMapPositionChanged;
        GMapPoint MapPosition { get; set; }
        bool IsFittingBarcodeAvailable { get; set; }
    }

    public interface IDataViewModel
    {
        string DVMName { get; }
        int TabControlSelectedIndex { get; set; }
        LineGraph WeldGraph { get; set; }
        GMapControl GMap { get; set; }
        event RecordDataEventHandler RecordDataChanged;
        void FillDetails();
        void ResetDetailsView();
    }

    public interface IMessageBoxPage
    {
        bool IsVisible { get; }
        void Hide();
        /// <summary>
        /// The message list is optional and is null when the caller leaves it out.
        /// </summary>
        MessageBoxPageResult ShowDialog(string message, string title, MessageButton[] buttons,
            MessageBoxPageImage image, System.Collections.Generic.List<string> messagelist = null);
        void ProcessKeyEvent(System.Windows.Input.KeyEventArgs e);
    }
}
