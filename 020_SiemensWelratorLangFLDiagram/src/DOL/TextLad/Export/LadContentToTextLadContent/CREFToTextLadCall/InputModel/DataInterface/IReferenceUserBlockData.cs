/*
 * A reference with its UId and operand text, also used as the network label.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IReferenceUserBlockData
    {
        int UId { get; }

        string TextLadOperand { get; }
    }
}
