/*
 * Extends the V14 part contract for instructions with an instance reference object, an instruction
 * ref id, flags for whether the EN and ENO pins are displayed, and a name.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14
{
	internal interface IExchangeInstructionPartV14 : IExchangePartV14
	{
		IExchangeReferenceV14 AddInstanceReference();
		bool AddInstructionIdentRefId(int refId);
		bool AddEn(bool isEnPinDisplayed);
		bool AddEno(bool isEnoPinDisplayed);
		bool AddName(string displayString);
	}
}
