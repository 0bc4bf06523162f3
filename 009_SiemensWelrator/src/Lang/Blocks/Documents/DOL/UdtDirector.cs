/*
 * Builds the text of a UDT source file as a TYPE … END_TYPE block, enclosed by the namespace start
 * and end that NamespaceBuilder writes. The constructor takes the attribute and member builders
 * from the factory and loads the keyword provider. ConstructFileContent then writes, in order:
 * TYPE, the attribute text, the quoted entity name with STRUCT, the member text, and the closing
 * keywords. Both builders get the same resource document content, so anything they record there
 * ends up in one object, which the document provider later reads for the resource file.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Text;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Manages the task of constructing UDT file content using its helper classes.
    /// </summary>
    internal class UdtDirector : IDirector
    {
        private readonly NamespaceBuilder m_NamespaceBuilder;
        private readonly IContentBuilder m_AttributeContentBuilder;
        private readonly IContentBuilder m_MemberContentBuilder;
        private readonly IIECPLObject m_BusinessLogicObject;
        private readonly Lang.Blocks.Documents.DOLInternal.IResourceDocumentContent m_ResourceDocumentContent;

        /// <summary>
        /// Restricted symbol provider.
        /// </summary>
        private readonly IRestrictedSymbolsDataProvider m_RestrictedSymbolsDataProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="UdtDirector"/> class.
        /// </summary>
        /// <param name="udtDocumentFactory">Factory object providing builder reference as per object type.</param>
        /// <param name="businessLogicObject">Represents businessLogicObject containing udt.</param>
        /// <param name="resourceDocumentContent">Indicates node containing resource content.</param>
        public UdtDirector(IDocumentFactory udtDocumentFactory, IIECPLObject businessLogicObject, Lang.Blocks.Documents.DOLInternal.IResourceDocumentContent resourceDocumentContent)
        {
            m_BusinessLogicObject = businessLogicObject;
            m_ResourceDocumentContent = resourceDocumentContent;
            m_NamespaceBuilder = new NamespaceBuilder(businessLogicObject);
            // Both builders are created once here and reused by every ConstructFileContent call.
            m_AttributeContentBuilder = udtDocumentFactory.GetAttributeContentBuilder(m_BusinessLogicObject);
            m_MemberContentBuilder = udtDocumentFactory.GetInterfaceBuilder(m_BusinessLogicObject);

            // Loaded by name through the working context's DLC manager; the as-cast leaves the
            // field null if the loaded object is not an IRestrictedSymbolsDataProvider.
            m_RestrictedSymbolsDataProvider = businessLogicObject.CoreObject.GetWorkingContext().DlcManager.Load(
                    "Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc")
                    as IRestrictedSymbolsDataProvider;
        }

        /// <summary>
        /// Builds the content via the passed argument.
        /// </summary>
        /// <param name="udtContentBuilder">IContentBuilder instance.</param>
        /// <returns>Returns prepared content.</returns>
        internal string BuildContent(IContentBuilder udtContentBuilder)
        {
            // Every builder receives the same resource content object given to the constructor, so
            // the attribute and member passes write into one shared store.
            return udtContentBuilder.PrepareContent(m_ResourceDocumentContent);
        }

        /// <summary>
        /// Constructs the UDT file content using helper classes.
        /// </summary>
        /// <returns>UDT file content as a string.</returns>
        public string ConstructFileContent()
        {
            StringBuilder udtContent = new StringBuilder();
            // WriteStart comes before TYPE and WriteEnd after END_TYPE, so the namespace wrapping
            // encloses the whole type.
            m_NamespaceBuilder.WriteStart(udtContent);
            string entityName = m_NamespaceBuilder.EntityName;

            // Both branches write the same sequence; inside a namespace every line sits one indent
            // level deeper, e.g. the name line gets two Indent calls instead of one.
            if (!m_NamespaceBuilder.IsNamespaceEmpty)
            {
                AttributeOrder.Indent(udtContent, 1);
                udtContent.AppendLine("TYPE");
                // UdtAttributeBuilder makes the same namespace check and sorts its attributes at
                // depth 2 inside a namespace, else 1, so they line up with this layout.
                string attributeContent = BuildContent(m_AttributeContentBuilder);
                udtContent.Append(attributeContent);
                AttributeOrder.Indent(udtContent, 1);
                AttributeOrder.Indent(udtContent, 1);
                udtContent.Append(CreateQuotedName(entityName));
                udtContent.Append(" : ");
                udtContent.AppendLine("STRUCT");
                // Member lines come from the interface builder, which passes depth 3 inside a
                // namespace and 2 otherwise.
                string memberContent = BuildContent(m_MemberContentBuilder);
                udtContent.Append(memberContent);
                AttributeOrder.Indent(udtContent, 1);
                AttributeOrder.Indent(udtContent, 1);
                udtContent.Append("END_STRUCT");
                // END_STRUCT is closed with a semicolon, while END_TYPE is written without one.
                udtContent.AppendLine(";");

                AttributeOrder.Indent(udtContent, 1);
                udtContent.AppendLine("END_TYPE");
            }
            else
            {
                udtContent.AppendLine("TYPE");
                string attributeContent = BuildContent(m_AttributeContentBuilder);
                udtContent.Append(attributeContent);
                AttributeOrder.Indent(udtContent, 1);
                udtContent.Append(CreateQuotedName(entityName));
                udtContent.Append(" : ");
                udtContent.AppendLine("STRUCT");
                string memberContent = BuildContent(m_MemberContentBuilder);
                udtContent.Append(memberContent);
                AttributeOrder.Indent(udtContent, 1);
                udtContent.Append("END_STRUCT");
                udtContent.AppendLine(";");
                udtContent.AppendLine("END_TYPE");
            }

            m_NamespaceBuilder.WriteEnd(udtContent);
            return udtContent.ToString();
        }

        /// <summary>
        /// Quotes the entity name with QuoteBlockName when it has a space, a special character as
        /// StringUtils defines it, or is a restricted symbol in the global scope; otherwise returns
        /// it unchanged. For example, "My Type" is quoted, while a plain MyType that matches no
        /// keyword stays as written.
        /// </summary>
        private string CreateQuotedName(string inputName)
        {
            bool isKeyword = m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(inputName, RestrictedSymbolsGlobalScope.Instance);
            if (inputName.Contains(" ") || StringUtils.HasSpecialCharacter(inputName) || isKeyword)
            {
                inputName = TypeDataUtilities.QuoteBlockName(inputName);
            }
            return inputName;
        }
    }
}
