/*
 * Records one executed change: the symbol, its XRefOperationKind and the affected location.
 */
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    public interface IXRefOperation
    {
        IXRefSymbol Symbol { get; }
        XRefOperationKind OperationKind { get; }
        XRefLocation Location { get; }
    }
}
