/*
 * Exports a LAD or FBD code block as text. The text has a brace-enclosed attribute section, a line
 * with the block type and name, the interface, a NETWORK … END_NETWORK section for each compile
 * unit, and an END_ line, optionally inside a NAMESPACE scope. The one-out TryExport, also reached
 * through SyntacticalText, builds the text with GetSyntacticalText. The two-out TryExport uses
 * GetBlockSyntacticalText, which sets the static m_BlockExport flag read by the base writers, and
 * it adds MLC resource text when the feature toggle is on. Both refuse unsupported blocks and
 * return no text when any LAD or FBD network fails to export.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.Documents.DAC;
using Siemens.Welrator.Lang.Blocks.Documents.DOL; 
using Siemens.Welrator.Lang.Blocks.Documents.DOL.Block;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Blocks.Documents.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    /// <summary>
    /// Syntactical text provider for TextLad export on demand. 
    /// </summary>
    internal class FldExperimentalTextBlockExport : BlockSyntacticalTextProviderForTextLad, ITextFldBlockSupporter, ITextLadExporter
    {
        /// <summary>
        /// Four spaces, one indentation level. c_SingleIndentionAfterPragma below is two spaces and
        /// is used only for entries inside a network's brace header.
        /// </summary>
        private const string c_SingleIndention = "    ";
        private const string c_OpenBrace = "{";
        private const string c_CloseBrace = "}";
        private const string c_SingleIndentionAfterPragma = "  ";
        /// <summary>
        /// These keys are passed to m_MlcContentGenerator to get the ids written as S7_BlockTitle,
        /// S7_BlockComment, S7_NetworkTitle and S7_NetworkComment values.
        /// </summary>
        private const string c_BlockTitle = "S7_BlockTitle";
        private const string c_BlockComment = "S7_BlockComment";
        private const string c_NetworkTitle = "S7_NetworkTitle";
        private const string c_NetworkComment = "S7_NetworkComment";
        /// <summary>
        /// This same instance is handed to the MLC generator and to the LAD interface content
        /// builder, so both work on one resource content.
        /// </summary>
        private IResourceDocumentContent m_InterfaceResourceDocumentContent;
        /// <summary>
        /// Assigned in the constructor. Network headers are built with the generator of this
        /// instance.
        /// </summary>
        private MlcContentGenerator m_MlcContentGenerator;

        private ICodeBlockInternal CodeBlock => (ICodeBlockInternal)IIECPLObject;

        public FldExperimentalTextBlockExport(ICodeBlockInternal codeBlock) : base(codeBlock)
        {
            // Must be created before the generator on the next line, which receives it.
            m_InterfaceResourceDocumentContent = new Documents.DOL.ResourceDocumentContent();
            m_MlcContentGenerator = new MlcContentGenerator(CodeBlock, m_InterfaceResourceDocumentContent);
        }

        /// <summary>
        /// Syntactical text must not be overridden by the provider class as once the block content is exported, it should be included in the XML.
        /// </summary>
        public override string SyntacticalText
        {
            get 
            {
                // A block that is not supported, or a network that fails, gives null here. This
                // path never produces resource text.
                if (!TryExport(out string blockContent))
                {
                    return null;
                }
                return blockContent;
            }
        }

        /// <summary>
        /// Is this block supported by FLD.
        /// </summary>
        /// <returns>True if supported. False if not supported.</returns>
        private bool IsBlockSupported()
        {
            // Blocks with no PLC or with an online PLC are refused.
            if (CodeBlock.PLC == null || CodeBlock.PLC.IsOnline)
            {
                return false;
            }

            var targetEnv = CodeBlock.PLC.Environment;
            // This relies on the order of TargetEnvironment values, so any environment ordered
            // after S7_1500 is refused.
            if (targetEnv > TargetEnvironment.S7_1500)
            {
                return false;
            }

            var lang = CodeBlock.Language;
            // Only blocks whose language is some LAD or FBD variant pass; STL or any other block
            // language returns false.
            if (!lang.IsAnyLAD() &&
                !lang.IsAnyFBD())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the non-indented layout. Without a namespace, namespaceIndention is "" and
        /// blockLinePrefix is four spaces; with one they are four and eight spaces, so everything
        /// sits one level inside NAMESPACE.
        /// </summary>
        private string GetSyntacticalText()
        {
            var builder = new StringBuilder(1024);
            var compileUnits = CodeBlock.CompileUnits;
            // The registration stays active for the whole build, networks included, and ends when
            // the using is left, also on the early null return.
            using (CodeBlock.IdentManager.Register())
            {
                // WriteNamespace returns a disposable that appends END_NAMESPACE when it is
                // disposed, so that line follows the END_ line. An empty namespace writes nothing
                // on either side.
                using (WriteNamespace(builder, Namespace))
                {
                    string namespaceIndention = string.IsNullOrWhiteSpace(Namespace) ? string.Empty : c_SingleIndention;
                    string blockLinePrefix = string.IsNullOrWhiteSpace(Namespace) ? c_SingleIndention : namespaceIndention + c_SingleIndention;
                    StringBuilder interfaceStringWriter = new StringBuilder();

                    builder.AppendLine();               // S7 meta comment block after code block
                    builder.AppendLine(c_OpenBrace);
                    var interfaceHeader = Header;
                    WriteUserDefinedAttributes(interfaceStringWriter);
                    WriteBlockInformationProperties(interfaceStringWriter, interfaceHeader);
                    var valueToAppend = interfaceStringWriter.ToString();   // insert line prefix after each line of the S7 meta comment block
                    if (!string.IsNullOrWhiteSpace(valueToAppend))
                    {
                        // The prefix goes before the first line and after every CRLF. Example with
                        // prefix "    ": "a\r\nb\r\n" becomes "    a\r\n    b\r\n    ", and the
                        // next line removes the trailing "    ". This expects the text to end in
                        // CRLF.
                        valueToAppend = blockLinePrefix + valueToAppend.Replace("\r\n", "\r\n" + blockLinePrefix);
                        valueToAppend = valueToAppend.Remove(valueToAppend.Length - blockLinePrefix.Length, blockLinePrefix.Length);
                    }
                    builder.Append(valueToAppend);
                    // S7_Number is written, tab-indented, only when the block is not
                    // auto-numbered.
                    if (!CodeBlock.AutoNumber)
                    {
                        builder.AppendLine("\tS7_Number:=" + CodeBlock.Number.ToString());
                    }
                    builder.AppendLine(c_CloseBrace);

                    // pass the 'block type' and 'block name'
                    builder.Append(namespaceIndention + GetBlockTypeText() + " " + GetNameNamespaceAware());
                    // for functions append the return type
                    if (Blocktype == Types.DOLExternal.TypeSystem.BlockClass.FC)
                    {
                        // The return type is the type name of the first member of the Return
                        // section; First() throws if that section is empty.
                        builder.Append(" : " + GetBlockInterfaceSection(Welrator.Lang.BlockInterface.DOLExternal.Section.Return).First().TypeName);
                    }

                    // Ends the header line; the prefix written before the break is trailing
                    // whitespace.
                    builder.AppendLine(blockLinePrefix ?? "");

                    //Block Interface
                    interfaceStringWriter = new StringBuilder();
                    WriteTextInterface(interfaceStringWriter);
                    valueToAppend = "";
                    valueToAppend = interfaceStringWriter.ToString();
                    // insert line prefix after each line of interface
                    if (!string.IsNullOrWhiteSpace(valueToAppend))
                    {
                        valueToAppend = blockLinePrefix + valueToAppend.Replace("\r\n", "\r\n" + blockLinePrefix);
                        valueToAppend = valueToAppend.Remove(valueToAppend.Length - blockLinePrefix.Length, blockLinePrefix.Length);
                    }
                    builder.Append(valueToAppend);

                    // Networks are written after the interface and before END_, all inside the
                    // namespace scope. A network that cannot be exported fails the whole text.
                    if (!this.ProcessCompileUnit(compileUnits, builder, blockLinePrefix))
                    {
                        // The builder is discarded here. Disposing the namespace scope still
                        // appends END_NAMESPACE to it, which is harmless.
                        return null;
                    }

                    var tempStringBuilder = new StringBuilder();
                    // END_ plus the block type text goes into a separate builder so the namespace
                    // indention can be prepended, e.g. "    END_FUNCTION_BLOCK" inside a
                    // namespace.
                    this.WriteTextEndBlock(tempStringBuilder);
                    builder.Append(namespaceIndention + tempStringBuilder.ToString());
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Builds the indented export layout. The name is always quoted and taken from
        /// NamespaceEntity, and the interface comes from the LAD interface content builder instead
        /// of WriteTextInterface. Both out ids stay null unless the MLC feature is on.
        /// </summary>
        private string GetBlockSyntacticalText(out string blockCommentId, out string blockTitleId)
        {
            blockCommentId = null;
            blockTitleId = null;

            var builder = new StringBuilder(1024);
            var compileUnits = CodeBlock.CompileUnits;
            using (CodeBlock.IdentManager.Register())
            {
                using (WriteNamespace(builder, Namespace))
                {
                    string namespaceIndention = string.IsNullOrWhiteSpace(Namespace) ? string.Empty : c_SingleIndention;
                    string blockLinePrefix = string.IsNullOrWhiteSpace(Namespace) ? c_SingleIndention : namespaceIndention + c_SingleIndention;
                    StringBuilder interfaceStringWriter = new StringBuilder();
                    var interfaceHeader = Header;

                    // This switches the base-class writers to the indented brace layout. It must
                    // be set before the attributes are written and is reset when this scope is
                    // left, also on an exception.
                    m_BlockExport = true;
                    try
                    {
                    interfaceStringWriter.AppendLine(c_OpenBrace);
                    this.WriteUserDefinedAttributes(interfaceStringWriter);
                    this.WriteBlockInformationProperties(interfaceStringWriter, interfaceHeader);
                    // Only with the feature on are the ids fetched and written. They are returned
                    // through the out parameters so TryExport can build matching resource text.
                    if (FeatureLadMlcExportImport.IsFeatureEnabled())
                    {
                        blockCommentId = m_MlcContentGenerator.GetBlockMlcId(c_BlockComment);
                        blockTitleId = m_MlcContentGenerator.GetBlockMlcId(c_BlockTitle);
                        this.WriteBlockCommentAttributes(interfaceStringWriter, blockTitleId, blockCommentId);
                    }
                    // S7_BlockNumber is written only for manually numbered FBs and FCs, never for
                    // OBs, and its value comes from GeneralBlockSourceData rather than
                    // CodeBlock.Number.
                    if (!CodeBlock.AutoNumber && (CodeBlock.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.FB || CodeBlock.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.FC))
                    {
                        interfaceStringWriter.AppendLine(string.Format("{0}S7_BlockNumber := \"{1}\"", c_SingleIndention, GeneralBlockSourceData.Number));
                    }
                    interfaceStringWriter.AppendLine(c_CloseBrace);

                    var valueToAppend = interfaceStringWriter.ToString();
                    builder.Append(valueToAppend);

                    // pass the 'block type' and 'block name'
                    builder.Append(GetBlockTypeText());
                    // This dereferences NamespaceEntity directly, so a null entity throws here.
                    builder.Append(" \"" + NamespaceEntity.EntityName + "\"");
                    // for functions append the return type
                    if (Blocktype == Types.DOLExternal.TypeSystem.BlockClass.FC)
                    {
                        builder.Append(" : " + GetBlockInterfaceSection(Welrator.Lang.BlockInterface.DOLExternal.Section.Return).First().TypeName);
                    }
                    builder.AppendLine();

                    //Block Interface
                    IBlockDocumentFactory blockDocumentFactory = new BlockDocumentFactory();
                    new PropertyHandler();
                    IBlockInterfaceMemberContentBuilder ladContentBuilder = blockDocumentFactory.GetLadInterfaceMemberContentBuilder(CodeBlock);

                    valueToAppend = "";
                    // The builder receives the same resource content instance that the MLC
                    // generator holds.
                    valueToAppend = ladContentBuilder.PrepareContent(m_InterfaceResourceDocumentContent);
                    // insert line prefix after each line of interface
                    if (!string.IsNullOrWhiteSpace(valueToAppend))
                    {
                        valueToAppend = blockLinePrefix + valueToAppend.Replace("\r\n", "\r\n" + blockLinePrefix);
                        valueToAppend = valueToAppend.Remove(valueToAppend.Length - blockLinePrefix.Length, blockLinePrefix.Length);
                    }
                    builder.Append(valueToAppend);
                    // Leaves a blank line between the interface and the first network.
                    builder.AppendLine();

                    if (!this.ProcessCompileUnit(compileUnits, builder, blockLinePrefix))
                    {
                        return null;
                    }
                    var tempStringBuilder = new StringBuilder();
                    this.WriteTextEndBlock(tempStringBuilder);
                    builder.Append(namespaceIndention + tempStringBuilder.ToString());
                    }
                    finally
                    {
                        // m_BlockExport is static and shared by every provider instance. Without
                        // this reset, later exports through the base writers would keep the
                        // indented layout.
                        m_BlockExport = false;
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Know-how protected blocks write no networks and still succeed. Otherwise each unit gets
        /// a header and body followed by END_NETWORK and a blank line. A failing LAD or FBD unit
        /// returns false at once, leaving partial text already in stringWriter.
        /// </summary>
        private bool ProcessCompileUnit(ICompileUnitCollection contents, StringBuilder stringWriter, string networkLinePrefix)
        {
            if (this.IsKnowHowProtected)
            {
                //Do not generate content for KnowHowProtection.
                return true;
            }

            var unitContentExportSupport = BlockWorkingContext.DlcResolver.Get<ITextLadSupportDlc>();

            foreach (ICompileUnit compileUnit in contents)
            {
                if (compileUnit.ProgrammingLanguage.ToModelLanguage() == ProgrammingLanguage.STL ||
                    compileUnit.ProgrammingLanguage.ToModelLanguage() == ProgrammingLanguage.BRIVOBEX)
                {
                    // Line ends are normalized so that the CRLF-based prefix insertion below
                    // reaches every line.
                    var parseableCode = FixLineEnd(compileUnit.GetUnitCompiler().SyntacticalText);
                    if (compileUnit.ProgrammingLanguage.ToModelLanguage() == ProgrammingLanguage.STL)
                    {
                        // STL is not into the standard
                        int lengthOfKeyWord = parseableCode.IndexOf("NETWORK");
                        parseableCode = parseableCode.Insert(lengthOfKeyWord + "NETWORK".Length, string.Format(" {{ S7_Language := \"{0}\" }}", compileUnit.ProgrammingLanguage));
                    }
                    else
                    {
                        // BRIVOBEX units get the same brace header as LAD and FBD, written before
                        // their body.
                        stringWriter.Append(GetNetworkHeader(compileUnit, networkLinePrefix));
                    }
                    // insert network line prefix before each line of text to keep same indentation within the block
                    if (!string.IsNullOrWhiteSpace(parseableCode))
                    {
                        parseableCode = networkLinePrefix + parseableCode.Replace("\r\n", "\r\n" + networkLinePrefix);
                        parseableCode = parseableCode.Remove(parseableCode.Length - networkLinePrefix.Length, networkLinePrefix.Length);
                    }
                    // Code of any language other than STL, BRIVOBEX, LAD or FBD writes no body, yet the
                    // END_NETWORK line below is still written for it.
                    stringWriter.Append(parseableCode);
                }
                // export network of type LAD or FBD
                else if (compileUnit.ProgrammingLanguage.IsAnyLAD() || compileUnit.ProgrammingLanguage.IsAnyFBD())
                {
                    //Get network unit as TextLad
                    var networkSyntaxText = GetSyntacticalTextFLD(compileUnit, networkLinePrefix);
                    // When the LAD/FBD export fails, GetSyntacticalTextFLD returns null and the
                    // export fails.
                    if (networkSyntaxText == null)
                    {
                        return false;
                    }
                    // The header plus exporter text is normalized to CRLF, and AppendLine adds one
                    // more line break.
                    stringWriter.AppendLine(FixLineEnd(networkSyntaxText));
                }

                // This runs for every unit, whatever its language.
                stringWriter.AppendLine(networkLinePrefix + "END_NETWORK");
                stringWriter.AppendLine();
            }
            return true;
        }

        /// <summary>
        /// Each attribute is written only for a non-blank id, always with a fixed four-space
        /// indent.
        /// </summary>
        private void WriteBlockCommentAttributes(StringBuilder interfaceStringWriter, string blockTitleId, string blockCommentId)
        {
            if (!string.IsNullOrWhiteSpace(blockTitleId))
            {
                interfaceStringWriter.AppendLine("    S7_BlockTitle := \"" + blockTitleId + "\";");
            }

            if (!string.IsNullOrWhiteSpace(blockCommentId))
            {
                interfaceStringWriter.AppendLine("    S7_BlockComment := \"" + blockCommentId + "\";");
            }
        }

        /// <summary>
        /// The base writes S7_Optimized, indented when m_BlockExport is set, and this override then
        /// adds S7_Language. Example in block export for a LAD block: "    S7_Optimized := "TRUE""
        /// becomes "    S7_Optimized := "TRUE";\r\n    S7_Language := "LAD";". A language of NotSet
        /// adds nothing.
        /// </summary>
        protected override void GetUserDefinedAttributes(ref string udaString)
        {
            base.GetUserDefinedAttributes(ref udaString);
            var programmingLanguage = CodeBlock.Language;
            if (programmingLanguage.ToModelLanguage() != ProgrammingLanguage.NotSet)
            {
                string languageText = programmingLanguage.ToString();
                // Every LAD variant collapses to "LAD" and every FBD variant to "FBD"; other
                // languages use their enum text.
                if (programmingLanguage.IsAnyLAD())
                {
                    languageText = "LAD";
                }
                else if (programmingLanguage.IsAnyFBD())
                {
                    languageText = "FBD";
                }

                if (!string.IsNullOrWhiteSpace(udaString))
                {
                    // Terminates the preceding entry before the language entry is added.
                    udaString += ";";
                }
                string languageIndention = m_BlockExport ? "    S7_Language := " : "S7_Language := ";
                udaString += "\r\n" + languageIndention + "\"" + languageText + "\";";
            }
        }

        /// <summary>
        /// CRLF is first collapsed to LF so existing pairs are not doubled, then every LF is
        /// expanded to CRLF. Example: "a\r\nb\nc" becomes "a\r\nb\r\nc". A lone CR is left
        /// unchanged.
        /// </summary>
        private static string FixLineEnd(string internalStatement)
        {
            internalStatement = internalStatement.Replace("\r\n", "\n");
            internalStatement = internalStatement.Replace("\n", "\r\n");
            return internalStatement;
        }
        
        private string GetSyntacticalTextFLD(ICompileUnit compileUnit, string textLadLinePrefix)
        {
            // Returns null when the resolver, the DLC or the exporter is missing, or when the
            // export does not succeed. The body is exported with one extra indent so it sits one
            // level below NETWORK.
            var textSupport = BlockWorkingContext?.DlcResolver?.Get<ITextLadSupportDlc>();
            var exporter = textSupport?.GetNewTextLadSupporter(compileUnit);
            if (exporter != null)
            {
                if (exporter.TryExportAnyLadAndAnyFbd(true, textLadLinePrefix + c_SingleIndention, false, out string adaptedNetwork).Success)
                {
                    var returnStringBuilder = new StringBuilder();
                    returnStringBuilder.Append(GetNetworkHeader(compileUnit, textLadLinePrefix));
                    returnStringBuilder.Append(adaptedNetwork);
                    return returnStringBuilder.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Example with prefix "    " for a LAD unit with the feature off: "    {\r\n
        /// S7_Language := "LAD"\r\n    }\r\n    NETWORK\r\n". Each further entry first closes the
        /// previous one with ";" and a line break, so the last entry has no semicolon.
        /// </summary>
        private string GetNetworkHeader(ICompileUnit compileUnit, string textLadLinePrefix)
        {
            StringBuilder networkMetaData = new StringBuilder();
            var compileUnitProgrammingLanguage = compileUnit.ProgrammingLanguage;
            var nwProgrammingLanguage = compileUnitProgrammingLanguage.IsAnyLAD() ? "LAD" :
                                             compileUnitProgrammingLanguage.IsAnyFBD() ? "FBD" :
                                             compileUnitProgrammingLanguage.ToString();
            networkMetaData.AppendLine(textLadLinePrefix + c_OpenBrace);
            networkMetaData.Append(textLadLinePrefix + c_SingleIndentionAfterPragma + "S7_Language := \"" + nwProgrammingLanguage + "\"");
            // Title and comment entries appear only with the feature on and a non-empty id from
            // the generator.
            if (FeatureLadMlcExportImport.IsFeatureEnabled())
            {
                string networkTitle = m_MlcContentGenerator.GetNetworkMlcId(compileUnit, c_NetworkTitle);
                if (!string.IsNullOrEmpty(networkTitle))
                {
                    networkMetaData.AppendLine(";");
                    networkMetaData.Append(textLadLinePrefix + c_SingleIndentionAfterPragma + "S7_NetworkTitle := \"" + networkTitle + "\"");
                }

                string networkComment = m_MlcContentGenerator.GetNetworkMlcId(compileUnit, c_NetworkComment);
                if (!string.IsNullOrEmpty(networkComment))
                {
                    networkMetaData.AppendLine(";");
                    networkMetaData.Append(textLadLinePrefix + c_SingleIndentionAfterPragma + "S7_NetworkComment := \"" + networkComment + "\"");
                }
            }
            // Ends whichever entry came last, since each was written with Append and no line
            // break.
            networkMetaData.AppendLine();
            networkMetaData.AppendLine(textLadLinePrefix + c_CloseBrace);
            networkMetaData.AppendLine(textLadLinePrefix + "NETWORK");
            return networkMetaData.ToString();
        }

        /// <inheritdoc cref="ITextLadExporter.TryExport"/>
        public bool TryExport(out string fldBlockText)
        {
            fldBlockText = null;

            // An unsupported block yields false with null text. GetSyntacticalText returning null,
            // when a network fails, also yields false.
            if (!IsBlockSupported())
            {
                return false;
            }

            fldBlockText = GetSyntacticalText();
            return fldBlockText != null;
        }

        /// <inheritdoc cref="ITextLadExporter.TryExport"/>
        public bool TryExport(out string fldBlockText, out string resourceText)
        {
            // This overload uses the indented export layout. resourceText stays null when the MLC
            // feature is off.
            fldBlockText = null;
            resourceText = null;

            if (!IsBlockSupported())
            {
                return false;
            }

            // The title and comment ids written into the text are passed on so the resource
            // content uses the same ids.
            fldBlockText = GetBlockSyntacticalText(out string blockCommentId, out string blockTitleId);
            if (fldBlockText == null)
            {
                return false;
            }
            if (FeatureLadMlcExportImport.IsFeatureEnabled())
            {
                var blockComments = this.Header.CommentDictionary;
                var blockTitles = this.Header.TitleDictionary;
                resourceText = m_MlcContentGenerator.GetMLCResourceContent(blockComments, blockCommentId, blockTitles, blockTitleId);
            }
            return true;
        }
    }
}
