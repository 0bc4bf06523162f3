/*
 * Picks, per identifier kind, between two display strategies supplied at construction:
 * m_FqnStrategy and m_LegacyStrategy. Most methods ask the base class for the namespace of the
 * ident's host. They route to m_FqnStrategy when that namespace is non-empty and to
 * m_LegacyStrategy otherwise. Type operands and first access objects also go to m_FqnStrategy when
 * the operand itself carries a namespace, and named values and named value types always go to
 * m_FqnStrategy. The class keeps no state beyond the two injected strategies, so its methods may
 * be called in any order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class DispatchFullyQualifiedForNamespacesStrategy : IdentDisplayStringStrategyBase, IIdentDisplayStringStrategy
    {
        [SuppressMessage("Design", "CA1051:Do not declare visible instance fields", Justification = "Private field")]
        private readonly IIdentDisplayStringStrategy m_LegacyStrategy;
        [SuppressMessage("Design", "CA1051:Do not declare visible instance fields", Justification = "Private field")]
        private readonly IIdentDisplayStringStrategy m_FqnStrategy;

        /// <summary>
        /// Both strategies must be non-null: they are stored without checks and first dereferenced
        /// when a call is routed to them.
        /// </summary>
        internal DispatchFullyQualifiedForNamespacesStrategy(IIdentDisplayStringStrategy legacyStrategy, IIdentDisplayStringStrategy fqnStrategy)
        {
            m_LegacyStrategy = legacyStrategy;
            m_FqnStrategy = fqnStrategy;
        }

        public string ComputeDisplayOfNamedConstant(IConstant constant)
        {
            // The name is validated before dispatch, so a nameless constant throws whichever
            // strategy would have been picked.
            if (string.IsNullOrEmpty(constant.Name))
            {
                throw new ArgumentException("LocalConstants and GlobalConstants must have a name which is not null or empty", nameof(constant));
            }

            var callerNamespace = GetNamespaceOfIdentHost(constant);
            // The callee namespace is always passed as empty, so only the caller namespace
            // decides: a host namespace "A" selects m_FqnStrategy, while null or "" selects
            // m_LegacyStrategy.
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            return relevantAccess ? m_FqnStrategy.ComputeDisplayOfNamedConstant(constant) : m_LegacyStrategy.ComputeDisplayOfNamedConstant(constant);
        }

        public string ComputeDisplayOfNamedSimpleAccess(ISimpleAccess simpleAccess)
        {
            var callerNamespace = GetNamespaceOfIdentHost(simpleAccess);
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            return relevantAccess ? m_FqnStrategy.ComputeDisplayOfNamedSimpleAccess(simpleAccess) : m_LegacyStrategy.ComputeDisplayOfNamedSimpleAccess(simpleAccess);
        }

        public string ComputeDisplayOfAddress(IAddress address)
        {
            var callerNamespace = GetNamespaceOfIdentHost(address);
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            return relevantAccess ? m_FqnStrategy.ComputeDisplayOfAddress(address) : m_LegacyStrategy.ComputeDisplayOfAddress(address);
        }

        public string ComputeDisplayOfTypeOperand(ITypeOperand typeOperand)
        {
            var callerNamespace = GetNamespaceOfIdentHost(typeOperand);
            // Only operands implementing ITypeOperandPrivate can report a namespace; any other
            // ITypeOperand counts as having none.
            var isTypeWithNamespace = typeOperand is ITypeOperandPrivate tOperand && tOperand.HasNamespace;

            // Goes to m_FqnStrategy if either the operand or its host has a namespace;
            // m_LegacyStrategy runs only when both lack one.
            return isTypeWithNamespace || !string.IsNullOrEmpty(callerNamespace) ? m_FqnStrategy.ComputeDisplayOfTypeOperand(typeOperand) : m_LegacyStrategy.ComputeDisplayOfTypeOperand(typeOperand);
        }

        public string ComputeDisplayOfIdent(IIdent ident)
        {
            var callerNamespace = GetNamespaceOfIdentHost(ident);
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            return relevantAccess ? m_FqnStrategy.ComputeDisplayOfIdent(ident) : m_LegacyStrategy.ComputeDisplayOfIdent(ident);
        }

        public string ComputeDisplayOfFirstAccessObject(string name, OperandScope scope, bool containsNamespace, string namespaceOfCaller)
        {
            // Here the caller namespace arrives as a parameter instead of being read from a host,
            // and a namespace inside the name also counts.
            var relevantAccess = containsNamespace || !string.IsNullOrEmpty(namespaceOfCaller);

            return relevantAccess ? m_FqnStrategy.ComputeDisplayOfFirstAccessObject(name, scope, containsNamespace, namespaceOfCaller)
                : m_LegacyStrategy.ComputeDisplayOfFirstAccessObject(name, scope, false, namespaceOfCaller);
        }

        public string ComputeDisplayOfNamedValue(INamedValueIdent namedValue)
        {
            // There is no namespace check: named values always use m_FqnStrategy, whatever the
            // caller's namespace.
            return m_FqnStrategy.ComputeDisplayOfNamedValue(namedValue);
        }

        public string ComputeDisplayOfNamedValueType(INamedValueTypeIdent namedValueTypeIdent)
        {
            // Named value types are likewise always rendered by m_FqnStrategy.
            return m_FqnStrategy.ComputeDisplayOfNamedValueType(namedValueTypeIdent);
        }

        /// <summary>
        /// Returns true when either argument is non-null and non-empty; since every caller here
        /// passes an empty callee, this reduces to a test on the caller namespace.
        /// </summary>
        private bool IsNamespaceRelevantAccess(string namespaceOfCaller, string namespaceOfCallee)
        {
            return !string.IsNullOrEmpty(namespaceOfCaller) || !string.IsNullOrEmpty(namespaceOfCallee);
        }
    }
}
