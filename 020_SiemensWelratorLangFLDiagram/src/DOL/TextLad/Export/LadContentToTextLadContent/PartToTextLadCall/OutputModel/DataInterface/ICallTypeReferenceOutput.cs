/*
 * UId, ident reference id and display name of a callee or instance type reference.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ICallTypeReferenceOutput
    {
        int UId { get; }

        int RefId { get; }

        string DisplayName { get; }
    }
}
