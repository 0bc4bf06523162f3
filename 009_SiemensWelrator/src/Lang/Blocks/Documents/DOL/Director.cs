/*
 * Assembles the full declaration text for one UDT-style block: optional NAMESPACE wrapper, TYPE
 * header, attribute block, quoted type name with STRUCT, member declarations, then the closing
 * keywords. The attribute and member builders come from the document factory and both receive the
 * same resource document content, so building the text also fills the resource parts used later.
 * Names are quoted when they contain spaces, special characters or restricted symbols; namespace
 * parts are checked one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.PlcLanguages;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// The Director uses the IContentBuilder Interface to get the builders
    /// </summary>
    internal class Director : IDirector
    {
        /// <summary>
        /// Recreated on every ConstructFileContent call, so each call returns only its own text.
        /// </summary>
        private StringBuilder m_StringBuilder;
        private readonly IContentBuilder m_AttributeContentBuilder;
        private readonly IContentBuilder m_MemberContentBuilder;
        private readonly IIECPLObject m_BusinessLogicObject;
        private readonly IResourceDocumentContent m_ResourceDocumentContent;
        private readonly IAttributeOrder m_AttributeOrder;
        private readonly IRestrictedSymbolsDataProvider m_RestrictedSymbolsDataProvider;
        /// <summary>
        /// Escape pattern applied to names made only of escape characters.
        /// </summary>
        private const string m_EscapePattern = "$$$&";

        /// <summary>
        /// The restricted-symbol provider is loaded from the working context by name, and both
        /// quoting helpers rely on it.
        /// </summary>
        public Director(IDocumentFactory udtDocumentFactory, IIECPLObject businessLogicObject, IResourceDocumentContent resourceDocumentContent)
        {
            m_BusinessLogicObject = businessLogicObject;
            m_ResourceDocumentContent = resourceDocumentContent;
            m_AttributeContentBuilder = udtDocumentFactory.GetAttributeContentBuilder(m_BusinessLogicObject);
            m_MemberContentBuilder = udtDocumentFactory.GetMemberContentBuilder(m_BusinessLogicObject);
            m_AttributeOrder = udtDocumentFactory.AttributeOrder;
            m_RestrictedSymbolsDataProvider = m_BusinessLogicObject.CoreObject.GetWorkingContext().DlcManager.Load("Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc") as IRestrictedSymbolsDataProvider;
        }
        /// <summary>
        /// Sets only the business object; the builders, attribute order, resource content and
        /// symbol provider stay unset.
        /// </summary>
        public Director(IIECPLObject businessLogicObject)
        {
            m_BusinessLogicObject = businessLogicObject;
        }
        /// <summary>
        /// Forwards to the builder with the resource content given at construction, so every
        /// builder writes into the same resource parts.
        /// </summary>
        internal string BuildContent(IContentBuilder udtContentBuilder)
        {
            return udtContentBuilder.PrepareContent(m_ResourceDocumentContent);
        }

        public string ConstructFileContent()
        {
            m_StringBuilder = new StringBuilder();
            SpecialIdentCharacter siChar = new SpecialIdentCharacter();
            string symbolicname = m_BusinessLogicObject.Name;
            // In case a block name contains no real symbol and only escaping 
            // or random patterns, we use a platform level escaping
            if (symbolicname.Trim('$') == string.Empty)
            {
                symbolicname = StringUtils.SpecialCharacterDetector.Replace(symbolicname, m_EscapePattern);
            }

            // When a namespace entity exists, its entity name replaces the symbolic name. This
            // happens even when the namespace string is empty, and it discards the escaping above.
            INamespaceEntity namespaceEntity = m_BusinessLogicObject.GetService<INamespaceEntity>();
            if (namespaceEntity != null)
            {
                if (!string.IsNullOrEmpty(namespaceEntity.Namespace))
                {
                    m_StringBuilder.Append("NAMESPACE");
                    m_StringBuilder.Append(" ");
                    m_StringBuilder.AppendLine(CreateQuotedNameForKeyword(namespaceEntity.Namespace));
                }

                symbolicname = namespaceEntity.EntityName;
            }
            // Resulting layout: NAMESPACE line, indented TYPE, attribute text, name : STRUCT,
            // member text, END_STRUCT;, END_TYPE, END_NAMESPACE.
            m_AttributeOrder.Indent(m_StringBuilder, 1);
            m_StringBuilder.AppendLine("TYPE");
            // Attributes must be built before members. Both calls add parts to the shared resource
            // content, and the attribute text precedes the type line in the output.
            string attributeContent = BuildContent(m_AttributeContentBuilder);
            m_StringBuilder.Append(attributeContent);
            m_AttributeOrder.Indent(m_StringBuilder, 1);
            m_AttributeOrder.Indent(m_StringBuilder, 1);
            m_StringBuilder.Append(CreateQuotedName(symbolicname));
            m_StringBuilder.Append(" : ");
            m_StringBuilder.AppendLine("STRUCT");
            string memberContent = BuildContent(m_MemberContentBuilder);
            m_StringBuilder.Append(memberContent);
            m_AttributeOrder.Indent(m_StringBuilder, 1);
            m_AttributeOrder.Indent(m_StringBuilder, 1);
            m_StringBuilder.Append("END_STRUCT");
            m_StringBuilder.AppendLine(";");
            m_AttributeOrder.Indent(m_StringBuilder, 1);
            m_StringBuilder.AppendLine("END_TYPE");

            // Same condition as the opening NAMESPACE line, so the open and close always pair.
            if ((namespaceEntity != null) && (!string.IsNullOrEmpty(namespaceEntity.Namespace)))
            {
                m_StringBuilder.AppendLine("END_NAMESPACE");
            }

            return m_StringBuilder.ToString();
        }
        /// <summary>
        /// Quotes the given type name where needed
        /// </summary>
        private string CreateQuotedName(string inputName)
        {
            // The parser utilities are fetched only to confirm the service exists; if it is
            // missing, the export fails with an exception before any quoting.
            IParserUtilities parserUtilities = m_BusinessLogicObject.PLC.Services.Get<IParserUtilities>();
            if (parserUtilities == null)
            {
                throw new BusinesslogicException("Failed to retrieve ParserUtilities DLC");
            }
            bool containsRestrictedSymbols = m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(inputName, RestrictedSymbolsGlobalScope.Instance);

            // Any one of the three conditions is enough. "My Type" is quoted for its space, and a
            // name equal to a restricted symbol is quoted even when it has only plain characters.
            if (((inputName.Contains(' ')) || (inputName.HasSpecialCharacter())) || containsRestrictedSymbols)
            {
                inputName = inputName.QuoteBlockName();
            }

            return inputName;
        }

        private string CreateQuotedNameForKeyword(string inputName)
        {
            IParserUtilities parserUtilities = m_BusinessLogicObject.PLC.Services.Get<IParserUtilities>();
            if (parserUtilities == null)
            {
                throw new BusinesslogicException("Failed to retrieve ParserUtilities DLC");
            }

            // For a dotted namespace such as "A.TYPE.B", only the parts that are restricted
            // symbols are quoted, and the parts are joined back with dots. Spaces and special
            // characters are not checked here.
            var splitNamespace = NamespaceUtilities.SplitNamespaceToParts(inputName);
            if (splitNamespace.Count() > 1)
            {
                List<string> results = new List<string>();
                foreach (string name in splitNamespace)
                {
                    if (m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(name, RestrictedSymbolsGlobalScope.Instance))
                    {
                        results.Add(name.QuoteBlockName());
                    }
                    else
                    {
                        results.Add(name);
                    }
                }
                inputName = string.Join(".", results);
            }
            else if (m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(inputName, RestrictedSymbolsGlobalScope.Instance))
            {
                inputName = inputName.QuoteBlockName();
            }

            return inputName;
        }
    }
}
