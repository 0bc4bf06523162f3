/*
 * Output record for a reference or network label: its UId and its operand written as TextLad.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface IReferenceUserBlockCallOutputData
	{
		int UId { get; }

		string TextLadOperand { get; }
	}
}
