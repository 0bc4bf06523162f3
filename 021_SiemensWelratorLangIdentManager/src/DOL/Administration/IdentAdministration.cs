using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

// ReSharper disable CheckNamespace

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// Implementation of IIdentAdministration interface that handles multiple lookup tables for idents.
    /// </summary>
    [SplContractImplementation(ContractType = typeof(IIdentAdministration))]
    internal sealed class IdentAdministration : IIdentAdministration
    {
        /// <summary>
        /// The id dictionary is the primary index: Count and GetAll read only from it, and every
        /// item added here also goes into the type dictionary, so the two always hold the same
        /// items.
        /// </summary>
        private readonly IdentRefIdDictionary m_IdentRefIdDictionary;
        private readonly IdentTypeDictionary m_IdentTypeDictionary;
        private readonly IdentSymbolKeyDictionary m_IdentSymbolKeyDictionary;
        private readonly IdentDbNumberDictionary m_IdentDbNumberDictionary;  
        /// <summary>
        /// Two separate name path dictionaries keep interface access paths and storage paths apart,
        /// so a lookup by path for one ident type never returns items of the other.
        /// </summary>
        private readonly IdentNamePathDictionary m_InterfaceAccessNamePathDictionary;
        private readonly IdentNamePathDictionary m_WelratorStorageNamePathDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentAdministration"/> class. 
        /// </summary>
        internal IdentAdministration()
        {
            m_IdentRefIdDictionary = new IdentRefIdDictionary();
            m_IdentTypeDictionary = new IdentTypeDictionary();
            m_IdentSymbolKeyDictionary = new IdentSymbolKeyDictionary();
            m_IdentDbNumberDictionary = new IdentDbNumberDictionary();
            m_InterfaceAccessNamePathDictionary = new IdentNamePathDictionary();
            m_WelratorStorageNamePathDictionary = new IdentNamePathDictionary();
        }

        /// <summary>
        /// Current count of stored ident administration items. 
        /// </summary>
        public uint Count
        {
            get { return m_IdentRefIdDictionary.Count; }
        }

        /// <summary>
        /// Add an ident administration item to the ident administration. 
        /// </summary>
        /// <param name="identAdministrationItem">Ident administration item.</param>
        public void Add(IIdentAdministrationItem identAdministrationItem)
        {
            // Checked before any dictionary is touched, so a null item never leaves the indexes
            // partly filled.
            if (identAdministrationItem == null)
            {
                throw new ArgumentNullException("identAdministrationItem");
            }
            // The id and type indexes take every item; the other indexes below only take items
            // that carry the matching provider.
            m_IdentRefIdDictionary.Add(identAdministrationItem);
            m_IdentTypeDictionary.Add(identAdministrationItem);

            if (identAdministrationItem.SymbolKeyProvider != null)
            {
                m_IdentSymbolKeyDictionary.Add(identAdministrationItem);
            }

            if (identAdministrationItem.DbNumberProvider != null)
            {
                m_IdentDbNumberDictionary.Add(identAdministrationItem);
            }

            // An item with a name path provider whose ident type is neither of the two below is
            // not indexed by path at all, so path lookups never find it.
            if (identAdministrationItem.NamePathProvider != null)
            {
                // The ident type is compared for exact equality, so an item whose type is only
                // derived from one of these interfaces goes into neither path dictionary.
                if (identAdministrationItem.IdentType == typeof(IInterfaceAccess))
                {
                    m_InterfaceAccessNamePathDictionary.Add(identAdministrationItem);
                }
                else if (identAdministrationItem.IdentType == typeof(ISimaticStorage))
                {
                    m_WelratorStorageNamePathDictionary.Add(identAdministrationItem);
                }
            }  
        }

        /// <summary>
        /// Clear all ident administration items from the ident administration. 
        /// </summary>
        public void Clear()
        {
            // All six indexes are cleaned together; cleaning only some would leave stale items
            // reachable through the remaining lookups.
            m_IdentRefIdDictionary.Clean();
            m_IdentTypeDictionary.Clean();
            m_IdentSymbolKeyDictionary.Clean();
            m_IdentDbNumberDictionary.Clean();

            m_InterfaceAccessNamePathDictionary.Clean();
            m_WelratorStorageNamePathDictionary.Clean();
        }

        /// <summary>
        /// Returns an enumeration of all ident administration items in the ident administration. 
        /// </summary>
        /// <returns>The enumeration of <see cref="IIdentAdministrationItem"/>.</returns>
        public IEnumerable<IIdentAdministrationItem> GetAll()
        {
            return m_IdentRefIdDictionary.GetAll();
        }

        /// <summary>
        /// Returns an ident administration item by its id.
        /// </summary>
        /// <param name="itemId">Ident administration item id.</param>
        /// <returns>The matching <see cref="IIdentAdministrationItem"/>.
        /// Returns null if <paramref name="itemId"/> is not a valid key.</returns>
        public IIdentAdministrationItem GetById(int itemId)
        {
            return m_IdentRefIdDictionary.Get(itemId);
        }

        /// <summary>
        /// Return an ident administration item by its symbolic key.
        /// </summary>
        /// <param name="symbolKey">Symbolic dictionary key.</param>
        /// <returns>The matching <see cref="IIdentAdministrationItem"/>. 
        /// Returns null if <paramref name="symbolKey"/> is not a valid key.</returns>
        public IIdentAdministrationItem GetBySymbolKey(ISymbolicDictionaryKey symbolKey)
        {
            return m_IdentSymbolKeyDictionary.Get(symbolKey);
        }

        /// <summary>
        /// Return an ident administration item by its type.
        /// </summary>
        /// <param name="itemType">Ident administration item type.</param>
        /// <param name="deep">Boolean flag if type sorted collection will be searched in deep.</param>
        /// <returns>The matching <see cref="IIdentAdministrationItem"/>.
        /// Returns empty list if item type is not a valid key.</returns>
        public IEnumerable<IIdentAdministrationItem> GetByType(Type itemType, bool deep)
        {
            return m_IdentTypeDictionary.Get(itemType, deep);
        }

        /// <summary>
        /// Returns an ident administration item by a db number.
        /// </summary>
        /// <param name="dbNum">Db number.</param>
        /// <returns>>The matching <see cref="IIdentAdministrationItem"/>. 
        /// Returns an empty enumeration if <paramref name="dbNum"/> is not a valid key.</returns>
        public IEnumerable<IIdentAdministrationItem> GetItemsReferencingDbNumber(uint dbNum)
        {
            return m_IdentDbNumberDictionary.Get(dbNum);
        }

        /// <summary>
        /// Returns an ident administration item by a path (list of path elements).
        /// </summary>
        /// <param name="pathElements">Path elements.</param>
        /// <param name="accessMode"><see cref="IdentTreeAccessMode"/> mode.</param>
        /// <returns>>The matching <see cref="IIdentAdministrationItem"/>. 
        /// Returns an empty enumeration if <paramref name="pathElements"/> is not a valid key.</returns>
        public IEnumerable<IIdentAdministrationItem> GetInterfaceAccessItemsByPath(IEnumerable<string> pathElements, IdentTreeAccessMode accessMode)
        {
            // The path elements are turned into one tree key, the same form Remove in the path
            // tree builds, so lookups and removals match the stored node keys.
            var key = SimaticStorageTree.GetSimaticStorageTreeKey(pathElements, true);
            return m_InterfaceAccessNamePathDictionary.Get(key, accessMode);
        }

        /// <summary>
        /// Returns an ident administration item by a path (list of path elements).
        /// </summary>
        /// <param name="pathElements">Path elements.</param>
        /// <param name="accessMode"><see cref="IdentTreeAccessMode"/> mode.</param>
        /// <returns>>The matching <see cref="IIdentAdministrationItem"/>. 
        /// Returns an empty enumeration if <paramref name="pathElements"/> is not a valid key.</returns>
        // The interface names it GetSimaticStorageItemsByPath.
        IEnumerable<IIdentAdministrationItem> IIdentAdministration.GetSimaticStorageItemsByPath(IEnumerable<string> pathElements, IdentTreeAccessMode accessMode) =>
            GetWelratorStorageItemsByPath(pathElements, accessMode);

        public IEnumerable<IIdentAdministrationItem> GetWelratorStorageItemsByPath(IEnumerable<string> pathElements, IdentTreeAccessMode accessMode)
        {
            var key = SimaticStorageTree.GetSimaticStorageTreeKey(pathElements, true);
            return m_WelratorStorageNamePathDictionary.Get(key, accessMode);
        }

        /// <summary>
        /// Removes an ident administration item from the administration by its id. 
        /// </summary>
        /// <param name="itemId">Ident administration item id.</param>
        /// <remarks>If <paramref name="itemId"/> is not a valid key the command has no effect.</remarks>
        public void Remove(int itemId)
        {
            // Looked up first because the secondary indexes are cleaned by the item itself or by
            // keys read from its providers, not by the id.
            var item = m_IdentRefIdDictionary.Get(itemId);
            if (item == null)
            {
                // An unknown id returns here without touching any index, so removing twice is
                // harmless.
                return;
            }

            m_IdentRefIdDictionary.Remove(itemId);
            m_IdentTypeDictionary.Remove(item);

            if (item.SymbolKeyProvider != null)
            {
                // The symbol key is asked from the provider again at removal; if it now differs
                // from the key used at Add, the old entry stays in the symbol index.
                var ident = item.SymbolKeyProvider.GetSymbolKey();
                m_IdentSymbolKeyDictionary.Remove(ident);    
            }

            if (item.DbNumberProvider != null)
            {
                var ident = item.DbNumberProvider.GetDbNumber();
                // Several items can reference the same db number, so the item is passed along to
                // remove only this entry under that number.
                m_IdentDbNumberDictionary.Remove(ident, item);
            }

            if (item.NamePathProvider != null)
            {
                // Mirrors the exact type test in Add so the item is removed from the same path
                // dictionary it went into.
                if (item.IdentType == typeof(IInterfaceAccess))
                {
                    m_InterfaceAccessNamePathDictionary.Remove(item);
                }
                else if (item.IdentType == typeof(ISimaticStorage))
                {
                    m_WelratorStorageNamePathDictionary.Remove(item);
                }
            }
        }
    }
}
