/*
 * Carries one Call to event handlers, set by the constructor and not reassignable from outside.
 */
#region

using System;
using SmartCallMonitorApplication.Models;

#endregion

namespace SmartCallMonitorApplication.Core.ApplicationEventArgs
{
  public class NewCallEventArgs : EventArgs
  {
    public Call Call { get; private set; }

    public NewCallEventArgs(Call pCall)
    {
      Call = pCall;
    }
  }
}
