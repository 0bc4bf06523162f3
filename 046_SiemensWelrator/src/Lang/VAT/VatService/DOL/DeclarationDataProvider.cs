using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;

using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.Legacy;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Navigator;

using ICoreContext      = Siemens.Automation.ObjectFrame.ICoreContext;
using ICoreObject       = Siemens.Automation.ObjectFrame.ICoreObject;
using LoadParams        = Siemens.Automation.ObjectFrame.LoadParams;
using NotificationId    = Siemens.Automation.ObjectFrame.Notification.NotificationId;
using ObjectId          = Siemens.Automation.ObjectFrame.ObjectId;
using TypeId            = Siemens.Automation.ObjectFrame.Meta.TypeId;
using ICorePersistence  = Siemens.Automation.ObjectFrame.ICorePersistence;

namespace Siemens.Welrator.Lang.VAT.VatService.DOL
{
  internal class DeclarationDataProvider : DlcBase, IEntityDeclarationDataProvider
  {
    #region ServiceSpecific members
    private readonly Dictionary<ISwTarget, List<(HandleEntityDeclarationChanges, int)>> m_Subscriptions = [];
    // stores for each SWTarget all provided Data
    private readonly Dictionary<ISwTarget, List<DeclarationData>> m_DeclarationData = [];
    // m_GuidCache is used to assure only one, unchanged GUID per DataSrc-Name.
    // its key is the swtarget, the value contains another dictionary with the DataSource-Names and their GUIDs
    private readonly Dictionary<ISwTarget, IDictionary<string, Guid>> m_GuidCache = [];
    private int m_NextFreeSubscriptionId;

    private IVatService m_VatService;
    private IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;
    private ICoreToDomainObjectSupport m_CoreToDomainObjectSupport;
    private ICoreContext m_ProjectContext;
    private ICorePersistence m_CorePersistence;
    private Automation.ObjectFrame.Notification.INotificationService m_NotificationService;
    private Dictionary<string, NotificationId> m_NotificationHandlerIdMap;

    public Guid Id { get; } = new Guid("2BE42D0B-4359-46DA-AC76-EBD6AFDB0409");

    /// <summary>
    /// All types of objects of the Var-Table-Document
    /// </summary>
    private static readonly List<TypeId> m_VarTableTypes = [VarTableData.TypeId, VarTableForceData.TypeId];
    #endregion

    #region ServiceMember access
    /// <summary>
    /// This getter does not store the loaded service, so each access loads it again through the DLC
    /// manager.
    /// </summary>
    private IVatService VatService =>
      m_VatService ?? (IVatService)WorkingContext.DlcManager.Load("PlcLanguages.VatService");

    private IDomainToCoreObjectSupport DomainToCoreObjectSupport =>
      m_DomainToCoreObjectSupport ??= (IDomainToCoreObjectSupport)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider");

    private ICoreToDomainObjectSupport CoreToDomainObjectSupport =>
      m_CoreToDomainObjectSupport ??= (ICoreToDomainObjectSupport)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");

    private ICoreContext ProjectContext =>
      m_ProjectContext ??= CorePersistence.ProjectContext;

    private ICorePersistence CorePersistence =>
      m_CorePersistence ??= WorkingContext.GetCorePersistence();

    private INotificationService NotificationService =>
        m_NotificationService ??= CorePersistence.GetService<INotificationService>();

    private Dictionary<string, NotificationId> NotificationHandlerIdMap =>
      m_NotificationHandlerIdMap ??= [];

    #endregion

    #region DLC handling
    /// <inheritdoc />
    protected override void Detach()
    {
      // Unsubscribe runs first, because it still needs NotificationService, which is cleared
      // below.
      Unsubscribe();
      m_GuidCache.Clear();
      m_DeclarationData.Clear();
      m_NotificationService = null;
      m_CorePersistence = null;
      m_CoreToDomainObjectSupport = null;
      m_DomainToCoreObjectSupport = null;
      m_ProjectContext = null;
      m_Subscriptions.Clear();
      m_VatService = null;
      base.Detach();
    }

