/*
 * Extends the part exchange contract for call parts with an interface info ref id, callee and
 * instance references handed back for further filling, and per-parameter negation and
 * invisibility, plus a display name; each scalar Add returns a bool.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
	internal interface IExchangeCallPartCurrent : IExchangePartCurrent
	{
		bool AddBlockInterfaceInfoIdentRefId(int refId);
		IExchangeReferenceCurrent AddCalleeReference();
		IExchangeReferenceCurrent AddInstanceReference();
		bool AddNegationForParameterConnection(string pinName);
		bool AddInvisibleForParameterConnection(string pinName);
		bool AddDisplayName(string displayString);
	}
}
