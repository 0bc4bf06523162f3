/*
 * Holds the read-only type operand and block interface info of a call part, as returned by each
 * CreateCallPartIdent overload.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData
{
    internal interface ICallPartIdentInfo
    {
        ITypeOperand TypeOperand { get; }

        IBlockInterfaceInfo BlockInterfaceInfo { get; }
    }
}
