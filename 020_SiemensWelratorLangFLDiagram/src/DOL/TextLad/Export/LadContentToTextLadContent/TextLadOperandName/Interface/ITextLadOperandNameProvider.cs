/*
 * Builds TextLad operand names. A parameter's name comes from its ident and display name. CREF and
 * LREF names come from block interface info or an instruction, together with a flag for whether an
 * instance reference exists and that instance's ident and display name.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface
{
    internal interface ITextLadOperandNameProvider
    {
        string GetTextLadNameForParameter(IIdent ident, string displayName);
        string GetTextLadNameForCREF(IBlockInterfaceInfo blockInterfaceInfo, bool hasInstanceReference, IIdent instanceIdent, string instanceDisplayName);
        string GetTextLadNameForLREF(IInstruction instruction, bool hasInstanceReference, IIdent instanceIdent, string instanceDisplayName);
    }
}
