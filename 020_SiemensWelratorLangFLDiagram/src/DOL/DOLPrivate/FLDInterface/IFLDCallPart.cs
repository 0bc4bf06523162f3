/*
 * Extends IFLDPart for parts that call a block, carrying the block interface, code and data block
 * references and a temporary ident. ToTree returns a node and also updates a node passed by
 * reference.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDCallPart : IFLDPart
    {
        IBlockInterfaceInfo BlockIF { get; set; }
        IFLDReference CodeBlock { get; set; }
        IFLDReference DataBlock { get; set; }
        IIdent TempForFormalQOutput { get; set; }
        bool IsPartPin(IFLDPinInstance pin);
        IFLDNode ToTree(IFLDNode current, IFLDPartConnection con, ref IFLDNode node);
    }
}
