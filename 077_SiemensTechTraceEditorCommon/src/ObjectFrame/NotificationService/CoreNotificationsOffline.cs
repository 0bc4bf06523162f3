using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.TechTrace.Editor.Model;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService;

/// <summary>
/// Watches project objects through the offline core context; everything is subscribed once on
/// attach.
/// </summary>
internal class CoreNotificationsOffline : CoreNotificationsBase
{

    //Maps the typeids to the serviceids for the different kinds of objects.These are the IDS coming from CoreContext.
    private readonly Dictionary<TypeId, string> m_TypeIdServiceIdMap = new()
    {
        {TraceConfigurationData.TypeId, DlcServiceId.DlcCoreTrace},
        {TraceRecordData.TypeId, DlcServiceId.DlcCoreTrace},
        {TraceCombinedRecordData.TypeId, DlcServiceId.DlcCoreTrace},
        {DistributedTraceData.TypeId, "Siemens.TechTrace.Editor.DistributedTrace.UserInterface.BusinessLogic.Model.CoreDistributedTrace"},
        {LttConfigurationData.TypeId, DlcServiceId.DlcCoreTrace},
        {LttRecordData.TypeId, DlcServiceId.DlcCoreTrace},
        {LttDistributedTraceData.TypeId, "Siemens.TechTrace.Editor.DistributedTrace.UserInterface.BusinessLogic.Model.CoreLttDistributedTrace"},
        {LttCombinedRecordData.TypeId, DlcServiceId.DlcCoreTrace},
    };

    /// <summary>
    /// Types on which ObjectCreated notification should be handled
    /// </summary>
    protected override TypeId[] ObjectCreatedTypes { get; } =
    {
        TraceConfigurationData.TypeId, 
        TraceRecordData.TypeId,
        DistributedTraceData.TypeId, 
        LttDistributedTraceData.TypeId
    };
    
    /// <summary>
    /// Types on which ObjectDeleted notification should be handled
    /// </summary>
    protected override TypeId[] ObjectDeletedTypes { get; } =
    {
        TraceConfigurationData.TypeId, 
        TraceRecordData.TypeId,
        TraceCombinedRecordData.TypeId, 
        DistributedTraceData.TypeId, 
        LttConfigurationData.TypeId, 
        LttRecordData.TypeId,
        LttDistributedTraceData.TypeId, 
        LttCombinedRecordData.TypeId
    };
    
    /// <summary>
    /// Types on which AttributeChanged notification should be handled
    /// </summary>
    protected override TypeId[] AttributeChangedTypes { get; } =
    {
        TraceConfigurationData.TypeId, 
        TraceRecordData.TypeId, 
        TraceCombinedRecordData.TypeId, 
        DistributedTraceData.TypeId, 
        LttConfigurationData.TypeId, 
        LttRecordData.TypeId,
        LttDistributedTraceData.TypeId, 
        LttCombinedRecordData.TypeId
    };
    
    /// <summary>
    /// Types on which LinkChanged notification should be handled
    /// </summary>
    protected override TypeId[] LinkChangedTypes { get; } =
    {
        TraceCombinedRecordData.TypeId, 
        DistributedTraceData.TypeId, 
        LttDistributedTraceData.TypeId,
        LttCombinedRecordData.TypeId
    };

    /// <summary>
    /// Maps the object creation/deletion notification to the corresponfing service
    /// for switching DLCs
    /// </summary>
    protected override Dictionary<TypeId, string> TypeIdServiceIdMap
    {
        // Types listed here but missing from the type arrays are never notified, and types in the
        // arrays but missing here are silently skipped.
        get { return m_TypeIdServiceIdMap; }
    }

    protected override void OnPostAttach()
    {
        base.OnPostAttach();
        // Must be set before subscribing; with a null context each subscribe call does nothing.
        CoreContext = BusinessLogicHelper.LoadDlc<ICoreContext>(WorkingContext.DlcManager, DlcServiceId.CoreContext, false);

        // Subscribe for notifications
        SubscribeObjectCreated();
        SubscribeObjectDeleted();
        SubscribeAttributeChanged();
        SubscribeLinkChanged();
    }

    protected override void OnPreDetach()
    {
        //unregister for core object notifications
        if (null != CoreContext)
        {
            // The context is unloaded before the base class unsubscribes; the base unsubscribes
            // without going through the context.
            WorkingContext.DlcManager.Unload((IDlc)CoreContext);
        }
        
        base.OnPreDetach();
    }
}
