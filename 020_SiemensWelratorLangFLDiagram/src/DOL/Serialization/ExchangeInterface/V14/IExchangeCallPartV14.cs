/*
 * Extends the V14 part contract for call parts with an interface info ref id, callee and instance
 * reference objects, per-parameter negation and invisibility, and a display name, each scalar Add
 * returning a bool.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14
{
	internal interface IExchangeCallPartV14 : IExchangePartV14
	{
		bool AddBlockInterfaceInfoIdentRefId(int refId);
		IExchangeReferenceV14 AddCalleeReference();
		IExchangeReferenceV14 AddInstanceReference();
		bool AddNegationForParameterConnection(string pinName);
		bool AddInvisibleForParameterConnection(string pinName);
		bool AddDisplayName(string displayString);
	}
}
