/*
 * Builder for one V11 net: setters for name, language, routing and ids return a bool, while the
 * label, part, reference and wire adders return element builders.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11
{
	internal interface IExchangeNetV11
	{
		bool AddName(string name);
		bool AddLang(ProgrammingLanguage language);
		bool AddRouted(bool routed);
		bool AddRefId(int refId);
		bool AddUId(int uId);

		IExchangeReferenceV11 AddLabel();
		IExchangePartV11 AddPart();
		IExchangeCallPartV11 AddCallPart();
		IExchangeInstructionPartV11 AddInstructionPart();
		IExchangeReferenceV11 AddReference();
		IExchangeWireV11 AddWire();
	}
}
