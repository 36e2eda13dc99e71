/*
 * Event data that carries one text message, set by the constructor and changeable afterwards.
 */
using System;

namespace FendaNor.Common
{
    public class MessageEventArgs : EventArgs
    {
        public string Message { get; set; }

        public MessageEventArgs(string msg)
        {
            Message = msg;
        }

    }
}
