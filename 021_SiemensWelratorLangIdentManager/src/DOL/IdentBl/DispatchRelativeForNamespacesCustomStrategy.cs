/*
 * Subclasses DispatchRelativeForNamespacesStrategy without adding behaviour; its constructor
 * passes the three display-string strategies and the restricted-symbols provider unchanged to the
 * base class.
 */
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    class DispatchRelativeForNamespacesCustomStrategy : DispatchRelativeForNamespacesStrategy
    {
        /// <summary>
        /// All four arguments are forwarded by position, so their order must match the base
        /// constructor's parameters.
        /// </summary>
        internal DispatchRelativeForNamespacesCustomStrategy(IIdentDisplayStringStrategy legacyStrategy, IIdentDisplayStringStrategy relativeStrategy, IIdentDisplayStringStrategy fullyQualifiedStrategy, IRestrictedSymbolsProvider restrictedSymbolsProvider)
            : base(legacyStrategy, relativeStrategy, fullyQualifiedStrategy, restrictedSymbolsProvider)
        {
        }
    }
}
