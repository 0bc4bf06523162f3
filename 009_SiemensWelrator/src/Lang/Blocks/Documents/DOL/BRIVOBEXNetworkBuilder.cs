/*
 * Produces the network text for BRIVOBEX compile units. When NetworkBuilder.Build calls
 * WriteNetworkContent, it fetches the unit's text from the handler, prefixes every line with four
 * spaces and appends the result with a trailing newline. The language attribute it reports is the
 * fixed string "BRIVOBEX".
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// It is intended to build BRIVOBEX network content.
    /// </summary>
    internal class BRIVOBEXNetworkBuilder : NetworkBuilder
    {
        private readonly ITextBrivobexHandler m_TextBrivobexHandler;

        internal BRIVOBEXNetworkBuilder(ICompileUnit compileUnit, ITextBrivobexHandler textBrivobexHandler) : base(compileUnit)
        {
            m_TextBrivobexHandler = textBrivobexHandler;
        }

        protected override string GetLanguage()
        {
            return "BRIVOBEX";
        }

        /// <summary>
        /// Adds indentation, because sometimes the BRIVOBEX program is not indent correctly.
        /// </summary>
        protected override void WriteNetworkContent(StringBuilder builder)
        {
            string brivobexCode = m_TextBrivobexHandler.GetText(CompileUnit);
            var indentation = "    ";
            brivobexCode = AddIndentation(brivobexCode, indentation);
            // AppendLine puts the END_NETWORK keyword, which the base class writes next, on its
            // own line.
            builder.AppendLine(brivobexCode);
        }

        private string AddIndentation(string input, string indentation)
        {
            // Splits only on Environment.NewLine, and StringSplitOptions.None keeps empty lines,
            // which get indented too. For example, "a", newline, newline, "b" becomes "    a", "
            // " and "    b". Lines ending in another newline form are not split.
            var listOfStrings = input.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            var indentedLines = listOfStrings.Select(line => indentation + line);
            return string.Join(Environment.NewLine, indentedLines);
        }
    }
}