    /// <summary>
    /// Registers for the core-notifications. The callbacks are set to <see cref="OnVarTableDataWrite"/> and <see cref="OnVarTableDataUpdate"/>.
    /// </summary>
    private void Subscribe()
    {
      // The map is non-null only while subscribed, so repeated initialisation registers the
      // callbacks once.
      if (m_NotificationHandlerIdMap != null)
      {
        return;
      }

      // Without a notification service the id is InvalidId; the callbacks then return at once and
      // Unsubscribe skips it.
      NotificationId notificationId = NotificationService?
        .SubscribeNotification(NotificationType.AfterCommit,
                               ModelChangeTypes.All,
                               m_VarTableTypes,
                               OnVarTableDataWrite) ?? NotificationId.InvalidId;
      NotificationHandlerIdMap.Add(nameof(OnVarTableDataWrite), notificationId);

      notificationId = NotificationService?
        .SubscribeNotification(NotificationType.AfterUpdate,
                               ModelChangeTypes.All,
                               m_VarTableTypes,
                               OnVarTableDataUpdate) ?? NotificationId.InvalidId;
      NotificationHandlerIdMap.Add(nameof(OnVarTableDataUpdate), notificationId);
    }

    /// <summary>
    /// Unregisters from all core-notifications.
    /// </summary>
    private void Unsubscribe()
    {
      // Setting the field back to null lets a later Subscribe register again.
      if (m_NotificationHandlerIdMap != null)
      {
        foreach (NotificationId notId in m_NotificationHandlerIdMap.Values)
        {
          if (notId != NotificationId.InvalidId)
          {
            NotificationService?.UnsubscribeNotification(notId);
          }
        }
        m_NotificationHandlerIdMap.Clear();
        m_NotificationHandlerIdMap = null;
      }
    }
    #endregion

    #region IEntityDeclarationDataProvider Members
    /// <inheritdoc />
    public IEnumerable<DeclarationData> GetDeclarationData(ISwTarget splSwTarget)
    {
      if (splSwTarget is null)
      {
        throw new ArgumentNullException(nameof(splSwTarget));
      }

      if (!CheckValidSplSwTarget(splSwTarget))
      {
        return [];
      }

      // Data is built lazily on the first request per target and then returned from the cache; the
      // same list instance is returned, so later notifications change what the caller holds.
      if (m_DeclarationData.TryGetValue(splSwTarget, out List<DeclarationData> declarationData))
      {
        return declarationData;
      }

      InitializeDeclarationData(splSwTarget);
      return m_DeclarationData[splSwTarget];
    }

    /// <summary>
    /// Collect the declarations for the given Variable Tables and fill <see cref="m_DeclarationData"/> accordingly.
    /// <br><see cref="DeclarationData"/> is crafted for every Variable Table.</br>
    /// Register for core notifications to get updates.
    /// </summary>
    private void InitializeDeclarationData(ISwTarget swTarget)
    {
      // Both caches are replaced, not merged, so calling this for a target that is already cached
      // starts from empty.
      m_GuidCache[swTarget] = new Dictionary<string, Guid>();
      m_DeclarationData[swTarget] = [];
      foreach (ICoreObject varTable in GetVarTables(swTarget))
      {
        CreateDeclaration(varTable, swTarget);
      }
      Subscribe();
    }

    /// <inheritdoc />
    public T GetService<T>() where T : class
    {
      if (typeof(T) == typeof(IBusinessLogicResolver))
      {
        return new BusinessLogicResolver(ProjectContext) as T;
      }
      else if (typeof(T) == typeof(ISymbolUsageAdaptationSupport))
      {
        return new UsageAdaptationService(ProjectContext) as T;
      }

      return default(T);
    }

    /// <inheritdoc />
    public int SubscribeForChangeHandling(ISwTarget splSwTarget, HandleEntityDeclarationChanges changeHandler)
    {
      if (splSwTarget is null)
      {
        throw new ArgumentNullException(nameof(splSwTarget));
      }
      if (changeHandler is null)
      {
        throw new ArgumentNullException(nameof(changeHandler));
      }

      if (!CheckValidSplSwTarget(splSwTarget))
      {
        return -1;
      }

      if (!m_Subscriptions.TryGetValue(splSwTarget, out List<(HandleEntityDeclarationChanges, int)> targetSubs))
      {
        targetSubs = [];
        m_Subscriptions[splSwTarget] = targetSubs;
      }

      // Ids start at 1 and only grow, so -1 from the invalid-target path never clashes with a real
      // id.
      targetSubs.Add((changeHandler, ++m_NextFreeSubscriptionId));

      // in case we are not having a valid declarationdata set already, we need to initialize it
      // doing this only when we have already subscribers (i.e. GetDeclarationa) was called so far with the given swtarget
      if (!m_DeclarationData.ContainsKey(splSwTarget))
      {
        InitializeDeclarationData(splSwTarget);
      }

      return m_NextFreeSubscriptionId;
    }

