using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using static Siemens.Automation.Basics.Extensions.EnumerableExtensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection
{
    /// <summary>
    /// Subscribes to the model notifications once and fans each event out to every live detector it
    /// has created.
    /// </summary>
    internal sealed class BlockChangedDetectorFactory : IBlockChangedDetectorFactory
    {
        private readonly ICoreObject m_Target;
        private readonly ICoreContext m_Context;
        private readonly INotificationService m_OfEventBroker;

        private readonly NotificationId m_CreateNotificationId;
        private readonly NotificationId m_DeleteNotificationId;
        private readonly NotificationId m_ChangeNotificationId;

        private readonly IBlockInfoFactory m_BlockInfoFactory;
        /// <summary>
        /// Only these object types raise the create, delete and change notifications handled here.
        /// </summary>
        private readonly TypeId[] m_Types = {DataBlockData.TypeId, UserTypeData.TypeId, CodeBlockData.TypeId, TechnologicalDataBlockData.TypeId, SystemDatatypeData.TypeId, FunctionBlockTemplateData.TypeId};

        /// <summary>
        /// Keyed by a fresh Guid per detector so a disposing detector can remove exactly itself.
        /// </summary>
        private readonly IDictionary<Guid, BlockChangedDetector> m_Detectors = new Dictionary<Guid, BlockChangedDetector>();

        public BlockChangedDetectorFactory(ICoreObject target, IBlockInfoFactory blockInfoFactory)
        {
            m_Target = target ?? throw new ArgumentNullException(nameof(target));
            m_BlockInfoFactory = blockInfoFactory ?? throw new ArgumentNullException(nameof(blockInfoFactory));

            m_Context = target.Context;
            // Immediate notifications run the handlers synchronously inside the model change, so
            // detectors see changes as they happen.
            m_OfEventBroker = m_Context.Persistence.GetService<INotificationService>();
            m_CreateNotificationId = m_OfEventBroker.SubscribeNotification(NotificationType.Immediate,
                ModelChangeTypes.Create, m_Types, OnBlockCreated);
            m_DeleteNotificationId = m_OfEventBroker.SubscribeNotification(NotificationType.Immediate,
                ModelChangeTypes.Delete, m_Types, OnBlockDeleted);
            m_ChangeNotificationId = m_OfEventBroker.SubscribeNotification(NotificationType.Immediate,
                ModelChangeTypes.Change, m_Types, OnAttributeChanged);
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, an exception is raised.
        /// </summary>
        /// <remarks>
        /// Changes can be ignored.
        /// <see cref="FeatureToggles.FeatureBuildParallelCompile.CheckMakeConstraints.IsEnabled"/> needs to be enabled, else the exception is silently ignored.
        /// </remarks>
        /// <param name="action">The action that triggers the instances observation.</param>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector MonitorAndThrow(string action)
        {
            // An empty dictionary watches creation and deletion only; no attribute change is
            // recorded.
            return MonitorAndThrow(new Dictionary<string, IList<string>>(), action);
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, an exception is raised.
        /// </summary>
        /// <remarks>
        /// Changes can be ignored.
        /// <see cref="FeatureToggles.FeatureBuildParallelCompile.CheckMakeConstraints.IsEnabled"/> needs to be enabled, else the exception is silently ignored.
        /// </remarks>
        /// <param name="attributeSet">The Change Attribute of an ICoreObject which is also to be observed.</param>
        /// <param name="action">The action that triggers the instances observation.</param>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector MonitorAndThrow(string attributeSet, string action)
        {
            // A null attribute list watches every attribute of the given set.
            return MonitorAndThrow(new Dictionary<string, IList<string>>()
            {
                {attributeSet, null}
            }, action);
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, an exception is raised.
        /// </summary>
        /// <remarks>
        /// Changes can be ignored.
        /// <see cref="FeatureToggles.FeatureBuildParallelCompile.CheckMakeConstraints.IsEnabled"/> needs to be enabled, else the exception is silently ignored.
        /// </remarks>
        /// <param name="attributeSet">The Change Attribute set of an ICoreObject which is also to be observed in conjunction with the attribute name.</param>
        /// <param name="attributeName">The Change Attribute of an ICoreObject which is also to be observed in conjunction with the attribute set.</param>
        /// <param name="action">The action that triggers the instances observation.</param>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector MonitorAndThrow(string attributeSet, string attributeName, string action)
        {
            return MonitorAndThrow(new Dictionary<string, IList<string>>()
            {
                {attributeSet, new List<string>() {attributeName}}
            }, action);
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, an exception is raised.
        /// </summary>
        /// <remarks>
        /// Changes can be ignored.
        /// <see cref="FeatureToggles.FeatureBuildParallelCompile.CheckMakeConstraints.IsEnabled"/> needs to be enabled, else the exception is silently ignored.
        /// </remarks>
        /// <param name="attributesToMonitor">
        /// Monitor instance creation, deletion and changes. Changes are detected only for instance paths and attributes defined in the dictionary.
        /// Key: IPlObject instance path (just the instance path, not full paths!). Value: attributes to monitor - leave empty to monitor all attributes.
        /// </param>
        /// <param name="action">The action that triggers the instances observation.</param>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector MonitorAndThrow(IDictionary<string, IList<string>> attributesToMonitor, string action = "")
        {
            var guid = Guid.NewGuid();
            // The toggle is read when the detector is created, so toggling it later does not
            // affect an existing detector.
            var isThrowException = FeatureToggles.FeatureBuildParallelCompile.CheckMakeConstraints.IsEnabled();
            var detector = new BlockChangedDetector(guid, OnDetectorDisposed, isThrowException, m_Target,
                m_BlockInfoFactory, attributesToMonitor, action);
            // Registration happens before return, so the detector starts collecting immediately.
            m_Detectors.Add(guid, detector);

            return detector;
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, <see cref="BlockChangedDetector.CreatedBlocks"/>, <see cref="BlockChangedDetector.DeletedBlocks"/>,
        /// and <see cref="BlockChangedDetector.ChangedBlocks"/> can be queried.
        /// </summary>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector Monitor()
        {
            return Monitor(new Dictionary<string, IList<string>>());
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, <see cref="BlockChangedDetector.CreatedBlocks"/>, <see cref="BlockChangedDetector.DeletedBlocks"/>,
        /// and <see cref="BlockChangedDetector.ChangedBlocks"/> can be queried.
        /// </summary>
        /// <param name="attributeSet">The Change Attribute of an ICoreObject which is also to be observed.</param>
        /// <param name="attributeName">The Change Attribute of an ICoreObject which is also to be observed in conjunction with the attribute set.</param>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector Monitor(string attributeSet, string attributeName)
        {
            return Monitor(new Dictionary<string, IList<string>>
            {
                {attributeSet, new List<string> {attributeName}}
            });
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, <see cref="BlockChangedDetector.CreatedBlocks"/>, <see cref="BlockChangedDetector.DeletedBlocks"/>,
        /// and <see cref="BlockChangedDetector.ChangedBlocks"/> can be queried.
        /// </summary>
        /// <param name="attributeSet">The Change Attribute of an ICoreObject to be observed.</param>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector Monitor(string attributeSet)
        {
            return Monitor(new Dictionary<string, IList<string>>
            {
                {attributeSet, null}
            });
        }

        /// <summary>
        /// Gets a <see cref="BlockChangedDetector"/>, and starts observing the creation, deletion, and attribute changes on the target object.
        /// If any changes occur, <see cref="BlockChangedDetector.CreatedBlocks"/>, <see cref="BlockChangedDetector.DeletedBlocks"/>,
        /// and <see cref="BlockChangedDetector.ChangedBlocks"/> can be queried.
        /// </summary>
        /// <param name="attributesToMonitor">
        /// Monitor instance creation, deletion and changes. Changes are detected only for instance paths and attributes defined in the dictionary.
        /// Key: IPlObject instance path (just the instance path, not full paths!). Value: attributes to monitor - leave empty to monitor all attributes.
        /// </param>
        /// <returns>Returning a monitor for created, changed or deleted blocks.</returns>
        public IBlockChangedDetector Monitor(IDictionary<string, IList<string>> attributesToMonitor)
        {
            var guid = Guid.NewGuid();
            // Never throws on dispose; callers must read the collected blocks before disposing,
            // because disposal clears them.
            var detector = new BlockChangedDetector(guid, OnDetectorDisposed, false, m_Target, m_BlockInfoFactory,
                attributesToMonitor);
            m_Detectors.Add(guid, detector);

            return detector;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Detectors still registered are not disposed or cleared here; they just stop
            // receiving events.
            m_OfEventBroker.UnsubscribeNotification(m_CreateNotificationId);
            m_OfEventBroker.UnsubscribeNotification(m_DeleteNotificationId);
            m_OfEventBroker.UnsubscribeNotification(m_ChangeNotificationId);
        }

        /// <remarks>
        /// <see cref="BlockChangedDetectorFactory"/> is probably the only type that is allowed to hold a reference to detectors.
        /// </remarks>
        internal IEnumerable<IBlockChangedDetector> GetRegisteredDeletionDetectors()
        {

            return m_Detectors.Values;
        }

        private void OnDetectorDisposed(Guid detectorId)
        {
            m_Detectors.Remove(detectorId);
        }

        private void OnBlockCreated(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Changed objects are fetched with this handler's own subscription id so only the
            // create notification's objects are returned.
            var createdObjects = modelChanges.GetChangedObjects(m_CreateNotificationId);
            foreach (var createdObject in createdObjects)
            {
                var coreObject = m_Context.LookupInstance(createdObject);
                // Only objects of this factory's target are reported, keeping detectors of
                // different targets apart.
                if (coreObject != null && coreObject.GetTarget() == m_Target)
                {
                    var blockInfo = m_BlockInfoFactory.CreateBlockInfo(IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject));
                    // One IBlockInfo instance is shared by all detectors for the same creation.
                    m_Detectors.Values.ForEach(d => d.OnBlockCreated(blockInfo));
                }
            }
        }

        private void OnBlockDeleted(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            var deletedBlocks = modelChanges.GetChangedObjects(m_DeleteNotificationId);
            foreach (var deletedBlock in deletedBlocks)
            {
                // A deleted object can only be resolved when deleted objects are explicitly
                // requested; without this the lookup would miss every deletion.
                var loadParams = new LoadParams {ReturnDeletedObjects = true};
                var block = m_Context.LookupInstance(deletedBlock, loadParams);
                // Deletions are reported for any target, since no target check is made here.
                if (block != null)
                {
                    // The id is built from the deleted object because it can no longer be turned
                    // into a full block info.
                    m_Detectors.Values.ForEach(d => d.OnBlockDeleted(new BlockInfoId(block)));
                }
            }
        }

        private void OnAttributeChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            var changedBlocks = modelChanges.GetChangedObjects(m_ChangeNotificationId);
            foreach (var id in changedBlocks)
            {
                var objectChanges = modelChanges.GetObjectChanges(id);
                // Filtering by monitored attribute and target is left to each detector, as
                // detectors watch different attribute sets.
                m_Detectors.Values.ForEach(b => b.OnAttributeChanged(objectChanges.GetChangedAttributes(), id));
            }
        }
    }
}
