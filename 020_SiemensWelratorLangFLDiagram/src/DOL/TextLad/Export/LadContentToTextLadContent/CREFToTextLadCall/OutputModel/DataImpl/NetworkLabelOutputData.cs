/*
 * Reference output carrying a network label's unique id and the operand text written for it in
 * text ladder.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl
{
    internal class NetworkLabelOutputData : IReferenceUserBlockCallOutputData
    {
        public int UId { get; set; }

        public string TextLadOperand { get; set; }
    }
}
