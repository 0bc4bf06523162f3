/*
 * Caches the symbol data derived from block and data type declarations, grouped per software
 * target and per block logic object, and announces changes to that data to subscribed handlers.
 * GetSymbolData builds a block's entries on first request and serves them from the cache
 * afterwards. The change callbacks for named values, named value types, structural constants and
 * values edit the cached entries in place, or rebuild them through RefreshSymbolCache, and then
 * pass a SymbolDataChangeInfo to every handler subscribed for that target. Blocks that were never
 * requested through GetSymbolData are not in the cache, so changes to them are ignored. When the
 * last handler of a target unsubscribes, that target's cache is dropped.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using ISymbolsDeclaration = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider {
    internal class SymbolDataProvider : DlcBase, ISymbolDataProviderPrivate {
        public SymbolDataProvider() {
        }

        /// <summary>
        /// Used to map a block interface's target to the software target that keys both the cache
        /// and the subscriptions.
        /// </summary>
        private static readonly IDomainEntityAccess s_DomainEntityAccess = DomainEntityAccess.Instance; 
  
        /// <summary>
        /// Fixed provider identifier. It is passed as the first argument of every
        /// SymbolDataChangeInfo this class creates.
        /// </summary>
        public Guid Id { get; } = new Guid("D9EC6D77-5145-4967-8792-3D1A271A5F28"); 

        private ISemanticTreeFactory m_SemanticTreeFactory;

        /// <summary>
        /// Last client id handed out. It is pre-incremented, so the first id is 1 and ids are
        /// unique across all targets.
        /// </summary>
        private int m_NextFreeClientId;

        /// <summary>
        /// Software target, then block logic object, then the cached declaration and its entries
        /// keyed by name. Entries for a target are added lazily by GetSymbolData and removed only
        /// when the target's last subscriber leaves.
        /// </summary>
        private readonly IDictionary<ISwTarget, IDictionary<IIECPLObject, SymbolInformationForEntity>> m_SymbolsForBlocksCache = new PEDictionary<ISwTarget, IDictionary<IIECPLObject, SymbolInformationForEntity>>(); 
 
        /// <summary>
        /// Lets UnsubscribeFromChangeHandling find a client's target group from the id alone.
        /// </summary>
        private readonly IDictionary<int, TargetSubscription> m_ClientToSubscriptions = new Dictionary<int, TargetSubscription>(); 
 
        /// <summary>
        /// One shared subscription group per target. Every announcement looks up its handlers here.
        /// </summary>
        private readonly IDictionary<ISwTarget, TargetSubscription> m_TargetToSubscriptions = new Dictionary<ISwTarget, TargetSubscription>(); 

        private ISemanticTreeFactory SemanticTreeFactory
        {
            get
            {
                // The factory is loaded through the working context on first access and reused
                // afterwards. A null result is not stored as loaded, so the next access tries
                // again.
                if (m_SemanticTreeFactory == null)
                {
                    var locator = new DlcLocater(WorkingContext);
                    m_SemanticTreeFactory = locator.LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
                }

                return m_SemanticTreeFactory;
            }
        }

        private SymbolDataFactory SymbolDataFactory { get; } = new SymbolDataFactory();

        /// <summary>
        /// Returns null for every requested service type.
        /// </summary>
        public T GetService<T>() 
            where T : class 
        { 
            return null; 
        } 
 
        /// <summary>
        /// Only block and data type declarations are handled; any other declaration kind gets
        /// false.
        /// </summary>
        public bool IsResponsible(ISymbolsDeclaration entity) 
        { 
            return entity is IBlockDeclaration || entity is IDataTypeDeclaration; 
        } 
 
        public IEnumerable<SymbolData> GetSymbolData(ISwTarget target, ISymbolsDeclaration entity) 
        { 
            if (target == null) 
            { 
                throw new ArgumentNullException(nameof(target)); 
            } 
            if (entity == null) 
            { 
                throw new ArgumentNullException(nameof(entity)); 
            } 
 
            // The declaration's own data provider id selects the provider that can resolve the
            // declaration to its block logic object, which is the real cache key.
            IDeclarationDataProvider legacySemaBasedProvider = SemanticTreeFactory.GetDeclarationDataProvider(entity.DeclarationDataProviderId); 
            // Each step of the null-conditional chain can end in null: no provider, no resolver
            // service, or no business logic. Any of these gives an empty result and leaves the
            // cache untouched.
            IIECPLObject blockLogic = legacySemaBasedProvider?.GetService<IBusinessLogicResolver>()?.GetBusinessLogic<IIECPLObject>(entity); 
            if (blockLogic == null) 
            { 
                return Enumerable.Empty<SymbolData>(); 
            } 
            // The per-target dictionary is created even when nobody has subscribed for this
            // target.
            if (!m_SymbolsForBlocksCache.ContainsKey(target)) 
            { 
                m_SymbolsForBlocksCache.Add(target, new Dictionary<IIECPLObject, SymbolInformationForEntity>()); 
            } 
            var symbolsForBlock = m_SymbolsForBlocksCache[target]; 
            if (!symbolsForBlock.ContainsKey(blockLogic)) 
            { 
                // The block interface is cast to the block interface IDeclaration, which is a
                // different type from the ISymbolsDeclaration alias used for entity. The entries
                // are built only on this first request.
                IDictionary<string, SymbolDataEntry> symbolData = SymbolDataFactory.CreateSymbolData((IDeclaration)blockLogic.BlockInterface); 
                symbolsForBlock.Add(blockLogic, new SymbolInformationForEntity(entity, symbolData)); 
            } 
            else 
            { 
                // For a cached block, only the declaration is replaced, so later announcements
                // report the entity most recently passed in. The entries are not rebuilt here.
                symbolsForBlock[blockLogic].Declaration = entity; 
            } 
            // The projection is deferred and not copied into a list.
            return symbolsForBlock[blockLogic].Entries.Values.Select(a => a.Data); 
        } 
 
        public int SubscribeForChangeHandling(ISwTarget target, Action<ISymbolsDeclaration, SymbolDataChangeInfo> changeHandler) 
        { 
            if (target == null) 
            { 
                throw new ArgumentNullException(nameof(target)); 
            } 
            if (changeHandler == null) 
            { 
                throw new ArgumentNullException(nameof(changeHandler)); 
            }  
            // All clients of one target share a single TargetSubscription, which is created on the
            // first subscription for that target.
            if (!m_TargetToSubscriptions.TryGetValue(target, out TargetSubscription targetSubscription)) 
            { 
                targetSubscription = new TargetSubscription(target); 
                m_TargetToSubscriptions.Add(target, targetSubscription); 
            } 
            // Example: two subscriptions, even for different targets, return 1 and then 2.
            m_NextFreeClientId++; 
            targetSubscription.AddClientSubscription(m_NextFreeClientId, changeHandler); 
            m_ClientToSubscriptions.Add(m_NextFreeClientId, targetSubscription); 
            return m_NextFreeClientId; 
        } 
 
        public void UnsubscribeFromChangeHandling(int id) 
        { 
            // Ids start at 1, so zero and negative values can never be valid.
            if (id <= 0) 
            { 
                throw new ArgumentOutOfRangeException(nameof(id)); 
            } 
            // An id that is not currently subscribed makes this indexer throw
            // KeyNotFoundException.
            var targetSubscription = m_ClientToSubscriptions[id]; 
            m_ClientToSubscriptions.Remove(id); 
            targetSubscription.RemoveClientSubscription(id); 
            // After the last handler of a target is removed, its cached symbols are also dropped.
            // Later change callbacks for that target's blocks then find no entry and do nothing,
            // until GetSymbolData fills the cache again.
            if (!targetSubscription.HasClientSubscriptions) 
            { 
                m_TargetToSubscriptions.Remove(targetSubscription.SplSwTarget); 
                m_SymbolsForBlocksCache.Remove(targetSubscription.SplSwTarget); 
            } 
        } 

        /// <inheritdoc cref="ISymbolDataProviderPrivate.OnNamedValueTypeUsageAdded(IDeclaration, INamedValueTypeInstance)"/>
        public void OnNamedValueTypeUsageAdded(IDeclaration blockInterface, INamedValueTypeInstance namedValueTypeInstance)
        {
            (ISwTarget splSwTarget, SymbolInformationForEntity symbolInformationForEntity) = GetTargetAndSymbolInformationEntity(blockInterface);
            // GetTargetAndSymbolInformationEntity returns either both values or neither, so a
            // block that is not cached is silently ignored.
            if (splSwTarget == null || symbolInformationForEntity == null)
            {
                return;
            }

            // The single entry produced for the named value type usage is merged into the cache;
            // only an unseen name or a changed Kind produces an announcement.
            SymbolDataEntry symbolDataEntry = SymbolDataFactory.CreateNamedValueTypeSymbol(blockInterface, namedValueTypeInstance);
            OnSymbolsAddedOrModified(splSwTarget, symbolInformationForEntity, symbolDataEntry);
        }

        /// <inheritdoc cref="ISymbolDataProviderPrivate.OnNamedValueTypeUsageRemoved(IDeclaration, INamedValueTypeInstance)"/>
        public void OnNamedValueTypeUsageRemoved(IDeclaration blockInterface, INamedValueTypeInstance namedValueTypeInstance, bool isNvtRename = false)
        {
            (ISwTarget splSwTarget, SymbolInformationForEntity symbolInformationForEntity) = GetTargetAndSymbolInformationEntity(blockInterface);
            if (splSwTarget == null || symbolInformationForEntity == null)
            {
                return;
            }

            // Rebuilds the entry from the current interface instead of removing it outright. A
            // Kind of None means no usage remains, and any other Kind keeps the symbol with its
            // narrowed usage.
            SymbolDataEntry symbolDataEntry = SymbolDataFactory.RebuildNamedValueTypeSymbol(blockInterface, namedValueTypeInstance.Name, isNvtRename);
            OnSymbolsRemovedOrModified(splSwTarget!, symbolInformationForEntity!, symbolDataEntry);
        }

        /// <inheritdoc cref="ISymbolDataProviderPrivate.OnStructuralConstantAdded(IDeclaration, IStructuralConstant)"/>
        public void OnStructuralConstantAdded(IDeclaration blockInterface, IStructuralConstant structuralConstant)
        {
            // Only constants of kind NamedValue produce a symbol. Other structural constants are
            // ignored.
            if (structuralConstant.ConstantKind != ConstantKind.NamedValue)
            {
                return;
            }

            // The display text of the constant is the named value name, and its usage is recorded
            // as Boundary.
            OnNamedValueUsageAdded(blockInterface, structuralConstant.Display, InterfaceUsageKind.Boundary);
        }

        /// <inheritdoc cref="ISymbolDataProviderPrivate.OnStructuralConstantRemoved(IDeclaration, IStructuralConstant)"/>
        public void OnStructuralConstantRemoved(IDeclaration blockInterface, IStructuralConstant structuralConstant)
        {
            // The same NamedValue filter as for additions, so only usages that were added can be
            // rebuilt here.
            if (structuralConstant.ConstantKind != ConstantKind.NamedValue)
            {
                return;
            }

            OnNamedValueUsageRemoved(blockInterface, structuralConstant.Display);
        }

        /// <inheritdoc cref="ISymbolDataProviderPrivate.OnValueAdded(IDeclaration, string, Value)"/>
        public void OnValueAdded(IDeclaration blockInterface, string idPath, Value value)
        {
            // A named value assigned as a value counts as a SetValue usage. Every added value is
            // also checked for a named value type reference afterwards.
            if (value is ConstantValue constantValue && constantValue.ConstantKind == ConstantKind.NamedValue)
            {
                OnNamedValueUsageAdded(blockInterface, constantValue.DisplayText, InterfaceUsageKind.SetValue);
            }

            OnSimpleValueAddedOrRemoved(blockInterface, idPath);
        }

        /// <inheritdoc cref="ISymbolDataProviderPrivate.OnValueRemoved(IDeclaration, string, Value)"/>
        public void OnValueRemoved(IDeclaration blockInterface, string idPath, Value value)
        {
            // The named value usage is narrowed before the named value type check that follows.
            // Both paths expect the block to be cached.
            if (value is ConstantValue constantValue && constantValue.ConstantKind == ConstantKind.NamedValue)
            {
                OnNamedValueUsageRemoved(blockInterface, constantValue.DisplayText);
            }

            OnSimpleValueAddedOrRemoved(blockInterface, idPath);
        }
        
        /// <summary>
        /// Rebuilds all entries of one cached block from the current interface and announces the
        /// difference between the old and the new set.
        /// </summary>
        public void RefreshSymbolCache(IDeclaration blockInterface) 
        {
            (ISwTarget splSwTarget, SymbolInformationForEntity symbolInformationForEntity) = GetTargetAndSymbolInformationEntity(blockInterface); 
            if (splSwTarget == null || symbolInformationForEntity == null) 
            { 
                return; 
            } 
  
            var newSymbols = new List<SymbolData>();
            var deletedSymbols = new List<SymbolData>();
            var modifiedSymbols = new List<SymbolData>(); 
            var currentSymbols = SymbolDataFactory.CreateSymbolData(blockInterface); 
            IDictionary<string, SymbolDataEntry> previousSymbols = symbolInformationForEntity.Entries; 
            // The new dictionary is installed before the comparison, so the old one can be
            // consumed by the Remove calls below without affecting the cache.
            symbolInformationForEntity.Entries = currentSymbols; 
  
            // Compare the previous symbols with the current symbols and update the cache and collect all descriptions of the 
            // new, deleted and modified symbols for the announcements. 
            if (previousSymbols.Count == 0) 
            { 
                newSymbols = currentSymbols.Select(a => a.Value.Data).ToList(); 
            } 
            else if (currentSymbols.Count == 0) 
            { 
                deletedSymbols = previousSymbols.Select(a => a.Value.Data).ToList(); 
            } 
            else 
            {
                // Example: previous {A: Boundary, B} and current {A: SetValue, C}. C is new, A is
                // modified and is taken out of the old set, and the leftover B is reported as
                // deleted.
                foreach (KeyValuePair<string, SymbolDataEntry> symbolEntry in currentSymbols)
                {
                    if (!previousSymbols.TryGetValue(symbolEntry.Key, out SymbolDataEntry cachedEntry))
                    {
                        newSymbols.Add(symbolEntry.Value.Data);
                    }
                    else
                    {
                        // Entries present in both sets are reported only when their UsageKind
                        // differs; a difference elsewhere in the entry is not announced.
                        if (cachedEntry.Data.UsageKind != symbolEntry.Value.Data.UsageKind)
                        {
                            modifiedSymbols.Add(symbolEntry.Value.Data);
                        }
                        previousSymbols.Remove(symbolEntry.Key);
                    }
                }

                deletedSymbols = previousSymbols.Select(a => a.Value.Data).ToList();
            }
  
            // When both sets are empty, or nothing changed, no handler is called.
            if (newSymbols.Count == 0 && deletedSymbols.Count == 0 && modifiedSymbols.Count == 0) 
            { 
                return; 
            } 
            var changeInfo = new SymbolDataChangeInfo(Id, newSymbols, deletedSymbols, modifiedSymbols); 
            // The target may have no subscribers, since GetSymbolData caches without one; in that
            // case nothing is invoked.
            m_TargetToSubscriptions.TryGetValue(splSwTarget, out TargetSubscription targetSubscription); 
            targetSubscription?.Invoke(symbolInformationForEntity.Declaration, changeInfo); 
        } 
  
        /// <summary>
        /// Drops one block's cached entries so the next GetSymbolData rebuilds them. Subscribers
        /// get a change info with three empty lists and the flag set to true.
        /// </summary>
        public void ResetSymbolCacheForBlockInterface(IDeclaration blockInterface)
        {
            if (blockInterface == null || m_SymbolsForBlocksCache.Count == 0)
            {
                return;
            }

            var target = (ISwTarget)s_DomainEntityAccess.GetSplSwTarget(blockInterface.Target);
            if (!m_SymbolsForBlocksCache.TryGetValue(target, out var symbolInformationEntities))
            {
                return;
            }

            var blockLogic = blockInterface.BlockLogicObject;
            // Unlike GetTargetAndSymbolInformationEntity, this method checks for a null block
            // logic object before the dictionary lookup.
            if (blockLogic == null || !symbolInformationEntities.TryGetValue(blockLogic, out var symbolInformationForEntity))
            {
                return;
            }

            // Only the block's entry is removed. The target's dictionary stays, even if it is now
            // empty.
            symbolInformationEntities.Remove(blockLogic);
            var changeInfo = new SymbolDataChangeInfo(Id, new List<SymbolData>(), new List<SymbolData>(), Array.Empty<SymbolData>(), true);
            m_TargetToSubscriptions.TryGetValue(target, out var targetSubscription);
            targetSubscription?.Invoke(symbolInformationForEntity.Declaration, changeInfo);
        }

        /// <summary>
        /// This is the bottleneck of a named value usage modification.
        /// This method can be both NVT or named values
        /// </summary>
        /// <param name="blockInterface"> The block interface that the usage is added or removed</param>
        /// <param name="namedValueName"> The name of the named value. It's either a named value or an NVT name</param>
        /// <param name="interfaceUsageKind">Boundary, ...</param>
        private void OnNamedValueUsageAdded(IDeclaration blockInterface, string namedValueName, InterfaceUsageKind interfaceUsageKind)
        {
            (ISwTarget splSwTarget, SymbolInformationForEntity symbolInformationForEntity) = GetTargetAndSymbolInformationEntity(blockInterface);
            // Changes to a block that is not cached are ignored, so usages are tracked only for
            // blocks already requested.
            if (splSwTarget == null || symbolInformationForEntity == null)
            {
                return;
            }

            (SymbolDataEntry instanceSymbolDataEntry, SymbolDataEntry libraryParameterSymbolEntry) = SymbolDataFactory.CreateNamedValueSymbols(namedValueName, interfaceUsageKind);
            // The instance symbol and the library parameter symbol are merged in this order, which
            // is also their order in the new and modified lists.
            OnSymbolsAddedOrModified(splSwTarget, symbolInformationForEntity, instanceSymbolDataEntry, libraryParameterSymbolEntry);
        }

        /// <summary>
        /// Counterpart of OnNamedValueUsageAdded. The factory rebuilds both symbols from the
        /// current interface, so a name that is still used elsewhere keeps its remaining usage
        /// instead of being deleted.
        /// </summary>
        private void OnNamedValueUsageRemoved(IDeclaration blockInterface, string namedValueName)
        {
            (ISwTarget splSwTarget, SymbolInformationForEntity symbolInformationForEntity) = GetTargetAndSymbolInformationEntity(blockInterface);
            if (splSwTarget == null || symbolInformationForEntity == null)
            {
                return;
            }

            (SymbolDataEntry instanceSymbolDataEntry, SymbolDataEntry libraryParameterSymbolEntry) = SymbolDataFactory.RebuildNamedValueSymbols(blockInterface, namedValueName);
            // Here the library parameter entry is passed before the instance entry, which sets the
            // order of the deleted and modified lists.
            OnSymbolsRemovedOrModified(splSwTarget, symbolInformationForEntity, libraryParameterSymbolEntry, instanceSymbolDataEntry);
        }

        private void OnSimpleValueAddedOrRemoved(IDeclaration blockInterface, string idPath)
        {
            // Members of instance data blocks are skipped.
            if (blockInterface.IsInstanceDB)
            {
                return;
            }

            (ISwTarget splSwTarget, SymbolInformationForEntity symbolInformationForEntity) = GetTargetAndSymbolInformationEntity(blockInterface);
            if (splSwTarget == null || symbolInformationForEntity == null)
            {
                return;
            }

            var memberId = new MemberID(idPath);
            // The AllInEx view is searched for the member at idPath.
            var dataView = ((IBLBlockInterface)blockInterface).CreateDataView(ViewElements.AllInEx);
            var member = dataView.Find(memberId);
            // Continues only for a member whose type references a named value type and whose
            // InsideExternal is TypeDataKind.Parameter; every other value change leaves the
            // symbols unchanged.
            if (member == null || !((ITypeDataPrivate)member.TypeData).ReferencesNamedValueType || member.InsideExternal != TypeDataKind.Parameter)
            {
                return;
            }

            var manager = blockInterface.StorageManager.NamedValueTypeManager;
            // The instance is looked up by the member's id path alone.
            var nvtInstance = manager.GetNamedValueTypeInstance(memberId.OnlyIdPath());
            // The symbol is rebuilt with the rename flag off. The removal path is used because it
            // handles both cases: it drops an entry whose Kind is None, and it replaces one whose
            // Kind changed in either direction.
            var instanceSymbolDataEntry = SymbolDataFactory.RebuildNamedValueTypeSymbol(blockInterface, nvtInstance.Name, false);
            OnSymbolsRemovedOrModified(splSwTarget, symbolInformationForEntity, instanceSymbolDataEntry);
        }

        /// <summary>
        /// Merges incoming entries by fully qualified name. An unseen name is added and reported as
        /// new. A known name with the same Kind is left alone. A different Kind is combined with
        /// the cached one.
        /// </summary>
        private void OnSymbolsAddedOrModified(ISwTarget target, SymbolInformationForEntity symbolInformationForEntity, params SymbolDataEntry[] entriesToUpdate)
        {
            var newSymbolsData = new List<SymbolData>();
            var modifiedSymbolsData = new List<SymbolData>();
            IDictionary<string, SymbolDataEntry> allSymbolEntries = symbolInformationForEntity.Entries;

            foreach (var symbolEntry in entriesToUpdate)
            {
                if (!allSymbolEntries.TryGetValue(symbolEntry.FullyQualifiedName, out var cachedEntry))
                {
                    allSymbolEntries.Add(symbolEntry.FullyQualifiedName, symbolEntry);

                    newSymbolsData.Add(symbolEntry.Data);
                    continue;
                }

                if (cachedEntry.Kind != symbolEntry.Kind)
                {
                    // Usages accumulate by bitwise OR. For example, a cached Kind of Boundary
                    // combined with an incoming SetValue gives Boundary | SetValue. The cached
                    // name parts are kept.
                    var newUsageKind = cachedEntry.Data.UsageKind | symbolEntry.Data.UsageKind;
                    var newData = new SymbolData(cachedEntry.Data.NameParts, newUsageKind);
                    var newSymbolEntry = new SymbolDataEntry(cachedEntry.FullyQualifiedName, cachedEntry.Kind | symbolEntry.Kind, newData);
                    allSymbolEntries[newSymbolEntry.FullyQualifiedName] = newSymbolEntry;

                    // The merged entry is stored even when UsageKind is unchanged, but it is
                    // announced as modified only when UsageKind actually changed.
                    if (newUsageKind != cachedEntry.Data.UsageKind)
                    {
                        modifiedSymbolsData.Add(newSymbolEntry.Data);
                    }
                }
            }

            // Nothing is announced when every incoming entry matched its cached Kind.
            if (newSymbolsData.Count <= 0 && modifiedSymbolsData.Count <= 0)
            {
                return;
            }
            var changeInfo = new SymbolDataChangeInfo(Id, newSymbolsData, new List<SymbolData>(), modifiedSymbolsData);
            m_TargetToSubscriptions.TryGetValue(target, out var targetSubscription);
            targetSubscription?.Invoke(symbolInformationForEntity.Declaration, changeInfo);
        }

        /// <summary>
        /// Applies removals or narrowed usages to the cached entries of one block and announces
        /// deleted and modified symbols together. The cache must already hold an entry for each
        /// name given, since the indexer throws KeyNotFoundException otherwise. An entry whose
        /// rebuilt Kind is InterfaceUsageKind.None (no usage left) is dropped from the cache; any other entry is
        /// replaced when its Kind differs.
        /// </summary>
        private void OnSymbolsRemovedOrModified(ISwTarget target, SymbolInformationForEntity symbolInformationForEntity, params SymbolDataEntry[] entriesToUpdate)
        {
            var deletedSymbolsData = new List<SymbolData>();
            var modifiedSymbolsData = new List<SymbolData>();
            IDictionary<string, SymbolDataEntry> allSymbolEntries = symbolInformationForEntity.Entries;

            foreach (var symbolEntry in entriesToUpdate)
            {
                // Each incoming entry is looked up by its own fully qualified name.
                var cachedEntry = allSymbolEntries[symbolEntry.FullyQualifiedName];
                if (symbolEntry.Kind == InterfaceUsageKind.None)
                {
                    allSymbolEntries.Remove(cachedEntry.FullyQualifiedName);

                    deletedSymbolsData.Add(cachedEntry.Data);
                    continue;
                }

                // The rebuilt entry replaces the cached one outright, with no OR merge, because it
                // already reflects the interface's current state.
                if (cachedEntry.Kind != symbolEntry.Kind)
                {
                    allSymbolEntries[symbolEntry.FullyQualifiedName] = symbolEntry;

                    if (cachedEntry.Data.UsageKind != symbolEntry.Data.UsageKind)
                    {
                        modifiedSymbolsData.Add(symbolEntry.Data);
                    }
                }
            }

            if (deletedSymbolsData.Count <= 0 && modifiedSymbolsData.Count <= 0)
            {
                return;
            }

            // The new list is always empty here, since this path never adds names.
            var changeInfo = new SymbolDataChangeInfo(Id, new List<SymbolData>(), deletedSymbolsData, modifiedSymbolsData);
            m_TargetToSubscriptions.TryGetValue(target, out var targetSubscription);
            targetSubscription?.Invoke(symbolInformationForEntity.Declaration, changeInfo);
        }

        /// <summary>
        /// Resolves a block interface to its target and cached entry. It returns both values or
        /// both nulls.
        /// </summary>
        private (ISwTarget swTarget, SymbolInformationForEntity symbolInformationForEntity) GetTargetAndSymbolInformationEntity(IDeclaration blockInterface)
        {
            // With an empty cache, the method returns before the target is resolved.
            if (m_SymbolsForBlocksCache.Count == 0)
            {
                return (null, null);
            }

            var target = (ISwTarget)s_DomainEntityAccess.GetSplSwTarget(blockInterface.Target);
            if (!m_SymbolsForBlocksCache.TryGetValue(target, out var symbolInformationEntities))
            {
                return (null, null);
            }

            // The block logic object is the key, matching the key GetSymbolData stores.
            if (!symbolInformationEntities.TryGetValue(blockInterface.BlockLogicObject, out var symbolInformationForEntity))
            {
                return (null, null);
            }

            return (target, symbolInformationForEntity);
        }

        /// <summary>
        /// Groups the handlers of all clients subscribed to one target, keyed by client id.
        /// </summary>
        private class TargetSubscription
        { 
            private readonly IDictionary<int, Action<ISymbolsDeclaration, SymbolDataChangeInfo>> m_ChangeHandler 
                = new Dictionary<int, Action<ISymbolsDeclaration, SymbolDataChangeInfo> >(); 
 
            public TargetSubscription(ISwTarget splSwTarget) 
            { 
                this.SplSwTarget = splSwTarget; 
            } 

            public ISwTarget SplSwTarget { get; } 
  
            public bool HasClientSubscriptions => m_ChangeHandler.Count != 0; 
  
            public void AddClientSubscription(int id, Action<ISymbolsDeclaration, SymbolDataChangeInfo> changeHandler) 
            { 
                m_ChangeHandler.Add(id, changeHandler); 
            } 
  
            public void RemoveClientSubscription(int id) 
            { 
                m_ChangeHandler.Remove(id); 
            } 
  
            /// <summary>
            /// The handlers are copied into a list first, so a handler can subscribe or unsubscribe
            /// during the callback without changing the dictionary being enumerated. An exception
            /// from one handler stops the remaining ones.
            /// </summary>
            public void Invoke(ISymbolsDeclaration declaration, SymbolDataChangeInfo changeInfo) 
            { 
                foreach (var value in new List<Action<ISymbolsDeclaration, SymbolDataChangeInfo>>(m_ChangeHandler.Values)) 
                { 
                    value(declaration, changeInfo); 
                } 
            } 
        } 
 
        /// <summary>
        /// Holds a cached block's declaration, which is passed to handlers, together with its
        /// name-keyed entries. RefreshSymbolCache replaces Entries as a whole; the add and remove
        /// paths edit it in place.
        /// </summary>
        private class SymbolInformationForEntity 
        {
            public SymbolInformationForEntity(ISymbolsDeclaration declaration, IDictionary<string, SymbolDataEntry> symbolEntries)
            {
                Declaration = declaration;
                Entries = symbolEntries;
            }

            public ISymbolsDeclaration Declaration { get; set; }

            public IDictionary<string, SymbolDataEntry> Entries { get; set; }
        }
    } 
} 
