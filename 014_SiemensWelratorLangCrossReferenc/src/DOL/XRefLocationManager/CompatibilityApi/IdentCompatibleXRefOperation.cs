/*
 * Wraps an internal cross-reference operation as an ident-based view. At construction it copies
 * the symbol's ident, the location and the operation kind once into read-only properties.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    internal class IdentCompatibleXRefOperation : IIdentCompatibleXRefOperation
    {
        #region construction

        internal IdentCompatibleXRefOperation(IXRefOperation operation)
        {
            // The casts require the operation's symbol to be an ICompatibleXRefSymbol and its
            // location a CrossRefLocation. Any other type throws InvalidCastException here, at
            // construction, rather than later when a property is read.
            Ident = ((ICompatibleXRefSymbol) operation.Symbol).Ident;
            Location = (CrossRefLocation) operation.Location;
            OperationKind = operation.OperationKind;
        }

        #endregion

        #region IIdentCompatibleXRefOperation

        public IIdent Ident { get; }

        public CrossRefLocation Location { get; }

        public XRefOperationKind OperationKind { get; }

        #endregion
    }
}
