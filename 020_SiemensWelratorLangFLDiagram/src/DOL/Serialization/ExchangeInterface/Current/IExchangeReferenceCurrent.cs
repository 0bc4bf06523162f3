/*
 * Declares a reference that receives its UId, ident ref id, display name, conversion type and
 * layer through separate bool-returning Add calls.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
	internal interface IExchangeReferenceCurrent
	{
		bool AddUId(int uId);
		bool AddIdentRefId(int refId);
		bool AddDisplayName(string displayString);
		bool AddConversionType(ConversionType conversionType);
		bool AddLayer(ElementLayer layer);
	}
}
