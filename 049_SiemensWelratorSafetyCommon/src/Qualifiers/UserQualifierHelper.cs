/*
 * Turns the qualifier parts made by an IUserInterfaceQualifierIdentifierFactory into dotted text.
 * The injected factory builds the parts, and the nested UserQualifiersConvert renders each part
 * and joins them with ".". The first part gets a "#" prefix when its type is Identifier. A part is
 * wrapped in double quotes when it is a UDT name, a label or not a plain identifier, and its array
 * access text follows it. Tags and constants are never quoted.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Common.Qualifiers
{
    /// <summary>
    /// Helper to create qualifying identifier for <see cref="IUserInterfaceCodedTree"/>
    /// </summary>
    internal class UserQualifierHelper : IUserQualifierHelper
    {
        private readonly IUserInterfaceQualifierIdentifierFactory m_IdentifierFactory;
        private readonly IQualifiersConvert m_QualifiersConvert = new UserQualifiersConvert();
        public UserQualifierHelper(IUserInterfaceQualifierIdentifierFactory identifierFactory)
        {
            this.m_IdentifierFactory = identifierFactory;
        }

        public string CreateFullyQualifiedIdentifier(IInterfaceMember dataMember, bool isReference = false)
        {
            return m_QualifiersConvert.Convert(m_IdentifierFactory.CreateFullyQualifiedIdentifier(dataMember, isReference));
        }

        public string CreateQualifierFor(IOfflineBlockBase block)
        {
            // The single block part is wrapped in a one-element sequence so it takes the same
            // Convert path; with UserQualifierIdentifierFactory its type is UdtName, so a block
            // named Main renders as "Main" in quotes.
            return m_QualifiersConvert.Convert(
                Enumerate(m_IdentifierFactory.CreateQualifierFor(block)));      
        }

        private IEnumerable<IQualifierIdentifier> Enumerate(params IQualifierIdentifier[] quals)
        {
            return quals;
        }

        internal class UserQualifiersConvert : IQualifiersConvert
        {
            static readonly System.Text.RegularExpressions.Regex s_SimpleIdentifierRegex =
                new System.Text.RegularExpressions.Regex("^[a-zA-Z_][a-zA-Z0-9_]*$", System.Text.RegularExpressions.RegexOptions.Compiled);

            public string Convert(IEnumerable<IQualifierIdentifier> qualifiers)
            {
                if (qualifiers == null)
                {
                    throw new System.ArgumentNullException(nameof(qualifiers));
                }

                // This Select overload passes each part's position, which is how ConvertQualifier
                // knows which part is first; a null part throws ArgumentNullException during the
                // join.
                return string.Join(".", qualifiers.Select<IQualifierIdentifier, string>(ConvertQualifier));
            }

            private string ConvertQualifier(IQualifierIdentifier qualifier, int index)
            {
                if (qualifier == null)
                {
                    throw new System.ArgumentNullException(nameof(qualifier));
                }

                // With no block prefix, as for a member of a non-data block, the first part is the
                // plain member, so Speed.X renders as #Speed.X; after a data block prefix the
                // first part is UdtName and gets no "#".
                bool onlyDb = index == 0 && qualifier.Type == QualifierType.Identifier;

                // The pattern accepts a letter or underscore followed by letters, digits or
                // underscores, so names such as "my var" or "1a" are quoted.
                bool needsQuoting = qualifier.Type == QualifierType.UdtName ||
                    qualifier.Type == QualifierType.Label ||
                    !s_SimpleIdentifierRegex.IsMatch(qualifier.Identifier);

                // Tag and Constant override quoting, so a tag whose name contains a space still
                // renders unquoted.
                bool needsChangingQuoting = qualifier.Type == QualifierType.Tag ||
                    qualifier.Type == QualifierType.Constant;

                // Example: an Identifier part "Values" with array access "[3]" at position 1
                // renders as Values[3].
                return (onlyDb ? "#" : "")
                    + (needsQuoting && !needsChangingQuoting ? "\"" : "")
                    + qualifier.Identifier
                    + (needsQuoting && !needsChangingQuoting ? "\"" : "")
                    + qualifier.ArrayAccess;
            }
        }
    }
}