    /// <inheritdoc />
    public void UnsubscribeFromChangeHandling(int id)
    {
      foreach (ISwTarget swTarget in m_Subscriptions.Keys)
      {
        List<(HandleEntityDeclarationChanges, int)> targetSubs = m_Subscriptions[swTarget];
        (HandleEntityDeclarationChanges, int) removeSub = targetSubs.Find((a) => a.Item2 == id);
        if (removeSub.Item2 == id)
        {
          m_Subscriptions[swTarget].Remove(removeSub);

          if (m_Subscriptions[swTarget].Count == 0)
          {
            // Removing the last handler drops the target, so IsTargetSubscribed skips its changes
            // afterwards; the declaration cache is kept.
            m_Subscriptions.Remove(swTarget);
          }
          break;
        }
      }
    }

    /// <inheritdoc />
    /// <remarks>
    /// This function delete the cached data and declaration data to update it later.
    /// </remarks>
    public void ResetCachesForTarget(ISwTarget target)
    {
      // Invalid targets are ignored here, but a non-SPL target outside library generation makes
      // the check throw.
      if (CheckValidSplSwTarget(target))
      {
        m_GuidCache.Remove(target);
        m_DeclarationData.Remove(target);
        InitializeDeclarationData(target);
      }
    }

    /// <inheritdoc />
    /// <remarks>
    /// This function delete the cached data and declaration data to update it later.
    /// </remarks>
    public void ResetCaches()
    {
      // The keys are copied first because the dictionary is cleared and refilled inside the loop.
      IEnumerable<ISwTarget> targets = new List<ISwTarget>(m_DeclarationData.Keys);
      m_GuidCache.Clear();
      m_DeclarationData.Clear();
      foreach (ISwTarget target in targets)
      {
        InitializeDeclarationData(target);
      }
    }
    #endregion

    #region Private members
    /// <summary>
    /// Creates a <see cref="DeclarationData"/> entry of kind <see cref="DeclarationKind.DataSource"/> and adds it to <see cref="m_DeclarationData"/>.
    /// </summary>
    /// <param name="varTable">Var-Table</param>
    /// <param name="swTarget">Optional swtarget to be used to get the caches. Avoids unnecessary calls to LookUp methods.</param>
    /// <returns>Created DeclarationData item</returns>
    private (ISwTarget, DeclarationData) CreateDeclaration(ICoreObject varTable, ISwTarget swTarget = null)
    {
      if (swTarget == null)
      {
        // Without a given target the table's own target is resolved; if that yields null, the
        // m_GuidCache lookup below throws.
        swTarget = CoreToDomainObjectSupport.TryGetDomainObject(typeof(ISplSwTarget), varTable.GetTarget()) as ISwTarget;
      }

      string dataSrcName = varTable.GetName();
      Guid guid;
      // The GUID is reused per table name within a target, so a table deleted and recreated under
      // the same name between resets keeps its name; DeleteDeclaration drops the entry, so a
      // rename gets a fresh GUID.
      if (!m_GuidCache[swTarget].TryGetValue(dataSrcName, out guid))
      {
        guid = Guid.NewGuid();
      }
      // The declaration name is the table name with the GUID appended, e.g. "Table_1" plus its
      // GUID; the location is the core object id, which DeleteDeclaration and IsTargetSubscribed
      // use to find the entry again.
      DeclarationData dataSrc = new(dataSrcName + guid, string.Empty, DeclarationKind.DataSource, varTable.Id.ToString());
      m_GuidCache[swTarget][dataSrcName] = guid;
      m_DeclarationData[swTarget].Add(dataSrc);
      return (swTarget, dataSrc);
    }

