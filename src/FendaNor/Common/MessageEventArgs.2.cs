/*
 * Signature for handlers of events that carry MessageEventArgs.
 */
using FendaNor.Common;

namespace FendaNor.Common
{
    public delegate void MessageEventHandler(object sender, MessageEventArgs args);
}
