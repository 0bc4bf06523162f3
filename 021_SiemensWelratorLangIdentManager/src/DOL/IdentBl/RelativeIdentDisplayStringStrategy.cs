/*
 * Builds display strings for constants, symbols, addresses, type operands, idents, named values
 * and named value types, each rendered relative to the namespace of the ident's host (the caller).
 * Every public method first gets that host namespace through the inherited GetNamespaceOfIdentHost
 * and then, in most cases, hands it to the IDisplayStringProvider together with the entity's own
 * namespace and name. Plain names go in with an empty entity namespace, while fully qualified
 * names are first split by the private helper at the end. Idents outside the local block scope
 * mostly skip the provider and are only quoted for special characters.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Richtet den Displaystring relativ zum Namespace des Aufrufers aus
    /// </summary>
    internal class RelativeIdentDisplayStringStrategy : IdentDisplayStringStrategyBase, IIdentDisplayStringStrategy
    {
        private readonly IDisplayStringProvider m_DisplayStringProvider;

        public RelativeIdentDisplayStringStrategy(IDisplayStringProvider displayStringProvider)
        {
            // A null provider is rejected here, so every later call can use the field without a
            // null check.
            m_DisplayStringProvider = displayStringProvider ?? throw new ArgumentNullException("displayStringProvider");
        }

        public string ComputeDisplayOfNamedConstant(IConstant constant)
        {
            // A null constant fails with a NullReferenceException here, before the name check can
            // raise the ArgumentException.
            if (string.IsNullOrEmpty(constant.Name))
            {
                throw new ArgumentException("LocalConstants and GlobalConstants must have a name which is not null or empty", "constant");
            }

            var namespaceOfIdentHost = GetNamespaceOfIdentHost(constant);
            // The empty second argument tells the provider that the name itself carries no
            // namespace, so only the host namespace affects the result.
            var displayOfNamedConstant = m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(namespaceOfIdentHost, string.Empty, constant.Name);
            return displayOfNamedConstant;
        }

        public string ComputeDisplayOfNamedSimpleAccess(ISimpleAccess simpleAccess)
        {
            var namespaceOfIdentHost = GetNamespaceOfIdentHost(simpleAccess);
            var displayOfSymbol = m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(namespaceOfIdentHost, string.Empty, simpleAccess.Name);
            // Modifiers are added after the namespace-relative rendering, so they wrap the already
            // shortened symbol text.
            return DisplayStringUtilities.InsertModifier(displayOfSymbol, simpleAccess.SimAccModifier, simpleAccess.AccessModifier);
        }

        public string ComputeDisplayOfAddress(IAddress address)
        {
            var namespaceOfIdentHost = GetNamespaceOfIdentHost(address);
            var displayOfAddress = m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(namespaceOfIdentHost, string.Empty, address.Name);
            return displayOfAddress;
        }

        public string ComputeDisplayOfTypeOperand(ITypeOperand typeOperand)
        {
            var namespaceOfIdentHost = GetNamespaceOfIdentHost(typeOperand);
            var typeOperandPrivate = typeOperand as ITypeOperandPrivate;
            // A null from the "as" cast stays null through this cast, but an ITypeOperandPrivate
            // that does not also implement ITypeOperandInternal throws an InvalidCastException.
            var typeOperandInternal = (ITypeOperandInternal)typeOperandPrivate;
            // Only type operands whose name includes a namespace are split into namespace and
            // entity name; all others, including non-internal operands, are passed through as
            // plain names.
            if (typeOperandInternal != null && typeOperandInternal.HasNamespace)
            {
                return ComputeDisplayOfGlobalScopeIdentWithNamespaceRelative(namespaceOfIdentHost, typeOperand.Name);
            }
            else
            {
                return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(namespaceOfIdentHost, string.Empty, typeOperand.Name);
            }
        }

        public string ComputeDisplayOfIdent(IIdent ident)
        {
            var namespaceOfIdentHost = GetNamespaceOfIdentHost(ident);
            // Only local block idents are rendered relative to the host namespace; every other
            // scope falls through to plain quoting.
            if (ident.Scope == OperandScope.LocalBlock)
            {
                return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(namespaceOfIdentHost, string.Empty, ident.Name);
            }
            else
            {
                return QuoteNameForSpecialCharacters(ident.Name);
            }
        }

        /// <summary>
        /// Unlike the ident-based methods, the caller supplies the namespace and the scope
        /// directly, so no ident host is looked up here.
        /// </summary>
        public string ComputeDisplayOfFirstAccessObject(string name, OperandScope scope, bool containsNamespace, string namespaceOfCaller)
        {
            switch (scope)
            {
                case OperandScope.LocalBlock:
                    if (containsNamespace)
                    {
                        return ComputeDisplayOfGlobalScopeIdentWithNamespaceRelative(namespaceOfCaller, name);
                    }

                    return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(namespaceOfCaller, string.Empty, name);

                case OperandScope.Local:
                    // Local operands get a "#" prefix in front of the quoted name; for example, a
                    // name x is shown as "#" followed by whatever quoting returns for x.
                    return "#" + QuoteNameForSpecialCharacters(name);
                case OperandScope.IoPlane:
                    return StringUtils.HasSpecialCharacter(name)
                               ? QuoteNameForSpecialCharacters(name)
                               : StringUtils.SpecialCharacterDetector.Replace(name, "$$$&");
                default:
                    return QuoteNameForSpecialCharacters(name);
            }
        }

        public string ComputeDisplayOfNamedValue(INamedValueIdent namedValue)
        {
            var namespaceOfIdentHost = GetNamespaceOfIdentHost(namedValue);
            // The type part of a named value is only namespace-relative for local block scope;
            // otherwise the stored type name is used as it stands before formatting.
            var namedValueTypeName = namedValue.Scope == OperandScope.LocalBlock
                ? ComputeDisplayOfGlobalScopeIdentWithNamespaceRelative(namespaceOfIdentHost, namedValue.NamedValueTypeName)
                : namedValue.NamedValueTypeName;

            return ComputeDisplayOfNamedValueWithFormat(namedValueTypeName, namedValue.Name);
        }

        public string ComputeDisplayOfNamedValueType(INamedValueTypeIdent namedValueTypeIdent)
        {
            var namespaceOfIdentHost = GetNamespaceOfIdentHost(namedValueTypeIdent);
            return ComputeDisplayOfGlobalScopeIdentWithNamespaceRelative(namespaceOfIdentHost, namedValueTypeIdent.Name);
        }

        /// <summary>
        /// Splits the fully qualified name into entity name and namespace, then lets the provider
        /// shorten it against the caller's namespace instead of using an empty entity namespace.
        /// </summary>
        private string ComputeDisplayOfGlobalScopeIdentWithNamespaceRelative(string namespaceOfCaller, string fqn)
        {
            string entityName;
            string namespace_;
            NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(fqn, out entityName, out namespace_);

            return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(namespaceOfCaller, namespace_, entityName);
        }
    }
}
