namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	// It has three instances in a NetLibraryElementCall:
	//  The NetworkLabel
	//  The Reference
	//  The InstanceReference (part of a FLDInstruction)
	internal interface IExchangeReferenceLibraryElementCallConverter
	{
		/// <summary>
		/// Sets the uid that wire ends use to point at this reference.
		/// </summary>
		bool AddUid(int uId);

		bool AddTextLadOperand(string textLadOperand);
	}
}
