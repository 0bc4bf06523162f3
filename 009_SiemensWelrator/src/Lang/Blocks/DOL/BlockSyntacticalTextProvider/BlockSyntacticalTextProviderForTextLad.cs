using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Text;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    /// <summary>
    /// Text provider for a block.
    /// </summary>
    internal abstract class BlockSyntacticalTextProviderForTextLad : BlockSyntacticalTextProviderForBlock
    {
        /// <summary>
        /// One level of indentation, four spaces, used to indent attribute lines in the
        /// block-export layout.
        /// </summary>
        private const string c_SingleIndention = "    ";
        /// <summary>
        /// Static, so it is shared by every provider instance. Only the block export in the derived
        /// class sets it, and that export clears it again only after its full write sequence has
        /// run.
        /// </summary>
        protected internal static bool m_BlockExport = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockSyntacticalTextProviderForTextLad"/> class.
        /// </summary>
        /// <param name="codeBlock">The underlying block.</param>
        public BlockSyntacticalTextProviderForTextLad(ICodeBlockInternal codeBlock) : base(codeBlock)
        { }

        /// <summary>
        /// Appends the symbol-related User-Defined Attributes (UDAs) to the specified list of UDAs.
        /// </summary>
        /// <param name="udaString">CodeBlock specific UDA string.</param>
        protected override void GetUserDefinedAttributes(ref string udaString)
        {
            // In block-export mode the attribute string is written inside braces, so its first
            // line gets one level of indentation.
            if (m_BlockExport)
            {
                udaString = c_SingleIndention + udaString;
            }
            // There is no separating newline or semicolon before this text. A derived override
            // appends ";" and the language line after it.
            udaString += OnlySymbolicAccess ? "S7_Optimized := \"TRUE\"" : "S7_Optimized := \"FALSE\"";
        }

        /// <summary>
        /// Gets the block.
        /// </summary>
        private IBlock Block => (IBlock)this.IIECPLObject;

        /// <summary>
        /// Writes the end line of the block.
        /// </summary>
        /// <param name="stringWriter">The StringBuilder to which the end line is written.</param>
        /// <exception cref="System.ArgumentNullException">stringWriter is null.</exception>
        protected void WriteTextEndBlock(StringBuilder stringWriter)
        {
            // This is the only guard. A null value would fail on the first Append call.
            if (stringWriter == null)
            {
                throw new ArgumentNullException(nameof(stringWriter));
            }

            // Example: for an FB this produces "END_FUNCTION_BLOCK" followed by a line break.
            stringWriter.Append("END_");
            stringWriter.AppendLine(GetBlockTypeText());
        }

        /// <summary>
        /// Namespace handling
        /// </summary>
        protected IDisposable WriteNamespace(StringBuilder builder, string @namespace)
        {
            // With no namespace, nothing is written and the returned disposable writes nothing, so
            // callers can always wrap their output in a using block.
            if (string.IsNullOrEmpty(@namespace))
            {
                return OnDispose.DoNothing();
            }

            var isRestrictedSymbolsProvider = BlockWorkingContext.DlcResolver.Get<Platform.DOLInternal.LanguageSupport.IRestrictedSymbolsProviderFactory>().CreateInstance();

            // A namespace that matches a restricted symbol is wrapped in double quotes, so it is
            // not read as a keyword.
            if (isRestrictedSymbolsProvider.IsRestrictedSymbol(@namespace))
            {
                @namespace = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.StringExtensions.SurroundWith(@namespace, "\"");
            }

            builder.AppendLine("NAMESPACE " + @namespace);

            // "END_NAMESPACE" is appended only when the caller disposes the result. Everything
            // written inside the using block therefore lands between the two markers.
            return OnDispose.Invoke(() => { builder.AppendLine("END_NAMESPACE"); });
        }

        /// <summary>
        /// Getting block name with the namespace.
        /// </summary>
        /// <returns>Block name with the namespace.</returns>
        protected string GetNameNamespaceAware()
        {
            // Without a namespace the name is returned quoted. With a namespace it is returned as
            // is, and the namespace entity's name takes precedence over Name.
            var isNamespaceAware = !string.IsNullOrEmpty(Namespace);
            var blockName = NamespaceEntity?.EntityName ?? Name;
            if (!isNamespaceAware)
            {
                return StringUtils.QuoteString(blockName);
            }
            return blockName;
        }

        /// <summary>
        /// Maps the block class to its text keyword. Any class other than OB, FB or FC throws.
        /// </summary>
        protected string GetBlockTypeText()
        {
            switch (Blocktype)
            {
                case Types.DOLExternal.TypeSystem.BlockClass.OB:
                    return "ORGANIZATION_BLOCK";
                case Types.DOLExternal.TypeSystem.BlockClass.FB:
                    return "FUNCTION_BLOCK";
                case Types.DOLExternal.TypeSystem.BlockClass.FC:
                    return "FUNCTION";
            }

            throw new BlockLogicException("Blocktype not handled.");
        }

        /// <summary>
        /// Writes the header lines with the block information.
        /// </summary>
        /// <param name="stringWriter">The StringWriter to which the block information is written.</param>
        /// <param name="blockHeaderProperties">The block header properties.</param>
        protected void WriteBlockInformationProperties(StringBuilder stringWriter, IBlockHeader blockHeaderProperties)
        {
            // Each property is written only when it has a value. The three properties always
            // appear in the order author, family, name.
            WriteHeaderProperty(stringWriter, "S7_Author := ", blockHeaderProperties.Author);
            WriteHeaderProperty(stringWriter, "S7_Family := ", blockHeaderProperties.Family);
            WriteHeaderProperty(stringWriter, "S7_Name := ", blockHeaderProperties.HeaderName);
        }
        /// <summary>
        /// Writes one line in the form label "value"; and writes nothing for null or empty values.
        /// </summary>
        private static void WriteHeaderProperty(StringBuilder stringWriter, string label, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            // Values with special characters or interface keywords are escaped before quoting, so
            // that the quoted value is still parsed as a string.
            if (StringUtils.HasSpecialCharacter(value) || ParserUtilities.IsKeywordInInterface(value))
            {
                value = StringUtils.EscapeStringAccordingToSimaticRules(value);
            }
            if (m_BlockExport)
            {
                label = c_SingleIndention + label;
            }
            stringWriter.Append(label);
            stringWriter.AppendLine("\"" + value + "\";");
        }

        /// <summary>
        /// Writes the User-Defined Attributes
        /// </summary>
        /// <param name="stringWriter">The StringWriter to which the interface is exported.</param>
        protected void WriteUserDefinedAttributes(StringBuilder stringWriter)
        {
            var uda = string.Empty;
            var codeblockUda = string.Empty;
            // The virtual override fills in the optimized-access and language attributes. It
            // starts from an empty string here, so the block-export indent is the only prefix.
            this.GetUserDefinedAttributes(ref codeblockUda);
            uda += codeblockUda;

            // fail safe properties
            if (InternalUtilities.IsFailsafeObject(this.CoreObject))
            {
                // The line starts with a bare "\n", unlike the "\r\n" used elsewhere. Callers that
                // re-indent by replacing "\r\n" will not prefix this line.
                uda += "\n" + "    S7_Safety := \"TRUE\"; ";
            }

            // library export: test unit reference of callable code elements
            var unitCodeElement = this.UnitCodeElement;
            // Members of the default unit get no unit-access attribute. A null unit code element
            // or a null unit also means no attribute is written.
            if (unitCodeElement?.Unit != null && !unitCodeElement.Unit.IsDefaultUnit)
            {
                // S7_UnitAccess attribute is required if it doesn't belong to the default unit 
                if (unitCodeElement.AccessQualifier == Automation.DomainModel.UnitElementAccess.AccessibleFromOtherUnits)  // it's a public entity
                {
                    // Both branches of the conditional produce the same text, so an empty
                    // codeblock UDA makes no difference here.
                    uda += string.IsNullOrEmpty(codeblockUda) ? "\n" + "    S7_UnitAccess := \"Published\"; " : "\n" + "    S7_UnitAccess := \"Published\"; ";
                }
                else if (unitCodeElement.AccessQualifier == Automation.DomainModel.UnitElementAccess.AccessibleFromOwningUnitOnly)
                {
                    uda += string.IsNullOrEmpty(codeblockUda) ? "\n" + "    S7_UnitAccess := \"Unpublished\"; " : "\n" + "    S7_UnitAccess := \"Unpublished\"; ";
                }
            }

            // An empty result writes no line at all, not even a blank one.
            if (!string.IsNullOrEmpty(uda))
            {
                stringWriter.AppendLine(uda);
            }
        }

        /// <summary>
        /// Writes the text interface.
        /// </summary>
        /// <param name="stringWriter">The StringWriter to which the interface is exported.</param>
        protected virtual void WriteTextInterface(StringBuilder stringWriter)
        {
            // The interface itself writes the text. This method only checks the writer and passes
            // it on.
            if (stringWriter == null)
            {
                throw new ArgumentNullException(nameof(stringWriter));
            }
            this.BlockInterface.WriteSyntacticalText(stringWriter);
        }

    }
}
