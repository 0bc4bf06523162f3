namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory
{
	/// <typeparam name="TExchange">I(Exchange) FlsElementConverter Interface.</typeparam>
	/// <typeparam name="TAccess">I(Element)Data. Interface for Input Model.</typeparam>
	internal interface IFldElement<TExchange, TAccess>
	{
		TExchange Exchange { get; }
		TAccess Access { get; }
	}
}
