using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider;
using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.BusinessLogicResolver;
using Siemens.Welrator.Lang.BlockHandling.DOL.Rename;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.DataProvider
{
    /// <summary>
    /// Implementation of a provider for declaration data read from block
    /// </summary>
    internal class DeclarationDataProviderForBlocks : DlcBase, IEntityDeclarationDataProvider, IDeclarationDataProvider
    {
        /// <summary>
        /// Interests in changes
        /// </summary>
        private const IecplObjectChangeTypes s_ChangesOfInterest = IecplObjectChangeTypes.BlCreated | IecplObjectChangeTypes.BlDeleted | IecplObjectChangeTypes.BlNameChanged | IecplObjectChangeTypes.BlAccessProperties;

        /// <summary>
        /// The data provider ID.
        /// </summary>
        public Guid Id { get; } = new Guid("256E1960-4E24-4683-B45C-42199F207B31");

        /// <summary>
        /// The data access
        /// </summary>
        private IDeclarationDataAccess m_DataAccess;

        private IDeclarationDataProviderStrategySelector DeclarationDataProviderStrategySelector
        {
            get
            {
                // Created on first use and kept until Detach; DataAccess depends on this selector,
                // which in turn depends on DomainToCoreObjectSupport.
                return m_DeclarationDataProviderStrategySelector ?? (m_DeclarationDataProviderStrategySelector = new DeclarationDataProviderStrategySelector(DomainToCoreObjectSupport));
            }
        }
        private IDeclarationDataAccess DataAccess
        {
            get
            {
                return m_DataAccess ?? (m_DataAccess = new DeclarationDataAccess(DeclarationDataProviderStrategySelector));
            }
        }

        private IDeclarationDataProviderStrategySelector m_DeclarationDataProviderStrategySelector;

        /// <summary>
        /// The next free client id.
        /// </summary>
        private int m_NextFreeClientId;

        /// <summary>
        /// The declaration data per ISwTarget
        /// </summary>
        private readonly IDictionary<ISwTarget, IDictionary<string, DeclarationData>> m_DeclarationData =
            new Dictionary<ISwTarget, IDictionary<string, DeclarationData>>();

        /// <summary>
        /// The subscriptions per ISwTarget
        /// </summary>
        private readonly IDictionary<ISwTarget, TargetSubscription> m_TargetToSubscriptions =
            new Dictionary<ISwTarget, TargetSubscription>();

        /// <summary>
        /// The subscriptions per client id
        /// </summary>
        private readonly IDictionary<int, TargetSubscription> m_ClientToSubscriptions =
            new Dictionary<int, TargetSubscription>();

        /// <summary>
        /// The mapping from core object, corresponding to a block, to ISwTarget
        /// </summary>
        private readonly IDictionary<ICoreObject, ISwTarget> m_CoreObjectsToSwTargets =
            new Dictionary<ICoreObject, ISwTarget>();

        /// <summary>
        /// The mapping from ISwTarget corresponding to a block to the core object
        /// </summary>
        private readonly IDictionary<ISwTarget, ICoreObject> m_SwTargetsToCoreObjects =
            new Dictionary<ISwTarget, ICoreObject>();

        /// <summary>
        /// Cached broker.
        /// </summary>
        private IBlockDeclarationRelevantChangeSubscriptions m_BlockDeclarationRelevantChangeSubscriptions;

        /// <summary>
        /// The BlockDeclarationRelevantChangeSubscriptions subscription of our targetless IecplObject notification.
        /// </summary>
        private int m_BlockDeclarationRelevantChangeSubscriptions_SubscriptionId = -1;

        /// <summary>
        /// Cached notification service.
        /// </summary>
        private IIecplObjectNotificationServicePrivate m_IecplObjectNotificationServicePrivate;

        /// <summary>
        /// The cached IDomainToCoreObjectSupport
        /// </summary>
        private IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;

        /// <summary>
        /// The cached ICoreToDomainObjectSupport
        /// </summary>
        private ICoreToDomainObjectSupport m_CoreToDomainObjectSupport;

        #region IDeclarationDataProvider members

        IEnumerable<DeclarationData> IEntityDeclarationDataProvider.GetDeclarationData(ISwTarget swTarget)
        {
            if (swTarget == null)
            {
                throw new ArgumentNullException("swTarget");
            }

            // We use here and in the other places where m_DeclarationData is accessed m_DeclarationData[swTarget] instead of TryGetValue in order to ensure that entries in the dictionary have a null value, instead of being missing

            // search for declaration data in cache
            if (!m_DeclarationData.TryGetValue(swTarget, out IDictionary<string, DeclarationData> declarationData))
            {
                // declaration data not yet in cache: add an empty entry (with null as the value)
                m_DeclarationData.Add(swTarget, null);
            }
            else if (declarationData != null)
            {
                // declaration data in cache: return it
                return declarationData.Values;
            }

            // create a new dictionary and add it to the cache
            declarationData = new Dictionary<string, DeclarationData>();

            // The block data is always read, but it is stored only when the target has a
            // subscription; without one the entry stays null and every call reads the block data
            // again, since no notification would keep a stored copy current.
            foreach (DeclarationDataInfo declDataInfo in DataAccess.GetDeclDataFromBlockData(swTarget))
            {
                DeclarationData data = CreateDeclarationData(declDataInfo);
                // Dictionary.Add throws on a repeated location, so two block entries with the same
                // location make the whole read fail rather than keep one of them.
                declarationData.Add(data.Location, data);
            }

            // store the data
            if (m_TargetToSubscriptions.ContainsKey(swTarget))
                m_DeclarationData[swTarget] = declarationData;

            return declarationData.Values;
        }

        /// <summary>
        /// Gets the service
        /// </summary>
        /// <typeparam name="T">Type of service</typeparam>
        /// <returns>The service instance</returns>
        public T GetService<T>()
            where T : class
        {
            if (typeof(T) == typeof(IBusinessLogicResolver))
            {
                // Each request builds a new resolver; nothing is cached between calls.
                return new BusinessLogicResolverForBlocks(WorkingContext, DomainEntityAccess.Instance) as T;
            }
            if (typeof(T) == typeof (ISymbolUsageAdaptationSupport))
            {
                var resolverService = new BusinessLogicResolverForBlocks(WorkingContext, DomainEntityAccess.Instance);
                var activator = WorkingContext.DlcResolver.Get<ICompileUnitActivator>();
                return new BlockUsageAdaptationService(resolverService, activator) as T;
            }
            // Service types other than these two give null rather than throw.
            return null;
        }

        #endregion

        #region IChangeSubscriber implementation

        public int SubscribeForChangeHandling(ISwTarget swTarget, HandleEntityDeclarationChanges changeHandler)
        {
            if (swTarget == null)
            {
                throw new ArgumentNullException("swTarget");
            }

            if (changeHandler == null)
            {
                throw new ArgumentNullException("changeHandler");
            }

            // First look for a matching target (i.e. a client has subscribed for the given swTarget already)
            if (!m_TargetToSubscriptions.TryGetValue(swTarget, out TargetSubscription target))
            {
                // if no target subscription is found then create a new target subscription
                target = SubscribeForTarget(swTarget);
                // The target subscription is stored before the client is added, so one
                // notification subscription per target is shared by all of that target's clients.
                m_TargetToSubscriptions.Add(swTarget, target);
            }

            // generate subscriptionId (might be used for unsubscription or only as an id)
            ++m_NextFreeClientId;

            // add our clienthandler to this target
            target.AddClientSubscription(m_NextFreeClientId, changeHandler);

            // remember which client belongs to which target
            m_ClientToSubscriptions.Add(m_NextFreeClientId, target);

            return m_NextFreeClientId;
        }

        public void UnsubscribeFromChangeHandling(int id)
        {
            // Ids handed out start at 1 and count upward, so a negative id can never be valid;
            // zero passes this check but fails at the lookup below.
            if (id < 0)
            {
                throw new ArgumentOutOfRangeException("id");
            }

            // The indexer throws KeyNotFoundException for an id that was never handed out or is
            // already unsubscribed; a second unsubscribe fails rather than doing nothing.
            TargetSubscription target = m_ClientToSubscriptions[id];

            // remove ourself from the subscriptions
            m_ClientToSubscriptions.Remove(id);

            // notify our subscription that we left
            target.RemoveClientSubscription(id);


            // if this was not the last client: quit
            if (target.HasClientSubscriptions)
                return;

            // unsubscribe at I+S
            IecplObjectNotificationServicePrivate.UnsubscribeNotification(target.UndoSubscription);

            // remove all cached data
            m_DeclarationData.Remove(target.SwTarget);
            m_TargetToSubscriptions.Remove(target.SwTarget);

            if (m_SwTargetsToCoreObjects.TryGetValue(target.SwTarget, out ICoreObject coreObject))
            {
                m_CoreObjectsToSwTargets.Remove(coreObject);
                m_SwTargetsToCoreObjects.Remove(target.SwTarget);
            }

            // if this was the last client: unsubscribe targetless notification
            if (m_ClientToSubscriptions.Count == 0 && m_BlockDeclarationRelevantChangeSubscriptions_SubscriptionId > 0)
            {
                BlockDeclarationRelevantChangeSubscriptions.Unsubscribe(m_BlockDeclarationRelevantChangeSubscriptions_SubscriptionId, WorkingContext.Scope);
                m_BlockDeclarationRelevantChangeSubscriptions_SubscriptionId = -1;
            }
        }

        public void ResetCachesForTarget(ISwTarget target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (!m_TargetToSubscriptions.TryGetValue(target, out TargetSubscription targetSubscr))
            {
                return;
            }

            // reset all entries
            targetSubscr.Invoke(true, null, null);
            // The entry is set to null, not removed, so the target keeps its slot and the next
            // GetDeclarationData rebuilds and stores it again.
            m_DeclarationData[target] = null;
        }

        public void ResetCaches()
        {
            foreach (KeyValuePair<ISwTarget, TargetSubscription> targetSubscr in m_TargetToSubscriptions)
            {
                // reset all entries
                targetSubscr.Value.Invoke(true, null, null);
                // Only the value is replaced while looping, which leaves the dictionary's keys
                // unchanged while it is enumerated.
                m_DeclarationData[targetSubscr.Key] = null;
            }
        }

        private IBlockDeclarationRelevantChangeSubscriptions BlockDeclarationRelevantChangeSubscriptions
        {
            get
            {
                return m_BlockDeclarationRelevantChangeSubscriptions ?? (m_BlockDeclarationRelevantChangeSubscriptions = (IBlockDeclarationRelevantChangeSubscriptions)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.BlockHandling.DOL.SemanticModel.DataProvider.BlockDeclarationRelevantChangeBroker"));
            }
        }

        private void OnBlockCreated(IIECPLObject iecplObject)
        {
            (IDictionary<string, DeclarationData> data, TargetSubscription subscription) = GetDeclarationDataAndSubscriptionForTargetOfBlock(iecplObject);
            // A null result means no subscription for the block's target or no filled cache yet;
            // the block will be included when the cache is next read, so nothing is reported now.
            if (data == null)
            {
                return;
            }

            DeclarationData declarationData = OnIecplObjectCreated(iecplObject, data);

            List<DeclarationData> added = new List<DeclarationData> { declarationData };
            List<DeclarationData> deleted = new List<DeclarationData>();
            subscription.Invoke(false, deleted, added);
        }

        private void OnBlockDeleting(IIECPLObject iecplObject)
        {
            (IDictionary<string, DeclarationData> data, TargetSubscription subscription) = GetDeclarationDataAndSubscriptionForTargetOfBlock(iecplObject);
            if (data == null)
            {
                return;
            }

            DeclarationData declarationData = OnIecplObjectDeleted(iecplObject, data);
            // A block that is not in the cache produces no notice; unlike a rename, deleting an
            // unknown block is not treated as an error.
            if (declarationData == null)
            {
                return;
            }

            List<DeclarationData> deleted = new List<DeclarationData> { declarationData };
            List<DeclarationData> added = new List<DeclarationData>();
            subscription.Invoke(false, deleted, added);
        }

        private void OnBlockNameChanged(IIECPLObject iecplObject)
        {
            (IDictionary<string, DeclarationData> data, TargetSubscription subscription) = GetDeclarationDataAndSubscriptionForTargetOfBlock(iecplObject);
            if (data == null)
            {
                return;
            }

            // A rename is sent to clients as one removal of the old entry plus one addition of the
            // new entry in a single call, so they never see the block missing between the two.
            DeclarationData deleteData = OnIecplObjectDeleted(iecplObject, data);
            if (deleteData == null)
            {
                // A rename for a block that is absent from a filled cache means the cache is out
                // of step, so it fails loudly instead of just adding the block.
                throw new InvalidOperationException("No declaration data for block with changed name found");
            }

            DeclarationData addData = OnIecplObjectCreated(iecplObject, data);

            List<DeclarationData> deleted = new List<DeclarationData> { deleteData };
            List<DeclarationData> added = new List<DeclarationData> { addData };
            subscription.Invoke(false, deleted, added);
        }

        private (IDictionary<string, DeclarationData> Data, TargetSubscription Subscription) GetDeclarationDataAndSubscriptionForTargetOfBlock(IIECPLObject iecplObject)
        {
            // There are not subscriptions for targets -> we don't need to generate data
            if (m_TargetToSubscriptions == null || m_TargetToSubscriptions.Count == 0)
            {
                return (null, null);
            }

            // The target lookup is cached for each core target, including a null result, so blocks
            // of an unknown target cost one domain lookup only.
            ISwTarget swTarget = GetSwTargetForTargetCoreObject(iecplObject.CoreObject.GetTarget());
            // We can not determine the target for this block -> we can't help it
            if (swTarget == null)
            {
                return (null, null);
            }

            m_TargetToSubscriptions.TryGetValue(swTarget, out TargetSubscription targetSubscr);
            // there is no subscription for this target -> no need to generate data already
            if (targetSubscr == null)
            {
                return (null, null);
            }

            m_DeclarationData.TryGetValue(swTarget, out IDictionary<string, DeclarationData> data);

            return (data, targetSubscr);
        }

        /// <summary>
        /// Handles the notification for a block: this data provider's data got changed
        /// </summary>
        /// <param name="swTarget">The I+S target for which the block is to be handled</param>
        /// <param name="changes">The changed data</param>
        private void OnUpdateBlIecplNotification(ISwTarget swTarget, IIecplObjectChanges changes)
        {
            OnUpdateBlIecplNotification(swTarget, changes.GetChangedIecplObjects());
        }

        /// <summary>
        /// Handles the notification for a block: this data provider's data got changed
        /// </summary>
        /// <param name="swTarget">The I+S target for which the block is to be handled</param>
        /// <param name="changes">The changed data</param>
        private void OnUpdateBlIecplNotification(ISwTarget swTarget, IEnumerable<IIecplObjectChange> changes)
        {
            m_DeclarationData.TryGetValue(swTarget, out IDictionary<string, DeclarationData> declarationData);


            List<DeclarationData> deletedDeclarationData = new List<DeclarationData>();
            List<DeclarationData> addedDeclarationData = new List<DeclarationData>();

            if (declarationData != null)
            {
                foreach (IIecplObjectChange change in changes)
                {
                    // get change type
                    IecplObjectChangeTypes changedTypes = change.ChangeTypes;
                    IIECPLObject iecplObject = change.ChangedObject;

                    // handle deleted
                    if (changedTypes.HasFlag(IecplObjectChangeTypes.BlDeleted) && !changedTypes.HasFlag(IecplObjectChangeTypes.BlCreated))
                    {
                        DeclarationData deleteData = OnIecplObjectDeleted(iecplObject, declarationData);
                        if (deleteData == null)
                        {
                            throw new InvalidOperationException("No declaration data for to-be-deleted block found");
                        }
                        deletedDeclarationData.Add(deleteData);
                    }

                    // handle created
                    if (changedTypes.HasFlag(IecplObjectChangeTypes.BlCreated))
                    {
                        // ignore delete&insert of a block: this is done for cache-invalidations and
                        // finally results in an unchanged representation: therefore we completely ignore
                        // the changes here
                        if (changedTypes.HasFlag(IecplObjectChangeTypes.BlDeleted))
                        {
                            // A block flagged both deleted and created is left in the cache by
                            // the deleted branch above, so skipping here also skips the rename
                            // branch; its cached entry stays and nothing is reported for it.
                            continue;
                        }

                        DeclarationData insertData = OnIecplObjectCreated(iecplObject, declarationData);
                        addedDeclarationData.Add(insertData);
                    }

                    // block was renamed or namespace changed -> remove old, insert new data
                    if (changedTypes.HasFlag(IecplObjectChangeTypes.BlNameChanged) || changedTypes.HasFlag(IecplObjectChangeTypes.BlAccessProperties))
                    {
                        // Remove runs before create because both use the core object id as the
                        // key; in the other order the create would find the old entry and throw.
                        DeclarationData deleteData = OnIecplObjectDeleted(iecplObject, declarationData);
                        DeclarationData insertData = OnIecplObjectCreated(iecplObject, declarationData);

                        // This check comes after the create, so a renamed block with no cached
                        // entry is still inserted into the cache before the exception is thrown.
                        if (deleteData == null)
                        {
                            throw new InvalidOperationException("No declaration data for block with name or namespace change found");
                        }
                        deletedDeclarationData.Add(deleteData);
                        addedDeclarationData.Add(insertData);
                    }
                }
            }

            // nothing changed
            if (deletedDeclarationData.Count == 0 && addedDeclarationData.Count == 0)
            {
                return;
            }

            // Reached only with a non-empty change list, which needs cached data for the target;
            // cached data is kept only while the target is subscribed, so this lookup does not
            // miss.
            m_TargetToSubscriptions[swTarget].Invoke(false, deletedDeclarationData, addedDeclarationData);
        }

        /// <summary>
        /// Finds the declaration data corresponding to the given IECPLObject and removes it if found
        /// </summary>
        /// <param name="iecplObject">The block to find declaration data for</param>
        /// <param name="data">The data where the declaration data corresponding to the given IECPLObject is to be found</param>
        /// <returns>The declaration data corresponding to the block found and removed (null is returned if there is no any declaration data)</returns>
        private DeclarationData OnIecplObjectDeleted(IIECPLObject iecplObject, IDictionary<string, DeclarationData> data)
        {
            ICoreObject coreObj = iecplObject.CoreObject;
            DeclarationData deleteData = FindDeclarationData(data, coreObj.Id.ToString());
            if (deleteData == null)
            {
                return null;
            }
            // Locations of blocks created here are the core object id as a string, and this lookup
            // uses the same id, so an entry read from block data is found only if its location has
            // that same form.
            data.Remove(deleteData.Location); // we have set the location to the core object id, so we can simply use it to remove the declaration data
            return deleteData;
        }

        /// <summary>
        /// Creates declaration data from a given IECPLObject and adds it to the data
        /// </summary>
        /// <param name="iecplObject">The block to create declaration data for</param>
        /// <param name="data">The data where the declaration data corresponding to the given IECPLObject is to be added</param>
        /// <returns>The created declaration data</returns>
        private DeclarationData OnIecplObjectCreated(IIECPLObject iecplObject, IDictionary<string, DeclarationData> data)
        {
            DeclarationData insertData = CreateDeclarationData(iecplObject);
            if (FindDeclarationData(data, insertData.Location) != null)
            {
                // A block already cached under the same core object id is a broken invariant; the
                // cache holds one entry per block.
                throw new InvalidOperationException("There is already declaration data existing for the created block [" + insertData.Location + "]");
            }
            data.Add(insertData.Location, insertData);
            return insertData;
        }

        /// <summary>
        /// Finds the declaration data with a given location
        /// </summary>
        /// <param name="data">The declaration data to be searched for the data corresponding to the given location</param>
        /// <param name="location">The location of the declaration data to be found</param>
        /// <returns>The found declaration data, or null if no declaration data corresponding to the given location exists</returns>
        private DeclarationData FindDeclarationData(IDictionary<string, DeclarationData> data, string location)
        {
            data.TryGetValue(location, out DeclarationData declarationData);
            return declarationData;
        }

        /// <summary>
        /// Creates declaration data from the declaration data info read from the block data
        /// </summary>
        /// <param name="declDataInfo">The declaration data info</param>
        /// <returns>The created declaration data</returns>
        private DeclarationData CreateDeclarationData(DeclarationDataInfo declDataInfo)
        {
            string nameSpace;
            string entityName;
            string fullyQualifiedName = declDataInfo.FullyQualifiedName;
            // Without a namespace, the fully qualified name is the entity name as is and is not
            // split.
            if (declDataInfo.HasNamespace)
            {
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(fullyQualifiedName, out entityName, out nameSpace);
            }
            else
            {
                entityName = fullyQualifiedName;
                nameSpace = string.Empty;
            }

            DeclarationKind kind = MapBlockClassToDeclarationKind(declDataInfo.BlockClass);
            return new DeclarationData(entityName, nameSpace, kind, declDataInfo.Location, false);
        }

        /// <summary>
        /// Creates declaration data from a given IECPLObject
        /// </summary>
        /// <param name="iecplObject">The block to create declaration data for</param>
        /// <returns>The created declaration data</returns>
        private DeclarationData CreateDeclarationData(IIECPLObject iecplObject)
        {
            (string nameSpace, string entityName) = GetNamespaceAndEntityName(iecplObject);
            // A block whose name is null or empty cannot be a declaration, so this throws rather
            // than cache an entry nobody can look up by name.
            if (string.IsNullOrEmpty(entityName))
            {
                throw new ArgumentException("IECPLObject does not have a valid name set", "iecplObject");
            }

            DeclarationKind kind = MapBlockClassToDeclarationKind(iecplObject.Blocktype);
            // The core object id is the location key, so a rename or namespace change keeps the
            // same key while the name inside the entry changes.
            string location = iecplObject.CoreObject.Id.ToString();
            return new DeclarationData(entityName, nameSpace, kind, location, false);
        }

        /// <summary>
        /// Gets the namespace and the entity name of a block
        /// </summary>
        /// <param name="iecplObject">The block</param>
        /// <returns>The namespace (empty if the block has none) and the entity name</returns>
        private (string Namespace, string EntityName) GetNamespaceAndEntityName(IIECPLObject iecplObject)
        {
            INamespaceEntity namespaceEntity = iecplObject.GetService<INamespaceEntity>();
            // Blocks without the namespace service fall back to their plain name and an empty
            // namespace, the same result as data read without a namespace.
            if (namespaceEntity == null)
            {
                return (string.Empty, iecplObject.Name);
            }

            return (namespaceEntity.Namespace, namespaceEntity.EntityName);
        }

        /// <summary>
        /// Gets the ISwTarget for the core object of a target (cached)
        /// </summary>
        /// <param name="coreTarget">The core object of the target</param>
        /// <returns>The corresponding ISwTarget, or null if there is none</returns>
        private ISwTarget GetSwTargetForTargetCoreObject(ICoreObject coreTarget)
        {
            if (!m_CoreObjectsToSwTargets.TryGetValue(coreTarget, out ISwTarget swTarget))
            {
                swTarget = CoreToDomainObjectSupport.TryGetDomainObject(typeof(ISplSwTarget), coreTarget) as ISwTarget;
                // A null result is stored too, so later calls with that core target return null
                // without asking the domain support again.
                m_CoreObjectsToSwTargets[coreTarget] = swTarget;
                if (swTarget != null)
                {
                    // The reverse entry is kept so that UnsubscribeFromChangeHandling can remove
                    // the forward entry once the last client of the target leaves.
                    m_SwTargetsToCoreObjects[swTarget] = coreTarget;
                }
            }

            return swTarget;
        }

        /// <summary>
        /// Maps block class to declaration kind
        /// </summary>
        /// <param name="blockClass">The block class to be mapped</param>
        /// <returns>The correspondent declaration kind</returns>
        private DeclarationKind MapBlockClassToDeclarationKind(BlockClass blockClass)
        {
            // Each block class maps to one declaration kind; an unlisted class throws, so a new
            // block class needs its own case here before such blocks can be cached.
            switch (blockClass)
            {
                case BlockClass.UDT:
                case BlockClass.Struct:
                    return DeclarationKind.Udt;
                case BlockClass.OB:
                    return DeclarationKind.EntityOrganizationBlock;
                case BlockClass.DB:
                case BlockClass.SDB:
                    return DeclarationKind.EntityDataBlock;
                case BlockClass.FC:
                case BlockClass.SFC:
                    return DeclarationKind.EntityFunction;
                case BlockClass.FB:
                case BlockClass.SFB:
                    return DeclarationKind.EntityFunctionBlock;
                case BlockClass.Class:
                    return DeclarationKind.EntityClass;
                case BlockClass.Interface:
                    return DeclarationKind.EntityInterface;
                case BlockClass.SDT:
                    return DeclarationKind.Sdt;
                default:
                    throw new InvalidOperationException(String.Format("{0} not handled!", blockClass));
            }
        }

        #endregion

        #region Setup change notification subscription

        /// <summary>
        /// Subscribes for the given target
        /// </summary>
        /// <param name="swTarget">The target to be subscribed for</param>
        /// <returns>The target subscription</returns>
        private TargetSubscription SubscribeForTarget(ISwTarget swTarget)
        {
            // A plain ISwTarget that is not an ISplSwTarget is accepted only while
            // PlcLibraryGeneration is running; any other context throws.
            if (!(swTarget is ISplSwTarget splSwTarget))
            {
                // guarding this for the outside world: no ISplSwTarget instance was provided
                if (Siemens.Welrator.Lang.Toolbox.ApplicationContext.ApplicationContext<PlcLibraryGeneration>.IsRunning && swTarget != null)
                {
                    // in the PlannedPeripherals context where SplTargets are emulated via PaTargets, the internal
                    // calls (undoing subscriptions) always violate this guard.
                    // Since at this subscription all Subscription information is resolved and cached already, we don't
                    // execute an actual object frame unsubscription, which would be a NOP anway.
                    return new TargetSubscription(swTarget, -1);
                }
                throw new ArgumentException("ISplSwTarget instance expected in TIA context", "swTarget");
            }

            ICoreObject coreTarget = DomainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), splSwTarget);

            // subscribe to targetless changes
            if (m_BlockDeclarationRelevantChangeSubscriptions_SubscriptionId < 0)
            {
                m_BlockDeclarationRelevantChangeSubscriptions_SubscriptionId =
                    BlockDeclarationRelevantChangeSubscriptions.Subscribe(
                        (IIECPLObject iecplObject, DeclarationRelevantChangeTypes changeType) =>
                        {
                            switch (changeType)
                            {
                                case DeclarationRelevantChangeTypes.BlockCreated:
                                    OnBlockCreated(iecplObject);
                                    break;
                                case DeclarationRelevantChangeTypes.BlockDeleting:
                                    OnBlockDeleting(iecplObject);
                                    break;
                                case DeclarationRelevantChangeTypes.BlockNameChanged:
                                    OnBlockNameChanged(iecplObject);
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException(nameof(changeType), changeType, "Unexpected change type");
                            }
                        }, WorkingContext.Scope);
            }

            int id = IecplObjectNotificationServicePrivate.SubscribeDataProviderForObjectsInTarget(
                        NotificationType.OBJECT_LIST_CHANGED, s_ChangesOfInterest, coreTarget,
                        (notificationType, changeType, changes) => OnUpdateBlIecplNotification(swTarget, changes));

            return new TargetSubscription(swTarget, id);
        }

        private IIecplObjectNotificationServicePrivate IecplObjectNotificationServicePrivate
        {
            get { return m_IecplObjectNotificationServicePrivate ?? (m_IecplObjectNotificationServicePrivate = (IIecplObjectNotificationServicePrivate)((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IIecplObjectNotificationService>(WorkingContext)); }
        }

        private IDomainToCoreObjectSupport DomainToCoreObjectSupport
        {
            get
            {
                return m_DomainToCoreObjectSupport ?? (m_DomainToCoreObjectSupport = (IDomainToCoreObjectSupport)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider"));
            }
        }


        private ICoreToDomainObjectSupport CoreToDomainObjectSupport
        {
            get
            {
                return m_CoreToDomainObjectSupport ??
                       (m_CoreToDomainObjectSupport =
                        (ICoreToDomainObjectSupport)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport"));
            }
        }

        #endregion

        #region DlcBase

        protected override void Detach()
        {
            // Assure all clients have dettached
            if (m_ClientToSubscriptions.Count != 0)
            {
                throw new InvalidOperationException("detaching before all clients are unsubscribed");
            }

            m_ClientToSubscriptions.Clear();
            m_TargetToSubscriptions.Clear();

            m_DeclarationData.Clear();

            m_CoreObjectsToSwTargets.Clear();
            m_SwTargetsToCoreObjects.Clear();

            // release persistent DL cache
            m_DomainToCoreObjectSupport = null;
            m_CoreToDomainObjectSupport = null;

            // release persistent DL cache
            m_IecplObjectNotificationServicePrivate = null;

            // release persistent DL cache
            m_BlockDeclarationRelevantChangeSubscriptions = null;

            base.Detach();
        }

        #endregion

        /// <summary>
        /// Class to manage the target subscriptions (Client - ISwTarget - notification id)
        /// </summary>
        private class TargetSubscription
        {

            /// <summary>
            /// Gets the SWTarget that is subscribed for.
            /// </summary>
            public ISwTarget SwTarget { get; }

            /// <summary>
            /// Gets the notification id of the subscription. (The subscription identifier returned by IecplObjectNotificationService)
            /// </summary>
            public int UndoSubscription { get; }

            /// <summary>
            /// Gets a value indicating whether there are clients subscribed for the target or not.
            /// </summary>
            public bool HasClientSubscriptions { get { return m_ChangeHandler.Count != 0; } }

            /// <summary>
            /// Client subscriptions of the target
            /// </summary>
            private readonly IDictionary<int, HandleEntityDeclarationChanges> m_ChangeHandler =
                new Dictionary<int, HandleEntityDeclarationChanges>();

            /// <summary>
            /// Initializes a new instance of the <see cref="TargetSubscription"/> class.
            /// </summary>
            /// <param name="swTarget">The SW target to subscribe for.</param>
            /// <param name="undoSubscription">The notification subscription identifier (The subscription identifier returned by IecplObjectNotificationService).</param>
            public TargetSubscription(ISwTarget swTarget, int undoSubscription)
            {
                this.SwTarget = swTarget;
                this.UndoSubscription = undoSubscription;
            }

            /// <summary>
            /// Adds a client subscription.
            /// </summary>
            /// <param name="id">The id.</param>
            /// <param name="changeHandler">The change handler.</param>
            public void AddClientSubscription(int id, HandleEntityDeclarationChanges changeHandler)
            {
                m_ChangeHandler.Add(id, changeHandler);
            }

            /// <summary>
            /// Removes a client subscription.
            /// </summary>
            /// <param name="id">The id.</param>
            public void RemoveClientSubscription(int id)
            {
                m_ChangeHandler.Remove(id);
            }

            /// <summary>
            /// Invokes all subscribed clients.
            /// </summary>
            /// <param name="resetAll">True in case full reset needs to be done</param>
            /// <param name="deletedDeclarationData">The deleted data.</param>
            /// <param name="addedDeclarationData">The added data.</param>
            public void Invoke(bool resetAll, IList<DeclarationData> deletedDeclarationData, IList<DeclarationData> addedDeclarationData)
            {
                // note: tell clients that must re-browse!
                // they won't call unsubscribe in NotifyReset (data providers that cannot do so won't implement NotifyReset)
                foreach (HandleEntityDeclarationChanges changeHandler in new List<HandleEntityDeclarationChanges>(m_ChangeHandler.Values))
                {
                    changeHandler(SwTarget, resetAll, deletedDeclarationData, addedDeclarationData);
                }
            }
        }
    }
}
