/*
 * Declares creation of symbol data either for one ident, returning a single SymbolData, or for a
 * whole ident manager, returning a sequence of SymbolData.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Context;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider
{
    internal interface IIdentSymbolDataFactory
    {
        SymbolData CreateSymbolDataForIdent(IIdent ident);

        IEnumerable<SymbolData> CreateSymbolData(IIdentManagerExternal identManager);
    }
}
