/*
 * Declares the calls an ident storage flush makes: symbol updates for created, deleted and
 * usage-changed idents, a business-logic update once the flush is finished, and two Boolean checks
 * on the convert context and on storing XML.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Flush
{
   internal interface IIdentStorageFlushEnvironment
   {
      void UpdateSymbolsForIdentCreation(IList<IIdent> createdIdents);

      void UpdateSymbolsForIdentDeletion(IList<IIdent> deletedIdents);

      void UpdateSymbolsForIdentUsageChange(IList<IIdent> changedIdents);

      void UpdateBlAfterFinishedFlush();

      Boolean IsProjectConvertContextSet();

      Boolean IsStoringOfXmlAllowed();
   }
}
