/*
 * Service bundle for the element converters; it exposes only the error logger used for TextLad
 * conversion.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory
{
	internal interface IFldElementServices
	{
		ITextLadErrorLogger ErrorLogger { get; }
	}
}