    /// <summary>
    /// Deletes the <see cref="DeclarationData"/> entry from <see cref="m_DeclarationData"/> for the given <see cref="varTable"/>.
    /// </summary>
    /// <param name="varTable">Var-Table</param>
    /// <param name="swTarget">Optional swtarget to be used to get the caches. Avoids unnecessary calls to LookUp methods.</param>
    /// <returns>Deleted DeclarationData item</returns>
    private (ISwTarget, DeclarationData) DeleteDeclaration(ICoreObject varTable, ISwTarget swTarget = null)
    {
      DeclarationData p = null;
      if (swTarget == null)
      {
        // A deleted table may no longer resolve its target, so every cached target is searched by
        // location instead.
        foreach (ISwTarget t in m_DeclarationData.Keys)
        {
          p = m_DeclarationData[t].Find((a) => a.Location == varTable.Id.ToString());
          if (p != null)
          {
            swTarget = t;
            break;
          }
        }
      }
      else
      {
        p = m_DeclarationData[swTarget].Find((a) => a.Location == varTable.Id.ToString());
      }
      if (p != null)
      {
        // The GUID is removed by the current name; after a rename this is the new name, so the old
        // name's GUID stays cached.
        m_GuidCache[swTarget].Remove(varTable.GetName());
        m_DeclarationData[swTarget].Remove(p);
        return (swTarget, p);
      }
      return (null, null);
    }

    /// <summary>
    /// This function is called in case an <var>Var-Table</var> has been changed.
    /// It does his handles the following steps:
    /// 1. Check if the variable table is part of the <see cref="NotificationType.AfterCommit"/> notification.
    /// 2. Gets the <see cref="ICoreObject"/>s for the changes and verifies them.
    /// 3. Use the <see cref="IModelChanges"/> to analyse all changes of the <see cref="IModelChanges.GetChangedObjects"/> (<see cref="ICoreObject"/>s).
    /// 3. Handles the delete or creation of <see cref="DeclarationData"/>.
    /// 4. Trigger the subscribed <see cref="HandleEntityDeclarationChanges"/>.
    /// </summary>
    /// <param name="notificationType">is always <see cref="NotificationType.AfterCommit"/></param>
    /// <param name="modelChangeTypes"><see cref="IModelChanges"/> handled somewhere else</param>
    /// <param name="modelChanges"><see cref="IModelChanges"/> describing all changes</param>
    private void OnVarTableDataWrite(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      // The indexer throws if the callback fires after Unsubscribe has set the map to null; the
      // getter would create an empty map instead.
      NotificationId notId = NotificationHandlerIdMap[nameof(OnVarTableDataWrite)];
      if (notId == NotificationId.InvalidId)
      {
        return;
      }

      IList<ICoreObject> affectedObjs = GetAffectedObjects(notId, modelChanges);
      CallbackNotificationHandler(affectedObjs, notificationType, modelChanges);
    }

    /// <summary>
    /// This function is called in case an <var>Var-Table</var> has been changed.
    /// It does his handles the following steps:
    /// 1. Check if the variable table is part of the <see cref="NotificationType.AfterUpdate"/> notification.
    /// 2. Gets the <see cref="ICoreObject"/>s for the changes and verifies them.
    /// 3. Use the <see cref="IModelChanges"/> to analyse all changes of the <see cref="IModelChanges.GetChangedObjects"/> (<see cref="ICoreObject"/>s).
    /// 3. Handles the delete or creation of <see cref="DeclarationData"/>.
    /// 4. Trigger the subscribed <see cref="HandleEntityDeclarationChanges"/>.
    /// </summary>
    /// <param name="notificationType">is always <see cref="NotificationType.AfterUpdate"/></param>
    /// <param name="modelChangeTypes"><see cref="IModelChanges"/> handled somewhere else</param>
    /// <param name="modelChanges"><see cref="IModelChanges"/> describing all changes</param>
    private void OnVarTableDataUpdate(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      NotificationId notId = NotificationHandlerIdMap[nameof(OnVarTableDataUpdate)];
      if (notId == NotificationId.InvalidId)
      {
        return;
      }

      IList<ICoreObject> affectedObjs = GetAffectedObjects(notId, modelChanges);
      CallbackNotificationHandler(affectedObjs, notificationType, modelChanges);
    }

