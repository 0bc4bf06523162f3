/*
 * Warning is 1 and Error is 2 here, the reverse of ErrorInfoConnectionState.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ZIOrder
{
	public enum ErrorInfoKind { Undef, Warning, Error, Fixed }
} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ZIOrder
