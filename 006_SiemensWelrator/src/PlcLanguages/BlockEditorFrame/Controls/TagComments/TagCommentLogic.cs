using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
  /// <summary>
  ///   The <see cref="TagCommentLogic"/> keeps the list of tags
  ///   to show in a <see cref="TagCommentPanel"/> synchronized with the content
  ///   of the associated <see cref="ICompileUnit"/>.
  /// </summary>
  public class TagCommentLogic : ITagCommentLogic, IEnumerable<ITagInfo>, IEnumerable, IDisposable
  {
    /// <summary>
    ///   Constructor.
    /// </summary>
    /// 
    /// <param name="compileUnit">
    ///   The compile unit which content is used to build the tag comments.
    /// </param>
    /// 
    /// <param name="mediator">
    ///   Is used to subscribe for notification that are needed to keep the
    ///   list of tags, used to build the tag comments, synchronized.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <para><paramref name="compileUnit"/> is <c>null</c>.</para>
    /// </exception>
    /// 
    public TagCommentLogic(ICompileUnit compileUnit, INotificationMediator mediator)
    {
      // The mediator may be null. Only the compile unit is required.
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }

      this.m_CompileUnit = compileUnit;
      this.m_Mediator = mediator;

      // Subscriptions are made while the instance is constructed, so notifications can arrive
      // before the list has ever been built. Clearing an unbuilt list is harmless.
      RegisterNotifications();
    }

    /// <summary>
    ///   Release all resources.
    /// </summary>
    /// 
    public void Dispose()
    {
      Dispose(true);
      // Suppressing finalization skips finalizer work once the subscriptions have already been
      // released.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    ///   Release all resources.
    /// </summary>
    /// 
    /// <param name="disposing">
    ///   If true, managed resources should be disposed as well. If false, only
    ///   unmanaged resources should be released.
    /// </param>
    /// 
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Subscriptions are released only on the disposing path. A finalizer call with false
        // leaves them untouched.
        UnregisterNotifications();
      }
    }

    /// <summary>
    ///   Event that is raised when the underlying list of <see cref="ITagInfo"/>s
    ///   has changed.
    /// </summary>
    /// 
    public event EventHandler TagsChanged;

    /// <summary>
    ///   The number of tags that contains the associated <see cref="ICompileUnit"/>.
    /// </summary>
    /// 
    public int Count
    {
      get
      {
        // Reading Count can trigger a full rebuild of the tag list.
        if (Tags == null)
        {
          return 0;
        }

        return Tags.Length;
      }
    }

    /// <summary>
    ///   Return the <see cref="ITagInfo"/> at the index specified.
    /// </summary>
    /// 
    /// <param name="index">
    ///   The index of the element to get.
    /// </param>
    /// 
    public ITagInfo this[int index]
    {
      get
      {
        if (Tags == null)
        {
          return null;
        }

        // An index outside 0..Count-1 throws IndexOutOfRangeException from the array.
        return Tags[index];
      }
    }

    /// <summary>
    ///   Get the tags of the associated compile unit, building them if needed.
    /// </summary>
    /// 
    private ITagInfo[] Tags
    {
      get
      {
        // A null m_Tags means the list is stale or has not been built yet. Every public read
        // rebuilds it here on demand.
        if (this.m_Tags == null)
        {
          UpdateTags();
        }

        return this.m_Tags;
      }
    }

    /// <summary>
    ///   Raises the <see cref="TagsChanged"/> event.
    /// </summary>
    /// 
    /// <param name="e">
    ///   A <see cref="EventArgs"/> with event data.
    /// </param>
    /// 
    private void OnTagsChanged(EventArgs e)
    {
      if (TagsChanged != null)
      {
        TagsChanged(this, e);
      }
    }

    /// <summary>
    ///   Returns an enumerator to iterate the <see cref="ITagInfo"/>s.
    /// </summary>
    /// 
    public IEnumerator<ITagInfo> GetEnumerator()
    {
      if (Tags == null)
      {
        yield break;
      }

      // Tags is evaluated once when the loop starts, so an invalidation during enumeration does
      // not affect the array already being iterated. The next enumeration starts from a rebuilt
      // list.
      foreach (var item in Tags)
      {
        yield return item;
      }
    }

    /// <summary>
    ///   Returns an enumerator to iterate the <see cref="ITagInfo"/>s.
    /// </summary>
    /// 
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    ///   Registers all needed notifications for this <see cref="TagCommentLogic"/>.
    /// </summary>
    /// 
    private void RegisterNotifications()
    {
      // Without a mediator nothing ever clears m_Tags. The list is built once on first access and
      // is never refreshed.
      if (this.m_Mediator == null)
      {
        return;
      }

      // The immediate and delayed subscriptions share one handler, so that handler has to tolerate
      // running twice for the same change.
      this.m_CompileUnitSubscriptions = new SubscriptionCollection<int>
      {
        this.m_Mediator.SubscribeForCompileUnit(NotificationType.Immediate,
          c_CompileUnitChangeTypes, this.m_CompileUnit.RefID, CompileUnitNotificationHandler,
          NotificationBehavior.InvokeImmediate),

        this.m_Mediator.SubscribeForCompileUnit(NotificationType.Delayed, 
           c_CompileUnitChangeTypes, this.m_CompileUnit.RefID, CompileUnitNotificationHandler,
           NotificationBehavior.InvokeDelayed)
      };

      this.m_IdentSubscriptions = new SubscriptionCollection<IIdentManagerCookie>
      {
        this.m_Mediator.SubscribeForIdentsOfParent(NotificationType.Immediate,
        c_IdentChangeTypes,
        IdentChangedNotificationHandler, NotificationBehavior.InvokeImmediate),
        
        this.m_Mediator.SubscribeForIdentsOfParent(NotificationType.Delayed,
        c_IdentChangeTypes,
        IdentChangedNotificationHandler, NotificationBehavior.InvokeDelayed)
      };
    }

    /// <summary>
    ///   Remove all registered notifications.
    /// </summary>
    /// 
    private void UnregisterNotifications()
    {
      if (this.m_CompileUnitSubscriptions != null)
      {
        this.m_CompileUnitSubscriptions.Dispose();
        // Nulling the field makes a repeated Dispose call a no-op for this collection.
        this.m_CompileUnitSubscriptions = null;
      }

      if (this.m_IdentSubscriptions != null)
      {
        this.m_IdentSubscriptions.Dispose();
        // Nulling the field makes a repeated Dispose call a no-op for this collection.
        this.m_IdentSubscriptions = null;
      }
    }

    /// <summary>
    ///   Invokes if an <see cref="ICompileUnit"/> within the associated parent network
    ///   has changed.
    /// </summary>
    /// 
    /// <param name="subscription">
    ///   The subscription that is used to subscribe the notification.
    /// </param>
    /// 
    /// <param name="notificationType">
    ///   The notification type.
    /// </param>
    /// 
    /// <param name="compileUnitChangeTypes">
    ///   The type of change that was performed by the sender of this notification.
    /// </param>
    /// 
    /// <param name="compileUnitChanges">
    ///   An <see cref="ICompileUnitChanges"/> that provides all information on occured changes.
    /// </param>
    /// 
    /// <remarks>
    ///   Do not call this method. It's called if subscribed notification is delivered.
    /// </remarks>
    /// 
    private void CompileUnitNotificationHandler(ISubscription<int> subscription,
      NotificationType notificationType, CompileUnitChangeTypes compileUnitChangeTypes,
      ICompileUnitChanges compileUnitChanges)
    {
      // Clearing the cached array defers the rebuild to the next read of Count, the indexer or the
      // enumerator. TagsChanged is raised before any rebuild, so a listener that reads the list
      // from the handler gets the fresh contents.
      if (IsRelevantCompileUnitChange(this.m_CompileUnit, compileUnitChanges))
      {
        this.m_Tags = null;
        OnTagsChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    ///   Returns true if the specified compile unit was changed.
    /// </summary>
    /// 
    /// <param name="compileUnit">
    ///   The compile unit to check.
    /// </param>
    /// 
    /// <param name="compileUnitChanges">
    ///   The changes that have occured.
    /// </param>
    /// 
    /// <returns>true if the specified compile unit was changed.</returns>
    /// 
    private static bool IsRelevantCompileUnitChange(ICompileUnit compileUnit,
      ICompileUnitChanges compileUnitChanges)
    {
      // Null entries are dropped before ChangedCompileUnit is read. The match then uses the
      // default equality of ICompileUnit.
      var changes = compileUnitChanges.GetChangedCompileUnits().Exclude(null);

      return changes.Select(change => change.ChangedCompileUnit).Contains(compileUnit);
    }

    /// <summary>
    ///   Invokes if an <see cref="IIdent"/> within the associated compile unit
    ///   has changed.
    /// </summary>
    /// 
    /// <param name="subscription">
    ///   The subscription that is used to subscribe the notification.
    /// </param>
    /// 
    /// <param name="notificationType">
    ///   The notification type.
    /// </param>
    /// 
    /// <param name="changeTypes">
    ///   The type of change that was performed by the sender of this notification.
    /// </param>
    /// 
    /// <param name="changes">
    ///   An <see cref="IIdentChanges"/> that provides all information on occured changes.
    /// </param>
    /// 
    /// <remarks>
    ///   Do not call this method. It's called if subscribed notification is delivered.
    /// </remarks>
    /// 
    private void IdentChangedNotificationHandler(ISubscription<IIdentManagerCookie> subscription,
      NotificationType notificationType, IdentChangeTypes changeTypes,
      IIdentChanges changes)
    {
      // Same invalidation as for compile unit changes. Both the immediate and the delayed
      // subscriptions route here, so one edit can clear the list and raise TagsChanged twice.
      if (IsRelevantIdentChange(this.m_CompileUnit.RefID, changeTypes, changes))
      {
        this.m_Tags = null;
        OnTagsChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    ///   Returns true if the specified ident was changed.
    /// </summary>
    /// 
    /// <param name="netId">
    ///   The ID of the parent network.
    /// </param>
    /// 
    /// <param name="changeTypes">
    ///   The types of changes that have occured.
    /// </param>
    /// 
    /// <param name="changes">
    ///   The changes that have occured.
    /// </param>
    /// 
    /// <returns>true if the specified ident was changed.</returns>
    /// 
    private static bool IsRelevantIdentChange(int netId, IdentChangeTypes changeTypes,
      IIdentChanges changes)
    {
      // A Global change is treated as relevant without looking at the individual idents.
      if ((changeTypes & IdentChangeTypes.Global) != 0)
      {
        return true;
      }

      // Without a source ident manager the changed ident ids cannot be resolved, so the change is
      // ignored.
      var changedIdentManager = changes.GetSourceOfEvent();

      if (changedIdentManager == null)
      {
        return false;
      }

      foreach (var identId in changes.GetChangedIdents(changeTypes))
      {
        var ident = ((IBaseIdentManager)changedIdentManager).Get(identId);

        if (ident == null)
        {
          continue;
        }

        var crossReferenceLocations = ((IIdentXRefInfo)ident).Locations;

        if (crossReferenceLocations == null)
        {
          continue;
        }

        // Any cross reference in this network counts, including hidden ones. GetIdents filters out
        // hidden ones, so a change to an ident that is only hidden here still triggers a rebuild.
        foreach (var xrefLocation in crossReferenceLocations)
        {
          if (xrefLocation.NetId == netId)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    ///   Update the internal list of tags.
    /// </summary>
    /// 
    private void UpdateTags()
    {
        var idents = GetIdents();

        // ExcludeNull drops idents the factory returns no tag info for. OrderBy is a stable sort,
        // so tags with equal names keep the order GetIdents produced.
        this.m_Tags = idents.Select(TagInfoFactory.Instance.CreateFromIdent).ExcludeNull()
            .OrderBy(info => info.Name, s_NaturalComparer).ToArray();
    }

    /// <summary>
    ///   Return all relevant <see cref="IIdent"/>s that are related to the network
    ///   that contains the associated <see cref="ICompileUnit"/>.
    /// </summary>
    /// 
    /// <remarks>
    ///   This means, the idents of the parent network are returned.
    /// </remarks>
    /// 
    private IEnumerable<IIdent> GetIdents()
    {
      var netId = this.m_CompileUnit.RefID;
      // The compile unit's RefID is used as the network id. Its Parent must be an IIECPLObject,
      // otherwise the cast throws.
      var identsOfParent = ((IIECPLObject)this.m_CompileUnit.Parent).IdentManager.GetIdentsOfNetwork(netId)
        .OfType<IIdent>();

      foreach (var ident in identsOfParent.Where(IsRelevantIdent))
      {
        // start the iteration
        foreach (var crossReferenceLocation in ((IIdentXRefInfo)ident).Locations)
        {
          // reject invalid crossreference locations
          if (crossReferenceLocation.NetId != netId)
          {
            continue;
          }

          // reject hidden tags comments 
          if (crossReferenceLocation.Hidden)
          {
            continue;
          }

          // we break here to avoid duplicating identifiers that can be represented only once
          yield return ident;
          // An ident whose cross references in this network are all hidden is never yielded.
          break;
        }
      }
    }

    /// <summary>
    ///   Returns true iff. relevant for tag info panels.
    /// </summary>
    /// 
    /// <param name="ident">
    ///   The ident to check.
    /// </param>
    /// 
    /// <remarks>
    ///   Local constants, simple accesses, interface accesses and global accesses are relevant.
    ///   All other idents are not relevant.
    /// </remarks>
    /// 
    private static bool IsRelevantIdent(IIdent ident)
    {
      // Constants are checked first, so a constant is kept only for Local or ProgramUnitColumn
      // scope, even if it also implements one of the access interfaces below.
      if (ident is IConstant)
      {
        if (ident.Scope == OperandScope.Local)
        {
          return true;
        }

        if (ident.Scope == OperandScope.ProgramUnitColumn)
        {
          return true;
        }

        return false;
      }

      if (ident is ISimpleAccess)
      {
        return true;
      }

      if (ident is IInterfaceAccess)
      {
        return true;
      }

      if (ident is IGlobalAccess)
      {
        return true;
      }

      return false;
    }

      /// <summary>
      ///   Comparer that compares the content of two <see cref="string" />s using a natural ordering
      ///   and the current culture.
      /// </summary>
      /// 
      private static readonly IComparer<string> s_NaturalComparer
          = new NaturalOrderStringComparer(System.Globalization.CultureInfo.CurrentCulture);
 
      /// <summary>
      ///   Subscription to notification on compile unit.
      /// </summary>
      /// 
      private SubscriptionCollection<int> m_CompileUnitSubscriptions;

      /// <summary>
      ///   Subscription to notification on ident.
      /// </summary>
      /// 
      private SubscriptionCollection<IIdentManagerCookie> m_IdentSubscriptions;

      /// <summary>
      ///   Reference to compile unit, which content is used to build
      ///   the list of tags.
      /// </summary>
      /// 
      private readonly ICompileUnit m_CompileUnit;

      /// <summary>
      ///   Mediator that is used to subscribe notification.
      /// </summary>
      /// 
      private readonly INotificationMediator m_Mediator;

      /// <summary>
      ///   All tags that are visible in the data flow visualized in this compile unit.
      /// </summary>
      /// 
      private ITagInfo[] m_Tags;

      /// <summary>
      ///   Types of <see cref="ICompileUnit" /> changes that are of interest for this instance.
      /// </summary>
      /// 
      private const CompileUnitChangeTypes c_CompileUnitChangeTypes = CompileUnitChangeTypes.CompileUnitContentChange |
                                                                     CompileUnitChangeTypes.Global;

      /// <summary>
      ///   Types of <see cref="IIdent"/> changes that are of interest for this instance.
      /// </summary>
      /// 
      private const IdentChangeTypes c_IdentChangeTypes = IdentChangeTypes.IdentGlobalMetaInformationChange |
                                                          IdentChangeTypes.IdentLocalMetaInformationChange |
                                                          IdentChangeTypes.XrefChange |
                                                          IdentChangeTypes.LocalIdentNameChange |
                                                          IdentChangeTypes.TagNameChange |
                                                          IdentChangeTypes.Global;
  }
}