    /// <summary>
    /// This function is called in case an <var>Var-Table</var> has been changed.
    /// It does his handles the following steps:
    /// 1. Gets the <see cref="ICoreObject"/>s for the changes and verifies them.
    /// 2. Use the <see cref="IModelChanges"/> to analyse all changes of the <see cref="IModelChanges.GetChangedObjects"/> (<see cref="ICoreObject"/>s).
    /// 3. Handles the delete or creation of <see cref="DeclarationData"/>.
    /// 4. Trigger the subscribed <see cref="HandleEntityDeclarationChanges"/>.
    /// </summary>
    /// <param name="affectedObjs">the changed <see cref="ICoreObject"/>s</param>
    /// <param name="notificationType"><see cref="NotificationType.AfterCommit"/> or <see cref="NotificationType.AfterUpdate"/></param>
    /// <param name="modelChanges"><see cref="IModelChanges"/> describing all changes</param>
    private void CallbackNotificationHandler(IList<ICoreObject> affectedObjs, NotificationType notificationType, IModelChanges modelChanges)
    {
      if (affectedObjs == null || !affectedObjs.Any() || modelChanges == null)
      {
        return;
      }
      if (notificationType != NotificationType.AfterCommit && notificationType != NotificationType.AfterUpdate)
      {
        return;
      }
      // Objects of targets nobody subscribed to are dropped before any cache change, so their
      // cached declarations are not updated by this notification.
      List<ICoreObject> filtered = affectedObjs.Where((a) => IsTargetSubscribed(a)).ToList();

      // 1. first we create a datastore to store the deletion and creation of our data.
      Dictionary<ISwTarget, (List<DeclarationData>, List<DeclarationData>)> affectedDeclTargets = new();
      // 2. delete the data that need to be deleted, because we got deleted or updated
      foreach (ICoreObject co in filtered)
      {
        IObjectChanges objChange = modelChanges.GetObjectChanges(co.Id);
        if (objChange == null)
        {
          continue;
        }
        // A change can report both deleted and changed; the object is then only removed, not
        // recreated.
        if (objChange.IsDeleted)
        {
          HandleObjectDeleted(affectedDeclTargets, co);
        }
        else if (objChange.IsChanged)
        {
          // 2.1. AfterUpdate -> in case our object is still existing, we might have changed name and location.
          // so lets delete and recreate our data.
          ILinkChange targetLink = objChange.GetChangedLinks().SingleOrDefault((a) => a.Relation.Name == "Target" && a.IsAdded);
          IAttributeChange nameChange = objChange.GetChangedAttributes().SingleOrDefault((a) => a.AttributeName == "Name");
          if (nameChange != null || targetLink != null)
          {
            // Delete before create, so the subscriber gets the old entry as removed and the new
            // one as added, and the cache never holds two entries for one table.
            HandleObjectDeleted(affectedDeclTargets, co);
            HandleObjectCreated(affectedDeclTargets, co);
          }
        }
      }
      // 3. send the notifications away to the registered handlers.
      foreach (var item in affectedDeclTargets)
      {
        // Only targets passed IsTargetSubscribed reach here, so the subscription list exists; it
        // must still exist if a handler unsubscribes inside this loop, else the indexer throws.
        foreach ((HandleEntityDeclarationChanges change, int) handler in m_Subscriptions[item.Key].ToList())
        {
          // Handlers get the added list first and the removed list second, which is the reverse
          // order of the tuple.
          handler.change(item.Key, false, item.Value.Item2, item.Value.Item1);
        }
      }
    }

    private bool IsTargetSubscribed(ICoreObject coreObject)
    {
      ISwTarget swtarget = null;
      var target = coreObject.GetTarget();
      if (target != null)
      {
        swtarget = CoreToDomainObjectSupport.TryGetDomainObject(typeof(ISplSwTarget), target) as ISwTarget;
      }

      // A deleted object may have lost its target link, so the cached declarations are searched by
      // location as a fallback.
      if (swtarget == null)
      {
        foreach (ISwTarget t in m_DeclarationData.Keys)
        {
          DeclarationData p = m_DeclarationData[t].Find((a) => a.Location == coreObject.Id.ToString());
          if (p != null)
          {
            swtarget = t;
            break;
          }
        }
      }
      if (swtarget is null || !m_Subscriptions.ContainsKey(swtarget) || !CheckValidSplSwTarget(swtarget))
      {
        return false;
      }
      return true;
    }

