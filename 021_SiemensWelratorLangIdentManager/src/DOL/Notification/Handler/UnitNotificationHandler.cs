/*
 * Propagates unit notifications to the idents of the ident manager. A change of the unit context
 * first refreshes the unit info and is then handled like a change of unit references. Reference
 * and name changes each build a one-element list of change types and run it over six ident
 * categories in a fixed order. Each ident not flagged IS_NEW_DATE_D_CONTAINER or IS_HISTORY adapts
 * to the list, and the events of its dependents are appended to the same dispatcher.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
  internal class UnitNotificationHandler : IUnitChangeHandler
  {
    public UnitNotificationHandler(IIdentManagerPrivate identManager)
    {
      m_IdentManager = identManager;
    }

    public bool AreUnitsSupported => m_IdentManager.Context.UnitService.AreUnitsSupported;
    public ObjectId ContextObjectId => m_IdentManager.Context.ContextObject.Id;

    public ISplSwUnit GetCurrentUnit() => m_IdentManager.Context.UnitService.Unit;

    public void OnUnitContextChanged(IIdentEventDispatcher eventDispatcher)
    {
      // The unit info is refreshed before the reference handling runs, so idents adapt against the
      // current unit.
      m_IdentManager.Context.RefreshUnitInfo();
      OnUnitReferencesChanged(eventDispatcher);
    }

    public void OnUnitReferencesChanged(IIdentEventDispatcher eventDispatcher)
    {
      var scope = new List<NotificationChangeTypes> { NotificationChangeTypes.UnitReferenceChanged };
      HandleNotifications(eventDispatcher, scope);
    }

    public void OnUnitNameChanged(IIdentEventDispatcher eventDispatcher)
    {
      var scope = new List<NotificationChangeTypes> { NotificationChangeTypes.UnitNameChanged };
      HandleNotifications(eventDispatcher, scope);
    }

    /// <summary>
    /// Maps each of the six type names passed by HandleNotifications to its ident query; the
    /// INamedValueType name fetches idents of type INamedValueTypeIdent.
    /// </summary>
    private void HandleNotification(List<NotificationChangeTypes> listOfChanges, IIdentEventDispatcher eventDispatcher, string typeName)
    {
      IEnumerable<IIdent> identsByType = null;
      switch (typeName)
      {
        case nameof(ISimpleAccess):
          identsByType = m_IdentManager.GetIdentsByType<ISimpleAccess>();
          break;
        case nameof(ITypeOperand):
          identsByType = m_IdentManager.GetIdentsByType<ITypeOperand>();
          break;
        case nameof(IGlobalConstant):
          identsByType = m_IdentManager.GetIdentsByType<IGlobalConstant>();
          break;
        case nameof(IInterfaceAccess):
          identsByType = m_IdentManager.GetIdentsByType<IInterfaceAccess>();
          break;
        case nameof(IBlockAccess):
          identsByType = m_IdentManager.GetIdentsByType<IBlockAccess>();
          break;
        case nameof(INamedValueType):
          identsByType = m_IdentManager.GetIdentsByType<INamedValueTypeIdent>();
          break;
      }

      foreach (var ident in identsByType)
      {
        // Each ident is cast to the concrete Ident class, because its state flags and
        // AdaptTriggeredByEvent are used here.
        var identPrivate = (IdentBl.Ident)ident;

        if (identPrivate.IdentState.HasFlag(IdentStates.IS_NEW_DATE_D_CONTAINER))
        {
          continue;
        }

        if (identPrivate.IdentState.HasFlag(IdentStates.IS_HISTORY))
        {
          continue;
        }

        identPrivate.AdaptTriggeredByEvent(listOfChanges, eventDispatcher);
        // Dependents are updated right after the ident itself has adapted, so they adapt against
        // its new state.
        var dependentEventDispatcher = NotificationHelper.UpdateInternalReferences(identPrivate, eventDispatcher, m_IdentManager);
        eventDispatcher.AppendEvents(dependentEventDispatcher);
      }
    }

    private void HandleNotifications(IIdentEventDispatcher eventDispatcher, List<NotificationChangeTypes> listOfChanges)
    {

      // The categories run one after another in this order, all on the same dispatcher, so their
      // events reach it in the same order.
      HandleNotification(listOfChanges, eventDispatcher, nameof(ISimpleAccess));
      HandleNotification(listOfChanges, eventDispatcher, nameof(ITypeOperand));
      HandleNotification(listOfChanges, eventDispatcher, nameof(IGlobalConstant));
      HandleNotification(listOfChanges, eventDispatcher, nameof(IInterfaceAccess));
      HandleNotification(listOfChanges, eventDispatcher, nameof(IBlockAccess));
      HandleNotification(listOfChanges, eventDispatcher, nameof(INamedValueType));
    }

    /// <summary>
    /// Ident manager given to the constructor and used for the unit service, ident queries and new
    /// dispatchers.
    /// </summary>
    private readonly IIdentManagerPrivate m_IdentManager;
  }
}
