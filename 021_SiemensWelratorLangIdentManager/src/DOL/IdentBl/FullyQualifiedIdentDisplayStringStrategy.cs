/*
 * Produces fully qualified display text for each identifier kind by delegating to the injected
 * provider's ComputeDisplayOfNamespaceEntity, always with an empty first argument. Names that
 * embed a namespace are first split by NamespaceUtilities into entity name and namespace, and the
 * two parts are passed separately. Other names go in whole with an empty namespace. Non-global
 * idents and non-global first access objects bypass the provider and are quoted through the base
 * class, with local symbols prefixed by "#". The only state is the provider, which the constructor
 * checks for null.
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
    internal class FullyQualifiedIdentDisplayStringStrategy : IdentDisplayStringStrategyBase, IIdentDisplayStringStrategy
    {
        private readonly IDisplayStringProvider m_DisplayStringProvider;

        public FullyQualifiedIdentDisplayStringStrategy(IDisplayStringProvider displayStringProvider)
        {
            m_DisplayStringProvider = displayStringProvider ?? throw new ArgumentNullException(nameof(displayStringProvider));
        }

        public string ComputeDisplayOfNamedConstant(IConstant constant)
        {
            // Constants are validated here: a null or empty name throws before the provider is
            // called.
            if (string.IsNullOrEmpty(constant.Name))
            {
                throw new ArgumentException("LocalConstants and GlobalConstants must have a name which is not null or empty", nameof(constant));
            }

            return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(string.Empty, string.Empty, constant.Name);
        }

        public string ComputeDisplayOfNamedSimpleAccess(ISimpleAccess simpleAccess)
        {
            var bareSymbol = m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(string.Empty, string.Empty, simpleAccess.Name);
            // The modifiers are applied after the bare symbol is built, so the provider never sees
            // them.
            return DisplayStringUtilities.InsertModifier(bareSymbol, simpleAccess.SimAccModifier, simpleAccess.AccessModifier);
        }

        public string ComputeDisplayOfAddress(IAddress address)
        {
            var bareSymbol = m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(string.Empty, string.Empty, address.Name);
            return bareSymbol;
        }

        public string ComputeDisplayOfTypeOperand(ITypeOperand typeOperand)
        {
            // Only ITypeOperandPrivate can flag that its name carries a namespace; other type
            // operands are treated as namespace-free.
            if (typeOperand is ITypeOperandPrivate tOperand && tOperand.HasNamespace)
            {
                return ComputeDisplayOfIdentWithNamespace(typeOperand.Name);
            }

            return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(string.Empty, string.Empty, typeOperand.Name);
        }

        public string ComputeDisplayOfIdent(IIdent ident)
        {
            // Only global symbols go through the namespace-aware provider; every other scope is
            // just quoted.
            if (ident.Scope == OperandScope.GlobalSymbol)
            {
                return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(string.Empty, string.Empty, ident.Name);
            }

            return QuoteNameForSpecialCharacters(ident.Name);
        }

        public string ComputeDisplayOfFirstAccessObject(string name, OperandScope scope, bool containsNamespace, string namespaceOfCaller)
        {
            switch (scope)
            {
                case OperandScope.GlobalSymbol:
                    // containsNamespace decides whether the name is split into namespace and
                    // entity or passed whole with an empty namespace.
                    if (containsNamespace)
                    {
                        return ComputeDisplayOfIdentWithNamespace(name);
                    }

                    return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(string.Empty, string.Empty, name);

                case OperandScope.LocalSymbol:
                    // Local symbols get a "#" prefix in front of the quoted name.
                    return "#" + QuoteNameForSpecialCharacters(name);

                case OperandScope.Absolute:
                    // In a .NET regex replacement "$$" is a literal dollar sign and "$&" is the
                    // whole match, so each match of SpecialCharacterDetector gets a "$" in front;
                    // names for which HasSpecialCharacter is true are quoted instead.
                    var bareSymbol = StringUtils.HasSpecialCharacter(name) ? QuoteNameForSpecialCharacters(name) : StringUtils.SpecialCharacterDetector.Replace(name, "$$$&");
                    return bareSymbol;

                default:
                    return QuoteNameForSpecialCharacters(name);
            }
        }

        public string ComputeDisplayOfNamedValue(INamedValueIdent namedValue)
        {
            // The named value type name is split into namespace and entity, then combined with the
            // value's own name by the base-class format.
            var nvtDisplay = ComputeDisplayOfIdentWithNamespace(namedValue.NamedValueTypeName);

            return ComputeDisplayOfNamedValueWithFormat(nvtDisplay, namedValue.Name);
        }

        public string ComputeDisplayOfNamedValueType(INamedValueTypeIdent namedValueTypeIdent)
        {
            return ComputeDisplayOfIdentWithNamespace(namedValueTypeIdent.Name);
        }

        /// <summary>
        /// Splits a fully qualified name into entity name and namespace and passes them to the
        /// provider, again with an empty first argument.
        /// </summary>
        private string ComputeDisplayOfIdentWithNamespace(string identName)
        {
            NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(identName, out var name, out var ns);
            return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(string.Empty, ns, name);
        }
    }
}
