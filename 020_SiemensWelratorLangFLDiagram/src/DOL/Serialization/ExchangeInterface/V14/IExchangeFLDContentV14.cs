/*
 * Declares content that gives out a new net on each AddNet call and has a Done method returning a
 * bool.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14
{
	internal interface IExchangeFLDContentV14
	{
		IExchangeNetV14 AddNet();
		bool Done();
	}
}
