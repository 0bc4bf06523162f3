/*
 * Manages cross-reference locations keyed by IIdent, and each add or remove returns an operation
 * result. SuspendActionForwarding returns an IDisposable, which suits a using scope.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    public interface IIdentCompatibleXRefLocationManager
    {
        IDisposable SuspendActionForwarding();
        IIdentCompatibleXRefOperationResult AddLocation(IIdent ident, CrossRefLocation crossRefLocation);
        IEnumerable<CrossRefLocation> GetLocations(IIdent ident);
        IIdentCompatibleXRefOperationResult RemoveLocation(IIdent ident, CrossRefLocation crossRefLocation);
        IIdentCompatibleXRefOperationResult RemoveIdent(IIdent ident);
    }
}
