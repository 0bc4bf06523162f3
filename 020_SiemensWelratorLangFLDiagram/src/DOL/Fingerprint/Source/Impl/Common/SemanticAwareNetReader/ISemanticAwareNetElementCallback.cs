/*
 * Called with a net element; it returns the pin callback to use for that element's pins.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
	interface ISemanticAwareNetElementCallback
	{
		ISemanticAwarePinCallback OnNetElement(INetElement element);
	}
}
