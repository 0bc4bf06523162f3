/*
 * Supplies the symbol data of a declaration for one software target, and tells whether it handles
 * that declaration at all. Callers can register a change callback per target; the returned id is
 * what UnsubscribeFromChangeHandling takes.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The symbol data provider, as its users call it.
    /// </summary>
    public interface ISymbolDataProvider
    {
        IEnumerable<SymbolData> GetSymbolData(ISwTarget target, IDeclaration entity);

        bool IsResponsible(IDeclaration entity);

        int SubscribeForChangeHandling(ISwTarget target, Action<IDeclaration, SymbolDataChangeInfo> changeHandler);

        void UnsubscribeFromChangeHandling(int id);
    }
}
