/*
 * Holds at most one cross-reference symbol per ident, in a dictionary keyed by the ident, so the
 * factory can reuse a symbol instead of building a new one. Lookup, add and remove all reject a
 * null ident, and add and remove also reject a null symbol.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    [SplContract(ContractFile = "src\\SPL\\XREF\\Siemens.Welrator.Lang.CrossReference\\DOL\\XRefLocationManager\\CompatibilityApi\\Contracts\\Contract_XRefSymbolCache.xml")]
    [SplContractImplementation(ContractType = typeof (XRefSymbolCache))]
    internal class XRefSymbolCache
    {
        private IDictionary<IIdent, ICompatibleXRefSymbol> m_XRefSymbolCacheByIdent;
        internal XRefSymbolCache()
        {
            m_XRefSymbolCacheByIdent = new PEDictionary<IIdent, ICompatibleXRefSymbol>();
        }

        internal bool TryGetXRefSymbolByIdent(IIdent ident, out ICompatibleXRefSymbol symbol)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            // Returns false, with the symbol set to its default, when the ident has no entry.
            return m_XRefSymbolCacheByIdent.TryGetValue(ident, out symbol);
        }

        internal void AddSymbolToCache(IIdent ident, ICompatibleXRefSymbol symbol)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            if (symbol == null)
            {
                throw new ArgumentNullException(nameof(symbol));
            }

            // Under the IDictionary contract, Add rejects an ident that already has an entry.
            // Callers therefore look up first, as XRefSymbolFactory.CreateFromIdent does.
            m_XRefSymbolCacheByIdent.Add(ident, symbol);
        }

        internal void RemoveSymbolFromCache(IIdent ident, ICompatibleXRefSymbol symbol)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            if (symbol == null)
            {
                throw new ArgumentNullException(nameof(symbol));
            }

            // Removal goes by the ident key; removing an ident that has no entry leaves the cache
            // unchanged.
            m_XRefSymbolCacheByIdent.Remove(ident);
        }
    }
}
