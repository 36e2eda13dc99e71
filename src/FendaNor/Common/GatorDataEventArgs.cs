using System;
using FendaNor.Model;

namespace FendaNor.Common
{
    /// <summary>
    /// Signature for events that pass the old and new GATOR data in GatorDataEventArgs.
    /// </summary>
    public delegate void GatorDataEventHandler(object sender, GatorDataEventArgs args);

    /// <summary>
    /// Carries the GATOR data model before and after a change of GatorViewModel.GatorData.
    /// </summary>
    public class GatorDataEventArgs : EventArgs
    {
        public GatorDataModel OldValue { get; set; }
        public GatorDataModel NewValue { get; set; }
    }
}
