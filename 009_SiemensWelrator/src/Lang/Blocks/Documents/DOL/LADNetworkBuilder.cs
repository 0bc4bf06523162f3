/*
 * Produces network text for LAD and FBD compile units by asking a text-LAD supporter from the
 * injected DLC to export the unit, indented with four spaces.
 */
using System.Text;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class LADNetworkBuilder : NetworkBuilder
    {
        private readonly ITextLadSupportDlc m_TextLadSupportDlc;

        internal LADNetworkBuilder(ICompileUnit compileUnit, ITextLadSupportDlc textLadSupportDlc) : base(compileUnit)
        {
            m_TextLadSupportDlc = textLadSupportDlc;
        }

        protected override string GetLanguage()
        {
            // BackupFBD is reported as FBD as well; every other language reports LAD.
            if (CompileUnit.ProgrammingLanguage == ProgrammingLanguage.FBD || CompileUnit.ProgrammingLanguage == ProgrammingLanguage.BackupFBD)
                return "FBD";
            else
                return "LAD";
        }

        protected override void WriteNetworkContent(StringBuilder builder)
        {
            var textLadSupporter = m_TextLadSupportDlc?.GetNewTextLadSupporter(CompileUnit);
            // If the DLC or supporter is null, or the export fails, the content stays empty and
            // Build writes NETWORK directly followed by END_NETWORK. On success, the out value
            // errorString is what gets appended.
            if (textLadSupporter != null && textLadSupporter.TryExportAnyLadAndAnyFbd(true, "    ", false, out var errorString).Success)
            {
                builder.Append(errorString);
            }
        }
    }
}
