/*
 * Propagates a change of one ident to the idents that depend on it. Each dependent adapts against
 * the original dispatcher while its own new events are gathered in a separate dispatcher. The
 * gathered events are returned so the caller can append them to its own dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
  internal static class NotificationHelper
  {
    /// <summary>
    /// A null dependency list is treated as empty, and RefIds that no longer resolve are dropped;
    /// the list is built before any dependent adapts. The caches of the changed ident are reset
    /// only after all dependents have adapted.
    /// </summary>
    public static IIdentEventDispatcher UpdateInternalReferences(this IIdentPrivate ident, IIdentEventDispatcher eventDispatcher, IIdentManagerPrivate identManager)
    {
      var dependentEventDispatcher = identManager.CreateNewDispatcher();
      foreach (IIdentPrivate dependentIdent in (ident.IdentRefIDs_ThatAreDependendOn_ThisIdent ?? new List<int>()).Select(refId => identManager.Get(refId)).Where(i => i != null).ToList())
      {
        var tmpEventDispatcher = identManager.CreateNewDispatcher();
        dependentIdent.AdaptTriggeredByEventInternal(ident, eventDispatcher, tmpEventDispatcher);
        dependentEventDispatcher.AppendEvents(tmpEventDispatcher);
      }

      ident.ResetCachesAfterEventing();
      return dependentEventDispatcher;
    }
  }
}
