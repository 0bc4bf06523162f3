/*
 * Declares one method that renames a batch of symbols, given as a list of rename contexts, and
 * returns a single result.
 */
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Rename
{
    internal interface IIdentManagerRenameSupport
    {
        IdentManagerRenameResult PerformRename(List<RenameSymbolContext> renameSymbolContexts);
    }
}
