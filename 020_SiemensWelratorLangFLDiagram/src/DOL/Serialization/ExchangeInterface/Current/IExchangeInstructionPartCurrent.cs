/*
 * Extends the part exchange contract for instructions with an instance reference object, an
 * instruction ref id, flags for whether the EN and ENO pins are displayed, and a name.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
	internal interface IExchangeInstructionPartCurrent : IExchangePartCurrent
	{
		IExchangeReferenceCurrent AddInstanceReference();
		bool AddInstructionIdentRefId(int refId);
		bool AddEn(bool isEnPinDisplayed);
		bool AddEno(bool isEnoPinDisplayed);
		bool AddName(string displayString);
	}
}
