#region Using directives

using System.ComponentModel;

#endregion Using directives

namespace FendaNor.Model
{
    /// <summary>
    /// Error codes with corresponding description
    /// </summary>
    public enum ErrorStatus
    {
        /// <summary>
        /// Power failed
        /// </summary>
        [Description("Power failed")]
        PowerFailed = 0,

        /// <summary>
        /// Connection fault
        /// </summary>
        [Description("Connection fault")]
        FittingDisconnected = 1,

        /// <summary>
        /// Low current
        /// </summary>
        [Description("Low current")]
        LowCurrent = 2,

        /// <summary>
        /// Low voltage
        /// </summary>
        [Description("Low voltage")]
        LowVoltage = 3, 

        /// <summary>
        /// High voltage
        /// </summary>
        [Description("High voltage")]
        HighVoltage = 4,

        /// <summary>
        /// Stop button pressed
        /// </summary>
        [Description("Stop button pressed")]
        StopButtonPressed = 5,

        /// <summary>
        /// Stuck button
        /// </summary>
        [Description("Stuck button")]
        StuckButton = 6,

        /// <summary>
        /// Start relay pin sense high
        /// </summary>
        [Description("Start relay pin sense high")]
        StartRelay = 7,

        /// <summary>
        /// Current surge
        /// </summary>
        [Description("Current surge")]
        CurrentSurge = 8
    }

    /// <summary>
    /// To be applied as display filter on MapView graph
    /// </summary>
    public enum Filter
    {
        /// <summary>
        /// by weld status
        /// </summary>
        [Description("Status")]
        Status = 0,

        /// <summary>
        /// by operator
        /// </summary>
        [Description("Operator")]
        Operator = 1,

        /// <summary>
        /// by map location
        /// </summary>
        [Description("MapPosition")]
        Location = 2,

        /// <summary>
        /// by weld file ulpoad date
        /// </summary>
        [Description("Date uploaded")]
        DateUploaded = 3,

        /// <summary>
        /// by weld complete status
        /// </summary>
        [Description("Is complete")]
        IsComplete = 4,

        /// <summary>
        /// by presence of error status
        /// </summary>
        [Description("Error")]
        Error = 5
    }
}
