/*
 * Declares the members common to reference-like net elements: an IIdent, a read-only IOperand, a
 * display name, a builder helper and, through IHasKey<int>, an int key.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDBaseReference : IFLDNetElement, IHasKey<int>
    {
        IIdent Ident { get; set; }
        IOperand Operand { get; }
        string DisplayName { get; set; }
        IFLDReferenceBuilderHelper ReferenceBuilder { get; }
    }
}
