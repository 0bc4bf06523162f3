using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.ReferenceFramework.DesignTimeManager;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.VariableTable;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider
{
    /// <summary>
    ///     Provides symbol information for various identifiers of PLC programs.
    /// </summary>
    internal class IdentSymbolProvider : DlcBase, ISymbolDataProvider, IDeclarationDataProvider, IIdentSymbolProviderPrivate
    {
        /// <summary>
        ///     The next free client ID in <see cref="m_ClientToSubscriptions" />.
        /// </summary>
        private int m_NextFreeClientId = 0;

        /// <summary>
        ///     Factory for creation of <see cref="SymbolData" />.
        /// </summary>
        private IIdentSymbolDataFactory m_SymbolDataFactory;

        /// <summary>
        ///     Our global notification manager.
        /// </summary>
        private IGlobalNotificationManager m_GlobalIdentNotificationManager;

        /// <summary>
        ///     Global undo notification handler.
        /// </summary>
        private IdentSymbolUndoHandler m_UndoHandler;

        /// <summary>
        ///     Our core context.
        /// </summary>
        private ICoreContext m_CoreContext;

        /// <summary>
        ///     The IBM factory that we used to create the semantic tree.
        /// </summary>
        private ISemanticTreeFactory m_SemanticTreeFactory;

        #region IIdentSymbolProviderPrivate Members

        /// <summary>
        ///     Updates the symbol cache.
        /// </summary>
        /// <param name="changedIdents">List of changed idents. Irrelevant idents are ignored.</param>
        /// <param name="forceDelete">True to force deletion of symbols for these idents from the cache.</param>
        void IIdentSymbolProviderPrivate.UpdateSymbolCache(IList<IIdent> changedIdents, bool forceDelete)
        {
            // A null list is a caller error, unlike an empty one, which is simply ignored.
            if (changedIdents == null)
            {
                throw new ArgumentNullException("changedIdents");
            }

            if (changedIdents.Count == 0)
            {
                return;
            }

            // The cache only holds targets that were queried through GetSymbolData, so an empty
            // cache means no client can need an update.
            if (m_SymbolsCache.Count == 0)
            {
                // Nothing to do. There is no target with subscriptions.
                return;
            }

            (bool isRelevant, IList<IIdent> relevantIdents) = CheckForRelevance(changedIdents);

            // CheckForRelevance reports relevance exactly when it found at least one ident, so
            // UpdateSymbols may index the first element.
            System.Diagnostics.Debug.Assert(!(isRelevant && relevantIdents.Count == 0));

            if (!isRelevant)
            {
                // Nothing to do.
                return;
            }

            // All relevant idents are assumed to share one ident manager, because UpdateSymbols
            // resolves the target and cache entry from the first ident only.
            UpdateSymbols(relevantIdents, forceDelete);
        }

        /// <summary>
        ///     Resets symbol cache.
        /// </summary>
        /// <param name="identManager">
        ///     Ident manager which represents the program unit whose symbol cache shall be reset.
        /// </param>
        void IIdentSymbolProviderPrivate.ResetSymbolCache(IIdentManagerExternal identManager)
        {
            // A null manager or an empty cache leaves nothing to reset, and this is not treated as
            // an error.
            if (identManager == null || m_SymbolsCache.Count == 0)
            {
                return;
            }

            var identManagerPrivate =
                identManager as IIdentManagerPrivate;
            if (identManagerPrivate == null)
            {
                throw new InvalidOperationException("Could not get IIdentManagerPrivate from ident");
            }

            // The target key must be the same instance used in GetSymbolData, or the lookup below
            // misses and the reset is skipped silently.
            var target = (ISwTarget) identManagerPrivate.InternalContext.Target.SplSwTarget;

            if (!m_SymbolsCache.TryGetValue(target, out var targetCache))
            {
                return;
            }

            var identManagerForEntityFound = targetCache.TryGetValue(identManager, out var identManagerForEntity);

            if (!identManagerForEntityFound)
            {
                return;
            }

            // Removing the entry makes the next GetSymbolData call rebuild the symbols from the
            // factory instead of patching them.
            targetCache.Remove(identManager);

            // The final flag marks a full reset, so subscribers get empty added and removed lists
            // rather than a delta.
            var changeInfo =
                new SymbolDataChangeInfo(((IDeclarationDataProvider) this).Id, new List<SymbolData>(), new List<SymbolData>(), Array.Empty<SymbolData>(),
                    true);

            // Create a formal callback in order to inform the owner that we have no symbol data.
            m_TargetToSubscriptions.TryGetValue(target, out TargetSubscription targetSubscription);
            // The declaration is taken from the removed entry, so subscribers are told about the
            // entity whose cache was dropped.
            targetSubscription?.Invoke(identManagerForEntity.Declaration, changeInfo);
        }

        #endregion

        #region ISymbolDataProvider Members

        /// <summary>
        ///     Returns symbol data for an entity of our semantic tree.
        /// </summary>
        /// <param name="target">Target system for which to return the symbol data.</param>
        /// <param name="entity">Semantic tree entity.</param>
        /// <returns>Array with symbol data.</returns>
        IEnumerable<SymbolData> ISymbolDataProvider.GetSymbolData(ISwTarget target, IDeclaration entity)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            // Entities whose provider or resolver is not found, or that have no ident manager, get
            // an empty sequence instead of an exception.
            IIdentManagerExternal identManager =
                SemanticTreeFactory
                    .GetDeclarationDataProvider(entity.DeclarationDataProviderId)
                    ?.GetService<IBusinessLogicResolver>()
                    ?.GetBusinessLogic<IIdentManagerExternal>(entity);

            if (identManager == null)
            {
                return Enumerable.Empty<SymbolData>();
            }

            return GetSymbolData(target, entity, identManager);
        }

        /// <summary>
        ///     Called by the framework in order to know whether we are responsible for a given <see cref="IDeclaration" />.
        /// </summary>
        /// <param name="entity">Semantic tree entity.</param>
        /// <returns>True when we are interested.</returns>
        bool ISymbolDataProvider.IsResponsible(IDeclaration entity)
        {
            // Only blocks, data types and variable tables are handled here, which matches the
            // entity kinds GetSymbolData resolves to an ident manager.
            return entity is IBlockDeclaration || entity is IDataTypeDeclaration || entity is IVariableTableDeclaration;
        }

        /// <summary>
        ///     Subscribes for change handling. If a declaration that is provided by this provider or
        ///     its semantic tree children will be changed the
        ///     <paramref name="changeHandler" /> will be invoked with the first parameter being the
        ///     given declaration and the second
        ///     parameter being a <see cref="SymbolDataChangeInfo" /> object containing all Added, Removed
        ///     and All Symbol Information.
        /// </summary>
        /// <param name="target">Target system for which to listen to changes.</param>
        /// <param name="changeHandler">The change handler that will be invoked on changes.</param>
        /// <returns>Id to remove the subscription.</returns>
        int ISymbolDataProvider.SubscribeForChangeHandling(ISwTarget target,
            Action<IDeclaration, SymbolDataChangeInfo> changeHandler)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (changeHandler == null)
            {
                throw new ArgumentNullException(nameof(changeHandler));
            }

            // The undo handler is registered only with the first client subscription, and the
            // matching unsubscription is done when the last client leaves.
            if (m_ClientToSubscriptions.Count == 0)
            {
                m_UndoHandler = new IdentSymbolUndoHandler(CoreContext, this);
                GlobalIdentNotificationManager.SubscribeForUndo(m_UndoHandler);
            }

            if (!m_TargetToSubscriptions.TryGetValue(target, out var targetSubscription))
            {
                // First one --> add new.
                targetSubscription = new TargetSubscription(target);
                m_TargetToSubscriptions.Add(target, targetSubscription);
            }

            // Establish a local ID that is unknown to the client. (We talk to a client, who doesn't know our
            // storages nor our IDs.)
            m_NextFreeClientId++;

            // IDs start at 1 and only grow, so an ID is never reused while this instance lives;
            // zero and negative values are never valid.
            targetSubscription.AddClientSubscription(m_NextFreeClientId, changeHandler);

            // Store the client ID for the subscription. Needed to decide what do when the client unsubscribes
            // for change handling.
            m_ClientToSubscriptions.Add(m_NextFreeClientId, targetSubscription);

            return m_NextFreeClientId;
        }

        void ISymbolDataProvider.UnsubscribeFromChangeHandling(int id)
        {
            // An unknown positive ID throws KeyNotFoundException from the indexer below.
            if (id <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(id));
            }

            TargetSubscription targetSubscription = m_ClientToSubscriptions[id];

            // Remove the subscription.
            m_ClientToSubscriptions.Remove(id);
            targetSubscription.RemoveClientSubscription(id);

            // The target entry and its cache are dropped only once no client of that target
            // remains.
            if (targetSubscription.HasClientSubscriptions)
            {
                return;
            }

            // We don't have client subscriptions anymore.
            // --> Remove the whole target subscriber.
            m_TargetToSubscriptions.Remove(targetSubscription.SplSwTarget);

            // --> Remove the symbol cache for this target.
            m_SymbolsCache.Remove(targetSubscription.SplSwTarget);

            // The null check lets a repeated last unsubscription skip the undo deregistration.
            if (m_ClientToSubscriptions.Count == 0 && m_UndoHandler != null)
            {
                GlobalIdentNotificationManager.UnsubscribeForUndo(m_UndoHandler);
                m_UndoHandler = null;
            }
        }

        #endregion

        #region IDeclarationDataProvider Members

        /// <summary>
        /// Never assigned, so this is always the default Guid; change infos are tagged with this
        /// value.
        /// </summary>
        Guid IDeclarationDataProvider.Id { get; }

        /// <summary>
        /// No services are offered, so callers always receive the default for T.
        /// </summary>
        [CanBeNull]
        T IDeclarationDataProvider.GetService<T>()
        {
            return default(T);
        }

        #endregion

        /// <summary>
        ///     The IBM factory that we use to create the semantic tree.
        /// </summary>
        private ISemanticTreeFactory SemanticTreeFactory
        {
            get
            {
                // The factory is loaded lazily on first use and then kept for the lifetime of this
                // instance.
                if (m_SemanticTreeFactory == null)
                {
                    var semanticModelLocator = new DlcLocater(WorkingContext);
                    m_SemanticTreeFactory =
                        semanticModelLocator.LoadDlc<ISemanticTreeFactory>(
                            "Lang.Symbols.SemanticModel.SemanticTreeFactory");
                }

                return m_SemanticTreeFactory;
            }
        }

        /// <summary>
        ///     Our global notification manager.
        /// </summary>
        private IGlobalNotificationManager GlobalIdentNotificationManager
        {
            get
        {
            // The manager is loaded lazily; the first subscription triggers the load through
            // SubscribeForUndo.
            if (m_GlobalIdentNotificationManager == null)
            {
                var globalNotificationManagerLocator = new DlcLocater(WorkingContext);
                m_GlobalIdentNotificationManager =
                    globalNotificationManagerLocator.LoadDlc<IGlobalNotificationManager>(
            "PlcLanguages.IdentManager.GlobalNotificationManager");
            }

                return m_GlobalIdentNotificationManager;
            }
        }

        /// <summary>
        ///     Our core context.
        /// </summary>
        private ICoreContext CoreContext => m_CoreContext ?? (m_CoreContext = WorkingContext.GetProjectContext());

        /// <summary>
        ///     Factory for creation of <see cref="SymbolData" />.
        /// </summary>
        private IIdentSymbolDataFactory SymbolDataFactory => m_SymbolDataFactory ?? (m_SymbolDataFactory = new IdentSymbolDataFactory());

        /// <summary>
        ///     Returns all symbol data for a given ident manager.
        /// </summary>
        /// <param name="target">Target system.</param>
        /// <param name="entity">Semantic tree entity.</param>
        /// <param name="identManager">Ident manager to be aware off.</param>
        /// <returns>Symbol data.</returns>
        [NotNull]
        private IEnumerable<SymbolData> GetSymbolData(ISwTarget target, IDeclaration entity,
            IIdentManagerExternal identManager)
        {
            // The first query for a target creates its cache, and only from then on does
            // UpdateSymbolCache do any work for that target.
            if (!m_SymbolsCache.ContainsKey(target))
            {
                m_SymbolsCache.Add(target, new Dictionary<IIdentManagerExternal, SymbolInformationForEntity>());
            }

            IDictionary<IIdentManagerExternal, SymbolInformationForEntity> targetCache = m_SymbolsCache[target];

            if (!targetCache.ContainsKey(identManager))
            {
                // The factory result is materialized once, so later queries return the cached list
                // and do not enumerate again.
                var symbolData = SymbolDataFactory.CreateSymbolData(identManager).ToList();
                targetCache.Add(identManager, new SymbolInformationForEntity(entity, symbolData));
            }
            else
            {
                // Make sure our cache gets the proper declaration set.
                // Otherwise we could leak an old reference for a no longer used declaration.
                targetCache[identManager].Declaration = entity;
            }

            // The cached list itself is returned, so callers see later replacements only through a
            // new query.
            return targetCache[identManager].Data;
        }

        /// <summary>
        ///     Updates our symbols cache.
        /// </summary>
        /// <param name="relevantIdents">List of changed idents. All of them must be relevant.</param>
        /// <param name="forceDelete">True to force deletion of symbols for these idents from the cache.</param>
        private void UpdateSymbols(IList<IIdent> relevantIdents, bool forceDelete)
        {
            // All idents are assumed to belong to the manager of the first one, as noted in
            // UpdateSymbolCache.
            var identManagerPrivate =
                relevantIdents[0].IdentManager as IIdentManagerPrivate;
            if (identManagerPrivate == null)
            {
                throw new InvalidOperationException("Could not get IIdentManagerPrivate from ident");
            }

            var target = (ISwTarget) identManagerPrivate.InternalContext.Target.SplSwTarget;

            // Targets or managers that were never queried have no cache to patch and no
            // subscribers to notify.
            if (!m_SymbolsCache.TryGetValue(target, out var targetCache))
            {
                return;
            }

            // The private view is used as the key, which matches only if it is the same object as
            // the external manager stored by GetSymbolData.
            if (!targetCache.TryGetValue((IIdentManagerExternal)identManagerPrivate, out var identManagerForEntity))
        {
                return;
            }

            (SymbolInformationForEntity updatedSymbolInformationForEntity,
                SymbolDataChangeInfo changeInfo) = UpdateCache(identManagerForEntity, relevantIdents, forceDelete);

            // A null change info means nothing was added or removed, so both the cache and the
            // subscribers stay untouched.
            if (changeInfo == null)
            {
                return;
            }

            // The new entry replaces the old one only after a real change, which keeps the
            // previous list valid for anyone still holding it.
            targetCache[(IIdentManagerExternal)identManagerPrivate] = updatedSymbolInformationForEntity;

            m_TargetToSubscriptions.TryGetValue(target,
                out TargetSubscription targetSubscription);
            targetSubscription?.Invoke(identManagerForEntity.Declaration, changeInfo);
        }

        /// <summary>
        ///     Updates the symbol cache for the given ident.
        /// </summary>
        /// <param name="symbolInformationForEntity">Entity specific symbol cache.</param>
        /// <param name="relevantIdents">Changed idents which must be relevant.</param>
        /// <param name="forceDelete">True to force deletion of symbols for all idents from the cache.</param>
        private (SymbolInformationForEntity updatedInformation, SymbolDataChangeInfo changeInfo) UpdateCache(
            SymbolInformationForEntity symbolInformationForEntity,
            IList<IIdent> relevantIdents, bool forceDelete)
        {
            var added = new List<SymbolData>();
            var removed = new List<SymbolData>();
            var modified = new List<SymbolData>();

            // Work on a copy so that the stored entry stays unchanged when no notification
            // follows.
            var oldData = new List<SymbolData>(symbolInformationForEntity.Data);

            foreach (IIdent changedIdent in relevantIdents)
            {
                var newSymbol = SymbolDataFactory.CreateSymbolDataForIdent(changedIdent);

                if (forceDelete)
                {
                    // Ignore any changes. Force to have a deleted symbol.
                    newSymbol = new SymbolData(newSymbol.NameParts, SymbolUsageKind.Deleted);
                }

                // Names are matched part by part, ignoring case, so "Motor.Speed" and
                // "MOTOR.speed" refer to the same symbol.
                SymbolData oldSymbolData =
                    oldData.FirstOrDefault(symbol => symbol.NameParts.SequenceEqual(newSymbol.NameParts, StringComparer.InvariantCultureIgnoreCase));
                // Remove with null does nothing when no match exists, and a match is always
                // dropped so that a changed symbol replaces the old one.
                oldData.Remove(oldSymbolData);

                // A deleted ident with no cached symbol adds nothing to either list, so deleting
                // twice does not produce a notification.
                if (newSymbol.UsageKind == SymbolUsageKind.Deleted)
                {
                    if (oldSymbolData != null)
                    {
                        removed.Add(oldSymbolData);
                    }
                }
                else
                {
                    oldData.Add(newSymbol);

                    // A usage change of an existing symbol is reported as modified.
                    if (oldSymbolData == null)
                    {
                        // New didn't exist before.
                        added.Add(newSymbol);
                    }
                    else if (oldSymbolData.UsageKind != newSymbol.UsageKind)
                    {
                        modified.Add(newSymbol);
                    }
                }
            }

            // Unchanged was inside 'oldData' and we took care that new symbols are in the list.
            // So 'oldData' represents all current symbol info.

            if (added.Count == 0 && removed.Count == 0 && modified.Count == 0)
            {
                // Quit here in order to not flood the symbol manager with notifications
                // which don't contain corrections.
                return (null, null);
            }

            return (
                new SymbolInformationForEntity(symbolInformationForEntity.Declaration, oldData),
                new SymbolDataChangeInfo(((IDeclarationDataProvider) this).Id, added, removed, modified, false));
        }

        /// <summary>
        ///     Checks whether at least one of a given list of idents is relevant for our symbol provider. Only an ident
        ///     which is not temporary and is a variable is relevant for us.
        /// </summary>
        /// <param name="changedIdents">List of changed idents.</param>
        /// <returns>True when at least one ident is relevant.</returns>
        private (bool isRelevant, IList<IIdent> relevantIdents) CheckForRelevance(IList<IIdent> changedIdents)
        {
            // Temporary idents and idents that are not named values or named value types are
            // dropped; the flag is true exactly when the list is non-empty.
            IList<IIdent> relevantIdents = new List<IIdent>();

            foreach (var ident in changedIdents)
            {
                if (ident.IsTemporary())
                {
                    continue;
                }

                if (ident is INamedValueTypeIdent || ident is INamedValueIdent)
                {
                    relevantIdents.Add(ident);
                }
            }

            return (relevantIdents.Count > 0, relevantIdents);
        }

        #region Member Variables

        /// <summary>
        ///     Symbol cache. Maps the SPL target to the ident managers used to manage different PLC source files.
        ///     {target1 -> [identManager1, identManager2], target2 -> [identManager3]}
        /// </summary>
        private readonly IDictionary<ISwTarget, IDictionary<IIdentManagerExternal, SymbolInformationForEntity>> m_SymbolsCache = new Dictionary<ISwTarget, IDictionary<IIdentManagerExternal, SymbolInformationForEntity>>();

        /// <summary>
        ///     Maps the client IDs to the subscribed SPL targets.
        /// </summary>
        private readonly IDictionary<int, TargetSubscription> m_ClientToSubscriptions = new Dictionary<int, TargetSubscription>();

        /// <summary>
        ///     Maps the subscribed SPL targets to the symbol change handlers.
        /// </summary>
        private readonly IDictionary<ISwTarget, TargetSubscription> m_TargetToSubscriptions = new Dictionary<ISwTarget, TargetSubscription>();

        #endregion

        #region Help classes

        /// <summary>
        ///     Contains change handler a target.
        /// </summary>
        private class TargetSubscription
        {
            public ISwTarget SplSwTarget { get; }

            public bool HasClientSubscriptions => m_ChangeHandler.Count != 0;

            private readonly IDictionary<int, Action<IDeclaration, SymbolDataChangeInfo>> m_ChangeHandler =
                new Dictionary<int, Action<IDeclaration, SymbolDataChangeInfo>>();

            public TargetSubscription(ISwTarget splSwTarget)
            {
                SplSwTarget = splSwTarget;
            }

            public void AddClientSubscription(int id, Action<IDeclaration, SymbolDataChangeInfo> changeHandler)
            {
                m_ChangeHandler.Add(id, changeHandler);
            }

            public void RemoveClientSubscription(int id)
            {
                m_ChangeHandler.Remove(id);
            }

            /// <summary>
            /// Handlers are called in dictionary order, and an exception from one handler stops the
            /// ones after it.
            /// </summary>
            public void Invoke(IDeclaration declaration, SymbolDataChangeInfo changeInfo)
            {
                // Create a copy of the handlers, as the invoked handler could run an unsubscribe method
                // which modifies the dictionary + leads to a modified enumerator.
                IList<Action<IDeclaration, SymbolDataChangeInfo>> changeHandler =
                    new List<Action<IDeclaration, SymbolDataChangeInfo>>(m_ChangeHandler.Values);

                foreach (var handler in changeHandler)
                {
                    handler(declaration, changeInfo);
                }
            }
        }

        #endregion
    }
}
