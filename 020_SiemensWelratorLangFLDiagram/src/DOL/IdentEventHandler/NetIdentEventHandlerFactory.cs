/*
 * Builds the handler that watches ident changes for one net. MonitorIdentMerges takes the compile
 * unit's ref id and the ident manager from the net's dependency and hands them to
 * GetNewNetIdentEventHandler. That method picks a notification strategy from the selector and
 * wraps it in a NetIdentEventHandler created with NotificationType.Update and the requested change
 * types.
 */
using System;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler.NotifyHandler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler
{
  internal static class NetIdentEventHandlerFactory
  {
    public static IFLDNetIdentEventHandler MonitorIdentMerges(IFLDNet net, NotifyHandlerSelector notifyHandlerSelector)
    {
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      var dependency = net.Dependency;
      // A net without a dependency has no ident manager to watch, so null is returned instead of a
      // handler; callers must accept null here.
      if (dependency == null)
      {
        return null;
      }

      // Only merge changes are requested, which is also the default of the overload below.
      ExtendedIdentChangeTypes extendedIdentChangeTypes = ExtendedIdentChangeTypes.Merged;
      // The compile unit's RefID is what is passed as the netId argument.
      return GetNewNetIdentEventHandler(net, dependency.CompileUnit.RefID, dependency.IdentManager, notifyHandlerSelector, extendedIdentChangeTypes);
    }

    public static IFLDNetIdentEventHandler GetNewNetIdentEventHandler(IFLDNet net,
                                                                      int netId,
                                                                      IIdentManager identManager,
                                                                      NotifyHandlerSelector notifyHandlerSelector,
                                                                      ExtendedIdentChangeTypes extendedIdentChangeTypes = ExtendedIdentChangeTypes.Merged)
    {
      IFLDNotificationHandler normalizedNotificationHandler;
      // NoMergePermitted throws on any merge, while MergeIdentOnly rewires the net's idents to the
      // merge targets. Any other selector value throws InvalidOperationException, so a new
      // selector needs its own case here.
      switch (notifyHandlerSelector)
      {
        case NotifyHandlerSelector.NotifyHandlerNoMergePermitted:
          normalizedNotificationHandler = new NotifyHandlerNoMergePermitted();
          break;
        case NotifyHandlerSelector.NotifyHandlerMergeIdentOnly:
          normalizedNotificationHandler = new NotifyHandlerMergeIdentOnly(net, identManager);
          break;
        default:
          throw new InvalidOperationException("Not supported value: " + notifyHandlerSelector.ToString());
      }

      // NotificationType.Update is fixed here; only the change types come from the caller.
      NetIdentEventHandler newDynamicNetIdentEventHandler = new NetIdentEventHandler(netId,
                                                                                     identManager,
                                                                                     normalizedNotificationHandler,
                                                                                     NotificationType.Update,
                                                                                     extendedIdentChangeTypes);
      return newDynamicNetIdentEventHandler;
    }
  }
}
