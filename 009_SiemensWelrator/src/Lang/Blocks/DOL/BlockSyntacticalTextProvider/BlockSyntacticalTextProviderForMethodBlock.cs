/*
 * Builds the plain-text source of a method block: one header line of block type, upper-cased
 * accessibility, namespace-aware name and return type, then attributes, title, block information,
 * comment, interface, BEGIN, the body text of each compile unit and the end of block. The body is
 * left out for know-how protected blocks, and any compile unit whose language is not BRIVOBEX
 * aborts the whole text with an exception.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Units;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.TextElements.DOLInternal;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Automation.Common.FileSystemAccess;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.Load.DOLInternal;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    /// <summary>
    /// Class to provide syntactical representation of a LL method.
    /// </summary>
    internal class BlockSyntacticalTextProviderForMethodBlock : BlockSyntacticalTextProviderForBlock
    {
        /// <summary>
        /// Writes the plain-text source of a method: a header line with accessibility, name and
        /// return type, then attributes, interface and an BRIVOBEX body.
        /// </summary>
        IMethodBlock MethodBlock => (IMethodBlock) IIECPLObject;

        ICompileUnitCollection CompileUnits => MethodBlock.CompileUnits;

        Accessibility Accessibility => MethodBlock.Accessibility.ToPublicAccessibility();

        public BlockSyntacticalTextProviderForMethodBlock(IMethodBlock methodBlock)
            : base(methodBlock)
        {
        }

        public override string SyntacticalText
        {
            get
            {
                var stringWriter = new StringBuilder();
               
				// Ident registration stays active until the end-of-block text has been written.
				using (IdentManager.Register(IdentManagerRegisterMode.CreateAll))
                {
                    using (WriteNamespace(stringWriter, Namespace))
                    {
                        stringWriter.Append(GetBlockTypeText());

                        // The accessibility's enum name is upper-cased with the invariant culture,
                        // so the header does not depend on the current culture.
                        stringWriter.Append(" " + Accessibility.ToString().ToUpper(CultureInfo.InvariantCulture));


                        stringWriter.Append(" " + GetNameNamespaceAware());

                        // The return type is taken from the Return section, as for a function.
                        stringWriter.Append(": " + GetBlockInterfaceSection(Section.Return).First().TypeName);
                        stringWriter.Append(Environment.NewLine);

                        // Unlike the data block and user data type texts, the attributes here come
                        // before the title line.
                        WriteUserDefinedAttributes(stringWriter);

                        var header = Header;
                        if (!string.IsNullOrEmpty(header.Title))
                        {
                            stringWriter.AppendLine("TITLE = " + header.Title);
                        }

                        WriteBlockInformationProperties(stringWriter, header);

                        WriteBlockComment(stringWriter);

                        WriteTextInterface(stringWriter);

                        stringWriter.AppendLine("BEGIN");

                        // A know-how protected method keeps BEGIN and the end of block but gets no
                        // body.
                        if (!IsKnowHowProtected)
                        {
                            foreach (var compileUnit in CompileUnits)
                            {
                                if (compileUnit.ProgrammingLanguage != ProgrammingLanguage.BRIVOBEX)
                                {
                                    // Only BRIVOBEX compile units are accepted; any other language
                                    // aborts the whole text.
                                    throw new InvalidOperationException("Language: " + compileUnit.ProgrammingLanguage.ToString() + " not permitted");
                                }
                                // Each unit contributes its own syntactical text, and the texts
                                // are appended one after another with no separator.
                                var txt = compileUnit.GetUnitCompiler().SyntacticalText;

                                // Line endings are normalised in two steps so that mixed input
                                // ends up all CRLF: a\r\nb\nc first becomes a\nb\nc, then
                                // a\r\nb\r\nc, whereas replacing \n alone would turn an existing
                                // \r\n into \r\r\n.
                                txt = txt.Replace("\r\n", "\n");
                                txt = txt.Replace("\n", "\r\n");

                                stringWriter.Append(txt);
                            }
                        }

                        WriteTextEndBlock(stringWriter);
                    }
                }

                return stringWriter.ToString();
            }
        }
    }
}
