/*
 * Generates a code block's textual export. The block source holds block attributes, the block
 * header with its quoted name, indented interface members, one indented network per compile unit,
 * and the END_ keyword, all wrapped in an optional namespace. The attribute builder, the interface
 * builder and the MlcContentGenerator all receive one shared resource content object. Export
 * builds the block text before it asks the generator for the resource text, so the resource text
 * comes after both builders have been handed that object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.Internal.Interface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Blocks.Documents.Common;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class CodeBlockExporter : ICodeBlockExporter
    {
        #region Const
        protected const string c_OpenBrace = "{";
        protected const string c_CloseBrace = "}";
        #endregion

        #region Fields
        /// <summary>
        /// Shared with MlcContentGenerator and passed to both content builders.
        /// </summary>
        private readonly IResourceDocumentContent m_ResourceDocumentContent;
        private readonly NamespaceBuilder m_NamespaceBuilder;
        private readonly IContentBuilder m_BlockAttributesBuilder;
        private readonly IContentBuilder m_InterfaceBuilder;
        #endregion

        #region Properties
        /// <summary>
        /// Set once, to four spaces, in the constructor.
        /// </summary>
        protected string Indention { get; private set; }

        protected ICodeBlockInternal CodeBlock { get; }

        protected MlcContentGenerator MlcContentGenerator { get; }

        #endregion
        #region Constructors

        public CodeBlockExporter(ICodeBlockInternal codeBlock)
        {
            CodeBlock = codeBlock;
            m_ResourceDocumentContent = new ResourceDocumentContent();
            MlcContentGenerator = new MlcContentGenerator(codeBlock, m_ResourceDocumentContent);
            m_NamespaceBuilder = new NamespaceBuilder(codeBlock);
            // The factory chooses the attribute and interface builders that suit this block.
            IDocumentFactory documentFactory = new DocumentFactory();
            m_BlockAttributesBuilder = documentFactory.GetAttributeContentBuilder(codeBlock);
            m_InterfaceBuilder = documentFactory.GetInterfaceBuilder(codeBlock);
            Indention = DocumentConstants.Indent;
        }
        #endregion

        #region Internal/Protected Methods
        public CodeBlockExportedData Export()
        {
            // The block text is built before the resource text; keep this order if the builders
            // contribute resource entries.
            var blockText = GetBlockSyntacticalText();
            var resourceText = GetResourceText();
            return new CodeBlockExportedData(blockText, resourceText);
        }

        protected string GetBlockSyntacticalText()
        {
            var blockTextBuilder = new StringBuilder(1024);
            m_NamespaceBuilder.WriteStart(blockTextBuilder);
            var blockText = WriteBlockText();
            // The body is indented one more level only when a namespace is written around it. An
            // empty namespace leaves the block unindented.
            if (!m_NamespaceBuilder.IsNamespaceEmpty)
            {
                blockText = StringFormater.AddIndentation(blockText, Indention);
            }
            blockTextBuilder.Append(blockText);
            m_NamespaceBuilder.WriteEnd(blockTextBuilder);
            return blockTextBuilder.ToString();
        }

        private string WriteBlockText()
        {
            var blockTextBuilder = new StringBuilder();
            // The attribute block comes first, ahead of the header line.
            var attributeContent = m_BlockAttributesBuilder.PrepareContent(m_ResourceDocumentContent);
            blockTextBuilder.Append(attributeContent);
            WriteBlockStart(blockTextBuilder);
            // Ends the header line before the members follow.
            blockTextBuilder.AppendLine();
            WriteInterfaceMembers(blockTextBuilder);
            WriteCompileUnits(blockTextBuilder);
            WriteBlockEnd(blockTextBuilder);
            return blockTextBuilder.ToString();
        }

        protected void WriteCompileUnits(StringBuilder blockTextBuilder)
        {
            foreach (var compileUnit in CodeBlock.CompileUnits)
            {
                // Each network is indented on its own and followed by a line break, so networks
                // appear one after another in the order of CompileUnits.
                var network = NetworkBuilderFactory.GetNetworkBuilder(compileUnit).Build();
                network = StringFormater.AddIndentation(network, Indention);
                blockTextBuilder.AppendLine(network);
            }
        }

        private string GetResourceText()
        {
            return MlcContentGenerator.GetMLCResourceContent();
        }

        private void WriteBlockStart(StringBuilder blockTextBuilder)
        {
            blockTextBuilder.Append(GetBlockTypeText());
            blockTextBuilder.Append(DocumentConstants.Space + DocumentConstants.DoubleQuotes + m_NamespaceBuilder.EntityName + DocumentConstants.DoubleQuotes);

            if (CodeBlock.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Function)
            {
                // Functions append their return type from the first entry of the return section.
                // First() throws when that section is empty.
                blockTextBuilder.Append(DocumentConstants.Colon + MemberViewUtils.GetBlockInterfaceSection(CodeBlock, Section.Return).First().TypeName);
            }
        }

        private void WriteBlockEnd(StringBuilder blockTextBuilder)
        {
            var endSectionPrefix = string.Empty;
            // With the empty prefix, this writes, for example, "END_ORGANIZATION_BLOCK" followed
            // by a newline.
            blockTextBuilder.Append(endSectionPrefix + "END_");
            blockTextBuilder.AppendLine(GetBlockTypeText());
        }

        private void WriteInterfaceMembers(StringBuilder blockTextBuilder)
        {
            var content = m_InterfaceBuilder.PrepareContent(m_ResourceDocumentContent);
            content = StringFormater.AddIndentation(content, Indention);
            blockTextBuilder.Append(content);
            // The emptiness check runs after indentation; a blank line separates the interface
            // from the networks only when interface text exists.
            if (content.IsNotNullOrEmpty())
            {
                blockTextBuilder.AppendLine();
            }
        }

        private string GetBlockTypeText()
        {
            // Used for both the opening and the closing keyword. FunctionBlock and
            // TechnologyObject share FUNCTION_BLOCK, and Function and SubInterface share FUNCTION.
            // Any other block class throws BlockLogicException.
            switch (CodeBlock.Blocktype)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB:
                    {
                        return "ORGANIZATION_BLOCK";
                    }
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.TechnologyObject:
				{
					return "FUNCTION_BLOCK";
				}
				case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Function:
				case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SubInterface: //subinterface blocktype used only for header file
				{
					return "FUNCTION";
				}
				default:
					{
						throw new BlockLogicException("Blocktype not handled.");
					}
			}
		}

		#endregion
	}
}
