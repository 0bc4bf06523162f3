/*
 * Supplies the top-level interface members of blocks and data types as declaration data, keeping
 * one cache per software target keyed by the block's core object id. GetDeclarationData resolves a
 * declaration to its IIECPLObject through the provider that owns it, builds the member list on
 * first request and reuses it afterwards. The broadcast interface receives member add, delete and
 * change events; a relevant event drops that block's cache entry and calls every handler
 * subscribed for the block's target with the last declaration read. Subscriptions are counted per
 * target, and removing the last one for a target also drops that target's cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider
{
    using IDeclaration = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration;

    internal class DeclarationDataProviderForBlockInterface : DlcBase, IEntityContentDeclarationProvider,
        IDeclarationDataProvider, IDeclarationDataProviderEventBroadcast
    {
        /// <summary>
        /// Joins the parent location and each member id when GetDeclarationData builds member
        /// locations.
        /// </summary>
        private const string s_LocationSeparator = "::";

        // Cache of target specific declarations.
        private readonly IDictionary<ISwTarget, IDictionary<ObjectId, EntityInformation>> m_DeclarationsForBlocksCache =
            new PEDictionary<ISwTarget, IDictionary<ObjectId, EntityInformation>>();

        // For easy lookup: The 'subscriber id' is known to the client and used for unsubscribe. Find the registered change handler by this id.
        private readonly IDictionary<int, TargetSubscription> m_ClientToSubscriptions = 
            new Dictionary<int, TargetSubscription>();

        // All subscriptions for each target are found here.
        private readonly IDictionary<ISwTarget, TargetSubscription> m_TargetToSubscriptions =
            new Dictionary<ISwTarget, TargetSubscription>();
        
        /// <summary>
        /// Used by ResetCacheForBlock to map a block's controller core object to the ISwTarget that
        /// keys both the cache and the subscriptions.
        /// </summary>
        private static readonly IDomainEntityAccess s_DomainEntityAccess = DomainEntityAccess.Instance;

        /// <summary>
        /// Last id handed out; it starts at 0 and is incremented before use, so the first
        /// subscription gets 1 and ids are never reused, which is why UnsubscribeFromChangeHandling
        /// rejects values of 0 or less.
        /// </summary>
        private int m_NextFreeClientId;

        public Guid Id { get; } = new Guid("9EC539AA-19F4-4A11-ADC2-85F69324E0F7");

        private ISemanticTreeFactory m_SemanticTreeFactory;
        
        /// <summary>
        /// Loaded through a DlcLocater on the WorkingContext on first access and then kept for the
        /// life of this object.
        /// </summary>
        private ISemanticTreeFactory SemanticTreeFactory
        {
            get
            {
                if (m_SemanticTreeFactory == null)
                {
                    DlcLocater dlcLocater = new(WorkingContext);
                    m_SemanticTreeFactory = dlcLocater.LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
                }

                return m_SemanticTreeFactory;
            }
        }

        /// <summary>
        /// Returns false for every declaration that is neither a block nor a data type.
        /// </summary>
        public bool IsResponsible(IDeclaration entity)
        {
            return entity is IBlockDeclaration || entity is IDataTypeDeclaration;
        }

        public IEnumerable<DeclarationData> GetDeclarationData(ISwTarget target, IDeclaration entity)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            // A declaration without resolvable business logic yields an empty sequence and creates
            // no cache entries at all.
            IIECPLObject iecplObject = GetIecplObject(entity);
            if (iecplObject == null)
            {
                return Enumerable.Empty<DeclarationData>();
            }

            // The per-target dictionary is created on first read, whether or not any client has
            // subscribed for that target.
            if (!m_DeclarationsForBlocksCache.ContainsKey(target))
            {
                m_DeclarationsForBlocksCache.Add(target, new Dictionary<ObjectId, EntityInformation>());
            }

            ObjectId iecplObjectId = iecplObject.CoreObject.Id;
            IDictionary<ObjectId, EntityInformation> dict = m_DeclarationsForBlocksCache[target];
            // On a cache hit the member list is reused as is and only the stored declaration is
            // replaced, so later change notifications pass the most recently requested declaration
            // to handlers; the list is rebuilt only after ResetCacheForBlock removed the entry.
            if (!dict.ContainsKey(iecplObjectId))
            {
                dict.Add(iecplObjectId, new EntityInformation(entity, GetDeclarationData(iecplObject, entity.Location)));
            }
            else
            {
                dict[iecplObjectId].Declaration = entity;
            }

            return dict[iecplObjectId].Data;
        }

        /// <summary>
        /// No extra services are offered; every request returns null.
        /// </summary>
        public TService GetService<TService>() where TService : class
        {
            return null;
        }

        /// <summary>
        /// We store the client's handler together with a id and provide the id to the client. We store targets, subscribers and the handlers
        /// for fast access upon event handling.
        /// </summary>
        public int SubscribeForChangeHandling(ISwTarget target, Action<IDeclaration> changeHandler)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (changeHandler == null)
            {
                throw new ArgumentNullException(nameof(changeHandler));
            }

            // All clients of the same target share one TargetSubscription that holds their
            // handlers.
            if (!m_TargetToSubscriptions.TryGetValue(target, out TargetSubscription targetSubscription))
            {
                targetSubscription = new TargetSubscription(target);
                m_TargetToSubscriptions.Add(target, targetSubscription);
            }

            m_NextFreeClientId++;

            targetSubscription.AddClientSubscription(m_NextFreeClientId, changeHandler);
            // Example: two subscriptions for target A and then one for B return ids 1, 2 and 3,
            // with ids 1 and 2 both mapping to A's subscription object.
            m_ClientToSubscriptions.Add(m_NextFreeClientId, targetSubscription);
            return m_NextFreeClientId;
        }

        public void UnsubscribeFromChangeHandling(int id)
        {
            if (id <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(id));
            }

            // The dictionary indexer throws KeyNotFoundException for an id that was never issued
            // or was already unsubscribed.
            TargetSubscription subscription = m_ClientToSubscriptions[id];
            
            m_ClientToSubscriptions.Remove(id);
            subscription.RemoveClientSubscription(id);
            
            if (subscription.HasClientSubscriptions)
            {
                return;
            }
            
            // Once the last client of a target is gone, its subscription and its cached member
            // lists are dropped, so a later read for that target rebuilds them.
            m_TargetToSubscriptions.Remove(subscription.SwTarget);
            m_DeclarationsForBlocksCache.Remove(subscription.SwTarget);
        }

        private IIECPLObject GetIecplObject(IDeclaration declaration)
        {
            // not responsible for the declaration
            IDeclarationDataProvider iecplDataProvider =
                SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            // Null when the owning provider is not found, offers no IBusinessLogicResolver, or the
            // resolver yields no IIECPLObject.
            return iecplDataProvider?.GetService<IBusinessLogicResolver>()?.GetBusinessLogic<IIECPLObject>(declaration);
        }
        
        private IReadOnlyList<DeclarationData> GetDeclarationData(IIECPLObject block, string parentLocation)
        {
            // get all top level interface members
            IMemberDataView dataView = block.BlockInterface.CreateDataView(ViewElements.All);

            List<DeclarationData> result = new();

            // A null Children collection is treated as empty and gives an empty list; each
            // member's location is the parent location, then "::", then the member id in its
            // string form.
            foreach (IMember declarationData in dataView.Children ?? Enumerable.Empty<IMember>())
            {
                string location = $"{parentLocation}{s_LocationSeparator}{declarationData.MemberID}";
                result.Add(new DeclarationData(declarationData.Name, string.Empty, DeclarationKind.Member, location, false));
            }

            return result;
        }

        protected override void Detach()
        {
            // Detaching while subscriptions remain throws InvalidOperationException, so clients
            // must unsubscribe first; only then are all three collections cleared before the base
            // detach runs.
            if (m_ClientToSubscriptions.Count != 0)
            {
                throw new InvalidOperationException("detaching before all clients are unsubscribed");
            }
            
            m_DeclarationsForBlocksCache.Clear();
            m_ClientToSubscriptions.Clear();
            m_TargetToSubscriptions.Clear();

            base.Detach();
        }

        /// <summary>
        /// True as soon as any target dictionary exists, even one whose block entries were all
        /// removed by ResetCacheForBlock, since these dictionaries stay until the target's last
        /// unsubscription or Detach.
        /// </summary>
        bool IDeclarationDataProviderEventBroadcast.HasData => m_DeclarationsForBlocksCache.Count > 0;

        void IDeclarationDataProviderEventBroadcast.ResetCacheForBlock(IIECPLObject block)
        {
            // Resets without filtering, unlike the event handlers below, which first check whether
            // the event is relevant.
            ResetCacheForBlock(block.ControllerTarget, block.CoreObject.Id);
        }

        void IDeclarationDataProviderEventBroadcast.AddedEvent(IIECPLObject block, AddedEventArgs addedEventArgs)
        {
            if (!IsRelevantAddedEvent(addedEventArgs))
            {
                return;
            }
            ResetCacheForBlock(block.ControllerTarget, block.CoreObject.Id);
        }

        void IDeclarationDataProviderEventBroadcast.DeletedEvent(IIECPLObject block, DeletedEventArgs deletedEventArgs)
        {
            if (!IsRelevantDeletedEvent(deletedEventArgs))
            {
                return;
            }
            ResetCacheForBlock(block.ControllerTarget, block.CoreObject.Id);
        }

        void IDeclarationDataProviderEventBroadcast.ChangedEvent(IIECPLObject block, ChangedEventArgs changedEventArgs)
        {
            if (!IsRelevantChangedEvent(changedEventArgs))
            {
                return;
            }
            ResetCacheForBlock(block.ControllerTarget, block.CoreObject.Id);
        }

        /// <summary>
        /// Resets the block at most once per batch, as soon as any add, delete or change in the
        /// collected sets is relevant; null sets are skipped.
        /// </summary>
        void IDeclarationDataProviderEventBroadcast.CollectedEvents(IIECPLObject block, IEnumerable<AddedEventArgs> addedEventArgs, 
            IEnumerable<DeletedEventArgs> deletedEventArgs, IEnumerable<ChangedEventArgs> changedEventArgs)
        {
            // All we are interested in is to update the data if any member changed
            if ((addedEventArgs != null && addedEventArgs.Any(IsRelevantAddedEvent))
                || (deletedEventArgs != null && deletedEventArgs.Any(IsRelevantDeletedEvent))
                || (changedEventArgs != null && changedEventArgs.Any(IsRelevantChangedEvent)))
            {
                ResetCacheForBlock(block.ControllerTarget, block.CoreObject.Id);
            }
        }

        /// <summary>
        /// All events which are not root and depth one are not relevant to us.
        /// </summary>
        private bool IsRelevantChangedEvent(ChangedEventArgs changedEventArgs)
        {
            // Relevant are an exchanged root, a change that includes the Name flag on a top-level
            // member (depth 1, the level GetDeclarationData lists) and root initialisation;
            // changes to nested members or to other properties of top-level members leave the
            // cache intact.
            return changedEventArgs.WasRootExchanged
                   || (changedEventArgs.MemberID.Depth == 1 && changedEventArgs.ChangedProperty.HasFlag(MemberProperty.Name))
                   // init the root creates a root changed event with this cause
                   || (changedEventArgs.MemberID == MemberID.Root && changedEventArgs.EventCause == EventCause.InitRoot);
        }

        private bool IsRelevantAddedEvent(AddedEventArgs addedEventArgs)
        {
            // Only adding a top-level member changes the cached list; nested additions are
            // ignored.
            return addedEventArgs.MemberID.Depth == 1;
        }

        private bool IsRelevantDeletedEvent(DeletedEventArgs deletedEventArgs)
        {
            // Only deleting a top-level member changes the cached list; nested deletions are
            // ignored.
            return deletedEventArgs.MemberID.Depth == 1;
        }

        /// <summary>
        /// When data is changed we remove the cache. If we know the client wants to be informed of changes we tell him to re-read.
        /// </summary>
        private void ResetCacheForBlock(ICoreObject coreTarget, ObjectId blockObjectId)
        {
            // ObjectId.Null is rejected with ArgumentNullException.
            if (blockObjectId == ObjectId.Null)
            {
                throw new ArgumentNullException(nameof(blockObjectId));
            }

            ISwTarget target = s_DomainEntityAccess.GetSplSwTarget(coreTarget);
            
            // Blocks never read for this target have nothing to reset, so no handler is called for
            // them.
            if (!m_DeclarationsForBlocksCache.TryGetValue(target, out IDictionary<ObjectId, EntityInformation> declarations))
            {
                return;
            }

            if (!declarations.TryGetValue(blockObjectId, out EntityInformation entry))
            {
                return;
            }

            // The entry is removed before handlers run, so a handler that reads again gets a
            // freshly built member list; without a subscription for the target the entry is still
            // removed, with no notification.
            declarations.Remove(blockObjectId);
            m_TargetToSubscriptions.TryGetValue(target, out TargetSubscription subscription);
            subscription?.Invoke(entry.Declaration);
        }

        /// <summary>
        /// This is the actual stored information.
        /// </summary>
        private class TargetSubscription
        {
            /// <summary>
            /// Key under which the owner removes this object from its target map when the last
            /// handler is gone.
            /// </summary>
            public ISwTarget SwTarget { get; }
            public bool HasClientSubscriptions => m_ChangeHandler.Count != 0;

            /// <summary>
            /// Handlers keyed by client id; the ids come from the owner's increasing counter, so
            /// Add never meets a duplicate key.
            /// </summary>
            private readonly IDictionary<int, Action<IDeclaration>> m_ChangeHandler = new Dictionary<int, Action<IDeclaration>>();

            public TargetSubscription(ISwTarget swTarget)
            {
                SwTarget = swTarget;
            }

            public void AddClientSubscription(int id, Action<IDeclaration> changeHandler)
            {
                m_ChangeHandler.Add(id, changeHandler);
            }

            public void RemoveClientSubscription(int id)
            {
                m_ChangeHandler.Remove(id);
            }

            /// <summary>
            /// Because the client may remove himself on the callback an we cant change the collection in a foreach loop we clone it.
            /// </summary>
            public void Invoke(IDeclaration declaration)
            {
                // A handler added during the loop is not called until the next Invoke.
                List<Action<IDeclaration>> list = new(m_ChangeHandler.Values);

                foreach (Action<IDeclaration> additionalAction in list)
                {
                    additionalAction.Invoke(declaration);
                }
            }
        }

        /// <summary>
        /// Does nothing; the semantic tree factory is loaded lazily on first use instead.
        /// </summary>
        public DeclarationDataProviderForBlockInterface()
        {
        }
    }
}
