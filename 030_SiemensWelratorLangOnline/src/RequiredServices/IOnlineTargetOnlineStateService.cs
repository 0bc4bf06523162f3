using System;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
   /// <summary>
   /// Service that handles the availability of the online target.
   /// </summary>
   internal interface IOnlineTargetOnlineStateService
   {
      // EventHandler to indicate the online state changed event
       event TargetOnlineStateChangedHandler OnlineStateChanged;
   }
}
