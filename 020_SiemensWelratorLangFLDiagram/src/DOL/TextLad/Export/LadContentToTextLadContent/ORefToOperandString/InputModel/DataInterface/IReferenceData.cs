/*
 * A reference with a nullable UId, a nullable RefId and a display name, which
 * IIdBasedToNameBasedReferenceConverter turns into operand text.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    internal interface IReferenceData : IPurgeDataTextLad
    {
        int? UId { get; }

        int? RefId { get; }
        string DisplayName { get; }

    }
}
