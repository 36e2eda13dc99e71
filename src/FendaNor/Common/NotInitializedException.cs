/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace FendaNor.Common
{
  public class NotInitializedException : Exception
  {
    public NotInitializedException(String message)
      : base(message)
    {

    }
  }

}
