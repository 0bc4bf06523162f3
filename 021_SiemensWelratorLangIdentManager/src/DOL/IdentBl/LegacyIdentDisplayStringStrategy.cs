/*
 * Produces the legacy text forms of idents, constants, accesses, addresses, type operands and
 * named values. Most names are passed to the legacy display-string provider with empty namespace
 * arguments, while named value types are split into namespace and entity parts and rendered by the
 * fully qualified provider. Quoting depends on special characters and on operand scope: Local
 * operands are always quoted, LocalDB operands get a '#' prefix, and other names stay bare unless
 * they contain special characters.
 */
using System;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class LegacyIdentDisplayStringStrategy : IdentDisplayStringStrategyBase, IIdentDisplayStringStrategy
    {
        private readonly IDisplayStringProvider m_LegacyDisplayStringProvider;
        private readonly IDisplayStringProvider m_FullyQualifiedDisplayStringProvider;

        public LegacyIdentDisplayStringStrategy(IDisplayStringProvider legacyDisplayStringProvider,
            IDisplayStringProvider fullyQualifiedDisplayStringProvider)
        {
            m_LegacyDisplayStringProvider = legacyDisplayStringProvider ??
                                            throw new ArgumentNullException("legacyDisplayStringProvider");
            m_FullyQualifiedDisplayStringProvider = fullyQualifiedDisplayStringProvider ??
                                                    throw new ArgumentNullException("fullyQualifiedDisplayStringProvider");
        }


        public string ComputeDisplayOfNamedConstant(IConstant constant)
        {
            // Named constants must carry a name; an unnamed one is rejected with ArgumentException
            // rather than displayed as empty text.
            if (string.IsNullOrEmpty(constant.Name))
            {
                throw new ArgumentException(@"LocalConstants and GlobalConstants must have a name which is not null or empty",
                    "constant");
            }

            // Symbolic constants are wrapped in double quotes even without special characters; for
            // example a symbolic constant Max shows as "Max" in quotes, a non-symbolic one as Max.
            return constant.IsSymbolic ? string.Format(@"""{0}""", constant.Name) : constant.Name;
        }

        public string ComputeDisplayOfNamedSimpleAccess(ISimpleAccess simpleAccess)
        {
            // The name is rendered with no namespace, then DisplayStringUtilities inserts the
            // simple-access and access modifiers into that text.
            return DisplayStringUtilities.InsertModifier(
                m_LegacyDisplayStringProvider.ComputeDisplayOfNamespaceEntity("", "", simpleAccess.Name),
                simpleAccess.SimAccModifier, simpleAccess.AccessModifier);
        }

        public string ComputeDisplayOfAddress(IAddress address)
        {
            // Addresses are always prefixed with "P#" in front of the name as the legacy provider
            // renders it.
            return "P#" + m_LegacyDisplayStringProvider.ComputeDisplayOfNamespaceEntity("", "", address.Name);
        }

        public string ComputeDisplayOfTypeOperand(ITypeOperand typeOperand)
        {
            // Only FB, FC, DB and OB blocks go through the legacy provider; any other type operand
            // is quoted only when its name has a special character.
            if (typeOperand is IFBBlock || typeOperand is IFCBlock || typeOperand is IDBBlock || typeOperand is IOBBlock)
            {
                return m_LegacyDisplayStringProvider.ComputeDisplayOfNamespaceEntity("", "", typeOperand.Name);
            }

            return QuoteNameForSpecialCharacters(typeOperand.Name);
        }

        public string ComputeDisplayOfIdent(IIdent ident)
        {
            // A name without special characters outside Local scope is returned as is; Local
            // idents and names with special characters go through the legacy provider.
            if (!ident.Name.HasSpecialCharacter() && ident.Scope != OperandScope.Local)
            {
                return ident.Name;
            }
            else
            {
               return m_LegacyDisplayStringProvider.ComputeDisplayOfNamespaceEntity("", "", ident.Name);
            }
        }
        

        public string ComputeDisplayOfFirstAccessObject(string name, OperandScope scope, bool containsNamespace,
            string namespaceOfCaller)
        {
            var displayAccessObject = new StringBuilder();
            // Local scope forces quoting even for a plain name; a LocalDB name with special
            // characters gets both the '#' prefix and quotes.
            if (name.HasSpecialCharacter() || scope == OperandScope.Local)
            {
                if (scope == OperandScope.LocalDB)
                {
                    displayAccessObject.Append("#");
                }

                displayAccessObject.Append(QuoteName(name));
            }
            else if (scope == OperandScope.Variable)
            {
                // In .NET regex replacement syntax "$$$&" inserts a literal '$' before each
                // matched text, so matches in a Variable name are escaped with '$' rather than
                // quoted.
                displayAccessObject.Append(StringUtils.SpecialCharacterDetector.Replace(name, "$$$&"));
            }
            else if (scope == OperandScope.LocalDB)
            {
                // A plain LocalDB name gets the '#' prefix without quotes.
                displayAccessObject.Append("#");
                displayAccessObject.Append(name);
            }
            else
            {
                displayAccessObject.Append(name);
            }

            return displayAccessObject.ToString();
        }

        public string ComputeDisplayOfNamedValue(INamedValueIdent namedValue)
        {
            // The named value shows as the type's display, '#', then the value's own name.
            var namedValueType = ComputeDisplayOfNamedValueType(namedValue.NamedValueTypeName);

            return ComputeDisplayOfNamedValueWithFormat(namedValueType, namedValue.Name);
        }

        public string ComputeDisplayOfNamedValueType(INamedValueTypeIdent namedValueTypeIdent)
        {
            return this.ComputeDisplayOfNamedValueType(namedValueTypeIdent.Name);
        }

        private string ComputeDisplayOfNamedValueType(string namedValueTypeName)
        {
            string namespaceOfNamedValueType, nameComponents;
            // The stored type name is split into its namespace and entity parts, which are then
            // handed to the fully qualified provider.
            NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(namedValueTypeName,
                out namespaceOfNamedValueType,
                out nameComponents);

            return m_FullyQualifiedDisplayStringProvider.ComputeDisplayOfNamespaceEntity("", nameComponents,
                namespaceOfNamedValueType);
        }
    }
}
