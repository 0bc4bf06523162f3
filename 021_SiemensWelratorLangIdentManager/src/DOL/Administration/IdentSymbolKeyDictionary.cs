using System;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    ///  Dictionary to store Idents by symbol.
    /// </summary>
    internal class IdentSymbolKeyDictionary
    {
        /// <summary>
        /// The symbolic dictionarycontent
        /// </summary>
        private readonly PEDictionary<Interfaces.ISymbolicDictionaryKey, Interfaces.IIdentAdministrationItem> m_SymbolicDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentSymbolKeyDictionary" /> class.
        /// </summary>
        public IdentSymbolKeyDictionary()
        {
            m_SymbolicDictionary = new PEDictionary<Interfaces.ISymbolicDictionaryKey, Interfaces.IIdentAdministrationItem>();
        }

        /// <summary>
        /// Adds the specified ident.
        /// </summary>
        /// <param name="item">The IdentAdministrationItem.</param>
        /// <exception cref="System.ArgumentNullException"> <paramref name="item" /> is <c>null</c>.</exception>
        /// <exception cref="IdentDictionaryFacadeException">
        /// Item should be added with not null SymbolKeyProvider but SymbolKeyProvider is null.
        /// or
        /// Item should be added with not null symbolicDictionaryKey but symbolicDictionaryKey is null.
        /// or
        /// Item should be added with SymbolicDictionaryKey  + symbolicDictionaryKey +  but administration already contains an item with this SymbolicDictionaryKey
        /// </exception>
        internal void Add(Interfaces.IIdentAdministrationItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The provider is fetched once and kept in a local, so the key is computed from a
            // single provider object.
            Interfaces.ISymbolKeyProvider symbolKeyProvider = item.SymbolKeyProvider;
            if (symbolKeyProvider == null)
            {
                throw new IdentDictionaryFacadeException("Item should be added with not null SymbolKeyProvider but SymbolKeyProvider is null");
            }

            // GetSymbolKey is called exactly once per Add. The same key object is used for the
            // duplicate check and for the insert, so a provider that returned a different key on
            // each call could not make the check and the insert disagree.
            var symbolicDictionaryKey = symbolKeyProvider.GetSymbolKey();
            if (symbolicDictionaryKey == null)
            {
                throw new IdentDictionaryFacadeException("Item should be added with not null symbolicDictionaryKey but symbolicDictionaryKey is null");
            }

            // A duplicate key raises IdentDictionaryFacadeException instead of being overwritten
            // silently. This keeps exactly one item per symbol key.
            if (m_SymbolicDictionary.ContainsKey(symbolicDictionaryKey))
            {
                throw new IdentDictionaryFacadeException(string.Format("Item should be added with SymbolicDictionaryKey {0} but administration already contains an item with this SymbolicDictionaryKey", symbolicDictionaryKey));
            }

            m_SymbolicDictionary.Add(symbolicDictionaryKey, item);
        }

        /// <summary>
        /// Removes a IIdent from symbolic dictionary.
        /// </summary>
        /// <param name="symbolKey">The symbol key.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="symbolKey"/> is <c>null</c>.</exception>
        internal void Remove(Interfaces.ISymbolicDictionaryKey symbolKey)
        {
            if (symbolKey == null)
            {
                throw new ArgumentNullException("symbolKey");
            }
            // Removing a key that is not present just does nothing and does not throw.
            m_SymbolicDictionary.Remove(symbolKey);
        }

        /// <summary>
        /// Gets an Ident from Dictionary.
        /// </summary>
        /// <param name="symbolKey">The symbol key.</param>
        /// <returns>
        /// An IIdentAdministrationItem from Dictionary
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="symbolKey"/> is <c>null</c>.</exception>
        internal Interfaces.IIdentAdministrationItem Get(Interfaces.ISymbolicDictionaryKey symbolKey)
        {
            if (symbolKey == null)
            {
                throw new ArgumentNullException("symbolKey");
            }

            // A missing key returns null instead of letting the indexer throw, so callers must
            // check for null. The Count test only skips the lookup when the dictionary is empty.
            if ((m_SymbolicDictionary.Count == 0) || (!m_SymbolicDictionary.ContainsKey(symbolKey)))
            {
                return null;
            }

            return m_SymbolicDictionary[symbolKey];
        }

        /// <summary>
        /// Purges this instance.
        /// </summary>
        internal void Clean()
        {
            // Clean empties the dictionary but keeps the same instance, so any references held
            // elsewhere stay valid.
            m_SymbolicDictionary.Clear();
        }
    }
}
