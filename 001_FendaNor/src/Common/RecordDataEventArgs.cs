namespace FendaNor.Common
{
    /// <summary>
    /// Signature for events that pass record data in RecordDataEventArgs.
    /// </summary>
    public delegate void RecordDataEventHandler(object sender, RecordDataEventArgs args);
}
