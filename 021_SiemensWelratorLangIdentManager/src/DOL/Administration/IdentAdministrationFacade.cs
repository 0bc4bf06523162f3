/*
 * Keeps idents in two separate administrations, one for temporary and one for persistent idents,
 * and routes each add, lookup and removal by whether the ident or its ref id counts as temporary.
 * On Add, idents are wrapped into administration items by the item factory; on the way out, they
 * are unwrapped back to their Ident through the private item interface. The persistent side is
 * tied to an update object built on the change broker. It subscribes when the first persistent
 * ident arrives and unsubscribes when a removal leaves the persistent count at zero. Combined
 * queries yield temporary items before persistent ones, but a symbolic-key lookup prefers a
 * persistent match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

// ReSharper disable CheckNamespace

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// Facade for ident administrations.
    /// </summary>
    [SplContractImplementation(ContractType = typeof(IdentAdministrationFacade))]
    [SplContractReference(ContractType = typeof(IIdentAdministration), ContractChecksum = "E74822A6F8F9FC36973105BED77A8EF4")]
    [SplContractReference(ContractType = typeof(IIdentAdministrationItemFactory), ContractChecksum = "57D8D0A2613A2E4E02741F45BAE102F2")]
    [SplContract(ContractFile = "src\\SPL\\IM\\IdentManager\\DOL\\Administration\\Interfaces\\Contracts\\Contract_IdentAdministrationFacade.xml")]
    internal class IdentAdministrationFacade : IIdentAdministrationFacade
    {
        private IIdentAdministration m_TempIdentAdministration;
        private IIdentAdministration m_PersIdentAdministration;
        /// <summary>
        /// Shared by both administrations and by the update object, so items created for either
        /// side come from the same factory.
        /// </summary>
        private IdentAdministrationItemFactory m_ItemFactory;
        private ISymbolKeyFactory m_SymbolKeyFactory;
        /// <summary>
        /// Bound in the constructor to the persistent administration only; the temporary
        /// administration gets no change-broker updates.
        /// </summary>
        private IdentAdministrationUpdate m_PersIdentAdministrationUpdate;

        public IdentAdministrationFacade(IInternalIdentChangeBrokerSubscription changeBroker, ISymbolKeyFactory symbolKeyFactory)
        {
            m_TempIdentAdministration = new IdentAdministration();
            m_PersIdentAdministration = new IdentAdministration();
            m_ItemFactory = new IdentAdministrationItemFactory();
            m_SymbolKeyFactory = symbolKeyFactory;
            // Must come after the persistent administration and the factories are created, because
            // the update object receives them as constructor arguments.
            m_PersIdentAdministrationUpdate = new IdentAdministrationUpdate(changeBroker, m_PersIdentAdministration, m_ItemFactory, m_SymbolKeyFactory);
        }
        public int CountPers
        {
            // The administration count is unsigned; Convert.ToInt32 throws an OverflowException if
            // it ever exceeds int.MaxValue.
            get { return Convert.ToInt32(m_PersIdentAdministration.Count); }
        }

        public int CountTemp
        {
            get { return Convert.ToInt32(m_TempIdentAdministration.Count); }
        }

        public void Clear()
        {
            m_TempIdentAdministration.Clear();
            m_PersIdentAdministration.Clear();
        }

        public IList<IInterfaceAccess> GetPersistentInterfaceAccesses(string key, IdentTreeAccessMode mode)
        {
            // The single key is wrapped as a one-element path, which the administration turns into
            // a name-path tree key before searching with the given access mode.
            var keyList = new List<string> { key };
            var items = m_PersIdentAdministration.GetInterfaceAccessItemsByPath(keyList, mode);
            // Cast<IInterfaceAccess> throws an InvalidCastException if a stored Ident does not
            // implement that interface; ToList materializes the result so callers get a snapshot.
            return items.Select(item =>  ((IIdentAdministrationItemPrivate)item).Ident).Cast<IInterfaceAccess>().ToList();
        }

        // The interface names it GetPersistentSimaticStorages.
        IList<ISimaticStorage> IIdentAdministrationFacade.GetPersistentSimaticStorages(string key, IdentTreeAccessMode mode) =>
            GetPersistentWelratorStorages(key, mode);

        public IList<ISimaticStorage> GetPersistentWelratorStorages(string key, IdentTreeAccessMode mode)
        {
            var keyList = new List<string> { key };
            // Goes through the interface method, which IdentAdministration maps to its storage
            // name-path dictionary rather than the interface-access one.
            var items = m_PersIdentAdministration.GetSimaticStorageItemsByPath(keyList, mode);
            return items.Select(item => ((IIdentAdministrationItemPrivate)item).Ident).Cast<ISimaticStorage>().ToList();
        }

        public void Add(IIdent ident)
        {
            // The ident must implement IIdentPrivate, or this cast throws before anything is
            // stored.
            var identAdmItem = m_ItemFactory.Create(((IIdentPrivate)ident), m_SymbolKeyFactory);
            if (ident.IsTemporary())
            {
                m_TempIdentAdministration.Add(identAdmItem);
            }
            else
            {
                if (m_PersIdentAdministration != null)
                {
                    // Subscribing on the transition from zero to one persistent item pairs with
                    // the unsubscribe in Remove when the count drops back to zero.
                    if (CountPers == 0)
                    {
                        m_PersIdentAdministrationUpdate.Subscribe();
                    }
                    m_PersIdentAdministration.Add(identAdmItem);
                    return;
                }

                throw new IdentDictionaryFacadeException("Administration for persistent idents was not set up correctly.");
            }
        }

        public IIdent Get(int refId)
        {
            IIdentAdministrationItemPrivate item = null;
            // The int is reinterpreted as a RefId solely to decide which administration owns it.
            if (((RefId)refId).IsTemporary())
            {
                item = m_TempIdentAdministration.GetById(refId) as IIdentAdministrationItemPrivate;
            }
            else if (m_PersIdentAdministration != null)
            {
                item = m_PersIdentAdministration.GetById(refId) as IIdentAdministrationItemPrivate;
            }
            else
            {
                throw new IdentDictionaryFacadeException("Administration for persistent idents was not set up correctly.");
            }
            // Null when the id is unknown, or when the stored item is not an
            // IIdentAdministrationItemPrivate, since the "as" casts above yield null then.
            return item?.Ident;
        }

        public IList<IIdent> GetConstDbAccesses(int dbNum, IdentSearchMode mode)
        {
            IEnumerable<IIdentAdministrationItem> items = null;

            switch (mode)
            {
                case IdentSearchMode.PERSISTENT_IDENTS:
                    if (m_PersIdentAdministration != null)
                    {
                        // A negative dbNum wraps when cast to uint in an unchecked context, e.g.
                        // -1 becomes 4294967295, so it matches no ordinary DB number.
                        items = m_PersIdentAdministration.GetItemsReferencingDbNumber((uint) dbNum);
                    }
                    else
                    {
                        throw new IdentDictionaryFacadeException("Administration for persistent idents was not set up correctly.");
                    }
                    break;
                case IdentSearchMode.TEMPORARY_IDENTS:
                    items = m_TempIdentAdministration.GetItemsReferencingDbNumber((uint) dbNum);
                    break;
                case IdentSearchMode.ALL_IDENTS:
                    items = m_TempIdentAdministration.GetItemsReferencingDbNumber((uint) dbNum);
                    if (m_PersIdentAdministration != null)
                    {
                       // Concat is lazy, so the persistent lookup result is only enumerated when
                       // TransformItemList walks the sequence; temporary matches come first in the
                       // list.
                       items = items.Concat(m_PersIdentAdministration.GetItemsReferencingDbNumber((uint) dbNum));
                    }
                    break;
                default:
                    throw new IdentDictionaryFacadeException("Unexpected IdentSearchMode detected.");
            }

            // Items that are not IIdentAdministrationItemPrivate are filtered out silently, and
            // each remaining Ident is cast to T.
            return TransformItemList<IIdent>(items);
        }

        /// <summary>
        /// Iterator method: nothing is read until the caller enumerates, and the administrations
        /// are queried at that point, not at call time.
        /// </summary>
        public IEnumerable<IIdent> GetEnumeratorForAllIdents()
        {
            foreach (var item in m_TempIdentAdministration.GetAll())
            {
                yield return ((IIdentAdministrationItemPrivate)item).Ident;
            }

            if (m_PersIdentAdministration != null)
            {
                foreach (var item in m_PersIdentAdministration.GetAll())
                {
                    yield return ((IIdentAdministrationItemPrivate)item).Ident;
                }
            }
        }

        public IEnumerable<IIdent> GetEnumeratorForAllIdents(Type identType, bool deep)
        {
            foreach (var item in m_TempIdentAdministration.GetByType(identType, deep))
            {
                yield return ((IIdentAdministrationItemPrivate)item).Ident;
            }

            if (m_PersIdentAdministration != null)
            {
                foreach (var item in m_PersIdentAdministration.GetByType(identType, deep))
                {
                    yield return ((IIdentAdministrationItemPrivate)item).Ident;
                }
            }
        }

        public IEnumerable<IIdent> GetEnumeratorForPersistentIdents()
        {
            if (m_PersIdentAdministration != null)
            {
                foreach (var item in m_PersIdentAdministration.GetAll())
                {
                    yield return ((IIdentAdministrationItemPrivate)item).Ident;
                }
            }
        }

        public IEnumerable<IIdent> GetEnumeratorForPersistentIdents(bool getDependentObjectsFirst)
        {
            var enumerator = GetEnumeratorForPersistentIdents();
            var sorter = new TopologicalSorter();
            // Without the flag, the lazy unsorted sequence is returned as is; with it,
            // TopologicalSorter reorders the idents so dependent objects come first.
            return getDependentObjectsFirst ? sorter.SortIdentsByDependencies(enumerator) : enumerator;
        }

        public IEnumerable<IIdent> GetEnumeratorForPersistentIdents(Type identType, bool deep)
        {
            if (m_PersIdentAdministration != null)
            {
                foreach (var item in m_PersIdentAdministration.GetByType(identType, deep))
                {
                    yield return ((IIdentAdministrationItemPrivate)item).Ident;
                }
            }
        }

        public IEnumerable<IIdent> GetEnumeratorForTemporaryIdents()
        {
            foreach (var item in m_TempIdentAdministration.GetAll())
            {
                yield return ((IIdentAdministrationItemPrivate)item).Ident;
            }
        }

        public IEnumerable<IIdent> GetEnumeratorForTemporaryIdents(Type identType, bool deep)
        {
            foreach (var item in m_TempIdentAdministration.GetByType(identType, deep))
            {
                yield return ((IIdentAdministrationItemPrivate)item).Ident;
            }
        }

        public IIdent GetFromSymbolicDictionary(ISymbolicDictionaryKey key, IdentSearchMode searchMode)
        {
            IIdentAdministrationItem item = null;

            switch (searchMode)
            {
                case IdentSearchMode.PERSISTENT_IDENTS:
                    if (m_PersIdentAdministration != null)
                    {
                        item = m_PersIdentAdministration.GetBySymbolKey(key);
                    }
                    else
                    {
                        throw new IdentDictionaryFacadeException("Administration for persistent idents was not set up correctly.");
                    }
                    break;
                case IdentSearchMode.TEMPORARY_IDENTS:
                    item = m_TempIdentAdministration.GetBySymbolKey(key);
                    break;
                case IdentSearchMode.ALL_IDENTS:
                    if (m_PersIdentAdministration != null)
                    {
                        // Persistent is tried first, so when both sides hold the same key, the
                        // persistent ident wins and the temporary one is never looked up.
                        item = m_PersIdentAdministration.GetBySymbolKey(key);
                    }
                    if (item == null)
                    {
                        item = m_TempIdentAdministration.GetBySymbolKey(key);    
                    }                    
                    break;
                default:
                    throw new IdentDictionaryFacadeException("Unexpected IdentSearchMode detected.");
            }
            return ((IIdentAdministrationItemPrivate)item)?.Ident;
        }

        public IIdent GetFromSymbolicDictionary(IIdentPrivate ident, IdentSearchMode searchMode)
        {
            // Rebuilds the symbolic key from the ident itself, so the result is whichever stored
            // ident shares that key, not necessarily the same instance.
            var symbolKey = m_SymbolKeyFactory.CreateFromIdent(ident);
            return GetFromSymbolicDictionary(symbolKey, searchMode);
        }

        public int Purge()
        {
            // Seeded with 0 so that Min never runs on an empty list; with no unpurgeable idents,
            // Purge returns 0.
            List<int> refIdList = new List<int> { 0 };            
            List<IIdent> idents = new List<IIdent>();

            // Type IIdent with deep search covers every temporary ident; the foreach then casts
            // each one to IIdentInternal and throws if one does not implement it.
            var unpurgableIdents = GetEnumeratorForTemporaryIdents(typeof(IIdent), true);
            foreach (IIdentInternal identInternal in unpurgableIdents)
            {
                if (identInternal.IsUnpurgeable)
                {
                    refIdList.Add(((IIdent)identInternal).RefId);
                    idents.Add((IIdent)identInternal);
                }
            }

            // The survivors were copied into the idents list before this, because the lazy
            // enumerator above reads the temporary administration that is cleared here.
            m_TempIdentAdministration.Clear();
            foreach (var ident in idents)
            {
                // Add creates fresh administration items and routes each ident by IsTemporary
                // again, so the kept idents return to the temporary administration.
                Add(ident);
            }

            // Returns the smallest value among 0 and the kept ref ids, e.g. kept ids -3 and -7
            // give -7, while kept ids 4 and 9 still give 0.
            return refIdList.Min<int>();
        }

        public void Remove(IIdent ident)
        {
            Remove(ident.RefId);
        }

        private IList<T> TransformItemList<T>(IEnumerable<IIdentAdministrationItem> list) where T : class
        {
            if (list == null)
            {
                // Callers in this class always pass a sequence, but a null input yields null
                // rather than an empty list.
                return null;
            }
            return list.Where(item => item is IIdentAdministrationItemPrivate).Select(item => (T)((IIdentAdministrationItemPrivate)item).Ident).ToList();
        }

        private void Remove(int refId)
        {
            if (((RefId)refId).IsTemporary())
            {
                m_TempIdentAdministration.Remove(refId);
            }
            else
            {
                if (m_PersIdentAdministration != null)
                {
                    m_PersIdentAdministration.Remove(refId);
                    // Runs after every persistent removal, including one whose id was not found,
                    // so an already empty persistent side calls Unsubscribe again.
                    if (CountPers == 0)
                    {
                        m_PersIdentAdministrationUpdate.Unsubscribe();
                    }
                }
                else
                {
                    throw new IdentDictionaryFacadeException("Administration for persistent idents was not set up correctly.");
                }
            }
        }
    }
}
