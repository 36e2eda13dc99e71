/*
 * Carries one text message for the log events raised by Globals.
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
