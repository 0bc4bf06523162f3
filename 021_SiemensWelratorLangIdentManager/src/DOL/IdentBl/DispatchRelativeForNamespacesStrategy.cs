/*
 * Chooses among three display strategies so that identifiers in a namespace context are shown in
 * relative form where possible. When neither the host nor the ident carries a namespace,
 * m_LegacyStrategy produces the text. Otherwise m_RelativeStrategy runs first, and
 * CheckDisplayForKeywords asks m_RestrictedSymbolsProvider whether the leading dot-separated
 * segment of its result is a restricted symbol. If it is, the relative text is discarded and
 * m_FullyQualifiedStrategy is called instead, so a clash costs two strategy calls. Named values
 * and named value types skip the legacy path and follow their own corrupt-state rules.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class DispatchRelativeForNamespacesStrategy : IdentDisplayStringStrategyBase, IIdentDisplayStringStrategy
    {
        [SuppressMessage("Design", "CA1051:Do not declare visible instance fields", Justification = "Private field")]
        private readonly IIdentDisplayStringStrategy m_LegacyStrategy;
        [SuppressMessage("Design", "CA1051:Do not declare visible instance fields", Justification = "Private field")]
        private readonly IIdentDisplayStringStrategy m_RelativeStrategy;
        [SuppressMessage("Design", "CA1051:Do not declare visible instance fields", Justification = "Private field")]
        private readonly IIdentDisplayStringStrategy m_FullyQualifiedStrategy;
        [SuppressMessage("Design", "CA1051:Do not declare visible instance fields", Justification = "Private field")]
        private readonly IRestrictedSymbolsProvider m_RestrictedSymbolsProvider;

        /// <summary>
        /// None of the four collaborators is null-checked; each must be non-null before the first
        /// call that reaches it.
        /// </summary>
        internal DispatchRelativeForNamespacesStrategy(IIdentDisplayStringStrategy legacyStrategy, IIdentDisplayStringStrategy relativeStrategy, IIdentDisplayStringStrategy fullyQualifiedStrategy,
            IRestrictedSymbolsProvider restrictedSymbolsProvider)
        {
            m_LegacyStrategy = legacyStrategy;
            m_RelativeStrategy = relativeStrategy;
            m_FullyQualifiedStrategy = fullyQualifiedStrategy;
            m_RestrictedSymbolsProvider = restrictedSymbolsProvider;
        }

        public string ComputeDisplayOfNamedConstant(IConstant constant)
        {
            // The name is validated before dispatch, so a nameless constant throws whichever
            // strategy would have been used.
            if (string.IsNullOrEmpty(constant.Name))
            {
                throw new ArgumentException("LocalConstants and GlobalConstants must have a name which is not null or empty", nameof(constant));
            }

            var callerNamespace = GetNamespaceOfIdentHost(constant);
            // The callee namespace is fixed to empty, so only the caller namespace decides between
            // the legacy and the relative path.
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            if (!relevantAccess)
            {
                return m_LegacyStrategy.ComputeDisplayOfNamedConstant(constant);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfNamedConstant(constant);

            // If the relative display is "X.Y" and "X" is restricted, the fully qualified form is
            // returned; if "X" is not restricted, "X.Y" is kept.
            return CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfNamedConstant(constant) : display;
        }

        public string ComputeDisplayOfNamedSimpleAccess(ISimpleAccess simpleAccess)
        {
            var callerNamespace = GetNamespaceOfIdentHost(simpleAccess);
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            if (!relevantAccess)
            {
                return m_LegacyStrategy.ComputeDisplayOfNamedSimpleAccess(simpleAccess);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfNamedSimpleAccess(simpleAccess);

            return CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfNamedSimpleAccess(simpleAccess) : display;
        }

        public string ComputeDisplayOfAddress(IAddress address)
        {
            var callerNamespace = GetNamespaceOfIdentHost(address);
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            if (!relevantAccess)
            {
                return m_LegacyStrategy.ComputeDisplayOfAddress(address);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfAddress(address);

            return CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfAddress(address) : display;
        }

        public string ComputeDisplayOfTypeOperand(ITypeOperand typeOperand)
        {
            var callerNamespace = GetNamespaceOfIdentHost(typeOperand);
            // Only ITypeOperandPrivate can report a namespace; any other type operand counts as
            // namespace-free.
            var isTypeWithNamespace = typeOperand is ITypeOperandPrivate tOperand && tOperand.HasNamespace;

            // The legacy strategy is used only when neither the operand nor its host has a
            // namespace; if either has one, the relative path is taken.
            if (!isTypeWithNamespace && string.IsNullOrEmpty(callerNamespace))
            {
                return m_LegacyStrategy.ComputeDisplayOfTypeOperand(typeOperand);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfTypeOperand(typeOperand);

            return CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfTypeOperand(typeOperand) : display;
        }

        public string ComputeDisplayOfIdent(IIdent ident)
        {
            var callerNamespace = GetNamespaceOfIdentHost(ident);
            var relevantAccess = IsNamespaceRelevantAccess(callerNamespace, string.Empty);

            if (!relevantAccess)
            {
                return m_LegacyStrategy.ComputeDisplayOfIdent(ident);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfIdent(ident);

            return CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfIdent(ident) : display;
        }

        public string ComputeDisplayOfFirstAccessObject(string name, OperandScope scope, bool containsNamespace, string namespaceOfCaller)
        {
            var relevantAccess = containsNamespace || !string.IsNullOrEmpty(namespaceOfCaller);

            if (!relevantAccess)
            {
                // This branch is reached only when containsNamespace is false, so the literal
                // false equals the incoming value.
                return m_LegacyStrategy.ComputeDisplayOfFirstAccessObject(name, scope, false, namespaceOfCaller);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfFirstAccessObject(name, scope, containsNamespace, namespaceOfCaller);

            // On a keyword clash the fully qualified strategy gets the same arguments, including
            // the caller namespace.
            return CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfFirstAccessObject(name, scope, containsNamespace, namespaceOfCaller) : display;
        }

        public string ComputeDisplayOfNamedValue(INamedValueIdent namedValueIdent)
        {
            // Corrupt global named values bypass the relative strategy entirely and go straight to
            // the fully qualified one.
            if (namedValueIdent.Scope == OperandScope.GlobalSymbol && namedValueIdent.IdentState.HasFlag(IdentStates.IsCorrupt))
            {
                return m_FullyQualifiedStrategy.ComputeDisplayOfNamedValue(namedValueIdent);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfNamedValue(namedValueIdent);

            // Only global named values are checked for restricted symbols; the relative display of
            // any other scope is returned unchanged.
            if (namedValueIdent.Scope == OperandScope.GlobalSymbol)
            {
                display = CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfNamedValue(namedValueIdent) : display;
            }

            return display;
        }

        public string ComputeDisplayOfNamedValueType(INamedValueTypeIdent namedValueTypeIdent)
        {
            // Unlike named values, this corrupt check ignores scope: any corrupt named value type
            // is shown fully qualified.
            if (namedValueTypeIdent.IdentState.HasFlag(IdentStates.IsCorrupt))
            {
                return m_FullyQualifiedStrategy.ComputeDisplayOfNamedValueType(namedValueTypeIdent);
            }

            var display = m_RelativeStrategy.ComputeDisplayOfNamedValueType(namedValueTypeIdent);

            return CheckDisplayForKeywords(display) ? m_FullyQualifiedStrategy.ComputeDisplayOfNamedValueType(namedValueTypeIdent) : display;
        }

        private bool IsNamespaceRelevantAccess(string namespaceOfCaller, string namespaceOfCallee)
        {
            return !string.IsNullOrEmpty(namespaceOfCaller) || !string.IsNullOrEmpty(namespaceOfCallee);
        }

        /// <summary>
        /// Returns true only when the display's first dot-separated segment is a restricted symbol,
        /// which makes the caller replace the relative text.
        /// </summary>
        private bool CheckDisplayForKeywords(string display)
        {
            // A null or empty display never triggers the fallback, so an empty relative result is
            // returned as is.
            if (string.IsNullOrEmpty(display))
            {
                return false;
            }

            // Displays starting with "_." are exempt from the restricted-symbol check.
            if (display.StartsWith("_."))
            {
                return false;
            }

            // Split returns the whole string when there is no dot, so "Foo" is checked as "Foo"
            // and "Foo.Bar.Baz" is checked as "Foo".
            var firstPart = display.Split('.')[0];
            return m_RestrictedSymbolsProvider.IsRestrictedSymbol(firstPart);
        }
    }
}
