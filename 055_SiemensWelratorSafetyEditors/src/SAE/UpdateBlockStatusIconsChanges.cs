/*
 * Keeps a map from the id of each monitored PLC's failsafe info object to that PLC, and forces a
 * refresh of the PLC's block status icons when such an object is created or deleted. The
 * constructor seeds the map from the failsafe info objects that already exist. After that, both
 * notification setups route into OnFInfoChanged. Deleting a mapped id refreshes the icons for the
 * mapped CPU and then drops the entry. Creating an object in this handler's own context converts
 * it to a CPU, maps it and refreshes its icons. Disposal empties the map.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Editors.DomainObjects.FOM;
using Siemens.Welrator.Safety.Editors.FObjectChanges;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Editors.SAE
{
    /// <summary>
    /// Informs F block editors about relevant changes on fsp " Block Status "
    /// </summary>
    internal class UpdateBlockStatusIconsChanges : FObjectChangesBase
    {
        #region Fields

        /// <summary>
        /// Keyed by the failsafe info core id of each CPU. A key is added at most once, so the
        /// first CPU mapped for an id keeps its place until a delete of that id removes it.
        /// </summary>
        private readonly IDictionary<ObjectId, IFCpu> m_FInfoObjectIdsToMonitoredPlc;

        #endregion

        #region Properties

        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        private IFailsafeBasicBlockLogic FailsafeBasicBlockLogic { get; }

        #endregion

        #region Constructor

        /// <exception cref="ArgumentNullException"><paramref name="failsafeObjectFactory"/> or <paramref name="failsafeBasicBlockLogic"/> is null.</exception>
        public UpdateBlockStatusIconsChanges(IClassifier fClassifier, ICoreContext coreContext,
            IFailsafeObjectFactory failsafeObjectFactory, IFailsafeBasicBlockLogic failsafeBasicBlockLogic,
            IEnumerable<ICoreObject> existingFailsafeinfos)
            : base(fClassifier, coreContext)
        {
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            FailsafeBasicBlockLogic = failsafeBasicBlockLogic ?? throw new ArgumentNullException(nameof(failsafeBasicBlockLogic));
            m_FInfoObjectIdsToMonitoredPlc = new Dictionary<ObjectId, IFCpu>();
            // Seeding runs after the factory is assigned because the helper converts each existing
            // object through FailsafeObjectFactory.
            AddAllExistingFPlcsToMonitoringList(existingFailsafeinfos);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Both setups watch the same type with the same change kinds and differ only in the
        /// notification type, delete or creation. The shared handler reads each object's own change
        /// record to decide which branch applies.
        /// </summary>
        public override IEnumerable<IFObjectChangesSetup> NotificationSetups
        {
            get
            {
                yield return new FObjectChangesSetup(FailsafeInfo.TypeId, ModelChangeTypes.Post | ModelChangeTypes.PostDelete,
                    NotificationType.ObjectDelete, OnFInfoChanged); // F-info change
                yield return new FObjectChangesSetup(FailsafeInfo.TypeId, ModelChangeTypes.Post | ModelChangeTypes.PostDelete,
                    NotificationType.ObjectCreated, OnFInfoChanged); // F-info creation
            }
        }

        #endregion

        #region Private methods

        private void OnFInfoChanged(IEnumerable<ObjectId> objectChanges,
            NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            foreach (var changedObjectId in objectChanges)
            {
                var objectChange = modelChanges.GetObjectChanges(changedObjectId);
                // Deletes of ids that were never mapped are ignored. The icons are refreshed with
                // the mapped CPU before the entry is removed, since removing first would lose the
                // CPU to pass.
                if (objectChange.IsDeleted)
                {
                    // fsp will be deleted, reset cache and update block status icons to initial state
                    if (m_FInfoObjectIdsToMonitoredPlc.ContainsKey(changedObjectId))
                    {
                        // Reset block status in cache
                        FailsafeBasicBlockLogic.ForceUpdateBlockStatusIcons(
                            m_FInfoObjectIdsToMonitoredPlc[changedObjectId]);

                        // remove cache
                        RemovePlcFromMonitoringList(changedObjectId);
                    }
                }

                // This check is separate from the delete check, so a change reporting both runs
                // the delete branch first and then the create branch.
                if (objectChange.IsCreated)
                {
                    // fsp has been created, update element
                    var coreObject = CoreContext.LookupInstance(changedObjectId).GetTarget();

                    // Objects from another core context, and objects the factory cannot turn into
                    // an IFCpu, are left alone.
                    if (coreObject.Context.Equals(CoreContext) &&
                        FailsafeObjectFactory.TryCreate(coreObject, out IFCpu fCpu))
                    {
                        AddPlcToMonitoringList(fCpu);
                        FailsafeBasicBlockLogic.ForceUpdateBlockStatusIcons(
                            m_FInfoObjectIdsToMonitoredPlc[changedObjectId]);
                    }
                }
            }
        }
        #endregion

        #region Protected methods
        protected override void OnDispose()
        {
            m_FInfoObjectIdsToMonitoredPlc.Clear();
        }

        #endregion

        #region Helper functions
        /// <summary>
        /// Objects the factory cannot convert to a failsafe info accessor are skipped. For the
        /// rest, the accessor's CPU goes through the same add rules as a newly created one.
        /// </summary>
        private void AddAllExistingFPlcsToMonitoringList(IEnumerable<ICoreObject> existingFailsafeInfos)
        {
            foreach (var coreObj in existingFailsafeInfos)
            {
                if (FailsafeObjectFactory.TryCreate(coreObj, out IFailsafeInfoAccessor fAccessor))
                {
                    AddPlcToMonitoringList(fAccessor.FCpu);
                }
            }
        }

        private void AddPlcToMonitoringList(IFCpu fCpu)
        {
            // A CPU whose model has no failsafe info core is never mapped, and an id already
            // present keeps its existing CPU.
            if (fCpu.CpuModel.HasFailsafeInfoCore
                && !m_FInfoObjectIdsToMonitoredPlc.ContainsKey(fCpu.CpuModel.FailsafeInfoCore.Id))
            {
                m_FInfoObjectIdsToMonitoredPlc[fCpu.CpuModel.FailsafeInfoCore.Id] = fCpu;
            }
        }

        private void RemovePlcFromMonitoringList(ObjectId id)
        {
            m_FInfoObjectIdsToMonitoredPlc.Remove(id);
        }
        #endregion
    }
}