    private void HandleObjectDeleted(Dictionary<ISwTarget, (List<DeclarationData>, List<DeclarationData>)> affectedDeclTargets, ICoreObject affectedObj)
    {
      (ISwTarget, DeclarationData) removed = DeleteDeclaration(affectedObj);
      if (removed.Item1 != null && removed.Item2 != null)
      {
        if (!affectedDeclTargets.TryGetValue(removed.Item1, out (List<DeclarationData>, List<DeclarationData>) cAndD))
        {
          cAndD = new(new(), new());
          affectedDeclTargets[removed.Item1] = cAndD;
        }
        cAndD.Item2.Add(removed.Item2);
      }
    }

    private void HandleObjectCreated(Dictionary<ISwTarget, (List<DeclarationData>, List<DeclarationData>)> affectedDeclTargets, ICoreObject affectedObj)
    {
      (ISwTarget, DeclarationData) added = CreateDeclaration(affectedObj);
      // in case we already have stored any cachedata, we create the new declarationdata
      if (!affectedDeclTargets.TryGetValue(added.Item1, out (List<DeclarationData>, List<DeclarationData>) cAndD))
      {
        cAndD = new(new(), new());
        affectedDeclTargets[added.Item1] = cAndD;
      }
      cAndD.Item1.Add(added.Item2);
    }

    /// <summary>
    /// Get the affected <see cref="ICoreObject"/>s with its <see cref="NotificationId"/> from the provided <see cref="IModelChanges"/>.
    /// </summary>
    /// <param name="notId">the notification Id to load all objects from</param>
    /// <param name="modelChanges">the currently provided <see cref="IModelChanges"/></param>
    /// <returns>List of all <see cref="ICoreObject"/>s</returns>
    private IList<ICoreObject> GetAffectedObjects(NotificationId notId, IModelChanges modelChanges)
    {
      if (modelChanges is null)
      {
        return [];
      }
      List<ObjectId> affectedObjects = new(modelChanges.GetChangedObjects(notId));
      // Deleted objects must be returned, otherwise deletions would never reach the handlers.
      LoadParams lp = new() { ReturnDeletedObjects = true };
      return affectedObjects.Select((oi) => ProjectContext.LookupInstance(oi, lp)).Where((obj) => obj != null).ToList();
    }

    /// <summary>
    /// Lookup all varibale tables using the <see cref="INavigator"/> of the VAT service for the given <paramref name="swTarget"/>.
    /// </summary>
    /// <param name="swTarget">the swtarget to get the variable tables for</param>
    /// <returns>List of service objects</returns>
    private IEnumerable<ICoreObject> GetVarTables(ISwTarget swTarget)
    {
      if (!CheckValidSplSwTarget(swTarget) || VatService is null)
      {
        return [];
      }

      ICoreObject splSwTargetCoreObject = DomainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), (ISplSwTarget)swTarget);
      IEnumerable<ICoreObject> varTables = ((INavigator)VatService).GetTableCoreObjects(splSwTargetCoreObject);
      return varTables;
    }

    /// <summary>
    /// Checks whether the given swtarget is an <see cref="ISplSwTarget"/> and the service can be used for it.
    /// </summary>
    /// <param name="swTarget">A given <see cref="ISwTarget"/> for which the declaration data shall be checked for validity.</param>
    /// <returns>False, if the given swTarget is for a legacy target and the service shall not be used, else true.</returns>
    private static bool CheckValidSplSwTarget(ISwTarget swTarget)
    {
      if (swTarget is not ISplSwTarget)
      {
        // A null or legacy target is rejected quietly only while library generation runs;
        // otherwise it throws, and a null target always throws outside it.
        if (ApplicationContext<PlcLibraryGeneration>.IsRunning && swTarget != null)
        {
          return false;
        }
        else
        {
          throw new ArgumentException($"{nameof(ISplSwTarget)} instance expected in TIA context", nameof(swTarget));
        }
      }

      return true;
    }
    #endregion
  }
}
