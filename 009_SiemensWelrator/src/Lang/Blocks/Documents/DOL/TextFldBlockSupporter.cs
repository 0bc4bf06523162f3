/*
 * Exports a code block's syntactical text, through the inherited GetBlockSyntacticalText, only
 * when the block passes every check in IsBlockSupported. It needs a PLC that is not online, one of
 * three target environments, and a LAD or FBD language. Otherwise TryExport returns false with a
 * null text, and the export is never attempted.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class TextFldBlockSupporter : CodeBlockExporter, ITextFldBlockSupporter
    {
        public TextFldBlockSupporter(ICodeBlockInternal codeBlock) : base(codeBlock)
        { }

        public bool TryExport(out string fldBlockText)
        {
            // The output is set to null first so callers get null whenever the result is false.
            fldBlockText = null;

            if (!IsBlockSupported())
            {
                return false;
            }

            fldBlockText = GetBlockSyntacticalText();

            return true;
        }

        private bool IsBlockSupported()
        {
            // A block with no PLC, or one whose PLC is online, is rejected before the environment
            // is read.
            if (CodeBlock.PLC == null || CodeBlock.PLC.IsOnline)
            {
                return false;
            }

            // Each allowed environment sets the bit at its enum value. Shifting 1 by the PLC's
            // environment value and ANDing with this mask is nonzero only for S7_1200, S7_1500 or
            // S7_1500H.
            const ulong targetEnvironmentMask = (1UL << (int) TargetEnvironment.S7_1200) |
                                                (1UL << (int) TargetEnvironment.S7_1500) |
                                                (1UL << (int) TargetEnvironment.S7_1500H);

            if (((1UL << (int) CodeBlock.PLC.Environment) & targetEnvironmentMask) == 0)
            {
                return false;
            }

            ProgrammingLanguage language = CodeBlock.Language;

            // Any LAD or FBD variant is accepted, as decided by the FLD extension helpers; all
            // other languages are rejected.
            if (!ProgrammingLanguageFLDExtension.IsAnyLAD(language) && !ProgrammingLanguageFLDExtension.IsAnyFBD(language))
            {
                return false;
            }

            return true;
        }
    }
}
