namespace FendaNor.Common
{
    /// <summary>
    /// Signature for events that pass record data in RecordDataEventArgs.
    /// </summary>
    public delegate void RecordDataEventHandler(object sender, RecordDataEventArgs args);

    /// <summary>
    /// The data model a data view model held before and holds after a change.
    /// </summary>
    public class RecordDataEventArgs : System.EventArgs
    {
        public IDataModel OldValue { get; set; }
        public IDataModel NewValue { get; set; }
    }
}
