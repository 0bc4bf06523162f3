/*
 * Presents an ident as a cross-reference symbol whose id is the ident's RefId. The dependency
 * lists are built lazily by turning related idents into symbols through the shared
 * XRefSymbolFactory. Only certain ident kinds report direct dependencies, and only storage idents
 * report index dependencies. UsedBy walks the reverse links and keeps just those dependents whose
 * own lists contain this symbol, and the propagation strategy is chosen from the ident's kind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    [DebuggerDisplay("[Ident] {" + nameof(Ident) + "}")]
    [SplContractImplementation(ContractType = typeof( IXRefSymbol))]
    [SplContractImplementation(ContractType = typeof(ICompatibleXRefSymbol))]
    internal class XRefSymbolBasedOnIdent : ICompatibleXRefSymbol
    {
        private readonly IIdentDependencyInfo m_Ident;
        /// <summary>
        /// The factory hands out one cached symbol per ident, and because this class does not
        /// override Equals, the Contains checks in UsedBy match by that shared instance.
        /// </summary>
        private readonly XRefSymbolFactory m_SymbolFactory;

        internal XRefSymbolBasedOnIdent(IIdentDependencyInfo ident, XRefSymbolFactory factory)
        {
            m_Ident = ident ?? throw new ArgumentNullException(nameof(ident));
            m_SymbolFactory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        #region IXRefSymbol

        public int Id => m_Ident.RefId;

        /// <summary>
        /// Null when the wrapped dependency info does not also implement IIdent.
        /// </summary>
        public IIdent Ident => m_Ident as IIdent;

        public IEnumerable<IXRefSymbol> UsedBy
        {
            get
            {
                // Runs lazily on each enumeration, so every pass asks the ident for its dependents
                // again and may create and cache symbols for them.
                foreach (IIdent identDependsOnThis in m_Ident.GetIdentsDependingOnThisIdent())
                {
                    if (identDependsOnThis == null)
                    {
                        continue;
                    }

                    IXRefSymbol xrefSymbolDependsOnThis = m_SymbolFactory.CreateFromIdent(identDependsOnThis);

                    // A dependent counts only if its own filtered lists include this symbol. A
                    // dependent that is neither a storage ident nor one of the kinds listed in
                    // UsesAsDependency has two empty lists, so it is dropped even when the ident
                    // links it.
                    if (xrefSymbolDependsOnThis.UsesAsIndex.Contains(this) ||
                        xrefSymbolDependsOnThis.UsesAsDependency.Contains(this))
                    {
                        yield return xrefSymbolDependsOnThis;
                    }
                }
            }
        }

        public IEnumerable<IXRefSymbol> UsesAsDependency
        {
            get
            {
                // Any other ident kind yields an empty sequence without asking the ident for its
                // direct dependencies.
                if (m_Ident is IAlarm          || 
                    m_Ident is IAddress        || 
                    m_Ident is IBlockAccess    || 
                    m_Ident is IIndirectDBAccess || 
                    m_Ident is IReferenceOperand || 
                    m_Ident is IStructuredTagAccess || 
                    m_Ident is INamedValueIdent)
                {
                    // Deferred query: null entries are skipped, and symbols are created only as
                    // the caller enumerates.
                    return from i in m_Ident.GetIdentsThisIdentUsesAsDirectDependency() where i != null
                           select m_SymbolFactory.CreateFromIdent(i);
                }

                return Enumerable.Empty<IXRefSymbol>();
            }
        }

        public IEnumerable<IXRefSymbol> UsesAsIndex
        {
            get
            {
                if (m_Ident is ISimaticStorage)
                {
                    return from i in m_Ident.GetIdentsThisIdentUsesAsIndexDependency()
                           where i != null
                           select m_SymbolFactory.CreateFromIdent(i);
                }

                return Enumerable.Empty<IXRefSymbol>();
            }
        }

        public IXRefPropagationTransformationStrategy GetXRefPropagationTransformationStrategy()
        {
            // Cases are tested in order, so an ident that is both a reference operand and a
            // structured tag access gets the create-ref strategy. A new strategy object is
            // returned on every call.
            switch (m_Ident)
            {
                case IReferenceOperand _:
                    return new XRefPropagationTransformationCreateRefStrategy();

                case IStructuredTagAccess _:
                    return new XRefPropagationTransformationHideStrategy();

                default:
                    return new XRefPropagationTransformationForwardStrategy();
            }
        }
        #endregion
    }
}
