/*
 * Resolves the operand TypeClass of a contact IFNode.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes
{
    internal interface IContactTypeFindable
    {
        TypeClass FindOperandTypeForContactNode(IFNode fNode);
    }
}
