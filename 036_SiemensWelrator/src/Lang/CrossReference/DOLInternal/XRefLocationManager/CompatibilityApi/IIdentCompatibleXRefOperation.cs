/*
 * Records one executed cross-reference change: the affected ident, its operation kind (none, add
 * or delete) and the location.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    public interface IIdentCompatibleXRefOperation
    {
        IIdent Ident { get; }
        XRefOperationKind OperationKind { get; }
        CrossRefLocation Location { get; }
    }
}
