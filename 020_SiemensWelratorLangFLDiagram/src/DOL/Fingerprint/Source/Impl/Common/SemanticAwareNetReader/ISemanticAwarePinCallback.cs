/*
 * Receives one pin together with the wire passed alongside it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
	interface ISemanticAwarePinCallback
	{
		void OnPin(IPin pin, IWire wire);
	}
}
