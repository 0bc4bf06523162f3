/*
 * Declares a reference whose UId, ident ref id, display name, conversion type and layer are each
 * set by a bool-returning Add call.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14
{
	internal interface IExchangeReferenceV14
	{
		bool AddUId(int uId);
		bool AddIdentRefId(int refId);
		bool AddDisplayName(string displayString);
		bool AddConversionType(ConversionType conversionType);
		bool AddLayer(ElementLayer layer);
	}
}
