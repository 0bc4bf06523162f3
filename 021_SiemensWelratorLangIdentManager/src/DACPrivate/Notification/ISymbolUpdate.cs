/*
 * Updates symbols for created, deleted or usage-changed idents, each passed as a list;
 * IIdentStorageFlushEnvironment declares the same three methods.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification
{
   internal interface ISymbolUpdate
   {
      void UpdateSymbolsForIdentCreation(IList<IIdent> createdIdents);

      void UpdateSymbolsForIdentDeletion(IList<IIdent> deletedIdents);

      void UpdateSymbolsForIdentUsageChange(IList<IIdent> changedIdents);
   }
}
