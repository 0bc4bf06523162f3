/*
 * Turns idents into cross-reference symbols. It returns the cached symbol for an ident when there
 * is one; otherwise it creates an XRefSymbolBasedOnIdent, caches it and returns it. Each symbol
 * receives this factory, so the dependency symbols it creates go through the same cache.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    [SplContract(ContractFile = "src\\SPL\\XREF\\Siemens.Welrator.Lang.CrossReference\\DOL\\XRefLocationManager\\CompatibilityApi\\Contracts\\Contract_XRefSymbolFactory.xml")]
    [SplContractImplementation(ContractType = typeof (XRefSymbolFactory))]
    [SplContractReference(ContractType = typeof (XRefSymbolCache), 
        ContractChecksum = "3596DDA8A6ECD97C9A66ECB2B5E83CFE")]
    internal class XRefSymbolFactory
    {
        private XRefSymbolCache m_XRefSymbolCache;

        /// <summary>
        /// The cache is required and kept for the factory's lifetime; factories given the same
        /// cache hand out the same symbols.
        /// </summary>
        internal XRefSymbolFactory(XRefSymbolCache symbolCache)
        {
            if (symbolCache == null)
            {
                throw new ArgumentNullException(nameof(symbolCache));
            }

            m_XRefSymbolCache = symbolCache;
        }

        internal ICompatibleXRefSymbol CreateFromIdent(IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            ICompatibleXRefSymbol outValue;
            // The cache is checked before the type test, so a cached ident is returned without
            // testing for the dependency interface again.
            if (m_XRefSymbolCache.TryGetXRefSymbolByIdent(ident, out outValue))
            {
                return outValue;
            }

            var identDependencyInfo = ident as IIdentDependencyInfo;
            // Idents without IIdentDependencyInfo are rejected with InvalidOperationException,
            // because the symbol reads its id and dependency links through that interface.
            if (!(ident is IIdentDependencyInfo))
            {
                throw new InvalidOperationException(
                    $"Given ident does not implement interface {nameof(IIdentDependencyInfo)}");
            }

            outValue = new XRefSymbolBasedOnIdent(identDependencyInfo, this);
            // Caching before returning makes later calls for the same ident yield this instance,
            // which the reference-based Contains checks in XRefSymbolBasedOnIdent.UsedBy depend
            // on.
            m_XRefSymbolCache.AddSymbolToCache(ident, outValue);

            return outValue;
        }
    }
}
