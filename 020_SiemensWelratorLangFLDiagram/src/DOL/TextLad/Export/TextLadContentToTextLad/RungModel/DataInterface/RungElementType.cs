/*
 * Kinds of element a rung can hold; Call is the kind IRung.Contains checks by default.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface
{
    internal enum RungElementType
    {
        Powerrail,
        Call,
        Wire,
        Open
    }
}
