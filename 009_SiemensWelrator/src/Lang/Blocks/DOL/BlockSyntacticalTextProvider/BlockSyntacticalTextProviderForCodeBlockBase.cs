/*
 * Produces the textual source of a code block inside an ident manager registration and a namespace
 * scope. For blocks in textual view, the header and interface are taken from extracted text.
 * Otherwise they are assembled from the header, attributes, information, comment and interface
 * writers. The body is BEGIN, then each compile unit's text unless the block is know-how
 * protected, then the END_ keyword. If any compile unit is in a language other than LAD or STL,
 * the result is null.
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.TextualInterfaceEditor;
using Siemens.Welrator.Lang.Model.ClassLib;
using Siemens.Welrator.PlcLanguages.BlockLogic.Classes;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    internal class BlockSyntacticalTextProviderForCodeBlockBase : BlockSyntacticalTextProviderForBlock
    {
        private ICodeBlockInternal CodeBlock
        {
            get { return (ICodeBlockInternal) IIECPLObject; }
        }

        private ICompileUnitCollection CompileUnits
        {
            get { return CodeBlock.CompileUnits; }
        }

        public BlockSyntacticalTextProviderForCodeBlockBase(ICodeBlockInternal codeBlock)
            : base(codeBlock)
        {
        }

        public override string SyntacticalText
        {
            get
            {
                ICompileUnitCollection compileUnits = CompileUnits;
                StringBuilder sb = new StringBuilder(1024);
                // The registration uses the mode for the same compile unit, unlike the class-block
                // writer.
                using (IdentManager.Register(IdentManagerRegisterMode.LocalNameScopeWorksOnSameCu))
                {
                    using (WriteNamespace(sb, Namespace))
                    {

                        if (Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView(CodeBlock))
                        {
                            string syntaxtext = BlockWorkingContext.DlcResolver.Get<IExtractSyntacticalText>().ExtractSyntaxText(CodeBlock);
                            // Leading line breaks are stripped first, so that the index search
                            // below sees the header at the start of the text.
                            syntaxtext = syntaxtext.TrimStart("\r\n".ToCharArray());
                            int indexNewLine = syntaxtext.IndexOf("\r\n\r\n");
                            int indexComment = syntaxtext.IndexOf('{');
                            // The brace counts only when it directly follows the first blank line,
                            // four characters after the start of "\r\n\r\n". Removing two
                            // characters drops one line break. For example, "FUNCTION
                            // \"F\"\r\n\r\n{ x }" becomes "FUNCTION \"F\"\r\n{ x }".
                            if (indexComment > indexNewLine && indexComment - indexNewLine == 4)
                            {
                                syntaxtext = syntaxtext.Remove(indexNewLine, 2);
                            }
                            sb.Append(syntaxtext);
                            sb.AppendLine();
                            sb.AppendLine();
                            // The first AppendLine ends the extracted text's last line, and the
                            // next two leave two empty lines before BEGIN.
                            sb.AppendLine();
                         }
                         else
                        {
                            sb.Append(GetBlockTypeText() + " " + GetNameNamespaceAware());
                            // A function's header gets the type of the first Return member, as in
                            // "FUNCTION \"F\" : Int". First throws if the Return section is empty.
                            if (Blocktype == Types.DOLExternal.TypeSystem.BlockClass.FC)
                                sb.Append(" : " + GetBlockInterfaceSection(Section.Return).First().TypeName);
                            sb.AppendLine();

                            IBlockHeader blockHeaderProperties = Header;
                            //title
                            if (!string.IsNullOrEmpty(blockHeaderProperties.Title))
                                sb.AppendLine("TITLE = " + blockHeaderProperties.Title);
                            WriteUserDefinedAttributes(sb);
                            WriteBlockInformationProperties(sb, blockHeaderProperties);
                            WriteBlockComment(sb);
                            // CODE_VERSION1 is written between the comment and the interface, and
                            // only when the block attribute is set.
                            if (GetBlockAttribute(BlockAttribute.StandardVersion1Available))
                                sb.AppendLine("CODE_VERSION1");
                            WriteTextInterface(sb);
                        }
                        // block body
                        sb.AppendLine("BEGIN");
                        // A know-how protected block gets an empty body, with BEGIN followed
                        // directly by the END_ line.
                        if (!IsKnowHowProtected)
                        {
                            foreach (ICompileUnit unit in compileUnits)
                            {
                                if (unit.ProgrammingLanguage != ProgrammingLanguage.LAD &&
                                    unit.ProgrammingLanguage != ProgrammingLanguage.STL)
                                    // AldeDor does not allow printing other language than LAD or STL
                                {
                                    // Returning null discards everything built so far. The using
                                    // blocks still dispose, so the registration is released.
                                    return null;
                                }

                                string compileUnitText = unit.GetUnitCompiler().SyntacticalText;
                                // The two replacements turn mixed line endings into CRLF without
                                // doubling them: "a\r\nb\nc" first becomes "a\nb\nc" and then
                                // "a\r\nb\r\nc".
                                compileUnitText = compileUnitText.Replace("\r\n", "\n");
                                compileUnitText = compileUnitText.Replace("\n", "\r\n");
                                sb.Append(compileUnitText);
                            }

                        }
                        WriteTextEndBlock(sb);
                    }
                }
                return sb.ToString();
            }
        }
    }
}
