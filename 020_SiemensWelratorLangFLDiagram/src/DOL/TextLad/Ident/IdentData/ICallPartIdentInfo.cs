/*
 * Read-only pairing of a call part's type operand with its block interface information.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.IdentData
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal interface ICallPartIdentInfo
    {
        ITypeOperand TypeOperand { get; }
        IBlockInterfaceInfo BlockInterfaceInfo { get; }
    }
}
