/*
 * Declares a net that takes its name, language, routing, ref id and UId through bool-returning Add
 * calls. It also hands out child objects for a label, parts, call parts, instruction parts,
 * references and wires.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
	internal interface IExchangeNetCurrent
	{
		bool AddName(string name);
		bool AddLang(ProgrammingLanguage language);
		bool AddRouted(bool routed);
		bool AddRefId(int refId);
		bool AddUId(int uId);
		IExchangeReferenceCurrent AddLabel();
		IExchangePartCurrent AddPart();
		IExchangeCallPartCurrent AddCallPart();
		IExchangeInstructionPartCurrent AddInstructionPart();
		IExchangeReferenceCurrent AddReference();
		IExchangeWireCurrent AddWire();
	}
}
