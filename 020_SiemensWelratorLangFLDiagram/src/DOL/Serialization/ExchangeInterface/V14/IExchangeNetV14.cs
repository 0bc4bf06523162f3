/*
 * Declares a net that takes its name, language, routing, ref id and UId through bool-returning Add
 * calls, and gives out child objects for a label, parts, call parts, instruction parts, references
 * and wires.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14
{
	internal interface IExchangeNetV14
	{
		bool AddName(string name);
		bool AddLang(ProgrammingLanguage language);
		bool AddRouted(bool routed);
		bool AddRefId(int refId);
		bool AddUId(int uId);
		IExchangeReferenceV14 AddLabel();
		IExchangePartV14 AddPart();
		IExchangeCallPartV14 AddCallPart();
		IExchangeInstructionPartV14 AddInstructionPart();
		IExchangeReferenceV14 AddReference();
		IExchangeWireV14 AddWire();
	}
}
