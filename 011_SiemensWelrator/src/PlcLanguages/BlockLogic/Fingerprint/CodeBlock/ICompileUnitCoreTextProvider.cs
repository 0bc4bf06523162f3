/*
 * Reads the title attribute and the comment text of a compile unit for fingerprinting.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.CodeBlock
{
    internal interface ICompileUnitCoreTextProvider
    {
        CoreTextAttribute GetTitle(ICompileUnit compileUnit);
        ICoreText GetComment(ICompileUnit compileUnit);
    }
}
