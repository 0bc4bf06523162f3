/*
 * Declares Register and Unregister for IUpdatePlcToLatestVersionNotification handlers, so a
 * handler can be attached and later detached.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
  internal interface IUpdatePlcToLatestVersionNotificationAdapter
  {
    void Register(IUpdatePlcToLatestVersionNotification handler);
    void Unregister(IUpdatePlcToLatestVersionNotification handler);
  }
}
