/*
 * Resolves, from a module core object, the linked module-info core and the items derived from it:
 * the CPU target, the IFModuleInfo attributes and the IFIODataStructure attributes. ModuleInfoCore
 * re-reads the link on every access and keeps a deletion subscription in step with what it finds.
 * CpuCore, ModuleInfo and DataStructure are cached until UpdateModel runs. UpdateModel drops the
 * subscription and every cached item, then raises OnModelUpdated. If the notification service
 * reports the subscribed module-info object as deleted, the model updates itself and then raises
 * OnModuleInfoDeleted.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
    using Siemens.Welrator.Safety.Model;
    using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification;
    using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

    internal class FModuleModel : IFModuleModel
    {
        private readonly IFomNotificationService m_FomNotificationService;

        private ICoreObject m_ModuleInfoCore;
        /// <summary>
        /// Records the object that is currently registered with the notification service, so it can
        /// be unregistered by its Id later.
        /// </summary>
        private ICoreObject m_SubscribedModuleInfoCore;

        private IFModuleInfo m_ModuleInfo;
        private IFIODataStructure m_DataStructure;
        private ICoreObject m_CpuCore;


        public FModuleModel(ICoreObject moduleCore, IFomNotificationService fomNotificationService)
        {
            ModuleCore = moduleCore;
            m_FomNotificationService = fomNotificationService;
        }

        public ICoreObject ModuleCore { get; }


        public ICoreObject ModuleInfoCore
        {
            get
            {
                // The link is queried on every access and not cached. Each read therefore also
                // subscribes to the found object, or unsubscribes if no object is linked.
                m_ModuleInfoCore = ModuleCore.GetLinkedObjects(FModule.s_RelationToModuleInfo).ToListAndDispose().FirstOrDefault();
                if (m_ModuleInfoCore != null)
                {
                    SubscribeModuleInfoDeleted();
                }
                else
                {
                    UnsubscribeModuleInfoDeleted();
                }

                return m_ModuleInfoCore;
            }
        }

        /// <summary>
        /// These three items are cached until UpdateModel clears them; each one comes from
        /// ModuleInfoCore as it stands at its first read.
        /// </summary>
        public ICoreObject CpuCore => m_CpuCore ?? (m_CpuCore = ModuleInfoCore.GetTarget());

        public IFModuleInfo ModuleInfo => m_ModuleInfo ?? (m_ModuleInfo = ModuleInfoCore.GetAttributeSet<IFModuleInfo>());

        public IFIODataStructure DataStructure => m_DataStructure ?? (m_DataStructure = ModuleInfoCore.GetAttributeSet< IFIODataStructure>());

        public void UpdateModel()
        {
            // Unsubscribing before the fields are cleared lets the old object's Id be
            // unregistered.
            UnsubscribeModuleInfoDeleted();
            m_ModuleInfoCore = null;
            m_ModuleInfo = null;
            m_DataStructure = null;
            m_CpuCore = null;
            // Raised after the caches are cleared, so handlers that read the model get freshly
            // resolved values.
            OnModelUpdated?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnModelUpdated;
        public event EventHandler OnModuleInfoDeleted;

        private void SubscribeModuleInfoDeleted()
        {
            // Comparing Ids stops repeated ModuleInfoCore reads from registering again. A
            // different object first releases the old registration, so at most one handler stays
            // attached.
            if (m_SubscribedModuleInfoCore?.Id != m_ModuleInfoCore.Id)
            {
                UnsubscribeModuleInfoDeleted();
                m_FomNotificationService.RegisterCoreObject(m_ModuleInfoCore);
                m_FomNotificationService.ObjectIdsDeleted += OnModuleInfoDeletedHandler;
                m_SubscribedModuleInfoCore = m_ModuleInfoCore;
            }
        }

        private void UnsubscribeModuleInfoDeleted()
        {
            if (m_SubscribedModuleInfoCore != null)
            {
                m_FomNotificationService.UnregisterCoreObject(m_SubscribedModuleInfoCore.Id);
                m_FomNotificationService.ObjectIdsDeleted -= OnModuleInfoDeletedHandler;
                m_SubscribedModuleInfoCore = null;
            }
        }

        private void OnModuleInfoDeletedHandler(object sender, ChangeOccuredEventArgs changeOccuredEventArgs)
        {
            // The handler is attached only while a module info is subscribed, so reaching this
            // point with no resolved core throws.
            if (m_ModuleInfoCore == null)
            {
                throw new InvalidOperationException("Someone did not unregister the notification service!");
            }
            // Other deletions are ignored; only the current module-info Id triggers a reset.
            if (changeOccuredEventArgs.ObjectIds.Any(id => id == m_ModuleInfoCore.Id))
            {
                // The model is reset and unsubscribed before OnModuleInfoDeleted is raised, so its
                // listeners see the cleared state.
                UpdateModel();
                OnModuleInfoDeleted?.Invoke(this,EventArgs.Empty);
            }
        }
    }
}
