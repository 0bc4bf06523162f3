/*
 * Declares updating a symbol cache for a list of idents, with a forceDelete flag, and resetting
 * that cache for an ident manager.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider
{
    internal interface IIdentSymbolProviderPrivate
    {
        void UpdateSymbolCache(IList<IIdent> idents, bool forceDelete);
        void ResetSymbolCache(IIdentManagerExternal identManager);
    }
}
