/*
 * Declares content that hands out a new net for each AddNet call and offers a Done method that
 * returns a bool.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
	internal interface IExchangeFLDContentCurrent
	{
		IExchangeNetCurrent AddNet();
		bool Done();
	}
}
