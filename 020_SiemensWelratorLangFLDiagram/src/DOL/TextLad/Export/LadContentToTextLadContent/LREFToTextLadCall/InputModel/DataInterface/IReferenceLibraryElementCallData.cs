/*
 * Input data of a reference or network label: its UId and its operand written as TextLad.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface IReferenceLibraryElementCallData
	{
		int UId { get; }
		string TextLadOperand { get; }
	}
}
